/*
 * Tests scrip lookup, scrip-master queries, feed replies and market watch profiles against the
 * seeded databases. Each test instance logs in through OrderTests.LoggedIn and deletes D00002's
 * profiles above 1, so only the default profile, MY WATCH, remains. Dispose sets
 * MARKET_PRICE_FROM_LLFC back to OFF because MarketWatchAnswersTheProfilesFeedValues turns it on
 * and the value lives on the ConfigManager type, where it would carry over into later tests.
 * Search builds a Scrip with only the segment, symbol and token set and every other text field
 * empty, and GetLookupFromDbForAPI matches on it.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Scrips of the scrip master (db/odin.sql), their feed rows (db/trading.sql) and TRADER1's (D00002) market watch profiles
    public class ScripTests : IDisposable
    {
        private readonly User user;

        public ScripTests()
        {
            user = OrderTests.LoggedIn();
            // The profile's scrips are deleted before the profile rows themselves.
            Site.Sql("DELETE FROM tbl_ProfileScrip WHERE sUserCode = 'D00002' AND nProfileId > 1", "ocprofile");
            Site.Sql("DELETE FROM tbl_Profile WHERE sUserCode = 'D00002' AND nProfileId > 1", "ocprofile");
        }

        public void Dispose()
        {
            DaldeRel.ConfigManager.MARKET_PRICE_FROM_LLFC = "OFF";
        }

        private static Scrip Search(int iSegment, string strSymbol, int iToken)
        {
            // The tests below show how the lookup reads these: a token of -1 searches by symbol,
            // as INFY finds 1594, and an empty symbol searches by token, as 22 finds ACC.
            return new Scrip { MarketSegmentId = iSegment, Symbol = strSymbol, TokenNo = iToken, InstrumentName = "", Series = "", ExpiryDate = "", StrikePrice = "",
                OptionType = "", SecurityDesc = "" };
        }

        [Fact]
        public void ScripsAreLookedUpBySymbolAndByToken()
        {
            Assert.Equal(1594, Scrip.GetLookupFromDbForAPI(user.UserInfo.OMConString, Search(1, "INFY", -1)).Single().TokenNo);
            Assert.Equal("ACC", Scrip.GetLookupFromDbForAPI(user.UserInfo.OMConString, Search(1, "", 22)).Single().Symbol);
            // A symbol not in the scrip master gives an empty result, not an error.
            Assert.Empty(Scrip.GetLookupFromDbForAPI(user.UserInfo.OMConString, Search(1, "NOSUCH", -1)));
        }

        [Fact]
        public void ScripDetailsAndRelatedTokensComeFromTheScripMaster()
        {
            string strOM = user.UserInfo.OMConString;
            // The reply is a JSON string whose expiry, strike and option type fields are arrays.
            string strDetails = ExchangeManager.GetScripDetails(strOM, "2", "OPTIDX", "NIFTY", "", "", "", "N");
            Assert.Contains("\"Expiry\":[\"30DEC2026\"],\"StrikePrice\":[\"24000.00\"],\"OptionType\":[\"CE\"],\"Symbol\":\"NIFTY\",\"Token\":\"35002\"", strDetails);
            // Option 35002's underlying is the future 35001, and the next line shows that 35001's
            // underlying is the index token 26000.
            Assert.Equal("35001", ExchangeManager.GetUnderlyingTokenForLanteTor(strOM, "35002", "2"));
            Assert.Equal("26000", ExchangeManager.GetUnderlyingTokenForLanteTor(strOM, "35001", "2"));
            // The index scrip master's first row is 26000.
            Assert.Equal("26000", GatewayManager.GetIndexScripMaster(strOM).Tables[0].Rows[0]["nToken"].ToString());
            Assert.Equal(1594, GatewayManager.GetUnderlyingTokenForOFS("1", "INFY", strOM));
            // ACC (22) is on the banned list in segment 1 and INFY (1594) is not.
            Assert.True(CommonMethods.CheckIfBannedScrip(1, 22, strOM));
            Assert.False(CommonMethods.CheckIfBannedScrip(1, 1594, strOM));
        }

        [Fact]
        public void RepliesAndReferenceDataAnswerFromTheirRows()
        {
            string strOM = user.UserInfo.OMConString, strOF = user.UserInfo.OFConString, strWA = DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING;
            // Builds the best-five reply for segment 1, token 1594, from the feed database.
            string strBestFive = new BestFive("1", "1594", strOF).BestFiveResponseData;
            Assert.StartsWith("63=FT3.0|64=128|65=|66=", strBestFive);
            Assert.Contains("|1=1|", strBestFive);
            Assert.Contains("|7=1594|79=120000|8=150000|54=0.67|", strBestFive);
            // Within the reply, the best-five levels are joined with $ rather than |.
            Assert.Contains("|11=1|12=50$14=149995$37=|", strBestFive);
            Assert.Contains("|18=2412000|399=100|76=2400000|7=26000", GatewayManager.GetIndexSubscriptionResponse("26000", strOF));

            // The prefix "INF" matches INFY twice.
            Assert.Equal(new[] { "INFY", "INFY" }, IxtaRix.CommonMethods.GetScripDetails("INF", 0, strOM).Rows.Cast<DataRow>().Select(r => r["sSymbol"]));
            Assert.Equal("160000", IxtaRix.CommonMethods.GetOTSCutOffParams(strOM, "1", "1594").Rows[0]["CapPrice"].ToString());
            // Only the first two values of the returned array are checked.
            Assert.Equal(new[] { "5", "75" }, IxtaRix.CommonMethods.ReturnScripData(strOM, 2, 35001).Take(2));
            Assert.Equal(8001, IxtaRix.CommonMethods.GetRefRate("13", "USDINR", strOM));
            // The bhav copy values come back joined with | and no header.
            Assert.Equal("148000|150500|147500|149000|110000|16390000000|172000|135000|0", IxtaRix.CommonMethods.GetBhavCopyData(strOM, 1, 1594));
            Assert.Equal("1=1$5040=1$7=26000$200=NSE", IxtaRix.CommonMethods.GetIndexInfoMaster(strWA));
            Assert.Contains("506", IxtaRix.CommonMethods.GetLanteTorColumns().Rows.Cast<DataRow>().Select(r => (string)r["sColumnId"]));
            // Preference "2" gives the same template that the trade book returns in ReportsTests.
            Assert.Equal("1|43|31|11|12|14|905|28|368", IxtaRix.CommonMethods.GetColumPreference("2"));
        }

        [Fact]
        public void ProfileIsSavedRenamedAndRemoved()
        {
            string strOCP = user.UserInfo.OCProfileDBConString;
            // Profile 1 is the seeded default, with three scrips in this order.
            Profile watch = new Profile(strOCP, "1", "MY WATCH", "D00002");
            Assert.True(watch.IsDefault);
            Assert.Equal(new[] { 1594, 500209, 35001 }, watch.ScripList.Select(s => s.TokenNo));

            Profile added = new Profile(strOCP, "2", "BANKS", "D00002");
            Assert.Empty(added.ScripList);
            // Scrip objects loaded for the default profile are reused in the new one; Save returns
            // 0.
            added.ScripList.Add(watch.ScripList[0]);
            added.ScripList.Add(watch.ScripList[2]);
            Assert.Equal(0, added.Save(strOCP));
            Assert.Equal(new[] { "MY WATCH", "BANKS" }, Profile.GetProfileListFromDb("D00002", strOCP).Tables[0].Rows.Cast<DataRow>().Select(r => r["ProfileName"]));
            // Reloading the profile gives the scrips in the order they were added.
            Assert.Equal(new[] { 1594, 35001 }, new Profile(strOCP, "2", "BANKS", "D00002").ScripList.Select(s => s.TokenNo));

            // The rename takes the user, the old and new names and profile id 2.
            added.ProfileRename("D00002", "BANKS", "LENDERS", 2, strOCP);
            Assert.Equal("LENDERS", Profile.GetProfileListFromDb("D00002", strOCP).Tables[0].Rows[1]["ProfileName"]);
            // Remove returns 0 and leaves only the default profile in the list.
            Assert.Equal(0, added.Remove(strOCP));
            Assert.Single(Profile.GetProfileListFromDb("D00002", strOCP).Tables[0].Rows);

            // the market watch opens the user's default profile, from the list the front end keeps on the user
            user.ProfileList = Profile.GetProfileListFromDb("D00002", strOCP).Tables[0];
            // getMarketWatchProfiles reads user.ProfileList, so the list must be assigned first,
            // and it returns just the default profile.
            DataRow drOpened = MWProcess.getMarketWatchProfiles(user).Rows.Cast<DataRow>().Single();
            Assert.Equal("1 MY WATCH", drOpened["ProfileId"] + " " + drOpened["ProfileName"]);
        }

        [Fact]
        public void PredefinedIndexProfilesListTheirScripsAPageAtATime()
        {
            string strOM = user.UserInfo.OMConString;
            Assert.Equal(new[] { "NIFTY 50", "SENSEX" }, Profile.GetPredefinedIndexProfileList(strOM).Tables[0].Rows.Cast<DataRow>().Select(r => r["sPortFolioName"]));
            int nTotal;
            // nTotal counts every scrip of the index (2) while the table holds one row.
            DataTable dtPage = Profile.GetPredefinedIndexProfileDetails("NIFTY 50", 2, 1, strOM, out nTotal).Tables[0];
            Assert.Equal("2 INFY 1594", nTotal + " " + dtPage.Rows.Cast<DataRow>().Single()["sSymbol"] + " " + dtPage.Rows[0]["nToken"]);
            // An unknown index gives an empty table and a total of 0.
            Assert.Empty(Profile.GetPredefinedIndexProfileDetails("NO INDEX", 1, 10, strOM, out nTotal).Tables[0].Rows);
            Assert.Equal(0, nTotal);
        }

        [Fact]
        public void MarketWatchAnswersTheProfilesFeedValues()
        {
            Collection<Scrip> scrips = new Profile(user.UserInfo.OCProfileDBConString, "1", "MY WATCH", "D00002").ScripList;
            // with no template, each default column has its own header
            MWProcess mwProcess = new MWProcess();
            // A null template makes the table use the default columns.
            mwProcess.CreateMktWatchTable(null, false, false);
            // ColsArr and ColNameArr are parallel arrays, so a column id's position gives its
            // header.
            Assert.Equal(mwProcess.ColsArr().Length, mwProcess.ColNameArr().Length);
            Assert.Equal("News", mwProcess.ColNameArr()[Array.IndexOf(mwProcess.ColsArr(), "40")]);
            // The lambda queries the feed afresh on each call, so the call after the setting
            // change sees the LLFC path.
            Func<string[]> ltps = () => MWProcess.GetMWDataSet(scrips, user.UserInfo.OFConString, 1).Tables[0].Rows.Cast<DataRow>()
                .Select(r => r["nToken"] + "=" + r["nLastTradedPrice"]).ToArray();
            Assert.Equal(new[] { "1594=150000", "500209=150010", "35001=2410000" }, ltps());
            string strXml = CommonMethods.CreateScripXml(scrips, 1);
            // The DPR band is read for the scrips serialised by CreateScripXml.
            Assert.Equal("1341.00-1639.00", MWProcess.GetDPRLifeTimeHighLow(strXml, user.UserInfo.OFConString).Tables[0].Rows[0]["pDPR"]);
            Assert.Equal("832000000", MWProcess.GetReferenceRateDataSet("<ScripDetails><Sequence SegmentId=\"2048\" Token=\"8001\" Num=\"1\" /></ScripDetails>",
                user.UserInfo.OMConString).Tables[0].Rows[0]["nReferenceRate"].ToString());
            // The LLFC path must give the same prices; Dispose sets the value back.
            DaldeRel.ConfigManager.MARKET_PRICE_FROM_LLFC = "ON";
            Assert.Equal(new[] { "1594=150000", "500209=150010", "35001=2410000" }, ltps());
        }

        [Fact]
        public void MarketWatchReferenceRateIndexAndOptionChainRepliesCarryTheirValuesInTheirTags()
        {
            Collection<Scrip> scrips = new Profile(user.UserInfo.OCProfileDBConString, "1", "MY WATCH", "D00002").ScripList;
            // Records are separated by #, and the trailing separator leaves an empty last record,
            // which is why "" is expected fourth.
            string[] records = GatewayManager.ProcessMktWatchResponse(MWProcess.GetMWDataSet(scrips, user.UserInfo.OFConString, 1), "MW").Split('#');
            Assert.Equal(new[] { "1594", "500209", "35001", "" }, records.Select(r => r.Split('|').FirstOrDefault(f => f.StartsWith("7="))?.Substring(2) ?? ""));
            Assert.StartsWith("63=FT3.0|64=9006|65=", records[0]);
            Assert.Contains("|1=1|73=1980-01-01 000000|7=1594|79=120000|8=150000|54=+0.67|", records[0]);
            Assert.Contains("|393=+10.00|80=0|380=1341.00-1639.00|399=100|", records[0]);
            // The Angular variant returns a DataSet, and row 2 is the option future 35001.
            DataRow drAngular = GatewayManager.ProcessMktWatchResponseForAngular(MWProcess.GetMWDataSet(scrips, user.UserInfo.OFConString, 1), "MW").Tables[0].Rows[2];
            Assert.Equal("2 35001 2410000 +100.00", string.Join(" ", drAngular["MktSegId"], drAngular["ScripToken"], drAngular["LTP"], drAngular["NetChangeinRs"]));

            // The reply pairs the reference symbol with its rate using ~.
            Assert.Equal("USDINR~832000000", GatewayManager.ProcessReferenceRateResponse(MWProcess.GetReferenceRateDataSet(
                "<ScripDetails><Sequence SegmentId=\"2048\" Token=\"8001\" Num=\"1\" /></ScripDetails>", user.UserInfo.OMConString)));
            DataRow drIndex = GatewayManager.GetIndexData(user.UserInfo.OFConString).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("26000 2412000", drIndex["nToken"] + " " + drIndex["nCurrentIndexValue"]);

            // the option chain the host reads from its feed, one strike
            DataTable dtChain = new DataTable();
            // Column names must match the ones ProcessOptionChainResponse reads.
            foreach (string strColumn in new[] { "Decimal Locator", "Symbol", "Series", "Instrument Name", "Expiry Date", "Strike Price", "Option Type", "Security Code",
                "Underlying Token", "Buy Qty", "Sell Qty", "Buy Price", "Sell Price", "Last Trade Price", "Volume", "NetChangeFromPrevClose", "Percentage Change",
                "Open Interest", "OI percentage Change", "Last Update Time", "Indicator" })
                dtChain.Columns.Add(strColumn);
            dtChain.Rows.Add("100", "NIFTY", "XX", "OPTIDX", "30Dec2026", "24000.00", "CE", "35002", "35001", "75", "150", "9950", "10050", "10000", "3000", "-250",
                "-2.44", "1200", "5", "10/12/2026 10:00:00", "1");
            string strSegment = "2";
            // Both the table and the segment are passed by reference.
            string strChain = GatewayManager.ProcessOptionChainResponse(ref dtChain, ref strSegment);
            Assert.StartsWith("63=FT3.0|", strChain);
            Assert.Contains("|34=24000.00|35=CE|7=35002|62=35001|", strChain);
            // With a decimal locator of 100, the net change of -250 comes out as -2.50, while the
            // percentage change passes through as -2.44.
            Assert.Contains("|393=-2.50|54=-2.44|", strChain);
        }

        [Fact]
        public void MarketStatusMessagesAndMovementAnswerFromTheirRows()
        {
            string strOF = user.UserInfo.OFConString;
            // The status table is keyed by segment, and segment 1 has a non-empty entry.
            System.Collections.Hashtable status = CommonMethods.GetMarketStatus(strOF);
            Assert.NotEqual(string.Empty, status[1]);
            // Segments 1 and 2 hold three auction rows between them.
            Assert.Equal(3, CommonMethods.GetAuctionStatus(strOF, 1).Tables[0].Rows.Count + CommonMethods.GetAuctionStatus(strOF, 2).Tables[0].Rows.Count);
            Assert.Equal("10/12/2026 10:00", Reports.GetBrokerMessages(user.UserInfo.OMConString, "TRADER1", "GRP1").Rows[0]["Date & Time"]);
            Assert.Equal("Market opens at 09:15", Reports.GetExchangeMessages(user.UserInfo.OCProfileDBConString, 1, 0).Rows[0]["Message"]);
            DataTable movement = Reports.GetMarketMovement(user.UserInfo.OMConString, strOF, 1594, 1, 0);
            Assert.Equal(2, movement.Rows.Count);
            // Only the date part, the first 10 characters, is compared with today.
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), CommonMethods.GetOCDateTime(user.UserInfo.OCTransactionDBConString, "D00002").Tables[0].Rows[0][0].ToString().Substring(0, 10));
        }

        [Fact]
        public void RequestCachesHoldTheScripMasterAndThePublishersAndTheHostsFilesGiveTheTimings()
        {
            // The caches live in a web request, so the body runs inside Site.InWebRequest.
            Site.InWebRequest(() =>
            {
                // Building the cache returns 0.
                Assert.Equal(0, Scrip.CreateScripCache());
                Assert.Equal("NIFTY", Scrip.GetScripFromCache("35002", "2").Single().Symbol);
                Scrip scrip = Scrip.GetScripFromCache("1594", "1").Single();
                // IsScripPresent returns 0 for a scrip that is in the cache and 1 once its symbol
                // no longer matches.
                Assert.Equal(0, scrip.IsScripPresent());
                scrip.Symbol = "TCS";
                Assert.Equal(1, scrip.IsScripPresent());

                Assert.Equal("P01=Research Desk,P02=Market Wire", string.Join(",", CommonMethods.LoadPublisherListFromOMEx().Select(kv => kv.Key + "=" + kv.Value)));
                // Exchanges are separated by # and their times by |.
                Assert.Equal("NSE|09:15|15:30|16:00|08:57#BSE|09:15|15:30|15:45|08:59#MCX|09:00|23:30|23:45|08:55", CommonMethods.GetMktTimingsForSL());
                return 0;
            });
        }
    }
}
