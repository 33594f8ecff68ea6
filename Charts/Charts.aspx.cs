/*
 * Serves chart data for one request and writes it back as delimited text, either raw or
 * compressed. Page_Load reads the parameters from a POST body (decrypted when possible) or from
 * the query string, converts them to integers and picks one of four fetch methods by chart type.
 * Each fetch method runs a stored procedure and flattens the rows into lines. The fetch methods
 * read the product type and chart version that Page_Load stores in fields, and each one reassigns
 * the shared database field. Any failure ends in an empty body, and the finally block can log the
 * request to an admin database before ending the response.
 */
#region Header Import Section

using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web.UI;
using LORVETRO;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;

#endregion

public partial class Compressed : System.Web.UI.Page
{
    /// <summary>
    /// Raw request values. On the POST path, Product, CompLevel and Ver default to null so the
    /// conversions below fall back to their defaults, while every other missing value becomes an
    /// empty string.
    /// </summary>
    private string ProductType = string.Empty, TypeOfChart = string.Empty, CompressLevel = string.Empty;
    private string MarketSegment = string.Empty, Token = string.Empty, LastUpdateTime = string.Empty;
    private string Days = string.Empty, ChartType = string.Empty, Records = string.Empty, ContinuousSymbol = string.Empty;
    private string Symbol = string.Empty, BarInterval = string.Empty, ChartVersion=string.Empty;

    /// <summary>
    /// iCompLevel of -1 means the body is sent as plain text. iCompressDataLength stays 0 unless
    /// the compressor sets it through its ref argument, and it is passed to the request log.
    /// </summary>
    private int iTypeOfChart, iProductType, iCompLevel = -1, iBarInterval, iCompressDataLength,iChartVersion;
    /// <summary>
    /// Product codes compared against iProductType in every fetch method. A request without Product
    /// uses PRODUCT_TYPE_DIET_XS. InsertLogsInDB maps the same values 1 to 3 to its own labels.
    /// </summary>
    private const int PRODUCT_TYPE_DIET_XS = 1;
    private const int PRODUCT_TYPE_LANTETOR = 2;
    private const int PRODUCT_TYPE_IWIN = 3;
    /// <summary>
    /// Response body filled by whichever fetch method runs. It stays empty for an unknown chart
    /// type and is reset to empty when an exception reaches Page_Load's catch.
    /// </summary>
    private string strFinalData = string.Empty;

    /// <summary>
    /// Database object
    /// </summary>
    private Database dbOdinFeed;

