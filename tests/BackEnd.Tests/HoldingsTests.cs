using System;
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Holdings of the trading users (db/odin.sql), read from the OM database or from the cache-service stand-in
    public class HoldingsTests : IDisposable
    {
        private readonly User user = OrderTests.LoggedIn();

        public void Dispose()
        {
            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = DaldeRel.ConfigManager.USER_REPORT_IN_REDIS_FLAG = string.Empty;
        }

        // the stock view's columns: exchange, token, LTP, symbol, series, the sell-off quantities and 5001-5046, 5082-5085
        private static DataTable StockViewTemplate()
        {
            DataTable dtTemplate = new DataTable();
            foreach (string strColumn in "1 7 8 31 32 nSellOfToday nSellOfReceivables nSellOfDemat nSellOfPOOL".Split(' ')
                .Concat(Enumerable.Range(5001, 46).Concat(Enumerable.Range(5082, 4)).Select(i => i.ToString())))
                dtTemplate.Columns.Add(strColumn);
            return dtTemplate;
        }

        // symbol, exchange, total quantity, LTP and P&L of each holding
        private string[] Holdings(string strUserId)
        {
            DataTable dtView = Reports.GetStockView(user.UserInfo.OMConString, strUserId, "GRP1", 0, "", "", StockViewTemplate(), "10.0.0.5", user.UserInfo.OFConString, 0, "D00002");
            return dtView.Rows.Cast<DataRow>().Select(dr => string.Join(" ", dr["31"], dr["1"], dr["5015"], dr["8"], dr["5046"])).ToArray();
        }

        [Fact]
        public void HoldingsAreEachUsersOwnFromTheDatabaseAndFromTheCacheService()
        {
            string[] trader = { "ACC NSE 15 0.00 -31500", "INFY NSE 55 1500.00 5500" };
            Assert.Equal(trader, Holdings("TRADER1"));
            Assert.Equal(new[] { "INFY BSE 7 1500.10 0" }, Holdings("RESTUSER"));
            Assert.Empty(Holdings("WEBUSER"));

            DaldeRel.ConfigManager.USER_DATA_IN_REDIS_FLAG = DaldeRel.ConfigManager.USER_REPORT_IN_REDIS_FLAG = "ON";
            Assert.Equal(new[] { "1594", "22" }, Reports.GetStockViewDataFromRedis("TRADER1", "GRP1", "D00002", 0, "", "", "").Rows.Cast<DataRow>()
                .Select(dr => dr["nToken"].ToString()).OrderByDescending(s => s.Length));
            Assert.Equal(trader, Holdings("TRADER1"));
        }
    }
}
