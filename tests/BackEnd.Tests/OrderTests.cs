/*
 * Submits orders through OrderEntry, BulkOrderEntry and GatewayManager as a logged-in trader, then
 * reads back the pipe-separated Tag=Value requests that were recorded in octrans. The constructor
 * clears tbl_GatewayMessage and the orders numbered above 2, so Received(1) refers to the first
 * request a test sends. Messages confirms that refused orders send nothing. Order builds each
 * request from defaults plus per-test pairs. Several tests also read tbl_Order or change feed and
 * odin rows, restoring them in finally blocks.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Threading;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Orders to the gateway queue; the gateway stand-in (started by start.sh) records what it reads in octrans.
    public class OrderTests
    {
        /// <summary>
        /// A fresh logged-in User per test, so a test that switches an exchange off on it affects
        /// no other test.
        /// </summary>
        private readonly User user;

        public OrderTests()
        {
            user = LoggedIn();
            // Removes orders that earlier tests created, so queries for nGatewayOrderNo > 2 find
            // only this test's orders.
            Site.Sql("DELETE FROM tbl_Order WHERE nGatewayOrderNo > 2", "octrans");
            // Received(n) counts rows from this emptied table.
            Site.Sql("DELETE FROM tbl_GatewayMessage", "octrans");
        }

        internal static User LoggedIn()
        {
            User user = TradingLibraryTests.Trader();
            // the state that TRADER1's login leaves: dealer code, manager version, session and allowed exchanges
            user.UserCode = "D00002";
            user.ManagerVersion = "10.0.0.5";
            user.OCToken = "SESSION1";
            // Every listed segment key is switched on; the refusal test later sets key 8 off,
            // which makes a BSE order fail.
            foreach (string strKey in "1 2 4 8 16 64 256 512 1024 2048 4096 8192 16384 32768 65536 262144 524288 1048576 8388608 134217728 268435456 536870912 2097152".Split(' '))
                user.ExchangesAllowed[strKey] = "ON";
            return user;
        }

        /// <summary>
        /// The extra pairs are placed ahead of the defaults, so a test's MARKETLOT, PRICETICK,
        /// VALIDITY or ORDERSIDE appears before the default pair with the same key. With the
        /// default DECIMALLOCATOR of 100, a price of 1500 is sent as 150000.
        /// </summary>
        private static string Order(string strExchange, string strInstrument, string strSymbol, string strToken, string strQuantity, string strPrice, params string[] more)
        {
            string[] fields = { "ORDERSIDE", "BUY", "EXCHANGE", strExchange, "INSTRUMENT", strInstrument, "SYMBOL", strSymbol, "TOKEN", strToken, "QUANTITY", strQuantity,
                "PRICE", strPrice, "ORDERTYPE", "RL", "VALIDITY", "DAY", "DECIMALLOCATOR", "100", "MARKETLOT", "1", "PRICETICK", "5", "PAGENAME", "OE" };
            string[] all = new string[fields.Length + more.Length];
            more.CopyTo(all, 0);
            fields.CopyTo(all, more.Length);
            return TradingLibraryTests.OrderRequest(all);
        }

        // the n-th request the gateway stand-in read, waiting for it a few seconds
        internal static string Received(int n, int iSeconds = 5)
        {
            // Polls every 100 ms for iSeconds × 10 tries, about 5 s by default. OFFSET n - 1 makes
            // n one-based in nId order, and null comes back if the row never appears.
            for (int i = 0; i < iSeconds * 10; i++)
            {
                object message = Site.Sql("SELECT sMessage FROM tbl_GatewayMessage ORDER BY nId LIMIT 1 OFFSET " + (n - 1), "octrans");
                if (message != null)
                    return (string)message;
                Thread.Sleep(100);
            }
            return null;
        }

        private static long Messages()
        {
            // The pause gives a wrongly sent message time to arrive, so a count of 0 shows nothing
            // went to the gateway.
            Thread.Sleep(1000);
            return Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM tbl_GatewayMessage", "octrans"));
        }

        [Fact]
        public void OrdersOfEachExchangeReachTheGatewayInItsLayout()
        {
            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "10", "1500", "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY"), user));
            // Price 1500 with locator 100 becomes 14=150000; 12=10 is the quantity, 72=1 the limit
            // order type, and 10=1 the first order number of this test.
            Assert.Equal("64=121|1=1|4=SESSION1|7=1594|72=1|11=1|12=10|13=0|14=150000|15=0|16=1|59=TRADER1|368=D|22=1|43=|31=INFY|32=EQ|33=|34=0|35=|47=1|48=5|254=0|60=|10=1|486=|462=|", Received(1));
            Assert.Equal("PENDING", Site.Sql("SELECT sStatus FROM tbl_Order WHERE nGatewayOrderNo > 2 AND nClientOrderNo = 1", "octrans"));

            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("BSE", "EQUITIES", "INFY", "500209", "10", "1500", "SERIES", "A", "PRODUCTTYPE", "DELIVERY", "VALIDITY", "EOSESS"), user));
            // The BSE order carries 1=3 where NSE cash carried 1=1, and its order number has moved
            // on to 10=2.
            Assert.Contains("|1=3|", Received(2));
            Assert.Contains("|10=2|", Received(2));
            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("NSE", "OPTIDX", "NIFTY", "35002", "75", "100", "EXPIRYDATE", "30DEC2026", "STRIKEPRICE", "24000",
                "OPTIONTYPE", "CE", "MARKETLOT", "75", "PRODUCTTYPE", "INTRADAY", "VALIDITY", "IOC"), user));
            // Option price 100 becomes 14=10000 and strike 24000 becomes 34=2400000, both scaled
            // by 100; INTRADAY gives 368=M where DELIVERY gave 368=D.
            Assert.Contains("|1=2|4=SESSION1|7=35002|72=1|11=1|12=75|13=0|14=10000|15=0|16=4|", Received(3));
            Assert.Contains("|368=M|22=1|43=OPTIDX|31=NIFTY|32=|33=30DEC2026|34=2400000|35=CE|", Received(3));
            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("MCX", "FUTCOM", "GOLD", "430001", "1", "70000", "EXPIRYDATE", "28DEC2026", "PRICETICK", "100",
                "PRODUCTTYPE", "INTRADAY"), user));
            // Price 70000 becomes 14=7000000, and this order has 13=1.
            Assert.Contains("|1=5|4=SESSION1|7=430001|72=1|11=1|12=1|13=1|14=7000000|", Received(4));
            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("DGCX", "FUTCOM", "GOLD", "9001", "1", "2000.10", "EXPIRYDATE", "28DEC2026", "PRICETICK", "10",
                "PRODUCTTYPE", "INTRADAY"), user));
            // 2000.10 scaled by 100 gives 14=200010.
            Assert.Contains("|1=21|4=SESSION1|7=9001|72=1|11=1|12=1|13=1|14=200010|", Received(5));
        }

        [Fact]
        public void RefusedOrdersAnswerTheirCheckAndSendNothing()
        {
            Assert.Equal("1|Invalid quantity", new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "0", "1500", "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY"), user));
            // 1500.03 at locator 100 is 150003, which is not a multiple of the default tick 5.
            Assert.StartsWith("1|Price should be in multiples of the price tick", new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "10", "1500.03",
                "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY"), user));
            // DELIVERY is refused for FUTIDX; the expected text keeps its leading spaces and
            // trailing pipe.
            Assert.Equal("1|  Product type not allowed|", new OrderEntry().SubmitOrder(Order("NSE", "FUTIDX", "NIFTY", "35001", "75", "24100", "EXPIRYDATE", "30DEC2026",
                "MARKETLOT", "75", "PRODUCTTYPE", "DELIVERY"), user));
            // Only the in-memory user changes here; its BSE order is refused before anything is
            // queued.
            user.ExchangesAllowed["8"] = "OFF";
            Assert.StartsWith("1|Exchange segment not allowed", new OrderEntry().SubmitOrder(Order("BSE", "EQUITIES", "INFY", "500209", "10", "1500", "SERIES", "A",
                "PRODUCTTYPE", "DELIVERY", "VALIDITY", "EOSESS"), user));
            Assert.Equal(0L, Messages());
        }

        [Fact]
        public void BulkFileRefusesItsBadRowsAndSendsTheOthersNumberedInTurn()
        {
            // the upload checks the file for the user that the databases hold, whose BSE segment is switched off here
            Site.Sql("UPDATE tbl_UserSegment SET nValue = 0 WHERE sUserId = 'TRADER1' AND nMarketSegmentId = 8", "odin");
            DataSet dsChecked;
            try
            {
                // Of the four file rows, the INFY row and the NIFTY option row should pass, NOSUCH
                // names no known scrip, and the BSE row meets the segment switched off above.
                dsChecked = Site.InWebRequest(() => new BulkOrderEntry().UploadBulkOrderFileForHTML("MarketSegment,InstrumentName,Symbol,Series,ExpiryDate," +
                    "StrikePrice,OptionType,ProductType,BuySell,OrderType,TotalQuantity,Price,DisclosedQuantity,TriggerPrice,Validity,Days,ProtPer\n" +
                    "NSE,EQUITIES,INFY,EQ,,,,MARGIN,BUY,RL,10,1500,,,DAY,,\n" +
                    "NSE,EQUITIES,NOSUCH,EQ,,,,MARGIN,BUY,RL,10,1500,,,DAY,,\n" +
                    "BSE,EQUITIES,INFY,A,,,,MARGIN,SELL,RL,5,1500,,,EOSESS,,\n" +
                    "NSE,OPTIDX,NIFTY,,30DEC2026,24000,CE,CARRYFORWARD,BUY,RL,75,100,,,DAY,,\n", "TRADER1", "GRP1", "D00002"));
            }
            finally
            {
                // Restored in finally, so the database leaves this test as it found it, even when
                // the upload throws.
                Site.Sql("UPDATE tbl_UserSegment SET nValue = 1 WHERE sUserId = 'TRADER1' AND nMarketSegmentId = 8", "odin");
            }
            // Passing rows keep their tokens in the first table; each refused row becomes a
            // message in the second.
            Assert.Equal(new[] { "1594", "35002" }, dsChecked.Tables[0].Rows.Cast<DataRow>().Select(dr => dr["Token"].ToString()));
            Assert.Equal(new[] { "No records found", "|Exchange segment not allowed" }, dsChecked.Tables[1].Rows.Cast<DataRow>().Select(dr => dr["ErrorMessage"].ToString()));
            // Checking a file queues nothing; only the submit below does.
            Assert.Equal(0L, Messages());

            // The checked table goes to the submit as it stands, and its two orders go out
            // numbered 10=1 and 10=2.
            DataSet dsSent = new BulkOrderEntry().SubmitBulkOrder(dsChecked.Tables[0], user, new Hashtable());
            Assert.Equal(2, dsSent.Tables[0].Rows.Count);
            Assert.Contains("|7=1594|", Received(1));
            Assert.Contains("|10=1|", Received(1));
            Assert.Contains("|7=35002|", Received(2));
            // CARRYFORWARD is sent as 368=D, like DELIVERY.
            Assert.Contains("|368=D|22=1|43=OPTIDX|31=NIFTY|", Received(2));
            Assert.Contains("|10=2|", Received(2));
        }

        [Fact]
        public void OrdersAreModifiedAndCancelled()
        {
            new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "10", "1500", "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY"), user);
            // Waits for the first request, so the order row exists before its gateway number is
            // read.
            Received(1);
            string strGatewayOrderNo = Convert.ToString(Site.Sql("SELECT nGatewayOrderNo FROM tbl_Order WHERE nGatewayOrderNo > 2", "octrans"));

            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "20", "1505", "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY",
                "GWORDERNO", strGatewayOrderNo, "EXCHANGEORDNO", "1100000000012345", "ORDERTIME", "1260000000"), user));
            // GWORDERNO with an exchange order number and time makes this a modification: 22=2, 18
            // carries the exchange order number and 28 the gateway order number.
            Assert.Contains("|18=1100000000012345|368=D|22=2|", Received(2));
            Assert.Contains("|28=" + strGatewayOrderNo + "|", Received(2));
            // The stored order takes the modified quantity 20.
            Assert.Equal(20, Convert.ToInt32(Site.Sql("SELECT nQuantity FROM tbl_Order WHERE nGatewayOrderNo > 2", "octrans")));

            // the front end's cancel request is handed on as it is
            new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "20", "1505", "987", "CANCELORDER", "GWORDERNO", strGatewayOrderNo), user);
            Assert.Contains("987=CANCELORDER", Received(3));
            // The cancel also marks the stored order CANCELLED.
            Assert.Equal("CANCELLED", Site.Sql("SELECT sStatus FROM tbl_Order WHERE nGatewayOrderNo > 2", "octrans"));

            // The raw string is written to the user's queue unchanged, as Received(4) shows.
            GatewayManager.SubmitOrderForCancellation("64=2070|28=" + strGatewayOrderNo + "|", user.UserInfo.OCTransMsmqpath);
            Assert.Equal("64=2070|28=" + strGatewayOrderNo + "|", Received(4));
        }

        [Fact]
        public void MarketOrderIsPricedFromTheFeedWithProtection()
        {
            Assert.Equal("150005", GatewayManager.GetPriceforMktOrder("BUY", "1594", "1", user.UserInfo.OFConString, user.UserInfo.OMConString));
            // Protection 300 raises a buy by 3%: 150005 × 1.03 = 154505.15.
            Assert.Equal("154505.15", GatewayManager.GetPriceWithMktProtectionPert("150005", 300));
            // With side "2" the price is lowered instead: 150005 × 0.97 = 145504.85.
            Assert.Equal("145504.85", GatewayManager.GetPriceWithMktProtectionPert("150005", 300, new[] { "135000", "165000" }, "2"));
            // 160000 × 1.05 = 168000 is above the range's upper bound, so 165000 is returned.
            Assert.Equal("165000", GatewayManager.GetPriceWithMktProtectionPert("160000", 500, new[] { "135000", "165000" }, "1"));
            // a scrip with no feed row takes its base price
            Site.Sql("DELETE FROM tbl_TouchLine WHERE nToken = 500209", "feed");
            try
            {
                // 149000 matches the nClose of the row put back below.
                Assert.Equal("149000", GatewayManager.GetPriceforMktOrder("BUY", "500209", "3", user.UserInfo.OFConString, user.UserInfo.OMConString));
            }
            finally
            {
                // Reinserts the deleted feed row so later tests can still price token 500209.
                Site.Sql("INSERT INTO tbl_TouchLine (nMarketSegmentId, nToken, nTotalQuantityTraded, nLastTradedPrice, nClose, nOpen, nHigh, nLow, pDPR, nBestFiveBuyQuantity1, " +
                    "nBestFiveBuyPrice1, nBestFiveSellQuantity1, nBestFiveSellPrice1) VALUES (8, 500209, 80000, 150010, 149000, 149500, 151000, 148500, '1341.00-1639.00', 20, 150000, 30, 150020)", "feed");
            }

            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "10", "0", "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY",
                "PROTECTIONPERCENTAGE", "300"), user));
            // Price 0 makes a market order (72=2), priced like the direct calls above: 150005
            // raised by 3% to 154505.15.
            Assert.Contains("|72=2|11=1|12=10|13=0|14=154505.15|", Received(1));
            // a market sell order is lowered by its protection
            Assert.Equal("0|Order submitted", new OrderEntry().SubmitOrder(Order("NSE", "EQUITIES", "INFY", "1594", "10", "0", "SERIES", "EQ", "PRODUCTTYPE", "DELIVERY",
                "PROTECTIONPERCENTAGE", "300", "ORDERSIDE", "SELL"), user));
            Assert.Contains("|72=2|11=2|12=10|13=0|14=145504.85|", Received(2));
        }

        [Fact]
        public void PositionIsConvertedAtTheGateway()
        {
            // The two product codes passed in appear in the request as 368=D and 455=M.
            Assert.Equal(0, GatewayManager.SendPosConvRequest("1=1|7=1594|31=INFY|32=EQ|", "D00002", "10", "D", "1", "TRADER1", user.UserInfo.OCTransactionDBConString,
                user.UserInfo.OCTransMsmqpath, "SESSION1", "M"));
            string strRequest = Received(1);
            Assert.StartsWith("63=FT3.0|64=9003|65=", strRequest);
            // 51 carries the session, 12 the quantity 10 and 60 the user id that were passed in.
            Assert.Contains("|51=SESSION1|1=1|7=1594|31=INFY|32=EQ|10=0|28=0|11=1|12=10|60=TRADER1|14=|38=1|368=D|455=M|", strRequest);
        }

        [Fact]
        public void MarginPlusParametersComeFromTheirRows()
        {
            OrderEntry orderEntry = new OrderEntry();
            // The FUTIDX row's parameters come back pipe-joined after a leading 1; the EQ scrip
            // with the extra argument XX gets only 0|.
            Assert.Equal("1|2640|2160|100|0.015|0.0075|1|0.1|24100.00|24000.00|0.05|24000.00|1|0|1|0.0025|4|0.03",
                orderEntry.FetchMarginPlusParams("35001", "2", "FUTIDX", "NIFTY", "", "30DEC2026", "", "", user.UserInfo.OMConString, user.UserInfo.OFConString, "100"));
            Assert.Equal("0|", orderEntry.FetchMarginPlusParams("1594", "1", "", "INFY", "EQ", "", "", "", user.UserInfo.OMConString, user.UserInfo.OFConString, "100", "XX"));
            // an option's underlying is the index, whose value lets the option's parameters be given
            Assert.Equal("5042=1|5049=26000|5041=24000.00", orderEntry.GetMarginPlusParamForOptions("35002", "2", "OPTIDX", "NIFTY", "30DEC2026", user.UserInfo.OMConString));
            // The option's result starts with 1 like the future's, followed by its own values.
            Assert.StartsWith("1|300|50|100|", orderEntry.FetchMarginPlusParams("35002", "2", "OPTIDX", "NIFTY", "", "30DEC2026", "24000", "CE", user.UserInfo.OMConString,
                user.UserInfo.OFConString, "100"));
        }

        [Fact]
        public void ExtraIndicesAreKeptPerUser()
        {
            // The insert answers "1", the string reads back unchanged for D00002, and a dealer
            // with no row gets an empty string.
            Assert.Equal("1", ExchangeManager.InsertIndicesData("D00002", user.UserInfo.OCTransactionDBConString, "1$26000|2$26009"));
            Assert.Equal("1$26000|2$26009", ExchangeManager.GetIndicesData("D00002", user.UserInfo.OCTransactionDBConString));
            Assert.Equal("", ExchangeManager.GetIndicesData("D00009", user.UserInfo.OCTransactionDBConString));
        }
    }
}
