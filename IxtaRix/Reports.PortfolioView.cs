/*
 * Builds report tables for the Reports class by running stored procedures through Enterprise
 * Library's DatabaseFactory and copying or reshaping their results. Each method opens the database
 * named by its connection-string argument, runs one procedure and either returns its first result
 * table or copies its rows into a shaped table. Any exception is logged through ErrorLog.WriteLog
 * and turned into a null return, so callers must tell null (failure) apart from an empty table.
 * GetPortfolioView fills a caller-supplied template whose columns are numeric tag strings, adds or
 * removes columns depending on the manager version, and, when iVal is 1, pulls market-watch prices
 * for the rows' tokens and recomputes the value columns from them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using System.Data;
using System.Net.Sockets;
using System.Xml.XPath;
using DaldeRel;
namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Creates a fixed set of 58 string-typed columns, runs the alert-log procedure with the
        /// user id and scrip list, and copies every result row into the new table under renamed
        /// columns.
        /// </summary>
        public static DataTable GetNesperAlertsLogSS(string strODINConnection, string strUserId, string strGroupId, string strUserCode, string strScripList)
        {
            DataTable dtAlert = null;
            try
            {
                // The table is built inside the try block, so a failure while adding columns or
                // copying rows also leads to a null return rather than a half-filled table.
                dtAlert = new DataTable();
                //new Column List
                dtAlert.Columns.Add("MarketSegmentID", typeof(string));
                dtAlert.Columns.Add("StrategyType", typeof(string));
                dtAlert.Columns.Add("DealerCode", typeof(string));
                dtAlert.Columns.Add("ProCli", typeof(string));
                dtAlert.Columns.Add("Client", typeof(string));
                dtAlert.Columns.Add("BaseToken", typeof(string));
                dtAlert.Columns.Add("Remarks", typeof(string));
                dtAlert.Columns.Add("pFiller2", typeof(string));
                dtAlert.Columns.Add("pFiller3", typeof(string));
                dtAlert.Columns.Add("pFiller4", typeof(string));
                dtAlert.Columns.Add("lFiller1", typeof(string));
                dtAlert.Columns.Add("lFiller2", typeof(string));
                dtAlert.Columns.Add("lFiller3", typeof(string));
                dtAlert.Columns.Add("lFiller4", typeof(string));
                dtAlert.Columns.Add("nFiller1", typeof(string));
                dtAlert.Columns.Add("nFiller2", typeof(string));
                dtAlert.Columns.Add("nFiller3", typeof(string));
                dtAlert.Columns.Add("nFiller4", typeof(string));
                dtAlert.Columns.Add("Records", typeof(string));
                dtAlert.Columns.Add("Param1", typeof(string));
                dtAlert.Columns.Add("Operator", typeof(string));
                dtAlert.Columns.Add("Param2", typeof(string));
                dtAlert.Columns.Add("Val1", typeof(string));
                dtAlert.Columns.Add("MessageBox", typeof(string));
                dtAlert.Columns.Add("GTC", typeof(string));
                dtAlert.Columns.Add("Triggered", typeof(string));
                dtAlert.Columns.Add("SetTime", typeof(string));
                dtAlert.Columns.Add("LastModifiedTime", typeof(string));
                dtAlert.Columns.Add("TriggeredTime", typeof(string));
                dtAlert.Columns.Add("NoOfTimeTriggered", typeof(string));
                dtAlert.Columns.Add("Token", typeof(string));
                dtAlert.Columns.Add("AlertNumber", typeof(string));
                dtAlert.Columns.Add("DaysUntilExpiration", typeof(string));
                dtAlert.Columns.Add("Decimals", typeof(string));
                dtAlert.Columns.Add("PriceFactor", typeof(string));
                dtAlert.Columns.Add("CallPut", typeof(string));
                dtAlert.Columns.Add("InstrumentName", typeof(string));
                dtAlert.Columns.Add("Symbol", typeof(string));
                dtAlert.Columns.Add("Series", typeof(string));
                dtAlert.Columns.Add("ExpDate", typeof(string));
                dtAlert.Columns.Add("StrikePrice", typeof(string));
                dtAlert.Columns.Add("OptionType", typeof(string));
                dtAlert.Columns.Add("CALevel", typeof(string));
                dtAlert.Columns.Add("PrevOpen", typeof(string));
                dtAlert.Columns.Add("PrevHigh", typeof(string));
                dtAlert.Columns.Add("PrevLow", typeof(string));
                dtAlert.Columns.Add("PrevClose", typeof(string));
                dtAlert.Columns.Add("PrevVolume", typeof(string));
                dtAlert.Columns.Add("PrevVal", typeof(string));
                dtAlert.Columns.Add("FiftyTwoWkHigh", typeof(string));
                dtAlert.Columns.Add("FiftyTwoWkLow", typeof(string));
                dtAlert.Columns.Add("PrevOpenInterest", typeof(string));
                // Names containing spaces form a second group of display columns. Two of them are
                // set to empty strings in the loop, and two are copied from separately named
                // source columns.
                dtAlert.Columns.Add("Scrip Description", typeof(string));
                dtAlert.Columns.Add("Alert Condition", typeof(string));
                dtAlert.Columns.Add("Triggered Time", typeof(string));
                dtAlert.Columns.Add("Set Time", typeof(string));
                dtAlert.Columns.Add("PredefinedId", typeof(string));
                dtAlert.Columns.Add("Condition", typeof(string));
                //Get all alerts for scrip
                Database db = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Arguments are passed to the procedure by position, so their order must match the
                // procedure's parameter list. Only the first result table is read. If the
                // procedure returns no rows, the method returns a table that has all the columns
                // but no rows.
                DataTable dTemp = db.ExecuteDataSet("stp_NesperAlertReportLogsForSelectedScrip", strUserId, strScripList).Tables[0];
                DataRow dr;
                DataRowCollection rows = dTemp.Rows;
                foreach (DataRow row in rows)
                {
                    dr = dtAlert.NewRow();
                    // Source names carry type prefixes (n, p, f, b) that the target names drop.
                    // Because every target column is typed string, numeric source values are
                    // stored as their text form. If any source column name is missing, the lookup
                    // throws, and the whole call returns null.
                    dr["MarketSegmentID"] = row["nMarketSegmentId"];
                    dr["StrategyType"] = row["nStrategyType"];
                    dr["DealerCode"] = row["pDealerCode"];
                    dr["ProCli"] = row["nProCli"];
                    dr["Client"] = row["pClient"];
                    dr["BaseToken"] = row["nBaseToken"];
                    dr["Remarks"] = row["pRemarks"];
                    dr["pFiller2"] = row["pfiller2"];
                    dr["pFiller3"] = row["pfiller3"];
                    dr["pFiller4"] = row["pfiller4"];
                    dr["lFiller1"] = row["lfiller1"];
                    dr["lFiller2"] = row["lfiller2"];
                    dr["lFiller3"] = row["lfiller3"];
                    dr["lFiller4"] = row["lfiller4"];
                    dr["nFiller1"] = row["nfiller1"];
                    dr["nFiller2"] = row["nfiller2"];
                    dr["nFiller3"] = row["nfiller3"];
                    dr["nFiller4"] = row["nfiller4"];
                    dr["Records"] = row["nRecords"];
                    dr["Param1"] = row["bParam1"];
                    dr["Operator"] = row["bOperator"];
                    dr["Param2"] = row["bParam2"];
                    dr["Val1"] = row["fVal1"];
                    dr["MessageBox"] = row["nMessageBox"];
                    dr["GTC"] = row["nGTC"];
                    dr["Triggered"] = row["nTriggered"];
                    dr["SetTime"] = row["nSetTime"];
                    dr["LastModifiedTime"] = row["nLastModifiedTime"];
                    dr["TriggeredTime"] = row["nTriggeredTime"];
                    dr["NoOfTimeTriggered"] = row["nNoOfTimeTriggered"];
                    dr["Token"] = row["nToken"];
                    dr["AlertNumber"] = row["nAlertNumber"];
                    dr["DaysUntilExpiration"] = row["fDaysUntilExpiration"];
                    dr["Decimals"] = row["fDecimals"];
                    dr["PriceFactor"] = row["fPriceFactor"];
                    // A few mappings do not follow the prefix-stripping pattern: CallPut comes
                    // from nAlertSecCallPut, ExpDate from nExpiryDate, and PrevVal from
                    // fPrevValue.
                    dr["CallPut"] = row["nAlertSecCallPut"];
                    dr["InstrumentName"] = row["pInstrumentName"];
                    dr["Symbol"] = row["pSymbol"];
                    dr["Series"] = row["pSeries"];
                    dr["ExpDate"] = row["nExpiryDate"];
                    dr["StrikePrice"] = row["nStrikePrice"];
                    dr["OptionType"] = row["pOptionType"];
                    dr["CALevel"] = row["nCALevel"];
                    dr["PrevOpen"] = row["fPrevOpen"];
                    dr["PrevHigh"] = row["fPrevHigh"];
                    dr["PrevLow"] = row["fPrevLow"];
                    dr["PrevClose"] = row["fPrevClose"];
                    dr["PrevVolume"] = row["fPrevVolume"];
                    dr["PrevVal"] = row["fPrevValue"];
                    dr["FiftyTwoWkHigh"] = row["f52wkHigh"];
                    dr["FiftyTwoWkLow"] = row["f52wkLow"];
                    dr["PrevOpenInterest"] = row["fPrevOpenInterest"];
                    // These two display columns get empty strings here. Nothing else in this
                    // method fills them.
                    dr["Scrip Description"] = "";
                    dr["Alert Condition"] = "";
                    // "Triggered Time" and "Set Time" come from the unprefixed TriggeredTime and
                    // SetTime source columns. These are different from nTriggeredTime and
                    // nSetTime, which were copied into the unspaced TriggeredTime and SetTime
                    // columns above.
                    dr["Triggered Time"] = row["TriggeredTime"];
                    dr["Set Time"] = row["SetTime"];
                    dr["PredefinedId"] = row["PredefinedId"];
                    dr["Condition"] = row["Condition"];
                    dtAlert.Rows.Add(dr);
                    dr = null;
                }
            }
            catch (Exception Ex)
            {
                // The log entry uses the "Reports.cs" label and the configured stack-trace flag. A
                // null return tells the caller the call failed.
                ErrorLog.WriteLog("Reports.cs", "GetNesperAlertsLogSS", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
                return null;
            }
            return dtAlert;
        }

        /// <summary>
        /// Returns the first table of the allocation procedure for the given user exactly as the
        /// database produces it. Returns null on any error.
        /// </summary>
        public static DataTable GetProducts(string strMFConnection, string strUser)
        {
            DataTable dTemp = null;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);
                dTemp = db.ExecuteDataSet("stp_FundAllocConfigGetAllowedProductsAllocation", strUser).Tables[0];
            }
            catch (Exception Ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetProducts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
                return null;
            }
            return dTemp;
        }

        /// <summary>
        /// Same shape as GetProducts, but runs the withdrawal procedure instead of the allocation
        /// one.
        /// </summary>
        public static DataTable GetWithdrawProducts(string strMFConnection, string strUser)
        {
            DataTable dTemp = null;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(strMFConnection, true);
                dTemp = db.ExecuteDataSet("stp_FundAllocConfigGetAllowedProductsWithdrawal", strUser).Tables[0];
            }
            catch (Exception Ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetWithdrawProducts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
                return null;
            }
            return dTemp;
        }

        /// <summary>
        /// Fills dtTemplate in place and returns the same instance. One row is added per procedure
        /// row, with version- and setting-dependent columns set. When iVal is 1, LTP, close price
        /// and the value columns are refreshed from the feed connection.
        /// </summary>
        public static DataTable GetPortfolioView(string strODINConnection, string strUserId, string strGroupId, int intExchange, string strSymbol, string strISINCode, DataTable dtTemplate, string strManagerVersion, string strODINFeedConnection, int iVal)
        {
            // One-shot flag. It limits the in-loop removal of columns 5043 to 5046 to a single
            // attempt per call.
            int temp = 0;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // The procedure gets the user, group, exchange, symbol and ISIN filters plus a
                // literal 0 as its last positional argument.
                DataSet dSet = db.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId, strGroupId, intExchange, strSymbol, strISINCode, 0);

                // If no table comes back, the template is returned without any rows added.
                if (dSet.Tables.Count > 0)
                {
                    DataTable dTemp = dSet.Tables[0];
                    DataRow dr;
                    DataRowCollection rows = dTemp.Rows;
                    // For versions outside the 10X list, the four columns 5043 to 5046 are removed
                    // before any row is created, so new rows never carry them. The Contains checks
                    // let a template that already lacks them pass through unchanged.
                    if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion) == false)
                    {
                        #region KMI_Start // Check If columns exists then only delete columns
                        if (dtTemplate.Columns.Contains("5043"))
                        {
                            dtTemplate.Columns.Remove("5043");
                        }
                        if (dtTemplate.Columns.Contains("5044"))
                        {
                            dtTemplate.Columns.Remove("5044");
                        }
                        if (dtTemplate.Columns.Contains("5045"))
                        {
                            dtTemplate.Columns.Remove("5045");
                        }
                        if (dtTemplate.Columns.Contains("5046"))
                        {
                            dtTemplate.Columns.Remove("5046");
                        }
                        #endregion KMI_Ends //
                    }
                    foreach (DataRow row in rows)
                    {
                        dr = dtTemplate.NewRow();
                        // Template columns are named by tag numbers. Enumerated fields are turned
                        // into names by casting the MessageFields value to int and then to string.
                        dr[((int)MessageFields.sFldExchangeId).ToString()] = row["sExchange"];
                        //tag No 5001 Used for hidden fields//
                        dr["5001"] = "";
                        dr["5002"] = row["sISINCode"];
                        dr[((int)MessageFields.sFldLastTradedPrice).ToString()] = row["sLTP"];
                        dr["5003"] = row["sDPAvailable"];
                        dr["5004"] = row["sDPBlock"];
                        dr["5005"] = row["sDPFree"];
                        dr["5006"] = row["sDPValue"];
                        dr["5007"] = row["sRecvAvailable"];
                        dr["5008"] = row["sRecvBlock"];
                        dr["5009"] = row["sRecvFree"];
                        dr["5010"] = row["sRecvValue"];
                        dr["5011"] = row["sCurRecvAvailable"];
                        dr["5012"] = row["sCurRecvBlock"];
                        dr["5013"] = row["sCurvRecvFree"];
                        dr["5014"] = row["sCurRecvValue"];
                        dr["5015"] = row["sTotalAvailable"];
                        dr["5016"] = row["sTotalBlock"];
                        dr["5017"] = row["sTotalFree"];
                        dr["5018"] = row["sTotalValue"];
                        // The three nSellOf columns are addressed by name rather than by tag.
                        dr["nSellOfToday"] = row["nSellOfToday"];
                        dr["nSellOfReceivables"] = row["nSellOfReceivables"];
                        dr["nSellOfDemat"] = row["nSellOfDemat"];
                        dr[((int)MessageFields.iFldToken).ToString()] = row["nToken"];
                        dr[((int)MessageFields.sSeries).ToString()] = row["sSeries"];
                        dr[((int)MessageFields.sSymbol).ToString()] = row["sSymbol"];
                        #region KMI_Start// Fill collateral columns only when the setting is ON//
                        // Collateral tags 5019 to 5023 are filled only when the setting equals the
                        // exact string "ON". Otherwise those cells keep the row's default value.
                        if (ConfigManager._711_ACTIVE_STATUS == "ON")
                        {
                            dr["5019"] = row["sCollateralQty"];
                            dr["5020"] = row["sCollateralPrice"];
                            dr["5021"] = row["sHairCutPercentage"];
                            dr["5022"] = row["sSecurityCollateral"];
                            dr["5023"] = row["sCreditForSale"];
                        }
                        #endregion KMI_Ends//

                        #region CFS_START

                        // These three collateral columns are filled for every row, whatever the
                        // settings.
                        dr["5024"] = row["sSARCollateralQty"];
                        dr["5025"] = row["sSARSecurityCollateral"];
                        dr["5026"] = row["sTotalSecurityCollateral"]; 
                        
                        #endregion CFS_END
                        if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) == true)
                        {
                            dr["5030"] = row["sPOOLAvailable"];
                            dr["5031"] = row["sPOOLBlock"];
                            dr["5032"] = row["sPOOLFree"];
                            dr["5033"] = row["sPOOLValue"];
                            dr["5034"] = row["sPOOL_CollateralQty"];
                            dr["5035"] = row["sPOOL_SecurityCollateral"];
                            dr["5036"] = row["sPOOL_HairCutPercentage"];
                            dr["5037"] = row["sSARHairCutPercentage"];
                            dr["5038"] = row["sCFSHairCutPercentage"];
                            dr["5039"] = row["sShortSellQty"];
                            dr["nSellOfPOOL"] = row["nSellOfPOOL"];
                            int POOLQty = 0;
                            int Receivable = 0;
                            // Any value containing "NA" counts as 0. Any other value must parse as
                            // Int32, or the exception ends the call with a null return.
                            if (!Convert.ToString(row["sPOOLAvailable"]).Contains("NA"))
                                POOLQty = Convert.ToInt32(row["sPOOLAvailable"]);
                            if (!Convert.ToString(row["sRecvAvailable"]).Contains("NA"))
                                Receivable = Convert.ToInt32(row["sRecvAvailable"]);
                            // For example, pool 100 and receivable 50 give 5041 = 150. With pool
                            // "NA" and receivable 50, 5041 = 50.
                            dr["5041"] = POOLQty + Receivable;
                            // 5042 is the sum of the regular, pool and SAR collateral quantities,
                            // but only when none of the three contains "NA". If any does, it is
                            // stored as "NA" rather than summed as 0.
                            if (!Convert.ToString(row["sCollateralQty"]).Contains("NA") && !Convert.ToString(row["sPOOL_CollateralQty"]).Contains("NA") && !Convert.ToString(row["sSARCollateralQty"]).Contains("NA"))
                                dr["5042"] = Convert.ToInt32(row["sCollateralQty"]) + Convert.ToInt32(row["sPOOL_CollateralQty"]) + Convert.ToInt32(row["sSARCollateralQty"]);
                            else
                                dr["5042"] = "NA";
                            // Inside the pool branch, versions in the 10X list also get the
                            // indicator, buy-average and value columns 5043 to 5046.
                            if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                            {
                                // This checks the result table's schema, not the row, so every row
                                // of a call takes the same branch.
                                if (dSet.Tables[0].Columns.Contains("sIndicator"))
                                {
                                    // An indicator that contains "NA", or is a single space, is
                                    // shown as "NA".
                                    if (Convert.ToString(row["sIndicator"]).Contains("NA") || Convert.ToString(row["sIndicator"]) == " ")
                                        dr["5044"] = "NA";
                                    else
                                        dr["5044"] = row["sIndicator"];
                                    // A zero buy average is shown as "NA". The value is parsed as
                                    // a double, so a non-numeric entry throws and the call returns
                                    // null.
                                    if (Convert.ToDouble(row["nBuyAvgPrice"].ToString()) == 0)
                                        dr["5043"] = "NA";
                                    else
                                        dr["5043"] = Convert.ToDouble(row["nBuyAvgPrice"]);
                                    double ltp = 0;
                                    int freeQty = 0;
                                    if (!Convert.ToString(row["sDPAvailable"]).Contains("NA"))
                                        freeQty = Convert.ToInt32(row["sDPAvailable"].ToString());
                                    if (!Convert.ToString(row["sLTP"]).Contains("NA"))
                                        ltp = Convert.ToDouble(row["sLTP"].ToString());
                                    double buyAvgAgain = Convert.ToDouble(row["nBuyAvgPrice"].ToString());
                                    // Both values use the raw buy average, not the "NA"
                                    // substitute. For example, LTP 120, buy average 100, DP 10,
                                    // pool 5 and receivable 5 give 5045 = 2400 and 5046 = 400.
                                    dr["5045"] = ltp * (freeQty + POOLQty + Receivable);
                                    dr["5046"] = (ltp - buyAvgAgain) * (freeQty + POOLQty + Receivable);
                                }
                                else
                                {                                  
                                    // When the result has no sIndicator column, the four extra
                                    // columns are removed on the first such row, and the flag
                                    // stops later rows from repeating it.
                                    if (temp == 0)
                                    {
                                        #region KMI_Start // Check If columns exists then only delete columns
                                        if (dtTemplate.Columns.Contains("5043"))
                                        {
                                            dtTemplate.Columns.Remove("5043");
                                        }
                                        if (dtTemplate.Columns.Contains("5044"))
                                        {
                                            dtTemplate.Columns.Remove("5044");
                                        }
                                        if (dtTemplate.Columns.Contains("5045"))
                                        {
                                            dtTemplate.Columns.Remove("5045");
                                        }
                                        if (dtTemplate.Columns.Contains("5046"))
                                        {
                                            dtTemplate.Columns.Remove("5046");
                                        }
                                        #endregion KMI_Ends //
                                        temp = 1;
                                    }
                                }
                            }
                        }
                        dtTemplate.Rows.Add(dr);
                        dr = null;
                    }

                    // Only iVal equal to 1 triggers the price refresh. Any other value returns the
                    // template holding the procedure's own LTP and value figures.
                    if (iVal == 1)
                    {
                        // dctTopBid maps each ISIN to "token$segment" entries joined by "|". The
                        // two price dictionaries keep the highest converted price seen per ISIN,
                        // stored as a string.
                        Dictionary<string, string> dctTopBid = new Dictionary<string, string>();
                        Dictionary<string, string> dctLastTradePrice = new Dictionary<string, string>();
                        Dictionary<string, string> dctClosePrice = new Dictionary<string, string>();
                        Collection<Scrip> colProMsgs = new Collection<Scrip>();

                        string strToken = "";
                        string strMarketSegmentId = "";
                        string strLastPrice = "0";
                        string strLTP = "0";
                        string strClosePrice = "0";
                        string strCPrice = "0";

                        foreach (DataRow dRow in dTemp.Rows)
                        {
                            // Rows with an empty token are skipped. Any other token must parse as
                            // Int32 for the Scrip request below.
                            if (dRow["nToken"].ToString() != "")
                            {
                                strToken = dRow["nToken"].ToString();
                                int m_nMarketSegmentId = CommonMethods.GetMappedMarketSegmentId(dRow["sExchange"].ToString());
                                // For example, token 11 on segment 1 gives "11$1". A second row
                                // for the same ISIN with token 22 on segment 3 turns the entry
                                // into "11$1|22$3".
                                string m_strToken = strToken + "$" + m_nMarketSegmentId.ToString();
                                if (!dctTopBid.ContainsKey(dRow["sISINCode"].ToString()))
                                    dctTopBid.Add(dRow["sISINCode"].ToString(), m_strToken);
                                else
                                {
                                    m_strToken = dctTopBid[dRow["sISINCode"].ToString()].ToString() + "|" + m_strToken;
                                    dctTopBid[dRow["sISINCode"].ToString()] = m_strToken;
                                }
                                Scrip objScrip = new Scrip();
                                objScrip.TokenNo = Convert.ToInt32(strToken);
                                objScrip.MapMarketSegmentId = m_nMarketSegmentId;
                                // Every token row becomes a Scrip in the request, so an ISIN
                                // listed on several exchanges asks the feed for each of its
                                // tokens.
                                colProMsgs.Add(objScrip);
                            }
                        }

                        // The Scrip collection is serialized with CommonMethods.CreateScripXml and
                        // sent to MWProcess.GetMWDataSet on the feed connection. Only that
                        // result's first table is searched below.
                        string strScripInfo = CommonMethods.CreateScripXml(colProMsgs, 1);
                        DataSet dSetTemp = MWProcess.GetMWDataSet(strScripInfo, strODINFeedConnection);
                        string[] arrTocken;
                        foreach (string strISIN in dctTopBid.Keys)
                        {
                            // Each stored pair is split back into token and segment. Both are
                            // compared as strings against the feed row's nToken and
                            // nMarketSegmentId.
                            string[] arrToken = dctTopBid[strISIN].Split("|".ToCharArray());
                            foreach (string strTocken in arrToken)
                            {
                                arrTocken = strTocken.Split("$".ToCharArray());
                                strToken = arrTocken[0].ToString();
                                strMarketSegmentId = arrTocken[1].ToString();

                                // This is a linear scan of the feed table, and it stops at the
                                // first row that matches the segment and token.
                                for (int j = 0; j < dSetTemp.Tables[0].Rows.Count; j++)
                                {
                                    if (strMarketSegmentId == dSetTemp.Tables[0].Rows[j]["nMarketSegmentId"].ToString() && strToken == dSetTemp.Tables[0].Rows[j]["nToken"].ToString())
                                    {
                                        // The running best price for this ISIN starts from "0"
                                        // when none has been stored yet.
                                        if (dctLastTradePrice.ContainsKey(strISIN))
                                            strLastPrice = dctLastTradePrice[strISIN].ToString();
                                        else
                                            strLastPrice = "0";

                                        // The raw feed price goes through
                                        // CommonMethods.ConvertToRe along with the row's segment
                                        // and decimal locator before it is compared.
                                        strLTP = CommonMethods.ConvertToRe(dSetTemp.Tables[0].Rows[j]["nLastTradedPrice"].ToString(),
                        Convert.ToInt32(dSetTemp.Tables[0].Rows[j]["nMarketSegmentId"]), dSetTemp.Tables[0].Rows[j]["nDecimalLocator"].ToString());

                                        // Only a strictly higher price replaces the stored one.
                                        // For example, 245.50 on one exchange and 245.75 on
                                        // another leave 245.75. A converted price of 0 or less is
                                        // never stored.
                                        if (Convert.ToDouble(strLTP) > Convert.ToDouble(strLastPrice))
                                        {
                                            if (!dctLastTradePrice.ContainsKey(strISIN))
                                                dctLastTradePrice.Add(strISIN, strLTP);
                                            else
                                                dctLastTradePrice[strISIN] = strLTP;
                                        }
                                        break;

                                    }
                                }
                            }
                        }

                        // This second pass repeats the same matching for the close price,
                        // collecting the highest converted nClose per ISIN into dctClosePrice.
                        foreach (string strISIN in dctTopBid.Keys)
                        {
                            string[] arrToken = dctTopBid[strISIN].Split("|".ToCharArray());
                            foreach (string strTocken in arrToken)
                            {
                                arrTocken = strTocken.Split("$".ToCharArray());
                                strToken = arrTocken[0].ToString();
                                strMarketSegmentId = arrTocken[1].ToString();

                                for (int j = 0; j < dSetTemp.Tables[0].Rows.Count; j++)
                                {
                                    if (strMarketSegmentId == dSetTemp.Tables[0].Rows[j]["nMarketSegmentId"].ToString() && strToken == dSetTemp.Tables[0].Rows[j]["nToken"].ToString())
                                    {
                                        if (dctClosePrice.ContainsKey(strISIN))
                                            strClosePrice = dctClosePrice[strISIN].ToString();
                                        else
                                            strClosePrice = "0";

                                        strCPrice = CommonMethods.ConvertToRe(dSetTemp.Tables[0].Rows[j]["nClose"].ToString(),
                        Convert.ToInt32(dSetTemp.Tables[0].Rows[j]["nMarketSegmentId"]), dSetTemp.Tables[0].Rows[j]["nDecimalLocator"].ToString());

                                        if (Convert.ToDouble(strCPrice) > Convert.ToDouble(strClosePrice))
                                        {
                                            if (!dctClosePrice.ContainsKey(strISIN))
                                                dctClosePrice.Add(strISIN, strCPrice);
                                            else
                                                dctClosePrice[strISIN] = strCPrice;
                                        }
                                        break;
                                    }
                                }
                            }
                        }

                        // These working values are reused across rows and reassigned before each
                        // use.
                        double nFreeQty = 0;
                        double nLTPAgain = 0;
                        double nDRQty = 0;
                        double nROD = 0;

                        // LTP and close price are written only to rows whose 5002 cell holds this
                        // ISIN. The value columns below, however, are recomputed for every row on
                        // each ISIN pass, using whatever LTP that row currently holds.
                        foreach (string isin in dctLastTradePrice.Keys)
                        {
                            for (int i = 0; i < dtTemplate.Rows.Count; i++)
                            {
                                if (isin == Convert.ToString(dtTemplate.Rows[i]["5002"]))
                                    dtTemplate.Rows[i][((int)MessageFields.sFldLastTradedPrice).ToString()] = dctLastTradePrice[isin];
                                if (isin == Convert.ToString(dtTemplate.Rows[i]["5002"]) && dctClosePrice.ContainsKey(isin))
                                    dtTemplate.Rows[i][((int)MessageFields.sFldPreClosePrice).ToString()] = dctClosePrice[isin];
                                if (!Convert.ToString(dtTemplate.Rows[i][((int)MessageFields.sFldLastTradedPrice).ToString()]).Contains("NA"))
                                    nLTPAgain = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[i][((int)MessageFields.sFldLastTradedPrice).ToString()]));
                                else
                                    nLTPAgain = 0;
                                // 5005, 5009 and 5017 are the DP, receivable and total free
                                // quantities mapped above. "NA" counts as 0.
                                if (!Convert.ToString(dtTemplate.Rows[i]["5005"]).Contains("NA"))
                                    nFreeQty = Convert.ToInt32(dtTemplate.Rows[i]["5005"]);
                                else
                                    nFreeQty = 0;
                                if (!Convert.ToString(dtTemplate.Rows[i]["5009"]).Contains("NA"))
                                    nDRQty = Convert.ToInt32(dtTemplate.Rows[i]["5009"]);
                                else
                                    nDRQty = 0;
                                if (!Convert.ToString(dtTemplate.Rows[i]["5017"]).Contains("NA"))
                                    nROD = Convert.ToInt32(dtTemplate.Rows[i]["5017"]);
                                else
                                    nROD = 0;
                                // Value equals LTP times free quantity. For example, LTP 200 and
                                // DP free 30 give 5006 = 6000.
                                dtTemplate.Rows[i]["5006"] = nLTPAgain * nFreeQty;
                                dtTemplate.Rows[i]["5010"] = nLTPAgain * nDRQty;
                                dtTemplate.Rows[i]["5018"] = nLTPAgain * nROD;
                            }
                        }

                        double nTemp2 = 0;
                        // For 10X versions, 5045 and 5046 are recomputed with the refreshed LTP.
                        // This runs only if column 5044 survived the earlier removals.
                        if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                        {
                            #region KMI_Starts//
                            if (dtTemplate.Columns.Contains("5044"))
                            {
                                for (int z =0; z < dtTemplate.Rows.Count; z++)
                                {
                                    int nScripCount = 0;
                                    int nReceivableRMSAgain = 0;
                                    int nFreeAgain = 0;
                                    // The quantities come from 5030 (pool), 5003 (DP available)
                                    // and 5007 (receivable available), the same terms used when
                                    // the row was first built.
                                    if (!Convert.ToString(dtTemplate.Rows[z]["5030"]).Contains("NA"))
                                        nScripCount = Convert.ToInt32(dtTemplate.Rows[z]["5030"]);

                                    if (!Convert.ToString(dtTemplate.Rows[z]["5003"]).Contains("NA"))
                                        nFreeAgain = Convert.ToInt32(dtTemplate.Rows[z]["5003"]);
                                    if (!Convert.ToString(dtTemplate.Rows[z]["5007"]).Contains("NA"))
                                        nReceivableRMSAgain = Convert.ToInt32(dtTemplate.Rows[z]["5007"]);
                                    // A buy average of "NA" is treated as 0 here, so 5046 then
                                    // equals the full value in 5045.
                                    if (!Convert.ToString(dtTemplate.Rows[z]["5043"]).Contains("NA"))
                                        nTemp2 = Convert.ToDouble(dtTemplate.Rows[z]["5043"].ToString());
                                    else
                                        nTemp2 = 0;
                                    if (!Convert.ToString(dtTemplate.Rows[z][((int)MessageFields.sFldLastTradedPrice).ToString()]).Contains("NA"))
                                        nLTPAgain = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[z][((int)MessageFields.sFldLastTradedPrice).ToString()]));
                                    else
                                        nLTPAgain = 0;
                                    dtTemplate.Rows[z]["5045"] = nLTPAgain * (nFreeAgain + nScripCount + nReceivableRMSAgain);
                                    dtTemplate.Rows[z]["5046"] = (nLTPAgain - nTemp2) * (nFreeAgain + nScripCount + nReceivableRMSAgain);
                                }
                            }
                            #endregion KMI_Ends//
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                // The template is edited in place, so after a logged failure it may already hold
                // added rows or have lost columns even though null is returned.
                ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
                return null;
            }
            // This returns the same DataTable instance the caller passed in, now filled.
            return dtTemplate;
        }
    }
}
