/*
 * Builds a stock holdings report by copying rows from a source table into the caller's template
 * DataTable under numeric column names, then returns that same template. The source comes from
 * GetStockViewDataFromRedis when the Redis flag is ON. It falls back to the
 * stp_GenerateClientDPReceivableView stored procedure when that lookup is skipped or yields null.
 * The manager version decides which template columns are filled or removed. When iVal is 1, prices
 * in column "8" are refreshed from a market feed before the value and profit columns are
 * recalculated from them, and any exception is logged and turns the result into null.
 */
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// dtTemplate must already hold every column name written below. It is changed in place,
        /// gaining one row per source row and possibly losing columns "5043" to "5046", and the
        /// same instance is returned. strUserCode and sManagerInstId reach only the Redis lookup,
        /// strODINFeedConnection only the price feed call, and strManagerVersion selects the column
        /// sets.
        /// </summary>
        public static DataTable GetStockView
        (
            string strODINConnection,
            string strUserId,
            string strGroupId,
            int intExchange,
            string strSymbol,
            string strISINCode,
            DataTable dtTemplate,
            string strManagerVersion,
            string strODINFeedConnection,
            int iVal,
            string strUserCode = "",
            string sManagerInstId = ""
        )
        {
            // Guards the in-loop removal so columns "5043" to "5046" are dropped at most once, on
            // the first row that reaches that branch, when the source has no sIndicator column.
            int intColumnsRemoved = 0;
            try
            {

                // Stays null when the Redis flag is off or that lookup returns null, which is what
                // sends control to the database fallback below.
                DataTable dtGetClientDPReceivableView = null;
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                    dtGetClientDPReceivableView = GetStockViewDataFromRedis(strUserId, strGroupId, strUserCode, intExchange, strSymbol, strISINCode, sManagerInstId);
                if (dtGetClientDPReceivableView == null)
                {
                    // The connection argument is a configuration name resolved by Enterprise
                    // Library's DatabaseFactory. The stored procedure gets user, group, exchange,
                    // symbol, ISIN and a literal 0 as positional parameters, and only its first
                    // result table is used.
                    Database objODINDBManager = DatabaseFactory.CreateDatabase(strODINConnection);
                    DataSet objGrid = objODINDBManager.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId, strGroupId, intExchange, strSymbol, strISINCode,0);
                    if (objGrid != null && objGrid.Tables.Count > 0)
                    {
                        dtGetClientDPReceivableView = objGrid.Tables[0];
                    }
                }
                // With no source table or no rows, the template is returned as passed, with no
                // rows added and no columns removed.
                if (dtGetClientDPReceivableView != null)
                {
                    if (dtGetClientDPReceivableView.Rows.Count > 0)
                    {
                        DataRow drNew;
                        DataRowCollection drc = dtGetClientDPReceivableView.Rows;

                        // Added as a temporary fix
                        if (!GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                        {
                            // For manager versions outside MANAGER_VERSION_10X_LIST, the template
                            // loses columns "5043" to "5046" before any row is created. The final
                            // profit recalculation, which checks for "5044", is then skipped as
                            // well.
                            if (dtTemplate.Columns.Contains("5043".ToString()))
                            {
                                dtTemplate.Columns.Remove("5043".ToString());
                            }
                            if (dtTemplate.Columns.Contains("5044".ToString()))
                            {
                                dtTemplate.Columns.Remove("5044".ToString());
                            }
                            if (dtTemplate.Columns.Contains("5045".ToString()))
                            {
                                dtTemplate.Columns.Remove("5045".ToString());
                            }
                            if (dtTemplate.Columns.Contains("5046".ToString()))
                            {
                                dtTemplate.Columns.Remove("5046".ToString());
                            }
                        }

                        // Each source row becomes one template row. Fields are copied as they are,
                        // so values may be text containing NA rather than numbers, which every
                        // later calculation screens out by treating them as zero or as NA.
                        foreach (DataRow dr in drc)
                        {
                            drNew = dtTemplate.NewRow();
                            drNew["1".ToString()] = dr["sExchange"];
                            // Column "5001" is always set blank here.
                            drNew["5001"] = "";
                            drNew["5002"] = dr["sISINCode"];
                            // Column "8" receives the source LTP. When iVal is 1, it may be
                            // overwritten by a feed price further down.
                            drNew[8.ToString()] = dr["sLTP"];
                            drNew["5003"] = dr["sDPAvailable"];
                            drNew["5004"] = dr["sDPBlock"];
                            drNew["5005"] = dr["sDPFree"];
                            drNew["5006"] = dr["sDPValue"];
                            drNew["5007"] = dr["sRecvAvailable"];
                            drNew["5008"] = dr["sRecvBlock"];
                            drNew["5009"] = dr["sRecvFree"];
                            drNew["5010"] = dr["sRecvValue"];
                            drNew["5011"] = dr["sCurRecvAvailable"];
                            drNew["5012"] = dr["sCurRecvBlock"];
                            drNew["5013"] = dr["sCurvRecvFree"];
                            drNew["5014"] = dr["sCurRecvValue"];
                            drNew["5015"] = dr["sTotalAvailable"];
                            drNew["5016"] = dr["sTotalBlock"];
                            drNew["5017"] = dr["sTotalFree"];
                            drNew["5018"] = dr["sTotalValue"];
                            drNew["nSellOfToday"] = dr["nSellOfToday"];
                            drNew["nSellOfReceivables"] = dr["nSellOfReceivables"];
                            drNew["nSellOfDemat"] = dr["nSellOfDemat"];
                            // Column "7" holds the token, which the price refresh later uses to
                            // prefer a per-token price over the per-ISIN best.
                            drNew[7.ToString()] = dr["nToken"];
                            drNew[32.ToString()] = dr["sSeries"];
                            drNew[31.ToString()] = dr["sSymbol"];
                            // CMBP 711 quantities
                            if (ConfigManager._711_ACTIVE_STATUS == "ON")
                            {
                                // When the flag is not ON, columns "5019" to "5023" keep whatever
                                // defaults the template gives them.
                                drNew["5019"] = dr["sCollateralQty"];
                                drNew["5020"] = dr["sCollateralPrice"];
                                drNew["5021"] = dr["sHairCutPercentage"];
                                drNew["5022"] = dr["sSecurityCollateral"];
                                drNew["5023"] = dr["sCreditForSale"];
                            }
                            drNew["5024"] = dr["sSARCollateralQty"];
                            drNew["5025"] = dr["sSARSecurityCollateral"];
                            drNew["5026"] = dr["sTotalSecurityCollateral"];
                            if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                            {
                                drNew["5030"] = dr["sPOOLAvailable"];
                                drNew["5031"] = dr["sPOOLBlock"];
                                drNew["5032"] = dr["sPOOLFree"];
                                drNew["5033"] = dr["sPOOLValue"];
                                drNew["5034"] = dr["sPOOL_CollateralQty"];
                                drNew["5035"] = dr["sPOOL_SecurityCollateral"];
                                drNew["5036"] = dr["sPOOL_HairCutPercentage"];
                                drNew["5037"] = dr["sSARHairCutPercentage"];
                                drNew["5038"] = dr["sCFSHairCutPercentage"];
                                drNew["5039"] = dr["sShortSellQty"];
                                drNew["nSellOfPOOL"] = dr["nSellOfPOOL"];

                                /* Calculation of Cash and Carry quantity */
                                int sPool_Av = 0;
                                // A value containing NA counts as zero. Example: sPOOLAvailable NA
                                // and sRecvAvailable 40 give column "5041" = 40, while 25 and 40
                                // give 65.
                                int sRecv_Av = 0;
                                if (!Convert.ToString(dr["sPOOLAvailable"]).Contains("NA"))
                                    sPool_Av = Convert.ToInt32(dr["sPOOLAvailable"]);
                                if (!Convert.ToString(dr["sRecvAvailable"]).Contains("NA"))
                                    sRecv_Av = Convert.ToInt32(dr["sRecvAvailable"]);
                                drNew["5041".ToString()] = sPool_Av + sRecv_Av;
                                /* Calculation of Settlement/TED quantity */
                                if ((Convert.ToString(dr["sCollateralQty"]).Contains("NA") || Convert.ToString(dr["sPOOL_CollateralQty"]).Contains("NA")) || Convert.ToString(dr["sSARCollateralQty"]).Contains("NA"))
                                    drNew["5042".ToString()] = "NA";
                                else
                                    drNew["5042".ToString()] = Convert.ToInt32(dr["sCollateralQty"]) + Convert.ToInt32(dr["sPOOL_CollateralQty"]) + Convert.ToInt32(dr["sSARCollateralQty"]);

                                /*
                                 * as version 9.1 or <clientconfig.version> is sending average buy price and
                                 * version 10 or <ManagerInstanceID ManagerVersion="10.0.1.3"> is still not sending average buy
                                 * price and P&L, we need to -
                                 * 1. remove 9.1 columns in the template.
                                 * 2. pick 9.1 average price only from DAL and make the P&L calculation at code level.
                                 */

                                if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                                {
                                    // The presence of sIndicator in the source decides the branch:
                                    // with it, nBuyAvgPrice is read and the four average-price and
                                    // profit columns are filled; without it, those columns are
                                    // removed from the template.
                                    if (dtGetClientDPReceivableView.Columns.Contains("sIndicator"))
                                    {
                                        // A single space is treated the same as NA.
                                        if (Convert.ToString(dr["sIndicator"]).Contains("NA") || Convert.ToString(dr["sIndicator"]) == " ")
                                            drNew["5044".ToString()] = "NA";
                                        else
                                            drNew["5044".ToString()] = dr["sIndicator"];

                                        // A zero average is shown as NA rather than 0.
                                        if (Convert.ToDouble(dr["nBuyAvgPrice"].ToString()) == 0)
                                            drNew["5043".ToString()] = "NA";
                                        else
                                            drNew["5043".ToString()] = Convert.ToDouble(dr["nBuyAvgPrice"]);

                                        // Quantity starts from DP available. NA there or in sLTP
                                        // leaves that part at zero.
                                        double lDouLTP = 0;
                                        int lIntQty = 0;
                                        if (!Convert.ToString(dr["sDPAvailable"]).Contains("NA"))
                                        lIntQty = Convert.ToInt32(dr["sDPAvailable"].ToString());

                                        if (!Convert.ToString(dr["sLTP"]).Contains("NA"))
                                            lDouLTP = Convert.ToDouble(dr["sLTP"].ToString());

                                        double lDouAve = Convert.ToDouble(dr["nBuyAvgPrice"].ToString());


                                        // Profit is computed against nBuyAvgPrice even when "5043"
                                        // shows NA for a zero average, so the profit then equals
                                        // the market value. Example: LTP 110, average 100, DP 10,
                                        // pool 5, receivable 0 give 1650 and 150.
                                        drNew["5045".ToString()] = lDouLTP * (lIntQty + sPool_Av + sRecv_Av);
                                        drNew["5046".ToString()] = (lDouLTP - lDouAve) * (lIntQty + sPool_Av + sRecv_Av);

                                    }
                                    else
                                    {
                                        // The removal happens while rows are still being built, so
                                        // the flag keeps it to one pass over the four columns.
                                        if (intColumnsRemoved == 0)
                                        {
                                            if (dtTemplate.Columns.Contains("5043".ToString()))
                                            {
                                                dtTemplate.Columns.Remove("5043".ToString());
                                            }
                                            if (dtTemplate.Columns.Contains("5044".ToString()))
                                            {
                                                dtTemplate.Columns.Remove("5044".ToString());
                                            }
                                            if (dtTemplate.Columns.Contains("5045".ToString()))
                                            {
                                                dtTemplate.Columns.Remove("5045".ToString());
                                            }
                                            if (dtTemplate.Columns.Contains("5046".ToString()))
                                            {
                                                dtTemplate.Columns.Remove("5046".ToString());
                                            }
                                            intColumnsRemoved = 1;
                                        }
                                    }
                                }
                            }
                            // Pledge columns "5082" to "5085" are filled only for versions in
                            // MANAGER_VERSION_10XPLUSCRP_LIST, independent of the pool test above.
                            if (GenericConfigManager.MANAGER_VERSION_10XPLUSCRP_LIST.ContainsKey(strManagerVersion))
                            {
                                drNew["5082"] = dr["sDP_PledgeCollateralQty"];
                                drNew["5083"] = dr["sDP_PledgeCollateral"];
                                drNew["5084"] = dr["sPOOL_PledgeCollateralQty"];
                                drNew["5085"] = dr["sPOOL_PledgeCollateral"];
                            }
                            // Rows are appended to the template itself and nothing clears it
                            // first, so a reused template keeps rows from earlier calls.
                            dtTemplate.Rows.Add(drNew);
                            drNew = null;
                        }
                        // When iVal is 1, the copied prices are replaced with feed prices and
                        // every dependent value column is recomputed. Any other value returns the
                        // rows as copied.
                        if (iVal == 1)
                        {


                            // To get LTP

                            Dictionary<string, string> htBestLTP = new Dictionary<string, string>();
                            // Holds the highest converted LTP found per ISIN.
                            Dictionary<string, string> htBestLTP_ISINWise = new Dictionary<string, string>();
                            Dictionary<string, string> htBestClose = new Dictionary<string, string>();
                            // Holds the highest converted close found per ISIN.
                            Dictionary<string, string> htBestClose_ISINWise = new Dictionary<string, string>();
                            // Keyed by the token string, not the symbol. It holds each matched
                            // token's own converted LTP.
                            Dictionary<string, string> htBestLTPBySymbol = new Dictionary<string, string>();
                            Collection<Scrip> arrScrip = new Collection<Scrip>();
                            string lStrToken = "";
                            string lStrMarketSegment = "";
                            string lStrLTP = "0";
                            string lStrClose = "0";
                            // Reused for every template row in the recalculation loop. Each holds
                            // the column value assigned to it there.
                            double dToken = 0, dClose = 0, dQty = 0, dLastPrice = 0, dLastSell = 0, lDouLTP = 0;

                            // Builds htBestLTP as ISIN mapped to "token$segment" pairs joined by
                            // "|", so an ISIN on two exchanges gives, for example, "500$1|700$3".
                            // Rows with an empty token are left out.
                            foreach (DataRow dtRow in dtGetClientDPReceivableView.Rows)
                            {
                                if (dtRow["nToken"].ToString() != "")
                                {
                                    lStrToken = dtRow["nToken"].ToString();
                                    int lIntMarketSegment = CommonMethods.GetMappedMarketSegmentId(dtRow["sExchange"].ToString());
                                    string lStrValue = lStrToken + "$" + lIntMarketSegment.ToString();
                                    if (!htBestLTP.ContainsKey(dtRow["sISINCode"].ToString()))
                                        htBestLTP.Add(dtRow["sISINCode"].ToString(), lStrValue);
                                    else
                                    {
                                        lStrValue = htBestLTP[dtRow["sISINCode"].ToString()].ToString() + "|" + lStrValue;
                                        htBestLTP[dtRow["sISINCode"].ToString()] = lStrValue;
                                    }
                                    Scrip lObjScrip = new Scrip();
                                    // Convert.ToInt32 throws for a token that is not an integer
                                    // string, which ends the call in the catch below with null.
                                    lObjScrip.TokenNo = Convert.ToInt32(lStrToken);
                                    lObjScrip.MapMarketSegmentId = lIntMarketSegment;
                                    arrScrip.Add(lObjScrip);
                                }
                            }

                            // All collected scrips go in one request, as XML from CreateScripXml,
                            // and only the first returned table is read. A null result leaves
                            // copied prices in place, but the profit recalculation further down
                            // still runs.
                            string strData = CommonMethods.CreateScripXml(arrScrip, 1);
                            DataSet dsMBPMB = MWProcess.GetMWDataSetForLTP(strData, strODINFeedConnection);
                            if (dsMBPMB != null)
                            {
                                // An empty feed table means nothing is repriced.
                                if (dsMBPMB.Tables[0].Rows.Count > 0)
                                {
                                    foreach (string key in htBestLTP.Keys)
                                    {
                                        string lStrBestLTP = "0";
                                        // Each token$segment pair of the ISIN is matched against
                                        // feed rows by segment id and token, compared as strings.
                                        // The first matching feed row is used and the scan stops.
                                        string[] lStrISINCode = htBestLTP[key].Split("|".ToCharArray());
                                        foreach (string token in lStrISINCode)
                                        {
                                            string value = token;
                                            string[] str = value.Split("$".ToCharArray());
                                            lStrToken = str[0].ToString();
                                            lStrMarketSegment = str[1].ToString();
                                            for (int j = 0; j < dsMBPMB.Tables[0].Rows.Count; j++)
                                            {
                                                if (lStrMarketSegment == dsMBPMB.Tables[0].Rows[j]["nMarketSegmentId"].ToString() && lStrToken == dsMBPMB.Tables[0].Rows[j]["nToken"].ToString())
                                                {
                                                    if (htBestLTP_ISINWise.ContainsKey(key))
                                                        lStrBestLTP = htBestLTP_ISINWise[key].ToString();

                                                    // The raw nLastTradedPrice is passed through
                                                    // ConvertToRe with the row's segment and
                                                    // nDecimalLocator, and the result is compared as a
                                                    // double.
                                                    lStrLTP = CommonMethods.ConvertToRe(dsMBPMB.Tables[0].Rows[j]["nLastTradedPrice"].ToString(), Convert.ToInt32(dsMBPMB.Tables[0].Rows[j]["nMarketSegmentId"]), dsMBPMB.Tables[0].Rows[j]["nDecimalLocator"].ToString());

                                                    // Keeps the highest price across an ISIN's tokens.
                                                    // Example: 101.50 on one exchange and 101.25 on
                                                    // another leave 101.50. The running best starts at
                                                    // "0" and only a strictly greater price is stored,
                                                    // so an ISIN whose prices are all zero never enters
                                                    // htBestLTP_ISINWise.
                                                    if (Convert.ToDouble(lStrLTP) > Convert.ToDouble(lStrBestLTP))
                                                    {
                                                        if (!htBestLTP_ISINWise.ContainsKey(key))
                                                            htBestLTP_ISINWise.Add(key, lStrLTP);
                                                        else
                                                            htBestLTP_ISINWise[key] = lStrLTP;
                                                    }
                                                    // Stored regardless of the comparison, so every
                                                    // matched token keeps its own price even when it is
                                                    // not the ISIN's best.
                                                    htBestLTPBySymbol[lStrToken] = lStrLTP;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // to get the best close

                                    foreach (string key in htBestLTP.Keys)
                                    {
                                        // Same walk as above, but over nClose, filling
                                        // htBestClose_ISINWise with the highest close per ISIN.
                                        string lStrBestClose = "0";
                                        string[] lStrISINCode = htBestLTP[key].Split("|".ToCharArray());
                                        foreach (string token in lStrISINCode)
                                        {
                                            string value = token;
                                            string[] str = value.Split("$".ToCharArray());
                                            lStrToken = str[0].ToString();
                                            lStrMarketSegment = str[1].ToString();
                                            for (int j = 0; j < dsMBPMB.Tables[0].Rows.Count; j++)
                                            {
                                                if (lStrMarketSegment == dsMBPMB.Tables[0].Rows[j]["nMarketSegmentId"].ToString() && lStrToken == dsMBPMB.Tables[0].Rows[j]["nToken"].ToString())
                                                {
                                                    if (htBestClose_ISINWise.ContainsKey(key))
                                                        lStrBestClose = htBestClose_ISINWise[key].ToString();

                                                    lStrClose = CommonMethods.ConvertToRe(dsMBPMB.Tables[0].Rows[j]["nClose"].ToString(), Convert.ToInt32(dsMBPMB.Tables[0].Rows[j]["nMarketSegmentId"]), dsMBPMB.Tables[0].Rows[j]["nDecimalLocator"].ToString());

                                                    if (Convert.ToDouble(lStrClose) > Convert.ToDouble(lStrBestClose))
                                                    {
                                                        if (!htBestClose_ISINWise.ContainsKey(key))
                                                            htBestClose_ISINWise.Add(key, lStrClose);
                                                        else
                                                            htBestClose_ISINWise[key] = lStrClose;
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // Only ISINs that have a best LTP drive this update, and for
                                    // each one every template row is visited.
                                    foreach (string isin in htBestLTP_ISINWise.Keys)
                                    {
                                        for (int i = 0; i < dtTemplate.Rows.Count; i++)
                                        {
                                            if (isin == Convert.ToString(dtTemplate.Rows[i]["5002"]))
                                            {
                                                // A row without a token takes the ISIN's best price.
                                                // A row with a token takes that token's own price
                                                // and keeps its copied price if the feed had no
                                                // match for it.
                                                if (Convert.ToString(dtTemplate.Rows[i][7.ToString()]) == "")
                                                    dtTemplate.Rows[i][8.ToString()] = htBestLTP_ISINWise[isin];
                                                else
                                                {
                                                    if (htBestLTPBySymbol.ContainsKey(Convert.ToString(dtTemplate.Rows[i][7.ToString()])))
                                                    {
                                                        dtTemplate.Rows[i][8.ToString()] = htBestLTPBySymbol[Convert.ToString(dtTemplate.Rows[i][7.ToString()])];
                                                    }
                                                }
                                            }
                                            // to get the best close
                                            try
                                            {
                                                // When the ISIN has no best close, because all
                                                // closes were zero or unmatched, the dictionary
                                                // lookup throws. The empty catch then leaves column
                                                // "76" as it was.
                                                if (isin == Convert.ToString(dtTemplate.Rows[i]["5002"]))
                                                    dtTemplate.Rows[i]["76"] = htBestClose_ISINWise[isin];
                                            }
                                            catch (Exception) { }
                                            // This recalculation sits outside the ISIN match, so
                                            // every template row is recomputed once per ISIN in
                                            // htBestLTP_ISINWise. It reads only the row's own
                                            // columns, so the last pass reflects each row's final
                                            // price.
                                            if (!Convert.ToString(dtTemplate.Rows[i][8.ToString()]).Contains("NA"))
                                                lDouLTP = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[i][8.ToString()]));
                                            else
                                                lDouLTP = 0;

                                            // NA in any of these quantity columns counts as zero.
                                            if (!Convert.ToString(dtTemplate.Rows[i]["5005".ToString()]).Contains("NA"))
                                                dQty = Convert.ToInt32(dtTemplate.Rows[i]["5005".ToString()]);
                                            else
                                                dQty = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[i]["5009".ToString()]).Contains("NA"))
                                                dLastPrice = Convert.ToInt32(dtTemplate.Rows[i]["5009".ToString()]);
                                            else
                                                dLastPrice = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[i]["5017".ToString()]).Contains("NA"))
                                                dLastSell = Convert.ToInt32(dtTemplate.Rows[i]["5017".ToString()]);
                                            else
                                                dLastSell = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[i]["5032".ToString()]).Contains("NA"))
                                                dToken = Convert.ToInt32(dtTemplate.Rows[i]["5032".ToString()]);
                                            else
                                                dToken = 0;
                                            if (!Convert.ToString(dtTemplate.Rows[i]["5013".ToString()]).Contains("NA"))
                                                dClose = Convert.ToInt32(dtTemplate.Rows[i]["5013".ToString()]);
                                            else
                                                dClose = 0;

                                            // Example: LTP 250 with column "5005" = 4 gives "5006"
                                            // = 1000. Columns "5033" and "5014" are stored as
                                            // two-decimal strings such as "1000.00", while the
                                            // other three stay numeric.
                                            dtTemplate.Rows[i]["5006".ToString()] = lDouLTP * dQty;
                                            dtTemplate.Rows[i]["5010".ToString()] = lDouLTP * dLastPrice;
                                            dtTemplate.Rows[i]["5018".ToString()] = lDouLTP * dLastSell;
                                            dtTemplate.Rows[i]["5033".ToString()] = (lDouLTP * dToken).ToString("F2");
                                            dtTemplate.Rows[i]["5014".ToString()] = (lDouLTP * dClose).ToString("F2");
                                        }
                                    }
                                }

                            }
                            // Final PL
                            double lDouAve2 = 0;
                            // Runs whenever iVal is 1, even if the feed returned nothing, and only
                            // when column "5044" survived. It redoes "5045" and "5046" from the
                            // possibly updated column "8", since the copy-time values used the
                            // source LTP.
                            if (GenericConfigManager.MANAGER_VERSION_10X_LIST.ContainsKey(strManagerVersion))
                            {
                                if (dtTemplate.Columns.Contains("5044"))
                                {
                                    for (int s = 0; s < dtTemplate.Rows.Count; s++)
                                    {
                                        // The quantity is DP available "5003" plus pool "5030"
                                        // plus receivable "5007", matching the copy-time formula.
                                        // NA counts as zero, and lDouAve2 resets to 0 for an NA
                                        // average.
                                        int lIntDPAvailable = 0, lIntPoolAv = 0, lIntRecAv = 0;
                                        if (!Convert.ToString(dtTemplate.Rows[s]["5030".ToString()]).Contains("NA"))
                                            lIntPoolAv = Convert.ToInt32(dtTemplate.Rows[s]["5030".ToString()]);
                                        if (!Convert.ToString(dtTemplate.Rows[s]["5003".ToString()]).Contains("NA"))
                                            lIntDPAvailable = Convert.ToInt32(dtTemplate.Rows[s]["5003".ToString()]);
                                        if (!Convert.ToString(dtTemplate.Rows[s]["5007".ToString()]).Contains("NA"))
                                            lIntRecAv = Convert.ToInt32(dtTemplate.Rows[s]["5007".ToString()]);
                                        if (!Convert.ToString(dtTemplate.Rows[s]["5043".ToString()]).Contains("NA"))
                                            lDouAve2 = Convert.ToDouble(dtTemplate.Rows[s]["5043".ToString()].ToString());
                                        else
                                            lDouAve2 = 0;

                                        if (!Convert.ToString(dtTemplate.Rows[s][8.ToString()]).Contains("NA"))
                                            lDouLTP = Convert.ToDouble(Convert.ToString(dtTemplate.Rows[s][8.ToString()]));
                                        else
                                            lDouLTP = 0;

                                        // Example: LTP 110, average 100 and quantities 10 + 5 + 0
                                        // give "5045" = 1650 and "5046" = 150. With an NA average,
                                        // the profit equals the full market value.
                                        dtTemplate.Rows[s]["5045".ToString()] = lDouLTP * (lIntDPAvailable + lIntPoolAv + lIntRecAv);
                                        dtTemplate.Rows[s]["5046".ToString()] = (lDouLTP - lDouAve2) * (lIntDPAvailable + lIntPoolAv + lIntRecAv);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Failures from the loaders, the conversions or a missing column all land here.
                // The error is logged with the stack-trace setting and the caller gets null,
                // though the template may already have been altered.
                ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, err);

                return null;
            }
            // Same instance as dtTemplate, returned as well when no source rows were found.
            return dtTemplate;
        }
    }
}
