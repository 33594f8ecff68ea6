/*
 * Builds a pipe-separated string listing the order product types a user may use in each market
 * segment. Segment on/off flags are read from dcExchAllowed using power-of-two string keys, and
 * four feature bits come out of intProductAllowedForUser. For each segment that is "ON" and whose
 * category bool is set, the segment's bitmask in dCRPProdTypesAllowed is tested against fixed
 * masks. These tests set the shared flag strings mg, del, mp, mtf, ptst and bo. Most segments then
 * turn those flags into "text=code" pairs joined by "$", pass them to
 * FormProductTypesSequenceString with two numeric ids, and append the result, so block order
 * decides output order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using FT.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace IxtaRix
{
    public static partial class CommonMethods
    {
        #region AllowedProductTypes

        /// <summary>
        /// Returns the combined product-type string, or an empty string when no segment block
        /// contributes. The four bools gate segment groups by category. bDebt defaults to true, so
        /// the debt-like segment is included unless the caller opts out.
        /// iBracketOrderAllowedSegments defaults to 0, which is passed to GetBracketOrderLicense
        /// for every segment. intMarginAllowedVal only affects the two IPO segments.
        /// strWebAdminConnection is not used here directly; it is passed through to the sequence
        /// helpers.
        /// </summary>
        public static string AllowedProductTypes(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, System.Collections.Generic.Dictionary<string, string> dcExchAllowed, string strManagerVersion, long intProductAllowedForUser, System.Collections.Generic.Dictionary<string, string> dCRPProdTypesAllowed, System.Collections.Generic.Dictionary<string, string> dcMarginPlusAllowed, string strWebAdminConnection, bool bDebt = true, long iBracketOrderAllowedSegments = 0, int intMarginAllowedVal = 0)
        {
            // Accumulates every segment's output in block order. IPO entries end with sPipe, and
            // the final trim at the end of the method removes one trailing pipe, so separators
            // between segments come from what each block appends.
            string strResult = string.Empty;
            try
            {
                // Separators of the intermediate format: "=" joins a display text to its code, "$"
                // separates pairs within a segment, ":" follows a segment id, and "|" ends a
                // segment. For example, a segment with margin and delivery becomes "<margin
                // text>=M$<delivery text>=D" before sequencing.
                const string eq = "=";
                const string sPipe = "|";
                const string sColon = ":";
                const string sDollar = "$";

                // Per-segment enable flags, compared later against the literal "ON". They start
                // empty, so any segment whose flag is never filled in fails its "ON" test and is
                // skipped.
                string sNSEExch = string.Empty;
                string sBSEExch = string.Empty;
                string sNSEICEX = string.Empty;
                string sFO = string.Empty;
                string sNSEICEXFO = string.Empty;
                string sNSEForex = string.Empty;
                string sNSEICEXFAO = string.Empty;
                string sNSEICEXCurr = string.Empty;
                string sCDS = string.Empty;
                string sNSECM_MP = string.Empty;
                string sMCCD_OPTNS = string.Empty;
                string sMCCDFUT = string.Empty;
                string sNCDEXMCXSX = string.Empty;
                string sBFO = string.Empty;
                string sMCXBSXFO = string.Empty;
                string sNCDEX = string.Empty;
                string sNCDEXFO = string.Empty;
                string sMCXFO = string.Empty;
                string sICEX = string.Empty;
                string sNSEIPO = string.Empty;
                string sBSEIPO = string.Empty;
                string sMCXBSX = string.Empty;
                string sMCXSX = string.Empty;

                // Margin-plus counterparts of the segment flags, filled from dcMarginPlusAllowed
                // when that dictionary is present. The margin-plus decision for each segment is
                // actually made through GetMarginPlusLicense further down.
                string sNSEExch_MP = string.Empty;
                string sBSEExch_MP = string.Empty;
                string sNSEICEX_MP = string.Empty;
                string sFO_MP = string.Empty;
                string sNSEICEXFO_MP = string.Empty;
                string sNSEForex_MP = string.Empty;
                string sNSEICEXFAO_MP = string.Empty;
                string sNSEICEXCurr_MP = string.Empty;
                string sCDS_MP = string.Empty;
                string sMCCD_OPTNS_MP = string.Empty;
                string sMCCDFUT_MP = string.Empty;
                string sBFO_MP = string.Empty;
                string sMCXBSXFO_MP = string.Empty;
                string sNCDEX_MP = string.Empty;
                string sNCDEXFO_MP = string.Empty;
                string sMCXFO_MP = string.Empty;
                string sMCXBSX_MP = string.Empty;
                string sMCXSX_MP = string.Empty;

                // Feature flags taken from single bits of intProductAllowedForUser. They hold
                // bool.ToString() output ("True"/"False"), which is why every later comparison
                // upper-cases them before matching "TRUE".
                string sIntra = string.Empty;
                string sDervMargin = string.Empty;
                string sMTF = string.Empty;
                string sPTST = string.Empty;

                // Per-segment decision strings, each either "TRUE", "FALSE" or still empty. These
                // are declared once and shared by all segment blocks rather than being re-declared
                // per block. A block only sees fresh values for the flags it assigns itself; the
                // ipo* trio is only partly assigned before its use.
                string mg = string.Empty;
                string del = string.Empty;
                string mp = string.Empty;
                string mtf = string.Empty;
                string ptst = string.Empty;
                string bo = string.Empty;
                string ipoMg = string.Empty;
                string ipoDel = string.Empty;
                string ipoMp = string.Empty;

                // With a null dcExchAllowed every segment flag stays empty, so no block that
                // depends on these flags can pass its "ON" test. When the dictionary is present,
                // every listed key must exist: an indexer lookup on a missing key throws
                // KeyNotFoundException. That lookup sits outside any segment try, so the outer
                // catch rethrows it to the caller.
                if (dcExchAllowed != null)
                {
                    sNSEExch = dcExchAllowed["1"];
                    sBSEExch = dcExchAllowed["2"];
                    sNSEICEX = dcExchAllowed["8"];
                    sFO = dcExchAllowed["4"];
                    sNSEICEXFO = dcExchAllowed["16"];
                    sNSEForex = dcExchAllowed["64"];
                    sNSEICEXFAO = dcExchAllowed["256"];
                    sNSEICEXCurr = dcExchAllowed["1024"];
                    sCDS = dcExchAllowed["2048"];
                    sNSECM_MP = dcExchAllowed["268435456"];
                    sMCCD_OPTNS = dcExchAllowed["512"];
                    sMCCDFUT = dcExchAllowed["4096"];
                    sNCDEXMCXSX = dcExchAllowed["134217728"];
                    sBFO = dcExchAllowed["8192"];
                    sMCXBSXFO = dcExchAllowed["16384"];
                    sNCDEX = dcExchAllowed["262144"];
                    sNCDEXFO = dcExchAllowed["65536"];
                    sMCXFO = dcExchAllowed["32768"];
                    sICEX = dcExchAllowed["536870912"];
                    sNSEIPO = dcExchAllowed["524288"];
                    sBSEIPO = dcExchAllowed["1048576"];
                    sMCXBSX = dcExchAllowed["2097152"];
                    sMCXSX = dcExchAllowed["8388608"];
                }
                // Read with the same power-of-two keys as dcExchAllowed. As above, a missing key
                // throws out of the method, because these lookups are not inside a per-segment
                // try.
                if (dcMarginPlusAllowed != null)
                {
                    sNSEExch_MP = dcMarginPlusAllowed["1"];
                    sBSEExch_MP = dcMarginPlusAllowed["2"];
                    sNSEICEX_MP = dcMarginPlusAllowed["8"];
                    sFO_MP = dcMarginPlusAllowed["4"];
                    sNSEICEXFO_MP = dcMarginPlusAllowed["16"];
                    sNSEForex_MP = dcMarginPlusAllowed["64"];
                    sNSEICEXFAO_MP = dcMarginPlusAllowed["256"];
                    sNSEICEXCurr_MP = dcMarginPlusAllowed["1024"];
                    sCDS_MP = dcMarginPlusAllowed["2048"];
                    sNSECM_MP = dcExchAllowed["268435456"];
                    sMCCD_OPTNS_MP = dcMarginPlusAllowed["512"];
                    sMCCDFUT_MP = dcMarginPlusAllowed["4096"];
                    sBFO_MP = dcMarginPlusAllowed["8192"];
                    sMCXBSXFO_MP = dcMarginPlusAllowed["16384"];
                    sNCDEX_MP = dcMarginPlusAllowed["262144"];
                    sNCDEXFO_MP = dcMarginPlusAllowed["65536"];
                    sMCXFO_MP = dcMarginPlusAllowed["32768"];
                    sMCXBSX_MP = dcMarginPlusAllowed["2097152"];
                    sMCXSX_MP = dcExchAllowed["8388608"];
                }

                // BitConverter.GetBytes on a long yields 8 bytes, so the BitArray built from them
                // has 64 bits. Bit index i holds value bit 2^i on a little-endian platform. For
                // example, 528 (512 + 16) sets bits 9 and 4.
                byte[] byteIntProductAllowedForUser = BitConverter.GetBytes(intProductAllowedForUser);
                BitArray bitArrayProductsAllowed = new BitArray(byteIntProductAllowedForUser);

                // lPRODUCT_DEF receives each segment's product-definition bitmask in turn; the
                // other names are fixed masks it is tested against.
                int intNSE, intNSE_FO, intNSE_FUTURE, intNSE_OPTION, intBSE, intNSE_BSE_EQ, intMARGIN_PLUS, lPRODUCT_DEF;

                // Walks all 64 bits but only keeps positions 9, 28, 4 and 26. Tracing 528: bit 9
                // gives sIntra "True", bit 4 gives sMTF "True", and bits 28 and 26 give "False"
                // for sDervMargin and sPTST.
                for (int intCounter = 0; intCounter < bitArrayProductsAllowed.Length; intCounter++)
                {
                    if (intCounter == 9)
                        sIntra = bitArrayProductsAllowed[intCounter].ToString();
                    else if (intCounter == 28)
                        sDervMargin = bitArrayProductsAllowed[intCounter].ToString();
                    else if (intCounter == 4)
                        sMTF = bitArrayProductsAllowed[intCounter].ToString();
                    else if (intCounter == 26)
                        sPTST = bitArrayProductsAllowed[intCounter].ToString();
                }

                // Masks used against every segment's lPRODUCT_DEF, whatever segment it belongs to.
                // Bit 1 drives mg, 2 drives del, 4 drives mp, 8 drives mtf, 64 drives ptst and
                // 8192 drives bo, each usually combined with a user feature flag or a license
                // check.
                intNSE = 1;
                intNSE_FO = 2;
                intNSE_FUTURE = 4;
                intNSE_OPTION = 8;
                intBSE = 64;
                // Used only by the ICEX block, where bit 1 alone decides ipoDel.
                intNSE_BSE_EQ = 1;
                intMARGIN_PLUS = 8192;

                // First segment, entered when either of the two equity flags is "ON" and bEquities
                // is true. strResult is still empty here, so this block appends straight into it
                // and then replaces it with the sequenced form.
                if ((sNSEExch == "ON" || sBSEExch == "ON") && bEquities)
                {
                    try
                    {
                        // dCRPProdTypesAllowed must contain key "1" holding an integer string. A
                        // missing key, a null entry, a non-numeric string or a value outside Int32
                        // all throw. The catch below swallows the exception, so this segment is
                        // silently left out.
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["1"].ToString());

                        // Worked example: lPRODUCT_DEF = 8195 (8192 + 2 + 1). Then mg is TRUE, del
                        // is TRUE only if sIntra is "True", mp/mtf/ptst are FALSE because bits 4,
                        // 8 and 64 are clear, and bo depends on GetBracketOrderLicense.
                        if ((lPRODUCT_DEF & intNSE) == intNSE)
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        // Here delivery needs both the segment's bit 2 and the user's bit-9
                        // feature. In derivative-style segments further down, that user-bit gate
                        // moves to margin via sDervMargin instead.
                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO && sIntra.ToUpper() == "TRUE")
                            del = "TRUE";
                        else
                            del = "FALSE";

                        // Margin-plus needs bit 4 of the segment mask plus GetMarginPlusLicense
                        // returning exactly "ON" for this segment key.
                        if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("1", dcMarginPlusAllowed) == "ON")
                            mp = "TRUE";
                        else
                            mp = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_OPTION) == intNSE_OPTION && sMTF.ToUpper() == "TRUE")
                            mtf = "TRUE";
                        else
                            mtf = "FALSE";

                        if ((lPRODUCT_DEF & intBSE) == intBSE && sPTST.ToUpper() == "TRUE")
                            ptst = "TRUE";
                        else
                            ptst = "FALSE";

                        // Bracket-order needs bit 8192 of the segment mask and
                        // GetBracketOrderLicense approving segment 1 against
                        // iBracketOrderAllowedSegments.
                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(1, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        // Margin and delivery are always offered when their flags allow them. The
                        // four extra types below are only added under the configuration check that
                        // follows.
                        if (mg.ToUpper() == "TRUE")
                            strResult += Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strResult += Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;

                        // When ConfigManager.FT_RESERVED is anything other than "0", this segment
                        // lists at most margin and delivery, even if mtf, ptst, mp or bo came out
                        // TRUE.
                        if (DaldeRel.ConfigManager.FT_RESERVED == "0")
                        {
                            if (mtf.ToUpper() == "TRUE")
                                strResult += Constants.C_S_PRODUCTTYPE_MTF_TEXT + eq + "MF" + sDollar;

                            if (ptst.ToUpper() == "TRUE")
                                strResult += Constants.C_S_PRODUCTTYPE_PTST_TEXT + eq + "PT" + sDollar;

                            if (mp.ToUpper() == "TRUE")
                                strResult += Constants.C_S_PRODUCTTYPE_MP_TEXT + eq + "MP" + sDollar;

                            if (bo.ToUpper() == "TRUE")
                                strResult += Constants.BRACKET_ORDER_TEXT + eq + "B" + sDollar;
                        }

                        // Drops the separator left by the last appended pair, for example turning
                        // "<m>=M$<d>=D$" into "<m>=M$<d>=D". An empty string is left as is.
                        if (strResult.EndsWith(sDollar))
                            strResult = strResult.Substring(0, strResult.Length - 1);

                        // The ids 1 and 1 go to FormProductTypesSequenceString together with the
                        // "$"-joined pairs. The value it returns replaces strResult outright.
                        strResult = FormProductTypesSequenceString(strResult, strWebAdminConnection, 1, 1);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Second segment, gated by the sBSEExch flag together with bFAO, and reads its
                // mask from key "2". As everywhere, a failure inside the try drops only this
                // segment.
                if (sBSEExch == "ON" && bFAO)
                {
                    try
                    {
                        // Margin in this group needs the user's bit-28 feature (sDervMargin),
                        // while delivery needs only the segment's bit 2. This is the reverse of
                        // the equity block above.
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["2"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("2", dcMarginPlusAllowed) == "ON")
                            mp = "TRUE";
                        else
                            mp = "FALSE";

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(2, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        // FormProductTypeString builds the pairs from the four flags for product
                        // id "2" and strManagerVersion. Its output is then trimmed to the part
                        // after the first colon, minus its last character.
                        strTemp = strTemp + FormProductTypeString("2", strManagerVersion, del, mg, mp, bo);
                        // Removes the final character of the helper's output. If the helper
                        // returned an empty string, Length - 1 is -1 and Substring throws, which
                        // drops the segment through the catch.
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        // Keeps only what follows the first ":". If there is no colon, IndexOf
                        // returns -1 and Substring(0) keeps the whole string.
                        int intIndex = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intIndex + 1);

                        // Unlike the first segment, this one appends to strResult, so the text
                        // from earlier segments is kept in front of it.
                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 3, 2);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "134217728", included only when bDebt is true, which it is by
                // default. It offers only margin (bit 1) and delivery (bit 2 plus sIntra) and
                // builds its pairs inline.
                if (sNCDEXMCXSX == "ON" && bDebt)
                {
                    try
                    {
                        // Reusing lPRODUCT_DEF and the shared flags is safe for mg and del because
                        // both are reassigned before being read in this block.
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["134217728"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE)
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO && sIntra.ToUpper() == "TRUE")
                            del = "TRUE";
                        else
                            del = "FALSE";

                        string strTemp = "";

                        // Example: lPRODUCT_DEF = 3 with sIntra "True" gives "<margin
                        // text>=M$<delivery text>=D$". After the trim below this becomes "<margin
                        // text>=M$<delivery text>=D".
                        if (mg.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;

                        if (strTemp.EndsWith(sDollar))
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);

                        // Passed with ids 2 and 37, and the helper's output is appended to the
                        // running result.
                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 2, 37);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Another equity-category segment, keyed "8", entered when sNSEICEX or sFO is
                // "ON". It supports all six product types, and unlike the first segment it does
                // not depend on the FT_RESERVED setting.
                if ((sNSEICEX == "ON" || sFO == "ON") && bEquities)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["8"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE)
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO && sIntra.ToUpper() == "TRUE")
                            del = "TRUE";
                        else
                            del = "FALSE";

                        // The margin-plus check only runs when dcMarginPlusAllowed is supplied.
                        // Without it, this block does not assign mp at all, and mp keeps whatever
                        // value it already had when the pairs are built.
                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("8", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intNSE_OPTION) == intNSE_OPTION && sMTF.ToUpper() == "TRUE")
                            mtf = "TRUE";
                        else
                            mtf = "FALSE";

                        if ((lPRODUCT_DEF & intBSE) == intBSE && sPTST.ToUpper() == "TRUE")
                            ptst = "TRUE";
                        else
                            ptst = "FALSE";

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(8, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        // Pairs are appended in a fixed order — M, D, MF, PT, MP, B — so the codes
                        // always come out in that sequence for this segment.
                        string strTemp = "";

                        if (mg.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;
                        if (mtf.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MTF_TEXT + eq + "MF" + sDollar;
                        if (ptst.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_PTST_TEXT + eq + "PT" + sDollar;
                        if (mp.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MP_TEXT + eq + "MP" + sDollar;
                        if (bo.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.BRACKET_ORDER_TEXT + eq + "B" + sDollar;

                        if (strTemp.EndsWith(sDollar))
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 2, 3);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Derivative segment keyed "4", gated by sFO and bFAO. Its flag logic matches the
                // key-"2" segment, with GetBracketOrderLicense given segment 4.
                if (sFO == "ON" && bFAO)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["4"].ToString());

                        // Margin needs both segment bit 1 and sDervMargin "True"; delivery needs
                        // segment bit 2 alone.
                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("4", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(4, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        // Builds product id "4" through FormProductTypeString, then applies the
                        // same trim: last character removed, text kept after the first colon.
                        strTemp = strTemp + FormProductTypeString("4", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 4, 4);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "16", gated by bCommodityDerv. It emits two product ids, "5" and
                // "6", from the same flags, each trimmed and sequenced separately.
                if (sNSEICEXFO == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["16"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("16", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(16, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        // First of the two entries for this segment. Sequence ids 5 and 5 are
                        // passed for product id "5".
                        strTemp = strTemp + FormProductTypeString("5", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 5);

                        // strTemp is reset before reuse so product "6" does not carry product
                        // "5"'s text. intI is reassigned rather than redeclared because it is
                        // still in scope from the first pass.
                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("6", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 6);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "64", gated by bCommodityDerv. Like key "16" it produces two
                // entries, product ids "7" and "8", both sequenced with first id 6.
                if (sNSEForex == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["64"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("64", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(64, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("7", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 6, 7);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("8", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 6, 8);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "256", gated by bCommodityDerv, producing product ids "9" and
                // "10". Its margin/delivery rules follow the equity pattern: margin needs only bit
                // 1, and delivery needs bit 2 plus sIntra.
                if (sNSEICEXFAO == "ON" && bCommodityDerv)
                {
                    try
                    {
                        // mtf and ptst are not reassigned in this block. They are also not passed
                        // to FormProductTypeString, so any values left from earlier blocks have no
                        // effect here.
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["256"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE)
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO && sIntra.ToUpper() == "TRUE")
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("256", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(256, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("9", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        strTemp = strTemp.Substring(2);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 8, 9);

                        strTemp = "";
                        // Second entry of this segment, using the colon search to strip the
                        // prefix, then sequenced with ids 8 and 10.
                        strTemp = strTemp + FormProductTypeString("10", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        strTemp = strTemp.Substring(strTemp.IndexOf(":") + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 8, 10);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Equity-category segment keyed "512". It uses the same six-type inline build as
                // the key-"8" segment, sequenced with ids 9 and 15.
                if (sMCCD_OPTNS == "ON" && bEquities)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["512"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE)
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO && sIntra.ToUpper() == "TRUE")
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("512", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intNSE_OPTION) == intNSE_OPTION && sMTF.ToUpper() == "TRUE")
                            mtf = "TRUE";
                        else
                            mtf = "FALSE";

                        if ((lPRODUCT_DEF & intBSE) == intBSE && sPTST.ToUpper() == "TRUE")
                            ptst = "TRUE";
                        else
                            ptst = "FALSE";

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(512, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";

                        if (mg.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;
                        if (mtf.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MTF_TEXT + eq + "MF" + sDollar;
                        if (ptst.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_PTST_TEXT + eq + "PT" + sDollar;
                        if (mp.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MP_TEXT + eq + "MP" + sDollar;
                        if (bo.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.BRACKET_ORDER_TEXT + eq + "B" + sDollar;

                        if (strTemp.EndsWith(sDollar))
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 9, 15);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "4096", gated by bFAO. It uses the derivative margin rule and
                // emits a single entry, product id "16", sequenced with ids 7 and 16.
                if (sMCCDFUT == "ON" && bFAO)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["4096"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("4096", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(4096, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("16", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 16);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "1024", gated by bCurrencyDerv. It emits product ids "11" and
                // "12", both sequenced with first id 7.
                if (sNSEICEXCurr == "ON" && bCurrencyDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["1024"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("1024", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(1024, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("11", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 11);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("12", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 12);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Equity-category segment keyed "8192". It requires sIntra for both margin and
                // delivery and evaluates all six flags, building strTemp inline the same way as
                // the other equity segments.
                if (sBFO == "ON" && bEquities)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["8192"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sIntra.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO && sIntra.ToUpper() == "TRUE")
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("8192", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intNSE_OPTION) == intNSE_OPTION && sMTF.ToUpper() == "TRUE")
                            mtf = "TRUE";
                        else
                            mtf = "FALSE";

                        if ((lPRODUCT_DEF & intBSE) == intBSE && sPTST.ToUpper() == "TRUE")
                            ptst = "TRUE";
                        else
                            ptst = "FALSE";

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(8, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";

                        if (mg.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;
                        if (mtf.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MTF_TEXT + eq + "MF" + sDollar;
                        if (ptst.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_PTST_TEXT + eq + "PT" + sDollar;
                        if (mp.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MP_TEXT + eq + "MP" + sDollar;
                        if (bo.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.BRACKET_ORDER_TEXT + eq + "B" + sDollar;

                        if (strTemp.EndsWith(sDollar))
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "16384", gated by bCommodityDerv. It emits one entry, product id
                // "18", sequenced with ids 10 and 18.
                if (sMCXBSXFO == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["16384"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("16384", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(16384, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("18", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 10, 18);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "2048", gated by bCurrencyDerv. It emits product ids "13" and
                // "14", sequenced with first id 7.
                if (sCDS == "ON" && bCurrencyDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["2048"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("2048", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(2048, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("13", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 13);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("14", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 14);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "268435456", gated by bCurrencyDerv. It emits product ids "38" and
                // "39", sequenced with first id 7. GetMarginPlusLicense and GetBracketOrderLicense
                // both get this same key value.
                if (sNSECM_MP == "ON" && bCurrencyDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["268435456"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("268435456", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(268435456, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("38", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 38);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("39", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 7, 39);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "262144", gated by bCommodityDerv. Each of its two entries
                // concatenates two FormProductTypeString results before trimming.
                if (sNCDEX == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["262144"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("262144", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(262144, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        // Two helper outputs are joined here: "22" followed by "25". Only the
                        // final character of the combined text is removed, and only the text
                        // before the first colon, which belongs to the "22" part, is cut away.
                        strTemp = strTemp + FormProductTypeString("22", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp + FormProductTypeString("25", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 25);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("22", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp + FormProductTypeString("26", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 6);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "65536", gated by bCommodityDerv. It emits product ids "21" and
                // "22" through FormProductTypeString.
                if (sNCDEXFO == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["65536"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("65536", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(65536, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("21", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 21);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("22", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 6);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "32768", gated by bCommodityDerv. It emits product ids "19" and
                // "20", both sequenced with first id 5.
                if (sMCXFO == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["32768"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("32768", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(32768, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("19", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 19);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("20", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 20);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "536870912". Unlike the others, it is not gated by any category
                // bool, only by its "ON" flag. It uses the IPO-specific helpers.
                if (sICEX == "ON")
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["536870912"].ToString());

                        // Only bit 1 of this segment's mask is examined, and it sets ipoDel. ipoMg
                        // and ipoMp are never assigned, so they reach FormProductTypeStringForIPO
                        // as empty strings.
                        if ((lPRODUCT_DEF & intNSE_BSE_EQ) == intNSE_BSE_EQ)
                            ipoDel = "TRUE";
                        else
                            ipoDel = "FALSE";

                        string strTemp = "";
                        // Product id "33" is built with the IPO helper and then trimmed the same
                        // way: last character dropped, text kept after the first colon.
                        strTemp = strTemp + FormProductTypeStringForIPO("33", strManagerVersion, ipoMg, ipoDel, ipoMp);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        // The IPO sequence helper receives 33 for both ids.
                        strResult = strResult + FormProductTypesSequenceStringForIPO(strTemp, strWebAdminConnection, 33, 33);
                    }
                    catch (Exception)
                    {
                    }
                }

                // IPO segment taken from key "524288". It does not read dCRPProdTypesAllowed at
                // all; margin versus delivery comes only from intMarginAllowedVal.
                if (sNSEIPO == "ON" && bEquities)
                {
                    try
                    {
                        // Exactly one of margin and delivery is chosen. Values 1 and 3 pick
                        // margin; every other value, including the default 0, picks delivery. For
                        // example, 2 yields "<delivery text>=D".
                        if (intMarginAllowedVal == 1 || intMarginAllowedVal == 3)
                        {
                            mg = "TRUE";
                            del = "FALSE";
                        }
                        else
                        {
                            mg = "FALSE";
                            del = "TRUE";
                        }

                        string strTemp = "";

                        if (mg.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;

                        if (strTemp.EndsWith(sDollar))
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);

                        // Written directly with no sequence helper: the int 31 is converted to
                        // "31" by string concatenation, followed by ":", the pairs and "|". For
                        // example: "31:<margin text>=M|".
                        strResult = strResult + 31 + sColon + strTemp + sPipe;
                    }
                    catch (Exception)
                    {
                    }
                }

                // IPO segment from key "1048576", gated by bEquities, mirroring the previous block
                // but for id 32.
                if (sBSEIPO == "ON" && bEquities)
                {
                    try
                    {
                        // Values 2 and 3 pick margin here. So intMarginAllowedVal = 3 gives margin
                        // for both IPO segments, 1 gives margin only for id 31, and 2 gives margin
                        // only for id 32.
                        if (intMarginAllowedVal == 2 || intMarginAllowedVal == 3)
                        {
                            mg = "TRUE";
                            del = "FALSE";
                        }
                        else
                        {
                            mg = "FALSE";
                            del = "TRUE";
                        }

                        string strTemp = "";

                        if (mg.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + eq + "M" + sDollar;
                        if (del.ToUpper() == "TRUE")
                            strTemp = strTemp + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + eq + "D" + sDollar;

                        if (strTemp.EndsWith(sDollar))
                            strTemp = strTemp.Substring(0, strTemp.Length - 1);

                        // Appended as "32:" plus the pairs plus "|", again without the sequence
                        // helper.
                        strResult = strResult + 32 + sColon + strTemp + sPipe;
                    }
                    catch (Exception)
                    {
                    }
                }

                // Segment keyed "2097152", gated by bCommodityDerv. It emits product ids "27" and
                // "28", both sequenced with first id 5.
                if (sMCXBSX == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["2097152"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("2097152", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(2097152, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("27", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 27);

                        strTemp = "";
                        strTemp = strTemp + FormProductTypeString("28", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 5, 28);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Last segment, keyed "8388608" and gated by bCommodityDerv. It emits product id
                // "34", sequenced with ids 10 and 34.
                if (sMCXSX == "ON" && bCommodityDerv)
                {
                    try
                    {
                        lPRODUCT_DEF = Convert.ToInt32(dCRPProdTypesAllowed["8388608"].ToString());

                        if ((lPRODUCT_DEF & intNSE) == intNSE && sDervMargin.ToUpper() == "TRUE")
                            mg = "TRUE";
                        else
                            mg = "FALSE";

                        if ((lPRODUCT_DEF & intNSE_FO) == intNSE_FO)
                            del = "TRUE";
                        else
                            del = "FALSE";

                        if (dcMarginPlusAllowed != null)
                        {
                            if ((lPRODUCT_DEF & intNSE_FUTURE) == intNSE_FUTURE && GetMarginPlusLicense("8388608", dcMarginPlusAllowed) == "ON")
                                mp = "TRUE";
                            else
                                mp = "FALSE";
                        }

                        if ((lPRODUCT_DEF & intMARGIN_PLUS) == intMARGIN_PLUS && GetBracketOrderLicense(8388608, iBracketOrderAllowedSegments))
                            bo = "TRUE";
                        else
                            bo = "FALSE";

                        string strTemp = "";
                        strTemp = strTemp + FormProductTypeString("34", strManagerVersion, del, mg, mp, bo);
                        strTemp = strTemp.Substring(0, strTemp.Length - 1);
                        int intI = strTemp.IndexOf(":");
                        strTemp = strTemp.Substring(intI + 1);

                        strResult = strResult + FormProductTypesSequenceString(strTemp, strWebAdminConnection, 10, 34);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Removes a single trailing pipe, such as the one an IPO entry leaves when it
                // comes last, so the result has no empty final segment.
                if (strResult.EndsWith(sPipe))
                    strResult = strResult.Substring(0, strResult.Length - 1);

                // Segments whose blocks failed are simply absent. The caller cannot tell a failed
                // segment apart from one that is not allowed.
                return strResult;
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace. This is reached only by exceptions
                // raised outside the per-segment try blocks, such as a missing key in
                // dcExchAllowed or dcMarginPlusAllowed.
                throw;
            }
        }

        #endregion
    }
}
