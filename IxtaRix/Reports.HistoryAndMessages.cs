/*
 * Builds display tables for trade history, order history, the SOR log book, broker and exchange
 * messages and client limits, and drives the RMS request made through the RMSQS queue. The history
 * methods define their own column sets, run a stored procedure, and copy each returned row into
 * that schema while deriving some cells, such as scrip descriptions, order numbers, price formats,
 * Misc codes, SOR flags and reasons. Most table methods log and return null on failure, while
 * GetMaxSOROrderNo, GetMaxAlertNo and GetPeriodicites let the exception reach the caller.
 * GenerateRMSQSRequest skips queuing for an integrated manager. Otherwise it builds a transaction
 * ID, writes it with WriteRMSQSQueue, and polls CheckTransactionReqID until the ID is processed,
 * an error occurs or the poll count runs out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web;
using DaldeRel;
using LORVETRO.Constants;
using Newtonsoft.Json;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Copies each trade row into a table of string columns built here. A row that fails to
        /// convert is logged and skipped, so the report can be partial. Null is returned only when
        /// building the table or running the query throws.
        /// </summary>
        public static DataTable GetTradeHistory(string strODINConnection, int intMktSegmentId, DateTime dtFromDate, DateTime dtToDate, string strUserId, string strGroupId, string strSymbol)
        {
            DataTable dtTradeHis = null;
            try
            {
                dtTradeHis = new DataTable();
                dtTradeHis.Columns.Add("Date & Time", typeof(string));
                dtTradeHis.Columns.Add("Tr.No.", typeof(string));
                dtTradeHis.Columns.Add("nSegmentId", typeof(string));
                dtTradeHis.Columns.Add("Scrip Description", typeof(string));
                dtTradeHis.Columns.Add("Symbol", typeof(string));
                dtTradeHis.Columns.Add("Series", typeof(string));
                dtTradeHis.Columns.Add("Exp.Date", typeof(string));
                dtTradeHis.Columns.Add("Str.Price", typeof(string));
                dtTradeHis.Columns.Add("Opt.Type", typeof(string));
                dtTradeHis.Columns.Add("Instru.Name", typeof(string));
                dtTradeHis.Columns.Add("Token", typeof(string));
                dtTradeHis.Columns.Add("Type", typeof(string));
                dtTradeHis.Columns.Add("Ex.Ord.No.", typeof(string));
                dtTradeHis.Columns.Add("Ord.No.", typeof(string));
                dtTradeHis.Columns.Add("B/S", typeof(string));
                dtTradeHis.Columns.Add("Qty.", typeof(string));
                dtTradeHis.Columns.Add("Price", typeof(string));
                dtTradeHis.Columns.Add("Product Type", typeof(string));
                dtTradeHis.Columns.Add("Settlor", typeof(string));
                dtTradeHis.Columns.Add("Misc", typeof(string));
                dtTradeHis.Columns.Add("nMarket", typeof(string));
                dtTradeHis.Columns.Add("nOrderType", typeof(string));
                dtTradeHis.Columns.Add("SpreadSymbol", typeof(string));
                dtTradeHis.Columns.Add("SpreadPrice", typeof(string));
                dtTradeHis.Columns.Add("Spread", typeof(string));
                dtTradeHis.Columns.Add("LegIndicator", typeof(string));
                dtTradeHis.Columns.Add("nDecLocator", typeof(string));
                // The SORID and Order From columns exist only when CONST_SOR_ALLOWED is "ON". The
                // per-row code that fills them checks the same setting, so the two checks must
                // change together or writing a row will fail.
                if (ConfigManager.CONST_SOR_ALLOWED == "ON")
                {
                    dtTradeHis.Columns.Add("SORID", typeof(string));
                    dtTradeHis.Columns.Add("Order From", typeof(string));
                }

                dtTradeHis.Columns.Add("Mapping Id", typeof(string));

                Database dbODINConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);
                DbCommand dbcmd = null;
                DataSet ds = null;
                DataTable dtTemp = null;
                // Arguments are positional and must match the procedure's parameter order. The
                // fifth argument is fixed at "A".
                dbcmd = dbODINConnection.GetStoredProcCommand("stp_GetTradeHistory", intMktSegmentId, dtFromDate, dtToDate, strUserId, "A",strGroupId, strSymbol);
                // A timeout of 0 lets the history query run without a time limit.
                dbcmd.CommandTimeout = 0;

                ds = dbODINConnection.ExecuteDataSet(dbcmd);

                // If the query returns no table, Tables[0] throws and the whole method returns
                // null.
                dtTemp = ds.Tables[0];
                if (dtTemp != null)
                {
                    if (dtTemp.Rows.Count > 0)
                    {

                        foreach (DataRow row in dtTemp.Rows)
                        {
                            // This try is per row, so a bad value in one trade skips only that
                            // trade, and the loop continues with the next one.
                            try
                            {
                                DataRow traderow = dtTradeHis.NewRow();

                                // The decimal locator defaults to 100. It is replaced by the row's
                                // nDecimalLocator only when that column exists and the value is
                                // neither "0" nor empty. For example, "10000" gives 10000, while
                                // "0" or DBNull, which Convert.ToString turns into "", keeps 100.
                                // A non-numeric value throws, and the row is skipped.
                                int intDecimalLocator = 100;
                                if (dtTemp.Columns.Contains("nDecimalLocator"))
                                {
                                    if (Convert.ToString(row["nDecimalLocator"]) != "0")
                                        intDecimalLocator = Convert.ToString(row["nDecimalLocator"]) != string.Empty ? Convert.ToInt32(row["nDecimalLocator"].ToString()) : 100;
                                }

                                traderow["Date & Time"] = row["dtTradedTime"];
                                // The segment id is converted back from its mapped form before
                                // every comparison below. For BFO, MFO, CDX and NCX, Tr.No. comes
                                // from nTradedOrderNumber and Ex.Ord.No. from nOrderNumber. For
                                // other segments, Tr.No. comes from nTradeNumber and Ex.Ord.No.
                                // from nTradedOrderNumber.
                                int intMapSegmetId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(row["nMarketSegmentId"]));
                                if (intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.BFO || intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.MFO || intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.CDX || intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.NCX)
                                    traderow["Tr.No."] = row["nTradedOrderNumber"];
                                else
                                    traderow["Tr.No."] = row["nTradeNumber"];
                                traderow["nSegmentId"] = intMapSegmetId;
                                // The Scrip object is used only to build the description text.
                                // FormatScripDescTH is called with false here, while the order
                                // history passes true.
                                Scrip objScrip = new Scrip();
                                objScrip.MarketSegmentId = intMapSegmetId;
                                objScrip.TokenNo = Convert.ToInt32(row["nToken"]);
                                objScrip.InstrumentName = row["sInstrumentName"].ToString();
                                objScrip.Symbol = row["sSymbol"].ToString();
                                objScrip.Series = row["sSeries"].ToString();
                                objScrip.ExpiryDate = row["dtExpiryDate"].ToString();
                                objScrip.StrikePrice = row["StrikePrice"].ToString();
                                objScrip.OptionType = row["sOptionType"].ToString();
                                objScrip.DecimalLocator = intDecimalLocator.ToString();
                                traderow["Scrip Description"] = CommonMethods.FormatScripDescTH(objScrip, false);
                                traderow["Symbol"] = row["sSymbol"];
                                traderow["Series"] = row["sSeries"];
                                traderow["Exp.Date"] = row["dtExpiryDate"];
                                traderow["Str.Price"] = row["StrikePrice"];
                                traderow["Opt.Type"] = row["sOptionType"];
                                traderow["Instru.Name"] = row["sInstrumentName"];
                                traderow["Token"] = row["nToken"];
                                traderow["Type"] = row["Type"];
                                if (intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.BFO || intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.MFO || intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.CDX || intMapSegmetId == (int)ExchangeDetails.ExchangeSegment.NCX)
                                    traderow["Ex.Ord.No."] = row["nOrderNumber"];
                                else
                                    traderow["Ex.Ord.No."] = row["nTradedOrderNumber"].ToString(); ;
                                // Ord.No. is filled from sAccountCode, not from an order-number
                                // column.
                                traderow["Ord.No."] = row["sAccountCode"];
                                traderow["B/S"] = row["sBuyOrSell"];
                                traderow["Qty."] = row["nOriginalQuantity"];
                                string strPrice = CommonMethods.GetPriceFormatter(intDecimalLocator.ToString(), intMapSegmetId);
                                traderow["Price"] = Convert.ToDouble(row["Price"]).ToString(strPrice); ;
                                traderow["Product Type"] = row["sProductType"];
                                traderow["Settlor"] = row["Settlor"];
                                traderow["Misc"] = row["nPreMarket"];
                                traderow["nMarket"] = row["nMarket"];
                                // nOrderType is optional, and the cell stays DBNull when the
                                // procedure does not return that column.
                                if (dtTemp.Columns.Contains("nOrderType"))
                                    traderow["nOrderType"] = row["nOrderType"];
                                traderow["nDecLocator"] = row["nDecimalLocator"];
                                // A leg indicator of "3" marks a spread-contract row. Only those
                                // rows carry the spread symbol and price, and all other rows get
                                // empty strings.
                                if (row["nLegIndicator"].ToString() == "3")
                                {
                                    traderow["SpreadSymbol"] = row["sSpreadSymbol"];
                                    traderow["SpreadPrice"] = row["nSpreadPrice"];
                                    traderow["Spread"] = "Spread Contract";
                                }
                                else
                                {
                                    traderow["SpreadSymbol"] = string.Empty;
                                    traderow["SpreadPrice"] = string.Empty;
                                    traderow["Spread"] = string.Empty;
                                }

                                //To check whether the trade is preopen market order.
                                if (row["nPreMarket"].ToString().Trim() == "1" && row["nMarket"].ToString().Trim() == "1")
                                    traderow["Misc"] = 2;
                                else if (row["nPreMarket"].ToString().Trim() == "1" && row["nMarket"].ToString().Trim() == "0")
                                    traderow["Misc"] = 1;
                                else if (dtTemp.Columns.Contains("nOrderType"))
                                {
                                    if (row["nPreMarket"].ToString().Trim() == "0" && row["nOrderType"].ToString().Trim() == "12" && row["nMarket"].ToString().Trim() == "0")
                                        traderow["Misc"] = 3;
                                    else if (row["nPreMarket"].ToString().Trim() == "0" && row["nOrderType"].ToString().Trim() == "12" && row["nMarket"].ToString().Trim() == "1")
                                        traderow["Misc"] = 4;
                                }

                                // Order From is "SOR", with SORID taken from nSecondLegPrice, only
                                // when the leg indicator is not 3, 4, 5 or 6, the nSecondLegPrice
                                // column exists with a value other than "0", and the product type
                                // is not "MP". Every other case gives "NORMAL" with an empty
                                // SORID.
                                if (ConfigManager.CONST_SOR_ALLOWED == "ON") //This is to check whether the order is generated through SOR route or NORMAL.
                                {
                                    if (row["nLegIndicator"].ToString() == "3")
                                    {
                                        traderow["SORID"] = string.Empty;
                                        traderow["Order From"] = "NORMAL";
                                    }
                                    else
                                    {
                                        if (row.Table.Columns.Contains("nSecondLegPrice"))
                                        {
                                            if (row["nSecondLegPrice"].ToString() != "0" && (row["nLegIndicator"].ToString() != "4" && row["nLegIndicator"].ToString() != "5" && row["nLegIndicator"].ToString() != "6"))
                                            {
                                                if (row["sProductType"].ToString() != "MP")
                                                {
                                                    traderow["SORID"] = row["nSecondLegPrice"];
                                                    traderow["Order From"] = "SOR";
                                                }
                                                else
                                                {
                                                    traderow["SORID"] = string.Empty;
                                                    traderow["Order From"] = "NORMAL";
                                                }
                                            }
                                            else
                                            {
                                                traderow["SORID"] = string.Empty;
                                                traderow["Order From"] = "NORMAL";
                                            }
                                        }
                                        else
                                        {
                                            traderow["SORID"] = string.Empty;
                                            traderow["Order From"] = "NORMAL";
                                        }
                                    }
                                }
                                
                                // A bracket order id of "0" is shown as blank. When the column is
                                // absent, the cell stays DBNull.
                                if (dtTemp.Columns.Contains("nBracketOrderId"))
                                    traderow["Mapping Id"] = Convert.ToString(row["nBracketOrderId"]) == "0" ? "" : row["nBracketOrderId"];


                                dtTradeHis.Rows.Add(traderow);
                                traderow = null;
                            }
                            catch (Exception ex)
                            {
                                // Only the message is logged. The failed row is never added, and
                                // the loop moves on to the next row.
                                ErrorLog.WriteLog("Reports.cs", "GetTradeHistory", ex.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetTradeHistory", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }

            return dtTradeHis;
        }

        /// <summary>
        /// Copies each order row from stp_GetOrderHistoryByClient into a table of string columns
        /// built here. There is no per-row try, so one row that fails to convert makes the whole
        /// method return null.
        /// </summary>
        public static DataTable GetOrderBookHistory(string strODINConnection, int intFromDate, int intToDate, string strUserId, string strGroupId, string strUserCode, string strSymbol, string strProduct, string strExch, string strIsSOR)
        {
            DataTable dtOrderBookTable = null;
            try
            {
                dtOrderBookTable = new DataTable();

                dtOrderBookTable.Columns.Add("Smart OrderID", typeof(string));
                dtOrderBookTable.Columns.Add("IOC", typeof(string));
                dtOrderBookTable.Columns.Add("GTC", typeof(string));
                dtOrderBookTable.Columns.Add("Day", typeof(string));
                dtOrderBookTable.Columns.Add("nMF", typeof(string));
                dtOrderBookTable.Columns.Add("nFrozen", typeof(string));
                dtOrderBookTable.Columns.Add("AccountCode", typeof(string));
                dtOrderBookTable.Columns.Add("Client Order No", typeof(string));
                dtOrderBookTable.Columns.Add("Instru.Name", typeof(string));
                dtOrderBookTable.Columns.Add("Exchange Code", typeof(string));
                dtOrderBookTable.Columns.Add("Symbol", typeof(string));
                dtOrderBookTable.Columns.Add("Series", typeof(string));
                dtOrderBookTable.Columns.Add("Exp.Date", typeof(string));
                dtOrderBookTable.Columns.Add("Str.Price", typeof(string));
                dtOrderBookTable.Columns.Add("Opt.Type", typeof(string));
                dtOrderBookTable.Columns.Add("nDecimalLocator", typeof(string));
                dtOrderBookTable.Columns.Add("Token", typeof(string));
                dtOrderBookTable.Columns.Add("nMarket", typeof(string));
                dtOrderBookTable.Columns.Add("Scrip Description", typeof(string));
                dtOrderBookTable.Columns.Add("Order Type", typeof(string));
                dtOrderBookTable.Columns.Add("B/S", typeof(string));
                dtOrderBookTable.Columns.Add("Pending Qty.", typeof(string));
                dtOrderBookTable.Columns.Add("Price", typeof(string));
                dtOrderBookTable.Columns.Add("Spread", typeof(string));
                dtOrderBookTable.Columns.Add("Total Qty.", typeof(string));
                dtOrderBookTable.Columns.Add("Misc", typeof(string));
                dtOrderBookTable.Columns.Add("Ex.Ord.No.", typeof(string));
                dtOrderBookTable.Columns.Add("Status", typeof(string));
                dtOrderBookTable.Columns.Add("Disc Qty", typeof(string));
                dtOrderBookTable.Columns.Add("nMatchedInd", typeof(string));
                dtOrderBookTable.Columns.Add("Good Till Days/Date", typeof(string));
                dtOrderBookTable.Columns.Add("Trigger Price", typeof(string));
                dtOrderBookTable.Columns.Add("Transaction Time", typeof(string));
                dtOrderBookTable.Columns.Add("Reason", typeof(string));
                dtOrderBookTable.Columns.Add("Product Type", typeof(string));
                dtOrderBookTable.Columns.Add("AMO ID", typeof(string));
                dtOrderBookTable.Columns.Add("sRemarks", typeof(string));
                dtOrderBookTable.Columns.Add("Initiated From", typeof(string));
                dtOrderBookTable.Columns.Add("Modified From", typeof(string));
                dtOrderBookTable.Columns.Add("Order From", typeof(string));
                dtOrderBookTable.Columns.Add("Settlor", typeof(string));
                dtOrderBookTable.Columns.Add("OrderTime", typeof(string));
                dtOrderBookTable.Columns.Add("FillOrKill", typeof(string));
                dtOrderBookTable.Columns.Add("nATO", typeof(string));
                dtOrderBookTable.Columns.Add("Validity", typeof(string));
                dtOrderBookTable.Columns.Add("Fill", typeof(string));
                dtOrderBookTable.Columns.Add("Private", typeof(string));



                // When the from and to values are equal, both are sent to the procedure as 0
                // instead of the single value.
                if (intFromDate == intToDate)
                {
                    intFromDate = 0;
                    intToDate = 0;
                }

                Database dbODINConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);
                DataTable dtTemp = null;
                // A product of "A" and an exchange of "ALL" are sent as database nulls, and other
                // values are passed as given. strIsSOR goes through Convert.ToInt32, where null
                // becomes 0 and non-numeric text throws, which gives a null result.
                dtTemp = dbODINConnection.ExecuteDataSet("stp_GetOrderHistoryByClient", strUserCode, strUserId, 0, "A", intFromDate, intToDate, 0, 0, strSymbol, strProduct == "A" ? DBNull.Value : (object)strProduct, strExch == "ALL" ? DBNull.Value : (object)strExch, Convert.ToInt32(strIsSOR)).Tables[0];

                foreach (DataRow row in dtTemp.Rows)
                {
                    DataRow orderRow = dtOrderBookTable.NewRow();
                    orderRow["Smart OrderID"] = row["nSecondLegPrice"];
                    orderRow["AccountCode"] = row["sAccountCode"];

                    /**
                    nTransactionTime is converted into Epoch and if there is a change in the trasnsaction time while converting to norma date,
                    the Client Order Number will be changed. Hence we are appending the datetime part of account code to client code seperarateley
                    instead of nTransactionTime
                    */
                    orderRow["Client Order No"] = row["sAccountCode"].ToString().Substring(0, row["sAccountCode"].ToString().Trim().Length - 2) + CommonMethods.ConvertToClientOrdDate(Convert.ToDouble(row["nTransactionTime"].ToString()));
                    // The description uses the segment id converted back from its mapped form,
                    // while the Exchange Code column further down keeps the raw nMarketSegmentId.
                    Scrip objScrip = new Scrip();
                    objScrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(row["nMarketSegmentId"]));
                    objScrip.TokenNo = Convert.ToInt32(row["nTokenNumber"]);
                    objScrip.InstrumentName = row["sInstrumentName"].ToString();
                    objScrip.Symbol = row["sSymbol"].ToString();
                    objScrip.Series = row["sSeries"].ToString();
                    objScrip.ExpiryDate = row["nExpiryDate"].ToString();
                    objScrip.StrikePrice = row["nStrikePrice"].ToString();
                    objScrip.OptionType = row["sOptionType"].ToString();
                    orderRow["Scrip Description"] = CommonMethods.FormatScripDescTH(objScrip, true);
                    orderRow["IOC"] = row["nIOC"];
                    orderRow["GTC"] = row["nGTC"];
                    orderRow["Day"] = row["nDay"];
                    orderRow["nMF"] = row["nMF"];
                    // nFrozen is optional, and the cell stays DBNull when the column is absent.
                    if (dtTemp.Columns.Contains("nFrozen"))
                        orderRow["nFrozen"] = row["nFrozen"];
                    // strMF falls back to "0" when the nMF column is missing or reading it throws,
                    // and it replaces the nMF value copied just above.
                    string strMF = "0";
                    try
                    {
                        if (dtTemp.Columns.Contains("nMF"))
                            strMF = row["nMF"].ToString();

                    }
                    catch (Exception)
                    {

                        strMF = "0";
                    }

                    orderRow["nMF"] = strMF;
                    orderRow["Exchange Code"] = row["nMarketSegmentId"];
                    orderRow["Symbol"] = row["sSymbol"];
                    orderRow["Series"] = row["sSeries"];
                    orderRow["Exp.Date"] = row["nExpiryDate"];
                    orderRow["Str.Price"] = row["nStrikePrice"];
                    orderRow["Opt.Type"] = row["sOptionType"];
                    orderRow["Instru.Name"] = row["sInstrumentName"];
                    orderRow["Token"] = row["nTokenNumber"];
                    orderRow["nMarket"] = row["nMarket"];
                    orderRow["Order Type"] = row["nOrderType"];
                    orderRow["B/S"] = row["nBuyOrSell"];
                    orderRow["Pending Qty."] = row["nTotalQuantityRemaining"];
                    orderRow["Price"] = row["nPrice"];
                    orderRow["Spread"] = row["nLegIndicator"];
                    orderRow["Total Qty."] = row["nTotalQuantity"];
                    orderRow["Misc"] = row["nPreMarket"];
                    orderRow["Ex.Ord.No."] = row["nOrderNumber"];
                    orderRow["Status"] = row["nMessageCode"];
                    orderRow["Disc Qty"] = row["nDisclosedQuantity"];
                    // Validity and Good Till Days/Date are both filled from nGoodTillDays.
                    orderRow["Validity"] = row["nGoodTillDays"];
                    orderRow["Good Till Days/Date"] = row["nGoodTillDays"];
                    orderRow["Trigger Price"] = row["nTriggerPrice"];
                    orderRow["Transaction Time"] = row["nTransactionTime"];

                    // Reason is left blank when it equals the exchange reply text, which is
                    // compared untrimmed and only if that column exists. It is also blank when,
                    // after trimming, it equals the client code or is "-1". Any other
                    // sReasonString is copied as is.
                    if (dtTemp.Columns.Contains("sExchangeReplyText") && Convert.ToString(row["sReasonString"]) == Convert.ToString(row["sExchangeReplyText"]))
                    {
                        orderRow["Reason"] = "";
                    }
                    else if (row["sReasonString"].ToString().Trim() == row["sClientCode"].ToString().Trim() || row["sReasonString"].ToString().Trim() == "-1")
                    {
                        orderRow["Reason"] = "";
                    }
                    else
                    {
                        orderRow["Reason"] = row["sReasonString"];
                    }
                    orderRow["Product Type"] = row["nProductType"];
                    orderRow["AMO ID"] = row["sAmoID"];
                    // Initiated From, Modified From, Order From and, further down, Fill are always
                    // empty in this report.
                    orderRow["Initiated From"] = "";
                    orderRow["Modified From"] = "";
                    orderRow["Order From"] = "";
                    orderRow["Settlor"] = row["sParticipantCode"];
                    orderRow["sRemarks"] = row["sRemarks"];
                    orderRow["OrderTime"] = row["nTimeStamp"];
                    orderRow["FillOrKill"] = row["nAON"];
                    orderRow["nDecimalLocator"] = row["nDecimalLocator"];
                    orderRow["nMatchedInd"] = row["nMatchedInd"];
                    if (dtTemp.Columns.Contains("nATO"))
                        orderRow["nATO"] = row["nATO"];
                    orderRow["Fill"] = "";
                    orderRow["Private"] = row["nAlgoFlag"];  //To check whether the order is Algo exectuted or User placed.
                    dtOrderBookTable.Rows.Add(orderRow);
                    orderRow = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetOrderBookHistory", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }

            return dtOrderBookTable;
        }

        /// <summary>
        /// Returns the scalar from stp_GetMaxSOROrderNumberLanteTor as an int. A null scalar
        /// converts to 0, while a DBNull scalar makes Convert.ToInt32 throw. Exceptions are
        /// rethrown to the caller, not logged.
        /// </summary>
        public static int GetMaxSOROrderNo(string userCode, string strOCTranConnection)
        {
            int intOrderNo = 0;

            try
            {
                Database dbOCTranConnection = DatabaseFactory.CreateDatabase(strOCTranConnection, true);
                // The day argument is the entry at index 3 of DateTime.Now.GetDateTimeFormats().
                // Its text depends on the current culture, so the stored procedure must accept
                // that culture's format.
                string strDay = Convert.ToString(DateTime.Now.GetDateTimeFormats()[3]);

                object objResult = dbOCTranConnection.ExecuteScalar("stp_GetMaxSOROrderNumberLanteTor", userCode, strDay);
                intOrderNo = Convert.ToInt32(objResult);

            }
            catch
            {
                throw;
            }
            return intOrderNo;
        }

        /// <summary>
        /// Follows the same steps as GetMaxSOROrderNo, but runs stp_GetMaxAlertNumberLanteTor on
        /// the connection named by strODINConnection. It has the same culture-dependent day string,
        /// and errors also reach the caller.
        /// </summary>
        public static int GetMaxAlertNo(string userCode, string strODINConnection)
        {
            int intOrderNo = 0;

            try
            {
                Database dbOCTranConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);
                string strDay = Convert.ToString(DateTime.Now.GetDateTimeFormats()[3]);

                object objResult = dbOCTranConnection.ExecuteScalar("stp_GetMaxAlertNumberLanteTor", userCode, strDay);
                intOrderNo = Convert.ToInt32(objResult);

            }
            catch
            {
                throw;
            }
            return intOrderNo;
        }

        /// <summary>
        /// Copies each row from stp_GetSORLogBook into a table of string columns built here, and
        /// blanks out the side of an exchange that has no order. Any conversion error returns null
        /// for the whole log.
        /// </summary>
        public static DataTable GetSORLogBook(string strOCConnectionString, string strUserCode)
        {
            DataTable dtSOR = null;
            try
            {
                dtSOR = new DataTable();
                dtSOR.Columns.Add("SORID", typeof(string));
                dtSOR.Columns.Add("NSEToken", typeof(string));
                dtSOR.Columns.Add("NSE Order Qty", typeof(string));
                dtSOR.Columns.Add("NSE Order Price", typeof(string));
                dtSOR.Columns.Add("NSE LUT", typeof(string));
                dtSOR.Columns.Add("NSE Client OrderNo", typeof(string));
                dtSOR.Columns.Add("BSEToken", typeof(string));
                dtSOR.Columns.Add("BSE Order Qty", typeof(string));
                dtSOR.Columns.Add("BSE Order Price", typeof(string));
                dtSOR.Columns.Add("BSE LUT", typeof(string));
                dtSOR.Columns.Add("BSE Client OrderNo", typeof(string));
                dtSOR.Columns.Add("Order Entry Time", typeof(string));
                dtSOR.Columns.Add("BuySell", typeof(string));
                dtSOR.Columns.Add("Order Quantity", typeof(string));
                dtSOR.Columns.Add("Order Price", typeof(string));
                dtSOR.Columns.Add("Combined Qty", typeof(string));
                dtSOR.Columns.Add("Combined WAP", typeof(string));
                dtSOR.Columns.Add("Preferred Exchange", typeof(string));
                dtSOR.Columns.Add("SOR Log Depth", typeof(string));

                Database dbOCConnection = DatabaseFactory.CreateDatabase(strOCConnectionString, true);

                DataTable dtSORLog = dbOCConnection.ExecuteDataSet("stp_GetSORLogBook", strUserCode).Tables[0];
                foreach (DataRow row in dtSORLog.Rows)
                {
                    DataRow sorrow = dtSOR.NewRow();
                    sorrow["SORID"] = row["SORID"];
                    // When NSEOrderQty is "0", every NSE cell is blanked. Otherwise the NSE values
                    // are copied, except that the LUT is blanked when its text is exactly
                    // "01-Jan-1980 000000".
                    if (row["NSEOrderQty"].ToString() == "0")
                    {
                        sorrow["NSEToken"] = "";
                        sorrow["NSE Client OrderNo"] = "";
                        sorrow["NSE Order Qty"] = "";
                        sorrow["NSE Order Price"] = "";
                        sorrow["NSE LUT"] = "";
                    }
                    else
                    {
                        sorrow["NSEToken"] = row["NSEToken"];
                        sorrow["NSE Client OrderNo"] = row["NSEOrderNumber"];
                        sorrow["NSE Order Qty"] = row["NSEOrderQty"];
                        sorrow["NSE Order Price"] = row["NSEOrderPrice"];
                        if (row["NSELUT"].ToString() == "01-Jan-1980 000000")
                        {
                            sorrow["NSE LUT"] = "";
                        }
                        else
                            sorrow["NSE LUT"] = row["NSELUT"];
                    }

                    // The BSE side follows the same rules as the NSE side: a quantity of "0"
                    // blanks every BSE cell, and the exact text "01-Jan-1980 000000" blanks only
                    // the LUT.
                    if (row["BSEOrderQty"].ToString() == "0")
                    {
                        sorrow["BSEToken"] = "";
                        sorrow["BSE Client OrderNo"] = "";
                        sorrow["BSE Order Qty"] = "";
                        sorrow["BSE Order Price"] = "";
                        sorrow["BSE LUT"] = "";
                    }
                    else
                    {
                        sorrow["BSEToken"] = row["BSEToken"];
                        sorrow["BSE Client OrderNo"] = row["BSEOrderNumber"];
                        sorrow["BSE Order Qty"] = row["BSEOrderQty"];
                        sorrow["BSE Order Price"] = row["BSEOrderPrice"];
                        if (row["BSELUT"].ToString() == "01-Jan-1980 000000")
                        {
                            sorrow["BSE LUT"] = "";
                        }
                        else
                            sorrow["BSE LUT"] = row["BSELUT"];

                    }

                    // The entry time is parsed and written back using the current culture's
                    // default date-time format. A DBNull or unparsable value throws, and the
                    // method returns null.
                    sorrow["Order Entry Time"] = (Convert.ToDateTime(row["OrderEntryTime"])).ToString();
                    sorrow["BuySell"] = row["BuySell"];
                    sorrow["Order Quantity"] = row["OrderQuantity"];
                    sorrow["Order Price"] = row["OrderPrice"];
                    sorrow["Combined Qty"] = row["CombinedQty"];
                    sorrow["Combined WAP"] = row["CombinedWAP"];
                    sorrow["Preferred Exchange"] = row["PreferredExch"];
                    sorrow["SOR Log Depth"] = row["SORLogDepth"];

                    dtSOR.Rows.Add(sorrow);
                    sorrow = null;

                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetSORLogBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }

            return dtSOR;
        }

        public static DataTable GetBrokerMessages(string strODINConnection, string strUserId, string strGroupId)
        {
            DataTable dtMessages = null;

            try
            {
                Database dbODINConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Arguments are positional: user id, 0, group id, 0, 0.
                dtMessages = dbODINConnection.ExecuteDataSet("stp_GetAdminMessages", strUserId, 0, strGroupId, 0, 0).Tables[0];

                // Each SendMsgTime is rewritten by ConvertDateFromUTC with the offset argument
                // 19800 and the format dd/MM/yyyy HH:mm. This has to happen before the column is
                // renamed, because the loop looks it up by its original name.
                for (int cntRow = 0; cntRow < dtMessages.Rows.Count; cntRow++)
                {
                    dtMessages.Rows[cntRow]["SendMsgTime"] = CommonMethods.ConvertDateFromUTC(Convert.ToString(dtMessages.Rows[cntRow]["SendMsgTime"]), Convert.ToDouble(19800), "dd/MM/yyyy HH:mm");
                }

                // Columns.Remove throws when the column is absent, so the procedure must return
                // MsgSrNo and MsgType, or the method returns null.
                dtMessages.Columns.Remove("MsgSrNo");
                dtMessages.Columns["SendMsgTime"].ColumnName = "Date & Time";
                dtMessages.Columns["Message"].ColumnName = "Messages";
                dtMessages.Columns.Remove("MsgType");
                dtMessages.AcceptChanges();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetBrokerMessages", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }

            return dtMessages;

        }

        /// <summary>
        /// intFromiWin defaults to 0 and is passed through as the procedure's third argument. The
        /// SegmentId column is removed from the result and must therefore be present.
        /// </summary>
        public static DataTable GetExchangeMessages(string strOCProfileConnection, int intMktSegmentId, int intHours, int intFromiWin = 0)
        {
            DataTable dtMessages = null;

            try
            {
                Database dbOCProfileConnection = DatabaseFactory.CreateDatabase(strOCProfileConnection, true);

                dtMessages = dbOCProfileConnection.ExecuteDataSet("stp_GetExchMessages", intMktSegmentId, intHours, intFromiWin).Tables[0];

                dtMessages.Columns.Remove("SegmentId");
                dtMessages.AcceptChanges();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetBrokerMessages", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }

            return dtMessages;

        }

        public static DataTable GetPeriodicites(string strODINConnection, string strUserId, string strGroupId)
        {
            DataTable dtPriodicites = null;

            try
            {
                Database dbODINConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);

                // The arguments include the character 'T' and the fixed values 1, 0, 0. The table
                // is returned unchanged.
                dtPriodicites = dbODINConnection.ExecuteDataSet("stp_GetClientLimits", strUserId, 'T', 1, 0, 0, strGroupId).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetPeriodicites", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Unlike most methods here, the exception is logged and then rethrown, so callers
                // must handle it.
                throw;
            }

            return dtPriodicites;

        }
        #region RMS Reports


        /// <summary>
        /// check whether given manager version for integrated manager list and checks for integrated for Trading B2 and RMS Active status
        /// </summary>
        /// <param name="strManagerVersion">eg:5.9.9.9.2</param>
        /// <returns>true/false</returns>
        private static bool CheckForIntegratedManager(string strManagerVersion)
        {
            // Returns true only when all three conditions hold: the version is in
            // MANAGER_VERSION_INTEGRATED_10X_LIST, INTEGRATED_MANAGER_B2 is "ON", and
            // RMS_ACTIVE_STATUS is "N". All comparisons are exact and case-sensitive.
            bool blnIntegratedManager = false;
            try
            {
                if (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) && ConfigManager.INTEGRATED_MANAGER_B2 == "ON" && ConfigManager.RMS_ACTIVE_STATUS == "N")
                    blnIntegratedManager = true;
            }
            catch (Exception exp)
            {
                throw exp;
            }

            return blnIntegratedManager;
        }

        /// <summary>
        /// Returns "Y" for an integrated manager, or when the queued request is confirmed within
        /// the poll count. It returns "N" when the queue write succeeded but the request was not
        /// confirmed. It returns an empty string when the dealer or group code is blank, the queue
        /// write failed, or an exception was caught before polling began, for example a null dealer
        /// code.
        /// </summary>
        public static string GenerateRMSQSRequest(string strODINConnection, string strUserId, string strGroupId, string strDealerCode, string strGroupCode, int intRMSRequestType, string strRMSQSPath, string strManagerVersion, string strManagerIp = "")
        {
            string strRequestStatus = string.Empty;
            try
            {

                if (CheckForIntegratedManager(strManagerVersion))
                {
                    strRequestStatus = "Y"; // no need to queue the request for an integrated manager
                }
                else
                {
                    // RMS_MESSAGE_CODE must fit in a short, because the message code field in the
                    // request is 2 bytes. A value that does not fit throws, and the result stays
                    // empty.
                    short shtRMSMsgCode = Convert.ToInt16(ConfigManager.RMS_MESSAGE_CODE);

                    // Both codes must be non-blank after trimming. Otherwise nothing is queued and
                    // the empty result is returned without any log entry.
                    if (!string.IsNullOrEmpty(strDealerCode.Trim()) && !string.IsNullOrEmpty(strGroupCode.Trim()))
                    {
                        // The transaction ID is the trimmed user id, the request type and a
                        // ddMMyyHHmmss time stamp, joined by hyphens. For example, user "U1" with
                        // type 3 gives "U1-3-" followed by 12 digits. The same string is written
                        // to the queue and then polled for.
                        string strTxnReqId = strUserId.Trim() + "-" + intRMSRequestType.ToString() + "-" + System.DateTime.Now.ToString("ddMMyyHHmmss");

                        if (!string.IsNullOrEmpty(strTxnReqId.Trim()))
                        {
                            string strQueueStatus = WriteRMSQSQueue(strUserId, strGroupId, strDealerCode, strGroupCode, shtRMSMsgCode, intRMSRequestType, strTxnReqId, strRMSQSPath, strManagerVersion, strManagerIp);
                            if (strQueueStatus == "Y")
                            {
                                // RMS_DBPOLL_COUNT is the maximum number of checks, each at least
                                // 500 ms apart. Zero or a negative value skips the loop, and the
                                // result is "N".
                                int intDBPollInterval = Convert.ToInt32(ConfigManager.RMS_DBPOLL_COUNT);

                                // The status is reset from empty to "N" here, so once the queue
                                // write has succeeded, running out of attempts reports "N" and not
                                // an empty string.
                                strRequestStatus = "N";

                                try
                                {
                                    for (int cntRow = 0; cntRow < intDBPollInterval; cntRow++)
                                    {
                                        string strCheckTxnReqId = CheckTransactionReqID(strODINConnection, strTxnReqId);
                                        // A database error ends polling at once and leaves "N". It
                                        // is logged here as well as inside CheckTransactionReqID.
                                        if (strCheckTxnReqId == "E")
                                        {
                                            ErrorLog.WriteLog("Reports.cs", "GenerateRMSQSRequest", "Error occurred");
                                            break;
                                        }
                                        else if (strCheckTxnReqId == "Y")
                                        {
                                            strRequestStatus = "Y";
                                            ErrorLog.WriteLog("Reports.cs", "GenerateRMSQSRequest", "Success :: User Id - " + strUserId + " :: Group Id - " + strGroupId + " :: User Code - " + strDealerCode + " :: Group Code - " + strGroupCode);
                                            break;
                                        }
                                        else
                                            strRequestStatus = "N";
                                    }

                                    // This is logged whenever polling ends without a "Y",
                                    // including after the error break above.
                                    if (strRequestStatus == "N")
                                        ErrorLog.WriteLog("Reports.cs", "GenerateRMSQSRequest", "No data found");
                                }
                                catch (Exception)
                                {
                                    throw;
                                }
                            }
                            else
                            {
                                ErrorLog.WriteLog("Reports.cs", "GenerateRMSQSRequest", "Error creating Queue");
                            }
                        }
                    }
                }

            }
            catch (Exception exp)
            {
                // Outer exceptions are logged and not rethrown, so the caller receives whatever
                // status had been set before the failure, usually an empty string.
                ErrorLog.WriteLog("Reports.cs", "GenerateRMSQSRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exp);
            }
            return strRequestStatus;
        }

        #endregion

    }
}
