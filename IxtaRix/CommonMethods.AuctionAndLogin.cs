/*
 * Turns a per-user table of exchange permission flags into delimited strings and DataTables: the
 * market segments a login may use, the exchange and instrument classes offered for order entry,
 * the order types per segment, and the exchanges shown for auction status. Every permission reader
 * indexes the same Dictionary by the decimal text of an ExchAllowedFlag value and treats only the
 * exact, case-sensitive value "ON" as enabled. The other methods run stored procedures through
 * Enterprise Library. One builds a pipe-joined previous-session price summary, two return
 * duplicate-check counts, and two read auction sessions, one of which flattens them into a keyed
 * string. IsLoginAllowed relies on ReturnLoginAllowedArray for its segment list, so both share its
 * key requirements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DaldeRel;
using eBuzzBL;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace IxtaRix
{
    public static partial class CommonMethods
    {
        /// <summary>
        /// Permission flags whose integer values, written as decimal text (for example "1", "2",
        /// "16"), are the keys of the permission dictionaries passed to the methods below; each
        /// value is a distinct power of two. AllowedExchForAuctionStatus also emits these values as
        /// segment ids, and GetAllAuctionStatus compares incoming segment ids against them as text.
        /// </summary>
        private enum ExchAllowedFlag
        {
            NSECM = 1,
            NSEFO = 2,
            BSEFO = 4,
            BSECM = 8,
            MCX = 16,
            NCDEX = 64,
            NSEL = 256,
            MSECM = 512,
            MSECDS = 1024,
            NSECDS = 2048,
            MSEFO = 4096,
            DSE = 8192,
            BSECOMM = 16384,
            NSECOMM = 32768,
            DGCX = 65536,
            BFX = 262144,
            DFM = 524288,
            ADX = 1048576,
            ICEX = 8388608,
            MSEFIM = 134217728,
            MSEFIMIRD = 268435456,
            NSEOTS = 536870912
        }


        /// <summary>
        /// Order mode codes used as the numeric half of "RL=1"-style pairs in ReturnOrderTypes and
        /// as Value entries in ReturnOrderTypeDT; CallAuction2 (12) is only emitted when the
        /// NSECALLAUCTION2 setting is exactly "ON".
        /// </summary>
        private enum OrderTransMode
        {
            Regular = 1,
            Stoploss = 3,
            CallAuction = 11,
            CallAuction2 = 12
        }

        /// <summary>
        /// Returns nine pipe-separated previous-session figures for one segment and token, in the
        /// order open, high, low, close, volume, value, 52-week high, 52-week low, open interest.
        /// Only the first row of the first result table is read. It returns "NA" when the procedure
        /// yields no rows and null after logging any exception, so callers must handle three kinds
        /// of result.
        /// </summary>
        public static string GetBhavCopyData(string strODINConnection, int intMktSegID, int intToken)
        {
            DataTable dt = null;
            // Each figure starts at -1, which stays in the output for any column the row leaves
            // empty or null; DBNull.ToString() gives an empty string, so a null column keeps -1
            // instead of throwing.
            double prevOpn = -1, prevHigh = -1, prevLow = -1, prevClose = -1, prevVolume = -1, prevValue = -1, efTwoWeekHigh = -1, efTwoWeekLow = -1, prevOpenInt = -1;
            string strBhavCopy = string.Empty;
            try
            {
                Database objODINDb = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // ExecuteDataSet binds the two values positionally to the procedure's parameters;
                // if the procedure returns no result set, indexing Tables[0] throws and the method
                // returns null through the catch.
                dt = objODINDb.ExecuteDataSet("stp_GetBhavCopyDataForLanteTor", intMktSegID, intToken).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["PrevOpen"].ToString().Length > 0)
                        prevOpn = Convert.ToDouble(dt.Rows[0]["PrevOpen"].ToString());
                    if (dt.Rows[0]["PrevHigh"].ToString().Length > 0)
                        prevHigh = Convert.ToDouble(dt.Rows[0]["PrevHigh"].ToString());
                    if (dt.Rows[0]["PrevLow"].ToString().Length > 0)
                        prevLow = Convert.ToDouble(dt.Rows[0]["PrevLow"].ToString());
                    if (dt.Rows[0]["PrevClose"].ToString().Length > 0)
                        prevClose = Convert.ToDouble(dt.Rows[0]["PrevClose"].ToString());
                    if (dt.Rows[0]["PrevVolume"].ToString().Length > 0)
                        prevVolume = Convert.ToDouble(dt.Rows[0]["PrevVolume"].ToString());
                    if (dt.Rows[0]["PrevValue"].ToString().Length > 0)
                        prevValue = Convert.ToDouble(dt.Rows[0]["PrevValue"].ToString());
                    if (dt.Rows[0]["FiftyTwoWeekHigh"].ToString().Length > 0)
                        efTwoWeekHigh = Convert.ToDouble(dt.Rows[0]["FiftyTwoWeekHigh"].ToString());
                    if (dt.Rows[0]["FiftyTwoWeekLow"].ToString().Length > 0)
                        efTwoWeekLow = Convert.ToDouble(dt.Rows[0]["FiftyTwoWeekLow"].ToString());
                    if (dt.Rows[0]["PrevOpenInterest"].ToString().Length > 0)
                        prevOpenInt = Convert.ToDouble(dt.Rows[0]["PrevOpenInterest"].ToString());
                    // Example: PrevOpen 101.5, PrevHigh null and every other column 100 gives
                    // "101.5|-1|100|100|100|100|100|100|100". double.ToString also follows the
                    // current culture, so each number's separator matches the server's culture.
                    strBhavCopy = prevOpn.ToString() + "|" + prevHigh.ToString() + "|" + prevLow.ToString() + "|" + prevClose.ToString()
                        + "|" + prevVolume.ToString() + "|" + prevValue.ToString() + "|" + efTwoWeekHigh.ToString() + "|" + efTwoWeekLow.ToString() +
                        "|" + prevOpenInt.ToString();
                }
                else
                {
                    // "NA" means no row at all for this segment and token, unlike -1, which marks
                    // a single missing figure in an existing row.
                    strBhavCopy = "NA";
                }
            }
            catch(Exception ex)
            {
                // The exception is logged and not rethrown; the null return is the only failure
                // signal.
                ErrorLog.WriteLog("CommonMethods.cs", "GetBhavCopyData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return strBhavCopy;
        }
        /// <summary>
        /// Builds the pipe-joined list of MarketSegment ids the login may use. All twenty-two
        /// ExchAllowedFlag keys are read first, so a dictionary missing any of them throws
        /// KeyNotFoundException before anything is built. Ids follow this fixed order, not
        /// dictionary order. Example: only NSECM and MCX "ON" gives "&lt;NSECM id&gt;|&lt;MCX
        /// id&gt;"; nothing "ON" gives an empty string.
        /// </summary>
        public static string ReturnLoginAllowedArray(Dictionary<string, string> dcLoginAllowed)
        {
            string strMktSegIDStr = string.Empty;
            try
            {
                string pipeDel = "|";
                string NSECM = dcLoginAllowed[((int)ExchAllowedFlag.NSECM).ToString()];
                string NSEFNO = dcLoginAllowed[((int)ExchAllowedFlag.NSEFO).ToString()];
                string BSECM = dcLoginAllowed[((int)ExchAllowedFlag.BSECM).ToString()];
                string BSEFNO = dcLoginAllowed[((int)ExchAllowedFlag.BSEFO).ToString()];
                string MCX = dcLoginAllowed[((int)ExchAllowedFlag.MCX).ToString()];
                string NCDEX = dcLoginAllowed[((int)ExchAllowedFlag.NCDEX).ToString()];
                string NSEL = dcLoginAllowed[((int)ExchAllowedFlag.NSEL).ToString()];
                string MSECDS = dcLoginAllowed[((int)ExchAllowedFlag.MSECDS).ToString()];
                string NSECDS = dcLoginAllowed[((int)ExchAllowedFlag.NSECDS).ToString()];
                string MSECM = dcLoginAllowed[((int)ExchAllowedFlag.MSECM).ToString()];
                string MSEFNO = dcLoginAllowed[((int)ExchAllowedFlag.MSEFO).ToString()];
                string DSE = dcLoginAllowed[((int)ExchAllowedFlag.DSE).ToString()];
                string BSECOMM = dcLoginAllowed[((int)ExchAllowedFlag.BSECOMM).ToString()];
                string BFX = dcLoginAllowed[((int)ExchAllowedFlag.BFX).ToString()];
                string DGCX = dcLoginAllowed[((int)ExchAllowedFlag.DGCX).ToString()];
                string NSECOMM = dcLoginAllowed[((int)ExchAllowedFlag.NSECOMM).ToString()];
                string NSEOTS = dcLoginAllowed[((int)ExchAllowedFlag.NSEOTS).ToString()];
                string DFM = dcLoginAllowed[((int)ExchAllowedFlag.DFM).ToString()];
                string ADX = dcLoginAllowed[((int)ExchAllowedFlag.ADX).ToString()];
                string MSEFIM = dcLoginAllowed[((int)ExchAllowedFlag.MSEFIM).ToString()];
                string MSEFIMIRD = dcLoginAllowed[((int)ExchAllowedFlag.MSEFIMIRD).ToString()];
                string ICEX = dcLoginAllowed[((int)ExchAllowedFlag.ICEX).ToString()];
                // This first test assigns instead of appending; that equals appending only because
                // the string is still empty here, so placing another test above it would lose that
                // test's segment.
                if (NSECM == "ON") strMktSegIDStr = ((int)MarketSegment.NSECM).ToString() + pipeDel;
                // Each id is written with a trailing pipe; the pipe after the last id is removed
                // below.
                if (NSEFNO == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.NSEFO) + pipeDel;
                if (BSECM == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.BSECM) + pipeDel;
                if (BSEFNO == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.BSEFO) + pipeDel;
                if (MCX == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.MCX) + pipeDel;
                if (BFX == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.BFX) + pipeDel;
                if (DGCX == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.DGCX) + pipeDel;
                if (NSECOMM == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.NSECOMM) + pipeDel;
                if (NCDEX == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.NCDEX) + pipeDel;
                if (NSEL == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.NSEL) + pipeDel;
                if (MSECDS == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.MSECDS) + pipeDel;
                if (NSECDS == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.NSECDS) + pipeDel;
                if (MSECM == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.MSECM) + pipeDel;
                if (MSEFNO == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.MSEFO) + pipeDel;
                if (DSE == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.DSE) + pipeDel;
                if (BSECOMM == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.BSECOMM) + pipeDel;
                if (NSEOTS == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.NSEOTS) + pipeDel;
                if (DFM == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.DFM) + pipeDel;
                if (ADX == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.ADX) + pipeDel;
                if (MSEFIM == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.MSEFIM) + pipeDel;
                if (MSEFIMIRD == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.MSEFIMIRD) + pipeDel;
                if (ICEX == "ON") strMktSegIDStr = strMktSegIDStr + ((int)MarketSegment.ICEX) + pipeDel;

                // Only one trailing pipe is removed; when nothing is enabled the string stays
                // empty.
                if (strMktSegIDStr.EndsWith(pipeDel)) strMktSegIDStr = strMktSegIDStr.Substring(0, strMktSegIDStr.Length - 1);
                return strMktSegIDStr;
            }
            catch (Exception)
            {
                // Rethrows unchanged, so a missing flag key reaches the caller as
                // KeyNotFoundException.
                throw;
            }
        }
    
        
        /// <summary>
        /// Reports whether strMktSegId is one of the ids produced by ReturnLoginAllowedArray, by
        /// exact string match. The initial true is never returned on its own: either the membership
        /// test sets the result or an exception propagates.
        /// </summary>
        public static bool IsLoginAllowed(Dictionary<string, string> dLoginAllowed, string strMktSegId)
        {
            bool bAllowed = true;
            try
            {
                // Splitting an empty string yields one empty element, so with no segment enabled
                // the list holds only "" and only an empty strMktSegId returns true.
                string[] strExchSegArr = ReturnLoginAllowedArray(dLoginAllowed).Split('|');
                ArrayList strMktSegIDArr = new ArrayList();
                for (Int32 s = 0; s < strExchSegArr.Length; s++)
                {
                    strMktSegIDArr.Add(strExchSegArr[s]);
                }
                // ArrayList.Contains uses Equals, which compares string text, so "1" matches "1"
                // but not " 1" or "01".
                bAllowed = strMktSegIDArr.Contains(strMktSegId);
                return bAllowed;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Builds the exchange-to-instrument list for order entry in the form
        /// "EXCH:INST$INST|EXCH:INST". An exchange usually appears only when its flag is "ON" and
        /// the matching instrument-class argument is true; the blocks below note where that
        /// differs. Exchanges come in a fixed order. Example: NSECM and NSEFO "ON", bEquities true,
        /// bFAO false, nothing else enabled gives "NSE:EQUITIES". The MSEFIMIRD key is not read
        /// here, so a dictionary lacking only that key does not throw in this method.
        /// </summary>
        public static string AllowedExchInstForOE(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, Dictionary<string, string> dcExchAllowed, List<string> lstMCXSXFIMInstruments = null, bool bDebt = true)
        {
            string allowedExchInst = string.Empty;
            string colonDel, dollarDel, pipeDel, NSECM, NSEFNO, BSECM, BSEFNO, MCX;
            try
            {
                dollarDel = "$"; pipeDel = "|"; colonDel = ":";
                NSECM = dcExchAllowed[((int)ExchAllowedFlag.NSECM).ToString()];
                NSEFNO = dcExchAllowed[((int)ExchAllowedFlag.NSEFO).ToString()];
                BSECM = dcExchAllowed[((int)ExchAllowedFlag.BSECM).ToString()];
                BSEFNO = dcExchAllowed[((int)ExchAllowedFlag.BSEFO).ToString()];
                MCX = dcExchAllowed[((int)ExchAllowedFlag.MCX).ToString()];
                string NCDEX = dcExchAllowed[((int)ExchAllowedFlag.NCDEX).ToString()];
                string NSEL = dcExchAllowed[((int)ExchAllowedFlag.NSEL).ToString()];
                string MSECDS = dcExchAllowed[((int)ExchAllowedFlag.MSECDS).ToString()];
                string NSECDS = dcExchAllowed[((int)ExchAllowedFlag.NSECDS).ToString()];
                string MSECM = dcExchAllowed[((int)ExchAllowedFlag.MSECM).ToString()];
                string MSEFNO = dcExchAllowed[((int)ExchAllowedFlag.MSEFO).ToString()];
                string DSE = dcExchAllowed[((int)ExchAllowedFlag.DSE).ToString()];
                string BSECOMM = dcExchAllowed[((int)ExchAllowedFlag.BSECOMM).ToString()];
                string BFX = dcExchAllowed[((int)ExchAllowedFlag.BFX).ToString()];
                string DGCX = dcExchAllowed[((int)ExchAllowedFlag.DGCX).ToString()];
                string NSECOMM = dcExchAllowed[((int)ExchAllowedFlag.NSECOMM).ToString()];
                string NSEOTS = dcExchAllowed[((int)ExchAllowedFlag.NSEOTS).ToString()];
                string DFM = dcExchAllowed[((int)ExchAllowedFlag.DFM).ToString()];
                string ADX = dcExchAllowed[((int)ExchAllowedFlag.ADX).ToString()];
                string MSEFIM = dcExchAllowed[((int)ExchAllowedFlag.MSEFIM).ToString()];
                string ICEX = dcExchAllowed[((int)ExchAllowedFlag.ICEX).ToString()];

                // One NSE section covers both the cash and F&O flags, and each part inside it is
                // added only when its own flag and argument both hold. With both flags on and both
                // arguments true: "NSE:EQUITIES$FUTIDX$FUTIVX$FUTSTK$OPTIDX$OPTSTK".
                if ((NSECM == "ON" && bEquities) || (NSEFNO == "ON" && bFAO))
                {
                    allowedExchInst = "NSE" + colonDel;
                    if (NSECM == "ON" && bEquities) allowedExchInst = allowedExchInst + "EQUITIES" + dollarDel;
                    if (NSEFNO == "ON" && bFAO) allowedExchInst = allowedExchInst + "FUTIDX" + dollarDel + "FUTIVX" + dollarDel + "FUTSTK" + dollarDel + "OPTIDX" + dollarDel + "OPTSTK";
                    // Every section follows this pattern: items end with "$", the last "$" is
                    // trimmed, and "|" closes the section; the final "|" is trimmed just before
                    // returning.
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }

                if ((BSECM == "ON" && bEquities) || (BSEFNO == "ON" && bFAO))
                {
                    allowedExchInst = allowedExchInst + "BSE" + colonDel;
                    if (BSECM == "ON" && bEquities) allowedExchInst = allowedExchInst + "EQUITIES" + dollarDel;
                    // The BSE F&O list is the NSE one without FUTIVX.
                    if (BSEFNO == "ON" && bFAO) allowedExchInst = allowedExchInst + "FUTIDX" + dollarDel + "FUTSTK" + dollarDel + "OPTIDX" + dollarDel + "OPTSTK";
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }

                // MCX, NCDEX, NSEL, BSECOMM, DGCX, NSECOMM and ICEX all require bCommodityDerv;
                // MSE-FIM below requires bDebt, which defaults to true.
                if (MCX == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "MCX" + colonDel;
                    if (MCX == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTFUT" + dollarDel;
                        allowedExchInst = allowedExchInst + "SPOT" + dollarDel;
                        allowedExchInst += "OPTCOM";
                    }
                    // With INTEGRATED_MANAGER_B2 "ON", four auction instruments follow OPTCOM.
                    // Because OPTCOM has no trailing "$", the delimiter is prepended here instead,
                    // giving "...$OPTCOM$AUCBI$AUCSO$AUCTBI$AUCTSO".
                    if (ConfigManager.INTEGRATED_MANAGER_B2 == "ON")
                    {
                        allowedExchInst = allowedExchInst + dollarDel + "AUCBI" + dollarDel + "AUCSO" + dollarDel + "AUCTBI" + dollarDel + "AUCTSO";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }

                if (MSEFIM == "ON" && bDebt)
                {
                    allowedExchInst = allowedExchInst + "MSE-FIM" + colonDel;
                    if (MSEFIM == "ON" && bDebt)
                    {
                        // With a null or empty instrument list the "MSE-FIM:" header is still
                        // written and is followed directly by "|", so the section appears with no
                        // instruments.
                        if (!(lstMCXSXFIMInstruments == null) && lstMCXSXFIMInstruments.Count > 0)
                        {
                            for (int i = 0; i < lstMCXSXFIMInstruments.Count; i++)
                            {
                                // Names are copied in list order exactly as given; duplicates are
                                // kept.
                                allowedExchInst = allowedExchInst + lstMCXSXFIMInstruments[i] + dollarDel;
                            }
                        }
                        if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                        allowedExchInst += pipeDel;
                    }
                }

                if (NCDEX == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "NCDEX" + colonDel;
                    if (NCDEX == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTFUT" + dollarDel;
                        allowedExchInst = allowedExchInst + "COMDTY" + dollarDel;
                        allowedExchInst += "SPOT";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (NSEL == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "NSEL" + colonDel;
                    if (NSEL == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "SPTCOM" + dollarDel;
                        allowedExchInst += "COM";
                    }
                    // The same optional auction instruments as in the MCX section, appended after
                    // "COM" when the setting is "ON".
                    if (ConfigManager.INTEGRATED_MANAGER_B2 == "ON")
                    {
                        allowedExchInst = allowedExchInst + dollarDel + "AUCBI" + dollarDel + "AUCSO" + dollarDel + "AUCTBI" + dollarDel + "AUCTSO";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                // The MSE section opens if any of its three flag/argument pairs holds; its
                // sub-lists follow in the order equities, currency, then F&O.
                if ((MSECDS == "ON" && bCurrencyDerv) || (MSECM == "ON" && bEquities) || (MSEFNO == "ON" && bFAO))
                {
                    allowedExchInst = allowedExchInst + "MSE" + colonDel;
                    if (MSECM == "ON" && bEquities)
                    {
                        allowedExchInst = allowedExchInst + "EQUITIES" + dollarDel;
                    }
                    if (MSECDS == "ON" && bCurrencyDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCUR" + dollarDel;
                        // FUTINT and OPTCUR each depend on their own configuration switch, while
                        // FUTIRF and CUR are always listed when the currency part is on. Example
                        // with both switches off and only currency enabled:
                        // "MSE:FUTCUR$FUTIRF$CUR".
                        if (ConfigManager.MCXSX_FUTINT_ACTIVE == "ON")
                        {
                            allowedExchInst = allowedExchInst + "FUTINT" + dollarDel;
                        }
                        allowedExchInst = allowedExchInst + "FUTIRF" + dollarDel;
                        if (ConfigManager.MCXSX_OPTCUR_ACTIVE == "ON")
                        {
                            allowedExchInst = allowedExchInst + "OPTCUR" + dollarDel;
                        }
                        allowedExchInst = allowedExchInst + "CUR" + dollarDel;
                    }
                    if (MSEFNO == "ON" && bFAO)
                    {
                        allowedExchInst = allowedExchInst + "FUTIDX" + dollarDel + "FUTSTK" + dollarDel + "OPTIDX" + dollarDel + "OPTSTK";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                // The inner test checks only the flag, which the outer test has already required
                // to be "ON", so all five currency instruments are listed whenever this section
                // opens.
                if (NSECDS == "ON" && bCurrencyDerv)
                {
                    allowedExchInst = allowedExchInst + "NSECDS" + colonDel;
                    if (NSECDS == "ON")
                    {
                        allowedExchInst = allowedExchInst + "FUTCUR" + dollarDel;
                        allowedExchInst = allowedExchInst + "FUTIRD" + dollarDel;
                        allowedExchInst = allowedExchInst + "FUTIRT" + dollarDel;
                        allowedExchInst = allowedExchInst + "FUTIRC" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTCUR" + dollarDel;
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (BSECOMM == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "BSECOMM" + colonDel;
                    if (BSECOMM == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTCOM" + dollarDel;
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (DSE == "ON" && bEquities)
                {
                    allowedExchInst = allowedExchInst + "DSE" + colonDel;
                    if (DSE == "ON" && bEquities) allowedExchInst = allowedExchInst + "EQUITIES" + dollarDel;
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                // The BFX section opens only when bCommodityDerv is true, so its currency and
                // index items can appear only in that case, even if bCurrencyDerv or bFAO is true
                // on its own.
                if (BFX == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "BFX" + colonDel;
                    if (BFX == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTCOM" + dollarDel;
                    }
                    if (BFX == "ON" && bCurrencyDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCUR" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTCUR" + dollarDel;
                    }
                    if (BFX == "ON" && bFAO)
                    {
                        allowedExchInst = allowedExchInst + "FUTIDX" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTIDX" + dollarDel;
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (DGCX == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "DGCX" + colonDel;
                    if (DGCX == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                        allowedExchInst += "OPTCOM";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (NSECOMM == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "NSECOMM" + colonDel;
                    if (NSECOMM == "ON" && bCommodityDerv)
                    {
                        allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTBLN" + dollarDel;
                        allowedExchInst = allowedExchInst + "OPTENR" + dollarDel;
                        allowedExchInst += "OPTCOM";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                // NSE-OTS depends on its flag alone: none of the instrument-class arguments is
                // consulted, so "NSE-OTS:EQUITIES" appears whenever the flag is "ON".
                if (NSEOTS == "ON")
                {
                    allowedExchInst = allowedExchInst + "NSE-OTS" + colonDel;
                    if (NSEOTS == "ON")
                    {
                        allowedExchInst += "EQUITIES";
                    }
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                // DFM and ADX each list only EQUITIES and require bEquities.
                if (DFM == "ON" && bEquities)
                {
                    allowedExchInst = allowedExchInst + "DFM" + colonDel;
                    allowedExchInst = allowedExchInst + "EQUITIES" + dollarDel;
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (ADX == "ON" && bEquities)
                {
                    allowedExchInst = allowedExchInst + "ADX" + colonDel;
                    allowedExchInst = allowedExchInst + "EQUITIES" + dollarDel;
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }
                if (ICEX == "ON" && bCommodityDerv)
                {
                    allowedExchInst = allowedExchInst + "ICEX" + colonDel;
                    allowedExchInst = allowedExchInst + "FUTCOM" + dollarDel;
                    allowedExchInst += "OPTCOM";
                    if (allowedExchInst.EndsWith(dollarDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                    allowedExchInst += pipeDel;
                }

                // Only the last "|" is removed; if no section opened, the result is an empty
                // string.
                if (allowedExchInst.EndsWith(pipeDel)) allowedExchInst = allowedExchInst.Substring(0, allowedExchInst.Length - 1);
                return allowedExchInst;
            }
            catch (Exception)
            {
                throw;
            }

        }

    

        /// <summary>
        /// Runs stp_CheckDuplicateRecord and returns its scalar result as an int. The arguments
        /// bind positionally with the market segment ahead of the token, which is the reverse of
        /// this method's own parameter order. Changing the argument list therefore changes which
        /// procedure parameter each value fills.
        /// </summary>
        public static int IsDuplicateRecord(string strODINConnection, string strParam1, string strOperator, string strParam2, string strUseValue, string strToken, string strMktSegId, string strDealerCode)
        {
            int intResult = 0;
            try
            {
                Database objODINDb = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // strUseValue must parse as a double in the current culture, or FormatException
                // propagates before the procedure runs.
                double dUseValue = Convert.ToDouble(strUseValue);
                object objResult = objODINDb.ExecuteScalar("stp_CheckDuplicateRecord", strParam1, strOperator, strParam2, dUseValue, strMktSegId, strToken, strDealerCode);
                // Convert.ToInt32 turns a null scalar (no rows) into 0 but throws
                // InvalidCastException on DBNull.
                intResult = Convert.ToInt32(objResult);
            }
            catch (Exception)
            {
                throw;
            }
            return intResult;
        }

        /// <summary>
        /// Follows the same pattern as IsDuplicateRecord against stp_CheckNesperDuplicateRecord.
        /// Here the predefined id, segment and token must also parse as Int32; otherwise
        /// FormatException or OverflowException propagates before the procedure is called.
        /// </summary>
        public static int IsDuplicateNesperRecord(string strODINConnection, string strPredefinedId, string strUseValue, string strToken, string strMktSegId, string strDealerCode)
        {
            int intResult = 0;
            try
            {
                Database objODINDb = DatabaseFactory.CreateDatabase(strODINConnection, true);
                double dUseValue = Convert.ToDouble(strUseValue);
                object objResult = objODINDb.ExecuteScalar("stp_CheckNesperDuplicateRecord", Convert.ToInt32(strPredefinedId), dUseValue, Convert.ToInt32(strMktSegId), Convert.ToInt32(strToken), strDealerCode);
                intResult = Convert.ToInt32(objResult);
            }
            catch (Exception)
            {
                throw;
            }
            return intResult;
        }
        /// <summary>
        /// Builds the per-segment order-type map in the form "segId:CODE=value$CODE=value|...",
        /// where segId is a MarketSegment value and most values are OrderTransMode numbers.
        /// Segments are emitted in a fixed order, each closed by "|", and the last "|" is trimmed.
        /// Example: only NSECM "ON" and NSECALLAUCTION2 not "ON" gives "&lt;NSECM
        /// id&gt;:RL=1$SL=3$CA=11".
        /// </summary>
        public static string ReturnOrderTypes(Dictionary<string, string> dcExchAllowed)
        {
            string allowedOrderTypes = string.Empty;
            try
            {
                string EqualsDel = "=";
                string pipeDel = "|";
                string colonDel = ":";
                string dollarDel = "$";
                string NSECM = dcExchAllowed[((int)ExchAllowedFlag.NSECM).ToString()];
                string NSEFNO = dcExchAllowed[((int)ExchAllowedFlag.NSEFO).ToString()];
                string BSECM = dcExchAllowed[((int)ExchAllowedFlag.BSECM).ToString()];
                string BSEFNO = dcExchAllowed[((int)ExchAllowedFlag.BSEFO).ToString()];
                string MCX = dcExchAllowed[((int)ExchAllowedFlag.MCX).ToString()];
                string NCDEX = dcExchAllowed[((int)ExchAllowedFlag.NCDEX).ToString()];
                string NSEL = dcExchAllowed[((int)ExchAllowedFlag.NSEL).ToString()];
                string MSECDS = dcExchAllowed[((int)ExchAllowedFlag.MSECDS).ToString()];
                string NSECDS = dcExchAllowed[((int)ExchAllowedFlag.NSECDS).ToString()];
                string MSECM = dcExchAllowed[((int)ExchAllowedFlag.MSECM).ToString()];
                string MSEFNO = dcExchAllowed[((int)ExchAllowedFlag.MSEFO).ToString()];
                string DSE = dcExchAllowed[((int)ExchAllowedFlag.DSE).ToString()];
                string BSECOMM = dcExchAllowed[((int)ExchAllowedFlag.BSECOMM).ToString()];
                string BFX = dcExchAllowed[((int)ExchAllowedFlag.BFX).ToString()];
                string DGCX = dcExchAllowed[((int)ExchAllowedFlag.DGCX).ToString()];
                string NSECOMM = dcExchAllowed[((int)ExchAllowedFlag.NSECOMM).ToString()];
                string NSEOTS = dcExchAllowed[((int)ExchAllowedFlag.NSEOTS).ToString()];
                string DFM = dcExchAllowed[((int)ExchAllowedFlag.DFM).ToString()];
                string ADX = dcExchAllowed[((int)ExchAllowedFlag.ADX).ToString()];
                string MSEFIM = dcExchAllowed[((int)ExchAllowedFlag.MSEFIM).ToString()];
                string ICEX = dcExchAllowed[((int)ExchAllowedFlag.ICEX).ToString()];
                string auctionCall2 = ConfigManager.NSECALLAUCTION2;
                // The NSECM entry is written when either NSE flag is on, so a login with only
                // NSEFO still gets the cash-segment entry with its call-auction codes, followed by
                // its own NSEFO entry below.
                if (NSECM == "ON" || NSEFNO == "ON")
                {
                    allowedOrderTypes = ((int)MarketSegment.NSECM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + dollarDel;
                    // CB=12 is added only when the setting is exactly "ON". Both branches end the
                    // entry with "|", so CA or CB is its last code.
                    if (auctionCall2 == "ON")
                    {
                        allowedOrderTypes = allowedOrderTypes + "CA" + EqualsDel + ((int)OrderTransMode.CallAuction).ToString() + dollarDel;
                        allowedOrderTypes = allowedOrderTypes + "CB" + EqualsDel + ((int)OrderTransMode.CallAuction2).ToString() + pipeDel;
                    }
                    else
                    {
                        allowedOrderTypes = allowedOrderTypes + "CA" + EqualsDel + ((int)OrderTransMode.CallAuction).ToString() + pipeDel;
                    }
                }

                // The NSEFO entry carries only RL and SL; call-auction codes appear only under the
                // NSECM segment id.
                if (NSEFNO == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSEFO) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (MSEFIM == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MSEFIM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                // As with NSE, the BSECM entry is written when either BSE flag is on, and BSEFO
                // then adds its own entry.
                if (BSECM == "ON" || BSEFNO == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.BSECM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (BSEFNO == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.BSEFO) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (MCX == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MCX) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    // MCX, NCDEX, NSEL, MSECDS, NSECDS, BFX, DGCX and NSECOMM each emit a second
                    // entry for a companion MarketSegment value with the same RL and SL codes.
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MCX2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (NCDEX == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NCDEX) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NCDEX2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (NSEL == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSEL) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSEL2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (MSECM == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MSECM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (MSEFNO == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MSEFO) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (MSECDS == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MSECDS) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.MSECDS2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (DSE == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.DSE) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (BSECOMM == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.BSECOMM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (NSECDS == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSECDS) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSECDS2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (BFX == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.BFX) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.BFX2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (DGCX == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.DGCX) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.DGCX2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (NSECOMM == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSECOMM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSECOMM2) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                // NSEOTS offers only the regular code.
                if (NSEOTS == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.NSEOTS) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + pipeDel;
                }
                // DFM and ADX use text values instead of codes, giving "<DFM id>:RL=Limit$RL
                // MKT=Market", and the second key contains a space. "Limit".ToString() returns the
                // same text.
                if (DFM == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.DFM) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + "Limit".ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "RL MKT" + EqualsDel + "Market".ToString() + pipeDel;
                }
                if (ADX == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.ADX) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + "Limit".ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "RL MKT" + EqualsDel + "Market".ToString() + pipeDel;
                }
                if (ICEX == "ON")
                {
                    allowedOrderTypes = allowedOrderTypes + ((int)MarketSegment.ICEX) + colonDel;
                    allowedOrderTypes = allowedOrderTypes + "RL" + EqualsDel + ((int)OrderTransMode.Regular).ToString() + dollarDel;
                    allowedOrderTypes = allowedOrderTypes + "SL" + EqualsDel + ((int)OrderTransMode.Stoploss).ToString() + pipeDel;
                }
                if (allowedOrderTypes.EndsWith(pipeDel)) allowedOrderTypes = allowedOrderTypes.Substring(0, allowedOrderTypes.Length - 1);
                return allowedOrderTypes;
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns a two-column (Value, Text) table of order modes. It starts with a "0"/"ALL" row,
        /// then RL "1", SL "3", CA "11", and CB "12" only when NSECALLAUCTION2 is "ON". Unlike
        /// ReturnOrderTypes it reads no permission flags, and it rereads the setting on every call.
        /// </summary>
        public static DataTable ReturnOrderTypeDT()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Value", typeof(string));
            dt.Columns.Add("Text", typeof(string));
            dt.Rows.Add("0", "ALL");
            dt.Rows.Add(((int)OrderTransMode.Regular).ToString(), "RL");
            dt.Rows.Add(((int)OrderTransMode.Stoploss).ToString(), "SL");
            dt.Rows.Add(((int)OrderTransMode.CallAuction).ToString(), "CA");
            string auctionCall2 = ConfigManager.NSECALLAUCTION2;
            if (auctionCall2 == "ON") dt.Rows.Add(((int)OrderTransMode.CallAuction2).ToString(), "CB");
            return dt;
        }

        /// <summary>
        /// Lists the exchanges shown for auction status as SegmentId/Exchange rows. SegmentId is
        /// the ExchAllowedFlag value (for example "1" for NSE, "16" for MCX), not a MarketSegment
        /// id. Every exception is swallowed, and all keys are read before the first row is added,
        /// so a missing key yields an empty table that still has both columns.
        /// </summary>
        public static DataTable AllowedExchForAuctionStatus(Dictionary<string, string> dcExchAllowed)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("SegmentId", typeof(string));
            dt.Columns.Add("Exchange", typeof(string));
            try
            {
                string dollarDel = "$"; string pipeDel = "|"; string colonDel = ":";
                string NSECM = dcExchAllowed[((int)ExchAllowedFlag.NSECM).ToString()];
                string NSEFNO = dcExchAllowed[((int)ExchAllowedFlag.NSEFO).ToString()];
                string BSECM = dcExchAllowed[((int)ExchAllowedFlag.BSECM).ToString()];
                string BSEFO = dcExchAllowed[((int)ExchAllowedFlag.BSEFO).ToString()];
                string MCX = dcExchAllowed[((int)ExchAllowedFlag.MCX).ToString()];
                string NCDEX = dcExchAllowed[((int)ExchAllowedFlag.NCDEX).ToString()];
                string NSEL = dcExchAllowed[((int)ExchAllowedFlag.NSEL).ToString()];
                string MSECDS = dcExchAllowed[((int)ExchAllowedFlag.MSECDS).ToString()];
                string NSECDS = dcExchAllowed[((int)ExchAllowedFlag.NSECDS).ToString()];
                string MSECM = dcExchAllowed[((int)ExchAllowedFlag.MSECM).ToString()];
                string MSEFNO = dcExchAllowed[((int)ExchAllowedFlag.MSEFO).ToString()];
                string DSE = dcExchAllowed[((int)ExchAllowedFlag.DSE).ToString()];
                string BSECOMM = dcExchAllowed[((int)ExchAllowedFlag.BSECOMM).ToString()];
                string BFX = dcExchAllowed[((int)ExchAllowedFlag.BFX).ToString()];
                string DGCX = dcExchAllowed[((int)ExchAllowedFlag.DGCX).ToString()];
                string NSECOMM = dcExchAllowed[((int)ExchAllowedFlag.NSECOMM).ToString()];
                string DFM = dcExchAllowed[((int)ExchAllowedFlag.DFM).ToString()];
                string ADX = dcExchAllowed[((int)ExchAllowedFlag.ADX).ToString()];
                string ICEX = dcExchAllowed[((int)ExchAllowedFlag.ICEX).ToString()];
                // NSE appears if either NSE flag is on; at most these nine exchanges can appear,
                // in this order.
                if (NSECM == "ON" || NSEFNO == "ON") dt.Rows.Add(((int)ExchAllowedFlag.NSECM).ToString(), "NSE");
                if (MCX == "ON") dt.Rows.Add(((int)ExchAllowedFlag.MCX).ToString(), "MCX");
                if (BFX == "ON") dt.Rows.Add(((int)ExchAllowedFlag.BFX).ToString(), "BFX");
                if (DGCX == "ON") dt.Rows.Add(((int)ExchAllowedFlag.DGCX).ToString(), "DGCX");
                if (NSECOMM == "ON") dt.Rows.Add(((int)ExchAllowedFlag.NSECOMM).ToString(), "NSECOMM");
                if (NSEL == "ON") dt.Rows.Add(((int)ExchAllowedFlag.NSEL).ToString(), "NSEL");
                if (DFM == "ON") dt.Rows.Add(((int)ExchAllowedFlag.DFM).ToString(), "DFM");
                if (ADX == "ON") dt.Rows.Add(((int)ExchAllowedFlag.ADX).ToString(), "ADX");
                if (ICEX == "ON") dt.Rows.Add(((int)ExchAllowedFlag.ICEX).ToString(), "ICEX");
            }
            catch (Exception)
            {
            }
            return dt;
        }
        /// <summary>
        /// Returns the procedure's DataSet for the segment, or the empty DataSet created above,
        /// with no tables, if anything throws; callers should check Tables.Count before indexing.
        /// </summary>
        public static DataSet GetAuctionStatus(string strOdinFeedConnection, int intMktSegID)
        {
            DataSet dsAuctionStatus = new DataSet();
            try
            {
                Database objODINDb = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
                dsAuctionStatus = objODINDb.ExecuteDataSet("stp_GetAuctionStatus", intMktSegID);
            }
            catch (Exception)
            {
            }
            return dsAuctionStatus;
        }

        /// <summary>
        /// Flattens every auction-session row into "key=segId,EXCH,Label,sessionId,status" entries
        /// joined by "|". Incoming segment ids are compared as text against the ExchAllowedFlag
        /// values "1", "16" and "256", while the ids written out are MarketSegment values. Rows for
        /// any other segment are skipped. Exceptions are swallowed, so a failure part-way returns
        /// the entries built so far, still ending in "|".
        /// </summary>
        public static string GetAllAuctionStatus(string strOdinFeedConnection)
        {
            DataSet dsAllAuctionStatus = new DataSet();
            string strAllAuctionStatus = string.Empty;
            try
            {
                Database objODINDb = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
                dsAllAuctionStatus = objODINDb.ExecuteDataSet("stp_GetAllAuctionStatus");
                string nMarketSegmentId = string.Empty;
                string nSessionType = string.Empty;
                string nMarketStatus = string.Empty;
                string sessionID = string.Empty;
                if (dsAllAuctionStatus.Tables.Count > 0)
                {
                    if (dsAllAuctionStatus.Tables[0].Rows.Count > 0)
                    {
                        DataTable dt = dsAllAuctionStatus.Tables[0];
                        foreach (DataRow dr in dt.Rows)
                        {
                            nMarketSegmentId = dr["nMarketSegmentId"].ToString();
                            nSessionType = dr["nSessionType"].ToString();
                            nMarketStatus = dr["nMarketStatus"].ToString();
                            // Only the exact text "1" means Open; any other value, including null
                            // or empty, becomes "Close".
                            if (nMarketStatus == "1") nMarketStatus = "Open";
                            else nMarketStatus = "Close";
                            sessionID = dr["nSessionId"].ToString();

                            if (nMarketSegmentId == ((int)ExchAllowedFlag.NSECM).ToString())
                            {
                                // For NSE, session id "6" gets the key suffix "#6" and the label
                                // "Call Auction 2", and any other session id gets a bare "#" key
                                // and the label "Call Auction", so each NSE row adds exactly one
                                // entry. Example: session "3", status "1" gives "<NSECM
                                // id>#=<NSECM id>,NSE,Call Auction,3,Open".
                                if(sessionID!="6")
                                strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.NSECM).ToString() + "#" + "=" + ((int)MarketSegment.NSECM).ToString() + "," + "NSE,Call Auction," + sessionID + "," + nMarketStatus + "|";
                                if (sessionID == "6")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.NSECM).ToString() + "#6" + "=" + ((int)MarketSegment.NSECM).ToString() + "," + "NSE,Call Auction 2," + sessionID + "," + nMarketStatus + "|";
                            }
                            else if (nMarketSegmentId == ((int)ExchAllowedFlag.MCX).ToString())
                            {
                                // MCX and NSEL rows are keyed by nSessionType instead of session
                                // id. Types "8" to "11" map to the four auction labels with key
                                // suffixes "#8" to "#11", and any other type adds nothing for that
                                // row.
                                if (nSessionType == "8")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.MCX).ToString() + "#8" + "=" + ((int)MarketSegment.MCX).ToString() + "," + "MCX,Auction Buy In," + sessionID + "," + nMarketStatus + "|";
                                if (nSessionType == "9")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.MCX).ToString() + "#9" + "=" + ((int)MarketSegment.MCX).ToString() + "," + "MCX,Auction Sell Out," + sessionID + "," + nMarketStatus + "|";
                                if (nSessionType == "10")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.MCX).ToString() + "#10" + "=" + ((int)MarketSegment.MCX).ToString() + "," + "MCX,Auction Trading Buy In," + sessionID + "," + nMarketStatus + "|";
                                if (nSessionType == "11")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.MCX).ToString() + "#11" + "=" + ((int)MarketSegment.MCX).ToString() + "," + "MCX,Auction Trading Sell out," + sessionID + "," + nMarketStatus + "|";
                            }
                            else if (nMarketSegmentId == ((int)ExchAllowedFlag.NSEL).ToString())
                            {
                                if (nSessionType == "8")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.NSEL).ToString() + "#8" + "=" + ((int)MarketSegment.NSEL).ToString() + "," + "NSEL,Auction Buy In," + sessionID + "," + nMarketStatus + "|";
                                if (nSessionType == "9")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.NSEL).ToString() + "#9" + "=" + ((int)MarketSegment.NSEL).ToString() + "," + "NSEL,Auction Sell Out," + sessionID + "," + nMarketStatus + "|";
                                if (nSessionType == "10")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.NSEL).ToString() + "#10" + "=" + ((int)MarketSegment.NSEL).ToString() + "," + "NSEL,Auction Trading Buy In," + sessionID + "," + nMarketStatus + "|";
                                if (nSessionType == "11")
                                    strAllAuctionStatus = strAllAuctionStatus + ((int)MarketSegment.NSEL).ToString() + "#11" + "=" + ((int)MarketSegment.NSEL).ToString() + "," + "NSEL,Auction Trading Sell out," + sessionID + "," + nMarketStatus + "|";
                            }
                        }
                    }
                }
                // Removes the last "|"; if no row matched, the string stays empty.
                if (strAllAuctionStatus.EndsWith("|")) strAllAuctionStatus = strAllAuctionStatus.Substring(0, strAllAuctionStatus.Length - 1);
            }
            catch (Exception)
            {
            }
            return strAllAuctionStatus;
        }
        
    }
}
