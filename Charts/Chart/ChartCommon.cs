/*
 * Holds shared codes, query-string parameter names and process-wide settings for the chart
 * service, plus stateless helpers for client addresses and Base64 text. IntialiseChartServer must
 * run within an HTTP request before the static settings are read, because it loads them from a
 * file in the application root. Until it succeeds, the flags are false and DefaultCompressLevel is
 * zero.
 */
#region  NameSpaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Xsl;
using DaldeRel;

#endregion

namespace LORVETRO
{
    public class ChartCommon
    {
        public static string strOdinFeedConnection = string.Empty;
        public ChartCommon()
        {

        }

        public const int CHART_VER1 = 1;
        public const int CHART_VER2 = 2;

        #region Enumerators

        public const int PRODUCT_DIET = 1;
        public const int PRODUCT_LANTETOR = 2;
        public const int PRODUCT_IWIN = 3;

        #endregion

        #region GET TYPE OF CHART DATA

        public const int CHART_INTRADAYHISTORIC = 1;
        public const int CHART_HISTORIC = 2;
        public const int CHART_CONTINUOUS = 3;
        public const int CHART_EXPIRY_STRATEGY = 4;

        /// <summary>
        /// Members reuse the CHART_ constants, so an integer code such as 3 casts straight to
        /// CONTINUOUS and back.
        /// </summary>
        public enum TYPE_OF_CHART
        {
            INTRADAY_HISTORIC = CHART_INTRADAYHISTORIC,
            HISTORIC = CHART_HISTORIC,
            CONTINUOUS = CHART_CONTINUOUS,
            EXPIRY_STRATEGY = CHART_EXPIRY_STRATEGY
        }

        public const string END_OF_LINE = "\r\n";
        public const string LUT_CHART_DATEFORMAT = "dd/MM/yyyy HH:mm:ss";

        #endregion

        #region Query String

        /// <summary>
        /// Each value is the parameter name as it appears in the request, which can differ from the
        /// constant's name: QueryString_TypeOfChart reads TypeOfData and QueryString_Days reads
        /// IntradayHistoric.
        /// </summary>
        public const string QueryString_MarketSegment = "MarketSegment";
        public const string QueryString_Token = "Token";
        public const string QueryString_LastUpdateTime = "LastUpdateTime";
        public const string QueryString_TypeOfChart = "TypeOfData";
        public const string QueryString_Days = "IntradayHistoric";
        public const string QueryString_ChartType = "ChartType";
        public const string QueryString_Records = "Records";
        public const string QueryString_Continuous = "Continuous";
        public const string QueryString_Symbol = "Symbol";
        public const string QueryString_Product = "Product";
        public const string QueryString_CompLevel = "CompLevel";
        public const string QueryString_BarInterval = "BarInterval";
        public const string QueryString_ChartVersion = "Ver";

        #endregion

        #region Intialise Charts - Static Varibles

        public static Dictionary<string, string> DBConfigValue;
        public static bool bSTACKTRACE;
        public static bool bDBLoggig;
        public static int DefaultCompressLevel;

        #endregion

        /// <summary>
        /// Outside a request, or on a missing key or a non-numeric compression level, the exception
        /// is logged and swallowed, leaving that setting and every later one unchanged. The
        /// stack-trace flag passed to the log still holds its earlier value if the failure comes
        /// before it is assigned.
        /// </summary>
        public static void IntialiseChartServer()
        {
            try
            {
                String dbConfigFile = System.Web.HttpContext.Current.Request.PhysicalApplicationPath
                                      + "SingleConStrings.DAT";

                DBConfigValue = GenericConfigManager.PopulateConfigParamsForProduct(dbConfigFile,
                                                                                    "25");
                // The flags are true only for the text TRUE in any letter case; any other value,
                // blank included, gives false.
                bSTACKTRACE = DBConfigValue["CHART_Service_EXCEPTION_STACKTRACE_STATUS"].ToUpper().Equals("TRUE");
                bDBLoggig = DBConfigValue["CHART_Service_DBLOGGING"].ToUpper().Equals("TRUE");

                string strCompressionLevel = DBConfigValue["CHART_Service_COMPRESSIONLEVEL"];
                // A blank or whitespace-only level gives -1, while " 6 " parses to 6 because
                // surrounding whitespace is accepted.
                if (strCompressionLevel.Trim() != string.Empty)
                {
                    DefaultCompressLevel = Convert.ToInt32(strCompressionLevel);
                }
                else
                {
                    DefaultCompressLevel = -1;
                }


            }
            catch (Exception e)
            {
                DaldeRel.ErrorLog.WriteLog("ChartCommon.cs", "IntialiseChartServer", bSTACKTRACE, e);
            }
        }

        public static string GetClientIpAddress(System.Web.UI.Page ObjRequest)
        {
            string strIpAddress = string.Empty;
            try
            {
                strIpAddress = ObjRequest.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if (strIpAddress != null)
                {
                    strIpAddress = strIpAddress.Split(',')[0].Trim();
                }
                if (strIpAddress == null)
                {
                    strIpAddress = ObjRequest.Request.ServerVariables["REMOTE_ADDR"];
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("CommonMethods.cs", "GetClientIpAddress", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }
            return strIpAddress.Trim();
        }

        public static string EncodeToBase64(string strUnencodedData)
        {
            string strEncodedData = String.Empty;

            try
            {
                // ASCII encoding turns any character above 127 into '?', so such text does not
                // round-trip; "AB" gives bytes 65, 66 and then "QUI=".
                Byte[] bytEncode = System.Text.Encoding.ASCII.GetBytes(strUnencodedData);
                strEncodedData = Convert.ToBase64String(bytEncode);
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return strEncodedData;
        }


        public static string DecodeToBase64(string strEncodedData)
        {
            string strDecodedData = string.Empty;

            try
            {
                MemoryStream objMemoryStream =
                    new MemoryStream(
                        Convert.FromBase64String(strEncodedData));
                // The reader decodes as UTF-8 unless a byte-order mark says otherwise, which
                // covers the ASCII output of EncodeToBase64; malformed Base64 throws
                // FormatException to the caller.
                StreamReader objStreamReader = new StreamReader(objMemoryStream);
                strDecodedData = objStreamReader.ReadToEnd();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strDecodedData;
        }
    }
}
