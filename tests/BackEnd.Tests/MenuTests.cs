/*
 * Checks the exchange, instrument, product type, validity and order type strings that
 * CommonMethods builds for the front end's menus, using a User loaded from the databases. Each
 * helper reads the user's ExchangesAllowed dictionary, keyed by segment id with ON or OFF values,
 * and the four true flags are passed to every helper that takes them. The second test switches one
 * segment off in the odin database and restores it in a finally block. It then turns every key of
 * an in-memory user ON to reach ICEX.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // What a user may trade, as the front end's menus ask it of the user that the databases hold.
    public class MenuTests
    {
        /// <summary>
        /// Runs the shared trader set-up, then builds a User whose allowed exchanges, manager
        /// version and products are read from the databases. Database edits made before this call
        /// therefore show up in the user.
        /// </summary>
        private static User FromDatabases()
        {
            TradingLibraryTests.Trader();
            return new User("TRADER1", "GRP1", "D00002");
        }

        /// <summary>
        /// Joins one column of every row with commas into a single string for comparison; an empty
        /// table gives an empty string.
        /// </summary>
        private static string Column(DataTable table, int iColumn = 0)
        {
            return string.Join(",", table.Rows.Cast<DataRow>().Select(dr => dr[iColumn].ToString()));
        }

        private static string ProductTypes(User user)
        {
            return CommonMethods.AllowedProductTypes(true, true, true, true, user.ExchangesAllowed, user.ManagerVersion, user.ProductAllowedForUser,
                user.CRPProductTypesAllowed, user.MarginPlusAllowed, DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING);
        }

        [Fact]
        public void MenusListTheUsersExchangesInstrumentsProductsAndValidities()
        {
            User user = FromDatabases();
            Dictionary<string, string> dcExchanges = user.ExchangesAllowed;
            Assert.Equal("NSE:EQUITIES$FUTIDX$FUTIVX$FUTSTK$OPTIDX$OPTSTK|BSE:EQUITIES|MCX:FUTCOM$OPTFUT$SPOT$OPTCOM|NSECDS:FUTCUR$FUTIRD$FUTIRT$FUTIRC$OPTCUR",
                CommonMethods.AllowedExchInstForOE(true, true, true, true, dcExchanges));
            Assert.Equal("NSE:EQUITIES$FUTIDX$FUTIVX$FUTSTK$OPTIDX$OPTSTK|BSE:EQUITIES|MCX:FUTCOM$SPOT|NSECDS:FUTCUR$FUTIRD$FUTIRT$FUTIRC$OPTCUR$INDEX$UNDCUR$UNDIRC$UNDIRD$UNDIRT",
                CommonMethods.AllowedExchInstForMobile(true, true, true, true, dcExchanges));
            Assert.Equal("NSE:EQUITIES$FUTURES$OPTIONS|BSE:EQUITIES|MCX:FUTCOM$OPTFUT$OPTCOM|NSECDS:FUTURES$OPTIONS",
                CommonMethods.AllowedInstForMktEnq(true, true, true, true, dcExchanges));
            Assert.StartsWith("NSE:EQUITIES$FUTIDX$FUTIVX$FUTSTK$OPTIDX$OPTSTK|BSE:EQUITIES|MCX:FUTCOM$OPTFUT$SPOT$OPTCOM|NSECDS:FUTCUR$CUR|",
                CommonMethods.AllowedExchInstForIndex(true, true, true, true, dcExchanges));

            // product types in the order that the web admin gives each exchange
            Assert.Equal("1:MARGIN=M|2:CARRYFORWARD=D|3:MARGIN=M|5:CARRYFORWARD=D|6:CARRYFORWARD=D|13:CARRYFORWARD=D|14:CARRYFORWARD=D", ProductTypes(user));
            // Validities and order types use the same segment keys as the product types, each
            // listing name=code pairs joined by $.
            Assert.Equal("1:DAY=1$IOC=4|2:DAY=1$IOC=4|3:EOSESS=1$EOTODY=2$EOSTLM=3$IOC=4|5:DAY=1$IOC=4$GTD=2$GTC=3$EOS=5|6:DAY=1$IOC=4$GTD=2$GTC=3|13:DAY=1$IOC=4|14:DAY=1$IOC=4",
                CommonMethods.AllowedValidity(true, true, true, true, dcExchanges));
            Assert.Equal("1:RL=1$SL=3$CA=11|2:RL=1$SL=3|3:RL=1$SL=3|5:RL=1$SL=3|6:RL=1$SL=3|13:RL=1$SL=3|14:RL=1$SL=3", CommonMethods.ReturnOrderTypes(dcExchanges));
            // The login-allowed list holds the same ids that GetExchangeswithNormalSegmentId
            // returns below.
            Assert.Equal("1|2|3|5|13", CommonMethods.ReturnLoginAllowedArray(user.LoginAllowed));

            DataSet dsChoices = CommonMethods.GetExInstProdTypeValdforMobile(true, true, true, true, dcExchanges, "NSE", "EQUITIES", "BUY", user.ManagerVersion,
                user.ProductAllowedForUser, user.CRPProductTypesAllowed, user.MarginPlusAllowed, DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING);
            // Takes column 1 of each returned table in turn: exchange, instrument, product code M,
            // and validity codes 1 and 4, which are DAY and IOC in the NSE entry of
            // AllowedValidity above.
            Assert.Equal(new[] { "NSE", "EQUITIES", "M", "1,4" }, dsChoices.Tables.Cast<DataTable>().Select(dt => Column(dt, 1)));

            Assert.Equal("1,2,8,16,2048", Column(CommonMethods.GetExchangeswithMappedSegmentId(dcExchanges)));
            Assert.Equal("1,2,3,5,13", Column(CommonMethods.GetExchangeswithNormalSegmentId(dcExchanges, true, false)));
            Assert.Equal("2,16,2048", Column(CommonMethods.AllowedExchForSpanMargin(dcExchanges)));
            Assert.Equal("0,M,D", Column(CommonMethods.GetProductType(user.ManagerVersion)));
            // 11 is 1 + 2 + 8, and exactly those keys come back ON. Ordering by length, then by
            // text, puts one-digit keys before longer ones.
            Assert.Equal(new[] { "1", "2", "8" }, CommonMethods.getSegmentList(11).Where(kv => kv.Value == "ON").Select(kv => kv.Key).OrderBy(k => k.Length).ThenBy(k => k));
        }

        [Fact]
        public void ExchangeSwitchedOffLeavesTheMenusAndEachExchangeOffersItsOwnValidities()
        {
            // Changes the row that FromDatabases reads; the finally block sets it back so later
            // tests see the BSE segment again.
            Site.Sql("UPDATE tbl_UserSegment SET nValue = 0 WHERE sUserId = 'TRADER1' AND nMarketSegmentId = 8", "odin");
            try
            {
                User user = FromDatabases();
                // With segment 8 off, BSE drops from the order entry string, 8 drops from the
                // mapped segment ids, and the 3 entry drops from the product types.
                Assert.Equal("NSE:EQUITIES$FUTIDX$FUTIVX$FUTSTK$OPTIDX$OPTSTK|MCX:FUTCOM$OPTFUT$SPOT$OPTCOM|NSECDS:FUTCUR$FUTIRD$FUTIRT$FUTIRC$OPTCUR",
                    CommonMethods.AllowedExchInstForOE(true, true, true, true, user.ExchangesAllowed));
                Assert.Equal("1,2,16,2048", Column(CommonMethods.GetExchangeswithMappedSegmentId(user.ExchangesAllowed)));
                Assert.Equal("1:MARGIN=M|2:CARRYFORWARD=D|5:CARRYFORWARD=D|6:CARRYFORWARD=D|13:CARRYFORWARD=D|14:CARRYFORWARD=D", ProductTypes(user));
            }
            finally
            {
                Site.Sql("UPDATE tbl_UserSegment SET nValue = 1 WHERE sUserId = 'TRADER1' AND nMarketSegmentId = 8", "odin");
            }

            // ICEX offers its own validities, not BSE commodity's
            User trader = FromDatabases();
            // The keys are copied with ToList before the values change, so the loop does not
            // enumerate the dictionary it writes to. Switching every segment ON lets the ICEX
            // request through.
            foreach (string strKey in trader.ExchangesAllowed.Keys.ToList())
                trader.ExchangesAllowed[strKey] = "ON";
            DataSet dsChoices = CommonMethods.GetExInstProdTypeValdforMobile(true, true, true, true, trader.ExchangesAllowed, "ICEX", "FUTCOM", "BUY", trader.ManagerVersion,
                trader.ProductAllowedForUser, trader.CRPProductTypesAllowed, trader.MarginPlusAllowed, DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING);
            // Table 3 of the result holds the validities, and for ICEX they are DAY, IOC, GTC and
            // GTD.
            Assert.Equal("DAY,IOC,GTC,GTD", Column(dsChoices.Tables[3]));
        }
    }
}
