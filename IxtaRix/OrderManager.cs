/*
 * Turns an instrument ID into an order object of one of three kinds, and checks whether a scrip
 * described by string fields is present, returning a pipe-separated status code and message. Both
 * methods are static and keep no shared state, so they can be called in any order.
 */
using DaldeRel;
using System;
using System.Data.SqlClient;
using System.Text;

namespace IxtaRix
{
    public static class OrderManager
{
    public static IOrder CreateOrder(int instrumentID)
    {
        // Any ID not listed in a case leaves this null, so callers get null back rather than an
        // exception.
        IOrder order = null;
        try
        {
            switch (instrumentID)
            {
                case 0:
                case 6:
                case 7:
                case 10:
                case 30:

                    order = new CashNSpotOrder();
                    break;
                case 1:
                case 2:
                case 5:
                case 8:
                case 9:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 43:

                    // IDs in this second group, for example 1 or 43, produce a FutureOrder.
                    order = new FutureOrder();
                    break;
                case 3:
                case 4:
                case 23:
                case 40:
                case 41:
                case 44:

                    // IDs 3, 4, 23, 40, 41 and 44 produce an OptionOrder.
                    order = new OptionOrder();
                    break;   
            }
        }
        catch (Exception e)
        {
            // The failure is logged and then rethrown, so the caller still sees the original
            // exception.
            ErrorLog.WriteLog("OrderManager", "CreateOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            throw;
        }
        return order;
    }

        /// <summary>
        /// The result is "0|" or "1|" followed by a message text; for example, a scrip not found
        /// yields "0|" plus the OE49 message.
        /// </summary>
        public static string IsValidScrip(string strExchangeName, string strMappedMktSegmentID, string strToken, string strSymbol, string strSeries, string strExpDate, string strStrikePrice, string strOptionType, string strMarketLot, string strPriceTick)
        {
            try
            {
                int present = 0;
                string result = string.Empty;
                string rtnResult = string.Empty;
                StringBuilder sbLogEntry = new StringBuilder();
                Scrip scrip = new Scrip();
                scrip.ExchangeName = strExchangeName;
                // Convert.ToInt32 throws FormatException or OverflowException on text that is not
                // a valid Int32, and a null string gives 0.
                scrip.MapMarketSegmentId =Convert.ToInt32(strMappedMktSegmentID);
                scrip.TokenNo = Convert.ToInt32(strToken);
                scrip.Symbol = strSymbol;
                scrip.Series = strSeries;
                scrip.ExpiryDate = strExpDate;
                scrip.StrikePrice = strStrikePrice;
                scrip.OptionType = strOptionType;
                scrip.MarketLot = strMarketLot;
                scrip.PriceTick = strPriceTick;
                present = scrip.IsScripPresent();
                // Only a zero result counts as absent; any other value, including a negative one,
                // yields status 1.
                if (present == 0)
                {
                    result = 0.ToString();
                    sbLogEntry.Append(result + '|' + MsgManager.GetMsgCodeValue("OE49"));
                }
                else
                {
                    result = 1.ToString();
                    sbLogEntry.Append(result + '|' + MsgManager.GetMsgCodeValue("OE4"));
                }
                rtnResult = sbLogEntry.ToString();
                return rtnResult;
            }
            catch (System.Exception )
            {

                // Unlike CreateOrder, nothing is logged here before the rethrow.
                throw;
            }
        }
    }
}
