/*
 * Builds delimited strings that tell a client which exchanges and instrument types a user may see,
 * and rewrites a product-type list into an ordered segment for one exchange. The two public
 * builders look up ON/OFF flags in dcExchAllowed, keyed by the decimal text of a CInstrumentType
 * value. Each flag is combined with the caller's segment booleans, and a passing block appends a
 * segment of the form EXCHANGE:INST$INST, with segments joined by "|". The mobile builder emits
 * finer instrument codes and also checks ConfigManager switches, while the market-enquiry builder
 * mostly emits FUTURES and OPTIONS. The private database-layer helpers split a "$"-separated
 * product-type string, reorder its items by the product types recorded for an exchange (from a
 * cached mapping table or a stored procedure), and prefix the result with an exchange id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using FT.Constant;
using DaldeRel;

namespace IxtaRix
{
    public static partial class CommonMethods
    {
        /// <summary>
        /// Returns the allowed-instrument string for mobile clients. The four booleans pick which
        /// market segments the caller wants; an exchange appears only when its dictionary flag
        /// equals Constants.C_ON and a matching boolean is true. Blocks run in a fixed order, so
        /// segments always come out in that order, e.g. NSE, BSE, MCX, MSE-FIM, NCDEX, NSEL and so
        /// on. lstMSXFIMInstruments and bDebt matter only for the MSE-FIM segment. The result has
        /// no trailing "|", and it is empty when no block qualifies.
        /// </summary>
        public static string AllowedExchInstForMobile(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, Dictionary<string, string> dcExchAllowed
         , List<string> lstMSXFIMInstruments = null, bool bDebt = false)
        {

            // Every block appends to this accumulator, except the NSE block, which starts it with
            // a plain assignment. If no block runs, the final trim has nothing to remove and an
            // empty string is returned.
            string strReturnValue = string.Empty;
            // The catch only rethrows, so any exception reaches the caller unchanged. A missing
            // dictionary key raises a KeyNotFoundException from the indexer.
            try
            {
                // "$" separates instruments inside a segment, "|" separates exchange segments, and
                // ":" follows the exchange name. A full result therefore looks like
                // NSE:A$B|MCX:C$D.
                string sADel = "$";
                string sMDel = "|";
                string sIDel = ":";
                string sNSELimitter;
                string sNSEStatus;
                string sBSELimitter;
                string sBSEStatus;

                // When the NSE switch is the literal "OFF", both NSE flags are forced off and the
                // dictionary is not read for them. In that case the EQUITIES and FUTURES keys need
                // not exist. Any other switch value reads both flags from the dictionary.
                if (DaldeRel.ConfigManager.LBS_NSE_ON == "OFF")
                {
                    sNSEStatus = "OFF";
                    sNSELimitter = "OFF";
                }
                else
                {
                    // The EQUITIES key holds the NSE cash flag and the FUTURES key holds the NSE
                    // derivatives flag. They are compared later against Constants.C_ON with a
                    // case-sensitive ordinal ==.
                    sNSEStatus = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.EQUITIES)];
                    sNSELimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.FUTURES)];
                }
                // Works the same way as the NSE switch. The literal "OFF" disables BSE without
                // touching the BSEEQUITIES and BSEFUTURES keys.
                if (DaldeRel.ConfigManager.LBS_BSE_ON == "OFF")
                {
                    sBSELimitter = "OFF";
                    sBSEStatus = "OFF";
                }
                else
                {
                    sBSEStatus = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSEEQUITIES)];
                    sBSELimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSEFUTURES)];
                }
                // These lookups run on every call, whatever the booleans are, so dcExchAllowed
                // must contain every one of these keys or the method throws. Each value is only
                // ever compared with Constants.C_ON.
                string sMCXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.COMMODITY)];
                string sNCDEXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NCDEX)];
                string sNSXLimited = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.CASH_NSX)];
                string sMCXSXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.MCXSK)];
                string sBFXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BFX)];
                string sUSEXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.USEX)];
                string sNSE_CDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSECDS)];
                string sDGCX_CURLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.DGCX)];
                string sNSELCXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSELCX)];
                string sBFXCURLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSECOMM)];
                string sNCOMLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSE_COMM)];
                string sNSECOMMLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSECOMM)];
                string sMSXFIMLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.MSE_FIM)];
                string sDFM_CDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.DFM)];
                string sADX_CDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.ADX)];
                string sICEX_CURLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.ICEX)];




                // NSE appears if its cash flag is ON and equities were requested, or if its
                // derivatives flag is ON and F&O was requested.
                if ((sNSEStatus == Constants.C_ON && bEquities) || (sNSELimitter == Constants.C_ON && bFAO))
                {
                    // This is an assignment rather than an append because NSE is the first
                    // possible segment and the accumulator is still empty here.
                    strReturnValue = Constants.C_NSE + sIDel;

                    // EQUITIES is added when bEquities is set and either NSE flag is ON. With only
                    // the FUTURES flag ON and both booleans true, the segment still lists
                    // EQUITIES.
                    if ((sNSEStatus == Constants.C_ON || sNSELimitter == Constants.C_ON) && bEquities)
                        strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    // The F&O list ends without a "$", so the trim below only acts when EQUITIES$
                    // was the last item added. Example with both booleans true and both flags ON:
                    // C_NSE:EQUITIES$FUTIDX$FUTIVX$FUTSTK$OPTIDX$OPTSTK|.
                    if (sNSELimitter == Constants.C_ON && bFAO)
                        strReturnValue = strReturnValue + (Constants.FUTIDX + sADel + Constants.FUTIVX + sADel + Constants.FUTSTK + sADel + Constants.OPTIDX + sADel + Constants.OPTSTK);
                    // Removes exactly one trailing "$" so the segment does not end in an empty
                    // item before "|" is appended.
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);

                    // Each segment ends with "|", and the surplus "|" after the last segment is
                    // removed just before returning.
                    strReturnValue = strReturnValue + sMDel;
                }

                // for BSE
                if ((sBSEStatus == Constants.C_ON && bEquities) || (sBSELimitter == Constants.C_ON && bFAO))
                {
                    // Appends rather than assigns, because NSE may already be present. If it is
                    // not, this concatenates onto an empty string. The BSE F&O list has no FUTIVX
                    // item, unlike NSE.
                    strReturnValue = strReturnValue + Constants.C_BSE + sIDel;

                    if ((sBSEStatus == Constants.C_ON || sBSELimitter == Constants.C_ON) && bEquities)
                        strReturnValue = strReturnValue + // for bse
                            Constants.EQUITIES + sADel;
                    if (sBSELimitter == Constants.C_ON && bFAO)
                        strReturnValue = strReturnValue + (Constants.FUTIDX + sADel + Constants.FUTSTK + sADel + Constants.OPTIDX + sADel + Constants.OPTSTK);
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for commodity
                if (sMCXLimitter == Constants.C_ON && bCommodityDerv)
                {
                    // The MCX segment lists FUTCOM and then SPOT. SPOT carries no "$", so auction
                    // items that may follow need their own leading "$".
                    strReturnValue = strReturnValue + Constants.C_MCX + sIDel;

                    if (sMCXLimitter == Constants.C_ON && bCommodityDerv)
                        strReturnValue = strReturnValue + (Constants.FUTCOM + sADel);
                    strReturnValue += Constants.SPOT;
                    // This compares against the literal "ON", not Constants.C_ON. When it is on,
                    // four auction codes are appended, each preceded by "$", e.g.
                    // ...$SPOT$AUCBI$AUCSO$AUCTBI$AUCTSO.
                    if (DaldeRel.ConfigManager.INTEGRATED_MANAGER_B2 == "ON")
                    {
                        strReturnValue = strReturnValue + (sADel + Constants.AUCBI + sADel + Constants.AUCSO + sADel + Constants.AUCTBI + sADel + Constants.AUCTSO);
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for MSX-Debt
                if (sMSXFIMLimitter == Constants.C_ON && bDebt)
                {
                    // The MSE-FIM label is a literal here, not a Constants value. The segment is
                    // gated on bDebt rather than on any of the four segment booleans.
                    strReturnValue = strReturnValue + "MSE-FIM" + sIDel;
                    // Items are copied in list order, each followed by "$". A null or empty list
                    // leaves the segment as "MSE-FIM:" followed directly by "|", with no
                    // instruments.
                    if (lstMSXFIMInstruments != null && lstMSXFIMInstruments.Count > 0)
                    {
                        for (int i = 0; i < lstMSXFIMInstruments.Count; i++)
                        {
                            strReturnValue = strReturnValue + lstMSXFIMInstruments[i] + sADel;
                        }
                    }
                    // Drops the "$" left by the last list item. With the list ["X","Y"] the
                    // segment becomes MSE-FIM:X$Y|.
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for commodity
                if (sNCDEXLimitter == Constants.C_ON && bCommodityDerv)
                {
                    // NCDEX lists FUTCOM, COMDTY and SPOT in that order, and SPOT is appended
                    // without a delimiter.
                    strReturnValue = strReturnValue + Constants.C_NCDEX + sIDel;

                    if (sNCDEXLimitter == Constants.C_ON && bCommodityDerv)
                        strReturnValue = strReturnValue + (Constants.FUTCOM + sADel);
                    strReturnValue = strReturnValue + (Constants.COMDTY + sADel);
                    strReturnValue += Constants.SPOT;

                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                if (sNSELCXLimitter == Constants.C_ON && bCommodityDerv)
                {
                    // The NSEL label is a literal. The segment always holds SPTCOM followed by
                    // COM, plus the four auction codes when INTEGRATED_MANAGER_B2 is "ON".
                    strReturnValue = strReturnValue + "NSEL" + sIDel;

                    if (sNSELCXLimitter == Constants.C_ON && bCommodityDerv)
                        strReturnValue = strReturnValue + (Constants.SPTCOM + sADel);
                    strReturnValue += Constants.COM;
                    if (DaldeRel.ConfigManager.INTEGRATED_MANAGER_B2 == "ON")
                    {
                        strReturnValue = strReturnValue + (sADel + Constants.AUCBI + sADel + Constants.AUCSO + sADel + Constants.AUCTBI + sADel + Constants.AUCTSO);
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for MCX-II
                if ((sMCXSXLimitter == Constants.C_ON && bCurrencyDerv) || (sNSXLimited == Constants.C_ON && bEquities) || (sUSEXLimitter == Constants.C_ON && bFAO))
                {

                    // One MSE segment combines three flags. The CASH_NSX flag with bEquities adds
                    // EQUITIES, the MCXSK flag with bCurrencyDerv adds currency items, and the
                    // USEX flag with bFAO adds index and stock F&O. Any one of them is enough to
                    // open the segment.
                    strReturnValue = strReturnValue + Constants.C_MSE + sIDel;
                    if ((sNSXLimited == Constants.C_ON) && bEquities)
                    {
                        strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    }
                    if (sMCXSXLimitter == Constants.C_ON && bCurrencyDerv)
                    {
                        // The currency items come out in a fixed order: FUTCUR, FUTINT (only when
                        // its switch is ON), FUTIRF, OPTCUR (only when its switch is ON), then
                        // CUR. Each one is followed by "$".
                        strReturnValue = strReturnValue + Constants.FUTCUR + sADel;

                        // This switch and the OPTCUR switch below are compared with
                        // Constants.C_ON. Any other value leaves that item out.
                        if (DaldeRel.ConfigManager.MCXSX_FUTINT_ACTIVE == Constants.C_ON)
                        {
                            strReturnValue = strReturnValue + Constants.FUTINT + sADel;
                        }

                        strReturnValue += Constants.FUTIRF + sADel;

                        if (DaldeRel.ConfigManager.MCXSX_OPTCUR_ACTIVE == Constants.C_ON)
                        {
                            strReturnValue = strReturnValue + Constants.OPTCUR + sADel;
                        }

                        strReturnValue += Constants.CUR + sADel;
                    }
                    if (sUSEXLimitter == Constants.C_ON && bFAO)
                    {
                        // If the currency part ran before this, its trailing "$" joins onto
                        // FUTIDX, so the items stay correctly separated.
                        strReturnValue += Constants.FUTIDX + sADel + Constants.FUTSTK + sADel + Constants.OPTIDX + sADel + Constants.OPTSTK;
                    }
                    // The trim matters when the last part added was EQUITIES$ or CUR$. After the
                    // USEX list there is no trailing "$" to remove.
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for NSE_CDS
                if (sNSE_CDSLimitter == Constants.C_ON && bCurrencyDerv)
                {
                    // The NSECDS label is a literal. The outer condition already requires the flag
                    // to be ON, so all ten currency and interest-rate codes are always listed
                    // here, ending in UNDIRT with no delimiter.
                    strReturnValue = strReturnValue + "NSECDS" + sIDel;
                    if (sNSE_CDSLimitter == Constants.C_ON)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCUR + sADel;
                        strReturnValue = strReturnValue + Constants.FUTIRD + sADel;
                        strReturnValue = strReturnValue + Constants.FUTIRT + sADel;
                        strReturnValue = strReturnValue + Constants.FUTIRC + sADel;
                        strReturnValue = strReturnValue + Constants.OPTCUR + sADel;
                        strReturnValue = strReturnValue + Constants.INDEX + sADel;
                        strReturnValue = strReturnValue + Constants.UNDCUR + sADel;
                        strReturnValue = strReturnValue + Constants.UNDIRC + sADel;
                        strReturnValue = strReturnValue + Constants.UNDIRD + sADel;
                        strReturnValue += Constants.UNDIRT;

                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                // The BSECOMM dictionary key feeds the segment labelled C_BSECOMM, which lists
                // FUTCOM and OPTCOM.
                if (sBFXCURLimitter == Constants.C_ON && bCommodityDerv)
                {
                    strReturnValue = strReturnValue + Constants.C_BSECOMM + sIDel;
                    if (sBFXCURLimitter == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.OPTCOM + sADel;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for NCOMM
                if (sNCOMLimitter == Constants.C_ON && bEquities)
                {
                    // The BSE_COMM dictionary key feeds the segment labelled C_DSE. It is gated on
                    // bEquities, not on bCommodityDerv, and lists only EQUITIES.
                    strReturnValue = strReturnValue + Constants.C_DSE + sIDel;
                    if (sNCOMLimitter == Constants.C_ON && bEquities)
                        strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                //for BFX 
                if (sBFXLimitter == Constants.C_ON && bCommodityDerv)
                {
                    // The BFX block is entered only when bCommodityDerv is true. Its currency and
                    // F&O additions below therefore appear only when bCommodityDerv is also set.
                    strReturnValue = strReturnValue + Constants.C_BFX + sIDel;

                    if (sBFXLimitter == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.OPTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.SPOT + sADel;
                    }
                    // With all three booleans true the segment reads
                    // C_BFX:FUTCOM$OPTCOM$SPOT$FUTCUR$OPTCUR$FUTIDX$OPTIDX, after the trailing "$"
                    // is trimmed.
                    if (sBFXLimitter == Constants.C_ON && bCurrencyDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCUR + sADel;
                        strReturnValue = strReturnValue + Constants.OPTCUR + sADel;
                    }
                    if (sBFXLimitter == Constants.C_ON && bFAO)
                    {
                        strReturnValue = strReturnValue + Constants.FUTIDX + sADel;
                        strReturnValue = strReturnValue + Constants.OPTIDX + sADel;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for DGCX
                if (sDGCX_CURLimitter == Constants.C_ON && bCommodityDerv)
                {
                    // The DGCX segment lists FUTCOM and OPTCOM when its flag is ON and commodity
                    // derivatives were requested.
                    strReturnValue = strReturnValue + Constants.C_DGCX + sIDel;

                    if (sDGCX_CURLimitter == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue += Constants.OPTCOM;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for NSECOMM
                if (sNSECOMMLimitter == Constants.C_ON && bCommodityDerv)
                {
                    // The NSECOMM segment lists FUTCOM, OPTBLN, OPTENR and OPTCOM in that order.
                    strReturnValue = strReturnValue + Constants.C_NSECOMM + sIDel;

                    if (sNSECOMMLimitter == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.OPTBLN + sADel;
                        strReturnValue = strReturnValue + Constants.OPTENR + sADel;
                        strReturnValue += Constants.OPTCOM;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                // DFM and ADX each give a single-item EQUITIES segment when equities were
                // requested. The trim then removes the "$" added just before it.
                if (sDFM_CDSLimitter == Constants.C_ON && bEquities)
                {
                    strReturnValue = strReturnValue + Constants.C_DFM + sIDel;
                    strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                if (sADX_CDSLimitter == Constants.C_ON && bEquities)
                {
                    strReturnValue = strReturnValue + Constants.C_ADX + sIDel;
                    strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                // ICEX is the last possible segment. It lists FUTCOM and OPTCOM under the C_ICEX
                // label.
                if (sICEX_CURLimitter == Constants.C_ON && bCommodityDerv)
                {
                    strReturnValue = strReturnValue + Constants.C_ICEX + sIDel;
                    strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                    strReturnValue += Constants.OPTCOM;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                // Removes the single "|" left after the last segment. An empty result stays empty
                // because EndsWith fails.
                if (strReturnValue.EndsWith((sMDel)))
                    strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                return strReturnValue;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns the allowed-instrument string for market enquiry, using the same delimiters and
        /// block-by-block appending as the mobile builder. Most segments list broad FUTURES/OPTIONS
        /// instead of detailed codes. The order differs from the mobile builder: MSE-FIM comes
        /// after NSECOMM, and BSECDS and NSE-OTS segments appear here. No LBS switch is consulted,
        /// so every key read below must be present.
        /// </summary>
        public static string AllowedInstForMktEnq(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, Dictionary<string, string> dcExchAllowed
          , List<string> lstMSXFIMInstruments = null, bool bDebt = false)
        {
            string strReturnValue = string.Empty;
            try
            {
                string sADel = "$";
                string sMDel = "|";
                string sIDel = ":";
                // All flags are read straight from the dictionary on every call. The NSEOTS and
                // BSECDS keys are required here as well.
                string sNSELimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.EQUITIES)];
                string sNSEFAOLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.FUTURES)];
                string sNSEOTSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSEOTS)];
                string sBSEOTSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSEFUTURES)];
                string sBSELimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSEEQUITIES)];
                string sMCXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.COMMODITY)];
                string sNCDEXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NCDEX)];
                string sNSXLimited = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.CASH_NSX)];
                string sMCXSXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.MCXSK)];
                string sBSECDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSECDS)];
                string sNSECDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSECDS)];
                string sBFXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BFX)];
                string sDGCXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.DGCX)];
                string sNSELCXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSELCX)];
                string sUSEXLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.USEX)];
                string sDSELimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSE_COMM)];
                string sBFXCDLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.BSECOMM)];
                string sNSECOMMLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.NSECOMM)];
                string sMSXFIMLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.MSE_FIM)];
                string sDFM_CDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.DFM)];
                string sADX_CDSLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.ADX)];
                string sICEX_CURLimitter = dcExchAllowed[Convert.ToString((int)Constants.CInstrumentType.ICEX)];


                // for NSE
                if (Convert.ToString(sNSELimitter) == Constants.C_ON && bEquities || Convert.ToString(sNSEFAOLimitter) == Constants.C_ON && bFAO)
                {
                    // NSE opens the result with an assignment, e.g.
                    // C_NSE:EQUITIES$FUTURES$OPTIONS| when both flags are ON and both booleans are
                    // true.
                    strReturnValue = Constants.C_NSE + sIDel;

                    if ((Convert.ToString(sNSELimitter) == Constants.C_ON || Convert.ToString(sNSEFAOLimitter) == Constants.C_ON) && bEquities)
                        strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (Convert.ToString(sNSEFAOLimitter) == Constants.C_ON && bFAO)
                        strReturnValue += Constants.FUTURES + sADel + Constants.OPTIONS;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);

                    strReturnValue = strReturnValue + sMDel;
                }

                // for BSE
                if (Convert.ToString(sBSELimitter) == Constants.C_ON && bEquities || Convert.ToString(sBSEOTSLimitter) == Constants.C_ON && bFAO)
                {
                    // For BSE, the BSEFUTURES flag, held in sBSEOTSLimitter, gates the
                    // FUTURES$OPTIONS part and also lets EQUITIES through when bEquities is set.
                    strReturnValue = strReturnValue + Constants.C_BSE + sIDel;

                    if ((Convert.ToString(sBSELimitter) == Constants.C_ON || Convert.ToString(sBSEOTSLimitter) == Constants.C_ON) && bEquities)
                        strReturnValue = strReturnValue + // for bse
                                        Constants.EQUITIES + sADel;
                    if (Convert.ToString(sBSEOTSLimitter) == Constants.C_ON && bFAO)
                        strReturnValue += Constants.FUTURES + sADel + Constants.OPTIONS;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                //for commodity
                if (Convert.ToString(sMCXLimitter) == Constants.C_ON && bCommodityDerv)
                {
                    // For market enquiry, MCX lists FUTCOM, OPTFUT and OPTCOM, with no SPOT and no
                    // auction codes.
                    strReturnValue = strReturnValue + Constants.C_MCX + sIDel;

                    if (Convert.ToString(sMCXLimitter) == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.OPTFUT + sADel;
                        strReturnValue += Constants.OPTCOM;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                //for commodity
                if (Convert.ToString(sNCDEXLimitter) == Constants.C_ON && bCommodityDerv)
                {

                    // NCDEX lists FUTCOM and OPTFUT only.
                    strReturnValue = strReturnValue + Constants.C_NCDEX + sIDel;

                    if (Convert.ToString(sNCDEXLimitter) == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue += Constants.OPTFUT;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                if (Convert.ToString(sNSELCXLimitter) == Constants.C_ON && bCommodityDerv)
                {
                    // The NSEL segment holds the single item SPTCOM, so the trim below never finds
                    // a "$" to remove.
                    strReturnValue = strReturnValue + "NSEL" + sIDel;

                    if (Convert.ToString(sNSELCXLimitter) == Constants.C_ON && bCommodityDerv)
                        strReturnValue += Constants.SPTCOM;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                //for MCX-II
                if ((Convert.ToString(sMCXSXLimitter) == Constants.C_ON && bCurrencyDerv) || (Convert.ToString(sNSXLimited) == Constants.C_ON && bEquities) || (Convert.ToString(sUSEXLimitter) == Constants.C_ON && bFAO))
                {
                    // Combines the same three flags as the mobile MSE segment. Here the currency
                    // part is FUTCUR plus OPTCUR when its switch is ON, and USEX adds
                    // FUTURES$OPTIONS.
                    strReturnValue = strReturnValue + Constants.C_MSE + sIDel;

                    if ((Convert.ToString(sNSXLimited) == Constants.C_ON) && bEquities)
                        strReturnValue = strReturnValue + Constants.EQUITIES + sADel;

                    if (Convert.ToString(sMCXSXLimitter) == Constants.C_ON && bCurrencyDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCUR + sADel;
                        if (DaldeRel.ConfigManager.MCXSX_OPTCUR_ACTIVE == Constants.C_ON)
                            strReturnValue = strReturnValue + Constants.OPTCUR + sADel;
                    }

                    if (Convert.ToString(sUSEXLimitter) == Constants.C_ON && bFAO)
                        strReturnValue += Constants.FUTURES + sADel + Constants.OPTIONS;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                //for NSE_CDS
                if (Convert.ToString(sNSECDSLimitter) == Constants.C_ON && bCurrencyDerv)
                {
                    // Both the NSECDS and BSECDS segments list only FUTURES$OPTIONS once their
                    // flag and bCurrencyDerv allow them.
                    strReturnValue = strReturnValue + "NSECDS" + sIDel;

                    if (Convert.ToString(sNSECDSLimitter) == Constants.C_ON)
                    {
                        strReturnValue = strReturnValue + Constants.FUTURES + sADel;
                        strReturnValue += Constants.OPTIONS;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                //for BSE_CDS
                if (Convert.ToString(sBSECDSLimitter) == Constants.C_ON && bCurrencyDerv)
                {
                    strReturnValue = strReturnValue + "BSECDS" + sIDel;

                    if (Convert.ToString(sBSECDSLimitter) == Constants.C_ON)
                    {
                        strReturnValue = strReturnValue + Constants.FUTURES + sADel;
                        strReturnValue += Constants.OPTIONS;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                if (Convert.ToString(sDSELimitter) == Constants.C_ON && bEquities)
                {
                    // The BSE_COMM key again feeds the C_DSE label, and it is gated on bEquities.
                    strReturnValue = strReturnValue + Constants.C_DSE + sIDel;

                    if (Convert.ToString(sDSELimitter) == Constants.C_ON && bEquities)
                        strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                if (Convert.ToString(sBFXCDLimitter) == Constants.C_ON && bCommodityDerv)
                {
                    // The BSECOMM key feeds the C_BSECOMM segment with FUTCOM and OPTCOM.
                    strReturnValue = strReturnValue + Constants.C_BSECOMM + sIDel;

                    if (Convert.ToString(sBFXCDLimitter) == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.OPTCOM + sADel;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                // for BFX 
                if (Convert.ToString(sBFXLimitter) == Constants.C_ON && bCommodityDerv)
                {
                    // Here BFX lists FUTURES and OPTIONS, and only when bCommodityDerv is set. The
                    // trailing "$" after OPTIONS is trimmed.
                    strReturnValue = strReturnValue + Constants.C_BFX + sIDel;

                    if (Convert.ToString(sBFXLimitter) == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTURES + sADel;
                        strReturnValue = strReturnValue + Constants.OPTIONS + sADel;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                if (Convert.ToString(sDGCXLimitter) == Constants.C_ON && bCommodityDerv)
                {
                    // DGCX and NSECOMM list the same items as in the mobile builder.
                    strReturnValue = strReturnValue + Constants.C_DGCX + sIDel;

                    if (Convert.ToString(sDGCXLimitter) == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue += Constants.OPTCOM;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }

                if (Convert.ToString(sNSECOMMLimitter) == Constants.C_ON && bCommodityDerv)
                {
                    strReturnValue = strReturnValue + Constants.C_NSECOMM + sIDel;

                    if (Convert.ToString(sNSECOMMLimitter) == Constants.C_ON && bCommodityDerv)
                    {
                        strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                        strReturnValue = strReturnValue + Constants.OPTBLN + sADel;
                        strReturnValue = strReturnValue + Constants.OPTENR + sADel;
                        strReturnValue += Constants.OPTCOM;
                    }
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                //for MSX FIM- Debt
                if (Convert.ToString(sMSXFIMLimitter) == Constants.C_ON && bDebt)
                {
                    // Works as in the mobile builder. List items are joined by "$", and a null or
                    // empty list leaves a bare "MSE-FIM:" segment.
                    strReturnValue = strReturnValue + "MSE-FIM" + sIDel;
                    if (lstMSXFIMInstruments != null && lstMSXFIMInstruments.Count > 0)
                    {
                        for (int i = 0; i < lstMSXFIMInstruments.Count; i++)
                        {
                            strReturnValue = strReturnValue + lstMSXFIMInstruments[i] + sADel;
                        }
                    }                   
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                // for NSEOTS

                if (Convert.ToString(sNSEOTSLimitter) == Constants.C_ON)
                {
                    // The NSE-OTS segment depends only on its dictionary flag, not on any boolean
                    // argument, so it is emitted whenever that flag is ON. It always holds the
                    // single item EQUITIES.
                    strReturnValue = strReturnValue + "NSE-OTS" + sIDel;

                    if (Convert.ToString(sNSEOTSLimitter) == Constants.C_ON)
                        strReturnValue += Constants.EQUITIES;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                // DFM, ADX and ICEX behave exactly as in the mobile builder.
                if (sDFM_CDSLimitter == Constants.C_ON && bEquities)
                {
                    strReturnValue = strReturnValue + Constants.C_DFM + sIDel;
                    strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                if (sADX_CDSLimitter == Constants.C_ON && bEquities)
                {
                    strReturnValue = strReturnValue + Constants.C_ADX + sIDel;
                    strReturnValue = strReturnValue + Constants.EQUITIES + sADel;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                if (sICEX_CURLimitter == Constants.C_ON && bCommodityDerv)
                {
                    strReturnValue = strReturnValue + Constants.C_ICEX + sIDel;
                    strReturnValue = strReturnValue + Constants.FUTCOM + sADel;
                    strReturnValue += Constants.OPTCOM;
                    if (strReturnValue.EndsWith(sADel))
                        strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                    strReturnValue = strReturnValue + sMDel;
                }
                // Drops the final "|". If no segment qualified, the result is an empty string.
                if (strReturnValue.EndsWith((sMDel)))
                    strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                return strReturnValue;
            }
            catch (Exception)
            {
                throw;
            }
        }


        #region Database Layer

        /// <summary>
        /// Rewrites a "$"-separated product-type string, such as NAME=CODE$NAME=CODE, into one
        /// exchange segment ordered by the exchange's product types. The result is prefixed with
        /// iExchagneIdForLanteTor and ":" and ends in "|". ExchangeIdForWebAdmin is used only to
        /// look up the product types. If the lookup yields no rows, the input is returned
        /// unchanged. Any exception returns an empty string.
        /// </summary>
        private static string FormProductTypesSequenceString(string strReturnValue,string strWebAdminConnection,int ExchangeIdForWebAdmin,int iExchagneIdForLanteTor)
        {

            // The margin-plus item may appear under its old name or under a renamed form.
            // ProductTypeNameMaping's Select filter finds the row whose OLD_NAME matches, and its
            // NEW_NAME is tested as well. Only the first matching row is used.
            bool bCheckForMP = strReturnValue.Contains("MARGINPLUS");
            if (!bCheckForMP)
            {
                var result = ProductTypeNameMaping.Select("OLD_NAME='MARGINPLUS'");
                if (result.Length > 0)
                    bCheckForMP = strReturnValue.Contains(result[0]["NEW_NAME"] as string);
            }

            // Bracket orders are detected the same way, through BRACKET_ORDER_TEXT or the NEW_NAME
            // mapped from the old name "BRACKET ORDER".
            bool bCheckForBRACKET = strReturnValue.Contains(LORVETRO.Constant.Constants.BRACKET_ORDER_TEXT);
            if (!bCheckForBRACKET)
            {
                var result = ProductTypeNameMaping.Select("OLD_NAME='BRACKET ORDER'");
                if (result.Length > 0)
                    bCheckForBRACKET = strReturnValue.Contains(result[0]["NEW_NAME"] as string);
            }

            
            // "=" separates a product-type name from its code in the items appended below, e.g.
            // NAME=MP.
            string DE = "=",
                sMDel = "|",
                sIDel = ":",
                sADel = "$";
            // The original items are split once here. The loops below only pick from these pieces,
            // so the rebuilt string can never contain an item the input did not have.
            string[] splitResult = strReturnValue.Split(new char[] { '$' });
            string[] strArrPT = new string[splitResult.Length];
            string[] strArrTempPT;
            DataSet ds = new DataSet();
            try
            {
                // The cached mapping table is preferred when it has rows. Its rows are filtered to
                // ExchangeIdForWebAdmin via the nExchangeId column. The stored procedure is used
                // only when the cache is null or empty.
                if (GenericConfigManager.ExchangeProductTypeMapping != null && GenericConfigManager.ExchangeProductTypeMapping.Rows.Count > 0)
                {
                    var rowsForExchange = GenericConfigManager.ExchangeProductTypeMapping.AsEnumerable().Where(pt => pt.Field<int>("nExchangeId") == ExchangeIdForWebAdmin);
                    // When no cached row matches, an empty clone keeps the table's schema. Merging
                    // it gives the DataSet a zero-row Tables[0], and the method then returns the
                    // input unchanged.
                    DataTable dt = rowsForExchange.Any() ? rowsForExchange.CopyToDataTable() : GenericConfigManager.ExchangeProductTypeMapping.Clone();
                    ds.Merge(dt);
                }
                else
                {
                    // Creates a database from the named connection and runs
                    // stp_GetProductTypesForExchanges with the exchange id as its only parameter.
                    // The first returned table must have an sProductType column.
                    Database oDatabase = DatabaseFactory.CreateDatabase(strWebAdminConnection);
                    ds = oDatabase.ExecuteDataSet("stp_GetProductTypesForExchanges", ExchangeIdForWebAdmin);
                }                
                if (ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Copies the product-type names in row order. That row order decides the
                        // order of items in the output.
                        strArrTempPT = new string[ds.Tables[0].Rows.Count];
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            strArrTempPT[i] = ds.Tables[0].Rows[i]["sProductType"].ToString();
                        }
                        // Discards the input text and starts the output with the target exchange
                        // id, e.g. "5:". The items are then re-added from splitResult.
                        strReturnValue = Convert.ToString(iExchagneIdForLanteTor) + sIDel;

                        // For each product type, the first split item that starts with it is
                        // appended and the search stops. Items matching no product type are
                        // dropped. Items starting with the margin-plus text are skipped here.
                        // Example: input A=1$B=2 with rows B and A gives 5:B=2$A=1|. If a product
                        // type repeats in the table, its matched item is appended again.
                        for (int i = 0; i < strArrTempPT.Length; i++)
                        {
                            for (int j = 0; j < splitResult.Length; j++)
                            {
                                if (splitResult[j].StartsWith(strArrTempPT[i]) && !splitResult[j].StartsWith(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT))
                                {
                                    strReturnValue = strReturnValue + splitResult[j] + sADel;
                                    break;
                                }
                            }
                        }
                        // Margin plus is always added last, as the margin-plus text followed by
                        // =MP. This happens whenever the input contained it under either name,
                        // because the loop above never copies it.
                        if (bCheckForMP)
                        {
                            strReturnValue = strReturnValue + LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT + DE + "MP" + sADel;
                        }

                        if (bCheckForBRACKET)
                        {
                            // The bracket item is added only when the loop did not already copy an
                            // item containing BRACKET_ORDER_TEXT. This prevents a duplicate
                            // bracket entry.
                            if (!strReturnValue.Contains(LORVETRO.Constant.Constants.BRACKET_ORDER_TEXT))
                                strReturnValue = strReturnValue + LORVETRO.Constant.Constants.BRACKET_ORDER_TEXT + DE + "B" + sADel;
                        }
                        // Trims the last "$" and closes the segment with "|", so callers can
                        // concatenate several exchange segments.
                        if (strReturnValue.EndsWith(sADel))
                            strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                        strReturnValue = strReturnValue + sMDel;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure returns an empty string rather than throwing, including a DataSet
                // without tables or a database error. Callers therefore see nothing for that
                // exchange.
                return "";
            }
            return strReturnValue;
        }
        /// <summary>
        /// The IPO variant follows the same lookup-and-reorder path as
        /// FormProductTypesSequenceString. It does not detect or append margin-plus or bracket
        /// items, and it still skips input items that start with the margin-plus text.
        /// </summary>
        private static string FormProductTypesSequenceStringForIPO(string strReturnValue, string strWebAdminConnection, int ExchangeIdForWebAdmin, int iExchagneIdForLanteTor)
        {      
            string DE = "=",
                sMDel = "|",
                sIDel = ":",
                sADel = "$";
            string[] splitResult = strReturnValue.Split(new char[] { '$' });
            string[] strArrPT = new string[splitResult.Length];
            string[] strArrTempPT;
            DataSet ds = new DataSet();
            try
            {
                // Filters the cached mapping table to the exchange and merges the result into the
                // DataSet. The stored procedure is the fallback when the cache is null or empty.
                if (GenericConfigManager.ExchangeProductTypeMapping != null && GenericConfigManager.ExchangeProductTypeMapping.Rows.Count > 0)
                {
                    DataTable dt = GenericConfigManager.ExchangeProductTypeMapping.AsEnumerable().Where(pt => pt.Field<int>("nExchangeId") == ExchangeIdForWebAdmin).CopyToDataTable();
                    ds.Merge(dt);
                }
                else
                {
                    Database oDatabase = DatabaseFactory.CreateDatabase(strWebAdminConnection);
                    ds = oDatabase.ExecuteDataSet("stp_GetProductTypesForExchanges", ExchangeIdForWebAdmin);
                }
                if (ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        strArrTempPT = new string[ds.Tables[0].Rows.Count];
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            strArrTempPT[i] = ds.Tables[0].Rows[i]["sProductType"].ToString();
                        }
                        // Output again restarts with the target exchange id and ":". Items are
                        // chosen by prefix match in product-type row order, one item per product
                        // type.
                        strReturnValue = Convert.ToString(iExchagneIdForLanteTor) + sIDel;

                        for (int i = 0; i < strArrTempPT.Length; i++)
                        {
                            for (int j = 0; j < splitResult.Length; j++)
                            {
                                if (splitResult[j].StartsWith(strArrTempPT[i]) && !splitResult[j].StartsWith(LORVETRO.Constant.Constants.C_S_PRODUCTTYPE_MP_TEXT))
                                {
                                    strReturnValue = strReturnValue + splitResult[j] + sADel;
                                    break;
                                }
                            }
                        }
                        
                        // Trims the trailing "$" and appends "|". Unlike the main variant, nothing
                        // is added after the ordered items.
                        if (strReturnValue.EndsWith(sADel))
                            strReturnValue = strReturnValue.Substring(0, strReturnValue.Length - 1);
                        strReturnValue = strReturnValue + sMDel;
                    }
                }
            }
            catch (Exception)
            {
                // Exceptions are swallowed and turned into an empty string, the same as in
                // FormProductTypesSequenceString.
                return "";
            }
            return strReturnValue;
        }
        #endregion
    }
}
