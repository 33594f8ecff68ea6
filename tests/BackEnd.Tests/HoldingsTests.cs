/*
 * Tests the report reads for holdings, portfolio, funds, limits, net positions, margins and prices
 * of the seeded users, each compared as flattened strings. Several reports fill a caller-supplied
 * DataTable whose column names are numeric field ids, so templates with those columns are built
 * here. Turning the two USER_*_IN_REDIS flags on moves some reads to the cache service; Dispose
 * turns them off again. Two tests check the RMS queue requests: one by the row it stores, one by
 * the bytes it writes.
 */
using System;
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Holdings, net positions and funds of the trading users (db/odin.sql), read from the OM database or from the cache-service stand-in,
    // and the RMSQS request that the gateway stand-in answers as the RMS server
    public class HoldingsTests : IDisposable
    {
        /// <summary>
        /// The logged-in user supplies the OM and OF connection strings and the allowed exchanges
        /// used by every call.
        /// </summary>
        private readonly User user = OrderTests.LoggedIn();

        public void Dispose()
        {
            // The flags are static, so they are emptied to stop the cache-service path from
            // carrying into later tests.
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = DaldeRel.ConfigManager.USER_REPORT_IN_REDIS_FLAG = string.Empty;
        }

        // the stock view's columns: exchange, token, LTP, symbol, series, the sell-off quantities and 5001-5046, 5082-5085
        private static DataTable StockViewTemplate()
        {
            DataTable dtTemplate = new DataTable();
            // Enumerable.Range takes a start and a count: Range(5001, 46) gives 5001..5046 and
            // Range(5082, 4) gives 5082..5085, for 9 + 46 + 4 = 59 columns in all.
            foreach (string strColumn in "1 7 8 31 32 nSellOfToday nSellOfReceivables nSellOfDemat nSellOfPOOL".Split(' ')
                .Concat(Enumerable.Range(5001, 46).Concat(Enumerable.Range(5082, 4)).Select(i => i.ToString())))
                dtTemplate.Columns.Add(strColumn);
            return dtTemplate;
        }

        // symbol, exchange, total quantity, LTP and P&L of each holding
        private string[] Holdings(string strUserId)
        {
            DataTable dtView = Reports.GetStockView(user.UserInfo.OMConString, strUserId, "GRP1", 0, "", "", StockViewTemplate(), "10.0.0.5", user.UserInfo.OFConString, 0, "D00002");
            // Each row becomes one space-joined line, so a whole view can be compared with one
            // array.
            return dtView.Rows.Cast<DataRow>().Select(dr => string.Join(" ", dr["31"], dr["1"], dr["5015"], dr["8"], dr["5046"])).ToArray();
        }

        [Fact]
        public void HoldingsAreEachUsersOwnFromTheDatabaseAndFromTheCacheService()
        {
            // Each holding appears once per exchange and once as COMBINED. ACC: cost 15 × 2100 =
            // 31500 at LTP 0.00 gives -31500. INFY: 55 × (1500 − 1400) = 5500.
            string[] trader = { "ACC NSE 15 0.00 -31500", "ACC COMBINED 15 0.00 -31500", "INFY NSE 55 1500.00 5500", "INFY COMBINED 55 1500.00 5500" };
            Assert.Equal(trader, Holdings("TRADER1"));
            Assert.Equal(new[] { "INFY BSE 7 1500.10 0", "INFY COMBINED 7 1500.10 0" }, Holdings("RESTUSER"));
            // A user with no holdings gets an empty view, not an error.
            Assert.Empty(Holdings("WEBUSER"));
            // The strAllowed argument is a '$'-joined list of exchanges, and this report has no
            // COMBINED rows.
            Func<string, string, string> myHoldings = (strUserId, strAllowed) => string.Join(" ", Reports.GetMyHolding(0, user.UserInfo.OMConString, strUserId, "GRP1", 0,
                "", "", null, "10.0.0.5", strAllowed, user.UserInfo.OFConString, 0).Rows.Cast<DataRow>().Select(dr => dr["sExchange"] + ":" + dr["sSymbol"]));
            Assert.Equal("NSE:ACC NSE:INFY", myHoldings("TRADER1", "NSE$BSE"));
            // RESTUSER holds INFY only on BSE, so allowing only NSE leaves nothing.
            Assert.Equal("", myHoldings("RESTUSER", "NSE"));
            Assert.Equal(new[] { "NSE:ACC", "COMBINED:ACC", "NSE:INFY", "COMBINED:INFY" }, Reports.GetPortfolioView(user.UserInfo.OMConString, "TRADER1", "GRP1", 0, "", "",
                StockViewTemplate(), "10.0.0.5", user.UserInfo.OFConString, 0).Rows.Cast<DataRow>().Select(dr => dr["1"] + ":" + dr["31"]));

            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = DaldeRel.ConfigManager.USER_REPORT_IN_REDIS_FLAG = "ON";
            // Read from the cache service: the exchange rows carry tokens and the COMBINED rows
            // carry none.
            Assert.Equal(new[] { "NSE:22", "COMBINED:", "NSE:1594", "COMBINED:" }, Reports.GetStockViewDataFromRedis("TRADER1", "GRP1", "D00002", 0, "", "", "").Rows
                .Cast<DataRow>().Select(dr => dr["sExchange"] + ":" + dr["nToken"]));
            // With the flags on, the stock view still gives the same lines as from the database.
            Assert.Equal(trader, Holdings("TRADER1"));
            // Segment 11 here; each holding's total and free quantities are equal.
            Assert.Equal(new[] { "ACC 15 15", "INFY 55 55" }, Reports.GetStockViewLiteDataFromRedis("TRADER1", "GRP1", "D00002", 11, "").Rows.Cast<DataRow>()
                .Select(dr => string.Join(" ", dr["sSymbol"], dr["TOTALQUANTITY"], dr["TOTALFREEQUANTITY"])));
        }

        [Fact]
        public void PortfolioViewsValueEachIsinFromItsCombinedRow()
        {
            // symbol, exchange, quantity, average price, LTP, market value, cost and gain of each ISIN, from the library's two portfolio views
            Func<DataTable, string> portfolio = dtView => string.Join(" ", dtView.Rows.Cast<DataRow>().Select(dr => string.Join(",", dr["Symbol"], dr["Exchange"],
                dr["Quantity"], dr["AveragePrice"], dr["LastTradedPrice"], dr["CurrentMarketValue"], dr["InvestmentCost"], dr["UnrealizedGainLoss"])));
            // INFY: market value 55 × 1500 = 82500, cost 55 × 1400 = 77000, gain 82500 − 77000 =
            // 5500. ACC is valued at LTP 0.00, so its loss equals its cost of 31500.
            string strTrader = "ACC,NSE,15,2100.00,0.00,0,31500,-31500 INFY,NSE,55,1400.00,1500.00,82500,77000,5500";
            // Without a template the library builds its own named columns, and both stock view
            // overloads give the same rows.
            Assert.Equal(strTrader, portfolio(Reports.GetStockView(user.UserInfo.OMConString, "TRADER1", "GRP1", 0, "", "", "10.0.0.5", user.UserInfo.OFConString, 0)));
            Assert.Equal(strTrader, portfolio(Reports_Rest.GetStockView(user.UserInfo.OMConString, "TRADER1", "GRP1", 0, "", "", "10.0.0.5", user.UserInfo.OFConString, 0, "1$3")));

            // the REST stock view keeps the COMBINED rows and those of the exchanges allowed (1 NSE, 3 BSE)
            DataTable dtTemplate = StockViewTemplate();
            // The REST view needs these two extra columns to report the preferred MTM token.
            dtTemplate.Columns.Add("nPreferredMTMToken");
            dtTemplate.Columns.Add("nPreferredMTMMarketSegmentId");
            // Clone copies only the columns, so each call fills its own empty table.
            Func<string, string> restView = strAllowed => string.Join(" ", Reports_Rest.GetStockView(user.UserInfo.OMConString, "RESTUSER", "GRP1", 0, "", "",
                dtTemplate.Clone(), "10.0.0.5", strAllowed, user.UserInfo.OFConString, 0).Rows.Cast<DataRow>().Select(dr => string.Join(",", dr["1"], dr["5015"], dr["nPreferredMTMToken"])));
            Assert.Equal("BSE,7,500209 COMBINED,7,500209", restView("1$3"));
            // Without BSE allowed, RESTUSER keeps only its COMBINED row.
            Assert.Equal("COMBINED,7,500209", restView("1"));
        }

        [Fact]
        public void FundsAreEachUsersOwnAndTheCommandOfTheAdvancedViewRuns()
        {
            // Every cell is converted to text and joined, so a blank first column shows as a
            // leading space.
            Func<DataTable, string[]> lines = dt => dt.Rows.Cast<DataRow>().Select(dr => string.Join(" ", dr.ItemArray.Select(Convert.ToString))).ToArray();
            // Total column: 500000 + 20000 + 10000 = 530000; 530000 − 125000 used = 405000
            // available.
            Assert.Equal(new[] { " Opening Balance 500000.00 20000.00 10000.00 530000.00", "- Margin Used 125000.00 0.00 0.00 125000.00",
                "= Available Margin 375000.00 20000.00 10000.00 405000.00" }, lines(Reports.GetFundsView(user.UserInfo.OMConString, "TRADER1", "GRP1", 1)));
            // RESTUSER's view still has the sixth column named Total.
            Assert.Equal("Total", Reports.GetFundsView(user.UserInfo.OMConString, "RESTUSER", "GRP1", 1).Columns[5].ColumnName);
            Assert.Equal(new[] { " Opening Balance 80000.00", "= Available Margin 80000.00" }, lines(Reports.GetAdvancedFundsView(user.UserInfo.OMConString, "RESTUSER", "GRP1", 1)));
            // The "IPO" argument narrows the view to one product's amounts.
            Assert.Equal(new[] { " Opening Balance 20000.00", "- Margin Used 0.00", "= Available Margin 20000.00" },
                lines(Reports.GetAdvancedFundsView(user.UserInfo.OMConString, "TRADER1", "GRP1", 1, "IPO")));
            // A user without funds rows gets an empty table.
            Assert.Empty(lines(Reports.GetFundsView(user.UserInfo.OMConString, "WEBUSER", "GRP1", 1)));

            Assert.Equal(new[] { " Opening Balance 80000.00", "= Available Margin 80000.00" }, lines(Reports.GetAdvancedFundsViewForRestAPI(user.UserInfo.OMConString, "RESTUSER", "GRP1", 1)));
            // Only totals: the same 530000, 125000 and 405000 as the Total column above.
            Assert.Equal(new[] { " Opening Balance 530000.00", "- Margin Used 125000.00", "= Available Margin 405000.00" },
                lines(Reports.RMSBasedFundsViewSummary(user.UserInfo.OMConString, "TRADER1", "GRP1", 1, 2)));
            // This summary returns null, not an empty table, for a user without funds.
            Assert.Null(Reports.RMSBasedFundsViewSummary(user.UserInfo.OMConString, "WEBUSER", "GRP1", 1));
            Assert.Equal(new[] { "1  Opening Balance", "2 - Margin Used", "3 = Available Margin" }, lines(Reports.GetFundsDescription(user.UserInfo.OMConString, "TRADER1", "GRP1", 1)));
            // This reads from the separate pg database: 15000 + 5000 = 20000.
            Assert.Equal(new[] { " Funds Transferred 15000.00 5000.00 20000.00", "= Available 15000.00 5000.00 20000.00" },
                lines(Reports.GetNonOdinUserFundsView("Server=127.0.0.1;Database=pg;User ID=backend;Password=backend", "WEBUSER", "GRP1")));
        }

        [Fact]
        public void RmsRequestReachesTheRmsServerInItsLayoutAndItsAnswerIsRead()
        {
            // Clears the odin database's table, so the single-row select below finds only this
            // request's row.
            Site.Sql("DELETE FROM tbl_RMSTransaction", "odin");
            Assert.Equal("Y", Reports.GenerateRMSQSRequest(user.UserInfo.OMConString, "TRADER1", "GRP1", "D00002", "G00001", 2, @"localhost\private$\rmsqsrequest_trading", "10.0.0.5"));
            // The stored transaction id begins with the user id, the 2 passed above, and today's
            // date as ddMMyy.
            Assert.StartsWith("TRADER1-2-" + DateTime.Now.ToString("ddMMyy"), (string)Site.Sql("SELECT sTransactionId FROM tbl_RMSTransaction WHERE sDealerCode = 'D00002'", "odin"));
        }

        [Fact]
        public void MarginReportRequestIsOnItsQueueOnlyWhenItIsWritten()
        {
            string strQueue = @"localhost\private$\rmsqsrequest_marginreport";
            // Returns "Y" once the request has been written to the queue.
            Assert.Equal("Y", Reports.GenerateRMSQSReqForMarginReport(user.UserInfo.OMConString, "TRADER1", "GRP1", "D00002", "G00001", strQueue, "10.0.0.5", 3, 2, 2));
            byte[] body = Site.Receive(strQueue, "RMSQSRequestMsg");
            // A 38-byte body; the fields are read by offset, with the dealer code's six bytes at
            // 26 ending where the Int16 at 32 begins.
            Assert.Equal(38, body.Length);
            Assert.Equal(2, BitConverter.ToInt32(body, 22));
            Assert.Equal("D00002", System.Text.Encoding.ASCII.GetString(body, 26, 6));
            Assert.Equal(3, BitConverter.ToInt16(body, 32));

            // no queue to write to: not sent
            Assert.Equal("N", Reports.GenerateRMSQSReqForMarginReport(user.UserInfo.OMConString, "TRADER1", "GRP1", "D00002", "G00001", null, "10.0.0.5", 3, 2, 2));
        }

        // the net position window's columns
        private static DataTable PositionTemplate()
        {
            // Like the stock view template, numeric names are field ids that GetNetPosition fills.
            DataTable dtTemplate = new DataTable();
            foreach (string strColumn in ("Token SegmentId 1 43 31 32 33 34 35 368 999 997 998 2 994 993 5 996 995 nPriceNum nPriceDen nGenNum nGenDen nDecimalLocator " +
                "PriceTick 1104 1103 BrokerageValue MaxSingleTransactionQty").Split(' ').Concat(new[] { "Regular Lot", "CF Buy Value", "CF Sell Value" }))
                dtTemplate.Columns.Add(strColumn);
            return dtTemplate;
        }

        // symbol, product, net quantity, average net price and net value of each position
        private static string[] Positions(DataTable dtPositions)
        {
            // Field 368 is the product, 999 the net quantity, 997 the average net price and 998
            // the net value.
            return dtPositions.Rows.Cast<DataRow>().Select(dr => string.Join(" ", dr["31"], dr["368"], dr["999"], dr["997"], dr["998"])).ToArray();
        }

        private string[] Positions(string strUserId, string strProductType = "")
        {
            // The empty product type applies no filter; "D" keeps only that product.
            return Positions(Reports.GetNetPosition(user.UserInfo.OMConString, "1", strProductType, strUserId, "GRP1", false, "0", "", PositionTemplate()));
        }

        [Fact]
        public void NetPositionsAreEachUsersOwnAndAUserWithoutTradesHasNone()
        {
            // INFY: 15 × 1493.33 gives a net value of -22400 (22400 / 15 = 1493.333). NIFTY: 75 ×
            // 24110 = 1808250 on a net quantity of -75.
            Assert.Equal(new[] { "INFY M 15 1493.33 -22400.00", "NIFTY M -75 24110.00 1808250.00" }, Positions("TRADER1"));
            Assert.Equal(new[] { "INFY D 10 1500.00 -15000.00" }, Positions("RESTUSER"));
            // TRADER1's positions are all product M, so the D filter leaves none.
            Assert.Empty(Positions("TRADER1", "D"));
            Assert.Empty(Positions("WEBUSER"));
            // the details of one position
            Assert.Equal(new[] { "NIFTY M -75 24110.00 1808250.00" }, Positions(Reports.GetNetPosition(user.UserInfo.OMConString, "1", "", "TRADER1", "GRP1", true, "2",
                "35001", PositionTemplate())));
            // INFY: 70 × 1500.00 = 105000.00; ACC, at LTP 0, is worth 0.
            Assert.Equal(new[] { "ACC 15 0", "INFY 70 105000.00" }, Reports.GetConslidatedNetPos(user.UserInfo.OMConString, user.UserInfo.OFConString, "TRADER1", "GRP1")
                .Rows.Cast<DataRow>().Select(dr => string.Join(" ", dr["sSymbol"], dr["nNetAvailable"], dr["nCurrentValue"])));

            // the cache service answers the same quantities and values
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = DaldeRel.ConfigManager.USER_REPORT_IN_REDIS_FLAG = "ON";
            Assert.Equal(new[] { "INFY M 15 -22400", "NIFTY M -75 1808250" }, Reports.GetNetPositionDataFromRedis("TRADER1", "D00002", "", "1", -1, "0", "", "").Rows
                .Cast<DataRow>().Select(dr => string.Join(" ", dr["sSymbol"], dr["sProductType"], dr["nNetQuantity"], dr["nNetValue"])));
            // No positions give an empty table, not null.
            Assert.Empty(Reports.GetNetPositionDataFromRedis("WEBUSER", "", "", "1", -1, "0", "", "").Rows);
            // With the flags on, the same call returns unrounded averages and whole values.
            Assert.Equal(new[] { "INFY M 15 1493.333333 -22400", "NIFTY M -75 24110 1808250" }, Positions("TRADER1"));

            // delivery positions in the portfolio form: valued per ISIN at the best price of its exchanges
            Assert.Equal("INFY,BSE,10,1500.00,1500.10,15001,15000", string.Join(" ", Reports.GetNetPosition(user.UserInfo.OMConString, "1", "", "RESTUSER",
                "GRP1", false, "0", "", user.UserInfo.OFConString).Rows.Cast<DataRow>().Select(dr => string.Join(",", dr["Symbol"], dr["Exchange"], dr["Quantity"],
                dr["AveragePrice"], dr["LastTradedPrice"], dr["CurrentMarketValue"], dr["InvestmentCost"]))));
        }

        [Fact]
        public void LimitsConnectionsAndSellOffChoicesAnswerFromTheUsersRows()
        {
            DataSet dsLimits = Reports.GetLimitsSet(user.UserInfo.OMConString, "TRADER1", "GRP1", user.ExchangesAllowed, "D00002", "10.0.0.5");
            // Row 0 is utilized margin and row 1 available balance, with one column per segment.
            DataRow drUtilized = dsLimits.Tables[0].Rows[0], drAvailable = dsLimits.Tables[0].Rows[1];
            Assert.Equal(new[] { "UTILIZED (Max Margin)", "125000.00", "180000.00" }, new[] { drUtilized["Description"], drUtilized["NSE EQ"], drUtilized["NSE DERV"] });
            Assert.Equal(new[] { "AVAILABLE BALANCE", "275000.00", "120000.00" }, new[] { drAvailable["Description"], drAvailable["NSE EQ"], drAvailable["NSE DERV"] });
            // The second table lists the instrument types.
            Assert.Equal(new[] { "EQUITIES", "FUTIDX" }, dsLimits.Tables[1].Rows.Cast<DataRow>().Select(dr => dr["Instru. Type"]));
            Assert.Equal(new[] { "3" }, Reports.GetPeriodicites(user.UserInfo.OMConString, "RESTUSER", "GRP1").Rows.Cast<DataRow>().Select(dr => dr["nPeriodicity"].ToString()));

            // One row per connection direction, with the IP it came from.
            Assert.Equal(new[] { "O 127.0.0.1", "I 127.0.0.1" }, Reports.GetMyConnectionInfo(user.UserInfo.OMConString, "TRADER1", "GRP1").Rows.Cast<DataRow>()
                .Select(dr => dr["Status"] + " " + dr["IP Address"]));
            Assert.Equal("TODAY RECV POOL POOLDP DPPOOLFREE", string.Join(" ", Reports.GetSellOffStock(user.UserInfo.OMConString, "10.0.0.5").Rows.Cast<DataRow>().Select(dr => dr["Value"])));
        }

        [Fact]
        public void MarginAndBenefitReportsAndPricesOfHoldingsAndPositions()
        {
            string strOM = user.UserInfo.OMConString;
            // Columns 0 and 1 are the segment id and exchange; TRADER1 has two segments.
            Assert.Equal(new[] { "1 NSE", "2 NSE" }, Reports.GetSegmentForMarginReport(strOM, "TRADER1", "GRP1").Rows.Cast<DataRow>().Select(dr => dr[0] + " " + dr[1]));
            DataRow drScrip = Reports.GetMarginReport(strOM, "TRADER1", "GRP1", 2, 1).Rows.Cast<DataRow>().Single();
            Assert.Equal("NIFTY 30DEC2026 MARGIN 180000", string.Join(" ", drScrip["Scrip"], drScrip["Product type"], Convert.ToDouble(drScrip["Utilized Margin"])));
            DataRow drSegment = Reports.GetMarginReport(strOM, "TRADER1", "GRP1", 1, 2).Rows.Cast<DataRow>().Single();
            Assert.Equal("400000.00 395600.00", drSegment["Total Limit"] + " " + drSegment["Net Available"]);
            // RESTUSER has no segments to report margin on.
            Assert.Empty(Reports.GetSegmentForMarginReport(strOM, "RESTUSER", "GRP1").Rows);

            // INFY 50 shares carry 60000 (1200 each); ACC carries no collateral value.
            Assert.Equal(new[] { "ACC 15 0.00", "INFY 50 60000.00" }, Reports.GetCollateralBenefitReport(strOM, "TRADER1", "GRP1").Rows.Cast<DataRow>()
                .Select(dr => dr["sSymbol"] + " " + dr["nQuantity"] + " " + dr["nCollateralValue"]));
            // Credit for sale at the same 1200 per share: 5 × 1200 = 6000.
            Assert.Equal(new[] { "INFY 5 6000.00" }, Reports.GetCreditForSaleBenefitReport(strOM, "TRADER1", "GRP1", 1).Rows.Cast<DataRow>()
                .Select(dr => dr["sSymbol"] + " " + dr["nQuantity"] + " " + dr["nCreditForSale"]));

            // GetClosePrcForStockView reads the exchange from column "1" of the row it is given,
            // so a one-column table is enough.
            DataTable dtHolding = new DataTable();
            dtHolding.Columns.Add("1");
            dtHolding.Rows.Add("BSE");
            Assert.Equal("149000", Reports.GetClosePrcForStockView(dtHolding.Rows[0], user.UserInfo.OFConString, "500209"));
            // GetMTMForNetPosition reads Token, "1" and SegmentId from the table, here for NIFTY
            // token 35001.
            DataTable dtPosition = new DataTable();
            dtPosition.Columns.Add("Token");
            dtPosition.Columns.Add("1");
            dtPosition.Columns.Add("SegmentId");
            dtPosition.Rows.Add("35001", "2", "2");
            Assert.Equal("2410000", Reports.GetMTMForNetPosition(dtPosition, user.UserInfo.OFConString, "35001", 2, "100"));

            // The span margin for segment "2" and token 35001 has exactly one row.
            DataRow drSpan = Reports.GetSpanMargin(strOM, "2", "35001").Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal("NIFTY FUTIDX 30Dec2026 75 156000.00", string.Join(" ", drSpan["Symbol"], drSpan["Instrument Type"], drSpan["ExpiryDate"], drSpan["Lot Size"], drSpan["Total Margin Long"]));
            string strPG = "Server=127.0.0.1;Database=pg;User ID=backend;Password=backend", strMF = "Server=127.0.0.1;Database=mf;User ID=backend;Password=backend";
            Assert.Equal(8191, CommonMethods.GetAllExchangeCombinedPeriodicity(strPG, "TRADER1", "10.0.0.5"));
            Assert.Equal(4095, CommonMethods.GetAllExchangeCombinedPeriodicity(strPG, "TRADER1", "9.1.0.5"));
            Assert.Equal("EQUITY IPO MF", string.Join(" ", Reports.GetProducts(strMF, "TRADER1").Rows.Cast<DataRow>().Select(dr => dr[0])));
            // The withdraw list is the product list without MF.
            Assert.Equal("EQUITY IPO", string.Join(" ", Reports.GetWithdrawProducts(strMF, "TRADER1").Rows.Cast<DataRow>().Select(dr => dr[0])));
        }
    }
}
