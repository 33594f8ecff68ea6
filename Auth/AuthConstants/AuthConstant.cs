/*
 * Holds the shared codes of the auth module: delimiters for building field and record strings,
 * cipher type and validity codes, string response codes, token and vendor states, product and
 * delivery mode ids, and the names of response tags and message catalogue codes.
 */
namespace AuthConstants
{
    public static class AuthConstant
    {
        /// <summary>
        /// The delivery modes 1, 2 and 4 are distinct powers of two, so several fit in one mask;
        /// for example, email plus SMS gives 5.
        /// </summary>
        public const int C_V_EMAIL_MODE = 1;
        public const char C_S_FIELD_DELIMITER = '|';
        public const string C_S_Cipher_MsgCatCode = "ECIPHER";
        public const string C_S_CipherG_MsgCatCode = "CIPHERGRID";
        public const char C_S_RECORD_DELIMITER = '$';
        /// <summary>
        /// Day, month and four-digit year with no separators, eight characters in all.
        /// </summary>
        public const string C_S_FOLDERNAME_DATEFORMAT = "ddMMyyyy";
        public const int C_V_PRINT_MODE = 2;
        public const string C_S_SingleConstring = "SingleConStrings.DAT";
        public const int C_V_SMS_MODE = 4;
        public const int ECIPHER_ALPHA = 0;
        public const int ECIPHER_ALPHANUM = 2;
        /// <summary>
        /// Shares the value 2 with ECIPHER_ALPHANUM, so a stored number has meaning only next to
        /// the group of codes it was written from.
        /// </summary>
        public const int ECIPHER_AUTOGENERATE = 2;
        public const int ECIPHER_NORMAL = 1;
        public const int ECIPHER_NUM = 1;
        public const int ECIPHER_NUMCIPHER = 3;
        public const int ECIPHER_VAL_DAYS = 3;
        public const int ECIPHER_VAL_ONETIME = 0;
        public const int ECIPHER_VAL_SESSION = 1;
        public const int ECIPHER_VAL_TIME = 2;
        public const string FIELD_DELIMITER = "|";
        /// <summary>
        /// Response and token state codes are strings, so they are compared with text fields, not
        /// integers.
        /// </summary>
        public const string FAILURE_RESPONSE_CODE = "1";
        public const string INVALIDOTP_RESPONSE_CODE = "2";
        public const string ALREADYEXIST_RESPONSE_CODE = "3";
        public const string LOCKEDCIPHER_RESPONSE_CODE="9";
        public const int PRODUCTID_DIET = 4;
        public const int PRODUCTID_IWIN = 2;
        public const int PRODUCTID_LBS = 8;
        public const int PRODUCTID_LANTETOR = 1;
        public const string SESSIONEXPIRE_RESPONSE_CODE = "4";
        public const string MAXATTEMPTS_EXCEEDED_RESPONSE_CODE="5";
        public const string SUCCESS_RESPONSE_CODE = "0";  
        public const string TOKENSTATE_ACTIVE = "1";
        public const string TOKENSTATE_ADMINLOCKED = "3";
        public const string TOKENSTATE_INACTIVE = "0";
        public const string TOKENSTATE_LOCKED = "2";
        public const int VENDOR_CIPHER = 4;
        public const int VENDOR_PTN = 3;
        public const string VENDOR_SERVERSTATE_DOWN = "0";
        public const string VENDOR_SERVERSTATE_UP = "1";
        public const string ATOM_RESPONSECODE_TAG = "ResponseCode";
        public const string ATOM_RESPONSEDESC_TAG = "ResponseDescription";
    }
}
