/*
 * Holds shared static helpers for a trading front end. One helper expands a market-segment bitmask
 * into per-segment ON/OFF flags, and another flags three segment ids. One maps old product-type
 * names to new ones, and three format dates and trace numbers from the local clock. Two public
 * AES-CBC encryption wrappers feed a shared private Encrypt routine and Base64-encode its bytes.
 * The last helper fetches a publisher list from a REST endpoint once and keeps it in the ASP.NET
 * cache, so later calls in the same application read the cached dictionary instead of calling out
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

using DaldeRel;
using System.Security.Cryptography;
using System.Messaging;
using Newtonsoft.Json.Linq;


using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Caching;
using Newtonsoft.Json;



namespace IxtaRix
{
    public static partial class CommonMethods
    {

        #region Belnolia Code Start

        /// <summary>
        /// Separator held as a char array, the form String.Split accepts, for pipe-delimited
        /// fields.
        /// </summary>
        private static char[] chrFldDeLmt = "|".ToCharArray();
        /// <summary>
        /// Separator between a name and its value inside one field.
        /// </summary>
        private static char[] chrNameValDeLmt = "=".ToCharArray();
        /// <summary>
        /// Day and month are both 01, so parsing this gives the same date whether the culture reads
        /// day-first or month-first.
        /// </summary>
        private static string sBaselineDate = "01/01/1980 00:00:00";
        /// <summary>
        /// Public and static, so one value is shared by every caller and thread in the process.
        /// </summary>
        public static bool isUpdateVar = true;
        private static string iAMOLicenseAllowedForUser = "";

        #endregion Belnolia Code End
        #region * Load Dynamic (Trading) Segments to Show / Hide in Net Posistion Widnow *
        /// <summary>
        /// Tests 21 fixed bit values against the mask and returns one entry per bit, keyed by the
        /// bit's decimal string, with "ON" if set and "OFF" otherwise. Every key is always present,
        /// so callers can index without checking. For example, a mask of 3 sets keys "1" and "2" to
        /// ON and the other 19 to OFF, while a mask of 0 gives all OFF.
        /// </summary>
        public static Dictionary<string, string> GetTradingSegmentList(int _iMarketSegmentId)
        {
            Dictionary<string, string> dSegment = new Dictionary<string, string>();
            try
            {
                //NSE Equity
                if ((_iMarketSegmentId & 1) == 1)
                {
                    dSegment.Add(1.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(1.ToString(), "OFF");
                }

                //NSE FNO
                if ((_iMarketSegmentId & 2) == 2)
                {
                    dSegment.Add(2.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(2.ToString(), "OFF");
                }

                //BSE Equity
                if ((_iMarketSegmentId & 8) == 8)
                {
                    dSegment.Add(8.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(8.ToString(), "OFF");
                }

                //BSE FNO
                if ((_iMarketSegmentId & 4) == 4)
                {
                    dSegment.Add(4.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(4.ToString(), "OFF");
                }

                //BSE Currency F
                if ((_iMarketSegmentId & 16) == 16)
                {
                    dSegment.Add(16.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(16.ToString(), "OFF");
                }

                //SLBM Equity
                if ((_iMarketSegmentId & 8388608) == 8388608)
                {
                    dSegment.Add(8388608.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(8388608.ToString(), "OFF");
                }

                //Equity CD
                if ((_iMarketSegmentId & 64) == 64)
                {
                    dSegment.Add(64.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(64.ToString(), "OFF");
                }


                //NSE Equity SME
                if ((_iMarketSegmentId & 8192) == 8192)
                {
                    dSegment.Add(8192.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(8192.ToString(), "OFF");
                }

                //NSE CD
                if ((_iMarketSegmentId & 256) == 256)
                {
                    dSegment.Add(256.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(256.ToString(), "OFF");
                }

                //NSE CD Currency Option
                if ((_iMarketSegmentId & 1024) == 1024)
                {
                    dSegment.Add(1024.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(1024.ToString(), "OFF");
                }

                //NSE CD Interest Rate Option
                if ((_iMarketSegmentId & 2048) == 2048)
                {
                    dSegment.Add(2048.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(2048.ToString(), "OFF");
                }

                //NSE Commodity Futures
                if ((_iMarketSegmentId & 268435456) == 268435456)
                {
                    dSegment.Add(268435456.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(268435456.ToString(), "OFF");
                }

                //MCX Commodity Futures
                if ((_iMarketSegmentId & 512) == 512)
                {
                    dSegment.Add(512.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(512.ToString(), "OFF");
                }

                //MCX Commodity Option
                if ((_iMarketSegmentId & 4096) == 4096)
                {
                    dSegment.Add(4096.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(4096.ToString(), "OFF");
                }

                //NSE Equity Option
                if ((_iMarketSegmentId & 16384) == 16384)
                {
                    dSegment.Add(16384.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(16384.ToString(), "OFF");
                }

                //NSE Equity RS
                if ((_iMarketSegmentId & 32768) == 32768)
                {
                    dSegment.Add(32768.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(32768.ToString(), "OFF");
                }

                //NSE Equity RS ODIN
                if ((_iMarketSegmentId & 262144) == 262144)
                {
                    dSegment.Add(262144.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(262144.ToString(), "OFF");
                }
                //BSE Equity AB
                if ((_iMarketSegmentId & 65536) == 65536)
                {
                    dSegment.Add(65536.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(65536.ToString(), "OFF");
                }
                //BSE Equity SME
                if ((_iMarketSegmentId & 2097152) == 2097152)
                {
                    dSegment.Add(2097152.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(2097152.ToString(), "OFF");
                }
                //BSE Equity SME RS
                if ((_iMarketSegmentId & 536870912) == 536870912)
                {
                    dSegment.Add(536870912.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(536870912.ToString(), "OFF");
                }

                //NCDEX Futures
                if ((_iMarketSegmentId & 67108864) == 67108864)
                {
                    dSegment.Add(67108864.ToString(), "ON");
                }
                else
                {
                    dSegment.Add(67108864.ToString(), "OFF");
                }
            }
            catch (Exception ex)
            {
                // On failure the partly filled dictionary is still returned, after logging the
                // mask that caused it.
                DaldeRel.ErrorLog.WriteLog("CommonMethods.cs", "getSegmentList() :  " + _iMarketSegmentId, DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dSegment;
        }
        #endregion
        #region Load/Save Product Short Name from Cache
        /// <summary>
        /// Looks up sOldProdTypeName in the OLD_NAME column of ProductTypeNameMaping and returns
        /// its NEW_NAME. It returns an empty string when nothing matches or the lookup throws.
        /// </summary>
        public static string GetNewProductTypeNameFromCache(string sOldProdTypeName, string sExchange)
        {
            string sNewOrderProductName = string.Empty;
            try
            {
                // Doubling single quotes keeps a name such as O'X inside the quoted filter
                // literal; a null name becomes an empty filter value instead of throwing.
                string sFilterName = (sOldProdTypeName ?? string.Empty).Replace("'", "''");
                DataRow[] drOldNameMatches = ProductTypeNameMaping.Select("OLD_NAME='" + sFilterName + "'");
                if (drOldNameMatches.Length > 0)
                {
                    // A single match is used whatever its INSTRUMENT. If NEW_NAME is DBNull or not
                    // a string, the "as" cast yields null and null is returned.
                    if (drOldNameMatches.Length == 1)
                        sNewOrderProductName = drOldNameMatches[0]["NEW_NAME"] as string;
                    else
                    {
                        // When several rows share the old name, the exchange picks the row: the
                        // two equity exchanges use INSTRUMENT=1 and everything else uses
                        // INSTRUMENT=2. If no row has that INSTRUMENT, indexing [0] throws, the
                        // catch logs it, and an empty string is returned.
                        if (sExchange == "NSE Equity" || sExchange == "BSE Equity")
                            sNewOrderProductName = ProductTypeNameMaping.Select("OLD_NAME='" + sFilterName + "' and INSTRUMENT=1")[0]["NEW_NAME"] as string;
                        else
                            sNewOrderProductName = ProductTypeNameMaping.Select("OLD_NAME='" + sFilterName + "' and INSTRUMENT=2")[0]["NEW_NAME"] as string;
                    }

                }



            }
            catch (System.Exception ex)
            {
                DaldeRel.ErrorLog.WriteLog("CommonMethods.cs", "GetNewProductTypeNameFromCache", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return sNewOrderProductName;
        }
        #endregion

        /// <summary>
        /// Returns true only for segment ids 16, 16384 and 32768, three of the single-bit values
        /// used in GetTradingSegmentList. A combined mask such as 16|1 matches no case and returns
        /// false.
        /// </summary>
        public static bool IsNegativeValueExchange(int sSegId)
        {
            bool IsExchangeNegativeValue = false;
            try
            {

                switch (Convert.ToInt32(sSegId))
                {
                    case 16:
                        IsExchangeNegativeValue = true;
                        break;
                    case 16384:
                        IsExchangeNegativeValue = true;
                        break;
                    case 32768:
                        IsExchangeNegativeValue = true;
                        break;
                    default:
                        IsExchangeNegativeValue = false;
                        break;

                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.WriteLog("CommonMethods", "IsNegativeValueExchange", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return IsExchangeNegativeValue;
        }



        /// <summary>
        /// Formats the local date Days days from now as day-month abbreviation-year; the month
        /// abbreviation follows the current culture. Fractional days move the time too, so 0.5
        /// called in the afternoon lands on the next date.
        /// </summary>
        public static string GetGTDDate(double Days)
        {
            try
            {

                DateTime date = DateTime.Now;
                // Zero keeps today's date. Any other value, including a negative one, shifts the
                // date, and a result outside DateTime's range throws and is rethrown.
                if (Days != 0)
                    date = date.AddDays(Days);
                return date.ToString("dd-MMM-yyyy");
            }
            catch (Exception objException)
            {
                
                throw objException;
            }
        }

        /// <summary>
        /// Gives the same result as GetGTDDate for the same Days value.
        /// </summary>
        public static string GetGTTDate(double Days)
        {
            try
            {
                DateTime date = DateTime.Now;
                if (Days != 0)
                    date = date.AddDays(Days);
                return date.ToString("dd-MMM-yyyy");
            }
            catch (Exception objException)
            {

                throw objException;
            }
        }
        /// <summary>
        /// Encrypts raw with the configured session key and a fixed 16-byte IV, then returns the
        /// ciphertext as standard Base64. It returns an empty string if anything throws here.
        /// </summary>
        public static string EncryptAesManagedforGALVINIA(string raw)
        {
            string EncryptString = "";
            try
            {
                // The ASCII bytes of the key must number 16, 24 or 32, or setting the AES key
                // inside Encrypt throws.
                Byte[] keyArray = UTF8Encoding.ASCII.GetBytes(DaldeRel.ConfigManager.BELNOLIA_TPSSO_SESSION_ENC_KEY);
                Byte[] IV = UTF8Encoding.ASCII.GetBytes("IVIVIVIVIVIVIVIV");
                using (AesManaged crypt = new AesManaged())
                {
                    // Encrypt catches its own errors and returns two zero bytes, so a bad key
                    // yields the Base64 text of those bytes here, not an empty string.
                    Byte[] resultArray = Encrypt(raw, keyArray, IV);
                    EncryptString = Convert.ToBase64String(resultArray);
                }
            }
            catch (Exception exception)
            {
                EncryptString = "";
                ErrorLog.WriteLog("CommonMethods", "EncryptAesManagedforGALVINIA", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return EncryptString;
        }

        /// <summary>
        /// Encrypts the text with AES in CBC mode using the given key and IV. StreamWriter's
        /// default UTF-8 encoding turns the text into bytes, and the cipher's default PKCS7 padding
        /// fills out the last 16-byte block.
        /// </summary>
        private static Byte[] Encrypt(String plainText, Byte[] Key, Byte[] IV)
        {
            Byte[] encrypted;
            try
            {

                // Create a AesManaged object
                using (AesManaged aesAlg = new AesManaged())
                {
                    aesAlg.Mode = CipherMode.CBC;
                    aesAlg.Key = Key;
                    aesAlg.IV = IV;
                    // Create an encryptor to perform the stream transform.
                    ICryptoTransform encryptor = aesAlg.CreateEncryptor();
                    // Create the streams used for encryption.
                    using (MemoryStream msEncrypt = new MemoryStream())
                    {
                        // The writer, crypto stream and memory stream are stacked so text written
                        // at the top comes out as ciphertext in memory.
                        using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                        {
                            using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                            {
                                //Write all data to the stream.
                                swEncrypt.Write(plainText);
                            }
                            // Read only after the writer is disposed: disposing it disposes the
                            // CryptoStream, which writes the final padded block. Reading earlier
                            // would lose that last block. ToArray still works on the closed
                            // MemoryStream.
                            encrypted = msEncrypt.ToArray();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Failure returns a two-byte zero array instead of null, so callers' Base64 step
                // does not throw.
                encrypted = new byte[2];
                ErrorLog.WriteLog("CommonMethods", "Encrypt", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            // Return the encrypted bytes from the memory stream.
            return encrypted;

        }

        /// <summary>
        /// Joins the user id and the local time to the second with an underscore. Two calls for the
        /// same user in the same second return the same value, and a null id gives a value that
        /// starts with the underscore.
        /// </summary>
        public static string GenerateTraceNo(string strUserId)
        {
            try
            {

                return strUserId + "_" + DateTime.Now.ToString("ddMMyyyyHHmmss");
            }
            catch (Exception objException)
            {
                
                throw objException;
            }
        }

        #region  WA 
        /// <summary>
        /// Encrypts raw with a fixed 32-byte key, which gives AES-256, and the same fixed IV as
        /// above. It then removes the three Base64 characters that are not letters or digits, so
        /// the result holds only letters and digits.
        /// </summary>
        public static string EncryptAESforWASession(string raw)
        {
            string EncryptString = "";
            try
            {
                Byte[] keyArray = UTF8Encoding.ASCII.GetBytes("WA-SESSION-KEY-PLACEHOLDER-00000");
                Byte[] IV = UTF8Encoding.ASCII.GetBytes("IVIVIVIVIVIVIVIV");
                Byte[] resultArray = Encrypt(raw, keyArray, IV);
                EncryptString = Convert.ToBase64String(resultArray);
                // Removing '/', '+' and '=' drops characters from the encoding, so the stripped
                // text is not guaranteed to decode back as Base64.
                EncryptString = EncryptString.Replace("/", "");
                EncryptString = EncryptString.Replace("+", "");
                EncryptString = EncryptString.Replace("=", "");

            }
            catch (Exception exception)
            {
                // On failure the exception is not logged and an empty string is returned.
                EncryptString = "";
            }
            return EncryptString;
        }
        #endregion
        #region  OMEx
        /// <summary>
        /// Returns a dictionary from publisher code to publisher name. It is fetched from the
        /// configured API only when the cache has no entry, then stored with no expiry and
        /// NotRemovable priority, so it stays until the application restarts.
        /// </summary>
        public static Dictionary<string, string> LoadPublisherListFromOMEx()
        {
            Dictionary<string, string> dPubList = new Dictionary<string, string>();
            try
            {
                // HttpContext.Current is null outside a web request, which throws here; the catch
                // logs it and an empty dictionary is returned.
                if (HttpContext.Current.Cache["OMEx-PublisherList"] == null)
                {// Get publisher list from OMEx if not in the cache.
                    // With no API URL configured, an empty dictionary is returned and nothing is
                    // cached, so each call checks again.
                    if (!String.IsNullOrEmpty(DaldeRel.ConfigManager.OMEX_API_URL))
                    {
                        string fetchURL = DaldeRel.ConfigManager.OMEX_API_URL + "PublisherList";
                        JObject jObject = DaldeRel.RestClientHelper.Get<JObject>(fetchURL, null);
                        // A false status returns an empty dictionary and caches nothing, so the
                        // next call retries the fetch.
                        if (Convert.ToBoolean(jObject.GetValue("status")))
                        {
                            JArray jArray = JArray.FromObject(jObject.GetValue("data"));
                            dPubList = new Dictionary<string, string>();
                            foreach (JObject plan in jArray)
                            {
                                string value1 = plan.GetValue("sPublisherCode").ToString();
                                string value2 = plan.GetValue("sPublisherName").ToString();
                                // A repeated publisher code makes Add throw, which skips the cache
                                // step and returns only the entries added before it.
                                dPubList.Add(value1, value2);
                            }
                            // Save the publisher list to the cache.
                            HttpContext.Current.Cache.Add("OMEx-PublisherList", dPubList, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
                        }
                    }
                }
                else
                    dPubList = (Dictionary<string, string>)HttpContext.Current.Cache["OMEx-PublisherList"];

            }
            catch (System.Exception ex)
            {
                DaldeRel.ErrorLog.WriteLog("CommonMethods", "LoadPublisherListFromOMEx", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dPubList;
        }


        #endregion


    }
}
