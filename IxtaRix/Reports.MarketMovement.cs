/*
 * Builds the report DataTables in the Reports partial class from stored-procedure results.
 * GetMarketMovement first calls GetMarketMovementScripData to get a scrip's "$"-joined price and
 * lot fields. It then picks a price divisor from the market segment id and turns each periodic row
 * from the feed database into a row of formatted strings for time, OHLC, ATP, quantity and traded
 * value. GetOrderBook merges a user's template columns with a fixed set of required columns, fills
 * a string table from the order-book procedure and returns it with the template's column lists.
 * GetIndexDetails and GetTradeTickerDetails return header-only tables with one placeholder row.
 * Each method logs caught exceptions through ErrorLog.WriteLog and returns null, except the
 * scrip-data lookup, which returns the string it had built.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using DaldeRel;

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// This method is used to get Market movement data
        /// </summary>
        /// <param name="strODINFeedConnection">Sql Connection String</param>
        /// <param name="intToken">Scrip Token</param>
        /// <param name="intMaketSegmentId">Market Segment</param>
        /// <param name="intWithSeconds">Scrip time difference</param>
        public static DataTable GetMarketMovement(string strODINConnection, string strODINFeedConnection, int intToken, int intMaketSegmentId, int intWithSeconds)
        {
            DataTable dtMarketMovement = null;
            DataTable dtMarketMovementData = null;
            // dblDen is the divisor that turns the integer prices from the feed into decimal
            // prices; the segment checks below always replace this starting 100.
            double dblDen = 100;
            // The four price factors keep 0 when the scrip data is empty or has fewer than six
            // fields; the row loop later raises zero factors to 1.
            double dblPriceNumForNonVolarileScrips = 0;
            double dblPriceDenForNonVolarileScrips = 0;
            double dblPriceNumForVolarileScrips = 0;
            double dblPriceDenForVolarileScrips = 0;
            // A lot left at 0 makes every lot-based traded value below come out as 0.
            int intRegularLot = 0;
            // The sixth scrip field becomes the divisor for several segments, and for some of them
            // it also sets how many decimals are shown.
            int intPriceBdAttribute = 0;
            string strScripData = "";
            try
            {
                // Every column is string-typed, so all numbers are stored already formatted;
                // DecimalLocator records the divisor applied to that row's prices.
                dtMarketMovement = new DataTable();
                dtMarketMovement.Columns.Add("Time", typeof(string));
                dtMarketMovement.Columns.Add("Open", typeof(string));
                dtMarketMovement.Columns.Add("High", typeof(string));
                dtMarketMovement.Columns.Add("Low", typeof(string));
                dtMarketMovement.Columns.Add("Close", typeof(string));
                dtMarketMovement.Columns.Add("ATP", typeof(string));
                dtMarketMovement.Columns.Add("Total Traded Qty", typeof(string));
                dtMarketMovement.Columns.Add("Total Traded Value", typeof(string));
                dtMarketMovement.Columns.Add("nSegmentId", typeof(string));
                dtMarketMovement.Columns.Add("DecimalLocator", typeof(string));

                // Fields are used by position as they stand: parts 0 and 1 feed the two Num
                // factors, 2 and 3 the two Den factors, 4 the regular lot and 5 the price
                // attribute. GetMarketMovementScripData joins nPriceNum, nPriceDen, nAVMBuyMargin,
                // nAVMSellMargin, nRegularLot and nPriceBdAttribute in that order.
                strScripData = GetMarketMovementScripData(strODINConnection, intToken, intMaketSegmentId);
                if (!strScripData.Equals(""))
                {
                    // The split must give at least six parts, otherwise all six values keep their
                    // defaults rather than being partly set; a non-numeric part makes Convert
                    // throw, and the whole method then logs and returns null.
                    string[] arrData = strScripData.Split("$".ToCharArray());
                    if (arrData.Length > 5)
                    {
                        dblPriceNumForVolarileScrips = Convert.ToDouble(arrData[0]);
                        dblPriceNumForNonVolarileScrips = Convert.ToDouble(arrData[1]);
                        dblPriceDenForVolarileScrips = Convert.ToDouble(arrData[2]);
                        dblPriceDenForNonVolarileScrips = Convert.ToDouble(arrData[3]);
                        intRegularLot = Convert.ToInt32(arrData[4]);
                        intPriceBdAttribute = Convert.ToInt32(arrData[5]);
                    }
                }
                // Segment 1024 uses 10000, the four listed ids use 10000000 and all others use
                // 100; for example a stored price of 1234500 in segment 1024 becomes 123.45, shown
                // below as "123.4500".
                if (intMaketSegmentId == 1024)
                {
                    dblDen = 10000;
                }
                else if (intMaketSegmentId == 2048 || intMaketSegmentId == 2049 || intMaketSegmentId == 268435456 || intMaketSegmentId == 268435457)
                {
                    dblDen = 10000000;
                }
                else
                {
                    dblDen = 100;
                }

                // For these four segments the scrip's price attribute replaces the divisor just
                // chosen.
                if (intMaketSegmentId == 262144 || intMaketSegmentId == 4096 || intMaketSegmentId == 2097152 || intMaketSegmentId == 32768)
                {
                    dblDen = intPriceBdAttribute;
                }
                string strFormat = "0.";
                string strValue = "";
                string strFormatter = "";
                // Segments 4096, 512 and 2097152 also take the attribute as divisor, and a format
                // string is built as "0." followed by every digit after the first. An attribute of
                // 10000 gives "10000", Substring(1) gives "0000", and the formatter "0.0000" shows
                // 1234567 / 10000 as "123.4567". When the attribute is 0 the formatter stays
                // empty, which double.ToString treats as general format.
                if (intMaketSegmentId == 4096 || intMaketSegmentId == 512 || intMaketSegmentId == 2097152)
                {
                    dblDen = intPriceBdAttribute;
                    strValue = dblDen.ToString();
                    if (strValue != "" && strValue != "0")
                        strFormatter = strFormat + strValue.Substring(1);
                }

                // Periodic rows come from the feed connection, while the scrip fields came from
                // the other connection; the procedure gets token, segment and seconds in that
                // order, and only its first table is read.
                Database database = DatabaseFactory.CreateDatabase(strODINFeedConnection, true);
                dtMarketMovementData = database.ExecuteDataSet("stp_GetPeriodicMarketMovementData", new object[] { intToken, intMaketSegmentId, intWithSeconds }).Tables[0];

                DataRowCollection drc = dtMarketMovementData.Rows;
                // Each source row becomes one output row, so an empty result gives a table with
                // headers only.
                foreach (DataRow dr in drc)
                {
                    DataRow dtR = dtMarketMovement.NewRow();
                    // The stored time is parsed as a double and passed to
                    // CommonMethods.ConvertToDate with the pattern "HH:mm:ss"; a blank or
                    // non-numeric time throws and aborts the whole report.
                    dtR["Time"] = (CommonMethods.ConvertToDate(Convert.ToDouble(dr["Time"].ToString().Trim()), "HH:mm:ss"));
                    // All four prices use the same divisor, but the format depends on segment:
                    // four decimals for 1024, 2048 and 268435456; the attribute-built formatter
                    // for 4096 and 512; a divisor-based choice for 262144 and 2097152; two
                    // decimals otherwise. Segments 2049 and 268435457 share the 10000000 divisor
                    // but take the two-decimal branch.
                    if (intMaketSegmentId == 1024 || intMaketSegmentId == 2048 || intMaketSegmentId == 268435456)
                    {
                        dtR["Open"] = (Convert.ToDouble(dr["nOpen"]) / dblDen).ToString("0.0000");
                        dtR["High"] = (Convert.ToDouble(dr["nHigh"]) / dblDen).ToString("0.0000");
                        dtR["Low"] = (Convert.ToDouble(dr["nLow"]) / dblDen).ToString("0.0000");
                        dtR["Close"] = (Convert.ToDouble(dr["nClose"]) / dblDen).ToString("0.0000");
                    }
                    else if (intMaketSegmentId == 4096 || intMaketSegmentId == 512)
                    {
                        dtR["Open"] = (Convert.ToDouble(dr["nOpen"]) / dblDen).ToString(strFormatter);
                        dtR["High"] = (Convert.ToDouble(dr["nHigh"]) / dblDen).ToString(strFormatter);
                        dtR["Low"] = (Convert.ToDouble(dr["nLow"]) / dblDen).ToString(strFormatter);
                        dtR["Close"] = (Convert.ToDouble(dr["nClose"]) / dblDen).ToString(strFormatter);
                    }
                    else if (intMaketSegmentId == 262144 || intMaketSegmentId == 2097152)
                    {
                        // Here the divisor is the price attribute: 100 shows two decimals, 1000
                        // shows three, and any other value uses CommonMethods.GetPriceFormatter
                        // with the attribute. For example nClose 45678 with divisor 1000 shows
                        // "45.678".
                        if (dblDen == 100)
                        {
                            dtR["Open"] = (Convert.ToDouble(dr["nOpen"]) / dblDen).ToString("0.00");
                            dtR["High"] = (Convert.ToDouble(dr["nHigh"]) / dblDen).ToString("0.00");
                            dtR["Low"] = (Convert.ToDouble(dr["nLow"]) / dblDen).ToString("0.00");
                            dtR["Close"] = (Convert.ToDouble(dr["nClose"]) / dblDen).ToString("0.00");
                        }
                        else if (dblDen == 1000)
                        {
                            dtR["Open"] = (Convert.ToDouble(dr["nOpen"]) / dblDen).ToString("0.000");
                            dtR["High"] = (Convert.ToDouble(dr["nHigh"]) / dblDen).ToString("0.000");
                            dtR["Low"] = (Convert.ToDouble(dr["nLow"]) / dblDen).ToString("0.000");
                            dtR["Close"] = (Convert.ToDouble(dr["nClose"]) / dblDen).ToString("0.000");
                        }
                        else
                        {
                            dtR["Open"] = (Convert.ToDouble(dr["nOpen"]) / dblDen).ToString(CommonMethods.GetPriceFormatter(intPriceBdAttribute));
                            dtR["High"] = (Convert.ToDouble(dr["nHigh"]) / dblDen).ToString(CommonMethods.GetPriceFormatter(intPriceBdAttribute));
                            dtR["Low"] = (Convert.ToDouble(dr["nLow"]) / dblDen).ToString(CommonMethods.GetPriceFormatter(intPriceBdAttribute));
                            dtR["Close"] = (Convert.ToDouble(dr["nClose"]) / dblDen).ToString(CommonMethods.GetPriceFormatter(intPriceBdAttribute));
                        }
                    }
                    else
                    {
                        dtR["Open"] = (Convert.ToDouble(dr["nOpen"]) / dblDen).ToString("0.00");
                        dtR["High"] = (Convert.ToDouble(dr["nHigh"]) / dblDen).ToString("0.00");
                        dtR["Low"] = (Convert.ToDouble(dr["nLow"]) / dblDen).ToString("0.00");
                        dtR["Close"] = (Convert.ToDouble(dr["nClose"]) / dblDen).ToString("0.00");
                    }

                    // Traded quantity is copied without scaling.
                    dtR["Total Traded Qty"] = dr["nTotalQtyTraded"];
                    // Each factor that is zero or negative is replaced by 1, so the Den and Num
                    // ratios in the traded-value formulas never divide by zero. Because the
                    // variables themselves are overwritten, only the first row actually changes
                    // them.
                    if (dblPriceNumForVolarileScrips.ToString().Equals("0") || dblPriceNumForVolarileScrips.ToString().Equals("0.0") || dblPriceNumForVolarileScrips.ToString().Equals("0.0000") || dblPriceNumForVolarileScrips < 0)
                        dblPriceNumForVolarileScrips = 1;
                    if (dblPriceNumForNonVolarileScrips.ToString().Equals("0") || dblPriceNumForNonVolarileScrips.ToString().Equals("0.0") || dblPriceNumForNonVolarileScrips.ToString().Equals("0.0000") || dblPriceNumForNonVolarileScrips < 0)
                        dblPriceNumForNonVolarileScrips = 1;
                    if (dblPriceDenForVolarileScrips.ToString().Equals("0") || dblPriceDenForVolarileScrips.ToString().Equals("0.0") || dblPriceDenForVolarileScrips.ToString().Equals("0.0000") || dblPriceDenForVolarileScrips < 0)
                        dblPriceDenForVolarileScrips = 1;
                    if (dblPriceDenForNonVolarileScrips.ToString().Equals("0") || dblPriceDenForNonVolarileScrips.ToString().Equals("0.0") || dblPriceDenForNonVolarileScrips.ToString().Equals("0.0000") || dblPriceDenForNonVolarileScrips < 0)
                        dblPriceDenForNonVolarileScrips = 1;

                    //ATP
                    if (Convert.ToDouble(dr["nATP"]) > 0)
                    {
                        // A positive ATP is scaled and formatted by the same segment groups as the
                        // prices, so it shows the same decimals as that row's open and close.
                        if (intMaketSegmentId == Convert.ToInt32(1024) || (intMaketSegmentId == 2048) || intMaketSegmentId == 268435456)
                            dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString("0.0000");
                        else if (intMaketSegmentId == 4096 || intMaketSegmentId == 512)
                        {
                            dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString(strFormatter);
                        }
                        else if (intMaketSegmentId == 262144 || intMaketSegmentId == 2097152)
                        {
                            if (dblDen == 100)
                                dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString("0.00");
                            else if (dblDen == 1000)
                            {
                                dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString("0.000");
                            }
                            else
                            {
                                // For these two segments the divisor equals the price attribute,
                                // so GetPriceFormatter receives the same input the price columns
                                // used.
                                dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString(CommonMethods.GetPriceFormatter(Convert.ToInt32(dblDen)));
                            }
                        }
                        else
                            dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString("0.00");
                    }
                    else
                    {
                        // With ATP zero or negative, most segments get a fixed zero string with
                        // their price decimals. For 262144, 4096, 512 and 2097152 the string
                        // follows the divisor: 100 gives "0.00", 1000 gives "0.000", any other
                        // gives "0.0000". Segments 65536, 16, 32768 and 16384 still divide the
                        // stored ATP, so a negative ATP shows as a negative price.
                        if (intMaketSegmentId == 1024 || intMaketSegmentId == 2048 || intMaketSegmentId == 268435456)
                            dtR["ATP"] = "0.0000";
                        else if (intMaketSegmentId == 262144 || intMaketSegmentId == 4096 || intMaketSegmentId == 512 || intMaketSegmentId == 2097152)
                        {
                            if (dblDen == 100)
                                dtR["ATP"] = "0.00";
                            else if (dblDen == 1000)
                            {
                                dtR["ATP"] = "0.000";
                            }
                            else
                            {
                                dtR["ATP"] = "0.0000";
                            }
                        }
                        else if (intMaketSegmentId == 65536)
                        {
                            dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString(CommonMethods.GetPriceFormatter(Convert.ToInt32(dblDen)));
                        }
                        else if (intMaketSegmentId == 16 || intMaketSegmentId == 32768 || intMaketSegmentId == 16384)
                            dtR["ATP"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen).ToString("0.00");
                        else
                            dtR["ATP"] = "0.00";
                    }

                    //Total Value Traded
                    if (Convert.ToDouble(dr["nTotalvalueTraded"]) > 0)
                    {
                        // The formula is chosen by segment and applies only to a positive stored
                        // value. For 1024 and 32768 it is value × lot × Den ratio × Num ratio /
                        // 100; for example value 500, lot 1000 and all factors 1 give 500 × 1000 /
                        // 100 = "5000.00".
                        if (intMaketSegmentId == Convert.ToInt32("1024") || (intMaketSegmentId == Convert.ToInt32("32768")))
                        {
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nTotalvalueTraded"]) * intRegularLot * (dblPriceDenForVolarileScrips / dblPriceDenForNonVolarileScrips) * (dblPriceNumForVolarileScrips / dblPriceNumForNonVolarileScrips) / 100).ToString("0.00");
                        }
                        else if ((intMaketSegmentId == Convert.ToInt32("16")) || (intMaketSegmentId == Convert.ToInt32("65536")) || (intMaketSegmentId == Convert.ToInt32("256") || intMaketSegmentId == Convert.ToInt32("257")) || (intMaketSegmentId == Convert.ToInt32("8388608")))
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nTotalvalueTraded"]) * intRegularLot * (dblPriceDenForVolarileScrips / dblPriceDenForNonVolarileScrips) * (dblPriceNumForVolarileScrips / dblPriceNumForNonVolarileScrips)).ToString("0.00");
                        else if (intMaketSegmentId == Convert.ToInt32("64") || (intMaketSegmentId == Convert.ToInt32("16384")))
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nTotalvalueTraded"]) * (dblPriceDenForVolarileScrips / dblPriceDenForNonVolarileScrips)).ToString("0.00");
                        else if (intMaketSegmentId == Convert.ToInt32("2048") || (intMaketSegmentId == Convert.ToInt32("268435456")))
                        {
                            // For 2048 and 268435456 the stored value is multiplied by the lot and
                            // divided by 100000 without the ratios; for example 250000 × 1000 /
                            // 100000 = "2500.00". The reference-rate step below may rescale it
                            // again.
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nTotalvalueTraded"]) * intRegularLot / 100000).ToString("0.00");
                        }
                        else if (intMaketSegmentId == Convert.ToInt32("262144"))
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen * Convert.ToDouble(dr["nTotalQtyTraded"]) * intRegularLot * (dblPriceDenForVolarileScrips / dblPriceDenForNonVolarileScrips) * (dblPriceNumForVolarileScrips / dblPriceNumForNonVolarileScrips)).ToString("0.00");
                        else if (intMaketSegmentId == Convert.ToInt32("4096") || (intMaketSegmentId == Convert.ToInt32("2097152")))
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nATP"]) / dblDen * Convert.ToDouble(dr["nTotalQtyTraded"]) * intRegularLot * (dblPriceDenForVolarileScrips / dblPriceDenForNonVolarileScrips) * (dblPriceNumForVolarileScrips / dblPriceNumForNonVolarileScrips)).ToString("0.00");
                        else
                            dtR["Total Traded Value"] = Convert.ToDouble(dr["nTotalvalueTraded"]).ToString("0.00");
                    }
                    else
                    {
                        // A zero or negative stored value gives "0.00", except for 65536, which
                        // still applies its lot-and-ratio formula to that value.
                        if (intMaketSegmentId == Convert.ToInt32("65536"))
                            dtR["Total Traded Value"] = Convert.ToDouble(Convert.ToDouble(dr["nTotalvalueTraded"]) * intRegularLot * (dblPriceDenForVolarileScrips / dblPriceDenForNonVolarileScrips) * (dblPriceNumForVolarileScrips / dblPriceNumForNonVolarileScrips)).ToString("0.00");
                        else
                            dtR["Total Traded Value"] = "0.00";
                    }

                    // This step runs only for 268435456 and 2048 and only when the scrip
                    // connection string is non-empty. It parses the already formatted traded value
                    // back, so it works on the figure rounded to two decimals.
                    if ((intMaketSegmentId == 268435456 || intMaketSegmentId == 2048) && strODINConnection != "")
                    {
                        double dblTurnOver = 0;
                        // A rate of 0 leaves the value unchanged; otherwise the value is
                        // multiplied by rate / 10000000.0, where the .0 prevents integer division.
                        // For example "5000.00" with rate 823456 gives 5000 × 0.0823456 = 411.728,
                        // stored as "411.73".
                        int intRBIRate = CommonMethods.GetRefRateByToken(intMaketSegmentId.ToString(), intToken, strODINConnection);
                        if (intRBIRate != 0)
                        {
                            dblTurnOver = Convert.ToDouble(dtR["Total Traded Value"]) * (intRBIRate / 10000000.0);
                            dtR["Total Traded Value"] = dblTurnOver.ToString("0.00");
                        }
                    }


                    // Each row stores the segment id and the divisor, even though every row of one
                    // call shares them.
                    dtR["nSegmentId"] = intMaketSegmentId.ToString();
                    dtR["DecimalLocator"] = dblDen.ToString();
                    dtMarketMovement.Rows.Add(dtR);
                    dtR = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one bad value in a single row, discards the partly filled
                // table; the error is logged and the caller receives null.
                ErrorLog.WriteLog("Reports.cs", "GetMarketMovement", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtMarketMovement;
        }

        /// <summary>
        /// This method is to get market movement scrip data
        /// </summary>
        /// <param name="strODINConnection">Sql Connection String</param>
        /// <param name="intToken">Scrip Token</param>
        /// <param name="intMaketSegmentId">Market Segment</param>
        public static string GetMarketMovementScripData(string strODINConnection, int intToken, int intMaketSegmentId)
        {
            // Starts empty, so a scrip with no rows, or a failure before any row is read, returns
            // "" and GetMarketMovement keeps its zero defaults.
            string strScripData = "";
            try
            {
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // The procedure takes segment then token, the reverse of this method's parameter
                // order; only the first result table is read.
                DataTable dt = database.ExecuteDataSet("stp_GetScripDataForMarketMovement", new object[] { intMaketSegmentId, intToken }).Tables[0];

                DataRowCollection drc = dt.Rows;
                // Each pass overwrites the string, so only the last row survives. The six fields
                // are joined with "$" in the order GetMarketMovement reads them, and a DBNull
                // field becomes an empty part.
                foreach (DataRow dr in drc)
                {
                    strScripData = dr["nPriceNum"] + "$" + dr["nPriceDen"] + "$" + dr["nAVMBuyMargin"] + "$" + dr["nAVMSellMargin"] + "$" + dr["nRegularLot"] + "$" + dr["nPriceBdAttribute"];
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the string built so far is returned instead of null, so
                // callers see either "" or the last row read.
                ErrorLog.WriteLog("Reports.cs", "GetMarketMovementScripData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return strScripData;
            }
            return strScripData;
        }

        /// <summary>
        /// Method to Get Index Details
        /// </summary>
        public static DataTable GetIndexDetails()
        {
            DataTable dtIndexDetails = null;
            try
            {
                // Only the header layout and one placeholder row are built; no data source is
                // read.
                dtIndexDetails = new DataTable();
                dtIndexDetails.Columns.Add("Index Name", typeof(string));
                dtIndexDetails.Columns.Add("Current", typeof(string));
                dtIndexDetails.Columns.Add("% Change", typeof(string));
                dtIndexDetails.Columns.Add("Open", typeof(string));
                dtIndexDetails.Columns.Add("High", typeof(string));
                dtIndexDetails.Columns.Add("Low", typeof(string));
                dtIndexDetails.Columns.Add("Prev. Close", typeof(string));
                dtIndexDetails.Columns.Add("Capitalization (in Lacs)", typeof(string));
                // Rows.Add maps values by position, so the empty name and seven zeros fill the
                // eight string columns in order.
                dtIndexDetails.Rows.Add("", 0, 0, 0, 0, 0, 0, 0);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetIndexDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtIndexDetails;
        }

        /// <summary>
        /// Method to Get TradeTicker Details
        /// </summary>
        public static DataTable GetTradeTickerDetails()
        {
            DataTable dtIndexDetails = null;
            try
            {
                // Same pattern as GetIndexDetails but with nine ticker columns; the variable name
                // is reused from that method.
                dtIndexDetails = new DataTable();
                dtIndexDetails.Columns.Add("Exchange", typeof(string));
                dtIndexDetails.Columns.Add("Symbol", typeof(string));
                dtIndexDetails.Columns.Add("Time", typeof(string));
                dtIndexDetails.Columns.Add("LTP", typeof(string));
                dtIndexDetails.Columns.Add("Buy Price", typeof(string));
                dtIndexDetails.Columns.Add("Sell Price", typeof(string));
                dtIndexDetails.Columns.Add("Buy/Sell", typeof(string));
                dtIndexDetails.Columns.Add("LTQ", typeof(string));
                dtIndexDetails.Columns.Add("Volume", typeof(string));
                // Nine empty strings fill the nine columns by position; Rows.Add throws if given
                // more values than there are columns.
                dtIndexDetails.Rows.Add("", "", "", "", "", "", "", "", "");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetTradeTickerDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtIndexDetails;
        }

        /// <summary>
        /// This method is to get order book for respective column header selected
        /// </summary>
        /// <param name="strOCTranConn">Sql Connection String</param>
        /// <param name="strUserCode">User Code</param>
        /// <param name="intMarketSegmentId">Market Segment</param>
        /// <param name="intToken">Scrip Token</param>
        /// <param name="strGatewayOrderNo">Gateway Order No</param>
        /// <param name="strSymbol">Scrip Name</param>
        public static DataSet GetOrderBook(string strOCProfileConn, string strOCTranConn, string strUserCode, int intMarketSegmentId, int intToken, string strGatewayOrderNo, string strSymbol, string strExchangeOrdNo, bool IsMobileDevice, string strManagerVersion, string strPOSChecked, string strSORChecked,int intOrderType, string strSPOSChecked,string strProductType)
        {
            // Returns three tables in fixed order: the order-book rows, a copy of the template's
            // complete column list, and a one-row table holding the assigned column string; on any
            // failure it returns null.
            DataSet dsOrderBook = null;
            try
            {
                dsOrderBook = new DataSet();
                // Empty option flags become "0" so the Convert.ToInt32 calls in the procedure
                // arguments succeed; other non-numeric text still throws and leads to a null
                // result.
                if (strPOSChecked.Length == 0)
                    strPOSChecked = "0";
                if (strSORChecked.Length == 0)
                    strSORChecked = "0";
                if (strSPOSChecked.Length == 0)
                    strSPOSChecked = "0";
                // The template is loaded for this user from the profile connection, and its
                // AssignedColumns and CompleteColumnList drive the layout below.
                Template templateObj = new Template(strOCProfileConn, strUserCode, 1, false, false);

                DataTable colHeaderTable = templateObj.CompleteColumnList;
                // Copy gives a table that belongs to no DataSet, which Tables.Add at the end
                // requires; adding a table already owned by another DataSet throws.
                DataTable dtCompleteColumnList = colHeaderTable.Copy();

                DataTable dtAssignColumns = new DataTable();
                dtAssignColumns.Columns.Add("AssignedColumns", typeof(string));
                string strAssignColumns = "";
                // Mobile devices get a fixed "|"-separated column list instead of the user's
                // template choice.
                if (IsMobileDevice)
                {
                    strAssignColumns = "1111|18|11|12|14|15|20|368";
                }
                else
                {
                    strAssignColumns = templateObj.AssignedColumns;
                }
                // The chosen column string is stored unchanged in its own table, before the
                // required columns are appended to the working list.
                DataRow drAssignColumns = dtAssignColumns.NewRow();
                drAssignColumns[0] = strAssignColumns;
                dtAssignColumns.Rows.Add(drAssignColumns);

                string strDelimeter = "|";
                // Columns 110012 and 900931 always lead the list and are blank in every row; the
                // assigned columns follow, then the required ones.
                string strColumns = "110012" + strDelimeter + "900931";
                strColumns = strColumns + strDelimeter + strAssignColumns;

                // Each required column is appended only when FindColumnIndex returns -1 for it in
                // the current list. Appended columns come after the assigned ones, in the order of
                // these checks.
                if (FindColumnIndex(strColumns, "7", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "7";
                if (FindColumnIndex(strColumns, "10", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "10";
                if (FindColumnIndex(strColumns, "47", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "47";
                if (FindColumnIndex(strColumns, "48", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "48";
                if (FindColumnIndex(strColumns, "399", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "399";
                if (FindColumnIndex(strColumns, "43", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "43";
                if (FindColumnIndex(strColumns, "31", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "31";
                if (FindColumnIndex(strColumns, "32", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "32";
                if (FindColumnIndex(strColumns, "33", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "33";
                if (FindColumnIndex(strColumns, "34", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "34";
                if (FindColumnIndex(strColumns, "35", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "35";
                if (FindColumnIndex(strColumns, "11", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "11";
                if (FindColumnIndex(strColumns, "12", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "12";
                if (FindColumnIndex(strColumns, "13", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "13";
                if (FindColumnIndex(strColumns, "14", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "14";
                if (FindColumnIndex(strColumns, "15", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "15";
                if (FindColumnIndex(strColumns, "16", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "16";
                if (FindColumnIndex(strColumns, "21", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "21";
                if (FindColumnIndex(strColumns, "72", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "72";
                if (FindColumnIndex(strColumns, "368", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "368";
                if (FindColumnIndex(strColumns, "254", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "254";
                if (FindColumnIndex(strColumns, "18", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "18";
                if (FindColumnIndex(strColumns, "28", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "28";
                if (FindColumnIndex(strColumns, "1", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "1";
                if (FindColumnIndex(strColumns, "383", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "383";
                if (FindColumnIndex(strColumns, "19", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "19";
                if (FindColumnIndex(strColumns, "20", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "20";
                if (FindColumnIndex(strColumns, "901", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "901";
                if (FindColumnIndex(strColumns, "903", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "903";
                if (FindColumnIndex(strColumns, "904", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "904";
                if (FindColumnIndex(strColumns, "424", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "424";
                if (FindColumnIndex(strColumns, "430", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "430";
                if (FindColumnIndex(strColumns, "5000", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "5000";
                if (FindColumnIndex(strColumns, "902", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "902";
                if (FindColumnIndex(strColumns, "60", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "60";
                if (FindColumnIndex(strColumns, "5040", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "5040";
                if (FindColumnIndex(strColumns, "462", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "462";
                if (FindColumnIndex(strColumns, "513", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "513";

                // The named columns use the same append-if-absent check and come after the numeric
                // ones.
                if (FindColumnIndex(strColumns, "Frequency", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("Frequency");
                if (FindColumnIndex(strColumns, "FaceValue", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("FaceValue");
                if (FindColumnIndex(strColumns, "DaysInMonth", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("DaysInMonth");
                if (FindColumnIndex(strColumns, "MonthsInYear", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("MonthsInYear");
                if (FindColumnIndex(strColumns, "NoOfCoupons", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("NoOfCoupons");
                if (FindColumnIndex(strColumns, "CouponRate", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("CouponRate");
                if (FindColumnIndex(strColumns, "Redumption", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("Redumption");
                if (FindColumnIndex(strColumns, "Redumption_100", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("Redumption_100");
                if (FindColumnIndex(strColumns, "Period", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("Period");
                if (FindColumnIndex(strColumns, "AccuredDays", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("AccuredDays");
                if (FindColumnIndex(strColumns, "AccuredInterest", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("AccuredInterest");
                if (FindColumnIndex(strColumns, "CouponRate", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("CouponRate");
                if (FindColumnIndex(strColumns, "MarginTypeIndicator", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("MarginTypeIndicator");
                if (FindColumnIndex(strColumns, "486", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + ("486");
                if (FindColumnIndex(strColumns, "57", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "57";
                if (FindColumnIndex(strColumns, "7005", strDelimeter) == -1)
                    strColumns = strColumns + strDelimeter + "7005";
                // Splitting on "|" gives the final column order. A name that occurs twice makes
                // Columns.Add below throw DuplicateNameException, and the method then returns
                // null.
                string[] arrColumns = strColumns.Split(Convert.ToChar(strDelimeter));

                DataTable dtOrderBook = new DataTable();
                // Each entry becomes a string column, and entries 12, 254 and 1 are preceded by an
                // extra column (250, 988 and 989). For example "...|11|12|14" yields columns 11,
                // 250, 12 and 14, so the table has more columns than the list. A template list
                // that already names one of those extra columns causes the duplicate-name failure.
                for (int intColIndex = 0; intColIndex < arrColumns.Length; intColIndex++)
                {
                    //Added to add 12 and 250 columns
                    if (arrColumns[intColIndex] == "12")
                        dtOrderBook.Columns.Add("250", typeof(string));

                    //Added to add 254 and 988 columns
                    if (arrColumns[intColIndex] == "254")
                        dtOrderBook.Columns.Add("988", typeof(string));

                    //Added to add 1 and 989 columns
                    if (arrColumns[intColIndex] == "1")
                        dtOrderBook.Columns.Add("989", typeof(string));

                    dtOrderBook.Columns.Add(arrColumns[intColIndex], typeof(string));
                }

                // The symbol filter is upper-cased, and each apostrophe becomes a backtick before
                // it reaches the procedure.
                strSymbol = strSymbol.ToUpper().Replace("'", "`");
                Database database = DatabaseFactory.CreateDatabase(strOCTranConn, true);
                // The three flag strings are converted to integers here, and the argument order
                // must match the procedure's eleven parameters; only its first result table is
                // used.
                DataTable dtt = database.ExecuteDataSet("stp_GetOrderBookForLanteTor", new object[] { strUserCode, intMarketSegmentId, intToken, strGatewayOrderNo, strSymbol, strExchangeOrdNo, Convert.ToInt32(strPOSChecked), Convert.ToInt32(strSORChecked), intOrderType,Convert.ToInt32(strSPOSChecked),strProductType}).Tables[0];
                DataRow drr = null;

                // Cells are filled by walking arrColumns, so only listed columns and their extra
                // companions are taken from the result, whatever else it returns.
                for (int intRowIndex = 0; intRowIndex < dtt.Rows.Count; intRowIndex++)
                {
                    drr = dtOrderBook.NewRow();
                    for (int intColIndex = 0; intColIndex < arrColumns.Length; intColIndex++)
                    {
                        // The two leading columns are always empty strings.
                        if (arrColumns[intColIndex] == "110012")
                            drr[arrColumns[intColIndex]] = "";
                        else if (arrColumns[intColIndex] == "900931")
                            drr[arrColumns[intColIndex]] = "";
                        //Added to add 12 and 250 columns
                        else if (arrColumns[intColIndex] == "12")
                        {
                            // The companion and main columns are read without a presence check, so
                            // a result lacking 250, 988, 989, 12, 254 or 1 throws and the method
                            // returns null.
                            drr["250"] = dtt.Rows[intRowIndex]["250"];
                            drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                        }
                        //Added to add 254 and 988 columns
                        else if (arrColumns[intColIndex] == "254")
                        {
                            drr["988"] = dtt.Rows[intRowIndex]["988"];
                            drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                        }
                        //Added to add 1 and 989 columns
                        else if (arrColumns[intColIndex] == "1")
                        {
                            drr["989"] = dtt.Rows[intRowIndex]["989"];
                            drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                        }
                        else if (arrColumns[intColIndex] == "903")
                        {
                            // When strManagerVersion equals this exact string, columns 903 and 904
                            // are blanked; any other value copies them from the result.
                            if (strManagerVersion == "9.1.0.5")
                                drr[arrColumns[intColIndex]] = "";
                            else
                                drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                        }
                        else if (arrColumns[intColIndex] == "904")
                        {
                            if (strManagerVersion == "9.1.0.5")
                                drr[arrColumns[intColIndex]] = "";
                            else
                                drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                        }
                        else if (arrColumns[intColIndex] == "5050")
                        {
                            // Column 5050 is filled only when it appears in the list, and it is
                            // read from the result without the presence check used by the default
                            // branch.
                            drr["5050"] = dtt.Rows[intRowIndex]["5050"];
                            drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                        }
                        else
                        {
                            // Other columns are copied only when the result has a column of that
                            // name; otherwise the cell stays DBNull.
                            if (dtt.Columns.IndexOf(arrColumns[intColIndex]) != -1)
                            {
                                drr[arrColumns[intColIndex]] = dtt.Rows[intRowIndex][arrColumns[intColIndex]];
                            }
                        }
                    }
                    dtOrderBook.Rows.Add(drr);
                    drr = null;
                }

                // The order of these adds fixes the table indexes: 0 is the order book, 1 is the
                // complete column list, 2 is the assigned columns.
                dsOrderBook.Tables.Add(dtOrderBook);
                dsOrderBook.Tables.Add(dtCompleteColumnList);
                dsOrderBook.Tables.Add(dtAssignColumns);
                return dsOrderBook;
            }
            catch (Exception ex)
            {
                // On failure the partly built DataSet is dropped; the error is logged and null is
                // returned.
                ErrorLog.WriteLog("Reports.cs", "GetOrderBook", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }
    }
}