    /// <summary>
    /// Page Load
    /// </summary>
    /// <param name="sender"></param>
    /// 
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Parsing sits inside this try as well, so bad input of any kind gives an empty response
        // and still reaches the finally block for logging and ending the response.
        try
        {
            /* Checking the type of request method */
            if (Request.HttpMethod == "POST")
            {
                string strValues = string.Empty; ;
                try
                {
                    // The whole form body is treated as one string and passed to AES.Decrypt. If
                    // decryption throws, the raw body is used instead, so the page accepts both
                    // encrypted and plain bodies.
                    strValues = AES.Decrypt(Request.Form.ToString());
                }
                catch (Exception ex)
                {
                    strValues = Request.Form.ToString();
                }
                // convert name value pair parameters to Generic List collection
                Dictionary<string, string> dicPostMethodParameters = new Dictionary<string, string>();
                // Splits the body on '&' into name=value pairs. For example,
                // "Product=3&TypeOfData=1" yields two entries. Each pair must contain '=' and no
                // name may repeat; otherwise the index or Dictionary.Add throws, and the outer
                // catch returns an empty body.
                for (int i = 0; i < strValues.Split('&').Length; i++)
                {
                    dicPostMethodParameters.Add(strValues.Split('&')[i].Split('=')[0], strValues.Split('&')[i].Split('=')[1]);
                }
                // Missing Product, CompLevel and Ver become null, which selects the defaults
                // below. A missing TypeOfData becomes an empty string, which fails the required
                // conversion further down.
                ProductType = dicPostMethodParameters.ContainsKey("Product") ? dicPostMethodParameters["Product"] : null;
                TypeOfChart = dicPostMethodParameters.ContainsKey("TypeOfData") ? dicPostMethodParameters["TypeOfData"] : string.Empty;
                CompressLevel = dicPostMethodParameters.ContainsKey("CompLevel") ? dicPostMethodParameters["CompLevel"] : null;
                ChartType = dicPostMethodParameters.ContainsKey("ChartType") ? dicPostMethodParameters["ChartType"] : string.Empty;
                MarketSegment = dicPostMethodParameters.ContainsKey("MarketSegment") ? dicPostMethodParameters["MarketSegment"] : string.Empty;
                Token = dicPostMethodParameters.ContainsKey("Token") ? dicPostMethodParameters["Token"] : string.Empty;
                LastUpdateTime = dicPostMethodParameters.ContainsKey("LastUpdateTime") ? dicPostMethodParameters["LastUpdateTime"] : string.Empty;
                Days = dicPostMethodParameters.ContainsKey("IntradayHistoric") ? dicPostMethodParameters["IntradayHistoric"] : string.Empty;
                Records = dicPostMethodParameters.ContainsKey("Records") ? dicPostMethodParameters["Records"] : string.Empty;
                ContinuousSymbol = dicPostMethodParameters.ContainsKey("Continuous") ? dicPostMethodParameters["Continuous"] : string.Empty;
                Symbol = dicPostMethodParameters.ContainsKey("Symbol") ? dicPostMethodParameters["Symbol"] : string.Empty;
                BarInterval = dicPostMethodParameters.ContainsKey("BarInterval") ? dicPostMethodParameters["BarInterval"] : string.Empty;
                ChartVersion = dicPostMethodParameters.ContainsKey("Ver") ? dicPostMethodParameters["Ver"] : null;
            }
            else
            {
                // The QueryString indexer returns null for any absent name, so on this path every
                // field can be null, unlike the POST path.
                ProductType = Request.QueryString["Product"];
                TypeOfChart = Request.QueryString["TypeOfData"];
                CompressLevel = Request.QueryString["CompLevel"];
                ChartType = Request.QueryString["ChartType"];
                MarketSegment = Request.QueryString["MarketSegment"];
                Token = Request.QueryString["Token"];
                LastUpdateTime = Request.QueryString["LastUpdateTime"];
                Days = Request.QueryString["IntradayHistoric"];
                Records = Request.QueryString["Records"];
                ContinuousSymbol = Request.QueryString["Continuous"];
                Symbol = Request.QueryString["Symbol"];
                BarInterval = Request.QueryString["BarInterval"];
                ChartVersion = Request.QueryString["Ver"];
            }

            // A missing Ver means version 1. The version decides which intraday procedure and
            // columns are used, and whether DIET_XS output is kept; it is kept only above 2.
            if (ChartVersion != null)
            {
                iChartVersion = Convert.ToInt32(ChartVersion.Trim());
            }
            else
            {
                iChartVersion = 1;
            }

            // A missing Product selects DIET_XS. A non-numeric value throws and ends in the empty
            // response.
            if (ProductType != null)
            {
                iProductType = Convert.ToInt32(ProductType.Trim());
            }
            else
            {
                iProductType = PRODUCT_TYPE_DIET_XS;
            }

            // Only an absent CompLevel gives plain text. Any supplied number, including 0, sends
            // the body through the compressor.
            if (CompressLevel != null)
            {
                iCompLevel = Convert.ToInt32(CompressLevel.Trim());
            }
            else
            {
                iCompLevel = -1;
            }

            // TypeOfData is required. On the GET path, null throws a NullReferenceException at
            // Trim; an empty or non-numeric value throws a FormatException. Both end in the outer
            // catch with an empty body.
            iTypeOfChart = Convert.ToInt32(TypeOfChart.Trim());

            // Each fetch method catches its own errors and returns an empty string, so a database
            // failure here still produces a normal, empty response.
            switch (iTypeOfChart)
            {
                case (int)ChartCommon.TYPE_OF_CHART.INTRADAY_HISTORIC:
                    // BarInterval is optional. When it is absent, iBarInterval keeps its field
                    // default of 0. It is passed on, but only the IWIN intraday procedure receives
                    // it.
                    if (!string.IsNullOrEmpty(BarInterval))
                    {
                        iBarInterval = Convert.ToInt32(BarInterval);
                    }
                    strFinalData = GetIntradayChartData(MarketSegment, Token, LastUpdateTime, Days, iBarInterval,iChartVersion);
                    break;

                case (int)ChartCommon.TYPE_OF_CHART.HISTORIC:
                    strFinalData = GetHistoricChartData(MarketSegment, Token, LastUpdateTime, ChartType, Records);
                    break;

                case (int)ChartCommon.TYPE_OF_CHART.CONTINUOUS:
                    strFinalData = GetContinuousData(MarketSegment, Token, LastUpdateTime, Symbol, ContinuousSymbol, ChartType, Records);
                    break;
                case (int)ChartCommon.TYPE_OF_CHART.EXPIRY_STRATEGY:
                    strFinalData = GetExpiryStrategyData(MarketSegment, Token, LastUpdateTime);
                    break;
                // An unknown chart type is only logged. strFinalData stays empty, so the client
                // gets an empty body, or compressed empty data when CompLevel was given.
                default:
                    ErrorLog.WriteLog("Charts.aspx", "Page_Load", "Invalid Type of Chart");
                    break;
            }
            // Plain text goes out through Response.Write. Otherwise the string is compressed at
            // iCompLevel, and the resulting bytes are written unchanged.
            if (iCompLevel == -1)
            {
                Response.Write(strFinalData);
            }
            else
            {
                Response.BinaryWrite(LORVETRO.zlib.Compress(strFinalData, iCompLevel, ref iCompressDataLength));
            }
        }
        catch (Exception ex)
        {
            // Clears any fetched data so the client receives an empty body after a failure.
            strFinalData = string.Empty;
            ErrorLog.WriteLog("Charts.aspx", "Page_Load", ChartCommon.bSTACKTRACE, ex);
            Response.Write(strFinalData);
        }
        finally
        {
            // Runs after both success and failure when ChartCommon.bDBLoggig is set. It passes the
            // raw string parameters rather than the parsed integers, so defaults applied above are
            // not what gets logged.
            if (ChartCommon.bDBLoggig)
            {
                long lTimeTaken = 0;
                InsertLogsInDB(ChartCommon.GetClientIpAddress(this), lTimeTaken, ProductType, TypeOfChart, CompressLevel, iCompressDataLength, ChartType, MarketSegment, Token, LastUpdateTime, Days, Records, BarInterval, Symbol, ContinuousSymbol);
            }
            // Ends the request here, so nothing beyond the written body is added to the response.
            Response.End();
        }
    }

    /// <summary>
    /// Function to Get Intraday Chart Data (calls Stored procedure)
    /// </summary>
    /// <param name="strMktSegId"></param>
    /// <param name="strToken"></param>
    /// <param name="strLUT"></param>
    /// <param name="strDays"></param>
    /// <returns></returns>
    private string GetIntradayChartData(string strMktSegId, string strToken, string strLUT, string strDays,int iBarInterval, int iChartVersion)
    {
        // Any failure in the connection, the command or a column read is logged, and an empty
        // string is returned in place of partial data.
        try
        {
            // Intraday data uses its own connection string. The shared dbOdinFeed field is
            // overwritten, as every fetch method does.
            dbOdinFeed = DatabaseFactory.CreateDatabase(GenericConfigManager.CHARTS_INTRADAY_CONN_STRING, true);
            StringBuilder strBuilder = new StringBuilder();
            IDataReader odrResult = null;
            DbCommand dbCmd = null;
            int iTimeOut = 0;

            // The DBConnectionTimeout app setting, in seconds, becomes the CommandTimeout. When
            // the setting is missing it is 0, which for an ADO.NET command means no limit. A
            // non-numeric setting throws and yields an empty result.
            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["DBConnectionTimeout"]))
            {
                iTimeOut = 0;
            }
            else
            {
                iTimeOut = Convert.ToInt32(ConfigurationManager.AppSettings["DBConnectionTimeout"]);
            }

            // Product selects both the procedure and the line layout. A product value outside 1 to
            // 3 matches no case, so no procedure runs and an empty string is returned.
            switch (iProductType)
            {
                case PRODUCT_TYPE_IWIN:
                    // IWIN is the only branch that sends the bar interval. Output starts with a
                    // "segment|token" header line, for example "1|22" for segment 1 and token 22.
                    // Each bar then follows as openTime|closeTime|open|high|low|close, with both
                    // times converted by ConvertDate.
                    dbCmd = dbOdinFeed.GetStoredProcCommand("stp_GetOHLCMarketTickInfoForChart", strMktSegId, strToken, strLUT, strDays, iBarInterval);
                    dbCmd.CommandTimeout = iTimeOut;
                    odrResult = dbOdinFeed.ExecuteReader(dbCmd);

                    strBuilder.Append(strMktSegId).Append("|").Append(strToken).Append(ChartCommon.END_OF_LINE);
                    while (odrResult.Read())
                    {
                        strBuilder.Append(this.ConvertDate(Convert.ToInt32(odrResult["nOpenTime"]))).Append("|").Append(this.ConvertDate(Convert.ToInt32(odrResult["nCloseTime"]))).Append("|");
                        strBuilder.Append(odrResult["nOpen"]).Append("|").Append(odrResult["nHigh"]).Append("|");
                        strBuilder.Append(odrResult["nLow"]).Append("|").Append(odrResult["nClose"]).Append(ChartCommon.END_OF_LINE);
                    }
                    break;
                // Each tick becomes "time|price|quantity", with the time converted to a date
                // string and no header line.
                case PRODUCT_TYPE_LANTETOR:
                    dbCmd = dbOdinFeed.GetStoredProcCommand("stp_GetMarketTickInfoForChart", strMktSegId, strToken, strLUT, strDays);
                    dbCmd.CommandTimeout = iTimeOut;
                    odrResult = dbOdinFeed.ExecuteReader(dbCmd);
                    while (odrResult.Read())
                    {
                        strBuilder.Append(this.ConvertDate(Convert.ToInt32(odrResult["nLastUpdateTime"]))).Append("|");
                        strBuilder.Append(odrResult["nLastTradedPrice"]).Append("|").Append(odrResult["nLastTradedQuantity"]).Append(ChartCommon.END_OF_LINE);
                    }
                    break;
                // The time column is written as its raw number, not converted. Version 3 and above
                // call the _ATP procedure and append total value traded and open interest, so each
                // line has five fields instead of three.
                case PRODUCT_TYPE_DIET_XS:
                    /* For Chart version gt 2, new procedure is written.otherwise old procedure is invoked. */
                    String strSP = (iChartVersion > 2 ? "stp_GetMarketTickInfoForChart_ATP":"stp_GetMarketTickInfoForChart");
                    dbCmd = dbOdinFeed.GetStoredProcCommand(strSP, strMktSegId, strToken, strLUT, strDays);
                    dbCmd.CommandTimeout = iTimeOut;
                    odrResult = dbOdinFeed.ExecuteReader(dbCmd);
                    while (odrResult.Read())
                    {
                        strBuilder.Append(odrResult["nLastUpdateTime"]).Append("|").Append(odrResult["nLastTradedPrice"]).Append("|");
                        strBuilder.Append(odrResult["nLastTradedQuantity"]);
                        //Newly added columns for Chart ver 3..appending to object builder
                        if (iChartVersion > 2)
                        {
                            strBuilder.Append("|").Append(odrResult["nTotalValueTraded"]);
                            strBuilder.Append("|").Append(odrResult["nOpenInterest"]);
                        }
                        strBuilder.Append(ChartCommon.END_OF_LINE);
                    }
                    /* strBuilder length will be 0 for version<3 as we had done some changes in DB side only (to calculate ATP). */
                    if (iChartVersion <= 2)
                    {
                        // For versions 1 and 2 the rows are still read, then discarded, so those
                        // clients get an empty string from this branch.
                        strBuilder.Length = 0;
                    }
                    break;

            }
            // The reader is null when no product case ran; otherwise it is closed and disposed
            // before the text is returned.
            if (odrResult != null)
            {
                odrResult.Close();
                odrResult.Dispose();
            }
            return strBuilder.ToString();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Charts.aspx", "GetIntradayChartData", ChartCommon.bSTACKTRACE, ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Function to Get Historic Chart Data (Calls stored procedure)
    /// </summary>
    /// <param name="strMktSegId"></param>
    /// <param name="strToken"></param>
    /// <param name="strLUT"></param>
    /// <param name="strChartType"></param>
    /// <param name="strRecords"></param>
    /// <returns></returns>
    private string GetHistoricChartData(string strMktSegId, string strToken, string strLUT, string strChartType, string strRecords)
    {
        try
        {
            // Historic data comes from the historic connection string, which the continuous and
            // expiry methods also use.
            dbOdinFeed = DatabaseFactory.CreateDatabase(GenericConfigManager.CHARTS_HISTORIC_CONN_STRING, true);
            IDataReader sqlReader = null;
            StringBuilder sbHistoricData = new StringBuilder();
            // The command is built and executed before the product switch. The procedure therefore
            // runs for every product, including unknown ones, whose default case writes nothing.
            DbCommand sqlCmd = dbOdinFeed.GetStoredProcCommand("stp_GetHistoricTickInfoForChart", strMktSegId, strToken, strLUT, strChartType, strRecords);
            int iTimeOut = 0;

            if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["DBConnectionTimeout"]))
            {
                iTimeOut = 0;
            }
            else
            {
                iTimeOut = Convert.ToInt32(ConfigurationManager.AppSettings["DBConnectionTimeout"]);
            }

            sqlCmd.CommandTimeout = iTimeOut;

            sqlReader = dbOdinFeed.ExecuteReader(sqlCmd);
            // Every row becomes "date=data". IWIN adds a "segment|token" header line and converts
            // the date. LANTETOR converts the date without a header. DIET_XS writes the raw date
            // number.
            switch (iProductType)
            {
                case PRODUCT_TYPE_IWIN:
                    sbHistoricData.Append(strMktSegId).Append("|").Append(strToken).Append(ChartCommon.END_OF_LINE);
                    while (sqlReader.Read())
                    {
                        // ConvertDate turns the integer date column into text. For example, 86400
                        // becomes midnight on 2 January 1980 in the configured format.
                        sbHistoricData.Append(this.ConvertDate(Convert.ToInt32(sqlReader["nLastUpdatedDate"]))).Append("=").Append(sqlReader["sData"]);
                        sbHistoricData.Append(ChartCommon.END_OF_LINE);
                    }
                    break;
                case PRODUCT_TYPE_DIET_XS:

                    while (sqlReader.Read())
                    {
                        sbHistoricData.Append(sqlReader["nLastUpdatedDate"]).Append("=").Append(sqlReader["sData"]).Append(ChartCommon.END_OF_LINE);
                    }
                    /* If condition is reqd since stored procedure for historic is common for both chart version 2 and 3. */
                    if (iChartVersion <= 2)
                    {
                        // DIET_XS output is dropped for chart versions 1 and 2, leaving an empty
                        // string.
                        sbHistoricData.Length = 0;
                    }
                    break;
                case PRODUCT_TYPE_LANTETOR:
                    while (sqlReader.Read())
                    {
                        sbHistoricData.Append(this.ConvertDate(Convert.ToInt32(sqlReader["nLastUpdatedDate"]))).Append("=").Append(sqlReader["sData"]);
                        sbHistoricData.Append(ChartCommon.END_OF_LINE);
                    }
                    break;

                default:
                    break;
            }

            sqlReader.Close();
            sqlReader.Dispose();
            return sbHistoricData.ToString();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Charts.aspx", "GetHistoricChartData", ChartCommon.bSTACKTRACE, ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Function to Get Continuous Data (Calls stored procedure)
    /// </summary>
    /// <param name="strMktSegId"></param>
    /// <param name="strToken"></param>
    /// <param name="strLUT"></param>
    /// <param name="strSymbol"></param>
    /// <param name="strContinousArg"></param>
    /// <param name="strChartType"></param>
    /// <param name="strRecords"></param>
    /// <returns></returns>
    private string GetContinuousData(string strMktSegId, string strToken, string strLUT, string strSymbol, string strContinousArg, string strChartType, string strRecords)
    {
        try
        {
            // One procedure with seven arguments serves every product. It is read into a DataSet,
            // and only the first table is used.
            dbOdinFeed = DatabaseFactory.CreateDatabase(GenericConfigManager.CHARTS_HISTORIC_CONN_STRING, true);
            DataSet dsHistoricData = new DataSet();
            StringBuilder sbHistoricData = new StringBuilder();
            switch (iProductType)
            {
                case PRODUCT_TYPE_DIET_XS:
                    // DIET_XS lines are "date=data" with the raw date. Every other product goes
                    // through the default branch below, with the same procedure and format but no
                    // version check.
                    dsHistoricData = dbOdinFeed.ExecuteDataSet("stp_GetHistoricDataCD", strMktSegId, strToken, strLUT, strSymbol, strContinousArg, strChartType, strRecords);

                    foreach (DataRow drHistory in dsHistoricData.Tables[0].Rows)
                    {
                        sbHistoricData.Append(drHistory["nLastUpdatedDate"].ToString()).Append("=").Append(drHistory["sData"].ToString()).Append(ChartCommon.END_OF_LINE);
                    }
                    /* If condition is reqd since stored procedure for historic is common for both chart version 2 and 3. */
                    if (iChartVersion <= 2)
                    {
                        // For versions 1 and 2, the DIET_XS text built above is cleared, so the
                        // result is empty.
                        sbHistoricData.Length = 0;
                    }
                    break;
                case PRODUCT_TYPE_LANTETOR:
                default:
                    dsHistoricData = dbOdinFeed.ExecuteDataSet("stp_GetHistoricDataCD", strMktSegId, strToken, strLUT, strSymbol, strContinousArg, strChartType, strRecords);

                    foreach (DataRow drHistory in dsHistoricData.Tables[0].Rows)
                    {
                        sbHistoricData.Append(drHistory["nLastUpdatedDate"].ToString()).Append("=").Append(drHistory["sData"].ToString()).Append(ChartCommon.END_OF_LINE);
                    }
                    break;
            }
            return sbHistoricData.ToString();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Charts.aspx", "GetContinuousData", ChartCommon.bSTACKTRACE, ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Builds one "time|totalQuantity|value" line per row from
    /// stp_GetMarketTickInfoForExpiryStrategy, with times left as raw numbers. DIET_XS output is
    /// cleared for versions 1 and 2. Every other product gets the same format without that check.
    /// Any failure is logged and returns an empty string.
    /// </summary>
    private string GetExpiryStrategyData(string strMktSegId, string strToken, string strLUT)
    {
        try
        {
            dbOdinFeed = DatabaseFactory.CreateDatabase(GenericConfigManager.CHARTS_HISTORIC_CONN_STRING, true);
            DataSet dsExpiryStrategyData = new DataSet();
            StringBuilder sbExpiryStrategyData = new StringBuilder();

            switch (iProductType)
            {
                case PRODUCT_TYPE_DIET_XS:
                    dsExpiryStrategyData = dbOdinFeed.ExecuteDataSet("stp_GetMarketTickInfoForExpiryStrategy", strMktSegId, strToken, strLUT);

                    foreach (DataRow drExpiryStrategy1 in dsExpiryStrategyData.Tables[0].Rows)
                    {
                        sbExpiryStrategyData.Append(drExpiryStrategy1["nLastUpdateTime"].ToString()).Append("|").Append(drExpiryStrategy1["nTotalQuantityTraded"].ToString()).Append("|");
                        sbExpiryStrategyData.Append(drExpiryStrategy1["nValue"].ToString()).Append(ChartCommon.END_OF_LINE);
                    }
                    /* If condition is reqd since stored procedure for historic is common for both chart version 2 and 3. */
                    if (iChartVersion <= 2)
                    {
                        sbExpiryStrategyData.Length = 0;
                    }
                    break;
                case PRODUCT_TYPE_LANTETOR:
                default:
                    dsExpiryStrategyData = dbOdinFeed.ExecuteDataSet("stp_GetMarketTickInfoForExpiryStrategy", strMktSegId, strToken, strLUT);

                    foreach (DataRow drExpiryStrategy1 in dsExpiryStrategyData.Tables[0].Rows)
                    {
                        sbExpiryStrategyData.Append(drExpiryStrategy1["nLastUpdateTime"].ToString()).Append("|").Append(drExpiryStrategy1["nTotalQuantityTraded"].ToString()).Append("|");
                        sbExpiryStrategyData.Append(drExpiryStrategy1["nValue"].ToString()).Append(ChartCommon.END_OF_LINE);
                    }
                    break;
            }
            return sbExpiryStrategyData.ToString();
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Charts.aspx", "GetExpiryStrategyData", ChartCommon.bSTACKTRACE, ex);
            return string.Empty;
        }

    }


    /// <summary>
    /// Function to Convert date
    /// </summary>
    /// <param name="OffsetSeconds"></param>
    /// <returns></returns>
    private String ConvertDate(int OffsetSeconds)
    {
        try
        {
            // The input counts seconds from midnight on 1 January 1980, with no time zone applied.
            // For example, 90061 adds one day, one hour, one minute and one second, giving 2
            // January 1980 01:01:01, formatted with ChartCommon.LUT_CHART_DATEFORMAT. A formatting
            // failure returns an empty string, leaving that field blank in the row.
            DateTime BaseDate = new DateTime(1980, 1, 1);
            DateTime NewDate = BaseDate;
            NewDate = NewDate.AddSeconds(OffsetSeconds);
            return NewDate.ToString(ChartCommon.LUT_CHART_DATEFORMAT);
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Charts.aspx", "ConvertDate", ChartCommon.bSTACKTRACE, ex);
            return string.Empty;
        }
    }

    /// <summary>
    /// Insert Server side logs in DB
    /// </summary>
    /// <param name="IPAddress"></param>
    /// <param name="ProcessingTime"></param>
    /// <param name="ProductType"></param>
    /// <param name="TypeOfChart"></param>
    /// <param name="CompressLevel"></param>
    /// <param name="CompressDataLength"></param>
    /// <param name="ChartType"></param>
    /// <param name="MarketSegment"></param>
    /// <param name="Token"></param>
    /// <param name="LastUpdateTime"></param>
    /// <param name="Days"></param>
    /// <param name="Records"></param>
    /// <param name="BarInterval"></param>
    /// <param name="Symbol"></param>
    /// <param name="ContinuousSymbol"></param>
    private void InsertLogsInDB(string IPAddress, long ProcessingTime, string ProductType,
                                        string TypeOfChart, string CompressLevel, int CompressDataLength, string ChartType, string MarketSegment,
                                        string Token, string LastUpdateTime, string Days, string Records, string BarInterval,
                                        string Symbol, string ContinuousSymbol)
    {
        try
        {

            // Convert.ToInt32 returns 0 for null, so a missing product is logged as "EMPTY".
            // Because Page_Load passes the raw string, the DIET_XS default it applied is also
            // logged as "EMPTY". An empty or non-numeric value throws, and the catch skips the
            // insert.
            switch (Convert.ToInt32(ProductType))
            {
                case 1: ProductType = "DIET"; break;
                case 2: ProductType = "LANTETOR"; break;
                case 3: ProductType = "IWIN"; break;
                default: ProductType = "EMPTY"; break;
            }
            // Numeric codes become labels, and any unmatched code is logged as "INVALID".
            switch (Convert.ToInt32(TypeOfChart))
            {
                case 1: TypeOfChart = "INTRADAYHISTORIC"; break;
                case 2: TypeOfChart = "HISTORIC"; break;
                case 3: TypeOfChart = "CONTINUOUS"; break;
                case 4: TypeOfChart = "EXPIRY_STRATEGY"; break;
                default: TypeOfChart = "INVALID";break;
            }
            // Unmatched codes are passed to the procedure as null. The POST path sends an empty
            // ChartType when it is absent, which throws here, so no log row is inserted for that
            // request.
            switch (Convert.ToInt32(ChartType))
            {
                case 0: ChartType = "DAILY"; break;
                case 1: ChartType = "WEEKLY"; break;
                case 2: ChartType = "MONTHLY"; break;
                case 3: ChartType = "QUARTERLY"; break;
                case 4: ChartType = "YEARLY"; break;
                default: ChartType = null; break;
            }


            // Logging uses a separate admin connection. The procedure receives the labels above
            // plus the remaining raw strings and the compressed length.
            Database dbAdminLog = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            dbAdminLog.ExecuteNonQuery("stp_InsertChartSeverLog", IPAddress, ProductType, TypeOfChart, CompressLevel, CompressDataLength,
                            ChartType, MarketSegment, Token, LastUpdateTime, Days, Records, BarInterval,
                            Symbol, ContinuousSymbol);
        }
        catch (Exception ex)
        {
            // Logging failures are recorded and swallowed, so they never change the response
            // already written.
            ErrorLog.WriteLog("Charts.aspx", "InsertLogsInDB", ChartCommon.bSTACKTRACE, ex);
        }
    }

}
