/*
 * Reads chart data for a market segment and token from a feed database through stored procedures
 * and returns it as DataSets, formatted strings or bytes. The instance methods share the Database
 * built once in the constructor. The static GetIntradayChartData and GetHistoricChartData instead
 * build their own Database on each call and reshape the rows. In those rows, offsets in seconds
 * from 1 January 1980 become dd/MM/yyyy HH:mm:ss text via ConvertDate, and packed price strings
 * are expanded by DecryptOHLCV. GetHTMLChartData parses a pipe-separated key=value request with
 * FindValue, picks one of three instance queries by chart type, and flattens the single result
 * table into ASCII lines.
 */
#region NameSpaces
using System;
using System.Collections.Generic; 
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.Practices.EnterpriseLibrary.Data;

using DaldeRel;
#endregion

namespace IxtaRix
{
    public class Charts
    {
        #region Variables
            /// <summary>
            /// Set once by the constructor and read by GetHistoricData, GetContinuesChart,
            /// GetTickData and GetLastUpdatedtime; the static methods never touch it.
            /// </summary>
            private Database dbOdinFeed = null;
            
            public const int CHART_ADVANCED = 0;
            public const int CHART_BASIC = -1;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public Charts(string strOdinFeedConnection)
        {
            // A failure to create the database is logged and rethrown, so construction either sets
            // dbOdinFeed or fails.
            try
            {
                dbOdinFeed = DatabaseFactory.CreateDatabase(strOdinFeedConnection, true);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Charts", "Charts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        #region Methods

        /// <summary>
        /// To get the Advanced chart data
        /// </summary>
        /// <param name="strSegment"></param>
        /// <param name="strToken"></param>
        /// <param name="Duration"></param>
        /// <param name="iChartType"></param>
        /// <param name="strLUT"></param>
        /// <returns></returns>
        public DataSet GetHistoricData(string strSegment, string strToken, string Duration, int iChartType, string strLUT = "0")
        {
            DataSet dsResult = null;

            try
            {
                // Enterprise Library binds these values to the procedure's parameters by position.
                // This order (segment, token, LUT, chart type, duration) must therefore match the
                // procedure, and it differs from the method's own parameter order. Any exception
                // is logged and rethrown.
                dsResult = dbOdinFeed.ExecuteDataSet("stp_GetHistoricTickInfoForChart", strSegment, strToken, strLUT, iChartType, Duration);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Charts", "GetHistoricData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }

            return dsResult;
        }

        /// <summary>
        /// To get the Continuous Chart data
        /// </summary>
        /// <param name="strSegment"></param>
        /// <param name="strToken"></param>
        /// <param name="strLUT"></param>
        /// <param name="sSymbol"></param>
        /// <param name="sContinuousChartArgs"></param>
        /// <param name="strChartType"></param>
        /// <returns></returns>
        public DataSet GetContinuesChart(string strSegment, string strToken, string strLUT, string sSymbol, string sContinuousChartArgs, string strChartType, string strRecords)
        {
            DataSet dsResult = null;

            try
            {
                // All seven arguments pass through unchanged and in signature order. The log entry
                // is labelled with the procedure name rather than the method name.
                dsResult = dbOdinFeed.ExecuteDataSet("stp_GetHistoricDataCD", strSegment, strToken, strLUT, sSymbol, sContinuousChartArgs, strChartType, strRecords);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Charts", "stp_GetHistoricDataCD", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }

            return dsResult;
        }

        /// <summary>
        /// To get the Intraday Chart data
        /// </summary>
        /// <param name="strSegment"></param>
        /// <param name="strToken"></param>
        /// <param name="strdate"></param>
        /// <param name="iDays"></param>
        /// <returns></returns>
        public DataSet GetTickData(string strSegment, string strToken, string strdate, int iDays = 0)
        {
            DataSet dsResult = null;

            try
            {
                // A null or empty date is sent as "0". Unlike GetIntradayChartData, a non-empty
                // date is passed as given and is not converted to seconds.
                if (string.IsNullOrEmpty(strdate))
                    strdate = "0";
                dsResult = dbOdinFeed.ExecuteDataSet("stp_GetMarketTickInfoForChart", strSegment, strToken, strdate, iDays);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Charts", "GetTickData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }

            return dsResult;
        }

        /// <summary>
        /// To get the Last top of updated time
        /// </summary>
        /// <param name="strSegment"></param>
        /// <param name="strToken"></param>
        /// <returns></returns>
        public string GetLastUpdatedtime(string strSegment, string strToken)
        {
            string strResult = "";

            try
            {
                // Token precedes segment here, the reverse of the other calls. The cast returns
                // null when the procedure yields no rows, and it throws on a database null or a
                // non-string value; such an exception is logged and rethrown.
                strResult = (string)dbOdinFeed.ExecuteScalar("stp_GetLastUpdateTimeOfTick", new object[] { strToken, strSegment });
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Charts", "GetTickData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }

            return strResult;
        }

        /// <summary>
        /// To get the Intraday Chart data
        /// </summary>
        /// <param name="strMktSegId"></param>
        /// <param name="strToken"></param>
        /// <param name="strLUT"></param>
        /// <param name="strDays"></param>
        /// <param name="strOFConString"></param>
        /// <returns></returns>
        public static DataSet GetIntradayChartData(string strMktSegId, string strToken, string strLUT, string strDays, string strOFConString)
        {
            // Created outside the try, so a bad connection name throws to the caller instead of
            // being logged.
            Database dbOdinFeed = DatabaseFactory.CreateDatabase(strOFConString, true);
            DataSet dsResult = null;

            try
            {
                // The LUT text is turned into seconds since 1 January 1980 before the call, e.g.
                // "02/01/1980 00:01:00" becomes "86460". Empty or unparsable text becomes "0".
                dsResult = dbOdinFeed.ExecuteDataSet("stp_GetMarketTickInfoForChart", strMktSegId, strToken, GetDateOffsetSeconds(strLUT), strDays);
                // The text column is added even when no rows come back. An empty result therefore
                // keeps the raw nLastUpdateTime column plus an empty Time column and is never
                // renamed.
                dsResult.Tables[0].Columns.Add("Time", typeof(string));

                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsResult.Tables[0].Rows)
                    {
                        // Each raw offset is read through its string form and formatted, e.g.
                        // 86460 becomes "02/01/1980 00:01:00". A value that does not parse as
                        // Int32 throws, which ends the loop.
                        dr["Time"] = ConvertDate(Convert.ToInt32(dr["nLastUpdateTime"].ToString()));
                    }

                    // Swapping the raw column for the text column and renaming it leaves callers a
                    // column named nLastUpdatedTime (with a d), not the original nLastUpdateTime.
                    dsResult.Tables[0].Columns.Remove("nLastUpdateTime");

                    dsResult.Tables[0].Columns["Time"].ColumnName = "nLastUpdatedTime";
                }

            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown. The caller gets null if the query failed, or
                // a partly converted DataSet if a later step failed.
                ErrorLog.WriteLog("Charts.cs", "GetIntradayChartData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return dsResult;
        }

        /// <summary>
        /// To get the Historic Chart data
        /// </summary>
        /// <param name="strMktSegId"></param>
        /// <param name="strToken"></param>
        /// <param name="strLUT"></param>
        /// <param name="strChartType"></param>
        /// <param name="strYears"></param>
        /// <param name="strOFConString"></param>
        /// <returns></returns>
        public static DataSet GetHistoricChartData(string strMktSegId, string strToken, string strLUT, string strChartType, string strYears, string strOFConString)
        {
            Database dbOdinFeed = DatabaseFactory.CreateDatabase(strOFConString, true);
            DataSet dsResult = null;

            string[] strArr = null;
            string strDelimeter = ",";

            try
            {
                // Same LUT conversion as the intraday path; the chart type and years are passed
                // through as text.
                dsResult = dbOdinFeed.ExecuteDataSet("stp_GetHistoricTickInfoForChart", strMktSegId, strToken, GetDateOffsetSeconds(strLUT), strChartType, strYears);
                // Six text columns are added up front. With no rows they stay empty, and the raw
                // nLastUpdatedDate and sData columns remain.
                dsResult.Tables[0].Columns.Add("Time", typeof(string));
                dsResult.Tables[0].Columns.Add("Open", typeof(string));
                dsResult.Tables[0].Columns.Add("High", typeof(string));
                dsResult.Tables[0].Columns.Add("Low", typeof(string));
                dsResult.Tables[0].Columns.Add("Close", typeof(string));
                dsResult.Tables[0].Columns.Add("Volume", typeof(string));

                if (dsResult.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsResult.Tables[0].Rows)
                    {
                        dr["Time"] = ConvertDate(Convert.ToInt32(dr["nLastUpdatedDate"].ToString()));

                        // DecryptOHLCV expands sData into comma-joined values, which are mapped in
                        // order to Open, High, Low, Close and Volume. Fewer than five parts throws
                        // IndexOutOfRangeException, which the catch below logs.
                        strArr = DecryptOHLCV(dr["sData"].ToString()).Split(strDelimeter.ToCharArray());

                        dr["Open"] = strArr[0];
                        dr["High"] = strArr[1];
                        dr["Low"] = strArr[2];
                        dr["Close"] = strArr[3];
                        dr["Volume"] = strArr[4];
                    }

                    dsResult.Tables[0].Columns.Remove("nLastUpdatedDate");
                    dsResult.Tables[0].Columns.Remove("sData");

                    // After the raw columns are removed, the text column takes the original name
                    // nLastUpdatedDate. Callers see the same column name, now holding formatted
                    // text instead of seconds.
                    dsResult.Tables[0].Columns["Time"].ColumnName = "nLastUpdatedDate";
                }
            }
            catch (Exception ex)
            {
                // As in GetIntradayChartData, errors are logged and swallowed, and the result is
                // null or a partly converted DataSet.
                ErrorLog.WriteLog("Charts.cs", "GetHistoricChartData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return dsResult;
        }

        /// <summary>
        /// To get the seconds
        /// </summary>
        /// <param name="sTime"></param>
        /// <returns></returns>
        private static string GetDateOffsetSeconds(string sTime)
        {
            Int32 Day = 0;
            Int32 Month = 0;
            Int32 Year = 0;
            Int32 Hour = 0;
            Int32 Minute = 0;
            Int32 Second = 0;
            string strDelimeter;
            try
            {
                // Expects "dd/MM/yyyy", optionally followed by one space and "HH:mm:ss", and
                // returns whole seconds since 1 January 1980 as text. Example: "02/01/1980
                // 00:01:00" is one day (86400) plus 60, giving "86460".
                if (sTime != "")
                {
                    DateTime dtStartTime = new DateTime(1980, 1, 1);

                    strDelimeter = " ";
                    string[] PreOpen = sTime.Split(strDelimeter.ToCharArray());

                    strDelimeter = "/";
                    string[] strData = PreOpen[0].Split(strDelimeter.ToCharArray());

                    Day = Convert.ToInt32(strData[0]);
                    Month = Convert.ToInt32(strData[1]);
                    Year = Convert.ToInt32(strData[2]);

                    // Time is read only when the text splits into exactly two parts on spaces. A
                    // date alone, or one with extra spaces, keeps 00:00:00.
                    if (PreOpen.Length == 2)
                    {
                        strDelimeter = ":";
                        string[] strTime = PreOpen[1].Split(strDelimeter.ToCharArray());
                        Hour = Convert.ToInt32(strTime[0]);
                        Minute = Convert.ToInt32(strTime[1]);
                        Second = Convert.ToInt32(strTime[2]);
                    }

                    // Dates before 1980 give a negative count, e.g. "31/12/1979" gives "-86400".
                    // An impossible date such as month 13 throws and is handled below.
                    DateTime dtEndTime = new DateTime(Year, Month, Day, Hour, Minute, Second);
                    TimeSpan ts = dtEndTime - dtStartTime;
                    double dTotalSeconds = ts.TotalSeconds;
                    return dTotalSeconds.ToString();

                }
                else
                    return "0";
            }
            catch (Exception ex)
            {
                // Null input also ends here, because Split on a null string throws. Every parse
                // failure is logged and reported as "0", the same as empty input.
                ErrorLog.WriteLog("Charts.cs", "GetDateOffsetSeconds", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return "0";
            }
        }

        /// <summary>
        /// To convert the date into readable format
        /// </summary>
        /// <param name="OffsetSeconds"></param>
        /// <returns></returns>
        private static string ConvertDate(int OffsetSeconds)
        {
            try
            {
                // Inverse of GetDateOffsetSeconds: 86460 becomes "02/01/1980 00:01:00" on a
                // 24-hour clock, and a negative offset gives a date before 1980.
                DateTime dtStartTime = new DateTime(1980, 1, 1);
                DateTime dtFormatTime = dtStartTime;
                dtFormatTime = dtFormatTime.AddSeconds((double)OffsetSeconds);

                return dtFormatTime.ToString("dd/MM/yyyy HH:mm:ss");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Charts.aspx", "ConvertDate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// To decrypt the OHLCV
        /// </summary>
        /// <param name="strEncData"></param>
        /// <returns></returns>
        private static string DecryptOHLCV(string strEncData)
        {
            string strSuccessCode = string.Empty;

            try
            {
                string strDecryptedData = string.Empty;
                string[] sArr = null;
                double Open, HighDiff, LowDiff, CloseDiff, Volume;

                Open = HighDiff = LowDiff = CloseDiff = Volume = 0;

                // The replacements expand a compact form into comma-separated integers. Symbols
                // become runs of zeros, commas or signs, and the letters a to j become the digits
                // 0 to 9. No replacement produces a character that another rule replaces, so each
                // symbol maps the same whatever the order.
                strDecryptedData = strEncData.Replace(";", "00");
                strDecryptedData = strDecryptedData.Replace(@")", ",0,0,0,0,");
                strDecryptedData = strDecryptedData.Replace(@"(", ",0,0,0,");
                strDecryptedData = strDecryptedData.Replace(@"!", ",0,0,");
                strDecryptedData = strDecryptedData.Replace(@"|", ",0,");
                strDecryptedData = strDecryptedData.Replace(@":", "0,");
                strDecryptedData = strDecryptedData.Replace(@"{", ",+");
                strDecryptedData = strDecryptedData.Replace(@"}", ",-");
                strDecryptedData = strDecryptedData.Replace(@"%", "5,");
                strDecryptedData = strDecryptedData.Replace(@"~", "10");
                strDecryptedData = strDecryptedData.Replace(@"@", "20");
                strDecryptedData = strDecryptedData.Replace(@"#", "30");
                strDecryptedData = strDecryptedData.Replace(@"$", "40");
                strDecryptedData = strDecryptedData.Replace(@"^", "50");
                strDecryptedData = strDecryptedData.Replace(@"&", "60");
                strDecryptedData = strDecryptedData.Replace(@"*", "70");
                strDecryptedData = strDecryptedData.Replace(@"<", "80");
                strDecryptedData = strDecryptedData.Replace(@">", "90");
                strDecryptedData = strDecryptedData.Replace(@"a", "0");
                strDecryptedData = strDecryptedData.Replace(@"b", "1");
                strDecryptedData = strDecryptedData.Replace(@"c", "2");
                strDecryptedData = strDecryptedData.Replace(@"d", "3");
                strDecryptedData = strDecryptedData.Replace(@"e", "4");
                strDecryptedData = strDecryptedData.Replace(@"f", "5");
                strDecryptedData = strDecryptedData.Replace(@"g", "6");
                strDecryptedData = strDecryptedData.Replace(@"h", "7");
                strDecryptedData = strDecryptedData.Replace(@"i", "8");
                strDecryptedData = strDecryptedData.Replace(@"j", "9");

                // Digits pass through unchanged, so a plain input such as "10000,50,20,30,1500"
                // splits into its five fields as is.
                sArr = strDecryptedData.Split(new char[] { ',' });

                // Field 0 is the open. Field 1 is added to it for the high, field 2 is subtracted
                // for the low, and field 3 is added to that low for the close. With the example:
                // high 10050, low 9980, close 10010.
                int iOpen = Convert.ToInt32(sArr[0]);
                int iHDiff = Convert.ToInt32(sArr[0]) + Convert.ToInt32(sArr[1]);
                int iLDiff = Convert.ToInt32(sArr[0]) - Convert.ToInt32(sArr[2]);
                int iCDiff = Convert.ToInt32(sArr[0]) - Convert.ToInt32(sArr[2]) + Convert.ToInt32(sArr[3]);
                int iVolume = Convert.ToInt32(sArr[4]);

                // Prices are in hundredths and volume in thousandths. The example gives 100.00,
                // 100.50, 99.80, 100.10 and 1.5.
                Open = Convert.ToDouble((double)iOpen / (double)100);
                HighDiff = Convert.ToDouble((double)iHDiff / (double)100);
                LowDiff = Convert.ToDouble((double)iLDiff / (double)100);
                CloseDiff = Convert.ToDouble((double)iCDiff / (double)100);
                Volume = Convert.ToDouble((double)iVolume / (double)1000);

                // Prices are fixed to two decimals, while volume uses default double formatting,
                // so 1500 prints as 1.5, not 1.50.
                strSuccessCode = Open.ToString("F2") + "," +
                    HighDiff.ToString("F2") + "," +
                    LowDiff.ToString("F2") + "," +
                    CloseDiff.ToString("F2") + "," +
                    Volume;
            }
            catch (Exception)
            {
                // Fewer than five fields, or a non-numeric field, throws, and the exception
                // reaches the caller unchanged.
                throw;
            }

            return strSuccessCode;
        }

        /// <summary>
        /// To find value using array
        /// </summary>
        /// <param name="strArr"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private String FindValue(String[] strArr, String strValue)
        {
            string strReturnValue = string.Empty;

            // Entries have the form "key=value". Blank entries and entries without "=" are
            // skipped. An empty string is returned when the array is null, empty or has no match.
            if (strArr != null && strArr.Length > 0)
            {
                char[] Delimiter = { '=' };
                String[] Split;

                for (int i = 0; i < strArr.Length; i++)
                {
                    if (strArr[i].Trim().Length > 0)
                    {
                        Split = strArr[i].Split(Delimiter);

                        if (Split.Length > 1)
                        {
                            // The key must match exactly, case and spaces included. The loop does
                            // not stop at a match, so a repeated key returns its last value, and
                            // any text after a second "=" is dropped.
                            if (Split[0] == strValue)
                            {
                                strReturnValue = Split[1];

                            }
                        }
                    }
                }
            }

            return strReturnValue;
        }

        /// <summary>
        /// To get HTML chart data
        /// </summary>
        /// <param name="chartParams"></param>
        /// <returns></returns>
        public byte[] GetHTMLChartData(string chartParams)
        {
            byte[] bytArrData = null;
            String strData = "";
            int iTimePeriod = 5;   //value fetches from intradaydays[From view my chart page]
            int iChartType = 0;    //Advanced chart(0)
            int iBandwidth = 1;    //52week(1)

            // Each pipe-separated entry is later looked up by numeric key through FindValue, and a
            // missing key yields an empty string.
            string[] commandSplit = chartParams.Split("|".ToCharArray());  //22=1|1=NSE|7=SWARAJENG|74=20091012|23=1|25=1|21=1
            string strChartType = FindValue(commandSplit, 22.ToString());  //1---Intraday,2--Historic

            string strSegment = FindValue(commandSplit, 1.ToString());  //segment(1--->MCXSX->DSE->NSE->BSE)
            string strToken = FindValue(commandSplit, 7.ToString());  //71277(token of IBULHSGFIN)
            string strDate = FindValue(commandSplit, 74.ToString());  //23032012
            string strBandwidth = FindValue(commandSplit, 23.ToString());   //1
            string strTimePeriod = FindValue(commandSplit, 21.ToString());  //1
            // TryParse sets its output to 0 on failure. A missing or non-numeric key 23 or 21
            // therefore replaces the defaults 1 and 5 with 0.
            int.TryParse(strBandwidth, out iBandwidth);
            int.TryParse(strTimePeriod, out iTimePeriod);

            string strChaertType = FindValue(commandSplit, 24.ToString());  //0

            string strDays = FindValue(commandSplit, 31.ToString());
            string strContinuousChartArgs = FindValue(commandSplit, "25".ToString()); //AXISBANK|EQ|NSE|CONTINUOUS|1

            // Key 22 selects the query. Any other value, including a missing key, leaves strData
            // empty, so a zero-length array is returned.
            switch (strChartType)
            {
                case "1":
                    // The date (key 74) and days (key 21) go straight to GetTickData. Each row
                    // becomes "time|price|quantity" followed by CRLF.
                    DataSet ds = GetTickData(strSegment, strToken, strDate, iTimePeriod);

                    if (ds != null)
                    {
                        // Lines are produced only when exactly one table comes back; otherwise the
                        // result stays empty.
                        if (ds.Tables.Count == 1)
                        {
                            DataTable dt = ds.Tables[0];

                            StringBuilder sb = new StringBuilder();

                            foreach (DataRow dr in dt.Rows)
                            {
                                sb.Append(string.Format("{0}|{1}|{2}\r\n", dr["nLastUpdateTime"], dr["nLastTradedPrice"], dr["nLastTradedQuantity"]));
                            }
                            strData = sb.ToString();
                        }
                    }
                    break;
                case "2":
                    // Positional mapping: key 24 becomes the duration, key 23 the chart type and
                    // key 74 the LUT. Rows are written as "date=sData" with sData left packed,
                    // unlike GetHistoricChartData, which expands it.
                    DataSet ds1 = GetHistoricData(strSegment, strToken, strChaertType, iBandwidth, strDate);

                    if (ds1 != null)
                    {
                        if (ds1.Tables.Count == 1)
                        {
                            DataTable dt = ds1.Tables[0];

                            StringBuilder sb = new StringBuilder();

                            foreach (DataRow dr in dt.Rows)
                            {
                                sb.Append(string.Format("{0}={1}\r\n", dr["nLastUpdatedDate"], dr["sData"]));
                            }
                            strData = sb.ToString();
                        }
                    }
                    break;
                case "3":
                    // Key 24 becomes the LUT, key 31 the symbol, key 25 the continuous-chart
                    // arguments and key 23 the chart type, with "0" records. The output lines use
                    // the same date=sData form as the historic case.
                    DataSet dsCD = GetContinuesChart(strSegment, strToken, strChaertType, strDays, strContinuousChartArgs, strBandwidth, "0");

                    if (dsCD != null)
                    {
                        if (dsCD.Tables.Count == 1)
                        {
                            DataTable dt = dsCD.Tables[0];

                            StringBuilder sb = new StringBuilder();

                            foreach (DataRow dr in dt.Rows)
                            {
                                sb.Append(string.Format("{0}={1}\r\n", dr["nLastUpdatedDate"], dr["sData"]));
                            }
                            strData = sb.ToString();
                        }
                    }
                    break;
            }

            // ASCII encoding turns any non-ASCII character into "?". Exceptions from the queries
            // are not caught in this method and reach the caller.
            byte[] buffer = System.Text.Encoding.ASCII.GetBytes(strData);  //Encode the String into ASCII Bytes
            bytArrData = buffer;

            return bytArrData;
        }
        #endregion
    }
}
