/*
 * Builds a single space-separated display name for a scrip from its exchange name, instrument,
 * symbol, series or expiry, strike, option type and token, choosing the parts by MarketSegmentId
 * and instrument name. Both methods work in two stages: first they turn StrikePrice into a
 * formatted string, then an else-if chain picks a layout, and the first matching segment test
 * wins. FormatScripDesc scales raw integer strikes by fixed divisors per segment.
 * FormatScripDescTH takes most strikes as already scaled, can divide by 100 on request, and
 * converts numeric expiry values through ConvertToDate. Both may overwrite a blank InstrumentName
 * on the Scrip object that is passed in, and the caller sees that change afterwards.
 */
using System;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;

namespace IxtaRix
{
    /// <summary>
    /// Class contains common methods which are used in trading API.
    /// </summary>
    public static partial class CommonMethods
    {
        /// <summary>
        /// Method to get scrip name  based on the details available
        /// </summary>
        /// <param name="scripDet">Scrip object containing scrip details</param>
        /// <returns>Scrip name</returns>
        public static string FormatScripDesc(Scrip scripDet)
        {
            try
            {
                // Every branch of the layout chain below assigns this, so the empty default is
                // never returned.
                string strScripName = string.Empty;
                // Stays empty when StrikePrice is null, empty or the literal "NA". Layouts that
                // include the strike then show only the spaces around it, and the final Trim does
                // not remove those because they sit inside the name.
                string strStrikePrice = string.Empty;
                // GetExchangeName is called for every scrip, so even the fallback layout starts
                // with the exchange name.
                string strExchName = GetExchangeName(scripDet.MarketSegmentId);
                if (!string.IsNullOrEmpty(scripDet.StrikePrice) && scripDet.StrikePrice != "NA")
                {
                    // A strike that already has a decimal point is treated as scaled and copied
                    // verbatim, with no reformatting; for example "245.5" stays "245.5" rather
                    // than becoming "245.5000".
                    if (scripDet.StrikePrice.IndexOf('.') != -1) { strStrikePrice = scripDet.StrikePrice; }
                    else
                    {
                        // Only integer strikes reach here, and the divisor depends on the segment.
                        // Segments 11 and 1024 with an instrument starting "OPT" divide by 10000,
                        // so "2500000" becomes 250 and prints "250.0000". Segments 13, 2048, 38
                        // and 268435456 divide by 10000000 for any instrument, so "12345678"
                        // prints "1.2346". Segments 19 and 32768 with an "OPT" instrument divide
                        // by the numeric DecimalLocator. Everything else, including 11 and 1024
                        // without "OPT", divides by 100.
                        if ((scripDet.MarketSegmentId == 11 || scripDet.MarketSegmentId == 1024) && scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                            strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 10000)).ToString("0.0000");
                        else if (scripDet.MarketSegmentId == 13 || scripDet.MarketSegmentId == 2048 || scripDet.MarketSegmentId== 38|| scripDet.MarketSegmentId == 268435456)
                            strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 10000000)).ToString("0.0000");
                        else if (scripDet.MarketSegmentId == 16 || scripDet.MarketSegmentId == 4096)
                        {
                            // For segments 16 and 4096, DecimalLocator is matched as exact text,
                            // so "1000" turns strike "123456" into 123.456, printed "123.456". Any
                            // value other than "100", "1000" or "10000" falls back to dividing by
                            // 100 with the strZero format.
                            if (scripDet.DecimalLocator == "100")
                                strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 100)).ToString(strZero);
                            else if (scripDet.DecimalLocator == "1000")
                                strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 1000)).ToString("0.000");
                            else if (scripDet.DecimalLocator == "10000")
                                strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 10000)).ToString("0.0000");
                            else
                                strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 100)).ToString(strZero);
                        }
                        else if ((scripDet.MarketSegmentId == 19 || scripDet.MarketSegmentId == 32768)&& scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                            strStrikePrice = Convert.ToDouble(Convert.ToDouble(scripDet.StrikePrice) / Convert.ToInt32(scripDet.DecimalLocator)).ToString(strZero);
                        else
                            strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 100)).ToString(strZero);
                    }

                }
                // InstrumentName must not be null, because Trim runs before the emptiness test. A
                // blank or whitespace-only name is replaced on the caller's Scrip object, which
                // keeps "EQUITIES" after this method returns. This step runs after strike
                // formatting, so a blank name never counts as starting with "OPT" there.
                if (string.IsNullOrEmpty(scripDet.InstrumentName.Trim()))
                {
                    scripDet.InstrumentName = "EQUITIES";
                }
                // From here the first matching branch decides the layout. Segments 2, 4 and 16 are
                // tested together with an instrument prefix. When the instrument starts with
                // neither "FUT" nor "OPT", they fall through to the final three-part name, because
                // no later branch tests those segments again.
                if (scripDet.MarketSegmentId == 1 || scripDet.MarketSegmentId == 3 || scripDet.MarketSegmentId == 15 || scripDet.MarketSegmentId == 17 || scripDet.MarketSegmentId == 33 || scripDet.MarketSegmentId == 36 || scripDet.MarketSegmentId == 37)
                {
                    // Segments 15 and 17 always print the fixed word EQUITIES, even when
                    // InstrumentName holds something else; the other segments in this group print
                    // InstrumentName. Every layout that includes a strike puts two spaces before
                    // OptionType, and the final Trim keeps them.
                    if (scripDet.MarketSegmentId == 15 || scripDet.MarketSegmentId == 17)
                        strScripName = strExchName.Trim() + " EQUITIES " + scripDet.Symbol.Trim() + " " + scripDet.Series.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.Series.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 2 && scripDet.InstrumentName.ToUpper().StartsWith("FUT"))
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 2 && scripDet.InstrumentName.ToUpper().StartsWith("OPT")) //OPTIDX OPTSTK
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 4 && scripDet.InstrumentName.ToUpper().StartsWith("FUT"))
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 4 && scripDet.InstrumentName.ToUpper().StartsWith("OPT")) //OPTIDX OPTSTK
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 16 && scripDet.InstrumentName.ToUpper().StartsWith("FUT"))
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 16 && scripDet.InstrumentName.ToUpper().StartsWith("OPT")) //OPTIDX OPTSTK
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 6 || scripDet.MarketSegmentId == 8)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 5 || scripDet.MarketSegmentId == 7 || scripDet.MarketSegmentId == 18 || scripDet.MarketSegmentId == 19 || scripDet.MarketSegmentId == 34)
                {
                    // Inside segments 5, 7, 18, 19 and 34, the instrument is matched by exact,
                    // trimmed, case-sensitive name, and only the five listed names get expiry,
                    // strike and option type. For segment 19, the strike was divided by
                    // DecimalLocator only when the instrument starts with "OPT"; otherwise it was
                    // divided by 100.
                    if (scripDet.InstrumentName.Trim() == "OPTFUT" || scripDet.InstrumentName.Trim() == "OPTCOM" || scripDet.InstrumentName.Trim() == "OPTBLN" || scripDet.InstrumentName.Trim() == "OPTENR" || scripDet.InstrumentName.Trim() == "OPTBAS")
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                    {
                        // These five names get no expiry. Any other instrument in this group,
                        // including lower-case spellings of the names above, gets its expiry date
                        // and token.
                        if (scripDet.InstrumentName.Trim() == "AUCSO" || scripDet.InstrumentName.Trim() == "AUCBI" || scripDet.InstrumentName.Trim() == "AUCTBI" || scripDet.InstrumentName.Trim() == "AUCTSO" || scripDet.InstrumentName.Trim() == "COMDTY")
                            strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                        else
                            strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();

                    }
                }
                else if (scripDet.MarketSegmentId == 9)
                {
                    // Segment 9 compares the upper-cased but untrimmed name, so "FUTCOM " with a
                    // trailing space takes the layout without expiry.
                    if (scripDet.InstrumentName.ToUpper() == "FUTCOM")
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 10)
                {
                    // Segment 10 is the only numbered segment here that ends with Series instead
                    // of the token number.
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.Series.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 12 || scripDet.MarketSegmentId == 14 || scripDet.MarketSegmentId == 39)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 11 || scripDet.MarketSegmentId == 1024)
                {
                    // The same "OPT" prefix test that chose the divide-by-10000 strike scale
                    // decides whether strike and option type appear. The strike shown here
                    // therefore went through that path, unless it already had a decimal point.
                    if (scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 13 || scripDet.MarketSegmentId == 2048 || scripDet.MarketSegmentId== 38 || scripDet.MarketSegmentId == 268435456)
                {
                    // These segments show expiry for every instrument and add strike and option
                    // type only for names starting with "OPT". Their strike was divided by
                    // 10000000 whatever the instrument.
                    if (scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 21 || scripDet.MarketSegmentId == 25)
                {
                    // Segments 21 and 25 invert the usual test: the three listed names omit the
                    // strike, and every other name, including a blank name turned into EQUITIES,
                    // shows it. Their strike came from the default divide-by-100 path, so "24550"
                    // becomes 245.5 before strZero formatting.
                    if (scripDet.InstrumentName.Trim().ToUpper() == "FUTCOM" || scripDet.InstrumentName.Trim().ToUpper() == "FUTCUR" || scripDet.InstrumentName.Trim().ToUpper() == "FUTIDX")
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 22 || scripDet.MarketSegmentId == 26 || scripDet.MarketSegmentId == 20)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 32 || scripDet.MarketSegmentId == 31)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else
                {
                    // Any segment with no branch, for example 4096 or 32768, gets only exchange,
                    // instrument and symbol, with no token number, even though a strike may have
                    // been computed for it above.
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim();
                }


                // Trim only removes spaces at the ends, such as a leading one when GetExchangeName
                // returns an empty string; spaces between empty parts stay.
                return strScripName.Trim();
            }
            catch (Exception)
            {
                // The bare throw rethrows the caught exception without resetting its stack trace,
                // so callers see where the parse or null access failed.
                throw;
            }
        }
        /// <summary>
        /// Method to get scrip name  based on the details available
        /// </summary>
        /// <param name="scripDet">Declaring scrip object Containing scrip details</param>
        /// <param name="bPriceInPaise">bool value: true if price is in paise</param>
        /// <returns>scrip name</returns>
        public static string FormatScripDescTH(Scrip scripDet, bool bPriceInPaise = false)
        {
            // As in FormatScripDesc, failures from parsing StrikePrice, DecimalLocator or
            // ExpiryDate, or from null fields, propagate unchanged through the rethrow.
            try
            {
                string strScripName = string.Empty;
                string strStrikePrice = string.Empty;
                string strExchName = GetExchangeName(scripDet.MarketSegmentId);
                if (!string.IsNullOrEmpty(scripDet.StrikePrice) && scripDet.StrikePrice != "NA")
                {
                    // Segments 11, 1024, 13, 2048, 38 and 268435456 take the strike as already
                    // scaled and only format it to four decimals. For 11 and 1024 without an "OPT"
                    // instrument, the strike instead falls to the last else and is divided by 100.
                    if ((scripDet.MarketSegmentId == 11 || scripDet.MarketSegmentId == 1024) && scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                        strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice))).ToString("0.0000");
                    else if (scripDet.MarketSegmentId == 13 || scripDet.MarketSegmentId == 2048 || scripDet.MarketSegmentId== 38 || scripDet.MarketSegmentId ==268435456)
                        strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice))).ToString("0.0000");
                    else if (scripDet.MarketSegmentId == 16 || scripDet.MarketSegmentId == 5)                    
                        strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice))).ToString(GetPriceFormatter(Convert.ToInt32(scripDet.DecimalLocator)));
                    else if (scripDet.MarketSegmentId == 21 || scripDet.MarketSegmentId == 65536 || scripDet.MarketSegmentId == 2)
                    {
                        // Segments 16 and 5 above keep the value and take their format string from
                        // GetPriceFormatter for the numeric DecimalLocator. For 21, 65536 and 2,
                        // the caller decides the unit: with bPriceInPaise set, "24550" becomes
                        // 245.5; otherwise 24550 is formatted as given.
                        if (bPriceInPaise)
                            strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 100)).ToString(strZero);
                        else
                            strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice))).ToString(strZero);
                    }
                    else if (scripDet.MarketSegmentId == 19 || scripDet.MarketSegmentId == 32768)
                        strStrikePrice = Convert.ToDouble(Convert.ToDouble(scripDet.StrikePrice) / Convert.ToInt32(scripDet.DecimalLocator)).ToString(strZero);
                    else
                        strStrikePrice = Convert.ToDouble((Convert.ToDouble(scripDet.StrikePrice) / 100)).ToString(strZero);

                }
                
                // As in FormatScripDesc, a blank name is replaced on the caller's Scrip object,
                // and InstrumentName must not be null when this runs.
                if (string.IsNullOrEmpty(scripDet.InstrumentName.Trim()))
                {
                    scripDet.InstrumentName = "EQUITIES";
                }

                if (scripDet.MarketSegmentId == 1 || scripDet.MarketSegmentId == 3 || scripDet.MarketSegmentId == 15 || scripDet.MarketSegmentId == 17 || scripDet.MarketSegmentId == 33 || scripDet.MarketSegmentId == 36 || scripDet.MarketSegmentId == 37)
                {
                    // Here segment 33 also prints the fixed word EQUITIES, which FormatScripDesc
                    // does not do.
                    if (scripDet.MarketSegmentId == 15 || scripDet.MarketSegmentId == 17 || scripDet.MarketSegmentId == 33)
                        strScripName = strExchName.Trim() + " EQUITIES " + scripDet.Symbol.Trim() + " " + scripDet.Series.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.Series.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 2 && scripDet.InstrumentName.ToUpper().StartsWith("FUT"))
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 2 && scripDet.InstrumentName.ToUpper().StartsWith("OPT")) //OPTIDX OPTSTK
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 4 && scripDet.InstrumentName.ToUpper().StartsWith("FUT"))
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 4 && scripDet.InstrumentName.ToUpper().StartsWith("OPT")) //OPTIDX OPTSTK
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 16 && scripDet.InstrumentName.ToUpper().StartsWith("FUT"))
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 16 && scripDet.InstrumentName.ToUpper().StartsWith("OPT")) //OPTIDX OPTSTK
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 6 || scripDet.MarketSegmentId == 8)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 5 || scripDet.MarketSegmentId == 7 || scripDet.MarketSegmentId == 18 || scripDet.MarketSegmentId == 34)
                {
                    // The "AUC" prefix test applies only to segment 5 and is case-sensitive on the
                    // untrimmed name, while "COMDTY" must match exactly for any segment in this
                    // group. Segment 5 names starting with "OPT" add the strike formatted by
                    // GetPriceFormatter. Segment 19 is not in this group here; it takes the
                    // expiry-converting branch below.
                    if ((scripDet.MarketSegmentId == 5 && scripDet.InstrumentName.StartsWith("AUC")) || scripDet.InstrumentName == "COMDTY")
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else if (scripDet.MarketSegmentId == 5 && scripDet.InstrumentName.StartsWith("OPT"))
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 9)
                {
                    // As in FormatScripDesc, the upper-cased but untrimmed name must equal
                    // "FUTCOM" for the expiry to appear.
                    if (scripDet.InstrumentName.ToUpper() == "FUTCOM")
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 10)
                {
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.Series.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 12 || scripDet.MarketSegmentId == 14 || scripDet.MarketSegmentId == 39)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 11 || scripDet.MarketSegmentId == 1024 || scripDet.MarketSegmentId == 21 || scripDet.MarketSegmentId == 65536 || scripDet.MarketSegmentId == 25 || scripDet.MarketSegmentId == 262144 || scripDet.MarketSegmentId == 19 || scripDet.MarketSegmentId == 32768)
                {
                    // This group merges segments that FormatScripDesc handles in separate
                    // branches, including 21, 25, 19 and 32768, and adds 65536 and 262144.
                    double t = 0;
                    // An expiry that parses as a number under the current culture is passed to
                    // ConvertToDate and upper-cased. Any other text, such as an already formatted
                    // date, is used verbatim and untrimmed.
                    bool tValid = double.TryParse(scripDet.ExpiryDate, out t);
                    string eDate = "";
                    if (tValid)
                        eDate = ConvertToDate(Convert.ToDouble(scripDet.ExpiryDate)).ToUpper();
                    else
                        eDate = scripDet.ExpiryDate;
                    // Any name starting with "OPT" shows the strike, whose scaling depends on the
                    // segment. For 21 and 65536 it follows bPriceInPaise; 19 and 32768 were
                    // divided by DecimalLocator; 11 and 1024 were kept as given; 25 and 262144
                    // were divided by 100.
                    if (scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + eDate + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + eDate + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 13 || scripDet.MarketSegmentId == 2048 || scripDet.MarketSegmentId== 38 || scripDet.MarketSegmentId== 268435456)
                {
                    // Unlike the group above, this one prints ExpiryDate trimmed, without numeric
                    // conversion.
                    if (scripDet.InstrumentName.ToUpper().StartsWith("OPT"))
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + strStrikePrice.Trim() + "  " + scripDet.OptionType.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                }
                else if (scripDet.MarketSegmentId == 32 || scripDet.MarketSegmentId == 31)
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.TokenNo.ToString().Trim();
                else if (scripDet.MarketSegmentId == 27)
                {
                    // Segment 27 never shows the token number. A numeric expiry goes through
                    // ConvertToDate; other text has all its spaces removed and is upper-cased, so
                    // "12 abc" becomes "12ABC".
                    double te = 0;
                    bool teValid = double.TryParse(scripDet.ExpiryDate, out te);
                    if (teValid)
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + ConvertToDate(Convert.ToDouble(scripDet.ExpiryDate)).ToUpper();
                    else
                        strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim() + " " + scripDet.ExpiryDate.Replace(" ", "").Trim().ToUpper();
                }
                else
                {
                    // Segments with no branch get only exchange, instrument and symbol. These
                    // include 4096, and also 20, 22 and 26, to which FormatScripDesc does give a
                    // token.
                    strScripName = strExchName.Trim() + " " + scripDet.InstrumentName.Trim() + " " + scripDet.Symbol.Trim();
                }
                // Only the outer spaces go; the two spaces before OptionType, and doubled spaces
                // around empty parts, remain.
                return strScripName.Trim();
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace, as in FormatScripDesc.
                throw;
            }
        }
    }
}
