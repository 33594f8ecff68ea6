/*
 * Queries the charts page through Site.CallCharts, by query string or posted body, and compares
 * the text replies with the seed ticks and the server's request log. AuditRows counts
 * tbl_ChartServerLog, which gains a row per request. The last test calls the trading library's
 * Charts class directly on the charts database.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Xunit;

namespace BackEnd.Tests
{
    // Charts.aspx on the started charts site, over the seed ticks of db/charts.sql
    public class ChartsTests
    {
        private static string Get(string query)
        {
            return Encoding.ASCII.GetString(Site.CallCharts(query));
        }

        private static long AuditRows()
        {
            return Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM tbl_ChartServerLog"));
        }

        [Fact]
        public void StartLoadsConnectionsAndLogsEachRequest()
        {
            long before = AuditRows();
            Assert.Equal("09/12/2026 00:00:00=244780,450,680,890,1110000\r\n",
                Get("TypeOfData=2&Product=2&MarketSegment=1&Token=22&ChartType=0&Records=1"));
            // One request adds exactly one log row, and the newest row records its product, chart
            // kind and record count.
            Assert.Equal(before + 1, AuditRows());
            Assert.Equal("LANTETOR|HISTORIC|DAILY|1", (string)Site.Sql("SELECT CONCAT_WS('|', sProductType, sTypeOfChart, sChartType, sRecords) FROM tbl_ChartServerLog ORDER BY nLogId DESC LIMIT 1"));
        }

        [Fact]
        public void IntradayTicksAreShapedPerProduct()
        {
            // Product 2 returns only ticks after LastUpdateTime, as "time|price|quantity" lines.
            Assert.Equal("10/12/2026 09:16:00|2452.00|50\r\n10/12/2026 09:17:10|2449.75|75\r\n10/12/2026 09:20:10|2455.10|20\r\n",
                Get("TypeOfData=1&Product=2&MarketSegment=1&Token=22&IntradayHistoric=1&LastUpdateTime=1481361300"));
            Assert.Equal("1481361610|2455.10|20|600483.25|0\r\n", Get("TypeOfData=1&Product=1&Ver=3&MarketSegment=1&Token=22&IntradayHistoric=1&LastUpdateTime=1481361430"));
            // Without LastUpdateTime, this product-1 version-2 query returns nothing.
            Assert.Equal("", Get("TypeOfData=1&Product=1&Ver=2&MarketSegment=1&Token=22&IntradayHistoric=1"));
            // With BarInterval 5 each bar spans five minutes minus one second: the 09:16:00 and
            // 09:17:10 ticks fall in the 09:15:00 to 09:19:59 bar, and 09:20:10 opens the next.
            Assert.Equal("1|22\r\n10/12/2026 09:15:00|10/12/2026 09:19:59|2450.50|2452.00|2449.75|2449.75\r\n10/12/2026 09:20:00|10/12/2026 09:24:59|2455.10|2455.10|2455.10|2455.10\r\n",
                Get("TypeOfData=1&Product=3&MarketSegment=1&Token=22&IntradayHistoric=1&BarInterval=5"));
        }

        [Fact]
        public void ContinuousDataComesFromAnEncryptedPost()
        {
            // The query is encrypted with AesManaged's defaults (CBC with PKCS7 padding), then
            // Base64 and URL encoded, and the page must undo all three steps.
            byte[] plain = Encoding.UTF8.GetBytes("TypeOfData=3&Product=2&Symbol=NIFTY&Continuous=I&ChartType=0&Records=5");
            byte[] encrypted;
            using (Aes aes = new AesManaged())
            using (ICryptoTransform ct = aes.CreateEncryptor(Encoding.ASCII.GetBytes("LORVETROCHARTKEY"), Encoding.ASCII.GetBytes("CHARTSERVER2FAIV")))
                encrypted = ct.TransformFinalBlock(plain, 0, plain.Length);
            string reply = Encoding.ASCII.GetString(Site.CallCharts(null, HttpUtility.UrlEncode(Convert.ToBase64String(encrypted))));
            Assert.Equal("1481068800=18150.00,18230.00,18120.00,18200.00,320000\r\n1481155200=18200.00,18260.00,18180.00,18240.00,298000\r\n", reply);
        }

        [Fact]
        public void ExpiryStrategyComesFromAPlainPost()
        {
            // The same page also takes an unencrypted post.
            string reply = Encoding.ASCII.GetString(Site.CallCharts(null, "TypeOfData=4&Product=1&Ver=3&MarketSegment=2&Token=35001&ChartType=0"));
            Assert.Equal("1481361300|75|1365750.00\r\n1481361345|225|4098075.00\r\n", reply);
            Assert.Equal("", Get("TypeOfData=9&Product=1&MarketSegment=2&Token=35001"));
        }

        [Fact]
        public void CompressedReplyInflatesToThePlainOne()
        {
            string query = "TypeOfData=2&Product=2&MarketSegment=1&Token=22&ChartType=0";
            byte[] compressed = Site.CallCharts(query + "&CompLevel=9");
            // 0x78 is the first byte of a zlib header (RFC 1950). Skipping its two bytes leaves
            // raw deflate data for DeflateStream, which stops at the final block before the
            // checksum.
            Assert.Equal(0x78, compressed[0]);
            using (DeflateStream inflater = new DeflateStream(new MemoryStream(compressed, 2, compressed.Length - 2), CompressionMode.Decompress))
                Assert.Equal(Get(query), new StreamReader(inflater, Encoding.ASCII).ReadToEnd());
            // The Get call above logged a newer row, so OFFSET 1 reads the compressed request's
            // entry, whose recorded length must equal the bytes received.
            Assert.Equal(compressed.Length, Convert.ToInt32(Site.Sql("SELECT nCompressDataLength FROM tbl_ChartServerLog ORDER BY nLogId DESC LIMIT 1 OFFSET 1")));
        }

        [Fact]
        public void TradingLibraryReadsTicksAndTheirLastUpdateTime()
        {
            IxtaRix.Charts charts = new IxtaRix.Charts("Server=127.0.0.1;Database=charts;User ID=backend;Password=backend");
            System.Data.DataTable ticks = charts.GetTickData("1", "22", "0", 1).Tables[0];
            Assert.NotEmpty(ticks.Rows);
            // GetLastUpdatedtime matches the last tick's nLastUpdateTime, and a token with no
            // ticks gives "0".
            Assert.Equal(ticks.Rows[ticks.Rows.Count - 1]["nLastUpdateTime"].ToString(), charts.GetLastUpdatedtime("1", "22"));
            Assert.Equal("0", charts.GetLastUpdatedtime("1", "999"));

            // the last two days of the daily chart, unpacked
            System.Data.DataTable days = IxtaRix.Charts.GetHistoricChartData("1", "22", "", "0", "2", "Server=127.0.0.1;Database=charts;User ID=backend;Password=backend").Tables[0];
            // Asking for "2" records gives the last two days, oldest first.
            Assert.Equal("08/12/2026 00:00:00=2440.20,2451.00,2436.00,2447.80,980|09/12/2026 00:00:00=2447.80,2452.30,2441.00,2449.90,1110", string.Join("|",
                days.Rows.Cast<System.Data.DataRow>().Select(dr => dr["nLastUpdatedDate"] + "=" + string.Join(",", dr["Open"], dr["High"], dr["Low"], dr["Close"], dr["Volume"]))));

            // the HTML continuous chart (22=3) of NIFTY's first continuous series gives all its rows
            Assert.Equal(2, System.Text.Encoding.ASCII.GetString(charts.GetHTMLChartData("22=3|1=1|7=0|24=0|31=NIFTY|25=I|23=0")).Split(new[] { "\r\n" },
                StringSplitOptions.RemoveEmptyEntries).Length);
        }
    }
}
