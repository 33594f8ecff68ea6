/*
 * Drives the chart administration pages through WebForm postbacks and checks both the page HTML
 * and the decoded chart download. Each test starts from the state that Dispose writes: the default
 * template's URL, FTP server and password, no other template, and three data-config rows (two
 * Intraday, one EOD). The edit test follows one path through the page: grid delete, a submit that
 * only opens an authentication panel, then an authenticate postback that saves when the
 * credentials match. After each step, Download shows what was actually stored.
 */
using System;
using System.Text;
using Xunit;

namespace BackEnd.Tests
{
    // ChartDetail.aspx and ChartDataDownload.aspx on the started charts site (db/odinconfig.sql)
    public class ChartAdminTests : IDisposable
    {
        /// <summary>
        /// Column list shared by the seed rows in Dispose and the extra rows of the paging test;
        /// callers append one or more value tuples.
        /// </summary>
        private const string Seed = "INSERT INTO tbl_ChartDataConfig (sTemplateId, nMapSegID, sExchSeg, sDataType, sTradingDays, sCompressMode, sTickDataDays) VALUES ";

        public ChartAdminTests()
        {
            // xUnit builds a new instance for each test, so resetting here gives every test the
            // seed state even if an earlier run stopped before its own Dispose.
            Dispose();
        }

        // the seed template, as db/odinconfig.sql has it
        public void Dispose()
        {
            // Only the three template columns the edit test changes are reset; the row itself is
            // kept, so its other columns stay as the database script set them.
            Site.Sql("UPDATE tbl_ChartTemplate SET sChartURL = 'http://127.0.0.1:8081/Charts.aspx', sChartFTPServerName = 'ftp.charts.local', sChartFTPPwd = 'Y2hhcnRwd2Q=' WHERE sTemplateId = 'DEFAULTCHARTTEMPLATE'", "odinconfig");
            Site.Sql("DELETE FROM tbl_ChartTemplate WHERE sTemplateId <> 'DEFAULTCHARTTEMPLATE'", "odinconfig");
            // Config rows are deleted and reinserted because the tests both delete rows and add
            // new ones.
            Site.Sql("DELETE FROM tbl_ChartDataConfig", "odinconfig");
            Site.Sql(Seed + "('DEFAULTCHARTTEMPLATE', 1, 'NSE Cash', 'Intraday', 5, '1 Min', 2), ('DEFAULTCHARTTEMPLATE', 1, 'NSE Cash', 'EOD', 200, '1 Min', 1), ('DEFAULTCHARTTEMPLATE', 2, 'NSE Derivatives', 'Intraday', 3, '5 Min', 1)", "odinconfig");
        }

        private static WebForm OpenTemplate()
        {
            WebForm page = new WebForm("http://127.0.0.1:8081/ChartDetail.aspx");
            Assert.Contains("<td>DEFAULTCHARTTEMPLATE</td>", page.Html);
            // ctl01 is the grid header, so ctl02 is the first data row; its edit link loads that
            // template into the edit form.
            page.PostBack("grdTemplateList$ctl02$lnkEdit");
            return page;
        }

        private static string Download()
        {
            // The response body is ASCII Base64 text, so it is decoded twice to reach the
            // pipe-separated Key=Value list the asserts search.
            return Encoding.ASCII.GetString(Convert.FromBase64String(Encoding.ASCII.GetString(Site.CallChartDataDownload("UserId=U1"))));
        }

