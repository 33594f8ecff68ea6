/*
 * Checks logins, sessions, PTN changes and user record requests for the seeded trading users,
 * through the User and LanteTorSession calls that the front end makes. The constructor loads the
 * shared trader configuration and puts login failures, user status, PTNs, MPIN attempts and the
 * recorded gateway messages back to a known state. Received reads the gateway requests recorded in
 * the octrans database in arrival order, and tests compare their labels and leading tags. Two
 * tests turn on the Redis user data flag, and Dispose clears it again.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using DaldeRel;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Logins, sessions and PTNs of the seeded trading users (db/webadmin.sql); ODIN users are answered by the gateway stand-in,
    // the session store, the OC REST API and the cache service by the services stand-in (both started by start.sh)
    public class UserTests : IDisposable
    {
        public UserTests()
        {
            // The configuration and product names must be loaded before any User is built.
            TradingLibraryTests.Trader();
            // Every trading user gets zero failed logins; user 2003 gets status 2, user 2004 gets
            // status 0 and all the others get status 1.
            Site.Sql("UPDATE tbl_TradingUser SET nFailedLogins = 0, nStatus = IF(nWAUserId = 2003, 2, IF(nWAUserId = 2004, 0, 1))");
            Site.Sql("UPDATE tbl_WAUser SET sPTN = 'GHK4xpACpNw=' WHERE nWAUserId BETWEEN 2001 AND 2005");
            // With the gateway message table emptied, Received(1) is the first request sent during
            // the current test.
            Site.Sql("DELETE FROM tbl_GatewayMessage", "octrans");
            Site.Sql("UPDATE tbl_UserMPIN SET nMPINInvalidAttempt = 0");
        }

        public void Dispose()
        {
            // The flag is static configuration, so without this reset a test that sets it to "ON"
            // would change how later tests write user data.
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = string.Empty;
        }

        private static User Login(string strUserId, string strPassword)
        {
            // Logs in with an empty third argument, group GRP1 and the loopback address; the other
            // arguments are the same for every login in these tests.
            return new User(strUserId, strPassword, "", "GRP1", "127.0.0.1", 1, "", false);
        }

        // the label and text of the n-th request the gateway stand-in read
        private static string[] Received(int n)
        {
            OrderTests.Received(n);
            // OFFSET n - 1 makes n one-based. The label and the text are read with two separate
            // queries on the same nId order, so they describe the same row.
            return new[] { (string)Site.Sql("SELECT sLabel FROM tbl_GatewayMessage ORDER BY nId LIMIT 1 OFFSET " + (n - 1), "octrans"),
                (string)Site.Sql("SELECT sMessage FROM tbl_GatewayMessage ORDER BY nId LIMIT 1 OFFSET " + (n - 1), "octrans") };
        }

        [Fact]
        public void OdinUserLogsInAtTheOrderInterfaceAndOut()
        {
            User user = Login("TRADER1", "Trade123");
            Assert.True(user.IsLogonSuccess);
            // The login fills in the user code and manager version, and per-exchange flags keyed
            // by segment id, where "8" is on and "4" is off.
            Assert.Equal(new[] { "D00002", "10.0.0.5", "ON", "OFF" }, new[] { user.UserCode, user.ManagerVersion, user.ExchangesAllowed["8"], user.ExchangesAllowed["4"] });
            Assert.Equal("LOGIN", Received(1)[0]);
            Assert.StartsWith("64=269|67=TRADER1|68=0x5472616465313233|51=4|", Received(1)[1]);

            // the front end registers the session with the session store; both checks answer valid until the logout
            Assert.True(LanteTorSession.createsession(user.OCToken, null, user.UserInfo.OCProfileDBConString, user.UserInfo.OCSessionRedisURL, false, user.UserId));
            Assert.True(LanteTorSession.CheckSession(user.OCToken, user.UserInfo.OCProfileDBConString, user.UserInfo.OCSessionRedisURL, false, user.UserId));
            Assert.True(LanteTorSession.ValidateSession(user).Item1);
            // The logout returns 0 and sends a LOGOUT request carrying the session token, and
            // after that the session checks answer false.
            Assert.Equal(0, User.SendLogoutRequest(user.UserId, user.GroupId, user.OCToken, true, "127.0.0.1", user.UserInfo.OCProfileDBConString,
                GenericConfigManager.WEBADMIN_CONN_STRING, user.UserInfo.OCMsmqpath));
            Assert.Equal(new[] { "LOGOUT", "|64=108|4=" + user.OCToken + "|" }, Received(2));
            Assert.False(LanteTorSession.CheckSession(user.OCToken, user.UserInfo.OCProfileDBConString, user.UserInfo.OCSessionRedisURL, false, user.UserId));
            Assert.False(LanteTorSession.CheckAndUpdateSession(user.OCToken, user.UserInfo.OCProfileDBConString));

            // A forced logout needs no session token; it sends its own LOGOUT request with the
            // user id and password.
            Assert.Equal(0, User.SendForceLogoutRequest("TRADER1", "Trade123", "GRP1", "9123456780"));
            Assert.Equal("LOGOUT", Received(3)[0]);
            Assert.StartsWith("64=257|67=TRADER1|68=Trade123|391=TRADER1-", Received(3)[1]);
        }

        [Fact]
        public void WrongPasswordIsRefusedAtTheOrderInterface()
        {
            Assert.False(Login("TRADER1", "Wrong1").IsLogonSuccess);
            // A refused password leaves status code "2" in the order interface's login status row
            // for TRADER1's user code D00002.
            Assert.Equal("2", Site.Sql("SELECT nLogonStatusCode FROM tbl_OCLoginStatus WHERE sUserCode = 'D00002'", "ocprofile"));
        }

        [Fact]
        public void RestUserLogsInThroughTheOrderInterfacesApi()
        {
            User user = Login("RESTUSER", "Rest123");
            Assert.True(user.IsLogonSuccess);
            Assert.StartsWith("64=269|67=RESTUSER|68=0x52657374313233|", Received(1)[1]);
            Assert.True(LanteTorSession.ValidateSession(user).Item1);
            // An unknown session id is rejected by CheckAndUpdateSession.
            Assert.False(LanteTorSession.CheckAndUpdateSession("NOSUCHSESSION", user.UserInfo.OCProfileDBConString, "", false, user.UserId, 1, "", user.UserInfo.OCMsmqpath));
        }

        [Fact]
        public void WebUserLogsInThroughWebadminAndOut()
        {
            User user = Login("WEBUSER", "Web123");
            Assert.True(user.IsLogonSuccess);
            Assert.True(LanteTorSession.ValidateSession(user).Item1);
            // After a web login the session is visible to CheckDietUserSession and
            // GetUserDetailsForTWS, which returns exactly one row. After the logout
            // ValidateSession fails.
            Assert.True(User.CheckDietUserSession(user.OCToken, "Dart", "WEBUSER", "GRP1"));
            Assert.Single(User.GetUserDetailsForTWS("WEBUSER", "GRP1", user.OCToken, "TWS").Rows);
            Assert.Equal(0, User.SendLogoutRequest(user.UserId, user.GroupId, user.OCToken, false, "127.0.0.1", user.UserInfo.OCProfileDBConString,
                GenericConfigManager.WEBADMIN_CONN_STRING, user.UserInfo.OCMsmqpath));
            Assert.False(LanteTorSession.ValidateSession(user).Item1);
        }

        [Fact]
        public void WebLoginIsRefusedForAWrongPasswordALockedOrAnInactiveUser()
        {
            // Three wrong passwords lock the web user, so even the right password is then refused
            // and the user's status becomes 2. The constructor resets that status before the next
            // test.
            Assert.False(Login("WEBUSER", "Wrong1").IsLogonSuccess);
            Assert.False(Login("WEBUSER", "Wrong2").IsLogonSuccess);
            Assert.False(Login("WEBUSER", "Wrong3").IsLogonSuccess);
            Assert.False(Login("WEBUSER", "Web123").IsLogonSuccess);
            Assert.Equal(2, Site.Sql("SELECT nStatus FROM tbl_TradingUser WHERE nWAUserId = 2002"));
            Assert.False(Login("LOCKUSER", "Web123").IsLogonSuccess);
            Assert.False(Login("IDLEUSER", "Web123").IsLogonSuccess);
        }

        [Fact]
        public void MpinUserLogsInWithItsMpin()
        {
            // These logins use the MPIN mode flag "M". The right MPIN succeeds, a wrong one adds
            // one invalid attempt for user 2006, and a user without an MPIN row is refused.
            Assert.True(new User("MPINUSER", "2580", "", "GRP1", "127.0.0.1", 1, "", false, false, false, "", false, "", true, "M").IsLogonSuccess);
            Assert.False(new User("MPINUSER", "1111", "", "GRP1", "127.0.0.1", 1, "", false, false, false, "", false, "", true, "M").IsLogonSuccess);
            Assert.Equal(1, Site.Sql("SELECT nMPINInvalidAttempt FROM tbl_UserMPIN WHERE nWAUserId = 2006"));
            Assert.False(new User("WEBUSER", "Web123", "", "GRP1", "127.0.0.1", 1, "", false, false, false, "", false, "", true, "M").IsLogonSuccess);
        }

        [Fact]
        public void LoadedUserCarriesItsExchangesAndProducts()
        {
            User user = new User("TRADER1", "GRP1");
            // Exchange flags are keyed by segment id: "1" and "2048" are on and "64" is off. The
            // product mask reads 15.
            Assert.Equal(new[] { "D00002", "ON", "ON", "OFF" }, new[] { user.UserCode, user.ExchangesAllowed["1"], user.ExchangesAllowed["2048"], user.ExchangesAllowed["64"] });
            Assert.Equal(15, user.GetProductAllowed());
            Assert.Equal("1", User.Get2FAVendorId("TRADER1", "GRP1"));

            // the login and margin plus masks are the user's own
            Site.Sql("UPDATE tbl_TradingUser SET nLoginAllowed = 1, nMarginPlusAllowed = 0 WHERE nWAUserId = 2001");
            try
            {
                User own = new User("TRADER1", "GRP1");
                // With nLoginAllowed set to 1, only key "1" is on in the user's login flags.
                Assert.Equal(new[] { "1" }, own.LoginAllowed.Where(p => p.Value == "ON").Select(p => p.Key));
                Assert.DoesNotContain("ON", own.MarginPlusAllowed.Values);
            }
            finally
            {
                Site.Sql("UPDATE tbl_TradingUser SET nLoginAllowed = 2075, nMarginPlusAllowed = 1 WHERE nWAUserId = 2001");
            }
        }

        [Fact]
        public void PtnIsChangedAndAWrongOldPtnRefused()
        {
            // With the flag on, the PTN change is also sent to the cache service, which stores it
            // under the route updateUserPTN.
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = "ON";
            string strOld = GenericMethods.EncryptPassword("1234"), strNew = GenericMethods.EncryptPassword("4321");
            Assert.Equal("PTN changed successfully", User.ChangeUserPTN("TRADER1", strOld, strNew, "GRP1", "127.0.0.1", 1, "").Messages[0]);
            Assert.Equal(strNew, Site.Sql("SELECT sPTN FROM tbl_WAUser WHERE nWAUserId = 2001"));
            Assert.Equal("{\"ptn\":\"" + strNew + "\"}", Site.Sql("SELECT sData FROM tbl_CacheEntry WHERE sRoute = 'updateUserPTN' AND sUserId = 'TRADER1'", "cache"));
            // The stored PTN is now strNew, so a second change with the old PTN is refused as
            // incorrect.
            GenericResponse wrong = User.ChangeUserPTN("TRADER1", strOld, strNew, "GRP1", "127.0.0.1", 1, "");
            Assert.Equal("Incorrect PTN", wrong.Messages[0]);
            Assert.False(wrong.ResponseStatus);
        }

        [Fact]
        public void TokenAndPasswordRequestsReadAndChangeTheUsersRows()
        {
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = "ON";
            string strWA = GenericConfigManager.WEBADMIN_CONN_STRING;
            // With the flag on, updating the token details also writes the token state and the
            // zero login attempts to the cache entry for updateUserSecLevAuthData.
            Assert.Equal(1, User.UpdateUserTokenDetails(strWA, "TRADER1", "GRP1", "VSMT00000002", "1", "15", 1).ResponseCode);
            Assert.Equal("{\"UserId\":\"TRADER1\",\"TokenState\":1,\"LoginAttempts\":0}",
                Site.Sql("SELECT sData FROM tbl_CacheEntry WHERE sRoute = 'updateUserSecLevAuthData' AND sUserId = 'TRADER1'", "cache"));
            Assert.Equal("2", User.UpdateTokenState(strWA, "VSMT00000002", "2").ResponseDataset.Tables[0].Rows[0]["nTokenState"].ToString());
            Assert.Equal("VSMT00000002", User.GetUserDetails("TRADER1", "GRP1", "N", strWA).Rows[0]["sTokenId"]);
            // ValidateData and SendAngelForgotPwdRequest succeed only with the mobile number and
            // mail address that match the user's seeded details.
            Assert.True(User.ValidateData("TRADER1", "GRP1", "9123456780", strWA).ResponseStatus);
            Assert.False(User.ValidateData("TRADER1", "GRP1", "9000000000", strWA).ResponseStatus);
            Assert.True(User.SendAngelForgotPwdRequest("TRADER1", "GRP1", "1", "", "cipher@example.com", strWA, 0, "127.0.0.1", "", "9123456780").ResponseStatus);
            Assert.False(User.SendAngelForgotPwdRequest("TRADER1", "GRP1", "1", "", "other@example.com", strWA, 0, "127.0.0.1", "", "9123456780").ResponseStatus);
            // Puts back the token id and state that the calls above changed, because the
            // constructor does not reset tbl_UserToken for user 2001.
            Site.Sql("UPDATE tbl_UserToken SET sTokenId = 'VSMT00000001', nTokenState = 1 WHERE nWAUserId = 2001");
        }
    }
}
