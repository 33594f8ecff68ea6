/*
 * Checks the product license at startup and publishes the allowed chart segments from it into
 * ConfigManager. VerifyLicense is the entry point and calls LoadLicenseDetails, which reads the
 * license path, the expiry-warning days and the licensing switch from appSettings. When the switch
 * is OFF, the feature list is built without any verification.
 */
using System;


using LORVETRO.LanteTorLicenseBL;

using System.Configuration;


using DaldeRel;

namespace LORVETRO
{
    public static class License
    {

        public static string sConfigPath = string.Empty;
        /// <summary>
        /// Discards the result of LoadLicenseDetails. GenericMethods.StartUpFlag is set to 1 only
        /// when an exception escapes that call, for example one thrown while it writes its own log
        /// entry.
        /// </summary>
        public static void VerifyLicense()
        {
            try
            {
                LoadLicenseDetails();

            }
            catch (Exception e)
            {
                GenericMethods.StartUpFlag = 1;

                ErrorLog.WriteLog("License.cs", "VerifyLicense", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                
            }
        }

        /// <summary>
        /// Returns true when licensing is OFF or the license verifies, in both cases after setting
        /// FTP_CHARTS_SEGMENTS_ALLOWED and its additional info from the feature list. Returns false
        /// when verification fails or on any exception, such as a missing appSetting or a
        /// non-numeric expiry-days value, and logs the reason as a message.
        /// </summary>
        public static bool LoadLicenseDetails()
        {
            bool flag = false;

            try
            {
                LicenseVerifier LicenseVerifierObj = new LicenseVerifier(ConfigurationManager.AppSettings["LicensePath"].ToString(), Convert.ToInt32(ConfigurationManager.AppSettings["LicenseExpiryMessageDays"].ToString()), "10", "") ;
                LicenseVerifier LicenseVerifierObj15 = new LicenseVerifier(Convert.ToString(sConfigPath + "LanteTorLic.bin"), Convert.ToInt32(ConfigurationManager.AppSettings["LicenseExpiryMessageDays"]), "8", "");
                // The comparison is exact and case-sensitive, so a value of "off" still runs full
                // verification.
                if (ConfigurationManager.AppSettings["LicensingStatus"].ToString() == "OFF")
                {
                    LicenseVerifierObj.CreateLicesningOffFeatureList();

                    ConfigManager.FTP_CHARTS_SEGMENTS_ALLOWED  = GenericConfigManager.GetConfigParamValueFromLicense("FTP_CHARTS_SEGMENTS_ALLOWED", LicenseVerifierObj.LicenseFeatureList);
                    ConfigManager.FTP_CHARTS_SEGMENTS_INFO = GenericConfigManager.GetAddnInfoFromLicense("FTP_CHARTS_SEGMENTS_ALLOWED", LicenseVerifierObj.LicenseFeatureList);

                    flag = true;
                }
                else if (LicenseVerifierObj.VerifyLicense(true))
                {
                    flag = true;
                    ConfigManager.FTP_CHARTS_SEGMENTS_ALLOWED = GenericConfigManager.GetConfigParamValueFromLicense("FTP_CHARTS_SEGMENTS_ALLOWED", LicenseVerifierObj.LicenseFeatureList);

                    ConfigManager.FTP_CHARTS_SEGMENTS_INFO = GenericConfigManager.GetAddnInfoFromLicense("FTP_CHARTS_SEGMENTS_ALLOWED", LicenseVerifierObj.LicenseFeatureList);

                    if (LicenseVerifierObj.LicenseExpiryMessage.Length > 0)
                    {
                        ErrorLog.WriteLog("License.cs", "VerifyLicense", LicenseVerifierObj.LicenseExpiryMessage);
                    }
                }
                else
                {
                    ErrorLog.WriteLog("License.cs", "VerifyLicense", LicenseVerifierObj.ErrorMessage);
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("License.cs", "VerifyLicense", ex.Message);
            }

            return flag;
        }

        private static void OnCacheExpire()
        {
            LoadLicenseDetails();
        }
    }
}
