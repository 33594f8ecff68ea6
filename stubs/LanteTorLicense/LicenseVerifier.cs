// Stand-in for the LanteTor licence library (LORVETRO.LanteTorLicenseBL), which can't be had here.
// It verifies no licence: VerifyLicense always refuses, and no feature is ever licensed.
using System.Data;

namespace LORVETRO.LanteTorLicenseBL
{
    public class LicenseVerifier
    {
        public LicenseVerifier(string strLicenseFilePath, int iExpiryMessageDays, string strProductCode, string strMachineKey)
        {
            LicenseFeatureList = new DataTable();
            LicenseFeatureList.Columns.Add("FeatureName");
            LicenseFeatureList.Columns.Add("FeatureValue");
            LicenseFeatureList.Columns.Add("AddnInfo");
            LicenseExpiryMessage = string.Empty;
            ErrorMessage = "Licence " + strLicenseFilePath + " for product " + strProductCode + " could not be verified";
        }

        public DataTable LicenseFeatureList { get; private set; }

        public string LicenseExpiryMessage { get; private set; }

        public string ErrorMessage { get; private set; }

        public bool VerifyLicense(bool bCheckExpiry)
        {
            return false;
        }

        public void CreateLicesningOffFeatureList()
        {
            LicenseFeatureList.Clear();
        }
    }
}
