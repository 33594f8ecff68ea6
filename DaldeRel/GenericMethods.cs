/*
 * Shared helpers: GZip compression to and from UTF-8 text, DES encryption of text to base64 under
 * a fixed key, segment-id lookups, simple input checks and a WEBADMIN user query. DesTransform is
 * the single cipher routine. EncryptPassword, DecryptPassword and GenericConfigManager's file
 * decryption all go through it, and each passes the key as the IV as well. GetUserDetails needs
 * GenericConfigManager to have loaded the WEBADMIN connection string first.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace DaldeRel
{
    public static class GenericMethods
    {
        // DES key (and IV) of the stored passwords and answers
        internal static readonly byte[] PasswordKey = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };

        // the market segments by mapped segment id
        private static readonly System.Collections.Generic.Dictionary<string, string> ExchangeSegments = new System.Collections.Generic.Dictionary<string, string>
        {
            { "1", "NSECM" }, { "2", "NSEFO" }, { "3", "BSECM" }, { "4", "BSEFO" }, { "5", "MCX" }, { "7", "NCDEX" }, { "9", "NSEL" },
            { "11", "MSECDS" }, { "13", "NSECDS" }, { "15", "MSECM" }, { "16", "MSEFO" }, { "17", "DSE" }, { "18", "BSECOMM" },
            { "19", "NSECOMM" }, { "21", "DGCX" }, { "25", "BFX" }, { "31", "DFM" }, { "32", "ADX" }, { "33", "NSEOTS" },
            { "34", "ICEX" }, { "37", "MSEFIM" }, { "38", "MSEFIMIRD" }
        };

        // 1 when the application failed to start
        public static int StartUpFlag = 0;

        /// <summary>
        /// GZip-compresses a text for a binary DB column.
        /// </summary>
        public static byte[] Compress(string strData)
        {
            byte[] bytData = Encoding.UTF8.GetBytes(strData);
            using (MemoryStream ms = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray so that its final block and
                // footer reach the MemoryStream. ToArray still works on the MemoryStream after the
                // gzip stream has closed it.
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                    gz.Write(bytData, 0, bytData.Length);
                return ms.ToArray();
            }
        }
    
        /// <summary>
        /// Inflates what Compress stored.
        /// </summary>
        public static string UnCompress(byte[] bytData)
        {
            // Expects GZip data: other bytes throw InvalidDataException, and a null array throws
            // from the MemoryStream constructor.
            using (GZipStream gz = new GZipStream(new MemoryStream(bytData), CompressionMode.Decompress))
            using (StreamReader sr = new StreamReader(gz, Encoding.UTF8))
                return sr.ReadToEnd();
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes with PasswordKey as both key and IV and returns base64, which
        /// DecryptPassword reverses; equal inputs always give equal outputs.
        /// </summary>
        public static string EncryptPassword(string strPassword)
        {
            byte[] bytData = Encoding.UTF8.GetBytes(strPassword);
            return Convert.ToBase64String(DesTransform(PasswordKey, bytData, true));
        }

        public static string DecryptPassword(string strEncryptedPassword)
        {
            // Invalid base64 throws FormatException; corrupted data or data from another key can
            // throw CryptographicException on padding.
            return Encoding.UTF8.GetString(DesTransform(PasswordKey, Convert.FromBase64String(strEncryptedPassword), false));
        }

        /// <summary>
        /// The exchange segments of the given comma-separated mapped segment ids (columns ExcName, MapSegId).
        /// </summary>
        public static DataTable GetExcInstWithMappedSegmentId(string strMapSegIds)
        {
            // Always returns a table with the two columns, left empty for null or empty input. Ids
            // are trimmed, unknown ones are skipped, and rows keep the input order; for example
            // "1, 99,13" gives (NSECM, 1) and (NSECDS, 13).
            DataTable dtSegments = new DataTable();
            dtSegments.Columns.Add("ExcName");
            dtSegments.Columns.Add("MapSegId");
            if (!string.IsNullOrEmpty(strMapSegIds))
            {
                foreach (string strMapSegId in strMapSegIds.Split(','))
                {
                    string strExcName;
                    if (ExchangeSegments.TryGetValue(strMapSegId.Trim(), out strExcName))
                        dtSegments.Rows.Add(strExcName, strMapSegId.Trim());
                }
            }
            return dtSegments;
        }

        /// <summary>
        /// Inflates a stored MPIN.
        /// </summary>
        public static string UnCompressMPIN(byte[] bytMPIN)
        {
            // Uses the same GZip inflation as UnCompress, with no decryption step.
            return UnCompress(bytMPIN);
        }

        /// <summary>
        /// Each character of the text moved on to the next one.
        /// </summary>
        public static string EncodeToNextChar(string strText)
        {
            char[] chText = strText.ToCharArray();
            for (int i = 0; i < chText.Length; i++)
                chText[i]++;
            return new string(chText);
        }

        /// <summary>
        /// A batch id of the user and the moment: USERCODE_yyyyMMddHHmmssfff.
        /// </summary>
        public static string GenerateBatchId(string strUserCode)
        {
            // The suffix is always 17 digits of local time down to milliseconds, so two calls for
            // the same user in the same millisecond return the same id.
            return strUserCode + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        public static bool IsNumeric(string strValue)
        {
            long lValue;
            // Uses the default integer style with the current culture: surrounding white space and
            // a leading sign are allowed. For example " -12 " is true, while "1.0", "1,000" and
            // null are false.
            return long.TryParse(strValue, out lValue);
        }

        public static bool IsPrice(string strValue, bool bAllowNegative)
        {
            decimal dValue;
            // NumberStyles.Number with the invariant culture accepts a sign, a "." decimal point
            // and "," thousands separators, so "1,234.50" passes as 1234.50. A value such as
            // "-0.5" passes only when bAllowNegative is true.
            return decimal.TryParse(strValue, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out dValue)
                   && (bAllowNegative || dValue >= 0);
        }

        /// <summary>
        /// The user's details (stp_GetUserDetails on WEBADMIN).
        /// </summary>
        public static DataTable GetUserDetails(string strUserId, string strGroupId)
        {
            // Any failure, such as a missing connection, a procedure error or no result table, is
            // logged with the stack-trace flag and returned as null, so callers must test for
            // null.
            try
            {
                Microsoft.Practices.EnterpriseLibrary.Data.Database database = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                return database.ExecuteDataSet("stp_GetUserDetails", strUserId, strGroupId).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GenericMethods.cs", "GetUserDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        /// <summary>
        /// DES defaults to CBC mode with PKCS7 padding, and the same 8 bytes serve as key and IV in
        /// a single TransformFinalBlock. When decrypting with a wrong key, the bad padding throws
        /// CryptographicException, which GenericConfigManager.Decrypt relies on to move to its next
        /// key.
        /// </summary>
        internal static byte[] DesTransform(byte[] bytKey, byte[] bytData, bool bEncrypt)
        {
            DES des = new DESCryptoServiceProvider();
            using (ICryptoTransform ct = bEncrypt ? des.CreateEncryptor(bytKey, bytKey) : des.CreateDecryptor(bytKey, bytKey))
                return ct.TransformFinalBlock(bytData, 0, bytData.Length);
        }
    }
}
