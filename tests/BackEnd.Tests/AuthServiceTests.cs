/*
 * Calls the authentication web service in-process, and through the started site where HttpContext
 * is needed, checking PTN validation, lockout, PTN types, security questions and PTN changes. The
 * constructor runs before every test and returns users 1001 to 1003 to a known state: unlocked
 * tokens with no failed attempts, user 1001's stored PTN, user 1003 without questions, and PTN
 * type 1 selected. A test that changes other rows restores them itself. Replies are "code|message"
 * strings.
 */
using Xunit;

namespace BackEnd.Tests
{
    public class AuthServiceTests
    {
        /// <summary>
        /// A new service from Site.StartAuth for each test.
        /// </summary>
        private readonly Service service;

        public AuthServiceTests()
        {
            service = Site.StartAuth();
            Site.Sql("UPDATE tbl_UserToken SET nTokenState = 1, nLoginAttempts = 0 WHERE nWAUserId IN (1001, 1002, 1003)");
            // The stored PTN is one that "1234" matches, as the successful logins below show.
            Site.Sql("UPDATE tbl_WAUser SET sPTN = 'GHK4xpACpNw=' WHERE nWAUserId = 1001");
            Site.Sql("UPDATE tbl_WAUser SET sSelectedQuestions = NULL, sUserQuestionAnswers = NULL WHERE nWAUserId = 1003");
            SelectPTNType(1);
        }

        private static void SelectPTNType(int ptnType)
        {
            // The comparison yields 1 for the chosen type and 0 for every other, so exactly one
            // row is selected.
            Site.Sql("UPDATE tbl_PTNType SET nSelected = (nPTNTypeId = " + ptnType + ")");
            // UserPTNType is reset whenever the selection changes, so a value from an earlier call
            // is not kept.
            ConfigManager.UserPTNType = null;
        }

        [Fact]
        public void ECipherSettingsComeFromTheRules()
        {
            Assert.Equal("0|0|0", service.ReturnGridSize());
            Assert.Equal("1|60|1", service.GetRegenerateCoolingPeriod());
        }

        [Fact]
        public void AuthStatusFollowsTheProductMask()
        {
            // Worked masks: status 15 shares a bit with product 1 (15 & 1 = 1) but not with 16 (15
            // & 16 = 0), giving "1|0" and "0|0". Status 2 shares no bit with 1.
            Assert.Equal("1|0", service.CheckTokenAndAuthStatus("ptnuser", "grp1", 1));
            Assert.Equal("0|0", service.CheckTokenAndAuthStatus("ptnuser", "grp1", 16));
            Site.Sql("UPDATE tbl_UserToken SET nAuthStatus = 2 WHERE nWAUserId = 1001");
            try
            {
                Assert.Equal("0|0", service.CheckTokenAndAuthStatus("ptnuser", "grp1", 1));
            }
            finally
            {
                // Puts status 15 back even if the assertion fails, so other tests start as
                // expected.
                Site.Sql("UPDATE tbl_UserToken SET nAuthStatus = 15 WHERE nWAUserId = 1001");
            }
        }

        [Fact]
        public void PTNIsCheckedAndResetsAttempts()
        {
            // A wrong PTN raises nLoginAttempts to 1, and the right one through AuthenticateM sets
            // it back to 0.
            Assert.Equal("1|Invalid OTP", service.Authenticate("PTNUSER", "GRP1", "9999", true));
            Assert.Equal(1, Site.Sql("SELECT nLoginAttempts FROM tbl_UserToken WHERE nWAUserId = 1001"));
            Assert.Equal("0|Authenticated successfully", service.AuthenticateM("PTNUSER", "GRP1", "1234", 1));
            Assert.Equal(0, Site.Sql("SELECT nLoginAttempts FROM tbl_UserToken WHERE nWAUserId = 1001"));
            Assert.Equal("1|User not found", service.AuthenticateWithSSOParams("NOBODY", "GRP1", "1234", true, false, "", ""));
        }

        [Fact]
        public void WrongPTNsLockTheUser()
        {
            // Three wrong PTNs set nTokenState to 3, matching the limit of 3 that AuthStartTests
            // sees loaded. After that, even the right PTN gets code 9.
            for (int i = 0; i < 3; i++)
                Assert.Equal("1|Invalid OTP", service.Authenticate("PTNUSER", "GRP1", "0000", true));
            Assert.Equal(3, Site.Sql("SELECT nTokenState FROM tbl_UserToken WHERE nWAUserId = 1001"));
            Assert.Equal("9|Token is locked", service.Authenticate("PTNUSER", "GRP1", "1234", true));
        }

