/*
 * Tests the trading library's order entry, reply formatting, payload compression, segment mapping
 * and error logging. Trader loads the configuration and product type names once, then keeps the
 * user in a static field so later calls in the process reuse it. OrderRequest builds the
 * pipe-separated FIELD=value request that OrderEntry reads, always with the same fields in the
 * same order.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    public class TradingLibraryTests
    {
        /// <summary>
        /// Built on the first call to Trader and shared by every later call.
        /// </summary>
        private static User trader;

        // the host's part, as the example does it: settings of the trading product, product type names, the user
        internal static User Trader()
        {
            if (trader == null)
            {
                // Loaded first, since the User is built from a value of the loaded configuration.
                DaldeRel.GenericConfigManager.PopulateConfigParamsFromDB(Path.Combine(Site.Root, "Charts/SingleConStrings.DAT"), "1");
                CommonMethods.UpdateProductTypeNameFromDB();
                trader = new User(new DaldeRel.UserInfo("TRADER1", "GRP1", DaldeRel.GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS));
            }
            return trader;
        }

        // an order entry request: the given fields, the others empty
        internal static string OrderRequest(params string[] nameValues)
        {
            StringBuilder sbRequest = new StringBuilder();
            foreach (string strField in new[] { "ORDERSIDE", "EXCHANGE", "INSTRUMENT", "SYMBOL", "SERIES", "EXPIRYDATE", "STRIKEPRICE", "OPTIONTYPE", "ORDERTYPE",
                "QUANTITY", "PRICE", "DISCLOSEDQTY", "TRIGGERPRICE", "PROTECTIONPERCENTAGE", "PRODUCTTYPE", "VALIDITY", "DAYS", "TOKEN", "DECIMALLOCATOR",
                "MARKETLOT", "PRICETICK", "GWORDERNO", "EXCHANGEORDNO", "ORDERTIME", "AMOID", "987", "MARKETSTATUS", "PARTICIPANTID", "ISSOR", "DUALLUT",
                "SORID", "PAGENAME", "462", "COL" })
            {
                // nameValues alternates names and values, so the value follows its name; for
                // example, OrderRequest("SYMBOL", "INFY") gives SYMBOL=INFY| and every other field
                // empty.
                int i = System.Array.IndexOf(nameValues, strField);
                sbRequest.Append(strField).Append("=").Append(i >= 0 ? nameValues[i + 1] : string.Empty).Append("|");
            }
            return sbRequest.ToString();
        }

        [Fact]
        public void ScripIsLookedUpFromTheScripMaster()
        {
            User user = Trader();
            // The reply starts with 0| when found and 1| with a message when not.
            Assert.Equal("0|200=BSE$29=EQUITIES$31=INFY$32=A$33=$34=$35=$7=500209$47=1$48=5$399=100$462=0$555=0",
                new OrderEntry().ProcessSymbolLookUpRequest(OrderRequest("EXCHANGE", "BSE", "INSTRUMENT", "EQUITIES", "SYMBOL", "INFY", "SERIES", "A"), user));
            Assert.Equal("1|No records found", new OrderEntry().ProcessSymbolLookUpRequest(OrderRequest("EXCHANGE", "NSE", "INSTRUMENT", "EQUITIES", "SYMBOL", "NOSUCH"), user));
        }

        [Fact]
        public void OrdersAndRepliesCarryTheValuesOfTheWire()
        {
            // Called only for its effect of loading the configuration.
            Trader();
            // a best-five reply has the protocol's header, tags and separators
            DataTable feed = new DataTable();
            foreach (string strColumn in "nMarketSegmentId nLastUpdateTime nLastTradedTime nToken nTotalQuantityTraded nLastTradedPrice nClose nLastTradedQuantity nAvgTradedPrice nTotalBuyQuantity nTotalSellQuantity nOpen nHigh nLow nOpenInterest pDPR nLifeTimeHigh nLifeTimeLow nDecimalLocator".Split(' '))
                feed.Columns.Add(strColumn);
            for (int i = 1; i <= 5; i++)
                foreach (string strSide in new[] { "Buy", "Sell" })
                {
                    feed.Columns.Add("nBestFive" + strSide + "Quantity" + i);
                    feed.Columns.Add("nBestFive" + strSide + "Price" + i);
                }
            DataRow row = feed.NewRow();
            // Every column is set to "0" first, so the fields the test does not set still have a
            // value.
            foreach (DataColumn column in feed.Columns)
                row[column] = "0";
            row["nMarketSegmentId"] = "8";
            row["nToken"] = "500209";
            row["nLastTradedPrice"] = "150000";
            row["nClose"] = "150000";
            row["pDPR"] = "135000-165000";
            row["nBestFiveBuyQuantity1"] = "7";
            row["nBestFiveBuyPrice1"] = "149995";
            feed.Rows.Add(row);
            DataSet reply = new DataSet();
            reply.Tables.Add(feed);
            // Segment 8 in the row comes out as 1=3 in the reply.
            string strReply = GatewayManager.ProcessBestFiveResponse(reply);
            Assert.StartsWith("63=FT3.0|64=128|65=|66=", strReply);
            Assert.Contains("|1=3|", strReply);
            Assert.Contains("|7=500209|", strReply);
            Assert.Contains("|8=150000|", strReply);
            Assert.Contains("|380=135000-165000|", strReply);
            Assert.Contains("|11=1|12=7$14=149995$", strReply);
        }

        [Fact]
        public void GatewayPayloadIsCompressedAndRestored()
        {
            byte[] payload = Encoding.ASCII.GetBytes(new string('7', 400) + "|63=1|7=22|");
            // The 400 repeated characters let the compressed form come out shorter than the input.
            byte[] sent = CompressionObject.GetDataToSend(payload);
            Assert.True(sent.Length < payload.Length);
            // GetClientData with these arguments restores the original bytes.
            Assert.Equal(payload, CompressionObject.GetClientData(sent, null, 1));
        }

        [Fact]
        public void MappedSegmentIdsConvertBothWays()
        {
            // The mapping runs both ways: 13 maps to 2048 and back.
            Assert.Equal("2048", CommonMethods.ConvertToMappedSegmentId("13"));
            Assert.Equal(13, CommonMethods.ConvertFromMappedSegmentIdToNormal(2048));
            Assert.Equal("13", CommonMethods.GetMarketSegmentID("NSE", "FUTCUR"));
            Assert.Equal("2", CommonMethods.GetMarketSegmentID("NSE", "OPTIDX"));
        }

        [Fact]
        public void ErrorsAreLoggedWithTheirTraceOnlyWhenAsked()
        {
            ErrorLog.GetServerName("127.0.0.1");
            log4net.Appender.MemoryAppender log = new log4net.Appender.MemoryAppender();
            // Sends log4net events to a memory appender so the test can read what was written.
            log4net.Config.BasicConfigurator.Configure(log);
            System.Exception ex;
            try
            {
                throw new System.InvalidOperationException("Scrip not found");
            }
            catch (System.Exception e)
            {
                ex = e;
            }
            // The third argument decides whether the stack trace is written: true includes it,
            // false leaves it out.
            ErrorLog.WriteLog("Scrip.cs", "GetScrip", true, ex);
            ErrorLog.WriteLog("Scrip.cs", "GetScrip", false, ex);
            // Entries are read in the order they were written, so entries[0] comes from the call
            // with true.
            string[] entries = log.GetEvents().Where(e => e.Level == log4net.Core.Level.Error).Select(e => e.RenderedMessage).ToArray();
            Assert.Contains("Scrip not found", entries[0]);
            Assert.Contains(ex.StackTrace, entries[0]);
            Assert.Contains("Scrip not found", entries[1]);
            Assert.DoesNotContain(ex.StackTrace, entries[1]);
        }
    }
}
