/*
 * Turns one order or trade row of a DataTable into a single readable status line.
 * FormatOrderMessage builds a long, labelled form, and FormatInteractiveOrderMessage builds a
 * compact form led by a scrip caption from GetScripDesc. Both read the same columns, divide raw
 * prices by the row's decimal locator and get exchange and instrument captions from
 * GetExchangeInstrumentSeries. They then branch on nMessageCode into position-conversion,
 * order-event or trade text. The private helpers turn codes into captions for message, status,
 * order type, product type and validity; nothing is kept between calls, and each builder returns
 * an empty string when anything inside it throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FT.Constant;
using DaldeRel;

namespace IxtaRix
{
    /// <summary>
    /// Holds no fields. Every result comes from the arguments, the DataRow's cells and static
    /// configuration values (ConfigManager, GenericConfigManager, Constants) read at call time, so
    /// changing a configuration switch changes the next message built without any reset here.
    /// </summary>
    public static class OrderMessage
    {
        #region Message conversion functions
        /// <summary>
        /// Builds the long message for one row. Most columns (nDecimalLocator, sSymbol,
        /// nMarketSegmentId, nExpiryDate, nPrice, nTriggerPrice, nOrderNumber, nGoodTillDays and
        /// others) are read directly, and a missing one throws so the method returns "". Only
        /// sExchangeReplyText, sClientCode, nFrozen, nMatchedInd, nATO, nAlgoFlag, nMF and the two
        /// leg-price columns are probed with Columns.Contains first. BrokerageDetailsList is used
        /// only for segments 1048576 and 524288, sODINCon only for trade text in 2048 and
        /// 268435456, and the surveillance arguments only for codes 15 and 17.
        /// </summary>
        public static string FormatOrderMessage(DataRow objRow, string strDealerId, string strManagerVersion, List<BrokerageDetails> BrokerageDetailsList = null,
            string sODINCon = "", int intSurvFailedOrderReasonFlag = 0, string strSurvFailedOrderReason="")
        {
            // Every step of the build sits inside this try. Convert calls on DBNull or non-numeric
            // cells, Trim on a null argument and a missing column all end in the catch at the
            // bottom, which logs and returns an empty string rather than a half-built message.
            try
            {
                // Starts as one space rather than empty. The trade branch begins with
                // strMessage.Trim(), which drops it. In the conversion branch, a product type that
                // matches none of the listed codes leaves the method returning just this space.
                string strMessage = " ";
                string strResponseMessage = string.Empty;
                string strProductDesc = string.Empty;
                double nExpiryDate;
                string strExpiryDate = string.Empty;
                string strExchange = string.Empty;
                string strInstrumentName = string.Empty;
                string strSeries = string.Empty;
                double nStrikePrice = 0;
                string strORuncover = string.Empty;
                int nProductType = 0;
                string strProductType = string.Empty;
                string strErrorMsg = string.Empty;
                string[] strSpl;
                string strOrderType = string.Empty;
                string strPrice = string.Empty;
                string strOrderDate = string.Empty;
                string strGoodTillDate = string.Empty;
                string strValidity = string.Empty;
                double dTrdValue = 0;
                long nOrderNumber = 0;
                string strOrderNumber = string.Empty;
                string strAmount = string.Empty;
                string strAlgoOrderText = string.Empty;
                string strLegIndicator = string.Empty;
                string strLegIndicatorText = string.Empty;
                string strBroadcastStatus = string.Empty;
                // These stay 0 unless both leg-price columns exist and hold positive values. The "
                // OCO" tag further down is appended only when both ended up above zero, so these
                // two locals carry that decision across the method.
                double dFirstLegPrice = 0;
                double dSecondLegPrice = 0;
                string strFrozen = string.Empty;

                //Account
                string strMsgPartAct = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                // Captions copied from Constants for the conversion sentences. The margin/delivery
                // pair serves one wording family and the intraday/carry-forward pair the other,
                // chosen below by manager version and segment; the MTF and PTST captions appear in
                // both families.
                string strMsgPartDeli = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                string strMsgPartMTF = Constants.C_S_PRODUCTTYPE_MTF_TEXT;
                string strMsgPartMp = Constants.C_S_PRODUCTTYPE_MP_TEXT;
                string strMsgPartPtst = Constants.C_S_PRODUCTTYPE_PTST_TEXT;
                string strMsgPartIntra = Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT;
                string strMsgPartCarry = Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
                string strMsgPartOFS = Constants.C_S_PRODUCTTYPE_OFS_TEXT;
                string strMsgPartAmoMarginTxt = Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT;
                string strMsgPartAmoDeliveryTxt = Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT;
                string strMsgPartAmoIntraTxt = Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT;
                string strMsgPartAmoCarryTxt = Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT;

                //DecimalLocator
                string strDecimalLocator = Convert.ToString(objRow["nDecimalLocator"]).Trim();
                if (!((!string.IsNullOrEmpty(strDecimalLocator)) && strDecimalLocator != "&nbsp;" && strDecimalLocator != "0.0") || strDecimalLocator == "0")
                    strDecimalLocator = "100";

                // Holds the symbol text. strProductDesc, filled by the next call, receives the
                // exchange-plus-instrument caption through the parameter that
                // GetExchangeInstrumentSeries names strInstrumentName, so the two names are
                // crossed between caller and helper.
                strInstrumentName = objRow["sSymbol"].ToString().Trim();

                // The segment id stays a trimmed string and is compared both with literals and
                // with n.ToString() forms throughout. The Convert.ToInt32 calls on it below mean
                // that a non-numeric id throws into the catch.
                string strMarketSegmentId = objRow["nMarketSegmentId"].ToString().Trim();

                // Fills exchange text, caption and series by reference. For a segment id the
                // helper does not list, all three stay empty, and the fields that use them simply
                // drop out of the text.
                GetExchangeInstrumentSeries(objRow, strMarketSegmentId, ref strExchange, ref strProductDesc, ref strSeries);

                // The returned string is used as the ToString format for every price below. It is
                // also compared as text with the raw trigger cell before a trigger price is shown,
                // and printed as is in one stop-loss branch.
                string strScripDesc = CommonMethods.GetPriceFormatter(strDecimalLocator, Convert.ToInt32(strMarketSegmentId));

                // Picks the error text: the first two branches clear it, and the last keeps the
                // trimmed sReasonString. Because && binds tighter than ||, the "-1" test in the
                // else-if applies even when the table has no sClientCode column.
                if (objRow.Table.Columns.Contains("sExchangeReplyText") && objRow["sReasonString"] == objRow["sExchangeReplyText"])
                {
                    strErrorMsg = "";
                }
                else if (objRow.Table.Columns.Contains("sClientCode") && objRow["sReasonString"] == objRow["sClientCode"] || objRow["sReasonString"].ToString() == "-1")
                {
                    strErrorMsg = "";
                }
                else
                {
                    strErrorMsg = objRow["sReasonString"].ToString().Trim();
                }
                // Keeps only the text after the last '|'. Example: "A|B|C" gives "C". Text with no
                // '|', or an empty string, splits into a single element, so strSpl[0] always
                // exists and the whole trimmed text is kept.
                strSpl = strErrorMsg.Split(Convert.ToChar("|"));
                if (strSpl.Length > 1) strErrorMsg = strSpl[strSpl.Length - 1].Trim(); else strErrorMsg = strSpl[0].Trim();
                // strReasonString and strErrorMsg now hold identical text. Passing them to
                // GetMessage in either order gives the same caption, although GetMessage names its
                // second parameter strErrorMessage and its third strReasonString.
                string strReasonString = strErrorMsg.Trim();
                // A zero expiry marks a row without one; the next step then leaves strExpiryDate
                // empty.
                nExpiryDate = Convert.ToDouble(objRow["nExpiryDate"]);

                // Expiry stays empty for a zero date, for segments 8192 and 512, and for segment
                // 16 rows whose caption is one of the four auction-style descriptions. Every other
                // row gets FormatDate's "dd-MMM-yyyy" text.
                if (nExpiryDate == 0 || strMarketSegmentId == 8192.ToString() || strMarketSegmentId == 512.ToString())
                {

                }
                else if(strMarketSegmentId == 16.ToString() && (strProductDesc == "MCX AUCBI" || strProductDesc == "MCX AUCSO" || strProductDesc == "MCX AUCTBI" || strProductDesc == "MCX AUCTSO"))
                {

                }
                else
                    strExpiryDate = CommonMethods.FormatDate(nExpiryDate, "dd-MMM-yyyy");
                // A formatted expiry containing either of these two dates is blanked. Contains is
                // an ordinal, case-sensitive test, so it fires only when FormatDate spells the
                // month in capitals exactly as written here.
                if (strExpiryDate.Contains("01-JAN-2020") || strExpiryDate.Contains("01-JAN-2025"))
                    strExpiryDate = string.Empty;
                // On segments where IsNegativeValueExchange is false, a zero or negative strike
                // becomes 0. Otherwise the raw value, negatives included, is divided by the
                // locator; example: 1500000 with locator 100 gives 15000. The display steps rely
                // on this, printing a 0 strike only on negative-value exchanges.
                nStrikePrice = Convert.ToDouble(objRow["nStrikePrice"]);
                if (nStrikePrice <= 0 && !CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegmentId.ToString())))
                    nStrikePrice = 0;
                else
                    nStrikePrice = nStrikePrice / Convert.ToDouble(strDecimalLocator);
                // A placeholder "XX" option type or series becomes one space. The Trim calls in
                // the display steps then remove it, so the field vanishes from the text instead of
                // printing the placeholder.
                string strOptionType = objRow["sOptionType"].ToString().Trim();
                if (strOptionType == "XX") strOptionType = " ";
                if (strSeries == "XX") strSeries = " ";
                // The account code is passed to GetProductType, which prints it as the AMO order
                // id for product types 9 and 10 and ignores it otherwise.
                string strClientType = objRow["sAccountCode"].ToString().Trim();
                string strBuyOrSell;

                // Only the text "1" means buy. Any other value, including an empty or DBNull cell
                // (whose ToString is empty), prints SELL.
                if (objRow["nBuyOrSell"].ToString().Trim() == "1")
                    strBuyOrSell = "BUY";
                else
                    strBuyOrSell = "SELL";

                // Order-type caption from GetOrderType. For stop-loss rows it depends on the
                // message code as well as on nMarket and nPrice, and it can be "" if that helper
                // throws.
                strOrderType = GetOrderType(objRow);
                // Taken untrimmed here. It selects spread and multi-leg captions in GetMessage,
                // feeds GetLegIndicatorText, and when it is "4", "5" or "6" it suppresses the SOR
                // ID.
                strLegIndicator = objRow["nLegIndicator"].ToString();

                string strMessageCode = objRow["nMessageCode"].ToString().Trim();
                // Caption for the message code plus a trailing space. Codes GetMessage does not
                // list, and leg-dependent codes with a leg indicator outside "3" to "6", give an
                // empty caption, so the response part is just " ".
                strResponseMessage = GetMessage(strMessageCode, strReasonString, strErrorMsg, strLegIndicator, 0, "") + " ";

                string strTrigPrice = strScripDesc;
                // The trigger is divided by the locator and then formatted. Example: nTriggerPrice
                // 10050 with locator 100 gives 100.5 before strScripDesc formatting.
                double dTrgPrice = (Convert.ToDouble(objRow["nTriggerPrice"]) / Convert.ToDouble(strDecimalLocator));
                strTrigPrice = dTrgPrice.ToString(strScripDesc).Trim();

                // The scaled limit price dPrc is reused for the traded value below. Only its
                // formatted text strPrice appears in the message.
                double dPrc = (Convert.ToDouble(objRow["nPrice"]) / Convert.ToDouble(strDecimalLocator));
                strPrice = dPrc.ToString(strScripDesc).Trim();

                // nTimeStamp dates the conversion sentences. nTransactionTime supplies the closing
                // "at" time of order and trade texts. Both use a 12-hour clock with AM/PM.
                string strTimeStamp = CommonMethods.FormatDate(Convert.ToDouble(objRow["nTimeStamp"]), "dd/MM/yyyy hh:mm:ss tt");
                strOrderDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nTransactionTime"]), "dd/MM/yyyy hh:mm:ss tt");

                // Order numbers are kept as text for segment 65536 when its ConfigManager switch
                // is "ON", and for segments 1048576, 524288, 2097152, 64 and 8388608. All others
                // are parsed as Int64, where a non-numeric value throws. The display steps below
                // must test the same segment sets, or they print the unfilled variable (empty or
                // 0).
                if (strMarketSegmentId == 65536.ToString())
                {
                    if (ConfigManager.DGCX_CINNOBAR == "ON")
                        strOrderNumber = Convert.ToString(objRow["nOrderNumber"]);
                    else
                        nOrderNumber = Convert.ToInt64(objRow["nOrderNumber"]);
                }
                else if(strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString() 
                    || strMarketSegmentId == 2097152.ToString() || strMarketSegmentId == 64.ToString()||strMarketSegmentId == 8388608.ToString())
                {
                    strOrderNumber = Convert.ToString(objRow["nOrderNumber"]);
                }
                else
                    nOrderNumber = Convert.ToInt64(objRow["nOrderNumber"]);

                // The next four columns are optional. Each is read only if the table has it, and
                // an absent column leaves an empty string, which the later equality tests against
                // "1" treat as not set.
                if (objRow.Table.Columns.Contains("nFrozen"))
                {
                    strFrozen = Convert.ToString(objRow["nFrozen"]);
                }
                if (objRow.Table.Columns.Contains("nMatchedInd"))
                {
                    strBroadcastStatus = Convert.ToString(objRow["nMatchedInd"]);
                }
                string isATO = string.Empty;
                if (objRow.Table.Columns.Contains("nATO"))
                {
                    isATO = Convert.ToString(objRow["nATO"]);
                }
                string strAlgoFlag = string.Empty;
                if (objRow.Table.Columns.Contains("nAlgoFlag"))
                {
                    strAlgoFlag = Convert.ToString(objRow["nAlgoFlag"]);
                }

                // An algo flag of "5" or "7" adds the private-order tag and "6" the public-order
                // tag. "0", empty and any other value add nothing.
                if (!string.IsNullOrEmpty(strAlgoFlag) && strAlgoFlag != "0")
                {
                    switch (strAlgoFlag)
                    {
                        case "5":
                        case "7":
                            strAlgoOrderText = " Private Order";
                            break;
                        case "6":
                            strAlgoOrderText = " Public Order";
                            break;
                    }
                }

                // For segment 16384, nGoodTillDays is a day count added to the current local date,
                // and the first pattern from GetDateTimeFormats is shown; that pattern depends on
                // the current culture. Example: 3 gives the date three days from now. Every other
                // segment treats the same cell as a timestamp for FormatDate.
                if (strMarketSegmentId == 16384.ToString())
                {
                    DateTime dtTemp = DateTime.Now;
                    dtTemp = dtTemp.AddDays(Convert.ToDouble(objRow["nGoodTillDays"]));
                    strGoodTillDate = dtTemp.GetDateTimeFormats()[0];
                }
                else if (strMarketSegmentId == 65536.ToString() && ConfigManager.DGCX_CINNOBAR == "ON" || strMarketSegmentId == 1048576.ToString())
                {
                    // The enclosing test reads as (segment 65536 with its switch on) or segment
                    // 1048576, since && binds tighter than ||. Here a frozen 1048576 row or a
                    // matched 65536 row shows only the time; every other row shows the date.
                    if (strFrozen == "1" && strMarketSegmentId == 1048576.ToString() || strBroadcastStatus == "1" && strMarketSegmentId == 65536.ToString())
                        strGoodTillDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nGoodTillDays"]), "HH:mm:ss");
                    else
                        strGoodTillDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nGoodTillDays"]), "dd/MM/yyyy");
                }
                else
                    strGoodTillDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nGoodTillDays"]), "dd/MM/yyyy");

                // nMarket and nMF feed GetValidity. There, "1" in both on segment 1048576 or
                // 524288 yields the "AT BEST" fill text.
                string strMarket = objRow["nMarket"].ToString().Trim();
                string strMF = "0";
                // Reading nMF is guarded twice. The Contains test skips a missing column, and the
                // catch falls back to "0", so nothing here can abort the message.
                try
                {
                    if (objRow.Table.Columns.Contains("nMF") && !string.IsNullOrEmpty(objRow["nMF"].ToString().Trim()))
                    {
                        strMF = objRow["nMF"].ToString().Trim();
                    }
                }
                catch (Exception)
                {
                    strMF = "0";
                }
                // Arguments are positional: nAON fills GetValidity's strFOK slot, strFrozen its
                // strGTT slot and the matched indicator its strMatchedInd slot. Reordering either
                // side silently changes the validity text.
                strValidity = GetValidity(objRow["nIOC"].ToString().Trim(), objRow["nGoodTillDays"].ToString().Trim(), strGoodTillDate, objRow["nGTC"].ToString().Trim(),
                    objRow["nDay"].ToString(), strMarketSegmentId, Convert.ToString(objRow["nAON"]), strFrozen, objRow["nPreMarket"].ToString(), isATO, strMarket, strMF, strBroadcastStatus);

                // nTotalQuantity is the quantity shown for most events. nTotalQuantityRemaining
                // replaces it for codes 2075, 2070 and 2072. nQuantityTraded drives both the trade
                // text and the value calculation.
                int nQty = Convert.ToInt32(objRow["nTotalQuantity"]);
                int nTotQty = Convert.ToInt32(objRow["nTotalQuantityRemaining"]);
                int nTrdQty = Convert.ToInt32(objRow["nQuantityTraded"]);

                // The cover/uncover letter goes through the one-argument GetProductType overload,
                // where unknown letters yield a single space.
                strORuncover = objRow["cCoverUncover"].ToString().Trim();

                strORuncover = GetProductType(strORuncover);

                // An empty product type counts as 0, which GetProductType turns into " " and the
                // message then omits. A non-numeric value throws.
                if (string.IsNullOrEmpty(objRow["nProductType"].ToString().Trim()))
                    nProductType = 0;
                else
                    nProductType = Convert.ToInt32(objRow["nProductType"].ToString());

                // This product-type text is appended near the end of order and trade messages. Its
                // wording depends on segment and manager version as well as the code.
                strProductType = GetProductType(nProductType, strClientType, Convert.ToInt32(strMarketSegmentId), strManagerVersion);


                // The leg text comes from CommonMethods. It is appended without any emptiness test
                // in the order-event branch and is not used in trade text.
                strLegIndicatorText = CommonMethods.GetLegIndicatorText(nProductType, strLegIndicator);

                string strDiscQty = objRow["nDisclosedQuantity"].ToString().Trim();
                // Traded value for these segments is quantity × price × regular lot ×
                // (nGenNum/nGenDen) × (nPriceNum/nPriceDen), made positive by Math.Abs. Example: 2
                // traded at 100.5, lot 10, both ratios 1/1, gives 2010. A zero denominator gives
                // Infinity or NaN rather than an exception. Segment 512 appears twice in the list,
                // which changes nothing.
                if (strMarketSegmentId.Trim() == "16" || strMarketSegmentId.Trim() == "1024" || strMarketSegmentId.Trim() == 262144.ToString() 
                    || strMarketSegmentId.Trim() == 65536.ToString() || strMarketSegmentId.Trim() == 32768.ToString()||strMarketSegmentId.Trim() == 4096.ToString() 
                    || strMarketSegmentId == 512.ToString()||strMarketSegmentId.Trim() == 2097152.ToString() || strMarketSegmentId == "64"||strMarketSegmentId==512.ToString()
                    || strMarketSegmentId==16384.ToString() || strMarketSegmentId == 8388608.ToString() || strMarketSegmentId == 34.ToString())
                {
                    double nPriceNum = Convert.ToDouble(objRow["nPriceNum"]);
                    double nPriceDen = Convert.ToDouble(objRow["nPriceDen"]);
                    double nGenNum = Convert.ToDouble(objRow["nGenNum"]);
                    double nGenDen = Convert.ToDouble(objRow["nGenDen"]);
                    int nRegularLot = Convert.ToInt32(objRow["nRegularLot"]);
                    dTrdValue = Math.Abs(Convert.ToDouble(nTrdQty) * dPrc * nRegularLot * (nGenNum / nGenDen) * (nPriceNum / nPriceDen));
                }
                else if (strMarketSegmentId.Trim() == "256" || strMarketSegmentId.Trim() == "257")
                {
                    // Segments 256 and 257 use the same product, but without Math.Abs, so a
                    // negative price keeps its sign.
                    double nPriceNum = Convert.ToDouble(objRow["nPriceNum"]);
                    double nPriceDen = Convert.ToDouble(objRow["nPriceDen"]);
                    double nGenNum = Convert.ToDouble(objRow["nGenNum"]);
                    double nGenDen = Convert.ToDouble(objRow["nGenDen"]);
                    int nRegularLot = Convert.ToInt32(objRow["nRegularLot"]);
                    dTrdValue = (Convert.ToDouble(nTrdQty) * dPrc * nRegularLot * (nGenNum / nGenDen) * (nPriceNum / nPriceDen));
                }
                else if (strMarketSegmentId.Trim() == 2048.ToString() || strMarketSegmentId.Trim() == 268435456.ToString())
                {
                    // Segments 2048 and 268435456 use quantity × price × lot only. The trade text
                    // may then scale this value by a reference rate.
                    int nRegularLot = Convert.ToInt32(objRow["nRegularLot"]);
                    dTrdValue = (Convert.ToDouble(nTrdQty) * dPrc * nRegularLot);
                }
                else if (strMarketSegmentId.Trim() == 1048576.ToString() || strMarketSegmentId.Trim() == 524288.ToString())
                {
                    // Segments 1048576 and 524288 delegate to CalculateOrderValue, passing the
                    // brokerage list (null unless the caller supplies one) and the BUY/SELL text.
                    dTrdValue = CommonMethods.CalculateOrderValue(strMarketSegmentId, Convert.ToDouble(nTrdQty), dPrc, BrokerageDetailsList, strBuyOrSell);
                }
                else
                {
                    // All remaining segments use quantity × price. Example: 50 traded at 20.25
                    // gives 1012.5.
                    dTrdValue = Convert.ToDouble(nTrdQty) * dPrc;
                }

                // Code 30161 produces a position-conversion sentence instead of order text. The
                // unit word is " Lot: " for the exchange texts in this list and " Quantity: " for
                // every other exchange.
                if (strMessageCode == "30161")
                {
                    string strType = "";
                    if (strExchange == "MCX" || strExchange == "DGCX" || strExchange == "BFX" || strExchange == "UCX" || strExchange == "NSECOMM" || strExchange == "NSEL" || strExchange == "NSECDS" || strExchange == "BSECDS" || strExchange == "MSE")
                        strType = " Lot: ";
                    else
                        strType = " Quantity: ";
                    // An nErrorCode of 0 builds the "Position Converted From" sentence. Any other
                    // value builds the rejection sentence, which quotes the raw, unsplit
                    // sReasonString.
                    if (Convert.ToInt32(objRow["nErrorCode"]) == 0)
                    {
                        if ((strManagerVersion == "9.1.0.5+" && strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576") ||
                              (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) && (strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576")))

                        {
                            // Each product-type code names a from/to pair. The chain stops at its
                            // first match, so "16", "1024" and "2" all give intraday to
                            // carry-forward here, and "32" or "1" give the reverse. Codes not
                            // listed leave strMessage as its initial space.
                            if (objRow["nProductType"].ToString().Trim() == "16" || objRow["nProductType"].ToString().Trim() == "1024" || objRow["nProductType"].ToString().Trim() == "2")
                                strMessage = "Position Converted From " + strMsgPartIntra + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32" || objRow["nProductType"].ToString().Trim() == "1")
                                strMessage = "Position Converted From " + strMsgPartCarry + " to " + strMsgPartIntra + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = "Position Converted From " + strMsgPartCarry + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = "Position Converted From " + strMsgPartIntra + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = "Position Converted From " + strMsgPartIntra + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = "Position Converted From " + strMsgPartCarry + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartIntra + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartIntra + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = "Position Converted From " + Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                        }
                        else
                        {
                            // The singular equity caption that GetExchangeInstrumentSeries gives
                            // segment 512 is pluralised for the successful margin/delivery
                            // sentence only. The rejection sentences keep the singular.
                            if (strProductDesc.Trim() == "MSE EQUITY")
                            {
                                strProductDesc = "MSE EQUITIES";
                            }
                            // Margin/delivery family. The same product-type codes map to margin,
                            // delivery, PTST and MTF pairs, with 262144 naming the bracket-order
                            // caption as the source.
                            if (objRow["nProductType"].ToString().Trim() == "16")
                                strMessage = "Position Converted From " + strMsgPartAct + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32")
                                strMessage = "Position Converted From " + strMsgPartDeli + " to " + strMsgPartAct + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = "Position Converted From " + strMsgPartDeli + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = "Position Converted From " + strMsgPartAct + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = "Position Converted From " + strMsgPartAct + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = "Position Converted From " + strMsgPartDeli + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartAct + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartAct + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = "Position Converted From " + Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;

                        }
                    }
                    else
                    {
                        // Rejection wording puts the from/to pair first and ends with " Reason: "
                        // plus the sReasonString cell as stored, not the pipe-split strErrorMsg.
                        if ((strManagerVersion == "9.1.0.5+" && strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576") ||
                             (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) && (strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576")))
                        {
                            // Unlike the success chain, only "16" and "32" map to the
                            // intraday/carry-forward pair here. "1" and "2" have no case in this
                            // chain and leave the initial space.
                            if (objRow["nProductType"].ToString().Trim() == "16")
                                strMessage = strMsgPartIntra + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32")
                                strMessage = strMsgPartCarry + " to " + strMsgPartIntra + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = strMsgPartPtst + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = strMsgPartCarry + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = strMsgPartIntra + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = strMsgPartIntra + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = strMsgPartCarry + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = strMsgPartPtst + " to " + strMsgPartIntra + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = strMsgPartPtst + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = strMsgPartMTF + " to " + strMsgPartIntra + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = strMsgPartMTF + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = strMsgPartMTF + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                        }
                        else
                        {
                            // Margin/delivery rejection chain with the same codes and order as the
                            // success chain; nothing is pluralised here.
                            if (objRow["nProductType"].ToString().Trim() == "16")
                                strMessage = strMsgPartAct + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32")
                                strMessage = strMsgPartDeli + " to " + strMsgPartAct + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = strMsgPartPtst + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = strMsgPartDeli + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = strMsgPartAct + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = strMsgPartAct + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = strMsgPartDeli + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = strMsgPartPtst + " to " + strMsgPartAct + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = strMsgPartPtst + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = strMsgPartMTF + " to " + strMsgPartAct + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = strMsgPartMTF + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = strMsgPartMTF + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                        }
                    }
                }
                else if (strMessageCode != "2222")
                {
                    // Order-event path for every code other than 30161 and 2222. Fields are
                    // appended in a fixed order, beginning with the response caption from
                    // GetMessage.
                    strMessage = strResponseMessage;
                    // This must test the same segment set as the order-number parsing above, so
                    // the text form is read where it was filled; "0" and "NONE" suppress it. The
                    // Trim after adding "  Order no: " removes its trailing space, so the number
                    // follows the colon directly, e.g. "Order confirmed   Order no:12345".
                    if (ConfigManager.DGCX_CINNOBAR == "ON" && strMarketSegmentId == 65536.ToString()
                        ||strMarketSegmentId == 1048576.ToString() ||strMarketSegmentId == 524288.ToString()
                        || strMarketSegmentId == 2097152.ToString() || strMarketSegmentId == 64.ToString()||strMarketSegmentId == 8388608.ToString())
                    {
                        if (strOrderNumber != "0" && strOrderNumber != "NONE")
                        {
                            strMessage += "  Order no: ";
                            strMessage = strMessage.Trim() + strOrderNumber;
                        }
                    }
                    else
                    {
                        // A numeric order number prints unless it is 0, with the same spacing as
                        // the text form.
                        if (nOrderNumber != 0)
                        {
                            strMessage += "  Order no: ";
                            strMessage = strMessage.Trim() + nOrderNumber;
                        }
                    }
                    // From here each field is added as Trim() + two spaces + value. An empty value
                    // leaves only trailing spaces, which the next Trim removes, so no double gap
                    // is left behind.
                    strMessage = strMessage.Trim() + "  " + strBuyOrSell.Trim();

                    // For cancellation codes 2075, 2070 and 2072 the remaining quantity is shown
                    // instead of the total.
                    if (strMessageCode != "2075" && strMessageCode != "2070"
                        && strMessageCode != "2072")
                        strMessage = strMessage.Trim() + "  " + nQty;
                    else
                        strMessage = strMessage.Trim() + "  " + nTotQty;


                    strMessage = strMessage.Trim() + "  " + strProductDesc.Trim();
                    strMessage = strMessage.Trim() + "  " + strInstrumentName.Trim();
                    // Segments 256 and 257 omit series and expiry. The spaces appended here are
                    // trimmed away by the next step.
                    if (strMarketSegmentId.Trim() == "256" || strMarketSegmentId.Trim() == "257")
                    {
                        strMessage = strMessage.Trim() + "  ";
                        strMessage = strMessage.Trim() + "  ";
                    }
                    else
                    {
                        // Series and expiry follow the symbol. Either can be empty (for example,
                        // expiry for segments 8192 and 512), in which case it disappears through
                        // the trimming pattern.
                        strMessage = strMessage.Trim() + "  " + strSeries.Trim();
                        strMessage = strMessage.Trim() + "  " + strExpiryDate.Trim();
                    }

                    // A non-zero strike is always shown. A zero strike is shown only on segments
                    // where IsNegativeValueExchange holds, matching the clamping rule applied
                    // earlier.
                    if (nStrikePrice != 0)
                        strMessage = strMessage.Trim() + "  " + nStrikePrice.ToString(strScripDesc);
                    else if (nStrikePrice == 0 && CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegmentId.ToString())))
                        strMessage = strMessage.Trim() + "  " + nStrikePrice.ToString(strScripDesc);

                    // The option type is always attempted; a blank or placeholder value vanishes
                    // through the trimming.
                    strMessage = strMessage.Trim() + "  " + strOptionType.Trim();

                    // Code 30160 shows neither the order-type label nor, below, the limit price.
                    if (strMessageCode != "30160")
                        strMessage = strMessage.Trim() + "   Order-Type: " + strOrderType.Trim();

                    // A raw nOrderType of "2" with a raw nPrice of "0" shows no price at all. The
                    // test compares cell text, not numbers.
                    if (objRow["nOrderType"].ToString().Trim() == "2" && objRow["nPrice"].ToString().Trim() == "0")
                    {
                    }
                    else if (strResponseMessage.ToUpper().Trim() == "Order confirmed".ToUpper() + " " && strOrderType.ToUpper().Trim() == "Stop Loss".ToUpper() + " " + "Market".ToUpper())
                    {
                        strMessage = strMessage + " at " + strScripDesc;
                    }
                    else
                    {
                        // Apart from code 30160, the limit price follows " at ". No Trim comes
                        // first here, so any trailing spaces already in strMessage stay.
                        if (strMessageCode != "30160")
                            strMessage = strMessage + " at " + strPrice.Trim();
                    }
                    // Rows whose sInstrumentName is one of these four auction codes get neither
                    // trigger nor leg prices.
                    if (objRow["sInstrumentName"].ToString().Trim() != "AUCBI" && objRow["sInstrumentName"].ToString().Trim() != "AUCSO" && objRow["sInstrumentName"].ToString().Trim() != "AUCTBI" && objRow["sInstrumentName"].ToString().Trim() != "AUCTSO")
                    {
                        // The raw trigger cell is compared as text with the price-format string,
                        // not with a number. When they differ and the code is neither 2212 nor
                        // 30160, the scaled trigger price is added.
                        if (objRow["nTriggerPrice"].ToString().Trim() != strScripDesc)
                        {
                            if (strMessageCode != "2212" && strMessageCode != "30160")
                            {
                                if (strExchange != "NSECDS" || strExchange != "BSECDS")
                                {
                                    strMessage = strMessage.Trim() + " Trig. price " + strTrigPrice.Trim();
                                }
                                else
                                {
                                    if (Convert.ToDouble(objRow["nTriggerPrice"]) > 0)
                                    {
                                        strMessage = strMessage.Trim() + " Trig. price " + strTrigPrice.Trim();
                                    }
                                }
                            }
                        }
                        // Both leg-price columns must exist and be positive. They are then scaled
                        // by the locator like the main price and shown as target and
                        // target-trigger prices. Setting dFirstLegPrice and dSecondLegPrice here
                        // is what later adds " OCO".
                        if (objRow.Table.Columns.Contains("nFirstLegPrice"))
                        {
                            if (objRow.Table.Columns.Contains("nSecondLegPrice"))
                            {
                                if (Convert.ToDouble(objRow["nFirstLegPrice"]) > 0 && Convert.ToDouble(objRow["nSecondLegPrice"]) > 0)
                                {
                                    dFirstLegPrice = Convert.ToDouble(objRow["nFirstLegPrice"]);
                                    dSecondLegPrice = Convert.ToDouble(objRow["nSecondLegPrice"]);

                                    double dFrstLegPrc = (Convert.ToDouble(dFirstLegPrice) / Convert.ToDouble(strDecimalLocator));
                                    string strFrstLegPrice = dFrstLegPrc.ToString(strScripDesc).Trim();
                                    double dScndLegPrc = (Convert.ToDouble(dSecondLegPrice) / Convert.ToDouble(strDecimalLocator));
                                    string strScndLegPrice = dScndLegPrc.ToString(strScripDesc).Trim();

                                    strMessage = strMessage.Trim() + " Target. price " + strFrstLegPrice.ToString().Trim();
                                    strMessage = strMessage.Trim() + " TargetTrigg. price " + strScndLegPrice.ToString().Trim();
                                }
                            }
                        }
                    }
                    // Product type 8192 with code 3101 or 3111 adds five extra scaled prices. When
                    // nSLMarketFlag is "1" the SL price is shown as a formatted 0; otherwise
                    // nSLLimitPrice is used. Each value is divided by the locator, so 20000 with
                    // locator 100 shows as 200.
                    if ((nProductType == 8192) && (strMessageCode == "3101" || strMessageCode == "3111"))
                    {

                        string strSLLimitPrice = Convert.ToString(objRow["nSLMarketFlag"]) == "1" ? "0" : Convert.ToString(objRow["nSLLimitPrice"]);

                        strSLLimitPrice = (Convert.ToDouble(strSLLimitPrice) / Convert.ToDouble(strDecimalLocator)).ToString(strScripDesc);
                        string strSLTriggerPrice = (Convert.ToDouble(objRow["nSLTriggerPrice"]) / Convert.ToDouble(strDecimalLocator)).ToString(strScripDesc);
                        string strSLJumpPrice = (Convert.ToDouble(objRow["nSLJumpPrice"]) / Convert.ToDouble(strDecimalLocator)).ToString(strScripDesc);
                        string strLTPJumpPrice = (Convert.ToDouble(objRow["nLTPJumpPrice"]) / Convert.ToDouble(strDecimalLocator)).ToString(strScripDesc);
                        string strProfitOrderPrice = (Convert.ToDouble(objRow["nProfitOrderPrice"]) / Convert.ToDouble(strDecimalLocator)).ToString(strScripDesc);

                        strMessage = strMessage.Trim() + " SL Price " + strSLLimitPrice + " SL Trigger Price " + strSLTriggerPrice +
                           " SL Jump Price " + strSLJumpPrice + " LTP Jump Price " + strLTPJumpPrice + " Profit Order Price  " + strProfitOrderPrice;

                    }
                    // A non-zero disclosed quantity is labelled "Disc. Lot" for the listed
                    // exchange texts and for three instrument names on one further exchange text.
                    // It is omitted for segment 16384 and labelled "Disc. Qty" otherwise.
                    // Convert.ToInt32 throws on an empty cell.
                    if (Convert.ToInt32(objRow["nDisclosedQuantity"]) != 0)
                    {
                        if (strExchange == "MCX" || strExchange == "DGCX" || strExchange == "NSECOMM" || strExchange == "UCX" || strExchange == "BFX" || strExchange == "UCX" || strExchange == "NSECOMM" || strExchange == "NSEL" || strExchange == "NSECDS" || strExchange == "BSECDS")
                            strMessage = strMessage.Trim() + " Disc. Lot " + strDiscQty.Trim();
                        else if (strExchange == "MSE" && (objRow["sInstrumentName"].ToString().Trim() == "FUTCUR" || objRow["sInstrumentName"].ToString().Trim() == "FUTINT" ||
                            objRow["sInstrumentName"].ToString().Trim() == "OPTCUR"))
                            strMessage = strMessage.Trim() + " Disc. Lot " + strDiscQty.Trim();
                        else
                        {
                            if (objRow["nMarketSegmentId"].ToString().Trim() == 16384.ToString())
                                strMessage = strMessage.Trim();
                            else
                                strMessage = strMessage.Trim() + " Disc. Qty " + strDiscQty.Trim();
                        }
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == "12")
                    {
                        // With no disclosed quantity, segments 12, 22, 26, 20 and 34 show the
                        // total order quantity under the disclosed label, choosing Lot or Qty by
                        // the exchange text. Other segments add nothing.
                        if (strExchange == "MCX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 22.ToString())
                    {
                        if (strExchange == "DGCX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 26.ToString())
                    {
                        if (strExchange == "BFX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 20.ToString())
                    {
                        if (strExchange == "NSECOMM")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 34.ToString())
                    {
                        if (strExchange == "ICEX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    // Request codes 2000, 2040 and 2070 add a state note. A negative nErrorCode
                    // gives "(Admin pending)" plus the reason, zero names the exchange text, and a
                    // positive code adds nothing.
                    if (strMessageCode == "2000" || strMessageCode == "2040"
                        || strMessageCode == "2070")
                    {
                        if (Convert.ToInt32(objRow["nErrorCode"]) < 0)
                        {
                            strMessage = strMessage.Trim() + " (Admin pending)";
                            strMessage = strMessage.Trim() + " (" + strReasonString.Trim() + ")";
                        }
                        else if (Convert.ToInt32(objRow["nErrorCode"]) == 0)
                            strMessage = strMessage.Trim() + " (Submitted to " + strExchange.Trim() + ")";
                    }
                    // The transaction time closes the core text. SOR, validity and tag fields come
                    // after it.
                    strMessage = strMessage.Trim() + " at " + strOrderDate.Trim();

                    // When SOR is enabled and the leg indicator is not 4, 5 or 6, the
                    // nSecondLegPrice cell is printed as the SOR ID unless it is "0" or "3". This
                    // read has no Columns.Contains guard, so the column must exist whenever the
                    // switch is "ON".
                    if (ConfigManager.CONST_SOR_ALLOWED == "ON")
                    {
                        if (strLegIndicator != "4" && strLegIndicator != "5" && strLegIndicator != "6")
                        {
                            if (objRow["nSecondLegPrice"].ToString().Trim() != "0" && objRow["nSecondLegPrice"].ToString().Trim() != "3")
                            {
                                strMessage = strMessage.Trim() + "   SOR ID : " + objRow["nSecondLegPrice"].ToString().Trim();
                            }
                        }
                    }
                    // Precedence is ((segment 1048576 or 524288) and " Fill: AON") or " Fill: FOK"
                    // or " Fill: FAK". These exact values arise only when GetValidity had no
                    // validity word before the fill suffix. For example, "GTC Fill: FAK" fails the
                    // test and is printed after the "Validity :" label instead.
                    if ((objRow["nMarketSegmentId"].ToString().Trim() == 1048576.ToString() || objRow["nMarketSegmentId"].ToString().Trim() == 524288.ToString()) && strValidity == " Fill: AON" || strValidity == " Fill: FOK" || strValidity == " Fill: FAK")
                    {
                        strMessage = strMessage.Trim() + "  " + strValidity.Trim();
                    }
                    else if (strMessageCode != "30160")
                        strMessage = strMessage.Trim() + "   Validity :  " + strValidity.Trim();

                    // Both leg prices having been positive above marks the order with the OCO tag.
                    if (dFirstLegPrice > 0 && dSecondLegPrice > 0)
                    {
                        strMessage += " OCO";
                    }
                    // Only an exact "GTT" gets the good-till date appended. The "GTT " + date form
                    // from GetValidity already carries the date and fails this test.
                    if (strValidity == "GTT") strMessage = strMessage + " " + strGoodTillDate;
                    if (!string.IsNullOrEmpty(strAlgoOrderText)) strMessage = strMessage.Trim() + " " + strAlgoOrderText.Trim();
                    // Pre-open tags are skipped for segments 1048576 and 524288. A book type or
                    // order type of "12" (compared untrimmed) gives "Special Pre Open"; otherwise
                    // an nPreMarket of "1" gives "Pre Open".
                    if ((!string.IsNullOrEmpty(objRow["nBookType"].ToString().Trim()) || !string.IsNullOrEmpty(objRow["nOrderType"].ToString().Trim()) || !string.IsNullOrEmpty(objRow["nPreMarket"].ToString().Trim())) && ((objRow["nMarketSegmentId"].ToString().Trim() != 1048576.ToString()) && (objRow["nMarketSegmentId"].ToString().Trim() != 524288.ToString())))
                    {
                        if (objRow["nBookType"].ToString() == "12" || objRow["nOrderType"].ToString() == "12")
                        {
                            strMessage = strMessage.Trim() + " Special Pre Open ";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(objRow["nPreMarket"].ToString().Trim()))
                            {
                                if (objRow["nPreMarket"].ToString().Trim() == "1")
                                    strMessage = strMessage.Trim() + "  Pre Open";
                            }
                        }
                    }
                    // The " " that GetProductType returns for unknown codes trims to empty and is
                    // skipped here.
                    if (!string.IsNullOrEmpty(strProductType.Trim()))
                        strMessage = strMessage.Trim() + "   " + strProductType.Trim();
                    strMessage = strMessage.Trim() + "   " + strLegIndicatorText;
                    // The dealer id closes the message. A null strDealerId throws on Trim, and the
                    // method then returns "" from the catch.
                    strMessage = strMessage.Trim() + " For  " + strDealerId.Trim();
                }
                else
                {
                    // Trade path for code 2222. The initial space is trimmed away, so the text
                    // starts with the caption. The exchange trade number is used for segment 65536
                    // with its switch on and for 1048576, 8388608 and 524288; every other segment
                    // prints nTradeNumber.
                    strMessage = strMessage.Trim() + " " + strResponseMessage.Trim();
                    if (ConfigManager.DGCX_CINNOBAR == "ON" && strMarketSegmentId == 65536.ToString()
                        || strMarketSegmentId == 1048576.ToString() ||strMarketSegmentId == 8388608.ToString() || strMarketSegmentId ==524288.ToString())
                    {
                        strMessage = strMessage.Trim() + "   Trade no: " + objRow["sExchTradeNumber"];
                    }
                    else
                    {
                        strMessage = strMessage.Trim() + "   Trade no: " + objRow["nTradeNumber"];
                    }

                    // The side is parsed as Int32 here, unlike the text comparison used earlier. A
                    // non-numeric nBuyOrSell therefore throws in this branch only.
                    if (Convert.ToInt32(objRow["nBuyOrSell"]) == 1)
                        strMessage = strMessage.Trim() + " BOUGHT AGAINST ";
                    else
                        strMessage = strMessage.Trim() + " SOLD AGAINST ";

                    // The order-number choice uses a different segment set from the trade-number
                    // choice above: 2097152 and 64 are here, but not there. The text test reads
                    // the raw cell, while the numeric test parses it again with Convert.ToInt64.
                    if (ConfigManager.DGCX_CINNOBAR == "ON" && strMarketSegmentId == 65536.ToString()
                        ||strMarketSegmentId == 1048576.ToString() ||strMarketSegmentId == 524288.ToString()
                        || strMarketSegmentId == 2097152.ToString() || strMarketSegmentId == 64.ToString()||strMarketSegmentId ==8388608.ToString())
                    {
                        if (objRow["nOrderNumber"].ToString() != "0" && objRow["nOrderNumber"].ToString() != "NONE")
                            strMessage = strMessage.Trim() + " Order no: " + strOrderNumber;
                    }
                    else
                    {
                        if (Convert.ToInt64(objRow["nOrderNumber"]) != 0)
                            strMessage = strMessage.Trim() + " Order no: " + nOrderNumber;
                    }

                    // Trade text shows the traded quantity, never the total, and has no series
                    // field.
                    strMessage = strMessage.Trim() + "  " + nTrdQty;
                    strMessage = strMessage.Trim() + "  " + strProductDesc.Trim();
                    strMessage = strMessage.Trim() + "  " + strInstrumentName.Trim();
                    // Segments 256 and 257 omit the expiry in trade text.
                    if (strMarketSegmentId.Trim() == "256" || strMarketSegmentId.Trim() == "257")
                    {
                        strMessage = strMessage.Trim();
                    }
                    else
                    {
                        strMessage = strMessage.Trim() + "  " + strExpiryDate.Trim();
                    }

                    if (nStrikePrice != 0)
                        strMessage = strMessage.Trim() + "  " + nStrikePrice.ToString(strScripDesc);
                    else if (nStrikePrice == 0 && CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegmentId.ToString())))
                        strMessage = strMessage.Trim() + "  " + nStrikePrice.ToString(strScripDesc);
                    // An "XX" option type was already turned into a space. It passes this test but
                    // is trimmed to nothing by the next append.
                    if (strOptionType != "XX" && strOptionType != "")
                        strMessage = strMessage.Trim() + "  " + strOptionType.Trim();
                    // For segments 268435456 and 2048 with a non-empty sODINCon, the value is
                    // multiplied by GetRefRate's integer divided by 10000000.0. Example: a rate of
                    // 7500000 turns 1000 into 750. A rate of 0 leaves the value unscaled.
                    if ((strMarketSegmentId == "268435456" || strMarketSegmentId == "2048") && sODINCon != "")
                    {
                        double dTmp = 0;
                        int iRefRate = CommonMethods.GetRefRate(strMarketSegmentId, strInstrumentName, sODINCon);
                        if (iRefRate != 0)
                        {
                            dTmp = dTrdValue * (iRefRate / 10000000.0);
                        }
                        else
                            dTmp = dTrdValue;
                        // The scaled amount uses the same price format as the prices, so its
                        // decimals follow the locator.
                        strMessage = strMessage.Trim() + " Amount: " + dTmp.ToString(strScripDesc).Trim();
                    }
                    else
                    {
                        strMessage = strMessage.Trim() + " Amount: " + dTrdValue.ToString(strScripDesc).Trim();
                    }

                    strMessage = strMessage.Trim() + " Order-Type: " + strOrderType.Trim();

                    // The price is appended unless the raw nOrderType cell reads "Market".
                    if (objRow["nOrderType"].ToString().Trim() != "Market")
                        strMessage = strMessage.Trim() + " at " + strPrice.Trim();

                    if (strMessageCode == "2000" || strMessageCode == "2040"
                        || strMessageCode == "2070")
                    {
                        if (Convert.ToInt32(objRow["nErrorCode"]) < 0)
                        {
                            strMessage = strMessage.Trim() + " (Admin pending)";
                            strMessage = strMessage.Trim() + " (" + strReasonString.Trim() + ")";
                        }
                        else if (Convert.ToInt32(objRow["nErrorCode"]) == 0) strMessage = strMessage.Trim() + " (Submitted to)";
                    }
                    strMessage = strMessage.Trim() + " at " + strOrderDate.Trim();

                    // Same SOR rule as the order path, including the unguarded nSecondLegPrice
                    // read.
                    if (ConfigManager.CONST_SOR_ALLOWED == "ON")
                    {
                        if (strLegIndicator != "4" && strLegIndicator != "5" && strLegIndicator != "6")
                        {
                            if (objRow["nSecondLegPrice"].ToString().Trim() != "0" && objRow["nSecondLegPrice"].ToString().Trim() != "3")
                            {
                                strMessage = strMessage.Trim() + "   SOR ID : " + objRow["nSecondLegPrice"].ToString().Trim();
                            }
                        }
                    }
                    // Unknown product types give " ", which is skipped here as in the order path.
                    if (!string.IsNullOrEmpty(strProductType.Trim()))
                        strMessage = strMessage.Trim() + "   " + strProductType.Trim();
                    // Trade text ends with " For " and one space before the dealer id; the order
                    // path uses two.
                    strMessage = strMessage.Trim() + " For " + strDealerId.Trim();
                }
                // Codes 15 and 17 discard everything built above and return only the surveillance
                // reason from GetSurvFailedRejectionConfigurableMessage, based on the pipe-split
                // error text.
                if (strMessageCode == "15" || strMessageCode == "17")
                {
                    strMessage = "Reason :     " + GetSurvFailedRejectionConfigurableMessage(strErrorMsg, intSurvFailedOrderReasonFlag, strSurvFailedOrderReason);
                }

                return strMessage;
            }
            catch (Exception ex)
            {
                // Logs with the file label "OrderMessages.cs" and the configured stack-trace
                // setting, then returns an empty string.
                ErrorLog.WriteLog("OrderMessages.cs", "FormatOrderMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return "";
            }
        }
        /// <summary>
        /// Builds the compact message from the same row shape. It differs from FormatOrderMessage
        /// in detail: a scrip caption and currency prefix lead the text, and GetStatus appends a
        /// status word. It also uses the interactive caption helpers, reads nMF without a Contains
        /// check and clamps strikes without IsNegativeValueExchange. Exceptions are swallowed
        /// without logging.
        /// </summary>
        public static string FormatInteractiveOrderMessage(DataRow objRow, string strDealerId, string strManagerVersion, List<BrokerageDetails> BrokerageDetailsList = null, 
            string sODINCon = "" ,  int intSurvFailedOrderReasonFlag = 0, string strSurvFailedOrderReason="")
        {
            // The bare catch at the end returns "" with no log entry, so any failure in this
            // method is silent.
            try
            {
                string strMessage = " ";
                string strProductDesc = string.Empty;
                double nExpiryDate;
                string strExpiryDate = string.Empty;
                string strExchange = string.Empty;
                string strInstrumentName = string.Empty;
                string strSeries = string.Empty;
                double nStrikePrice = 0;
                string strORuncover = string.Empty;
                int nProductType = 0;
                string strProductType = string.Empty;
                string strErrorMsg = string.Empty;
                string[] strSpl;
                string strOrderType = string.Empty;
                string strPrice = string.Empty;
                string strOrderDate = string.Empty;
                string strGoodTillDate = string.Empty;
                string strValidity = string.Empty;
                double dTrdValue = 0;
                long nOrderNumber = 0;
                string strOrderNumber = string.Empty;
                string strAmount = string.Empty;
                string strAlgoOrderText = string.Empty;
                string strLegIndicator = string.Empty;
                string strBroadcastStatus = string.Empty;
                string strFrozen = string.Empty;

                //Account
                string strMsgPartAct = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                string strMsgPartDeli = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                string strMsgPartMTF = Constants.C_S_PRODUCTTYPE_MTF_TEXT;
                string strMsgPartMp = Constants.C_S_PRODUCTTYPE_MP_TEXT;
                string strMsgPartPtst = Constants.C_S_PRODUCTTYPE_PTST_TEXT;
                string strMsgPartIntra = Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT;
                string strMsgPartCarry = Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
                string strMsgPartOFS = Constants.C_S_PRODUCTTYPE_OFS_TEXT;
                string strMsgPartAmoMarginTxt = Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT;
                string strMsgPartAmoDeliveryTxt = Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT;
                string strMsgPartAmoIntraTxt = Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT;
                string strMsgPartAmoCarryTxt = Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT;

                //DecimalLocator
                string strDecimalLocator = Convert.ToString(objRow["nDecimalLocator"]).Trim();
                // Same locator fallback as the long form: empty, "&nbsp;", "0.0" or "0" becomes
                // 100.
                if (!((!string.IsNullOrEmpty(strDecimalLocator)) && strDecimalLocator != "&nbsp;" && strDecimalLocator != "0.0") || strDecimalLocator == "0")
                    strDecimalLocator = "100";


                strInstrumentName = objRow["sSymbol"].ToString().Trim();

                string strMarketSegmentId = objRow["nMarketSegmentId"].ToString().Trim();

                GetExchangeInstrumentSeries(objRow, strMarketSegmentId, ref strExchange, ref strProductDesc, ref strSeries);

                string strScripDesc = CommonMethods.GetPriceFormatter(strDecimalLocator, Convert.ToInt32(strMarketSegmentId));

                // Same error-text choice, with the same "-1" precedence, as the long form.
                if (objRow.Table.Columns.Contains("sExchangeReplyText") && objRow["sReasonString"] == objRow["sExchangeReplyText"])
                {
                    strErrorMsg = "";
                }
                else if (objRow.Table.Columns.Contains("sClientCode") && objRow["sReasonString"] == objRow["sClientCode"] || objRow["sReasonString"].ToString() == "-1")
                {
                    strErrorMsg = "";
                }
                else
                {
                    strErrorMsg = objRow["sReasonString"].ToString().Trim();
                }
                // Trimmed here, unlike in the long form. In this method it only gates the SOR ID.
                strLegIndicator = objRow["nLegIndicator"].ToString().Trim();
                strSpl = strErrorMsg.Split(Convert.ToChar("|"));
                if (strSpl.Length > 1) strErrorMsg = strSpl[strSpl.Length - 1].Trim(); else strErrorMsg = strSpl[0].Trim();
                string strReasonString = strErrorMsg.Trim();
                nExpiryDate = Convert.ToDouble(objRow["nExpiryDate"]);
                // Expiry is left empty under the same conditions as in the long form.
                if (nExpiryDate == 0 || strMarketSegmentId == 8192.ToString() || strMarketSegmentId == 512.ToString())
                {

                }
                else if (strMarketSegmentId == 16.ToString() && (strProductDesc == "MCX AUCBI" || strProductDesc == "MCX AUCSO" || strProductDesc == "MCX AUCTBI" || strProductDesc == "MCX AUCTSO"))
                {

                }
                else
                    strExpiryDate = CommonMethods.FormatDate(nExpiryDate, "dd-MMM-yyyy");
                // Only the first of the two dates blanked in the long form is blanked here.
                if (strExpiryDate.Contains("01-JAN-2020"))
                    strExpiryDate = string.Empty;
                nStrikePrice = Convert.ToDouble(objRow["nStrikePrice"]);
                // Any zero or negative strike becomes 0 whatever the segment, so negative strikes
                // never reach this message.
                if (nStrikePrice <= 0)
                    nStrikePrice = 0;
                else
                    nStrikePrice = nStrikePrice / Convert.ToDouble(strDecimalLocator);
                string strOptionType = objRow["sOptionType"].ToString().Trim();
                if (strOptionType == "XX") strOptionType = " ";
                if (strSeries == "XX") strSeries = " ";
                string strClientType = objRow["sAccountCode"].ToString().Trim();
                string strBuyOrSell;

                if (objRow["nBuyOrSell"].ToString().Trim() == "1")
                    strBuyOrSell = "BUY";
                else
                    strBuyOrSell = "SELL";

                // Short RL/SL order-type captions. The "SL" prefix later decides whether a trigger
                // price is shown.
                strOrderType = GetOrderTypeForInteractive(objRow);

                // strMessageCode holds a caption from GetInteractiveMessage, not the code. Every
                // later code test in this method therefore reads objRow["nMessageCode"] again.
                string strMessageCode = GetInteractiveMessage(objRow["nMessageCode"].ToString().Trim(), strReasonString, strErrorMsg) + " ";

                // The status word is appended near the end of order text. It is empty for codes
                // GetStatus does not list.
                string strStatusString = GetStatus(objRow["nMessageCode"].ToString().Trim(), strReasonString, strErrorMsg);


                string strTokenNumber = objRow["nTokenNumber"].ToString().Trim();
                // GetScripDesc expects the small segment ids returned by
                // ConvertFromMappedSegmentIdToNormal. The strike goes in with plain double
                // ToString, not the price format, so 15000 prints as "15000" and a clamped strike
                // as "0".
                string strScripName = GetScripDesc(CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(strMarketSegmentId)), strExchange.Trim(), strProductDesc.Trim(), strInstrumentName.Trim(), strSeries.Trim(), strExpiryDate.Trim(), nStrikePrice.ToString().Trim(), strOptionType.Trim(), strTokenNumber);

                // Currency prefix for prices: AED for segments 1048576 and 524288, USD for 262144
                // and 65536, and Rs for every other segment.
                string strCurSymbol = "Rs ";
                if (strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString())
                    strCurSymbol = "AED ";
                else if (strMarketSegmentId == 262144.ToString() || strMarketSegmentId == 65536.ToString())
                    strCurSymbol = "USD ";

                string strTrigPrice = strScripDesc;
                double dTrgPrice = (Convert.ToDouble(objRow["nTriggerPrice"]) / Convert.ToDouble(strDecimalLocator));
                strTrigPrice = dTrgPrice.ToString(strScripDesc).Trim();

                double dPrc = (Convert.ToDouble(objRow["nPrice"]) / Convert.ToDouble(strDecimalLocator));
                strPrice = dPrc.ToString(strScripDesc).Trim();

                string strTimeStamp = CommonMethods.FormatDate(Convert.ToDouble(objRow["nTimeStamp"]), "dd/MM/yyyy hh:mm:ss tt");
                strOrderDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nTransactionTime"]), "dd/MM/yyyy hh:mm:ss tt");

                // Text order numbers here cover only 65536 with its switch on, 1048576, 524288 and
                // 2097152. Segments 64 and 8388608 are parsed as Int64 in this method, unlike in
                // the long form.
                if (strMarketSegmentId == 65536.ToString())
                {
                    if (ConfigManager.DGCX_CINNOBAR == "ON")
                        strOrderNumber = Convert.ToString(objRow["nOrderNumber"]);
                    else
                        nOrderNumber = Convert.ToInt64(objRow["nOrderNumber"]);
                }
                else if(strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString()
                    || strMarketSegmentId == 2097152.ToString())
                {
                    strOrderNumber = Convert.ToString(objRow["nOrderNumber"]);
                }
                else
                    nOrderNumber = Convert.ToInt64(objRow["nOrderNumber"]);

                if (objRow.Table.Columns.Contains("nFrozen"))
                {
                    strFrozen = Convert.ToString(objRow["nFrozen"]);
                }
                if (objRow.Table.Columns.Contains("nMatchedInd"))
                {
                    strBroadcastStatus = Convert.ToString(objRow["nMatchedInd"]);
                }
                string isATO = string.Empty;
                if (objRow.Table.Columns.Contains("nATO"))
                {
                    isATO = Convert.ToString(objRow["nATO"]);
                }
                string strAlgoFlag = string.Empty;
                if (objRow.Table.Columns.Contains("nAlgoFlag"))
                {
                    strAlgoFlag = Convert.ToString(objRow["nAlgoFlag"]);
                }

                if (!string.IsNullOrEmpty(strAlgoFlag) && strAlgoFlag != "0")
                {
                    switch (strAlgoFlag)
                    {
                        case "5":
                        case "7":
                            strAlgoOrderText = " Private Order";
                            break;
                        case "6":
                            strAlgoOrderText = " Public Order";
                            break;
                    }
                }

                // The good-till date is built as in the long form, except that any frozen row in
                // the second branch shows the time only, without the segment or matched-indicator
                // checks.
                if (strMarketSegmentId == 16384.ToString())
                {
                    DateTime dtTemp = DateTime.Now;
                    dtTemp = dtTemp.AddDays(Convert.ToDouble(objRow["nGoodTillDays"]));
                    strGoodTillDate = dtTemp.GetDateTimeFormats()[0];
                }
                else if (strMarketSegmentId == 65536.ToString() && ConfigManager.DGCX_CINNOBAR == "ON" || strMarketSegmentId == 1048576.ToString())
                {
                    if (strFrozen == "1")
                        strGoodTillDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nGoodTillDays"]), "HH:mm:ss");
                    else
                        strGoodTillDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nGoodTillDays"]), "dd/MM/yyyy");
                }
                else
                    strGoodTillDate = CommonMethods.FormatDate(Convert.ToDouble(objRow["nGoodTillDays"]), "dd/MM/yyyy");

                string strMarket = objRow["nMarket"].ToString().Trim();
                string strMF = "0";
                // There is no Columns.Contains test here. A missing nMF column throws inside this
                // try, and the catch keeps "0".
                try
                {
                    if (!string.IsNullOrEmpty(objRow["nMF"].ToString().Trim()))
                    {
                        strMF = objRow["nMF"].ToString().Trim();
                    }
                }
                catch (Exception)
                {
                    strMF = "0";
                }
                strValidity = GetValidity(objRow["nIOC"].ToString().Trim(), objRow["nGoodTillDays"].ToString().Trim(), strGoodTillDate, objRow["nGTC"].ToString().Trim(),
                    objRow["nDay"].ToString(), strMarketSegmentId, Convert.ToString(objRow["nAON"]), strFrozen, objRow["nPreMarket"].ToString(), isATO, strMarket, strMF, strBroadcastStatus);

                // No remaining quantity is read, so cancellation events show the total quantity.
                int nQty = Convert.ToInt32(objRow["nTotalQuantity"]);
                int nTrdQty = Convert.ToInt32(objRow["nQuantityTraded"]);

                strORuncover = objRow["cCoverUncover"].ToString().Trim();

                strORuncover = GetProductType(strORuncover);

                if (string.IsNullOrEmpty(objRow["nProductType"].ToString().Trim()))
                    nProductType = 0;
                else
                    nProductType = Convert.ToInt32(objRow["nProductType"].ToString());

                // These captions put the product name before " Product Type ". Code 8192 is the
                // exception and keeps the " Product Type: " prefix form.
                strProductType = GetProductTypeForInteractive(nProductType, strClientType, Convert.ToInt32(strMarketSegmentId), strManagerVersion);


                string strDiscQty = objRow["nDisclosedQuantity"].ToString().Trim();
                // Lot-and-ratio value as in the long form, but without Math.Abs, so a negative
                // price gives a negative value. Segment 8388608 matches here before it could reach
                // the next branch.
                if (strMarketSegmentId.Trim() == "16" || strMarketSegmentId.Trim() == "1024" 
                    || strMarketSegmentId.Trim() == 262144.ToString() || strMarketSegmentId.Trim() == 65536.ToString() || strMarketSegmentId.Trim() == 32768.ToString() 
                    || strMarketSegmentId.Trim() == 4096.ToString() || strMarketSegmentId == 512.ToString() || strMarketSegmentId.Trim() == 2097152.ToString()
                    || strMarketSegmentId.Trim() == 8388608.ToString())
                {
                    double nPriceNum = Convert.ToDouble(objRow["nPriceNum"]);
                    double nPriceDen = Convert.ToDouble(objRow["nPriceDen"]);
                    double nGenNum = Convert.ToDouble(objRow["nGenNum"]);
                    double nGenDen = Convert.ToDouble(objRow["nGenDen"]);
                    int nRegularLot = Convert.ToInt32(objRow["nRegularLot"]);
                    dTrdValue = Convert.ToDouble(nTrdQty) * dPrc * nRegularLot * (nGenNum / nGenDen) * (nPriceNum / nPriceDen);
                }
                else if (strMarketSegmentId == "64" || (strMarketSegmentId == 16384.ToString()) || strMarketSegmentId == "34" || strMarketSegmentId == 8388608.ToString())
                {
                    // Segments 64, 16384 and 34 use quantity × price × (nPriceNum/nPriceDen), with
                    // no lot or general ratio. Example: 10 at 50 with ratio 1/1 gives 500.
                    double nPriceNum = Convert.ToDouble(objRow["nPriceNum"]);
                    double nPriceDen = Convert.ToDouble(objRow["nPriceDen"]);
                    dTrdValue = Convert.ToDouble(nTrdQty) * dPrc  * (nPriceNum / nPriceDen);
                }
                else if (strMarketSegmentId.Trim() == "256" || strMarketSegmentId.Trim() == "257")
                {
                    double nPriceNum = Convert.ToDouble(objRow["nPriceNum"]);
                    double nPriceDen = Convert.ToDouble(objRow["nPriceDen"]);
                    double nGenNum = Convert.ToDouble(objRow["nGenNum"]);
                    double nGenDen = Convert.ToDouble(objRow["nGenDen"]);
                    int nRegularLot = Convert.ToInt32(objRow["nRegularLot"]);
                    dTrdValue = Convert.ToDouble(nTrdQty) * dPrc * nRegularLot * (nGenNum / nGenDen) * (nPriceNum / nPriceDen);
                }
                else if (strMarketSegmentId.Trim() == 2048.ToString() || strMarketSegmentId.Trim() == 268435456.ToString())
                {
                    // Segments 2048 and 268435456 use quantity × price × lot, later scaled by the
                    // reference rate in trade text.
                    int nRegularLot = Convert.ToInt32(objRow["nRegularLot"]);
                    dTrdValue = Convert.ToDouble(nTrdQty) * dPrc * nRegularLot;
                }
                else if (strMarketSegmentId.Trim() == 1048576.ToString() || strMarketSegmentId.Trim() == 524288.ToString())
                {
                    // Same delegation to CalculateOrderValue as the long form for segments 1048576
                    // and 524288.
                    dTrdValue = CommonMethods.CalculateOrderValue(strMarketSegmentId, Convert.ToDouble(nTrdQty), dPrc, BrokerageDetailsList, strBuyOrSell);
                }
                else
                {
                    dTrdValue = Convert.ToDouble(nTrdQty) * dPrc;
                }

                // Conversion sentences match the long form word for word, but are keyed on the raw
                // nMessageCode cell.
                if (objRow["nMessageCode"].ToString().Trim() == "30161")
                {
                    string strType = "";
                    if (strExchange == "MCX" || strExchange == "DGCX" || strExchange == "BFX" || strExchange == "UCX" || strExchange == "NSECOMM" || strExchange == "NSEL" || strExchange == "NSECDS" || strExchange == "BSECDS" || strExchange == "MSE")
                        strType = " Lot: ";
                    else
                        strType = " Quantity: ";
                    if (Convert.ToInt32(objRow["nErrorCode"]) == 0)
                    {
                        if ((strManagerVersion == "9.1.0.5+" && strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576") ||
                              (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) && (strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576")))
                        {
                            if (objRow["nProductType"].ToString().Trim() == "16" || objRow["nProductType"].ToString().Trim() == "1024" || objRow["nProductType"].ToString().Trim() == "2")
                                strMessage = "Position Converted From " + strMsgPartIntra + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32" || objRow["nProductType"].ToString().Trim() == "1")
                                strMessage = "Position Converted From " + strMsgPartCarry + " to " + strMsgPartIntra + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = "Position Converted From " + strMsgPartCarry + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = "Position Converted From " + strMsgPartIntra + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = "Position Converted From " + strMsgPartIntra + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = "Position Converted From " + strMsgPartCarry + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartIntra + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartIntra + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = "Position Converted From " + Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartCarry + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                        }
                        else
                        {
                            // Same pluralisation of segment 512's equity caption as in the long
                            // form, on the success path only.
                            if (strProductDesc.Trim() == "MSE EQUITY")
                            {
                                strProductDesc = "MSE EQUITIES";
                            }
                            if (objRow["nProductType"].ToString().Trim() == "16")
                                strMessage = "Position Converted From " + strMsgPartAct + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32")
                                strMessage = "Position Converted From " + strMsgPartDeli + " to " + strMsgPartAct + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = "Position Converted From " + strMsgPartDeli + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = "Position Converted From " + strMsgPartAct + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = "Position Converted From " + strMsgPartAct + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = "Position Converted From " + strMsgPartDeli + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartAct + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = "Position Converted From " + strMsgPartPtst + " to " + strMsgPartMTF + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartAct + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = "Position Converted From " + strMsgPartMTF + " to " + strMsgPartPtst + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = "Position Converted From  " + Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartDeli + " for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp;
                        }
                    }
                    else
                    {
                        if ((strManagerVersion == "9.1.0.5+" && strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576") ||
                             (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) && (strMarketSegmentId != "1" && strMarketSegmentId != "8" && strMarketSegmentId != "8192" && strMarketSegmentId != "512" && strMarketSegmentId != "524288" && strMarketSegmentId != "1048576")))
                        {
                            if (objRow["nProductType"].ToString().Trim() == "16")
                                strMessage = strMsgPartIntra + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32")
                                strMessage = strMsgPartCarry + " to " + strMsgPartIntra + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = strMsgPartPtst + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = strMsgPartCarry + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = strMsgPartIntra + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = strMsgPartIntra + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = strMsgPartCarry + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = strMsgPartPtst + " to " + strMsgPartIntra + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = strMsgPartPtst + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = strMsgPartMTF + " to " + strMsgPartIntra + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = strMsgPartMTF + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = strMsgPartMTF + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartCarry + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                        }
                        else
                        {
                            if (objRow["nProductType"].ToString().Trim() == "16")
                                strMessage = strMsgPartAct + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32")
                                strMessage = strMsgPartDeli + " to " + strMsgPartAct + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "128")
                                strMessage = strMsgPartPtst + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "256")
                                strMessage = strMsgPartDeli + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "512")
                                strMessage = strMsgPartAct + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "1024")
                                strMessage = strMsgPartAct + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "2048")
                                strMessage = strMsgPartDeli + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "4096")
                                strMessage = strMsgPartPtst + " to " + strMsgPartAct + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "131072")
                                strMessage = strMsgPartPtst + " to " + strMsgPartMTF + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "16384")
                                strMessage = strMsgPartMTF + " to " + strMsgPartAct + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "32768")
                                strMessage = strMsgPartMTF + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "65536")
                                strMessage = strMsgPartMTF + " to " + strMsgPartPtst + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                            else if (objRow["nProductType"].ToString().Trim() == "262144")
                                strMessage = Constants.BRACKET_ORDER_TEXT + " to " + strMsgPartDeli + " Position Conversion Rejected for " + strProductDesc.Trim() + " " + strBuyOrSell + " " + strInstrumentName.Trim() + " " + strSeries + " " + strExpiryDate + " " +
                                    strType + nQty + " at " + strTimeStamp + " Reason: " + objRow["sReasonString"].ToString();
                        }
                    }
                }
                else if (objRow["nMessageCode"].ToString() != "2222")
                {
                    // Order-event text begins with the interactive caption and the scrip caption.
                    // Codes 15 and 17 start with " Order Resp " instead, and get the reason
                    // appended at the end.
                    if (objRow["nMessageCode"].ToString().Trim() == "15" || objRow["nMessageCode"].ToString().Trim() == "17")
                    {
                        strMessage = " Order Resp " + strScripName + " " + strBuyOrSell + " " + nQty.ToString();
                    }
                    else
                        strMessage = strMessageCode + " " + strScripName + " " + strBuyOrSell + " " + nQty.ToString();

                    // The price, with its currency prefix, is omitted when the raw nOrderType is
                    // "2" and the raw nPrice is "0", and also for code 30160.
                    if (objRow["nOrderType"].ToString().Trim() == "2" && objRow["nPrice"].ToString().Trim() == "0")
                    {
                    }
                    else if (objRow["nMessageCode"].ToString().Trim() == "Order confirmed".ToUpper() + " " && strOrderType.ToUpper().Trim() == "Stop Loss".ToUpper() + " " + "Market".ToUpper())
                    {
                        strMessage = strMessage + " at " + strCurSymbol + strScripDesc;
                    }
                    else
                    {
                        if (objRow["nMessageCode"].ToString().Trim() != "30160")
                            strMessage = strMessage + " at " + strCurSymbol + strPrice.Trim();
                    }

                    // The order type is followed directly by "Order no " with no separator, e.g.
                    // "... RL NormalOrder no 12345". The segment set matches the order-number
                    // parsing above.
                    strMessage = strMessage + " " + strOrderType.Trim();
                    if (ConfigManager.DGCX_CINNOBAR == "ON" && strMarketSegmentId == 65536.ToString() || strMarketSegmentId == 1048576.ToString()
                        || strMarketSegmentId == 524288.ToString()|| strMarketSegmentId==2097152.ToString())
                    {
                        if (strOrderNumber != "0" && strOrderNumber != "NONE")
                        {
                            strMessage += "Order no ";
                            strMessage += strOrderNumber;
                        }
                    }
                    else
                    {
                        if (nOrderNumber != 0)
                        {
                            strMessage += "Order no ";
                            strMessage = strMessage + nOrderNumber;
                        }
                    }
                    // A trigger is shown only for non-auction instruments whose order-type caption
                    // starts with "SL", under the same raw-cell and code tests as the long form.
                    if (objRow["sInstrumentName"].ToString().Trim() != "AUCBI" && objRow["sInstrumentName"].ToString().Trim() != "AUCSO" && objRow["sInstrumentName"].ToString().Trim() != "AUCTBI" && objRow["sInstrumentName"].ToString().Trim() != "AUCTSO")
                    {
                        if (objRow["nTriggerPrice"].ToString().Trim() != strScripDesc)
                        {
                            if (objRow["nMessageCode"].ToString().Trim() != "2212" && objRow["nMessageCode"].ToString().Trim() != "30160")
                            {
                                if (strExchange != "NSECDS" || strExchange != "BSECDS")
                                {
                                    if (strOrderType.StartsWith("SL"))
                                        strMessage = strMessage.Trim() + " Trig. price " + strTrigPrice.Trim();
                                }
                                else
                                {
                                    if (Convert.ToDouble(objRow["nTriggerPrice"]) > 0)
                                    {
                                        strMessage = strMessage.Trim() + " Trig. price " + strTrigPrice.Trim();
                                    }
                                }
                            }
                        }
                    }
                    // Non-zero disclosed quantities follow the long form, except that both 16384
                    // and 8388608 omit them. A zero quantity shows the total for segments 12, 22,
                    // 26 and 20, and " Disc. Qty: 0 " for all others.
                    if (Convert.ToInt32(objRow["nDisclosedQuantity"]) != 0)
                    {
                        if (strExchange == "MCX" || strExchange == "DGCX" || strExchange == "UCX" || strExchange == "NSECOMM" || strExchange == "BFX" || strExchange == "UCX" || strExchange == "NSECOMM" || strExchange == "NSEL" || strExchange == "NSECDS" || strExchange == "BSECDS")
                            strMessage = strMessage.Trim() + " Disc. Lot " + strDiscQty.Trim();
                        else if (strExchange == "MSE" && (objRow["sInstrumentName"].ToString().Trim() == "FUTCUR" || objRow["sInstrumentName"].ToString().Trim() == "FUTINT" ||
                            objRow["sInstrumentName"].ToString().Trim() == "OPTCUR"))
                            strMessage = strMessage.Trim() + " Disc. Lot " + strDiscQty.Trim();
                        else
                        {
                            if (objRow["nMarketSegmentId"].ToString().Trim() == 16384.ToString() || objRow["nMarketSegmentId"].ToString().Trim() == 8388608.ToString())
                                strMessage = strMessage.Trim();
                            else
                                strMessage = strMessage.Trim() + " Disc. Qty " + strDiscQty.Trim();
                        }
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == "12")
                    {
                        if (strExchange == "MCX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 22.ToString())
                    {
                        if (strExchange == "DGCX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 26.ToString())
                    {
                        if (strExchange == "BFX")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else if (objRow["nMarketSegmentId"].ToString().Trim() == 20.ToString())
                    {
                        if (strExchange == "NSECOMM")
                            strMessage = strMessage.Trim() + " Disc. Lot " + nQty;
                        else
                            strMessage = strMessage.Trim() + " Disc. Qty " + nQty;
                    }
                    else
                        strMessage = strMessage.Trim() + " Disc. Qty: 0 ";

                    // Same SOR rule as the long form, with the same unguarded nSecondLegPrice
                    // read.
                    if (ConfigManager.CONST_SOR_ALLOWED == "ON")
                    {
                        if (strLegIndicator != "4" && strLegIndicator != "5" && strLegIndicator != "6")
                        {
                            if (objRow["nSecondLegPrice"].ToString().Trim() != "0" && objRow["nSecondLegPrice"].ToString().Trim() != "3")
                            {
                                strMessage = strMessage.Trim() + "   SOR ID : " + objRow["nSecondLegPrice"].ToString().Trim();
                            }
                        }
                    }

                    // Same fill-only test as the long form. Other validities get the "Validity :"
                    // label, except on code 30160.
                    if ((objRow["nMarketSegmentId"].ToString().Trim() == 1048576.ToString() || objRow["nMarketSegmentId"].ToString().Trim() == 524288.ToString()) && strValidity == " Fill: AON" || strValidity == " Fill: FOK" || strValidity == " Fill: FAK")
                    {
                        strMessage = strMessage.Trim() + "  " + strValidity.Trim();
                    }
                    else if (objRow["nMessageCode"].ToString().Trim() != "30160")
                        strMessage = strMessage.Trim() + "   Validity :  " + strValidity.Trim();
                    if (strValidity == "GTT") strMessage = strMessage + " " + strGoodTillDate;
                    if (!string.IsNullOrEmpty(strAlgoOrderText)) strMessage = strMessage.Trim() + " " + strAlgoOrderText.Trim();
                    // Pre-open tags follow the long-form rules, including the exclusion of
                    // segments 1048576 and 524288.
                    if ((!string.IsNullOrEmpty(objRow["nBookType"].ToString().Trim()) || !string.IsNullOrEmpty(objRow["nOrderType"].ToString().Trim()) || !string.IsNullOrEmpty(objRow["nPreMarket"].ToString().Trim())) && ((objRow["nMarketSegmentId"].ToString().Trim() != 1048576.ToString()) && (objRow["nMarketSegmentId"].ToString().Trim() != 524288.ToString())))
                    {
                        if (objRow["nBookType"].ToString() == "12" || objRow["nOrderType"].ToString() == "12")
                        {
                            strMessage = strMessage.Trim() + " Special Pre Open ";
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(objRow["nPreMarket"].ToString().Trim()))
                            {
                                if (objRow["nPreMarket"].ToString().Trim() == "1")
                                    strMessage = strMessage.Trim() + "  Pre Open";
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(strProductType.Trim()))
                        strMessage = strMessage.Trim() + "   " + strProductType.Trim();
                    // The status word is appended without a Trim first. Codes 15, 17, 2231, 2042
                    // and 2072 also get the pipe-split reason text.
                    strMessage = strMessage + " " + strStatusString;
                    if (objRow["nMessageCode"].ToString().Trim() == "15" || objRow["nMessageCode"].ToString().Trim() == "17" || objRow["nMessageCode"].ToString().Trim() == "2231"
                        || objRow["nMessageCode"].ToString().Trim() == "2042"|| objRow["nMessageCode"].ToString().Trim() == "2072"
                        )
                    {
                        strMessage = strMessage + " " + strReasonString;
                    }
                }
                else
                {
                    // Trade path: the text starts with "Trade" and the scrip caption, and the Trim
                    // in the side step removes the spacing after them.
                    strMessage = "Trade  " + strScripName + " ";
                    if (Convert.ToInt32(objRow["nBuyOrSell"]) == 1)
                        strMessage = strMessage.Trim() + " BOUGHT AGAINST ";
                    else
                        strMessage = strMessage.Trim() + " SOLD AGAINST ";

                    // The segment sets for the order number and the trade number differ here, as
                    // they do in the long form.
                    if (ConfigManager.DGCX_CINNOBAR == "ON" && strMarketSegmentId == 65536.ToString() || strMarketSegmentId == 1048576.ToString()
                        || strMarketSegmentId == 524288.ToString() ||strMarketSegmentId == 2097152.ToString())
                    {
                        if (objRow["nOrderNumber"].ToString() != "0" && objRow["nOrderNumber"].ToString() != "NONE")
                            strMessage = strMessage.Trim() + " Order no: " + strOrderNumber;
                    }
                    else
                    {
                        if (Convert.ToInt64(objRow["nOrderNumber"]) != 0)
                            strMessage = strMessage.Trim() + " Order no: " + nOrderNumber;
                    }
                    strMessage = strMessage.Trim() + "  " + nTrdQty;
                    strMessage = strMessage.Trim() + "  " + strProductDesc.Trim();
                    strMessage = strMessage.Trim() + "  " + strInstrumentName.Trim();
                    if (strMarketSegmentId.Trim() == "256" || strMarketSegmentId.Trim() == "257")
                    {
                        strMessage = strMessage.Trim();
                    }
                    else
                    {
                        strMessage = strMessage.Trim() + "  " + strExpiryDate.Trim();
                    }

                    // Only a non-zero strike prints here; there is no negative-value-exchange
                    // case.
                    if (nStrikePrice != 0)
                        strMessage = strMessage.Trim() + "  " + nStrikePrice.ToString(strScripDesc);
                    if (strOptionType != "XX" && strOptionType != "")
                        strMessage = strMessage.Trim() + "  " + strOptionType.Trim();
                    // Reference-rate scaling without a zero check. A rate of 0 makes the amount 0,
                    // whereas the long form keeps the unscaled value in that case.
                    if ((strMarketSegmentId == "268435456" || strMarketSegmentId == "2048") && sODINCon != "")
                    {
                        double dTmp = 0;
                        int iRefRate = CommonMethods.GetRefRate(strMarketSegmentId, strInstrumentName, sODINCon);
                        dTmp = dTrdValue * (iRefRate / 10000000.0);
                        strMessage = strMessage.Trim() + " Amount: " + dTmp.ToString(strScripDesc).Trim();
                    }
                    else
                    {
                        strMessage = strMessage.Trim() + " Amount: " + dTrdValue.ToString(strScripDesc).Trim();
                    }

                    // The order type and, unless the raw nOrderType reads "Market", the limit
                    // price follow the amount.
                    strMessage = strMessage.Trim() + " Order-Type: " + strOrderType.Trim();


                    if (objRow["nOrderType"].ToString().Trim() != "Market")
                        strMessage = strMessage.Trim() + " at " + strPrice.Trim();

                    if (objRow["nMessageCode"].ToString().Trim() == "2000" || objRow["nMessageCode"].ToString().Trim() == "2040"
                        || objRow["nMessageCode"].ToString().Trim() == "2070")
                    {
                        if (Convert.ToInt32(objRow["nErrorCode"]) < 0)
                        {
                            strMessage = strMessage.Trim() + " (Admin pending)";
                            strMessage = strMessage.Trim() + " (" + strReasonString.Trim() + ")";
                        }
                        else if (Convert.ToInt32(objRow["nErrorCode"]) == 0) strMessage = strMessage.Trim() + " (Submitted to)";
                    }
                    if (ConfigManager.CONST_SOR_ALLOWED == "ON")
                    {
                        if (strLegIndicator != "4" && strLegIndicator != "5" && strLegIndicator != "6")
                        {
                            if (objRow["nSecondLegPrice"].ToString().Trim() != "0" && objRow["nSecondLegPrice"].ToString().Trim() != "3")
                            {
                                strMessage = strMessage.Trim() + "   SOR ID : " + objRow["nSecondLegPrice"].ToString().Trim();
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(strProductType.Trim())) strMessage = strMessage.Trim() + "   " + strProductType.Trim();
                    // The trade number closes the compact trade text, after SOR and product type.
                    if (ConfigManager.DGCX_CINNOBAR == "ON" && strMarketSegmentId == 65536.ToString() || strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 8388608.ToString()
                       || strMarketSegmentId == 524288.ToString())
                    {
                        strMessage = strMessage.Trim() + "   Trade no: " + objRow["sExchTradeNumber"];
                    }
                    else
                    {
                        strMessage = strMessage.Trim() + "   Trade no: " + objRow["nTradeNumber"];
                    }
                }
                return strMessage;
            }
            catch
            {
                return "";
            }


        }

        #region Private functions
        /// <summary>
        /// Maps a message code to the caption that opens long order text. Codes 2231 and 2042 embed
        /// the second argument, and 15, 17, 24 and 9002 the third. Codes 2100, 2124, 2130 and 2106
        /// vary with the leg indicator and give "" when it is not "3" to "6". Unknown codes give
        /// "".
        /// </summary>
        private static string GetMessage(string strMessageCode, string strErrorMessage, string strReasonString, string strLegIndicator, int intSurvFailedOrderReasonFlag = 0, string strSurvFailedOrderReason = "")
        {
            try
            {
                string strMsg = "";
                if (strMessageCode == "2073")
                    strMsg = "Order confirmed";
                else if (strMessageCode == "2074")
                    strMsg = "MODIFY order confirmed";
                else if (strMessageCode == "2075")
                    strMsg = "Order cancelled";
                else if (strMessageCode == "2222")
                    strMsg = "Traded";
                else if (strMessageCode == "2212") //Trigger
                    strMsg = "SL triggered";
                else if (strMessageCode == "2000")
                    strMsg = "Order entry request";
                else if (strMessageCode == "2040")
                    strMsg = "Modification request";
                else if (strMessageCode == "2070")
                    strMsg = "Cancellation request";
                else if (strMessageCode == "2170")
                    strMsg = "Order frozen";
                else if (strMessageCode == "2231")
                    strMsg = "Order Error : " + strErrorMessage + "     ";
                else if (strMessageCode == "2042")
                    strMsg = "Modification Error :     " + strErrorMessage + "   ";
                else if (strMessageCode == "2072")
                    strMsg = "Cancellation error";
                else if (strMessageCode == "15")
                    strMsg = "Reason :     " + strReasonString + "    ";
                else if (strMessageCode == "16")
                    strMsg = "Order accepted by ADMIN";
                else if (strMessageCode == "17")
                    strMsg = "Reason :     " + strReasonString + "   ";
                else if (strMessageCode == "24")
                    strMsg = "Reason :     " + strReasonString + "   ";
                else if (strMessageCode == "6073")
                    strMsg = "GTT order Confirmed";
                else if (strMessageCode == "6675")
                    strMsg = "GTT order Triggered";
                else if (strMessageCode == "6000")
                    strMsg = "GTT order submitted";
                else if (strMessageCode == "6040")
                    strMsg = "GTT order Modified";
                else if (strMessageCode == "6074")
                    strMsg = "GTT order Modify Confirmed";
                else if (strMessageCode == "6070")
                    strMsg = "GTT Order Withdrawn submitted";
                else if (strMessageCode == "6075")
                    strMsg = "GTT Order Withdrawn confirmed";
                else if (strMessageCode == "9002")
                {
                    // An empty reason falls back to the fixed end-of-day text.
                    if (strReasonString.Length > 0)
                        strMsg = strReasonString;
                    else
                        strMsg = "Outstanding order cancelled at the end of day";
                }
                else if (strMessageCode == "30160")
                    strMsg = "Position Conversion Request";
                else if (strMessageCode == "2100")
                {
                    // Leg indicator "3" to "6" picks the caption; any other value leaves strMsg
                    // empty, and the same holds for the three other leg-dependent codes below.
                    if (strLegIndicator == "3")
                        strMsg = "Spread contract order entry request";
                    else if (strLegIndicator == "4")
                        strMsg = "Spread Order Entry";
                    else if (strLegIndicator == "5")
                        strMsg = "2 Leg Order Entry request";
                    else if (strLegIndicator == "6")
                        strMsg = "3 Leg Order Entry request";
                }
                else if (strMessageCode == "2101")
                    strMsg = "Spread Order Entry Response";
                else if (strMessageCode == "2124")
                {
                    if (strLegIndicator == "3")
                        strMsg = "Spread contract confirmation";
                    else if (strLegIndicator == "4")
                        strMsg = "Spread Order Confirmation";
                    else if (strLegIndicator == "5")
                        strMsg = "2 Leg Order Confirmation";
                    else if (strLegIndicator == "6")
                        strMsg = "3 Leg Order Confirmation";
                }
                else if (strMessageCode == "2154")
                    strMsg = "Spread Order Error";
                else if (strMessageCode == "2130")
                {
                    if (strLegIndicator == "3")
                        strMsg = "Spread contract cancel response";
                    else if (strLegIndicator == "4")
                        strMsg = "Spread cancel response";
                    else if (strLegIndicator == "5")
                        strMsg = "2 Leg Order Cancel confirmation";
                    else if (strLegIndicator == "6")
                        strMsg = "3 Leg Order Cancel confirmation";
                }
                else if (strMessageCode == "2106")
                {
                    if (strLegIndicator == "3")
                        strMsg = "Spread contract cancel request";
                    else if (strLegIndicator == "4")
                        strMsg = "Spread order cancel request";
                    else if (strLegIndicator == "5")
                        strMsg = "2Leg cancel request";
                    else if (strLegIndicator == "6")
                        strMsg = "3Leg cancel request";
                }
                else if (strMessageCode == "2107")
                    strMsg = "Spread cancel response";
                else if (strMessageCode == "2132")
                    strMsg = "Spread cancel confirmation";
                else if (strMessageCode == "2127")
                    strMsg = "Spread cancel rejection";
                else if (strMessageCode == "2118")
                    strMsg = "Spread modify request";
                else if (strMessageCode == "2119")
                    strMsg = "Spread modify response";
                else if (strMessageCode == "2136")
                    strMsg = "Spread modify confirmation";
                else if (strMessageCode == "2133")
                    strMsg = "Spread modify rejection";
                else if (strMessageCode == "9004")
                    strMsg = "Spread BatchOrder cancel not handled";
                else if (strMessageCode == "1992")
                    strMsg = "Spread Order log report";
                else if (strMessageCode == "2102")
                    strMsg = "2 Leg Order Entry request";

                else if (strMessageCode == "2103")
                    strMsg = "2 Leg Order response";
                else if (strMessageCode == "2125")
                    strMsg = "2 Leg Order Confirmation";
                else if (strMessageCode == "2131")
                    strMsg = "2 Leg Order Cancel confirmation";
                else if (strMessageCode == "2155")
                    strMsg = "2 Leg Order Error";

                else if (strMessageCode == "2104")
                    strMsg = "3 Leg Order Entry request";
                else if (strMessageCode == "2105")
                    strMsg = "3 Leg Order response";
                else if (strMessageCode == "2126")
                    strMsg = "3 Leg Order Confirmation";
                else if (strMessageCode == "2156")
                    strMsg = "3 Leg Order Error";
                else if (strMessageCode == "2012")
                    strMsg = "Order Requested Response is sent by the Exchange";
                else if (strMessageCode == "5463")
                    strMsg = "NSECDS Multiple TradeMod change";
                else if (strMessageCode == "3101")
                    strMsg = "Order entry request";
                else if (strMessageCode == "3111")
                    strMsg = "Modification request";
                else if (strMessageCode == "3121")
                    strMsg = "Order exited";
                return strMsg;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Builds the reason line for codes 15 and 17. Only when the flag is 1 and a configured
        /// reason is given does it search for "SHORTFALL=", matched case-insensitively through
        /// ToUpper. In that case it replaces the leading text with the configured reason and keeps
        /// the shortfall token up to the next space. Example: "Rejected SHORTFALL=250 now" with
        /// "Low funds" gives "Low funds SHORTFALL=250   ". Otherwise it returns the reason plus
        /// three spaces.
        /// </summary>
        private static string GetSurvFailedRejectionConfigurableMessage(string strReasonString, int intSurvFailedOrderReasonFlag, string strSurvFailedOrderReason)
        {
            string strMsg = string.Empty;
            try
            {
                if (intSurvFailedOrderReasonFlag == 1 && !string.IsNullOrEmpty(strSurvFailedOrderReason))
                {
                    int index = strReasonString.ToUpper().IndexOf("SHORTFALL=");
                    // The test is index > 0, not >= 0. A reason that begins with the token falls
                    // to the else branch and is returned unchanged.
                    if (index > 0)
                    {
                        string strBalanceShortfallValue = strReasonString.Substring(index);
                        int balanceShortfallIndex = strBalanceShortfallValue.ToUpper().IndexOf(" ");
                        // When no space follows the token, the token runs to the end of the text.
                        if (balanceShortfallIndex < 0)
                            balanceShortfallIndex = strBalanceShortfallValue.Length;
                        string strBalanceShortfallValue1 = strBalanceShortfallValue.Substring(0, balanceShortfallIndex);
                        strMsg = strSurvFailedOrderReason + " " + strBalanceShortfallValue1 + "   ";
                    }
                    else
                    {
                        strMsg = strReasonString + "   ";
                    }
                }
                else {
                    strMsg = strReasonString + "   ";
                }
            }
            catch (Exception)
            {
                // With the flag set, a null reason throws on ToUpper, and the result is "".
                return "";
            }
            return strMsg;
        }
        /// <summary>
        /// Maps a message code to the status word appended to compact order text. Codes 2231 and
        /// 2042 embed the error text, and unknown codes give "".
        /// </summary>
        private static string GetStatus(string strMessageCode, string strErrorMessage, string strReasonString)
        {
            try
            {
                string strStatus = "";
                if (strMessageCode == "2073")
                    strStatus = "PENDING";
                else if (strMessageCode == "2074")
                    strStatus = "MODIFIED";

                else if (strMessageCode == "2075")
                    strStatus = "CANCELLED";
                else if (strMessageCode == "2222")
                    strStatus = "EXECUTED";
                else if (strMessageCode == "2212") //Trigger
                    strStatus = "TRIGGERED";
                else if (strMessageCode == "2000")
                    strStatus = "SUBMITTED";
                else if (strMessageCode == "2040")
                    strStatus = "SUBMITTED";
                else if (strMessageCode == "2070")
                    strStatus = "SUBMITTED";
                else if (strMessageCode == "2170")
                    strStatus = "Order frozen";
                else if (strMessageCode == "2231")
                    strStatus = "Order Error : " + strErrorMessage + "     ";
                else if (strMessageCode == "2042")
                    strStatus = "Modification Error :     " + strErrorMessage + "   ";
                else if (strMessageCode == "2072")
                    strStatus = "Cancellation error";
                else if (strMessageCode == "15")
                    strStatus = "ADMIN PENDING";
                else if (strMessageCode == "16")
                    strStatus = "A.ACCEPT";
                else if (strMessageCode == "17")
                    strStatus = "A.REJECT";
                else if (strMessageCode == "9002")
                    strStatus = "Outstanding order cancelled at the end of day";
                else if (strMessageCode == "30160")
                    strStatus = "Position Conversion Request";
                return strStatus;
            }
            catch
            {
                return "";
            }
        }
        // Function to get ScripDesc 
        public static string GetScripDesc(int iMktSegID, string strExchName, string strInstName, string strSymbol, string strSeries, string strExpDate, string strStrikePrice,
    string strOptionType, string strToken)
        {
            // Builds the scrip caption from the small segment ids. Equity-style groups use
            // exchange, instrument, token, symbol and series. Derivative groups use symbol and
            // expiry, adding strike and option type for options. Any id not listed returns an
            // empty string.
            string strScripDesc = string.Empty;

            // Ids 31 and 32 replace the instrument name with the fixed word "EQUITIES" followed by
            // two spaces.
            if (iMktSegID == 1 || iMktSegID == 15 || iMktSegID == 17 || iMktSegID == 33 || iMktSegID == 32 || iMktSegID == 31)
            {
                if (iMktSegID == 31 || iMktSegID == 32)
                {
                    strScripDesc = strExchName + " EQUITIES  "
                        + strToken + " " + strSymbol + " " + strSeries;
                }
                else
                {
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strToken + " " + strSymbol + " " + strSeries;
                }
            }
            else if (iMktSegID == 2 || iMktSegID == 16)
            {
                // For ids 2 and 16, instrument names FUTIDX and FUTSTK skip strike and option
                // type. Every other instrument name gets them.
                if (strInstName == "FUTIDX" || strInstName == "FUTSTK")
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strSymbol + " " + strExpDate;
                else
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strSymbol + " " + strExpDate + " "
                        + strStrikePrice + " " + strOptionType;
            }
            else if (iMktSegID == 3)
            {
                strScripDesc = strExchName + " " + strInstName + " "
                    + strToken + " " + strSymbol + " " + strSeries;
            }
            else if (iMktSegID == 4)
            {
                if (strInstName == "FUTIDX" || strInstName == "FUTSTK")
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strSymbol + " " + strExpDate;
                else
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strSymbol + " " + strExpDate + " "
                        + strStrikePrice + " " + strOptionType;
            }
            else if (iMktSegID == 5 || iMktSegID == 7 || iMktSegID == 11 || iMktSegID == 13 || iMktSegID == 38 || iMktSegID == 18)
            {
                // Ids 11, 13 and 38 add strike and option type only for OPTCUR. Id 5 with an
                // instrument starting "AUC" shows no expiry. All remaining cases show symbol and
                // expiry.
                if ((iMktSegID == 11 || iMktSegID == 13 || iMktSegID == 38) && strInstName == "OPTCUR")
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strSymbol + " " + strExpDate + " "
                        + strStrikePrice + " " + strOptionType;
                else if (iMktSegID == 5 && strInstName.StartsWith("AUC"))
                    strScripDesc = strExchName + " " + strInstName + " " + strSymbol + " ";
                else
                    strScripDesc = strExchName + " " + strInstName + " "
                        + strSymbol + " " + strExpDate;

            }
            else if (iMktSegID == 9)
            {
                // Id 9 shows only exchange, instrument and symbol.
                strScripDesc = strExchName + " " + strInstName + " " + strSymbol;
            }
            else if (iMktSegID == 21 || iMktSegID == 25 || iMktSegID == 27 || iMktSegID == 19 || iMktSegID == 34)
            {
                // These ids add strike and option type for any instrument name starting "OPT".
                if (strInstName.StartsWith("OPT"))
                {
                    strScripDesc = strExchName + " " + strInstName + " " + strSymbol + " "
                        + strExpDate + " " + strStrikePrice + " " + strOptionType;
                }
                else
                {
                    strScripDesc = strExchName + " " + strInstName + " " + strSymbol + " "
                                     + strExpDate;
                }
            }
            return strScripDesc;
        }
        /// <summary>
        /// Maps a code to the compact caption. The default is "Order ", so unknown codes still
        /// produce text. Codes 2000, 2040 and 2070 get "Ack." captions, 2073, 2074 and 2075 and the
        /// error codes 2231, 2042 and 2072 share "Resp." captions, and 15 and 17 embed the reason
        /// text.
        /// </summary>
        private static string GetInteractiveMessage(string strMessageCode, string strErrorMessage, string strReasonString)
        {
            string strMessage = "Order ";
            try
            {
                if (strMessageCode == "2073")
                    strMessage = " New " + strMessage + "Resp. ";
                else if (strMessageCode == "2074")
                    strMessage = " Modify " + strMessage + "Resp. ";
                else if (strMessageCode == "2075")
                    strMessage = " Cancel " + strMessage + "Resp. ";
                else if (strMessageCode == "2000")
                    strMessage = " New " + strMessage + "Ack. ";
                else if (strMessageCode == "2040")
                    strMessage = " Modify " + strMessage + "Ack. ";
                else if (strMessageCode == "2070")
                    strMessage = " Cancel " + strMessage + "Ack. ";
                else if (strMessageCode == "2170")
                    strMessage = "Order frozen";
                else if (strMessageCode == "2231")
                    strMessage = " New " + strMessage + "Resp. ";
                else if (strMessageCode == "2042")
                    strMessage = " Modify " + strMessage + "Resp. ";
                else if (strMessageCode == "2072")
                    strMessage = " Cancel " + strMessage + "Resp. ";
                else if (strMessageCode == "15")
                    strMessage = "Reason :     " + strReasonString + "    ";
                else if (strMessageCode == "16")
                    strMessage = "Order accepted by ADMIN";
                else if (strMessageCode == "17")
                    strMessage = "Reason :     " + strReasonString + "   ";
                else if (strMessageCode == "9002")
                    strMessage = "Outstanding order cancelled at the end of day";
                else if (strMessageCode == "30160")
                    strMessage = "Position Conversion Request";

                return strMessage;
            }
            catch
            {
                return "";
            }


        }
        /// <summary>
        /// Short order-type captions. Unknown order types give "", and a double.Parse failure on
        /// nPrice makes the catch return "".
        /// </summary>
        private static string GetOrderTypeForInteractive(DataRow oRow)
        {
            try
            {
                string strOrderType = "";
                if (oRow["nOrderType"].ToString().Trim() == "1")
                {
                    // This assignment for 2212 is followed by a separate if, not an else-if. For
                    // 2212 the final caption is therefore decided by nMarket and nSL, like any
                    // other code.
                    if (oRow["nMessageCode"].ToString().Trim() == "2212")
                        strOrderType = "RL Normal";
                    if (oRow["nMessageCode"].ToString().Trim() == "2222")
                        strOrderType = "RL Normal";
                    else if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "RL Market";
                    else if (oRow["nSL"].ToString().Trim() == "1") strOrderType = "RL SL";
                    else strOrderType = "RL Normal";
                }

                else if (oRow["nOrderType"].ToString().Trim() == "2") strOrderType = "Special Terms";
                else if (oRow["nOrderType"].ToString().Trim() == "3")
                {
                    // Stop-loss rows on 2212, 2075 and 2070 use nMarket alone, and an executed
                    // 2222 row reads as RL Normal. For 2000, 2073, 2074 and 2040, the row counts
                    // as market when nMarket is "1" or nPrice parses to 0.
                    strOrderType = "SL Normal";
                    if (oRow["nMessageCode"].ToString().Trim() == "2212" || oRow["nMessageCode"].ToString().Trim() == "2075" || oRow["nMessageCode"].ToString().Trim() == "2070")
                    {
                        strOrderType = "Stop Loss Normal";
                        if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "SL Market"; else strOrderType = "SL Normal";
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2222") // If order is Executed
                    {
                        strOrderType = "RL Normal";
                        strOrderType = "RL Normal";
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2000")
                    {
                        strOrderType = "SL Normal";
                        if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "SL Market"; else strOrderType = "SL Normal";

                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2073") // If order is confirmed
                    {
                        strOrderType = "SL Limit";
                        if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "SL Market"; else strOrderType = "SL Normal";

                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2074")
                    {
                        strOrderType = "SL Normal";
                        if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "SL Market"; else strOrderType = "SL Normal";

                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2040")
                    {
                        strOrderType = "SL Normal";
                        if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "SL Market"; else strOrderType = "SL Normal";

                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2070")
                    {
                        strOrderType = "SL Normal";
                        if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "SL Market"; else strOrderType = "SL Normal";

                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2075")
                    {
                        strOrderType = "SL Normal";
                        if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "SL Market"; else strOrderType = "SL Normal";

                    }
                }

                else if (oRow["nOrderType"].ToString().Trim() == "4") strOrderType = "Negotiated";
                else if (oRow["nOrderType"].ToString().Trim() == "5") strOrderType = "Odd Lot";
                else if (oRow["nOrderType"].ToString().Trim() == "6") strOrderType = "Spot";
                else if (oRow["nOrderType"].ToString().Trim() == "7") strOrderType = "Auction";
                else if (oRow["nOrderType"].ToString().Trim() == "11")
                {
                    // Order type "11" on segments 256 or 16 reads as a regular limit order; on
                    // every other segment it is a call auction.
                    if (oRow["nMarketSegmentId"].ToString().Trim() == "256" || oRow["nMarketSegmentId"].ToString().Trim() == "16")
                        strOrderType = "RL Normal";
                    else
                        strOrderType = "Call Auction";
                }
                else if (oRow["nOrderType"].ToString().Trim() == "12")
                {
                    // Order type "12" gets a caption only on segment 512. On other segments it
                    // stays empty.
                    if (oRow["nMarketSegmentId"].ToString().Trim() == "512")
                    {
                        if (oRow["nMarket"].ToString().Trim() == "1")
                            strOrderType = "RL Market";
                        else
                            strOrderType = "RL Normal";
                    }
                }
                else if (oRow["nOrderType"].ToString().Trim() == "8" || oRow["nOrderType"].ToString().Trim() == "9" ||
                    oRow["nOrderType"].ToString().Trim() == "10" || oRow["nOrderType"].ToString().Trim() == "11") strOrderType = "RL Normal";

                return strOrderType;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Long order-type captions, with the same structure as the interactive version. On
        /// segments where IsNegativeValueExchange holds (product types 4 and 8192 excepted), only
        /// nMarket decides between market and limit for stop-loss rows. That test converts
        /// nProductType with Convert.ToInt32, so an empty cell throws there and the method returns
        /// "".
        /// </summary>
        private static string GetOrderType(DataRow oRow)
        {
            try
            {
                string strMarketSegment = oRow["nMarketSegmentId"].ToString().Trim();
                string strOrderType = "";
                if (oRow["nOrderType"].ToString().Trim() == "1")
                {
                    if (oRow["nMessageCode"].ToString().Trim() == "2212")
                        strOrderType = "Regular Lot Limit";
                    if (oRow["nMessageCode"].ToString().Trim() == "2222")
                        strOrderType = "Regular Lot Limit";
                    else if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Regular Lot Market";
                    else if (oRow["nSL"].ToString().Trim() == "1") strOrderType = "Regular Lot Stop Loss";
                    else strOrderType = "Regular Lot Limit";
                }
                else if (oRow["nOrderType"].ToString().Trim() == "2") strOrderType = "Special Terms";
                else if (oRow["nOrderType"].ToString().Trim() == "3")
                {
                    strOrderType = "Stop Loss Limit";
                    if (oRow["nMessageCode"].ToString().Trim() == "2212" || oRow["nMessageCode"].ToString().Trim() == "2075" || oRow["nMessageCode"].ToString().Trim() == "2070")
                    {
                        strOrderType = "Stop Loss Limit";
                        if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2222") // If order is Executed
                    {
                        strOrderType = "Regular Lot  Limit";
                        strOrderType = "Regular Lot  Limit";
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2000")
                    {
                        strOrderType = "Stop Loss Limit";
                        // Example: on a negative-value segment with nMarket "0" and price 0, the
                        // caption stays "Stop Loss Limit". On other segments the zero price alone
                        // makes it "Stop Loss Market".
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegment.ToString())) && Convert.ToInt32(oRow["nProductType"]) != 4 && (Convert.ToInt32(oRow["nProductType"]) != 8192))
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                        else
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2073") // If order is confirmed
                    {
                        strOrderType = "Stop Loss Limit";
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegment.ToString())) && Convert.ToInt32(oRow["nProductType"]) != 4 && (Convert.ToInt32(oRow["nProductType"]) != 8192))
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                        else
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2074")
                    {
                        strOrderType = "Stop Loss Limit";
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegment.ToString())) && Convert.ToInt32(oRow["nProductType"]) != 4 && (Convert.ToInt32(oRow["nProductType"]) != 8192))
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                        else
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2040")
                    {
                        strOrderType = "Stop Loss Limit";
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegment.ToString())) && Convert.ToInt32(oRow["nProductType"]) != 4 && (Convert.ToInt32(oRow["nProductType"]) != 8192))
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                        else
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";

                        }
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2070")
                    {
                        strOrderType = "Stop Loss Limit";
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegment.ToString())) && Convert.ToInt32(oRow["nProductType"]) != 4 && (Convert.ToInt32(oRow["nProductType"]) != 8192))
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                        else
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                    }
                    else if (oRow["nMessageCode"].ToString().Trim() == "2075")
                    {
                        strOrderType = "Stop Loss Limit";
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMarketSegment.ToString())) && Convert.ToInt32(oRow["nProductType"]) != 4 && (Convert.ToInt32(oRow["nProductType"]) != 8192))
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1") strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }
                        else
                        {
                            if (oRow["nMarket"].ToString().Trim() == "1" || double.Parse(oRow["nPrice"].ToString().Trim()) == 0) strOrderType = "Stop Loss Market"; else strOrderType = "Stop Loss Limit";
                        }

                    }
                }

                else if (oRow["nOrderType"].ToString().Trim() == "4") strOrderType = "Negotiated";
                else if (oRow["nOrderType"].ToString().Trim() == "5") strOrderType = "Odd Lot";
                else if (oRow["nOrderType"].ToString().Trim() == "6") strOrderType = "Spot";
                else if (oRow["nOrderType"].ToString().Trim() == "7") strOrderType = "Auction";
                else if (oRow["nOrderType"].ToString().Trim() == "11")
                {
                    // As in the interactive version, order type "11" counts as a regular limit
                    // order on segments 256 and 16 only.
                    if (oRow["nMarketSegmentId"].ToString().Trim() == "256" || oRow["nMarketSegmentId"].ToString().Trim() == "16")
                        strOrderType = "Regular Lot Limit";
                    else
                        strOrderType = "Call Auction";
                }
                else if (oRow["nOrderType"].ToString().Trim() == "12")
                {
                    if (oRow["nMarketSegmentId"].ToString().Trim() == "512")
                    {
                        if (oRow["nMarket"].ToString().Trim() == "1")
                            strOrderType = "Regular Lot Market";
                        else
                            strOrderType = "Regular Lot Limit";
                    }
                }
                else if (oRow["nOrderType"].ToString().Trim() == "8" || oRow["nOrderType"].ToString().Trim() == "9" ||
                    oRow["nOrderType"].ToString().Trim() == "10" || oRow["nOrderType"].ToString().Trim() == "11") strOrderType = "Regular Lot Limit";

                return strOrderType;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Sets exchange text, instrument caption and series for a segment id. Derivative-style
        /// segments combine the exchange text with sInstrumentName, while spot and equity segments
        /// use a fixed caption and read sSeries. Unlisted ids leave the ref arguments as the caller
        /// passed them, and an exception is swallowed after any assignments already made.
        /// </summary>
        private static void GetExchangeInstrumentSeries(DataRow objRow, string strMarketSegmentId, ref string strExchange,
            ref string strInstrumentName, ref string strSeries)
        {
            try
            {
                // sInstrumentName is read before the segment test. A missing column therefore
                // throws even for segments that never use it, and the catch leaves all three
                // outputs unchanged.
                string strIName = objRow["sInstrumentName"].ToString().Trim();
                if (strMarketSegmentId == "1") //NSE
                {
                    strExchange = "NSE";
                    strInstrumentName = "NSE EQUITY";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "2") //NSEFO
                {
                    strExchange = "NSE";
                    strInstrumentName = "NSE " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "8") //BSE
                {
                    strExchange = "BSE";
                    strInstrumentName = "BSE EQUITY";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "4") //BFO
                {
                    strExchange = "BSE";
                    strInstrumentName = "BSE " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "32") //MCX SPOT
                {
                    strExchange = "MCX";
                    strInstrumentName = "MCX SPOT";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "65537") //DGCX SPOT
                {
                    strExchange = "DGCX";
                    strInstrumentName = "DGCX SPOT";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "262145") //BFX SPOT
                {
                    strExchange = "BFX";
                    strInstrumentName = "BFX SPOT";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "32769") //UCX SPOT
                {
                    strExchange = "UCX";
                    strInstrumentName = "UCX SPOT";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "16") //MCX
                {
                    strExchange = "MCX";
                    strInstrumentName = "MCX " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "65536") //DGCX
                {
                    strExchange = "DGCX";
                    strInstrumentName = "DGCX " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "262144") //BFX
                {
                    strExchange = "BFX";
                    strInstrumentName = "BFX " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "32768") //NSECOMM
                {
                    strExchange = "NSECOMM";
                    strInstrumentName = "NSECOMM " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "128") //NCDEX SPOT
                {
                    strExchange = "NCDEX";
                    strInstrumentName = "NCDEX SPOT";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "64") //NCDEX
                {
                    strExchange = "NCDEX";
                    strInstrumentName = "NCDEX " + strIName;
                    strSeries = " ";
                }
                else if (strMarketSegmentId == "257") //NSEL COM
                {
                    strExchange = "NSEL";
                    strInstrumentName = "NSEL COM";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "256") //NSEL
                {
                    strExchange = "NSEL";
                    strInstrumentName = "NSEL " + strIName;
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "1025") //MSE SPOT
                {
                    strExchange = "MSE";
                    strInstrumentName = "MSE SPOT";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "1024") //MSE
                {
                    strExchange = "MSE";
                    strInstrumentName = "MSE " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "512") //MSE
                {
                    strExchange = "MSE";
                    strInstrumentName = "MSE EQUITY";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "8192") //DSE EQUITY
                {
                    strExchange = "DSE";
                    strInstrumentName = "DSE EQUITY";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "4096") //MSEFO
                {
                    strExchange = "MSE";
                    strInstrumentName = "MSE " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "16384") //BSECOMM
                {
                    strExchange = "BSECOMM";
                    strInstrumentName = "BSECOMM " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "2048") //NSE CD
                {
                    strExchange = "NSECDS";
                    strInstrumentName = "NSECDS " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "268435456") //BSE CD
                {
                    strExchange = "BSECDS";
                    strInstrumentName = "BSECDS " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "536870912") //NSE-OTS
                {
                    strExchange = "NSE-OTS";
                    strInstrumentName = "NSE-OTS " + strIName;
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "524288") //DFM
                {
                    strExchange = "DFM";
                    strInstrumentName = "DFM EQUITY";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "1048576") //ADX
                {
                    strExchange = "ADX";
                    strInstrumentName = "ADX EQUITY";
                    strSeries = objRow["sSeries"].ToString().Trim();
                }
                else if (strMarketSegmentId == "2097152")//GBOT
                {
                    // Segment 2097152 takes its exchange text from configuration, so both this
                    // text and the caption prefix follow ConfigManager.
                    strExchange = ConfigManager.C_S_GBOT_EXCHANGE_TEXT;
                    strInstrumentName = ConfigManager.C_S_GBOT_EXCHANGE_TEXT + " " + strIName;
                    strSeries = "";
                }
                else if (strMarketSegmentId == "8388608") //ICEX
                {
                    strExchange = "ICEX";
                    strInstrumentName = "ICEX " + strIName;
                    strSeries = "";
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// Builds validity text from flag cells; each later step can overwrite earlier ones. The
        /// order is GTC, good-till days, IOC, DAY, the segment-8 default, FOK, the segment
        /// defaults, and finally a " Fill: " suffix. Example: segment 2 with nGTC "1" and nIOC "1"
        /// gives "IOC". Segment 1048576 with nIOC "1" and nDay "1" gives "DAY Fill: FAK".
        /// </summary>
        private static string GetValidity(string strIOC, string strGoodTillDays, string strGTDDate, string strGTC,
            string strDays, string strMarketSegmentId, string strFOK, string strGTT, string nPreMarket, string strATO,
            string strMarket = "", string strMF = "", string strMatchedInd = "")
        {
            try
            {
                string strValidity = "";
                string strFillString = "";
                // Fill priority: ATO gives AON and market plus MF gives AT BEST, then IOC's FAK
                // and FOK's FOK overwrite in that order. All four apply only on segments 1048576
                // and 524288.
                if (strATO == "1" && (strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString()))
                    strFillString = "AON";
                if (strMarket == "1" && strMF == "1" && (strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString()))
                    strFillString = "AT BEST";

                if (strGTC == "1")
                {
                    if (strMarketSegmentId == 8.ToString())
                        strValidity = "EOSTLM";
                    else
                        strValidity = "GTC";
                }
                // Any value other than the text "0" enters this block, including an empty string
                // from a null cell.
                if (strGoodTillDays != "0")
                {
                    // Sub-cases in order: matched 1048576/524288 rows are GTM with the date, and
                    // pre-market rows are GTW with the date. Then a 1048576 row flagged in the
                    // strGTT slot (filled by callers from nFrozen) is GTT with the date, and a
                    // matched 65536 row is plain GTT.
                    if ((strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString()) && strMatchedInd == "1")
                        strValidity = "GTM " + strGTDDate;
                    else if (nPreMarket == "1")
                        strValidity = "GTW " + strGTDDate;
                    else if (strGTT == "1" && strMarketSegmentId == 1048576.ToString())
                        strValidity = "GTT " + strGTDDate;
                    else if (strMatchedInd == "1" && strMarketSegmentId == 65536.ToString())
                    {
                        strValidity = "GTT";
                    }
                    else
                    {
                        // Without those cases, the strGTT flag gives plain GTT, a row without GTC
                        // gets the configured OCValidityname, and a GTC row stays GTC.
                        if (strGTT == "1")
                            strValidity = "GTT";
                        else if (strGTC != "1")
                        {
                            strValidity = GenericConfigManager.OCValidityname;
                        }
                        else
                            strValidity = "GTC";
                    }
                }
                // IOC becomes a fill type on segments 1048576 and 524288 and a validity word
                // everywhere else.
                if (strIOC == "1")
                {
                    if ((strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString()))
                    {
                        strFillString = "FAK";
                    }
                    else
                        strValidity = "IOC";
                }
                // DAY overrides any earlier validity; segment 8 uses its own word instead.
                if (strDays == "1")
                {
                    if (strMarketSegmentId == 8.ToString())
                        strValidity = "EOTODY";
                    else
                        strValidity = "DAY";
                }
                // Segment 8 falls back to EOSESS when none of the earlier flags set a validity.
                if (strMarketSegmentId == 8.ToString())
                {
                    if (String.IsNullOrEmpty(strValidity))
                        strValidity = "EOSESS";
                }
                if (strFOK == "1")
                {
                    if ((strMarketSegmentId == 1048576.ToString() || strMarketSegmentId == 524288.ToString()))
                    {
                        strFillString = "FOK";
                    }
                    else
                        strValidity = "FillOrKill";
                }
                // Default validity when nothing else was set: EOS for segments 256, 16, 512, 4096
                // and 2097152, and DAY for 65536, 262144 and 32768. Other segments may return an
                // empty string, or only the fill suffix.
                if (strMarketSegmentId == 256.ToString() || strMarketSegmentId == 16.ToString() ||
                    strMarketSegmentId == 512.ToString() || strMarketSegmentId == 4096.ToString() || strMarketSegmentId == 2097152.ToString())
                {
                    if (String.IsNullOrEmpty(strValidity))
                        strValidity = "EOS";
                }
                if (strMarketSegmentId == 65536.ToString() || strMarketSegmentId == 262144.ToString() ||
                    strMarketSegmentId == 32768.ToString())
                {
                    if (String.IsNullOrEmpty(strValidity))
                        strValidity = "DAY";
                }
                // The fill text is appended after a space even when the validity is empty. This
                // gives " Fill: AON" and the like, which both callers test for exactly.
                if (!String.IsNullOrEmpty(strFillString))
                    strValidity = strValidity + " Fill: " + strFillString;
                return strValidity;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Maps the cover/uncover letter to a product caption. Anything unlisted, including an
        /// empty string, gives one space.
        /// </summary>
        private static string GetProductType(string strProductType)
        {
            try
            {
                string strORUnCover = "";
                if (strProductType == "M")
                    strORUnCover = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                else if (strProductType == "D")
                    strORUnCover = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                else if (strProductType == "MF")
                    strORUnCover = Constants.C_S_PRODUCTTYPE_MTF_TEXT;
                else if (strProductType == "MP")
                    strORUnCover = Constants.C_S_PRODUCTTYPE_MP_TEXT;
                else if (strProductType == "PT")
                    strORUnCover = Constants.C_S_PRODUCTTYPE_PTST_TEXT;
                else if (strProductType == "B")
                    strORUnCover = Constants.BRACKET_ORDER_TEXT;
                else
                    strORUnCover = " ";
                return strORUnCover;
            }
            catch
            {
                return "";
            }
        }
        private static string GetProductType(int intProductType, string strAccountCode, int intMktSegID, string strManagerVersion)
        {
            try
            {
                string prdType = "";
                if (intProductType == 1)
                {
                    if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                        || intMktSegID == 524288 || intMktSegID == 1048576)
                        prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                    else if (intMktSegID == 536870912)
                        prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_OFS_TEXT;
                    else
                    {
                        // Without braces, the first else pairs with the inner segment test and the
                        // second with the version test.
                        if (strManagerVersion == "9.1.0.5+" ||
                            GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                            if (intMktSegID != 256)
                                prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT;
                            else
                                prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                        else
                            prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_MARGIN_TEXT;
                    }
                }
                else if (intProductType == 2)
                {
                    if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                        || intMktSegID == 524288 || intMktSegID == 1048576)
                        prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                    else
                    {
                        // Segments 65536, 262144 and 32768 always use carry-forward for code 2,
                        // before the version is checked.
                        if (intMktSegID == 65536 || intMktSegID == 262144 || intMktSegID == 32768)
                            prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
                        else
                        {
                            if (strManagerVersion == "9.1.0.5+" ||
                                GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                                prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT;
                            else
                                prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT;
                        }
                    }
                }
                else if (intProductType == 8)
                    prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_MTF_TEXT;
                else if (intProductType == 4)
                    prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_MP_TEXT;
                else if (intProductType == 64)
                    prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_PTST_TEXT;
                else if (intProductType == 9)
                {
                    // AMO captions follow the same split: equity-style segments use the margin or
                    // delivery variant, and the rest use intraday or carry-forward, but only for
                    // the newer manager versions.
                    if (strManagerVersion == "9.1.0.5+" ||
                        GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    {
                        if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                            || intMktSegID == 524288 || intMktSegID == 1048576)
                            prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT + "   AMO Order Id: " + strAccountCode.Trim();
                        else
                            prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT + "   AMO Order Id: " + strAccountCode.Trim();
                    }
                    else
                        prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT + "   AMO Order Id: " + strAccountCode.Trim();
                }
                else if (intProductType == 10)
                {
                    if (strManagerVersion == "9.1.0.5+" ||
                        GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    {
                        if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                            || intMktSegID == 524288 || intMktSegID == 1048576)
                            prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT + "   AMO Order Id: " + strAccountCode.Trim();
                        else
                            prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT + "   AMO Order Id: " + strAccountCode.Trim();
                    }
                    else
                        prdType = " Product Type: " + Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT + "   AMO Order Id: " + strAccountCode.Trim();
                }
                else if (intProductType == 8192)
                    prdType = " Product Type: " + Constants.BRACKET_ORDER_TEXT;
                else
                    prdType = " ";

                return prdType;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Same decisions as the long GetProductType, with the caption placed before " Product Type
        /// " for the compact message. Code 8192 still uses the " Product Type: " prefix.
        /// </summary>
        private static string GetProductTypeForInteractive(int intProductType, string strAccountCode, int intMktSegID, string strManagerVersion)
        {
            try
            {
                string prdType = "";
                if (intProductType == 1)
                {
                    if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                        || intMktSegID == 524288 || intMktSegID == 1048576)
                        prdType = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + " Product Type ";
                    else if (intMktSegID == 536870912)
                        prdType = Constants.C_S_PRODUCTTYPE_OFS_TEXT+ " Product Type ";
                    else
                    {
                        if (strManagerVersion == "9.1.0.5+" ||
                            GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                            if (intMktSegID != 256)
                                prdType = Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT+ " Product Type ";
                            else
                                prdType = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT + " Product Type ";
                        else
                            prdType = Constants.C_S_PRODUCTTYPE_MARGIN_TEXT+ " Product Type ";
                    }
                }
                else if (intProductType == 2)
                {
                    if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                        || intMktSegID == 524288 || intMktSegID == 1048576)
                        prdType = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT+ " Product Type ";
                    else
                    {
                        if (intMktSegID == 65536 || intMktSegID == 262144 || intMktSegID == 32768)
                            prdType = Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT+ " Product Type ";
                        else
                        {
                            if (strManagerVersion == "9.1.0.5+" ||
                                GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                                prdType = Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT+ " Product Type ";
                            else
                                prdType = Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT+ " Product Type ";
                        }
                    }
                }
                else if (intProductType == 8)
                    prdType = Constants.C_S_PRODUCTTYPE_MTF_TEXT+ " Product Type ";
                else if (intProductType == 4)
                    prdType = Constants.C_S_PRODUCTTYPE_MP_TEXT+ " Product Type ";
                else if (intProductType == 64)
                    prdType = Constants.C_S_PRODUCTTYPE_PTST_TEXT + " Product Type ";
                else if (intProductType == 9)
                {
                    if (strManagerVersion == "9.1.0.5+" ||
                        GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    {
                        if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                            || intMktSegID == 524288 || intMktSegID == 1048576)
                            prdType = Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT+ " Product Type " + "   AMO Order Id: " + strAccountCode.Trim();
                        else
                            prdType = Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT + " Product Type " + "   AMO Order Id: " + strAccountCode.Trim();
                    }
                    else
                        prdType = Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT + " Product Type " + "   AMO Order Id: " + strAccountCode.Trim();
                }
                else if (intProductType == 10)
                {
                    if (strManagerVersion == "9.1.0.5+" ||
                        GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                    {
                        if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512 || intMktSegID == 8192 || intMktSegID == 256
                            || intMktSegID == 524288 || intMktSegID == 1048576)
                            prdType = Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT + " Product Type " + "   AMO Order Id: " + strAccountCode.Trim();
                        else
                            prdType = Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT + " Product Type " + "   AMO Order Id: " + strAccountCode.Trim();
                    }
                    else
                        prdType = Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT + " Product Type " + "   AMO Order Id: " + strAccountCode.Trim();
                }
                else if (intProductType == 8192)
                    prdType = " Product Type: " + Constants.BRACKET_ORDER_TEXT;
                else
                    prdType = " ";

                return prdType;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Maps a participant code to its short caption from this table. "32" and any unlisted code
        /// give an empty string.
        /// </summary>
        private static string GetParticipantCaption(string strPartType)
        {
            try
            {
                string strPartType1 = "";
                if (strPartType == "32")
                    strPartType1 = "";
                else if (strPartType == "66")
                    strPartType1 = "BANK";
                else if (strPartType == "68")
                    strPartType1 = "DFI";
                else if (strPartType == "77")
                    strPartType1 = "MF";
                else if (strPartType == "70")
                    strPartType1 = "FII";
                else if (strPartType == "73")
                    strPartType1 = "INS";
                else if (strPartType == "78")
                    strPartType1 = "NRI";
                else
                    strPartType1 = "";

                return strPartType1;
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #endregion // Message conversion functions



    }
    }
