/*
 * Drives the client mailbox through MyMailbox on the WEBADMIN connection. Mails are inserted,
 * listed per client with an unread count, and then opened with their details. Each query uses a
 * new MyMailbox, so one call's fields and counts are checked separately from the next.
 */
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // The clients' mailbox in WEBADMIN (db/webadmin.sql)
    public class MailboxTests
    {
        private readonly string strWA;

        public MailboxTests()
        {
            TradingLibraryTests.Trader();
            strWA = DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING;
            // The table is emptied for each test, so the inbox holds only the three mails sent
            // below and the unread count starts at zero.
            Site.Sql("DELETE FROM tbl_ClientMail");
        }

        private DaldeRel.GenericResponse Send(string strClientId, string strSubCategory, string strContent)
        {
            MyMailbox mail = new MyMailbox(strWA) { ClientId = strClientId, GroupId = "GRP1", ClientName = strClientId, AdminName = "ADMIN", SubCategory = strSubCategory,
                Content = strContent };
            return mail.InsertClientMails();
        }

        [Fact]
        public void MailIsSentListedInTheInboxAndReadWithItsDetails()
        {
            Assert.True(Send("TRADER1", "1", "Please add funds").ResponseStatus);
            Send("TRADER1", "2", "Order not placed");
            Send("WEBUSER", "3", "Other user");
            Assert.Equal("Funds Orders Others", string.Join(" ", new MyMailbox(strWA).GetSubjectCategory().ResponseDataset.Tables[0].Rows.Cast<DataRow>().Select(dr => dr["sSubCategoryName"])));

            MyMailbox inbox = new MyMailbox(strWA);
            DataTable dtMails = inbox.GetClientInboxDetails(0, "TRADER1", "GRP1", "", "", "", "").ResponseDataset.Tables[0];
            // The inbox lists the newest mail first, so the funds mail sent first comes last.
            // WEBUSER's mail is left out of TRADER1's list.
            Assert.Equal("Order not placed|Please add funds", string.Join("|", dtMails.Rows.Cast<DataRow>().Select(dr => dr["sContent"])));
            Assert.Equal(2, inbox.UnReadCount);
            Assert.Single(new MyMailbox(strWA).GetClientInboxDetails(0, "TRADER1", "GRP1", "", "", "", "1").ResponseDataset.Tables[0].Rows);

            // the mail opened is read from then on, and its details say so
            int nFunds = (int)dtMails.Rows[1]["nID"];
            // Rows[1] is the funds mail because of the newest-first order. Opening it with "R"
            // marks it read, so a new inbox query afterwards counts one unread.
            MyMailbox opened = new MyMailbox(strWA);
            opened.GetMailDetailsForClient(nFunds, "R", "", "");
            Assert.Equal("Funds Please add funds ADMIN", string.Join(" ", opened.SubCategoryName, opened.Content, opened.AdminName));
            Assert.True(opened.ReadStatus);
            Assert.False(opened.ReplyStatus);
            MyMailbox again = new MyMailbox(strWA);
            again.GetClientInboxDetails(0, "TRADER1", "GRP1", "", "", "", "");
            Assert.Equal(1, again.UnReadCount);
        }
    }
}
