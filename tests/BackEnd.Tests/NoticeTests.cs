/*
 * Checks addendum notices. The admin saves each notice through AddedumNotice.SaveNoticeMaster with
 * dd/MM/yyyy dates, and TRADER1 is shown the notice whose dates cover today until it is accepted.
 * The constructor runs the logged-in set-up, empties the status and notice tables, and turns
 * ADDENDUM_NOTICE_DISPLAY_FLAG on. Dispose, which xUnit calls after each test, sets the flag back
 * to empty so this static setting does not carry into other test classes.
 */
using System;
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Addendum notices of WEBADMIN (db/webadmin.sql): saved by the admin, shown to TRADER1 until accepted
    public class NoticeTests : IDisposable
    {
        public NoticeTests()
        {
            OrderTests.LoggedIn();
            // Both tables start empty, so every notice id and acceptance row seen here comes from
            // the test itself.
            Site.Sql("DELETE FROM tbl_NoticeStatus");
            Site.Sql("DELETE FROM tbl_Notice");
            DaldeRel.ConfigManager.ADDENDUM_NOTICE_DISPLAY_FLAG = "ON";
        }

        public void Dispose()
        {
            DaldeRel.ConfigManager.ADDENDUM_NOTICE_DISPLAY_FLAG = string.Empty;
        }

        private static DaldeRel.GenericResponse Save(string strTitle, DateTime dtFrom, DateTime dtTo)
        {
            // Every notice gets Mode I, status 1, the same admin and a description built from its
            // title. This makes the string TRADER1 is shown predictable.
            return new AddedumNotice { Mode = "I", NoticeTitle = strTitle, NoticeDescription = strTitle + " terms", FromDate = dtFrom.ToString("dd/MM/yyyy"),
                ToDate = dtTo.ToString("dd/MM/yyyy"), EnteredBy = "ADMIN", Status = "1" }.SaveNoticeMaster();
        }

        private static AddedumNotice ForTrader()
        {
            return new AddedumNotice { UserId = "TRADER1", GroupID = "GRP1", ClientIPAddress = "127.0.0.1", ClientMACAddress = "", AcceptOrRejectStatus = 1 };
        }

        [Fact]
        public void NoticeIsSavedShownWithinItsDatesAndAcceptedOnce()
        {
            Assert.True(Save("New charges", DateTime.Today.AddDays(-1), DateTime.Today.AddDays(5)).ResponseStatus);
            Assert.True(Save("Old charges", DateTime.Today.AddDays(-10), DateTime.Today.AddDays(-2)).ResponseStatus);
            // A second New charges notice is refused, and so is a notice whose To date falls
            // before its From date.
            Assert.False(Save("New charges", DateTime.Today, DateTime.Today).ResponseStatus);
            Assert.False(Save("Reversed", DateTime.Today, DateTime.Today.AddDays(-1)).ResponseStatus);
            DataTable dtNotices = new AddedumNotice { Mode = "G" }.GetNoticeMaster().ResponseDataset.Tables[0];
            Assert.Equal("New charges,Old charges", string.Join(",", dtNotices.Rows.Cast<DataRow>().Select(dr => dr["sTitle"])));
            // Rows[0] is New charges, as the joined titles just showed.
            int nNoticeId = Convert.ToInt32(dtNotices.Rows[0]["nNoticeId"]);

            // only the notice of today's dates is shown, until it is accepted
            Assert.Equal("1~Accept|Reject~" + nNoticeId + "~New charges~New charges terms~0~~0~", ForTrader().GetUserAddendumAndNoticesString().ResponseString);
            AddedumNotice accept = ForTrader();
            // The AcceptOrRejectStatus of 1 set by ForTrader is saved for this notice. After that,
            // GetAccepetdNoticeStatus answers false and the acceptance list holds a single TRADER1
            // row.
            accept.NoticeID = nNoticeId;
            Assert.True(accept.SaveNoticeStatusDetails().ResponseStatus);
            Assert.False(ForTrader().GetAccepetdNoticeStatus().ResponseStatus);
            Assert.Equal("TRADER1", new AddedumNotice().GetNoticeAcceptanceDetails().ResponseDataset.Tables[0].Rows.Cast<DataRow>().Single()["sUserId"]);
            Assert.Equal("New charges", new AddedumNotice { NoticeID = nNoticeId, Status = "1" }.GetIndividualNoticeDetails().ResponseDataset.Tables[0].Rows[0]["sTitle"]);
        }

        [Fact]
        public void NoticesOfSegmentsTheUserDoesNotTradeAreLeftOut()
        {
            foreach (string strTitle in new[] { "All", "NSE", "BSE" })
                Save(strTitle, DateTime.Today, DateTime.Today);
            // Sets each notice's segment by title: NSE gets 1, BSE gets 8, and All gets an empty
            // string.
            Site.Sql("UPDATE tbl_Notice SET sSegmentAllowed = CASE sTitle WHEN 'NSE' THEN '1' WHEN 'BSE' THEN '8' ELSE '' END");

            // without a segment every notice is listed, with the BSE equity segment (8) the NSE one is left out
            Assert.Equal("All,NSE,BSE", string.Join(",", ForTrader().GetAccepetdNoticeStatusv2().ResponseDataset.Tables[0].Rows.Cast<DataRow>().Select(dr => dr["sTitle"])));
            Assert.Equal("All,BSE", string.Join(",", ForTrader().GetAccepetdNoticeStatusv2(8).ResponseDataset.Tables[0].Rows.Cast<DataRow>().Select(dr => dr["sTitle"])));
            // The older call returns the same titles, joined by |, in one Notice Title List cell.
            Assert.Equal("All|BSE", ForTrader().GetAccepetdNoticeStatus(8).ResponseDataset.Tables[0].Rows[0]["Notice Title List"]);
        }
    }
}
