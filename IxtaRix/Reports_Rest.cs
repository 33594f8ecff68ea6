/*
 * Builds order, trade, GTD and multi-leg order books, plus holdings (stock view) reports. Each
 * book runs a stored procedure on the transaction database and copies its rows into string-typed
 * DataTables whose column names are pipe-delimited column ids. The book methods follow one
 * pattern: take the user's assigned ids, append the ids the client always needs, create one column
 * per id, then copy each source row, deriving or blanking a few cells. The stock view methods read
 * holdings from Redis or the database, price tokens from the market feed and compute value and
 * gain figures. Most methods log an exception and return null.
 */
#region NameSpaces ...
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using DaldeRel;
using FT.Constant;
using System.Linq;

using Microsoft.Practices.EnterpriseLibrary.Data;



using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using IxtaRix.ZipLib.Zip;
using IxtaRix.MTAPIModal;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
#endregion

namespace IxtaRix
{
    /// <summary>
    /// A static class with no fields, so no state is kept between calls. Each method that queries
    /// data opens its own Database through DatabaseFactory.
    /// </summary>
    public static class Reports_Rest
    {
        #region GetOrderBook...

        /// <summary>
        /// Synchronous order book. Column preferences come from CommonMethods.GetColumPreference,
        /// and the full template column list is loaded only when strRequireHdr is "1". The result
        /// is a DataSet of three tables in this order: the order rows, a copy of the template
        /// column list (empty when no header is asked for), and a one-row AssignedColumns table
        /// holding the preference string. Any exception, including a non-numeric flag string, is
        /// logged and the method returns null.
        /// </summary>
        public static DataSet GetOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId,
        int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo,
        Boolean IsMobileDevice, string strManagerVersion,
        string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked,string strProductType, string strRequireHdr)
        {
            DataSet dsOrderBook = null;
            // Both tables are created up front, so the result set always gets all three tables
            // even when the header branch below does not run.
            DataTable dtAssignedColumns = new DataTable();
            DataTable dtAllTemplateColumns = new DataTable();

            try
            {
                dsOrderBook = new DataSet();

                // Empty flag strings become "0" because they are later passed through
                // Convert.ToInt32, which throws on an empty string. A null flag string throws on
                // Length instead and ends in the catch.
                if (strPOSChecked.Length == 0) strPOSChecked = "0";
                if (strSORChecked.Length == 0) strSORChecked = "0";
                if (strSPOSChecked.Length == 0) strSPOSChecked = "0";

                // Only a header request loads the template: the Template constructor gets the
                // profile connection, the user code and report type 1. Its CompleteColumnList is
                // copied, so the returned table is a separate instance from the template's own
                // list.
                if (strRequireHdr == "1")
                {
                    Template objTemplate = new Template(strOCProfileConn, strUserCode, 1, false, false);
                    DataTable dtTemplateColList = objTemplate.CompleteColumnList;
                    dtAllTemplateColumns = dtTemplateColList.Copy();

                    dtAssignedColumns.Columns.Add("AssignedColumns", typeof(System.String));
                }
                // When no header was requested the AssignedColumns column does not exist yet. This
                // guard adds it exactly once, so the row below can be written by index 0.
                if (!dtAssignedColumns.Columns.Contains("AssignedColumns"))
                    dtAssignedColumns.Columns.Add("AssignedColumns", typeof(System.String));
                string strAssignedColumns = string.Empty;
                // The assigned columns always come from the stored preference for key "1", whether
                // or not the template was loaded. The value is a pipe-delimited list of column
                // ids.
                strAssignedColumns = CommonMethods.GetColumPreference("1");

                // Exactly one row holding the whole preference string is stored, so a caller reads
                // it as Rows[0][0].
                DataRow drAssgnCols = dtAssignedColumns.NewRow();
                string strAssignColstmp = strAssignedColumns;

                drAssgnCols[0] = strAssignColstmp;

                dtAssignedColumns.Rows.Add(drAssgnCols);

                string strFldDelimit = "|";
                // 110012 and 900931 always lead the list, in that order, ahead of the user's own
                // columns. In this overload the row loop writes an empty string into both.
                string strTemplateCols = "110012" + strFldDelimit + "900931";
                strTemplateCols += strFldDelimit + strAssignedColumns;
                // Each mandatory id is appended only when the lookup reports it absent (-1), so an
                // id the user already assigned keeps its position. For example, with assigned
                // columns "1|31" the string starts "110012|900931|1|31". 7 is not found and
                // becomes "...|31|7", while 1 is found and is not added again. The order of these
                // checks fixes the order of the appended columns.
                if (Reports.FindColumnIndex(strTemplateCols, "7", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7";
                if (Reports.FindColumnIndex(strTemplateCols, "10", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "10";
                if (Reports.FindColumnIndex(strTemplateCols, "47", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "47";
                if (Reports.FindColumnIndex(strTemplateCols, "48", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "48";
                if (Reports.FindColumnIndex(strTemplateCols, "399", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "399";
                if (Reports.FindColumnIndex(strTemplateCols, "43", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "43";
                if (Reports.FindColumnIndex(strTemplateCols, "31", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "31";
                if (Reports.FindColumnIndex(strTemplateCols, "32", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "32";
                if (Reports.FindColumnIndex(strTemplateCols, "33", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "33";
                if (Reports.FindColumnIndex(strTemplateCols, "34", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "34";
                if (Reports.FindColumnIndex(strTemplateCols, "35", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "35";
                if (Reports.FindColumnIndex(strTemplateCols, "11", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "11";
                if (Reports.FindColumnIndex(strTemplateCols, "12", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "12";
                if (Reports.FindColumnIndex(strTemplateCols, "13", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "13";
                if (Reports.FindColumnIndex(strTemplateCols, "14", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "14";
                if (Reports.FindColumnIndex(strTemplateCols, "15", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "15";
                if (Reports.FindColumnIndex(strTemplateCols, "16", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "16";
                if (Reports.FindColumnIndex(strTemplateCols, "21", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "21";
                if (Reports.FindColumnIndex(strTemplateCols, "72", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "72";
                if (Reports.FindColumnIndex(strTemplateCols, "368", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "368";
                if (Reports.FindColumnIndex(strTemplateCols, "254", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "254";
                if (Reports.FindColumnIndex(strTemplateCols, "18", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "18";
                if (Reports.FindColumnIndex(strTemplateCols, "28", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "28";
                if (Reports.FindColumnIndex(strTemplateCols, "1", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1";
                if (Reports.FindColumnIndex(strTemplateCols, "383", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "383";
                if (Reports.FindColumnIndex(strTemplateCols, "19", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "19";
                if (Reports.FindColumnIndex(strTemplateCols, "20", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "20";
                if (Reports.FindColumnIndex(strTemplateCols, "901", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "901";
                if (Reports.FindColumnIndex(strTemplateCols, "903", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "903";
                if (Reports.FindColumnIndex(strTemplateCols, "904", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "904";
                if (Reports.FindColumnIndex(strTemplateCols, "424", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "424";
                if (Reports.FindColumnIndex(strTemplateCols, "430", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "430";
                if (Reports.FindColumnIndex(strTemplateCols, "5000", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5000";
                if (Reports.FindColumnIndex(strTemplateCols, "902", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "902";
                if (Reports.FindColumnIndex(strTemplateCols, "60", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "60";
                if (Reports.FindColumnIndex(strTemplateCols, "5040", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5040";
                if (Reports.FindColumnIndex(strTemplateCols, "462", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("462");
                if (Reports.FindColumnIndex(strTemplateCols, "513", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "513";

                // Named, non-numeric ids follow the same append-if-absent rule. They only receive
                // data when the stored procedure result has a column with exactly the same name.
                if (Reports.FindColumnIndex(strTemplateCols, "Frequency", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "Frequency";

                if (Reports.FindColumnIndex(strTemplateCols, "FaceValue", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "FaceValue";

                if (Reports.FindColumnIndex(strTemplateCols, "DaysInMonth", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "DaysInMonth";

                if (Reports.FindColumnIndex(strTemplateCols, "MonthsInYear", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "MonthsInYear";


                if (Reports.FindColumnIndex(strTemplateCols, "NoOfCoupons", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "NoOfCoupons";

                if (Reports.FindColumnIndex(strTemplateCols, "CouponRate", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "CouponRate";


                if (Reports.FindColumnIndex(strTemplateCols, "Redumption", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "Redumption";


                if (Reports.FindColumnIndex(strTemplateCols, "Redumption_100", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "Redumption_100";


                if (Reports.FindColumnIndex(strTemplateCols, "Period", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "Period";

                if (Reports.FindColumnIndex(strTemplateCols, "AccuredDays", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "AccuredDays";


                if (Reports.FindColumnIndex(strTemplateCols, "AccuredInterest", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "AccuredInterest";

                if (Reports.FindColumnIndex(strTemplateCols, "CouponRate", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "CouponRate";

                if (Reports.FindColumnIndex(strTemplateCols, "MarginTypeIndicator", strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + "MarginTypeIndicator";

                if (Reports.FindColumnIndex(strTemplateCols, "486".ToString(), strFldDelimit) == -1)
                    strTemplateCols = strTemplateCols + strFldDelimit + ("486");

                if (Reports.FindColumnIndex(strTemplateCols, "57", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "57";
                if (Reports.FindColumnIndex(strTemplateCols, "7005", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7005";
                // Splitting on the single pipe character gives the final column order. That order
                // is used both to create the output columns and to fill each row.
                string[] strArrTemplateCols = strTemplateCols.Split(Convert.ToChar(strFldDelimit));

                DataTable dtOrderBook = new DataTable();

                // Each id gets one string column. Two ids bring an extra column in front of them:
                // 988 before 254, and 989 before 1. There is no duplicate check here, so
                // Columns.Add throws in either case: an id repeated in the preference string, or a
                // list that already names 988 or 989 next to 254 or 1. The method then returns
                // null.
                for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                {
                    if (strArrTemplateCols[intCellIdx] == "254") dtOrderBook.Columns.Add("988", typeof(System.String));
                    if (strArrTemplateCols[intCellIdx] == "1") dtOrderBook.Columns.Add("989", typeof(System.String));
                    dtOrderBook.Columns.Add(strArrTemplateCols[intCellIdx], typeof(System.String));
                }

                // The symbol filter is upper-cased and every apostrophe is replaced with a
                // backtick before it reaches the stored procedure.
                strSymbol = (strSymbol.ToUpper()).Replace("'", "`");
                Database dbOdinConnect = DatabaseFactory.CreateDatabase(strOCTranConn, true);

                // Arguments are passed by position, so their order must match the procedure's
                // parameter list. The three flag strings are converted to integers here, and
                // strProductType goes last.
                DataSet ds = dbOdinConnect.ExecuteDataSet("stp_GetOrderBookForLanteTor",
                    strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked), strProductType);

                // Only the first result table is used. A procedure result with no tables throws
                // and ends in the catch.
                DataTable dtLanteTorOrderBook = ds.Tables[0];


                DataRow drOrderBook = null;

                // One output row is created per source row, in source order. Template ids the
                // source does not return stay DBNull in the output row.
                for (int iRowIdx = 0; iRowIdx < dtLanteTorOrderBook.Rows.Count; iRowIdx++)
                {
                    drOrderBook = dtOrderBook.NewRow();

                    for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                    {
                        // In this overload the two leading ids are never read from the source;
                        // they are always written as empty strings.
                        if (strArrTemplateCols[intCellIdx] == "110012") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                        else if (strArrTemplateCols[intCellIdx] == "900931") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                        else if (strArrTemplateCols[intCellIdx] == "254")
                        {
                            // 254 carries its companion 988 value from the same source row. 254 is
                            // always in the list after the appends above, so the source must
                            // contain a 988 column or the indexer throws.
                            drOrderBook["988"] = dtLanteTorOrderBook.Rows[iRowIdx]["988"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "1")
                        {
                            // Likewise, 1 brings its 989 value. 1 is always in the list, so the
                            // procedure result must include both the 1 and the 989 columns.
                            drOrderBook["989"] = dtLanteTorOrderBook.Rows[iRowIdx]["989"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "903")
                        {
                            if (strManagerVersion == "9.1.0.5") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            else drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "904")
                        {
                            if (strManagerVersion == "9.1.0.5") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            else drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "5050")
                        {
                            // 5050 is in the list only when the user assigned it. It is then
                            // copied straight from the source column of the same name.
                            drOrderBook["5050"] = dtLanteTorOrderBook.Rows[iRowIdx]["5050"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else
                        {
                            // Every other id is copied only if the source table has a column with
                            // that exact name. Template ids the procedure does not return
                            // therefore stay empty instead of throwing.
                            if (dtLanteTorOrderBook.Columns.IndexOf(strArrTemplateCols[intCellIdx]) != -1)
                            {
                                drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                            }
                        }
                    }

                    // The row is appended only after every cell for it has been set.
                    dtOrderBook.Rows.Add(drOrderBook);
                    drOrderBook = null;
                }

                // The table order is what callers index by: order rows, then the template column
                // list, then the assigned columns string.
                dsOrderBook.Tables.Add(dtOrderBook);
                dsOrderBook.Tables.Add(dtAllTemplateColumns);
                dsOrderBook.Tables.Add(dtAssignedColumns);
            }
            catch (Exception erx)
            {
                // The exception is logged using the stack-trace setting from GenericConfigManager.
                // The caller only sees a null DataSet.
                ErrorLog.WriteLog("Reports.cs", "GetOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }
            return dsOrderBook;
        }


        /// <summary>
        /// Async order book overload. It differs from the synchronous one in four ways: columns
        /// come from a Redis-backed template or a fixed default list; bCalledFromSL chooses which
        /// procedures are called; several cells are derived; and a GTDCount table is added when
        /// ReqProduct is ODIN. The DataSet holds order rows, the template column list, assigned
        /// columns and, for ODIN only, the GTD count table. Any exception yields null.
        /// </summary>
        public static async Task<DataSet> GetOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode,string strUserId, int intMarketSegmentId,
        int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo,
        Boolean IsMobileDevice, string strManagerVersion,
        string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, bool bCalledFromSL = false,
        Boolean IsTabletDevice = false, Boolean IsHTMLMobileDevice = false, Constants.RequestProduct ReqProduct = Constants.RequestProduct.None,string reqheader="", string strProdType="", string strStatus = "", string strClientOrderNo = "0", string strOrderId = "")
        {
            // These tables are created before the try, so each one is a valid, possibly empty,
            // table even when the header branch is skipped.
            DataTable dtTemplateColList = new DataTable();
            DataTable dtAllTemplateColumns = new DataTable();
            DataTable dtAssignedColumns = new DataTable();
            DataTable dtGTDCount = new DataTable();
            // The AssignedColumns column is added immediately, so this overload needs no later
            // guard for it.
            dtAssignedColumns.Columns.Add("AssignedColumns", typeof(System.String));
            DataSet dsOrderBook;
            try
            {
                dsOrderBook = new DataSet();

                if (strPOSChecked.Length == 0) strPOSChecked = "0";
                if (strSORChecked.Length == 0) strSORChecked = "0";
                if (strSPOSChecked.Length == 0) strSPOSChecked = "0";

                string strAssignedColumns = string.Empty;
                // With reqheader "1" the template is loaded for report type 1, and both the full
                // column list and the user's assigned columns come from it. The await must
                // complete before CompleteColumnList and AssignedColumns are read.
                if (reqheader == "1")
                {
                    Template objTemplate = new Template();
                   await objTemplate.GetReportTemplateDetailsRedis(strUserId, 1, strUserCode, "", "", false, false);

                    dtTemplateColList = objTemplate.CompleteColumnList;
                    dtAllTemplateColumns = dtTemplateColList.Copy();
                    strAssignedColumns = objTemplate.AssignedColumns;
                }
                else
                {
                    // Without a header request, this fixed default list is used instead of any
                    // stored preference. nBOPosConvQty is a named column and is only filled if the
                    // procedure returns a column with that name.
                    strAssignedColumns = "18|1|11|12|31|33|34|35|14|383|368|20|32|43|72|15|21|250|254|28|16|19|7|901|902|13|903|904|5040|424|430|5000|477|480|481|488|nBOPosConvQty";
                }

                DataRow drAssgnCols = dtAssignedColumns.NewRow();
                string strAssignColstmp = strAssignedColumns;

                drAssgnCols[0] = strAssignColstmp;

                dtAssignedColumns.Rows.Add(drAssgnCols);

                string strFldDelimit = "|";
                // Five ids always lead the list: 110012, 900931, 110014, 110015 and 110016. Unlike
                // the synchronous overload, 110012 and 900931 are filled from the source here.
                string strTemplateCols = "110012" + strFldDelimit + "900931" + strFldDelimit;
                strTemplateCols += "110014" + strFldDelimit + "110015" + strFldDelimit + "110016";
                strTemplateCols += strFldDelimit + strAssignedColumns;
                if (Reports.FindColumnIndex(strTemplateCols, "7", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7";
                if (Reports.FindColumnIndex(strTemplateCols, "10", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "10";
                if (Reports.FindColumnIndex(strTemplateCols, "47", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "47";
                if (Reports.FindColumnIndex(strTemplateCols, "48", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "48";
                if (Reports.FindColumnIndex(strTemplateCols, "399", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "399";
                // 181 is required only while the DGCX_CINNOBAR setting is "ON".
                if (DaldeRel.ConfigManager.DGCX_CINNOBAR == "ON")
                {
                    if (Reports.FindColumnIndex(strTemplateCols, "181", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "181";
                }
                if (Reports.FindColumnIndex(strTemplateCols, "43", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "43";
                if (Reports.FindColumnIndex(strTemplateCols, "31", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "31";
                if (Reports.FindColumnIndex(strTemplateCols, "32", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "32";
                if (Reports.FindColumnIndex(strTemplateCols, "33", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "33";
                if (Reports.FindColumnIndex(strTemplateCols, "34", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "34";
                if (Reports.FindColumnIndex(strTemplateCols, "35", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "35";
                if (Reports.FindColumnIndex(strTemplateCols, "11", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "11";
                if (Reports.FindColumnIndex(strTemplateCols, "12", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "12";
                if (Reports.FindColumnIndex(strTemplateCols, "13", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "13";
                if (Reports.FindColumnIndex(strTemplateCols, "14", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "14";
                if (Reports.FindColumnIndex(strTemplateCols, "15", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "15";
                if (Reports.FindColumnIndex(strTemplateCols, "16", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "16";
                if (Reports.FindColumnIndex(strTemplateCols, "21", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "21";
                if (Reports.FindColumnIndex(strTemplateCols, "72", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "72";
                if (Reports.FindColumnIndex(strTemplateCols, "368", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "368";
                if (Reports.FindColumnIndex(strTemplateCols, "254", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "254";
                if (Reports.FindColumnIndex(strTemplateCols, "18", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "18";
                if (Reports.FindColumnIndex(strTemplateCols, "28", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "28";
                if (Reports.FindColumnIndex(strTemplateCols, "1", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1";
                if (Reports.FindColumnIndex(strTemplateCols, "383", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "383";
                if (Reports.FindColumnIndex(strTemplateCols, "19", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "19";
                if (Reports.FindColumnIndex(strTemplateCols, "20", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "20";
                if (Reports.FindColumnIndex(strTemplateCols, "901", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "901";
                if (Reports.FindColumnIndex(strTemplateCols, "903", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "903";
                if (Reports.FindColumnIndex(strTemplateCols, "904", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "904";
                if (Reports.FindColumnIndex(strTemplateCols, "424", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "424";
                if (Reports.FindColumnIndex(strTemplateCols, "430", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "430";
                if (Reports.FindColumnIndex(strTemplateCols, "5000", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5000";
                if (Reports.FindColumnIndex(strTemplateCols, "902", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "902";
                if (Reports.FindColumnIndex(strTemplateCols, "60", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "60";
                if (Reports.FindColumnIndex(strTemplateCols, "5040", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5040";
                if (Reports.FindColumnIndex(strTemplateCols, "513", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "513";

                if (Reports.FindColumnIndex(strTemplateCols, "462".ToString(), strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("462");

                // 1111 is added only for tablet or HTML mobile callers, matching the device test
                // in the row loop below.
                if (Reports.FindColumnIndex(strTemplateCols, "1111", strFldDelimit) == -1 && (IsTabletDevice | IsHTMLMobileDevice))
                    strTemplateCols += strFldDelimit + "1111";

                if (Reports.FindColumnIndex(strTemplateCols, "486", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "486";
                if (Reports.FindColumnIndex(strTemplateCols, "57", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "57";
                if (Reports.FindColumnIndex(strTemplateCols, "489", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "489";
                if (Reports.FindColumnIndex(strTemplateCols, "490", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "490";
                if (Reports.FindColumnIndex(strTemplateCols, "491", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "491";
                if (Reports.FindColumnIndex(strTemplateCols, "492", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "492";
                if (Reports.FindColumnIndex(strTemplateCols, "493", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "493";
                if (Reports.FindColumnIndex(strTemplateCols, "494", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "494";
                if (Reports.FindColumnIndex(strTemplateCols, "110017", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "110017";
                if (Reports.FindColumnIndex(strTemplateCols, "110018", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "110018";
                if (Reports.FindColumnIndex(strTemplateCols, "498", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "498";
                if (Reports.FindColumnIndex(strTemplateCols, "7000", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7000";
                if (Reports.FindColumnIndex(strTemplateCols, "7007", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7007";
                if (Reports.FindColumnIndex(strTemplateCols, "7005", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7005";
                if (Reports.FindColumnIndex(strTemplateCols, "253", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "253";
                if (Reports.FindColumnIndex(strTemplateCols, "503", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "503";
                if (Reports.FindColumnIndex(strTemplateCols, "5050", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5050";
                if (Reports.FindColumnIndex(strTemplateCols, "495", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "495";
                // OrderId is a named column copied by name. Publisher has no source column and is
                // computed per row from 495, which the line above makes mandatory so the remarks
                // are always present.
                if (Reports.FindColumnIndex(strTemplateCols, "OrderId", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "OrderId";
                if (Reports.FindColumnIndex(strTemplateCols, "1106", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1106";
                if (Reports.FindColumnIndex(strTemplateCols, "1108", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1108";
                if (Reports.FindColumnIndex(strTemplateCols, "1107", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1107";
                if (Reports.FindColumnIndex(strTemplateCols, "1109", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1109";
                if (Reports.FindColumnIndex(strTemplateCols, "Publisher", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "Publisher";
                // The split order here is the order used for creating columns and for filling each
                // row.
                string[] strArrTemplateCols = strTemplateCols.Split(Convert.ToChar(strFldDelimit));

                DataTable dtOrderBook = new DataTable();

                // The Contains check stops a repeated id from throwing. However, 988 and 989 are
                // added without a check, so a list that names 988 before 254, or 989 before 1,
                // still throws on Add.
                for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                {
                    if (strArrTemplateCols[intCellIdx] == "254") dtOrderBook.Columns.Add("988", typeof(System.String));
                    if (strArrTemplateCols[intCellIdx] == "1") dtOrderBook.Columns.Add("989", typeof(System.String));
                    if (!dtOrderBook.Columns.Contains(strArrTemplateCols[intCellIdx]))
                        dtOrderBook.Columns.Add(strArrTemplateCols[intCellIdx], typeof(System.String));
                }

                strSymbol = (strSymbol.ToUpper()).Replace("'", "`");
                Database dbOdinConnect = DatabaseFactory.CreateDatabase(strOCTranConn, true);
                DataSet ds = new DataSet();
                DataTable GTDcount=null;
                // Stays "0" unless the ODIN branch counts multi-leg rows.
                string Multilegcount ="0";
                DataTable dtLanteTorOrderBook;
                // bCalledFromSL selects the IxtaVel procedure, which also takes product type,
                // status, client order number and order id. Otherwise the LanteTor procedure is
                // called with only the first ten arguments.
                if (bCalledFromSL)
                {
                    ds = dbOdinConnect.ExecuteDataSet("stp_GetOrderBookForIxtaVel",
                  strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                  Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked), strProdType, strStatus, strClientOrderNo, strOrderId);
                    dtLanteTorOrderBook = ds.Tables[0];
                    // For ODIN requests a second call fetches the GTD order book with the same
                    // filters. Its second result table (index 1) is used as the count table, so a
                    // result with fewer than two tables throws and the method returns null.
                    if (ReqProduct == Constants.RequestProduct.ODIN)
                    {
                        GTDcount = dbOdinConnect.ExecuteDataSet("stp_GetGTDOrderBookForIxtaVel",
                   strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                   Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)).Tables[1];
                        dtGTDCount = GTDcount.Copy();
                        dtGTDCount.TableName = "GTDCount";
                        // The multi-leg count is the number of rows in the first table returned
                        // for this user, called with leg indicator 0 and header flag true.
                        var Multicount = dbOdinConnect.ExecuteDataSet("stp_GetMultiLegBookForIxtaVel",
                          strUserCode, 0, true).Tables[0].Rows.Count;
                        Multilegcount = Multicount.ToString();
                        // A MultilegCount column is added to the copied GTD table and written into
                        // its first row only. An empty GTD count table therefore throws here and
                        // ends in the catch.
                        DataColumn dc1 = new DataColumn("MultilegCount", typeof(System.String));
                        dtGTDCount.Columns.Add(dc1);
                        dtGTDCount.Rows[0]["MultilegCount"] = Multilegcount;
                    }
                }
                else
                {
                    // Non-SL path: the LanteTor order procedure, without the product, status,
                    // client order and order id filters.
                    ds = dbOdinConnect.ExecuteDataSet("stp_GetOrderBookForLanteTor",
                    strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked));
                    dtLanteTorOrderBook = ds.Tables[0];
                    if (ReqProduct == Constants.RequestProduct.ODIN)
                    {
                        // On this path the GTD procedure gets the extended argument list, and its
                        // first result table (index 0) is used, unlike the SL path, which reads
                        // index 1.
                        GTDcount = dbOdinConnect.ExecuteDataSet("stp_GetGTDOrderBookForIxtaVel",
                    strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked), strProdType, strStatus, strClientOrderNo,strOrderId).Tables[0];
                        dtGTDCount = GTDcount.Copy();
                        dtGTDCount.TableName = "GTDCount";
                        var Multicount = dbOdinConnect.ExecuteDataSet("stp_GetMultiLegBookForIxtaVel",
                          strUserCode, 0, true).Tables[0].Rows.Count;
                        Multilegcount = Multicount.ToString();
                        DataColumn dc1 = new DataColumn("MultilegCount", typeof(System.String));
                        dtGTDCount.Columns.Add(dc1);
                        dtGTDCount.Rows[0]["MultilegCount"] = Multilegcount;
                    }
                }
                    

                DataRow drOrderBook = null;
                // The publisher lookup is loaded once per call, before the row loop, and reused
                // for every row.
                System.Collections.Generic.Dictionary<string, string> dcPublishers = CommonMethods.LoadPublisherListFromOMEx();

                for (int iRowIdx = 0; iRowIdx < dtLanteTorOrderBook.Rows.Count; iRowIdx++)
                {
                    drOrderBook = dtOrderBook.NewRow();

                    for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                    {
                        // 110012 and 900931 are read from the source by name, so the procedure
                        // result must include both columns.
                        if (strArrTemplateCols[intCellIdx] == "110012") drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["110012"];
                        else if (strArrTemplateCols[intCellIdx] == "900931") drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["900931"];
                        else if (strArrTemplateCols[intCellIdx] == "254")
                        {
                            drOrderBook["254"] = dtLanteTorOrderBook.Rows[iRowIdx]["254"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "1")
                        {
                            // The 989 value is copied together with 1. The 1111 and 503 branches
                            // also read 989, so the source must provide it.
                            drOrderBook["989"] = dtLanteTorOrderBook.Rows[iRowIdx]["989"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "903")
                        {
                            if (strManagerVersion == "9.1.0.5") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            else drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "904")
                        {
                            if (strManagerVersion == "9.1.0.5") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            else drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "5050")
                        {
                            // The raw 5050 value is unboxed as decimal, so the source column must
                            // be a decimal type; another type or DBNull makes the cast throw. The
                            // value is then turned into an HH:mm:ss string by
                            // CommonMethods.FormatDate.
                            decimal orderEntryTime = (decimal)dtLanteTorOrderBook.Rows[iRowIdx]["5050"];
                            string strEntryTime = CommonMethods.FormatDate(Convert.ToDouble(orderEntryTime), "HH:mm:ss");
                            drOrderBook["5050"] = strEntryTime;
                        }
                        else if (strArrTemplateCols[intCellIdx] == "1111" && (IsTabletDevice | IsHTMLMobileDevice))
                        {
                            // For tablet and HTML mobile callers, 1111 holds whatever
                            // ConvertToMappedSegmentTablet returns for a Scrip built from this
                            // row. The Scrip's mapped segment is 989, its normal segment is 989
                            // converted back with ConvertFromMappedSegmentIdToNormal, and it
                            // carries the exchange, instrument, symbol, expiry, strike, option
                            // type, series and decimal locator.
                            Scrip objscrip = new Scrip();
                            objscrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dtLanteTorOrderBook.Rows[iRowIdx]["989"]));
                            objscrip.MapMarketSegmentId = Convert.ToInt32(dtLanteTorOrderBook.Rows[iRowIdx]["989"]);
                            objscrip.ExchangeName = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["1"]);
                            objscrip.InstrumentName = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["43"]);
                            objscrip.Symbol = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["31"]);
                            objscrip.ExpiryDate = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["33"]);
                            objscrip.StrikePrice = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["34"]);
                            objscrip.OptionType = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["35"]);
                            objscrip.Series = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["32"]);
                            objscrip.DecimalLocator = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["399"]);

                            drOrderBook[strArrTemplateCols[intCellIdx]] = CommonMethods.ConvertToMappedSegmentTablet(objscrip, true);
                        }
                        else if (strArrTemplateCols[intCellIdx] == "110015")
                        {
                            // 110015, 110016 and 110018 are copied by name. 110014 and 110017 fall
                            // through to the generic copy at the end.
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["110015"];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "110016")
                        {
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["110016"];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "110018")
                        {
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["110018"];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "503")
                        {
                            // 503 is filled from 110015 only when the row's 989 value, read as a
                            // 64-bit integer, equals 536870912. Every other row gets an empty
                            // string. A non-numeric 989 value throws.
                            if (Convert.ToInt64(dtLanteTorOrderBook.Rows[iRowIdx]["989"]) == 536870912)
                            {
                                drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["110015"];
                            }
                            else
                            {
                                drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            }
                        }
                        else if (strArrTemplateCols[intCellIdx] == "Publisher")
                        {
                            // Publisher is derived from the 495 remarks. Remarks of at least ten
                            // characters supply a two-character code at zero-based positions 8 and
                            // 9, which is looked up in the publisher dictionary. For example,
                            // remarks "ABCDEFGH07XYZ" give code "07". An unknown code, or remarks
                            // that are shorter or empty, leave the publisher empty.
                            string udRemarks = dtLanteTorOrderBook.Rows[iRowIdx]["495"].ToString();
                            string PublisherName = string.Empty;
                            if (!string.IsNullOrEmpty(udRemarks) && udRemarks.Length >= 10)
                            {
                                string publisherCode = udRemarks.Substring(8, 2);
                                PublisherName = dcPublishers.ContainsKey(publisherCode) ? dcPublishers[publisherCode] : "";
                            }
                            drOrderBook[strArrTemplateCols[intCellIdx]] = PublisherName;
                        }
                        else
                        {
                            // Generic copy: only ids that exist as source columns are written, so
                            // the other cells stay DBNull.
                            if (dtLanteTorOrderBook.Columns.IndexOf(strArrTemplateCols[intCellIdx]) != -1)
                            {
                                drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                            }
                        }
                    }

                    dtOrderBook.Rows.Add(drOrderBook);
                    drOrderBook = null;
                }
                dtAllTemplateColumns.TableName = null;

                dsOrderBook.Tables.Add(dtOrderBook);
                dsOrderBook.Tables.Add(dtAllTemplateColumns);
                dsOrderBook.Tables.Add(dtAssignedColumns);
                // The GTD count table is appended only for ODIN requests. ODIN callers therefore
                // get four tables, and others get three.
                if (ReqProduct == Constants.RequestProduct.ODIN)
                {
                    dsOrderBook.Tables.Add(dtGTDCount);
                }
            }
            catch (Exception erx)
            {
                // Any failure, including an empty GTD count table or a missing source column, is
                // logged and reported as null.
                ErrorLog.WriteLog("Reports.cs", "GetOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }
            return dsOrderBook;
        }

        #endregion

        /// <summary>
        /// Async trade book, built the same way as the order book. Assigned columns come from a
        /// Redis template of report type 2 when strRequireHdr is "1", otherwise from a fixed
        /// default list. Mandatory ids are appended, one string column is created per id, and each
        /// source trade row is copied. The DataSet holds trade rows, the template column list
        /// (empty without a header request) and a one-row AssignedColumns table. Any exception
        /// yields null.
        /// </summary>
        public static async Task<DataSet> GetTradeBook(string strOCProfileConn, string strOCTranConn, string strUserCode, string strUserId, int intMarketSegmentId,
       int intToken, string strGatewayOrderNo, string strSymbol,
       Boolean IsMobileDevice, string strManagerVersion,
       string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, string strProductType, bool bCalledFromSL = false,
       Boolean IsTabletDevice = false, Boolean IsHTMLMobileDevice = false, string strRequireHdr = "", string strOrderId="")
        {
            DataTable dtAssignedColumns = new DataTable();
            DataTable dtTemplateColumns = new DataTable();
            dtAssignedColumns.Columns.Add("AssignedColumns", typeof(System.String));


            DataSet dsTradeBook;
            try
            {
                dsTradeBook = new DataSet();

                if (strPOSChecked.Length == 0) strPOSChecked = "0";
                if (strSORChecked.Length == 0) strSORChecked = "0";
                if (strSPOSChecked.Length == 0) strSPOSChecked = "0";

                string strAssignedColumns = string.Empty;
                // bCalledFromSL is passed to the template loader as well as used to choose the
                // trade procedure.
                if (strRequireHdr == "1")
                {
                    Template objTemplate = new Template();
                    await objTemplate.GetReportTemplateDetailsRedis(strUserId, 2, strUserCode, "", "", bCalledFromSL, false);
                    DataTable dtTemplateColList = objTemplate.CompleteColumnList;
                    dtTemplateColumns = dtTemplateColList.Copy();
                    strAssignedColumns = objTemplate.AssignedColumns;
                }
                else
                {
                    // Default trade columns used when no header is requested, in this display
                    // order.
                    strAssignedColumns = "1|25|43|31|32|33|34|35|71|18|28|11|12|14|368|905|906|5040|424|430|5000|7|72|487";
                }
                DataRow drAssgnCols = dtAssignedColumns.NewRow();
                drAssgnCols[0] = strAssignedColumns;
                dtAssignedColumns.Rows.Add(drAssgnCols);
                // Unlike the order books, no fixed ids are put in front. The list starts with the
                // user's own column order.
                string strTemplateCols = strAssignedColumns;

                // Mandatory ids use the same append-if-absent rule with a literal pipe. 495 is
                // included so Publisher can be derived. 1, 43, 31 to 35 and 399 are included so
                // the tablet 1111 value can be built from the row.
                if (Reports.FindColumnIndex(strTemplateCols, "7", "|") == -1) strTemplateCols += "|" + "7";
                if (Reports.FindColumnIndex(strTemplateCols, "12", "|") == -1) strTemplateCols += "|" + "12";
                if (Reports.FindColumnIndex(strTemplateCols, "368", "|") == -1) strTemplateCols += "|" + "368";
                if (Reports.FindColumnIndex(strTemplateCols, "905", "|") == -1) strTemplateCols += "|" + "905";
                if (Reports.FindColumnIndex(strTemplateCols, "906", "|") == -1) strTemplateCols += "|" + "906";
                if (Reports.FindColumnIndex(strTemplateCols, "424", "|") == -1) strTemplateCols += "|" + "424";
                if (Reports.FindColumnIndex(strTemplateCols, "430", "|") == -1) strTemplateCols += "|" + "430";
                if (Reports.FindColumnIndex(strTemplateCols, "5000", "|") == -1) strTemplateCols += "|" + "5000";
                if (Reports.FindColumnIndex(strTemplateCols, "399", "|") == -1) strTemplateCols += "|" + "399";
                if (Reports.FindColumnIndex(strTemplateCols, "5040", "|") == -1) strTemplateCols += "|" + "5040";
                if (Reports.FindColumnIndex(strTemplateCols, "72", "|") == -1) strTemplateCols += "|" + "72";
                if (Reports.FindColumnIndex(strTemplateCols, "471", "|") == -1) strTemplateCols = strTemplateCols + "|" + "471";
                if (Reports.FindColumnIndex(strTemplateCols, "474", "|") == -1) strTemplateCols = strTemplateCols + "|" + "474";
                if (Reports.FindColumnIndex(strTemplateCols, "475", "|") == -1) strTemplateCols = strTemplateCols + "|" + "475";
                if (Reports.FindColumnIndex(strTemplateCols, "513", "|") == -1) strTemplateCols += "|" + "513";
                if (Reports.FindColumnIndex(strTemplateCols, "399", "|") == -1) strTemplateCols += "|" + "399";
                if (Reports.FindColumnIndex(strTemplateCols, "1", "|") == -1) strTemplateCols += "|" + "1";
                if (Reports.FindColumnIndex(strTemplateCols, "43", "|") == -1) strTemplateCols += "|" + "43";
                if (Reports.FindColumnIndex(strTemplateCols, "31", "|") == -1) strTemplateCols += "|" + "31";
                if (Reports.FindColumnIndex(strTemplateCols, "32", "|") == -1) strTemplateCols += "|" + "32";
                if (Reports.FindColumnIndex(strTemplateCols, "33", "|") == -1) strTemplateCols += "|" + "33";
                if (Reports.FindColumnIndex(strTemplateCols, "34", "|") == -1) strTemplateCols += "|" + "34";
                if (Reports.FindColumnIndex(strTemplateCols, "35", "|") == -1) strTemplateCols += "|" + "35";
                if (Reports.FindColumnIndex(strTemplateCols, "494", "|") == -1) strTemplateCols += "|" + "494";

                // 1111 is added only for tablet or HTML mobile callers, matching the test in the
                // row loop.
                if (Reports.FindColumnIndex(strTemplateCols, "1111", "|") == -1 && (IsTabletDevice | IsHTMLMobileDevice))
                    strTemplateCols += "|" + "1111";

                if (Reports.FindColumnIndex(strTemplateCols, "495", "|") == -1) strTemplateCols += "|" + "495";

                if (Reports.FindColumnIndex(strTemplateCols, "OrderId", "|") == -1) strTemplateCols += "|" + "OrderId";

                if (Reports.FindColumnIndex(strTemplateCols, "Publisher", "|") == -1)
                    strTemplateCols += "|Publisher";

                // The split gives the column order used both for creating columns and for filling
                // rows.
                string[] strArrTemplateCols = strTemplateCols.Split(Convert.ToChar("|"));

                DataTable dtTradeBook = new DataTable();

                // Columns are added without a duplicate check, so an assigned list that repeats an
                // id makes Columns.Add throw, and the method returns null.
                for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                {
                    dtTradeBook.Columns.Add(strArrTemplateCols[intCellIdx], typeof(System.String)); 
                }

                strSymbol = (strSymbol.ToUpper()).Replace("'", "`");
                Database dbOdinConnect = DatabaseFactory.CreateDatabase(strOCTranConn, true);

                DataTable dtLanteTorTradeBook;
                // bCalledFromSL picks the IxtaVel procedure, which also takes the product type and
                // order id; the LanteTor procedure gets neither. Neither call passes an exchange
                // order number, unlike the order book procedures.
                if (bCalledFromSL)
                    dtLanteTorTradeBook = dbOdinConnect.ExecuteDataSet("stp_GetTradeBookForIxtaVel",
                    strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked), strProductType, strOrderId).Tables[0];
                else
                    dtLanteTorTradeBook = dbOdinConnect.ExecuteDataSet("stp_GetTradeBookForLanteTor",
                    strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)).Tables[0];

                DataRow drTradeBook = null;

                // The publisher lookup is loaded once, before the row loop.
                System.Collections.Generic.Dictionary<string, string> dcPublishers = CommonMethods.LoadPublisherListFromOMEx();

                for (int iRowIdx = 0; iRowIdx < dtLanteTorTradeBook.Rows.Count; iRowIdx++)
                {
                    drTradeBook = dtTradeBook.NewRow();

                    for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                    {
                        if (strArrTemplateCols[intCellIdx] == "905")
                        {
                            if (strManagerVersion == "9.1.0.5") drTradeBook[strArrTemplateCols[intCellIdx]] = "";
                            else drTradeBook[strArrTemplateCols[intCellIdx]] = dtLanteTorTradeBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "906")
                        {
                            if (strManagerVersion == "9.1.0.5") drTradeBook[strArrTemplateCols[intCellIdx]] = "";
                            else drTradeBook[strArrTemplateCols[intCellIdx]] = dtLanteTorTradeBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "1111" && (IsTabletDevice | IsHTMLMobileDevice))
                        {
                            // Here the Scrip's normal and mapped segment ids and its exchange name
                            // all come from the row's 1 column, so that column must hold a value
                            // Convert.ToInt32 can parse. The result of
                            // ConvertToMappedSegmentTablet goes into 1111.
                            Scrip objscrip = new Scrip();
                            objscrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dtLanteTorTradeBook.Rows[iRowIdx]["1"]));
                            objscrip.MapMarketSegmentId = Convert.ToInt32(dtLanteTorTradeBook.Rows[iRowIdx]["1"]);
                            objscrip.ExchangeName = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["1"]);
                            objscrip.InstrumentName = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["43"]);
                            objscrip.Symbol = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["31"]);
                            objscrip.ExpiryDate = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["33"]);
                            objscrip.StrikePrice = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["34"]);
                            objscrip.OptionType = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["35"]);
                            objscrip.Series = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["32"]);
                            objscrip.DecimalLocator = Convert.ToString(dtLanteTorTradeBook.Rows[iRowIdx]["399"]);

                            drTradeBook[strArrTemplateCols[intCellIdx]] = CommonMethods.ConvertToMappedSegmentTablet(objscrip, true);
                        }
                        else if (strArrTemplateCols[intCellIdx] == "Publisher")
                        {
                            // Same publisher rule as the order book: a two-character code taken
                            // from positions 8 and 9 of 495 remarks that are at least ten
                            // characters long.
                            string udRemarks = dtLanteTorTradeBook.Rows[iRowIdx]["495"].ToString();
                            string PublisherName = string.Empty;
                            if (!string.IsNullOrEmpty(udRemarks) && udRemarks.Length >= 10)
                            {
                                string publisherCode = udRemarks.Substring(8, 2);
                                PublisherName = dcPublishers.ContainsKey(publisherCode) ? dcPublishers[publisherCode] : "";
                            }
                            drTradeBook[strArrTemplateCols[intCellIdx]] = PublisherName;
                        }
                        else
                        {
                            // Ids without a matching source column are left empty.
                            if (dtLanteTorTradeBook.Columns.IndexOf(strArrTemplateCols[intCellIdx]) != -1)
                            {
                                drTradeBook[strArrTemplateCols[intCellIdx]] = dtLanteTorTradeBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                            }
                        }
                    }
                    dtTradeBook.Rows.Add(drTradeBook);
                    drTradeBook = null;
                }
                // The result holds trade rows, then the template column list, then the assigned
                // columns row.
                dtTemplateColumns.TableName = null;
                dsTradeBook.Tables.Add(dtTradeBook);
                dsTradeBook.Tables.Add(dtTemplateColumns);
                dsTradeBook.Tables.Add(dtAssignedColumns);
            }
            catch (Exception erx)
            {
                // Any failure is logged and the caller receives null.
                ErrorLog.WriteLog("Reports.cs", "GetTradeBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }
            return dsTradeBook;
        }
        /// <summary>
        /// Builds a per-ISIN holdings summary. Holdings rows come from Redis when enabled, or else
        /// from stp_GenerateClientDPReceivableView. COMBINED rows become Portfolio entries with a
        /// total quantity. Tokens for each ISIN are priced from the market feed, the highest last
        /// traded price per portfolio is kept, and market value, cost and gain figures are
        /// computed. Only NSE, BSE and MSE holdings with a non-zero quantity are returned, sorted
        /// by CompanyName. An empty holdings result or any exception gives null.
        /// </summary>
        public static DataTable GetStockView(string strODINConnection, string strUserId, string strGroupId,
        int intExchange, string strSymbol, string strISINCode,
       string strManagerVersion, string strODINFeedConnection, int iVal, string LoginAllowedExchanges, string strUserCode = "", string sManagerInstId = "")
        {
            DataTable dtDPReceivableView = null;
            DataTable dtFeed = null;
            DataTable dtReturn = new DataTable();
            Collection<Scrip> tokenfilters = null;
            List<Portfolio> ODINPortFolios = null;
            List<string> lstExchange = new List<string>();
            try
            {
                // Holdings are read from Redis only when USER_DATA_IN_REDIS_FLAG is "ON". A null
                // result from Redis falls through to the database query.
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                    dtDPReceivableView = Reports.GetStockViewDataFromRedis(strUserId, strGroupId, strUserCode, intExchange, strSymbol, strISINCode, sManagerInstId);
                if (dtDPReceivableView == null)
                {
                    Database mgrConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);
                    DataSet dsHoldings = mgrConnection.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId, strGroupId, intExchange, strSymbol, strISINCode, 0);

                    // The database result is used only when it holds exactly one table. Any other
                    // shape leaves the holdings table null; reading its Rows then throws, and the
                    // catch returns null.
                    if (dsHoldings != null && dsHoldings.Tables.Count == 1)
                        dtDPReceivableView = dsHoldings.Tables[0];
                }
                if (dtDPReceivableView.Rows.Count > 0)
                {
                    string strToken;
                    Portfolio oPortFolio;
                    foreach (DataRow dr in dtDPReceivableView.Rows)
                    {
                        int FeedSegID = CommonMethods.GetMappedMarketSegmentId(dr["sExchange"].ToString());
                        if (FeedSegID > 0 && !lstExchange.Contains(FeedSegID.ToString()))
                        {
                            lstExchange.Add(FeedSegID.ToString());
                        }
                    }
                    strToken = string.Empty;
                    tokenfilters = new Collection<Scrip>();
                    oPortFolio = null;
                    ODINPortFolios = new List<Portfolio>();
                    // LoginAllowedExchanges is a $-separated list of normal segment ids. A token
                    // enters the first filter set only when its segment, converted back to normal,
                    // is in this list.
                    List<string> lstclientExchange = LoginAllowedExchanges.Split('$').ToList();
                    foreach (DataRow dr in dtDPReceivableView.Rows)
                    {
                        // Only COMBINED rows create a Portfolio. Per-exchange rows are attached to
                        // it later by matching ISIN.
                        if (dr["sExchange"].ToString().Equals("COMBINED"))
                        {
                            oPortFolio = new Portfolio();
                            oPortFolio.iScrip = new List<Scrip>();
                            oPortFolio.isinCode = dr["sISINCode"].ToString().Trim();
                            oPortFolio.avgPrice = dr["nUploadedAvgBuyPrice"].ToString();
                            oPortFolio.PrefToken = dr["nPreferredMTMToken"].ToString();
                            oPortFolio.PrefMktSegId = dr["nPreferredMTMMarketSegmentId"].ToString();
                            // An uploaded average of exactly "0" becomes NA, which also makes the
                            // investment cost 0 later.
                            if (oPortFolio.avgPrice == "0") oPortFolio.avgPrice = "NA";
                            oPortFolio.ltp = dr["sLTP"].ToString();
                            // The portfolio's starting exchange comes from the first row in table
                            // order whose LTP and ISIN both match this COMBINED row. The COMBINED
                            // row matches itself, so it can win if it comes first. The exchange is
                            // replaced later by the exchange of the highest-priced feed match.
                            foreach (DataRow dr1 in dtDPReceivableView.Rows)
                            {
                                if (dr1["sLTP"].ToString().Trim() == dr["sLTP"].ToString().Trim() && dr["sISINCode"].ToString().Trim() == dr1["sISINCode"].ToString().Trim())
                                {
                                    oPortFolio.exchange = dr1["sExchange"].ToString();
                                    break;
                                }
                            }
                            // Total quantity adds DP, receivable and pool available, counting any
                            // value that contains NA as 0. Example: DP "100", receivable "NA" and
                            // pool "50" give 150.
                            long totQty = (dr["sDPAvailable"].ToString().Contains("NA") ? 0 : Convert.ToInt64(dr["sDPAvailable"].ToString())) + (dr["sRecvAvailable"].ToString().Contains("NA") ? 0 : Convert.ToInt64(dr["sRecvAvailable"].ToString())) + (dr["sPoolAvailable"].ToString().Contains("NA") ? 0 : Convert.ToInt64(dr["sPoolAvailable"].ToString()));
                            oPortFolio.qty = totQty.ToString();
                            ODINPortFolios.Add(oPortFolio);
                        }
                    }
                    string strTokSegReq = string.Empty;
                    Dictionary<string, string> dictISINToTokens = new Dictionary<string, string>();
                    // Second pass over every holdings row. Rows with a token become Scrip filters,
                    // are recorded per ISIN, and are attached to the matching portfolios.
                    foreach (DataRow dr in dtDPReceivableView.Rows)
                    {
                        string strname = string.Empty;
                        Scrip objtokenfilter = null;
                        if (dr["nToken"].ToString() != "")
                        {
                            strToken = dr["nToken"].ToString();
                            int FeedSegID = CommonMethods.GetMappedMarketSegmentId(dr["sExchange"].ToString());

                            objtokenfilter = new Scrip();
                            objtokenfilter.TokenNo = Convert.ToInt32(strToken);
                            objtokenfilter.MapMarketSegmentId = FeedSegID;
                            objtokenfilter.ExchangeName = dr["sExchange"].ToString();
                            objtokenfilter.MarketSegmentId = FeedSegID;
                            objtokenfilter.Series = dr["sSeries"].ToString();
                            objtokenfilter.Symbol = dr["sSymbol"].ToString();
                            objtokenfilter.InstrumentName = "EQUITIES";

                            // Each token is recorded as token$segment, and tokens for the same
                            // ISIN are joined with a pipe. Example: one ISIN with token 22 on
                            // segment 1 and token 500 on segment 3 gives "22$1|500$3".
                            strTokSegReq = strToken + "$" + FeedSegID;

                            if (!dictISINToTokens.ContainsKey(dr["sISINCode"].ToString()))
                            {
                                dictISINToTokens.Add(dr["sISINCode"].ToString(), strTokSegReq);
                            }
                            else
                            {
                                strTokSegReq = dictISINToTokens[dr["sISINCode"].ToString()].ToString() + "|" + strTokSegReq;
                                dictISINToTokens[dr["sISINCode"].ToString()] = strTokSegReq;
                            }
                            strname = Convert.ToString(dr["sSecurityDesc"]);
                            objtokenfilter.SecurityDesc = strname;
                            // Only tokens on an allowed exchange enter this first filter set.
                            if (lstclientExchange.Contains(CommonMethods.ConvertFromMappedSegmentIdToNormal(FeedSegID).ToString()))
                                tokenfilters.Add(objtokenfilter);//Adding Scrip

                            // The scrip is attached to every portfolio whose ISIN equals the row's
                            // trimmed ISIN. A non-empty security description also becomes that
                            // portfolio's company name.
                            foreach (Portfolio oPortFolio1 in ODINPortFolios)
                            {
                                if (dr["sISINCode"].ToString().Trim().Equals(oPortFolio1.isinCode) && dr["nToken"].ToString() != "")
                                {
                                    oPortFolio1.iScrip.Add(objtokenfilter);
                                    if (!string.IsNullOrEmpty(strname)) oPortFolio1.companyName = strname;
                                }
                            }
                        }
                        else
                        {
                            // A row without a token, but with positive preferred token and
                            // segment, replaces the ISIN's whole token list with the single
                            // preferred token$segment pair. This happens only if an earlier row
                            // already added that ISIN, so row order decides whether the preferred
                            // token is used.
                            if (Convert.ToInt32(Convert.ToString(dr["nPreferredMTMToken"])) > 0 && Convert.ToInt32(Convert.ToString(dr["nPreferredMTMMarketSegmentId"])) > 0)
                            {
                                strTokSegReq = string.Empty;
                                if (dictISINToTokens.ContainsKey(dr["sISINCode"].ToString()))
                                {
                                    dictISINToTokens.Remove(Convert.ToString(dr["sISINCode"]));
                                    strToken = Convert.ToString(dr["nPreferredMTMToken"]);
                                    int strMktSegID = Convert.ToInt32(Convert.ToString(dr["nPreferredMTMMarketSegmentId"]));
                                    strTokSegReq = strToken + "$" + strMktSegID;
                                    dictISINToTokens.Add(dr["sISINCode"].ToString(), strTokSegReq);
                                }
                            }
                        }
                    }
                    // When any ISIN has tokens, the filter set is rebuilt from the dictionary. The
                    // allowed-exchange filter above no longer applies, and each filter carries
                    // only its token number and mapped segment.
                    if (dictISINToTokens.Count > 0)
                    {
                        tokenfilters = new Collection<Scrip>();
                        foreach (KeyValuePair<string, string> kvp in dictISINToTokens)
                        {
                            string[] strToks = Convert.ToString(kvp.Value).Split('|');
                            foreach (string Tok in strToks)
                            {
                                string[] TorkenMapToks = Tok.Split('$');
                                Scrip tf = new Scrip();
                                tf.TokenNo = Convert.ToInt32(TorkenMapToks[0]);
                                tf.MapMarketSegmentId = Convert.ToInt32(TorkenMapToks[1]);
                                tokenfilters.Add(tf);
                            }
                        }
                    }
                }
                // All collected tokens are priced in one feed request. The feed table is used only
                // when the request returns exactly one table.
                DataSet dsFeed = MWProcess.GetMWDataSet(tokenfilters, strODINFeedConnection, 1);
                if (dsFeed.Tables.Count == 1)
                {
                    dtFeed = dsFeed.Tables[0];
                }
                // The output is built only when there are holdings rows and the feed returned
                // exactly one table. Otherwise the result is null.
                if (dtDPReceivableView.Rows.Count > 0 && dsFeed.Tables.Count == 1)
                {
                    dtReturn.Columns.Add("CompanyName");
                    dtReturn.Columns.Add("Exchange");
                    dtReturn.Columns.Add("LastTradedPrice");
                    dtReturn.Columns.Add("PercentChange");
                    dtReturn.Columns.Add("ActualChange");
                    dtReturn.Columns.Add("Quantity");
                    dtReturn.Columns.Add("AveragePrice");
                    dtReturn.Columns.Add("CurrentMarketValue");
                    dtReturn.Columns.Add("InvestmentCost");
                    dtReturn.Columns.Add("UnrealizedGainLoss");
                    dtReturn.Columns.Add("PercentUnrealized");
                    dtReturn.Columns.Add("DailyGainLoss");
                    dtReturn.Columns.Add("ISINCode");
                    dtReturn.Columns.Add("Instr");
                    dtReturn.Columns.Add("Symbol");
                    dtReturn.Columns.Add("TOKSEGREQ");
                    dtReturn.Columns.Add("PrefMktSegId");
                    dtReturn.Columns.Add("PrefToken");
                    // For each portfolio, every attached scrip is matched to feed rows by token
                    // and segment id. The matching feed row with the highest last traded price
                    // sets the portfolio's LTP, exchange and change figures.
                    foreach (Portfolio p1 in ODINPortFolios)
                    {

                        double grossLTP = 0;
                        foreach (Scrip s1 in p1.iScrip)
                        {
                            foreach (DataRow dr in dtFeed.Rows)
                            {
                                if (dr["nToken"].ToString().Equals(s1.TokenNo.ToString()) && dr["nMarketSegmentId"].ToString().Equals(s1.MarketSegmentId.ToString()))
                                {
                                    p1.companyName = s1.SecurityDesc;
                                    // Prices are converted from the feed's raw form with
                                    // ConvertToRe, using the feed row's segment and decimal
                                    // locator. An LTP of "0.00" falls back to the converted close.
                                    string strLtp = CommonMethods.ConvertToRe(dr["nLastTradedPrice"].ToString(), Convert.ToInt32(dr["nMarketSegmentId"]), dr["nDecimalLocator"].ToString());
                                    string strClose = CommonMethods.ConvertToRe(dr["nClose"].ToString(), Convert.ToInt32(dr["nMarketSegmentId"]), dr["nDecimalLocator"].ToString());
                                    if (strLtp == "0.00")
                                        strLtp = CommonMethods.ConvertToRe(dr["nClose"].ToString(), Convert.ToInt32(dr["nMarketSegmentId"]), dr["nDecimalLocator"].ToString());
                                    // A price is taken only when it is strictly greater than the
                                    // best so far, which starts at 0. A portfolio whose feed
                                    // prices are all zero keeps the LTP and exchange from the
                                    // holdings row.
                                    if (Convert.ToDouble(strLtp) > grossLTP)
                                    {
                                        grossLTP = Convert.ToDouble(strLtp);
                                        p1.ltp = strLtp;
                                        p1.exchange = s1.ExchangeName;
                                        double strPercentChange = 0;
                                        // A percentage from the feed is read when present, but the
                                        // calculation below always replaces it.
                                        if (dr.Table.Columns.Contains("nPercentageChange"))
                                            strPercentChange = (Convert.ToDouble(dr["nPercentageChange"].ToString()) / Convert.ToDouble(dr["nDecimalLocator"].ToString()));

                                        // Change is LTP minus close. Percent change is change over
                                        // close times 100, or 0 when the raw close or raw LTP is
                                        // zero. Example: LTP 105.00 and close 100.00 give change
                                        // 5.00 and "+5.00"; LTP 95.00 gives "-5.00".
                                        double NetChange = Convert.ToDouble(strLtp) - Convert.ToDouble(strClose);

                                        if ((Convert.ToDouble(dr["nClose"].ToString()) != 0) && (Convert.ToDouble(dr["nLastTradedPrice"]) != 0))
                                        {
                                            strPercentChange = (Convert.ToDouble(NetChange) / Convert.ToDouble(strClose) * 100);
                                        }
                                        else
                                        {
                                            strPercentChange = 0;
                                        }
                                        // A plus sign is prefixed when the number's text has no
                                        // minus sign, so zero shows as "+0.00".
                                        if (strPercentChange.ToString().IndexOf("-") == -1)
                                        {
                                            p1.percentChange = "+" + strPercentChange.ToString("0.00");
                                        }
                                        else
                                        {
                                            p1.percentChange = strPercentChange.ToString("0.00");
                                        }
                                        p1.acutalChange = NetChange.ToString("0.00");
                                    }
                                }
                            }

                        }
                    }
                    // Only portfolios with a non-zero quantity whose chosen exchange is NSE, BSE
                    // or MSE are emitted. A non-numeric quantity throws.
                    foreach (Portfolio p1 in ODINPortFolios)
                    {
                        if (Convert.ToInt64(p1.qty) != 0 && (p1.exchange == "NSE" || p1.exchange == "BSE" || p1.exchange == "MSE"))
                        {
                            // Market value is quantity times LTP. Investment cost is quantity
                            // times average price, or 0 when the average is NA. Example: quantity
                            // 150, LTP 105 and average 90 give 15750 and 13500, so
                            // UnrealizedGainLoss is 2250 and PercentUnrealized is 2250 / 13500 *
                            // 100, about 16.67.
                            double CurrentMarketValue = Convert.ToDouble(p1.qty) * Convert.ToDouble(p1.ltp);
                            double investmentCost = 0;
                            if (p1.avgPrice != "NA")
                                investmentCost = Convert.ToDouble(p1.qty) * Convert.ToDouble(p1.avgPrice);
                            double change = 0;
                            if (p1.percentChange != "0" && p1.ltp != "0")
                                change = (Convert.ToDouble(p1.ltp) * Convert.ToDouble(p1.percentChange)) / 100;
                            double Unrealisedgainloss = 0;
                            // The percent stays 0 when the cost formats to 0.00, which avoids
                            // dividing by zero.
                            if (investmentCost.ToString("0.00") != "0.00")
                                Unrealisedgainloss = ((CurrentMarketValue - investmentCost) / (investmentCost)) * 100;
                            double dailygainloss = CurrentMarketValue - investmentCost;
                            // The reported daily gain is the per-share change times quantity. With
                            // change 5.00 and quantity 150 it is 750.00.
                            dailygainloss = Convert.ToDouble(p1.acutalChange) * Convert.ToDouble(p1.qty);
                            DataRow dr = dtReturn.NewRow();
                            dr["CompanyName"] = p1.companyName;
                            dr["Exchange"] = p1.exchange;
                            dr["LastTradedPrice"] = p1.ltp;

                            // An empty change or percent is reported as 0.00.
                            if (string.IsNullOrEmpty(p1.acutalChange))
                                dr["ActualChange"] = "0.00";
                            else
                                dr["ActualChange"] = p1.acutalChange;
                            if (string.IsNullOrEmpty(p1.percentChange))
                                dr["PercentChange"] = "0.00";
                            else
                                dr["PercentChange"] = p1.percentChange;

                            dr["Quantity"] = p1.qty;
                            string TokSegReqest = "";
                            // TOKSEGREQ lists every attached scrip as normalSegment|token|series
                            // followed by $. For example, two scrips give "1|22|A$3|500|A$".
                            for (int noIScric = 0; noIScric < p1.iScrip.Count; noIScric++)
                            {
                                int MKTSegID = CommonMethods.ConvertFromMappedSegmentIdToNormal(p1.iScrip[noIScric].MarketSegmentId);
                                TokSegReqest += MKTSegID + "|" + p1.iScrip[noIScric].TokenNo + "|" + p1.iScrip[noIScric].Series + "$";
                                // Instr and Symbol come from a scrip whose exchange name matches
                                // the portfolio's chosen exchange; when several match, the last
                                // one wins.
                                if (p1.exchange.Equals(p1.iScrip[noIScric].ExchangeName))
                                {
                                    dr["Instr"] = p1.iScrip[noIScric].InstrumentName;
                                    dr["Symbol"] = p1.iScrip[noIScric].Symbol;
                                }
                            }
                            dr["TOKSEGREQ"] = TokSegReqest;
                            dr["AveragePrice"] = p1.avgPrice;
                            dr["CurrentMarketValue"] = CurrentMarketValue.ToString();
                            dr["InvestmentCost"] = investmentCost.ToString();
                            dr["UnrealizedGainLoss"] = (CurrentMarketValue - investmentCost).ToString();
                            dr["PercentUnrealized"] = Unrealisedgainloss.ToString();
                            dr["DailyGainLoss"] = dailygainloss.ToString("0.00");
                            dr["ISINCode"] = p1.isinCode;
                            // The preferred segment is converted back to a normal segment id. A
                            // non-numeric value throws, and the whole call returns null.
                            dr["PrefMktSegId"] = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(p1.PrefMktSegId)).ToString();
                            dr["PrefToken"] = p1.PrefToken;
                            dtReturn.Rows.Add(dr);
                        }
                    }
                }
                else
                    dtReturn = null;
            }
            catch (Exception erx)
            {
                ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }

            if (dtReturn == null)
                return null;

            // Sorting through DefaultView and then ToTable returns a new table ordered by
            // CompanyName. An empty table skips the sort.
            if(dtReturn.Rows.Count > 0)
                dtReturn.DefaultView.Sort = "CompanyName Asc";


            return dtReturn.DefaultView.ToTable();
        }

        /// <summary>
        /// Fills a caller-supplied template table with one row per holdings row whose exchange is
        /// COMBINED or one of the allowed exchanges, mapping holdings fields into numbered template
        /// columns. Version lists in GenericConfigManager decide which extra columns are filled.
        /// When iVal is 1, a second pass prices tokens from the market feed, writes the LTP into
        /// column 8 and recomputes the value columns. The same template table is returned, or null
        /// on any exception.
        /// </summary>
        public static DataTable GetStockView(string strODINConnection,
        string strUserId, string strGroupId, int intExchange, string strSymbol, string strISINCode, DataTable dtTemplate,
        string strManagerVersion, string allowedExch, string strODINFeedConnection, int iVal,
        bool IsHTMLTabletDevice = false, bool IsHTMLMobileDevice = false, string strUserCode = "", string sManagerInstId="")
        {
            try
            {
                DataTable dtDPReceivableView = null;
                // Redis is tried first when USER_DATA_IN_REDIS_FLAG is "ON", falling back to the
                // database when it yields null.
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                    dtDPReceivableView = Reports.GetStockViewDataFromRedis(strUserId, strGroupId, strUserCode, intExchange, strSymbol, strISINCode, sManagerInstId);
                if (dtDPReceivableView == null)
                {
                    Database mgrConnection = DatabaseFactory.CreateDatabase(strODINConnection, true);

                    DataSet dsHoldings = mgrConnection.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId, strGroupId, intExchange, strSymbol, strISINCode, 0);

                    // Any non-empty result set is accepted here, while the other overload needs
                    // exactly one table. A null holdings table still throws on Rows and gives
                    // null.
                    if (dsHoldings != null && dsHoldings.Tables.Count > 0)
                        dtDPReceivableView = dsHoldings.Tables[0];
                }
                // With no holdings rows, the template is returned unchanged.
                if (dtDPReceivableView.Rows.Count > 0)
                {
                    DataRow dr;
                    DataRowCollection drc = dtDPReceivableView.Rows;

                    // allowedExch is a $-separated list of exchange codes. Each code except 37 is
                    // turned into an exchange name and appended, so two codes give
                    // "COMBINED$X$Y$". A non-numeric code throws.
                    string[] arrExchCode = allowedExch.Split("$".ToCharArray());
                    string strFilterStr = "COMBINED$";

                    for (int intChkCnt = 0; intChkCnt < arrExchCode.Length; intChkCnt++)
                    {
                        if (arrExchCode[intChkCnt] != (37).ToString())
                        {
                            string strEx = CommonMethods.GetExchangeName(Convert.ToInt32(arrExchCode[intChkCnt]));
                            strFilterStr = strFilterStr + strEx + "$";

                        }
                    }

                    // For manager versions not in the 10X list, columns 5043 to 5046 are removed
                    // from the template. Later writes to them check Contains first.
                    if (!(GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion)))
                    {

                        if (dtTemplate.Columns.Contains((5043).ToString()))
                        {
                            dtTemplate.Columns.Remove((5043).ToString());
                        }
                        if (dtTemplate.Columns.Contains((5044).ToString()))
                        {
                            dtTemplate.Columns.Remove((5044).ToString());
                        }

                        if (dtTemplate.Columns.Contains((5045).ToString()))
                        {
                            dtTemplate.Columns.Remove((5045).ToString());
                        }
                        if (dtTemplate.Columns.Contains((5046).ToString()))
                        {
                            dtTemplate.Columns.Remove((5046).ToString());
                        }
                    }
                    // 1111 is added for HTML tablet or mobile callers when the template does not
                    // already have it.
                    if (!(dtTemplate.Columns.Contains(1111.ToString())) && (IsHTMLTabletDevice | IsHTMLMobileDevice))
                    {
                        dtTemplate.Columns.Add(new System.Data.DataColumn(1111.ToString()));
                    }
                    foreach (DataRow filterdr in drc)
                    {
                        // A row is kept when its trimmed exchange name occurs anywhere in the
                        // filter string. This is a substring test, not an exact match on one
                        // $-separated entry.
                        if (strFilterStr.Contains(filterdr["sExchange"].ToString().Trim()))
                        {
                            dr = dtTemplate.NewRow();
                            if (IsHTMLTabletDevice | IsHTMLMobileDevice)
                            {
                                // A COMBINED row shows its symbol in 1111. Other rows build an
                                // equity Scrip with segment 0 and store what
                                // ConvertToMappedSegmentTablet returns.
                                if (filterdr["sExchange"].ToString() == "COMBINED")
                                    dr[(1111).ToString()] = filterdr["sSymbol"];
                                else
                                {
                                    Scrip objscrip = new Scrip();
                                    objscrip.MarketSegmentId = 0;
                                    objscrip.ExchangeName = Convert.ToString(filterdr["sExchange"]);
                                    objscrip.InstrumentName = "EQUITIES";
                                    objscrip.Symbol = Convert.ToString(filterdr["sSymbol"]);
                                    objscrip.ExpiryDate = "";
                                    objscrip.StrikePrice = "";
                                    objscrip.OptionType = "";
                                    objscrip.Series = Convert.ToString(filterdr["sSeries"]);

                                    dr[(1111).ToString()] = CommonMethods.ConvertToMappedSegmentTablet(objscrip, true);
                                }
                            }
                            // These fixed mappings need every named template column and holdings
                            // column to exist. A missing name throws, and the call returns null.
                            dr[(1).ToString()] = filterdr["sExchange"];
                            dr["5001"] = filterdr["sSymbol"];
                            dr["5002"] = filterdr["sISINCode"];
                            dr[(8).ToString()] = filterdr["sLTP"];
                            dr["5003"] = filterdr["sDPAvailable"];
                            dr["5004"] = filterdr["sDPBlock"];
                            dr["5005"] = filterdr["sDPFree"];
                            dr["5006"] = filterdr["sDPValue"];
                            dr["5007"] = filterdr["sRecvAvailable"];
                            dr["5008"] = filterdr["sRecvBlock"];
                            dr["5009"] = filterdr["sRecvFree"];
                            dr["5010"] = filterdr["sRecvValue"];
                            dr["5011"] = filterdr["sCurRecvAvailable"];
                            dr["5012"] = filterdr["sCurRecvBlock"];
                            dr["5013"] = filterdr["sCurvRecvFree"];
                            dr["5014"] = filterdr["sCurRecvValue"];
                            dr["5015"] = filterdr["sTotalAvailable"];
                            dr["5016"] = filterdr["sTotalBlock"];
                            dr["5017"] = filterdr["sTotalFree"];
                            dr["5018"] = filterdr["sTotalValue"];
                            dr["nSellOfToday"] = filterdr["nSellOfToday"];
                            dr["nSellOfReceivables"] = filterdr["nSellOfReceivables"];
                            dr["nSellOfDemat"] = filterdr["nSellOfDemat"];
                            dr[(7).ToString()] = filterdr["nToken"];
                            dr[(32).ToString()] = filterdr["sSeries"];
                            dr[(31).ToString()] = filterdr["sSymbol"];
                            // These columns are copied only when present. DPPOOLFree must exist on
                            // both tables.
                            if (dr.Table.Columns.Contains("DPPOOLFree") && filterdr.Table.Columns.Contains("DPPOOLFree"))
                            {
                                dr["DPPOOLFree"] = filterdr["DPPOOLFree"];
                            }
                            if (filterdr.Table.Columns.Contains("nPreferredMTMMarketSegmentId"))
                            {
                                dr["nPreferredMTMMarketSegmentId"] = filterdr["nPreferredMTMMarketSegmentId"];
                            }
                            if (filterdr.Table.Columns.Contains("nPreferredMTMToken"))
                            {
                                dr["nPreferredMTMToken"] = filterdr["nPreferredMTMToken"];
                            }
                            if (filterdr.Table.Columns.Contains("nNormal_MarketAllowed"))
                            {
                                dr["nNormal_MarketAllowed"] = filterdr["nNormal_MarketAllowed"];
                            }
                            // Collateral columns 5019 to 5023 are filled only when the
                            // _711_ACTIVE_STATUS setting is "ON".
                            if (ConfigManager._711_ACTIVE_STATUS == "ON")
                            {
                                dr["5019"] = filterdr["sCollateralQty"];
                                dr["5020"] = filterdr["sCollateralPrice"];
                                dr["5021"] = filterdr["sHairCutPercentage"];
                                dr["5022"] = filterdr["sSecurityCollateral"];
                                dr["5023"] = filterdr["sCreditForSale"];
                            }
                            dr["5024"] = filterdr["sSARCollateralQty"];
                            dr["5025"] = filterdr["sSARSecurityCollateral"];
                            dr["5026"] = filterdr["sTotalSecurityCollateral"];
                            if (strManagerVersion == "9.1.0.5+" || (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion)))
                            {
                                dr["5030"] = filterdr["sPOOLAvailable"];
                                dr["5031"] = filterdr["sPOOLBlock"];
                                dr["5032"] = filterdr["sPOOLFree"];
                                dr["5033"] = filterdr["sPOOLValue"];
                                dr["5034"] = filterdr["sPOOL_CollateralQty"];
                                dr["5035"] = filterdr["sPOOL_SecurityCollateral"];
                                dr["5036"] = filterdr["sPOOL_HairCutPercentage"];
                                dr["5037"] = filterdr["sSARHairCutPercentage"];
                                dr["5038"] = filterdr["sCFSHairCutPercentage"];
                                dr["5039"] = filterdr["sShortSellQty"];
                                dr["nSellOfPOOL"] = filterdr["nSellOfPOOL"];
                                // 5041 is pool available plus receivable available, each counted
                                // as 0 when it contains NA. Pool "20" and receivable "NA" give 20.
                                int pool = 0;
                                int recv = 0;
                                if (!Convert.ToString(filterdr["sPOOLAvailable"]).Contains("NA"))
                                    pool = Convert.ToInt32(filterdr["sPOOLAvailable"]);
                                if (!Convert.ToString(filterdr["sRecvAvailable"]).Contains("NA"))
                                    recv = Convert.ToInt32(filterdr["sRecvAvailable"]);
                                dr["5041"] = pool + recv;
                                // 5042 is NA if any of the three collateral quantities is NA, and
                                // otherwise their sum; for example 10, 5 and 0 give 15. This reads
                                // sCollateralQty even when the 711 setting is off.
                                if (Convert.ToString(filterdr["sCollateralQty"]).Contains("NA") || Convert.ToString(filterdr["sPOOL_CollateralQty"]).Contains("NA") || Convert.ToString(filterdr["sSARCollateralQty"]).Contains("NA"))
                                    dr["5042"] = "NA";
                                else
                                    dr["5042"] = Convert.ToInt32(filterdr["sCollateralQty"]) + Convert.ToInt32(filterdr["sPOOL_CollateralQty"]) + Convert.ToInt32(filterdr["sSARCollateralQty"]);
                                // The 10X-only columns are filled only if the holdings table has
                                // an sIndicator column.
                                if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                                {
                                    if (dtDPReceivableView.Columns.Contains("sIndicator"))
                                    {

                                        if (dr.Table.Columns.Contains((5044).ToString()))
                                        {
                                            // 5044 becomes NA when the indicator contains NA, is a
                                            // single space, or is empty after trimming the U+0001
                                            // character. Otherwise the indicator is copied.
                                            if (Convert.ToString(filterdr["sIndicator"]).Contains("NA") || Convert.ToString(filterdr["sIndicator"]) == " " || string.IsNullOrEmpty(filterdr["sIndicator"].ToString().Trim('\u0001')))
                                                dr[(5044).ToString()] = "NA";
                                            else
                                                dr[(5044).ToString()] = filterdr["sIndicator"].ToString();

                                        }
                                        if (dr.Table.Columns.Contains((5043).ToString()))
                                        {
                                            // 5043 shows the buy average to two decimals, or NA
                                            // when it is zero or negative.
                                            if (Convert.ToDouble(filterdr["nBuyAvgPrice"].ToString()) == 0 || (Convert.ToDouble(filterdr["nBuyAvgPrice"]) < 0))
                                                dr[(5043).ToString()] = "NA";
                                            else
                                                dr[(5043).ToString()] = Convert.ToDouble(filterdr["nBuyAvgPrice"]).ToString("F2");

                                        }
                                        // 5045 is LTP times (DP + pool + receivable), and 5046 is
                                        // (LTP minus buy average) times the same quantity.
                                        // Example: LTP 100, DP 50, pool 20, receivable 30 and buy
                                        // average 90 give 10000.00 and 1000.00.
                                        double ltp = 0;
                                        int qty = 0;
                                        if (!Convert.ToString(filterdr["sDPAvailable"]).Contains("NA"))
                                            qty = Convert.ToInt32(filterdr["sDPAvailable"].ToString());
                                        if (!Convert.ToString(filterdr["sLTP"]).Contains("NA"))
                                            ltp = Convert.ToDouble(filterdr["sLTP"].ToString());
                                        double buyavg = Convert.ToDouble(filterdr["nBuyAvgPrice"].ToString());
                                        if (dr.Table.Columns.Contains((5045).ToString()))
                                            dr[(5045).ToString()] = Convert.ToDouble((ltp * (qty + pool + recv))).ToString("F2");
                                        if (dr.Table.Columns.Contains((5046).ToString()))
                                            dr[(5046).ToString()] = Convert.ToDouble(((ltp - buyavg) * (qty + pool + recv))).ToString("F2");
                                    }
                                }

                            }
                            // Pledge collateral columns 5082 to 5085 are filled only for versions
                            // in the 10X plus CRP list.
                            if (GenericConfigManager.MANAGER_VERSION_10XPLUSCRP_LIST.ContainsKey(strManagerVersion)) {
                                dr["5082"] = filterdr["sDP_PledgeCollateralQty"];
                                dr["5083"] = filterdr["sDP_PledgeCollateral"];
                                dr["5084"] = filterdr["sPOOL_PledgeCollateralQty"];
                                dr["5085"] = filterdr["sPOOL_PledgeCollateral"];
                            }
                            // The row joins the caller's template table; all rows are added before
                            // the pricing pass reads them.
                            dtTemplate.Rows.Add(dr);
                            dr = null;
                        }
                    }
                    // iVal 1 turns on a live-price pass over the rows just added.
                    if (iVal == 1)
                    {
                        // Per ISIN, this pass keeps the pipe-joined token list (dictISINToTokens),
                        // the highest converted LTP (dictGrossLTP) and the highest raw close
                        // (dictGrossLTP2). dictGrossLTP1 maps each token string to its converted
                        // LTP.
                        Dictionary<string, string> dictISINToTokens = new Dictionary<string, string>();
                        Dictionary<string, string> dictGrossLTP = new Dictionary<string, string>();
                        Dictionary<string, string> dictGrossLTP1 = new Dictionary<string, string>();
                        Dictionary<string, string> dictGrossLTP2 = new Dictionary<string, string>();

                        Collection<Scrip> tokenfilters = new Collection<Scrip>();


                        String strToken = "";
                        String strMktSegID = "";
                        String strLTP = "0";
                        String strCloseLTP = "0";

                        double dbltotalqty = 0;
                        double dblGrossLtp = 0;
                        double dlltotalqty = 0;
                        double dblGrossLtp1 = 0;
                        double dbltotalqty2 = 0;
                        double dblGrossLtp2 = 0;

                        string[] arrtoksegs;

                        foreach (DataRow drFinal in dtDPReceivableView.Rows)
                        {
                            // Only rows with a token and an nNormal_MarketAllowed value other than
                            // "0" are priced. A holdings table without that column prices nothing.
                            if (drFinal["nToken"].ToString() != "" && drFinal.Table.Columns.Contains("nNormal_MarketAllowed") && drFinal["nNormal_MarketAllowed"].ToString() != "0")
                            {
                                strToken = drFinal["nToken"].ToString();
                                int FeedSegID = CommonMethods.GetMappedMarketSegmentId(drFinal["sExchange"].ToString());
                                // A mapped segment id of 257 is requested as 256, both in the
                                // token list and in the feed filter.
                                if (FeedSegID == 257)
                                    FeedSegID = 256;
                                strMktSegID = FeedSegID.ToString();

                                string strTokReq = strToken + "$" + strMktSegID;

                                if (!dictISINToTokens.ContainsKey(drFinal["sISINCode"].ToString()))
                                {
                                    dictISINToTokens.Add(drFinal["sISINCode"].ToString(), strTokReq);
                                }
                                else
                                {
                                    strTokReq = dictISINToTokens[drFinal["sISINCode"].ToString()].ToString() + "|" + strTokReq;
                                    dictISINToTokens[drFinal["sISINCode"].ToString()] = strTokReq;
                                }
                                Scrip tf = new Scrip();
                                tf.TokenNo = Convert.ToInt32(strToken);
                                tf.MapMarketSegmentId = FeedSegID;

                                tokenfilters.Add(tf);
                            }
                        }

                        // Once dsFeed1 is non-null it must have a first table; a set with no
                        // tables throws.
                        DataSet dsFeed1 = MWProcess.GetMWDataSet(tokenfilters, strODINFeedConnection, 1);
                        if (dsFeed1 != null)
                        {
                            if (dsFeed1.Tables[0].Rows.Count > 0)
                            {
                                // For each ISIN, each token$segment pair is matched to the first
                                // feed row with the same segment and token. The converted LTP
                                // replaces the ISIN's stored value only when it is strictly
                                // higher.
                                foreach (String strIsin in dictISINToTokens.Keys)
                                {
                                    string strGrossLTP = "0";
                                    arrtoksegs = dictISINToTokens[strIsin].Split('|');
                                    foreach (String toksegs in arrtoksegs)
                                    {
                                        arrtoksegs = toksegs.Split('$');
                                        strToken = arrtoksegs[0].ToString();
                                        strMktSegID = arrtoksegs[1].ToString();

                                        for (int j = 0; j < dsFeed1.Tables[0].Rows.Count; j++)
                                        {
                                            if (strMktSegID == dsFeed1.Tables[0].Rows[j]["nMarketSegmentId"].ToString() && strToken == dsFeed1.Tables[0].Rows[j]["nToken"].ToString())
                                            {
                                                // strGrossLTP resets to "0" for each ISIN and is
                                                // then read from the dictionary, so each comparison
                                                // is against the best value so far for that ISIN.
                                                if (dictGrossLTP.ContainsKey(strIsin)) strGrossLTP = dictGrossLTP[strIsin].ToString();

                                                strLTP = CommonMethods.ConvertToRe(dsFeed1.Tables[0].Rows[j]["nLastTradedPrice"].ToString(), Convert.ToInt32(dsFeed1.Tables[0].Rows[j]["nMarketSegmentId"]), dsFeed1.Tables[0].Rows[j]["nDecimalLocator"].ToString());

                                                if (Convert.ToDouble(strLTP) > Convert.ToDouble(strGrossLTP))
                                                {
                                                    if (!dictGrossLTP.ContainsKey(strIsin)) dictGrossLTP.Add(strIsin, strLTP);
                                                    else dictGrossLTP[strIsin] = strLTP;
                                                }

                                                // The per-token map is keyed by token number alone,
                                                // so the same token on two segments keeps the value
                                                // found last.
                                                dictGrossLTP1[strToken] = strLTP;
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The second pass finds the highest close per ISIN in the same
                                // way, again using only the first matching feed row per token.
                                foreach (String strIsin in dictISINToTokens.Keys)
                                {
                                    strCloseLTP = "0";
                                    arrtoksegs = dictISINToTokens[strIsin].Split('|');
                                    foreach (String toksegs in arrtoksegs)
                                    {
                                        arrtoksegs = toksegs.Split('$');
                                        strToken = arrtoksegs[0].ToString();
                                        strMktSegID = arrtoksegs[1].ToString();
                                        for (int j = 0; j < dsFeed1.Tables[0].Rows.Count; j++)
                                        {
                                            if (strMktSegID == dsFeed1.Tables[0].Rows[j]["nMarketSegmentId"].ToString() && strToken == dsFeed1.Tables[0].Rows[j]["nToken"].ToString())
                                            {
                                                if (dictGrossLTP2.ContainsKey(strIsin)) strCloseLTP = dictGrossLTP2[strIsin].ToString();

                                                // Close prices are compared and stored raw, without
                                                // ConvertToRe, and these raw values are what go into
                                                // column 76.
                                                strLTP = dsFeed1.Tables[0].Rows[j]["nClose"].ToString();

                                                if (Convert.ToDouble(strLTP) > Convert.ToDouble(strCloseLTP))
                                                {
                                                    if (!dictGrossLTP2.ContainsKey(strIsin)) dictGrossLTP2.Add(strIsin, strLTP);
                                                    else dictGrossLTP2[strIsin] = strLTP;
                                                }

                                                break;
                                            }
                                        }
                                    }
                                }


                                // Only ISINs that received a converted LTP above 0 are applied.
                                // Each template row whose 5002 equals the ISIN is updated, in
                                // table order.
                                foreach (String lstrIsin in dictGrossLTP.Keys)
                                {
                                    for (int j = 0; j < dtTemplate.Rows.Count; j++)
                                    {
                                        if (lstrIsin == Convert.ToString(dtTemplate.Rows[j]["5002"]))
                                        {
                                            // A row whose column 7 token is blank or 0 uses its
                                            // preferred token's feed LTP when both preferred
                                            // values are positive, and otherwise the ISIN's
                                            // highest LTP. Other rows take the LTP stored for
                                            // their own token, if there is one.
                                            if (Convert.ToString(dtTemplate.Rows[j][(7).ToString()]).Trim() == "" || Convert.ToString(dtTemplate.Rows[j][(7).ToString()]).Trim() == "0")
                                            {
                                                if (Convert.ToInt32(Convert.ToString(dtTemplate.Rows[j]["nPreferredMTMToken"])) > 0 && Convert.ToInt32(Convert.ToString(dtTemplate.Rows[j]["nPreferredMTMMarketSegmentId"])) > 0)
                                                {
                                                    // The preferred feed row is found with a
                                                    // DataTable.Select expression built from the two
                                                    // integers. No match leaves column 8 unchanged.
                                                    string selFilter = "nMarketSegmentId=" + (Convert.ToInt32(Convert.ToString(dtTemplate.Rows[j]["nPreferredMTMMarketSegmentId"]))) + " and nToken=" + (Convert.ToInt32(Convert.ToString(dtTemplate.Rows[j]["nPreferredMTMToken"])));
                                                    DataRow[] arrDRs = dsFeed1.Tables[0].Select(selFilter);
                                                    if (arrDRs != null && arrDRs.Length > 0)
                                                    {
                                                        string strLTPPrefer = CommonMethods.ConvertToRe(arrDRs[0]["nLastTradedPrice"].ToString(), Convert.ToInt32(arrDRs[0]["nMarketSegmentId"]), arrDRs[0]["nDecimalLocator"].ToString());
                                                        dtTemplate.Rows[j][(8).ToString()] = strLTPPrefer;
                                                    }
                                                }
                                                else
                                                {
                                                    dtTemplate.Rows[j][(8).ToString()] = dictGrossLTP[lstrIsin];
                                                }
                                            }
                                            else
                                            {
                                                if (dictGrossLTP1.ContainsKey(Convert.ToString(dtTemplate.Rows[j][(7).ToString()])))
                                                {
                                                    dtTemplate.Rows[j][(8).ToString()] = dictGrossLTP1[Convert.ToString(dtTemplate.Rows[j][(7).ToString()])];
                                                }
                                            }
                                            // Any failure writing column 76, such as a template
                                            // without that column, is swallowed so the value
                                            // recalculation below still runs.
                                            try
                                            {
                                                if (lstrIsin == Convert.ToString(dtTemplate.Rows[j]["5002"]))
                                                    if (dictGrossLTP2.ContainsKey(lstrIsin))
                                                        dtTemplate.Rows[j][(76).ToString()] = (dictGrossLTP2[lstrIsin]);
                                            }
                                            catch (Exception)
                                            {
                                            }
                                            // Values are recomputed from column 8. 5006 is LTP
                                            // times DP free (5005), 5010 is LTP times receivable
                                            // free (5009), 5018 is LTP times total free (5017),
                                            // 5033 is LTP times pool free (5032), and 5014 is LTP
                                            // times current receivable free (5013). Each is
                                            // formatted F2, and quantities containing NA count as
                                            // 0.
                                            if (!Convert.ToString(dtTemplate.Rows[j][(8).ToString()]).Contains("NA"))
                                                dblGrossLtp = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[j][(8).ToString()]));
                                            if (!Convert.ToString(dtTemplate.Rows[j]["5005".ToString()]).Contains("NA"))
                                                dbltotalqty = Convert.ToInt32(dtTemplate.Rows[j]["5005".ToString()]);
                                            else
                                                dbltotalqty = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[j]["5009".ToString()]).Contains("NA"))
                                                dblGrossLtp1 = Convert.ToInt32(dtTemplate.Rows[j]["5009".ToString()]);
                                            else
                                                dblGrossLtp1 = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[j]["5017".ToString()]).Contains("NA"))
                                                dlltotalqty = Convert.ToInt32(dtTemplate.Rows[j]["5017".ToString()]);
                                            else
                                                dlltotalqty = 0;
                                            // 5032 can also be empty, since pool columns are
                                            // filled only for some versions, so an empty string
                                            // counts as 0 too.
                                            if (!Convert.ToString(dtTemplate.Rows[j]["5032".ToString()]).Contains("NA") && Convert.ToString(dtTemplate.Rows[j]["5032".ToString()]) != "")
                                                dbltotalqty2 = Convert.ToInt32(dtTemplate.Rows[j]["5032".ToString()]);
                                            else
                                                dbltotalqty2 = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[j]["5013".ToString()]).Contains("NA"))
                                                dblGrossLtp2 = Convert.ToInt32(dtTemplate.Rows[j]["5013".ToString()]);
                                            else
                                                dblGrossLtp2 = 0;

                                            // Example: LTP 250.50 and a 5005 of 40 set 5006 to
                                            // 10020.00.
                                            dtTemplate.Rows[j]["5006".ToString()] = (dblGrossLtp * dbltotalqty).ToString("F2");
                                            dtTemplate.Rows[j]["5010".ToString()] = (dblGrossLtp * dblGrossLtp1).ToString("F2");
                                            dtTemplate.Rows[j]["5018".ToString()] = (dblGrossLtp * dlltotalqty).ToString("F2");
                                            dtTemplate.Rows[j]["5033".ToString()] = (dblGrossLtp * dbltotalqty2).ToString("F2");
                                            dtTemplate.Rows[j]["5014".ToString()] = (dblGrossLtp * dblGrossLtp2).ToString("F2");
                                            // Once a COMBINED row for the ISIN has been updated,
                                            // the scan for that ISIN stops, so later rows with the
                                            // same ISIN keep their earlier values.
                                            if (Convert.ToString(dtTemplate.Rows[j][(1).ToString()]).Trim() == "COMBINED")
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                      // Still inside the iVal 1 pass: for 10X versions with 5044 present, every
                      // template row gets 5045 and 5046 recomputed from column 8, now also
                      // counting current receivable available (5011). Example: LTP 100, DP 50,
                      // pool 20, receivable 30, current 10 and buy average 90 give 11000.00 and
                      // 1100.00.
                      double  buyavg = 0;
                        if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                        {
                            if (dtTemplate.Columns.Contains("5044"))
                            {
                                for (int j = 0; j < dtTemplate.Rows.Count; j++)
                                {
                                    int pool = 0;
                                    int recv = 0;
                                    int dpqty = 0;
                                    int curqty = 0;
                                    if (!Convert.ToString(dtTemplate.Rows[j]["5030".ToString()]).Contains("NA"))
                                        pool = Convert.ToInt32(dtTemplate.Rows[j]["5030".ToString()]);
                                    if (!Convert.ToString(dtTemplate.Rows[j]["5003".ToString()]).Contains("NA"))
                                        dpqty = Convert.ToInt32(dtTemplate.Rows[j]["5003".ToString()]);
                                    if (!Convert.ToString(dtTemplate.Rows[j]["5007".ToString()]).Contains("NA"))
                                        recv = Convert.ToInt32(dtTemplate.Rows[j]["5007".ToString()]);
                                    if (!Convert.ToString(dtTemplate.Rows[j]["5043".ToString()]).Contains("NA"))
                                        buyavg = Convert.ToDouble(dtTemplate.Rows[j]["5043".ToString()].ToString());
                                    else
                                        buyavg = 0;
                                    if (!Convert.ToString(dtTemplate.Rows[j][(8).ToString()]).Contains("NA"))
                                        dblGrossLtp = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[j][(8).ToString()]));
                                    else
                                        dblGrossLtp = 0;
                                    if (!Convert.ToString(dtTemplate.Rows[j]["5011".ToString()]).Contains("NA"))
                                        curqty = Convert.ToInt32(Convert.ToString(dtTemplate.Rows[j]["5011".ToString()]));
                                    string strMTM= Convert.ToDouble((dblGrossLtp * (dpqty + pool + recv + curqty))).ToString("F2");
                                    string strrealizedgain= Convert.ToDouble(((dblGrossLtp - buyavg) * (dpqty + pool + recv + curqty))).ToString("F2");
                                    dtTemplate.Rows[j]["5045".ToString()]= strMTM;
                                    dtTemplate.Rows[j]["5046".ToString()]= strrealizedgain;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception erx)
            {
                ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }
            // The caller's template table is filled in place and returned.
            return dtTemplate;
        }
        #region GetGTDOrderBook
        /// <summary>
        /// Synchronous GTD order book. Columns always come from a Template loaded with report type
        /// 12, with no header flag. The layout is padded with mandatory ids, and each row from
        /// stp_GetGTDOrderBookForIxtaVel is copied with a few derived values. The result holds the
        /// order rows, the template column list and the one-row AssignedColumns table. Any
        /// exception yields null.
        /// </summary>
        public static DataSet GetGTDOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId,
          int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo,
          string strManagerVersion,
          string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, bool bCalledFromSL = false, Constants.RequestProduct ReqProduct = Constants.RequestProduct.None)
        {
            DataSet dsOrderBook = null;
            DataTable dtAssignedColumns = new DataTable();
            DataTable dtAllTemplateColumns = new DataTable();

            try
            {
                dsOrderBook = new DataSet();

                if (strPOSChecked.Length == 0) strPOSChecked = "0";
                if (strSORChecked.Length == 0) strSORChecked = "0";
                if (strSPOSChecked.Length == 0) strSPOSChecked = "0";

                // bCalledFromSL is passed to the Template constructor, which also provides the
                // assigned columns used below.
                Template objTemplate = new Template(strOCProfileConn, strUserCode, 12, bCalledFromSL, false);
                DataTable dtTemplateColList = objTemplate.CompleteColumnList;
                dtAllTemplateColumns = dtTemplateColList.Copy();
                dtAssignedColumns.Columns.Add("AssignedColumns", typeof(System.String));

                string strAssignedColumns = "";
                strAssignedColumns = objTemplate.AssignedColumns;

                DataRow drAssgnCols = dtAssignedColumns.NewRow();
                drAssgnCols[0] = strAssignedColumns;
                dtAssignedColumns.Rows.Add(drAssgnCols);

                string strFldDelimit = "|";
                // The same five leading ids as the async order book: 110012, 900931, 110014,
                // 110015 and 110016.
                string strTemplateCols = "110012" + strFldDelimit + "900931" + strFldDelimit;
                strTemplateCols = strTemplateCols + "110014" + strFldDelimit + "110015" + strFldDelimit + "110016";
                strTemplateCols = strTemplateCols + strFldDelimit + strAssignedColumns;

                // These checks call this class's own FindColumnIndex, while the other methods call
                // the one on Reports.
                if (FindColumnIndex(strTemplateCols, "7", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7";
                if (FindColumnIndex(strTemplateCols, "10", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "10";
                if (FindColumnIndex(strTemplateCols, "47", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "47";
                if (FindColumnIndex(strTemplateCols, "48", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "48";
                if (FindColumnIndex(strTemplateCols, "399", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "399";
                if (ConfigManager.DGCX_CINNOBAR == "ON")
                {
                    if (FindColumnIndex(strTemplateCols, "181", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "181";
                }
                if (FindColumnIndex(strTemplateCols, "43", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "43";
                if (FindColumnIndex(strTemplateCols, "31", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "31";
                if (FindColumnIndex(strTemplateCols, "32", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "32";
                if (FindColumnIndex(strTemplateCols, "33", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "33";
                if (FindColumnIndex(strTemplateCols, "34", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "34";
                if (FindColumnIndex(strTemplateCols, "35", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "35";
                if (FindColumnIndex(strTemplateCols, "11", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "11";
                if (FindColumnIndex(strTemplateCols, "12", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "12";
                if (FindColumnIndex(strTemplateCols, "13", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "13";
                if (FindColumnIndex(strTemplateCols, "14", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "14";
                if (FindColumnIndex(strTemplateCols, "15", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "15";
                if (FindColumnIndex(strTemplateCols, "16", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "16";
                if (FindColumnIndex(strTemplateCols, "21", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "21";
                if (FindColumnIndex(strTemplateCols, "72", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "72";
                if (FindColumnIndex(strTemplateCols, "368", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "368";
                if (FindColumnIndex(strTemplateCols, "254", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "254";
                if (FindColumnIndex(strTemplateCols, "18", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "18";
                if (FindColumnIndex(strTemplateCols, "28", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "28";
                if (FindColumnIndex(strTemplateCols, "1", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1";
                if (FindColumnIndex(strTemplateCols, "383", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "383";
                if (FindColumnIndex(strTemplateCols, "19", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "19";
                if (FindColumnIndex(strTemplateCols, "20", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "20";
                if (FindColumnIndex(strTemplateCols, "901", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "901";
                if (FindColumnIndex(strTemplateCols, "903", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "903";
                if (FindColumnIndex(strTemplateCols, "904", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "904";
                if (FindColumnIndex(strTemplateCols, "424", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "424";
                if (FindColumnIndex(strTemplateCols, "430", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "430";
                if (FindColumnIndex(strTemplateCols, "5000", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5000";
                if (FindColumnIndex(strTemplateCols, "902", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "902";
                if (FindColumnIndex(strTemplateCols, "60", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "60";
                if (FindColumnIndex(strTemplateCols, "5040", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "5040";
                if (FindColumnIndex(strTemplateCols, "513", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "513";

                if (FindColumnIndex(strTemplateCols, "462".ToString(), strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("462");

                // Here 1111 is added for every caller, with no device check, and the row loop
                // always fills it.
                if (FindColumnIndex(strTemplateCols, "1111", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "1111";
                if (FindColumnIndex(strTemplateCols, "486", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "486";
                if (FindColumnIndex(strTemplateCols, "57", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "57";
                if (FindColumnIndex(strTemplateCols, "489", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "489";
                if (FindColumnIndex(strTemplateCols, "490", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "490";
                if (FindColumnIndex(strTemplateCols, "491", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "491";
                if (FindColumnIndex(strTemplateCols, "492", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "492";
                if (FindColumnIndex(strTemplateCols, "493", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "493";
                if (FindColumnIndex(strTemplateCols, "503", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "503";
                if (FindColumnIndex(strTemplateCols, "7000", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "7000";
                if (FindColumnIndex(strTemplateCols, "7001", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7001");
                if (FindColumnIndex(strTemplateCols, "7002", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7002");
                if (FindColumnIndex(strTemplateCols, "7003", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7003");
                if (FindColumnIndex(strTemplateCols, "7004", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7004");
                if (FindColumnIndex(strTemplateCols, "7007", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7007");
                if (FindColumnIndex(strTemplateCols, "7006", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7006");
                if (FindColumnIndex(strTemplateCols, "7009", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + ("7009");
                // nFirstLegPrice and nSecondLegPrice are named columns, copied by name if the
                // procedure returns them.
                if (FindColumnIndex(strTemplateCols, "nFirstLegPrice", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + "nFirstLegPrice";
                if (FindColumnIndex(strTemplateCols, "nSecondLegPrice", strFldDelimit) == -1) strTemplateCols = strTemplateCols + strFldDelimit + "nSecondLegPrice";
                if (FindColumnIndex(strTemplateCols, "254", strFldDelimit) == -1) strTemplateCols += strFldDelimit + "254";

                string[] strArrTemplateCols = strTemplateCols.Split(Convert.ToChar(strFldDelimit));

                DataTable dtOrderBook = new DataTable();

                // 250 is created just before 12, and 989 just before 1. There is no duplicate
                // check, so a list that repeats an id, or already names 250 or 989, throws on Add.
                for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                {
                    if (strArrTemplateCols[intCellIdx] == "12") dtOrderBook.Columns.Add("250", typeof(System.String));
                    if (strArrTemplateCols[intCellIdx] == "1") dtOrderBook.Columns.Add("989", typeof(System.String));
                    dtOrderBook.Columns.Add(strArrTemplateCols[intCellIdx], typeof(System.String));
                }

                strSymbol = (strSymbol.ToUpper()).Replace("'", "`");
                Database dbOdinConnect = DatabaseFactory.CreateDatabase(strOCTranConn, true);

                DataSet ds = (bCalledFromSL) ? dbOdinConnect.ExecuteDataSet("stp_GetGTDOrderBookForIxtaVel",
                strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)) :
                dbOdinConnect.ExecuteDataSet("stp_GetGTDOrderBookForIxtaVel",
                strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo,
                Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked));

                // Only the first result table is used.
                DataTable dtLanteTorOrderBook = ds.Tables[0];


                DataRow drOrderBook = null;

                for (int iRowIdx = 0; iRowIdx < dtLanteTorOrderBook.Rows.Count; iRowIdx++)
                {
                    drOrderBook = dtOrderBook.NewRow();

                    for (int intCellIdx = 0; intCellIdx < strArrTemplateCols.Length; intCellIdx++)
                    {
                        if (strArrTemplateCols[intCellIdx] == "110012")
                        {
                            // 110012 and 900931 are both set to "1" when the row's 7000 value is
                            // ACTIVE and its Status is not FROZEN, and to "0" otherwise. The
                            // source must therefore have 7000 and Status columns.
                            drOrderBook[strArrTemplateCols[intCellIdx]] = (dtLanteTorOrderBook.Rows[iRowIdx]["7000"].ToString() == "ACTIVE" && dtLanteTorOrderBook.Rows[iRowIdx]["Status"].ToString() != "FROZEN") ? "1" : "0";
                        }
                        else if (strArrTemplateCols[intCellIdx] == "900931")
                        {
                            drOrderBook[strArrTemplateCols[intCellIdx]] = (dtLanteTorOrderBook.Rows[iRowIdx]["7000"].ToString() == "ACTIVE" && dtLanteTorOrderBook.Rows[iRowIdx]["Status"].ToString() != "FROZEN") ? "1" : "0";
                        }
                        else if (strArrTemplateCols[intCellIdx] == "12")
                        {
                            // 12 carries the companion 250 value from the same row.
                            drOrderBook["250"] = dtLanteTorOrderBook.Rows[iRowIdx]["250"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "254")
                        {
                            drOrderBook["254"] = dtLanteTorOrderBook.Rows[iRowIdx]["254"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "1")
                        {
                            drOrderBook["989"] = dtLanteTorOrderBook.Rows[iRowIdx]["989"];
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "903")
                        {
                            if (strManagerVersion == "9.1.0.5") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            else drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "904")
                        {
                            if (strManagerVersion == "9.1.0.5") drOrderBook[strArrTemplateCols[intCellIdx]] = "";
                            else drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "5050")
                        {
                            // Decimal unbox, then HH:mm:ss formatting, as in the async order book.
                            // A non-decimal 5050 value throws.
                            decimal orderEntryTime = (decimal)dtLanteTorOrderBook.Rows[iRowIdx]["5050"];
                            string strEntryTime = CommonMethods.FormatDate(Convert.ToDouble(orderEntryTime), "HH:mm:ss");
                            drOrderBook["5050"] = strEntryTime;
                        }
                        else if (strArrTemplateCols[intCellIdx] == "1111")
                        {
                            Scrip objscrip = new Scrip();
                            objscrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dtLanteTorOrderBook.Rows[iRowIdx]["989"]));
                            objscrip.MapMarketSegmentId = Convert.ToInt32(dtLanteTorOrderBook.Rows[iRowIdx]["989"]);
                            objscrip.ExchangeName = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["1"]);
                            objscrip.InstrumentName = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["43"]);
                            objscrip.Symbol = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["31"]);
                            objscrip.ExpiryDate = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["33"]);
                            objscrip.StrikePrice = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["34"]);
                            objscrip.OptionType = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["35"]);
                            objscrip.Series = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["32"]);
                            objscrip.DecimalLocator = Convert.ToString(dtLanteTorOrderBook.Rows[iRowIdx]["399"]);

                            drOrderBook[strArrTemplateCols[intCellIdx]] = CommonMethods.ConvertToMappedSegmentTablet(objscrip, true);
                        }
                        else if (strArrTemplateCols[intCellIdx] == "110015")
                        {
                            drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx]["110015"];
                        }
                        else if (strArrTemplateCols[intCellIdx] == "7009")
                        {
                            // 7009 is derived rather than read: the 7007 value is converted to
                            // double and passed to CommonMethods.GetGTDDate.
                            double GtdDate = Convert.ToDouble(dtLanteTorOrderBook.Rows[iRowIdx]["7007"]);
                            string strGTDDate = CommonMethods.GetGTDDate(GtdDate);
                            drOrderBook[strArrTemplateCols[intCellIdx]] = strGTDDate;
                        }
                        else
                        {
                            if (dtLanteTorOrderBook.Columns.IndexOf(strArrTemplateCols[intCellIdx]) != -1)
                            {
                                drOrderBook[strArrTemplateCols[intCellIdx]] = dtLanteTorOrderBook.Rows[iRowIdx][strArrTemplateCols[intCellIdx]];
                            }
                        }
                    }

                    dtOrderBook.Rows.Add(drOrderBook);
                    drOrderBook = null;
                }
                dsOrderBook.Tables.Add(dtOrderBook);
                dsOrderBook.Tables.Add(dtAllTemplateColumns);
                dsOrderBook.Tables.Add(dtAssignedColumns);
            }
            catch (Exception erx)
            {
                ErrorLog.WriteLog("Reports.cs", "GetGTDOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }
            return dsOrderBook;
        }
        #endregion

        /// <summary>
        /// Returns the zero-based position of strColId among the fields of strAssignedCols, split
        /// on every character of strFieldDelimiter, or -1 when it is absent. Matching is exact and
        /// case-sensitive, so "7" does not match "17", and a repeated id returns its first
        /// position. Example: ("110012|900931|7|10", "7", "|") gives 2. A null list or delimiter
        /// makes Split or ToCharArray throw, and the catch reports -1.
        /// </summary>
        public static int FindColumnIndex(string strAssignedCols, string strColId, string strFieldDelimiter)
        {
            try
            {
                string[] strArrAssignedCols = strAssignedCols.Split(strFieldDelimiter.ToCharArray());
                List<string> listAssignedCol = new List<string>();
                for (int iArrCnt = 0; iArrCnt < strArrAssignedCols.Length; iArrCnt++)
                {
                    listAssignedCol.Add(strArrAssignedCols[iArrCnt]);
                }
                return listAssignedCol.IndexOf(strColId);
            }
            catch (Exception)
            {
                return -1;
            }
        }
        /// <summary>
        /// Runs stp_GetMultiLegBookForIxtaVel for the user with the given leg indicator and header
        /// flag. The procedure's DataSet is returned unchanged, or null after logging if the call
        /// throws.
        /// </summary>
        public static DataSet GetMultiLegOrderBook(string strOCTranConn, string strUserCode, int nLegIndicator, bool IsHeaderRequired)
        {
            DataSet dsOrderBook = null;
            try
            {
                Database dbOdinConnect = DatabaseFactory.CreateDatabase(strOCTranConn, true);
                dsOrderBook = dbOdinConnect.ExecuteDataSet("stp_GetMultiLegBookForIxtaVel",
                          strUserCode, nLegIndicator, IsHeaderRequired);

            }
            catch (Exception erx)
            {
                ErrorLog.WriteLog("Report_Rest.cs", "GetMultiLegOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, erx);

                return null;
            }
            return dsOrderBook;
        }
    }
}
