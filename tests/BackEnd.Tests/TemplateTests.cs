/*
 * Tests report and market watch column templates, held in webadmin and, while
 * USER_DATA_IN_REDIS_FLAG is ON, copied into the cache database's tbl_CacheEntry. The cache test
 * first clears every WA entry, so the first read is a miss that fills the cache. Its finally block
 * turns the flag off and restores the display name it changed. The market watch test deletes its
 * template and clears the profile's template name, so later runs start from the seeded rows.
 */
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // The report column templates (WEBADMIN) and their copy in the cache-service stand-in
    public class TemplateTests
    {
        public TemplateTests()
        {
            // Logs in only for its effects; the returned user is not kept.
            OrderTests.LoggedIn();
        }

        /// <summary>
        /// Renders a column table as id=name pairs joined by commas, for example "1=Exch.,11=B/S".
        /// </summary>
        private static string Names(DataTable dtColumns)
        {
            return string.Join(",", dtColumns.Rows.Cast<DataRow>().Select(dr => dr["sColumnId"] + "=" + dr["sDisplayName"]));
        }

        [Fact]
        public void ColumnTemplateComesFromTheDatabaseUntilTheCacheServiceHoldsIt()
        {
            Site.Sql("DELETE FROM tbl_CacheEntry WHERE sRoute LIKE 'WA%'", "cache");
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = "ON";
            try
            {
                // a miss reads the database and gives the cache the columns; then the cache answers, even after the database changes
                string strColumns = Names(Template.GetWAColumnDetails(2));
                Assert.StartsWith("1=Exch.,11=B/S,", strColumns);
                Site.Sql("UPDATE tbl_ReportColumn SET sDisplayName = 'Exchange' WHERE nColumnProfileId = 2 AND sColumnId = '1'");
                // The database now says "Exchange", yet the same string comes back, which shows
                // this read came from the cache.
                Assert.Equal(strColumns, Names(Template.GetWAColumnDetails(2)));

                Assert.True(Template.SyncUserColumnPreference("TRADER1", 2, "1|31|12", "MYTEMPLATE").ResponseStatus);
                // The preference is stored as JSON under route WAUserColumnPreference/2, keyed by
                // the user id.
                Assert.Equal("{\"ColPreference\":\"1|31|12\",\"Template\":\"MYTEMPLATE\"}",
                    Site.Sql("SELECT sData FROM tbl_CacheEntry WHERE sRoute = 'WAUserColumnPreference/2' AND sUserId = 'TRADER1'", "cache"));

                // the trade book's template: the user's preference from the cache, named from the column list; a user without one gets the database's
                Template template = new Template(), other = new Template();
                // The Redis method is asynchronous. Wait blocks until AssignedColumns and
                // AssignedColumnNames have been filled.
                template.GetReportTemplateDetailsRedis("TRADER1", 2, "D00002", "", "").Wait();
                Assert.Equal("1|31|12 Exchange|Symbol|Traded Quantity", template.AssignedColumns + " " + template.AssignedColumnNames);
                other.GetReportTemplateDetailsRedis("RESTUSER", 2, "D00003", "", "").Wait();
                Assert.Equal("1|43|31|11|12|14|905|28|368", other.AssignedColumns);
            }
            finally
            {
                DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = string.Empty;
                Site.Sql("UPDATE tbl_ReportColumn SET sDisplayName = 'Exch.' WHERE nColumnProfileId = 2 AND sColumnId = '1'");
            }
            // With the flag cleared, the read goes to the database again and sees the restored
            // name.
            Assert.StartsWith("1=Exch.,", Names(Template.GetWAColumnDetails(2)));
        }

        [Fact]
        public void MarketWatchTemplateIsSavedWithItsColumnNamesForItsProfilesListedAndDeleted()
        {
            string strOC = OrderTests.LoggedIn().UserInfo.OCProfileDBConString;
            Template template = new Template { UserCode = "D00002", ColumnProfileID = 3, TemplateName = "MYMW", AssignedColumns = "31|1|8", SortColumnId = "31",
                AssignedProfiles = "MY WATCH" };
            Assert.True(template.SaveTemplateDetails(strOC));
            // Names follow the assigned ids in the same order: 31, 1 and 8 become Symbol, Exch.
            // and LTP.
            Assert.Equal("Symbol|Exch.|LTP", Site.Sql("SELECT sAssignedColumnsNames FROM tbl_ReportTemplate WHERE sUserCode = 'D00002' AND nTemplateName = 'MYMW'"));
            // Saving also writes the template's name onto each profile named in AssignedProfiles.
            Assert.Equal("MYMW", Site.Sql("SELECT sTemplateName FROM tbl_Profile WHERE sUserCode = 'D00002' AND sProfileName = 'MY WATCH'", "ocprofile"));
            Assert.Contains("MYMW", Template.GetUserTemplateList("D00002").Tables[0].Rows.Cast<DataRow>().Select(dr => dr["nTemplateName"]));
            Assert.Equal(7, Template.GetTemplateColumnList(strOC).Tables[0].Rows.Count);

            Assert.True(Template.DeleteUserTemplate(strOC, "D00002", "MYMW"));
            Assert.DoesNotContain("MYMW", Template.GetUserTemplateList("D00002").Tables[0].Rows.Cast<DataRow>().Select(dr => dr["nTemplateName"]));
            // Clears every D00002 profile's template name, so no profile points at the deleted
            // MYMW in later tests.
            Site.Sql("UPDATE tbl_Profile SET sTemplateName = '' WHERE sUserCode = 'D00002'", "ocprofile");
        }
    }
}
