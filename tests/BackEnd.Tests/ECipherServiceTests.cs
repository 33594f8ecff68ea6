/*
 * Tests the e-cipher authentication service through its string replies and through the messages it
 * puts on the eBuzz queue. Each test installs a rules XML as a static ConfigManager setting. It
 * then drives generation, regeneration or grid push for the seeded users, and reads back what was
 * queued and stored in tbl_UserCipher and tbl_UserToken. The constructor resets token state and
 * removes every stored cipher, so each test starts from the same database. Replies are
 * pipe-separated, with a numeric status first.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace BackEnd.Tests
{
    // CIPHERUSER and GRIDUSER are e-cipher users; the messages land on the eBuzz queue in RabbitMQ.
    public class ECipherServiceTests : System.IDisposable
    {
        /// <summary>
        /// The {0} inside CFAILED is filled by string.Format: the constructor installs 0, where the
        /// third wrong code regenerates and resends (reply "4|"); UsedUpAttemptsRegenerateOrLock
        /// installs 1, where the third wrong code locks the token instead.
        /// </summary>
        private const string CodeRules = "<R><CLEN>6</CLEN><CTYPE>1</CTYPE><CGENFLAG>1</CGENFLAG><CATTEMPTS>3</CATTEMPTS><CFAILED>{0}</CFAILED><CVALIDITY>2</CVALIDITY><CTIME>00:10</CTIME><CDAYS>1</CDAYS><CAUTOGENDAYS>7</CAUTOGENDAYS><CMODE>S</CMODE><CMODE>E</CMODE><CEXSPCLC>amp</CEXSPCLC><CCPR>1</CCPR><CCP>60</CCP><CCPT>1</CCPT><CRATTEMPTS>3</CRATTEMPTS></R>";
        /// <summary>
        /// Grid rules; under them ReturnGridSize answers "0|4|4" and each sent grid has 16
        /// comma-separated cells.
        /// </summary>
        private const string GridRules = "<R><CLEN>16</CLEN><CTYPE>3</CTYPE><CGENFLAG>1</CGENFLAG><CATTEMPTS>2</CATTEMPTS><CFAILED>1</CFAILED><CVALIDITY>3</CVALIDITY><CTIME>00:10</CTIME><CDAYS>7</CDAYS><CAUTOGENDAYS>7</CAUTOGENDAYS><CMODE>S</CMODE><CCPR>0</CCPR><CCP>0</CCP><CCPT>0</CCPT><CRATTEMPTS>3</CRATTEMPTS></R>";
        private readonly Service service;

        public ECipherServiceTests()
        {
            // Site.StartAuth gives the service under test; the SQL that follows resets rows in the
            // database it serves.
            service = Site.StartAuth();
            // Clears lock state and failed attempts for users 1010 to 1012, so an earlier test's
            // failures do not turn this test's "attempt 1 of 3" into a lock.
            Site.Sql("UPDATE tbl_UserToken SET nTokenState = 1, nLoginAttempts = 0 WHERE nWAUserId IN (1010, 1011, 1012)");
            // Resets the regeneration counter, which RegenerationIsLimited depends on to reach its
            // limit after exactly two regenerations.
            Site.Sql("UPDATE tbl_WAUser SET nRegenCipherCount = 0 WHERE nWAUserId IN (1010, 1011, 1012)");
            // With every stored code gone, the first generation in a test sends a new code instead
            // of answering "3|" with an existing one.
            Site.Sql("DELETE FROM tbl_UserCipher");
            UseRules(string.Format(CodeRules, 0));
            // Drops messages still queued from earlier tests, so SentMessage reads only what this
            // test caused.
            Site.DrainEbuzz();
        }

        public void Dispose()
        {
            // ECipherRulesData is static and outlives the test instance, so it is cleared here to
            // keep one test's rules from reaching other test classes.
            ConfigManager.ECipherRulesData = null;
        }

        private static void UseRules(string xml)
        {
            // The service reads its rules from a DataTable with a single sRulesXML column; one row
            // with the given XML is enough.
            DataTable rules = new DataTable();
            rules.Columns.Add("sRulesXML");
            rules.Rows.Add(xml);
            ConfigManager.ECipherRulesData = rules;
        }

        // "modes|date|time|subject|cipher|userId$groupId|validity|..."
        private static string[] SentMessage(string label)
        {
            // The received message is a label followed by the body; a null here means nothing was
            // queued.
            string[] message = Site.ReceiveEbuzz();
            Assert.NotNull(message);
            Assert.Equal(label, message[0]);
            // Callers index the split body: [0] modes, [3] subject, [4] the code or grid, [5]
            // user$group.
            return message[1].Split('|');
        }

        private static string GridAnswer(string grid, string reply)
        {
            // Cells are in grid order, so letter A selects cells[0], B selects cells[1], and so
            // on.
            string[] cells = grid.Split(',');
            // The challenge is the three characters right after "value for " (10 characters long).
            // With challenge "BCA" and a grid starting "11,22,33", the answer is "22"+"33"+"11" =
            // "223311".
            string challenge = reply.Substring(reply.IndexOf("value for ") + 10, 3);
            return string.Concat(challenge.Select(c => cells[c - 'A']));
        }

        [Fact]
        public void CodeIsSentOnceAndChecked()
        {
            // The first request sends a code; the reply carries status 0, an empty field, the send
            // date (dd-MM-yyyy) and time, the message, and a trailing 1.
            Assert.Matches(@"^0\|\|\d\d-\d\d-\d{4}\|\d\d:\d\d:\d\d\|E-Cipher sent\|1$", service.GenerateValidCipher("CIPHERUSER", "GRP1", 0));
            string[] sent = SentMessage("ECIPHER");
            Assert.Equal(new[] { "1$2", "Your E-Cipher code" }, new[] { sent[0], sent[3] });
            Assert.Equal("CIPHERUSER$GRP1", sent[5]);
            // Exactly one message is queued per generation.
            Assert.Null(Site.ReceiveEbuzz());
            // While the code is still valid, the SSO variant answers status 3 instead of sending
            // again, even with an empty group id.
            Assert.StartsWith("3|", service.GenerateValidCipherWithSSOParams("CIPHERUSER", "", 0, false, "", ""));

            // A wrong code counts a failed attempt without locking.
            Assert.Equal("1|Invalid OTP Attempt 1 of 3", service.Authenticate("CIPHERUSER", "GRP1", "000000", true));
            // The code taken from the queued message authenticates.
            Assert.Equal("0|Authenticated successfully", service.AuthenticateM("CIPHERUSER", "GRP1", sent[4], 2));
            Assert.Equal("1|0|1|0|1|2", service.CheckTokenAndAuthStatus("CIPHERUSER", "GRP1", 4));
        }

        [Fact]
        public void UsedUpAttemptsRegenerateOrLock()
        {
            service.GenerateValidCipherM("CIPHERUSER", "GRP1");
            SentMessage("ECIPHER");
            service.Authenticate("CIPHERUSER", "GRP1", "000000", true);
            service.Authenticate("CIPHERUSER", "GRP1", "000000", true);
            // The third wrong code under CFAILED 0 returns status 4 and queues a fresh code, which
            // the next line reads.
            Assert.StartsWith("4|", service.Authenticate("CIPHERUSER", "GRP1", "000000", true));
            string code = SentMessage("ECIPHER")[4];
            // Only the regenerated code is tried, and it authenticates.
            Assert.StartsWith("0|", service.Authenticate("CIPHERUSER", "GRP1", code, true));

            UseRules(string.Format(CodeRules, 1));
            // After the rules change to CFAILED 1, two more failures lead to a lock on the third
            // instead of a regeneration.
            for (int i = 0; i < 2; i++)
                service.Authenticate("CIPHERUSER", "GRP1", "000000", true);
            Assert.Equal("9|Token is locked", service.Authenticate("CIPHERUSER", "GRP1", "000000", true));
        }

        [Fact]
        public void FailedGenerationIsReported()
        {
            // an alphabetic code with no excluded characters listed cannot be generated
            UseRules(string.Format(CodeRules, 0).Replace("<CTYPE>1</CTYPE>", "<CTYPE>0</CTYPE>").Replace("<CEXSPCLC>amp</CEXSPCLC>", ""));
            // The failure is reported as status 1 instead of an exception.
            Assert.Equal("1|E-Cipher generation failed", service.GenerateValidCipher("CIPHERUSER", "GRP1", 0));
            // The M variant prefixes the same six fields that CheckTokenAndAuthStatus returned in
            // CodeIsSentOnceAndChecked.
            Assert.Equal("1|0|1|0|1|2|1|E-Cipher generation failed", service.GenerateValidCipherM("CIPHERUSER", "GRP1"));
            // A failed generation queues nothing.
            Assert.Null(Site.ReceiveEbuzz());
        }

        [Fact]
        public void RegenerationIsLimited()
        {
            // The SSO and plain regeneration calls share one counter: two succeed.
            Assert.EndsWith("|E-Cipher sent", service.ReGenerateCipherWithSSOParams("CIPHERUSER", "GRP1", "RESTAPI", false, "", ""));
            Assert.EndsWith("|E-Cipher sent", service.ReGenerateCipher("CIPHERUSER", "GRP1", "RESTAPI"));
            // The third call still ends in a sent reply but appends status 5 and the limit
            // message; the fourth is refused outright with status 1.
            Assert.EndsWith("|5|Regeneration limit reached", service.ReGenerateCipher("CIPHERUSER", "GRP1", "RESTAPI"));
            Assert.Equal("1|Regeneration limit reached", service.ReGenerateCipher("CIPHERUSER", "GRP1", "RESTAPI"));
            // A user with neither mobile nor e-mail registered cannot be sent a code.
            Assert.Equal("1|Mobile number and e-mail id not registered", service.ReGenerateCipher("NOCONTACT", "GRP1", ""));
        }

        [Fact]
        public void GridAnswerMustMatchTheChallenge()
        {
            UseRules(GridRules);
            Assert.Equal("0|4|4", service.ReturnGridSize());
            // For a grid user the reply is the challenge prompt, which GridAnswer parses.
            string reply = service.GenerateValidCipher("GRIDUSER", "GRP1", 0);
            Assert.StartsWith("0|Please enter corresponding numeric value for ", reply);
            string[] sent = SentMessage("CIPHERGRID");
            Assert.Equal(16, sent[4].Split(',').Length);
            Assert.Equal("GRIDUSER$GRP1", sent[5]);

            // Answering the prompt from the queued grid authenticates.
            Assert.Equal("0|Authenticated successfully", service.AuthenticateM("GRIDUSER", "GRP1", GridAnswer(sent[4], reply), 1));

            // The stored challenge is read directly, so the wrong answer below is checked against
            // the challenge the service holds.
            string challenge = (string)Site.Sql("SELECT sChallenge FROM tbl_UserCipher WHERE nWAUserId = 1011");
            string wrong = service.AuthenticateNumericGrid("GRIDUSER", "GRP1", "000000", challenge);
            Assert.StartsWith("1|Invalid OTP", wrong);
            // The failed grid answer is counted in tbl_UserToken.
            Assert.Equal(1, Site.Sql("SELECT nLoginAttempts FROM tbl_UserToken WHERE nWAUserId = 1011"));
            // Under GridRules the second wrong grid answer already locks the token.
            Assert.Equal("1|Token is locked", service.AuthenticateNumericGrid("GRIDUSER", "GRP1", "000000", challenge));
        }

        [Fact]
        public void RepliesCarryTheStoredChallengeTheCodesTimeAndEachUsersChannel()
        {
            service.GenerateValidCipher("CIPHERUSER", "GRP1", 0);
            SentMessage("ECIPHER");
            // Pins the stored creation time to 15:04:05 today, so the status-3 reply for the
            // existing code can be compared exactly.
            Site.Sql("UPDATE tbl_UserCipher SET dtCreated = CONCAT(CURDATE(), ' 15:04:05') WHERE nWAUserId = 1010");
            string today = System.DateTime.Now.ToString("dd-MM-yyyy");
            // Status 3 returns the existing code's stored date and time instead of sending again.
            Assert.Equal("3|" + today + "|15:04:05", service.GenerateValidCipher("CIPHERUSER", "GRP1", 0));
            Assert.EndsWith("|3|" + today + "|15:04:05", service.GenerateValidCipherM("CIPHERUSER", "GRP1"));

            // a code regenerated when the clock's seconds end in 0 is answered with its own time
            service.Authenticate("CIPHERUSER", "GRP1", "000000", true);
            service.Authenticate("CIPHERUSER", "GRP1", "000000", true);
            // Waits, for at most 11 seconds (one full 10-second cycle plus margin), until the
            // seconds are a multiple of 10 and fewer than 300 ms have passed. The regeneration
            // below then falls on such a second.
            System.Threading.SpinWait.SpinUntil(() => System.DateTime.Now.Second % 10 == 0 && System.DateTime.Now.Millisecond < 300, 11000);
            string reply = service.Authenticate("CIPHERUSER", "GRP1", "000000", true);
            string[] sent = SentMessage("ECIPHER");
            // The reply must carry the same date and time fields as the queued message, sent[1]
            // and sent[2].
            Assert.Equal("4|" + sent[1] + "|" + sent[2] + "|E-Cipher sent", reply);

            // the next grid takes over when the grid in use has run out: its challenge is the one asked
            UseRules(GridRules);
            // Removes the code-based cipher, so the grid user starts with only the grid generated
            // next.
            Site.Sql("DELETE FROM tbl_UserCipher");
            service.GenerateValidCipher("GRIDUSER", "GRP1", 0);
            SentMessage("CIPHERGRID");
            ConfigManager.NUMERICGRID_AUTOGENERATION_ALLOWED = "ON";
            // With autogeneration on, a second grid is generated and queued for the user ahead of
            // need.
            CachECipherGrid.ECipherGrid.AutoSendCipher();
            string grid = SentMessage("CIPHERGRID")[4];
            Site.Sql("UPDATE tbl_UserCipher SET dtValidTill = NOW() - INTERVAL 1 SECOND WHERE nWAUserId = 1011 AND nAutoGenerateFlag = 1");
            reply = service.GenerateValidCipher("GRIDUSER", "GRP1", 0);
            // The takeover sends no new grid; the user already holds it.
            Assert.Null(Site.ReceiveEbuzz());
            Assert.Equal("0|Authenticated successfully", service.Authenticate("GRIDUSER", "GRP1", GridAnswer(grid, reply), true));

            // an unknown id in the list does not hand its channel on to the next user
            Assert.StartsWith("0|", service.SendCipherGridByAdmin("99999|4$1011|1$"));
            // User 1011's channel 1 gives modes "2$", the same as channel 1 gives user 1010 in
            // AdminPushesOneGridPerUser.
            Assert.Equal("2$", SentMessage("CIPHERGRID")[0]);
        }

        [Fact]
        public void AdminPushesOneGridPerUser()
        {
            UseRules(GridRules);
            // One grid is pushed to each listed user, and a grid-style prompt is returned.
            Assert.StartsWith("0|Please enter", service.SendCipherGridByAdmin("1010|1$1011|5$"));
            string[] first = SentMessage("CIPHERGRID"), second = SentMessage("CIPHERGRID");
            Assert.Equal(new[] { "2$", "CIPHERUSER$GRP1" }, new[] { first[0], first[5] });
            // Channel 5 gives modes "1$2", which differs from channel 1's "2$".
            Assert.Equal(new[] { "1$2", "GRIDUSER$GRP1" }, new[] { second[0], second[5] });
            Assert.Null(Site.ReceiveEbuzz());
            // Each pushed grid is stored as the user's grid in use (nAutoGenerateFlag 1): one row
            // per user.
            Assert.Equal(2L, System.Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM tbl_UserCipher WHERE nAutoGenerateFlag = 1")));
        }

        [Fact]
        public void DueGridsAreAutoGeneratedAndTakeOver()
        {
            UseRules(GridRules);
            service.GenerateValidCipher("GRIDUSER", "GRP1", 0);
            SentMessage("CIPHERGRID");
            ConfigManager.NUMERICGRID_AUTOGENERATION_ALLOWED = "ON";
            // Autogeneration queues a new grid for the grid user, and that grid is stored under
            // nAutoGenerateFlag 2.
            CachECipherGrid.ECipherGrid.AutoSendCipher();
            string[] sent = SentMessage("CIPHERGRID");
            Assert.Equal("GRIDUSER$GRP1", sent[5]);
            Assert.Null(Site.ReceiveEbuzz());
            Assert.Equal(sent[4], Site.Sql("SELECT sCipherCode FROM tbl_UserCipher WHERE nWAUserId = 1011 AND nAutoGenerateFlag = 2"));

            // The challenge comes from the grid still in use (flag 1).
            string challenge = (string)Site.Sql("SELECT sChallenge FROM tbl_UserCipher WHERE nWAUserId = 1011 AND nAutoGenerateFlag = 1");
            // The challenge is wrapped in "value for " so that GridAnswer can parse it. The answer
            // is built from the new grid, and it succeeds.
            Assert.StartsWith("0|", service.Authenticate("GRIDUSER", "GRP1", GridAnswer(sent[4], "value for " + challenge), true));
            // After that success the new grid is the one stored under flag 1.
            Assert.Equal(sent[4], Site.Sql("SELECT sCipherCode FROM tbl_UserCipher WHERE nWAUserId = 1011 AND nAutoGenerateFlag = 1"));
        }
    }
}
