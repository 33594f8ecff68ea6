/*
 * Converts prices, dates and market-segment codes into display text for the application. Price
 * text arrives as an integer in the smallest unit. ConvertToRe divides it by a per-segment divisor
 * read from the decimal-location text. GetFormattedPrice then derives a decimal count from that
 * same text and passes the scaled value to FormatNumber, which inserts grouping commas. Segment
 * ids are translated by separate lookups into another numeric code, a short mobile label or an
 * exchange name, and the date helpers count seconds from one shared baseline date string. The
 * ConvertToRe and GetFormattedPrice methods catch failures and return "0.00", while the date and
 * mobile-label methods let parse exceptions reach the caller.
 */
#region Using Directives
using System;
using System.Collections;
using System.Web;
using LORVETRO.Constants;
using DaldeRel;

#endregion


namespace IxtaRix
{
    /// <summary>
    /// This class contains commonly used methods
    /// </summary>

    public static partial class CommonMethods
    {
        /// <summary>
        /// Fallback text that the price conversions return when input is empty or cannot be parsed,
        /// so callers still get a displayable number.
        /// </summary>
        public const string strZero = "0.00";
        /// <summary>
        /// Static, so a single table is shared across every request in the application domain.
        /// </summary>
        private static Hashtable htMarketStatus;
        /// <summary>
        /// Static flag, shared application-wide in the same way as the table above.
        /// </summary>
        private static int _intStartUpFlag;

        /// <summary>
        /// Static, so one value is shared by every request and user in the application domain. The
        /// getter and setter only pass through to iAMOLicenseAllowedForUser.
        /// </summary>
        public static String AMOLicenseAllowedForUser
        {
            get { return iAMOLicenseAllowedForUser; }
            set { iAMOLicenseAllowedForUser = value; }
        }

