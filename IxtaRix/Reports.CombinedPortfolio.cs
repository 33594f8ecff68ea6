/*
 * Builds report tables for one trading user, partly from stored procedures and partly from other
 * Reports helpers. The combined portfolio takes a demat table from GetStockView and a net position
 * table from GetNetPosition and joins them on ISIN. For each match it recomputes quantity, average
 * price and gain figures. It then adds the net position rows that had no match and sorts the
 * result by company name. The other methods each run one stored procedure and post-process its
 * result: the CRP lookup decodes bitmask columns through small private helpers, and the multi-leg
 * order book lays each order row onto a column list built from a template plus required leg
 * columns. Several methods log or swallow exceptions and return null or partial results, while the
 * PSBT and PCA lookups let exceptions reach the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Xml.XPath;
using System.Xml.Linq;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Returns the combined positions for one user. Connection and identity values come from
        /// objUser when it is given, otherwise from userinfo. If both are null, the error is logged
        /// and an empty table with only the column layout is returned.
        /// </summary>
        public static DataTable GetCombinedPortfolio(User objUser, DaldeRel.UserInfo userinfo = null)
        {
            // Declared outside the try so the return after the catch can still use
            // dtCombinedPortfolio. The two source tables stay null when their request does not
            // come back "Y".
            DataTable dtCombinedPortfolio = null;
            DataTable dtDematPortfolio = null;
            DataTable dtNetPosition = null;

            try
            {
                // Columns.Add with only a name creates string columns, so every value copied into
                // this table is stored as text.
                dtCombinedPortfolio = new DataTable();
                dtCombinedPortfolio.Columns.Add("CompanyName");
                dtCombinedPortfolio.Columns.Add("Exchange");
                dtCombinedPortfolio.Columns.Add("LastTradedPrice");
                dtCombinedPortfolio.Columns.Add("PercentChange");
                dtCombinedPortfolio.Columns.Add("ActualChange");
                dtCombinedPortfolio.Columns.Add("Quantity");
                dtCombinedPortfolio.Columns.Add("AveragePrice");
                dtCombinedPortfolio.Columns.Add("CurrentMarketValue");
                dtCombinedPortfolio.Columns.Add("InvestmentCost");
                dtCombinedPortfolio.Columns.Add("UnrealizedGainLoss");
                dtCombinedPortfolio.Columns.Add("PercentUnrealized");
                dtCombinedPortfolio.Columns.Add("DailyGainLoss");
                dtCombinedPortfolio.Columns.Add("ISINCode");
                dtCombinedPortfolio.Columns.Add("Instr");
                dtCombinedPortfolio.Columns.Add("Symbol");
                dtCombinedPortfolio.Columns.Add("TOKSEGREQ");

                int iTemplateId = 1;
                int iEntryId = 0;

                string strOMConString = "";
                string strUserId = "";
                string strGroupId = "";
                string strUserCode = "";
                string strGroupCode = "";
                string rmsMsmqPath = "";
                string strManagerVersion = "";
                string strOFConString = "";
                string strOMIPAddress = "";

                // objUser takes precedence and userinfo is read only when objUser is null; the
                // TemplateId argument in the net position call follows the same rule.
                if (objUser != null)
                {
                    strOMConString = objUser.UserInfo.OMConString;
                    strUserId = objUser.UserId;
                    strGroupId = objUser.GroupId;
                    strUserCode = objUser.UserCode;
                    strGroupCode = objUser.GroupCode;
                    rmsMsmqPath = objUser.UserInfo.RMSMsmqpath;
                    strManagerVersion = objUser.ManagerVersion;
                    strOFConString = objUser.UserInfo.OFConString;
                    strOMIPAddress = objUser.UserInfo.OMIP;
                }
                else
                {
                    strOMConString = userinfo.OMConString;
                    strUserId = userinfo.UserId;
                    strGroupId = userinfo.GroupId;
                    strUserCode = userinfo.UserCode;
                    strGroupCode = userinfo.GroupCode;
                    rmsMsmqPath = userinfo.RMSMsmqpath;
                    strManagerVersion = userinfo.ManagerVersion;
                    strOFConString = userinfo.OFConString;
                    strOMIPAddress = userinfo.OMIP;
                }

                // Each source table is fetched only when GenerateRMSQSRequest returns "Y" for its
                // request code: 4 before the demat view and 2 before the net position. Any other
                // reply leaves that table null, and its rows never reach the output.
                if (GenerateRMSQSRequest(strOMConString, strUserId, strGroupId, strUserCode, strGroupCode, 4, rmsMsmqPath, strManagerVersion, strOMIPAddress) == "Y")
                {
                    dtDematPortfolio = GetStockView(strOMConString, strUserId, strGroupId, iEntryId, "", "", strManagerVersion, strOFConString, iTemplateId);
                }
                if (GenerateRMSQSRequest(strOMConString, strUserId, strGroupId, strUserCode, strGroupCode, 2, rmsMsmqPath, strManagerVersion, strOMIPAddress) == "Y")
                {
                    dtNetPosition = GetNetPosition(strOMConString, "0", "0", strUserId, strGroupId, false, "", "", strOFConString, objUser != null ? objUser.UserInfo.TemplateId : userinfo.TemplateId);
                }

                // colMatchedIsin records each ISIN folded into a demat row, so the last pass can
                // skip those net position rows. An ISIN is added once per match, so it can appear
                // more than once.
                List<string> colMatchedIsin = new List<string>();
                bool _bFound = false;
                string sdprISINCode, dprISINCode;
                long demattQty, netpositionQty;
                double demattAvgValue, netpositionAvgValue, demattAvgCost, netpositionAvgCost, demattAvg, netpositionAvg;
                // Merging runs only when both tables exist. If either one is null, the rows of the
                // other go straight to the output without adjustment.
                if (dtDematPortfolio != null && dtNetPosition != null)
                {
                    foreach (DataRow ddr in dtDematPortfolio.Rows)
                    {
                        sdprISINCode = ddr["ISINCode"].ToString().Trim();

                        // Each demat row is compared with every net position row. An ISIN that
                        // appears in several net position rows is therefore folded in once per
                        // match, and each pass starts from the values the previous pass wrote into
                        // ddr.
                        foreach (DataRow npr in dtNetPosition.Rows)
                        {
                            dprISINCode = npr["ISINCode"].ToString().Trim();

                            // Matching is an exact, case-sensitive comparison after both sides are
                            // trimmed.
                            if (sdprISINCode.Equals(dprISINCode))
                            {
                                colMatchedIsin.Add(dprISINCode);

                                netpositionQty = Convert.ToInt64(npr["Quantity"].ToString()); //Net Position Shares
                                demattQty = Convert.ToInt64(ddr["Quantity"].ToString()); //Demat Shares

                                // netpositionAvg first holds the demat average and is then reused
                                // for the net position average. demattAvgValue ends up as the
                                // rounded demat average times the demat quantity, and
                                // demattAvgCost as the rounded net position average times the net
                                // quantity.
                                netpositionAvg = Convert.ToDouble(ddr["AveragePrice"].ToString());
                                demattAvgValue = Convert.ToDouble(netpositionAvg.ToString("0.00")) * Convert.ToInt64(ddr["Quantity"].ToString());
                                netpositionAvg = Convert.ToDouble(npr["AveragePrice"].ToString());
                                demattAvgCost = Convert.ToDouble(netpositionAvg.ToString("0.00")) * Convert.ToInt64(npr["Quantity"].ToString());

                                // When both quantities are positive, the new average is the
                                // quantity-weighted mean. For example, demat 10 at 100.00 and net
                                // 5 at 110.00 give (1000 + 550) / 15 = 103.33.
                                if ((netpositionQty > 0) && (demattQty > 0)) //Open similar Long positions
                                {
                                    ddr["AveragePrice"] = Convert.ToDouble((demattAvgValue + demattAvgCost) / (demattQty + netpositionQty)).ToString("0.00");
                                }
                                else if ((netpositionQty > 0) || ((Math.Abs(netpositionQty)) > demattQty))  //Open Short positions
                                {
                                    ddr["AveragePrice"] = Convert.ToDouble(Convert.ToDouble(npr["AveragePrice"].ToString()).ToString("0.00"));
                                }

                                // The quantity becomes the signed sum, so demat 10 with net -4
                                // leaves 6. Market value uses the last traded price rounded to two
                                // decimals, and cost uses the average chosen above. With LTP 105
                                // and average 100 this gives value 630, cost 600, unrealized 30.00
                                // and 5 percent.
                                demattQty = demattQty + netpositionQty;
                                double dValue1 = demattQty * Convert.ToDouble(Convert.ToDouble(ddr["LastTradedPrice"].ToString()).ToString("0.00"));
                                double dCost1 = demattQty * Convert.ToDouble(ddr["AveragePrice"].ToString());
                                double PercentUnrealized = 0;
                                // The percentage is computed only when the cost rounds to a
                                // non-zero amount. When the quantity nets to zero, the cost is
                                // zero and the percentage stays 0 instead of coming from a
                                // division by zero.
                                if (dCost1.ToString("0.00") != "0.00")
                                    PercentUnrealized = (dValue1 - dCost1) / dCost1 * 100;

                                // Results are written back into the demat row itself. Later
                                // matches for the same row and the copy pass below both read these
                                // updated values.
                                ddr["Quantity"] = demattQty.ToString();
                                ddr["CurrentMarketValue"] = dValue1.ToString();
                                ddr["InvestmentCost"] = dCost1.ToString();
                                // Only UnrealizedGainLoss and DailyGainLoss are formatted to two
                                // decimals; market value, cost and percentage are stored with full
                                // precision.
                                ddr["UnrealizedGainLoss"] = (dValue1 - dCost1).ToString("0.00");
                                // Daily gain is the actual change rounded to two decimals times
                                // the combined quantity. For example, 1.236 rounds to 1.24, and
                                // times 6 gives 7.44.
                                ddr["DailyGainLoss"] = (Convert.ToDouble(Convert.ToDouble(ddr["ActualChange"].ToString()).ToString("0.00")) * demattQty).ToString("0.00");

                                ddr["PercentUnrealized"] = PercentUnrealized.ToString();
                            }
                        }
                    }
                }
                // Demat rows are copied after the merge, so they carry the adjusted figures. Rows
                // whose quantity is zero are dropped, including those netted to zero by a short
                // position. Quantity text that is not an integer makes Convert.ToInt64 throw, and
                // the catch then returns only the rows added so far.
                if (dtDematPortfolio != null)
                {
                    foreach (DataRow ddr in dtDematPortfolio.Rows)
                    {
                        if (Convert.ToInt64(ddr["Quantity"].ToString()) != 0)
                        {
                            DataRow dr = dtCombinedPortfolio.NewRow();
                            dr["CompanyName"] = ddr["CompanyName"].ToString();
                            dr["Exchange"] = ddr["Exchange"].ToString();
                            dr["LastTradedPrice"] = ddr["LastTradedPrice"].ToString();
                            dr["PercentChange"] = ddr["PercentChange"].ToString();
                            dr["ActualChange"] = ddr["ActualChange"].ToString();
                            dr["Quantity"] = ddr["Quantity"].ToString();
                            dr["AveragePrice"] = ddr["AveragePrice"].ToString();
                            dr["CurrentMarketValue"] = ddr["CurrentMarketValue"].ToString();
                            dr["InvestmentCost"] = ddr["InvestmentCost"].ToString();
                            dr["UnrealizedGainLoss"] = ddr["UnrealizedGainLoss"].ToString();
                            dr["PercentUnrealized"] = ddr["PercentUnrealized"].ToString();
                            dr["DailyGainLoss"] = ddr["DailyGainLoss"].ToString();
                            dr["Instr"] = ddr["Instr"].ToString();
                            dr["Symbol"] = ddr["Symbol"].ToString();
                            dr["TOKSEGREQ"] = ddr["TOKSEGREQ"].ToString();
                            dtCombinedPortfolio.Rows.Add(dr);
                        }
                    }
                }

                // A net position row is appended only when its trimmed ISIN is absent from
                // colMatchedIsin. When the merge was skipped, the list is empty and every net
                // position row is appended.
                _bFound = false;
                if (dtNetPosition != null)
                {
                    foreach (DataRow ndr in dtNetPosition.Rows)
                    {
                        _bFound = false;
                        foreach (string obj in colMatchedIsin)
                        {
                            string sNetPositionISIN = obj.Trim();

                            if (sNetPositionISIN.Equals(ndr["ISINCode"].ToString().Trim()))
                            {
                                _bFound = true;
                                break;
                            }
                        }

                        if (!_bFound)
                        {
                            DataRow dr = dtCombinedPortfolio.NewRow();

                            dr["CompanyName"] = ndr["CompanyName"].ToString();
                            dr["Exchange"] = ndr["Exchange"].ToString();
                            dr["LastTradedPrice"] = ndr["LastTradedPrice"].ToString();
                            dr["PercentChange"] = ndr["PercentChange"].ToString();
                            dr["ActualChange"] = ndr["ActualChange"].ToString();
                            dr["Quantity"] = ndr["Quantity"].ToString();
                            dr["AveragePrice"] = ndr["AveragePrice"].ToString();
                            dr["CurrentMarketValue"] = ndr["CurrentMarketValue"].ToString();
                            dr["InvestmentCost"] = ndr["InvestmentCost"].ToString();
                            dr["UnrealizedGainLoss"] = ndr["UnrealizedGainLoss"].ToString();
                            dr["PercentUnrealized"] = ndr["PercentUnrealized"].ToString();
                            // Daily gain is recomputed here as the rounded actual change times the
                            // quantity instead of being copied from the source. It is stored
                            // without two-decimal formatting.
                            dr["DailyGainLoss"] = (Convert.ToDouble(Convert.ToDouble(ndr["ActualChange"].ToString()).ToString("0.00")) * Convert.ToInt64(ndr["Quantity"].ToString())).ToString();
                            dr["Instr"] = ndr["Instr"].ToString();
                            dr["Symbol"] = ndr["Symbol"].ToString();
                            dr["TOKSEGREQ"] = ndr["TOKSEGREQ"].ToString();
                            dtCombinedPortfolio.Rows.Add(dr);
                        }
                    }
                }

                // The sort is set on the default view only when there are rows. ToTable then
                // builds a new table in that order, and this happens even after an exception, so
                // partial results are sorted too.
                if (dtCombinedPortfolio.Rows.Count > 0)
                    dtCombinedPortfolio.DefaultView.Sort = "CompanyName Asc";
            }
            catch (Exception ex)
            {
                // The exception is only logged; execution continues to the return with whatever
                // rows were built.
                GenericBL.ErrorLog.WriteLog("Reports.cs", "GetCombinedPortfolio", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dtCombinedPortfolio.DefaultView.ToTable();
        }

        /// <summary>
        /// Runs stp_CRPForLanteTor for a user, group and market segment, passing ProductCode as a
        /// fourth parameter only when it is not empty. Without a product code, each row's bitmask
        /// columns are decoded into flag and deposit-head columns. With one, only Exchange is
        /// remapped. Any failure is logged and null is returned.
        /// </summary>
        public static DataTable GetCRPInfoForUser(string strODINConnstring, string strUserId, string strGroupId, int MktSegmentId, string ProductCode)
        {
            DataTable dtCRPInfo = new DataTable();
            try
            {
                Database odinDatabase;
                odinDatabase = DatabaseFactory.CreateDatabase(strODINConnstring, true);
                object[] obj = null;

                // A null ProductCode is not equal to "", so it takes the four-parameter path with
                // a null fourth value.
                if (ProductCode == "")
                    obj = new object[3];
                else
                    obj = new object[4];

                obj[0] = strUserId;
                obj[1] = strGroupId;
                obj[2] = MktSegmentId;
                if (ProductCode != "")
                    obj[3] = ProductCode;
                int iProductsAllowed = 0;
                int iDepositHeads = 0;

                // ExecuteDataSet with a value array matches the values to the procedure's
                // parameters by position, so the array order must follow the procedure's parameter
                // order.
                dtCRPInfo = odinDatabase.ExecuteDataSet("stp_CRPForLanteTor", obj).Tables[0];

                if (ProductCode == "")
                {
                    // Both raw masks are read into locals before any column is written. This order
                    // matters because nProductsAllowed and Margin Deposit Heads are themselves
                    // overwritten with decoded values in this loop. Every target column assigned
                    // here must already exist in the result set, or the assignment throws and the
                    // method returns null.
                    foreach (DataRow crp in dtCRPInfo.Rows)
                    {
                        iProductsAllowed = Convert.ToInt32(crp["nProductsAllowed"]);
                        iDepositHeads = Convert.ToInt32(crp["Margin Deposit Heads"]);

                        // nProductsAllowed is reused to hold the intraday flag as "1" or "0", so
                        // after this loop it no longer holds the raw mask.
                        crp["nProductsAllowed"] = IsProductTypeAllowed(iProductsAllowed, (int)Product.Intraday) ? "1" : "0";
                        crp["Delivery Product Allowed"] = IsProductTypeAllowed(iProductsAllowed, (int)Product.Delivery) ? "1" : "0";
                        crp["Margin + Product Allowed"] = IsProductTypeAllowed(iProductsAllowed, (int)Product.MarginPlus) ? "1" : "0";
                        crp["MTF Product Allowed"] = IsProductTypeAllowed(iProductsAllowed, (int)Product.MarginTradingFacility) ? "1" : "0";
                        crp["PTST Product Allowed"] = IsProductTypeAllowed(iProductsAllowed, (int)Product.PositionalTrade) ? "1" : "0";

                        // Each deposit-head helper reads its own four flags from the same mask and
                        // packs them into a code from 0 to 15.
                        crp["Margin Deposit Heads"] = GetMarginDepositHead(iDepositHeads);
                        crp["Delivery Deposit Heads"] = GetDeliveryDepositHead(iDepositHeads);
                        crp["Margin + Deposit Heads"] = GetMarginPlusDepositHead(iDepositHeads);
                        crp["MTF Deposit Heads"] = GetMTFDepositHead(iDepositHeads);
                        crp["PTST Deposit Heads"] = GetPTSTDepositHead(iDepositHeads);
                    }
                }
                else
                {
                    foreach (DataRow crp in dtCRPInfo.Rows)
                    {
                        // With a product code, only the Exchange value is translated through
                        // ConvertToUnMappedSegmentId; the other columns are returned as the
                        // procedure produced them.
                        crp["Exchange"] = CommonMethods.ConvertToUnMappedSegmentId(Convert.ToString(crp["Exchange"]));
                    }
                }
            }
            catch (Exception ex)
            {
                GenericBL.ErrorLog.WriteLog("Reports.cs", "GetCRPInfoForUser", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtCRPInfo;
        }

        /// <summary>
        /// True only when every bit of ProductType is set in AllowedProductType. A mask of 5 with
        /// product 4 gives true, with product 2 gives false, and a ProductType of 0 always gives
        /// true.
        /// </summary>
        private static bool IsProductTypeAllowed(int AllowedProductType, int ProductType)
        {
            if ((AllowedProductType & ProductType) == ProductType)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Packs the four margin order-placement flags into a compact code: Quantity adds 1, Values
        /// 2, MarketLot 4 and Custom 8. Quantity plus Custom therefore yields 9, wherever those
        /// flags sit in the source mask.
        /// </summary>
        private static int GetMarginDepositHead(int DepositHeads)
        {
            int DepositHead = 0;
            if ((DepositHeads & (int)OrderPlacement.Quantity) == (int)OrderPlacement.Quantity)
                DepositHead += 1;
            if ((DepositHeads & (int)OrderPlacement.Values) == (int)OrderPlacement.Values)
                DepositHead += 2;
            if ((DepositHeads & (int)OrderPlacement.MarketLot) == (int)OrderPlacement.MarketLot)
                DepositHead += 4;
            if ((DepositHeads & (int)OrderPlacement.Custom) == (int)OrderPlacement.Custom)
                DepositHead += 8;
            return DepositHead;
        }

        /// <summary>
        /// Same 1/2/4/8 packing, applied to the CNC variants of the flags; the result ranges from 0
        /// to 15.
        /// </summary>
        private static int GetDeliveryDepositHead(int DepositHeads)
        {
            int DepositHead = 0;
            if ((DepositHeads & (int)OrderPlacement.QuantityCNC) == (int)OrderPlacement.QuantityCNC)
                DepositHead += 1;
            if ((DepositHeads & (int)OrderPlacement.ValuesCNC) == (int)OrderPlacement.ValuesCNC)
                DepositHead += 2;
            if ((DepositHeads & (int)OrderPlacement.MarketLotCNC) == (int)OrderPlacement.MarketLotCNC)
                DepositHead += 4;
            if ((DepositHeads & (int)OrderPlacement.CustomCNC) == (int)OrderPlacement.CustomCNC)
                DepositHead += 8;
            return DepositHead;
        }

        /// <summary>
        /// Same packing, applied to the MarginPlus variants of the four flags.
        /// </summary>
        private static int GetMarginPlusDepositHead(int DepositHeads)
        {
            int DepositHead = 0;
            if ((DepositHeads & (int)OrderPlacement.QuantityMarginPlus) == (int)OrderPlacement.QuantityMarginPlus)
                DepositHead += 1;
            if ((DepositHeads & (int)OrderPlacement.ValuesMarginPlus) == (int)OrderPlacement.ValuesMarginPlus)
                DepositHead += 2;
            if ((DepositHeads & (int)OrderPlacement.MarketLotMarginPlus) == (int)OrderPlacement.MarketLotMarginPlus)
                DepositHead += 4;
            if ((DepositHeads & (int)OrderPlacement.CustomMarginPlus) == (int)OrderPlacement.CustomMarginPlus)
                DepositHead += 8;
            return DepositHead;
        }

        /// <summary>
        /// Same packing, applied to the MTF variants of the four flags.
        /// </summary>
        private static int GetMTFDepositHead(int DepositHeads)
        {
            int DepositHead = 0;
            if ((DepositHeads & (int)OrderPlacement.QuantityMTF) == (int)OrderPlacement.QuantityMTF)
                DepositHead += 1;
            if ((DepositHeads & (int)OrderPlacement.ValuesMTF) == (int)OrderPlacement.ValuesMTF)
                DepositHead += 2;
            if ((DepositHeads & (int)OrderPlacement.MarketLotMTF) == (int)OrderPlacement.MarketLotMTF)
                DepositHead += 4;
            if ((DepositHeads & (int)OrderPlacement.CustomMTF) == (int)OrderPlacement.CustomMTF)
                DepositHead += 8;
            return DepositHead;
        }

        /// <summary>
        /// Same packing, applied to the PTST variants of the four flags.
        /// </summary>
        private static int GetPTSTDepositHead(int DepositHeads)
        {
            int DepositHead = 0;
            if ((DepositHeads & (int)OrderPlacement.QuantityPTST) == (int)OrderPlacement.QuantityPTST)
                DepositHead += 1;
            if ((DepositHeads & (int)OrderPlacement.ValuesPTST) == (int)OrderPlacement.ValuesPTST)
                DepositHead += 2;
            if ((DepositHeads & (int)OrderPlacement.MarketLotPTST) == (int)OrderPlacement.MarketLotPTST)
                DepositHead += 4;
            if ((DepositHeads & (int)OrderPlacement.CustomPTST) == (int)OrderPlacement.CustomPTST)
                DepositHead += 8;
            return DepositHead;
        }

        /// <summary>
        /// Runs stp_PSBTForLanteTor with the exchange and template id and returns its first table.
        /// There is no try block, so connection or procedure errors reach the caller.
        /// </summary>
        public static DataTable GetPSBTInfoForUser(string strODINConnstring, int Exchange, string strPSTBTTemplateId)
        {
            DataTable dtPSBTInfo = new DataTable();
            Database odinDatabase;
            odinDatabase = DatabaseFactory.CreateDatabase(strODINConnstring, true);
            object[] obj = new object[2] { Exchange, strPSTBTTemplateId };
            dtPSBTInfo = odinDatabase.ExecuteDataSet("stp_PSBTForLanteTor", obj).Tables[0];
            return dtPSBTInfo;
        }

        /// <summary>
        /// Builds a fixed-point format string whose decimal count is one less than the number of
        /// characters in iDecimalLc. For example, 100 gives "F2", 10000 gives "F4" and 1 gives
        /// "F0". A negative value counts its minus sign, so -100 gives "F3".
        /// </summary>
        private static string GetPriceFormatter(int iDecimalLc)
        {
            string sPriceFormatter = "F2";
            try
            {
                sPriceFormatter = "F" + (iDecimalLc.ToString().Length - 1).ToString();
            }
            catch (Exception) { }
            return sPriceFormatter;
        }

        /// <summary>
        /// Returns a DataSet with three tables in this order: the multi-leg orders laid onto a
        /// column list, a copy of the template's full column list, and a one-row table holding the
        /// template's assigned column string. Exceptions are swallowed, so the caller may receive
        /// fewer tables.
        /// </summary>
        public static DataSet GetMultiLegOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode,bool bCalledFromSL=false)
        {
            DataSet dsGetMultiLegOrderBook = null;
            try
            {
                #region Getting Fixed Columns
                dsGetMultiLegOrderBook = new DataSet();
                // The template is loaded for the multi-leg order book type. bCalledFromSL is
                // passed to it and also picks the stored procedure below.
                Template objTemplate = new Template(strOCProfileConn, strUserCode, (int)TemplateType.OrderBookMultiLeg, bCalledFromSL, false);
                DataTable dtCompleteColumns = objTemplate.CompleteColumnList;
                // The copy lets the DataSet hold its own table rather than the template's
                // CompleteColumnList instance.
                DataTable dtDependentFieldDettls = dtCompleteColumns.Copy();
                DataTable dtMultiLegOrderbookColumns = new DataTable();
                dtMultiLegOrderbookColumns.Columns.Add("AssignedColumns", typeof(String));
                string strAssCol = "";

                strAssCol = objTemplate.AssignedColumns;

                DataRow dr = dtMultiLegOrderbookColumns.NewRow();
                dr[0] = strAssCol;
                dtMultiLegOrderbookColumns.Rows.Add(dr);
                string strDelimeter = "|";
                // The field list starts with the request type name and the ApplicationType column,
                // followed by the user's assigned columns. Both leading names receive fixed values
                // in every row.
                string strCommonFields = TradingRequestType.MultiLegOrderBook + strDelimeter + LanteTorColumnIndex.ApplicationType;

                strCommonFields = strCommonFields + strDelimeter + strAssCol;

                // Each required leg column is appended only when FindColumnIndex reports it absent
                // (-1). Columns the user already assigned keep their position and are not
                // duplicated. Removing one of these checks drops that column whenever the user has
                // not assigned it.
                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1BuySell.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1BuySell;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2BuySell.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2BuySell;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3BuySell.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3BuySell;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4BuySell.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4BuySell;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1Quantity.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1Quantity;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2Quantity.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2Quantity;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3Quantity.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3Quantity;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4Quantity.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4Quantity;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1ExecutedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1ExecutedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2ExecutedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2ExecutedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3ExecutedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3ExecutedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4ExecutedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4ExecutedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.IsIceberg.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.IsIceberg;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.DisclosedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.DisclosedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.RemainingDisclosedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.RemainingDisclosedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.RemainingDisclosedQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.RemainingDisclosedQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1InstrumentType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1InstrumentType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1UnderlyingCode.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1UnderlyingCode;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1ScripName.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1ScripName;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1ExpiryDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1ExpiryDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1StrikePrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1StrikePrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1OptionType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1OptionType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1GoodTillDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1GoodTillDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1AtMarket.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1AtMarket;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1Broker.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1Broker;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1AvgTradedPrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1AvgTradedPrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2InstrumentType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2InstrumentType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2UnderlyingCode.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2UnderlyingCode;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2ScripName.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2ScripName;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2ExpiryDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2ExpiryDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg1RemainingQty.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg1RemainingQty;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2StrikePrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2StrikePrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2OptionType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2OptionType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2GoodTillDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2GoodTillDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2AtMarket.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2AtMarket;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2Broker.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2Broker;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg2AvgTradedPrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg2AvgTradedPrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3InstrumentType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3InstrumentType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3UnderlyingCode.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3UnderlyingCode;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3ScripName.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3ScripName;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3ExpiryDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3ExpiryDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3StrikePrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3StrikePrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3OptionType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3OptionType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3GoodTillDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3GoodTillDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3AtMarket.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3AtMarket;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3Broker.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3Broker;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg3AvgTradedPrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg3AvgTradedPrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4InstrumentType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4InstrumentType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4UnderlyingCode.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4UnderlyingCode;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4ScripName.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4ScripName;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4ExpiryDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4ExpiryDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4StrikePrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4StrikePrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4OptionType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4OptionType;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4GoodTillDate.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4GoodTillDate;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4AtMarket.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4AtMarket;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.MoreOptions.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.MoreOptions;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4Broker.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4Broker;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.Leg4AvgTradedPrice.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.Leg4AvgTradedPrice;

                if (FindColumnIndex(strCommonFields, LanteTorColumnIndex.AlgoStrategyType.ToString(), strDelimeter) == -1)
                    strCommonFields = strCommonFields + strDelimeter + LanteTorColumnIndex.AlgoStrategyType;

                // The '|'-separated list is split into the names of the output columns, in list
                // order.
                string[] strCollFields = strCommonFields.Split(Convert.ToChar(strDelimeter));

                #endregion

                //Getting orderbook for all users OR Logged on user and SL(if return from SL should get orders of all users without User code wise search)
                DataTable dtstrOrderBook1 = new DataTable();
                for (int i = 0; i < strCollFields.Length; i++)
                {
                    // Columns.Contains skips names repeated in the list, because adding a column
                    // name that already exists throws.
                    if (!dtstrOrderBook1.Columns.Contains(strCollFields[i])) dtstrOrderBook1.Columns.Add(strCollFields[i], typeof(string));
                }
                Database OCTranDB;
                OCTranDB = DatabaseFactory.CreateDatabase(strOCTranConn, true);

                DataTable dtOrderbook;
                dtOrderbook = new DataTable();

                // bCalledFromSL selects stp_GetMultiLegBookForIxtaVel, otherwise
                // stp_GetOrderBookForLanteTor is used; both take only the user code.
                if (bCalledFromSL)
                    dtOrderbook = OCTranDB.ExecuteDataSet("stp_GetMultiLegBookForIxtaVel", new object[] { strUserCode }).Tables[0];
                else
                    dtOrderbook = OCTranDB.ExecuteDataSet("stp_GetOrderBookForLanteTor", new object[] { strUserCode }).Tables[0];

                DataRow drstrOrderBook1 = null;

                // One output row is built for each procedure row, kept in the procedure's order.
                for (int j = 0; j < dtOrderbook.Rows.Count; j++)
                {
                    drstrOrderBook1 = dtstrOrderBook1.NewRow();
                    for (int k = 0; k < strCollFields.Length; k++)
                    {
                        // The request-type column is blanked and ApplicationType is set to "Web".
                        // Other fields are copied only when the procedure returned a column of
                        // that name; the rest stay DBNull.
                        if (strCollFields[k] == TradingRequestType.MultiLegOrderBook.ToString()) drstrOrderBook1[strCollFields[k]] = "";
                        else if (strCollFields[k] == LanteTorColumnIndex.ApplicationType.ToString()) drstrOrderBook1[strCollFields[k]] = "Web";
                        else
                        {
                            if (dtOrderbook.Columns.IndexOf(strCollFields[k]) != -1)
                            {
                                drstrOrderBook1[strCollFields[k]] = dtOrderbook.Rows[j][strCollFields[k]];
                            }
                        }
                    }
                    dtstrOrderBook1.Rows.Add(drstrOrderBook1);
                    drstrOrderBook1 = null;
                }

                dsGetMultiLegOrderBook.Tables.Add(dtstrOrderBook1);
                dsGetMultiLegOrderBook.Tables.Add(dtDependentFieldDettls);
                dsGetMultiLegOrderBook.Tables.Add(dtMultiLegOrderbookColumns);
            }
            catch (Exception)
            {
            }
            return dsGetMultiLegOrderBook;
        }

        /// <summary>
        /// Runs stp_GetBrokerageDetails without parameters and returns its first table. It returns
        /// null when no table comes back or when an error is logged.
        /// </summary>
        public static DataTable GetExchangeMaster(string strOMConString)
        {
            DataTable dtBroker = null;
            try
            {
                DataSet dsExchangeDetails = null;
                Database odinDatabase;
                odinDatabase = DatabaseFactory.CreateDatabase(strOMConString, true);
                object[] obj = null;
                obj = new object[0];
                dsExchangeDetails = odinDatabase.ExecuteDataSet("stp_GetBrokerageDetails", obj);
                // Both checks leave dtBroker null instead of throwing when the procedure returns
                // no DataSet or no tables.
                if (dsExchangeDetails != null)
                {
                    if (dsExchangeDetails.Tables.Count > 0)
                    {
                        dtBroker = dsExchangeDetails.Tables[0];
                    }
                }
            }
            catch (Exception ex)
            {
                GenericBL.ErrorLog.WriteLog("Reports.cs", "GetNetPosition", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dtBroker;
        }

        /// <summary>
        /// Serialises the scrip collection to XML with the PCA index and passes it as the only
        /// parameter of stp_GetPCADetails. Errors are not caught here.
        /// </summary>
        public static DataTable GetPCADetails(string OMConString, Collection<Scrip> colScripDet)
        {
            Database omDatabase = DatabaseFactory.CreateDatabase(OMConString, true);
            string strXml = CommonMethods.CreateScripXml(colScripDet, (int)FTIndices.PCA);
            DataSet ds = omDatabase.ExecuteDataSet("stp_GetPCADetails", new object[] { strXml });
            return ds.Tables[0];
        }

        /// <summary>
        /// Fetches product types for a segment, instrument and product type. Exchange is filled
        /// with the name derived from each row's nMarketSegmentId, and that id column is then
        /// removed. Errors are logged and null is returned.
        /// </summary>
        public static DataTable GetScripProductTypeMaster(string strODINConnection, int intMktSegmentId, string strInstrument, string strProductType)
        {
            DataTable dtProductType = null;
            try
            {
                Database odinDatabase = DatabaseFactory.CreateDatabase(strODINConnection, true);
                dtProductType = odinDatabase.ExecuteDataSet("stp_GetScripProductTypeMasterForLanteTor", new object[] { intMktSegmentId, strInstrument, strProductType }).Tables[0];
                foreach (DataRow dr in dtProductType.Rows)
                {
                    dr["Exchange"] = CommonMethods.GetExchangeNameFromMappedSegmentId(Convert.ToInt32(dr["nMarketSegmentId"]));
                }
                // The removal must come after the loop, because the mapping reads nMarketSegmentId
                // from every row.
                dtProductType.Columns.Remove("nMarketSegmentId");
            }
            catch (Exception ex)
            {
                GenericBL.ErrorLog.WriteLog("Reports.cs", "GetScripProductTypeMaster", GenericBL.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtProductType;
        }
    }
}
