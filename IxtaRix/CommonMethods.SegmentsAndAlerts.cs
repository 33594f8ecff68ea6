/*
 * Static helpers, shared across the program, that translate market segment IDs between a plain
 * form (small integers such as 3 or 13) and a mapped, flag-like form (such as 8 or 2048), build
 * exchange labels and display names for scrips, run Enterprise Library stored-procedure calls for
 * periodicity, tick/lot data and banned-scrip status, compute order value with brokerage, and
 * assemble SetAlerts request objects. ConvertToUnMappedSegmentId turns mapped IDs back into plain
 * ones, while the two Find methods pair each ID with its counterpart within the same scheme. Both
 * alert builders share one rule for scaling the user's value and choose a message code from an
 * operation number. Several lookups swallow exceptions and return a default, while
 * CheckIfBannedScrip rethrows database errors to its caller.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxtaRix
{
    //Contains all static functions, to be used by the other classes.
    //made it static so that any code in the project can access it.
    public static partial class CommonMethods
    {
        /// <summary>
        /// Reads a single combined periodicity value from the database for the given manager
        /// version and returns it as a 64-bit number. Callers get 4095 whenever the query yields
        /// nothing usable, so the return value is never an error signal.
        /// </summary>
        public static Int64 GetAllExchangeCombinedPeriodicity(string strPGConnstring,string strUserId,string strManagerVersion)
        {
            
            // Fallback returned when the scalar is null or when anything in the try block throws.
            Int64 iNetPeriodicity = 4095;

            try
            {
                    // Each call builds its Database from the connection name passed in, so nothing
                    // is cached between calls.
                    Database database = DatabaseFactory.CreateDatabase(strPGConnstring, true);
                    // Enterprise Library matches parameter values to the stored procedure's
                    // parameters by position, so the manager version must stay the procedure's
                    // first parameter.
                    var enbledPeriodicityObj = database.ExecuteScalar("stp_GetAllExchangeCombinedPeriodicity", strManagerVersion);

                    // A query that returns no rows yields null here, which keeps the 4095 default.
                    if (enbledPeriodicityObj == null)
                    {
                        iNetPeriodicity = 4095;
                    }
                    else
                    {
                        // A DBNull result cannot be converted and throws here; the empty catch
                        // then leaves iNetPeriodicity at 4095.
                        iNetPeriodicity = Convert.ToInt64(enbledPeriodicityObj);
                    }
                
            }
            catch (Exception)
            {

            }

            return iNetPeriodicity;

        }
        /// <summary>
        /// Maps a plain segment ID to its paired plain segment ID, for example 4 to 3 and 5 to 6.
        /// The pairing is not symmetric: 2 maps to 1, but 1 is not listed and returns 0.
        /// </summary>
        public static int FindUnderlyingSegmentID(int intMktSegID)
        {
            // Any segment ID not named in the switch comes back as 0, so callers must treat 0 as
            // "no pairing".
            int IntegerUnderlyingSegmentID = 0;
            try
            {
                switch (intMktSegID)
                {

                    case 2:
                        IntegerUnderlyingSegmentID = 1;
                        break;
                    case 4:
                        IntegerUnderlyingSegmentID = 3;
                        break;
                    case 5:
                        IntegerUnderlyingSegmentID = 6;
                        break;
                    case 25:
                        IntegerUnderlyingSegmentID = 26;
                        break;
                    case 21:
                        IntegerUnderlyingSegmentID = 22;
                        break;
                    case 19:
                        IntegerUnderlyingSegmentID = 20;
                        break;
                    case 7:
                        IntegerUnderlyingSegmentID = 8;
                        break;
                    case 9:
                        IntegerUnderlyingSegmentID = 10;
                        break;
                    case 11:
                        IntegerUnderlyingSegmentID = 12;
                        break;
                    case 16:
                        IntegerUnderlyingSegmentID = 15;
                        break;
                    // Segment 37 is paired with itself, so callers get back the ID they passed in.
                    case 37:
                        IntegerUnderlyingSegmentID = 37;
                        break;
                    case 13:
                        IntegerUnderlyingSegmentID = 14;
                        break;
                    case 38:
                        IntegerUnderlyingSegmentID = 39;
                        break;
                    // Segment 33 shares its pair with segment 2; both return 1.
                    case 33:
                        IntegerUnderlyingSegmentID = 1;
                        break;
                    case 27:
                        IntegerUnderlyingSegmentID = 28;
                        break;

                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return IntegerUnderlyingSegmentID;
        }

        /// <summary>
        /// Same pairing idea as FindUnderlyingSegmentID, but it works on mapped IDs and returns a
        /// mapped ID. For example, mapped 4 gives 8. ConvertToUnMappedSegmentId turns those into
        /// "4" and "3", which matches FindUnderlyingSegmentID(4) == 3. Unlisted IDs return 0.
        /// </summary>
        public static int FindUnderlyingMappedSegmentID(int intMktSegID)
        {
            int IntegerUnderlyingSegmentID = 0;
            try
            {
                switch (intMktSegID)
                {

                    case 2:
                        IntegerUnderlyingSegmentID = 1;
                        break;
                    case 4:
                        IntegerUnderlyingSegmentID = 8;
                        break;
                    case 16:
                        IntegerUnderlyingSegmentID = 32;
                        break;
                    case 262144:
                        IntegerUnderlyingSegmentID = 262145;
                        break;
                    case 65536:
                        IntegerUnderlyingSegmentID = 65537;
                        break;
                    case 32768:
                        IntegerUnderlyingSegmentID = 32769;
                        break;
                    case 16384:
                        IntegerUnderlyingSegmentID = 16385;
                        break;
                    case 64:
                        IntegerUnderlyingSegmentID = 128;
                        break;
                    case 256:
                        IntegerUnderlyingSegmentID = 257;
                        break;
                    case 1024:
                        IntegerUnderlyingSegmentID = 1025;
                        break;
                    case 4096:
                        IntegerUnderlyingSegmentID = 512;
                        break;
                    // Like plain segment 37, mapped 134217728 is paired with itself.
                    case 134217728:
                        IntegerUnderlyingSegmentID = 134217728;
                        break;
                    case 2048:
                        IntegerUnderlyingSegmentID = 2049;
                        break;
                    case 268435456:
                        IntegerUnderlyingSegmentID = 268435457;
                        break;
                    // Mapped 536870912 converts to plain "33" and returns mapped 1, which mirrors
                    // FindUnderlyingSegmentID(33) == 1.
                    case 536870912:
                        IntegerUnderlyingSegmentID = 1;
                        break;
                    case 2097152:
                        IntegerUnderlyingSegmentID = 2097153;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            return IntegerUnderlyingSegmentID;
        }

        /// <summary>
        /// Returns the license string stored for a mapped segment ID. The dictionary indexer throws
        /// KeyNotFoundException for a missing key and ArgumentNullException for a null key, so
        /// callers must make sure the key exists.
        /// </summary>
        public static string GetMarginPlusLicense(string strMappedMktSegmentId, Dictionary<string, string> dcMarginPlusAllowed)
        {
            string strLicenseKey = string.Empty;
            strLicenseKey = dcMarginPlusAllowed[strMappedMktSegmentId];

            return strLicenseKey;
        }

        /// <summary>
        /// Returns the Price Formatter Based on the Decimal Locater
        /// </summary>
        /// <param name="iDecimalLc"></param>
        /// <returns></returns>
        public static string GetPriceFormatter(int iDecimalLc)
        {
            string strPriceFormatter = "F2";
            try
            {
                // The number of decimals is the digit count of the locator minus one. A locator of
                // 100 gives "F2", 10000 gives "F4", and 1 gives "F0". The locator is expected to
                // be a positive power of ten.
                strPriceFormatter = "F" + (iDecimalLc.ToString().Length - 1).ToString();
            }
            catch (Exception)
            {
            }

            return strPriceFormatter;
        }

        #region 9.1.0.0

        /// <summary>
        /// Returns false only when value has more digits after its first '.' than noOfDecimals
        /// allows; a value without a dot always passes. A null value throws NullReferenceException.
        /// </summary>
        public static bool DecDigitsMSX(string value, int noOfDecimals)
        {
            bool bOK = true;

            // IndexOf finds the first dot, so any text after a second dot is counted as decimal
            // digits as well.
            int i = value.IndexOf(".");
            if (i == -1)
                return bOK;

            // Counts the characters after the dot. For "12.345", the dot is at index 2 and the
            // length is 6, so 6 - 2 - 1 = 3 digits; with noOfDecimals 2 the result is false.
            i = value.Length - i - 1;
            if (i > noOfDecimals)
                bOK = false;

            return bOK;
        }

        /// <summary>
        /// Builds a short "&lt;type&gt; &lt;exchange label&gt;" caption from a plain segment ID and
        /// an instrument name. The segment ID picks the label, and the ID, sometimes together with
        /// the instrument, picks the type prefix. strMarketSegmentId must be numeric, or
        /// Convert.ToInt32 throws FormatException.
        /// </summary>
        public static string ConvertToMappedSegmentTablet(string strMarketSegmentId, string sInstrumentName)
        {
            int iMktSegId = Convert.ToInt32(strMarketSegmentId);

            string strMappedSegment = "";
            string strMappedSegmentTablet = "";

            //For All Exchanges
            switch (iMktSegId)
            {
                // Each pair of plain IDs shares one exchange label. IDs not listed here, including
                // mapped values such as 1024 or 2048 that the checks below accept, leave the label
                // empty.
                case 1:
                case 2:
                    strMappedSegment = "NSE";
                    break;

                case 3:
                case 4:
                    strMappedSegment = "BSE";
                    break;

                case 5:
                case 6:
                    strMappedSegment = "MCX";
                    break;

                case 7:
                case 8:
                    strMappedSegment = "NDX";
                    break;

                case 9:
                case 10:
                    strMappedSegment = "NSL";
                    break;

                case 11:
                case 12:
                case 15:
                case 16:
                    strMappedSegment = "MSE";
                    break;

                case 13:
                case 14:
                    strMappedSegment = "CDS";
                    break;
                case 17:
                    strMappedSegment = "DSE";
                    break;
                case 18:
                    strMappedSegment = "BSECOMM";
                    break;
                case 33:
                    strMappedSegment = "NSE-OTS";
                    break;
                case 31:
                    strMappedSegment = "DFM";
                    break;
                case 32:
                    strMappedSegment = "ADX";
                    break;
                case 37:
                    strMappedSegment = "MSE-FIM";
                    break;
                case 27:
                case 28:
                    strMappedSegment = "GBOT";
                    break;
                case 34:
                    strMappedSegment = "ICEX";
                    break;
                default:
                    break;
            }

            //For BSE MD (DSE),Dubai Gold (DFM),For BSE Currency, ABU Dhabi Gold (ADX)
            if (iMktSegId == 1 || iMktSegId == 3 || iMktSegId == 17 || iMktSegId == 15 || iMktSegId == 31 || iMktSegId == 32)
            {
                // These segments get no type prefix, so the result is a single space followed by
                // the label.
                strMappedSegmentTablet = "";

            }

            //For MCX Commodities
            else if (iMktSegId == 6 || iMktSegId == 8)
            {
                strMappedSegmentTablet = "COM";
            }

            //For MCX SX Commodities,BSE Commodities
            else if (iMktSegId == 5 || iMktSegId == 7 || iMktSegId == 18)
            {
                // In these commodity-style segments, an instrument that matches none of the names
                // still gets "COM". sInstrumentName must be non-null here because Equals is called
                // on it.
                if (sInstrumentName.Equals("AUCBI"))
                    strMappedSegmentTablet = "AB";
                else if (sInstrumentName.Equals("AUCSO"))
                    strMappedSegmentTablet = "AS";
                else if (sInstrumentName.Equals("AUCTBI"))
                    strMappedSegmentTablet = "ATB";
                else if (sInstrumentName.Equals("AUCTSO"))
                    strMappedSegmentTablet = "ATS";
                else if (sInstrumentName.Equals("FUTCOM"))
                    strMappedSegmentTablet = "COM";
                else if (sInstrumentName.Equals("OPTFUT"))
                    strMappedSegmentTablet = "OPTFUT";
                else if (sInstrumentName.Equals("OPTCOM"))
                    strMappedSegmentTablet = "OPTCOM";
                else if (sInstrumentName.Equals("COMDTY"))
                    strMappedSegmentTablet = "COMDTY";
                else
                    strMappedSegmentTablet = "COM";

            }
            else if (iMktSegId == 9)
            {
                // This chain has no final else, so an unmatched instrument in segment 9 leaves the
                // prefix empty and the result starts with a space.
                if (sInstrumentName.Equals("AUCBI"))
                    strMappedSegmentTablet = "AB";
                else if (sInstrumentName.Equals("AUCSO"))
                    strMappedSegmentTablet = "AS";
                else if (sInstrumentName.Equals("AUCTBI"))
                    strMappedSegmentTablet = "ATB";
                else if (sInstrumentName.Equals("AUCTSO"))
                    strMappedSegmentTablet = "ATS";
                else if (sInstrumentName.Equals("SPTCOM"))
                    strMappedSegmentTablet = "SCOM";
                else if (sInstrumentName.Equals("FUTCOM"))
                    strMappedSegmentTablet = "COM";
            }
            else if (iMktSegId == 10)
            {
                strMappedSegmentTablet = "COM";
            }

            //For NSE,MCX SX and BSE Currency
            else if (iMktSegId == 12 || iMktSegId == 14 || iMktSegId == 39)
            {
                strMappedSegmentTablet = "CUR";
            }

            //For NSE Securities Lending
            else if (iMktSegId == 11 || iMktSegId == 1024)
            {
                // For 11 and 1024, any instrument other than the two interest-rate names becomes
                // "CUR".
                if (sInstrumentName.Equals("OPTCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (sInstrumentName.Equals("FUTINT"))
                    strMappedSegmentTablet = "INT";
                else if (sInstrumentName.Equals("FUTIRF"))
                    strMappedSegmentTablet = "IRF";
                else
                    strMappedSegmentTablet = "CUR";
            }
            else if (iMktSegId == 13 || iMktSegId == 2048 || iMktSegId == 38 || iMktSegId == 268435456)
            {

                // Like segment 9, this chain has no fallback; an instrument outside the list
                // leaves an empty prefix.
                if (sInstrumentName.Equals("FUTCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (sInstrumentName.Equals("FUTIRD"))
                    strMappedSegmentTablet = "IRD";
                else if (sInstrumentName.Equals("FUTIRT"))
                    strMappedSegmentTablet = "IRT";
                else if (sInstrumentName.Equals("FUTIRC"))
                    strMappedSegmentTablet = "IRC";
                else if (sInstrumentName.Equals("OPTCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (sInstrumentName.Equals("INDEX"))
                    strMappedSegmentTablet = "IND";
                else if (sInstrumentName.Equals("UNDCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (sInstrumentName.Equals("UNDIRC"))
                    strMappedSegmentTablet = "IRC";
                else if (sInstrumentName.Equals("UNDIRD"))
                    strMappedSegmentTablet = "IRD";
                else if (sInstrumentName.Equals("UNDIRT"))
                    strMappedSegmentTablet = "IRT";
            }
            else
            {
                // Unlisted segments get a single-space prefix, so the joined result starts with
                // two spaces before the label (or is just two spaces when the label is empty too).
                strMappedSegmentTablet = " ";
            }

            // For segment 12, the result is "CUR", a space, and the label for 11/12/15/16. Callers
            // that need tidy text must trim or collapse the spaces.
            return strMappedSegmentTablet + " " + strMappedSegment;
        }
        /// <summary>
        /// Converts a mapped segment ID string back to its plain segment ID string, for example "8"
        /// to "3" and "2048" to "13". Unknown, null or non-numeric input falls back to "1" instead
        /// of failing.
        /// </summary>
        public static string ConvertToUnMappedSegmentId(string sMappedSegId)
        {
            try
            {
                // Convert.ToInt32 turns a null string into 0, which reaches the default branch;
                // non-numeric text throws and is caught below.
                switch (Convert.ToInt32(sMappedSegId))
                {

                    case 1:
                        return "1";

                    case 2:
                        return "2";

                    case 8:
                        return "3";

                    case 4:
                        return "4";

                    case 16:
                        return "5";

                    case 32:
                        return "6";

                    case 64:
                        return "7";

                    case 128:
                        return "8";

                    case 256:
                        return "9";

                    case 257:
                        return "10";

                    case 1024:
                        return "11";

                    case 1025:
                        return "12";

                    case 512:
                        return "15";

                    case 4096:
                        return "16";

                    case 134217728:
                        return "37";

                    case 8192:
                        return "17";

                    case 16384:
                        return "18";

                    case 2048:
                        return "13";

                    case 2049:
                        return "14";

                    case 268435456:
                        return "38";

                    case 268435457:
                        return "39";
                    case 536870912:
                        return "33";
                    case 524288:
                        return "31";
                    case 1048576:
                        return "32";
                    case 2097152:
                        return "27";
                    case 2097153:
                        return "28";
                    case 8388608:
                        return "34";
                    default:
                        // The default of "1" means an unknown mapped ID cannot be told apart from
                        // a real mapped 1.
                        return "1";
                }
            }
            catch (Exception)
            {
                // A FormatException or OverflowException from parsing gives the same "1" fallback.
                return "1";
            }
        }

        /// <summary>
        /// Builds a one-line display name for a scrip: symbol, expiry, strike, option type, series
        /// and the "&lt;type&gt; &lt;label&gt;" caption, separated by single spaces, with empty
        /// parts dropped. The prefix rules match the string overload, but the label table differs
        /// for IDs 13, 14, 27, 28, 38 and 39.
        /// </summary>
        public static string ConvertToMappedSegmentTablet(Scrip objScripInfo, bool IsTabletDevice)
        {

            string strMappedSegmentTablet = "";



            // ExchangeName, InstrumentName, Symbol and ExpiryDate must all be non-null, because
            // Trim or Replace is called on each of them before any null check.
            string strExchange = objScripInfo.ExchangeName.Trim();
            string strInstrument = objScripInfo.InstrumentName.Trim();
            string strSymbol = objScripInfo.Symbol.Trim() ?? "";
            // Spaces are removed from the expiry and it is upper-cased, so it always becomes a
            // single token in the final name.
            string strExpiry = objScripInfo.ExpiryDate.Replace(" ", "").ToUpper().Trim() ?? "";

            // Instruments with these names never show an expiry.
            if (strInstrument == "EQUITY" || strInstrument == "COMDTY")
                strExpiry = "";

            // An empty strike or the placeholder "-1" counts as "no strike"; any other text is
            // passed on as it is.
            string strStrikePrice = !(string.IsNullOrEmpty(objScripInfo.StrikePrice) || objScripInfo.StrikePrice.Trim() == "-1") ? objScripInfo.StrikePrice : "";

            // The formatted strike replaces the raw one. It must parse as a decimal, because
            // Convert.ToDecimal reads it again before the join.
            strStrikePrice = GetFormattedPrice(strStrikePrice, objScripInfo.MapMarketSegmentId, objScripInfo.DecimalLocator, objScripInfo.InstrumentName);

            // "XX" marks a missing option type or series; both are blanked, the same as an empty
            // value.
            string strOption = !(string.IsNullOrEmpty(objScripInfo.OptionType) || objScripInfo.OptionType.Trim() == "XX") ? objScripInfo.OptionType : "";
            string strSeries = !(string.IsNullOrEmpty(objScripInfo.Series) || objScripInfo.Series.Trim() == "XX") ? objScripInfo.Series : "";


            // A segment ID of 0 on the scrip means "unknown", so it is looked up from the exchange
            // and instrument names; otherwise the scrip's own ID is used.
            var strSegment = objScripInfo.MarketSegmentId == 0 ? GetMarketSegmentID(strExchange, strInstrument) : Convert.ToString(objScripInfo.MarketSegmentId);

            int iMktSegId = Convert.ToInt32(strSegment);

            string strMappedSegment = "";

            // Compared with the string overload, 13/14 and 38/39 get their own labels here, and
            // 27/28 get none.
            switch (iMktSegId)
            {
                case 1:
                case 2:
                    strMappedSegment = "NSE";
                    break;
                case 3:
                case 4:
                    strMappedSegment = "BSE";
                    break;
                case 5:
                case 6:
                    strMappedSegment = "MCX";
                    break;
                case 7:
                case 8:
                    strMappedSegment = "NDX";
                    break;
                case 9:
                case 10:
                    strMappedSegment = "NSL";
                    break;
                case 11:
                case 12:
                case 15:
                case 16:
                    strMappedSegment = "MSE";
                    break;
                case 37:
                    strMappedSegment = "MSE-FIM";
                    break;
                case 13:
                case 14:
                    strMappedSegment = "NSECDS";
                    break;
                case 17:
                    strMappedSegment = "DSE";
                    break;
                case 18:
                    strMappedSegment = "BSECOMM";
                    break;
                case 33:
                    strMappedSegment = "NSE-OTS";
                    break;
                case 31:
                    strMappedSegment = "DFM";
                    break;
                case 32:
                    strMappedSegment = "ADX";
                    break;
                case 38:
                case 39:
                    strMappedSegment = "BSECDS";
                    break;
                case 34:
                    strMappedSegment = "ICEX";
                    break;
                default:
                    break;
            }

            //For BSE MD (DSE),Dubai Gold (DFM),For BSE Currency, ABU Dhabi Gold (ADX)
            if (iMktSegId == 1 || iMktSegId == 3 || iMktSegId == 17 || iMktSegId == 15 || iMktSegId == 31 || iMktSegId == 32)
            {
                strMappedSegmentTablet = "";

            }

            //For MCX Commodities
            else if (iMktSegId == 6 || iMktSegId == 8)
            {
                strMappedSegmentTablet = "COM";
            }

            //For MCX SX Commodities,BSE Commodities
            else if (iMktSegId == 5 || iMktSegId == 7 || iMktSegId == 18)
            {
                if (strInstrument.Equals("AUCBI"))
                    strMappedSegmentTablet = "AB";
                else if (strInstrument.Equals("AUCSO"))
                    strMappedSegmentTablet = "AS";
                else if (strInstrument.Equals("AUCTBI"))
                    strMappedSegmentTablet = "ATB";
                else if (strInstrument.Equals("AUCTSO"))
                    strMappedSegmentTablet = "ATS";
                else if (strInstrument.Equals("FUTCOM"))
                    strMappedSegmentTablet = "COM";
                else if (strInstrument.Equals("OPTFUT"))
                    strMappedSegmentTablet = "OPTFUT";
                else if (strInstrument.Equals("OPTCOM"))
                    strMappedSegmentTablet = "OPTCOM";
                else if (strInstrument.Equals("COMDTY"))
                    strMappedSegmentTablet = "COMDTY";
                else
                    strMappedSegmentTablet = "COM";

            }
            else if (iMktSegId == 9)
            {
                if (strInstrument.Equals("AUCBI"))
                    strMappedSegmentTablet = "AB";
                else if (strInstrument.Equals("AUCSO"))
                    strMappedSegmentTablet = "AS";
                else if (strInstrument.Equals("AUCTBI"))
                    strMappedSegmentTablet = "ATB";
                else if (strInstrument.Equals("AUCTSO"))
                    strMappedSegmentTablet = "ATS";
                else if (strInstrument.Equals("SPTCOM"))
                    strMappedSegmentTablet = "SCOM";
                else if (strInstrument.Equals("FUTCOM"))
                    strMappedSegmentTablet = "COM";
            }
            else if (iMktSegId == 10)
            {
                strMappedSegmentTablet = "COM";
            }

            //For NSE,MCX SX and BSE Currency
            else if (iMktSegId == 12 || iMktSegId == 14 || iMktSegId == 39)
            {
                strMappedSegmentTablet = "CUR";
            }

            //For NSE Securities Lending
            else if (iMktSegId == 11 || iMktSegId == 1024)
            {
                if (strInstrument.Equals("OPTCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (strInstrument.Equals("FUTINT"))
                    strMappedSegmentTablet = "INT";
                else if (strInstrument.Equals("FUTIRF"))
                    strMappedSegmentTablet = "IRF";
                else
                    strMappedSegmentTablet = "CUR";
            }
            else if (iMktSegId == 13 || iMktSegId == 2048 || iMktSegId == 38 || iMktSegId == 268435456)
            {

                if (strInstrument.Equals("FUTCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (strInstrument.Equals("FUTIRD"))
                    strMappedSegmentTablet = "IRD";
                else if (strInstrument.Equals("FUTIRT"))
                    strMappedSegmentTablet = "IRT";
                else if (strInstrument.Equals("FUTIRC"))
                    strMappedSegmentTablet = "IRC";
                else if (strInstrument.Equals("OPTCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (strInstrument.Equals("INDEX"))
                    strMappedSegmentTablet = "IND";
                else if (strInstrument.Equals("UNDCUR"))
                    strMappedSegmentTablet = "CUR";
                else if (strInstrument.Equals("UNDIRC"))
                    strMappedSegmentTablet = "IRC";
                else if (strInstrument.Equals("UNDIRD"))
                    strMappedSegmentTablet = "IRD";
                else if (strInstrument.Equals("UNDIRT"))
                    strMappedSegmentTablet = "IRT";
            }
            else
            {
                strMappedSegmentTablet = " ";
            }

            // Joined before trimming, so an empty prefix or label leaves only spaces; the Trim in
            // the array below removes them.
            strMappedSegmentTablet = strMappedSegmentTablet + " " + strMappedSegment;

            // An option type of "0" is treated as no option, and a strike equal to zero is
            // dropped.
            strOption = strOption == "0" ? "" : strOption;
            strStrikePrice = Convert.ToDecimal(strStrikePrice) == 0 ? "" : strStrikePrice;

            string[] strArray = { strSymbol.Trim(), strExpiry.Trim(), strStrikePrice.Trim(), strOption.Trim(),
                                  strSeries.Trim(), strMappedSegmentTablet.Trim()};

            // Empty parts leave runs of spaces after the join. With symbol "ABC", series "EQ" and
            // caption "CUR X", the join gives "ABC   EQ CUR X", and the regex collapses it to "ABC
            // EQ CUR X".
            string strInstrumentName = string.Join(" ", strArray);
            strInstrumentName = Regex.Replace(strInstrumentName, @"\s+", " ");

            return strInstrumentName;

        }

        /// <summary>
        /// Returns the first matching scrip row's price tick at index 0 and regular lot at index 1,
        /// both as strings. The list is empty when no row matches or when any database or column
        /// error occurs, so callers must check Count before indexing.
        /// </summary>
        public static List<string> ReturnScripData(string strODINConnection, int iMktSegID, int intToken)
        {

            List<string> lstScripInfo = new List<string>();

            try
            {

                DataTable dtScripInfo;

                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Only the first result table is read, and only its first row matters below.
                dtScripInfo = database.ExecuteDataSet("stp_GetScripDataForLanteTor", iMktSegID, intToken).Tables[0];


                if (dtScripInfo != null && dtScripInfo.Rows.Count > 0)
                {


                    // The order of the two Add calls fixes the list layout callers depend on: tick
                    // first, then lot.
                    lstScripInfo.Add(dtScripInfo.Rows[0]["nPriceTick"].ToString());
                    lstScripInfo.Add(dtScripInfo.Rows[0]["nRegularLot"].ToString());

                }

            }
            catch (Exception)
            {
            }
            return lstScripInfo;
        }

        /// <summary>
        /// Returns quantity × price adjusted by brokerage for the segment. Buy orders add the
        /// brokerage and other sides subtract it. If no brokerage entry matches the segment, it
        /// returns 0 rather than the plain trade value. A null collection makes FirstOrDefault
        /// throw ArgumentNullException.
        /// </summary>
        public static double CalculateOrderValue(string strMarketSegId, double dQuantity, double dPrice, List<BrokerageDetails> BrokerageDetailsCollection, string strOrderSide)
        {


            double dOrderValue = 0;
            double dBrokeragePercent = 0;

            // MktSegId is compared as a string, so strMarketSegId must use exactly the same text
            // form; when several entries match, only the first is used.
            BrokerageDetails bkd = BrokerageDetailsCollection.FirstOrDefault(b => b.MktSegId == strMarketSegId);

            if (bkd != null)
            {
                // Brokerage is a percentage of turnover plus a flat amount. Example: 10 × 100 at
                // 0.5% is 5, plus a flat 2 gives 7.
                double dCalcOrderValue = (dQuantity * dPrice * (bkd.BrokeragePercent / 100)) + bkd.FlatValue;

                // The brokerage is floored at MinFlatValue; a tie also uses the minimum. With the
                // 7 above and a minimum of 20, brokerage becomes 20.
                if (dCalcOrderValue > bkd.MinFlatValue)
                    dBrokeragePercent = dCalcOrderValue;
                else
                    dBrokeragePercent = bkd.MinFlatValue;

                // Buy is recognised as "BUY" or "1". Continuing the example, a buy gives 1000 + 20
                // = 1020, and any other side gives 980.
                if (strOrderSide == "BUY" || strOrderSide == "BUY" || strOrderSide == 1.ToString())
                    dOrderValue = (dQuantity * dPrice) + dBrokeragePercent;
                else
                    dOrderValue = (dQuantity * dPrice) - dBrokeragePercent;

                return dOrderValue;
            }
            else
                return dOrderValue;

        }

        /// <summary>
        /// Asks the database whether a segment/token pair is banned. Any non-zero scalar means
        /// banned, and null means not banned.
        /// </summary>
        public static bool CheckIfBannedScrip(int intMktSegId, int intToken, string strODINConnection)
        {
            bool IsBanned = false;

            try
            {
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                var isvaliScrip = database.ExecuteScalar("stp_ODINCheckBannedSecurity", intMktSegId, intToken);

                // A null scalar, meaning no row, leaves IsBanned false; a DBNull value would throw
                // InvalidCastException in Convert.ToInt32.
                if (isvaliScrip != null)
                {
                    if (Convert.ToInt32(isvaliScrip) != 0)
                        IsBanned = true;
                }
            }
            catch (Exception)
            {
                // Unlike the other lookups here, errors go to the caller, so a failed query is
                // never mistaken for "not banned".
                throw;
            }

            return IsBanned;


        }

        #region EvtScan

        /// <summary>
        /// Builds a multi-condition, multi-token alert request from delimited strings. The
        /// conditions string always loses its last character, and the tokens string loses one
        /// trailing '|'. Both are then parsed into dictionaries whose counts fill NoOfRecords and
        /// NoOfTokens.
        /// </summary>
        public static SetAlerts FormEvtScanAlertObject(string strUserCode, string strUserID, string strGroupId, string strMgrVersion, string strConditions, string strTokens, string msgCode, short msgAllow, string remarks, Dictionary<string, string> queryStampIds)
        {
            // The last character is dropped without checking it, so strConditions must end with a
            // delimiter; an empty string throws ArgumentOutOfRangeException.
            strConditions = strConditions.Substring(0, strConditions.Length - 1);
            strTokens = RemoveFieldDelimiter(strTokens);
            // Each comma-separated entry is "key$value", and the value is optional. "101$5,102"
            // gives {101: "5", 102: ""}. A repeated key makes ToDictionary throw
            // ArgumentException.
            Dictionary<string, string> dcConditions = strConditions.Split(',').Select(b => b.Split('$')).ToDictionary(y => y[0], y => y.Count() > 1 ? y[1] : "");
            // Each '|'-separated entry is "name=key", keyed by the part after '='. "A=1|B=2" gives
            // {"1": "A", "2": "B"}. An entry without '=' throws IndexOutOfRangeException.
            Dictionary<string, string> dcTokens = strTokens.Split('|').Select(b => b.Split('=')).ToDictionary(y => y[1], y => y[0]);
            SetAlerts setAlertsObject = new SetAlerts();

            setAlertsObject.TimeStamp = 0;
            setAlertsObject.AlphaChar = "";
            setAlertsObject.MsgCode1 = Convert.ToInt16(msgCode);
            setAlertsObject.ErrorCode1 = 0;
            setAlertsObject.TimeStamp1 = "";
            setAlertsObject.MsgLength1 = 1627;
            setAlertsObject.ReoccuranceFlag = 0;
            setAlertsObject.QueryStampId = 0;
            setAlertsObject.AlertSubscriptionType = msgAllow;
            setAlertsObject.SpotPrice = 0;
            setAlertsObject.Interest = 0;
            setAlertsObject.Volatility = 0;
            setAlertsObject.Dividend = 0;
            setAlertsObject.DividendAmount = 0;
            setAlertsObject.DividendTime = 0;
            // The counts go through Convert.ToSByte, so more than 127 conditions or tokens throw
            // OverflowException.
            setAlertsObject.NoOfRecords = Convert.ToSByte(dcConditions.Count);
            setAlertsObject.NoOfTokens = Convert.ToSByte(dcTokens.Count);
            setAlertsObject.MultipleTokens = null;
            setAlertsObject.DealerCode = strUserCode;
            setAlertsObject.ClientID = strUserID;
            setAlertsObject.GroupId = strGroupId;
            setAlertsObject.Tokens = dcTokens;
            setAlertsObject.PredefinedIds = dcConditions;
            setAlertsObject.EvtScannerRemarks = remarks;
            setAlertsObject.QueryStampIds = queryStampIds;
            return setAlertsObject;
        }

        /// <summary>
        /// Builds a single-token alert request by pulling each field out of RequestData with
        /// FindValue, using numeric keys and named keys. iOp picks the message code and fields: 1
        /// and 2 look the predefined ID up in the database, 4 takes it from the request, and 3 sets
        /// only the message code. Any other iOp leaves the message code unset.
        /// </summary>
        public static SetAlerts FormNesperSetAlertsObject(string strUserCode, string strOMConString, string strUserID, string strGroupId, string RequestData, int iOp = 1, string strParams = null)
        {
            string strRemark = FindValue(RequestData, 1003);
            int intParam1 = Convert.ToInt32(FindValue(RequestData, "Param1"));
            int intParam2 = Convert.ToInt32(FindValue(RequestData, "Param2"));
            int intOperator = Convert.ToInt32(FindValue(RequestData, "Operator"));
            // Modes and GTC are narrowed through Convert.ToSByte, so values outside -128..127
            // throw OverflowException.
            short intModesAllowed = Convert.ToSByte(FindValue(RequestData, "Modes Allowed"));
            short intGTC = Convert.ToSByte(FindValue(RequestData, "GTC"));
            string struseval = FindValue(RequestData, "Use Value");
            int intDecimalLocator = Convert.ToInt32(FindValue(RequestData, 399));
            
            long queryStampId = 0;
            // The use-value is scaled into a whole number that ends up in Inputvalue, not in the
            // QueryStampId property. Param1 values not listed leave it at 0, and so does an empty
            // use-value.
            if (!string.IsNullOrEmpty(struseval))
            {
                var dValue = Convert.ToDouble(struseval);
                switch (intParam1)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 9:
                        // A decimal locator of 0 falls back to a factor of 100. A use-value of
                        // 12.5 gives 1250 with locator 0 or 100, and 125000 with locator 10000.
                        // Convert.ToInt64 rounds the product to the nearest integer.
                        if (intDecimalLocator == 0)
                        {
                            queryStampId = Convert.ToInt64(dValue * 100);
                        }
                        else
                        {
                            queryStampId = Convert.ToInt64(dValue * intDecimalLocator);
                        }
                        break;
                    // These parameters always use a factor of 100, whatever the locator is.
                    case 8:
                    case 11:
                        queryStampId = Convert.ToInt64(dValue * 100);
                        break;
                    // These parameters keep the use-value unscaled, rounded to the nearest
                    // integer.
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 10:
                        queryStampId = Convert.ToInt64(dValue);
                        break;
                }
            }

            SetAlerts setAlertsObject = new SetAlerts();

            setAlertsObject.TimeStamp = 0;
            setAlertsObject.AlphaChar = "";
            // iOp 1 creates a new alert, so QueryStampId is 0 and the predefined ID comes from the
            // database.
            if (iOp == 1)
            {
                int intMktSegmentID = Convert.ToInt32(FindValue(RequestData, 1));
                int intToken = Convert.ToInt32(FindValue(RequestData, 7));
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_1001;
                setAlertsObject.QueryStampId = 0;
                DataTable dtPredin = null;
                setAlertsObject.Param1 = intParam1;
                setAlertsObject.Operator = intOperator;
                setAlertsObject.Param2 = intParam2;
                // The first row's nPredefinedId is used; if no row matches the parameter/operator
                // combination, Rows[0] throws.
                dtPredin = setAlertsObject.GetPreDefinedIds(strOMConString, intParam1, intParam2, intOperator);
                setAlertsObject.PredefineId = Convert.ToInt32(dtPredin.Rows[0]["nPredefinedId"].ToString());
                setAlertsObject.MarketSegmentId = intMktSegmentID;
                setAlertsObject.Token1 = intToken;
            }
            else if (iOp == 2)
            {
                int intMktSegmentID = Convert.ToInt32(FindValue(RequestData, 1));
                int intToken = Convert.ToInt32(FindValue(RequestData, 7));
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_3007;
                // iOp 2 works on an existing alert, so the request must carry a numeric
                // QueryStampId.
                setAlertsObject.QueryStampId = Convert.ToInt64(FindValue(RequestData, "QueryStampId"));
                DataTable dtPredin = null;
                setAlertsObject.Param1 = intParam1;
                setAlertsObject.Operator = intOperator;
                setAlertsObject.Param2 = intParam2;
                dtPredin = setAlertsObject.GetPreDefinedIds(strOMConString, intParam1, intParam2, intOperator);
                setAlertsObject.PredefineId = Convert.ToInt32(dtPredin.Rows[0]["nPredefinedId"].ToString());
                setAlertsObject.MarketSegmentId = intMktSegmentID;
                setAlertsObject.Token1 = intToken;
            }
            else if (iOp == 3)
            {
                // iOp 3 sets only the message code; segment, token, parameters and query stamp
                // stay at their defaults.
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_3008;
            }
            else if (iOp == 4)
            {
                // iOp 4 takes the query stamp and predefined ID from the request and does not call
                // the database.
                int intMktSegmentID = Convert.ToInt32(FindValue(RequestData, 1));
                int intToken = Convert.ToInt32(FindValue(RequestData, 7));
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_3008;
                setAlertsObject.QueryStampId = Convert.ToInt64(FindValue(RequestData, "QueryStampId"));
                setAlertsObject.Param1 = intParam1;
                setAlertsObject.Operator = intOperator;
                setAlertsObject.Param2 = intParam2;
                setAlertsObject.PredefineId = Convert.ToInt32(FindValue(RequestData, "PredefinedId"));
                setAlertsObject.MarketSegmentId = intMktSegmentID;
                setAlertsObject.Token1 = intToken;
            }
            // These fields are set for every iOp, including 3 and unrecognised values.
            setAlertsObject.ErrorCode1 = 0;
            setAlertsObject.TimeStamp1 = "";
            setAlertsObject.MsgLength1 = 1627;
            setAlertsObject.CarryForwardFlag = intGTC;
            setAlertsObject.ReoccuranceFlag = 0;
            setAlertsObject.AlertSubscriptionType = intModesAllowed;
            // This is the scaled use-value computed above, despite the local variable's name.
            setAlertsObject.Inputvalue = queryStampId;
            setAlertsObject.SpotPrice = 0;
            setAlertsObject.Interest = 0;
            setAlertsObject.Volatility = 0;
            setAlertsObject.Dividend = 0;
            setAlertsObject.DividendAmount = 0;
            setAlertsObject.DividendTime = 0;
            setAlertsObject.NoOfRecords = 1;
            setAlertsObject.NoOfTokens = 1;
            setAlertsObject.MultipleTokens = null;
            setAlertsObject.DealerCode = strUserCode;
            setAlertsObject.ClientID = strUserID;
            // The remark is upper-cased; a null remark throws NullReferenceException.
            setAlertsObject.Remarks = strRemark.ToUpper();
            setAlertsObject.GroupId = strGroupId;
            return setAlertsObject;
        }

        /// <summary>
        /// Same rules as the RequestData overload, but every field arrives as an argument.
        /// strQueryStampId is parsed for iOp 2 and 4, and strPreDefineId only for iOp 4.
        /// </summary>
        public static SetAlerts FormNesperSetAlertsObject(string strUserCode, string strOMConString, string strUserID, string strGroupId, string strRemark, int intParam1, int intParam2, int intOperator, short intModesAllowed, short intGTC, string strMgrVersion, string struseval, int intDecimalLocator, int intMktSegmentID, int intToken, string strQueryStampId, string strPreDefineId, int iOp = 1, string strParams = null)
        {
            long queryStampId = 0;
            if (!string.IsNullOrEmpty(struseval))
            {
                var dValue = Convert.ToDouble(struseval);
                switch (intParam1)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 9:
                        if (intDecimalLocator == 0)
                        {
                            queryStampId = Convert.ToInt64(dValue * 100);
                        }
                        else
                        {
                            queryStampId = Convert.ToInt64(dValue * intDecimalLocator);
                        }
                        break;
                    case 8:
                    case 11:
                        queryStampId = Convert.ToInt64(dValue * 100);
                        break;
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 10:
                        queryStampId = Convert.ToInt64(dValue);
                        break;
                }
            }

            SetAlerts setAlertsObject = new SetAlerts();

            setAlertsObject.TimeStamp = 0;
            setAlertsObject.AlphaChar = "";
            if (iOp == 1)
            {
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_1001;
                setAlertsObject.QueryStampId = 0;
                DataTable dtPredin = null;
                setAlertsObject.Param1 = intParam1;
                setAlertsObject.Operator = intOperator;
                setAlertsObject.Param2 = intParam2;
                dtPredin = setAlertsObject.GetPreDefinedIds(strOMConString, intParam1, intParam2, intOperator);
                setAlertsObject.PredefineId = Convert.ToInt32(dtPredin.Rows[0]["nPredefinedId"].ToString());
                setAlertsObject.MarketSegmentId = intMktSegmentID;
                setAlertsObject.Token1 = intToken;
            }
            else if (iOp == 2)
            {
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_3007;
                // strQueryStampId must be numeric here; Convert.ToInt64 throws FormatException
                // otherwise.
                setAlertsObject.QueryStampId = Convert.ToInt64(strQueryStampId);
                DataTable dtPredin = null;
                setAlertsObject.Param1 = intParam1;
                setAlertsObject.Operator = intOperator;
                setAlertsObject.Param2 = intParam2;
                dtPredin = setAlertsObject.GetPreDefinedIds(strOMConString, intParam1, intParam2, intOperator);
                setAlertsObject.PredefineId = Convert.ToInt32(dtPredin.Rows[0]["nPredefinedId"].ToString());
                setAlertsObject.MarketSegmentId = intMktSegmentID;
                setAlertsObject.Token1 = intToken;
            }
            else if (iOp == 3)
            {
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_3008;
            }
            else if (iOp == 4)
            {
                setAlertsObject.MsgCode1 = Constants.MESSAGE_CODE_3008;
                setAlertsObject.QueryStampId = Convert.ToInt64(strQueryStampId);
                setAlertsObject.Param1 = intParam1;
                setAlertsObject.Operator = intOperator;
                setAlertsObject.Param2 = intParam2;
                // For iOp 4, the caller supplies the predefined ID instead of it being looked up.
                setAlertsObject.PredefineId = Convert.ToInt32(strPreDefineId);
                setAlertsObject.MarketSegmentId = intMktSegmentID;
                setAlertsObject.Token1 = intToken;
            }
            setAlertsObject.ErrorCode1 = 0;
            setAlertsObject.TimeStamp1 = "";
            setAlertsObject.MsgLength1 = 1627;
            setAlertsObject.CarryForwardFlag = intGTC;
            setAlertsObject.ReoccuranceFlag = 0;
            setAlertsObject.AlertSubscriptionType = intModesAllowed;
            setAlertsObject.Inputvalue = queryStampId;
            setAlertsObject.SpotPrice = 0;
            setAlertsObject.Interest = 0;
            setAlertsObject.Volatility = 0;
            setAlertsObject.Dividend = 0;
            setAlertsObject.DividendAmount = 0;
            setAlertsObject.DividendTime = 0;
            setAlertsObject.NoOfRecords = 1;
            setAlertsObject.NoOfTokens = 1;
            setAlertsObject.MultipleTokens = null;
            setAlertsObject.DealerCode = strUserCode;
            setAlertsObject.ClientID = strUserID;
            setAlertsObject.Remarks = strRemark.ToUpper();
            setAlertsObject.GroupId = strGroupId;
            return setAlertsObject;
        }

        /// <summary>
        /// Removes exactly one trailing '|', so "a||" becomes "a|". A null source throws
        /// NullReferenceException.
        /// </summary>
        public static String RemoveFieldDelimiter(String strSource)
        {
            if (strSource.EndsWith("|"))
                strSource = strSource.Substring(0, strSource.Length - 1);

            return strSource;
        }

        #endregion

        #region 9.1.0.5
        /// <summary>
        /// Tests a bitmask: the license holds only when every bit of the mapped segment ID is set
        /// in the allowed mask. With mask 10 (binary 1010), ID 8 passes and ID 4 fails. ID 0 always
        /// passes.
        /// </summary>
        public static bool GetBracketOrderLicense(int intMappedMktSegmentId, Int64 iBracketOrderAllowedSegments)
        {
            bool bBracketOrderLicense = false;

            if ((iBracketOrderAllowedSegments & intMappedMktSegmentId) == intMappedMktSegmentId)
                bBracketOrderLicense = true;

            return bBracketOrderLicense;
        }

        /// <summary>
        /// Gives a caption for a leg indicator, but only when the product type is 8192; every other
        /// product type gets "". Codes 10 and 13 both read as the stop-loss leg, and 11 and 14 both
        /// read as the profit leg.
        /// </summary>
        public static string GetLegIndicatorText(int intProductType, string sLegIndicator)
        {
            string sLegIndicatorCaption = "";
            if (intProductType == 8192)
            {
                // The indicator is parsed only for product type 8192, so non-numeric text throws
                // FormatException there and is ignored for other products.
                switch (Convert.ToInt32(sLegIndicator))
                {
                    case 9:
                        sLegIndicatorCaption = "MAIN LEG";
                        break;
                    case 10:
                        sLegIndicatorCaption = "SL LEG";
                        break;
                    case 11:
                        sLegIndicatorCaption = "PROFIT LEG";
                        break;
                    case 13:
                        sLegIndicatorCaption = "SL LEG";
                        break;
                    case 14:
                        sLegIndicatorCaption = "PROFIT LEG";
                        break;
                    case 12:
                        sLegIndicatorCaption = "Square Off LEG";
                        break;
                    default:
                        sLegIndicatorCaption = "";
                        break;
                }
            }
            return sLegIndicatorCaption;
        }
        #endregion
    }
    #endregion

}
