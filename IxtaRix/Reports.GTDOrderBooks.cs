/*
 * Static report helpers that run GTD order-book stored procedures and turn a JSON net-position
 * payload into table rows. GetGTDOrderBook builds a list of column ids from the user's template or
 * a fixed device list plus a set of ids it always adds, then copies matching fields from the
 * procedure's first result table into a new table of string columns. The history, summary and
 * detail methods pass their arguments straight to one stored procedure each and hand back its
 * result. ParseNetPositionRedisData appends one row per JSON entry to a table the caller supplies
 * and returns a de-duplicated copy of it. No state is shared; every method opens its own Database
 * from the connection string it is given, and on any exception it logs through ErrorLog and
 * returns null.
 */
using System;
using System.Linq;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using FT.OdinContracts;
using System.Net.NetworkInformation;
using FT.Constant;
using DaldeRel;
using FT.ServiceBL;
using Newtonsoft.Json.Linq;
using static LORVETRO.CommonWCF.CommonWCFContract;
using System.ServiceModel;


namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Returns a DataSet of three tables in fixed order (order rows, full column catalogue,
        /// one-row assigned-column string), or null if any step throws. The list of columns starts
        /// from the template or a device list and gets extra ids appended, so rows hold more
        /// columns than the user assigned.
        /// </summary>
        public static DataSet GetGTDOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId, int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo, bool IsMobileDevice, string strManagerVersion, string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, bool bCalledFromSL = false, bool IsTabletDevice = false, bool IsHTMLMobileDevice = false, Constants.RequestProduct ReqProduct = Constants.RequestProduct.None)
        {
            // Declared outside the try so the final return can see it; the catch returns null
            // itself, so a partly filled DataSet is never handed back.
            DataSet dsReturn = null;
            try
            {
                dsReturn = new DataSet();
                // Empty flags become "0" because they are later passed through Convert.ToInt32,
                // which throws on an empty string; a null flag throws here on Length and ends in
                // the catch.
                if (strPOSChecked.Length == 0) strPOSChecked = "0";
                if (strSORChecked.Length == 0) strSORChecked = "0";
                if (strSPOSChecked.Length == 0) strSPOSChecked = "0";

                // The template supplies both the full column catalogue and the user's own
                // pipe-separated column choice used on the desktop path.
                Template objTemplate = new Template(strOCProfileConn, strUserCode, 12, bCalledFromSL, false);
                System.Data.DataTable dtAllColumns = objTemplate.CompleteColumnList;

                // A copy is returned so the DataSet does not hold the template's own table
                // instance.
                System.Data.DataTable dtColumns = dtAllColumns.Copy();
                // One-column, one-row table that carries the chosen column string back to the
                // caller as the third table.
                System.Data.DataTable dtColumnsToAssign = new System.Data.DataTable();
                dtColumnsToAssign.Columns.Add("AssignedColumns", typeof(string));
                string strAssignedValue = "";
                // Device flags are checked in order, so a request marked as both mobile and tablet
                // gets the mobile list; only the last branch uses the template's saved choice.
                if (IsMobileDevice)
                {
                    strAssignedValue = "1111|18|11|12|14|15|20|368";
                }
                else if (IsTabletDevice)
                {
                    strAssignedValue = "383|1|31|11|14|7000|7002|7009";
                }
                else if (IsHTMLMobileDevice)
                    strAssignedValue = "1|12|13|14|15|16|18|19|20|28|31|32|33|34|35|43|368|901|903|904|5040|1111|57|7000|7001|383|7008";
                else
                {
                    strAssignedValue = objTemplate.AssignedColumns;
                }
                DataRow dtRow = dtColumnsToAssign.NewRow();
                dtRow[0] = strAssignedValue;
                dtColumnsToAssign.Rows.Add(dtRow);

                string strDelimiter = "|";
                // Five ids are always placed first, ahead of the assigned ones. The joined string
                // is "110012|900931|110014|110015|110016|" followed by the assigned value.
                string strCulColNames = "110012" + strDelimiter + "900931" + strDelimiter;
                strCulColNames += "110014" + strDelimiter + "110015" + strDelimiter + "110016";
                strCulColNames += strDelimiter + strAssignedValue;
                // Each check appends an id only when FindColumnIndex reports -1 for it, so ids
                // already assigned are not added twice. For example, the tablet list already holds
                // 7000, so the 7000 check further down adds nothing for it.
                if (FindColumnIndex(strCulColNames, "7", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7";
                if (FindColumnIndex(strCulColNames, "10", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "10";
                if (FindColumnIndex(strCulColNames, "47", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "47";
                if (FindColumnIndex(strCulColNames, "48", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "48";
                if (FindColumnIndex(strCulColNames, "399", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "399";
                // Id 181 is required only while the DGCX_CINNOBAR setting is exactly "ON".
                if (ConfigManager.DGCX_CINNOBAR == "ON")
                {
                    if (FindColumnIndex(strCulColNames, "181", strDelimiter) == -1)
                        strCulColNames += strDelimiter + "181";
                }
                if (FindColumnIndex(strCulColNames, "43", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "43";
                if (FindColumnIndex(strCulColNames, "31", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "31";
                if (FindColumnIndex(strCulColNames, "32", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "32";
                if (FindColumnIndex(strCulColNames, "33", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "33";
                if (FindColumnIndex(strCulColNames, "34", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "34";
                if (FindColumnIndex(strCulColNames, "35", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "35";
                if (FindColumnIndex(strCulColNames, "11", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "11";
                if (FindColumnIndex(strCulColNames, "12", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "12";
                if (FindColumnIndex(strCulColNames, "13", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "13";
                if (FindColumnIndex(strCulColNames, "14", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "14";
                if (FindColumnIndex(strCulColNames, "15", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "15";
                if (FindColumnIndex(strCulColNames, "16", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "16";
                if (FindColumnIndex(strCulColNames, "21", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "21";
                if (FindColumnIndex(strCulColNames, "72", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "72";
                if (FindColumnIndex(strCulColNames, "368", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "368";
                if (FindColumnIndex(strCulColNames, "254", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "254";
                if (FindColumnIndex(strCulColNames, "18", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "18";
                if (FindColumnIndex(strCulColNames, "28", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "28";
                if (FindColumnIndex(strCulColNames, "1", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "1";
                if (FindColumnIndex(strCulColNames, "383", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "383";
                if (FindColumnIndex(strCulColNames, "19", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "19";
                if (FindColumnIndex(strCulColNames, "20", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "20";
                if (FindColumnIndex(strCulColNames, "901", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "901";
                if (FindColumnIndex(strCulColNames, "903", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "903";
                if (FindColumnIndex(strCulColNames, "904", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "904";
                if (FindColumnIndex(strCulColNames, "424", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "424";
                if (FindColumnIndex(strCulColNames, "430", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "430";
                if (FindColumnIndex(strCulColNames, "5000", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "5000";
                if (FindColumnIndex(strCulColNames, "902", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "902";
                if (FindColumnIndex(strCulColNames, "60", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "60";
                if (FindColumnIndex(strCulColNames, "5040", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "5040";
                if (FindColumnIndex(strCulColNames, "513", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "513";
                if (FindColumnIndex(strCulColNames, "462", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "462";
                // Id 1111 is forced in only for tablet or HTML mobile requests; the plain mobile
                // list already contains it.
                if (FindColumnIndex(strCulColNames, "1111", strDelimiter) == -1 && (IsTabletDevice | IsHTMLMobileDevice))
                    strCulColNames += strDelimiter + "1111";
                if (FindColumnIndex(strCulColNames, "486", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "486";
                if (FindColumnIndex(strCulColNames, "57", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "57";
                if (FindColumnIndex(strCulColNames, "489", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "489";
                if (FindColumnIndex(strCulColNames, "490", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "490";
                if (FindColumnIndex(strCulColNames, "491", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "491";
                if (FindColumnIndex(strCulColNames, "492", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "492";
                if (FindColumnIndex(strCulColNames, "493", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "493";
                if (FindColumnIndex(strCulColNames, "503", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "503";
                if (FindColumnIndex(strCulColNames, "7000", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7000";
                if (FindColumnIndex(strCulColNames, "7001", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7001";
                if (FindColumnIndex(strCulColNames, "7002", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7002";
                if (FindColumnIndex(strCulColNames, "7003", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7003";
                if (FindColumnIndex(strCulColNames, "7004", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7004";
                if (FindColumnIndex(strCulColNames, "7007", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7007";
                if (FindColumnIndex(strCulColNames, "7006", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7006";
                if (FindColumnIndex(strCulColNames, "7009", strDelimiter) == -1)
                    strCulColNames += strDelimiter + "7009";
                // Split yields the final column order for the output table; id order here is the
                // order of columns in the first returned table.
                string strColumns = strCulColNames;
                string[] values = strColumns.Split(Convert.ToChar(strDelimiter));

                DataTable dtDataToBind = new DataTable();
                // Every id becomes a string column. A repeated id (for instance twice in a
                // template string) makes Columns.Add throw, so the method returns null.
                for (int intCount = 0; intCount < values.Length; intCount++)
                {
                    // Ids 12, 254 and 1 each get a companion column (250, 988 and 989) added just
                    // before them, which the row-copy loop fills from the source row.
                    if (values[intCount] == "12")
                        dtDataToBind.Columns.Add("250", typeof(string));
                    if (values[intCount] == "254")
                        dtDataToBind.Columns.Add("988", typeof(string));
                    if (values[intCount] == "1")
                        dtDataToBind.Columns.Add("989", typeof(string));
                    dtDataToBind.Columns.Add(values[intCount], typeof(string));
                }
                // The symbol filter is upper-cased and apostrophes are swapped for backticks
                // before it reaches the stored procedure.
                strSymbol = strSymbol.ToUpper().Replace("'", "`");

                // Order rows come from the transaction connection, while the template above was
                // read through the profile connection.
                Database databaseFO = DatabaseFactory.CreateDatabase(strOCTranConn, true);
                DataTable dtOGTD = null;
                // Arguments are positional, so their order must match the procedure's parameter
                // list. Only the first result table is read, and a non-numeric flag string throws
                // in Convert.ToInt32.
                if(bCalledFromSL)
                    dtOGTD = databaseFO.ExecuteDataSet("stp_GetGTDOrderBookForIxtaVel", new object[] { strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo, Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked) }).Tables[0];
                else
                    dtOGTD = databaseFO.ExecuteDataSet("stp_GetGTDOrderBookForIxtaVel", new object[] { strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo, Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked) }).Tables[0];
                
                DataRow drTemp = null;
                // For each source row a new output row is filled id by id. Ids with their own
                // branch read the source column directly and throw if the procedure did not return
                // it; the final else copies only columns the result actually has, leaving others
                // as DBNull.
                for (int intCount = 0; intCount < dtOGTD.Rows.Count; intCount++)
                {
                    drTemp = dtDataToBind.NewRow();
                    for (int intLength = 0; intLength < values.Length; intLength++)
                    {
                        if (values[intLength] == "110012")
                            drTemp[values[intLength]] = dtOGTD.Rows[intCount]["110012"];
                        else if (values[intLength] == "900931")
                            drTemp[values[intLength]] = dtOGTD.Rows[intCount]["900931"];
                        else if (values[intLength] == "12")
                        {
                            // The companion column is copied together with the id that caused it
                            // to be added.
                            drTemp["250"] = dtOGTD.Rows[intCount]["250"];
                            drTemp[values[intLength]] = dtOGTD.Rows[intCount][values[intLength]];
                        }
                        else if (values[intLength] == "254")
                        {
                            drTemp["988"] = dtOGTD.Rows[intCount]["988"];
                            drTemp[values[intLength]] = dtOGTD.Rows[intCount][values[intLength]];
                        }
                        else if (values[intLength] == "1")
                        {
                            drTemp["989"] = dtOGTD.Rows[intCount]["989"];
                            drTemp[values[intLength]] = dtOGTD.Rows[intCount][values[intLength]];
                        }
                        else if (values[intLength] == "903")
                        {
                            // When the manager version string equals this literal, columns 903 and
                            // 904 are sent as empty strings instead of their values.
                            if (strManagerVersion == "9.1.0.5")
                                drTemp[values[intLength]] = "";
                            else
                                drTemp[values[intLength]] = dtOGTD.Rows[intCount][values[intLength]];
                        }
                        else if (values[intLength] == "904")
                        {
                            if (strManagerVersion == "9.1.0.5")
                                drTemp[values[intLength]] = "";
                            else
                                drTemp[values[intLength]] = dtOGTD.Rows[intCount][values[intLength]];
                        }
                        else if (values[intLength] == "5050")
                        {
                            // The direct cast requires the source value to be decimal; any other
                            // type throws and the whole call returns null. The number is then
                            // formatted as a time of day only.
                            decimal iCurrentMemberDate = (decimal)dtOGTD.Rows[intCount]["5050"];
                            string strDateFormat = CommonMethods.FormatDate(Convert.ToDouble(iCurrentMemberDate), "HH:mm:ss");
                            drTemp["5050"] = strDateFormat;
                        }
                        else if ((values[intLength] == "1111") && (IsTabletDevice | IsHTMLMobileDevice) )
                        {
                            Scrip objScrip = new Scrip();
                            // Column 989 holds the mapped segment id; it is stored raw and also
                            // converted back for MarketSegmentId.
                            objScrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dtOGTD.Rows[intCount]["989"]));
                            objScrip.MapMarketSegmentId = Convert.ToInt32(dtOGTD.Rows[intCount]["989"]);
                            objScrip.ExchangeName = Convert.ToString(dtOGTD.Rows[intCount]["1"]);
                            objScrip.InstrumentName = Convert.ToString(dtOGTD.Rows[intCount]["43"]);
                            objScrip.Symbol = Convert.ToString(dtOGTD.Rows[intCount]["31"]);
                            objScrip.ExpiryDate = Convert.ToString(dtOGTD.Rows[intCount]["33"]);
                            objScrip.StrikePrice = Convert.ToString(dtOGTD.Rows[intCount]["34"]);
                            objScrip.OptionType = Convert.ToString(dtOGTD.Rows[intCount]["35"]);
                            objScrip.Series = Convert.ToString(dtOGTD.Rows[intCount]["32"]);
                            objScrip.DecimalLocator = Convert.ToString(dtOGTD.Rows[intCount]["399"]);
                            drTemp[values[intLength]] = CommonMethods.ConvertToMappedSegmentTablet(objScrip, true);
                        }
                        else if (values[intLength] == "110015")
                        {
                            drTemp[values[intLength]] = dtOGTD.Rows[intCount]["110015"];
                        }
                        else
                        {
                            // IndexOf guards ids the procedure does not return, such as added ids
                            // with no matching source column, so they are skipped instead of
                            // throwing.
                            if (dtOGTD.Columns.IndexOf(values[intLength]) != -1)
                            {
                                drTemp[values[intLength]] = dtOGTD.Rows[intCount][values[intLength]];
                            }
                        }
                    }
                    // The row is added only after every id has been handled.
                    dtDataToBind.Rows.Add(drTemp);
                    drTemp = null;
                }
                // The order of these three tables is the only way they are told apart in the
                // result.
                dsReturn.Tables.Add(dtDataToBind);
                dsReturn.Tables.Add(dtColumns);
                dsReturn.Tables.Add(dtColumnsToAssign);
            }
            catch (Exception ex)
            {
                // The log entry names Reports.cs and this method; the exception is swallowed and
                // the caller sees null.
                ErrorLog.WriteLog("Reports.cs", "GetGTDOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dsReturn;
        }

        /// <summary>
        /// Returns the first table of stp_GTDOrderBook for one user, group, segment and date range,
        /// paged by page number and page size; null on failure.
        /// </summary>
        public static System.Data.DataTable GetGTDOrderHistoryBook(string strODINConnection, string strUserId, string strGroupId, string strMarketSegId, string strFromDate, string strToDate, int iCurrentPageNo, int iNumberOfRecords)
        {
            DataTable dtOrderBook = null;
            // The procedure always gets the literal segment "GTD" and select value 1 here; only
            // the caller's arguments vary.
            string strSegmentID = "GTD";
            int iOrderBookSelect = 1;
            try
            {
                Database databaseFO = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Arguments are positional and must match the procedure's parameter order; dates
                // are passed as the caller's strings without parsing.
                dtOrderBook = databaseFO.ExecuteDataSet("stp_GTDOrderBook", iOrderBookSelect, strGroupId, strUserId, strMarketSegId, strFromDate, strToDate, strSegmentID, iCurrentPageNo, iNumberOfRecords).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetGTDOrderHistoryBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtOrderBook;
        }

        /// <summary>
        /// Returns every table stp_GTDOrderSummery produces for one GTD order id, paged; null on
        /// failure.
        /// </summary>
        public static System.Data.DataSet GetGTDOrderSummaryBook(string strODINConnection, string strGTDOrderId, int iCurrentPageNo, int iNumberOfRecords)
        {
            // The empty DataSet is replaced by the procedure's result on success, and the catch
            // returns null, so callers never receive this initial instance.
            DataSet dsOrderBook = new DataSet();
            try
            {
                Database databaseFO = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dsOrderBook = databaseFO.ExecuteDataSet("stp_GTDOrderSummery", strGTDOrderId, iCurrentPageNo, iNumberOfRecords);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetGTDOrderSummaryBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dsOrderBook;
        }
        /// <summary>
        /// Returns all tables from stp_GTDOrderDetail for one GTD order id and date string, paged;
        /// null on failure.
        /// </summary>
        public static System.Data.DataSet GetGTDOrderDetailBook(string strODINConnection, string strGTDOrderId, string strDate, int iCurrentPageNo, int iNumberOfRecords)
        {
            DataSet dsOrderBook = null;
            try
            {
                Database databaseFO = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dsOrderBook = databaseFO.ExecuteDataSet("stp_GTDOrderDetail", strGTDOrderId,strDate, iCurrentPageNo, iNumberOfRecords);
            }
            catch (Exception ex)
            {
                // The log entry uses the name GetGTDOrderDetailsBook, which is what appears in the
                // error log for this method.
                ErrorLog.WriteLog("Reports.cs", "GetGTDOrderDetailsBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dsOrderBook;
        }


        /// <summary>
        /// Parse Net Position JSON Response from Redis Stream
        /// </summary>
        /// <param name="objResponse">JSON object to convert to DataTable</param>
        /// <returns></returns>
        public static System.Data.DataTable ParseNetPositionRedisData(JObject objResponse, string strSelPosition, string strSelProdType, string strUserId, string strGroupId, bool IsForNetPositionDetails, string strSelMktSegId,string strSelToken, System.Data.DataTable dtNetPosition, bool IsHTMLTabletDevice = false, bool IsHTMLMobileDevice = false, Constants.RequestProduct ReqProduct = Constants.RequestProduct.None,int nCombinedToken = -1)
        {
            // Each JSON entry becomes one row appended to dtNetPosition, so the caller's table is
            // changed in place, and a distinct copy of it is returned. A missing "data" array,
            // missing fields or a value the target column cannot take all end in the catch and a
            // null result.
            try
            {
                JObject objRes = objResponse;
                JArray objResult = (JArray)objRes["data"];


                foreach (JToken objToken in objResult)
                {
                    string strProdType = objToken["ProductType"].ToString();
                    // Product type "B" rows are kept only for GenericAPISLK requests; every other
                    // request skips them.
                    if (strProdType == "B" && ReqProduct != Constants.RequestProduct.GenericAPISLK)
                        continue;

                    DataRow dtRow = dtNetPosition.NewRow();
                    // ExpiryDate arrives as a number and is turned into a "dd MMM yyyy" string
                    // used for both the scrip and the expiry column.
                    string strExpDate = CommonMethods.ConvertToDate(Convert.ToDouble(objToken["ExpiryDate"]), "dd MMM yyyy");
                    // NUL characters are stripped from the symbol before it is stored or used in
                    // the scrip.
                    string strSymbol = objToken["Symbol"].ToString().Replace("\0", "");

                    if (IsHTMLTabletDevice | IsHTMLMobileDevice)
                    {
                        // For these segment ids the strike is multiplied by 100 and written back
                        // into the JSON token, so the StrikePrice column set below also gets the
                        // scaled value. For example, a strike of 12.5 becomes "1250", but only on
                        // HTML tablet or mobile requests.
                        if (Convert.ToInt32(objToken["MarketSegmentId"]) == 1024 || Convert.ToInt32(objToken["MarketSegmentId"]) == 1025 || Convert.ToInt32(objToken["MarketSegmentId"]) == 11 || Convert.ToInt32(objToken["MarketSegmentId"]) == 1025 || Convert.ToInt32(objToken["MarketSegmentId"]) == 16 || Convert.ToInt32(objToken["MarketSegmentId"]) == 64)
                        {
                            double dblStrikePrice = Convert.ToDouble(objToken["StrikePrice"]);
                            objToken["StrikePrice"] = Convert.ToString(Convert.ToDouble(dblStrikePrice) * 100);
                        }
                        Scrip objScrip = new Scrip();
                        objScrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(objToken["MarketSegmentId"]));
                        objScrip.MapMarketSegmentId = Convert.ToInt32(objToken["MarketSegmentId"]);
                        objScrip.ExchangeName = Convert.ToString(CommonMethods.GetExchangeNameFromMappedSegmentId(Convert.ToInt32(objToken["MarketSegmentId"])));
                        objScrip.InstrumentName = Convert.ToString(objToken["InstrumentName"]);
                        objScrip.Symbol = strSymbol;
                        objScrip.ExpiryDate = strExpDate;
                        objScrip.StrikePrice = Convert.ToString(objToken["StrikePrice"]);
                        objScrip.OptionType = Convert.ToString(objToken["OptionType"]);
                        objScrip.Series = Convert.ToString(objToken["Series"]);
                        objScrip.DecimalLocator = Convert.ToString(objToken["DecimalLocator"]);

                        // The composite scrip string goes in the TabletScrip column, which is
                        // filled only on the HTML tablet or mobile path.
                        dtRow[((int)Constants.ePositionBook.TabletScrip).ToString()] = CommonMethods.ConvertToMappedSegmentTablet(objScrip, true);
                    }

                    // Token and segment are stored under fixed names as well as under the Market
                    // column, which also receives the segment id.
                    dtRow["Token"] = objToken["Token"];
                    dtRow["SegmentId"] = objToken["MarketSegmentId"];
                    dtRow[((int)Constants.ePositionBook.Market).ToString()] = objToken["MarketSegmentId"];
                    dtRow[((int)Constants.ePositionBook.InstrumentName).ToString()] = objToken["InstrumentName"];
                    dtRow[((int)Constants.ePositionBook.Symbol).ToString()] = strSymbol;
                    // A series of "XX" is shown as empty; any other series has NUL characters
                    // removed and is trimmed.
                    if (objToken["Series"].ToString().Trim().Equals("XX"))
                    {
                        dtRow[((int)Constants.ePositionBook.Series).ToString()] = "";
                    }
                    else
                        dtRow[((int)Constants.ePositionBook.Series).ToString()] = objToken["Series"].ToString().Replace("\0", "").Trim();
                    // COMDTY instruments get an empty expiry instead of the formatted date.
                    dtRow[((int)Constants.ePositionBook.ExpDate).ToString()] = Convert.ToString(objToken["InstrumentName"]) == "COMDTY" ? "" : strExpDate;
                    dtRow[((int)Constants.ePositionBook.StrikePrice).ToString()] = objToken["StrikePrice"];
                    // Option type follows the same "XX"-to-empty and NUL-stripping rule as series.
                    if (objToken["OptionType"].ToString().Trim().Equals("XX"))
                    {
                        dtRow[((int)Constants.ePositionBook.OptionType).ToString()] = "";
                    }
                    else
                        dtRow[((int)Constants.ePositionBook.OptionType).ToString()] = objToken["OptionType"].ToString().Replace("\0", "").Trim();

                    dtRow[((int)Constants.ePositionBook.Product).ToString()] = strProdType;
                    // Net, buy and sell quantities, prices and values are copied as raw JSON
                    // tokens; the table's column types decide how they are converted.
                    dtRow[((int)Constants.ePositionBook.NetBuySellQty).ToString()] = objToken["TradedNetQuantity"];
                    dtRow[((int)Constants.ePositionBook.NetBuySellValue).ToString()] = objToken["TradedNetAvgPrice"];
                    dtRow[((int)Constants.ePositionBook.NetMTM).ToString()] = objToken["TradedNetValue"];
                    dtRow[((int)Constants.ePositionBook.BuyQty).ToString()] = objToken["BuyQuantity"];
                    dtRow[((int)Constants.ePositionBook.AvgBuyPrice).ToString()] = objToken["TradedBuyAvgPrice"];
                    dtRow[((int)Constants.ePositionBook.BuyValuePrice).ToString()] = objToken["BuyValue"];
                    dtRow[((int)Constants.ePositionBook.SellQty).ToString()] = objToken["SellQuantity"];
                    dtRow[((int)Constants.ePositionBook.AvgSellPrice).ToString()] = objToken["TradedSellAvgPrice"];
                    dtRow[((int)Constants.ePositionBook.SellValue).ToString()] = objToken["SellValue"];

                    dtRow["Regular Lot"] = objToken["RegularLot"];
                    dtRow["nPriceNum"] = objToken["PriceNumerator"];
                    dtRow["nPriceDen"] = objToken["PriceDenominator"];
                    dtRow["nGenNum"] = objToken["GeneralNumerator"];
                    dtRow["nGenDen"] = objToken["GeneralDenominator"];
                    dtRow["nDecimalLocator"] = objToken["DecimalLocator"];
                    dtRow["PriceTick"] = objToken["PriceTick"];
                    // These four fields are optional: each is written only if the caller's table
                    // has the column and the JSON entry has the property, so older table layouts
                    // still work.
                    if (dtNetPosition.Columns.Contains("nRefRate") && objToken["ReferanceRate"] != null) dtRow["nRefRate"] = objToken["ReferanceRate"];
                    if (dtNetPosition.Columns.Contains("nAllowedNetQty") && objToken["AllowedNetQty"] != null) dtRow["nAllowedNetQty"] = objToken["AllowedNetQty"];
                    if (dtNetPosition.Columns.Contains("nPreferredSegment") && objToken["PreferredSegmentId"] != null) dtRow["nPreferredSegment"] = objToken["PreferredSegmentId"];
                    if (dtNetPosition.Columns.Contains("nPreferredToken") && objToken["PreferredMTMToken"] != null) dtRow["nPreferredToken"] = objToken["PreferredMTMToken"];

                    dtNetPosition.Rows.Add(dtRow);
                }

                // Every column name is collected so that ToTable compares whole rows.
                string[] staticColumnNames = new string[dtNetPosition.Columns.Count];
                for (int count = 0; count < dtNetPosition.Columns.Count; ++count)
                    staticColumnNames[count] = dtNetPosition.Columns[count].ColumnName;

                DataView view = new DataView(dtNetPosition);
                // ToTable with distinct set to true drops rows equal in every column, including
                // rows the caller's table held before this call, and returns a new table.
                dtNetPosition = view.ToTable(true, staticColumnNames);
            }
            catch (Exception ex)
            {
                // Logged under the name GetNetPositionCache; dtNetPosition is set to null so the
                // caller receives null, though rows added before the failure remain in the table
                // it passed in.
                ErrorLog.WriteLog("Reports.cs", "GetNetPositionCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dtNetPosition = null;
            }

            return dtNetPosition;

        }
    }
}
