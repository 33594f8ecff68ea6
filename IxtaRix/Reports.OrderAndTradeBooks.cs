/*
 * Builds the order-book and trade-book result sets that callers display. GetOrderBook and
 * GetTradeBook share one pattern. Each picks the user's column ids from a device preset or a
 * Template, then appends every id the code needs as a '|' list. It builds an all-string DataTable
 * with those columns, runs one of two stored procedures chosen by bCalledFromSL, and copies each
 * fetched row cell by cell, with special handling for some ids. FindColumnIndex is the exact-token
 * lookup that keeps the appended list free of repeats. GetOrderBookNew runs the same order-book
 * procedures and returns their DataSet without reshaping.
 */
using Constants;
using eTrans;
using DaldeRel;
using FT.UserBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using eBuzzBL;
using FT.Constant;
using TradingBL;


namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Returns a DataSet whose tables are, in order: the reshaped order rows, a copy of the
        /// template's complete column list, and a one-row table holding the assigned column string.
        /// Any exception is logged and turns into a null return, so callers must check for null
        /// rather than expect an exception.
        /// </summary>
        public static DataSet GetOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId, int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo, bool IsMobileDevice, string strManagerVersion, string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, bool bCalledFromSL = false, bool IsTabletDevice = false, bool IsHTMLMobileDevice = false, Constant.Constants.RequestProduct ReqProduct = Constant.Constants.RequestProduct.Outright)
        {
            DataSet dsOrderBook = null;
            try
            {
                dsOrderBook = new DataSet();

                // Blank flag strings become "0" so the Convert.ToInt32 calls further down succeed;
                // a null flag is not covered here and throws on Length, which the catch turns into
                // a null result.
                if (strPOSChecked.Length == 0)
                    strPOSChecked = "0";

                if (strSORChecked.Length == 0)
                    strSORChecked = "0";
                if (strSPOSChecked.Length == 0)
                    strSPOSChecked = "0";

                Template objTemplate = null;
                DataTable dtCompCols = new DataTable();
                DataTable dtCompleteColumnList = new DataTable();

                // The template (kind 1 here, 2 in GetTradeBook) is read only for non-HTML-mobile
                // callers; for HTML mobile the second returned table stays an empty DataTable and
                // objTemplate stays null.
                if (IsHTMLMobileDevice == false)
                {
                    objTemplate = new Template(strOCProfileConn, strUserCode, 1, bCalledFromSL);
                    dtCompCols = objTemplate.CompleteColumnList;
                    dtCompleteColumnList = dtCompCols.Copy();
                }

                // This single-column, single-row table carries the assigned column string back to
                // the caller as the third table of the result.
                DataTable d = new DataTable();
                d.Columns.Add("AssignedColumns", typeof(string));
                string strAssignedCols = "";
                // Device flags are checked in this order, so IsMobileDevice wins if several are
                // set; each preset is a fixed '|' list of column ids.
                if (IsMobileDevice)
                {
                    strAssignedCols = "1111|18|11|12|14|15|20|368";
                }
                else if (IsTabletDevice)
                {
                    strAssignedCols = "1|12|13|14|15|16|18|19|20|28|31|32|33|34|35|43|368|901|903|904|5040|57|7000|7002";
                }
                else if (IsHTMLMobileDevice)
                    strAssignedCols = "1|12|13|14|15|16|18|19|20|28|31|32|33|34|35|43|368|901|903|904|5040|1111|57|7000|7001|383|7008";
                else
                {
                    // Only reached when IsHTMLMobileDevice is false, which is exactly when
                    // objTemplate was created above, so it is not null here.
                    strAssignedCols = objTemplate.AssignedColumns;

                    // Contains is a substring test on the whole string, so any id that begins with
                    // 488 after a '|' (for example 4881) also counts as present and stops 488 from
                    // being appended.
                    if (strAssignedCols.Contains("|488") == false)
                        strAssignedCols = strAssignedCols + "|488";
                }

                DataRow dr = d.NewRow();
                dr[0] = strAssignedCols;

                d.Rows.Add(dr);

                string strFieldDelimiter = "|";

                /*STEP 1 DEFINE COLUMNS*/
                string strColsToBePassed = "110012" + strFieldDelimiter + "900931" + strFieldDelimiter;
                // Five fixed ids always lead the list, so they become the first five columns of
                // the output table, ahead of the user's assigned columns.
                strColsToBePassed = strColsToBePassed + "110014" + strFieldDelimiter + "110015" + strFieldDelimiter + "110016";

                // Assigned ids follow the fixed prefix; an id already in the prefix would appear
                // twice, and the second Columns.Add of the same name below throws, which ends in a
                // null result.
                strColsToBePassed = strColsToBePassed + strFieldDelimiter + strAssignedCols;

                //adding extra columns
                if (FindColumnIndex(strColsToBePassed, "7", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "7";
                // Each line appends an id only when FindColumnIndex finds no exact token for it,
                // so ids the user already assigned keep their position and the required ones are
                // added at the end in this order. For example, "110012|...|12|7" keeps 7 where it
                // is and gets "|10" appended.
                if (FindColumnIndex(strColsToBePassed, "10", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "10";
                if (FindColumnIndex(strColsToBePassed, "47", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "47";
                if (FindColumnIndex(strColsToBePassed, "48", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "48";
                if (FindColumnIndex(strColsToBePassed, "399", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "399";

                // Column 181 is added only when this configuration value is exactly "ON";
                // otherwise it appears only if the assigned list already holds it.
                if (ConfigManager.DGCX_CINNOBAR == "ON")//IF DGCX IS CINNOBAR THEN
                {
                    if (FindColumnIndex(strColsToBePassed, "181", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "181";
                }

                if (FindColumnIndex(strColsToBePassed, "43", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "43";
                if (FindColumnIndex(strColsToBePassed, "31", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "31";
                if (FindColumnIndex(strColsToBePassed, "32", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "32";
                if (FindColumnIndex(strColsToBePassed, "33", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "33";
                if (FindColumnIndex(strColsToBePassed, "34", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "34";
                if (FindColumnIndex(strColsToBePassed, "35", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "35";
                if (FindColumnIndex(strColsToBePassed, "11", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "11";
                if (FindColumnIndex(strColsToBePassed, "12", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "12";
                if (FindColumnIndex(strColsToBePassed, "13", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "13";
                if (FindColumnIndex(strColsToBePassed, "14", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "14";
                if (FindColumnIndex(strColsToBePassed, "15", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "15";
                if (FindColumnIndex(strColsToBePassed, "16", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "16";
                if (FindColumnIndex(strColsToBePassed, "21", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "21";
                if (FindColumnIndex(strColsToBePassed, "72", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "72";
                if (FindColumnIndex(strColsToBePassed, "368", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "368";
                if (FindColumnIndex(strColsToBePassed, "254", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "254";
                if (FindColumnIndex(strColsToBePassed, "18", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "18";
                if (FindColumnIndex(strColsToBePassed, "28", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "28";
                if (FindColumnIndex(strColsToBePassed, "1", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "1";
                if (FindColumnIndex(strColsToBePassed, "383", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "383";
                if (FindColumnIndex(strColsToBePassed, "19", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "19";
                if (FindColumnIndex(strColsToBePassed, "20", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "20";
                if (FindColumnIndex(strColsToBePassed, "901", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "901";
                if (FindColumnIndex(strColsToBePassed, "903", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "903";
                if (FindColumnIndex(strColsToBePassed, "904", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "904";
                if (FindColumnIndex(strColsToBePassed, "424", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "424";
                if (FindColumnIndex(strColsToBePassed, "430", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "430";
                if (FindColumnIndex(strColsToBePassed, "5000", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "5000";
                if (FindColumnIndex(strColsToBePassed, "902", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "902";
                if (FindColumnIndex(strColsToBePassed, "60", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "60";
                if (FindColumnIndex(strColsToBePassed, "5040", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "5040";
                if (FindColumnIndex(strColsToBePassed, "513", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "513";
                if (FindColumnIndex(strColsToBePassed, "462", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "462";

                // 1111 is forced in only for tablet and HTML mobile callers, which are the only
                // ones whose rows get a computed value for it in the copy loop.
                if (FindColumnIndex(strColsToBePassed, "1111", strFieldDelimiter) == -1 && (IsTabletDevice || IsHTMLMobileDevice))
                    strColsToBePassed = strColsToBePassed + strFieldDelimiter + "1111";

                if (FindColumnIndex(strColsToBePassed, "486", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "486";
                if (FindColumnIndex(strColsToBePassed, "57", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "57";
                if (FindColumnIndex(strColsToBePassed, "489", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "489";
                if (FindColumnIndex(strColsToBePassed, "490", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "490";
                if (FindColumnIndex(strColsToBePassed, "491", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "491";
                if (FindColumnIndex(strColsToBePassed, "492", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "492";
                if (FindColumnIndex(strColsToBePassed, "493", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "493";
                if (FindColumnIndex(strColsToBePassed, "494", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "494";
                if (FindColumnIndex(strColsToBePassed, "110017", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "110017";
                if (FindColumnIndex(strColsToBePassed, "110018", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "110018";
                if (FindColumnIndex(strColsToBePassed, "498", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "498";
                if (FindColumnIndex(strColsToBePassed, "7000", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "7000";
                if (FindColumnIndex(strColsToBePassed, "7007", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "7007";
                if (FindColumnIndex(strColsToBePassed, "7005", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "7005";
                if (FindColumnIndex(strColsToBePassed, "503", strFieldDelimiter) == -1) strColsToBePassed = strColsToBePassed + strFieldDelimiter + "503";

                // Splitting the final list gives the column order of the output table and the
                // order cells are filled per row.
                string[] strAry = strColsToBePassed.Split(Convert.ToChar(strFieldDelimiter));
                DataTable dt = new DataTable();

                // Ids 12, 254 and 1 each bring a companion column (250, 988 and 989) placed just
                // before them, and the copy loop fills both together. For example, "…|12|…" yields
                // columns "250" then "12".
                for (int i = 0; i < strAry.Length; i++)
                {
                    if (strAry[i] == "12")
                        dt.Columns.Add("250", typeof(string));

                    if (strAry[i] == "254")
                        dt.Columns.Add("988", typeof(string));

                    if (strAry[i] == "1")
                        dt.Columns.Add("989", typeof(string));

                    // Every column is typed string, so values from the procedure are stored as
                    // strings. DataTable column names must be unique, so a repeated id, or an
                    // assigned id equal to a companion name, throws here and the method returns
                    // null.
                    dt.Columns.Add(strAry[i], typeof(string));
                }



                // The symbol filter is upper-cased and each single quote becomes a backtick before
                // it reaches the procedure; a null symbol throws and yields null.
                strSymbol = strSymbol.ToUpper().Replace("'", "`");
                Database ODb = DatabaseFactory.CreateDatabase(strOCTranConn, true);
                {

                    DataTable dataTable = null;
                    // bCalledFromSL selects between two procedures that take the same arguments.
                    // Enterprise Library's ExecuteDataSet matches these values to the procedure's
                    // parameters by position, so their order must match the procedure's parameter
                    // list. Only the first returned table is used.
                    if (bCalledFromSL)
                        dataTable = ODb.ExecuteDataSet("stp_GetOrderBookForIxtaVel",
                     strUserCode,
                     intMarketSegmentId,
                     intToken,
                     strGatewayOrderNo,
                     strSymbol,
                     strExchangeOrdNo,
                     Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)).Tables[0];
                    else
                        dataTable = ODb.ExecuteDataSet("stp_GetOrderBookForLanteTor",
                     strUserCode,
                     intMarketSegmentId,
                     intToken,
                     strGatewayOrderNo,
                     strSymbol,
                     strExchangeOrdNo,
                     Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)).Tables[0];

                    DataRow dr1 = null;

                    // Source rows are walked in the order the procedure returns them, and each one
                    // that is not skipped becomes one output row.
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // Rows whose 368 value is "B" are dropped unless the caller asked for the
                        // Exercise product, so only Exercise requests see them.
                        if (Convert.ToString(dataTable.Rows[i]["368"]) == "B" && (ReqProduct != Constant.Constants.RequestProduct.Exercise))
                        {
                            continue;
                        }

                        // Cells not assigned in the inner loop keep the new row's default of
                        // DBNull.
                        dr1 = dt.NewRow();

                        for (int j = 0; j < strAry.Length; j++)
                        {
                            // These prefix ids, and 110015, 110016 and 110018 below, are read
                            // without first checking that the source has the column, so the
                            // procedure must return them or the indexer throws and the whole call
                            // returns null.
                            if (strAry[j] == "110012")
                                dr1[strAry[j]] = dataTable.Rows[i]["110012"];
                            else if (strAry[j] == "900931")
                                dr1[strAry[j]] = dataTable.Rows[i]["900931"];
                            else if (strAry[j] == "12")
                            {
                                // The companion cell is filled in the same step as its id, so the
                                // procedure must also return 250, 988 and 989 whenever 12, 254 or
                                // 1 is in the list, and 12, 254 and 1 always are.
                                dr1["250"] = dataTable.Rows[i]["250"];
                                dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                            }
                            else if (strAry[j] == "254")
                            {
                                dr1["988"] = dataTable.Rows[i]["988"];
                                dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                            }
                            else if (strAry[j] == "1")
                            {
                                dr1["989"] = dataTable.Rows[i]["989"];
                                dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                            }
                            else if (strAry[j] == "903")
                            {
                                // For this exact manager version string, 903 (and 904 below) are
                                // sent as empty strings instead of the stored value; any other
                                // string, including null, copies the value.
                                if (strManagerVersion == "9.1.0.5")
                                    dr1[strAry[j]] = "";
                                else
                                    dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                            }
                            else if (strAry[j] == "904")
                            {
                                if (strManagerVersion == "9.1.0.5")
                                    dr1[strAry[j]] = "";
                                else
                                    dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                            }
                            else if (strAry[j] == "5050")
                            {
                                // Only reached when 5050 is in the assigned list. The explicit
                                // cast needs the source value to be a boxed decimal, so a DBNull
                                // or another numeric type throws. The number is turned into an
                                // "HH:mm:ss" string by CommonMethods.FormatDate.
                                decimal decTime = (decimal)dataTable.Rows[i]["5050"];
                                string strTime = CommonMethods.FormatDate(Convert.ToDouble(decTime), "HH:mm:ss");
                                dr1["5050"] = strTime;
                            }
                            else if (strAry[j] == "1111" && (IsTabletDevice || IsHTMLMobileDevice))
                            {
                                // For tablet and HTML mobile callers, 1111 is computed rather than
                                // copied. A Scrip is built from the row's 989, 1, 43, 31, 33, 34,
                                // 35, 32 and 399 values, all of which the appended list guarantees
                                // as columns. Value 989 must convert to an int. For other callers
                                // 1111 falls through to the generic copy.
                                Scrip objScrip = new Scrip()
                                {
                                    MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dataTable.Rows[i]["989"])),
                                    MapMarketSegmentId = Convert.ToInt32(dataTable.Rows[i]["989"]),
                                    ExchangeName = Convert.ToString(dataTable.Rows[i]["1"]),
                                    InstrumentName = Convert.ToString(dataTable.Rows[i]["43"]),
                                    Symbol = Convert.ToString(dataTable.Rows[i]["31"]),
                                    ExpiryDate = Convert.ToString(dataTable.Rows[i]["33"]),
                                    StrikePrice = Convert.ToString(dataTable.Rows[i]["34"]),
                                    OptionType = Convert.ToString(dataTable.Rows[i]["35"]),
                                    Series = Convert.ToString(dataTable.Rows[i]["32"]),
                                    DecimalLocator = Convert.ToString(dataTable.Rows[i]["399"])
                                };
                                // The cell receives whatever ConvertToMappedSegmentTablet returns
                                // for the Scrip, stored as a string like every other cell.
                                dr1[strAry[j]] = CommonMethods.ConvertToMappedSegmentTablet(objScrip, true);
                            }
                            else if (strAry[j] == "110015")
                            {
                                dr1[strAry[j]] = dataTable.Rows[i]["110015"];
                            }
                            else if (strAry[j] == "110016")
                            {
                                dr1[strAry[j]] = dataTable.Rows[i]["110016"];
                            }
                            else if (strAry[j] == "110018")
                            {
                                dr1[strAry[j]] = dataTable.Rows[i]["110018"];
                            }
                            else
                            {
                                // Generic ids are copied only when the procedure's table has a
                                // column of that name, so an assigned id the procedure does not
                                // return is left as DBNull instead of throwing.
                                if (dataTable.Columns.IndexOf(strAry[j]) != -1)
                                {
                                    dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                                }
                            }


                        }

                        dt.Rows.Add(dr1);

                        dr1 = null;
                    }


                    // Table order is part of the contract with callers: index 0 is the rows, 1 the
                    // complete column list, 2 the assigned column string.
                    dsOrderBook.Tables.Add(dt);
                    dsOrderBook.Tables.Add(dtCompleteColumnList);
                    dsOrderBook.Tables.Add(d);
                }
            }
            catch (System.Exception ex)
            {
                // Every failure in the method, from bad flags to missing source columns, ends
                // here: it is logged under the file and method names and the caller gets null.
                ErrorLog.WriteLog("Reports.cs", "GetOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                return null;
            }

            return dsOrderBook;
        }

        /// <summary>
        /// Runs the same order-book procedures as GetOrderBook and returns their whole DataSet as
        /// is. There is no column shaping, no template lookup, no row filtering, and no changes to
        /// the symbol or flags. Failures are logged and give null.
        /// </summary>
        public static DataSet GetOrderBookNew(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId, int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo, bool IsMobileDevice, string strManagerVersion, string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, bool bCalledFromSL = false, bool IsTabletDevice = false, bool IsHTMLMobileDevice = false, Constant.Constants.RequestProduct ReqProduct = Constant.Constants.RequestProduct.Outright)
        {
            try
            {
                DataSet dtsOrderBook = new DataSet();
                // Flags are not defaulted here, so an empty flag string makes Convert.ToInt32
                // throw FormatException and the method returns null, while a null flag converts to
                // 0.
                Database ODb = DatabaseFactory.CreateDatabase(strOCTranConn, true);

                // Arguments are positional and in the same order as in GetOrderBook, and
                // bCalledFromSL picks the procedure in the same way.
                if (bCalledFromSL)
                    dtsOrderBook = ODb.ExecuteDataSet("stp_GetOrderBookForIxtaVel",
                    strUserCode,
                    intMarketSegmentId,
                    intToken,
                    strGatewayOrderNo,
                    strSymbol,
                    strExchangeOrdNo,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked));
                else
                    dtsOrderBook = ODb.ExecuteDataSet("stp_GetOrderBookForLanteTor",
                    strUserCode,
                    intMarketSegmentId,
                    intToken,
                    strGatewayOrderNo,
                    strSymbol,
                    strExchangeOrdNo,
                    Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked));

                // Every table the procedure returns is passed back, not only the first.
                return dtsOrderBook;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetOrderBookNew", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }


        /// <summary>
        /// Returns the zero-based position of strColId among the tokens of strAssignedCols, or -1
        /// if absent. The test is an exact token match, not a substring test. Example: in
        /// "110012|900931|7", "7" gives 2 and "17" gives -1.
        /// </summary>
        public static int FindColumnIndex(string strAssignedCols, string strColId, string strFieldDelimiter)
        {
            try
            {
                // Each character of the delimiter string is treated as a separator. An empty list
                // splits into one empty token, so searching for "" in "" returns 0.
                string[] strAryAssignedCols = strAssignedCols.Split(strFieldDelimiter.ToCharArray());
                List<string> strListAssignedCols = new List<string>();

                for(int i = 0; i < strAryAssignedCols.Length; i++)
                {
                    strListAssignedCols.Add(strAryAssignedCols[i]);
                }

                // List.IndexOf returns the first match, so with duplicate tokens the earliest
                // position is reported.
                return strListAssignedCols.IndexOf(strColId);
            }
            catch(Exception ex)
            {
                // Any exception, such as a null list or delimiter, is reported as -1, which
                // callers read as "absent" and then append the id.
                return -1;
            }

        }


        /// <summary>
        /// Trade-book counterpart of GetOrderBook. It returns the same three-table layout (rows,
        /// complete column list, assigned column string) and returns null after logging on any
        /// exception. The differences are that it reads template kind 2, has no fixed leading
        /// columns, no companion columns and no row filtering.
        /// </summary>
        public static DataSet GetTradeBook(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId, int intToken, string strGatewayOrderNo, string strSymbol, bool IsMobileDevice, string strManagerVersion, string strPOSChecked, string strSORChecked, int intOrderType, string strSPOSChecked, bool bCalledFromSL = false, bool IsTabletDevice = false, bool IsHTMLMobileDevice = false)
        {
            DataSet dsTradeBook = null;
            try
            {
                dsTradeBook = new DataSet();

                // Blank flags default to "0" so the later Convert.ToInt32 calls succeed; null
                // flags throw and yield null.
                if (strPOSChecked.Length == 0)
                    strPOSChecked = "0";

                if (strSORChecked.Length == 0)
                    strSORChecked = "0";
                if (strSPOSChecked.Length == 0)
                    strSPOSChecked = "0";

                Template objTemplate = null;

                DataTable dtCompCols = new DataTable();
                DataTable dtCompleteColumnList = new DataTable();

                // As in GetOrderBook, HTML mobile callers skip the template, so the second result
                // table is empty for them and objTemplate stays null.
                if (IsHTMLMobileDevice == false)
                {
                    objTemplate = new Template(strOCProfileConn, strUserCode, 2, bCalledFromSL);
                    dtCompCols = objTemplate.CompleteColumnList;
                    dtCompleteColumnList = dtCompCols.Copy();
                }

                DataTable d = new DataTable();
                d.Columns.Add("AssignedColumns", typeof(string));
                string strAssignedCols = "";
                // Device presets are checked in the same order as the order book. The else branch
                // is reached only when IsHTMLMobileDevice is false, so objTemplate is set there.
                if (IsMobileDevice)
                {
                    strAssignedCols = "1|18|25|28|31|32|33|34|35|368|43|71|11|12|14|60|399";
                }
                else if (IsTabletDevice)
                {
                    strAssignedCols = "1|25|43|31|32|33|34|35|71|18|28|11|12|14|368|905|906|5040|424|430|5000|7|72";
                }
                else if (IsHTMLMobileDevice)
                    strAssignedCols = "1|25|43|31|32|33|34|35|71|18|28|11|12|14|368|905|906|5040|424|430|5000|7|72|1111";
                else
                {
                    strAssignedCols = objTemplate.AssignedColumns;
                }

                DataRow dr = d.NewRow();
                dr[0] = strAssignedCols;

                d.Rows.Add(dr);

                // Unlike the order book, the list starts directly with the assigned ids, so the
                // user's columns come first and required ids are appended after them in the order
                // below.
                string strColsToBePassed = strAssignedCols;
                if (FindColumnIndex(strColsToBePassed, "7", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "7";
                if (FindColumnIndex(strColsToBePassed, "12", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "12";
                if (FindColumnIndex(strColsToBePassed, "368", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "368";
                if (FindColumnIndex(strColsToBePassed, "905", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "905";
                if (FindColumnIndex(strColsToBePassed, "906", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "906";
                if (FindColumnIndex(strColsToBePassed, "424", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "424";
                if (FindColumnIndex(strColsToBePassed, "430", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "430";
                if (FindColumnIndex(strColsToBePassed, "5000", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "5000";
                if (FindColumnIndex(strColsToBePassed, "399", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "399";
                if (FindColumnIndex(strColsToBePassed, "5040", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "5040";
                if (FindColumnIndex(strColsToBePassed, "72", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "72";
                if (FindColumnIndex(strColsToBePassed, "471", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "471";
                if (FindColumnIndex(strColsToBePassed, "474", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "474";
                if (FindColumnIndex(strColsToBePassed, "475", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "475";
                if (FindColumnIndex(strColsToBePassed, "513", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "513";
                if (FindColumnIndex(strColsToBePassed, "399", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "399";
                if (FindColumnIndex(strColsToBePassed, "1", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "1";
                if (FindColumnIndex(strColsToBePassed, "43", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "43";
                if (FindColumnIndex(strColsToBePassed, "31", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "31";
                if (FindColumnIndex(strColsToBePassed, "32", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "32";
                if (FindColumnIndex(strColsToBePassed, "33", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "33";
                if (FindColumnIndex(strColsToBePassed, "34", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "34";
                if (FindColumnIndex(strColsToBePassed, "35", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "35";
                if (FindColumnIndex(strColsToBePassed, "494", "|") == -1) strColsToBePassed = strColsToBePassed + "|" + "494";
                // As in the order book, 1111 is forced in only for tablet and HTML mobile callers,
                // the ones whose rows get a computed 1111 value.
                if ((FindColumnIndex(strColsToBePassed, "1111", "|") == -1) && (IsTabletDevice || IsHTMLMobileDevice)) strColsToBePassed = strColsToBePassed + "|" + "1111";

                // No companion columns are inserted here, so the output columns are exactly these
                // tokens in order. A repeated token still makes Columns.Add throw and the method
                // return null.
                string[] strAry = strColsToBePassed.Split(Convert.ToChar("|"));
                DataTable dt = new DataTable();
                for (int i = 0; i < strAry.Length; i++)
                {
                    dt.Columns.Add(strAry[i], typeof(string));
                }

                // Same symbol adjustment as the order book: upper-case, and single quotes become
                // backticks.
                strSymbol = strSymbol.ToUpper().Replace("'", "`");
                Database ODb = DatabaseFactory.CreateDatabase(strOCTranConn, true);

                DataTable dataTable = null;
                // The trade procedures take one fewer argument than the order ones (no exchange
                // order number). Values bind by position, and only the first returned table is
                // used.
                if (bCalledFromSL)
                    dataTable = ODb.ExecuteDataSet("stp_GetTradeBookForIxtaVel",
                     strUserCode,
                     intMarketSegmentId,
                     intToken,
                     strGatewayOrderNo,
                     strSymbol,
                     Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)).Tables[0];
                else
                    dataTable = ODb.ExecuteDataSet("stp_GetTradeBookForLanteTor",
                     strUserCode,
                     intMarketSegmentId,
                     intToken,
                     strGatewayOrderNo,
                     strSymbol,
                     Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType, Convert.ToInt32(strSPOSChecked)).Tables[0];

                DataRow dr1 = null;
                // Every source row is copied; there is no equivalent of the order book's 368
                // filter.
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    dr1 = dt.NewRow();
                    for (int j = 0; j < strAry.Length; j++)
                    {
                        // For this exact manager version string, 905 (and 906 below) are sent as
                        // empty strings instead of the stored value.
                        if (strAry[j] == "905")
                        {
                            if (strManagerVersion == "9.1.0.5")
                                dr1[strAry[j]] = "";
                            else
                                dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                        }
                        else if (strAry[j] == "906")
                        {
                            if (strManagerVersion == "9.1.0.5")
                                dr1[strAry[j]] = "";
                            else
                                dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                        }
                        else if (strAry[j] == "1111" && (IsTabletDevice || IsHTMLMobileDevice))
                        {
                            // Here both segment ids and ExchangeName are taken from column 1, not
                            // 989, so column 1 must convert to an int or the whole call returns
                            // null.
                            Scrip objScrip = new Scrip()
                            {
                                MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dataTable.Rows[i]["1"])),
                                MapMarketSegmentId = Convert.ToInt32(dataTable.Rows[i]["1"]),
                                ExchangeName = Convert.ToString(dataTable.Rows[i]["1"]),
                                InstrumentName = Convert.ToString(dataTable.Rows[i]["43"]),
                                Symbol = Convert.ToString(dataTable.Rows[i]["31"]),
                                ExpiryDate = Convert.ToString(dataTable.Rows[i]["33"]),
                                StrikePrice = Convert.ToString(dataTable.Rows[i]["34"]),
                                OptionType = Convert.ToString(dataTable.Rows[i]["35"]),
                                Series = Convert.ToString(dataTable.Rows[i]["32"]),
                                DecimalLocator = Convert.ToString(dataTable.Rows[i]["399"])
                            };
                            dr1[strAry[j]] = CommonMethods.ConvertToMappedSegmentTablet(objScrip, true);
                        }
                        else
                        {
                            // Ids the procedure does not return are left as DBNull instead of
                            // raising an error.
                            if (dataTable.Columns.IndexOf(strAry[j]) != -1)
                            {
                                dr1[strAry[j]] = dataTable.Rows[i][strAry[j]];
                            }
                        }
                    }

                    dt.Rows.Add(dr1);
                    dr1 = null;
                }


                // Same table order as GetOrderBook: rows, complete column list, assigned column
                // string.
                dsTradeBook.Tables.Add(dt);
                dsTradeBook.Tables.Add(dtCompleteColumnList);
                dsTradeBook.Tables.Add(d);
            }
            catch (System.Exception ex)
            {
                // Logged under the trade-book method name; callers receive null and no exception.
                ErrorLog.WriteLog("Reports.cs", "GetTradeBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                return null;
            }

            return dsTradeBook;
        }
    }
}
