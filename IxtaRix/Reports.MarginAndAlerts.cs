/*
 * Reads prices for single scrips from a market-watch feed and turns stored-procedure results from
 * back-office and risk databases into report DataTables for margin, collateral, credit-for-sale
 * and alert logs. It also builds a fixed 38-byte binary margin-report request and posts it to a
 * message queue. Price lookups wrap one Scrip in a collection, turn it into scrip XML and take the
 * first row MWProcess returns. Each method opens its own Database object from the connection name
 * it is given, and no state is shared between calls. Errors are handled per method: some rethrow,
 * some log and rethrow, and some log and then return null or a status string.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using DaldeRel;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Returns the last traded price of one scrip as trimmed text, or the close price when the
        /// last traded price reads "0". It returns an empty string when the feed has no row for the
        /// scrip. The market segment is taken from column index 1 of the first row of
        /// dtNetPosition, and the mapped segment from that row's "SegmentId" column. Any failure,
        /// such as an empty table or a non-numeric token, reaches the caller as an exception.
        /// </summary>
        public static string GetMTMForNetPosition(DataTable dtNetPosition, string strODINFeedConnection, string strSelToken, int iMappedSegmentID, string strDecLoc)
        {
            string strLTPrice = "";

            try
            {
                // The Scrip is filled from row 0 only, so dtNetPosition must hold at least one
                // row, or the indexer throws before any feed call is made.
                Scrip objScr = new Scrip();
                objScr.MarketSegmentId = Convert.ToInt32(dtNetPosition.Rows[0][1]);
                // strSelToken must parse as a 32-bit integer, or Convert.ToInt32 throws a
                // FormatException.
                objScr.TokenNo = Convert.ToInt32(strSelToken);
                objScr.MapMarketSegmentId = Convert.ToInt32(dtNetPosition.Rows[0]["SegmentId"]);

                DataRow drMarketWatch;

                // CreateScripXml works on a collection, so the single scrip is wrapped in one, and
                // the count passed along with it is 1.
                Collection<Scrip> scrips = new Collection<Scrip>();
                scrips.Add(objScr);
                string strNetPostionScripXml = CommonMethods.CreateScripXml(scrips, 1);
                DataSet dsMarketWatch = MWProcess.GetMWDataSet(strNetPostionScripXml, strODINFeedConnection);

                if (dsMarketWatch.Tables[0].Rows.Count > 0)
                    drMarketWatch = dsMarketWatch.Tables[0].Rows[0];
                else
                    drMarketWatch = null;


                if (drMarketWatch != null)
                {
                    // The price is read as text and trimmed, so the caller receives the feed's own
                    // formatting instead of a number.
                    strLTPrice = drMarketWatch["nLastTradedPrice"].ToString().Trim();

                    // The test is a string comparison, so only a value whose text is exactly "0"
                    // switches to nClose. A value rendered as "0.00", for example, is returned
                    // unchanged.
                    if (strLTPrice == "0")
                        strLTPrice = drMarketWatch["nClose"].ToString().Trim();
                }
                else
                    strLTPrice = "";
            }
            catch
            {
                // The bare throw passes the exception to the caller with its original stack trace.
                // Nothing is logged at this level.
                throw;
            }
            return strLTPrice;
        }


        /// <summary>
        /// Looks up the close price of one scrip for a stock view row. The exchange name in column
        /// "1" is turned into a numeric market segment, the token is added, and the scrip is
        /// queried through the same scrip-XML and market-watch path as GetMTMForNetPosition. Unlike
        /// that method, it always reads nClose and never the last traded price.
        /// </summary>
        public static string GetClosePrcForStockView(DataRow drStkView, string strODINFeedConnection, string strSelToken)
        {
            string strLTPrice = "";

            try
            {
                Scrip objScr = new Scrip();

                DataRow drMarketWatch;
                // Stays 0 when the exchange text matches none of the names below. The match is
                // exact and case-sensitive, so "nse" also leaves it at 0.
                int iSegmentId = 0;

                // Exchange name to segment id, for example "BSE" gives 3 and "DFM" gives 31.
                // Convert.ToString turns a DBNull cell into an empty string, which falls through
                // to 0.
                if (Convert.ToString(drStkView["1"]) == "NSE")
                    iSegmentId = 1;
                else if (Convert.ToString(drStkView["1"]) == "BSE")
                    iSegmentId = 3;
                else if (Convert.ToString(drStkView["1"]) == "MSE")
                    iSegmentId = 15;
                else if (Convert.ToString(drStkView["1"]) == "DSE")
                    iSegmentId = 17;
                else if (Convert.ToString(drStkView["1"]) == "NSEL")
                    iSegmentId = 9;
                else if (Convert.ToString(drStkView["1"]) == "DFM")
                    iSegmentId = 31;
                else if (Convert.ToString(drStkView["1"]) == "ADX")
                    iSegmentId = 32;


                objScr.MarketSegmentId = iSegmentId;
                objScr.TokenNo = Convert.ToInt32(strSelToken);
                // The mapped segment comes from CommonMethods using the text form of the segment
                // id chosen above, and the result is converted back to an int.
                objScr.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(iSegmentId.ToString()));

                Collection<Scrip> scrips = new Collection<Scrip>();
                scrips.Add(objScr);
                string strNetPostionScripXml = CommonMethods.CreateScripXml(scrips, 1);
                DataSet dsMarketWatch = MWProcess.GetMWDataSet(strNetPostionScripXml, strODINFeedConnection);

                // As in GetMTMForNetPosition, only the first market-watch row matters. An empty
                // result makes the method return an empty string.
                if (dsMarketWatch.Tables[0].Rows.Count > 0)
                    drMarketWatch = dsMarketWatch.Tables[0].Rows[0];
                else
                    drMarketWatch = null;

                if (drMarketWatch != null)
                {
                    // The close price is returned as trimmed text, whatever the last traded price
                    // is.
                    strLTPrice = drMarketWatch["nClose"].ToString().Trim();
                }
                else
                    strLTPrice = "";
            }
            catch
            {
                throw;
            }
            return strLTPrice;
        }


        /// <summary>
        /// Runs stp_GetBackOfficeData with no parameters and returns the whole DataSet it produces,
        /// with all of its tables. Exceptions are rethrown without logging.
        /// </summary>
        public static DataSet BindBackOfficeData(string strOCConnection)
        {
            DataSet dsClientMargin;

            try
            {
                Database dbOC = DatabaseFactory.CreateDatabase(strOCConnection, true);
                dsClientMargin = dbOC.ExecuteDataSet("stp_GetBackOfficeData");
            }
            catch
            {
                throw;
            }
            return dsClientMargin;
        }

        /// <summary>
        /// Returns the second result table (index 1) of stp_RMSBasedStockWatchAndFundsView for the
        /// given user and group. GetCreditForSaleBenefitReport reads index 2 of the same procedure.
        /// If the procedure yields fewer than two tables, the indexer throws, and the exception is
        /// logged and then rethrown.
        /// </summary>
        public static DataTable GetCollateralBenefitReport(string strODINConnection, string strUserId, string strGroupId)
        {
            DataTable dtCollBenefitReport = null;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtCollBenefitReport = dbODIN.ExecuteDataSet("stp_RMSBasedStockWatchAndFundsView", strUserId, strGroupId).Tables[1];
            }
            catch (Exception ex)
            {
                // The exception is logged before it is rethrown, so the caller still has to handle
                // it.
                ErrorLog.WriteLog("Reports.cs", "GetCollateralBenefitReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return dtCollBenefitReport;

        }

        /// <summary>
        /// Same collateral table as the three-argument overload, but the procedure is called with
        /// three more arguments: 0, the periodicity, and 0. Only the periodicity varies between
        /// calls.
        /// </summary>
        public static DataTable GetCollateralBenefitReport(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity)
        {
            DataTable dtCollBenefitReport = null;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtCollBenefitReport = dbODIN.ExecuteDataSet("stp_RMSBasedStockWatchAndFundsView", strUserId, strGroupId, 0, intPeriodicity, 0).Tables[1];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetCollateralBenefitReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return dtCollBenefitReport;

        }

        /// <summary>
        /// Returns the third result table (index 2) of stp_RMSBasedStockWatchAndFundsView. That is
        /// the same procedure call as GetCollateralBenefitReport, with a different table index, so
        /// both reports run the full procedure separately.
        /// </summary>
        public static DataTable GetCreditForSaleBenefitReport(string strODINConnection, string strUserId, string strGroupId)
        {

            DataTable dtCreditForSaleBenefitReport = null;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtCreditForSaleBenefitReport = dbODIN.ExecuteDataSet("stp_RMSBasedStockWatchAndFundsView", strUserId, strGroupId).Tables[2];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetCreditForSaleBenefitReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return dtCreditForSaleBenefitReport;
        }

        /// <summary>
        /// Periodicity overload of the credit-for-sale report. It passes 0, the periodicity and 0
        /// after user and group, as the collateral overload does, and reads table index 2.
        /// </summary>
        public static DataTable GetCreditForSaleBenefitReport(string strODINConnection, string strUserId, string strGroupId, long intPeriodicity)
        {

            DataTable dtCreditForSaleBenefitReport = null;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtCreditForSaleBenefitReport = dbODIN.ExecuteDataSet("stp_RMSBasedStockWatchAndFundsView", strUserId, strGroupId, 0, intPeriodicity, 0).Tables[2];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetCreditForSaleBenefitReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return dtCreditForSaleBenefitReport;
        }

        /// <summary>
        /// Queues a margin-report request and reports the outcome as text: "Y" when the queue write
        /// succeeded or when nOCType is 1, "N" when the write failed, and an empty string when the
        /// dealer or group code is blank or an exception occurs here. Callers must tell these three
        /// outcomes apart. The empty string does not mean failure of the queue itself.
        /// </summary>
        public static string GenerateRMSQSReqForMarginReport(string strODINConnection, string strUserId, string strGroupId,
          string strDealerCode, string strGroupCode, string strRMSQSPath, string strManagerVersion, int intReportType, int intRMSRequestType, long intMarketSegmentId, int nOCType = 0)
        {
            string strStatus = string.Empty;
            try
            {
                // When nOCType is 1, success is reported at once, and no configuration is read and
                // no message is queued.
                if (nOCType == 1)
                    return "Y";

                // The message code comes from configuration and must fit in a short. A missing or
                // out-of-range value throws, is logged below, and the method returns an empty
                // status.
                short intRMSMessageCode = Convert.ToInt16(ConfigManager.RMS_MESSAGE_CODE);

                // Both codes must be non-blank after trimming. A null dealer or group code makes
                // Trim throw, which is caught below and gives an empty status.
                if (!string.IsNullOrEmpty(strDealerCode.Trim()) && !string.IsNullOrEmpty(strGroupCode.Trim()))
                {
                    // The transaction id is the trimmed user id, a dash, the request type, a dash,
                    // and the local time as ddMMyyHHmmss. Two requests by the same user and type
                    // within one second therefore get the same id.
                    string strTranReqID = strUserId.Trim() + "-" + intRMSRequestType.ToString() + "-" + DateTime.Now.ToString("ddMMyyHHmmss");
                    if (!string.IsNullOrEmpty(strTranReqID.Trim()))
                    {
                        //writing to mqueue
                        string strMQRes = WriteRMSQSQueueMarginReport(strUserId, strGroupId, strDealerCode,
                            strGroupCode, intRMSMessageCode, intRMSRequestType, strTranReqID, strRMSQSPath, strManagerVersion, intReportType, intMarketSegmentId);
                        // The status is whatever the queue writer returned, "Y" or "N".
                        strStatus = strMQRes;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. The caller only sees the empty status.
                ErrorLog.WriteLog("Reports.cs", "GenerateRMSQSRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // strStatus starts as string.Empty, so every path that skips the writer returns an
            // empty string.
            return strStatus;
        }


        #region Write RMSQS Queue Margin Report Logic
        /// <summary>
        /// Builds a 38-byte request in a fresh zero-filled buffer and writes it to the queue at
        /// strRMSQSPath in binary format. It returns "Y" after the write call completes and "N" if
        /// anything throws. Numeric fields come from BitConverter and are therefore in the
        /// machine's byte order. Each field is copied at a fixed offset, and the running offset
        /// advances by a fixed width that does not depend on the array's length.
        /// </summary>
        private static string WriteRMSQSQueueMarginReport(string strUserId, string strGroupId, string strDealerCode,
          string strGroupCode, short intRMSMessageCode, int intRMSRequestType, string strTranReqID,
          string strRMSQSPath, string strManagerVersion, int intReportType, long intMarketSegmentId)
        {
            string strRes = "N";
            try
            {
                byte[] name;
                name = System.Text.ASCIIEncoding.ASCII.GetBytes("");
                byte[] lfiller;
                // filler
                lfiller = System.Text.ASCIIEncoding.ASCII.GetBytes("");
                byte[] nScripCode;
                // scrip code
                nScripCode = BitConverter.GetBytes(Convert.ToInt32(30423));
                byte[] DealerGroupFiller;
                // DealerGroupFiller
                DealerGroupFiller = System.Text.ASCIIEncoding.ASCII.GetBytes("");
                byte[] lFiller2;
                // filler
                lFiller2 = System.Text.ASCIIEncoding.ASCII.GetBytes("");
                byte[] lMessageLength;
                // message length
                lMessageLength = BitConverter.GetBytes(Convert.ToInt32(38));
                // 38 =0x0026
                byte[] lSegmentId;
                // segmentid
                lSegmentId = BitConverter.GetBytes(Convert.ToInt32(intMarketSegmentId));
                byte[] lTransactionCode;
                // dealer code
                lTransactionCode = System.Text.ASCIIEncoding.ASCII.GetBytes(strDealerCode);
                byte[] nTranMessage;
                // Report Type
                nTranMessage = BitConverter.GetBytes(Convert.ToInt32(intReportType));
                byte[] lFiller1;
                // lFiller1
                lFiller1 = BitConverter.GetBytes(Convert.ToInt32(-9));
                // Now copy all the fields to the Request buffer.
                byte[] bytRequest = new byte[38];
                // Start offsets in the buffer are: name 0, lfiller 4, scrip code 7, dealer group
                // filler 9, lFiller2 11, message length 20, segment id 22, dealer code 26, report
                // type 32, and lFiller1 34. The final offset is 38, the buffer size.
                int offset = 0;
                System.Buffer.BlockCopy(name, 0, bytRequest, offset, name.Length);
                offset = offset + 4;

                System.Buffer.BlockCopy(lfiller, 0, bytRequest, offset, lfiller.Length);
                offset = offset + 3;

                // The scrip code is copied as four bytes starting at offset 7.
                System.Buffer.BlockCopy(nScripCode, 0, bytRequest, offset, nScripCode.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(DealerGroupFiller, 0, bytRequest, offset, DealerGroupFiller.Length);
                offset = offset + 2; // deallergroupfiller

                System.Buffer.BlockCopy(lFiller2, 0, bytRequest, offset, lFiller2.Length);
                offset = offset + 9;

                // Nine bytes are skipped after offset 11, so the message length starts at offset
                // 20.
                System.Buffer.BlockCopy(lMessageLength, 0, bytRequest, offset, lMessageLength.Length);
                offset = offset + 2;

                System.Buffer.BlockCopy(lSegmentId, 0, bytRequest, offset, lSegmentId.Length);
                offset = offset + 4; // segmentid

                // The dealer code takes at most six bytes at offset 26. A shorter code leaves the
                // rest of its slot as zeros from the new buffer, and a longer one is cut to its
                // first six bytes.
                System.Buffer.BlockCopy(lTransactionCode, 0, bytRequest, offset, Math.Min(lTransactionCode.Length, 6));
                offset = offset + 6;

                System.Buffer.BlockCopy(nTranMessage, 0, bytRequest, offset, nTranMessage.Length);
                offset = offset + 2;

                // lFiller1 starts at offset 34, and its four bytes end exactly at the last index
                // of the 38-byte buffer, so the copy stays in range.
                System.Buffer.BlockCopy(lFiller1, 0, bytRequest, offset, lFiller1.Length);
                offset = offset + 4;
                // A new queue writer is created for every request, with the queue path, binary
                // format, a label and two numeric settings given here.
                MSMQHandler.QueueWriter objRMSQSQueueWrite = new MSMQHandler.QueueWriter(strRMSQSPath, MSMQHandler.QueueWriter.MessageFormat.Binary, "RMSQSRequestMsg", 80, 0);
                objRMSQSQueueWrite.WriteQueue(bytRequest);
                // "Y" is set only after WriteQueue returns without throwing.
                strRes = "Y";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "WriteRMSQSQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // The exception is logged and turned into "N" without being rethrown. The caller
                // gets the error only through the logged entry.
                strRes = "N";
            }
            return strRes;
        }


        #endregion

        /// <summary>
        /// Runs stp_RMSMarginQuery for one user, group and segment and copies the rows into a new
        /// table. The table shape depends on intReportType. Type 1 gives a per-scrip layout with a
        /// Scrip column. Any other value gives a segment layout that adds Total Limit and Net
        /// Available. Any exception is logged and the method returns null, so callers must check
        /// for null.
        /// </summary>
        public static DataTable GetMarginReport(string strODINConnection, string strUserId, string strGroupId, long intMarketSegmentId, int intReportType)
        {
            DataTable dtMarginQuery = null;
            DataTable dtMarginQuerySegment = null;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                DataTable dtModifiedMarginQuery;
                // Both branches call the procedure with the same arguments. Only the output
                // columns differ.
                if (intReportType == 1)
                {
                    dtMarginQuery = new DataTable();
                    dtMarginQuery.Columns.Add("Exchange", typeof(string));
                    dtMarginQuery.Columns.Add("Scrip", typeof(string));
                    dtMarginQuery.Columns.Add("Product type", typeof(string));
                    dtMarginQuery.Columns.Add("Utilized Margin", typeof(decimal));
                    dtMarginQuery.Columns.Add("Margin Utilized", typeof(decimal));
                    dtMarginQuery.Columns.Add("Exposure Margin", typeof(decimal));
                    dtMarginQuery.Columns.Add("Booked P & L", typeof(decimal));
                    dtMarginQuery.Columns.Add("MTM P & L", typeof(decimal));

                    // Only the first result table is used. The procedure gets the segment id and
                    // then 0, 0 as its trailing arguments.
                    dtModifiedMarginQuery = dbODIN.ExecuteDataSet("stp_RMSMarginQuery", strUserId, strGroupId, intMarketSegmentId, 0, 0).Tables[0];

                    DataRow dr;

                    DataRowCollection drMargin = dtModifiedMarginQuery.Rows;
                    foreach (DataRow dtModifieqQuery in drMargin)
                    {
                        dr = dtMarginQuery.NewRow();
                        dr["Exchange"] = dtModifieqQuery["Exchange"];
                        dr["Scrip"] = dtModifieqQuery["Scrip"];
                        // The raw product type is swapped for the display name that CommonMethods
                        // finds in its cache for that product type and exchange.
                        dr["Product type"] = CommonMethods.GetNewProductTypeNameFromCache(dtModifieqQuery["Product type"].ToString(), dtModifieqQuery["Exchange"].ToString());
                        dr["Utilized Margin"] = Convert.ToDouble(dtModifieqQuery["Margin Utilized"]) + Convert.ToDouble(dtModifieqQuery["Exposure Margin"]);
                        dr["Margin Utilized"] = dtModifieqQuery["Margin Utilized"];
                        dr["Exposure Margin"] = dtModifieqQuery["Exposure Margin"];
                        dr["Booked P & L"] = dtModifieqQuery["Booked P & L"];
                        dr["MTM P & L"] = dtModifieqQuery["MTM P & L"];
                        dtMarginQuery.Rows.Add(dr);
                        // Clearing dr does not affect the row already added to the table. The next
                        // iteration creates a new row anyway.
                        dr = null;
                    }

                }
                else
                {
                    // Segment layout. It has no Scrip column but adds Total Limit before the
                    // margin columns and Net Available at the end.
                    dtMarginQuerySegment = new DataTable();
                    dtMarginQuerySegment.Columns.Add("Exchange", typeof(string));
                    dtMarginQuerySegment.Columns.Add("Product type", typeof(string));
                    dtMarginQuerySegment.Columns.Add("Total Limit", typeof(decimal));
                    dtMarginQuerySegment.Columns.Add("Utilized Margin", typeof(decimal));
                    dtMarginQuerySegment.Columns.Add("Margin Utilized", typeof(decimal));
                    dtMarginQuerySegment.Columns.Add("Exposure Margin", typeof(decimal));
                    dtMarginQuerySegment.Columns.Add("Booked P & L", typeof(decimal));
                    dtMarginQuerySegment.Columns.Add("MTM P & L", typeof(decimal));
                    dtMarginQuerySegment.Columns.Add("Net Available", typeof(decimal));

                    // Same procedure call as the per-scrip branch. The source rows must also
                    // contain Total Limit and Net Available, or the column lookups throw and null
                    // is returned.
                    dtModifiedMarginQuery = dbODIN.ExecuteDataSet("stp_RMSMarginQuery", strUserId, strGroupId, intMarketSegmentId, 0, 0).Tables[0];
                    DataRow dr;

                    DataRowCollection drMargin = dtModifiedMarginQuery.Rows;
                    foreach (DataRow dtModifieqQuery in drMargin)
                    {
                        dr = dtMarginQuerySegment.NewRow();
                        dr["Exchange"] = dtModifieqQuery["Exchange"];
                        dr["Product type"] = CommonMethods.GetNewProductTypeNameFromCache(dtModifieqQuery["Product type"].ToString(), dtModifieqQuery["Exchange"].ToString());
                        dr["Total Limit"] = dtModifieqQuery["Total Limit"];
                        // Same sum as in the per-scrip branch: Margin Utilized plus Exposure
                        // Margin, stored in a decimal column.
                        dr["Utilized Margin"] = Convert.ToDouble(dtModifieqQuery["Margin Utilized"]) + Convert.ToDouble(dtModifieqQuery["Exposure Margin"]);
                        dr["Margin Utilized"] = dtModifieqQuery["Margin Utilized"];
                        dr["Exposure Margin"] = dtModifieqQuery["Exposure Margin"];
                        dr["Booked P & L"] = dtModifieqQuery["Booked P & L"];
                        dr["MTM P & L"] = dtModifieqQuery["MTM P & L"];
                        dr["Net Available"] = dtModifieqQuery["Net Available"];
                        dtMarginQuerySegment.Rows.Add(dr);
                        dr = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the collateral getters, this method swallows the exception after logging
                // it and returns null.
                ErrorLog.WriteLog("Reports.cs", "GetMarginReport", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            // Only the table built for the chosen report type is returned. The other variable
            // stays null.
            if (intReportType == 1)
                return dtMarginQuery;
            else
                return dtMarginQuerySegment;
        }

        /// <summary>
        /// Finds the display name of a product type in a mapping table. The old name is upper-cased
        /// and its single quotes are doubled, so a name such as "it's" gives the filter
        /// sDefaultProductType='IT''S'. The first match's sDescription is returned, and the
        /// original name is returned unchanged when nothing matches.
        /// </summary>
        private static String GetNewProductTypeName(string s_OldProdTypename, DataTable dtProdTypeNameMapping)
        {
            // Doubling single quotes keeps an apostrophe in the name from ending the string
            // literal in the Select filter expression.
            DataRow[] drProdTypeNameMapping = dtProdTypeNameMapping.Select("sDefaultProductType='" + s_OldProdTypename.ToUpper().Replace("'", "''") + "'");
            // With several matching rows, only the first one in Select's result order is used. The
            // as-cast gives null when sDescription is not a string, for example DBNull.
            if (drProdTypeNameMapping.Length > 0)
                return drProdTypeNameMapping[0]["sDescription"] as string;
            else
                return s_OldProdTypename;
        }

        /// <summary>
        /// Builds a two-row table of column ids and display names, with "SellOfStock" and "Value"
        /// as both id and name. The columns are added without a type, so they hold strings.
        /// </summary>
        public static DataTable GetStockListColumns()
        {
            DataTable dtStockListColumns = new DataTable();
            dtStockListColumns.Columns.Add("sColumnId");
            dtStockListColumns.Columns.Add("sColumnName");
            
            DataRow dr = dtStockListColumns.NewRow();
            dr["sColumnId"]     = "SellOfStock";
            dr["sColumnName"]   = "SellOfStock";

            DataRow dr2 = dtStockListColumns.NewRow();
            dr2["sColumnId"]    = "Value";
            dr2["sColumnName"]  = "Value";

            // The rows are added in this order, so "SellOfStock" always comes before "Value".
            dtStockListColumns.Rows.Add(dr);
            dtStockListColumns.Rows.Add(dr2);
            return dtStockListColumns;
        }

        /// <summary>
        /// Returns the first result table of stp_RMSMarginQuery, called with segment 0 and 1 in the
        /// fourth argument, whereas GetMarginReport passes 0 there. Errors are logged and rethrown.
        /// </summary>
        public static DataTable GetSegmentForMarginReport(string strODINConnection, string strUserId, string strGroupId)
        {
            DataTable dtMarginQuery = null;

            try
            {
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtMarginQuery = dbODIN.ExecuteDataSet("stp_RMSMarginQuery", strUserId, strGroupId, 0, 1, 0).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetPeriodicites", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return dtMarginQuery;
        }

        /// <summary>
        /// Builds an alert-log table whose columns are all strings and fills it from
        /// stp_GetAlertsLog, which is keyed by the user code. Each source row is mapped to the
        /// output columns one by one. The display columns "Scrip Description" and "Alert Condition"
        /// are set to empty strings and are not filled by this method. Any failure, including a
        /// missing source column, is logged, and the method then returns null.
        /// </summary>
        public static DataTable GetAlertsLog(string strODINConnection, string strUserId, string strGroupId, string strUserCode)
        {
            DataTable dtAlertsLog = null;
            try
            {
                // The schema is built before the database call, so a failed query still creates
                // this table, but the caller gets null instead.
                dtAlertsLog = new DataTable();
                dtAlertsLog.Columns.Add("MarketSegmentID", typeof(string));
                dtAlertsLog.Columns.Add("StrategyType", typeof(string));
                dtAlertsLog.Columns.Add("DealerCode", typeof(string));
                dtAlertsLog.Columns.Add("ProCli", typeof(string));
                dtAlertsLog.Columns.Add("Client", typeof(string));
                dtAlertsLog.Columns.Add("BaseToken", typeof(string));
                dtAlertsLog.Columns.Add("Remarks", typeof(string));
                dtAlertsLog.Columns.Add("pFiller2", typeof(string));
                dtAlertsLog.Columns.Add("pFiller3", typeof(string));
                dtAlertsLog.Columns.Add("pFiller4", typeof(string));
                dtAlertsLog.Columns.Add("lFiller1", typeof(string));
                dtAlertsLog.Columns.Add("lFiller2", typeof(string));
                dtAlertsLog.Columns.Add("lFiller3", typeof(string));
                dtAlertsLog.Columns.Add("lFiller4", typeof(string));
                dtAlertsLog.Columns.Add("nFiller1", typeof(string));
                dtAlertsLog.Columns.Add("nFiller2", typeof(string));
                dtAlertsLog.Columns.Add("nFiller3", typeof(string));
                dtAlertsLog.Columns.Add("nFiller4", typeof(string));
                dtAlertsLog.Columns.Add("Records", typeof(string));
                dtAlertsLog.Columns.Add("Param1", typeof(string));
                dtAlertsLog.Columns.Add("Operator", typeof(string));
                dtAlertsLog.Columns.Add("Param2", typeof(string));
                dtAlertsLog.Columns.Add("Val1", typeof(string));
                dtAlertsLog.Columns.Add("MessageBox", typeof(string));
                dtAlertsLog.Columns.Add("GTC", typeof(string));
                dtAlertsLog.Columns.Add("Triggered", typeof(string));
                // SetTime and "Set Time" are separate columns. The first is filled from nSetTime
                // and the second from SetTime, as are TriggeredTime and "Triggered Time".
                dtAlertsLog.Columns.Add("SetTime", typeof(string));
                dtAlertsLog.Columns.Add("LastModifiedTime", typeof(string));
                dtAlertsLog.Columns.Add("TriggeredTime", typeof(string));
                dtAlertsLog.Columns.Add("NoOfTimeTriggered", typeof(string));
                dtAlertsLog.Columns.Add("Token", typeof(string));
                dtAlertsLog.Columns.Add("AlertNumber", typeof(string));
                dtAlertsLog.Columns.Add("DaysUntilExpiration", typeof(string));
                dtAlertsLog.Columns.Add("Decimals", typeof(string));
                dtAlertsLog.Columns.Add("PriceFactor", typeof(string));
                dtAlertsLog.Columns.Add("CallPut", typeof(string));
                dtAlertsLog.Columns.Add("InstrumentName", typeof(string));
                dtAlertsLog.Columns.Add("Symbol", typeof(string));
                dtAlertsLog.Columns.Add("Series", typeof(string));
                dtAlertsLog.Columns.Add("ExpDate", typeof(string));
                dtAlertsLog.Columns.Add("StrikePrice", typeof(string));
                dtAlertsLog.Columns.Add("OptionType", typeof(string));
                dtAlertsLog.Columns.Add("CALevel", typeof(string));
                dtAlertsLog.Columns.Add("PrevOpen", typeof(string));
                dtAlertsLog.Columns.Add("PrevHigh", typeof(string));
                dtAlertsLog.Columns.Add("PrevLow", typeof(string));
                dtAlertsLog.Columns.Add("PrevClose", typeof(string));
                dtAlertsLog.Columns.Add("PrevVolume", typeof(string));
                dtAlertsLog.Columns.Add("PrevVal", typeof(string));
                dtAlertsLog.Columns.Add("FiftyTwoWkHigh", typeof(string));
                dtAlertsLog.Columns.Add("FiftyTwoWkLow", typeof(string));
                dtAlertsLog.Columns.Add("PrevOpenInterest", typeof(string));
                dtAlertsLog.Columns.Add("Scrip Description", typeof(string));
                dtAlertsLog.Columns.Add("Alert Condition", typeof(string));
                dtAlertsLog.Columns.Add("Triggered Time", typeof(string));
                dtAlertsLog.Columns.Add("Set Time", typeof(string));
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Only the first result table is read. Every column named in the loop below must
                // be present in it, or the indexer throws.
                DataTable dtAlertsLogNotTriggered = dbODIN.ExecuteDataSet("stp_GetAlertsLog", strUserCode).Tables[0];
                DataRow dr;
                DataRowCollection drAlertsLogNot = dtAlertsLogNotTriggered.Rows;
                // Values are assigned into string-typed columns, so each non-null value is stored
                // as text, and DBNull stays null in the output.
                foreach (DataRow drAlertsLog in drAlertsLogNot)
                {
                    dr = dtAlertsLog.NewRow();
                    dr["MarketSegmentID"] = drAlertsLog["nMarketSegmentId"];
                    dr["StrategyType"] = drAlertsLog["nStrategyType"];
                    dr["DealerCode"] = drAlertsLog["pDealerCode"];
                    dr["ProCli"] = drAlertsLog["nProCli"];
                    dr["Client"] = drAlertsLog["pClient"];
                    dr["BaseToken"] = drAlertsLog["nBaseToken"];
                    dr["Remarks"] = drAlertsLog["pRemarks"];
                    dr["pFiller2"] = drAlertsLog["pfiller2"];
                    dr["pFiller3"] = drAlertsLog["pfiller3"];
                    dr["pFiller4"] = drAlertsLog["pfiller4"];
                    dr["lFiller1"] = drAlertsLog["lfiller1"];
                    dr["lFiller2"] = drAlertsLog["lfiller2"];
                    dr["lFiller3"] = drAlertsLog["lfiller3"];
                    dr["lFiller4"] = drAlertsLog["lfiller4"];
                    dr["nFiller1"] = drAlertsLog["nfiller1"];
                    dr["nFiller2"] = drAlertsLog["nfiller2"];
                    dr["nFiller3"] = drAlertsLog["nfiller3"];
                    dr["nFiller4"] = drAlertsLog["nfiller4"];
                    dr["Records"] = drAlertsLog["nRecords"];
                    dr["Param1"] = drAlertsLog["bParam1"];
                    dr["Operator"] = drAlertsLog["bOperator"];
                    dr["Param2"] = drAlertsLog["bParam2"];
                    dr["Val1"] = drAlertsLog["fVal1"];
                    dr["MessageBox"] = drAlertsLog["nMessageBox"];
                    dr["GTC"] = drAlertsLog["nGTC"];
                    dr["Triggered"] = drAlertsLog["nTriggered"];
                    dr["SetTime"] = drAlertsLog["nSetTime"];
                    dr["LastModifiedTime"] = drAlertsLog["nLastModifiedTime"];
                    dr["TriggeredTime"] = drAlertsLog["nTriggeredTime"];
                    dr["NoOfTimeTriggered"] = drAlertsLog["nNoOfTimeTriggered"];
                    dr["Token"] = drAlertsLog["nToken"];
                    dr["AlertNumber"] = drAlertsLog["nAlertNumber"];
                    dr["DaysUntilExpiration"] = drAlertsLog["fDaysUntilExpiration"];
                    dr["Decimals"] = drAlertsLog["fDecimals"];
                    dr["PriceFactor"] = drAlertsLog["fPriceFactor"];
                    dr["CallPut"] = drAlertsLog["nAlertSecCallPut"];
                    dr["InstrumentName"] = drAlertsLog["pInstrumentName"];
                    dr["Symbol"] = drAlertsLog["pSymbol"];
                    dr["Series"] = drAlertsLog["pSeries"];
                    dr["ExpDate"] = drAlertsLog["nExpiryDate"];
                    dr["StrikePrice"] = drAlertsLog["nStrikePrice"];
                    dr["OptionType"] = drAlertsLog["pOptionType"];
                    dr["CALevel"] = drAlertsLog["nCALevel"];
                    dr["PrevOpen"] = drAlertsLog["fPrevOpen"];
                    dr["PrevHigh"] = drAlertsLog["fPrevHigh"];
                    dr["PrevLow"] = drAlertsLog["fPrevLow"];
                    dr["PrevClose"] = drAlertsLog["fPrevClose"];
                    dr["PrevVolume"] = drAlertsLog["fPrevVolume"];
                    dr["PrevVal"] = drAlertsLog["fPrevValue"];
                    dr["FiftyTwoWkHigh"] = drAlertsLog["f52wkHigh"];
                    dr["FiftyTwoWkLow"] = drAlertsLog["f52wkLow"];
                    dr["PrevOpenInterest"] = drAlertsLog["fPrevOpenInterest"];
                    // These two display columns start empty for every row. Nothing later in this
                    // method sets them.
                    dr["Scrip Description"] = String.Empty;
                    dr["Alert Condition"] = String.Empty;
                    // "Triggered Time" and "Set Time" take the source columns TriggeredTime and
                    // SetTime, not the n-prefixed ones used above.
                    dr["Triggered Time"] = drAlertsLog["TriggeredTime"];
                    dr["Set Time"] = drAlertsLog["SetTime"];
                    dtAlertsLog.Rows.Add(dr);
                    dr = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetAlertsLog", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Logs the exception and returns null, so a partly filled table is never returned.
                return null;
            }
            return dtAlertsLog;
        }
        /// <summary>
        /// Same alert-log table and mapping as GetAlertsLog, plus PredefinedId and Condition
        /// columns. The data comes from stp_NesperAlertReportLogs, keyed by the user id instead of
        /// the user code. It fails the same way, logging and then returning null, and its log entry
        /// carries the label GetAlertsLog.
        /// </summary>
        public static DataTable GetNesperAlertsLog(string strODINConnection, string strUserId, string strGroupId, string strUserCode)
        {
            DataTable dtAlertsLog = null;
            try
            {
                dtAlertsLog = new DataTable();
                dtAlertsLog.Columns.Add("MarketSegmentID", typeof(string));
                dtAlertsLog.Columns.Add("StrategyType", typeof(string));
                dtAlertsLog.Columns.Add("DealerCode", typeof(string));
                dtAlertsLog.Columns.Add("ProCli", typeof(string));
                dtAlertsLog.Columns.Add("Client", typeof(string));
                dtAlertsLog.Columns.Add("BaseToken", typeof(string));
                dtAlertsLog.Columns.Add("Remarks", typeof(string));
                dtAlertsLog.Columns.Add("pFiller2", typeof(string));
                dtAlertsLog.Columns.Add("pFiller3", typeof(string));
                dtAlertsLog.Columns.Add("pFiller4", typeof(string));
                dtAlertsLog.Columns.Add("lFiller1", typeof(string));
                dtAlertsLog.Columns.Add("lFiller2", typeof(string));
                dtAlertsLog.Columns.Add("lFiller3", typeof(string));
                dtAlertsLog.Columns.Add("lFiller4", typeof(string));
                dtAlertsLog.Columns.Add("nFiller1", typeof(string));
                dtAlertsLog.Columns.Add("nFiller2", typeof(string));
                dtAlertsLog.Columns.Add("nFiller3", typeof(string));
                dtAlertsLog.Columns.Add("nFiller4", typeof(string));
                dtAlertsLog.Columns.Add("Records", typeof(string));
                dtAlertsLog.Columns.Add("Param1", typeof(string));
                dtAlertsLog.Columns.Add("Operator", typeof(string));
                dtAlertsLog.Columns.Add("Param2", typeof(string));
                dtAlertsLog.Columns.Add("Val1", typeof(string));
                dtAlertsLog.Columns.Add("MessageBox", typeof(string));
                dtAlertsLog.Columns.Add("GTC", typeof(string));
                dtAlertsLog.Columns.Add("Triggered", typeof(string));
                dtAlertsLog.Columns.Add("SetTime", typeof(string));
                dtAlertsLog.Columns.Add("LastModifiedTime", typeof(string));
                dtAlertsLog.Columns.Add("TriggeredTime", typeof(string));
                dtAlertsLog.Columns.Add("NoOfTimeTriggered", typeof(string));
                dtAlertsLog.Columns.Add("Token", typeof(string));
                dtAlertsLog.Columns.Add("AlertNumber", typeof(string));
                dtAlertsLog.Columns.Add("DaysUntilExpiration", typeof(string));
                dtAlertsLog.Columns.Add("Decimals", typeof(string));
                dtAlertsLog.Columns.Add("PriceFactor", typeof(string));
                dtAlertsLog.Columns.Add("CallPut", typeof(string));
                dtAlertsLog.Columns.Add("InstrumentName", typeof(string));
                dtAlertsLog.Columns.Add("Symbol", typeof(string));
                dtAlertsLog.Columns.Add("Series", typeof(string));
                dtAlertsLog.Columns.Add("ExpDate", typeof(string));
                dtAlertsLog.Columns.Add("StrikePrice", typeof(string));
                dtAlertsLog.Columns.Add("OptionType", typeof(string));
                dtAlertsLog.Columns.Add("CALevel", typeof(string));
                dtAlertsLog.Columns.Add("PrevOpen", typeof(string));
                dtAlertsLog.Columns.Add("PrevHigh", typeof(string));
                dtAlertsLog.Columns.Add("PrevLow", typeof(string));
                dtAlertsLog.Columns.Add("PrevClose", typeof(string));
                dtAlertsLog.Columns.Add("PrevVolume", typeof(string));
                dtAlertsLog.Columns.Add("PrevVal", typeof(string));
                dtAlertsLog.Columns.Add("FiftyTwoWkHigh", typeof(string));
                dtAlertsLog.Columns.Add("FiftyTwoWkLow", typeof(string));
                dtAlertsLog.Columns.Add("PrevOpenInterest", typeof(string));
                dtAlertsLog.Columns.Add("Scrip Description", typeof(string));
                dtAlertsLog.Columns.Add("Alert Condition", typeof(string));
                dtAlertsLog.Columns.Add("Triggered Time", typeof(string));
                dtAlertsLog.Columns.Add("Set Time", typeof(string));
                // These two extra columns are what set this table apart from the GetAlertsLog
                // table. They are filled from source columns with the same names.
                dtAlertsLog.Columns.Add("PredefinedId", typeof(string));
                dtAlertsLog.Columns.Add("Condition", typeof(string));
                Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Only strUserId is passed to the procedure, and only its first result table is
                // used.
                DataTable dtAlertsLogNotTriggered = dbODIN.ExecuteDataSet("stp_NesperAlertReportLogs", strUserId).Tables[0];
                DataRow dr;
                DataRowCollection drAlertsLogNot = dtAlertsLogNotTriggered.Rows;
                foreach (DataRow drAlertsLog in drAlertsLogNot)
                {
                    dr = dtAlertsLog.NewRow();
                    dr["MarketSegmentID"] = drAlertsLog["nMarketSegmentId"];
                    dr["StrategyType"] = drAlertsLog["nStrategyType"];
                    dr["DealerCode"] = drAlertsLog["pDealerCode"];
                    dr["ProCli"] = drAlertsLog["nProCli"];
                    dr["Client"] = drAlertsLog["pClient"];
                    dr["BaseToken"] = drAlertsLog["nBaseToken"];
                    dr["Remarks"] = drAlertsLog["pRemarks"];
                    dr["pFiller2"] = drAlertsLog["pfiller2"];
                    dr["pFiller3"] = drAlertsLog["pfiller3"];
                    dr["pFiller4"] = drAlertsLog["pfiller4"];
                    dr["lFiller1"] = drAlertsLog["lfiller1"];
                    dr["lFiller2"] = drAlertsLog["lfiller2"];
                    dr["lFiller3"] = drAlertsLog["lfiller3"];
                    dr["lFiller4"] = drAlertsLog["lfiller4"];
                    dr["nFiller1"] = drAlertsLog["nfiller1"];
                    dr["nFiller2"] = drAlertsLog["nfiller2"];
                    dr["nFiller3"] = drAlertsLog["nfiller3"];
                    dr["nFiller4"] = drAlertsLog["nfiller4"];
                    dr["Records"] = drAlertsLog["nRecords"];
                    dr["Param1"] = drAlertsLog["bParam1"];
                    dr["Operator"] = drAlertsLog["bOperator"];
                    dr["Param2"] = drAlertsLog["bParam2"];
                    dr["Val1"] = drAlertsLog["fVal1"];
                    dr["MessageBox"] = drAlertsLog["nMessageBox"];
                    dr["GTC"] = drAlertsLog["nGTC"];
                    dr["Triggered"] = drAlertsLog["nTriggered"];
                    dr["SetTime"] = drAlertsLog["nSetTime"];
                    dr["LastModifiedTime"] = drAlertsLog["nLastModifiedTime"];
                    dr["TriggeredTime"] = drAlertsLog["nTriggeredTime"];
                    dr["NoOfTimeTriggered"] = drAlertsLog["nNoOfTimeTriggered"];
                    dr["Token"] = drAlertsLog["nToken"];
                    dr["AlertNumber"] = drAlertsLog["nAlertNumber"];
                    dr["DaysUntilExpiration"] = drAlertsLog["fDaysUntilExpiration"];
                    dr["Decimals"] = drAlertsLog["fDecimals"];
                    dr["PriceFactor"] = drAlertsLog["fPriceFactor"];
                    dr["CallPut"] = drAlertsLog["nAlertSecCallPut"];
                    dr["InstrumentName"] = drAlertsLog["pInstrumentName"];
                    dr["Symbol"] = drAlertsLog["pSymbol"];
                    dr["Series"] = drAlertsLog["pSeries"];
                    dr["ExpDate"] = drAlertsLog["nExpiryDate"];
                    dr["StrikePrice"] = drAlertsLog["nStrikePrice"];
                    dr["OptionType"] = drAlertsLog["pOptionType"];
                    dr["CALevel"] = drAlertsLog["nCALevel"];
                    dr["PrevOpen"] = drAlertsLog["fPrevOpen"];
                    dr["PrevHigh"] = drAlertsLog["fPrevHigh"];
                    dr["PrevLow"] = drAlertsLog["fPrevLow"];
                    dr["PrevClose"] = drAlertsLog["fPrevClose"];
                    dr["PrevVolume"] = drAlertsLog["fPrevVolume"];
                    dr["PrevVal"] = drAlertsLog["fPrevValue"];
                    dr["FiftyTwoWkHigh"] = drAlertsLog["f52wkHigh"];
                    dr["FiftyTwoWkLow"] = drAlertsLog["f52wkLow"];
                    dr["PrevOpenInterest"] = drAlertsLog["fPrevOpenInterest"];
                    dr["Scrip Description"] = String.Empty;
                    dr["Alert Condition"] = String.Empty;
                    dr["Triggered Time"] = drAlertsLog["TriggeredTime"];
                    dr["Set Time"] = drAlertsLog["SetTime"];
                    // The source rows must also contain PredefinedId and Condition, or the lookup
                    // throws and the method returns null.
                    dr["PredefinedId"] = drAlertsLog["PredefinedId"];
                    dr["Condition"] = drAlertsLog["Condition"];
                    dtAlertsLog.Rows.Add(dr);
                    dr = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetAlertsLog", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // As in GetAlertsLog, no partly filled table reaches the caller: any failure
                // returns null after it is logged.
                return null;
            }
            return dtAlertsLog;
        }
    }
}
