using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DaldeRel
{
    /// <summary>
    /// Reads the site's SingleConStrings.DAT and the application params of one product.
    /// </summary>
    public static class GenericConfigManager
    {
        public static string WEBADMIN_CONN_STRING = string.Empty;
        public static string ODINCONFIG_CONN_STRING = string.Empty;
        public static string CHARTS_INTRADAY_CONN_STRING = string.Empty;
        public static string CHARTS_HISTORIC_CONN_STRING = string.Empty;
        public static bool EXCEPTION_STACKTRACE_STATUS = false;

        // DES keys of the sites' SingleConStrings.DAT files (charts site, auth site)
        private static readonly byte[][] DatKeys = new byte[][]
        {
            new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 },
            GenericMethods.PasswordKey
        };

        public static void PopulateConfigParamsFromDB(string strConfigPath, string strProductId)
        {
            try
            {
                Dictionary<string, string> dConfigParams = PopulateConfigParamsForProduct(strConfigPath, strProductId);
                ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS = GetValue(dConfigParams, "CONST_SECONDLEVEL_AUTH_STATUS");
                ConfigManager.CONST_MAX_ALLOWEDQUESTION = GetValue(dConfigParams, "CONST_MAX_ALLOWEDQUESTION");
                ConfigManager.CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE = GetValue(dConfigParams, "CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GenericConfigManager.cs", "PopulateConfigParamsFromDB", ex.Message);
            }
        }

        public static Dictionary<string, string> PopulateConfigParamsForProduct(string strConfigPath, string strProductId)
        {
            Hashtable htConnStrings = ReadConnectionStrings(strConfigPath);
            WEBADMIN_CONN_STRING = Convert.ToString(htConnStrings["WEBADMIN"]);
            ODINCONFIG_CONN_STRING = Convert.ToString(htConnStrings["ODINCONFIG"]);
            CHARTS_INTRADAY_CONN_STRING = Convert.ToString(htConnStrings["CHARTS_INTRADAY"]);
            CHARTS_HISTORIC_CONN_STRING = Convert.ToString(htConnStrings["CHARTS_HISTORIC"]);

            Dictionary<string, string> dConfigParams = new Dictionary<string, string>();
            Database database = DatabaseFactory.CreateDatabase(WEBADMIN_CONN_STRING, true);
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

        public static string GetAddnInfoFromLicense(string strFeatureName, DataTable dtLicenseFeatures)
        {
            return GetLicenseFeatureColumn(strFeatureName, dtLicenseFeatures, "AddnInfo");
        }

        private static string GetLicenseFeatureColumn(string strFeatureName, DataTable dtLicenseFeatures, string strColumn)
        {
            if (dtLicenseFeatures == null)
                return null;
            DataRow[] drFeature = dtLicenseFeatures.Select("FeatureName = '" + strFeatureName + "'");
            return drFeature.Length > 0 ? Convert.ToString(drFeature[0][strColumn]) : null;
        }

        private static string GetValue(Dictionary<string, string> dConfigParams, string strKey)
        {
            string strValue;
            if (!dConfigParams.TryGetValue(strKey, out strValue))
                ErrorLog.WriteLog("GenericConfigManager.cs", "GetValue", "Key Not Found = " + strKey);
            return strValue ?? string.Empty;
        }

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

        private static string Decrypt(string strLine)
        {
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
