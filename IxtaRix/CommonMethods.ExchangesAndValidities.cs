/*
 * Turns a dictionary of "ON" flags keyed by numeric segment IDs into option lists: DataTables of
 * enabled segments with display labels, and delimited strings of allowed validities and product
 * types per segment. The string builders share one layout, "segmentId:Text=Value$Text=Value", with
 * entries joined by "|", and AllowedValidity calls FormValidityString for segments that share a
 * common set. GetExInstProdTypeValdforMobile asks for exchange, product-type and validity strings,
 * parses them back on the same separators, and fills four Text/Value tables filtered by the
 * selected exchange and instrument. Dictionary lookups use the indexer, so a missing key raises
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.VisualBasic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using FT.Constant;
using DaldeRel;

namespace IxtaRix
{
    public static partial class CommonMethods
    {
        #region "Code related to CRP"
        /// <summary>
        /// This function forms the exchanges and forms the data table.
        /// </summary>
        /// <param name="dcExchAllowed"></param>
        /// <returns>DataTable</returns>
        /// <remarks></remarks>
        public static DataTable AllowedExchForSpanMargin(Dictionary<string, string> dcExchAllowed, List<string> lstMSXFIMInstruments = null, bool bDebt = true)
        {
            try
            {

                // Builds a two-column table (SegmentId, Exchange) with one row per enabled
                // segment. Only the fourteen keys read below are consulted. A flag counts as
                // enabled only when its value is exactly "ON", and the match is case-sensitive, so
                // "on", null or any other text leaves the row out.
                DataTable dt = new DataTable();
                dt.Columns.Add("SegmentId", typeof(string));
                dt.Columns.Add("Exchange", typeof(string));
                string NSE_FandO = string.Empty;
                string BSE_FandO = string.Empty;
                string MCX = string.Empty;
                string NCDEX = string.Empty;
                string ICEX = string.Empty;
                string NSE_COMD = string.Empty;
                string BSECOMM = string.Empty;
                string DGCX = string.Empty;
                string BFX = string.Empty;
                string NSECDS = string.Empty;
                string MSE_Curr = string.Empty;
                string MSE_fandO = string.Empty;
                string BSECDS = string.Empty;
                string MSE_FIM = string.Empty;

                // Each indexer lookup throws KeyNotFoundException when its key is absent. The
                // catch below turns that into a null return, so callers must check for null rather
                // than for an empty table.
                NSE_FandO = dcExchAllowed["2"];
                BSE_FandO = dcExchAllowed["4"];
                MCX = dcExchAllowed["16"];
                NCDEX = dcExchAllowed["64"];
                MSE_Curr = dcExchAllowed["1024"];
                NSECDS = dcExchAllowed["2048"];
                BSECDS = dcExchAllowed["268435456"];
                BSECOMM = dcExchAllowed["16384"];
                BFX = dcExchAllowed["262144"];
                DGCX = dcExchAllowed["65536"];
                NSE_COMD = dcExchAllowed["32768"];
                MSE_fandO = dcExchAllowed["4096"];
                MSE_FIM = dcExchAllowed["134217728"];
                ICEX = dcExchAllowed["8388608"];

                // Rows are added in this fixed order, not in key order, so this order is the one a
                // bound list shows. For example, with only "2" and "16" ON the table holds
                // ("2","NSE F&O") followed by ("16","MCX").
                if (NSE_FandO == "ON") dt.Rows.Add("2", "NSE F&O");
                if (BSE_FandO == "ON") dt.Rows.Add("4", "BSE F&O");
                if (MCX == "ON") dt.Rows.Add("16", "MCX");
                if (BFX == "ON") dt.Rows.Add("262144", "BFX");
                if (DGCX == "ON") dt.Rows.Add("65536", "DGCX");
                if (NSE_COMD == "ON") dt.Rows.Add("32768", "NSECOMM");
                if (NCDEX == "ON") dt.Rows.Add("64", "NCDEX");
                if (MSE_Curr == "ON") dt.Rows.Add("1024", "MSE CURR");
                if (NSECDS == "ON") dt.Rows.Add("2048", "NSECDS");
                if (BSECDS == "ON") dt.Rows.Add("268435456", "BSECDS");
                if (MSE_fandO == "ON") dt.Rows.Add("4096", "MSE F&O");
                if (MSE_FIM == "ON") dt.Rows.Add("134217728", "MSE-FIM");
                if (BSECOMM == "ON") dt.Rows.Add("16384", "BSECOMM");
                if (ICEX == "ON") dt.Rows.Add("8388608", "ICEX");

                // The extra "A"/"ALL" row is appended last. It is added only when the NCDEX, NSE
                // F&O, BSE F&O, MCX, MSE currency, BSECOMM and ICEX flags are all ON; the other
                // segments in the table play no part in this test.
                if ((NCDEX == "ON") && (NSE_FandO == "ON") && (BSE_FandO == "ON") && (MCX == "ON") && (NCDEX == "ON") && (MSE_Curr == "ON") && (BSECOMM == "ON") && (ICEX == "ON"))
                {
                    dt.Rows.Add("A", "ALL");
                }

                return dt;
            }
            catch (Exception)
            {
                // Any failure, including a missing key, yields null instead of a partly filled
                // table.
                return null;
            }
        }

        /// <summary>
        /// This function will form the validity combination string.
        /// </summary>
        /// <param name="bEquities"></param>
        /// <param name="bFAO"></param>
        /// <param name="bCommodityDerv"></param>
        /// <param name="bCurrencyDerv"></param>
        /// <param name="dcExchAllowed"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string AllowedValidity(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, Dictionary<string, string> dcExchAllowed, bool bDebt = true)
        {
            // Builds one string that lists, for each enabled segment, the validities an order may
            // carry, in the layout "segmentId:NAME=code$NAME=code" with segments joined by "|". A
            // segment is written only when its flag is "ON" and the matching category switch
            // (bEquities, bFAO, bCommodityDerv, bCurrencyDerv or bDebt) is true. The NSE OTS key
            // "536870912" needs no switch. Example: with only key "1" ON and bEquities true, the
            // result is "1:DAY=1$IOC=4".
            string strValidityString = string.Empty;
            string strEqual;
            string strVertBar;
            string strColon;
            string strDollar;

            string strNSE_CM;
            string strNSE_FO;
            string strNSE_COMD;
            string strMCX;
            string strNCDEX;
            string strMSE_CURR;
            string strMSE_CM;
            string strMSE_FO;
            string strDSE;
            string strBSE_CM;
            string strBSE_FO;
            string strBSE_COMD;
            string strDGCX;
            string strNSE_NSEL;
            string strBFX;
            string strNSECDS;
            string strNSEOTS;
            string strDFM;
            string strADX;
            string strMSEFIM;
            string strBSECDS;
            string strICEX;

            // "=" separates a validity name from its code, "$" separates validities within a
            // segment, ":" ends the segment ID and "|" separates segments.
            // GetExInstProdTypeValdforMobile splits on these same characters, so changing any of
            // them breaks that parser.
            strEqual = "=";

            strVertBar = "|";
            strColon = ":";
            strDollar = "$";

            // These lookups run before the try block, so a missing key throws KeyNotFoundException
            // straight to the caller.
            strNSE_CM = dcExchAllowed["1"];
            strNSE_FO = dcExchAllowed["2"];
            strBSE_CM = dcExchAllowed["8"];
            strBSE_FO = dcExchAllowed["4"];
            strMCX = dcExchAllowed["16"];
            strNCDEX = dcExchAllowed["64"];
            strNSE_NSEL = dcExchAllowed["256"];
            strMSE_CURR = dcExchAllowed["1024"];
            strNSECDS = dcExchAllowed["2048"];
            strBSECDS = dcExchAllowed["268435456"];
            strMSE_CM = dcExchAllowed["512"];
            strMSE_FO = dcExchAllowed["4096"];
            strDSE = dcExchAllowed["8192"];
            strBSE_COMD = dcExchAllowed["16384"];
            strBFX = dcExchAllowed["262144"];
            strDGCX = dcExchAllowed["65536"];
            strNSE_COMD = dcExchAllowed["32768"];
            strNSEOTS = dcExchAllowed["536870912"];
            strDFM = dcExchAllowed["524288"];
            strADX = dcExchAllowed["1048576"];
            strMSEFIM = dcExchAllowed["134217728"];
            strICEX = dcExchAllowed["8388608"];

            try
            {
                // Segment 1 is written when either the "1" or the "2" flag is ON, so a setup with
                // only NSE F&O enabled still gets segment 1 validities when bEquities is true. The
                // & is the non-short-circuit bool operator; both sides are plain comparisons, so
                // the result is the same as with &&.
                if (((strNSE_CM == "ON") || (strNSE_FO == "ON")) & bEquities)
                {
                    //Normal order type.
                    strValidityString = strValidityString + 1 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;

                    // Each block ends by dropping the trailing "$" left by its last validity and
                    // then appending "|" to close the segment. For example, "1:DAY=1$IOC=4$"
                    // becomes "1:DAY=1$IOC=4|".
                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Segment 2 carries the same DAY/IOC pair as segment 1, but it is gated by the "2"
                // flag and bFAO.
                if ((strNSE_FO == "ON") & bFAO)
                {
                    //Normal order type.
                    strValidityString = strValidityString + 2 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Segment 3 is driven by the "8" or the "4" flag and has its own set: EOSESS=1,
                // EOTODY=2, EOSTLM=3 and IOC=4.
                if (((strBSE_CM == "ON") || (strBSE_FO == "ON")) & bEquities)
                {
                    //Auction order type.
                    strValidityString = strValidityString + 3 + strColon;
                    strValidityString = strValidityString + "EOSESS" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "EOTODY" + strEqual + 2 + strDollar;
                    strValidityString = strValidityString + "EOSTLM" + strEqual + 3 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }
                // Segment 4 is gated by the "4" flag and bFAO and gets the plain DAY/IOC pair.
                if ((strBSE_FO == "ON") & bFAO)
                {
                    //Normal order type.
                    strValidityString = strValidityString + 4 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // The entries built by FormValidityString already end in "|", so they are appended
                // as they are. For MCX the two calls add
                // "5:DAY=1$IOC=4$GTD=2$GTC=3$EOS=5|6:DAY=1$IOC=4$GTD=2$GTC=3|".
                if ((strMCX == "ON") & bCommodityDerv)
                {
                    strValidityString += FormValidityString("5");
                    strValidityString += FormValidityString("6");
                }

                // BFX maps to segments 25 and 26, and both get FormValidityString's default
                // DAY/IOC/GTD/GTC set.
                if ((strBFX == "ON") & bCommodityDerv)
                {
                    strValidityString += FormValidityString("25");
                    strValidityString += FormValidityString("26");
                }

                // DGCX maps to segments 21 and 22, each with the default four validities.
                if ((strDGCX == "ON") & bCommodityDerv)
                {
                    strValidityString += FormValidityString("21");
                    strValidityString += FormValidityString("22");
                }

                // The "32768" flag maps to segments 19 and 20, each with the default four
                // validities.
                if ((strNSE_COMD == "ON") & bCommodityDerv)
                {
                    strValidityString += FormValidityString("19");
                    strValidityString += FormValidityString("20");
                }

                // NCDEX maps to segments 7 and 8, each with the default four validities.
                if ((strNCDEX == "ON") & bCommodityDerv)
                {
                    strValidityString += FormValidityString("7");
                    strValidityString += FormValidityString("8");
                }

                // Segments 9 and 10 reach FormValidityString's last branch, which is the only
                // place FillOrKill=6 is produced.
                if ((strNSE_NSEL == "ON") & bCommodityDerv)
                {
                    strValidityString += FormValidityString("9");
                    strValidityString += FormValidityString("10");
                }

                // Segment 17, under the "8192" flag, lists five validities: GTD=2 and GTC=3
                // alongside DAY, EOS and IOC.
                if ((strDSE == "ON") & bEquities)
                {
                    strValidityString = strValidityString + 17 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "EOS" + strEqual + 5 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;
                    strValidityString = strValidityString + "GTD" + strEqual + 2 + strDollar;
                    strValidityString = strValidityString + "GTC" + strEqual + 3 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Segment 15, under the "512" flag, gets DAY, EOS and IOC.
                if ((strMSE_CM == "ON") & bEquities)
                {
                    strValidityString = strValidityString + 15 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "EOS" + strEqual + 5 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Segment 37 is gated by bDebt rather than bEquities. Its DAY/EOS/IOC set matches
                // the one FormValidityString gives for "37", though here the entries are written
                // in a different order.
                if ((strMSEFIM == "ON") & bDebt)
                {
                    strValidityString = strValidityString + 37 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "EOS" + strEqual + 5 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Segment 16, under the "4096" flag and bFAO, lists DAY, IOC and EOS in that
                // order.
                if ((strMSE_FO == "ON") & bFAO)
                {
                    //Normal order type.
                    strValidityString = strValidityString + 16 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;
                    strValidityString = strValidityString + "EOS" + strEqual + 5 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // MSE currency ("1024") maps to segments 11 and 12, each with FormValidityString's
                // default DAY/IOC/GTD/GTC set.
                if ((strMSE_CURR == "ON") & bCurrencyDerv)
                {
                    strValidityString += FormValidityString("11");
                    strValidityString += FormValidityString("12");
                }

                // Segment 18, under the "16384" flag and bCommodityDerv, gets DAY, IOC and EOS.
                if ((strBSE_COMD == "ON") & bCommodityDerv)
                {
                    strValidityString = strValidityString + 18 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;
                    strValidityString = strValidityString + "EOS" + strEqual + 5 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // NSECDS gives segments 13 and 14, which FormValidityString limits to DAY and IOC.
                if ((strNSECDS == "ON") & bCurrencyDerv)
                {
                    strValidityString += FormValidityString("13");
                    strValidityString += FormValidityString("14");
                }

                // BSECDS gives segments 38 and 39, which fall into FormValidityString's default
                // four-validity branch.
                if ((strBSECDS == "ON") & bCurrencyDerv)
                {
                    strValidityString += FormValidityString("38");
                    strValidityString += FormValidityString("39");
                }

                //Adding the NSE OTS exchange validity.
                if ((strNSEOTS == "ON"))
                {
                    // Segment 33 is written here directly with a single DAY=1 rather than through
                    // FormValidityString, whose "33" branch emits no validities.
                    strValidityString = strValidityString + 33 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // DFM ("524288") and ADX ("1048576") both add week and month validities, GTW=10
                // and GTM=9, under segments 31 and 32 respectively.
                if ((strDFM == "ON") & bEquities)
                {
                    strValidityString = strValidityString + 31 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "GTC" + strEqual + 3 + strDollar;
                    strValidityString = strValidityString + "GTW" + strEqual + 10 + strDollar;
                    strValidityString = strValidityString + "GTM" + strEqual + 9 + strDollar;
                    strValidityString = strValidityString + "GTD" + strEqual + 2 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                if ((strADX == "ON") & bEquities)
                {
                    strValidityString = strValidityString + 32 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "GTC" + strEqual + 3 + strDollar;
                    strValidityString = strValidityString + "GTW" + strEqual + 10 + strDollar;
                    strValidityString = strValidityString + "GTM" + strEqual + 9 + strDollar;
                    strValidityString = strValidityString + "GTD" + strEqual + 2 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Segment 34, under ICEX and bCommodityDerv, gets DAY, IOC, GTC and GTD.
                if ((strICEX == "ON") & bCommodityDerv)
                {
                    strValidityString = strValidityString + 34 + strColon;
                    strValidityString = strValidityString + "DAY" + strEqual + 1 + strDollar;
                    strValidityString = strValidityString + "IOC" + strEqual + 4 + strDollar;
                    strValidityString = strValidityString + "GTC" + strEqual + 3 + strDollar;
                    strValidityString = strValidityString + "GTD" + strEqual + 2 + strDollar;

                    if (strValidityString.EndsWith(strDollar))
                    {
                        strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));
                    }
                    strValidityString += strVertBar;
                }

                // Drops the final "|" so that splitting the string gives no empty trailing entry.
                // When no segment qualifies, the result is the empty string.
                if (strValidityString.EndsWith(strVertBar))
                    strValidityString = strValidityString.Substring(0, (strValidityString.Length - 1));

                return strValidityString;



            } catch (Exception)
            {
                // Exceptions are rethrown unchanged, which keeps their original stack trace.
                throw;
            }

        }



        /// <summary>
        /// This function will form the lists required for the combo boxes.
        /// </summary>
        /// <param name="bEquities"></param>
        /// <param name="bFAO"></param>
        /// <param name="bCommodityDerv"></param>
        /// <param name="bCurrencyDerv"></param>
        /// <param name="dcExchAllowed"></param>
        /// <param name="strSelExchange"></param>
        /// <param name="strSelInstrument"></param>
        /// <param name="strBuySell"></param>
        /// <param name="strManagerVersion"></param>
        /// <param name="intProductAllowedForUser"></param>
        /// <param name="dCRPProdTypesAllowed"></param>
        /// <param name="dcMarginPlusAllowed"></param>
        /// <param name="strWebAdminConnection"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static DataSet GetExInstProdTypeValdforMobile(bool bEquities, bool bFAO, bool bCommodityDerv, bool bCurrencyDerv, Dictionary<string, string> dcExchAllowed, string strSelExchange, string strSelInstrument, string strBuySell, string strManagerVersion, long intProductAllowedForUser, Dictionary<string, string> dCRPProdTypesAllowed, Dictionary<string, string> dcMarginPlusAllowed, string strWebAdminConnection, List<string> lstMCXSXFIMInstruments = null, bool bDebt = false)
        {
            // Returns a DataSet of four Text/Value tables in this order: exchanges, instruments,
            // product types, validities. Callers that read the tables by position depend on that
            // order. A blank strSelExchange or strSelInstrument means no filter at that level.
            // Both selection strings are trimmed, so neither may be null.
            DataSet dsCRPDetails = null;

            try
            {

                // Each of the three source strings is "|"-separated. The exchange string is read
                // below as "exchange:instrument$instrument..." entries, where the text before any
                // ":" in an instrument piece is its key. Product types and validities are read as
                // "segmentId:Text=Value$...".
                string strExchangeList = AllowedExchInstForMobile(bEquities, bFAO, bCommodityDerv, bCurrencyDerv, dcExchAllowed, lstMCXSXFIMInstruments, bDebt);
                string strProdTypeList = AllowedProductTypes(bEquities, bFAO, bCommodityDerv, bCurrencyDerv, dcExchAllowed, strManagerVersion, intProductAllowedForUser, dCRPProdTypesAllowed, dcMarginPlusAllowed, strWebAdminConnection, bDebt);
                string strValidityList = AllowedValidity(bEquities, bFAO, bCommodityDerv, bCurrencyDerv, dcExchAllowed, bDebt);

                // Splitting an empty exchange string yields one empty entry, and its Split(':')[1]
                // below then throws IndexOutOfRangeException.
                string[] arrExch = strExchangeList.Split('|');
                string[] arrProdType = strProdTypeList.Split('|');
                string[] arrValidity = strValidityList.Split('|');


                string[] arrExchanges;
                string[] arrInstruments;
                string[] arrProdTypes;
                string[] arrValidities;
                string[] arrTemp;

                string sKey = string.Empty;
                string sVal = string.Empty;

                string strExchange = string.Empty;
                string strInstrument = string.Empty;
                string strMarketSegmentID = string.Empty;
                string strProductTypes = string.Empty;
                string strValidities = string.Empty;

                string strSelectedExch = string.Empty;
                string strSelectedInstr = string.Empty;

                // The exchange table has no primary key, so an exchange listed twice in the source
                // string produces two rows. The other three tables have a key column, so their
                // Rows.Contains checks can drop repeats.
                DataTable dtExchanges = new DataTable();
                dtExchanges.Columns.Add("Text", typeof(string));
                dtExchanges.Columns.Add("Value", typeof(string));

                DataTable dtInstrumnets = new DataTable();
                dtInstrumnets.Columns.Add("Text", typeof(string));
                dtInstrumnets.Columns.Add("Value", typeof(string));
                // Instruments are unique by Value, which always equals Text here.
                dtInstrumnets.PrimaryKey = new DataColumn[] { dtInstrumnets.Columns["Value"] };

                DataTable dtProdTypes = new DataTable();
                dtProdTypes.Columns.Add("Text", typeof(string));
                dtProdTypes.Columns.Add("Value", typeof(string));
                // Product types are unique by Value, the code after "=". When two segments both
                // offer code "M", only the first Text seen is kept.
                dtProdTypes.PrimaryKey = new DataColumn[] { dtProdTypes.Columns["Value"] };

                DataTable dtValidities = new DataTable();
                dtValidities.Columns.Add("Text", typeof(string));
                dtValidities.Columns.Add("Value", typeof(string));
                // Validities are unique by Text, the name before "=", which is the opposite column
                // from product types. As a result "DAY" appears once even when several segments
                // supply it.
                dtValidities.PrimaryKey = new DataColumn[] { dtValidities.Columns["Text"] };

                // First forming the exchanges
                arrExchanges = arrExch;
                // Every entry must contain ":"; the part before it is the exchange and the part
                // after it holds the instruments.
                foreach (string str in arrExchanges)
                {
                    strExchange = str.Split(':')[0].Trim();
                    strInstrument = str.Split(':')[1];

                    // With no selection, the selected exchange is set to the current one, so the
                    // comparison below always passes and every exchange is listed. With a
                    // selection, only an exact, case-sensitive match is kept; the entry is trimmed
                    // but the selection is compared as given.
                    if (strSelExchange.Trim().Length == 0)
                        strSelectedExch = strExchange;
                    else
                        strSelectedExch = strSelExchange;

                    if (strExchange == strSelectedExch)
                    {
                        DataRow drExchanges = dtExchanges.NewRow();
                        drExchanges[0] = strExchange;
                        drExchanges[1] = strExchange;
                        dtExchanges.Rows.Add(drExchanges);

                        // Forming the instruments for the exchange.
                        arrInstruments = strInstrument.Split('$');
                        // Each instrument piece is handled only inside the exchange that matched,
                        // so instruments of other exchanges are never listed.
                        foreach (string str1 in arrInstruments)
                        {
                            sKey = str1.Split(':')[0].Trim();

                            // Uses the same rule as for exchanges: a blank instrument selection
                            // lets every instrument of the matched exchange through.
                            if (strSelInstrument.Trim().Length == 0)
                                strSelectedInstr = sKey;
                            else
                                strSelectedInstr = strSelInstrument;

                            if (sKey == strSelectedInstr)
                            {
                                DataRow drInstruments = dtInstrumnets.NewRow();
                                drInstruments[0] = sKey;
                                drInstruments[1] = sKey;
                                // Contains looks up the Value key. Adding a duplicate without this
                                // check would throw ConstraintException.
                                if (!dtInstrumnets.Rows.Contains(sKey))
                                    dtInstrumnets.Rows.Add(drInstruments);

                                // The segment ID links the three strings: product types and
                                // validities are found by matching it against the text before ":"
                                // in each entry.
                                strMarketSegmentID = GetMarketSegmentID(strExchange, sKey);

                                // Forming the product types for the instrument.
                                strProductTypes = string.Empty;
                                // The product-type body was reset just above for each instrument,
                                // so a segment with no entry does not reuse the previous
                                // instrument's list. Only the first entry with this segment ID is
                                // used; later entries with the same ID are ignored.
                                for (int i = 0, loopTo = arrProdType.Length - 1; i <= loopTo; i++)
                                {
                                    if (strMarketSegmentID == arrProdType[i].Split(':')[0])
                                    {
                                        strProductTypes = arrProdType[i].Split(':')[1];
                                        break;
                                    }
                                }

                                // An empty body, such as the "9:" that FormProductTypeString
                                // leaves when no flag is true, is skipped so that no row is built
                                // from a piece without "=".
                                if (strProductTypes.Trim().Length != 0)
                                {
                                    arrProdTypes = strProductTypes.Split('$');
                                    foreach (string str2 in arrProdTypes)
                                    {
                                        // Each piece must contain "=", or arrTemp[1] throws; that
                                        // exception escapes through the rethrowing catch.
                                        arrTemp = str2.Split(new char[] { '=' });
                                        sKey = arrTemp[0];
                                        sVal = arrTemp[1];

                                        DataRow drProdTypes = dtProdTypes.NewRow();
                                        drProdTypes[0] = sKey;
                                        drProdTypes[1] = sVal;
                                        if (!dtProdTypes.Rows.Contains(sVal))
                                            dtProdTypes.Rows.Add(drProdTypes);
                                    }
                                }

                                // Reset for each instrument so that a segment missing from the
                                // validity string does not inherit the previous instrument's
                                // validities.
                                strValidities = string.Empty;
                                for (int i = 0, loopTo1 = arrValidity.Length - 1; i <= loopTo1; i++)
                                {
                                    if (strMarketSegmentID == arrValidity[i].Split(':')[0])
                                    {
                                        strValidities = arrValidity[i].Split(':')[1];
                                        break;
                                    }
                                }

                                // The ternary avoids splitting an empty string, which would give
                                // one piece with no "=" and fail at arrTemp[1].
                                arrValidities = strValidities.Trim().Length != 0 ? strValidities.Split('$') : new string[0];
                                foreach (string str3 in arrValidities)
                                {
                                    arrTemp = str3.Split(new char[] { '=' });
                                    sKey = arrTemp[0];
                                    sVal = arrTemp[1];

                                    DataRow drValidities = dtValidities.NewRow();
                                    drValidities[0] = sKey;
                                    drValidities[1] = sVal;
                                    // Checks by name so that a validity offered by several
                                    // segments is listed once, with the code from the first
                                    // segment seen.
                                    if (!dtValidities.Rows.Contains(sKey))
                                        dtValidities.Rows.Add(drValidities);
                                }
                            }
                        }
                    }
                }

                // The DataSet is built only after all parsing succeeds, so a failure never returns
                // a partly filled set.
                dsCRPDetails = new DataSet();
                dsCRPDetails.Tables.Add(dtExchanges);
                dsCRPDetails.Tables.Add(dtInstrumnets);
                dsCRPDetails.Tables.Add(dtProdTypes);
                dsCRPDetails.Tables.Add(dtValidities);
            }
            catch (Exception)
            {
                // The exception is rethrown, so on this path the caller receives the exception
                // rather than a null DataSet.
                dsCRPDetails = null;
                throw;
            }

            return dsCRPDetails;
        }

        /// <summary>
        /// This method will form the product type string for every market segment based on the visbility.
        /// </summary>
        /// <param name="strMarketSegmentID"></param>
        /// <param name="strManagerVersion"></param>
        /// <param name="strCarryFwd"></param>
        /// <param name="strIntraday"></param>
        /// <param name="strMP"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string FormProductTypeString(string strMarketSegmentID, string strManagerVersion, string strCarryFwd, string strIntraday, string strMP, string strBracketOrderFlag)
        {
            // Produces one product-type entry, "segmentId:Text=Code$...|", for a single segment.
            // Each flag is a string compared case-insensitively to "TRUE" and must not be null,
            // because ToUpper is called on it. The codes are fixed: intraday M, carry forward D,
            // MP, and bracket B. Example: segment "1" with intraday and carry forward true gives
            // "1:" + intraday text + "=M$" + carry-forward text + "=D|". With every flag false,
            // the result is "1:|".
            try
            {
                string strEqual = "=";
                string strVertBar = "|";
                string strColon = ":";
                string strDollar = "$";
                string strProductTypeString = string.Empty;

                strProductTypeString = strProductTypeString + strMarketSegmentID + strColon;

                if ((strIntraday.ToUpper() == "TRUE"))
                {
                    // Segment "9" keeps code M but shows the margin label instead of the intraday
                    // label; the carry-forward step below swaps in the delivery label the same
                    // way.
                    if (strMarketSegmentID == "9")
                    {
                        strProductTypeString = strProductTypeString + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + strEqual + "M" + strDollar;
                    }
                    else
                    {
                        strProductTypeString = strProductTypeString + Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT + strEqual + "M" + strDollar;
                    }
                }

                if ((strCarryFwd.ToUpper() == "TRUE"))
                {
                    if (strMarketSegmentID == "9")
                    {
                        strProductTypeString = strProductTypeString + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT + strEqual + "D" + strDollar;
                    }
                    else
                    {
                        strProductTypeString = strProductTypeString + Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT + strEqual + "D" + strDollar;
                    }
                }

                if ((strMP.ToUpper() == "TRUE"))
                {
                    strProductTypeString = strProductTypeString + Constants.C_S_PRODUCTTYPE_MP_TEXT + strEqual + "MP" + strDollar;
                }

                if (strBracketOrderFlag.ToUpper() == "TRUE")
                {
                    strProductTypeString = strProductTypeString + Constants.BRACKET_ORDER_TEXT + strEqual + "B" + strDollar;
                }

                // "$" is stripped only when at least one flag added text; otherwise the entry
                // stays "segmentId:" before the "|" is appended.
                if ((strProductTypeString.EndsWith(strDollar)))
                {
                    strProductTypeString = strProductTypeString.Substring(0, (strProductTypeString.Length - 1));
                }
                // Unlike AllowedValidity, this method keeps the trailing "|", so callers can
                // concatenate entries directly.
                strProductTypeString += strVertBar;

                return strProductTypeString;

            }
            catch (Exception)
            {
                throw;
            }
        }

        private static string FormProductTypeStringForIPO(string strMarketSegmentID, string strManagerVersion, string strIPO, string strOFS, string strBonds)
        {
            try
            {
                string strEqual = "=";
                string strVertBar = "|";
                string strColon = ":";
                string strDollar = "$";
                string strProductTypeString = string.Empty;

                strProductTypeString = strProductTypeString + strMarketSegmentID + strColon;

                if ((strManagerVersion == "9.1.0.5+") || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                {
                    if (strOFS.ToUpper() == "TRUE")
                    {
                        strProductTypeString = strProductTypeString + Constants.C_S_PRODUCTTYPE_OFS_TEXT + strEqual + "M" + strDollar;
                    }
                }

                // Uses the same trailing-separator handling as FormProductTypeString, so the
                // output fits into the same "|"-joined list.
                if ((strProductTypeString.EndsWith(strDollar)))
                {
                    strProductTypeString = strProductTypeString.Substring(0, (strProductTypeString.Length - 1));
                }
                strProductTypeString += strVertBar;

                return strProductTypeString;

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// We are forming the validity sting with the  help of switch case.
        /// </summary>
        /// <param name="strMarketSegmentID"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        private static string FormValidityString(string strMarketSegmentID)
        {
            // Maps a segment ID to its validity entry, which always ends in "|". Default segments
            // get DAY=1, IOC=4, GTD=2 and GTC=3, with EOS=5 added only for "5". "13" and "14" get
            // DAY and IOC, and "37" gets DAY, IOC and EOS. "33" gets nothing and returns "||". The
            // remaining IDs, "9" and "10", get DAY, IOC, EOS and FillOrKill=6.
            try
            {
                string strEqual = "=";
                string strVertBar = "|";
                string strColon = ":";
                string strDollar = "$";
                string strValidityTypeString = string.Empty;

                // & and | are the non-short-circuit bool operators; every comparison is
                // side-effect free, so they behave like && and ||. The first test catches every ID
                // outside 9, 10, 13, 14, 33 and 37, so the final else is reached only by "9" and
                // "10".
                if ((strMarketSegmentID != "9") & (strMarketSegmentID != "10") & (strMarketSegmentID != "13") & (strMarketSegmentID != "14") & (strMarketSegmentID != "33") & (strMarketSegmentID != "37"))
                {
                    strValidityTypeString = strValidityTypeString + strMarketSegmentID + strColon;
                    strValidityTypeString = strValidityTypeString + "DAY" + strEqual + 1 + strDollar;
                    strValidityTypeString = strValidityTypeString + "IOC" + strEqual + 4 + strDollar;
                    strValidityTypeString = strValidityTypeString + "GTD" + strEqual + 2 + strDollar;
                    strValidityTypeString = strValidityTypeString + "GTC" + strEqual + 3 + strDollar;

                    if ((strMarketSegmentID == "5"))
                    {
                        strValidityTypeString = strValidityTypeString + "EOS" + strEqual + 5 + strDollar;
                    }
                }
                else if ((strMarketSegmentID == "13") | (strMarketSegmentID == "14"))
                {
                    strValidityTypeString = strValidityTypeString + strMarketSegmentID + strColon;
                    strValidityTypeString = strValidityTypeString + "DAY" + strEqual + 1 + strDollar;
                    strValidityTypeString = strValidityTypeString + "IOC" + strEqual + 4 + strDollar;
                }
                else if ((strMarketSegmentID == "33"))
                {
                    // For "33" only "|" is written. With no trailing "$" to strip, the closing
                    // step appends another "|", giving "||", which splits into two empty entries.
                    strValidityTypeString += "|";
                }
                else if ((strMarketSegmentID == "37"))
                {
                    strValidityTypeString = strValidityTypeString + strMarketSegmentID + strColon;
                    strValidityTypeString = strValidityTypeString + "DAY" + strEqual + 1 + strDollar;
                    strValidityTypeString = strValidityTypeString + "IOC" + strEqual + 4 + strDollar;
                    strValidityTypeString = strValidityTypeString + "EOS" + strEqual + 5 + strDollar;
                }
                else
                {
                    strValidityTypeString = strValidityTypeString + strMarketSegmentID + strColon;
                    strValidityTypeString = strValidityTypeString + "DAY" + strEqual + 1 + strDollar;
                    strValidityTypeString = strValidityTypeString + "IOC" + strEqual + 4 + strDollar;
                    strValidityTypeString = strValidityTypeString + "EOS" + strEqual + 5 + strDollar;
                    strValidityTypeString = strValidityTypeString + "FillOrKill" + strEqual + 6 + strDollar;

                }


                // Example: "6" builds "6:DAY=1$IOC=4$GTD=2$GTC=3$", which is trimmed and then
                // closed as "6:DAY=1$IOC=4$GTD=2$GTC=3|".
                if ((strValidityTypeString.EndsWith(strDollar)))
                    strValidityTypeString = strValidityTypeString.Substring(0, (strValidityTypeString.Length - 1));
                strValidityTypeString += strVertBar;

                return strValidityTypeString;


            }
            catch (Exception)
            {
                throw;
            }

        }

        #endregion

        /// <summary>
        /// This function will form the data table with market segment and exchanges.
        /// </summary>
        /// <param name="dcExchAllowed"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static DataTable GetExchangeswithMappedSegmentId(Dictionary<string, string> dcExchAllowed)
        {
            // Lists every enabled segment as a (SegmentId, Exchange) row, with longer display
            // labels than AllowedExchForSpanMargin. It covers twenty-three keys, including "1",
            // "8", "512", "8192", "524288" and "1048576", which that method does not read. There
            // is no try block, so a missing key raises KeyNotFoundException to the caller instead
            // of producing null.
            DataTable dt = new DataTable();
            dt.Columns.Add("SegmentId", typeof(string));
            dt.Columns.Add("Exchange", typeof(string));
            string NSE_CM = string.Empty;
            string NSE_FandO = string.Empty;
            string BSE_CM = string.Empty;
            string BSE_FandO = string.Empty;
            string MCX = string.Empty;
            string NCDEX = string.Empty;
            string NSEL_SPTCOM = string.Empty;
            string MSE_Curr = string.Empty;
            string NSECDS = string.Empty;
            string BSECDS = string.Empty;
            string MSE_FIM = string.Empty;
            string MSE_CM = string.Empty;
            string MSE_FandO = string.Empty;
            string DSE_CM = string.Empty;
            string BSECOMM = string.Empty;
            string BFX = string.Empty;
            string DGCX = string.Empty;
            string NSE_COMD = string.Empty;
            string NSEOTS = string.Empty;
            string DFM = string.Empty;
            string ADX = string.Empty;
            string LPPlus = string.Empty;
            string ICEX = string.Empty;

            NSE_CM = dcExchAllowed["1"];
            NSE_FandO = dcExchAllowed["2"];
            BSE_CM = dcExchAllowed["8"];
            BSE_FandO = dcExchAllowed["4"];
            MCX = dcExchAllowed["16"];

            NCDEX = dcExchAllowed["64"];

            NSEL_SPTCOM = dcExchAllowed["256"];

            MSE_Curr = dcExchAllowed["1024"];
            NSECDS = dcExchAllowed["2048"];
            BSECDS = dcExchAllowed["268435456"];
            MSE_CM = dcExchAllowed["512"];
            MSE_FandO = dcExchAllowed["4096"];
            DSE_CM = dcExchAllowed["8192"];
            BSECOMM = dcExchAllowed["16384"];
            BFX = dcExchAllowed["262144"];
            DGCX = dcExchAllowed["65536"];
            NSE_COMD = dcExchAllowed["32768"];
            NSEOTS = dcExchAllowed["536870912"];
            DFM = dcExchAllowed["524288"];
            ADX = dcExchAllowed["1048576"];
            MSE_FIM = dcExchAllowed["134217728"];
            LPPlus = dcExchAllowed["2097152"];
            ICEX = dcExchAllowed["8388608"];
            // Only the exact value "ON" enables a row. Rows follow this fixed order, and no "ALL"
            // row is added here.
            if (NSE_CM == "ON") dt.Rows.Add("1", "NSE CASH");
            if (NSE_FandO == "ON") dt.Rows.Add("2", "NSE DERIVATIVES");
            if (BSE_CM == "ON") dt.Rows.Add("8", "BSE CASH");
            if (BSE_FandO == "ON") dt.Rows.Add("4", "BSE DERIVATIVES");
            if (MCX == "ON") dt.Rows.Add("16", "MCX DERIVATIVES");
            if (BFX == "ON") dt.Rows.Add("262144", "BFX");
            if (DGCX == "ON") dt.Rows.Add("65536", "DGCX");
            if (NSE_COMD == "ON") dt.Rows.Add("32768", "NSECOMM");
            if (NCDEX == "ON") dt.Rows.Add("64", "NCDEX FUTURES");
            if (NSEL_SPTCOM == "ON") dt.Rows.Add("256", "NSEL SPTCOM");
            if (MSE_Curr == "ON") dt.Rows.Add("1024", "MSE CURRENCY");
            if (MSE_CM == "ON") dt.Rows.Add("512", "MSE EQUITIES");
            if (MSE_FandO == "ON") dt.Rows.Add("4096", "MSE DERIVATIVES");
            if (DSE_CM == "ON") dt.Rows.Add("8192", "DSE EQUITIES");
            if (BSECOMM == "ON") dt.Rows.Add("16384", "BSE COMMODITY");
            if (NSECDS == "ON") dt.Rows.Add("2048", "NSECDS");
            if (BSECDS == "ON") dt.Rows.Add("268435456", "BSECDS");
            if (NSEOTS == "ON") dt.Rows.Add("536870912", "NSE-OTS");
            if (DFM == "ON") dt.Rows.Add("524288", "DFM CASH");
            if (ADX == "ON") dt.Rows.Add("1048576", "ADX CASH");
            if (MSE_FIM == "ON") dt.Rows.Add("134217728", "MSE-FIM");
            // The label for "2097152" comes from DaldeRel.ConfigManager.C_S_GBOT_FUTURES_DESC
            // rather than from a literal, so it follows that constant.
            if (LPPlus == "ON") dt.Rows.Add("2097152", DaldeRel.ConfigManager.C_S_GBOT_FUTURES_DESC);
            if (ICEX == "ON") dt.Rows.Add("8388608", "ICEX");
            return dt;
        }

    }
}
