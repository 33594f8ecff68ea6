/*
 * Turns rows from the feed and admin databases, a timings file and cached configuration into
 * delimited strings or DataTables for pages and clients. The auction methods call
 * stp_GetAllAuctionStatus, keep the rows of one market segment and fold them into fixed
 * "SessionType/SessionNumber/SessionStatus" rows. The market-status methods reshape the Hashtable
 * from GetMarketStatus into either a pipe-joined "key=value" string or a one-row DataTable.
 * AllowedExchInstForIndex builds an "EXCH:INST$INST|EXCH:..." list from capability flags. The
 * column lookups read from config-held caches before going to the database, and GetColumPreference
 * also fills its cache on a miss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web;
using System.IO.Compression;
using DaldeRel;
namespace IxtaRix
{
    public static partial class CommonMethods
    {
        /// <summary>
        /// Result depends on strExName: "NSE" gives two call-auction rows; any other name gives
        /// four auction rows (buy-in/sell-out, session and trading). Any exception is swallowed and
        /// whatever table has been built so far is returned, which may have no columns or only some
        /// of its rows.
        /// </summary>
        public static DataTable GetAllAuctionStatusForHTML(string strOdinFeedConnection, string strExName)
        {
            DataTable dtAuction = new DataTable();
            DataSet ds = new DataSet();
            string sSQLQuery = string.Empty;
            try
            {
                Database odinFeedConnection = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
                ds = odinFeedConnection.ExecuteDataSet("stp_GetAllAuctionStatus");

                // Only three names are mapped; any other name keeps segment 0, so the filter keeps
                // only rows whose nMarketSegmentId is 0.
                int marketSegmentId = 0;
                if (strExName == "NSE") marketSegmentId = 1;
                else if (strExName == "MCX") marketSegmentId = 16;
                else if (strExName == "NSEL") marketSegmentId = 256;

                // The filter compares the column with a quoted literal, e.g. "nMarketSegmentId =
                // '16'" for MCX; dv.ToTable copies just the matching rows.
                DataView dv = ds.Tables[0].DefaultView; dv.RowFilter = "nMarketSegmentId = '" + marketSegmentId.ToString() + "'";//ignore the gsec Market segmentids
                DataTable dt = dv.ToTable();
                string sCallAuctionStatus = string.Empty;
                string sCallAuctionStatus1 = string.Empty;
                string sCallAuctionSesNum = string.Empty;
                string sCallAuctionSesNum1 = string.Empty;

                dtAuction.Columns.Add("SessionType", typeof(String));
                dtAuction.Columns.Add("SessionNumber", typeof(String));
                dtAuction.Columns.Add("SessionStatus", typeof(String));
                if (strExName == "NSE")
                {
                    // When several rows share a session type, the last one in table order wins; a
                    // status other than "1" or "2" leaves the earlier text unchanged (empty if
                    // none came before).
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string sStatus = dt.Rows[i]["nMarketStatus"].ToString();
                        string sSession = dt.Rows[i]["nSessionId"].ToString();
                        string sType = dt.Rows[i]["nSessionType"].ToString().Trim();
                        // Type "6" rows feed the "Call Auction 2" row; every other type, including
                        // 8 to 11, feeds the "Call Auction" row.
                        if (sType == "6")
                        {
                            if (sStatus == "1") sCallAuctionStatus = "Open"; else if (sStatus == "2") sCallAuctionStatus = "Close";
                            sCallAuctionSesNum1 = sSession;
                        }
                        else
                        {
                            if (sStatus == "1") sCallAuctionStatus1 = "Open"; else if (sStatus == "2") sCallAuctionStatus1 = "Close";
                            sCallAuctionSesNum = sSession;
                        }
                    }
                    // Both rows are always added, even when the filter kept no rows, in which case
                    // number and status are empty strings.
                    DataRow dr = dtAuction.NewRow();
                    dr["SessionType"] = "Call Auction";
                    dr["SessionNumber"] = sCallAuctionSesNum;
                    dr["SessionStatus"] = sCallAuctionStatus1;
                    dtAuction.Rows.Add(dr);
                    DataRow dr1 = dtAuction.NewRow();
                    dr1["SessionType"] = "Call Auction 2";
                    dr1["SessionNumber"] = sCallAuctionSesNum1;
                    dr1["SessionStatus"] = sCallAuctionStatus;
                    dtAuction.Rows.Add(dr1);

                }
                else
                {
                    // Four independent slots, one per session type 8, 9, 10 and 11; rows of any
                    // other type are ignored in this branch.
                    string sAuctionSesBuyInStatus = string.Empty;
                    string sAuctionSesSellOutStatus = string.Empty;
                    string sAuctionSesBuyInNum = string.Empty;
                    string sAuctionSesSellOutNum = string.Empty;

                    string sAuctionTrdBuyInStatus = string.Empty;
                    string sAuctionTrdSellOutStatus = string.Empty;
                    string sAuctionTrdBuyInNum = string.Empty;
                    string sAuctionTrdSellOutNum = string.Empty;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string sStatus = dt.Rows[i]["nMarketStatus"].ToString();
                        string sSession = dt.Rows[i]["nSessionId"].ToString();
                        string sType = dt.Rows[i]["nSessionType"].ToString().Trim();
                        // Example: a row with nSessionType "8 " (trimmed to "8"), nMarketStatus
                        // "1" and nSessionId "3" makes the "Auction Buy In" row read number "3",
                        // status "Open".
                        if (sType == "8")
                        {
                            if (sStatus == "1") sAuctionSesBuyInStatus = "Open"; else if (sStatus == "2") sAuctionSesBuyInStatus = "Close";
                            sAuctionSesBuyInNum = sSession;

                        }
                        else if (sType == "9")
                        {
                            if (sStatus == "1") sAuctionSesSellOutStatus = "Open"; else if (sStatus == "2") sAuctionSesSellOutStatus = "Close";
                            sAuctionSesSellOutNum = sSession;
                        }
                        else if (sType == "10")
                        {
                            if (sStatus == "1") sAuctionTrdBuyInStatus = "Open"; else if (sStatus == "2") sAuctionTrdBuyInStatus = "Close";
                            sAuctionTrdBuyInNum = sSession;
                        }
                        else if (sType == "11")
                        {
                            if (sStatus == "1") sAuctionTrdSellOutStatus = "Open"; else if (sStatus == "2") sAuctionTrdSellOutStatus = "Close";
                            sAuctionTrdSellOutNum = sSession;
                        }
                    }
                    // The four rows are added in a fixed order whether or not a matching session
                    // was found, so callers can rely on four rows on success.
                    DataRow dr1 = dtAuction.NewRow();
                    dr1["SessionType"] = "Auction Buy In";
                    dr1["SessionNumber"] = sAuctionSesBuyInNum;
                    dr1["SessionStatus"] = sAuctionSesBuyInStatus;
                    dtAuction.Rows.Add(dr1);
                    DataRow dr2 = dtAuction.NewRow();
                    dr2["SessionType"] = "Auction Sell Out";
                    dr2["SessionNumber"] = sAuctionSesSellOutNum;
                    dr2["SessionStatus"] = sAuctionSesSellOutStatus;
                    dtAuction.Rows.Add(dr2);
                    DataRow dr3 = dtAuction.NewRow();
                    dr3["SessionType"] = "Auction Trading Buy In";
                    dr3["SessionNumber"] = sAuctionTrdBuyInNum;
                    dr3["SessionStatus"] = sAuctionTrdBuyInStatus;
                    dtAuction.Rows.Add(dr3);
                    DataRow dr4 = dtAuction.NewRow();
                    dr4["SessionType"] = "Auction Trading Sell out";
                    dr4["SessionNumber"] = sAuctionTrdSellOutNum;
                    dr4["SessionStatus"] = sAuctionTrdSellOutStatus;
                    dtAuction.Rows.Add(dr4);
                }
            }
            catch (Exception ex)
            {
            }
            // Returned even after a swallowed failure, so an empty or partly filled table is a
            // possible result.
            return dtAuction;
        }


        /// <summary>
        /// Segment-id overload: the id is passed through ConvertToMappedSegmentId before filtering,
        /// and the result always combines both layouts, two call-auction rows followed by four
        /// auction rows, six in all on success. Exceptions are swallowed as in the name-based
        /// overload.
        /// </summary>
        public static DataTable GetAllAuctionStatusForHTML(string strOdinFeedConnection, int iMktSegId)
        {
            DataTable dtAuction = new DataTable();
            DataSet ds = new DataSet();
            string sSQLQuery = string.Empty;
            try
            {
                Database odinFeedConnection = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
                ds = odinFeedConnection.ExecuteDataSet("stp_GetAllAuctionStatus");
                // The mapped value comes back as a string and is converted back to int; a
                // non-numeric result throws and ends in the empty catch.
                iMktSegId = Convert.ToInt32(ConvertToMappedSegmentId(iMktSegId.ToString()));
                DataView dv = ds.Tables[0].DefaultView; dv.RowFilter = "nMarketSegmentId = '" + iMktSegId.ToString() + "'";//ignore the gsec Market segmentids
                DataTable dt = dv.ToTable();
                string sCallAuctionStatus = string.Empty;
                string sCallAuctionSesNum = string.Empty;
                string sCallAuctionStatus1 = string.Empty;
                string sCallAuctionSesNum1 = string.Empty;

                dtAuction.Columns.Add("SessionType", typeof(String));
                dtAuction.Columns.Add("SessionNumber", typeof(String));
                dtAuction.Columns.Add("SessionStatus", typeof(String));

                // First pass over the filtered rows: type "6" fills the "Call Auction 2" slot and
                // any other type fills the "Call Auction" slot, last row winning.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sStatus = dt.Rows[i]["nMarketStatus"].ToString();
                    string sSession = dt.Rows[i]["nSessionId"].ToString();
                    string sType = dt.Rows[i]["nSessionType"].ToString().Trim();
                    if (sType == "6")
                    {
                        if (sStatus == "1") sCallAuctionStatus1 = "Open"; else if (sStatus == "2") sCallAuctionStatus1 = "Close";
                        sCallAuctionSesNum = sSession;
                    }
                    else
                    {
                        if (sStatus == "1") sCallAuctionStatus = "Open"; else if (sStatus == "2") sCallAuctionStatus = "Close";
                        sCallAuctionSesNum1 = sSession;
                    }
                }
                // Row order is "Call Auction" then "Call Auction 2", matching the name-based
                // overload.
                DataRow dr = dtAuction.NewRow();
                dr["SessionType"] = "Call Auction";
                dr["SessionNumber"] = sCallAuctionSesNum1;
                dr["SessionStatus"] = sCallAuctionStatus;
                dtAuction.Rows.Add(dr);
                DataRow dr1 = dtAuction.NewRow();
                dr1["SessionType"] = "Call Auction 2";
                dr1["SessionNumber"] = sCallAuctionSesNum;
                dr1["SessionStatus"] = sCallAuctionStatus1;
                dtAuction.Rows.Add(dr1);

                string sAuctionSesBuyInStatus = string.Empty;
                string sAuctionSesSellOutStatus = string.Empty;
                string sAuctionSesBuyInNum = string.Empty;
                string sAuctionSesSellOutNum = string.Empty;

                string sAuctionTrdBuyInStatus = string.Empty;
                string sAuctionTrdSellOutStatus = string.Empty;
                string sAuctionTrdBuyInNum = string.Empty;
                string sAuctionTrdSellOutNum = string.Empty;
                // Second pass over the same rows picks out only types 8 to 11; a type-8 row was
                // already counted in the first pass as well.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string sStatus = dt.Rows[i]["nMarketStatus"].ToString();
                    string sSession = dt.Rows[i]["nSessionId"].ToString();
                    string sType = dt.Rows[i]["nSessionType"].ToString().Trim();
                    if (sType == "8")
                    {
                        if (sStatus == "1") sAuctionSesBuyInStatus = "Open"; else if (sStatus == "2") sAuctionSesBuyInStatus = "Close";
                        sAuctionSesBuyInNum = sSession;

                    }
                    else if (sType == "9")
                    {
                        if (sStatus == "1") sAuctionSesSellOutStatus = "Open"; else if (sStatus == "2") sAuctionSesSellOutStatus = "Close";
                        sAuctionSesSellOutNum = sSession;
                    }
                    else if (sType == "10")
                    {
                        if (sStatus == "1") sAuctionTrdBuyInStatus = "Open"; else if (sStatus == "2") sAuctionTrdBuyInStatus = "Close";
                        sAuctionTrdBuyInNum = sSession;
                    }
                    else if (sType == "11")
                    {
                        if (sStatus == "1") sAuctionTrdSellOutStatus = "Open"; else if (sStatus == "2") sAuctionTrdSellOutStatus = "Close";
                        sAuctionTrdSellOutNum = sSession;
                    }
                }
                // These four rows follow the two call-auction rows, so they sit at indexes 2 to 5
                // of the result.
                DataRow dr1a = dtAuction.NewRow();
                dr1a["SessionType"] = "Auction Buy In";
                dr1a["SessionNumber"] = sAuctionSesBuyInNum;
                dr1a["SessionStatus"] = sAuctionSesBuyInStatus;
                dtAuction.Rows.Add(dr1a);
                DataRow dr2 = dtAuction.NewRow();
                dr2["SessionType"] = "Auction Sell Out";
                dr2["SessionNumber"] = sAuctionSesSellOutNum;
                dr2["SessionStatus"] = sAuctionSesSellOutStatus;
                dtAuction.Rows.Add(dr2);
                DataRow dr3 = dtAuction.NewRow();
                dr3["SessionType"] = "Auction Trading Buy In";
                dr3["SessionNumber"] = sAuctionTrdBuyInNum;
                dr3["SessionStatus"] = sAuctionTrdBuyInStatus;
                dtAuction.Rows.Add(dr3);
                DataRow dr4 = dtAuction.NewRow();
                dr4["SessionType"] = "Auction Trading Sell out";
                dr4["SessionNumber"] = sAuctionTrdSellOutNum;
                dr4["SessionStatus"] = sAuctionTrdSellOutStatus;
                dtAuction.Rows.Add(dr4);
            }
            catch (Exception ex)
            {
            }
            return dtAuction;
        }

        /// <summary>
        /// Runs stp_GetManagerDateTime with the user code as its single parameter and returns its
        /// DataSet; connection or procedure errors are not caught here.
        /// </summary>
        public static DataSet GetOCDateTime(string strOCConnection, string strUserCode)
        {
            DataSet ds = new DataSet();
            Database dbEBADMIN = DatabaseFactory.CreateDatabase(strOCConnection, true);
            ds = dbEBADMIN.ExecuteDataSet("stp_GetManagerDateTime", strUserCode);

            return ds;

        }

        /// <summary>
        /// Same shape as GetOCDateTime but calls stp_GetLBSManagerDateTime; errors reach the
        /// caller.
        /// </summary>
        public static DataSet GetLBSOCDateTime(string strOCConnection, string strUserCode)
        {
            DataSet ds = new DataSet();
            Database dbEBADMIN = DatabaseFactory.CreateDatabase(strOCConnection, true);
            ds = dbEBADMIN.ExecuteDataSet("stp_GetLBSManagerDateTime", strUserCode);

            return ds;

        }

        /// <summary>
        /// Calls stp_GetOCManagerDiff with the user code and returns its DataSet; errors reach the
        /// caller.
        /// </summary>
        public static DataSet GetMangerOCDiff(string strOCConnection, string strUserCode)
        {
            DataSet ds = new DataSet();
            Database dbEBADMIN = DatabaseFactory.CreateDatabase(strOCConnection, true);
            ds = dbEBADMIN.ExecuteDataSet("stp_GetOCManagerDiff", strUserCode);

            return ds;

        }

        /// <summary>
        /// Calls stp_GetManagerCurrentDateTime with the user code and returns its DataSet; errors
        /// reach the caller.
        /// </summary>
        public static DataSet GetCurrentOCDateTime(string strOCConnection, string strUserCode)
        {
            DataSet ds = new DataSet();
            Database dbEBADMIN = DatabaseFactory.CreateDatabase(strOCConnection, true);
            ds = dbEBADMIN.ExecuteDataSet("stp_GetManagerCurrentDateTime", strUserCode);

            return ds;

        }
        /// <summary>
        /// Builds "EXCH:INST$INST|EXCH:INST" from per-segment "ON" flags and four product switches.
        /// Each block appends its label with ":", its instruments joined by "$", trims a trailing
        /// "$" and appends "|"; the final "|" is trimmed at the end. Example: NSE and NSEFO flags
        /// ON, bEquities true, other switches false gives "NSE:EQUITIES$", then "NSE:EQUITIES|",
        /// returned as "NSE:EQUITIES".
        /// </summary>
        public static string AllowedExchInstForIndex(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, Dictionary<string, string> dcExchAllowed)
        {
            string strIDs = string.Empty;
            try
            {
                string strSplitter = "$";
                string strSplitter1 = "|";
                string sSplit = ":";
                // Every listed key must exist in dcExchAllowed; a missing key throws
                // KeyNotFoundException, which the catch rethrows.
                string sNSE_CAPACTIVE = dcExchAllowed[1.ToString()];
                string sNSEFO_CAPACTIVE = dcExchAllowed[2.ToString()];
                string SBSE_CAPACTIVE = dcExchAllowed[8.ToString()];
                string sBSEFO_CAPACTIVE = dcExchAllowed[4.ToString()];
                string sMCX_CAPACTIVE = dcExchAllowed[16.ToString()];
                string sNCDEX_CAPACTIVE = dcExchAllowed[64.ToString()];
                string sNSEL_CAPACTIVE = dcExchAllowed[256.ToString()];
                string MCXSX_CDACTIVE = dcExchAllowed[1024.ToString()];
                string sBFX_CAPACTIVE = dcExchAllowed[2048.ToString()];
                string sMCXSX_FAOACTIVE = dcExchAllowed[512.ToString()];
                string sDGCX_CAPACTIVE = dcExchAllowed[4096.ToString()];
                string sICEX_CAPACTIVE = dcExchAllowed[8192.ToString()];
                string sNCOMM_CAPACTIVE = dcExchAllowed[16384.ToString()];
                string sNSECDS_CAPACTIVE = dcExchAllowed[262144.ToString()];
                string sBCOMM_CAPACTIVE = dcExchAllowed[65536.ToString()];
                string sNSEC_CAPACTIVE = dcExchAllowed[32768.ToString()];
                string sDSE_CAPACTIVE = dcExchAllowed[524288.ToString()];
                string sADX_CAPACTIVE = dcExchAllowed[1048576.ToString()];
                string sGBOT_CAPACTIVE = dcExchAllowed[8388608.ToString()];

                // The non-short-circuit & binds tighter than ||, so this reads (NSE ON and
                // equities) or (NSEFO ON and FAO).
                if (sNSE_CAPACTIVE == "ON" & bEquities || sNSEFO_CAPACTIVE == "ON" & bFAO)
                {
                    strIDs = "NSE" + sSplit;
                    // EQUITIES is added when either NSE flag is ON and equities are requested, so
                    // NSEFO alone with bEquities true also lists EQUITIES.
                    if ((sNSE_CAPACTIVE == "ON" || sNSEFO_CAPACTIVE == "ON") & bEquities)
                        strIDs = strIDs + "EQUITIES" + strSplitter;
                    if ((sNSEFO_CAPACTIVE == "ON") & bFAO)
                    {
                        strIDs += "FUTIDX" + strSplitter + "FUTIVX" + strSplitter + "FUTSTK" + strSplitter + "OPTIDX" + strSplitter + "OPTSTK";
                    }
                    // Removes only one trailing "$"; lists that end with a bare name such as
                    // "OPTSTK" have nothing to trim.
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    // "|" separates exchange groups; a group whose inner condition added nothing
                    // ends up as just "LABEL:|".
                    strIDs = strIDs + strSplitter1;
                }
                if (SBSE_CAPACTIVE == "ON" & bEquities || sBSEFO_CAPACTIVE == "ON" & bFAO)
                {
                    strIDs = strIDs + "BSE" + sSplit;
                    if (((SBSE_CAPACTIVE == "ON") || (sBSEFO_CAPACTIVE == "ON")) & bEquities) strIDs = strIDs + "EQUITIES" + strSplitter;
                    if (sBSEFO_CAPACTIVE == "ON" & bFAO) strIDs = strIDs + "FUTIDX" + strSplitter + "FUTSTK" + strSplitter + "OPTIDX" + strSplitter + "OPTSTK";
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                // The inner test repeats the outer one, so all four MCX instruments are added
                // whenever the block runs.
                if (sMCX_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "MCX" + sSplit;
                    if (sMCX_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "FUTCOM" + strSplitter;
                        strIDs = strIDs + "OPTFUT" + strSplitter;
                        strIDs = strIDs + "SPOT" + strSplitter;
                        strIDs += "OPTCOM";

                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;

                }
                // The 262144 flag drives the block labelled "BFX"; commodity instruments are added
                // here, then currency and index ones only if their own switches are also set.
                if (sNSECDS_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "BFX" + sSplit;
                    if (sNSECDS_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "FUTCOM" + strSplitter;
                        strIDs = strIDs + "OPTCOM" + strSplitter;
                        strIDs = strIDs + "SPOT" + strSplitter;
                    }
                    if (sNSECDS_CAPACTIVE == "ON" & bCurrencyDerv)
                    {
                        strIDs = strIDs + "FUTCUR" + strSplitter;
                        strIDs = strIDs + "OPTCUR" + strSplitter;
                    }
                    if (sNSECDS_CAPACTIVE == "ON" & bFAO)
                    {
                        strIDs = strIDs + "FUTIDX" + strSplitter;
                        strIDs = strIDs + "OPTIDX" + strSplitter;
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;

                }
                // The 65536 flag drives the block labelled "DGCX", listing FUTCOM and OPTCOM.
                if (sBCOMM_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "DGCX" + sSplit;
                    if (sBCOMM_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "FUTCOM" + strSplitter;
                        strIDs += "OPTCOM";
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;

                }

                // The block is entered on the 32768 flag, but its instruments are added only when
                // the 65536 flag is also ON; otherwise the group is "NSECOMM:|".
                if (sNSEC_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "NSECOMM" + sSplit;
                    if (sBCOMM_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "FUTCOM" + strSplitter;
                        strIDs = strIDs + "OPTBLN" + strSplitter;
                        strIDs = strIDs + "OPTENR" + strSplitter;
                        strIDs += "OPTCOM";
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;

                }
                if (sNCDEX_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "NCDEX" + sSplit;
                    if (sNCDEX_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "FUTCOM" + strSplitter;
                        strIDs = strIDs + "OPTFUT" + strSplitter;
                        strIDs = strIDs + "COMDTY" + strSplitter;
                        strIDs += "SPOT";
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                if (sNSEL_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "NSEL" + sSplit;
                    if (sNSEL_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "SPTCOM" + strSplitter;
                        strIDs += "COM";
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                // The MSE group opens on any of three pairs: 1024 with currency, 512 with
                // equities, or 4096 with FAO.
                if ((MCXSX_CDACTIVE == "ON" & bCurrencyDerv || sMCXSX_FAOACTIVE == "ON" & bEquities || sDGCX_CAPACTIVE == "ON" & bFAO))
                {
                    strIDs = strIDs + "MSE" + sSplit;
                    if (sMCXSX_FAOACTIVE == "ON" & bEquities)
                    {
                        strIDs = strIDs + "EQUITIES" + strSplitter;
                    }
                    if (MCXSX_CDACTIVE == "ON" & bCurrencyDerv)
                    {
                        strIDs = strIDs + "FUTCUR" + strSplitter;
                        // FUTINT and OPTCUR depend on process-wide ConfigManager switches rather
                        // than on dcExchAllowed; "CUR" is always added after them.
                        if (ConfigManager.MCXSX_FUTINT_ACTIVE == "ON")
                        {
                            strIDs = strIDs + "FUTINT" + strSplitter;
                        }
                        if (ConfigManager.MCXSX_OPTCUR_ACTIVE == "ON")
                        {
                            strIDs = strIDs + "OPTCUR" + strSplitter;
                        }
                        strIDs = strIDs + "CUR" + strSplitter;
                    }
                    if (sDGCX_CAPACTIVE == "ON" & bFAO)
                    {
                        strIDs = strIDs + "FUTIDX" + strSplitter + "FUTSTK" + strSplitter + "OPTIDX" + strSplitter + "OPTSTK";
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                // The 2048 flag drives the block labelled "NSECDS", giving "NSECDS:FUTCUR$CUR|"
                // when it runs.
                if (sBFX_CAPACTIVE == "ON" & bCurrencyDerv)
                {
                    strIDs = strIDs + "NSECDS" + sSplit;
                    if (sBFX_CAPACTIVE == "ON")
                    {
                        strIDs = strIDs + "FUTCUR" + strSplitter;
                        strIDs += "CUR";
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }

                if (sNCOMM_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "BSECOMM" + sSplit;
                    if (sNCOMM_CAPACTIVE == "ON" & bCommodityDerv)
                    {
                        strIDs = strIDs + "FUTCOM" + strSplitter;
                        strIDs = strIDs + "OPTCOM" + strSplitter;
                    }
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;

                }
                // The 8192 flag drives the block labelled "DSE", which lists EQUITIES only.
                if (sICEX_CAPACTIVE == "ON" & bEquities)
                {
                    strIDs = strIDs + "DSE" + sSplit;
                    if (sICEX_CAPACTIVE == "ON" & bEquities) strIDs = strIDs + "EQUITIES" + strSplitter;
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                // Adds two labels with no instruments, "DJIA:|" and "S&P500:|", whenever NSEFO is
                // ON and FAO is requested.
                if (sNSEFO_CAPACTIVE == "ON" & bFAO)
                {
                    strIDs = strIDs + "DJIA" + sSplit + strSplitter1;
                    strIDs = strIDs + "S&P500" + sSplit + strSplitter1;
                }
                // These two blocks assign rather than append, so everything built before them is
                // replaced: with both flags ON and bEquities true the string restarts as
                // "ADX:EQUITIES|", and only the following ICEX block can add to it.
                if (sDSE_CAPACTIVE == "ON" & bEquities)
                {
                    strIDs = "DFM" + sSplit;
                    strIDs = strIDs + "EQUITIES" + strSplitter;
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                if (sADX_CAPACTIVE == "ON" & bEquities)
                {
                    strIDs = "ADX" + sSplit;
                    strIDs = strIDs + "EQUITIES" + strSplitter;
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                // The 8388608 flag drives the block labelled "ICEX", always listing FUTCOM then
                // OPTCOM.
                if (sGBOT_CAPACTIVE == "ON" & bCommodityDerv)
                {
                    strIDs = strIDs + "ICEX" + sSplit;
                    strIDs = strIDs + "FUTCOM" + strSplitter;
                    strIDs += "OPTCOM";
                    if (strIDs.EndsWith(strSplitter)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                    strIDs = strIDs + strSplitter1;
                }
                // Only the last "|" is removed; if no block ran the result is an empty string.
                if (strIDs.EndsWith(strSplitter1)) strIDs = strIDs.Substring(0, strIDs.Length - 1);
                return strIDs;
            }
            catch (Exception ex)
            {
                throw;
            }

        }
        /// <summary>
        /// Returns "True" or "False" as the text of bit 15 of the value, or "" when conversion
        /// fails. Example: 32768 (2^15) gives "True", 32767 gives "False".
        /// </summary>
        public static string AllowedAMOLicense(Int64 iAMOAllowed)
        {
            string sLicenseStatus = string.Empty;
            try
            {
                string AMOLicenseStatus = "";
                // Convert.ToInt32 throws OverflowException for values outside the Int32 range,
                // which the catch turns into "".
                byte[] _bytes = BitConverter.GetBytes(Convert.ToInt32(iAMOAllowed));
                System.Collections.BitArray _data = new System.Collections.BitArray(_bytes);
                // x runs from 0 to 30 while y counts down; only the x == 15 pass changes the
                // result, so the loop amounts to reading _data[15].
                for (int x = 0, y = _data.Length - 1; y > 0; x++, y--)
                {
                    if (x == 15)
                    {
                        // BitArray built from the little-endian bytes numbers bits from the least
                        // significant, so index 15 is the 2^15 bit of the value.
                        AMOLicenseStatus = (_data[x]).ToString();
                    }
                }
                return AMOLicenseStatus;
            }
            catch (Exception ex)
            {
                // Returns "" instead of "False", so callers can tell a failed conversion from a
                // clear bit.
                return "";
            }
        }
        /// <summary>
        /// Maps an exchange label to a segment id, with -1 for unknown names. "NSE" is tested on
        /// its own first and the other names run through the else-if chain; an exact name is
        /// checked before the "MSE" substring test, so "MSE-FIM" gets 134217728 rather than 512.
        /// </summary>
        public static int GetMappedMarketSegmentId(string strExchName)
        {
            int iMktSegId = -1;
            if (strExchName == "NSE")
            {
                iMktSegId = 1;
            }
            // A null strExchName would pass these equality tests and then throw at the IndexOf
            // call below.
            if (strExchName == "MSE-FIM" || strExchName == "MSE FIM")
            {
                iMktSegId = 134217728;
            }
            else if (strExchName == "BSE")
            {
                iMktSegId = 8;
            }
            else if (strExchName == "MCX")
            {
                iMktSegId = 32;
            }
            else if (strExchName == "BFX")
            {
                iMktSegId = 262145;
            }
            else if (strExchName == "DGCX")
            {
                iMktSegId = 65537;
            }
            else if (strExchName == "NSECOMM")
            {
                iMktSegId = 32769;
            }
            else if (strExchName == "BSECOMM")
            {
                iMktSegId = 16385;
            }
            else if (strExchName == "NCDEX")
            {
                iMktSegId = 128;
            }
            else if (strExchName == "NSEL")
            {
                iMktSegId = 257;
            }
            else if (strExchName == "MSE" || strExchName.IndexOf("MSE") != -1)
            {
                // Any name containing "MSE" that was not matched earlier maps here, e.g. "MSE CD"
                // gives 512.
                iMktSegId = 512;
            }
            else if (strExchName == "MCXSX")
            {
                iMktSegId = 512;
            }
            else if (strExchName == "NSECDS")
            {
                iMktSegId = 2049;
            }
            else if (strExchName == "NSE-OTS")
            {
                iMktSegId = 536870912;
            }
            else if (strExchName == "DFM")
            {
                iMktSegId = 524288;
            }
            else if (strExchName == "ADX")
            {
                iMktSegId = 1048576;
            }
            else if (strExchName == ConfigManager.C_S_GBOT_EXCHANGE_TEXT)
            {
                // Compared with a configured text, so the label for this id is set outside this
                // method.
                iMktSegId = 2097152;
            }
            // Example: "NCDEX" gives 128, "XYZ" gives -1.
            return iMktSegId;
        }
        /// <summary>
        /// Encodes the text as ASCII bytes and then as Base64; characters outside ASCII become '?'
        /// before encoding, so they do not survive a round trip through DecodeToBase64.
        /// </summary>
        public static string EncodeToBase64(string strUnencodedData)
        {
            string sEncodedData = string.Empty;
            try
            {
                byte[] byt = System.Text.Encoding.ASCII.GetBytes(strUnencodedData);
                sEncodedData = Convert.ToBase64String(byt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return sEncodedData;
        }
        /// <summary>
        /// Despite the name, this decodes: invalid Base64 throws FormatException, which is
        /// rethrown. The bytes are read by a StreamReader with its default UTF-8 decoding, which
        /// matches the ASCII output of EncodeToBase64.
        /// </summary>
        public static string DecodeToBase64(string strEncodedData)
        {
            string strUnencodedData = string.Empty;
            try
            {
                System.IO.MemoryStream stream = new System.IO.MemoryStream(Convert.FromBase64String(strEncodedData));
                System.IO.StreamReader sr = new System.IO.StreamReader(stream);
                strUnencodedData = sr.ReadToEnd();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return strUnencodedData;
        }

        /// <summary>
        /// Produces "key=status|key=status..." with a fixed key order, replacing empty values with
        /// "Unavailable". Keys 1 to 32 and 34 are read from the Hashtable returned by
        /// GetMarketStatus, string key "91" as well; keys 33 and 37 are read from the
        /// htMarketStatus member instead.
        /// </summary>
        public static string GetMarketStatusResponse(string strOdinFeedConn)
        {
            string strMktStatus = string.Empty;
            Hashtable dictionary = null;
            // A Hashtable indexer returns null for a missing key, so any absent key read below
            // throws NullReferenceException on ToString; nothing in this method catches it.
            dictionary = GetMarketStatus(strOdinFeedConn, null);
            string sNSECurrentMarketStatus = dictionary[1].ToString();
            string sFOCurrentMarketStatus = dictionary[2].ToString();
            string sCDCurrentMarketStatus = dictionary[3].ToString();
            string sBSECurrentMarketStatus = dictionary[4].ToString();
            string sBSEFOCurrentMarketStatus = dictionary[5].ToString();
            string sMCXCurrentMarketStatus = dictionary[7].ToString();
            string sNCDEXCurrentMarketStatus = dictionary[9].ToString();
            string sNSELCurrentMarketStatus = dictionary[11].ToString();
            string sBFXCurrentMarketStatus = dictionary[13].ToString();
            string sNCOMCurrentMarketStatus = dictionary[15].ToString();
            string sNSECDSCurrentMarketStatus = dictionary[16].ToString();
            string sMCXSXFAOCurrentMarketStatus = dictionary[17].ToString();
            string sMCXSXCDCurrentMarketStatus = dictionary[18].ToString();
            string sBCOMMCurrentMarketStatus = dictionary[19].ToString();
            string sDGCXCurrentMarketStatus = dictionary[21].ToString();
            string sNSEOtsStatus = dictionary[25].ToString();
            string sOtsPreOpenStatus = dictionary[27].ToString();
            string sDseMktStatus = dictionary[31].ToString();
            string sAdxMktStatus = dictionary[32].ToString();
            string sNSEC = dictionary["91"].ToString();
            // Key 33 is the only one guarded with ContainsKey; when absent it becomes "" and then
            // "Unavailable".
            string sNSEPreOpen = ((htMarketStatus.ContainsKey(33)) ? htMarketStatus[33].ToString() : "");
            // Int keys and the string key "91" are distinct Hashtable keys; they are not
            // interchangeable.
            string DFM = htMarketStatus[37].ToString();
            string sGBOTMktStatus = dictionary[34].ToString();



            // Only empty strings are replaced; any other value, such as a status text, passes
            // through unchanged.
            if (sNSECurrentMarketStatus == "") sNSECurrentMarketStatus = "Unavailable";
            if (sFOCurrentMarketStatus == "") sFOCurrentMarketStatus = "Unavailable";
            if (DFM == "") DFM = "Unavailable";

            if (sCDCurrentMarketStatus == "") sCDCurrentMarketStatus = "Unavailable";

            if (sBSECurrentMarketStatus == "") sBSECurrentMarketStatus = "Unavailable";
            if (sBSEFOCurrentMarketStatus == "") sBSEFOCurrentMarketStatus = "Unavailable";
            if (sMCXCurrentMarketStatus == "") sMCXCurrentMarketStatus = "Unavailable";
            if (sBCOMMCurrentMarketStatus == "") sBCOMMCurrentMarketStatus = "Unavailable";
            if (sNCDEXCurrentMarketStatus == "") sNCDEXCurrentMarketStatus = "Unavailable";
            if (sNSELCurrentMarketStatus == "") sNSELCurrentMarketStatus = "Unavailable";
            if (sNCOMCurrentMarketStatus == "") sNCOMCurrentMarketStatus = "Unavailable";
            if (sNSECDSCurrentMarketStatus == "") sNSECDSCurrentMarketStatus = "Unavailable";
            if (sMCXSXFAOCurrentMarketStatus == "") sMCXSXFAOCurrentMarketStatus = "Unavailable";
            if (sMCXSXCDCurrentMarketStatus == "") sMCXSXCDCurrentMarketStatus = "Unavailable";
            if (sBFXCurrentMarketStatus == "") sBFXCurrentMarketStatus = "Unavailable";
            if (sDGCXCurrentMarketStatus == "") sDGCXCurrentMarketStatus = "Unavailable";
            if (sNSEOtsStatus == "") sNSEOtsStatus = "Unavailable";
            if (sOtsPreOpenStatus == "") sOtsPreOpenStatus = "Unavailable";
            if (sDseMktStatus == "") sDseMktStatus = "Unavailable";
            if (sAdxMktStatus == "") sAdxMktStatus = "Unavailable";
            if (sNSEC == "") sNSEC = "Unavailable";
            if (sNSEPreOpen == "") sNSEPreOpen = "Unavailable";
            if (sGBOTMktStatus == "") sGBOTMktStatus = "Unavailable";


            // Key 37 is placed after 16 and 27 after 32, so the output order differs from the
            // numeric order; parsers should split on "|" and "=" rather than rely on position.
            strMktStatus = 1.ToString() + "=" + sNSECurrentMarketStatus + "|" + 2.ToString() + "=" + sFOCurrentMarketStatus + "|" + 3.ToString() + "=" + sCDCurrentMarketStatus + "|" + 4.ToString() + "=" + sBSECurrentMarketStatus + "|" + 5.ToString() + "=" + sBSEFOCurrentMarketStatus + "|" + 7.ToString() + "=" + sMCXCurrentMarketStatus + "|" + 9.ToString() + "=" + sNCDEXCurrentMarketStatus + "|" + 11.ToString() + "=" + sNSELCurrentMarketStatus + "|" + 13.ToString() + "=" + sBFXCurrentMarketStatus + "|" + 15.ToString() + "=" + sNCOMCurrentMarketStatus + "|" + 16.ToString() + "=" + sNSECDSCurrentMarketStatus + "|" + 37.ToString() + "=" + DFM + "|" + 17.ToString() + "=" + sMCXSXFAOCurrentMarketStatus + "|" + 18.ToString() + "=" + sMCXSXCDCurrentMarketStatus + "|" + 19.ToString() + "=" + sBCOMMCurrentMarketStatus + "|" + 21.ToString() + "=" + sDGCXCurrentMarketStatus + "|" + 25.ToString() + "=" + sNSEOtsStatus + "|" + 31.ToString() + "=" + sDseMktStatus + "|" + 32.ToString() + "=" + sAdxMktStatus + "|" + 27.ToString() + "=" + sOtsPreOpenStatus + "|91=" + sNSEC + "|" + 33.ToString() + "=" + sNSEPreOpen + "|" + 34.ToString() + "=" + sGBOTMktStatus;


            return strMktStatus;
        }
        /// <summary>
        /// Returns a DataSet whose first table has one column per status key and a single row of
        /// values, and whose second table has column "64" holding "110".
        /// </summary>
        public static DataSet GetMarketStatusResponseForAngular(string strOdinFeedConn)
        {
            string strMktStatus = string.Empty;
            Hashtable dictionary = null;
            dictionary = GetMarketStatus(strOdinFeedConn, null);
            // Drops key 20 before the table is built, so it never becomes a column.
            dictionary.Remove(20);

            // Reads both values before writing either, so the swap below is not affected by the
            // first assignment; a missing key contributes "Unavailable".
            object sNSEOtsStatus = dictionary.ContainsKey(19) ? dictionary[19] : "Unavailable";
            object sNSEC = dictionary.ContainsKey("91") ? dictionary["91"] : "Unavailable";

            // After this, column "19" holds the value stored under "91" and column "91" holds the
            // old value of 19; both keys exist afterwards even if one was missing.
            dictionary[19] = (Object)sNSEC;
            dictionary["91"] = (Object)sNSEOtsStatus;

            DataTable dt = new DataTable();
            DataTable dtErrorCode = new DataTable();
            DataSet ds = new DataSet();

            // Hashtable enumeration order is not defined, so column order in the result is not
            // fixed; consumers must address columns by name.
            foreach (DictionaryEntry item in dictionary)
            {
                dt.Columns.Add(item.Key.ToString(), typeof(object));
            }
            DataRow dr = dt.NewRow();

            // A null value would throw on ToString here; empty strings become "Unavailable".
            foreach (DictionaryEntry item in dictionary)
            {
                dr[item.Key.ToString()] = item.Value.ToString();
                if (item.Value.ToString() == "") dr[item.Key.ToString()] = "Unavailable";
            }
            dt.Rows.Add(dr);
            ds.Tables.Add(dt);

            // Fixed second table: one column named "64" with the single value "110".
            dtErrorCode.Columns.Add(64.ToString());
            dtErrorCode.Rows.Add(Convert.ToString(110));
            ds.Tables.Add(dtErrorCode);

            return ds;
        }
        /// <summary>
        /// Joins broker rows as "Exchange|Member Id|Reg No" records separated by "#". Errors are
        /// swallowed, and since the trailing-"#" trim is inside the try, a failure partway through
        /// can leave a partial string ending in "#".
        /// </summary>
        public static string GetMemberDetailsForSL()
        {
            string strMemberDetails = string.Empty;
            try
            {
                DataTable dtBrokerInfo = Reports.GetBrokerInfo();
                if (dtBrokerInfo != null && dtBrokerInfo.Rows.Count > 0)
                {
                    DataRowCollection drColl = dtBrokerInfo.Rows;
                    foreach (DataRow dr in drColl)
                    {
                        // Every row must have all three named columns; a missing column throws and
                        // ends in the empty catch.
                        strMemberDetails = strMemberDetails + dr["Exchange"].ToString() + "|" + dr["Member Id"].ToString() + "|" + dr["SEBI/FMC Reg. No."].ToString() + "#";
                    }
                }
                // Only the one trailing "#" is removed; with no rows the result is empty.
                if (strMemberDetails.EndsWith("#")) strMemberDetails = strMemberDetails.Substring(0, strMemberDetails.Length - 1);
            }
            catch (Exception ex)
            {
            }
            return strMemberDetails;
        }
        /// <summary>
        /// Flattens GetMktTimings into "Exchange|NormalOpen|NormalClose|AMOOpen|AMOClose" records
        /// joined by "#". Exceptions from reading the file are swallowed here, so a missing or
        /// malformed file yields an empty or partial string.
        /// </summary>
        public static string GetMktTimingsForSL()
        {
            string strMktTimingsInfo = string.Empty;
            try
            {
                DataTable dtMktTiming = CommonMethods.GetMktTimings();
                if (dtMktTiming != null && dtMktTiming.Rows.Count > 0)
                {
                    DataRowCollection drColl = dtMktTiming.Rows;
                    foreach (DataRow dr in drColl)
                    {
                        // Example: a row A, b, c, d, e adds "A|b|c|d|e#", and the trim below
                        // removes the final "#".
                        strMktTimingsInfo = strMktTimingsInfo + dr["Exchange"].ToString() + "|" + dr["NormalOpen"].ToString() + "|" + dr["NormalClose"].ToString() + "|" + dr["AMOOpen"].ToString() + "|" + dr["AMOClose"].ToString() + "#";
                    }
                }
                if (strMktTimingsInfo.EndsWith("#")) strMktTimingsInfo = strMktTimingsInfo.Substring(0, strMktTimingsInfo.Length - 1);
            }
            catch (Exception ex)
            {
            }
            return strMktTimingsInfo;
        }

        /// <summary>
        /// Reads ~/Files/MarketTimings.txt, one "|"-separated record per line, into a five-column
        /// table. It needs HttpContext.Current, so it only works while an ASP.NET request is being
        /// handled, and errors are rethrown to the caller.
        /// </summary>
        public static DataTable GetMktTimings()
        {
            DataTable dtIndices = null;
            StreamReader objWAModulesFile = null;
            try
            {
                dtIndices = new DataTable();
                dtIndices.Columns.Add("Exchange", typeof(System.String));
                dtIndices.Columns.Add("NormalOpen", typeof(System.String));
                dtIndices.Columns.Add("NormalClose", typeof(System.String));
                dtIndices.Columns.Add("AMOOpen", typeof(System.String));
                dtIndices.Columns.Add("AMOClose", typeof(System.String));
                // MapPath resolves the virtual path against the application root; a missing file
                // throws FileNotFoundException, which the catch rethrows.
                objWAModulesFile = new StreamReader(HttpContext.Current.Server.MapPath("~/Files/" + "MarketTimings.txt"));
                string varLine;
                DataRow dtWAModulesRow = null;
                // Every line, blank ones included, becomes a row attempt; a line with fewer than
                // five fields throws IndexOutOfRangeException and stops the read.
                while ((varLine = objWAModulesFile.ReadLine()) != null)
                {
                    dtWAModulesRow = dtIndices.NewRow();
                    string[] arrVarWAModules;
                    // Fields beyond the fifth are ignored, and each field is trimmed of
                    // surrounding spaces.
                    arrVarWAModules = varLine.Split(Convert.ToChar("|"));
                    dtWAModulesRow["Exchange"] = arrVarWAModules[0].ToString().Trim();
                    dtWAModulesRow["NormalOpen"] = arrVarWAModules[1].ToString().Trim();
                    dtWAModulesRow["NormalClose"] = arrVarWAModules[2].ToString().Trim();
                    dtWAModulesRow["AMOOpen"] = arrVarWAModules[3].ToString().Trim();
                    dtWAModulesRow["AMOClose"] = arrVarWAModules[4].ToString().Trim();

                    dtIndices.Rows.Add(dtWAModulesRow);
                    dtWAModulesRow = null;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the file handle is released even when a bad
                // line throws.
                if (objWAModulesFile != null) objWAModulesFile.Dispose();
            }
            return dtIndices;
        }

        /// <summary>
        /// Encodes each index row as "1=IndexSegId$5040=nMarketSegmentId$7=Token$200=Exchange",
        /// with records joined by "|". Errors are swallowed, and the trim below runs outside the
        /// try, so even a partial result loses its final "|".
        /// </summary>
        public static string GetIndexInfoMaster(string strWAConnString)
        {
            string strIndexInfo = string.Empty;

            try
            {
                Database dbWebadmin = DatabaseFactory.CreateDatabase(strWAConnString, true);
                DataSet dsScrip = dbWebadmin.ExecuteDataSet("stp_GetIndexInfoMaster");

                foreach (DataRow dr in dsScrip.Tables[0].Rows)
                {
                    // Numeric tags are written as plain keys before "="; the column values are
                    // inserted unformatted, so a DBNull becomes an empty string.
                    strIndexInfo += 1.ToString() + "=" + dr["IndexSegId"] + "$" + 5040.ToString() + "=" + dr["nMarketSegmentId"] + "$" + 7.ToString() + "=" + dr["Token"] + "$" + 200.ToString() + "=" + dr["Exchange"] + "|";
                }
            }
            catch (Exception ex)
            {
            }

            // With no rows or an early failure the result is an empty string.
            if (strIndexInfo.EndsWith("|")) strIndexInfo = strIndexInfo.Substring(0, strIndexInfo.Length - 1);
            return strIndexInfo;
        }
        /// <summary>
        /// Returns the column list held in GenericConfigManager when it has rows, otherwise loads
        /// it from tbl_WAMasterLanteTorColumn. The loaded table is not written back to the config
        /// holder, so each call that finds the holder empty queries again.
        /// </summary>
        public static DataTable GetLanteTorColumns()
        {
            DataTable dtLanteTorColumns = new DataTable();

            try
            {
                // The holder is used only when it is non-null and has at least one row; an empty
                // table counts as a miss.
                if (GenericConfigManager.LanteTorMasterColumnList != null && GenericConfigManager.LanteTorMasterColumnList.Rows.Count > 0 )
                {
                    dtLanteTorColumns = GenericConfigManager.LanteTorMasterColumnList;
                }
                else
                {
                    // If the query returns no tables, the empty DataTable created above is
                    // returned; database errors are rethrown.
                    Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    DataSet dsLanteTorList = db.ExecuteDataSet(CommandType.Text, "select sColumnId, sColumnName, nColumnWidth, cFilterType, cFullTypeName from tbl_WAMasterLanteTorColumn");
                    if (dsLanteTorList != null && dsLanteTorList.Tables.Count > 0) dtLanteTorColumns = dsLanteTorList.Tables[0];                    
                }                
            }
            catch (Exception ex)
            {
                throw;
            }

            return dtLanteTorColumns;
        }


        /// <summary>
        /// Looks up a column preference by profile id from a cache in
        /// ConfigManager.ColumnPreference, filling the cache from stp_WAUserColumnPreference when
        /// it is empty. A missing id gives null, since TryGetValue sets the out value to its
        /// default; a failure is logged and gives string.Empty.
        /// </summary>
        public static string GetColumPreference(string strColumnProfileId)
        {
            string strResult = string.Empty;
            try
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // The cache counts as filled only when it has at least one entry, so an empty
                // result set means the procedure is run again on the next call.
                if (ConfigManager.ColumnPreference.Count > 0)
                {
                    dict = ConfigManager.ColumnPreference;
                }
                else
                {
                    // On a miss the whole preference table is loaded, not just the requested
                    // profile.
                    Database dbWebadmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    DataTable _dtWAMarket = null;
                    _dtWAMarket = dbWebadmin.ExecuteDataSet("stp_WAUserColumnPreference").Tables[0];

                    if (_dtWAMarket != null && _dtWAMarket.Rows.Count > 0)
                    {
                        foreach (DataRow item in _dtWAMarket.Rows)
                        {
                            // A repeated nColumnProfileId makes Dictionary.Add throw
                            // ArgumentException; the catch then logs it and the cache stays unset,
                            // because the assignment below is never reached.
                            dict.Add(item["nColumnProfileId"].ToString(), item["sColumnPreference"].ToString());
                        }
                        // The cache is assigned only after every row was added and only when there
                        // was at least one row.
                        ConfigManager.ColumnPreference = dict;

                    }
                }
                // The lookup uses the exact string of the profile id, so "7" and "07" are
                // different keys.
                dict.TryGetValue(strColumnProfileId, out strResult);
            }
            catch (Exception ex)
            {
                // The error is logged under the "ConfigManager.cs" / "PopulateConfigParams"
                // labels, and strResult is returned as string.Empty.
                ErrorLog.WriteLog("ConfigManager.cs", "PopulateConfigParams", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS,ex);
            }
            return strResult;
        }

    }
}
