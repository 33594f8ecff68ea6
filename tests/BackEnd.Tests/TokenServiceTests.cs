/*
 * Checks the token service's OTP checks, lock counts and token lifecycle calls against seeded
 * token rows. The constructor puts users 1004 to 1006 back to token state 1 with no login attempts
 * before each test. Each test then asserts the exact "code|text" replies and, where counts matter,
 * reads tbl_UserToken directly through Site.Sql.
 */
using Xunit;

namespace BackEnd.Tests
{
    // Runs against the stand-in token servers that start.sh starts (stubs/TokenServers/tokens.txt).
    public class TokenServiceTests
    {
        private readonly Service service;

        public TokenServiceTests()
        {
            service = Site.StartAuth();
            // xUnit builds a new instance for each test, so this reset runs before every test and
            // lock counts left by one test do not reach the next.
            Site.Sql("UPDATE tbl_UserToken SET nTokenState = 1, nLoginAttempts = 0 WHERE nWAUserId IN (1004, 1005, 1006)");
        }

        [Fact]
        public void VipOtpIsCheckedCountedAndThenReused()
        {
            // A wrong OTP is refused and raises the stored attempt count for user 1004 from 0 to
            // 1.
            Assert.Equal("2|Failed with an invalid OTP", service.Authenticate("VIPUSER", "GRP1", "999999", true));
            Assert.Equal(1, Site.Sql("SELECT nLoginAttempts FROM tbl_UserToken WHERE nWAUserId = 1004"));
            // A good OTP through AuthenticateM succeeds and sets the attempt count back to 0, as
            // the next assertion reads.
            Assert.Equal("0|Success", service.AuthenticateM("VIPUSER", "GRP1", "111111", 1));
            Assert.Equal(0, Site.Sql("SELECT nLoginAttempts FROM tbl_UserToken WHERE nWAUserId = 1004"));
            // within TIMEINTERVAL_OTP_CHECK_MIN the token is not checked again
            Assert.Equal("0|Authenticated successfully", service.Authenticate("VIPUSER", "GRP1", "999999", true));
        }

        [Fact]
        public void WrongAtomOtpsLockTheUser()
        {
            // Three wrong OTPs each get "Invalid OTP"; the fourth call is refused as locked even
            // though it carries a different OTP.
            for (int i = 0; i < 3; i++)
                Assert.Equal("2|Invalid OTP", service.Authenticate("ATOMUSER", "GRP1", "000000", true));
            Assert.Equal("9|Token is locked", service.Authenticate("ATOMUSER", "GRP1", "222222", true));
            // The lock is cleared in the table here, not through a service call, so the enable and
            // disable steps below start from an unlocked token.
            Site.Sql("UPDATE tbl_UserToken SET nTokenState = 1, nLoginAttempts = 0 WHERE nWAUserId = 1005");

            Assert.Equal("0|Success", service.DisableToken("ATOM0000001", "ATOM"));
            Assert.Equal("1|Token is blocked", service.Authenticate("ATOMUSER", "GRP1", "222222", true));
            Assert.Equal("0|Success", service.EnableToken("ATOM0000001", "ATOM"));
            Assert.Equal("0|Success", service.Authenticate("ATOMUSER", "GRP1", "222222", true));
        }

        [Fact]
        public void VipLifecycleChangesWhatTheNextCallSees()
        {
            Assert.Equal("0|Success", service.DeActivateToken("VSTK0000002", "VERISIGN"));
            // A deactivated token makes Synchronize fail, and activating it again lets the same
            // OTP pair succeed.
            Assert.Equal("1|Token is not active or is disabled", service.Synchronize("VIPUSER2", "GRP1", "333333", "333334"));
            Assert.Equal("0|Success", service.ActivateToken("VSTK0000002", "VERISIGN"));
            Assert.Equal("0|Success", service.Synchronize("VIPUSER2", "GRP1", "333333", "333334"));

            // Five failed synchronizations lock the token, so the following good pair is refused
            // until UnLockToken is called.
            for (int i = 0; i < 5; i++)
                Assert.Equal("1|Failed with an invalid OTP", service.Synchronize("VIPUSER2", "GRP1", "000000", "000001"));
            Assert.Equal("1|Token is locked", service.Synchronize("VIPUSER2", "GRP1", "333333", "333334"));
            Assert.Equal("0|Success", service.UnLockToken("VSTK0000002", "VERISIGN"));

            Assert.Equal("0|Success", service.DisableToken("VSTK0000002", "VERISIGN"));
            Assert.Equal("1|Token is not active or is disabled", service.Authenticate("VIPUSER2", "GRP1", "333333", true));
            Assert.Equal("0|Success", service.EnableToken("VSTK0000002", "VERISIGN"));
            Assert.Equal("0|Success", service.Authenticate("VIPUSER2", "GRP1", "333333", true));
            // The vendor name is checked as well as the token id: the same token under "OTHER"
            // gets "Vendor not found".
            Assert.Equal("1|Vendor not found", service.UnLockToken("VSTK0000002", "OTHER"));
        }

        [Fact]
        public void AtomTokensAreCreatedAndDeleted()
        {
            string created = service.CreateToken("WEB", "1", "SMS", "1", "9876543210", "token", "2027-01-01");
            Assert.Matches(@"^0\|Token ATOM\d+ created$", created);
            // The reply reads "0|Token ATOM... created", so the second space-separated word is the
            // new token id.
            string tokenId = created.Split(' ')[1];
            Assert.Equal("0|Success", service.DeleteToken(tokenId, "ATOM"));
            // A second delete of the same id finds nothing, which shows the first delete removed
            // the row.
            Assert.Equal("1|Token not found", service.DeleteToken(tokenId, "ATOM"));
            Assert.Equal("", service.DeleteToken("VSTK0000001", "VERISIGN"));
        }
    }
}
