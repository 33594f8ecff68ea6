using DaldeRel;
using System;
using System.Text;

namespace IxtaRix.Example
{
    /// <summary>
    /// Does what the trading front end does before it calls the library: loads the settings of the trading
    /// product, keeps the "File" log (App.config), reads the product type names and loads the user; then looks
    /// a scrip up as the order entry screen does.
    /// </summary>
    public static class Program
    {
        private const string TradingProductId = "1";

        // the fields of an order entry request; the lookup reads the exchange, instrument, symbol and series
        private static readonly string[] OrderFields = { "ORDERSIDE", "EXCHANGE", "INSTRUMENT", "SYMBOL", "SERIES", "EXPIRYDATE", "STRIKEPRICE",
            "OPTIONTYPE", "ORDERTYPE", "QUANTITY", "PRICE", "DISCLOSEDQTY", "TRIGGERPRICE", "PROTECTIONPERCENTAGE", "PRODUCTTYPE", "VALIDITY",
            "DAYS", "TOKEN", "DECIMALLOCATOR", "MARKETLOT", "PRICETICK", "GWORDERNO", "EXCHANGEORDNO", "ORDERTIME", "AMOID", "987",
            "MARKETSTATUS", "PARTICIPANTID", "ISSOR", "DUALLUT", "SORID", "PAGENAME", "462", "COL" };

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("usage: Example.exe EXCHANGE INSTRUMENT SYMBOL [SERIES] [EXPIRYDATE] [STRIKEPRICE] [OPTIONTYPE]");
                return 2;
            }
            try
            {
                GenericConfigManager.PopulateConfigParamsFromDB(AppDomain.CurrentDomain.BaseDirectory + "SingleConStrings.DAT", TradingProductId);
                CommonMethods.UpdateProductTypeNameFromDB();
                User objUser = new User(new UserInfo("TRADER1", "GRP1", GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS));
                Console.WriteLine(new OrderEntry().ProcessSymbolLookUpRequest(SymbolLookUpRequest(args), objUser));
                return 0;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Program.cs", "Main", ex.Message);
                Console.WriteLine(ex.Message);
                return 1;
            }
        }

        public static string SymbolLookUpRequest(string[] args)
        {
            StringBuilder sbRequest = new StringBuilder();
            for (int i = 0; i < OrderFields.Length; i++)
            {
                // EXCHANGE ... OPTIONTYPE come from the command line
                string strValue = i >= 1 && i <= 7 && i - 1 < args.Length ? args[i - 1] : string.Empty;
                sbRequest.Append(OrderFields[i]).Append("=").Append(strValue).Append("|");
            }
            return sbRequest.ToString();
        }
    }
}
