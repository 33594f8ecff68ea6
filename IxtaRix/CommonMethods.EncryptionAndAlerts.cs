/*
 * Helpers for a trading application. One set turns product-type codes into display labels and
 * builds the SOR product-type list, choosing labels by market segment, manager version and
 * configuration flags. Another set encrypts and decrypts strings with DES, TripleDES and RSA, all
 * passing ciphertext as Base64, plus hex conversion of strings. Others run the combined-depth
 * stored procedure and convert between dates and seconds counted from 1980-01-01 00:00:00. The
 * alert helpers build the text catalogue of alert fields and map operator and parameter labels to
 * and from numeric codes. Nothing is cached between calls; configuration is read from
 * ConfigManager and GenericConfigManager on each call.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using LORVETRO.Constant;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;

namespace IxtaRix
{
    public static partial class CommonMethods
    {
        public static string GetProductTypeText(string strProdTypeVal, int intMktSegID, string strManagerVersion)
        {
            string strProdTypeText = string.Empty;
            if (strProdTypeVal == "M")
            {
                // These segments always show "M" as margin, whatever the manager version. COMM is
                // not in this list, unlike the "D" list below.
                if (intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.NSE || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.BSE || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.NSEFO || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.BSEFO ||
                    intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.NSECD || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.INT || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.MCXSX)
                    strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                else
                {
                    if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    {
                        // On those versions COMM still shows margin, and every other unlisted
                        // segment shows intraday.
                        if (intMktSegID != (int)LORVETRO.Constant.Enums.MarketSegment.COMM)
                            strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT;
                        else
                            strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                    }
                    else
                        strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                }
            }
            else if (strProdTypeVal == "D")
            {
                // For delivery the listed segments include COMM, so COMM always shows delivery
                // text for "D".
                if (intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.NSE || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.BSE || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.NSEFO || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.BSEFO ||
                    intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.NSECD || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.COMM || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.INT || intMktSegID == (int)LORVETRO.Constant.Enums.MarketSegment.MCXSX)
                    strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                else
                {
                    // Unlisted segments on the newer manager versions show "D" as carry-forward;
                    // on older versions they keep the delivery label.
                    if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                        strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
                    else
                        strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                }
            }
            else if (strProdTypeVal == "MF")
            {
                // "MF", "MP", "PT", "AD", "AM" and "B" each map to a fixed label and ignore
                // segment and version.
                strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MTF_TEXT;
            }
            else if (strProdTypeVal == "MP")
            {
                strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT;
            }
            else if (strProdTypeVal == "PT")
            {
                strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_PTST_TEXT;
            }
            else if (strProdTypeVal == "M")
            {
                strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_OFS_TEXT;
            }
            else if (strProdTypeVal == "D")
            {
                strProdTypeText = "IPO";
            }
            else if (strProdTypeVal == "AD")
            {
                strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT;
            }
            else if (strProdTypeVal == "AM")
            {
                strProdTypeText = LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT;
            }
            else if (strProdTypeVal == "B")
            {
                strProdTypeText = LORVETRO.Constant.Constants.BRACKET_ORDER_TEXT;
            }
            // Empty when no branch matched, so callers must treat "" as an unknown product type.
            return strProdTypeText;
        }

        /// <summary>
        /// DES-encrypts a string with a fixed ASCII key and IV and returns the ciphertext as
        /// Base64. DES works on 8-byte blocks, so the output grows in 8-byte steps: "abc" is 3
        /// UTF-8 bytes, pads to one 8-byte block and becomes 12 Base64 characters. A null input
        /// throws from the UTF-8 encoder.
        /// </summary>
        public static string Encryption(string sDatatoEncrypt)
        {
            Byte[] key = System.Text.Encoding.ASCII.GetBytes("DESKEY_8");
            Byte[] iv = System.Text.Encoding.ASCII.GetBytes("DES_IV_8");
            System.Security.Cryptography.ICryptoTransform objTransform;
            System.IO.MemoryStream objStream;
            System.Security.Cryptography.CryptoStream objcrypto;
            Byte[] arr;
            // The provider keeps the SymmetricAlgorithm defaults of CBC mode and PKCS7 padding, so
            // a decryptor needs this same key, IV, mode and padding.
            System.Security.Cryptography.SymmetricAlgorithm objRijndael = new System.Security.Cryptography.DESCryptoServiceProvider();
            // DES accepts only an 8-byte key and an 8-byte IV, which is why both literals are
            // exactly eight ASCII characters.
            objTransform = objRijndael.CreateEncryptor(key, iv);
            // UTF-8 is encoded here, so a decryptor must decode the plaintext as UTF-8 for
            // non-ASCII text to survive.
            arr = System.Text.Encoding.UTF8.GetBytes(sDatatoEncrypt);
            objStream = new System.IO.MemoryStream();
            objcrypto = new System.Security.Cryptography.CryptoStream(objStream, objTransform, System.Security.Cryptography.CryptoStreamMode.Write);
            objcrypto.Write(arr, 0, arr.Length);
            // FlushFinalBlock pads and writes the last partial block. Without it a trailing
            // partial block would never reach the MemoryStream.
            objcrypto.FlushFinalBlock();
            objcrypto.Close();
            // ToArray still works after the CryptoStream has closed the MemoryStream, so reading
            // the bytes after Close is valid.
            sDatatoEncrypt = Convert.ToBase64String(objStream.ToArray());
            return sDatatoEncrypt;
        }

        /// <summary>
        /// Builds "0x" followed by each character's UTF-16 code in uppercase hex with no zero
        /// padding, e.g. "AB" → "0x4142". An empty string yields just "0x".
        /// </summary>
        public static string ConvertToHexStr(string sDatatoEncrypt)
        {
            string str1 = sDatatoEncrypt;
            string str2 = "0x";
            string str3 = str1;
            for (int i = 0; i < str3.Length; i++)
            {
                char single = str3[i];
                // VB Conversion.Hex prints the number with no leading zeros, so the digit count
                // per character follows its code value.
                str2 = str2 + Microsoft.VisualBasic.Conversion.Hex((ushort)single);
            }
            return str2;
        }

        /// <summary>
        /// Reverses a hex string two digits at a time and decodes the bytes as ASCII, e.g. "0x4142"
        /// → "AB".
        /// </summary>
        public static string ConvertFromHexStr(string DataToDecrypt)
        {
            // TrimStart takes "0x" as a set of characters, so it removes every leading '0' and
            // 'x', not just a two-character prefix.
            string str = DataToDecrypt.TrimStart("0x".ToCharArray());
            // Integer division drops a trailing odd digit: "4142F" gives two bytes and the final
            // "F" is ignored.
            byte[] numArray = new byte[str.Length / 2];
            for (int j = 0; j < numArray.Length; j++)
            {
                // Each pair is parsed as base 16. A non-hex pair such as "G1" throws
                // FormatException to the caller.
                numArray[j] = Convert.ToByte(str.Substring(j * 2, 2), 16);
            }
            // ASCII decoding turns any byte above 0x7F into '?', so only 7-bit characters come
            // back unchanged.
            return Encoding.ASCII.GetString(numArray);
        }

        /// <summary>
        /// Decrypts a password token with the algorithm chosen in configuration. "TDES" uses
        /// TripleDES with the configured API key; any other setting uses RSA. Null or empty input
        /// returns "" and does no crypto work.
        /// </summary>
        public static string DecryptPwdToken(string strDataToDecrypt)
        {
            string strDecryptPwdToken = "";

            if (string.IsNullOrEmpty(strDataToDecrypt))
                return strDecryptPwdToken;

            // The comparison is exact and case-sensitive, so a value of "tdes" falls through to
            // RSA.
            if (ConfigManager.FINALYTICS_API_ENC_ALGO == "TDES")
            {
                strDecryptPwdToken = DecryptTDES(strDataToDecrypt, ConfigManager.FINALYTICS_API_KEY);
            }
            else
            {
                // Passing the second argument binds this call to the two-parameter overload of
                // Decryption, not the single-parameter one.
                strDecryptPwdToken = Decryption(strDataToDecrypt, 512);
            }
            return strDecryptPwdToken;
        }

        /// <summary>
        /// Decrypts Base64 TripleDES ciphertext produced by EncryptTDES with the same key.
        /// Decryption failures are logged and return "", but malformed Base64 throws
        /// FormatException, because it is decoded before the try block.
        /// </summary>
        public static string DecryptTDES(string Message, string Key)
        {
            byte[] Results;
            UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
            MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
            // MD5 turns a key phrase of any length into 16 bytes, which TripleDES uses as a
            // two-key (K1, K2, K1) key. The key phrase is hashed as UTF-8, so both sides must
            // supply the same phrase byte for byte.
            byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Key));
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
            TDESAlgorithm.Key = TDESKey;
            // ECB with PKCS7 must match EncryptTDES exactly. ECB needs no IV, so none is set.
            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;
            // A null Message throws ArgumentNullException here, also outside the try.
            byte[] DataToDecrypt = Convert.FromBase64String(Message);
            try
            {
                ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
                Results = Decryptor.TransformFinalBlock(DataToDecrypt, 0, DataToDecrypt.Length);
            }
            catch (Exception ex)
            {
                // A wrong key usually shows up here as a CryptographicException from bad padding.
                // It is logged, and the caller sees an empty string rather than an exception.
                ErrorLog.WriteLog("LanteTorSession.cs", "DecryptTDES", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return string.Empty;
            }
            finally
            {
                // The finally block clears key material from both providers on both the success
                // and the failure paths.
                TDESAlgorithm.Clear();
                HashProvider.Clear();
            }
            // Results is assigned only on the success path; the catch returns early, so this line
            // runs only when decryption worked.
            return UTF8.GetString(Results);
        }

        /// <summary>
        /// Encrypts a string with TripleDES in ECB mode with PKCS7 padding, using the MD5 hash of
        /// Key as the key, and returns Base64. It pairs with DecryptTDES. Unlike the decryptor it
        /// does not catch, so errors reach the caller after the providers are cleared.
        /// </summary>
        public static string EncryptTDES(string Message, string Key)
        {
            byte[] Results;
            UTF8Encoding UTF8 = new System.Text.UTF8Encoding();
            MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
            byte[] TDESKey = HashProvider.ComputeHash(UTF8.GetBytes(Key));
            TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
            TDESAlgorithm.Key = TDESKey;
            TDESAlgorithm.Mode = CipherMode.ECB;
            TDESAlgorithm.Padding = PaddingMode.PKCS7;
            // Plaintext is UTF-8 and padded to 8-byte blocks: a 5-byte message becomes 8 cipher
            // bytes and 12 Base64 characters; an 8-byte message gains a full padding block and
            // becomes 16 bytes.
            byte[] DataToEncrypt = UTF8.GetBytes(Message);

            try
            {
                ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
                // ECB encrypts identical 8-byte blocks to identical output, and the key has no
                // random IV, so equal messages under one key always give equal ciphertext.
                Results = Encryptor.TransformFinalBlock(DataToEncrypt, 0, DataToEncrypt.Length);
            }
            finally
            {
                TDESAlgorithm.Clear();
                HashProvider.Clear();
            }
            // Base64 keeps the binary ciphertext safe to carry as text; DecryptTDES reverses it
            // with FromBase64String.
            return Convert.ToBase64String(Results);
        }

        /// <summary>
        /// RSA-decrypts Base64 ciphertext with OAEP padding, using an embedded XML key pair. Any
        /// failure, including bad Base64, a wrong key or a padding mismatch, returns "" instead of
        /// throwing. Calls with one argument bind here rather than to the overload below.
        /// </summary>
        public static string Decryption(string sDatatoDecrypt)
        {
            string strDecryptString = string.Empty;

            try
            {
                bool fOAEP = true;
                string PUBLIC_KEY = "RSA_PRIVATE_KEY_512_XML_PLACEHOLDER";
                CspParameters csParameters = new CspParameters();
                // UseMachineKeyStore puts the provider's key container in the machine store
                // instead of the user profile, so it can be created under accounts that have no
                // loaded profile.
                csParameters.Flags = CspProviderFlags.UseMachineKeyStore;
                RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(csParameters);
                rsaCryptoServiceProvider.FromXmlString(PUBLIC_KEY);
                RSAParameters PublicKey = rsaCryptoServiceProvider.ExportParameters(false);
                // Exporting with true requires the XML to hold the private parameters; otherwise a
                // CryptographicException is thrown and caught, and "" is returned.
                RSAParameters PrivateKey = rsaCryptoServiceProvider.ExportParameters(true);
                byte[] DataToDecrypt = Convert.FromBase64String(sDatatoDecrypt);
                rsaCryptoServiceProvider = new RSACryptoServiceProvider();
                // The decrypt runs on a fresh provider that holds only the imported parameters,
                // not on the one built with CspParameters.
                rsaCryptoServiceProvider.ImportParameters(PrivateKey);
                // The ciphertext must be exactly the key's modulus length and must use OAEP
                // padding. Data padded with PKCS#1 v1.5 fails here and yields "".
                byte[] bytPlainData = rsaCryptoServiceProvider.Decrypt(DataToDecrypt, fOAEP);
                strDecryptString = System.Text.Encoding.UTF8.GetString(bytPlainData);
            }
            catch (Exception ex)
            {
                // Every failure is silent, so callers cannot tell bad input from an empty
                // plaintext.
                strDecryptString = "";
            }

            return strDecryptString;
        }
        /// <summary>
        /// Same OAEP decryption with a different embedded key and no machine-store flag. C# picks
        /// this overload only when a second argument is passed, as DecryptPwdToken does, because a
        /// call with one argument prefers the overload with no omitted optional parameters. nSize
        /// does not affect the result.
        /// </summary>
        public static string Decryption(string sDatatoDecrypt, int nSize = 512)
        {
            string strDecryptString = string.Empty;

            try
            {
                bool fOAEP = true;
                string PUBLIC_KEY = "RSA_PRIVATE_KEY_1024_XML_PLACEHOLDER";
                CspParameters csParameters = new CspParameters();
                RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(csParameters);
                rsaCryptoServiceProvider.FromXmlString(PUBLIC_KEY);
                RSAParameters PublicKey = rsaCryptoServiceProvider.ExportParameters(false);
                RSAParameters PrivateKey = rsaCryptoServiceProvider.ExportParameters(true);
                byte[] DataToDecrypt = Convert.FromBase64String(sDatatoDecrypt);
                rsaCryptoServiceProvider = new RSACryptoServiceProvider();
                rsaCryptoServiceProvider.ImportParameters(PrivateKey);
                byte[] bytPlainData = rsaCryptoServiceProvider.Decrypt(DataToDecrypt, fOAEP);
                strDecryptString = System.Text.Encoding.UTF8.GetString(bytPlainData);
            }
            catch (Exception ex)
            {
                strDecryptString = "";
            }

            return strDecryptString;
        }

        /// <summary>
        /// RSA-encrypts a UTF-8 string with OAEP using the public half of the same embedded key as
        /// the two-parameter Decryption overload, so its output decrypts there. OAEP adds random
        /// padding, so encrypting the same text twice gives different Base64 each time. There is no
        /// try block: oversized input or a bad key throws to the caller.
        /// </summary>
        public static string Encryption2FA(string sDataToEncrypt, int nSize = 512)
        {
            string strEncryptString = string.Empty;

            bool fOAEP = true;
            string DataToEcrypt = sDataToEncrypt;
            string PUBLIC_KEY = "RSA_PRIVATE_KEY_1024_XML_PLACEHOLDER";
            CspParameters csParameters = new CspParameters();
            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(csParameters);
            rsaCryptoServiceProvider = new RSACryptoServiceProvider();
            rsaCryptoServiceProvider.FromXmlString(PUBLIC_KEY);
            // Only PublicKey is used for encryption below. The private export still requires the
            // XML to contain the private parameters, or it throws.
            RSAParameters PublicKey = rsaCryptoServiceProvider.ExportParameters(false);
            RSAParameters PrivateKey = rsaCryptoServiceProvider.ExportParameters(true);
            byte[] bytPlainData = System.Text.Encoding.UTF8.GetBytes(DataToEcrypt);
            rsaCryptoServiceProvider = new RSACryptoServiceProvider();
            // The fresh provider holds only the public parameters, which are all that encryption
            // needs.
            rsaCryptoServiceProvider.ImportParameters(PublicKey);
            // OAEP with SHA-1 limits plaintext to the modulus size minus 42 bytes, e.g. 86 bytes
            // for a 1024-bit key; longer input throws CryptographicException.
            byte[] bytCipherData = rsaCryptoServiceProvider.Encrypt(bytPlainData, fOAEP);
            string ciphertext = Convert.ToBase64String(bytCipherData);
            strEncryptString = ciphertext;
            return strEncryptString;
        }

        /// <summary>
        /// Decrypts with the same embedded key as Encryption2FA but with PKCS#1 v1.5 padding
        /// instead of OAEP. Output from Encryption2FA therefore fails here and returns "", while
        /// v1.5-padded tokens succeed. Every failure returns "".
        /// </summary>
        public static string DecryptionOCToken(string sDatatoDecrypt, int nSize = 512)
        {
            string strDecryptString = string.Empty;

            try
            {
                bool fOAEP = true;
                string PUBLIC_KEY = "RSA_PRIVATE_KEY_1024_XML_PLACEHOLDER";
                CspParameters csParameters = new CspParameters();
                RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider(csParameters);
                rsaCryptoServiceProvider.FromXmlString(PUBLIC_KEY);
                RSAParameters PublicKey = rsaCryptoServiceProvider.ExportParameters(false);
                RSAParameters PrivateKey = rsaCryptoServiceProvider.ExportParameters(true);
                byte[] DataToDecrypt = Convert.FromBase64String(sDatatoDecrypt);
                rsaCryptoServiceProvider = new RSACryptoServiceProvider();
                rsaCryptoServiceProvider.ImportParameters(PrivateKey);
                // false selects PKCS#1 v1.5 padding; this is the only difference from the OAEP
                // decryption in the overload above.
                byte[] bytPlainData = rsaCryptoServiceProvider.Decrypt(DataToDecrypt, false);
                strDecryptString = System.Text.Encoding.UTF8.GetString(bytPlainData);
            }
            catch (Exception ex)
            {
                strDecryptString = "";
            }

            return strDecryptString;
        }

        /// <summary>
        /// Runs the combined-depth stored procedure for one scrip on the named connection and
        /// returns its result sets in a new DataSet. Errors propagate to the caller.
        /// </summary>
        public static DataSet GetUnderlyingSORData(string strScripTokenId, string strMarketSegmentId, string strInstrument, string strOdinConnection)
        {

            DataSet dsUnderlyingSORData = new DataSet();
            try
            {
                Database ODINDb = DatabaseFactory.CreateDatabase(strOdinConnection, true);              

                // Enterprise Library maps these values to the procedure's parameters by position,
                // so their order must match the procedure's parameter order: token, market
                // segment, instrument.
                dsUnderlyingSORData = ODINDb.ExecuteDataSet("stp_GetCombinedDepth"
                                                        , strScripTokenId
                                                        , strMarketSegmentId
                                                        , strInstrument);
            }
            catch (Exception ex)
            {
                throw;
            }
            return dsUnderlyingSORData;
        }

        /// <summary>
        /// Returns the seconds from 1980-01-01 00:00:00 to date as text, e.g. 1980-01-02 00:00:30 →
        /// "86430". Dates before the baseline give negative numbers. Millisecond parts give a
        /// fractional value formatted with the current culture.
        /// </summary>
        public static string ConvertToSecondswithTime(DateTime date)
        {
            // "01/01/1980" reads the same as month/day or day/month, so parsing it does not depend
            // on culture.
            string strLastTradedTime = "01/01/1980 00:00:00";

            string dt = Convert.ToDateTime(date).ToString("MM/dd/yyyy hh:mm:ss");
            DateTime sTime = DateTime.Parse(strLastTradedTime);
            DateTime eTime = date;
            TimeSpan ts = default(TimeSpan);
            ts = eTime.Subtract(sTime);
            // TotalSeconds is a double, so there is no truncation; whole-second inputs print
            // without a decimal part.
            double t1 = ts.TotalSeconds;
            return t1.ToString().Trim();
        }

        /// <summary>
        /// Same count of seconds, measured from a caller-supplied baseline. DateTime.Parse uses the
        /// current culture, so an ambiguous baseline such as "02/01/1980" is read differently under
        /// month-first and day-first settings; an unparsable one throws FormatException.
        /// </summary>
        public static string ConvertToSecondswithTime(string strBaseLineDate, DateTime date)
        {
            string strLastTradedTime = strBaseLineDate;

            string dt = date.ToString("MM/dd/yyyy hh:mm:ss");
            // Neither DateTime's Kind is considered; the difference is plain wall-clock
            // arithmetic.
            DateTime sTime = DateTime.Parse(strLastTradedTime);
            DateTime eTime = date;
            TimeSpan ts = default(TimeSpan);
            ts = eTime.Subtract(sTime);
            return ts.TotalSeconds.ToString().Trim();
        }

        /// <summary>
        /// Inverse of ConvertToSecondswithTime: adds seconds to 1980-01-01 00:00:00 and formats the
        /// result, e.g. 86430 with "dd/MM/yyyy HH:mm:ss" → "02/01/1980 00:00:30".
        /// </summary>
        public static string ConvertToSORDate(double seconds, string strFormat)
        {
            string strLastTradedTime = "01/01/1980 00:00:00";

            DateTime dt = DateTime.Parse(strLastTradedTime);
            double Seconds = Convert.ToDouble(seconds);
            dt.AddSeconds(Seconds);
            // DateTime is immutable, so the shifted value is produced by this AddSeconds call and
            // formatted with the caller's pattern. A result outside the DateTime range throws
            // ArgumentOutOfRangeException.
            string strSORDate = dt.AddSeconds(Seconds).ToString(strFormat);
            return strSORDate.Trim();
        }

        /// <summary>
        /// Converts seconds since 1980-01-01 into day, month and year digits joined together.
        /// </summary>
        public static string ConvertToClientOrdDate(double seconds)
        {
            string strLastTradedTime = "01/01/1980 00:00:00";

            DateTime dt = DateTime.Parse(strLastTradedTime);
            double Seconds = Convert.ToDouble(seconds);
            dt.AddSeconds(Seconds);
            DateTime ds = dt.AddSeconds(Seconds);

            // No zero padding is applied, so the length varies: 5 March 2020 → "532020", 15
            // November 2020 → "15112020".
            return ds.Day.ToString() + ds.Month.ToString() + ds.Year.ToString();
        }

        /// <summary>
        /// Builds a Value/Text table for a product-type selector. Rows are added in this order: "A"
        /// (ALL), "1", "2", "9", "10", then any enabled optional rows "8", "64" and "4". That gives
        /// five to eight rows.
        /// </summary>
        public static DataTable GetSORProductType(string strManagerVersion)
        {
            DataTable dtSORProductType = new DataTable();
            dtSORProductType.Columns.Add("Value", typeof(string));
            dtSORProductType.Columns.Add("Text", typeof(string));

            // "A" is always first, so a bound list shows ALL as its first choice.
            dtSORProductType.Rows.Add("A", "ALL");

            // Same version test as GetProductTypeText: newer managers show the combined
            // margin/intraday and delivery/carry-forward labels, since those codes share values
            // "1" and "2".
            if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
            {
                dtSORProductType.Rows.Add("1", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + "/" + LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT);
                dtSORProductType.Rows.Add("2", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + "/" + LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT);
            }
            else
            {
                dtSORProductType.Rows.Add("1", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
                dtSORProductType.Rows.Add("2", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
            }

            dtSORProductType.Rows.Add("9", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT);
            dtSORProductType.Rows.Add("10", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT);

            // The MTF, PTST and Margin Plus rows appear only when FT_RESERVED is exactly "0" and
            // each flag is exactly "ON"; each flag is checked on its own.
            if (ConfigManager.FT_RESERVED == "0")
            {
                if (ConfigManager.MTF_ACTIVE_STATUS == "ON")
                    dtSORProductType.Rows.Add("8", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MTF_TEXT);

                if (ConfigManager.PTST_ACTIVE_STATUS == "ON")
                    dtSORProductType.Rows.Add("64", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_PTST_TEXT);

                if (ConfigManager.MARGINPLUS_ACTIVE_STATUS == "ON")
                    dtSORProductType.Rows.Add("4", LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT);
            }

            return dtSORProductType;
        }

        /// <summary>
        /// Builds the alert-field catalogue as one string. Sections are joined by "|"; each section
        /// is a parameter label, ":", then its comparable options joined by "$", e.g. "% Change:Use
        /// Value". There are eleven sections, in a fixed order. The labels are the ones
        /// GetAlertParamValue recognises, so a caller can split the string and map each label to
        /// its code.
        /// </summary>
        public static string SetAlertString()
        {
            string strAllAlertString = string.Empty;

            try
            {
                // "$" separates options within a section, "|" separates sections and ":" separates
                // a parameter from its options. Labels must never contain these characters, or
                // splitting breaks.
                string strAlertDelimit1 = "$";
                string strAlertDelimit2 = "|";
                string strAlertDelimit3 = ":";

                //Set LTP fixed params
                strAllAlertString = "Last Traded Price"
                                        + strAlertDelimit3
                                        + "Previous Close" + strAlertDelimit1
                                        + "Previous High" + strAlertDelimit1
                                        + "Previous Low" + strAlertDelimit1
                                        + "Previous Open" + strAlertDelimit1
                                        + "Average Traded Price" + strAlertDelimit1
                                        + "Open Price" + strAlertDelimit1
                                        + "High" + strAlertDelimit1
                                        + "Low" + strAlertDelimit1
                                        + "52Week High/Life Time High" + strAlertDelimit1
                                        + "52Week Low/Life Time Low" + strAlertDelimit1
                                        + "Use Value";

                // Every section is followed by "|", and the trailing one is removed at the end, so
                // adding a section needs no special case for the last one.
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set BID fixed params
                strAllAlertString = strAllAlertString + ("Bid Price" + strAlertDelimit3 + "Previous Close" + strAlertDelimit1 + "Previous High" + strAlertDelimit1 + "Previous Low" + strAlertDelimit1 + "Previous Open" + strAlertDelimit1 + "Average Traded Price" + strAlertDelimit1 + "Open Price" + strAlertDelimit1 + "High" + strAlertDelimit1 + "Low" + strAlertDelimit1 + "52Week High/Life Time High" + strAlertDelimit1 + "52Week Low/Life Time Low" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;
                //Set OFFER fixed params
                strAllAlertString = strAllAlertString + ("Offer Price" + strAlertDelimit3 + "Previous Close" + strAlertDelimit1 + "Previous High" + strAlertDelimit1 + "Previous Low" + strAlertDelimit1 + "Previous Open" + strAlertDelimit1 + "Average Traded Price" + strAlertDelimit1 + "Open Price" + strAlertDelimit1 + "High" + strAlertDelimit1 + "Low" + strAlertDelimit1 + "52Week High/Life Time High" + strAlertDelimit1 + "52Week Low/Life Time Low" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set LTQ fixed params
                strAllAlertString = strAllAlertString + ("Last Traded Quantity" + strAlertDelimit3 + "Previous Volume" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set BID Qty fixed params
                strAllAlertString = strAllAlertString + ("Bid Quantity" + strAlertDelimit3 + "Previous Volume" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;
                //Set Offer Qty fixed params
                strAllAlertString = strAllAlertString + ("Offer Quantity" + strAlertDelimit3 + "Previous Volume" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set Volume fixed params
                strAllAlertString = strAllAlertString + ("Volume" + strAlertDelimit3 + "Previous Volume" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set Value fixed params
                strAllAlertString = strAllAlertString + ("Value" + strAlertDelimit3 + "Previous Value" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set %CHANGE fixed params
                strAllAlertString = strAllAlertString + ("% Change" + strAlertDelimit3 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set Average Price fixed params
                strAllAlertString = strAllAlertString + ("Average Traded Price" + strAlertDelimit3 + "Previous Close" + strAlertDelimit1 + "Previous High" + strAlertDelimit1 + "Previous Low" + strAlertDelimit1 + "Previous Open" + strAlertDelimit1 + "Last Traded Price" + strAlertDelimit1 + "Bid Price" + strAlertDelimit1 + "Offer Price" + strAlertDelimit1 + "Open Price" + strAlertDelimit1 + "High" + strAlertDelimit1 + "Low" + strAlertDelimit1 + "52Week High/Life Time High" + strAlertDelimit1 + "52Week Low/Life Time Low" + strAlertDelimit1 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                //Set OI Net Change fixed params
                strAllAlertString = strAllAlertString + ("Open Interest % Change" + strAlertDelimit3 + "Use Value");
                strAllAlertString = strAllAlertString + strAlertDelimit2;

                // The last section always ends with "|", so this always trims one character,
                // leaving no empty section after a split.
                if (strAllAlertString.EndsWith(strAlertDelimit2))
                    strAllAlertString = strAllAlertString.Substring(0, strAllAlertString.Length - 1);

                return strAllAlertString;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        #region GetAlertField functions
        /// <summary>
        /// Maps a comparison operator string to its AlertOperators code. The match is exact, so "
        /// &gt;=" with a space or any unknown string, including null, returns 0 without throwing.
        /// </summary>
        public static int GetOperatorValue(string strOperator)
        {
            int intOperator = 0;

            try
            {
                if (strOperator == ">=")
                    intOperator = (int)Constants.AlertOperators.GEQUAL;
                else if (strOperator == "<=")
                    intOperator = (int)Constants.AlertOperators.LEQUAL;
                else if (strOperator == ">")
                    intOperator = (int)Constants.AlertOperators.GREATERTHAN;
                else if (strOperator == "<")
                    intOperator = (int)Constants.AlertOperators.LESSERTHAN;
                else if (strOperator == "=")
                    intOperator = (int)Constants.AlertOperators.EQUAL;
            }
            catch (Exception ex)
            {
                throw;
            }
            // 0 is the fallback for unmatched input; GetOperatorString turns a code that matches
            // no operator back into "".
            return intOperator;
        }

        /// <summary>
        /// Reverse of GetOperatorValue: an AlertOperators code becomes its symbol, and any unknown
        /// code becomes an empty string.
        /// </summary>
        public static string GetOperatorString(int intOperatorVal)
        {
            string strOperator = string.Empty;

            try
            {
                if (intOperatorVal == (int)Constants.AlertOperators.GEQUAL)
                    strOperator = ">=";
                else if (intOperatorVal == (int)Constants.AlertOperators.LEQUAL)
                    strOperator = "<=";
                else if (intOperatorVal == (int)Constants.AlertOperators.GREATERTHAN)
                    strOperator = ">";
                else if (intOperatorVal == (int)Constants.AlertOperators.LESSERTHAN)
                    strOperator = "<";
                else if (intOperatorVal == (int)Constants.AlertOperators.EQUAL)
                    strOperator = "=";
            }
            catch (Exception ex)
            {
                throw;
            }
            return strOperator;
        }

        /// <summary>
        /// Maps an alert label from SetAlertString to a numeric parameter code. The codes are
        /// literals here, while GetAlertParamString compares against Constants.AlertParameter, so a
        /// label round-trips only where those enum values equal these numbers.
        /// </summary>
        public static int GetAlertParamValue(string strParameter)
        {
            int intParameter = 0;

            try
            {
                // The match is exact and case-sensitive. An unknown label leaves 0, which is also
                // the code for "Last Traded Price", so callers cannot tell the two apart from the
                // result.
                if (strParameter == "Last Traded Price")
                    intParameter = 0;
                else if (strParameter == "Bid Price")
                    intParameter = 1;
                else if (strParameter == "Offer Price")
                    intParameter = 2;
                else if (strParameter == "Last Traded Quantity")
                    intParameter = 3;
                else if (strParameter == "Bid Quantity")
                    intParameter = 4;
                else if (strParameter == "Offer Quantity")
                    intParameter = 5;
                else if (strParameter == "Volume")
                    intParameter = 6;
                else if (strParameter == "Value")
                    intParameter = 7;
                else if (strParameter == "% Change")
                    intParameter = 8;
                else if (strParameter == "Average Traded Price")
                    intParameter = 9;
                else if (strParameter == "Open Interest % Change")
                    intParameter = 11;
                else if (strParameter == "Previous Close")
                    intParameter = 12;
                else if (strParameter == "Previous High")
                    intParameter = 14;
                else if (strParameter == "Previous Low")
                    intParameter = 16;
                else if (strParameter == "Previous Open")
                    intParameter = 18;
                else if (strParameter == "Open Price")
                    intParameter = 17;
                else if (strParameter == "High")
                    intParameter = 13;
                else if (strParameter == "Low")
                    intParameter = 15;
                else if (strParameter == "52Week High/Life Time High")
                    intParameter = 22;
                else if (strParameter == "52Week Low/Life Time Low")
                    intParameter = 21;
                else if (strParameter == "Use Value")
                    intParameter = 24;
                else if (strParameter == "Previous Volume")
                    intParameter = 19;
                else if (strParameter == "Previous Value")
                    intParameter = 20;
                else if (strParameter == "Previous OI")
                    intParameter = 23;
                else if (strParameter == "Open Interest")
                    intParameter = 10;
            }
            catch (Exception ex)
            {
                throw;
            }
            // Labels such as "Previous OI" and "Open Interest" have codes here even though
            // SetAlertString never emits them, so the map covers more labels than the catalogue.
            return intParameter;
        }

        /// <summary>
        /// Reverse of GetAlertParamValue: turns an AlertParameter code back into the label shown in
        /// the alert catalogue.
        /// </summary>
        public static string GetAlertParamString(int intParameter)
        {
            // The fallback is the text "0", not an empty string, so an unmatched code yields "0"
            // rather than "".
            string strParameter = "0";

            try
            {
                // Each code is compared in turn, and the first match wins.
                if (intParameter == (int)Constants.AlertParameter.LASTTRADEDPRICE)
                    strParameter = "Last Traded Price";
                else if (intParameter == (int)Constants.AlertParameter.BID)
                    strParameter = "Bid Price";
                else if (intParameter == (int)Constants.AlertParameter.OFFER)
                    strParameter = "Offer Price";
                else if (intParameter == (int)Constants.AlertParameter.LASTTRADEDQUANTITY)
                    strParameter = "Last Traded Quantity";
                else if (intParameter == (int)Constants.AlertParameter.BIDQUANTITY)
                    strParameter = "Bid Quantity";
                else if (intParameter == (int)Constants.AlertParameter.OFFERQUANTITY)
                    strParameter = "Offer Quantity";
                else if (intParameter == (int)Constants.AlertParameter.VOLUME)
                    strParameter = "Volume";
                else if (intParameter == (int)Constants.AlertParameter.VALUE)
                    strParameter = "Value";
                else if (intParameter == (int)Constants.AlertParameter.PERCENTCHANGE)
                    strParameter = "% Change";
                else if (intParameter == (int)Constants.AlertParameter.AVERAGEPRICE)
                    strParameter = "Average Traded Price";
                else if (intParameter == (int)Constants.AlertParameter.OINETCHANGE)
                    strParameter = "Open Interest % Change";
                else if (intParameter == (int)Constants.AlertParameter.PREVCLOSE)
                    strParameter = "Previous Close";
                else if (intParameter == (int)Constants.AlertParameter.PREVHIGH)
                    strParameter = "Previous High";
                else if (intParameter == (int)Constants.AlertParameter.PREVLOW)
                    strParameter = "Previous Low";
                else if (intParameter == (int)Constants.AlertParameter.PREVOPEN)
                    strParameter = "Previous Open";
                else if (intParameter == (int)Constants.AlertParameter.OPENPRICE)
                    strParameter = "Open Price";
                else if (intParameter == (int)Constants.AlertParameter.HIGH)
                    strParameter = "High";
                else if (intParameter == (int)Constants.AlertParameter.LOW)
                    strParameter = "Low";
                else if (intParameter == (int)Constants.AlertParameter.WEEK52HIGH)
                    strParameter = "52Week High/Life Time High";
                else if (intParameter == (int)Constants.AlertParameter.WEEK52LOW)
                    strParameter = "52Week Low/Life Time Low";
                else if (intParameter == (int)Constants.AlertParameter.USEVALUE)
                    strParameter = "Use Value";
                else if (intParameter == (int)Constants.AlertParameter.PREVVOLUME)
                    strParameter = "Previous Volume";
                else if (intParameter == (int)Constants.AlertParameter.PREVVALUE)
                    strParameter = "Previous Value";
                else if (intParameter == (int)Constants.AlertParameter.PREVOI)
                    strParameter = "Previous OI";
                else if (intParameter == (int)Constants.AlertParameter.OI)
                    strParameter = "Open Interest";
            }
            catch (Exception ex)
            {
                throw;
            }

            return strParameter;
        }
        #endregion
    }
}
