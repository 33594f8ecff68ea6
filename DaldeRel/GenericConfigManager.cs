/*
 * Loads the connection strings and one product's application params at start-up. It reads the
 * connection-string file line by line and decrypts each line with the first DES key whose result
 * contains a pipe. It splits the decrypted text into NAME|value pairs and stores four of them in
 * static fields. It then runs stp_GetApplicationParams on the WEBADMIN connection for the product
 * and copies each returned param by reflection onto matching public static fields of ConfigManager
 * and of this class. MsgManager, UserInfo and GenericMethods.GetUserDetails read the WEBADMIN
 * connection string set here, so this load must run before them.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace DaldeRel
{
    /// <summary>
    /// Reads the site's SingleConStrings.DAT and the application params of one product.
    /// </summary>
    public static class GenericConfigManager
    {
        /// <summary>
        /// Taken from the WEBADMIN entry of the connection file; when that entry is missing,
        /// Convert.ToString turns the null into an empty string.
        /// </summary>
        public static string WEBADMIN_CONN_STRING = string.Empty;
        public static string ODINCONFIG_CONN_STRING = string.Empty;
        public static string CHARTS_INTRADAY_CONN_STRING = string.Empty;
        public static string CHARTS_HISTORIC_CONN_STRING = string.Empty;
        /// <summary>
        /// PopulateConfigParamsFromDB passes this type to SetParams as well as ConfigManager, so
        /// this and the other public static fields of this class are also set from a param of the
        /// same name.
        /// </summary>
        public static bool EXCEPTION_STACKTRACE_STATUS = false;
        public static bool ALERTS_ACTIVE_STATUS = false;
        public static bool DPGATEWAY_ACTIVE_STATUS = false;
        /// <summary>
        /// SetParams handles no DataTable fields, so a param with this name is ignored and the
        /// field keeps its value.
        /// </summary>
        public static DataTable ExchangeProductTypeMapping = null;
        public static bool IPO_ACTIVE_STATUS = false;
        public static bool IS_SSO_ENABLED = false;
        public static DataTable LanteTorMasterColumnList = null;
        /// <summary>
        /// SetParams adds to these lists rather than replacing them: each non-blank comma-separated
        /// item becomes a key mapped to itself. For example "A, B,,C" gives the keys A, B and C.
        /// </summary>
        public static Dictionary<string, string> MANAGER_VERSION_10XPLUSCRP_LIST = new Dictionary<string, string>();
        public static Dictionary<string, string> MANAGER_VERSION_10X_LIST = new Dictionary<string, string>();
        public static Dictionary<string, string> MANAGER_VERSION_INTEGRATED_10X_LIST = new Dictionary<string, string>();
        public static bool MF_ACTIVE_STATUS = false;
        public static string OCPROFILEDB_CONN_STRING = string.Empty;
        public static int OCRESTCALL_TIMEOUTVALUE = 0;
        public static string OCUserIdForHA = string.Empty;
        public static string OCValidityname = string.Empty;
        public static bool PG_ACTIVE_STATUS = false;
        public static bool PMS_ACTIVE_STATUS = false;
        public static string SECONDLEVEL_PTN_TYPE = string.Empty;
        public static string SINGLEINTERFACE_ACTIVE_STATUS = string.Empty;
        public static string SSO_HOST_IP_ADDRESS = string.Empty;
        public static bool TRADING_ACTIVE_STATUS = false;
        public static string WEBADMINREAD_CONN_STRING = string.Empty;

        // DES keys of the sites' SingleConStrings.DAT files (charts site, auth site)
        private static readonly byte[][] DatKeys = new byte[][]
        {
            new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 },
            GenericMethods.PasswordKey
        };

        /// <summary>
        /// Catches every exception from the load and only logs its message. After a bad file or a
        /// failed query the caller carries on with whatever values the fields already held, whether
        /// defaults or earlier loads.
        /// </summary>
        public static void PopulateConfigParamsFromDB(string strConfigPath, string strProductId)
        {
            try
            {
                Dictionary<string, string> dConfigParams = PopulateConfigParamsForProduct(strConfigPath, strProductId);
                // ConfigManager is filled first, then this class from the same dictionary, so a
                // param whose name matches a field in both types sets both.
                SetParams(typeof(ConfigManager), dConfigParams);
                // A param named like one of this class's connection-string fields, such as
                // WEBADMIN_CONN_STRING, replaces the value just read from the file.
                SetParams(typeof(GenericConfigManager), dConfigParams);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GenericConfigManager.cs", "PopulateConfigParamsFromDB", ex.Message);
            }
        }

        /// <summary>
        /// Exceptions from reading the file or running the query propagate to the caller. The four
        /// connection fields are assigned before the query runs, so they stay set even when the
        /// query fails.
        /// </summary>
        public static Dictionary<string, string> PopulateConfigParamsForProduct(string strConfigPath, string strProductId)
        {
            Hashtable htConnStrings = ReadConnectionStrings(strConfigPath);
            WEBADMIN_CONN_STRING = Convert.ToString(htConnStrings["WEBADMIN"]);
            ODINCONFIG_CONN_STRING = Convert.ToString(htConnStrings["ODINCONFIG"]);
            CHARTS_INTRADAY_CONN_STRING = Convert.ToString(htConnStrings["CHARTS_INTRADAY"]);
            CHARTS_HISTORIC_CONN_STRING = Convert.ToString(htConnStrings["CHARTS_HISTORIC"]);

            Dictionary<string, string> dConfigParams = new Dictionary<string, string>();
            Database database = DatabaseFactory.CreateDatabase(WEBADMIN_CONN_STRING, true);
            // Only the first result table is read, and it must have sParamName and sParamValue
            // columns; if a name appears twice, the later row's value wins.
            DataSet dsReturn = database.ExecuteDataSet("stp_GetApplicationParams", strProductId);
            foreach (DataRow row in dsReturn.Tables[0].Rows)
                dConfigParams[row["sParamName"].ToString()] = row["sParamValue"].ToString();
            return dConfigParams;
        }

        /// <summary>
        /// The value of a licensed feature (columns FeatureName, FeatureValue, AddnInfo), or null when it is not licensed.
        /// </summary>
        public static string GetConfigParamValueFromLicense(string strFeatureName, DataTable dtLicenseFeatures)
        {
            return GetLicenseFeatureColumn(strFeatureName, dtLicenseFeatures, "FeatureValue");
        }

        /// <summary>
        /// Uses the same row lookup as GetConfigParamValueFromLicense but returns the AddnInfo
        /// column.
        /// </summary>
        public static string GetAddnInfoFromLicense(string strFeatureName, DataTable dtLicenseFeatures)
        {
            return GetLicenseFeatureColumn(strFeatureName, dtLicenseFeatures, "AddnInfo");
        }

        /// <summary>
        /// Returns the given column of the first row whose FeatureName matches, or null when the
        /// table is null or no row matches. A DBNull cell comes back as an empty string through
        /// Convert.ToString.
        /// </summary>
        private static string GetLicenseFeatureColumn(string strFeatureName, DataTable dtLicenseFeatures, string strColumn)
        {
            if (dtLicenseFeatures == null)
                return null;
            // Select evaluates the filter on every row with the name as a quoted literal; the
            // table's CaseSensitive setting decides whether letter case matters.
            DataRow[] drFeature = dtLicenseFeatures.Select("FeatureName = '" + strFeatureName + "'");
            return drFeature.Length > 0 ? Convert.ToString(drFeature[0][strColumn]) : null;
        }

        // each text, number or flag setting of the class takes the param of its name; flags are ON, TRUE, Y or 1;
        // a list (the manager versions) takes its comma-separated items as keys
        private static void SetParams(Type tSettings, Dictionary<string, string> dConfigParams)
        {
            // Only public static fields are visited, so private members such as DatKeys are never
            // touched.
            foreach (FieldInfo field in tSettings.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string strValue;
                // Literal (const) fields cannot be set through reflection and are skipped, as is
                // any field with no param of its name. Names match exactly, case included, because
                // the dictionary uses the default comparer.
                if (field.IsLiteral || !dConfigParams.TryGetValue(field.Name, out strValue))
                    continue;
                // A field of any type other than string, int, bool or Dictionary<string, string>
                // is left unchanged.
                if (field.FieldType == typeof(string))
                    field.SetValue(null, strValue);
                else if (field.FieldType == typeof(int))
                    field.SetValue(null, Convert.ToInt32(strValue));
                else if (field.FieldType == typeof(bool))
                    field.SetValue(null, Array.IndexOf(new[] { "ON", "TRUE", "Y", "1" }, strValue.Trim().ToUpper()) >= 0);
                else if (field.FieldType == typeof(Dictionary<string, string>))
                    foreach (string strItem in strValue.Split(','))
                        if (strItem.Trim().Length > 0)
                            ((Dictionary<string, string>)field.GetValue(null))[strItem.Trim()] = strItem.Trim();
            }
        }

        /// <summary>
        /// Each non-blank line is one base64 block whose decrypted text can hold several
        /// newline-separated NAME|value entries. Text after a second pipe is dropped, entries
        /// without a pipe are skipped, and a later entry with the same name replaces an earlier
        /// one. For example, "WEBADMIN|x" stores x under WEBADMIN.
        /// </summary>
        private static Hashtable ReadConnectionStrings(string strConfigPath)
        {
            Hashtable htConnStrings = new Hashtable();
            foreach (string strLine in File.ReadAllLines(strConfigPath))
            {
                if (strLine.Trim() == string.Empty)
                    continue;
                foreach (string strPair in Decrypt(strLine).Split('\n'))
                {
                    string[] arrValues = strPair.Split('|');
                    if (arrValues.Length > 1)
                        htConnStrings[arrValues[0]] = arrValues[1];
                }
            }
            return htConnStrings;
        }

        /// <summary>
        /// Tries each DatKeys entry in order, using the key as the IV too, and accepts the first
        /// result that contains a pipe. A key that fails padding throws CryptographicException,
        /// which is caught so the next key can be tried. When no key works, the exception thrown at
        /// the end aborts ReadConnectionStrings and so the whole load.
        /// </summary>
        private static string Decrypt(string strLine)
        {
            // Invalid base64 throws FormatException here, before any key is tried, and the loop's
            // catch does not handle it.
            byte[] bytData = Convert.FromBase64String(strLine);
            foreach (byte[] bytKey in DatKeys)
            {
                try
                {
                    string strText = Encoding.UTF8.GetString(GenericMethods.DesTransform(bytKey, bytData, false));
                    if (strText.IndexOf('|') >= 0)
                        return strText;
                }
                catch (CryptographicException)
                {
                }
            }
            throw new CryptographicException("SingleConStrings.DAT line not readable");
        }
    }
}
