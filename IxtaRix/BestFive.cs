/*
 * Builds a market-depth message for one scrip from a database row. The constructor calls
 * FormatBestFiveData at once. That method runs stp_GetMarketWatchData through the Enterprise
 * Library database named by the caller and takes the first row. It writes the row into
 * sbBestFiveData as "tag=value|" pairs, then five buy levels, five sell levels and a closing tag
 * 399. The finished text is exposed through BestFiveResponseData, which stays null when the query
 * returns no rows.
 */
using System;
using System.Text;
using System.Data;



using LORVETRO.UtilityBL;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace IxtaRix
{
    public class BestFive
    {
        private string strBestFiveResponse;

        public string BestFiveResponseData { get { return strBestFiveResponse; } }
        /// <summary>
        /// Never cleared, so a second call to FormatBestFiveData appends after the text of the
        /// first.
        /// </summary>
        StringBuilder sbBestFiveData = new StringBuilder();
        const string C_V_TAG_B5LASTBUTONEPACKET = "0";

        public BestFive(string strMarketSegmentId, string strScripTokenId, string strOdinFeedConnection)
        {
            FormatBestFiveData(strMarketSegmentId, strScripTokenId, strOdinFeedConnection);
        }

        /// <summary>
        /// Formats the best five market depth data of a scrip
        /// </summary>
        public void FormatBestFiveData(string strMarketSegmentId_, string strScripTokenId_, string strOdinFeedConnection_)
        {
            try
            {
                int Type = 3;
                Database factory = DatabaseFactory.CreateDatabase(strOdinFeedConnection_, true);

                // Parameters go in this order: an empty string, Type as text ("3"), the market
                // segment and the scrip token.
                DataSet dsResult = factory.ExecuteDataSet("stp_GetMarketWatchData", string.Empty, Type.ToString(), strMarketSegmentId_, strScripTokenId_);

                // Only the first row is used. With no rows nothing is written and the response
                // stays null.
                if (dsResult.Tables[0] != null && dsResult.Tables[0].Rows.Count > 0)
                {
                    DataRow row = dsResult.Tables[0].Rows[0];                    

                    AppendGeneralData("63", "FT3.0");
                    AppendGeneralData("64", "128");
                    AppendGeneralData("65", string.Empty);
                    AppendGeneralData("66", DateTime.Now.ToString("dd-MMM-yyyy HHmmss"));

                    AppendGeneralData("1", row["nMarketSegmentId"].ToString().Trim());
                    // Tags 74 and 73 carry the same value: nLastUpdateTime read as a number and
                    // formatted by CommonMethods.ConvertToDate with the pattern "dd-MMM-yyyy
                    // HHmmss".
                    AppendGeneralData("74", CommonMethods.ConvertToDate(Convert.ToDouble(row["nLastUpdateTime"].ToString().Trim()), "dd-MMM-yyyy HHmmss"));
                    AppendGeneralData("7", row["nToken"].ToString().Trim());
                    AppendGeneralData("79", row["nTotalQuantityTraded"].ToString().Trim());
                    AppendGeneralData("8", row["nLastTradedPrice"].ToString().Trim());
                    AppendGeneralData("54", row["nPercentageChange"].ToString().Trim());
                    AppendGeneralData("9", row["nLastTradedQuantity"].ToString().Trim());
                    AppendGeneralData("73", CommonMethods.ConvertToDate(Convert.ToDouble(row["nLastUpdateTime"].ToString().Trim()), "dd-MMM-yyyy HHmmss"));
                    AppendGeneralData("80", row["nAvgTradedPrice"].ToString().Trim());
                    AppendGeneralData("81", row["nTotalBuyQuantity"].ToString().Trim());
                    AppendGeneralData("82", row["nTotalSellQuantity"].ToString().Trim());
                    AppendGeneralData("76", row["nClose"].ToString().Trim());
                    AppendGeneralData("75", row["nOpen"].ToString().Trim());
                    AppendGeneralData("77", row["nHigh"].ToString().Trim());
                    AppendGeneralData("78", row["nLow"].ToString().Trim());
                    AppendGeneralData("88", C_V_TAG_B5LASTBUTONEPACKET);
                    AppendGeneralData("380", row["pDPR"].ToString().Trim());
                    AppendGeneralData("93", row["nLifeTimeHigh"].ToString().Trim());
                    AppendGeneralData("94", row["nLifeTimeLow"].ToString().Trim());
                    // Tag 11 with value 1 opens the buy side and value 2 opens the sell side. Each
                    // side then lists five levels in column order 1 to 5.
                    AppendGeneralData("11", "1");

                    AppendBuySellData(row["nBestFiveBuyQuantity1"].ToString().Trim(), row["nBestFiveBuyPrice1"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveBuyQuantity2"].ToString().Trim(), row["nBestFiveBuyPrice2"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveBuyQuantity3"].ToString().Trim(), row["nBestFiveBuyPrice3"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveBuyQuantity4"].ToString().Trim(), row["nBestFiveBuyPrice4"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveBuyQuantity5"].ToString().Trim(), row["nBestFiveBuyPrice5"].ToString().Trim());

                    AppendGeneralData("11", "2");

                    AppendBuySellData(row["nBestFiveSellQuantity1"].ToString().Trim(), row["nBestFiveSellPrice1"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveSellQuantity2"].ToString().Trim(), row["nBestFiveSellPrice2"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveSellQuantity3"].ToString().Trim(), row["nBestFiveSellPrice3"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveSellQuantity4"].ToString().Trim(), row["nBestFiveSellPrice4"].ToString().Trim());
                    AppendBuySellData(row["nBestFiveSellQuantity5"].ToString().Trim(), row["nBestFiveSellPrice5"].ToString().Trim());
                    // The constant is used here as a tag, producing "0=|" just before the closing
                    // pair.
                    AppendGeneralData(C_V_TAG_B5LASTBUTONEPACKET, string.Empty);

                    // This last pair gets no trailing bar, so the text ends with the decimal
                    // locator value.
                    sbBestFiveData.Append(399).Append("=").Append(row["nDecimalLocator"].ToString().Trim());

                    strBestFiveResponse = sbBestFiveData.ToString();
                }               
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Every pair ends in "|", including pairs with an empty value such as tag 65.
        /// </summary>
        private void AppendGeneralData(string strTag, string strValue)
        {
            try
            {
                sbBestFiveData.Append(strTag).Append("=").Append(strValue).Append("|");
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// Writes one depth level as three pairs joined by "$" and ended by "|". For example,
        /// quantity 500 and price 1235 give "12=500$14=1235$37=|"; tag 37 is always empty.
        /// </summary>
        private void AppendBuySellData(string strBuySellQuantity, string strBuySellPrice)
        {
            try
            {
                sbBestFiveData.Append(12).Append("=").Append(strBuySellQuantity).Append("$");
                sbBestFiveData.Append(14).Append("=").Append(strBuySellPrice).Append("$");
                sbBestFiveData.Append(37).Append("=").Append(string.Empty).Append("|");
            }
            catch (Exception)
            {

                throw;
            }
        }
    }
}