        [Theory]
        [InlineData(2, "9876543210", "15081990")]
        [InlineData(3, "15081990", "ABCDE1234F")]
        [InlineData(4, "abcde1234f", "9876543210")]
        [InlineData(8, "15081990", "1234")]
        public void PTNTypeChoosesTheDetailAsked(int ptnType, string right, string wrong)
        {
            // Each wrong value is the right value of another type; for type 2 it is the detail
            // accepted under type 3. So a pass shows the type chooses which detail is compared.
            // Type 4 is accepted in lower case.
            SelectPTNType(ptnType);
            Assert.StartsWith("0|", service.Authenticate("PTNUSER", "GRP1", right, true));
            Assert.StartsWith("1|", service.Authenticate("PTNUSER", "GRP1", wrong, true));
        }

        [Fact]
        public void SecurityAnswersAreChecked()
        {
            // Answers are "questionId@@answer" entries joined by "$$".
            SelectPTNType(9);
            // one right answer of the two questions asked is not enough
            Assert.Equal("1|Invalid OTP", service.Authenticate("QAUSER", "GRP1", "1@@blue", true));
            Assert.StartsWith("0|", service.Authenticate("QAUSER", "GRP1", "1@@blue$$3@@paris", true));
            Assert.Equal("1|Invalid OTP", service.AuthenticateMWithSSOParams("QAUSER", "GRP1", "1@@blue$$3@@rome", 1, false, "", ""));
        }

        [Fact]
        public void UpdatePTNChecksTheOldOneUnlessAdmin()
        {
            // With flag 0 the old PTN must match. After 1234 becomes 5678, a call giving 1234 as
            // the old PTN is refused with code 1.
            Assert.Equal("0|PTN changed successfully", service.UpdatePTN("PTNUSER", "GRP1", "1234", "5678", 0));
            Assert.StartsWith("0|", service.Authenticate("PTNUSER", "GRP1", "5678", true));
            Assert.Equal("1|Token not set for the user", service.UpdatePTNWithSSOParams("PTNUSER", "GRP1", "1234", "4321", 0, false, "", ""));
            // With flag 1 the old PTN is empty and the change still succeeds, putting 1234 back.
            Assert.Equal("0|PTN changed successfully", service.UpdatePTN("PTNUSER", "GRP1", "", "1234", 1));
            Assert.StartsWith("0|", service.Authenticate("PTNUSER", "GRP1", "1234", true));
        }

        // these web methods cache the question list in the request's HttpContext: called on the started site
        [Fact]
        public void SecurityQuestionsAreSavedListedAndReset()
        {
            // CallAuth takes alternating parameter names and values; the list is "id~text" entries
            // joined by "$$".
            Assert.Equal("1~Your favourite colour?$$2~Name of your first pet?$$3~City you were born in?$$4~Your first school?",
                Site.CallAuth("GetQuestionMasterListWithSSOParams", "userId", "NOQAUSER", "groupId", "GRP1", "isSSOEnabledUser", "false", "APPId", "", "InstanceId", ""));
            // "0|3|" is the reply for a user with no saved questions.
            Assert.Equal("0|3|", service.GetUserQuestionlist("NOQAUSER", "GRP1"));

            string challenge = Site.CallAuth("SaveSelectedQuestionAnswers", "userId", "NOQAUSER", "groupId", "GRP1", "selectedQuestionAnswers", "1@@red$$2@@tom$$4@@abc");
            Assert.StartsWith("0|$$", challenge);
            // Splitting on "$$" yields one part more than there are separators, so the count minus
            // one, here 2, is how many "$$" the challenge holds.
            Assert.Equal(2, challenge.Split(new[] { "$$" }, System.StringSplitOptions.None).Length - 1);
            // The leading field becomes 1, and the three saved questions are listed.
            Assert.Equal("1|3|1~Your favourite colour?$$2~Name of your first pet?$$4~Your first school?", service.GetUserQuestionlist("NOQAUSER", "GRP1"));

            Assert.Equal("1", service.ResetTwoFAQuestionWithSSOParams("NOQAUSER", "GRP1", false, "", ""));
            Assert.Equal("0|3|", service.GetUserQuestionlist("NOQAUSER", "GRP1"));
        }

        [Fact]
        public void AnswersMustBeCompleteAndEnough()
        {
            // Every entry needs an answer: "2" without "@@" and an answer containing "|" are both
            // refused.
            Assert.Equal("1|Answers contains invalid or empty characters", service.SaveSelectedQuestionAnswers("NOQAUSER", "GRP1", "1@@red$$2$$4@@abc"));
            Assert.Equal("1|Answers contains invalid or empty characters", service.SaveSelectedQuestionAnswersWithSSOParams("NOQAUSER", "GRP1", "1@@red$$2@@t|m$$4@@abc", false, "", ""));
            // Two answers, where the successful save used three, get the "selected questions"
            // refusal.
            Assert.StartsWith("1|The selected questions", service.SaveSelectedQuestionAnswers("NOQAUSER", "GRP1", "1@@red$$2@@tom"));
            // None of the refused calls saved anything.
            Assert.Equal("0|3|", service.GetUserQuestionlist("NOQAUSER", "GRP1"));
        }
    }
}