        [Fact]
        public void TemplateIsEditedAndSavedBehindTheAuthenticateStep()
        {
            WebForm page = OpenTemplate();
            Assert.Equal("http://127.0.0.1:8081/Charts.aspx", page.Value("txtChartURL"));
            // the stored FTP password is not sent to the browser, and a save that leaves it empty keeps it
            Assert.DoesNotContain("chartpwd", page.Html);
            // Splitting on the checkbox marker gives one more piece than there are matches, so 3
            // means one delete box for each seeded config row.
            Assert.Equal(3, page.Html.Split(new[] { "chbItemDel\"" }, StringSplitOptions.None).Length - 1);

            // ctl03 is the second data row, which is the seeded EOD row that the next assert
            // expects to be gone.
            page.PostBack(null, "gvChartConfigData$ctl03$chbItemDel", "on", "btnDelChartConfig", "Delete");
            Assert.Contains("showModalPopup('1 Record deleted successfully');", page.Html);
            Assert.DoesNotContain("<td>EOD</td>", page.Html);

            // Submit does not save: it only shows the authentication panel, and the new URL waits
            // in the form until an authenticate postback succeeds.
            page.PostBack(null, "txtChartURL", "http://charts.example/feed", "btnSubmit", "Submit");
            Assert.Contains("id=\"divAuth\" style=\"display:block;\"", page.Html);
            page.PostBack(null, "txtUid", "backend", "txtPwd", "wrong", "btnAuth", "Authenticate");
            Assert.Contains("Authentication Failed. Invalid Uid or Password", page.Html);
            // The failed authentication left the stored URL as it was.
            Assert.Contains("URL=http://127.0.0.1:8081/Charts.aspx|", Download());

            page.PostBack(null, "txtUid", "backend", "txtPwd", "backend", "btnAuth", "Authenticate");
            Assert.Contains("Record modified successfully", page.Html);
            Assert.Contains("URL=http://charts.example/feed|", Download());
            // The password box was left empty on this save, yet the download still reports the
            // earlier password.
            Assert.EndsWith("FTPPassword=chartpwd|", Download());

            page.PostBack(null, "txtChrtFTPPwd", "newpwd", "btnSubmit", "Submit");
            page.PostBack(null, "txtUid", "backend", "txtPwd", "backend", "btnAuth", "Authenticate");
            Assert.EndsWith("FTPPassword=newpwd|", Download());
            // The grid delete reached the table: both Intraday rows remain and no EOD row is left.
            Assert.Equal(2L, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM tbl_ChartDataConfig WHERE sDataType = 'Intraday'", "odinconfig")));
            Assert.Equal(0L, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM tbl_ChartDataConfig WHERE sDataType = 'EOD'", "odinconfig")));
        }

        [Fact]
        public void OnlyTheTemplateThatIsSavedIsListed()
        {
            Site.Sql("INSERT INTO tbl_ChartTemplate (sTemplateId) VALUES ('OTHERTEMPLATE')", "odinconfig");
            // OTHERTEMPLATE is in the table but missing from the page; Dispose removes the extra
            // row afterwards.
            Assert.DoesNotContain("OTHERTEMPLATE", OpenTemplate().Html);
        }

        [Fact]
        public void ConfigRowsArePagedAndTradingDaysAreRequired()
        {
            // Nine EOD rows added to the three seeded ones give 12 rows, more than the grid's
            // first page shows.
            for (int i = 0; i < 9; i++)
                Site.Sql(Seed + "('DEFAULTCHARTTEMPLATE', " + (10 + i) + ", 'Segment " + i + "', 'EOD', 100, '1 Min', 1)", "odinconfig");
            WebForm page = OpenTemplate();
            Assert.DoesNotContain("Segment 8", page.Html);
            page.PostBack("gvChartConfigData", "__EVENTARGUMENT", "Page$2");
            Assert.Contains("<td>Segment 8</td>", page.Html);

            // After the page change, ctl02 and ctl03 are the first two rows shown on page 2.
            page.PostBack(null, "gvChartConfigData$ctl02$chbItemDel", "on", "gvChartConfigData$ctl03$chbItemDel", "on", "btnDelChartConfig", "Delete");
            Assert.Contains("showModalPopup('2 Record deleted successfully');", page.Html);
            // The header box selects across pages: 12 rows less the 2 just deleted leaves 10, and
            // all 10 are reported deleted, not only those on page 2.
            page.PostBack("gvChartConfigData$ctl01$chbAllDel", "gvChartConfigData$ctl01$chbAllDel", "on");
            page.PostBack(null, "btnDelChartConfig", "Delete");
            Assert.Contains("showModalPopup('10 Record deleted successfully');", page.Html);

            // Adding a row with empty trading days is refused with a validation message.
            page.PostBack(null, "ddlDataType", "Intraday", "txtTradingDays", "", "btnAddChartConfig", "Add");
            Assert.Contains("Trading Days cannot be blank", page.Html);
        }

        [Fact]
        public void DownloadServesNoSegmentWithoutALicence()
        {
            // The three config rows exist, yet the list holds only template-level settings and no
            // segment entry.
            Assert.Equal("DataMode=1|AllowManualDownload=1|AllowModeChange=0|URL=http://127.0.0.1:8081/Charts.aspx|AllowIDContinous=1|AllowEODContinous=0|FTPServer=ftp.charts.local|FTPBasePath=/charts|FTPUser=chartuser|FTPPort=21|FTPPassword=chartpwd|", Download());
        }
    }
}