        /// <summary>
        /// Reports whether the ASP.NET cache currently holds an entry under the given name. An
        /// entry that has expired or been removed reads as null and returns false.
        /// </summary>
        public static bool CacheCheck(string strCacheName)
        {
            try
            {
                // HttpContext.Current is null outside a request, so this access throws there and
                // the catch reports false instead of failing.
                if (HttpContext.Current.Cache[strCacheName] == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// This method will convert the time into seconds
        /// </summary>
        /// <param name="date"></param>
        /// <param name="st1"></param>
        /// <returns></returns>
        public static string ConvertToSeconds(string date, string st1)
        {
            try
            {
                // sBaselineDate is shared with the other date helpers. Seconds from
                // ConvertToSeconds only round-trip through ConvertToDate while both read the same
                // baseline.
                string BaseLineDate = sBaselineDate;
                // Date and time are joined with a space so that one DateTime.Parse reads both. The
                // accepted format depends on the current culture.
                string strCurrentTime = date + " " + st1;

                //This will convert the Current date time to the seconds			

                DateTime dt1 = DateTime.Parse(BaseLineDate);
                DateTime dt2 = DateTime.Parse(strCurrentTime);
                TimeSpan ts;
                // Example: a time one day and one second after a midnight baseline gives 86401. A
                // time before the baseline gives a negative count.
                ts = dt2.Subtract(dt1);
                // TotalSeconds keeps fractions, so sub-second input produces a decimal string.
                double ndiff = ts.TotalSeconds;

                // ToString uses the current culture, so the decimal separator of a fractional
                // result follows the server setting.
                return ndiff.ToString().Trim();
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// This method will convert the time into seconds, taking only date
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ConvertToSeconds(string date)
        {
            //This will be the base line Date
            string BaseLineDate = sBaselineDate;
            // Fixing the time at midnight gives the seconds at the start of the given day, e.g.
            // exactly 86400 for the day after the baseline when the baseline is itself midnight.
            string st1 = "00:00:00";
            string strCurrentTime = date + " " + st1;

            //This will convert the Current date time to the seconds			

            DateTime dt1 = DateTime.Parse(BaseLineDate);
            // There is no catch in this overload, so text that cannot be parsed throws to the
            // caller.
            DateTime dt2 = DateTime.Parse(strCurrentTime);
            TimeSpan ts;
            ts = dt2.Subtract(dt1);
            return ts.TotalSeconds.ToString().Trim();
        }
        /// <summary>
        /// this method will convert seconds to a date structure
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string ConvertToDate(double seconds)
        {
            // en-GB fixes the language of the month abbreviation in the output regardless of the
            // server culture. The baseline itself is still parsed with the current culture.
            System.Globalization.CultureInfo dk = new System.Globalization.CultureInfo("en-GB");
            //This will be the base line Date
            string BaseLineDate = sBaselineDate;
            DateTime dt1 = DateTime.Parse(BaseLineDate);

            double secs = Convert.ToDouble(seconds);

            dt1.AddSeconds(secs);
            // The output is a two-digit day, a three-letter month and a four-digit year with no
            // separators. Any time of day carried in the seconds is dropped, so this reverses
            // ConvertToSeconds only to day precision.
            string strCurrentTime = dt1.AddSeconds(secs).ToString("ddMMMyyyy", dk);
            return strCurrentTime.Trim();
        }

        /// <summary>
        /// Translates an incoming numeric segment id into another segment code as text through a
        /// fixed table. Some entries come from the MarketSegment enum and the rest are literal
        /// codes.
        /// </summary>
        public static string ConvertToMappedSegmentId(string sSegId)
        {
            try
            {
                // Convert.ToInt32 returns 0 for null, which falls to the default. Non-numeric or
                // out-of-range text throws, and the catch also returns "1".
                switch (Convert.ToInt32(sSegId))
                {
                    case 1:
                        return ((int)MarketSegment.Equity).ToString();
                    case 2:
                        return ((int)MarketSegment.Derivative).ToString();
                    case 36:
                        return "67108864";
                    case 3:
                        return "8";
                    case 4:
                        return ((int)MarketSegment.Derivative_BSE).ToString();
                    case 5:
                        return "16";
                    case 6:
                        return "32";
                    case 7:
                        return "64";
                    case 8:
                        return "128";
                    case 9:
                        return "256";
                    case 10:
                        return "257";
                    case 11:
                        return "1024";
                    case 12:
                        return "1025";
                    case 15:
                        return "512";
                    case 16:
                        return "4096";
                    case 17:
                        return "8192";
                    case 18:
                        return "16384";
                    case 13:
                        return "2048";
                    case 14:
                        return "2049";
                    case 38:
                        return "268435456";
                    case 39:
                        return "268435457";
                    case 21:
                        return "65536";
                    case 22:
                        return "65537";
                    case 25:
                        return "262144";
                    case 26:
                        return "262145";
                    case 19:
                        return "32768";
                    case 20:
                        return "32769";
                    case 40:
                        return "16385";
                    case 33:
                        return "536870912";
                    case 37:
                        return "134217728";
                    case 31:
                        return "524288";
                    case 32:
                        return "1048576";
                    case 27:
                        return "2097152";
                    case 28:
                        return "2097153";
                    case 34:
                        return "8388608";
                    #region Combined Future and Options Segments
                    // These three ids map to the combined-segment enum members. Any id absent from
                    // the table, such as 23 or 24, yields "1".
                    case 521:
                        return ((int)MarketSegment.EQ_Combined).ToString();
                    case 4102:
                        return ((int)MarketSegment.DERIV_Combined).ToString();
                    case 268438528:
                        return ((int)MarketSegment.CURRENCY_Combined).ToString();
                    #endregion
                    default:
                        return "1";
                }
            }
            catch (System.Exception)
            {
                // Unmapped ids and parse failures both return "1", the same text as the default
                // branch.
                return "1";
            }
        }

        /// <summary>
        /// Builds a short label made of the segment text, a space, then the instrument text. The
        /// switch picks the first half and the if chain picks the second, each independently of the
        /// other.
        /// </summary>
        public static string ConvertToMappedSegmentMobile(string strMarketSegmentId, string sInstrumentName)
        {
            // Null gives 0, which matches no branch. Non-numeric text throws, because this method
            // has no catch.
            int iMarketSegmentId = Convert.ToInt32(strMarketSegmentId);
            string SegmentValue = "";
            string InstrumentName = "";
            // Segments not listed leave SegmentValue empty, so the label then starts with a space.
            // For example, Commodity_DFM gets no exchange text here but "E" from the chain below,
            // giving " E".
            switch (iMarketSegmentId)
            {
                case (int)MarketSegment.Equity: //NSE
                case (int)MarketSegment.Derivative:
                case (int)MarketSegment.Interop:
                    SegmentValue = "N";
                    break;
                case (int)MarketSegment.Equity_BSE: //BSE
                case (int)MarketSegment.Derivative_BSE:
                    SegmentValue = "B";
                    break;
                case (int)MarketSegment.Commodity_MX://MCX
                case (int)MarketSegment.Derivative_MX:
                    SegmentValue = "MCX";
                    break;
                case (int)MarketSegment.Commodity_NX://NCDEX
                case (int)MarketSegment.Derivative_NX:
                    SegmentValue = "NDX";
                    break;
                case (int)MarketSegment.Commodity_NSEL://NSEL
                case (int)MarketSegment.Derivative_NSEL:
                    SegmentValue = "NSL";
                    break;

                case (int)MarketSegment.Currency_MSE://MSE
                case (int)MarketSegment.Derivative_MSE:
                case (int)MarketSegment.Equity_GL_MSE:
                case (int)MarketSegment.Derivative_GL_MSE:
                    SegmentValue = "MSE";
                    break;
                case (int)MarketSegment.Currency://NSECDS
                case (int)MarketSegment.Derivative_CDX:
                case (int)MarketSegment.Currency_BSE:
                case (int)MarketSegment.Derivative_CX_BSE:
                    SegmentValue = "CDS";
                    break;
                case (int)MarketSegment.Equity_DSE://DSE
                    SegmentValue = "DSE";
                    break;
                case (int)MarketSegment.Commodity_BSE://BSECOMM
                    SegmentValue = "BSECOMM";
                    break;
                case (int)MarketSegment.Commodity_BFX://BFX
                case (int)MarketSegment.Derivative_BFX:
                    SegmentValue = "BFX";
                    break;
                case (int)MarketSegment.Commodity_DGX://DGCX
                case (int)MarketSegment.Derivative_DGX:
                    SegmentValue = "DGCX";
                    break;
                case (int)MarketSegment.Commodity_NCX://NSECOMM
                    SegmentValue = "NSECOMM";
                    break;
                case (int)MarketSegment.Commodity_UCX://UCX
                    SegmentValue = "UCX";
                    break;
                case (int)MarketSegment.Interop_NSE_OTS://NSE-OTS
                    SegmentValue = "NSE-OTS";
                    break;
                case (int)MarketSegment.Interop_MSE_FIM://MSE-FIM
                    SegmentValue = "MSE-FIM";
                    break;
                case (int)MarketSegment.Commodity_ICEX://ICEX
                    SegmentValue = "ICEX";
                    break;
            }

            // The first matching condition wins. Segments that reach no branch fall to the final
            // else.
            if (iMarketSegmentId == (int)MarketSegment.Equity)
            {
                InstrumentName = "E";
            }
            else if (iMarketSegmentId == (int)MarketSegment.Equity_BSE || iMarketSegmentId == (int)MarketSegment.Equity_DSE || iMarketSegmentId == (int)MarketSegment.Equity_GL_MSE || iMarketSegmentId == (int)MarketSegment.Commodity_DFM || iMarketSegmentId == (int)MarketSegment.Commodity_ADX)
            {
                InstrumentName = "E";
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative && sInstrumentName.ToUpper().StartsWith("FUT"))
            {
                if (sInstrumentName.Equals("FUTSTK")) { InstrumentName = "F STK"; }
                else if (sInstrumentName.Equals("FUTIDX")) { InstrumentName = "F IDX"; }
                else if (sInstrumentName.Equals("FUTIVX")) { InstrumentName = "F IVX"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative && sInstrumentName.ToUpper().StartsWith("OPT"))
            {
                if (sInstrumentName.Equals("OPTSTK")) { InstrumentName = "O STK"; }
                else if (sInstrumentName.Equals("OPTIDX")) { InstrumentName = "O IDX"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_BSE && sInstrumentName.ToUpper().StartsWith("FUT"))
            {
                if (sInstrumentName.Equals("FUTSTK")) { InstrumentName = "F STK"; }
                else if (sInstrumentName.Equals("FUTIDX")) { InstrumentName = "F IDK"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_BSE && sInstrumentName.ToUpper().StartsWith("OPT"))
            {
                if (sInstrumentName.Equals("OPTSTK")) { InstrumentName = "O STK"; }
                else if (sInstrumentName.Equals("OPTIDX")) { InstrumentName = "O IDX"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_GL_MSE && sInstrumentName.ToUpper().StartsWith("FUT"))
            {
                if (sInstrumentName.Equals("FUTSTK")) { InstrumentName = "F STK"; }
                else if (sInstrumentName.Equals("FUTIDX")) { InstrumentName = "F IDK"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_GL_MSE && sInstrumentName.ToUpper().StartsWith("OPT"))
            {
                if (sInstrumentName.Equals("OPTSTK")) { InstrumentName = "O STK"; }
                else if (sInstrumentName.Equals("OPTIDX")) { InstrumentName = "O IDX"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_MX || iMarketSegmentId == (int)MarketSegment.Derivative_NX) { InstrumentName = "COM"; }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_MX || iMarketSegmentId == (int)MarketSegment.Commodity_NX)
            {
                // Unlike the other commodity branches, this one ends with an else, so any
                // unrecognised name is labelled "F".
                if (sInstrumentName.Equals("AUCBI")) { InstrumentName = "AB"; }
                else if (sInstrumentName.Equals("AUCSO")) { InstrumentName = "AS"; }
                else if (sInstrumentName.Equals("AUCTBI")) { InstrumentName = "ATB"; }
                else if (sInstrumentName.Equals("AUCTSO")) { InstrumentName = "ATS"; }
                else if (sInstrumentName.Equals("FUTCOM")) { InstrumentName = "F"; }
                else if (sInstrumentName.Equals("OPTFUT")) { InstrumentName = "O FUT"; }
                else if (sInstrumentName.Equals("COMDTY")) { InstrumentName = "COMDTY"; }
                else if (sInstrumentName.Equals("OPTCOM")) { InstrumentName = "O COM"; }
                else { InstrumentName = "F"; }
            }

            else if (iMarketSegmentId == (int)MarketSegment.Commodity_NSEL)
            {
                if (sInstrumentName.Equals("AUCBI")) { InstrumentName = "AB"; }
                else if (sInstrumentName.Equals("AUCSO")) { InstrumentName = "AS"; }
                else if (sInstrumentName.Equals("AUCTBI")) { InstrumentName = "ATB"; }
                else if (sInstrumentName.Equals("AUCTSO")) { InstrumentName = "ATS"; }
                else if (sInstrumentName.Equals("SPTCOM")) { InstrumentName = "SCOM"; }
                else if (sInstrumentName.Equals("FUTCOM")) { InstrumentName = "F"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_NSEL) { InstrumentName = "COM"; }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_MSE || iMarketSegmentId == (int)MarketSegment.Derivative_CDX || iMarketSegmentId == (int)MarketSegment.Derivative_CX_BSE)
            {
                InstrumentName = "CUR";
            }
            else if (iMarketSegmentId == (int)MarketSegment.Currency_MSE || iMarketSegmentId == 1024)
            {
                if (sInstrumentName.Equals("OPTCUR")) { InstrumentName = "O CUR"; }
                else { InstrumentName = "F"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Currency || iMarketSegmentId == 2048)
            {
                if (sInstrumentName.Equals("FUTCUR")) { InstrumentName = "F CUR"; }
                else if (sInstrumentName.Equals("FUTIRD")) { InstrumentName = "F IRD"; }
                else if (sInstrumentName.Equals("FUTIRT")) { InstrumentName = "F IRT"; }
                else if (sInstrumentName.Equals("FUTIRC")) { InstrumentName = "F IRC"; }
                else if (sInstrumentName.Equals("OPTCUR")) { InstrumentName = "O CUR"; }
                else if (sInstrumentName.Equals("INDEX")) { InstrumentName = "IND"; }
                else if (sInstrumentName.Equals("UNDCUR")) { InstrumentName = "U CUR"; }
                else if (sInstrumentName.Equals("UNDIRC")) { InstrumentName = "U IRC"; }
                else if (sInstrumentName.Equals("UNDIRD")) { InstrumentName = "U IRD"; }
                else if (sInstrumentName.Equals("UNDIRT")) { InstrumentName = "U IRT"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Currency_BSE || iMarketSegmentId == 268435456)
            {
                if (sInstrumentName.Equals("FUTCUR")) { InstrumentName = "F CUR"; }
                else if (sInstrumentName.Equals("OPTCUR")) { InstrumentName = "O CUR"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Interop_NSE_OTS)
            {
                InstrumentName = "E";
            }
            else if (iMarketSegmentId == (int)MarketSegment.Interop_MSE_FIM)
            {
                if (sInstrumentName.Equals("CB")) { InstrumentName = "CB"; }
                else if (sInstrumentName.Equals("GESC")) { InstrumentName = "GSEC"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_BSE || iMarketSegmentId == 16384)
            {
                if (sInstrumentName.Equals("FUTCOM")) { InstrumentName = "F"; }
                else if (sInstrumentName.Equals("OPTFUT")) { InstrumentName = "O FUT"; }
                else if (sInstrumentName.Equals("OPTCOM")) { InstrumentName = "O COM"; }
                else if (sInstrumentName.Equals("COM")) { InstrumentName = "COM"; }
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_ICEX || iMarketSegmentId == 8388608)
            {
                if (sInstrumentName.Equals("FUTCOM")) { InstrumentName = "F"; }
                else if (sInstrumentName.Equals("OPTCOM")) { InstrumentName = "O COM"; }
            }
            else
            {
                // Segments in no branch get a single space, so the result then ends in two spaces,
                // e.g. "N  " for MarketSegment.Interop.
                InstrumentName = " ";
            }
            // Example: Derivative with "OPTIDX" passes the OPT branch and returns "N O IDX".
            return SegmentValue + " " + InstrumentName;
        }


        /// <summary>
        /// converts the Paise string to Automatic Range String
        /// </summary>
        /// <param name="strPrice"></param>
        /// <returns></returns>
        public static string ConvertToRe(string strPrice)
        {
            try
            {
                // The input is integer text in hundredths, so "12345" becomes "123.45". Empty or
                // unparseable text yields strZero.
                if (string.IsNullOrEmpty(strPrice))
                return strZero;

                string strReturnValue = strZero;
                // The "#0.00" pattern keeps two decimals and at least one integer digit, so "5"
                // gives "0.05". The separator follows the current culture.
                strReturnValue = Convert.ToDouble(Convert.ToDouble(strPrice) / 100).ToString("#0.00");
                return strReturnValue;

            }
            catch
            {
                return strZero;
            }

        }


        /// <summary>
        /// converts the Paise string to Automatic Range String
        /// </summary>
        /// <param name="strPrice"></param>
        /// <param name="intMktSegId"></param>
        /// <param name="strDecimalLoc"></param>
        /// <returns></returns>
        public static string ConvertToRe(string strPrice, int intMktSegId, string strDecimalLoc)
        {
            try
            {
                if (string.IsNullOrEmpty(strPrice))
                return strZero;
                string strReturnValue = strZero;
                // This first pass settles the divisor text. For the listed segments, a "0" is
                // replaced with that segment's default and any other value from the caller is
                // kept. Every unlisted segment is forced to "100", whatever the caller passed.
                switch (intMktSegId)
                {
                    case 1024:
                    case 1025:
                    case (int)MarketSegment.Currency_MSE:
                        // A null strDecimalLoc throws at Trim in every branch that tests it. That
                        // includes branches that also check IsNullOrEmpty, because Trim is
                        // evaluated first, and the catch then returns strZero.
                        if (strDecimalLoc.Trim() == "0")
                            strDecimalLoc = "10000";
                        break;

                    case 2048:
                    case 2049:
                    case 268435456:
                    case 268435457:
                    case (int)MarketSegment.CURRENCY_Combined:
                        if (strDecimalLoc.Trim() == "0")
                            strDecimalLoc = "10000000";
                        break;

                    case 262144:
                    case 262145:
                    case (int)MarketSegment.Commodity_BFX:
                    case (int)MarketSegment.Derivative_BFX:
                    case 4096:
                    case 512:
                    case 536870912:
                    case 67108864:
                    case 134217728:
                        if (strDecimalLoc.Trim() == "0" || string.IsNullOrEmpty(strDecimalLoc))
                            strDecimalLoc = "100";
                        break;
                    case (int)MarketSegment.Derivative:
                        if (strDecimalLoc.Trim() == "0" || string.IsNullOrEmpty(strDecimalLoc))
                            strDecimalLoc = "100";
                        break;
                    case 32768:
                        if (strDecimalLoc.Trim() == "0" || string.IsNullOrEmpty(strDecimalLoc))
                            strDecimalLoc = "10000";
                        break;
                    default:
                        strDecimalLoc = "100";
                        break;
                }
                // GetPriceFormatter receives the divisor text after the defaults above have been
                // applied.
                string strFormatter = GetPriceFormatter(strDecimalLoc, intMktSegId);
                // This second pass applies the divisor only for the listed segments, and
                // everything else divides by 100. Segments in the first list but not in this one,
                // such as 67108864 or MarketSegment.Derivative, therefore divide by 100 whatever
                // divisor text they were given.
                switch (intMktSegId)
                {
                    case (int)MarketSegment.Currency_MSE:
                    case (int)MarketSegment.Derivative_MSE:
                    case (int)MarketSegment.Currency:
                    case (int)MarketSegment.Derivative_CDX:
                    case 1024:
                    case 1025:
                    case 2048:
                    case 2049:
                    case 268435456:
                    case 268435457:
                    case (int)MarketSegment.Currency_BSE:
                    case (int)MarketSegment.Derivative_CX_BSE:
                    case 262144:
                    case 262145:
                    case (int)MarketSegment.Commodity_BFX:
                    case (int)MarketSegment.Derivative_BFX:
                    case 512:
                    case 4096:
                    case 536870912:
                    case 134217728:
                    case 32768:
                    case (int)MarketSegment.CURRENCY_Combined:
                        // Example: segment 2048 with divisor text "0" uses "10000000", so price
                        // "735000000" becomes 73.5 before formatting. Divisor text that is not
                        // numeric throws here and is caught.
                        strReturnValue = Convert.ToDouble(Convert.ToDouble(strPrice) / Convert.ToDouble(strDecimalLoc)).ToString(strFormatter);
                        break;
                    default:
                        strReturnValue = Convert.ToDouble(Convert.ToDouble(strPrice) / 100).ToString(strFormatter);

                        break;

                }
                return strReturnValue;
            }
            catch
            {
                return strZero;
            }

        }


        /// <summary>
        /// This method is used to format the number 
        /// </summary>
        /// <param name="dblMoney"></param>
        /// <param name="iDecimalCount"></param>
        /// <returns></returns>
        public static string FormatNumber(double dblMoney, int iDecimalCount)
        {
            // The pattern starts with at least one integer digit, and decimals are appended below.
            string strFormat = "##0";
            Boolean bNegative = false;
            string strReturnValue = string.Empty;
            try
            {
                int i = 0;
                // For iDecimalCount 2 the pattern becomes "##0.00". A count of zero or less keeps
                // whole numbers only.
                if (iDecimalCount > 0)
                {
                    strFormat += ".";
                    for (i = 0; i < iDecimalCount; i++)
                    {
                        strFormat += "0";
                    }
                }
                // Rounding to the fixed decimal count first makes the text length equal the
                // integer digits plus the fraction and point, which the grouping count below
                // relies on.
                strReturnValue = string.Format("{0:F" + iDecimalCount + "}", dblMoney);
                // The sign is removed so it is not counted as a digit, and it is put back after
                // formatting.
                if (strReturnValue.StartsWith("-"))
                {
                    strReturnValue = strReturnValue.Substring(1);
                    bNegative = true;
                }
                // Removing the decimals and the point leaves iMaxlen as the number of integer
                // digits.
                int iMaxlen = strReturnValue.Length;
                if (iDecimalCount > 0)
                    iMaxlen = iMaxlen - iDecimalCount - 1;
                // Up to three integer digits need no separator. Beyond that, one more group is
                // added for every two further digits, rounding up: 1234567 has 7 digits, which
                // leaves 4 and so two groups.
                if (iMaxlen > 3)
                {
                    iMaxlen = iMaxlen - 3;
                    int nCount = iMaxlen % 2 == 0 ? (iMaxlen / 2) : ((iMaxlen / 2) + 1);
                    for (i = 0; i < nCount; i++)
                    {
                        // Each prefix adds two digit placeholders and a comma, escaped by the
                        // backslash so it prints literally instead of acting as a thousands
                        // separator. For 1234567.891 with 2 decimals the pattern becomes
                        // "#0\,#0\,##0.00" and the result "12,34,567.89". A six-digit value such
                        // as 123456 gives "1,23,456.00".
                        strFormat = "#0\\," + strFormat;
                    }
                }
            }
            catch
            {
                strFormat = "{0:F" + iDecimalCount + "}";
            }
            // The rounded text is parsed back with the current culture and formatted with the
            // built pattern. This line is outside the try, so an exception here reaches the
            // caller.
            strReturnValue = Convert.ToDouble(strReturnValue).ToString(strFormat);
            if (bNegative)
                strReturnValue = "-" + strReturnValue;
            return strReturnValue;
        }
        /// <summary>
        /// returns price in re formatted 
        /// </summary>
        /// <param name="price"></param>
        /// <param name="mktSegId"></param>
        /// <param name="decimalLoc"></param>
        /// <returns></returns>
        public static string GetFormattedPrice(string price, int mktSegId, string decimalLoc,string sInstrumentName = "")
        {
            string strFormat = "###";
            try
            {
                // iTempCount is the number of decimals shown. It stays 2 unless a branch below
                // changes it.
                int iTempCount = 2;
                // Example: segment 1024, decimalLoc "0", price "735000" chooses four decimals.
                // ConvertToRe then divides by "10000" to give 73.5, and FormatNumber returns
                // "73.5000" if ConvertToRe's formatter keeps that value.
                switch (mktSegId)
                {
                    case 1024:
                    case 1025:
                    case (int)MarketSegment.Currency_MSE:
                        // With divisor text "0" or the explicit default, four decimals are shown.
                        // Any other divisor keeps two.
                        if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000")
                            iTempCount = 4;
                        break;
                    case 2048:
                    case 2049:
                    case 268435456:
                    case 268435457:
                    case (int)MarketSegment.CURRENCY_Combined:
                        if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000000")
                            iTempCount = 4;
                        break;
                    case 262144:
                    case 262145:
                    case 4096:
                    case 512:
                    case 536870912:
                    case 67108864:
                    case 134217728:
                        // The decimal count is the length of the divisor text minus one, which
                        // matches the zeros in a power-of-ten string, so "1000" gives 3. Unlike
                        // the default branch, null divisor text throws here and ends in the catch.
                        if (decimalLoc.Trim() != "0" && decimalLoc.Trim() != "")
                            iTempCount = decimalLoc.Length - 1;
                        break;
                    case 32768:
                    case (int)MarketSegment.Commodity_NCX:
                        // These segments always show two decimals, whatever divisor text is
                        // passed.
                        iTempCount = 2;
                        break;
                    default:
                        if (!string.IsNullOrEmpty(decimalLoc) && decimalLoc.Trim() != "0")
                            iTempCount = decimalLoc.Length - 1;
                        break;
                }
                // FormatNumber below works on the text that ConvertToRe returns, not on the raw
                // price.
                strFormat = ConvertToRe(price, mktSegId, decimalLoc);

                // Derivative_GL_MSE gets no grouping. Futures return "0", and other instruments
                // return ConvertToRe's text unchanged. A null sInstrumentName throws here and
                // yields strZero.
                if (mktSegId == (int)MarketSegment.Derivative_GL_MSE)
                {
                    if (sInstrumentName.ToUpper().StartsWith("FUT"))
                        strFormat = "0";
                }
                else
                    strFormat = FormatNumber(Convert.ToDouble(strFormat), iTempCount);
            }

            catch
            {
                strFormat = strZero;
            }
            return strFormat;
        }
        /// <summary>
        /// returns price in re formatted 
        /// </summary>
        /// <param name="price"></param>
        /// <param name="mktSegId"></param>
        /// <param name="decimalLoc"></param>
        /// <returns></returns>
        public static string GetFormattedPriceMNP(string price, int mktSegId, string decimalLoc)
        {
            string strFormat = "###";
            try
            {
                // The decimal-count rules follow GetFormattedPrice, but the price is formatted as
                // given with no scaling. "735000" is shown as "7,35,000.00", not divided.
                int iTempCount = 2;
                switch (mktSegId)
                {
                    case 1024:
                    case 1025:
                    case (int)MarketSegment.Currency_MSE:
                        if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000")
                            iTempCount = 4;
                        break;
                    case 2048:
                    case 2049:
                    case 268435456:
                    case 268435457:
                        // CURRENCY_Combined has no branch in this switch, so it takes the default
                        // rule, and divisor text "0" leaves two decimals rather than four.
                        if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000000")
                            iTempCount = 4;
                        break;
                    case (int)MarketSegment.Commodity_BFX:
                    case 262145:
                    case 4096:
                    case 512:
                    case 536870912:
                    case 67108864:
                    case 134217728:
                        if (decimalLoc.Trim() != "0" && decimalLoc.Trim() != "")
                            iTempCount = decimalLoc.Length - 1;
                        break;
                    default:
                        if (!string.IsNullOrEmpty(decimalLoc) && decimalLoc.Trim() != "0")
                            iTempCount = decimalLoc.Length - 1;
                        else if (mktSegId == 32768 || mktSegId == (int)MarketSegment.Commodity_NCX)
                        {
                            if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000")
                                iTempCount = 2;
                        }
                        break;
                }
                strFormat = FormatNumber(Convert.ToDouble(price), iTempCount);
            }

            catch
            {
                strFormat = strZero;
            }
            return strFormat;
        }
        /// <summary>
        /// returns price in re formatted 
        /// </summary>
        /// <param name="price"></param>
        /// <param name="mktSegId"></param>
        /// <param name="decimalLoc"></param>
        /// <returns></returns>
        public static string GetFormattedPrice(double dblPrice, int mktSegId, string decimalLoc)
        {
            string strFormat = "###";
            try
            {
                // This overload takes an already numeric price and applies only the decimal-count
                // rules. Unlike the string overload, it never divides by the divisor and has no
                // futures case for Derivative_GL_MSE.
                int iTempCount = 2;
                switch (mktSegId)
                {
                    case 1024:
                    case 1025:
                    case (int)MarketSegment.Currency_MSE:
                        if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000")
                            iTempCount = 4;
                        break;
                    case 2048:
                    case 2049:
                    // This overload also gives four decimals to Currency, Currency_BSE and
                    // Derivative_CX_BSE when the divisor text is "0" or "10000000".
                    case (int)MarketSegment.Currency:
                    case 268435456:
                    case 268435457:
                    case (int)MarketSegment.Currency_BSE:
                    case (int)MarketSegment.Derivative_CX_BSE:
                        if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000000")
                            iTempCount = 4;
                        break;
                    case (int)MarketSegment.Commodity_BFX:
                    case 262145:
                    case 4096:
                    case 512:
                    case (int)MarketSegment.Derivative_GL_MSE:
                    case (int)MarketSegment.Equity_GL_MSE:
                    case (int)MarketSegment.Interop_NSE_OTS:
                    case 67108864:
                    case 134217728:
                    case (int)MarketSegment.Interop_MSE_FIM:
                        // These segments take their decimals from the divisor length. Null divisor
                        // text throws at Trim and returns strZero.
                        if (decimalLoc.Trim() != "0" && decimalLoc.Trim() != "")
                            iTempCount = decimalLoc.Length - 1;
                        break;
                    default:
                        if (!string.IsNullOrEmpty(decimalLoc) && decimalLoc.Trim() != "0")
                            iTempCount = decimalLoc.Length - 1;
                        else if (mktSegId == 32768 || mktSegId == (int)MarketSegment.Commodity_NCX)
                        {
                            if (decimalLoc.Trim() == "0" || decimalLoc.Trim() == "10000")
                                iTempCount = 2;
                        }
                        break;
                }
                // Example: 1234.5 with two decimals gives "1,234.50".
                strFormat = FormatNumber(dblPrice, iTempCount);
            }

            catch
            {
                strFormat = strZero;
            }
            return strFormat;
        }

        /// <summary>
        /// gets the exchange name on the basis of the Market Segment Id
        /// </summary>
        /// <param name="iMarketSegmentId"></param>
        /// <returns></returns>
        public static string GetExchangeName(int iMarketSegmentId)
        {
            // An unmatched id returns this empty string, so the caller gets no exchange name
            // rather than an error.
            string strExchange = string.Empty;
            // Conditions are tested in order and the first match wins. Several segments belonging
            // to one exchange share a branch.
            if (iMarketSegmentId == (int)MarketSegment.Equity || iMarketSegmentId == (int)MarketSegment.Derivative || iMarketSegmentId == (int)MarketSegment.Interop)
            {
                strExchange = "NSE".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Equity_BSE || iMarketSegmentId == (int)MarketSegment.Derivative_BSE)
            {
                strExchange = "BSE".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_MX || iMarketSegmentId == (int)MarketSegment.Derivative_MX)
            {
                strExchange = "MCX".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_NX || iMarketSegmentId == (int)MarketSegment.Derivative_NX)
            {
                strExchange = "NCDEX".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_NSEL || iMarketSegmentId == (int)MarketSegment.Derivative_NSEL)
            {
                strExchange = "NSEL".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Currency_MSE || iMarketSegmentId == (int)MarketSegment.Derivative_MSE || iMarketSegmentId == (int)MarketSegment.Equity_GL_MSE || iMarketSegmentId == (int)MarketSegment.Derivative_GL_MSE)
            {
                strExchange = "MSE".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Currency || iMarketSegmentId == (int)MarketSegment.Derivative_CDX)
            {
                strExchange = "NSECDS".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Currency_BSE || iMarketSegmentId == (int)MarketSegment.Derivative_CX_BSE)
            {
                strExchange = "BSECDS".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Equity_DSE)
            {
                strExchange = "DSE".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_BSE)
            {
                strExchange = "BSECOMM".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_BFX || iMarketSegmentId == (int)MarketSegment.Derivative_BFX)
            {
                strExchange = "BFX".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Derivative_DGX || iMarketSegmentId == (int)MarketSegment.Commodity_DGX)
            {
                strExchange = "DGCX".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_UCX)
            {
                strExchange = "UCX".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_NCX)
            {
                strExchange = "NSECOMM".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Interop_NSE_OTS)
            {
                strExchange = "NSE-OTS".ToString();
            }

            else if (iMarketSegmentId == (int)MarketSegment.Commodity_DFM)
            {
                strExchange = "DFM".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_ADX)
            {
                strExchange = "ADX".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Interop_MSE_FIM)
            {
                strExchange = "MSE-FIM".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.Global)
            {
                // The Global segment's name comes from ConfigManager rather than a fixed string,
                // so it follows that setting.
                strExchange = ConfigManager.C_S_GBOT_EXCHANGE_TEXT.ToString();
            }
            #region Combined Segments
            else if (iMarketSegmentId == (int)MarketSegment.EQ_Combined)
            {
                // These combined-segment ids are the ones ConvertToMappedSegmentId returns for its
                // inputs 521, 4102 and 268438528.
                strExchange = "EQ Combined".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.DERIV_Combined)
            {
                strExchange = "Derv Combined".ToString();
            }
            else if (iMarketSegmentId == (int)MarketSegment.CURRENCY_Combined)
            {
                strExchange = "Currency Combined".ToString();
            }
            #endregion
            else if (iMarketSegmentId == (int)MarketSegment.Commodity_ICEX)
            {
                strExchange = "ICEX".ToString();
            }
            return strExchange;
        }
    }
}
