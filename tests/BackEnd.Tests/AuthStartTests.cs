/*
 * Loads the settings the auth service reads at start from Site.AuthDat into both ConfigManager
 * classes and the message table, then checks sample values of each. The loads must come before the
 * reads, since the checks read the static fields they fill.
 */
using AuthConstants;
using Xunit;

namespace BackEnd.Tests
{
    public class AuthStartTests
    {
        [Fact]
        public void StartLoadsConfigMessagesAndRules()
        {
            ConfigManager.PopulateConfigParamsFromDB(Site.AuthDat);
            DaldeRel.GenericConfigManager.PopulateConfigParamsFromDB(Site.AuthDat, "12");
            MsgMaster.LoadMsgMaster();

            Assert.StartsWith("Server=127.0.0.1;", ConfigManager.WEBADMIN_CONN_STRING);
            Assert.Equal("3", ConfigManager.FAILED_LOGIN_ATTEMPTS);
            Assert.Equal("Your E-Cipher code", ConfigManager.ECIPHER_SUBJECT);
            Assert.Equal(60, ConfigManager.NUMERICGRID_CACHE_EXPIRY);
            Assert.Equal("ON", ConfigManager.NUMERICGRID_AUTOGENERATION_ALLOWED);
            Assert.Equal("ON", DaldeRel.ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS);
            Assert.Equal("3", DaldeRel.ConfigManager.CONST_MAX_ALLOWEDQUESTION);
            // The auth connection string is the generic one with pool-size settings appended.
            Assert.Equal(ConfigManager.WEBADMIN_CONN_STRING, DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING + ";Min Pool Size=25; Max Pool Size=100;");
            Assert.Equal("Invalid OTP", MsgMaster.GetMsgCodeValue("A7"));
            // The first cell of the first rules table contains a "<CLEN>" element.
            Assert.Contains("<CLEN>", new ECipher.ECipher().LoadECipherRules().Tables[0].Rows[0][0].ToString());
        }
    }
}
