/*
 * Builds the DataTables behind net position, holdings, exercise, and margin reports. Rows come
 * from stored procedures run through Enterprise Library's Database, or from a Redis lookup in one
 * case, and are reshaped into the column layouts the callers expect. The first GetNetPosition
 * overload copies position rows into a caller-supplied table whose columns use numeric keys. The
 * second overload groups delivery holdings by ISIN, prices them from market-watch data and derives
 * gains. The remaining methods return fixed placeholder tables, execution-entry rows, span margin
 * rows (trimmed for tablets) and a blank net-position column template.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using FT.Constant;
using System.Collections.Generic;
using DaldeRel;
using System.Collections.ObjectModel;
using System.Linq;
namespace IxtaRix
{
    public static partial class Reports
    {

        /// <summary>
        /// Fills the caller's dtNetPosition with one row per source position row, then returns a
        /// de-duplicated copy of it, or null if any step throws. The caller's table must already
        /// contain every column written below, such as "Token", "1104", "1103", "BrokerageValue"
        /// and "MaxSingleTransactionQty". Otherwise the first missing-column write throws and null
        /// is returned. Rows are added to the caller's table object before the distinct copy is
        /// made, so on failure that object may still hold partial rows or changed columns.
        /// </summary>
        public static DataTable GetNetPosition(string strODINConnection, string strSelPosition, string strSelProdType, string strUserId, string strGroupId,
           bool IsForNetPositionDetails, string strSelMktSegId, string strSelToken, DataTable dtNetPosition, bool IsHTMLTabletDevice = false,
           bool IsHTMLMobileDevice = false, Constants.RequestProduct ReqProduct = Constants.RequestProduct.BX, int nCombinedToken = -1
            , string strUserCode = "", string strManagerInstId = "", string strTemplateId = "")
        {
            try
            {
                DataSet dsNPDetails = null;
                DataTable dtNPDetails = null;

                // The Redis lookup is tried only when the flag is "ON". A null result from it
                // falls through to the database path below, so the database is a fallback and not
                // a second source.
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                {
                    dtNPDetails = GetNetPositionDataFromRedis(strUserId, strUserCode, strSelProdType, strSelPosition, nCombinedToken, strSelMktSegId, strManagerInstId, strTemplateId);
                }

                if (dtNPDetails == null)
                {
                    Database d = DatabaseFactory.CreateDatabase(strODINConnection);
                    // The two procedures take positional arguments, so their order must match each
                    // procedure's parameter list. stp_ComputeClientsPosition gets the segment as
                    // an int in the fourth slot. stp_GetNetPositionDetails gets null there and
                    // takes the token and the segment string near the end. Both end with 0 and
                    // nCombinedToken.
                    if (!IsForNetPositionDetails)
                    {
                        // A non-numeric strSelMktSegId or strSelPosition makes Convert.ToInt32
                        // throw FormatException; the catch below then returns null.
                        dsNPDetails = d.ExecuteDataSet("stp_ComputeClientsPosition", strUserId, "", strSelProdType, Convert.ToInt32(strSelMktSegId),
                                       Convert.ToInt32(strSelPosition), 'T', 0, 0, 0, strGroupId, 0, nCombinedToken);
                    }
                    else
                    {
                        dsNPDetails = d.ExecuteDataSet("stp_GetNetPositionDetails", strUserId, "", strSelProdType, null,
                                        Convert.ToInt32(strSelPosition), 'T', 0, 0, 0, strGroupId, strSelToken, strSelMktSegId, 0, nCombinedToken);
                    }

                    // Only the first result table is used. If the procedure returns no tables,
                    // dtNPDetails stays null, the next statement throws, and the method returns
                    // null.
                    if (dsNPDetails != null && dsNPDetails.Tables.Count > 0)
                        dtNPDetails = dsNPDetails.Tables[0];
                }

                // The tablet/mobile column "1111" is added to both tables together, so the per-row
                // write at the end of the device block always has a target. The non-short-circuit
                // | evaluates both flags, but the result matches ||.
                if (!dtNPDetails.Columns.Contains("1111") && (IsHTMLTabletDevice | IsHTMLMobileDevice))
                {
                    dtNPDetails.Columns.Add(new DataColumn("1111"));
                    dtNetPosition.Columns.Add(new DataColumn("1111"));
                }

                // For MobCrossCurrency, columns "992" and "900900" are removed from the output
                // table before any rows are built. As a result, those fields are absent from that
                // product's result.
                if (ReqProduct == Constants.RequestProduct.MobCrossCurrency)
                {
                    if (dtNetPosition.Columns.Contains("992"))
                    {
                        dtNetPosition.Columns.Remove("992");
                    }
                    if (dtNetPosition.Columns.Contains("900900"))
                    {
                        dtNetPosition.Columns.Remove("900900");
                    }
                }
                DataRowCollection drc = dtNPDetails.Rows;

                // Each source row yields at most one output row. Rows are skipped only by the
                // product-type test below.
                foreach (DataRow dr in drc)
                {
                    // Product type "B" rows are dropped unless the request is COMMODITY or
                    // MobCrossCurrency. Example: a "B" row with ReqProduct BX is skipped.
                    if (Convert.ToString(dr["sProductType"]) == "B" && ReqProduct != Constants.RequestProduct.COMMODITY && ReqProduct != Constants.RequestProduct.MobCrossCurrency)
                    {
                        continue;
                    }
                    DataRow drNPRow = dtNetPosition.NewRow();
                    if (IsHTMLTabletDevice | IsHTMLMobileDevice)
                    {
                        // Worked case by case, the condition holds exactly when the segment id is
                        // 1024, 1025, 11, 16 or 64. For those rows on tablet or mobile, the strike
                        // price is multiplied by 100 and written back into the source row itself.
                        // Both the Scrip built below and column "34" then see the scaled value.
                        // Example: 12.5 becomes "1250".
                        if (!(Convert.ToInt32(dr["nMarketSegmentId"]) != 1024 && Convert.ToInt32(dr["nMarketSegmentId"]) != 1025 && Convert.ToInt32(dr["nMarketSegmentId"]) != 11 && Convert.ToInt32(dr["nMarketSegmentId"]) != 1025 && Convert.ToInt32(dr["nMarketSegmentId"]) != 16)
                            || Convert.ToInt32(dr["nMarketSegmentId"]) == 64)
                        {
                            double sp = Convert.ToDouble(dr["nStrikePrice"]);
                            dr["nStrikePrice"] = Convert.ToString(Convert.ToDouble(sp) * 100);
                        }
                        //T-930 Resolved-Product of Small Size not visible in Application on Mobile
                        //As scrip structure did not contain MarketSegmentId hence added the same
                        Scrip scrip = new Scrip
                        {
                            // stp_ComputeClientsPosition procedure output will be with Product Segment ID
                            MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dr["nMarketSegmentId"])),
                            MapMarketSegmentId = Convert.ToInt32(dr["nMarketSegmentId"]),
                            ExchangeName = Convert.ToString(dr["sExchange"]),
                            InstrumentName = Convert.ToString(dr["sInstrumentName"]),
                            Symbol = Convert.ToString(dr["sSymbol"]),
                            ExpiryDate = Convert.ToString(dr["nExpiryDate"]),
                            StrikePrice = Convert.ToString(dr["nStrikePrice"]),
                            OptionType = Convert.ToString(dr["sOptionType"]),
                            Series = Convert.ToString(dr["sSeries"]),
                            DecimalLocator = Convert.ToString(dr["nDecimalLocator"])
                        };

                        // The Scrip carries both the normal segment id (converted from the mapped
                        // one) and the raw mapped id. Its conversion result fills the "1111"
                        // column only on tablet or mobile requests.
                        drNPRow["1111"] = CommonMethods.ConvertToMappedSegmentTablet(scrip, true);
                    }
                    // The segment id is written to both "SegmentId" and "1", so consumers reading
                    // either key get the same value.
                    drNPRow["Token"] = dr["nToken"];
                    drNPRow["SegmentId"] = dr["nMarketSegmentId"];
                    drNPRow["1"] = dr["nMarketSegmentId"];
                    drNPRow["43"] = dr["sInstrumentName"];
                    drNPRow["31"] = dr["sSymbol"];
                    // Series "XX", after trimming padding, is shown as blank. Any other series is
                    // copied unchanged.
                    if (dr["sSeries"].ToString().Trim().Equals("XX"))
                    {
                        drNPRow["32"] = "";
                    }
                    else
                        drNPRow["32"] = dr["sSeries"];

                    // COMDTY instruments get a blank expiry; all others copy nExpiryDate.
                    drNPRow["33"] = Convert.ToString(dr["sInstrumentName"]) == "COMDTY" ? "" : dr["nExpiryDate"];
                    drNPRow["34"] = dr["nStrikePrice"];
                    // Option type "XX" is blanked the same way as series "XX".
                    if (dr["sOptionType"].ToString().Trim().Equals("XX"))
                    {
                        drNPRow["35"] = "";
                    }
                    else
                        drNPRow["35"] = dr["sOptionType"];

                    drNPRow["368"] = dr["sProductType"];
                    // Net, buy and sell quantity, average price and value are copied as-is from
                    // the source row, with no recomputation.
                    drNPRow["999"] = dr["nNetQuantity"];
                    drNPRow["997"] = dr["nAvgNetPrice"];
                    drNPRow["998"] = dr["nNetValue"];
                    drNPRow["2"] = dr["nBuyQuantity"];
                    drNPRow["994"] = dr["nAvgBuyPrice"];
                    drNPRow["993"] = dr["nBuyValue"];
                    drNPRow["5"] = dr["nSellQuantity"];
                    drNPRow["996"] = dr["nAvgSellPrice"];
                    drNPRow["995"] = dr["nSellValue"];
                    drNPRow["Regular Lot"] = dr["nRegularLot"];
                    drNPRow["nPriceNum"] = dr["nPriceNum"];
                    drNPRow["nPriceDen"] = dr["nPriceDen"];
                    // The AVM buy and sell margins are stored under "nGenNum" and "nGenDen".
                    drNPRow["nGenNum"] = dr["nAVMBuyMargin"];
                    drNPRow["nGenDen"] = dr["nAVMSellMargin"];
                    drNPRow["nDecimalLocator"] = dr["nDecimalLocator"];
                    drNPRow["PriceTick"] = dr["nPriceTick"];
                    // Optional fields are copied only when both the output table and the source
                    // table have the column, so either source shape works. The source column name
                    // "nReferanceRate" must be matched exactly as spelled.
                    if (dtNetPosition.Columns.Contains("nRefRate") && dtNPDetails.Columns.Contains("nReferanceRate"))
                        drNPRow["nRefRate"] = dr["nReferanceRate"];
                    if (dtNetPosition.Columns.Contains("nAllowedNetQty") && dtNPDetails.Columns.Contains("nAllowedNetQty"))
                        drNPRow["nAllowedNetQty"] = dr["nAllowedNetQty"];
                    // The preferred segment is stored as a normal id, converted from the mapped id
                    // the source holds.
                    if (dtNetPosition.Columns.Contains("nPreferredSegment") && dtNPDetails.Columns.Contains("nPreferredSegment"))
                        drNPRow["nPreferredSegment"] = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dr["nPreferredSegment"]));
                    if (dtNetPosition.Columns.Contains("nPreferredToken") && dtNPDetails.Columns.Contains("nPreferredMTMToken"))
                        drNPRow["nPreferredToken"] = dr["nPreferredMTMToken"];


                    //CF
                    drNPRow["1104"] = dr["nCFNetAvgPrice"];
                    // Carry-forward buy and sell values are copied alongside the carry-forward
                    // average price above.
                    drNPRow["CF Buy Value"] = dr["nCFBuyValue"];
                    drNPRow["CF Sell Value"] = dr["nCFSellValue"];
                    //UnSettledQty
                    if (dr.Table.Columns.Contains("nUnsettledQty") && Convert.ToString(dr["sProductType"]) == "MF" && strSelPosition == "1")
                    {
                        drNPRow["1103"] = dr["nUnsettledQty"];
                    }
                    else
                    {
                        drNPRow["1103"] = "";
                    }
                    drNPRow["BrokerageValue"] = dr["nBrokerageValue"];
                    // When the source has no nMaxSingleTransactionQty column, "0" is written so
                    // the field is never left unset.
                    if (dtNPDetails.Columns.Contains("nMaxSingleTransactionQty"))
                        drNPRow["MaxSingleTransactionQty"] = dr["nMaxSingleTransactionQty"];
                    else
                        drNPRow["MaxSingleTransactionQty"] = "0";

                    dtNetPosition.Rows.Add(drNPRow);
                }

                //Remove duplicate rows due to login enhancement Rollover Scrips.
                string[] columnNames = new string[dtNetPosition.Columns.Count];
                // Every column name is passed to ToTable(true, ...), so rows collapse only when
                // all their columns are equal. Two rollover rows that differ in any single field
                // both stay.
                for (int i = 0; i < dtNetPosition.Columns.Count; i++)
                    columnNames[i] = dtNetPosition.Columns[i].ColumnName;
                DataView view = new DataView(dtNetPosition);
                // This reassigns the local parameter to a new distinct table. The caller's
                // original table object keeps all added rows, including duplicates, and only the
                // returned table is de-duplicated.
                dtNetPosition = view.ToTable(true, columnNames);

            }
            catch (Exception ex)
            {
                // Any exception is logged and null is returned in place of the table.
                ErrorLog.WriteLog("Reports.cs", "GetNetPosition", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dtNetPosition = null;
            }
            return dtNetPosition;
        }


        /// <summary>
        /// Returns the net position
        /// </summary>
        /// <param name="strODINConnection"></param>
        /// <param name="strODINFeedConnection"></param>
        /// <param name="strSelPosition"></param>
        /// <param name="strSelProdType"></param>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="IsForNetPositionDetails"></param>
        /// <param name="strSelMktSegId"></param>
        /// <param name="strSelToken"></param>
        /// <returns></returns>
        public static DataTable GetNetPosition(string strODINConnection, string strSelPosition, string strSelProdType, string strUserId,
            string strGroupId, bool IsForNetPositionDetails, string strSelMktSegId, string strSelToken, string strODINFeedConnection,
            string strSITemplate = "")
        {
            // This overload builds a holdings view: one row per ISIN from cash segments NSECM,
            // BSECM and MSECM with product "D" and a non-zero net quantity. Each row is priced
            // from market-watch data and the rows are sorted by company name. dtNetPosition holds
            // the raw procedure output. Unlike the first overload, an exception does not yield
            // null here: whatever rows dateTable has by then are still returned.
            DataTable dtNetPosition = null;
            DataTable dateTable = new DataTable();
            DataTable dtMWMarketData = null; ;

            DataTable temptable = null;
            DataView dv = null;

            // lstPfolio holds one Portfolio per distinct trimmed ISIN. colScrip gathers every
            // listing of every ISIN so market data can be fetched in a single call afterwards.
            List<Portfolio> lstPfolio = new List<Portfolio>();
            Portfolio objPfolio = null;
            string nPreferredMTMToken = string.Empty;

            List<string> targetmktsegid = new List<string>();
            Collection<Scrip> colScrip = new Collection<Scrip>();

            DataSet dsNPDetails = null;
            DataTable dtScrip = null;
            Database d;
            try
            {
                d = DatabaseFactory.CreateDatabase(strODINConnection);

                //BSEFO - COP - ENHC - START
                //convertedMktSegID:=0 normal
                //convertedMktSegID:=521 BFO
                //convertedMktSegID:=2-FO-Combined-HKP-521 Returns
                int convertedMktSegID = CommonMethods.CheckCombinedMktSegId(strSITemplate, (int)Constants.CombinedFOSegmentId.BFO);
                // The same two procedures as the other overload are called with shorter argument
                // lists, and null is passed for the segment in the compute call.
                if (!IsForNetPositionDetails)
                {
                    dsNPDetails = d.ExecuteDataSet("stp_ComputeClientsPosition", strUserId, "", strSelProdType, null,
                                      Convert.ToInt32(strSelPosition), 'T', 0, 0, 0, strGroupId);
                }
                else
                {
                    dsNPDetails = d.ExecuteDataSet("stp_GetNetPositionDetails", strUserId, "",
                        strSelProdType, null, Convert.ToInt32(strSelPosition), 'T', 0, 0, 0,
                        strGroupId, strSelToken, strSelMktSegId);
                }

                // With no dataset or no tables, dtNetPosition stays null. The row loop below then
                // throws and the method returns an empty table.
                if (dsNPDetails != null)
                {
                    if (dsNPDetails.Tables.Count > 0)
                        dtNetPosition = dsNPDetails.Tables[0];
                }

                //get all the scrip records and store it in a data table
                targetmktsegid.Add(((int)Constants.MarketSegment.NSECM).ToString());
                targetmktsegid.Add(((int)Constants.MarketSegment.BSECM).ToString());
                targetmktsegid.Add(((int)Constants.MarketSegment.MSECM).ToString());

                // The first segment's scrip master seeds dtScrip and the next two are merged into
                // it. This lets one view filter across all three cash segments.
                for (int i = 0; i < targetmktsegid.Count; i++)
                {
                    if (i == 0)
                    {
                        dtScrip = Scrip.GetScripMasterFromDbForReports(true, targetmktsegid[i]);
                    }
                    else
                    {
                        temptable = Scrip.GetScripMasterFromDbForReports(true,targetmktsegid[i]);
                        dtScrip.Merge(temptable);
                    }
                }

                // The table's DefaultView is reused, and its RowFilter is replaced each time a new
                // ISIN is met.
                dv = dtScrip.DefaultView;

                string strFilter = string.Empty;
                string isinCode = string.Empty;
                // Each position row adds its quantities and values to the Portfolio for its ISIN.
                // A Portfolio and its listings are created the first time an ISIN is seen.
                foreach (DataRow dr in dtNetPosition.Rows)
                {
                    string companyName = string.Empty;
                    long nBuyQty = Convert.ToInt64(dr["nBuyQuantity"].ToString());
                    long nSellQty = Convert.ToInt64(dr["nSellQuantity"].ToString());
                    double nSellValue = Convert.ToDouble(dr["nSellValue"].ToString());
                    double nBuyValue = Convert.ToDouble(dr["nBuyValue"].ToString());
                    string productType = dr["sProductType"].ToString();

                    int nMarketSegmemtId;
                    // When convertedMktSegID is positive, the preferred segment and preferred MTM
                    // token are used. Otherwise the row's own segment and token are used. This
                    // choice drives the ISIN lookup and the token and segment stored on a new
                    // Portfolio.
                    if (convertedMktSegID > 0) //BSEFO - COP - ENHC - START
                    {
                        nMarketSegmemtId = Convert.ToInt32(dr["nPreferredSegment"].ToString());
                        nPreferredMTMToken = dr["nPreferredMTMToken"].ToString();
                    }
                    else
                    {
                        //BSEFO - COP - ENHC - END
                         nMarketSegmemtId = Convert.ToInt32(dr["nMarketSegmentId"].ToString());
                        nPreferredMTMToken = dr["nToken"].ToString();
                    }

                    // The ISIN is trimmed so that padded and unpadded values group into the same
                    // Portfolio.
                    isinCode = Scrip.GetISINCodeForToken(Convert.ToInt32(nPreferredMTMToken), nMarketSegmemtId);
                    // remove the white spaces in the starting and ending of the isin code
                    isinCode = isinCode.Trim();

                    // A linear search by ISIN means rows from different segments or tokens that
                    // share an ISIN accumulate into one Portfolio. The first such row fixes its
                    // token, segment and exchange.
                    objPfolio = lstPfolio.Find(delegate (Portfolio temppf) { return temppf.isinCode == isinCode; });

                    if (objPfolio == null)
                    {
                        objPfolio = new Portfolio();
                        // The exchange is set only for the three cash segments. For any other
                        // segment it keeps the Portfolio's default value.
                        objPfolio.isinCode = isinCode;
                        objPfolio.tokenNo = nPreferredMTMToken;
                        objPfolio.segmentId = nMarketSegmemtId.ToString();
                        //BSEFO - COP - ENHC - START
                        if (nMarketSegmemtId == Convert.ToInt32((int)Constants.MarketSegment.NSECM))
                        {
                            objPfolio.exchange = "NSE";
                        }
                        else if (nMarketSegmemtId == Convert.ToInt32((int)Constants.MarketSegment.BSECM))
                        {
                            objPfolio.exchange = "BSE";
                        }
                        else if (nMarketSegmemtId == Convert.ToInt32((int)Constants.MarketSegment.MSECM))
                        {
                            objPfolio.exchange = "MSE";
                        }
                        //BSEFO - COP - ENHC - END
                        strFilter = " sISINCode= '" + isinCode + "'";
                        // Filtering the merged scrip master by ISIN returns every listing of the
                        // security across the three segments. Each listing becomes one Scrip on
                        // the Portfolio.
                        dv.RowFilter = strFilter;
                        temptable = dv.ToTable();

                        objPfolio.iScrip = new List<Scrip>();
                        Scrip objScrip = null;

                        foreach (DataRow ObjRow in temptable.Rows)
                        {
                            objScrip = new Scrip();
                            objScrip.TokenNo = Convert.ToInt32(ObjRow["nToken"].ToString());
                            objScrip.MapMarketSegmentId = Convert.ToInt32(ObjRow["nMarketSegmentId"].ToString());
                            objScrip.Symbol = ObjRow["sSymbol"].ToString();
                            // The full scrip master for the listing's segment is reloaded for
                            // every listing and scanned row by row. Series comes from the last row
                            // matching both segment and token; with no match, Series keeps its
                            // default.
                            DataTable _dtScrip = Scrip.GetScripMasterFromDb(true, ObjRow["nMarketSegmentId"].ToString(), "");
                            for (int i = 0; i < _dtScrip.Rows.Count; i++)
                            {
                                if (objScrip.MapMarketSegmentId == Convert.ToInt32(_dtScrip.Rows[i]["nMarketSegmentId"]) &&
                                    objScrip.TokenNo == Convert.ToInt32(_dtScrip.Rows[i]["nToken"]))
                                    objScrip.Series = _dtScrip.Rows[i]["sSeries"].ToString();
                            }

                            // The normal MarketSegmentId is set only for the three cash segments.
                            // This id is what later matches listings against market-watch rows.
                            if (objScrip.MapMarketSegmentId == Convert.ToInt32((int)Constants.MarketSegment.NSECM))
                            {
                                objScrip.ExchangeName = "NSE";
                                objScrip.MarketSegmentId = Convert.ToInt32((int)Constants.MarketSegment.NSECM);
                            }
                            else if (objScrip.MapMarketSegmentId == Convert.ToInt32((int)Constants.MarketSegment.BSECM))
                            {
                                objScrip.ExchangeName = "BSE";
                                objScrip.MarketSegmentId = Convert.ToInt32((int)Constants.MarketSegment.BSECM);
                            }
                            //BSEFO - COP - ENHC - end
                            else if (objScrip.MapMarketSegmentId == Convert.ToInt32((int)Constants.MarketSegment.MSECM))
                            {
                                objScrip.ExchangeName = "MSE";
                                objScrip.MarketSegmentId = Convert.ToInt32((int)Constants.MarketSegment.MSECM);
                            }
                            //BSEFO - COP - ENHC - end
                            companyName = ObjRow["sSecurityDesc"].ToString();
                            // The Portfolio keeps the last non-empty security description, because
                            // an empty one does not overwrite a previous name.
                            objScrip.SecurityDesc = companyName;
                            objScrip.ISIN = isinCode;
                            objPfolio.iScrip.Add(objScrip);

                            if (!string.IsNullOrEmpty(companyName))
                                objPfolio.companyName = companyName;
                            colScrip.Add(objScrip);
                        }

                        lstPfolio.Add(objPfolio);
                    }

                    // Only cash-segment rows with product "D" add to the totals, while other rows
                    // may still have created an empty Portfolio above. Quantities and values are
                    // stored as strings and re-parsed on each addition. Example: buy 100 worth
                    // 25000 plus sell 40 worth 10400 gives buyqty 100, sellqty 40 and qty 60.
                    switch (nMarketSegmemtId)
                    {
                        case (int)Constants.MarketSegment.NSECM:  
                        case (int)Constants.MarketSegment.BSECM:  //BSEFO - COP - ENHC - start
                        case (int)Constants.MarketSegment.MSECM:  
                            if (productType == "D") //no need of MF check inside the holdings because they will be there only with ISIN code.
                            {
                                objPfolio.buyqty = (Convert.ToInt64(objPfolio.buyqty) + nBuyQty).ToString();
                                objPfolio.sellqty = (Convert.ToInt64(objPfolio.sellqty) + nSellQty).ToString();
                                objPfolio.buyValue = (Convert.ToDouble(objPfolio.buyValue) + nBuyValue).ToString("0.00");
                                objPfolio.sellValue = (Convert.ToDouble(objPfolio.sellValue) + nSellValue).ToString("0.00");
                                objPfolio.qty = (Convert.ToInt64(objPfolio.buyqty) - Convert.ToInt64(objPfolio.sellqty)).ToString();
                            }
                            break;
                        default:
                            break;
                    }
                }

                // All listings from all portfolios go into one XML request, so market data is
                // fetched once, and only the first returned table is read.
                string ScripXML = CommonMethods.CreateScripXml(colScrip, 1);

                DataSet dsMWMarketDataSet = MWProcess.GetMWDataSet(ScripXML, strODINFeedConnection);
                dtMWMarketData = dsMWMarketDataSet.Tables[0];

                //Logic to calculate the total prices and the percent change, average price.
                for (int i = 0; i < lstPfolio.Count; i++)
                {
                    double maxltp = 0;
                    string LTP = string.Empty;
                    string close = string.Empty;
                    long totalBuyQty = Convert.ToInt64(lstPfolio[i].buyqty);
                    long totalSellQty = Convert.ToInt64(lstPfolio[i].sellqty);
                    double avgBuyPrice = 0;
                    double avgSellPrice = 0;

                    // Averages are computed only for non-zero quantities, which prevents division
                    // by zero. Example: 25000 / 100 = 250 for buys and 10400 / 40 = 260 for sells.
                    if (totalBuyQty > 0)
                    {
                        avgBuyPrice = Convert.ToDouble(lstPfolio[i].buyValue) / Convert.ToInt64(lstPfolio[i].buyqty);
                    }
                    if (totalSellQty > 0)
                    {
                        avgSellPrice = Convert.ToDouble(lstPfolio[i].sellValue) / Convert.ToInt64(lstPfolio[i].sellqty);
                    }

                    // The buy average is used when buys exceed sells, otherwise the sell average.
                    // In the example, 100 > 40 gives avgPrice "250.00". Equal quantities give qty
                    // 0, and those portfolios are skipped when rows are built.
                    if (totalBuyQty > totalSellQty)
                    {
                        lstPfolio[i].avgPrice = avgBuyPrice.ToString("0.00");
                    }
                    else
                    {
                        lstPfolio[i].avgPrice = avgSellPrice.ToString("0.00");
                    }


                    // Every listing is compared with every market-watch row on token and normal
                    // segment id. Among the matched listings, the one with the highest LTP sets
                    // the Portfolio's ltp, exchange and changes.
                    for (int j = 0; j < lstPfolio[i].iScrip.Count; j++)
                    {
                        foreach (DataRow dr in dtMWMarketData.Rows)
                        {
                            if (dr["nToken"].ToString().Equals(lstPfolio[i].iScrip[j].TokenNo.ToString()) &&
                                dr["nMarketSegmentId"].ToString().Equals(lstPfolio[i].iScrip[j].MarketSegmentId.ToString()))
                            {
                                // The company name is overwritten on every matched listing, not
                                // only on the highest-priced one.
                                lstPfolio[i].companyName = lstPfolio[i].iScrip[j].SecurityDesc;
                                //convert price
                                LTP = CommonMethods.ConvertToRe(dr["nLastTradedPrice"].ToString(), Convert.ToInt32(dr["nMarketSegmentId"]), dr["nDecimalLocator"].ToString());
                                close = CommonMethods.ConvertToRe(dr["nClose"].ToString(), Convert.ToInt32(dr["nMarketSegmentId"]), dr["nDecimalLocator"].ToString());
                                // A converted LTP of "0.00" falls back to the converted close, so
                                // an untraded listing is priced at its close.
                                if (LTP == "0.00")
                                    LTP = CommonMethods.ConvertToRe(dr["nClose"].ToString(), Convert.ToInt32(dr["nMarketSegmentId"]), dr["nDecimalLocator"].ToString());

                                // The comparison is strictly greater, so on equal LTPs the first
                                // listing wins. If every LTP is zero, ltp and the change fields
                                // remain unset.
                                if (Convert.ToDouble(LTP) > maxltp)
                                {
                                    maxltp = Convert.ToDouble(LTP);
                                    lstPfolio[i].ltp = LTP;

                                    lstPfolio[i].exchange = lstPfolio[i].iScrip[j].ExchangeName;
                                    double percentage = Convert.ToDouble(dr["nPercentageChange"].ToString()) / Convert.ToDouble(dr["nDecimalLocator"].ToString());

                                    double _change = (Convert.ToDouble(LTP) - Convert.ToDouble(close));

                                    // The percentage is forced to 0 when the raw close or the raw
                                    // LTP is zero. This applies even when the LTP fell back to
                                    // close. Otherwise the change is divided by close. Example:
                                    // LTP 260 and close 250 give a change of 10 and 4.00 percent.
                                    if (Convert.ToDouble(dr["nClose"].ToString()) == 0 || Convert.ToDouble(dr["nLastTradedPrice"]) == 0)
                                    {
                                        percentage = 0;
                                    }
                                    else
                                    {
                                        percentage = Convert.ToDouble(_change) / Convert.ToDouble(close) * 100;
                                    }

                                    // Percentages whose text has no minus sign get a "+" prefix,
                                    // so "4.00" becomes "+4.00". Negative values keep their own
                                    // sign.
                                    if (percentage.ToString().IndexOf("-") == -1)
                                    {
                                        lstPfolio[i].percentChange = "+" + percentage.ToString("0.00");
                                    }
                                    else
                                    {
                                        lstPfolio[i].percentChange = percentage.ToString("0.00");
                                    }
                                    lstPfolio[i].acutalChange = _change.ToString("0.00");
                                }
                            }
                        }

                    }

                }


                //Add thecorrect details to the datable.
                dateTable.Columns.Add("CompanyName");
                // All output columns are untyped, so every value is stored as text.
                dateTable.Columns.Add("Exchange");
                dateTable.Columns.Add("LastTradedPrice");
                dateTable.Columns.Add("PercentChange");
                dateTable.Columns.Add("ActualChange");
                dateTable.Columns.Add("Quantity");
                dateTable.Columns.Add("AveragePrice");
                dateTable.Columns.Add("CurrentMarketValue");
                dateTable.Columns.Add("InvestmentCost");
                dateTable.Columns.Add("UnrealizedGainLoss");
                dateTable.Columns.Add("PercentUnrealized");
                dateTable.Columns.Add("ISINCode");
                dateTable.Columns.Add("Instr");
                dateTable.Columns.Add("Symbol");
                dateTable.Columns.Add("TOKSEGREQ");

                // Portfolios with zero net quantity are skipped. Only those whose first row came
                // from a cash segment produce output rows.
                for (int i = 0; i < lstPfolio.Count; i++)
                {
                    if (Convert.ToInt64(lstPfolio[i].qty) == 0)
                    {
                        continue;
                    }
                    if ((lstPfolio[i].segmentId == ((int)Constants.MarketSegment.NSECM) + "") ||
                        (lstPfolio[i].segmentId == ((int)Constants.MarketSegment.BSECM) + "") || //BSEFO - COP - ENHC - START
                        (lstPfolio[i].segmentId == ((int)Constants.MarketSegment.MSECM) + "")) //BSEFO - COP - ENHC - END
                    {
                        long qty = Convert.ToInt64(lstPfolio[i].qty);

                        // Market value is qty × ltp and cost is qty × avgPrice. Example: 60 × 260
                        // = 15600 and 60 × 250 = 15000, giving an unrealized gain of 600.
                        double currentMarketValue = qty * Convert.ToDouble(lstPfolio[i].ltp);
                        double investmentCost = qty * Convert.ToDouble(lstPfolio[i].avgPrice);
                        double unrealizedGainLoss = Convert.ToDouble(lstPfolio[i].ltp) * Convert.ToDouble(lstPfolio[i].percentChange) / 100;
                        double percentUnreal = 0;
                        
                        // Comparing the rounded text avoids dividing by a cost that rounds to
                        // zero. Example: (15600 − 15000) / 15000 × 100 = 4.
                        if (investmentCost.ToString("0.00") != "0.00")
                            percentUnreal = (currentMarketValue - investmentCost) / investmentCost * 100;

                        DataRow dr = dateTable.NewRow();

                        //TO Inlcude SgmId and Tok ID in the portfolio
                        string tokenSgmidString = "";
                        // TOKSEGREQ lists every listing as normal segment, token and series joined
                        // by "|" and ended by "$". Example: segment S, token T and series EQ give
                        // "S|T|EQ$". Instr and Symbol come from the listing whose exchange matches
                        // the Portfolio's chosen exchange.
                        for (int count=0;count<lstPfolio[i].iScrip.Count;count++)
                        {
                            int newSegmendId = CommonMethods.ConvertFromMappedSegmentIdToNormal(lstPfolio[i].iScrip[count].MarketSegmentId);
                            tokenSgmidString = tokenSgmidString + newSegmendId + "|" + lstPfolio[i].iScrip[count].TokenNo + "|" +
                                lstPfolio[i].iScrip[count].Series + "$";
                            if (lstPfolio[i].exchange.Equals(lstPfolio[i].iScrip[count].ExchangeName))
                            {
                                dr["Instr"] = "EQUITIES";
                                dr["Symbol"] = lstPfolio[i].iScrip[count].Symbol; 
                            }
                        }
                        dr["TOKSEGREQ"] = tokenSgmidString;
                        
                        dr["CompanyName"] = lstPfolio[i].companyName;
                        dr["Exchange"] = lstPfolio[i].exchange;
                        dr["LastTradedPrice"] = lstPfolio[i].ltp;
                        // Empty change fields, for example when no listing matched market data,
                        // are shown as "0.00".
                        if (string.IsNullOrEmpty(lstPfolio[i].acutalChange))
                            dr["ActualChange"] = "0.00";
                        else
                            dr["ActualChange"] = lstPfolio[i].acutalChange;

                        if (string.IsNullOrEmpty(lstPfolio[i].percentChange))
                            dr["PercentChange"] = "0.00";
                        else
                            dr["PercentChange"] = lstPfolio[i].percentChange;

                        dr["Quantity"] = lstPfolio[i].qty;
                        dr["AveragePrice"] = lstPfolio[i].avgPrice;
                        dr["CurrentMarketValue"] = currentMarketValue.ToString();
                        dr["InvestmentCost"] = investmentCost.ToString();
                        dr["UnrealizedGainLoss"] = (currentMarketValue - investmentCost).ToString();
                        dr["PercentUnrealized"] = percentUnreal.ToString();
                        dr["ISINCode"] = lstPfolio[i].isinCode;
                        // Rows are added only for a non-empty ISIN, so positions whose token has
                        // no ISIN never appear.
                        if (!string.IsNullOrEmpty(lstPfolio[i].isinCode))
                            dateTable.Rows.Add(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetNetPosition", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dtNetPosition = null;
            }

            // The sort applies only through the view. ToTable materialises a sorted copy, and that
            // copy is returned even after an exception.
            if (dateTable.Rows.Count > 0)
                dateTable.DefaultView.Sort = "CompanyName Asc";
            DataTable tbl = dateTable.DefaultView.ToTable();

            return tbl;
        }

        //Gets a fresh report
        public static DataTable GetMostActiveSecurities()
        {
            // Returns a fixed-shape table with one blank row and no data source. The zeros are
            // stored as text because every column is typed string.
            DataTable objDataTable = null;
            try
            {

                objDataTable = new DataTable();

                objDataTable.Columns.Add("Scrip Code", typeof(string));
                objDataTable.Columns.Add("Scrip Details", typeof(string));
                objDataTable.Columns.Add("Volume (in 000's)", typeof(string));
                objDataTable.Columns.Add("Value (in Lacs)", typeof(string));
                objDataTable.Columns.Add("LTP", typeof(string));
                objDataTable.Rows.Add("", "",
                    0, 0, 0);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetMostActiveSecurities", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objDataTable = null;
                return objDataTable;
            }
            return objDataTable;
        }

        //Gets a fresh report
        public static DataTable GetTopGainersLosers()
        {
            DataTable objDataTable = null;
            try
            {
                // Same pattern as the most-active table: fixed string columns and one placeholder
                // row, with no query.
                objDataTable = new DataTable();
                objDataTable.Columns.Add("Scrip Code", typeof(string));
                objDataTable.Columns.Add("Scrip Details", typeof(string));
                objDataTable.Columns.Add("Close Price", typeof(string));
                objDataTable.Columns.Add("LTP", typeof(string));
                objDataTable.Columns.Add("% Change", typeof(string));

                objDataTable.Rows.Add("", "",
                    0, 0, 0);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetTopGainersLosers", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                objDataTable = null;
                return objDataTable;
            }
            return objDataTable;
        }

        //Gets ExBook sample data
        public static DataTable GetExBook()
        {
            DataTable dt = null;

            try
            {
                // All 15 columns are strings. The single placeholder row supplies one value per
                // column, and the numeric zeros are stored as text.
                dt = new DataTable();
                dt.Columns.Add("Ex. No.", typeof(string));
                dt.Columns.Add("Ex. Type", typeof(string));
                dt.Columns.Add("Instru.", typeof(string));
                dt.Columns.Add("Symbol", typeof(string));
                dt.Columns.Add("Expiry Date", typeof(string));
                dt.Columns.Add("Strike Price", typeof(string));
                dt.Columns.Add("Opt. Type", typeof(string));
                dt.Columns.Add("Qty.", typeof(string));
                dt.Columns.Add("NSE Ex. No.", typeof(string));
                dt.Columns.Add("Status", typeof(string));
                dt.Columns.Add("Time", typeof(string));
                dt.Columns.Add("WAREHOUSE", typeof(string));
                dt.Columns.Add("TMID", typeof(string));
                dt.Columns.Add("CLIENTCODE", typeof(string));
                dt.Columns.Add("PARTICIPANTID", typeof(string));

                // SRnumber, ExType, Instrument Name, Symbol, Expiry Date, Strike Price, Option Type, Quantity, NNFEXCHANGEORDERNUMBER, Status,Time
                dt.Rows.Add(0, "", "", "", 0, 0, "", 0, 0,
                    "", "", "", "", "", "");
            }
            catch (Exception ex)
            {
                // On failure the placeholder table is discarded and null is returned.
                ErrorLog.WriteLog("Reports.cs", "GetExBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dt = null;
                return dt;
            }
            return dt;
        }

        /// <summary>
        /// Returns the Execution Entry Details
        /// </summary>
        /// <param name="strOCConnection"></param>
        /// <returns></returns>
        public static DataTable GetExEntryDetails(string strOCConnection, int iMarketSegmentId, string sSymbol)
        {
            // Returns the first result table of stp_GetExEntryDetails for the segment and symbol.
            // If the procedure returns no tables, Tables[0] throws and null is returned.
            DataTable dt = null;
            try
            {
                dt = new DataTable();
                Database d = DatabaseFactory.CreateDatabase(strOCConnection);
                DataSet ds = d.ExecuteDataSet("stp_GetExEntryDetails", iMarketSegmentId.ToString(), sSymbol);
                if (ds.Tables[0] != null)
                    dt = ds.Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetExEntryDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                dt = null;
            }
            return dt;
        }

        /// <summary>
        /// Gets the span margin for the input
        /// </summary>
        /// <param name="strOCConnection"></param>
        /// <returns></returns>
        public static DataSet GetSpanMargin(string strOdinConnection, string strMktSegmentID, string strToken, 
            bool IsHTMLTabletDevice = false)
        {
            try
            {
                // The procedure receives the segment, the token and a constant 1. Non-tablet
                // callers get its dataset unchanged.
                Database d = DatabaseFactory.CreateDatabase(strOdinConnection);
                DataSet ds = d.ExecuteDataSet("stp_MarginCalculation", strMktSegmentID, strToken, 1);

                // For tablets, only the listed columns that the result actually has are kept, all
                // typed as strings and in this fixed order. Any other column is dropped.
                if (IsHTMLTabletDevice && ds.Tables.Count > 0)
                {
                    //create new datatable
                    DataTable dtMargin = new DataTable();

                    if (ds.Tables[0].Columns.Contains("Market Segment"))
                        dtMargin.Columns.Add(new DataColumn("Market Segment"));
                    if (ds.Tables[0].Columns.Contains("Symbol"))
                        dtMargin.Columns.Add(new DataColumn("Symbol"));
                    if (ds.Tables[0].Columns.Contains("Instrument Type"))
                        dtMargin.Columns.Add(new DataColumn("Instrument Type"));
                    if (ds.Tables[0].Columns.Contains("ExpiryDate"))
                        dtMargin.Columns.Add(new DataColumn("ExpiryDate"));
                    if (ds.Tables[0].Columns.Contains("Lot Size"))
                        dtMargin.Columns.Add(new DataColumn("Lot Size"));
                    if (ds.Tables[0].Columns.Contains("Initial Margin Long"))
                        dtMargin.Columns.Add(new DataColumn("Initial Margin Long"));
                    if (ds.Tables[0].Columns.Contains("Initial Margin Short"))
                        dtMargin.Columns.Add(new DataColumn("Initial Margin Short"));
                    if (ds.Tables[0].Columns.Contains("Exposure Margin"))
                        dtMargin.Columns.Add(new DataColumn("Exposure Margin"));
                    if (ds.Tables[0].Columns.Contains("Special/Others Long Margin"))
                        dtMargin.Columns.Add(new DataColumn("Special/Others Long Margin"));
                    if (ds.Tables[0].Columns.Contains("Special/Others Short Margin"))
                        dtMargin.Columns.Add(new DataColumn("Special/Others Short Margin"));
                    if (ds.Tables[0].Columns.Contains("Total Margin Long"))
                        dtMargin.Columns.Add(new DataColumn("Total Margin Long"));
                    if (ds.Tables[0].Columns.Contains("Total Margin Short"))
                        dtMargin.Columns.Add(new DataColumn("Total Margin Short"));
                    if (ds.Tables[0].Columns.Contains("CVF"))
                        dtMargin.Columns.Add(new DataColumn("CVF"));
                    if (ds.Tables[0].Columns.Contains("Strike Price"))
                        dtMargin.Columns.Add(new DataColumn("Strike Price"));

                    // Each source row is copied field by field into the trimmed table, so row
                    // count and order are kept.
                    DataRowCollection drc = ds.Tables[0].Rows;
                    foreach (DataRow dr in drc)
                    {
                        DataRow dr1 = dtMargin.NewRow();
                        if (dr1.Table.Columns.Contains("Market Segment"))
                            dr1["Market Segment"] = dr["Market Segment"];
                        if (dr1.Table.Columns.Contains("Symbol"))
                            dr1["Symbol"] = dr["Symbol"];
                        if (dr1.Table.Columns.Contains("Instrument Type"))
                            dr1["Instrument Type"] = dr["Instrument Type"];
                        if (dr1.Table.Columns.Contains("ExpiryDate"))
                            dr1["ExpiryDate"] = dr["ExpiryDate"];
                        if (dr1.Table.Columns.Contains("Lot Size"))
                            dr1["Lot Size"] = dr["Lot Size"];
                        if (dr1.Table.Columns.Contains("Initial Margin Long"))
                            dr1["Initial Margin Long"] = dr["Initial Margin Long"];
                        if (dr1.Table.Columns.Contains("Initial Margin Short"))
                            dr1["Initial Margin Short"] = dr["Initial Margin Short"];
                        if (dr1.Table.Columns.Contains("Exposure Margin"))
                            dr1["Exposure Margin"] = dr["Exposure Margin"];
                        if (dr1.Table.Columns.Contains("Special/Others Long Margin"))
                            dr1["Special/Others Long Margin"] = dr["Special/Others Long Margin"];
                        if (dr1.Table.Columns.Contains("Special/Others Short Margin"))
                            dr1["Special/Others Short Margin"] = dr["Special/Others Short Margin"];
                        if (dr1.Table.Columns.Contains("Total Margin Long"))
                            dr1["Total Margin Long"] = dr["Total Margin Long"];
                        if (dr1.Table.Columns.Contains("Total Margin Short"))
                            dr1["Total Margin Short"] = dr["Total Margin Short"];
                        if (dr1.Table.Columns.Contains("CVF"))
                            dr1["CVF"] = dr["CVF"];
                        if (dr1.Table.Columns.Contains("Strike Price"))
                            dr1["Strike Price"] = dr["Strike Price"];

                        dtMargin.Rows.Add(dr1);
                    }
                    // The original tables are removed before adding the trimmed one, so the
                    // returned dataset holds exactly one table.
                    ds.Tables.Clear();
                    ds.Tables.Add(dtMargin);
                }
                return ds;
            }
            catch (Exception ex)
            {
                // Any failure, including connection or procedure errors, is logged and null is
                // returned.
                ErrorLog.WriteLog("SpanMargin", "GetSpanMargin", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        public static DataTable GetNPTable()
        {
            // The pipe-separated list yields 30 untyped column names, all created empty with no
            // rows. It includes "992" and "900900", the two columns GetNetPosition removes for
            // MobCrossCurrency requests.
            string strColumns = "1|2|31|32|33|34|35|368|43|5|8|900900|991|992|993|994|995|996|997|998|999|" +
                "Token|SegmentId|Regular Lot|nPriceNum|nPriceDen|nGenNum|nGenDen|nDecimalLocator|PriceTick";
            string[] arrColumnNames = strColumns.Split('|');

            DataTable _dtMargin = new DataTable();
            for (int i = 0; i < arrColumnNames.Length; i++)
            {
                _dtMargin.Columns.Add(arrColumnNames[i]);
            }
            return _dtMargin;
        }

    }
}
