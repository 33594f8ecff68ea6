/*
 * Builds three report tables for a user from stored procedures run on the connection strings
 * passed in. GetStockView merges DP receivable holdings with live feed prices: it folds each
 * ISIN's per-exchange rows into one portfolio line, values that line, and returns the lines sorted
 * by company name. GetExHistory turns exercise history rows into one readable message per row,
 * with a formatted transaction time. GetOrderMessages loads a client's order history and fills
 * display columns through OrderMessage formatters, optionally keeping only rows newer than a given
 * time, then strips the raw columns. Each method logs any exception through ErrorLog and returns
 * null instead of throwing, and the methods share no state.
 */
#region NameSpaces

using System;
using System.Data;
using DaldeRel;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.ObjectModel;
using LORVETRO.UserBL;
using LORVETRO.Constants;
using System.Linq;

#endregion

namespace IxtaRix
{
    public static partial class Reports
    {
        /// <summary>
        /// Returns one row per combined holding with a nonzero quantity on NSE, BSE or MSE, priced
        /// from the feed. It makes two passes over the receivable rows: the first creates a
        /// Portfolio for each COMBINED row, and the second attaches the per-exchange scrips and
        /// collects the token and segment pairs for the feed request. The feed rows then set each
        /// holding's price and change. It returns null when either dataset does not have exactly
        /// one table, or when any step throws.
        /// </summary>
        public static DataTable GetStockView(string strODINConnection,
                                             string strUserId,
                                             string strGroupId,
                                             int intExchange,
                                             string strSymbol,
                                             string strISINCode,
                                             string strManagerVersion,
                                             string strODINFeedConnection,
                                             int iVal)
        {
            DataTable clientDPReceivables = null;
            DataTable feedInfo = null;
            DataTable stockPortfolioTable = new DataTable();
            DataTable feedDataTable = null;
            DataView sortDataView = null;
            DataTable resultView = null;
            Collection<Scrip> iScrip = null;
            List<Portfolio> portfolium = null;
            List<string> recievableList = new List<string>();

            try
            {
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // The rest of the method relies on this procedure returning exactly one table. Any
                // other count skips portfolio building, and the later check then makes the method
                // return null.
                DataSet dsRecievables = database.ExecuteDataSet("stp_GenerateClientDPReceivableView", strUserId, strGroupId, intExchange, strSymbol, strISINCode, 0);
                string portfolioScripXML;
                DataSet feedDataSet;
                if (dsRecievables.Tables.Count == 1)
                {
                    clientDPReceivables = dsRecievables.Tables[0];

                    foreach (DataRow clientDPReceivable in clientDPReceivables.Rows)
                    {
                        int mappedMarketSegmentid = CommonMethods.GetMappedMarketSegmentId(clientDPReceivable["sExchange"].ToString());
                        if (mappedMarketSegmentid > 0 && !recievableList.Contains(mappedMarketSegmentid.ToString()))
                        {
                            recievableList.Add(mappedMarketSegmentid.ToString());
                        }
                    }

                    string isinFilter = string.Empty;
                    iScrip = new Collection<Scrip>();

                    Portfolio tempPortfolio = null;
                    portfolium = new List<Portfolio>();

                    string tokenNo = ""; int mktSegid; string reqTokenSegid = ""; Dictionary<string, string> dictData = new Dictionary<string, string>();

                    foreach (DataRow clientDPReceivable in clientDPReceivables.Rows)
                    {
                        // Only COMBINED rows start a portfolio entry. The per-exchange rows for
                        // the same ISIN are attached to that entry in the next pass as scrips.
                        if (clientDPReceivable["sExchange"].ToString().Equals("COMBINED"))
                        {
                            tempPortfolio = new Portfolio();
                            tempPortfolio.iScrip = new List<Scrip>();
                            tempPortfolio.isinCode = clientDPReceivable["sISINCode"].ToString().Trim();
                            tempPortfolio.avgPrice = clientDPReceivable["nBuyAvgPrice"].ToString();
                            //an average price of 0 is shown as NA
                            if (tempPortfolio.avgPrice == "0")
                                tempPortfolio.avgPrice = "NA";
                            // This receivable LTP is only the starting value. It stays in the
                            // output only if no feed row with a positive price is matched later.
                            tempPortfolio.ltp = clientDPReceivable["sLTP"].ToString();
                            // Gives the entry the exchange of the first row whose ISIN and LTP
                            // equal those of the combined row, so the entry has an exchange even
                            // when no feed price replaces it. The scan stops at the first match,
                            // and that match may be the COMBINED row itself.
                            foreach (DataRow row in clientDPReceivables.Rows)
                            {
                                if (row["sLTP"].ToString().Trim() == clientDPReceivable["sLTP"].ToString().Trim()
                                    && clientDPReceivable["sISINCode"].ToString().Trim() == row["sISINCode"].ToString().Trim())
                                {
                                    tempPortfolio.exchange = row["sExchange"].ToString();
                                    break;
                                }
                            }
                            // The quantity is the sum of the DP, receivable and pool amounts, for
                            // example 100 + 20 + 5 = 125. A blank or non-numeric value makes
                            // Convert.ToInt64 throw, and the whole report then returns null
                            // through the catch block.
                            long dpavailable = Convert.ToInt64(clientDPReceivable["sDPAvailable"].ToString()) +
                             Convert.ToInt64(clientDPReceivable["sRecvAvailable"].ToString()) +
                            Convert.ToInt64(clientDPReceivable["sPoolAvailable"].ToString());
                            tempPortfolio.qty = dpavailable.ToString();
                            portfolium.Add(tempPortfolio);
                        }
                    }

                    reqTokenSegid = string.Empty;
                    dictData = new Dictionary<string, string>();
                    // Second pass: each row that has a token becomes a Scrip, and dictData keeps,
                    // per ISIN, the token$segment pairs that the feed request will ask for.
                    foreach (DataRow clientDPReceivable in clientDPReceivables.Rows)
                    {
                        string securityDesc = string.Empty;
                        reqTokenSegid = string.Empty;
                        Scrip scrip = null;
                        // A row with an empty nToken takes the preferred MTM branch below instead
                        // of producing a Scrip.
                        if (clientDPReceivable["nToken"].ToString() != "")
                        {
                            tokenNo = clientDPReceivable["nToken"].ToString();
                            mktSegid = CommonMethods.GetMappedMarketSegmentId(clientDPReceivable["sExchange"].ToString());

                            scrip = new Scrip();
                            scrip.TokenNo = Convert.ToInt32(tokenNo);
                            scrip.MapMarketSegmentId = mktSegid;
                            scrip.ExchangeName = clientDPReceivable["sExchange"].ToString();
                            scrip.MarketSegmentId = mktSegid;
                            scrip.Series = clientDPReceivable["sSeries"].ToString();
                            scrip.Symbol = clientDPReceivable["sSymbol"].ToString();
                            scrip.InstrumentName = "EQUITIES";
                            // The request key joins the token and the mapped segment with '$'.
                            // Token 22 on segment 1 gives "22$1".
                            reqTokenSegid = tokenNo + "$" + mktSegid;

                            // The first row for an ISIN stores its pair. Later rows for the same
                            // ISIN append theirs after a '|', so "22$1" followed by "500$3"
                            // becomes "22$1|500$3".
                            if (!dictData.ContainsKey(clientDPReceivable["sISINCode"].ToString()))
                            {
                                dictData.Add(clientDPReceivable["sISINCode"].ToString(), reqTokenSegid);
                            }
                            else
                            {
                                reqTokenSegid = dictData[clientDPReceivable["sISINCode"].ToString()].ToString() + "|" + reqTokenSegid;
                                dictData[clientDPReceivable["sISINCode"].ToString()] = reqTokenSegid;
                            }
                            securityDesc = Convert.ToString(clientDPReceivable["sSecurityDesc"]);
                            scrip.SecurityDesc = securityDesc;

                            // The scrip is attached to every portfolio entry whose ISIN equals the
                            // trimmed ISIN of this row. The company name is taken from the last
                            // matching row that has a non-empty security description.
                            foreach (Portfolio item in portfolium)
                            {
                                if (clientDPReceivable["sISINCode"].ToString().Trim().Equals(item.isinCode)
                                    && clientDPReceivable["nToken"].ToString() != "")
                                {
                                    item.iScrip.Add(scrip);

                                    if (!string.IsNullOrEmpty(securityDesc))
                                        item.companyName = securityDesc;
                                }
                            }
                        }
                        else if (Convert.ToInt32(Convert.ToString(clientDPReceivable["nPreferredMTMToken"])) > 0
                            && Convert.ToInt32(Convert.ToString(clientDPReceivable["nPreferredMTMMarketSegmentId"])) > 0)
                        {
                            // A row without a token, but with a positive preferred MTM token and
                            // segment, replaces everything collected for its ISIN with that single
                            // preferred pair. This happens only if the ISIN already has an entry;
                            // otherwise the row records nothing.
                            reqTokenSegid = string.Empty;
                            if (dictData.ContainsKey(clientDPReceivable["sISINCode"].ToString()))
                            {
                                dictData.Remove(Convert.ToString(clientDPReceivable["sISINCode"]));
                                tokenNo = Convert.ToString(clientDPReceivable["nPreferredMTMToken"]);
                                mktSegid = Convert.ToInt32(Convert.ToString(clientDPReceivable["nPreferredMTMMarketSegmentId"]));
                                reqTokenSegid = tokenNo + "$" + mktSegid;
                                dictData.Add(clientDPReceivable["sISINCode"].ToString(), reqTokenSegid);
                            }
                        }
                    }
                    // The collected pairs are turned into a fresh scrip list that is used only to
                    // request feed data, not to build output rows.
                    if (dictData.Count > 0)
                    {
                        iScrip = new Collection<Scrip>();
                        foreach (KeyValuePair<string, string> kvp in dictData)
                        {
                            // A single pair such as "22$1" splits into token 22 and segment 1. A
                            // value with no '$' yields one element and is skipped.
                            string[] strSplit = Convert.ToString(kvp.Value).Split('$');
                            if (strSplit.Count() > 1)
                            {
                                Scrip model = new Scrip();
                                model.TokenNo = Convert.ToInt32(strSplit[0]);
                                model.MapMarketSegmentId = Convert.ToInt32(strSplit[1]);
                                iScrip.Add(model);
                            }
                        }
                    }
                }

                // Builds the scrip XML and fetches the market watch dataset from the feed
                // connection. The price lookup below reads only the first table of that dataset.
                portfolioScripXML = CommonMethods.CreateScripXml(iScrip, 1);
                feedDataSet = MWProcess.GetMWDataSet(portfolioScripXML, strODINFeedConnection);
                if (feedDataSet.Tables.Count == 1)
                {
                    feedInfo = feedDataSet.Tables[0];
                }

                // Output columns are built only when both the receivable dataset and the feed
                // dataset have exactly one table; otherwise the result becomes null.
                if (dsRecievables.Tables.Count == 1 && feedDataSet.Tables.Count == 1)
                {
                    // These columns are all untyped and therefore hold strings. Their order here
                    // is the column order of the returned table.
                    stockPortfolioTable.Columns.Add("CompanyName");
                    stockPortfolioTable.Columns.Add("Exchange");
                    stockPortfolioTable.Columns.Add("LastTradedPrice");
                    stockPortfolioTable.Columns.Add("PercentChange");
                    stockPortfolioTable.Columns.Add("ActualChange");
                    stockPortfolioTable.Columns.Add("Quantity");
                    stockPortfolioTable.Columns.Add("AveragePrice");
                    stockPortfolioTable.Columns.Add("CurrentMarketValue");
                    stockPortfolioTable.Columns.Add("InvestmentCost");
                    stockPortfolioTable.Columns.Add("UnrealizedGainLoss");
                    stockPortfolioTable.Columns.Add("PercentUnrealized");
                    stockPortfolioTable.Columns.Add("DailyGainLoss");
                    stockPortfolioTable.Columns.Add("ISINCode");
                    stockPortfolioTable.Columns.Add("Instr");
                    stockPortfolioTable.Columns.Add("Symbol");
                    stockPortfolioTable.Columns.Add("TOKSEGREQ");

                    // For each holding, the price comes from whichever of its scrips has the
                    // highest feed price, and the holding's exchange is switched to that scrip's
                    // exchange.
                    foreach (Portfolio item in portfolium)
                    {
                        double topPrice = 0;

                        foreach (Scrip itemA in item.iScrip)
                        {
                            foreach (DataRow row in feedInfo.Rows)
                            {
                                // Feed rows are matched to a scrip by comparing the token and the
                                // market segment id as strings.
                                if (row["nToken"].ToString().Equals(itemA.TokenNo.ToString()) && row["nMarketSegmentId"].ToString().Equals(itemA.MarketSegmentId.ToString()))
                                {
                                    item.companyName = itemA.SecurityDesc;

                                    //if the last traded price is zero, the close price is used instead
                                    string lastTradedPrice = CommonMethods.ConvertToRe(row["nLastTradedPrice"].ToString(), Convert.ToInt32(row["nMarketSegmentId"]), row["nDecimalLocator"].ToString());
                                    string previousClosePrice = CommonMethods.ConvertToRe(row["nClose"].ToString(), Convert.ToInt32(row["nMarketSegmentId"]), row["nDecimalLocator"].ToString());

                                    // The fallback is taken when the converted price formats as
                                    // "0.00", so a zero LTP is replaced by the converted close.
                                    if (lastTradedPrice == "0.00")
                                        lastTradedPrice = CommonMethods.ConvertToRe(row["nClose"].ToString(), Convert.ToInt32(row["nMarketSegmentId"]), row["nDecimalLocator"].ToString());

                                    // topPrice starts at 0 and the comparison is strict. A price
                                    // must therefore be positive to be used, and on a tie the
                                    // first scrip in the list keeps the price. If no price is
                                    // positive, the change fields stay unset and the receivable
                                    // LTP and exchange remain.
                                    if (Convert.ToDouble(lastTradedPrice) > topPrice)   
                                    {

                                        topPrice = Convert.ToDouble(lastTradedPrice);
                                        item.ltp = lastTradedPrice;
                                        item.exchange = itemA.ExchangeName;
                                        double percentChange = Convert.ToDouble(row["nPercentageChange"].ToString()) / Convert.ToDouble(row["nDecimalLocator"].ToString());
                                        // The actual change is the price minus the previous close.
                                        // For example, an LTP of 105.00 and a close of 100.00 give
                                        // 5.00.
                                        double actualChange = Convert.ToDouble(lastTradedPrice) - Convert.ToDouble(previousClosePrice);

                                        // The percentage is recomputed from the actual change only
                                        // when both the raw close and the raw LTP are nonzero;
                                        // otherwise it is 0. In the example above, 5 / 100 × 100 =
                                        // 5.
                                        if (Convert.ToDouble(row["nClose"].ToString()) != 0 && Convert.ToDouble(row["nLastTradedPrice"]) != 0)
                                        {
                                            percentChange = Convert.ToDouble(actualChange) / Convert.ToDouble(previousClosePrice) * 100;
                                        }
                                        else
                                        {
                                            percentChange = 0;
                                        }

                                        // A '+' sign is added to any value whose text has no minus
                                        // sign, so 5 becomes "+5.00", 0 becomes "+0.00" and -2.5
                                        // becomes "-2.50".
                                        if (percentChange.ToString().IndexOf("-") == -1)
                                        {
                                            item.percentChange = "+" + percentChange.ToString("0.00");
                                        }
                                        else
                                            item.percentChange = percentChange.ToString("0.00");

                                        item.acutalChange = actualChange.ToString("0.00");

                                    }
                                }
                            }
                        }
                    }
                    foreach (Portfolio item in portfolium)
                    {
                        // Holdings with a zero quantity, or whose chosen exchange is not NSE, BSE
                        // or MSE, are left out of the report.
                        if (Convert.ToInt64(item.qty) != 0 && (item.exchange == "NSE" || item.exchange == "BSE" || item.exchange == "MSE"  ))
                        {
                            // The market value is the quantity times the chosen price. For
                            // example, 125 × 105 = 13125.
                            double currentMarketValue = Convert.ToDouble(item.qty) * Convert.ToDouble(item.ltp);
                            double investmentCost = 0;

                            // When the average price was shown as NA, the cost is taken as 0.
                            // Otherwise it is the quantity times the average price, for example
                            // 125 × 100 = 12500.
                            investmentCost = item.avgPrice == "NA" ? 0 : Convert.ToDouble(item.qty) * Convert.ToDouble(item.avgPrice);

                            double dailyGainLoss = 0;

                            if (item.percentChange != "0" && item.ltp != "0")
                                dailyGainLoss = Convert.ToDouble(item.ltp) * Convert.ToDouble(item.percentChange) / 100;

                            double _percentUnrealized = 0;

                            // The percentage is computed only when the cost rounds to a nonzero
                            // value at two decimals, which avoids a division by zero. With the
                            // numbers above, (13125 − 12500) / 12500 × 100 = 5.
                            if (investmentCost.ToString("0.00") != "0.00")
                                _percentUnrealized = (currentMarketValue - investmentCost) / investmentCost * 100;

                            double unrealizedGainLoss = currentMarketValue - investmentCost;

                            unrealizedGainLoss = Convert.ToDouble(item.acutalChange) * Convert.ToDouble(item.qty);

                            DataRow stockRow = stockPortfolioTable.NewRow();

                            stockRow["CompanyName"] = item.companyName;
                            stockRow["Exchange"] = item.exchange;
                            stockRow["LastTradedPrice"] = item.ltp;


                            // The change fields are still empty when no feed row set them, so they
                            // default to "0.00".
                            if (string.IsNullOrEmpty(item.acutalChange) == true)
                                stockRow["ActualChange"] = "0.00";
                            else
                                stockRow["ActualChange"] = item.acutalChange;

                            if (string.IsNullOrEmpty(item.percentChange) == true)
                                stockRow["PercentChange"] = "0.00";
                            else
                                stockRow["PercentChange"] = item.percentChange;

                            stockRow["Quantity"] = item.qty;
                            string tokSegReqVal = "";
                            int mapmktseg;
                            // TOKSEGREQ lists every scrip of the holding as
                            // convertedSegment|token|series followed by '$', for example
                            // "1|22|EQ$". Instr and Symbol come from the scrip whose exchange
                            // matches the chosen exchange; if no scrip matches, they stay unset.
                            for (int i = 0; i < item.iScrip.Count; i++)
                            {
                                mapmktseg = CommonMethods.ConvertFromMappedSegmentIdToNormal(item.iScrip[i].MarketSegmentId);
                                tokSegReqVal = tokSegReqVal + mapmktseg + "|" + item.iScrip[i].TokenNo + "|" + item.iScrip[i].Series + "$";

                                if (item.exchange.Equals(item.iScrip[i].ExchangeName))
                                {
                                    stockRow["Instr"] = item.iScrip[i].InstrumentName;
                                    stockRow["Symbol"] = item.iScrip[i].Symbol;
                                }
                            }
                            stockRow["TOKSEGREQ"] = tokSegReqVal;

                            stockRow["AveragePrice"] = item.avgPrice;
                            stockRow["CurrentMarketValue"] = currentMarketValue.ToString();
                            stockRow["InvestmentCost"] = investmentCost.ToString();
                            // The unrealized gain is the market value minus the cost, for example
                            // 13125 − 12500 = 625.
                            stockRow["UnrealizedGainLoss"] = (currentMarketValue - investmentCost).ToString();
                            stockRow["PercentUnrealized"] = _percentUnrealized.ToString();
                            // The DailyGainLoss column takes the per-share actual change times the
                            // quantity, formatted to two decimals. For example, 5.00 × 125 =
                            // 625.00.
                            stockRow["DailyGainLoss"] = unrealizedGainLoss.ToString("0.00");
                            stockRow["ISINCode"] = item.isinCode;

                            stockPortfolioTable.Rows.Add(stockRow);
                        }
                    }
                }
                else
                {
                    // This null makes the method return null after the try block, instead of
                    // returning an empty table.
                    stockPortfolioTable = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed numeric conversion on any row, discards the
                // whole report.
                ErrorLog.WriteLog("Reports.cs", "GetStockView", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }

            if (stockPortfolioTable == null)
                return null;

            // The sort is applied only when there are rows. ToTable then returns a new table that
            // follows the view's order.
            if (stockPortfolioTable.Rows.Count > 0)
                stockPortfolioTable.DefaultView.Sort = "CompanyName Asc";

            return stockPortfolioTable.DefaultView.ToTable();
        }

        /// <summary>
        /// Builds a table of exercise history messages for the user and group. Each source row
        /// becomes one row holding a formatted transaction time and a message assembled from the
        /// exchange label, exercise type, confirmation, contract details and error information. It
        /// returns null if the procedure call or any conversion throws.
        /// </summary>
        public static DataTable GetExHistory(string strODINConnection, string strUserId, string strGroupId)
        {
            DataTable explHistory = null;
            DataTable view = null;

            try
            {
                view = new DataTable();
                view.Columns.Add("sExchange", typeof(string));

                view.Columns.Add("Scrip Name", typeof(string));
                view.Columns.Add("Transaction Time", typeof(string));
                view.Columns.Add("Message", typeof(string));
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                // Only the first table of the result is read. If the procedure returns no table,
                // the exception is caught and the method returns null.
                explHistory = database.ExecuteDataSet("stp_ExplHistory", strUserId, strGroupId).Tables[0];
                DataRow row;
                DataRowCollection temp = explHistory.Rows;
                foreach (DataRow item in temp)
                {
                    row = view.NewRow();
                    // The expiry date is converted through CommonMethods for every row, including
                    // rows whose expiry is -1.
                    string expiryDate = CommonMethods.ConvertToDate(Convert.ToDouble(item["nExpiryDate"]));
                    string strikePrice = "";
                    // The strike price is stored in hundredths, so 150000 becomes "1500.00". When
                    // the expiry is -1, a single space is used instead.
                    if (Convert.ToString(item["nExpiryDate"]) != "-1")
                        strikePrice = Convert.ToDouble((Convert.ToDouble(item["nStrikePrice"]) / 100)).ToString("0.00");
                    else
                        strikePrice = " ";

                    string exchange;
                    // Segment id 64 is labelled NCDEX and every other id NSE. Both labels begin
                    // with a space, which appears at the start of the message.
                    if (Convert.ToString(item["nMarketSegmentID"]) == "64")
                        exchange = " NCDEX";
                    else
                        exchange = " NSE";
                    // The timestamp is formatted as day/month/year with a 12-hour clock and an
                    // AM/PM marker.
                    string transactionDate = CommonMethods.FormatDate(Convert.ToDouble(item["nTimeStamp"]), "dd/MM/yyyy hh:mm:ss tt");

                    // Only rows with a nonzero exercise number get the exercise type, the
                    // confirmation wording and the number itself. Type or message codes other than
                    // those listed add no text.
                    if (Convert.ToString(item["nExplNumber"]) != "0")
                    {
                        if (Convert.ToString(item["nExType"]) == "1")
                            exchange += " Exercise : ";
                        else if (Convert.ToString(item["nExType"]) == "0")
                            exchange += "Do not Exercise : ";
                        if (Convert.ToString(item["nMessageCode"]) == "4002")
                            exchange += " Confirmed ";
                        else if (Convert.ToString(item["nMessageCode"]) == "4007")
                            exchange += " Modification Confirmed ";
                        else if (Convert.ToString(item["nMessageCode"]) == "4010")
                            exchange += " Cancellation confirmed ";
                        exchange += Convert.ToString(item["nExplNumber"]);
                    }
                    // The contract details are appended after single spaces: quantity, instrument,
                    // symbol, expiry, strike and option type. Empty values still add a separating
                    // space.
                    exchange = exchange + " " + Convert.ToString(item["nQuantity"]);
                    exchange = exchange + " " + Convert.ToString(item["sInstrumentName"]);
                    exchange = exchange + " " + Convert.ToString(item["sSymbol"]);
                    exchange = exchange + " " + expiryDate;
                    exchange = exchange + " " + strikePrice;
                    exchange = exchange + " " + Convert.ToString(item["sOptionType"]);
                    // Both values 1 and 2 add the same participant code, "for Client" and remarks
                    // text. Any other value adds nothing.
                    if (Convert.ToString(item["nProOrClient"]) == "1")
                    {
                        exchange = exchange + " Part Code : " + Convert.ToString(item["sParticipantCode"]);
                        exchange = exchange + " for Client";
                        exchange = exchange + " " + Convert.ToString(item["sRemarks"]);
                    }
                    else if (Convert.ToString(item["nProOrClient"]) == "2")
                    {
                        exchange = exchange + " Part Code : " + Convert.ToString(item["sParticipantCode"]);
                        exchange = exchange + " for Client";
                        exchange = exchange + " " + Convert.ToString(item["sRemarks"]);
                    }
                    // For message code 4000, a negative error code adds the marker and the reason
                    // string, and the error message follows. Each part ends with "& ; )".
                    if (Convert.ToString(item["nMessageCode"]) == "4000")
                    {
                        if (Convert.ToInt32(Convert.ToString(item["nErrorCode"])) < 0)
                        {
                            exchange += "SHOW_ADMIN_PENDING& ; )";
                            exchange = exchange + Convert.ToString(item["sReasonString"]) + "& ; )";
                        }
                        if (item["sErrorMsg"] != null)
                        {
                            exchange = exchange + Convert.ToString(item["sErrorMsg"]) + "& ; )";
                        }
                    }
                    // Both values are stored as strings in the text columns created above.
                    row["Transaction Time"] = Convert.ToString(transactionDate);
                    row["Message"] = exchange;

                    view.Rows.Add(row);
                    row = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Reports.cs", "GetExHistory", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return view;
        }

        /// <summary>
        /// Loads the order history for one user, optionally filtered to one order id, and turns it
        /// into display rows. The Message Details text comes from OrderMessage formatters, which
        /// also receive the brokerage rates and the OC configuration values. In interactive mode,
        /// only rows newer than nLastUpdateTime are formatted and the rest are removed. Most raw
        /// columns are then dropped, leaving the added display columns plus whatever the procedure
        /// returns beyond the removed set.
        /// </summary>
        public static DataTable GetOrderMessages(
            string strODINConnection, string strUserCode, string strUserId, string strManagerVersion
            , bool isAdxAllowed = false, string nLastUpdateTime = "", bool ForInteractiveMsg = false, string strOCConnection = "", string strOrderId = "")
        {
            DataTable orderMessages = null;
            try
            {
                Database database = DatabaseFactory.CreateDatabase(strODINConnection, true);
                List<BrokerageDetails> brokerageList = new List<BrokerageDetails>();
                // The procedure is called with fixed filter arguments and the optional order id
                // last. Only the first returned table is used.
                orderMessages = database.ExecuteDataSet("stp_GetOrderHistoryByClient", "-", strUserId, 0, "A", 0, 0, 0, 0, null, null, null, null, strOrderId).Tables[0];

                if (orderMessages != null)
                {
                    // These four string columns are added before the rows are filled. The
                    // formatters later read the raw columns from each row, so the raw columns must
                    // stay in place until formatting is done.
                    orderMessages.Columns.Add("Transaction Date Time", typeof(string));
                    orderMessages.Columns.Add("Cli. Ord. No.", typeof(string));
                    orderMessages.Columns.Add("Message Details", typeof(string));
                    orderMessages.Columns.Add("OrderId", typeof(string));

                    // Brokerage rates are loaded only when ADX is allowed; otherwise the
                    // formatters receive an empty list.
                    if (isAdxAllowed)
                    {
                        Database fetchBrokerageSp = DatabaseFactory.CreateDatabase(strODINConnection, true);
                        string strMarketSegmentValues = (1024 * 1024).ToString() + "," + (1024 * 512).ToString();
                        DataSet Dsbrok = fetchBrokerageSp.ExecuteDataSet("stp_GetBrokerageDetails");
                        if (Dsbrok != null && Dsbrok.Tables.Count > 0)
                        {
                            if (Dsbrok.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow item in Dsbrok.Tables[0].Rows)
                                {
                                    BrokerageDetails model = new BrokerageDetails();
                                    model.MktSegId = item["nMarketSegmentId"].ToString().Trim();
                                    model.Exchange = item["cExchange"].ToString().Trim();
                                    // The stored amounts are scaled down by 10000, so a stored
                                    // percent of 250 becomes 0.025.
                                    model.BrokeragePercent = Convert.ToDouble(item["nBrokeragePercent"]) / 10000;
                                    model.FlatValue = Convert.ToDouble(item["nFlatValue"]) / 10000;
                                    model.MinFlatValue = Convert.ToDouble(item["nMinFlatValue"]) / 10000;
                                    brokerageList.Add(model);
                                }

                            }
                        }
                    }

                    int nData = 0;
                    string sResString = string.Empty;
                    // The OC configuration is read only when an OC connection is given. nData
                    // comes from sData in the first row of the first table, and sResString from
                    // sResponseString in the second table. Both keep their defaults of 0 and empty
                    // when the data is absent.
                    if (!string.IsNullOrEmpty(strOCConnection))
                    {
                        Database databaseConfig = DatabaseFactory.CreateDatabase(strOCConnection, true);
                        DataSet dsConfig = databaseConfig.ExecuteDataSet("stp_OCGetOrderMessagesConfig");
                        if (dsConfig != null && dsConfig.Tables.Count > 0)
                        {
                            if (dsConfig.Tables[0].Rows.Count > 0)
                                nData = Convert.ToInt32(dsConfig.Tables[0].Rows[0]["sData"]);

                            if (dsConfig.Tables.Count > 1 && dsConfig.Tables[1].Rows.Count > 0)
                                sResString = Convert.ToString(dsConfig.Tables[1].Rows[0]["sResponseString"]);
                        }
                    }

                    // In interactive mode this collects the positions of rows that are not newer
                    // than the last update, as a comma-separated list such as "0,1,4,".
                    string rejectedOrderDormantIdxs = "";

                    // In non-interactive mode every row is formatted. Setting nLastUpdateTime to
                    // "0" affects only this call.
                    if (ForInteractiveMsg == false)
                    {
                        nLastUpdateTime = "0";
                        for (int idx = 0; idx < orderMessages.Rows.Count; idx++)
                        {
                            DataRow row = orderMessages.Rows[idx];

                            string transactionDate = CommonMethods.FormatDate(Convert.ToDouble(row["nTransactionTime"]), "dd/MM/yyyy hh:mm:ss tt");
                            row["Transaction Date Time"] = transactionDate;
                            // The client order number is the account code cut to its trimmed
                            // length minus two, followed by the client order date taken from the
                            // transaction time. For example, "ABC12345XY" keeps "ABC12345".
                            row["Cli. Ord. No."] = row["sAccountCode"].ToString().Substring(0, row["sAccountCode"].ToString().Trim().Length - 2) + CommonMethods.ConvertToClientOrdDate(Convert.ToDouble(row["nTransactionTime"].ToString()));
                            row["Message Details"] = OrderMessage.FormatOrderMessage(row, strUserId, strManagerVersion, brokerageList, strODINConnection, nData, sResString);
                            row["OrderId"] = row["sAccountCode"].ToString().Trim();
                        }
                    }
                    else
                    {
                        for (int idx = 0; idx < orderMessages.Rows.Count; idx++)
                        {
                            DataRow row = orderMessages.Rows[idx];
                            string transactionDate = CommonMethods.FormatDate(Convert.ToDouble(row["nTransactionTime"]), "dd/MM/yyyy hh:mm:ss tt");
                            // A row is formatted only when a non-zero last update time is given
                            // and the row's transaction time is later than it. For example, with
                            // 1000, a row at 1005 is kept and a row at 1000 is recorded for
                            // removal. With "0", every row is recorded.
                            if (nLastUpdateTime != "0" && Convert.ToDouble(nLastUpdateTime) < Convert.ToDouble(row["nTransactionTime"]))
                            {
                                row["Transaction Date Time"] = transactionDate;
                                row["Cli. Ord. No."] = row["sAccountCode"].ToString().Substring(0, row["sAccountCode"].ToString().Trim().Length - 2) + CommonMethods.ConvertToClientOrdDate(Convert.ToDouble(row["nTransactionTime"].ToString()));
                                row["Message Details"] = OrderMessage.FormatInteractiveOrderMessage(row, strUserId, strManagerVersion, brokerageList, strODINConnection, nData, sResString);
                            }
                            else
                            {
                                rejectedOrderDormantIdxs += idx + ",";
                            }
                        }
                    }
                    // The trailing comma leaves an empty last entry after the split, so the loop
                    // runs once per recorded position. Each pass removes the row at the position
                    // given by the first entry.
                    if (ForInteractiveMsg == true && rejectedOrderDormantIdxs != "")
                    {
                        string[] rejectedIdxs = rejectedOrderDormantIdxs.Split(',');
                        for (int idx = 0; idx < rejectedIdxs.Length - 1; idx++)
                        {
                            orderMessages.Rows.RemoveAt(Convert.ToInt32(rejectedIdxs[0]));
                        }
                    }

                    // DataColumnCollection.Remove throws when the named column is absent. The
                    // procedure must therefore return every unconditionally removed column, or the
                    // method logs the error and returns null.
                    orderMessages.Columns.Remove("nId");
                    orderMessages.Columns.Remove("sDealerCode");
                    orderMessages.Columns.Remove("nMessageCode");
                    orderMessages.Columns.Remove("nErrorCode");
                    orderMessages.Columns.Remove("sSymbol");
                    orderMessages.Columns.Remove("sSeries");
                    orderMessages.Columns.Remove("nOrderType");
                    orderMessages.Columns.Remove("nBuyOrSell");
                    orderMessages.Columns.Remove("nTotalQuantity");
                    orderMessages.Columns.Remove("nPrice");
                    orderMessages.Columns.Remove("nOrderNumber");
                    // In interactive mode the transaction time column is kept, so it stays in the
                    // returned table.
                    if (!ForInteractiveMsg)
                    {
                        orderMessages.Columns.Remove("nTransactionTime");
                    }
                    orderMessages.Columns.Remove("sReasonString");
                    orderMessages.Columns.Remove("nTimeStamp");
                    orderMessages.Columns.Remove("sClientCode");
                    orderMessages.Columns.Remove("sAccountCode");
                    orderMessages.Columns.Remove("nDisclosedQuantity");
                    orderMessages.Columns.Remove("nTriggerPrice");
                    orderMessages.Columns.Remove("nUserID");
                    orderMessages.Columns.Remove("nGoodTillDays");
                    orderMessages.Columns.Remove("nProOrClient");
                    orderMessages.Columns.Remove("sParticipantCode");
                    orderMessages.Columns.Remove("sCPBrokerCode");
                    orderMessages.Columns.Remove("sRemarks");
                    orderMessages.Columns.Remove("nIOC");
                    orderMessages.Columns.Remove("nGTC");
                    orderMessages.Columns.Remove("nDay");
                    orderMessages.Columns.Remove("nSL");
                    orderMessages.Columns.Remove("nMarket");
                    orderMessages.Columns.Remove("nTotalQuantityRemaining");
                    orderMessages.Columns.Remove("nQuantityTradedToday");
                    orderMessages.Columns.Remove("nQuantityTraded");
                    orderMessages.Columns.Remove("nTradeNumber");
                    orderMessages.Columns.Remove("nTokenNumber");
                    orderMessages.Columns.Remove("cOpenClose");
                    orderMessages.Columns.Remove("cCoverUncover");
                    orderMessages.Columns.Remove("cGiveUpFlag");
                    orderMessages.Columns.Remove("sInstrumentName");
                    orderMessages.Columns.Remove("nExpiryDate");
                    orderMessages.Columns.Remove("nStrikePrice");
                    orderMessages.Columns.Remove("sOptionType");
                    orderMessages.Columns.Remove("nCALevel");
                    orderMessages.Columns.Remove("nBookType");
                    orderMessages.Columns.Remove("nMarketSegmentId");
                    orderMessages.Columns.Remove("dCurrentTime");
                    orderMessages.Columns.Remove("nTableId");
                    orderMessages.Columns.Remove("nProductType");
                    orderMessages.Columns.Remove("sAmoID");
                    orderMessages.Columns.Remove("sGroupAdminCode");
                    orderMessages.Columns.Remove("sClientDealerCode");
                    orderMessages.Columns.Remove("nLegIndicator");
                    orderMessages.Columns.Remove("sLegInfo");
                    orderMessages.Columns.Remove("nPriceDiff");
                    orderMessages.Columns.Remove("sProductType");
                    orderMessages.Columns.Remove("nRegularLot");
                    orderMessages.Columns.Remove("sQtyUnit");
                    orderMessages.Columns.Remove("nPriceNum");
                    orderMessages.Columns.Remove("nPriceDen");
                    orderMessages.Columns.Remove("nGenNum");
                    orderMessages.Columns.Remove("nGenDen");
                    orderMessages.Columns.Remove("nDecimalLocator");
                    orderMessages.Columns.Remove("nPreMarket");
                    orderMessages.Columns.Remove("nAON");
                    // This column and those removed under Contains checks below may be absent from
                    // the result, so each is removed only if present.
                    if (orderMessages.Columns["sExchTradeNumber"] != null)
                        orderMessages.Columns.Remove("sExchTradeNumber");

                    // These three columns are removed without a check, so they must exist whenever
                    // the manager version is in the integrated list.
                    if (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    {
                        orderMessages.Columns.Remove("nHandInst");
                        orderMessages.Columns.Remove("nOMSId");
                        orderMessages.Columns.Remove("nAlgoFlag");
                    }


                    if (orderMessages.Columns.Contains("sBookingRef"))
                        orderMessages.Columns.Remove("sBookingRef");


                    if (orderMessages.Columns.Contains("nSecondLegPrice"))
                        orderMessages.Columns.Remove("nSecondLegPrice");

                    if (orderMessages.Columns.Contains("sInitiatorDealerId"))
                        orderMessages.Columns.Remove("sInitiatorDealerId");

                    if (orderMessages.Columns.Contains("sModifiedDealerId"))
                        orderMessages.Columns.Remove("sModifiedDealerId");

                    if (orderMessages.Columns.Contains("cRefreshOrderRequest"))
                        orderMessages.Columns.Remove("cRefreshOrderRequest");

                    if (orderMessages.Columns.Contains("nMatchedInd"))                   
                        orderMessages.Columns.Remove("nMatchedInd");

                    if (orderMessages.Columns.Contains("nATO"))
                        orderMessages.Columns.Remove("nATO");

                    if (orderMessages.Columns.Contains("nMF"))
                        orderMessages.Columns.Remove("nMF");

                    if (orderMessages.Columns.Contains("nFrozen"))
                        orderMessages.Columns.Remove("nFrozen");

                    if (orderMessages.Columns.Contains("nStrategyId"))
                        orderMessages.Columns.Remove("nStrategyId");

                    if (orderMessages.Columns.Contains("sExchangeReplyText"))
                        orderMessages.Columns.Remove("sExchangeReplyText");

                    if (orderMessages.Columns.Contains("nSLLimitPrice"))
                        orderMessages.Columns.Remove("nSLLimitPrice");

                    if (orderMessages.Columns.Contains("nSLTriggerPrice"))
                        orderMessages.Columns.Remove("nSLTriggerPrice");

                    if (orderMessages.Columns.Contains("nSLJumpPrice"))
                        orderMessages.Columns.Remove("nSLJumpPrice");

                    if (orderMessages.Columns.Contains("nLTPJumpPrice"))
                        orderMessages.Columns.Remove("nLTPJumpPrice");

                    if (orderMessages.Columns.Contains("nProfitOrderPrice"))
                        orderMessages.Columns.Remove("nProfitOrderPrice");

                    if (orderMessages.Columns.Contains("nSLMarketFlag"))
                        orderMessages.Columns.Remove("nSLMarketFlag");


                    // AcceptChanges commits the added values and removals, so the returned rows
                    // carry no pending changes.
                    orderMessages.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a column missing for a Remove call, is logged and
                // makes the method return null.
                ErrorLog.WriteLog("Reports.cs", "GetOrderMessages", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return orderMessages;
        }


    }
}
