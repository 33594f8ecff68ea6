/*
 * Checks the back end's report queries against seeded rows: order, trade, GTD, multi-leg, SOR,
 * exercise and history books, plus the order messages and the cancelling of a pending order. xUnit
 * builds a new instance for each test, so the constructor runs before every test. It puts the
 * transaction database back to two orders, order 1 traded with product D and order 2 pending with
 * product M, and clears the gateway messages, so tests that change rows or send cancellations
 * cannot affect one another. OrderBook wraps Reports.GetOrderBook with the logged-in user's
 * connection strings, user code and manager version, and leaves the other filters empty or zero.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // TRADER1's (dealer code D00002) books: the seeded orders and trade of db/trading.sql, the orders the gateway stand-in records,
    // and the ODIN manager's order messages of db/odin.sql
    public class ReportsTests
    {
        /// <summary>
        /// Set from OrderTests.LoggedIn for each test; every report call takes its connection
        /// strings and user code from it.
        /// </summary>
        private readonly User user;

        public ReportsTests()
        {
            user = OrderTests.LoggedIn();
            // Orders above gateway number 2 are ones recorded by earlier tests; orders 1 and 2 are
            // the seeded pair and are kept.
            Site.Sql("DELETE FROM tbl_Order WHERE nGatewayOrderNo > 2", "octrans");
            Site.Sql("DELETE FROM tbl_GatewayMessage", "octrans");
            // Undoes the changes tests make to the seeded pair: the cancellation test sets order 2
            // to CANCELLED, and the order book test gives it product B.
            Site.Sql("UPDATE tbl_Order SET sStatus = IF(nGatewayOrderNo = 1, 'TRADED', 'PENDING'), sProductType = IF(nGatewayOrderNo = 1, 'D', 'M')", "octrans");
        }

        /// <summary>
        /// Only the gateway order number and the symbol can be narrowed here; the empty defaults
        /// return every order, as OrderBook() returning both rows shows.
        /// </summary>
        private DataSet OrderBook(string strGatewayOrderNo = "", string strSymbol = "")
        {
            return Reports.GetOrderBook(user.UserInfo.OCProfileDBConString, user.UserInfo.OCTransactionDBConString, user.UserCode, 0, 0, strGatewayOrderNo, strSymbol, "",
                false, user.ManagerVersion, "", "", 0, "");
        }

        [Fact]
        public void OrderBookListsTheUsersOrdersInTheTemplatesColumns()
        {
            DataSet book = OrderBook();
            // Table 2 holds the template as one pipe-separated string of column ids, table 1 holds
            // rows with an sColumnId, and table 0 holds the order rows keyed by those ids.
            Assert.Equal("1|43|31|32|33|34|35|11|12|14|15|16|18|28|368|506|515|514|508|488", book.Tables[2].Rows[0][0]);
            // 199 is not among the template's ids, so no row for it may come back.
            Assert.DoesNotContain(book.Tables[1].Rows.Cast<DataRow>(), r => (string)r["sColumnId"] == "199");
            // Rows come NIFTY first, then ACC; the traded ACC order has an empty second field and
            // 0 where the pending NIFTY order has 75.
            Assert.Equal(new[] { "NIFTY|FUTIDX|PENDING|75", "ACC||TRADED|0" },
                book.Tables[0].Rows.Cast<DataRow>().Select(r => r["31"] + "|" + r["43"] + "|" + r["515"] + "|" + r["506"]));

            // filtered as asked, and an order of product B is left out
            Assert.Equal("1", OrderBook(strSymbol: "ACC").Tables[0].Rows[0]["28"]);
            // Filtering on gateway order "2" leaves that order alone.
            Assert.Single(OrderBook("2").Tables[0].Rows);
            Site.Sql("UPDATE tbl_Order SET sProductType = 'B' WHERE nGatewayOrderNo = 2", "octrans");
            Assert.Single(OrderBook().Tables[0].Rows);
        }

        [Fact]
        public void TradeBookListsTheUsersTrades()
        {
            DataSet book = Reports.GetTradeBook(user.UserInfo.OCProfileDBConString, user.UserInfo.OCTransactionDBConString, user.UserCode, 0, 0, "", "", false,
                user.ManagerVersion, "", "", 0, "");
            Assert.Equal("1|43|31|11|12|14|905|28|368", book.Tables[2].Rows[0][0]);
            DataRow trade = book.Tables[0].Rows.Cast<DataRow>().Single();
            // The price reads 210000.00 here, while GetTradeHistory below gives the same trade as
            // 2100.00, so the two reports format the price differently.
            Assert.Equal(new object[] { "ACC", "5", "210000.00", "50000001", "1" }, new[] { trade["31"], trade["12"], trade["14"], trade["905"], trade["28"] });
        }

        [Fact]
        public void OtherBooksAnswerFromTheirRows()
        {
            string strOCT = user.UserInfo.OCTransactionDBConString, strOM = user.UserInfo.OMConString;
            DataSet gtd = Reports.GetGTDOrderBook(user.UserInfo.OCProfileDBConString, strOCT, user.UserCode, 0, 0, "", "", "", false, user.ManagerVersion, "", "", 0, "");
            // Only order 2 is in the GTD book.
            Assert.Equal("2", gtd.Tables[0].Rows.Cast<DataRow>().Single()["28"]);
            // the REST API's GTD book gives the GTD date of the order's days
            Assert.Equal(DateTime.Now.AddDays(5).ToString("dd-MMM-yyyy"), Reports_Rest.GetGTDOrderBook(user.UserInfo.OCProfileDBConString, strOCT, user.UserCode, 0, 0,
                "", "", "", user.ManagerVersion, "0", "0", 0, "0").Tables[0].Rows.Cast<DataRow>().Single()["7009"]);
            // History is filtered by user and group and read as page 1 with up to 10 rows.
            Assert.Equal("7001", Reports.GetGTDOrderHistoryBook(strOM, "TRADER1", "GRP1", "0", "", "", 1, 10).Rows.Cast<DataRow>().Single()["nGTDOrderId"].ToString());
            // GTD order 7001 has two summary rows.
            Assert.Equal(2, Reports.GetGTDOrderSummaryBook(strOM, "7001", 1, 10).Tables[0].Rows.Count);
            // The detail book takes the date as dd/MM/yyyy, and today's date gives one row.
            Assert.Single(Reports.GetGTDOrderDetailBook(strOM, "7001", DateTime.Now.ToString("dd/MM/yyyy"), 1, 10).Tables[0].Rows);

            Assert.Equal("2", Reports_Rest.GetMultiLegOrderBook(strOCT, user.UserCode, 0, false).Tables[0].Rows.Cast<DataRow>().Single()["28"].ToString());
            // There are two REST order book overloads: this synchronous one takes two extra
            // trailing strings, and the next takes the user id and returns a task whose Result is
            // read.
            Assert.Equal(new[] { "NIFTY", "ACC" }, Reports_Rest.GetOrderBook(user.UserInfo.OCProfileDBConString, strOCT, user.UserCode, 0, 0, "", "", "", false,
                user.ManagerVersion, "", "", 0, "", "", "").Tables[0].Rows.Cast<DataRow>().Select(r => r["31"]));
            Assert.Equal(new[] { "NIFTY", "ACC" }, Reports_Rest.GetOrderBook(user.UserInfo.OCProfileDBConString, strOCT, user.UserCode, user.UserId, 0, 0, "", "", "",
                false, user.ManagerVersion, "0", "0", 0, "0").Result.Tables[0].Rows.Cast<DataRow>().Select(r => r["31"]));
            Assert.Equal("50000001", Reports_Rest.GetTradeBook(user.UserInfo.OCProfileDBConString, strOCT, user.UserCode, user.UserId, 0, 0, "", "", false,
                user.ManagerVersion, "0", "0", 0, "0", "").Result.Tables[0].Rows.Cast<DataRow>().Single()["905"]);
            // GetOrderBookNew returns both seeded orders.
            Assert.Equal(2, Reports.GetOrderBookNew(user.UserInfo.OCProfileDBConString, strOCT, user.UserCode, 0, 0, "", "", "", false, user.ManagerVersion, "0", "0", 0, "0")
                .Tables[0].Rows.Count);

            // With 0 and 0 both history rows come back, while 1480000030 to 1480000090 on the next
            // line keeps one, so those two arguments bound the rows by a numeric range.
            Assert.Equal(2, Reports.GetOrderBookHistory(strOM, 0, 0, "TRADER1", "GRP1", "D00002", "", "A", "ALL", "0").Rows.Count);
            Assert.Single(Reports.GetOrderBookHistory(strOM, 1480000030, 1480000090, "TRADER1", "GRP1", "D00002", "", "A", "ALL", "0").Rows);
            // The window covers the last two years up to now, which includes the seeded trade.
            DataRow trade = Reports.GetTradeHistory(strOM, 0, DateTime.Now.AddYears(-2), DateTime.Now, "TRADER1", "GRP1", "").Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "50000001", "ACC", "5", "2100.00" }, new[] { trade["Tr.No."], trade["Symbol"], trade["Qty."], trade["Price"] });

            // The value goes through a double so the stored number's trailing zeros do not affect
            // the comparison.
            Assert.Equal("1500", Convert.ToDouble(Reports.GetSORLogBook(strOCT, user.UserCode).Rows.Cast<DataRow>().Single()["Order Price"]).ToString());
            DataRow exercise = Reports.GetExHistory(strOM, "TRADER1", "GRP1").Rows.Cast<DataRow>().Single();
            Assert.Equal("10/12/2026 10:30:00 AM", exercise["Transaction Time"]);
            Assert.StartsWith(" NSE Exercise :  Confirmed 101 75 OPTIDX NIFTY 30Dec2026 24000.00 CE", (string)exercise["Message"]);
            Assert.EndsWith("Part Code : P0001 for Client TRADER1", (string)exercise["Message"]);
            // an entry request that waits at the admin shows its reason
            Site.Sql("INSERT INTO tbl_ExplRequest (sUserId, sGroupId, nMarketSegmentId, nToken, nExplNumber, nExType, nMessageCode, nQuantity, nProOrClient, " +
                "sParticipantCode, sRemarks, nErrorCode, sReasonString, nTimeStamp) VALUES ('TRADER1', 'GRP1', 2, 35002, 0, 1, 4000, 75, 2, 'P0001', 'TRADER1', -1, 'Awaiting admin', 1)", "odin");
            // The inserted request has nErrorCode -1 and message code 4000, and the finally
            // deletes it by that code, so the seeded exercise row is again the only one for later
            // tests.
            try
            {
                // The waiting request comes first, and its reason sits between the marker pieces
                // in the message text.
                Assert.Contains("SHOW_ADMIN_PENDING& ; )Awaiting admin& ; )", (string)Reports.GetExHistory(strOM, "TRADER1", "GRP1").Rows[0]["Message"]);
            }
            finally
            {
                Site.Sql("DELETE FROM tbl_ExplRequest WHERE nMessageCode = 4000", "odin");
            }
            // Tokens of segment 2 for NIFTY come back in token order.
            Assert.Equal(new[] { "35001", "35002" }, Reports.GetExEntryDetails(strOCT, 2, "NIFTY").Rows.Cast<DataRow>().Select(r => r["nToken"].ToString()));
            // A dealer code with no SOR orders gives 0.
            Assert.Equal(0, Reports.GetMaxSOROrderNo("D00009", strOCT));
            Assert.Equal(1, Reports.GetMaxSOROrderNo(user.UserCode, strOCT));
            Site.Sql("INSERT INTO tbl_UserAlertNumber (sUserCode, nAlertNo) VALUES ('D00002', 4)", "odin");
            try
            {
                // The number inserted above is read back, and the finally clears the whole table.
                Assert.Equal(4, Reports.GetMaxAlertNo(user.UserCode, strOM));
            }
            finally
            {
                Site.Sql("DELETE FROM tbl_UserAlertNumber", "odin");
            }
        }

        [Fact]
        public void PendingOrderIsCancelledThroughItsDetails()
        {
            // Loads order 2, the pending one, for this user.
            OrderDetails order = new OrderDetails("2", user, false);
            order.SubmitOrderForCancellation(user.UserInfo.OCTransMsmqpath, "");
            // Reads the first request the gateway recorded.
            string strRequest = OrderTests.Received(1);
            // The cancellation repeats the seeded order's fields in tag=value form.
            Assert.StartsWith("64=2070|1=2|4=SESSION1|7=35001|72=1|11=2|12=75|13=0|14=2420000.00|15=0.00|16=2|21=5|59=TRADER1|18=1200000000000002|512=1|", strRequest);
            Assert.Contains("|28=2|10=2|368=M|", strRequest);
            // Submitting also updates the order's status in the transaction database.
            Assert.Equal("CANCELLED", Site.Sql("SELECT sStatus FROM tbl_Order WHERE nGatewayOrderNo = 2", "octrans"));

            // a traded order is not cancelled
            new OrderDetails("1", user, false).SubmitOrderForCancellation(user.UserInfo.OCTransMsmqpath, "");
            // Waits so that a request, if one were sent, would be recorded before the next check
            // looks for it.
            Thread.Sleep(1000);
            Assert.Null(OrderTests.Received(2, 1));
        }

        [Fact]
        public void OrderMessagesReadTheirRows()
        {
            DataTable messages = Reports.GetOrderMessages(user.UserInfo.OMConString, user.UserCode, user.UserId, user.ManagerVersion, false, "", false,
                user.UserInfo.OCTransactionDBConString);
            Assert.Equal(2, messages.Rows.Count);
            // Only the first 10 characters of the client order number are fixed.
            Assert.Equal("1000000001", messages.Rows[0]["Cli. Ord. No."].ToString().Substring(0, 10));
            Assert.Contains("ACC", (string)messages.Rows[0]["Message Details"]);
            Assert.Contains("2100", (string)messages.Rows[1]["Message Details"]);
            // The "1480000030" filter with the interactive flag leaves only the trade message.
            DataTable interactive = Reports.GetOrderMessages(user.UserInfo.OMConString, user.UserCode, user.UserId, user.ManagerVersion, false, "1480000030", true,
                user.UserInfo.OCTransactionDBConString);
            Assert.Contains("Trade no: 50000001", (string)interactive.Rows.Cast<DataRow>().Single()["Message Details"]);
            // Compared after Trim, so only the inner text is fixed.
            Assert.Equal("NSE EQUITIES 1594 INFY EQ", OrderMessage.GetScripDesc(1, "NSE", "EQUITIES", "INFY", "EQ", "", "", "", "1594").Trim());
        }
    }
}
