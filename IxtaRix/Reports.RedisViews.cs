/*
 * Fetches three trading reports from a cache service over HTTP and turns each JSON reply into a
 * DataTable with a fixed set of columns: net positions, a stock view filtered by exchange, symbol
 * and ISIN, and a combined stock view. Each method follows the same path. It checks the
 * USER_REPORT_IN_REDIS_FLAG switch, builds a JObject request and posts it through RestClientHelper
 * to CACHE_SERVICE_URL plus an endpoint name. If the NodeResponse reports success, it adds the
 * columns and then copies one row per element of the response's data array. Every method returns
 * null, not an empty table, when the switch is off, when the call fails or when any exception is
 * thrown, so callers must test for null. Both stock view methods call the same getStockView
 * endpoint and differ in their request fields, including combine 0 or 1.
 */
#region Namespaces
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Constants;
using LORVETRO.MSMQ;
using Newtonsoft.Json.Linq;
using System.Data.Common;
using eBuzzBL;
#endregion

namespace IxtaRix
{
    public static partial class Reports
    {

        /// <summary>
        /// Returns the net position rows for one user, dealer, product type and position type. A
        /// successful reply whose data array is empty gives a table with all columns and zero rows,
        /// which callers should treat differently from the null returned on failure.
        /// </summary>
        public static DataTable GetNetPositionDataFromRedis(string strUserId, string strUserCode, string strProdType, string strPositionType, int nCombinedToken, string strMarketSegmentId, string strManagerInstanceId, string strTemplateId)
        {
            // The table starts with no columns because columns are added only after a successful
            // reply; every other path replaces it with null, so a half-built schema is never
            // returned.
            DataTable dtNetPolDataRedis = new DataTable();
            try
            {
                // The comparison is exact and case-sensitive, so any value other than "ON",
                // including "on", returns null without calling the service.
                if (ConfigManager.USER_REPORT_IN_REDIS_FLAG == "ON")
                {
                    // The property names are the request format the cache service reads;
                    // nCombinedToken goes out as a JSON number and every other field as a string.
                    JObject request = new JObject()
                    {
                        { "userId", strUserId},
                        { "dealerCode", strUserCode },
                        { "prod_type", strProdType },
                        { "pos_type", strPositionType },
                        { "combined_token", nCombinedToken },
                        { "mktseg_id",  strMarketSegmentId },
                        { "mgrId", strManagerInstanceId },
                        { "template_id", strTemplateId }
                    };

                    // The URL is plain concatenation, so CACHE_SERVICE_URL must already end with
                    // whatever separator belongs before "getNetPosition".
                    string url = ConfigManager.CACHE_SERVICE_URL + "getNetPosition";
                    NodeResponse response = RestClientHelper.Post<NodeResponse>(url, request);

                    // A null response and a response with isSuccess false both take the else
                    // branch and yield null.
                    if (response != null && response.isSuccess)
                    {
                        // Consumers read these columns by name, so a column's name and type must
                        // not change. The n prefix does not mean numeric here: nExpiryDate is a
                        // string column.
                        dtNetPolDataRedis.Columns.Add("sExchange", typeof(string));
                        dtNetPolDataRedis.Columns.Add("nMarketSegmentId", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nToken", typeof(int));
                        dtNetPolDataRedis.Columns.Add("sInstrumentName", typeof(string));
                        dtNetPolDataRedis.Columns.Add("sSymbol", typeof(string));
                        dtNetPolDataRedis.Columns.Add("sSeries", typeof(string));
                        dtNetPolDataRedis.Columns.Add("nExpiryDate", typeof(string)); // input parse to date further to string with dd MMM yyyy
                        dtNetPolDataRedis.Columns.Add("nStrikePrice", typeof(double));
                        dtNetPolDataRedis.Columns.Add("sOptionType", typeof(string));
                        dtNetPolDataRedis.Columns.Add("nBuyQuantity", typeof(int));
                        // Values, margins and rates are int columns filled through
                        // Convert.ToInt32. A fractional JSON number is rounded, and a number
                        // outside the int range throws, which ends the whole call in the catch
                        // block with a null result.
                        dtNetPolDataRedis.Columns.Add("nBuyValue", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nAvgBuyPrice", typeof(double));
                        dtNetPolDataRedis.Columns.Add("nSellQuantity", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nSellValue", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nAvgSellPrice", typeof(double));
                        dtNetPolDataRedis.Columns.Add("nNetQuantity", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nNetValue", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nAvgNetPrice", typeof(double));
                        dtNetPolDataRedis.Columns.Add("nPendingExQty", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nPendingDExQty", typeof(int));
                        dtNetPolDataRedis.Columns.Add("sProductType", typeof(string));
                        dtNetPolDataRedis.Columns.Add("nRegularLot", typeof(int));
                        dtNetPolDataRedis.Columns.Add("sQtyUnit", typeof(string));
                        dtNetPolDataRedis.Columns.Add("nPriceNum", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nPriceDen", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nAVMBuyMargin", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nAVMSellMargin", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nTopUpMargin", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nDecimalLocator", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nPriceTick", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nReferanceRate", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nAllowedNetQty", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nPreferredSegment", typeof(int));
                        dtNetPolDataRedis.Columns.Add("nPreferredMTMToken", typeof(int));
                        // the cache keeps no carry-forward or brokerage values: the net position shows them empty
                        dtNetPolDataRedis.Columns.Add("nCFNetAvgPrice", typeof(double));
                        dtNetPolDataRedis.Columns.Add("nCFBuyValue", typeof(double));
                        dtNetPolDataRedis.Columns.Add("nCFSellValue", typeof(double));
                        dtNetPolDataRedis.Columns.Add("nBrokerageValue", typeof(double));

                        // If data is not a JSON array the cast throws, and if it is null the
                        // foreach throws; in both cases the method returns null.
                        JArray netposition = (JArray)response.data;
                        foreach (JToken item in netposition)
                        {
                            DataRow dr = dtNetPolDataRedis.NewRow();
                            // The exchange name is worked out from MarketSegmentId through the
                            // shared helper, so it always matches the nMarketSegmentId stored on
                            // the next line.
                            dr["sExchange"] = Convert.ToString(CommonMethods.GetExchangeNameFromMappedSegmentId(Convert.ToInt32(item["MarketSegmentId"])));
                            dr["nMarketSegmentId"] = Convert.ToInt32(item["MarketSegmentId"]);
                            dr["nToken"] = Convert.ToInt32(item["Token"]);
                            dr["sInstrumentName"] = Convert.ToString(item["InstrumentName"]);
                            // Symbol is read with ToString() instead of Convert.ToString, so a
                            // missing Symbol key throws and the whole table becomes null. Any NUL
                            // characters are stripped, so "ABC\0\0" becomes "ABC".
                            dr["sSymbol"] = item["Symbol"].ToString().Replace("\0", "");
                            dr["sSeries"] = Convert.ToString(item["Series"]);
                            // The expiry value is formatted as dd MMM yyyy. Any value that formats
                            // to "01 Jan 1980" is stored as an empty string, so the report shows
                            // no expiry for it. The conversion runs twice, once to compare and
                            // once to store.
                            dr["nExpiryDate"] = CommonMethods.ConvertToDate(Convert.ToDouble(item["ExpiryDate"]), "dd MMM yyyy") == "01 Jan 1980" ? string.Empty : CommonMethods.ConvertToDate(Convert.ToDouble(item["ExpiryDate"]), "dd MMM yyyy");      // parse to date
                            dr["nStrikePrice"] = Convert.ToDouble(item["StrikePrice"]);
                            dr["sOptionType"] = Convert.ToString(item["OptionType"]);
                            // Quantities come from BuyQuantity and SellQuantity, but the average
                            // prices and all three net figures come from the Traded* fields of the
                            // reply.
                            dr["nBuyQuantity"] = Convert.ToInt32(item["BuyQuantity"]);
                            dr["nBuyValue"] = Convert.ToInt32(item["BuyValue"]);
                            dr["nAvgBuyPrice"] = Convert.ToDouble(item["TradedBuyAvgPrice"]);
                            dr["nSellQuantity"] = Convert.ToInt32(item["SellQuantity"]);
                            dr["nSellValue"] = Convert.ToInt32(item["SellValue"]);
                            dr["nAvgSellPrice"] = Convert.ToDouble(item["TradedSellAvgPrice"]);
                            dr["nNetQuantity"] = Convert.ToInt32(item["TradedNetQuantity"]);
                            dr["nNetValue"] = Convert.ToInt32(item["TradedNetValue"]);
                            dr["nAvgNetPrice"] = Convert.ToDouble(item["TradedNetAvgPrice"]);
                            // Both pending quantities are fixed at 0 here and are not read from
                            // the reply, as are nTopUpMargin and the "NA" quantity unit below.
                            dr["nPendingExQty"] = 0;
                            dr["nPendingDExQty"] = 0;
                            // ProductType is also read with ToString(), so a missing key throws
                            // and the whole table becomes null, the same as with Symbol.
                            dr["sProductType"] = item["ProductType"].ToString();
                            dr["nRegularLot"] = Convert.ToInt32(item["RegularLot"]);
                            dr["sQtyUnit"] = "NA";
                            dr["nPriceNum"] = Convert.ToInt32(item["PriceNumerator"]);
                            dr["nPriceDen"] = Convert.ToInt32(item["PriceDenominator"]);
                            // The two AVM margin columns are filled from the GeneralNumerator and
                            // GeneralDenominator fields of the reply.
                            dr["nAVMBuyMargin"] = Convert.ToInt32(item["GeneralNumerator"]);
                            dr["nAVMSellMargin"] = Convert.ToInt32(item["GeneralDenominator"]);
                            dr["nTopUpMargin"] = 0;
                            dr["nDecimalLocator"] = Convert.ToInt32(item["DecimalLocator"]);
                            dr["nPriceTick"] = Convert.ToInt32(item["PriceTick"]);
                            dr["nReferanceRate"] = Convert.ToInt32(item["ReferanceRate"]);
                            dr["nAllowedNetQty"] = Convert.ToInt32(item["AllowedNetQty"]);
                            dr["nPreferredSegment"] = Convert.ToInt32(item["PreferredSegmentId"]);
                            dr["nPreferredMTMToken"] = Convert.ToInt32(item["PreferredMTMToken"]);

                            // The four carry-forward and brokerage columns are never set, so every
                            // row holds DBNull.Value in them.
                            dtNetPolDataRedis.Rows.Add(dr);
                        }

                    }
                    else
                    {
                        // Callers see null here, the same as when the switch is off, so a failed
                        // reply cannot be told apart from a disabled feature by the return value
                        // alone.
                        dtNetPolDataRedis = null;
                        // Logging a failure depends on a second, separate flag. The
                        // null-conditional operators let a null response log empty code and
                        // message fields instead of throwing.
                        if (ConfigManager.NETNETADMIN_REST_API_LOGGING == "ON")
                            ErrorLog.WriteLog("Reports.cs", "GetNetPositionDataFromRedis", string.Format("Cache Service User: {0} NetPosition Response Failed:{1} {2}", strUserId, response?.code, response?.message));
                    }

                }
                else
                    dtNetPolDataRedis = null;
            }
            catch (Exception ex)
            {
                // Exceptions are logged whatever the REST logging flag says. The stack trace
                // setting decides how much detail is written.
                ErrorLog.WriteLog("Reports.cs", "GetNetPositionDataFromRedis", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dtNetPolDataRedis = null;
            }
            return dtNetPolDataRedis;
        }

        /// <summary>
        /// Returns the stock view rows for one user and group, filtered by exchange, symbol and
        /// ISIN. It posts combine 0 and an empty callerById to the same endpoint the lite method
        /// uses.
        /// </summary>
        public static DataTable GetStockViewDataFromRedis(string strUserId, string strGroupId, string strUserCode, int intExchange, string strSymbol, string strISINCode, string strManagerInstId)
        {
            DataTable dtStockViewDataRedis = new DataTable();
            try
            {
                if (ConfigManager.USER_REPORT_IN_REDIS_FLAG == "ON")
                {
                    // Compared with the lite request, this one sends exchId, symbol and isin where
                    // the lite request sends exchAllowed, and combine 0 where it sends combine 1.
                    JObject request = new JObject()
                    {
                        { "userId", strUserId },
                        { "groupId", strGroupId },
                        { "dealerCode", strUserCode },
                        { "exchId", intExchange },
                        { "symbol", strSymbol },
                        { "isin", strISINCode },
                        { "combine", 0 },
                        { "mgrInstId", strManagerInstId },
                        { "callerById", string.Empty }
                    };
                    // The endpoint name is added to the base URL in the same way as in the net
                    // position method.
                    string url = ConfigManager.CACHE_SERVICE_URL + "getStockView";
                    NodeResponse response = RestClientHelper.Post<NodeResponse>(url, request);

                    if (response != null && response.isSuccess)
                    {
                        // Most columns are typed string, even those that hold quantities or
                        // values. The cells take the JSON tokens as they come, and only
                        // nBuyAvgPrice is converted first.
                        dtStockViewDataRedis.Columns.Add("sExchange", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSymbol", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSeries", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sISINCode", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sLTP", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDPAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDPBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDPFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDPValue", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvValue", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurRecvAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurRecvBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurvRecvFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurRecvValue", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLValue", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalValue", typeof(string));
                        dtStockViewDataRedis.Columns.Add("nSellOfToday", typeof(int));
                        dtStockViewDataRedis.Columns.Add("nSellOfReceivables", typeof(int));
                        dtStockViewDataRedis.Columns.Add("nSellOfDemat", typeof(int));
                        dtStockViewDataRedis.Columns.Add("nSellOfPOOL", typeof(int));
                        dtStockViewDataRedis.Columns.Add("nToken", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sScripName", typeof(string));
                        dtStockViewDataRedis.Columns.Add("nBeneficiaryAccountNumber", typeof(int));
                        dtStockViewDataRedis.Columns.Add("sHairCutPercentage", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCollateralQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSARCollateralQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCollateralPrice", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSecurityCollateral", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSARSecurityCollateral", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalSecurityCollateral", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCreditForSale", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSARHairCutPercentage", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCFSHairCutPercentage", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOL_CollateralQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOL_PledgeCollateralQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDP_PledgeCollateralQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOL_SecurityCollateral", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDP_PledgeCollateral", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOL_PledgeCollateral", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOL_HairCutPercentage", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOL_TradeBased_BlockedQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sShortSellQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("nBuyAvgPrice", typeof(double));
                        dtStockViewDataRedis.Columns.Add("sIndicator", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSecurityDesc", typeof(string));
                        dtStockViewDataRedis.Columns.Add("DPPOOLFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("nPreferredMTMToken", typeof(int));
                        dtStockViewDataRedis.Columns.Add("nPreferredMTMMarketSegmentId", typeof(int));

                        JArray stockView = (JArray)response.data;
                        foreach (JToken item in stockView)
                        {
                            DataRow dr = dtStockViewDataRedis.NewRow();
                            // Each JSON token is assigned straight to the cell with no Convert
                            // call, so the DataRow does any type conversion; the JSON key and the
                            // column name are the same for most fields.
                            dr["sExchange"] = item["sExchange"];
                            dr["sSymbol"] = item["sSymbol"];
                            dr["sSeries"] = item["sSeries"];
                            dr["sISINCode"] = item["sISINCode"];
                            dr["sLTP"] = item["sLTP"];
                            dr["sDPAvailable"] = item["sDPAvailable"];
                            dr["sDPBlock"] = item["sDPBlock"];
                            dr["sDPFree"] = item["sDPFree"];
                            dr["sDPValue"] = item["sDPValue"];
                            dr["sRecvAvailable"] = item["sRecvAvailable"];
                            dr["sRecvBlock"] = item["sRecvBlock"];
                            dr["sRecvFree"] = item["sRecvFree"];
                            dr["sRecvValue"] = item["sRecvValue"];
                            dr["sCurRecvAvailable"] = item["sCurRecvAvailable"];
                            dr["sCurRecvBlock"] = item["sCurRecvBlock"];
                            dr["sCurvRecvFree"] = item["sCurvRecvFree"];
                            dr["sCurRecvValue"] = item["sCurRecvValue"];
                            dr["sPOOLAvailable"] = item["sPOOLAvailable"];
                            dr["sPOOLBlock"] = item["sPOOLBlock"];
                            dr["sPOOLFree"] = item["sPOOLFree"];
                            dr["sPOOLValue"] = item["sPOOLValue"];
                            dr["sTotalAvailable"] = item["sTotalAvailable"];
                            dr["sTotalBlock"] = item["sTotalBlock"];
                            dr["sTotalFree"] = item["sTotalFree"];
                            dr["sTotalValue"] = item["sTotalValue"];
                            // The four nSellOf columns are int columns, so each token must hold a
                            // value the DataRow can turn into an integer, or the row throws and
                            // the method returns null.
                            dr["nSellOfToday"] = item["nSellOfToday"];
                            dr["nSellOfReceivables"] = item["nSellOfReceivables"];
                            dr["nSellOfDemat"] = item["nSellOfDemat"];
                            dr["nSellOfPOOL"] = item["nSellOfPOOL"];
                            dr["nToken"] = item["nToken"];
                            dr["sScripName"] = item["sScripName"];
                            // The JSON key nBenfAccNo fills nBeneficiaryAccountNumber, one of the
                            // few cells whose key differs from its column name.
                            dr["nBeneficiaryAccountNumber"] = item["nBenfAccNo"];
                            dr["sHairCutPercentage"] = item["sHairCutPercentage"];
                            dr["sCollateralQty"] = item["sCollateralQty"];
                            dr["sSARCollateralQty"] = item["sSARCollateralQty"];
                            dr["sCollateralPrice"] = item["sCollateralPrice"];
                            dr["sSecurityCollateral"] = item["sSecurityCollateral"];
                            dr["sSARSecurityCollateral"] = item["sSARSecurityCollateral"];
                            dr["sTotalSecurityCollateral"] = item["sTotalSecurityCollateral"];
                            dr["sCreditForSale"] = item["sCreditForSale"];
                            dr["sSARHairCutPercentage"] = item["sSARHairCutPercentage"];
                            dr["sCFSHairCutPercentage"] = item["sCFSHairCutPercentage"];
                            dr["sPOOL_CollateralQty"] = item["sPOOL_CollateralQty"];
                            dr["sPOOL_PledgeCollateralQty"] = item["sPOOL_PledgeCollateralQty"];
                            dr["sDP_PledgeCollateralQty"] = item["sDP_PledgeCollateralQty"];
                            dr["sPOOL_SecurityCollateral"] = item["sPOOL_SecurityCollateral"];
                            dr["sDP_PledgeCollateral"] = item["sDP_PledgeCollateral"];
                            dr["sPOOL_PledgeCollateral"] = item["sPOOL_PledgeCollateral"];
                            dr["sPOOL_HairCutPercentage"] = item["sPOOL_HairCutPercentage"];
                            dr["sPOOL_TradeBased_BlockedQty"] = item["sPOOL_TradeBased_BlockedQty"];
                            dr["sShortSellQty"] = item["sShortSellQty"];
                            // nBuyAvgPrice is the only field converted first; a missing key
                            // becomes 0.0.
                            dr["nBuyAvgPrice"] = Convert.ToDouble(item["nBuyAvgPrice"]);
                            dr["sIndicator"] = item["sIndicator"];
                            dr["sSecurityDesc"] = item["sSecurityDesc"];
                            dr["DPPOOLFree"] = item["DPPOOLFree"];
                            // The preferred MTM token and segment come from the shortened keys
                            // nPrefMTMToken and nPrefMTMSegId.
                            dr["nPreferredMTMToken"] = item["nPrefMTMToken"];
                            dr["nPreferredMTMMarketSegmentId"] = item["nPrefMTMSegId"];

                            dtStockViewDataRedis.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        // Failure handling is the same as in the net position method: the table is
                        // set to null and logging depends on the REST logging flag.
                        dtStockViewDataRedis = null;
                        if (ConfigManager.NETNETADMIN_REST_API_LOGGING == "ON")
                            ErrorLog.WriteLog("Reports.cs", "GetStockViewDataFromRedis", string.Format("Cache Service User: {0} StockView Response Failed:{1} {2}", strUserId, response?.code, response?.message));
                    }

                }
                else
                    dtStockViewDataRedis = null;
            }
            catch (Exception ex)
            {
                // Any exception from the HTTP call, the cast or a cell assignment ends here and
                // makes the result null.
                ErrorLog.WriteLog("Reports.cs", "GetStockViewDataFromRedis", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dtStockViewDataRedis = null;
            }
            return dtStockViewDataRedis;
        }

        /// <summary>
        /// Returns the combined stock view for every exchange allowed by intExchangeAllowed, with
        /// three total columns computed here. strCallerBy defaults to an empty string and is sent
        /// as callerById.
        /// </summary>
        public static DataTable GetStockViewLiteDataFromRedis(string strUserId, string strGroupId, string strUserCode, int intExchangeAllowed, string strManagerInstId, string strCallerBy = "")
        {
            DataTable dtStockViewDataRedis = new DataTable();
            try
            {
                if (ConfigManager.USER_REPORT_IN_REDIS_FLAG == "ON")
                {
                    // combine 1 and exchAllowed set this request apart from the filtered stock
                    // view call; it sends no symbol or ISIN filter.
                    JObject request = new JObject()
                    {
                        { "userId", strUserId },
                        { "groupId", strGroupId },
                        { "dealerCode", strUserCode },
                        { "exchAllowed", intExchangeAllowed },
                        { "combine", 1 },
                        { "mgrInstId", strManagerInstId },
                        { "callerById", strCallerBy }
                    };

                    string url = ConfigManager.CACHE_SERVICE_URL + "getStockView";
                    NodeResponse response = RestClientHelper.Post<NodeResponse>(url, request);

                    if (response != null && response.isSuccess)
                    {
                        // The column order is fixed: available, block and free quantities come in
                        // groups of four sources, each followed by its computed total, then the
                        // position fields.
                        dtStockViewDataRedis.Columns.Add("sDPAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurRecvAvailable", typeof(string));
                        dtStockViewDataRedis.Columns.Add("TOTALQUANTITY", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDPBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurRecvBlock", typeof(string));
                        dtStockViewDataRedis.Columns.Add("TOTALBLOCKQUANTITY", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sDPFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sPOOLFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sRecvFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCurvRecvFree", typeof(string));
                        dtStockViewDataRedis.Columns.Add("TOTALFREEQUANTITY", typeof(string));
                        dtStockViewDataRedis.Columns.Add("nBuyAvgPrice", typeof(double));
                        dtStockViewDataRedis.Columns.Add("ISIN", typeof(string));
                        dtStockViewDataRedis.Columns.Add("nMarketSegmentId", typeof(int));
                        dtStockViewDataRedis.Columns.Add("nToken", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSeries", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sSymbol", typeof(string));
                        dtStockViewDataRedis.Columns.Add("POOLPriority", typeof(int));
                        dtStockViewDataRedis.Columns.Add("OtherSegmentTokens", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sShortSellQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalCollateralQty", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sCreditForSale", typeof(string));
                        dtStockViewDataRedis.Columns.Add("sTotalSecurityCollateral", typeof(double));

                        JArray stockView = (JArray)response.data;
                        foreach (JToken item in stockView)
                        {
                            DataRow dr = dtStockViewDataRedis.NewRow();
                            dr["sDPAvailable"] = item["sDPAvailable"];
                            dr["sPOOLAvailable"] = item["sPOOLAvailable"];
                            dr["sRecvAvailable"] = item["sRecvAvailable"];
                            dr["sCurRecvAvailable"] = item["sCurRecvAvailable"];
                            // The four available quantities are parsed as integers and added, and
                            // the sum is stored as a string. For example, DP 100, POOL 20, Recv 5
                            // and CurRecv 0 give "125". A value that is not a whole number throws
                            // and makes the whole result null.
                            dr["TOTALQUANTITY"] = (Convert.ToInt32(item["sDPAvailable"]) + Convert.ToInt32(item["sPOOLAvailable"]) + Convert.ToInt32(item["sRecvAvailable"]) + Convert.ToInt32(item["sCurRecvAvailable"])).ToString();
                            dr["sDPBlock"] = item["sDPBlock"];
                            dr["sPOOLBlock"] = item["sPOOLBlock"];
                            dr["sRecvBlock"] = item["sRecvBlock"];
                            dr["sCurRecvBlock"] = item["sCurRecvBlock"];
                            // The blocked total adds the same four sources in the same way; a
                            // missing key counts as 0.
                            dr["TOTALBLOCKQUANTITY"] = (Convert.ToInt32(item["sDPBlock"]) + Convert.ToInt32(item["sPOOLBlock"]) + Convert.ToInt32(item["sRecvBlock"]) + Convert.ToInt32(item["sCurRecvBlock"])).ToString();
                            dr["sDPFree"] = item["sDPFree"];
                            dr["sPOOLFree"] = item["sPOOLFree"];
                            dr["sRecvFree"] = item["sRecvFree"];
                            dr["sCurvRecvFree"] = item["sCurvRecvFree"];
                            // The free total reads the current receivables from the key
                            // sCurvRecvFree, spelled as in the reply, along with the other three
                            // free quantities.
                            dr["TOTALFREEQUANTITY"] = (Convert.ToInt32(item["sDPFree"]) + Convert.ToInt32(item["sPOOLFree"]) + Convert.ToInt32(item["sRecvFree"]) + Convert.ToInt32(item["sCurvRecvFree"])).ToString();
                            dr["nBuyAvgPrice"] = Convert.ToDouble(item["nBuyAvgPrice"]);
                            // Several JSON keys are renamed in this table: sISINCode becomes ISIN,
                            // nMktSegId becomes nMarketSegmentId, nDPOrPoolPriority becomes
                            // POOLPriority, OthSegTkns becomes OtherSegmentTokens and
                            // sCollateralQty becomes sTotalCollateralQty.
                            dr["ISIN"] = item["sISINCode"];
                            dr["nMarketSegmentId"] = item["nMktSegId"];
                            dr["nToken"] = item["nToken"];
                            dr["sSeries"] = item["sSeries"];
                            dr["sSymbol"] = item["sSymbol"];
                            dr["POOLPriority"] = item["nDPOrPoolPriority"];
                            dr["OtherSegmentTokens"] = item["OthSegTkns"];
                            dr["sShortSellQty"] = item["sShortSellQty"];
                            dr["sTotalCollateralQty"] = item["sCollateralQty"];
                            dr["sCreditForSale"] = item["sCreditForSale"];
                            // sTotalSecurityCollateral is a double column despite its s prefix, so
                            // it is converted explicitly; a missing key gives 0.0.
                            dr["sTotalSecurityCollateral"] = Convert.ToDouble(item["sTotalSecurityCollateral"]);

                            dtStockViewDataRedis.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        // On failure the result is null. The log entries name
                        // GetStockViewDataFromRedis, so entries from both stock view methods share
                        // one method name in the log.
                        dtStockViewDataRedis = null;
                        if (ConfigManager.NETNETADMIN_REST_API_LOGGING == "ON")
                            ErrorLog.WriteLog("Reports.cs", "GetStockViewDataFromRedis", string.Format("Cache Service User: {0} StockView Response Failed:{1} {2}", strUserId, response?.code, response?.message));
                    }

                }
                else
                    dtStockViewDataRedis = null;
            }
            catch (Exception ex)
            {
                // Exceptions are logged under the same method name as the failure entry above and
                // give a null result.
                ErrorLog.WriteLog("Reports.cs", "GetStockViewDataFromRedis", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dtStockViewDataRedis = null;
            }
            return dtStockViewDataRedis;
        }

    }
}
