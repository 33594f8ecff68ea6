/*
 * Turns trading requests into pipe-delimited tag=value strings for a gateway, and turns feed
 * database rows into tagged response strings or DataSets for clients. Order entry runs from
 * SubmitOrderToGateway into ProcessOrderEntryRequest. That method maps order type, validity and
 * product type to gateway codes, fills in a price for zero-priced limit and stop orders from
 * market data, applies market protection and passes the string to WriteRequestToQueue. The writer
 * either posts the string, base64-wrapped, to a REST endpoint or writes it, optionally compressed,
 * to a message queue, and returns 0 for success or 1 for failure. Login, logout and
 * position-conversion builders produce strings the same way. The market-watch, best-five, index
 * and option-chain methods read DataSet rows and wrap records with GetCompleteResponse.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections.ObjectModel;
using Microsoft.VisualBasic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using DaldeRel;
using LORVETRO.Constant;
using MSMQHandler;
using zlib;
using System.Configuration;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
 

namespace IxtaRix
{
    /// <summary>
    /// Holds no mutable fields, only one constant. Each database handle, queue writer or web
    /// request is created inside the call that uses it, so calls share nothing but configuration
    /// and the external stores they reach.
    /// </summary>
    public static class GatewayManager
    {

        //Order Constants
        private const string C_V_TAG_B5LASTBUTONEPACKET = "0";

        //Processes order entry and other order operations
        private static int ProcessOrderEntryRequest(IOrder order, string ocToken, string clientID, string userCode, string strOCConnection, string strOCMsmqPath,string strOdinFeedConnection, string MULTIOC,string strODINCon)
        {
            // Builds the order string field by field, queues it and returns the status from
            // WriteRequestToQueue (0 written, 1 failed). The order object is changed in place: a
            // zero Price on an RL or SL order is replaced by a market-derived price, protection
            // can move Price, and an empty ProtPercentage may become "0". Any exception while
            // building is logged and rethrown, so the caller gets either a status or an exception.
            StringBuilder sbTranRequest = new StringBuilder();
            try
            {
        string strProductTypeStatus;
        // Product type is resolved first because GetOrderType, tag 368 and the MP-only tags below
        // all depend on it. A product text that matches nothing yields an empty string, which is
        // still sent as an empty tag 368.
        strProductTypeStatus = GetProductTypeValue(order.ProductType, order.ScripDetails.MarketSegmentId);

        int proctype;
        // The order type code is chosen from the price as received, before the zero-price
        // substitution below. An RL or SL order sent with price 0 therefore keeps the code
        // GetOrderType gives a zero price, even though a real price is filled in afterwards.
        proctype = GetOrderType(order.OrderType, order.Price, order.ScripDetails.InstrumentName, strProductTypeStatus, order.MPMFFlag);

        int trdtime;
        // Validity text that matches no case maps to 0 and is still sent in tag 16.
        trdtime = GetValidityValue(order.Validity);

        if(Convert.ToDouble(order.Price) == 0 && (order.OrderType == "RL" || order.OrderType == "SL"))
        {
            // Passes no DPR array, so only the price is looked up and no circuit limits are read
            // or applied here. The symbol is uppercased because the OFS branch looks up the
            // underlying token by symbol.
            order.Price = GetPriceforMktOrder(order.OrderSide.ToString(), order.ScripDetails.TokenNo.ToString(), order.ScripDetails.MarketSegmentId.ToString(),strOdinFeedConnection, strODINCon, null, order.ScripDetails.Symbol.ToUpper());
        }

        // Protection applies only for order type codes 2 and 4. GetPriceWithMktProtectionPert
        // reads the percentage in hundredths of a percent: price 200 with ProtPercentage "50"
        // gives 201 for a buy and 199 for a sell. Any side other than SELL is treated as a buy.
        if (proctype == 2 | proctype == 4)
        {
            order.ProtPercentage = order.ProtPercentage != "" ? order.ProtPercentage : "0";
            order.Price = GetPriceWithMktProtectionPert(order.Price, Convert.ToDouble(order.ProtPercentage),null, order.OrderSide == "SELL" ? "2" : "1", false);
        }

        // Side code for tag 11: BUY gives 1 and SELL gives 2. Any other text, including lower
        // case, leaves 0, and 0 is sent as is.
        int bsind = 0;
        if (order.OrderSide == "BUY")
        {
            bsind = 1;
        }
        else if (order.OrderSide == "SELL")
        {
                    bsind = 2;
        }
                
        // Tag 64 opens the string with the fixed value 121. It is followed by segment (tag 1),
        // session token (tag 4), scrip token (tag 7) and the order type code (tag 72). Every
        // field, including the last one appended, ends with a pipe, and fields go out in the order
        // appended.
        sbTranRequest.Append("64" + "=" + "121" + "|");
        sbTranRequest.Append("1" + "=" + order.ScripDetails.MarketSegmentId + "|");
        sbTranRequest.Append("4" + "=" + ocToken + "|");
        sbTranRequest.Append(7 + "=" + order.ScripDetails.TokenNo + "|");
        sbTranRequest.Append(72 + "=" + proctype + "|");

        // For the MP product type, a request of type 2 sends the opposite side: BUY goes out as 2
        // and SELL as 1. A side of 0 also becomes 1 under this swap. Other request types and
        // product types send the side unchanged through the identical else branch.
        if (strProductTypeStatus == "MP")
        {
            if (order.OrderRequestType == 2)
            {
                if (bsind == 1)
                    bsind = 2;
                else
                    bsind = 1;
            }
            sbTranRequest.Append("11" + "=" + bsind + "|");
        }
        else
        {
            sbTranRequest.Append("11" + "=" + bsind + "|");
        }
        // Quantity, disclosed quantity, price, trigger price and validity code are sent as their
        // string forms with no decimal-locator scaling. The price is the value left after any
        // substitution and protection above.
        sbTranRequest.Append("12" + "=" + order.Quantity + "|");
        sbTranRequest.Append("13" + "=" + order.DisclosedQty + "|");
        sbTranRequest.Append("14" + "=" + order.Price + "|");
        sbTranRequest.Append("15" + "=" + order.TriggerPrice + "|");
        sbTranRequest.Append("16" + "=" + trdtime + "|");
        // Tag 21 (days) is added only when the validity code is 2. Segment 3 always sends 0 days;
        // other segments send order.Days.
        if ((trdtime == 2 | trdtime == 2))
        {
                    if (order.ScripDetails.MarketSegmentId == 3)//NSX
                    {
                        sbTranRequest.Append(21 + "=" + 0 + "|");
                    }
                    else
                    {
                        sbTranRequest.Append(21 + "=" + order.Days + "|");
                    }
        }
        sbTranRequest.Append("59" + "=" + clientID + "|");
        // Tag 18 carries the exchange order id only for request types 2 and 3, so a new order
        // (type 1) omits it.
        if (order.OrderRequestType == 2 | order.OrderRequestType == 3)
            sbTranRequest.Append("18" + "=" + order.ExchangeOrderId + "|");
        // The codes from GetProductTypeValue are already upper case, so ToUpper changes nothing
        // for them. An empty status is still sent as "368=|".
        sbTranRequest.Append("368" + "=" + strProductTypeStatus.ToUpper() + "|");
        sbTranRequest.Append("22" + "=" + order.OrderRequestType + "|");
        // Tag 43 is always present: empty for EQUITIES and the instrument name otherwise.
        if (order.ScripDetails.InstrumentName == "EQUITIES")
        {
            sbTranRequest.Append(43 + "=" + "" + "|");
        }
        else
        {
            sbTranRequest.Append("43" + "=" + order.ScripDetails.InstrumentName + "|");
        }
        // ToUpper on symbol, series, expiry and option type throws if any of them is null; the
        // outer catch logs and rethrows.
        sbTranRequest.Append("31" + "=" + order.ScripDetails.Symbol.ToUpper() + "|");
        sbTranRequest.Append("32" + "=" + order.ScripDetails.Series.ToUpper() + "|");
        sbTranRequest.Append("33" + "=" + order.ScripDetails.ExpiryDate.ToUpper() + "|");
        sbTranRequest.Append("34" + "=" + order.ScripDetails.StrikePrice + "|");
        sbTranRequest.Append("35" + "=" + order.ScripDetails.OptionType.ToUpper() + "|");
        sbTranRequest.Append("47" + "=" + order.ScripDetails.MarketLot + "|");
        sbTranRequest.Append("48" + "=" + order.ScripDetails.PriceTick + "|");
        // Tag 254 carries OrderTime exactly as held by the order object.
        sbTranRequest.Append("254" + "=" + order.OrderTime + "|");

        // Segments 3 and 4 put the participant in tag 404 and all others in tag 60, so exactly one
        // of the two tags is sent.
        if (order.ScripDetails.MarketSegmentId == 3 | order.ScripDetails.MarketSegmentId == 4)
        {
            sbTranRequest.Append("404" + "=" + order.ParticipantID + "|");
        }
        else
        {
            sbTranRequest.Append("60" + "=" + order.ParticipantID + "|");
        }

        // Tags 458 to 463 are added only for the MP product type, the same condition that swaps
        // the side for request type 2.
        if (strProductTypeStatus == "MP")
        {
            sbTranRequest.Append("458" + "=" + order.ExpiryValue + "|");
            sbTranRequest.Append("459" + "=" + order.StrikeValue + "|");
            sbTranRequest.Append("460" + "=" + order.BasePrice + "|");
            sbTranRequest.Append("461" + "=" + order.MPMFFlag + "|");
            // Tag 463 is the MP protection percentage multiplied by the scrip's decimal locator
            // and sent as a double's text. For example MPPROTPERC "1.5" with DecimalLocator 100
            // sends 150. Non-numeric text throws and aborts the order.
            sbTranRequest.Append("463" + "=" + (Convert.ToDouble(order.MPPROTPERC)* Convert.ToDouble(order.ScripDetails.DecimalLocator)) + "|");
        }
                // New orders (type 1) get a client order number in tag 10. Types 2 and 3 send the
                // existing gateway order id in tag 28 and client order id in tag 10. Any other
                // request type sends neither tag.
                if(order.OrderRequestType == 1)
                {
                    try
                    {
                        int ordGrpNo;
                        // A bulk order brings its own client order id. A single order takes the
                        // highest number stored for the user and current date and adds one, so a
                        // stored maximum of 41 gives 42, and no stored rows (0) give 1.
                        if (order.IsForBulkOrder)
                        {
                            ordGrpNo = order.ClientOrderId;
                        }
                        else
                        {
                            ordGrpNo = GetMaxClientOrderNo(userCode.ToUpper(), strOCConnection);
                            ordGrpNo++;
                        }                        
                        sbTranRequest.Append("10" + "=" + ordGrpNo + "|");
                    }
                    catch (Exception)
                    {
                        // Any failure getting the number, including a database error rethrown by
                        // GetMaxClientOrderNo, still sends the order, with an empty tag 10,
                        // instead of aborting it.
                        sbTranRequest.Append("10" + "=" + "" + "|");
                    }
                }
                else if (order.OrderRequestType == 2 || order.OrderRequestType == 3)
                {
                    sbTranRequest.Append("28" + "=" + order.GatewayOrderId + "|");
                    sbTranRequest.Append("10" + "=" + order.ClientOrderId + "|");
                }
        // Dual LUT (tag 427) and SOR id (tag 424) are sent only for SOR orders.
        if (order.IsSOR)
        {
            sbTranRequest.Append("427" + "=" + order.DualLUT + "|");
            sbTranRequest.Append("424" + "=" + order.SORID + "|");
        }
        // Tag 486 is always sent. For order type codes 2 and 4 an empty percentage was already
        // turned into "0" above; for other codes it is sent exactly as received, possibly empty.
        sbTranRequest.Append("486" + "=" + order.ProtPercentage + "|");

        //462:SPreadOutsideSpecifiedRange
        sbTranRequest.Append("462=" + order.SPOSFlag + "|");
        
        // Tag 57 is appended only for the three listed segments, and in those strings it is the
        // last field.
        if (order.ScripDetails.MarketSegmentId == (int)MarketSegments.GrpDerivatives 
            || order.ScripDetails.MarketSegmentId == (int)MarketSegments.SLBSOME
            || order.ScripDetails.MarketSegmentId == (int)MarketSegments.CME)
        {
            sbTranRequest.Append("57=" + order.COL + "|");
        }
                // Returns 0 or 1 from the queue writer. A failed write shows up only in this
                // status, because WriteRequestToQueue catches its own errors.
                return WriteRequestToQueue(sbTranRequest.ToString(), strOCMsmqPath);
            }
            catch(Exception ex)
            {
                // Logs the exception and rethrows it so the caller can report the failure; the
                // partly built string is dropped and nothing is queued.
                ErrorLog.WriteLog("GatewayManager", "ProcessOrderEntryRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Returns a price string for a market-style order. For ordinary segments it takes the
        /// highest of best buy, best sell and last traded price from the touchline row, then falls
        /// back to close, to a separate last-price query when no touchline row exists, and finally
        /// to the base price. For OFS it returns the close of the underlying scrip. When the caller
        /// supplies arrDPRDetails, its first two slots receive the circuit limits scaled by the
        /// decimal locator. Errors are logged, and the price found so far, or "0", is returned.
        /// </summary>
        public static string GetPriceforMktOrder(string strBuyOrSell, string strSelToken, string strSelMktsegId, string strODINFeedConnection ,string strODINConnection,string[] arrDPRDetails=null, string strSymbol= "")
        {
            string strPrice = "0";
            try
            {
                Scrip objScrip = new Scrip();
                // Convert.ToInt32 throws on non-numeric token or segment text; the catch then
                // returns the initial "0".
                objScrip.TokenNo = Convert.ToInt32(strSelToken);
                objScrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(strSelMktsegId.ToString()));
                objScrip.MarketSegmentId = Convert.ToInt32(strSelMktsegId.ToString());
                // An OFS order is priced from its underlying scrip: the segment becomes the mapped
                // underlying segment and the token becomes the underlying token looked up by
                // symbol. That token is -1 when the lookup finds nothing or fails.
                if (strSelMktsegId == Constants.C_S_OFS_CONST.ToString()) // OFS - Special MKTSEG ID
                {
                    objScrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(CommonMethods.FindUnderlyingSegmentID(Convert.ToInt32(strSelMktsegId)).ToString()));
                    objScrip.TokenNo = GetUnderlyingTokenForOFS((objScrip.MapMarketSegmentId).ToString(), strSymbol, strODINConnection);
                }
                
            
                Collection<Scrip> Scracoll = new Collection<Scrip>();
                Scracoll.Add(objScrip);
                

                string strXmlData;
                // The XML form of the same single-scrip collection is used only for the fallback
                // last-price query and for logging.
                strXmlData = CommonMethods.CreateScripXml(Scracoll, 1);

                ErrorLog.WriteLog("GatewayManager", "dsTouchLineData", "  GetMWDataSet Start: ");
                // Feed query for touchline data; only the first row of the first table is ever
                // read.
                DataSet dsTouchLineData = MWProcess.GetMWDataSet(Scracoll, strODINFeedConnection, 1);
                ErrorLog.WriteLog("GatewayManager", "dsTouchLineData", "  GetMWDataSet End: ");

                // A null DataSet is logged with a row count of 0 instead of throwing.
                ErrorLog.WriteLog("GatewayManager", "dsTouchLineData", "  strXmlData : " + strXmlData + " and Row Count : " + (dsTouchLineData != null ? dsTouchLineData.Tables[0].Rows.Count : 0));

                if (strSelMktsegId != Constants.C_S_OFS_CONST.ToString()) // OFS - Special MKTSEG ID
                {

                    if (dsTouchLineData != null && dsTouchLineData.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = dsTouchLineData.Tables[0].Rows[0];
                        // Empty feed values count as "0", so a side with no price has no effect on
                        // the Math.Max below unless all three are missing.
                        string strBuyPrice = dr["nBestFiveBuyPrice1"].ToString() != "" ? dr["nBestFiveBuyPrice1"].ToString() : "0";
                        string strSellPrice = dr["nBestFiveSellPrice1"].ToString() != "" ? dr["nBestFiveSellPrice1"].ToString() : "0";
                        string strLTPPrice = dr["nLastTradedPrice"].ToString() != "" ? dr["nLastTradedPrice"].ToString() : "0";
                        string strClosePrice = dr["nClose"].ToString() != "" ? dr["nClose"].ToString() : "0";

                        if (ConfigurationManager.AppSettings["OCRequestLog"] == "ON")
                        {
                            ErrorLog.WriteLog("GatewayManager", "dsTouchLineData", " strBuyPrice : " + strBuyPrice + " strSellPrice : " + strSellPrice + " strLTPPrice : " + strLTPPrice + " strClosePrice : " + strClosePrice + " nToken : " + Convert.ToString(dr["nToken"]) + " nMarketSegmentId : " + Convert.ToString(dr["nMarketSegmentId"]));
                        }

                        double strExchPrice;
                        // Takes the largest of the three prices whatever the order side. For
                        // example best buy 99.5, best sell 100.5 and LTP 100 give 100.5. Feed
                        // values are used as stored, without decimal-locator scaling.
                        strExchPrice = Math.Max(Math.Max(Convert.ToDouble(strSellPrice), Convert.ToDouble(strLTPPrice)), Convert.ToDouble(strBuyPrice));
                        strPrice = Convert.ToString(strExchPrice);

                        string strPDPR;
                        strPDPR = Convert.ToString(dr["pDPR"]);
                        int iDecimalLocator = 0;
                        int.TryParse(Convert.ToString(dr["nDecimalLocator"]), out iDecimalLocator);
                        // A missing, unparsable or zero decimal locator is treated as 100. This
                        // value is used only to scale the DPR limits below.
                        if (iDecimalLocator == 0) iDecimalLocator = 100;

                        // For segments without negative prices, a DPR text "95.5-105.5" with
                        // locator 100 fills the caller's array with "9550" and "10550". Both
                        // branches need a caller-supplied array and a dash in the text.
                        // Convert.ToInt32 rounds the scaled double to the nearest integer.
                        if (!CommonMethods.IsNegativeValueExchange(Convert.ToInt32(objScrip.MapMarketSegmentId.ToString()))
                            && arrDPRDetails != null && (!string.IsNullOrEmpty(strPDPR)) 
                            && (!(strPDPR.IndexOf('-') == -1)))
                            {
                            arrDPRDetails[0] = Convert.ToString(Convert.ToInt32((Convert.ToDouble(strPDPR.Split('-')[0]) * iDecimalLocator)));
                            arrDPRDetails[1] = Convert.ToString(Convert.ToInt32((Convert.ToDouble(strPDPR.Split('-')[1]) * iDecimalLocator)));
                        }
                        else if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(objScrip.MapMarketSegmentId.ToString()))
                            && arrDPRDetails != null && (!string.IsNullOrEmpty(strPDPR))
                            && (!(strPDPR.IndexOf('-') == -1)))
                        {
                            // arrDPRDetails is about to be reassigned to the split result. The
                            // caller's array is kept here, and its first two slots are overwritten
                            // at the end; without that copy the caller would never see the limits.
                            string[] arrCallerDPR = arrDPRDetails;
                            // Splitting on every dash also splits off the minus signs, so the
                            // number of pieces shows which limits are negative. Two pieces come
                            // from "1-23" (both positive), four from "-1--2" (both negative), and
                            // three from either "-1-2" or "1--2".
                            arrDPRDetails = strPDPR.Split('-');
                            if (arrDPRDetails.Length == 2)
                            {
                                //1-23
                                arrDPRDetails[0] = Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[0]) * iDecimalLocator)));
                                arrDPRDetails[1] = Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[1]) * iDecimalLocator)));
                            }
                            else if (arrDPRDetails.Length == 4)
                            {
                                //1-2-3-4 = (-1) - (-0-0.3)
                                arrDPRDetails[0] = "-" + Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[1]) * iDecimalLocator)));
                                // Together with the line above: "-1.5--0.3" with locator 100
                                // splits into "", "1.5", "", "0.3" and yields "-150" and "-30".
                                arrDPRDetails[1] = "-" + Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[3]) * iDecimalLocator)));
                            }
                            else
                            {
                                //-1-2-3
                                if (arrDPRDetails[0] == "")
                                {
                                    // A leading empty piece means the text began with a dash.
                                    // "-2-3" with locator 100 gives "-200" and "300".
                                    arrDPRDetails[0] = "-" + Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[1]) * iDecimalLocator)));//-1
                                    arrDPRDetails[1] = Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[2]) * iDecimalLocator)));
                                }
                                else //-1--2 --> -1 & 2
                                {
                                    // A non-empty first piece among three comes from "2--3", which
                                    // with locator 100 gives "200" and "-300".
                                    arrDPRDetails[0] = Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[0]) * iDecimalLocator)));
                                    arrDPRDetails[1] = "-" + Convert.ToString(Convert.ToInt32((Convert.ToDouble(arrDPRDetails[2]) * iDecimalLocator)));
                                }
                            }
                            // Copies the two results into the caller's array. A caller array
                            // shorter than two throws here or in the first branch, and the catch
                            // returns the best price already set.
                            arrCallerDPR[0] = arrDPRDetails[0];
                            arrCallerDPR[1] = arrDPRDetails[1];
                        }

                        // On segments without negative prices, a zero or negative best price falls
                        // back to close. Close may itself be "0", in which case the base-price
                        // fallback below replaces it.
                        if (!CommonMethods.IsNegativeValueExchange(Convert.ToInt32(objScrip.MapMarketSegmentId.ToString())))
                        {
                            if (Convert.ToDouble(strPrice) <= 0)
                                strPrice = strClosePrice;
                        }
                    }
                    else
                    {
                        // With no touchline row, a separate last-traded-price query is tried and
                        // its LTP becomes the price. When that query also returns no row, strPrice
                        // stays "0".
                        ErrorLog.WriteLog("GatewayManager", "dsTouchLineDataNew_GetMWDataSetForLTP", "  Start : ");
                        DataSet dsTouchLineDataNew = MWProcess.GetMWDataSetForLTP(strXmlData, strODINFeedConnection);
                        ErrorLog.WriteLog("GatewayManager", "dsTouchLineDataNew_GetMWDataSetForLTP", "  strXmlData : " + strXmlData + " and Row Count : " + (dsTouchLineDataNew != null ? dsTouchLineDataNew.Tables[0].Rows.Count : 0));
                        if (dsTouchLineDataNew != null && dsTouchLineDataNew.Tables[0].Rows.Count > 0)
                        {
                            DataRow drNew = dsTouchLineDataNew.Tables[0].Rows[0];
                            strPrice = drNew["nLastTradedPrice"].ToString() != "" ? drNew["nLastTradedPrice"].ToString() : "0";
                        }
                        ErrorLog.WriteLog("GatewayManager", "dsTouchLineDataNew_GetMWDataSetForLTP", "  strPrice : " + strPrice);
                    }

                    // Final fallback to the base price from the database named by
                    // strODINConnection. On ordinary segments it applies when the price is zero or
                    // negative; on negative-price segments only when the price is exactly zero.
                    if (!CommonMethods.IsNegativeValueExchange(Convert.ToInt32(objScrip.MapMarketSegmentId.ToString())))
                    {
                        if (Convert.ToDouble(strPrice) <= 0)
                            strPrice = MWProcess.GetBasePrice(Convert.ToInt32(strSelToken), objScrip.MapMarketSegmentId, strODINConnection);
                    }
                    else
                    {
                        if (Convert.ToDouble(strPrice) == 0)
                            strPrice = MWProcess.GetBasePrice(Convert.ToInt32(strSelToken), objScrip.MapMarketSegmentId, strODINConnection);
                    }
                }
                else  // Get Closing Price - if only MKTSEG = MKTSEG_OFS
                {
                    // OFS uses only the close of the underlying. With no touchline row the price
                    // stays "0", and no base-price fallback is tried.
                    if (dsTouchLineData != null && dsTouchLineData.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = dsTouchLineData.Tables[0].Rows[0];
                        strPrice = dr["nClose"].ToString() != "" ? dr["nClose"].ToString() : "0";
                    }
                }
            }
            catch (Exception Ex)
            {
                // Swallowed after logging, so the caller gets whatever price was set before the
                // failure rather than an exception.
                ErrorLog.WriteLog("GatewayManager", "GetPriceforMktOrder()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
            }

            return strPrice;

        }

        /// <summary>
        /// Moves a price by a protection amount given in hundredths of a percent and can clamp it
        /// to DPR limits. An empty strOrdType or "1" raises the price, "2" lowers it, and any other
        /// text leaves the result 0. For example "1000" with 150 gives 1015 for a buy and 985 for a
        /// sell. A bad price string is logged and yields "0"; a bad limit leaves the unclamped
        /// price.
        /// </summary>
        public static string GetPriceWithMktProtectionPert(string strPrice, double dMktProtectionPerct, string[] strarrDPR=null,string strOrdType="", bool IsNegativeExch = false)
        {
            double dPrice = 0;
            try
            {
                if (strOrdType == "") //this is for MO orders
                    dPrice = Convert.ToDouble(strPrice) * (1 + (dMktProtectionPerct / 10000));
                else if (strOrdType == "1") //buy order
                    dPrice = Convert.ToDouble(strPrice) * (1 + (dMktProtectionPerct/10000));
                else if (strOrdType == "2") //sell Order
                    dPrice = Convert.ToDouble(strPrice) * (1 - (dMktProtectionPerct / 10000));
                // Clamping needs the array and both slots set. Limits are compared directly with
                // the price, so they must be in the same units; GetPriceforMktOrder fills them as
                // locator-scaled integers, while its own price is unscaled.
                if (strarrDPR != null)
                {
                    if (strarrDPR[0] != null && strarrDPR[1]!=null)
                    {
                        double dLowerLimit = Convert.ToDouble(strarrDPR[0].Trim()); // negative values are allowed as well
                        double dUpperLimit = Convert.ToDouble(strarrDPR[1].Trim());

                        // On negative-price segments both limits always apply, so a lower limit of
                        // -150 raises a price of -200 to -150.
                        if (IsNegativeExch)
                        {
                            if (dPrice > dUpperLimit)
                                dPrice = dUpperLimit;
                            else if (dPrice < dLowerLimit)
                                dPrice = dLowerLimit;
                        }
                        else
                        {
                            // Elsewhere a limit of 0 or below is ignored. Limits "0" and "12000"
                            // cap the price at 12000 but set no floor.
                            if (dPrice > dUpperLimit && dUpperLimit > 0)
                                dPrice = dUpperLimit;
                            else if (dPrice < dLowerLimit && dLowerLimit > 0)
                                dPrice = dLowerLimit;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                ErrorLog.WriteLog("GatewayManager", "GetPriceWithMktProtectionPert()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
            }
            return dPrice.ToString();
        }

        //Public interface to the underlying process functions -
        //allows the gateway manager to be represented as least
        //amount of surface area to the rest of the application
        //Submits order to gateway
        internal static int SubmitOrderToGateway(IOrder order, string ocToken, string clientID, string userCode, string strOCConnection, string strOCMsmqPath, string strOdinFeedConnection, string MULTIOC, string strODINCon)
        {
            // Thin entry point that forwards all arguments unchanged and returns the queue status:
            // 0 when written, 1 when the write failed.
            return ProcessOrderEntryRequest(order, ocToken, clientID, userCode, strOCConnection, strOCMsmqPath, strOdinFeedConnection, MULTIOC, strODINCon);
        }

        /// <summary>
        /// Writes an already built cancellation string unchanged. The queue status is not returned,
        /// so callers see only exceptions raised before the write, such as a null string; those are
        /// logged and rethrown.
        /// </summary>
        public static void SubmitOrderForCancellation(string strCancelOrderstring, string strOCMsmqPath)
        {
            try
            {
                WriteRequestToQueue(strCancelOrderstring.ToString(), strOCMsmqPath);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "SubmitOrderForCancellation", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Same pass-through as SubmitOrderForCancellation, for an SOR log string; the queue status
        /// is likewise not returned.
        /// </summary>
        public static void SubmitSORLogDepth(string strSORLog, string strOCMsmqPath)
        {
            try
            {
                WriteRequestToQueue(strSORLog.ToString(), strOCMsmqPath);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "SubmitSORLogDepth", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        //Methods to convert strings to intergal representations used by gateway
        private static int GetOrderType(string orderType, string price, string strInstrumentName, string strProductType, string strMPMFFlag)
        {
            int intVal = 0;

            // | RL (Limit Order) | SL (SL Order)| CA (Call Away)|CB (Cover Order) |MO (Mkt. Order)| AM (AMO Order) |   
            switch (orderType)
            {
                case "RL": //LIMIT
                     //Future OCE
                    if (strInstrumentName == "AUCBI" || strInstrumentName == "AUCSO" || strInstrumentName == "AUCTBI" || strInstrumentName == "AUCTSO")
                    {
                        // The four AUC instrument names decide the code on their own, whatever the
                        // price or product type.
                        if (strInstrumentName == "AUCBI")
                            intVal = Convert.ToInt32(Constants.ORD_FUTURE_OCE);
                        else if (strInstrumentName == "AUCSO")
                            intVal = Convert.ToInt32(Constants.ORD_FUTURE_OCX);
                        else if (strInstrumentName == "AUCTBI")
                            intVal = Convert.ToInt32(Constants.ORD_FUTURE_SPREAD_OCE);
                        else if (strInstrumentName == "AUCTSO")
                            intVal = Convert.ToInt32(Constants.ORD_FUTURE_SPREAD_OCX);
                    }
                    else
                    {
                        // A zero price turns a limit order into a market order. MP-product orders
                        // with MPMF flag "1" also become market orders even when a price is given.
                        if (Convert.ToDouble(price) == 0)
                        {
                            intVal = Convert.ToInt32(Constants.ORD_MARKET);
                        }
                        else if ((strProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT || strProductType == "MP") && strMPMFFlag == "1")
                        {
                            intVal = Convert.ToInt32(Constants.ORD_MARKET);
                        }
                        else
                        {
                            intVal = Convert.ToInt32(Constants.ORD_LIMIT);
                        }
                    }
                    break;
                case "SL": //STOPLIMIT
                    // Stop orders follow the same rule: a zero price, or MP with flag "1", gives
                    // stop-market, and anything else gives stop-loss.
                    if (Convert.ToDouble(price) == 0)
                    {
                        intVal = Convert.ToInt32(Constants.ORD_STOP_MARKET);
                    }
                    else if ((strProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT || strProductType == "MP") && strMPMFFlag == "1")
                    {
                        intVal = Convert.ToInt32(Constants.ORD_STOP_MARKET);
                    }
                    else
                    {
                        intVal = Convert.ToInt32(Constants.ORD_STOP_LOSS);
                    }
                    break;
                case "CA": //CALLAWAYISSUE
                    intVal = Convert.ToInt32(Constants.ORD_CALLAWAYISSUE);
                    break;
                case "CB": //COVERORDER
                    intVal = Convert.ToInt32(Constants.ORD_COVERORDER);
                    break;
                default:
                    break;
            }
            return intVal;
        }

        /// <summary>
        /// Maps validity text to the code sent in tag 16. Several spellings share a code (FOK,
        /// FillOrKill and FILLORKILL), and EOSESS, EOTODY and EOSTLM reuse the DAY, GTD and GTC
        /// codes. Matching is case-sensitive, and unknown text returns 0.
        /// </summary>
        private static int GetValidityValue(string validity)
        {
            int intVal = 0;
            switch (validity)
            {
                //| DAY (Day) | IOC (Immediate or Cancel) | GTD (Good Till Date) | GTC (Good Till Cancel) |Good Till Time|EOS (End Of Session) | 

                case "DAY":
                    intVal = Convert.ToInt32(Constants.VAL_DAY);
                    break;
                case "IOC":
                    intVal = Convert.ToInt32(Constants.VAL_IMMDT_CANCEL);
                    break;
                case "GTD":
                    intVal = Convert.ToInt32(Constants.VAL_GOODTILL_DATE);
                    break;
                case "GTC":
                    intVal = Convert.ToInt32(Constants.VAL_GOODTILL_CNCEL);
                    break;
                case "EOSESS":
                    intVal = Convert.ToInt32(Constants.VAL_DAY);
                    break;
                case "EOTODY":
                    intVal = Convert.ToInt32(Constants.VAL_GOODTILL_DATE);
                    break;
                case "EOSTLM":
                    intVal = Convert.ToInt32(Constants.VAL_GOODTILL_CNCEL);
                    break;
                case "EOS":
                    intVal = Convert.ToInt32(Constants.VAL_END_OF_DAY);
                    break;
                case "FillOrKill":
                    intVal = Convert.ToInt32(Constants.VAL_FILL_OR_KILL);
                    break;
                case "FOK":
                    intVal = Convert.ToInt32(Constants.VAL_FILL_OR_KILL);
                    break;
                case "FILLORKILL":
                    intVal = Convert.ToInt32(Constants.VAL_FILL_OR_KILL);
                    break;
                case "AON":
                    intVal = Convert.ToInt32(Constants.VAL_ALL_OR_NONE);
                    break;
                case "GTW":
                    intVal = Convert.ToInt32(Constants.VAL_GOODTILL_TIME);
                    break;
                case "GTM":
                    intVal = Convert.ToInt32(Constants.VAL_GOODTILL_MARKET);
                    break;
                case "FAK":
                    intVal = Convert.ToInt32(Constants.VAL_FILL_AND_KILL);
                    break;
                // This one case takes its value from an order-type constant, not a validity
                // constant.
                case "AT BEST":
                    intVal = Convert.ToInt32(Constants.ORD_ATBEST);
                    break;
            }
            return intVal;
        }

        /// <summary>
        /// Turns product-type text into the short code sent in tag 368. The segment group is
        /// checked first, then segment-independent overrides that replace the segment result. For
        /// example, on segment 5 the AMO margin text becomes "AM" through the override, and text
        /// matching nothing on any segment stays empty.
        /// </summary>
        private static string GetProductTypeValue(string productType, int marketSegID)
        {
            string strProductTypeStatus = "";
            switch (marketSegID)
            {
                //| C (CashM) | AMO Margin |
                //| D (CashD) | AMO CarryForward |
                case 1: // NSXLT
                case 3: // NSXLT
                case 15: // NSXLT
                case 17: // NSXLT
                case 31: // NSXLT
                case Constants.I_DEBT_SEGMENT: // NSXLT
                    // Cash-style segments accept margin, delivery, MTF and periodic-trading texts,
                    // giving M, D, MF and PT.
                    if (productType == Constants.C_S_PRODUCTTYPE_MARGIN_TEXT)//Margin
                        strProductTypeStatus = "M";
                    else if (productType == Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT) //CarryForward
                        strProductTypeStatus = "D";
                    else if (productType == Constants.C_S_PRODUCTTYPE_MTF_TEXT) //MTF margin
                        strProductTypeStatus = "MF";
                    else if (productType == Constants.C_S_PRODUCTTYPE_PTST_TEXT) //PERIODIC Trading
                        strProductTypeStatus = "PT";
                    break;
                case 2: //NSXGT
                case 4:
                case 5:
                case 7:
                case 9:
                case 11:
                case 18:
                case Constants.I_MTFPLUS_FGEN_MARKETID:
                case Constants.I_MTFPLUS_EGEN_MARKETID:
                case 19:
                case 21:
                case 25:
                case 27: // NSXGT
                case 34: // NSXGT
                    // This second segment group recognises only intraday and carryforward texts,
                    // giving M and D; other texts stay empty unless an override below matches.
                    if (productType == Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT)//Intraday
                        strProductTypeStatus = "M";
                    else if (productType == Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT) //CarryForward
                        strProductTypeStatus = "D";
                    break;
                default:
                    break;
            }
            // These checks run for every segment and overwrite the switch result; OFS text is sent
            // as M.
            if (productType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                strProductTypeStatus = "MP";
            else if (productType == Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT || productType == Constants.C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT) //Window Pending-Margin
                strProductTypeStatus = "AM";
            else if (productType == Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT || productType == Constants.C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT) //Window Pending-Delivery
                strProductTypeStatus = "AD";
            else if (productType == Constants.C_S_PRODUCTTYPE_OFS_TEXT)
                strProductTypeStatus = "M";
            
            return strProductTypeStatus;
        }

        /// <summary>
        /// Returns the highest client order number stored for the user on the current date, using a
        /// stored procedure with the user code and a date string. A null scalar converts to 0; a
        /// DBNull scalar makes Convert.ToInt32 throw. Every error reaches the caller.
        /// </summary>
        public static int GetMaxClientOrderNo(string userCode, string strOCTranConnection)
        {
            int iMaxOrdNo=0;
           
            try
            {
                Database objDBBase = null;
                objDBBase = DatabaseFactory.CreateDatabase(strOCTranConnection, true);
               
                // The date text is the fourth entry of the current culture's standard date formats
                // for this moment, so the text sent changes with the thread culture.
                string strDate = Convert.ToString(System.DateTime.Now.GetDateTimeFormats()[3]);
                object objMaxOrderNo = objDBBase.ExecuteScalar("stp_GetMaxClientOrderNumberLanteTor", userCode, strDate);

                iMaxOrdNo = Convert.ToInt32(objMaxOrderNo);
            }
            catch 
            {
                // Rethrows unchanged. ProcessOrderEntryRequest turns this into an empty tag 10,
                // while the position-conversion methods let it escape to their callers.
                throw;
            }

            return iMaxOrdNo; 
        }
        
        //Sends Login request to Gateway
        internal static string SumitLoginRequestToGateway(string userId, string password, string newPassword, string groupId, string transReqId, string strClientIPAddr, int iProductMode, int intMsgCode, Boolean SSOEnabled,string ocToken="")
        {
            // Forwards to ProcessLoginRequest and returns the login string without sending it; the
            // caller chooses how to queue or post it.
            return ProcessLoginRequest(userId, password, newPassword, groupId, transReqId, strClientIPAddr, iProductMode, intMsgCode,SSOEnabled,ocToken);
        }

        //Processes loginn request to gateway
        private static string ProcessLoginRequest(string userId, string password, string newPassword, string groupId, string transReqId, string strClientIPAddr, int iProductMode, int intMsgCode,Boolean SSOEnabled, string ocToken ="")
        {
            // Builds the login string: message code in tag 64, user 67, password 68, optional new
            // password 69, fixed 51=4, request id 391, client address 395, group 396 and product
            // mode 400, plus 502 for SSO. Fields are separated by pipes, but unlike the logout
            // strings there is no leading or trailing pipe. A null newPassword throws on the
            // Length check.
            StringBuilder sbTranRequest = new StringBuilder();
            
                sbTranRequest.Append(64 + "=" + intMsgCode);
                sbTranRequest.Append(Convert.ToString("|"));

                //send token in request
                if (intMsgCode == 271)
                {
                    // Only message code 271 carries the session token, in tag 4 right after tag
                    // 64; other codes omit it.
                    sbTranRequest.Append("4" + "=" + ocToken + "|");
                }

                sbTranRequest.Append(67 + "=" + userId);
                sbTranRequest.Append(Convert.ToString("|"));
                sbTranRequest.Append(68 + "=" + password);
                sbTranRequest.Append(Convert.ToString("|"));

                //New password to be passed on login request - required when code 269 is sent to OC
                if (newPassword.Length > 0)
                {
                    sbTranRequest.Append(69 + "=" + newPassword);
                    sbTranRequest.Append(Convert.ToString("|"));
                }
                sbTranRequest.Append(51 + "=4");
                sbTranRequest.Append(Convert.ToString("|"));
                sbTranRequest.Append(391 + "=" + transReqId);
                sbTranRequest.Append(Convert.ToString("|"));
                sbTranRequest.Append(395 + "=" + strClientIPAddr);
                sbTranRequest.Append(Convert.ToString("|"));
                sbTranRequest.Append(396 + "=" + groupId);
                sbTranRequest.Append("|" + 400 + "=" + iProductMode.ToString());

                // Tag 502 is sent only when SSO is enabled. It is 0 when a new password is being
                // set; otherwise it is 1 if the second-level authentication setting is exactly
                // "ON", and 0 for any other value.
                if (SSOEnabled)
                {
                    int reqFlag=0;
                    if (newPassword != "")
                        reqFlag = 0;
                    else
                        reqFlag = ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS=="ON"? 1 : 0;

                    sbTranRequest.Append(Convert.ToString("|"));
                    sbTranRequest.Append(502 + "=" + reqFlag);
                }

            return sbTranRequest.ToString();
        }

        //Processes logout request to gateway
        internal static string ProcessLogoutRequest(string ocToken)
        {
            // Unlike the login string, the logout string starts and ends with a pipe: "|64=108|4="
            // followed by the token and "|". It is only returned, not queued.
            StringBuilder sbTranRequest = new StringBuilder();
            sbTranRequest.Append("|" + 64 + "=" + "108" + "|");
            sbTranRequest.Append(4 + "=" + ocToken + "|");

            return sbTranRequest.ToString();
        }

        /// <summary>
        /// Same logout string with tag 506 appended: 1 when the SSO logoff should be skipped and 0
        /// otherwise, because Convert.ToInt16 turns true into 1 and false into 0.
        /// </summary>
        internal static string ProcessLogoutRequest(string ocToken, bool bSkipLogoffToSSO)
        {
            StringBuilder sbTranRequest = new StringBuilder();
            sbTranRequest.Append("|" + 64 + "=" + "108" + "|");
            sbTranRequest.Append(4 + "=" + ocToken + "|");
            sbTranRequest.Append(506 + "=" + Convert.ToInt16(bSkipLogoffToSSO) + "|");
            return sbTranRequest.ToString();
        }

        /// <summary>
        /// Builds a force-logout string with fixed message code 257 and product mode 0. It
        /// identifies the user by credentials instead of a session token, and no trailing pipe
        /// follows tag 400.
        /// </summary>
        internal static string ProcessForceLogoutRequest(string userId, string password, string groupId, string strClientIPAddr, string transReqId)
        {
            StringBuilder sbTranRequest = new StringBuilder();
            sbTranRequest.Append(64 + "=" + 257);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(67 + "=" + userId);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(68 + "=" + password);
            sbTranRequest.Append(Convert.ToString("|"));

            sbTranRequest.Append(391 + "=" + transReqId);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(395 + "=" + strClientIPAddr);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(396 + "=" + groupId);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(400 + "=0");

            return sbTranRequest.ToString();
        }

        //Writes the request to queue of instance passed
        internal static int WriteRequestToQueue(string request, string msmqPath)
        {

            // Returns 0 when the request was sent and 1 on any failure; no exception ever leaves
            // this method. CommonMethods.IsRestCall on the destination string picks the transport:
            // the REST gateway, or otherwise a message-queue path.
            int intStatus = 0;
            try
            {
                string strOCJSONRequest = string.Empty;
                Dictionary<string, string> DicOCRestResponse = new Dictionary<string, string>();

                bool bRestCall = CommonMethods.IsRestCall(msmqPath);
                if (bRestCall)
                {
                    // A REST send fails when no decodable reply came back, or when the decoded
                    // reply carries the error message type. The reply dictionary is only checked
                    // here and not returned; WriteRequestToQueueforLoginLogout is the variant that
                    // hands it back.
                    bool bRes = SendRequesToOCRestAPI(msmqPath, request, out strOCJSONRequest);

                    DicOCRestResponse = CommonMethods.FormatOCRestResponse(strOCJSONRequest);
                    if(DicOCRestResponse.ContainsKey(Constants.TAG_MSG_TYPE.ToString()))
                    {
                     string strMsgCode=  CommonMethods.FindDictionaryVal(DicOCRestResponse, Constants.TAG_MSG_TYPE.ToString());
                    if(strMsgCode == Constants.C_MSG_ERROR_RES.ToString())
                        {
                            bRes = false;
                            ErrorLog.WriteLog("GatewayManager", "WriteRequestToQueueforLoginLogout", "OC Rest API Order ERROR : " + strOCJSONRequest);
                        }
                    }

                    if (bRes)
                        intStatus = 0;
                    else
                        intStatus = 1;
                }
                else
                {
                    byte[] buffer = new byte[request.Length];
                    // ASCII encoding replaces each non-ASCII character with '?', while the
                    // login/logout writer below uses UTF-8.
                    buffer = System.Text.Encoding.ASCII.GetBytes(request);
                    // A new queue writer is created for every request, using the path the caller
                    // passed.
                    OrdrEQueuewriter objwritemsmq = new OrdrEQueuewriter(msmqPath, MessageFormat.Binary, 0);

                    // When the compression setting is "ON", the queue receives the bytes produced
                    // by CompressionObject instead of the plain ASCII bytes.
                    if (ConfigManager.MSMQ_COMPRESSION_ENABLED == "ON")
                    {
                        byte[] ServerMainMessageCompressed = new byte[buffer.Length];
                        ServerMainMessageCompressed = CompressionObject.GetDataToSend(buffer);
                        objwritemsmq.WriteMessage(ServerMainMessageCompressed);
                    }
                    else
                    {
                        objwritemsmq.WriteMessage(buffer);
                    }
                    intStatus = 0;
                }
            }
            catch (Exception ex)
            {
                // REST and queue errors both end here: logged, then reported as status 1, so
                // callers such as ProcessOrderEntryRequest never see the exception.
                ErrorLog.WriteLog("GatewayManager", "WriteRequestToQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                intStatus = 1;
            }
            return intStatus;
        }

        /// <summary>
        /// Sends a login or logout string like WriteRequestToQueue, with two differences: the REST
        /// reply comes back through DicOCRestResponse, and queue messages are UTF-8 with a priority
        /// label. The out dictionary is always assigned. It stays empty on the queue path, or when
        /// an exception occurs before the reply is parsed. Returns 0 on success and 1 on failure.
        /// </summary>
        internal static int WriteRequestToQueueforLoginLogout(string request, string msmqPath, out Dictionary<string, string> DicOCRestResponse)
        {
            string strOCJSONRequest = string.Empty;
            Dictionary<string, string> DicOCRestRes = new Dictionary<string, string>();
            int intStatus = 0;
            try
            {
                bool bRestCall = CommonMethods.IsRestCall(msmqPath);
                if (bRestCall)
                {
                   bool bRes = SendRequesToOCRestAPI(msmqPath, request, out strOCJSONRequest);

                    DicOCRestRes = CommonMethods.FormatOCRestResponse(strOCJSONRequest);
                    if (DicOCRestRes.ContainsKey(Constants.TAG_MSG_TYPE.ToString()))
                    {
                        string strMsgCode = CommonMethods.FindDictionaryVal(DicOCRestRes, Constants.TAG_MSG_TYPE.ToString());
                        if (strMsgCode == Constants.C_MSG_ERROR_RES.ToString())
                        {
                            bRes = false;
                            ErrorLog.WriteLog("GatewayManager", "WriteRequestToQueueforLoginLogout", "OC Rest API Login ERROR : " + strOCJSONRequest);
                        }
                    }

                    if (bRes)
                        intStatus = 0;
                    else
                        intStatus = 1;
                }
                else
                {
                    // The label defaults to LOGIN and becomes LOGOUT only when the message type
                    // tag holds the logout or log-off-all-sessions code. If reading the string
                    // fails, the error is ignored and the label stays LOGIN.
                    string strMsgID = "LOGIN";
                    try
                    {
                        string[] parts = request.Split("|".ToCharArray());

                        string strMsgCode = CommonMethods.FindValue(parts, Constants.TAG_MSG_TYPE.ToString());
                        if (strMsgCode == Constants.C_MSG_USER_LOGOUT_REQ.ToString() || strMsgCode == Constants.C_MSG_LOGOFF_ALL_SESSION.ToString())
                            strMsgID = "LOGOUT";

                    }
                    catch
                    {
                    }
                    byte[] buffer = new byte[request.Length];
                    buffer = System.Text.Encoding.UTF8.GetBytes(request);


                    // Logging before and after the write happens only when the MSMQLogEnabled app
                    // setting is exactly "ON".
                    if (System.Configuration.ConfigurationManager.AppSettings["MSMQLogEnabled"] == "ON")
                        ErrorLog.WriteLog("GatewayManager", "WriteRequestToQueueforLoginLogout", "About to Write in " + msmqPath);

                    OrdrEQueuewriter objwritemsmq = new OrdrEQueuewriter(msmqPath, MessageFormat.Binary, 0);
                    //changes for message priority
                    if (ConfigManager.MSMQ_COMPRESSION_ENABLED == "ON")
                    {
                        byte[] ServerMainMessageCompressed = new byte[buffer.Length];
                        ServerMainMessageCompressed = CompressionObject.GetDataToSend(buffer);
                        objwritemsmq.WriteMessageWithPriority(ServerMainMessageCompressed, strMsgID);
                    }
                    else
                    {
                        objwritemsmq.WriteMessageWithPriority(buffer, strMsgID);
                    }
                    intStatus = 0;
                    if (System.Configuration.ConfigurationManager.AppSettings["MSMQLogEnabled"] == "ON")
                        ErrorLog.WriteLog("GatewayManager", "WriteRequestToQueueforLoginLogout", "Data Write in Queue --> " + strMsgID + " status of write " + intStatus);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "WriteRequestToQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                intStatus = 1;
            }
            // Assigned after the try so the out parameter is set on every path, including failures
            // caught above.
            DicOCRestResponse = DicOCRestRes;
            return intStatus;
        }

        //Prosses Best Five Response.
        public static string ProcessBestFiveResponse(DataSet dsBestFiveData)
        {
            // Builds the best-five response from the first row of the first table as one tag=value
            // string. Order: header tags, price statistics, five buy levels, five sell levels,
            // decimal locator, and the trade execution range last with no trailing pipe. Returns
            // an empty string when the table has no rows. A null DataSet, a missing column or
            // non-numeric time or close text throws and is rethrown.
            double dLastUpdateDateTime = 0;
            double dLastTradedDateTime = 0;

            double dPercChange = 0;

            string strPercChange = string.Empty;

            StringBuilder sBResponse = new StringBuilder();
            try
            {
                //Filter into string builder the data needed by front end in specified format.
                if ((dsBestFiveData.Tables[0] != null) && dsBestFiveData.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = dsBestFiveData.Tables[0].Rows[0];


                    AppendB5GeneralData(sBResponse, Constants.TAG_VERSION.ToString(), Constants.C_CONFIRMATION_PROTOCOL_VERSION.ToString());
                    AppendB5GeneralData(sBResponse, Constants.TAG_MSG_TYPE.ToString(), Constants.C_MSG_BESTFIVE_RES.ToString());
                    // The sequence number tag is sent empty. Creation time is local time in
                    // "dd-MMM-yyyy HHmmss" form, which uses a 24-hour clock.
                    AppendB5GeneralData(sBResponse, Constants.TAG_MESSAGE_SEQ_NO.ToString(), "");
                    AppendB5GeneralData(sBResponse, Constants.TAG_MSG_CREATION_TIME.ToString(), DateTime.Now.ToString("dd-MMM-yyyy HHmmss"));

                    //Required by apps to display market watch data
                    int marketId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dr["nMarketSegmentId"].ToString().Trim()));

                    AppendB5GeneralData(sBResponse, Constants.TAG_MARKET_SEGMENT_ID.ToString(), marketId.ToString());

                    dLastUpdateDateTime = Convert.ToDouble(dr["nLastUpdateTime"].ToString().Trim());
                    dLastTradedDateTime = Convert.ToDouble(dr["nLastTradedTime"].ToString().Trim());

                    AppendB5GeneralData(sBResponse, Constants.TAG_LUT.ToString(), CommonMethods.ConvertToDate(dLastUpdateDateTime, "yyyy-MM-dd HHmmss"));
                    AppendB5GeneralData(sBResponse, Constants.TAG_SCRIP_CODE.ToString(), dr["nToken"].ToString().Trim());

                    AppendB5GeneralData(sBResponse, Constants.TAG_VOLUME.ToString(), dr["nTotalQuantityTraded"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_LTP.ToString(), dr["nLastTradedPrice"].ToString().Trim());

                    // Percent change is (LTP - close) / close * 100 when close is non-zero and LTP
                    // is present; LTP 10500 and close 10000 give 5, sent as "+5.00". Otherwise it
                    // is 0, except on negative-price segments, where a negative close with an LTP
                    // present is still turned into a percentage.
                    if (Convert.ToDouble(dr["nClose"].ToString()) != 0 
                        && Convert.ToString(dr["nLastTradedPrice"]) != "")
                    {
                        dPercChange = (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) - Convert.ToDouble(dr["nClose"].ToString())) / Convert.ToDouble(dr["nClose"].ToString()) * 100;
                    }
                    else
                    {
                        bool IsNegativeExch = CommonMethods.IsNegativeValueExchange(marketId);
                        if (IsNegativeExch)
                        {
                            if (Convert.ToDouble(dr["nClose"].ToString()) < 0 && Convert.ToString(dr["nLastTradedPrice"]) != "")
                            {
                                dPercChange = (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) - Convert.ToDouble(dr["nClose"].ToString())) / Convert.ToDouble(dr["nClose"].ToString()) * 100;
                            }
                        }
                        else
                        {
                            dPercChange = 0;
                        }
                    }

                    // A plus sign is added whenever the default text of the value contains no
                    // minus. So 0 is sent as "+0.00", and a tiny negative such as -0.001 is sent
                    // as "-0.00".
                    if (dPercChange.ToString().IndexOf("-") == -1)
                    {
                        strPercChange = "+" + dPercChange.ToString("0.00");
                    }
                    else
                    {
                        strPercChange = dPercChange.ToString("0.00");
                    }


                    AppendB5GeneralData(sBResponse, Constants.TAG_CHG_FROM_PREV.ToString(), strPercChange);
                    AppendB5GeneralData(sBResponse, Constants.TAG_LTQ.ToString(), dr["nLastTradedQuantity"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_LTT.ToString(), CommonMethods.ConvertToDate(dLastTradedDateTime, "yyyy-MM-dd HHmmss"));
                    AppendB5GeneralData(sBResponse, Constants.TAG_ATP.ToString(), dr["nAvgTradedPrice"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_TOTBUYQTY.ToString(), dr["nTotalBuyQuantity"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_TOTSELLQTY.ToString(), dr["nTotalSellQuantity"].ToString().Trim());

                    AppendB5GeneralData(sBResponse, Constants.TAG_CLOSEPR.ToString(), dr["nClose"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_OPENPR.ToString(), dr["nOpen"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_HIGHPR.ToString(), dr["nHigh"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_LOWPR.ToString(), dr["nLow"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_OPENINTEREST.ToString(), dr["nOpenInterest"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_DPR.ToString(), dr["pDPR"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_LIFEHIGH.ToString(), dr["nLifeTimeHigh"].ToString().Trim());
                    AppendB5GeneralData(sBResponse, Constants.TAG_LIFELOW.ToString(), dr["nLifeTimeLow"].ToString().Trim());

                    // The depth levels receive the mapped form of the segment id for their
                    // negative-price check, while the percent-change check above used the normal
                    // form.
                    string marketSegId = CommonMethods.ConvertToMappedSegmentId(marketId.ToString());

                    //Buy side
                    AppendB5GeneralData(sBResponse, Constants.TAG_BUYORSELL.ToString(), 1.ToString());
                    // A side marker of 1 is followed by five buy levels, then a marker of 2 by
                    // five sell levels. Each level is quantity, price and an empty tag 37, with
                    // column names built from the level number 1 to 5.
                    for (int i = 1; i <= 5; i++)
                    {
                        AppendB5BuySellData(sBResponse, dr["nBestFiveBuyQuantity" + i + ""].ToString().Trim(), dr["nBestFiveBuyPrice" + i + ""].ToString().Trim(), marketSegId,
                            dr["nTotalQuantityTraded"].ToString().Trim());
                    }

                    //Sell side
                    AppendB5GeneralData(sBResponse, Constants.TAG_BUYORSELL.ToString(), 2.ToString());
                    for (int i = 1; i <= 5; i++)
                    {
                        AppendB5BuySellData(sBResponse, dr["nBestFiveSellQuantity" + i + ""].ToString().Trim(), dr["nBestFiveSellPrice" + i + ""].ToString().Trim(), marketSegId,
                            dr["nTotalQuantityTraded"].ToString().Trim());
                    }

                    AppendB5GeneralData(sBResponse, C_V_TAG_B5LASTBUTONEPACKET, string.Empty);
                    sBResponse.Append(Constants.TAG_DECIMAL_LOCATOR.ToString()).Append("=").Append(dr["nDecimalLocator"].ToString().Trim()).Append(Constants.VS_PIPE);

                    // A table without a pTER column gives an empty range text, which
                    // CommonMethods.ParseTER then formats for the segment.
                    string strTER = dsBestFiveData.Tables[0].Columns.Contains("pTER") ? Convert.ToString(dr["pTER"]) : string.Empty;
                    strTER = CommonMethods.ParseTER(marketId, strTER);
                    sBResponse.Append(Constants.TAG_TRADE_EXEC_RANGE.ToString()).Append("=").Append(strTER);
                }

                return sBResponse.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        //Process MktWatch Response
        public static string ProcessMktWatchResponse(DataSet dsMktWatch,string strModule)
        {
            // Turns every row of the first table into one record and joins the records with "#",
            // including after the last one. For modules other than "NP", a record is a full tagged
            // string wrapped by GetCompleteResponse. For "NP" it is the bare text
            // LTP|segment|token|close|decimal locator. A null DataSet gives an empty string.
            StringBuilder sBResponse = new StringBuilder();

            if (dsMktWatch != null)
            {
                var mktDataTable = dsMktWatch.Tables[0];
                var mktDataRows = mktDataTable.Rows;

                double dPercChange = 0;
                double dPriceChange = 0;
                string strDecimalLocator = string.Empty;
                string strDRTemplate = "0.00";
                string strPercChange = string.Empty;
                string strPriceChange = string.Empty;

                foreach (DataRow dr in mktDataRows)
                {
                    // The decimal locator picks the net-change format: 10000 or 10000000 give four
                    // decimals, 1000 gives three, anything else two. An empty locator is treated
                    // as 100, for both the format and the division below.
                    strDecimalLocator = dr["nDecimalLocator"].ToString();
                    if(strDecimalLocator.Trim() == "")
                    {
                        strDecimalLocator = "100";
                    }
                    if (strDecimalLocator.Trim() == "10000" || strDecimalLocator.Trim() == "10000000")
                    {
                        strDRTemplate = "0.0000";
                    }
                    else if (strDecimalLocator.Trim() == "1000")
                    {
                        strDRTemplate = "0.000";
                    }
                    else
                    {
                        strDRTemplate = "0.00";
                    }

                    StringBuilder sbRes = new StringBuilder();
                    if (strModule != "NP")
                    {
                        // The mapped segment id is converted to the client's normal id, which also
                        // drives both negative-price checks in this record.
                        int mktSegId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dr["nMarketSegmentId"]));
                        sbRes.Append(Constants.TAG_MARKET_SEGMENT_ID).Append("=").Append(mktSegId).Append("|");
                        string LastTradedDT = dr["nLastUpdateTime"].ToString();
                        string LastTradedTime = dr["nLastTradedTime"].ToString();

                        if (!string.IsNullOrEmpty(LastTradedTime.Trim()))
                            sbRes.Append(Constants.TAG_LTT.ToString()).Append("=").Append(CommonMethods.ConvertToDate(Convert.ToDouble(LastTradedTime), "yyyy-MM-dd HHmmss")).Append("|");
                        else
                            sbRes.Append(Constants.TAG_LTT.ToString()).Append("=").Append("").Append("|");
                            // Token, volume and LTP are copied as raw row text without scaling.
                            sbRes.Append(Constants.TAG_SCRIP_CODE.ToString()).Append("=").Append(dr["nToken"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_VOLUME.ToString()).Append("=").Append(dr["nTotalQuantityTraded"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_LTP.ToString()).Append("=").Append(dr["nLastTradedPrice"].ToString()).Append("|");
                        

                        dPercChange = 0;

                        // Percent change compares LTP with close, or open with close when nothing
                        // has traded (LTP 0, or LTP at or below 0 on negative-price segments). A
                        // zero close always gives 0. For example LTP 10250 and close 10000 give
                        // 2.5, sent as "+2.50".
                        bool IsNegativeExch = CommonMethods.IsNegativeValueExchange(mktSegId);
                        if (IsNegativeExch)
                        {
                            if (Convert.ToDouble(dr["nLastTradedPrice"]) <= 0)
                            {
                                if (Convert.ToDouble(dr["nClose"].ToString()) != 0)
                                    dPercChange = (Convert.ToDouble(dr["nOpen"].ToString()) - Convert.ToDouble(dr["nClose"].ToString())) / Convert.ToDouble(dr["nClose"].ToString()) * 100;
                                else
                                    dPercChange = 0;
                            }
                            else
                            {
                                if (Convert.ToDouble(dr["nClose"].ToString()) != 0)
                                    dPercChange = (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) - Convert.ToDouble(dr["nClose"].ToString())) / Convert.ToDouble(dr["nClose"].ToString()) * 100;
                                else
                                    dPercChange = 0;
                            }
                        }
                        else
                        {
                            if (Convert.ToDouble(dr["nLastTradedPrice"]) == 0)
                            {
                                if ((Convert.ToDouble(dr["nClose"].ToString())) != 0)
                                    dPercChange = (Convert.ToDouble(dr["nOpen"].ToString()) - Convert.ToDouble(dr["nClose"].ToString())) / Convert.ToDouble(dr["nClose"].ToString()) * 100;
                                else
                                    dPercChange = 0;
                            }
                            else
                            {
                                if ((Convert.ToDouble(dr["nClose"].ToString())) != 0)
                                    dPercChange = (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) - Convert.ToDouble(dr["nClose"].ToString())) / Convert.ToDouble(dr["nClose"].ToString()) * 100;
                                else
                                    dPercChange = 0;
                            }
                        }

                        // Only strictly positive values get a plus sign here, so 0 is sent as
                        // "0.00", unlike the best-five response's "+0.00".
                        if (dPercChange > 0)
                        {
                            strPercChange = "+" + dPercChange.ToString("0.00");
                        }
                        else
                        {
                            strPercChange = dPercChange.ToString("0.00");
                        }

                        // Net change is (LTP - close) divided by the decimal locator and formatted
                        // with the chosen template. LTP 10250, close 10000 and locator 100 give
                        // "+2.50". It is left empty when LTP is 0 or below on ordinary segments,
                        // and when LTP is above 0 on negative-price segments.
                        IsNegativeExch = CommonMethods.IsNegativeValueExchange(mktSegId);
                        if (IsNegativeExch)
                        {
                            if (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) <= 0)
                            {
                                dPriceChange = (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) - Convert.ToDouble(dr["nClose"].ToString()));
                                dPriceChange = dPriceChange / Convert.ToDouble(strDecimalLocator);
                                // On negative-price segments the minus sign is written by hand in
                                // front of the absolute value, so a change of exactly 0 comes out
                                // as "-0.00".
                                if (dPriceChange <= 0)
                                    strPriceChange = "-" + Math.Abs(dPriceChange).ToString(strDRTemplate);
                                else
                                    strPriceChange = dPriceChange.ToString(strDRTemplate);
                            }
                            else
                                strPriceChange = string.Empty;
                        }
                        else
                        {
                            if (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) > 0)
                            {
                                dPriceChange = (Convert.ToDouble(dr["nLastTradedPrice"].ToString()) - Convert.ToDouble(dr["nClose"].ToString()));
                                dPriceChange = dPriceChange / Convert.ToDouble(strDecimalLocator);
                                if (dPriceChange > 0)
                                    strPriceChange = "+" + dPriceChange.ToString(strDRTemplate);
                                else
                                    strPriceChange = dPriceChange.ToString(strDRTemplate);
                            }
                            else
                                strPriceChange = string.Empty;
                        }


                        sbRes.Append(Constants.TAG_CHG_FROM_PREV.ToString()).Append("=").Append(strPercChange).Append("|");
                        sbRes.Append(Constants.TAG_LTQ.ToString()).Append("=").Append(dr["nLastTradedQuantity"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_ATP.ToString()).Append("=").Append(dr["nAvgTradedPrice"].ToString()).Append("|");
                        if (!string.IsNullOrEmpty(LastTradedDT.Trim()))
                            sbRes.Append(Constants.TAG_LUT.ToString()).Append("=").Append(CommonMethods.ConvertToDate(Convert.ToDouble(LastTradedDT), "yyyy-MM-dd HHmmss")).Append("|");
                        else
                            sbRes.Append(Constants.TAG_LUT.ToString()).Append("=").Append("").Append("|");
                        // A market-watch record carries only the first depth level on each side.
                        sbRes.Append(Constants.TAG_BUYQTY.ToString()).Append("=").Append(dr["nBestFiveBuyQuantity1"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_BUYPRICE.ToString()).Append("=").Append(dr["nBestFiveBuyPrice1"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_SELLQTY.ToString()).Append("=").Append(dr["nBestFiveSellQuantity1"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_SELLPRICE.ToString()).Append("=").Append(dr["nBestFiveSellPrice1"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_TOTBUYQTY.ToString()).Append("=").Append(dr["nTotalBuyQuantity"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_TOTSELLQTY.ToString()).Append("=").Append(dr["nTotalSellQuantity"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_CLOSEPR.ToString()).Append("=").Append(dr["nClose"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_OPENPR.ToString()).Append("=").Append(dr["nOpen"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_HIGHPR.ToString()).Append("=").Append(dr["nHigh"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_LOWPR.ToString()).Append("=").Append(dr["nLow"].ToString()).Append("|");
                        // Open interest is always sent empty in this response, although the
                        // best-five response fills it from the row.
                        sbRes.Append(Constants.TAG_OPENINTEREST.ToString()).Append("=").Append("").Append("|");
                        sbRes.Append(Constants.TAG_LIFEHIGH.ToString()).Append("=").Append(dr["nLifeTimeHigh"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_LIFELOW.ToString()).Append("=").Append(dr["nLifeTimeLow"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_NETCHANGEINRS.ToString()).Append("=").Append(strPriceChange).Append("|");
                        sbRes.Append(Constants.TAG_ATP.ToString()).Append("=").Append(dr["nAvgTradedPrice"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_DPR.ToString()).Append("=").Append(dr["pDPR"].ToString()).Append("|");
                        sbRes.Append(Constants.TAG_DECIMAL_LOCATOR.ToString()).Append("=").Append(dr["nDecimalLocator"].ToString()).Append("|");

                        // A table without a pTER column gives an empty range text before ParseTER
                        // formats it for the segment.
                        string strTER = mktDataTable.Columns.Contains("pTER") ? Convert.ToString(dr["pTER"]) : string.Empty;
                        strTER = CommonMethods.ParseTER(mktSegId, strTER);
                        sbRes.Append(Constants.TAG_TRADE_EXEC_RANGE.ToString()).Append("=").Append(strTER);
                        // Replaces the whole builder content with its wrapped form, so each record
                        // carries its own header and length value.
                        sbRes.Replace(sbRes.ToString(), GetCompleteResponse(Constants.C_MSG_MKT_WATCH_RES, sbRes.ToString()));
                    }
                    else
                    {

                        // NP records are not wrapped and carry no tags. The segment id is still
                        // converted to the normal id, as in full records.
                        sbRes.Append(dr["nLastTradedPrice"].ToString()).Append("|").
                            Append(CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dr["nMarketSegmentId"].ToString()))).Append("|").
                            Append(dr["nToken"].ToString()).Append("|").
                            Append(dr["nClose"].ToString()).Append("|").
                            Append(dr["nDecimalLocator"].ToString());
                    }

                    // Every record, in either format, is followed by "#".
                    sBResponse.Append(sbRes.ToString()).Append("#");
                }
            }
            return sBResponse.ToString();
        }


        /// <summary>
        /// Produces the same market-watch fields as ProcessMktWatchResponse, but as rows of a new
        /// table of string columns inside a new DataSet, one output row per input row, each stamped
        /// with local MsgTime. A null input returns a DataSet holding one table with no columns.
        /// For "NP" only LTP, segment (kept as read, not converted), token, close and decimal
        /// locator are filled, and the other columns stay DBNull.
        /// </summary>
        public static DataSet ProcessMktWatchResponseForAngular(DataSet dsMktWatch, string strModule)
        {
            StringBuilder sBResponse = new StringBuilder();

            DataTable resultTable = new DataTable();
            if (dsMktWatch != null)
            {
                DataTable mktDataTable = dsMktWatch.Tables[0];
                DataRowCollection mktDataRows = mktDataTable.Rows;
                double dPercChange = 0;
                double dPriceChange = 0;
                string strDecimalLocator = string.Empty;
                string strDRTemplate = "0.00";
                string strPercChange = string.Empty;
                string strPriceChange = string.Empty;
                resultTable.Columns.Add("MktSegId", typeof(string));
                resultTable.Columns.Add("LTT", typeof(string));
                resultTable.Columns.Add("ScripToken", typeof(string));
                resultTable.Columns.Add("Volume", typeof(string));
                resultTable.Columns.Add("LTP", typeof(string));
                resultTable.Columns.Add("NetchangeFromPrevClose", typeof(string));
                resultTable.Columns.Add("LTQ", typeof(string));
                resultTable.Columns.Add("ATP", typeof(string));
                resultTable.Columns.Add("LUT", typeof(string));
                resultTable.Columns.Add("BuyQty", typeof(string));
                resultTable.Columns.Add("BuyPrice", typeof(string));
                resultTable.Columns.Add("SellQty", typeof(string));
                resultTable.Columns.Add("SellPrice", typeof(string));
                resultTable.Columns.Add("TOTBuyQty", typeof(string));
                resultTable.Columns.Add("TOTSellQty", typeof(string));
                resultTable.Columns.Add("ClosePrice", typeof(string));
                resultTable.Columns.Add("OpenPrice", typeof(string));
                resultTable.Columns.Add("HighPrice", typeof(string));
                resultTable.Columns.Add("LowPrice", typeof(string));
                resultTable.Columns.Add("OpenInterest", typeof(string));
                resultTable.Columns.Add("LifeTimeHigh", typeof(string));
                resultTable.Columns.Add("LifeTimeLow", typeof(string));
                resultTable.Columns.Add("NetChangeinRs", typeof(string));
                resultTable.Columns.Add("DPR", typeof(string));
                resultTable.Columns.Add("DecimalLocator", typeof(string));
                resultTable.Columns.Add("TradeExecutiongRange", typeof(string));
                resultTable.Columns.Add("MsgTime", typeof(string));
                for (int k = 0; k < dsMktWatch.Tables[0].Rows.Count; k++)
                {
                    // Each input row produces exactly one output row, added to resultTable in
                    // input order.
                    DataRow resultRow = resultTable.NewRow();
                    {

                        strDecimalLocator = dsMktWatch.Tables[0].Rows[k]["nDecimalLocator"].ToString();
                        if (strDecimalLocator.Trim() == "")
                        {
                            strDecimalLocator = "100";
                        }
                        if (strDecimalLocator.Trim() == "10000" || strDecimalLocator.Trim() == "10000000")
                        {
                            strDRTemplate = "0.0000";
                        }
                        else if (strDecimalLocator.Trim() == "1000")
                        {
                            strDRTemplate = "0.000";
                        }
                        else
                        {
                            strDRTemplate = "0.00";
                        }

                        StringBuilder sbRes = new StringBuilder();
                        if (strModule != "NP")
                        {
                            // Unlike the NP branch, the segment id here is converted from the
                            // mapped form to the normal form.
                            int mktSegId = CommonMethods.ConvertFromMappedSegmentIdToNormal(Convert.ToInt32(dsMktWatch.Tables[0].Rows[k]["nMarketSegmentId"]));
                            resultRow["MktSegId"] = mktSegId;
                            string LastTradedDT = dsMktWatch.Tables[0].Rows[k]["nLastUpdateTime"].ToString();
                            string LastTradedTime = dsMktWatch.Tables[0].Rows[k]["nLastTradedTime"].ToString();
                            if (!string.IsNullOrEmpty(LastTradedTime.Trim()))
                                resultRow["LTT"] = CommonMethods.ConvertToDate(Convert.ToDouble(LastTradedTime), "yyyy-MM-dd HHmmss");
                            else
                                resultRow["LTT"] = "";

                            resultRow["ScripToken"] = dsMktWatch.Tables[0].Rows[k]["nToken"].ToString();
                            resultRow["Volume"] = dsMktWatch.Tables[0].Rows[k]["nTotalQuantityTraded"].ToString();
                            resultRow["LTP"] = dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString();


                            dPercChange = 0;

                            // On negative-price segments these rules differ from the string
                            // version: the percentage is computed only when close is 0 or below,
                            // and is 0 for a positive close. On ordinary segments the rules are
                            // the same as the string version.
                            bool IsNegativeExch = CommonMethods.IsNegativeValueExchange(mktSegId);
                            if (IsNegativeExch)
                            {
                                if (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"]) <= 0)
                                {
                                    if (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()) <= 0)
                                        dPercChange = (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nOpen"].ToString()) - Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString())) / Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()) * 100;
                                    else
                                        dPercChange = 0;
                                }
                                else
                                {
                                    if (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()) <= 0)
                                        dPercChange = (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString()) - Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString())) / Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()) * 100;
                                    else
                                        dPercChange = 0;
                                }
                            }
                            else
                            {
                                if (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"]) == 0)
                                {
                                    if ((Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString())) != 0)
                                        dPercChange = (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nOpen"].ToString()) - Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString())) / Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()) * 100;
                                    else
                                        dPercChange = 0;
                                }
                                else
                                {
                                    if ((Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString())) != 0)
                                        dPercChange = (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString()) - Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString())) / Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()) * 100;
                                    else
                                        dPercChange = 0;
                                }
                            }

                            if (dPercChange > 0)
                            {
                                strPercChange = "+" + dPercChange.ToString("0.00");
                            }
                            else
                            {
                                strPercChange = dPercChange.ToString("0.00");
                            }

                            IsNegativeExch = CommonMethods.IsNegativeValueExchange(mktSegId);
                            if (IsNegativeExch)
                            {
                                if (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString()) <= 0)
                                {
                                    dPriceChange = (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString()) - Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()));
                                    dPriceChange = dPriceChange / Convert.ToDouble(strDecimalLocator);
                                    // Here only values below 0 get the hand-written minus, so a
                                    // change of exactly 0 on a negative-price segment is written
                                    // as "0.00", not "-0.00" as in the string version.
                                    if (dPriceChange < 0)
                                        strPriceChange = "-" + Math.Abs(dPriceChange).ToString(strDRTemplate);
                                    else
                                        strPriceChange = dPriceChange.ToString(strDRTemplate);
                                }
                                else
                                    strPriceChange = string.Empty;
                            }
                            else
                            {
                                if (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString()) > 0)
                                {
                                    dPriceChange = (Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString()) - Convert.ToDouble(dsMktWatch.Tables[0].Rows[k]["nClose"].ToString()));
                                    dPriceChange = dPriceChange / Convert.ToDouble(strDecimalLocator);
                                    if (dPriceChange > 0)
                                        strPriceChange = "+" + dPriceChange.ToString(strDRTemplate);
                                    else
                                        strPriceChange = dPriceChange.ToString(strDRTemplate);
                                }
                                else
                                    strPriceChange = string.Empty;
                            }


                            resultRow["NetchangeFromPrevClose"] = strPercChange;
                            resultRow["LTQ"] = dsMktWatch.Tables[0].Rows[k]["nLastTradedQuantity"].ToString();
                            resultRow["ATP"] = dsMktWatch.Tables[0].Rows[k]["nAvgTradedPrice"].ToString();

                            if (!string.IsNullOrEmpty(LastTradedDT.Trim()))
                                resultRow["LUT"] = CommonMethods.ConvertToDate(Convert.ToDouble(LastTradedDT), "yyyy-MM-dd HHmmss");
                            else
                                resultRow["LUT"] = "";

                            resultRow["BuyQty"] = dsMktWatch.Tables[0].Rows[k]["nBestFiveBuyQuantity1"].ToString();
                            resultRow["BuyPrice"] = dsMktWatch.Tables[0].Rows[k]["nBestFiveBuyPrice1"].ToString();
                            resultRow["SellQty"] = dsMktWatch.Tables[0].Rows[k]["nBestFiveSellQuantity1"].ToString();
                            resultRow["SellPrice"] = dsMktWatch.Tables[0].Rows[k]["nBestFiveSellPrice1"].ToString();
                            resultRow["TOTBuyQty"] = dsMktWatch.Tables[0].Rows[k]["nTotalBuyQuantity"].ToString();
                            resultRow["TOTSellQty"] = dsMktWatch.Tables[0].Rows[k]["nTotalSellQuantity"].ToString();
                            resultRow["ClosePrice"] = dsMktWatch.Tables[0].Rows[k]["nClose"].ToString();
                            resultRow["OpenPrice"] = dsMktWatch.Tables[0].Rows[k]["nOpen"].ToString();
                            resultRow["HighPrice"] = dsMktWatch.Tables[0].Rows[k]["nHigh"].ToString();
                            resultRow["LowPrice"] = dsMktWatch.Tables[0].Rows[k]["nLow"].ToString();
                            // Open interest is left empty, as in the string response.
                            resultRow["OpenInterest"] = "";
                            resultRow["LifeTimeHigh"] = dsMktWatch.Tables[0].Rows[k]["nLifeTimeHigh"].ToString();
                            resultRow["LifeTimeLow"] = dsMktWatch.Tables[0].Rows[k]["nLifeTimeLow"].ToString();
                            resultRow["NetChangeinRs"] = strPriceChange;
                            resultRow["ATP"] = dsMktWatch.Tables[0].Rows[k]["nAvgTradedPrice"].ToString();
                            resultRow["DPR"] = dsMktWatch.Tables[0].Rows[k]["pDPR"].ToString();
                            resultRow["DecimalLocator"] = dsMktWatch.Tables[0].Rows[k]["nDecimalLocator"].ToString();

                            string strTER = mktDataTable.Columns.Contains("pTER") ? Convert.ToString(dsMktWatch.Tables[0].Rows[k]["pTER"]) : string.Empty;
                            strTER = CommonMethods.ParseTER(mktSegId, strTER);
                            resultRow["TradeExecutiongRange"] = strTER;
                        }
                        else
                        {
                            resultRow["LTP"] = dsMktWatch.Tables[0].Rows[k]["nLastTradedPrice"].ToString();


                            resultRow["MktSegId"] = dsMktWatch.Tables[0].Rows[k]["nMarketSegmentId"].ToString();

                            resultRow["ScripToken"] = dsMktWatch.Tables[0].Rows[k]["nToken"].ToString();
                           
                            resultRow["ClosePrice"] = dsMktWatch.Tables[0].Rows[k]["nClose"].ToString();

                            resultRow["DecimalLocator"] = dsMktWatch.Tables[0].Rows[k]["nDecimalLocator"].ToString();
                        }
                        // Set in both modules, so NP rows also carry a creation time.
                        resultRow["MsgTime"] = DateTime.Now.ToString("dd-MMM-yyyy HHmmss");
                        resultTable.Rows.Add(resultRow);
                    }
                }
            }
            DataSet resultDataSet = new DataSet();

            resultDataSet.Tables.Add(resultTable);

            return resultDataSet;
        }


        //Process Reference Rate data response
        public static string ProcessReferenceRateResponse(DataSet dsRefRate)
        {
            // Joins every row as symbol, VS_RESPTILD, reference rate and VS_RESPPIPE. When the
            // text ends with VS_RESPPIPE, its last character is dropped. Symbols are trimmed but
            // rates are copied as read. A null DataSet or an empty table gives an empty string.
            string strResponse = "";

            if (dsRefRate != null)
            {
                var mktDataTable = dsRefRate.Tables[0];
                var mktDataRows = mktDataTable.Rows;
                
                foreach (DataRow dr in mktDataRows)
                {
                    strResponse += dr["sSymbol"].ToString().Trim() + Constants.VS_RESPTILD + dr["nReferenceRate"].ToString() + Constants.VS_RESPPIPE;
                }

                if (strResponse.EndsWith(Constants.VS_RESPPIPE))
                    strResponse = strResponse.Substring(0, strResponse.Length - 1);
            }
            return strResponse;
        }

        //for complete response creation
        public static string GetCompleteResponse(int iMessageCode,string strData )
        {
            // Puts a header of version, message type, a checksum tag holding the
            // VS_COMPACTMSG_SEPRATOR placeholder, and creation time in front of strData, then
            // replaces the placeholder with a number derived from the total length. Exactly one
            // character is skipped at the placeholder. Creation time uses "hh", a 12-hour clock,
            // with no AM/PM marker.
            string strResponse = string.Empty;
            string strTemp = string.Empty;
            int iPacketLength = 0;
            string strPacketLength = string.Empty;
            string strPacketChkSum = string.Empty;

            strResponse += Constants.TAG_VERSION + Constants.VS_EQUAL + Constants.C_CONFIRMATION_PROTOCOL_VERSION + Constants.VS_PIPE;

            strResponse += Constants.TAG_MSG_TYPE + Constants.VS_EQUAL + iMessageCode + Constants.VS_PIPE;
            strResponse += Constants.TAG_CHECK_SUM + Constants.VS_EQUAL + Constants.VS_COMPACTMSG_SEPRATOR + Constants.VS_PIPE;
            strResponse += Constants.TAG_MSG_CREATION_TIME + Constants.VS_EQUAL + DateTime.Now.ToString("ddMMyyyy hhmmss") + Constants.VS_PIPE;

            strTemp = strResponse + strData;
            iPacketLength = strTemp.Length;
            strPacketLength = iPacketLength.ToString();
            // The inserted number is the combined length plus the digit count of that length,
            // minus two. For example 95 characters give 95 + 2 - 2 = 95, and 120 characters give
            // 120 + 3 - 2 = 121.
            iPacketLength = iPacketLength + strPacketLength.Length - 1 - 1;


            // Only the first occurrence of the placeholder is replaced; everything after it is
            // copied unchanged.
            int iCheckSumTagStart = strTemp.IndexOf(Constants.VS_COMPACTMSG_SEPRATOR);

            strPacketChkSum = strTemp.Substring(0, iCheckSumTagStart);
            strPacketChkSum += iPacketLength;

            strPacketChkSum += strTemp.Substring(iCheckSumTagStart + 1);

            return strPacketChkSum;
        }

        /// <summary>
        /// Rebuilds a saved profile from a pipe-separated request. Tag values give profile number,
        /// profile name, template name and column string, and every field containing "$" is a scrip
        /// whose "$"-separated parts carry segment and token. The profile's scrip list is cleared,
        /// refilled in request order and saved. The result is the success caption when Save returns
        /// 0, and the failure caption otherwise or on any exception, which is not logged here.
        /// </summary>
        public static string ParseModifyProfileRequest(string strRequest, string strUserCode, string strOcConString)
        {
            try
            {
                string sBResponse = string.Empty;
                string[] sarrRec = strRequest.Split("|".ToCharArray());

                // This value goes into the Profile constructor slot where the other overload
                // passes ProfileId.
                string sSymbolDetails = CommonMethods.FindValue(sarrRec, Constants.TAG_PROFILE_NUMBER.ToString());

                //Market Watch visibility columns
                string sAssignedColumns = CommonMethods.FindValue(sarrRec, Constants.TAG_TMPLTSTR.ToString());

                string sTmpltName = CommonMethods.FindValue(sarrRec, Constants.TAG_TMPLNAME.ToString()); //Template Name- Profile / Template
                string sProfName = CommonMethods.FindValue(sarrRec, Constants.TAG_PROFILE_NAME.ToString()); //Profile Name - Profile / Template

                //Check for Template
                bool templateRequest = false;

                // A template request needs both a template name and a column string. Each "#" in
                // the columns becomes "|" before the columns are assigned.
                if (sTmpltName.Trim() != "" && sAssignedColumns.Trim() != "")
                {
                    sAssignedColumns = sAssignedColumns.Replace("#", "|");
                    templateRequest = true;
                }

                //Create a profile object
                Profile objProfile = new Profile(strOcConString, sSymbolDetails, sProfName, strUserCode);

                objProfile.ScripList.Clear();

                //Assgin the assigned columns to object
                if (string.IsNullOrEmpty(objProfile.TemplateHnd.TemplateName.Trim()) && !templateRequest)
                {
                    // The default name is used only when the loaded profile has no template name
                    // and the request is not a template request. The else branch also runs when
                    // the loaded profile already has a template name. A non-template request then
                    // replaces the name and columns with its own trimmed, uppercased values and
                    // sets the template column-profile type.
                    objProfile.TemplateHnd.TemplateName = Constants.C_DEFAULT_PROFILE_NAME;
                }
                else
                {
                    objProfile.TemplateHnd.TemplateName = sTmpltName.Trim().ToUpper();
                    objProfile.TemplateHnd.AssignedColumns = sAssignedColumns;
                    objProfile.TemplateHnd.ColumnProfileID = (int)Constants.enumDefColProfileType.DefColProfileTypeTemplate;
                }


                //Loop through each record and check for upadation required
                for (int i = 0; i < sarrRec.Length; i++)
                {
                    // Only fields containing "$" are scrips; plain tag=value fields such as the
                    // profile name are skipped. An empty or non-numeric segment or token makes
                    // Convert.ToInt32 throw, and the request returns the failure caption without
                    // saving.
                    if (sarrRec[i].IndexOf("$") != -1)
                    {
                        string[] arrFields = sarrRec[i].Split("$".ToCharArray());

                        //Create instance a scrip object
                        Scrip objScrip = new Scrip();

                        //Parse and update the scrip object with data from string
                        objScrip.MarketSegmentId = Convert.ToInt32(CommonMethods.FindValue(arrFields, Constants.TAG_MARKET_SEGMENT_ID.ToString()));
                        objScrip.TokenNo = Convert.ToInt32(CommonMethods.FindValue(arrFields, Constants.TAG_SCRIP_CODE.ToString()));

                        objScrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(objScrip.MarketSegmentId.ToString()));
                                
                        //Add scrip/updated scrip to collection
                        objProfile.ScripList.Add(objScrip);
                    }
                }


                //Save the update profile & scrip data
                if (objProfile.Save(strOcConString) == 0)
                {
                    // Save's return code decides the caption: 0 is success, any other value
                    // failure.
                    sBResponse = Constants.C_RESPONSE_CAPTION_SUCCESS.ToString();
                }
                else
                {
                    sBResponse = Constants.C_RESPONSE_CAPTION_FAILURE.ToString();
                }
                return sBResponse;
            }
            catch (Exception)
            {
                return Constants.C_RESPONSE_CAPTION_FAILURE.ToString();
            }
        }

        /// <summary>
        /// Same profile rebuild as the string overload, but profile id, name, template name,
        /// template columns and scrip list arrive as separate arguments. MktDet is split on "|",
        /// and each "$"-containing part is one scrip. A null template name or column string throws
        /// on Trim. Exceptions are logged before the failure caption is returned.
        /// </summary>
        public static string ParseModifyProfileRequest(object strRequest, string strUserCode, string strOcConString,
            string ProfileId, string ProfileName, string TmplName, string TmpltStr, string MktDet)
        {
            try
            {
                string sBResponse = string.Empty;

                string sProfName = ProfileName;
                string sProfID = ProfileId;
                string sTmpltName = TmplName;
                string sAssignedColumns = TmpltStr;

                bool templateRequest = false;

                if (sTmpltName.Trim() != "" && sAssignedColumns.Trim() != "")
                {
                    sAssignedColumns = sAssignedColumns.Replace("#", "|");
                    templateRequest = true;
                }

                //Create a profile object
                Profile objProfile = new Profile(strOcConString, sProfID, sProfName, strUserCode);

                objProfile.ScripList.Clear();

                //Assgin the assigned columns to object
                if (string.IsNullOrEmpty(objProfile.TemplateHnd.TemplateName.Trim()) && !templateRequest)
                {
                    objProfile.TemplateHnd.TemplateName = Constants.C_DEFAULT_PROFILE_NAME;
                }
                else
                {
                    objProfile.TemplateHnd.TemplateName = sTmpltName.Trim().ToUpper();
                    objProfile.TemplateHnd.AssignedColumns = sAssignedColumns;
                    objProfile.TemplateHnd.ColumnProfileID = (int)Constants.enumDefColProfileType.DefColProfileTypeTemplate;
                }


                //Loop through each record and check for upadation required
                string[] mktDet = MktDet.Split('|');
                // Parts without "$", including an empty part left by a trailing "|", are skipped.
                for (int i = 0; i < mktDet.Length; i++)
                {
                    if (mktDet[i].IndexOf("$") != -1)
                    {
                        string[] arrFields = mktDet[i].Split("$".ToCharArray());

                        //Create instance a scrip object
                        Scrip objScrip = new Scrip();

                        //Parse and update the scrip object with data from string
                        objScrip.MarketSegmentId = Convert.ToInt32(CommonMethods.FindValue(arrFields, Constants.TAG_MARKET_SEGMENT_ID.ToString()));
                        objScrip.TokenNo = Convert.ToInt32(CommonMethods.FindValue(arrFields, Constants.TAG_SCRIP_CODE.ToString()));

                        objScrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(objScrip.MarketSegmentId.ToString()));

                        //Add scrip/updated scrip to collection
                        objProfile.ScripList.Add(objScrip);
                    }
                }


                //Save the update profile & scrip data
                if (objProfile.Save(strOcConString) == 0)
                {
                    sBResponse = Constants.C_RESPONSE_CAPTION_SUCCESS.ToString();
                }
                else
                {
                    sBResponse = Constants.C_RESPONSE_CAPTION_FAILURE.ToString();
                }
                return sBResponse;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "ParseModifyProfileRequest()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return Constants.C_RESPONSE_CAPTION_FAILURE.ToString();
            }
        }


        //Append each data as tag=value with seprater of |/#
        private static void AppendB5GeneralData(StringBuilder sb, string strTag, string strValue)
        {
            // Every general field ends with VS_PIPE, so the builder always ends with a separator
            // after a call.
            sb.Append(strTag).Append(Constants.VS_EQUAL).Append(strValue).Append(Constants.VS_PIPE);
        }

        //Append each data as tag=value with seprater of |/#
        private static void AppendB5BuySellData(StringBuilder sb, string strBuySellQuantity, string strBuySellPrice, string SegID, string Volume)
        {
            // A depth level is quantity (tag 12) and price (tag 14), each followed by VS_SEP, then
            // an empty tag 37 closed with VS_PIPE.
            sb.Append(12).Append(Constants.VS_EQUAL).Append(strBuySellQuantity).Append(Constants.VS_SEP);
            // On negative-price segments the price is shown only when the quantity is above 0, so
            // an empty level is sent with an empty price. The quantity must then be integer text,
            // or Convert.ToInt32 throws and ProcessBestFiveResponse rethrows.
            if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(SegID))) //For Future and MCX market
            {

                if (Convert.ToInt32(strBuySellQuantity) > 0)
                {
                    sb.Append(14).Append(Constants.VS_EQUAL).Append(strBuySellPrice).Append(Constants.VS_SEP);
                }
                else
                {
                    sb.Append(14).Append(Constants.VS_EQUAL).Append("").Append(Constants.VS_SEP);
                }
            }
            else
            {
                sb.Append(14).Append(Constants.VS_EQUAL).Append(strBuySellPrice).Append(Constants.VS_SEP);
            }

            // Tag 37 is always empty and is the only part of a level closed with VS_PIPE instead
            // of VS_SEP.
            sb.Append(37).Append(Constants.VS_EQUAL).Append(string.Empty).Append(Constants.VS_PIPE);
        }

 

        /// <summary>
        /// Reads every index row from the feed database. Any failure, including a bad connection
        /// name, returns null instead of throwing, and the subscription methods treat null as no
        /// data.
        /// </summary>
        public static DataSet GetIndexData(string strODINFeedConnection)
        {
            try
            {
                DataSet IndexData = null;
                Database objDBBase = null;

                objDBBase = DatabaseFactory.CreateDatabase(strODINFeedConnection, true);
                IndexData = objDBBase.ExecuteDataSet("stp_GetIndexData");  

                return IndexData;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Answers an index subscription. The request is a "$"-separated list of index tokens, and
        /// for each token the first matching index row becomes a wrapped record of segment, index
        /// value, decimal locator, close and token. Records follow request order and repeat for
        /// repeated tokens; unmatched tokens add nothing. Any error, including a null request,
        /// returns an empty string.
        /// </summary>
        public static string GetIndexSubscriptionResponse(string strRequest, string strODINFeedConnection)
        {
            try
            {
                StringBuilder sBResponse = new StringBuilder();

                // A blank request returns an empty string without querying the database.
                if (!string.IsNullOrEmpty(strRequest.Trim()))
                {
                    DataSet objIndexData;
                    objIndexData = GetIndexData(strODINFeedConnection);

                    if (objIndexData != null)
                    {
                        string strIndexValue = string.Empty;
                        string strClose = string.Empty;
                        string strMarketId = string.Empty;
                        string strScripToken = string.Empty;
                        int iDecmalLocator = 100;
                        int iCount = 0;
                        // A trailing "$" leaves an empty last token, which matches only a row
                        // whose trimmed token is empty.
                        string[] arrIndexArr = strRequest.Split("$".ToCharArray());

                        iCount = arrIndexArr.Length;


                        for (int XSLT = 0; XSLT < iCount; XSLT++)
                        {
                            // All index rows are scanned for each token, so the work is tokens
                            // times rows; the break stops the scan at the first match.
                            foreach (DataRow drIndex in objIndexData.Tables[0].Rows)
                            {
                                if (arrIndexArr[XSLT].Trim() == drIndex["nToken"].ToString().Trim())
                                {
                                    StringBuilder sbRes = new StringBuilder();
                                    strIndexValue = drIndex["nCurrentIndexValue"].ToString().Trim();
                                    strClose = drIndex["nClose"].ToString().Trim();
                                    // Tag 26 carries the index market id from GetIndexMarket,
                                    // which is 0 for segments it does not map.
                                    strMarketId = Convert.ToString(GetIndexMarket(Convert.ToInt32(drIndex["nMarketSegmentId"])));
                                    strScripToken = drIndex["nToken"].ToString().Trim();

                                    try
                                    {
                                        // A database null is DBNull, not null, so this check
                                        // passes; its empty text makes Convert.ToInt32 throw, and
                                        // the catch sets 100.
                                        if (drIndex["nDecimalLocator"] != null)
                                        {
                                            iDecmalLocator = Convert.ToInt32(drIndex["nDecimalLocator"].ToString());
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        iDecmalLocator = 100;
                                    }

                                    sbRes.Append(26).Append("=").Append(strMarketId).Append("|");
                                    sbRes.Append(Constants.TAG_INDEX.ToString()).Append("=").Append(strIndexValue).Append("|");
                                    sbRes.Append(Constants.TAG_DECIMAL_LOCATOR.ToString()).Append("=").Append(iDecmalLocator).Append(Constants.VS_PIPE);
                                    // Each record ends with VS_RESP_SEP before it is wrapped, so
                                    // the separator sits inside each wrapped record.
                                    sbRes.Append(Constants.TAG_CLOSE.ToString()).Append("=").Append(strClose).Append("|").Append(Constants.TAG_SCRIP_CODE.ToString()).Append("=").Append(strScripToken).Append(Constants.VS_RESP_SEP);
                                    sBResponse.Append(GetCompleteResponse(Constants.C_MSG_MKT_WATCH_INDEX_RES, sbRes.ToString()));
                                    break;
                                }

                            }
                        }
                    }
                }
                return sBResponse.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }


        /// <summary>
        /// Returns the matching index rows unchanged, in a clone of the feed table's schema inside
        /// a new DataSet. The request must end with "$": the loop stops one short of the split
        /// length, so "101$102$" checks 101 and 102, while "101$102" checks only 101. Every
        /// matching row is added. A blank request or missing index data returns a DataSet with no
        /// tables, and exceptions are rethrown.
        /// </summary>
        public static DataSet GetIndexSubscriptionResponseForAngular(string strRequest, string strODINFeedConnection)
        {
            DataSet objIndexData = null;
            DataSet sBResponse = new DataSet();
            try
            {
                StringBuilder sbRes = new StringBuilder();

                if (!string.IsNullOrEmpty(strRequest.Trim()))
                {
                    objIndexData = GetIndexData(strODINFeedConnection);

                    if (objIndexData != null)
                    {
                            int iCount = 0;
                            string[] arrIndexArr = strRequest.Split("$".ToCharArray());

                            iCount = arrIndexArr.Length-1;
                        DataTable resultTable = objIndexData.Tables[0].Clone();

                        for (int XSLT = 0; XSLT < iCount; XSLT++)
                            {
                                for (int k = 0; k < objIndexData.Tables[0].Rows.Count; k ++)
                                {
                                    if (arrIndexArr[XSLT].Trim() == objIndexData.Tables[0].Rows[k]["nToken"].ToString().Trim())
                                    {
                                          resultTable.Rows.Add(objIndexData.Tables[0].Rows[k].ItemArray);
                                    }

                                }
                            }
                        sBResponse.Tables.Add(resultTable);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return sBResponse;
        }

        /// <summary>
        /// Maps six trading segments to their index counterparts and returns 0 for any other id.
        /// </summary>
        private static int GetIndexMarket(int intMktSegId)
        {
            //This function parses market segment id
            //For new exchanges this function should be modified
            if (intMktSegId == (int)MarketSegments.Capital)
            {
                return (int)MarketSegments.CapitalIndex;
            }
            else if (intMktSegId == (int)MarketSegments.MCX)
            {
                return (int)MarketSegments.MCXIndex;
            }
            else if (intMktSegId == (int)MarketSegments.Currency)
            {
                return (int)MarketSegments.CurrencyIndex;
            }
            else if (intMktSegId == (int)MarketSegments.MFGOLD)
            {
                return (int)MarketSegments.MFIndex;
            }
            else if (intMktSegId == (int)MarketSegments.Derivative)
            {
                return (int)MarketSegments.DerivativeIndex;
            }
            else if (intMktSegId == (int)MarketSegments.International)
            {
                return (int)MarketSegments.InternationalIndex;
            }

            return 0;
        }

        /// <summary>
        /// Builds and queues a position-conversion request from a pipe-separated scrip description
        /// and returns the queue status, 0 or 1. The current highest client order number, without
        /// adding one, is sent as both client and gateway order number. The product type sent is
        /// the opposite of the one given, so "M" goes out as "D". Errors, including a failed
        /// order-number lookup, are rethrown and nothing is queued.
        /// </summary>
        public static int SendPosConvRequest_Old(string strScripDet, string strUserCode, string strPosQty, string strProdType
            , string strBuyOrSell, string strUserId, string strOCConnection, string strOCMsmqPath, string strSessionID)
        {
            try
            {
                string strTranPipe = string.Empty;
                string strQtyType = string.Empty;

                // Segment, token, symbol and series are taken from the scrip description by tag
                // with CommonMethods.FindValue.
                string[] strarrScripDet = strScripDet.Split("|".ToCharArray());

                strTranPipe = strTranPipe + Constants.TAG_SESSIONID + "=" + strSessionID + "|";

                strTranPipe = strTranPipe + Constants.TAG_MARKET_SEGMENT_ID + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_MARKET_SEGMENT_ID.ToString()) + "|";
                strTranPipe = strTranPipe + Constants.TAG_SCRIP_CODE + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_SCRIP_CODE.ToString()) + "|";

                strTranPipe = strTranPipe + Constants.TAG_SYMBOL + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_SYMBOL.ToString()) + "|";
                strTranPipe = strTranPipe + Constants.TAG_SERIES + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_SERIES.ToString()) + "|";


                // A failure here reaches the catch below and is rethrown before anything is
                // queued.
                string sGatewayOrderNo = GetMaxClientOrderNo(strUserCode, strOCConnection).ToString();

                strTranPipe = strTranPipe + Constants.TAG_CLIENTORDNO + "=" + sGatewayOrderNo + "|";
                strTranPipe = strTranPipe + Constants.TAG_GATEWAYORDNO + "=" + sGatewayOrderNo + "|";

                strTranPipe = strTranPipe + Constants.TAG_BUYORSELL + "=" + strBuyOrSell + "|";

                strTranPipe = strTranPipe + Constants.TAG_TOTALQTY + "=" + strPosQty + "|";
                strTranPipe = strTranPipe + Constants.TAG_PARTICIPANT_ID + "=" + strUserId + "|";
                // The formatted order id tag is always sent empty, because strQtyType is never
                // assigned.
                strTranPipe = strTranPipe + Constants.TAG_FORMATTED_ORDERID + "=" + strQtyType + "|";

                strTranPipe = strTranPipe + Constants.TAG_NORMALORDER + "=" + Constants.C_NORMAL_ORDER_VALUE + "|";

                switch (strProdType)
                {

                    // M and D swap, AM and AD swap, PT stays PT, and any other code passes through
                    // unchanged.
                    case "M"://Margin
                        strProdType = "D";
                        break;
                    case "D"://Delivery/CarryForward
                        strProdType = "M";
                        break;
                    case "PT"://Periodic Trading Segment
                        strProdType = "PT";
                        break;
                    case "AM"://AMOMargin
                        strProdType = "AD";
                        break;
                    case "AD"://AMODelivery/CarryForward
                        strProdType = "AM";
                        break;
                    default:
                        break;

                }

                strTranPipe = strTranPipe + Constants.TAG_DEPOSITARY_PARTICIPANT_ID + "=" + strProdType + "|";

                // The body is wrapped with GetCompleteResponse before queuing; order entry strings
                // go to the queue without this header.
                strTranPipe = GetCompleteResponse(Constants.C_MSG_HOLDINGCONV_REQ, strTranPipe);

                return WriteRequestToQueue(strTranPipe, strOCMsmqPath);
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Same request as SendPosConvRequest_Old, with two differences: the target product type is
        /// sent exactly as given instead of swapped, and tag 455 adds the source product type, so
        /// both ends of the conversion are stated.
        /// </summary>
        public static int SendPosConvRequest(string strScripDet, string strUserCode, string strPosQty, string strProdType,
            string strBuyOrSell, string strUserId, string strOCConnection, string strOCMsmqPath, string strSessionID, string strSourceProdType)
        {
            try
            {
                string strTranPipe = string.Empty;
                string strQtyType = string.Empty;

                string[] strarrScripDet = strScripDet.Split("|".ToCharArray());

                strTranPipe = strTranPipe + Constants.TAG_SESSIONID + "=" + strSessionID + "|";

                strTranPipe = strTranPipe + Constants.TAG_MARKET_SEGMENT_ID + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_MARKET_SEGMENT_ID.ToString()) + "|";
                strTranPipe = strTranPipe + Constants.TAG_SCRIP_CODE + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_SCRIP_CODE.ToString()) + "|";

                strTranPipe = strTranPipe + Constants.TAG_SYMBOL + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_SYMBOL.ToString()) + "|";
                strTranPipe = strTranPipe + Constants.TAG_SERIES + "=" + CommonMethods.FindValue(strarrScripDet, Constants.TAG_SERIES.ToString()) + "|";


                string sGatewayOrderNo = GetMaxClientOrderNo(strUserCode, strOCConnection).ToString();

                strTranPipe = strTranPipe + Constants.TAG_CLIENTORDNO + "=" + sGatewayOrderNo + "|";
                strTranPipe = strTranPipe + Constants.TAG_GATEWAYORDNO + "=" + sGatewayOrderNo + "|";

                strTranPipe = strTranPipe + Constants.TAG_BUYORSELL + "=" + strBuyOrSell + "|";

                strTranPipe = strTranPipe + Constants.TAG_TOTALQTY + "=" + strPosQty + "|";
                strTranPipe = strTranPipe + Constants.TAG_PARTICIPANT_ID + "=" + strUserId + "|";
                strTranPipe = strTranPipe + Constants.TAG_FORMATTED_ORDERID + "=" + strQtyType + "|";

                strTranPipe = strTranPipe + Constants.TAG_NORMALORDER + "=" + Constants.C_NORMAL_ORDER_VALUE + "|";

                // The target product type goes in the same tag the old method uses for its swapped
                // type; tag 455 right after it carries the source product type.
                strTranPipe = strTranPipe + Constants.TAG_DEPOSITARY_PARTICIPANT_ID + "=" + strProdType + "|";

                //Source product type
                strTranPipe = strTranPipe + 455 + "=" + strSourceProdType + "|";

                strTranPipe = GetCompleteResponse(Constants.C_MSG_HOLDINGCONV_REQ, strTranPipe);

                return WriteRequestToQueue(strTranPipe, strOCMsmqPath);
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Reads the index scrip master from the database named by strOMConnection; returns null on
        /// any failure.
        /// </summary>
        public static DataSet GetIndexScripMaster(string strOMConnection)
        {
            try
            {
                DataSet IndexData = null;
                Database objDBBase = null;

                objDBBase = DatabaseFactory.CreateDatabase(strOMConnection, true);
                IndexData = objDBBase.ExecuteDataSet("stp_GetIndexScripMasterForLanteTor");

                return IndexData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as GetIndexScripMaster but through the SL stored procedure; returns null on any
        /// failure.
        /// </summary>
        public static DataSet GetIndexScripMasterForSL(string strOMConnection)
        {
            try
            {
                DataSet IndexData = null;
                Database objDBBase = null;

                objDBBase = DatabaseFactory.CreateDatabase(strOMConnection, true);
                IndexData = objDBBase.ExecuteDataSet("stp_GetIndexScripMasterForSL");

                return IndexData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //For Spread Contracts
        public static DataSet GetSpreadTokens(string strToken, string strMktSegId, string strOMConnection)
        {
            try
            {
                DataSet IndexData = null;
                Database objDBBase = null;

                objDBBase = DatabaseFactory.CreateDatabase(strOMConnection, true);
                // The segment id is converted to its mapped form before the query. Any failure
                // returns null, so callers must check for null.
                IndexData = objDBBase.ExecuteDataSet("stp_GetTokensForSpreadContracts", CommonMethods.ConvertToMappedSegmentId(strMktSegId), strToken);

                return IndexData;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Finds the underlying token for an OFS symbol on the given segment. Returns -1 when the
        /// query returns null or anything fails; a DBNull result makes Convert.ToInt32 throw and
        /// also ends as -1. Failures are logged under the GetPriceforMktOrder() label.
        /// </summary>
        public static int GetUnderlyingTokenForOFS(string strMktsegId, string strSymbol, string strODINConnection)
        {
            int iUnderlyingToken = -1;
            try
            {
                Database objDBBase = DatabaseFactory.CreateDatabase(strODINConnection, true);

                object obj = objDBBase.ExecuteScalar("stp_OFSGetUnderlyingToken", strMktsegId, strSymbol);

                iUnderlyingToken = obj != null ? Convert.ToInt32(obj) : iUnderlyingToken;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "GetPriceforMktOrder()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return iUnderlyingToken;
        }

        /// <summary>
        /// Builds an SSO token login string in the same layout as the password login. It always
        /// carries tag 4 with the token used for force login, then 502, 504 (SSO token) and 505
        /// (force-login flag). Tag 502 comes from the second-level authentication setting (1 when
        /// "ON", else 0), so the intRequired2FAFlagForSSO argument is replaced and never reaches
        /// the string. No trailing pipe is added.
        /// </summary>
        internal static string CreateLoginUserByTokenRequest(string userId, string groupId, 
            string transReqId, string strClientIPAddr, int iProductMode, int intMsgCode, string SSOToken, string strOCTokenForForceLogin
            , int intRequired2FAFlagForSSO = 0, int intForceLogin = 0)
        {
            StringBuilder sbTranRequest = new StringBuilder();
            sbTranRequest.Append(64 + "=" + intMsgCode);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(67 + "=" + userId);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(4 + "=" + strOCTokenForForceLogin);

            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(51 + "=4");
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(391 + "=" + transReqId);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(395 + "=" + strClientIPAddr);
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(396 + "=" + groupId);
            sbTranRequest.Append("|" + 400 + "=" + iProductMode.ToString());

            intRequired2FAFlagForSSO = ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON" ? 1 : 0;
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(502 + "=" + intRequired2FAFlagForSSO);

            //SSO token
            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(504 + "=" + SSOToken);

            sbTranRequest.Append(Convert.ToString("|"));
            sbTranRequest.Append(505 + "=" + intForceLogin);

            return sbTranRequest.ToString();
        }


        /// <summary>
        /// Turns option-chain rows into tagged records separated by VS_RESP_SEP, wraps the whole
        /// list in one GetCompleteResponse header and drops the last character of the result. The
        /// segment id comes from the caller, not the rows, and both ref parameters are only read. A
        /// null table returns an empty string. After an error, the records built so far, unwrapped,
        /// are logged and returned minus their last character.
        /// </summary>
        public static string ProcessOptionChainResponse(ref DataTable dtOptionChainData, ref string MarketSegmentId)
        {
            StringBuilder sBResponse = new StringBuilder();

            try
            {
                if (dtOptionChainData != null)
                {
                    DataRowCollection mktDataRows = dtOptionChainData.Rows;

                    double dPercChange = 0;
                    double dPercOIChange = 0;
                    double dPriceChange = 0;
                    string strDecimalLocator = string.Empty;
                    string strDRTemplate = "0.00";
                    string strPercChange = string.Empty;
                    string strPercOIChange = string.Empty;
                    string strPriceChange = string.Empty;

                    // Each row becomes one record. The decimal locator picks four, three or two
                    // decimals for the net change, as in the market-watch responses.
                    foreach (DataRow dr in mktDataRows)
                    {
                        strDecimalLocator = dr["Decimal Locator"].ToString();
                        if (strDecimalLocator.Trim() == "")
                        {
                            strDecimalLocator = "100";
                        }
                        if (strDecimalLocator.Trim() == "10000" || strDecimalLocator.Trim() == "10000000")
                        {
                            strDRTemplate = "0.0000";
                        }
                        else if (strDecimalLocator.Trim() == "1000")
                        {
                            strDRTemplate = "0.000";
                        }
                        else
                        {
                            strDRTemplate = "0.00";
                        }

                        StringBuilder sbRecord = new StringBuilder();
                       
                            // Columns are read by display-style names that include spaces; a table
                            // with other column names throws, and the catch returns the text built
                            // so far.
                            sbRecord.Append(Constants.TAG_MARKET_SEGMENT_ID).Append(Constants.VS_EQUAL).Append(MarketSegmentId).Append("|");
                            sbRecord.Append(Constants.TAG_SYMBOL).Append(Constants.VS_EQUAL).Append(dr["Symbol"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_SERIES).Append(Constants.VS_EQUAL).Append(dr["Series"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_INSTRUMENT_NAME).Append(Constants.VS_EQUAL).Append(dr["Instrument Name"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_EXPIRY_DATE).Append(Constants.VS_EQUAL).Append(dr["Expiry Date"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_STRIKE_PRICE).Append(Constants.VS_EQUAL).Append(dr["Strike Price"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_OPTION_TYPE).Append(Constants.VS_EQUAL).Append(dr["Option Type"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_SCRIP_CODE).Append(Constants.VS_EQUAL).Append(dr["Security Code"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_UNDERLYING_TOKEN).Append(Constants.VS_EQUAL).Append(dr["Underlying Token"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_BUYQTY).Append(Constants.VS_EQUAL).Append(dr["Buy Qty"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_SELLQTY).Append(Constants.VS_EQUAL).Append(dr["Sell Qty"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_BUYPRICE).Append(Constants.VS_EQUAL).Append(dr["Buy Price"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_SELLPRICE).Append(Constants.VS_EQUAL).Append(dr["Sell Price"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_LTP).Append(Constants.VS_EQUAL).Append(dr["Last Trade Price"].ToString()).Append("|");
                            sbRecord.Append(Constants.TAG_VOLUME).Append(Constants.VS_EQUAL).Append(dr["Volume"].ToString()).Append("|");

                            dPriceChange = Convert.ToDouble(dr["NetChangeFromPrevClose"].ToString()) / Convert.ToDouble(dr["Decimal Locator"].ToString());
                            if (Convert.ToDouble(dr["Last Trade Price"].ToString()) > 0)
                            {
                                if (dPriceChange > 0)
                                    strPriceChange = "+" + dPriceChange.ToString(strDRTemplate);
                                else
                                    strPriceChange = dPriceChange.ToString(strDRTemplate);
                            }
                            else
                                strPriceChange = string.Empty;


                            sbRecord.Append(Constants.TAG_NETCHANGEINRS).Append(Constants.VS_EQUAL).Append(strPriceChange).Append("|");


                            // The percentage and OI percentage columns already hold percentages
                            // and are only formatted. Positive values get a plus sign, so 3.456 is
                            // sent as "+3.46" and 0 as "0.00".
                            dPercChange = Convert.ToDouble(dr["Percentage Change"].ToString());
                            if (dPercChange > 0)
                            {
                                strPercChange = "+" + dPercChange.ToString("0.00");
                            }
                            else
                            {
                                strPercChange = dPercChange.ToString("0.00");
                            }
                                
                            sbRecord.Append(Constants.TAG_CHG_FROM_PREV).Append(Constants.VS_EQUAL).Append(strPercChange.ToString()).Append("|");

                            sbRecord.Append(Constants.TAG_OPENINTEREST).Append(Constants.VS_EQUAL).Append(dr["Open Interest"].ToString()).Append("|");

                            strPercChange = string.Empty;
                            dPercOIChange = Convert.ToDouble(dr["OI percentage Change"].ToString());
                            if (dPercOIChange > 0)
                            {
                                strPercChange = "+" + dPercOIChange.ToString("0.00");
                            }
                            else
                            {
                                strPercChange = dPercOIChange.ToString("0.00");
                            }
                            
                            sbRecord.Append(Constants.TAG_OI_PERCENTAGE).Append(Constants.VS_EQUAL).Append(strPercChange.ToString()).Append("|");


                            // Last update time is sent as stored, without the ConvertToDate
                            // formatting used by the market-watch responses.
                            sbRecord.Append(Constants.TAG_LUT).Append(Constants.VS_EQUAL).Append(dr["Last Update Time"].ToString()).Append("|");

                            sbRecord.Append(Constants.TAG_INDICATOR).Append(Constants.VS_EQUAL).Append(dr["Indicator"].ToString()).Append("|");

                            sbRecord.Append(Constants.TAG_DECIMAL_LOCATOR).Append(Constants.VS_EQUAL).Append(dr["Decimal Locator"].ToString());

                            sBResponse.Append(sbRecord.ToString()).Append(Constants.VS_RESP_SEP);

                           
                    }

                    // Replaces the accumulated records with their wrapped form, so the header
                    // appears once for the whole chain.
                    sBResponse.Replace(sBResponse.ToString(), GetCompleteResponse(Constants.C_MSG_OPTION_CHAIN_RESPONSE, sBResponse.ToString()));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "ProcessOptionChainResponse()", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // Removes the last character of the final text, which in the wrapped case is the last
            // character of the VS_RESP_SEP after the final record.
            return sBResponse.Length > 0 ? sBResponse.ToString().Remove(sBResponse.Length - 1) : string.Empty;

        }

        /// <summary>
        /// Sends a JSON request with the given method and headers. Returns true once a reply body
        /// was read and deserialized, whatever its HTTP status, so the caller must check
        /// httpStatusCode. A body is written only for POST and PUT. Returns false with an empty
        /// response when no reply arrives or it cannot be read or parsed.
        /// </summary>
        public static bool SendRequesToRestAPI(string strMethod, Dictionary<string, string> dictHeaders, string strUrl, string strRequest, out object strResponse, out System.Net.HttpStatusCode httpStatusCode)
        {
            bool bResponse = false;
            strResponse = string.Empty;
            httpStatusCode = System.Net.HttpStatusCode.OK;
            try
            {
                // Slashes are trimmed from both ends of the URL, so a configured trailing "/" does
                // not change the address.
                string newUrl = strUrl.Trim(new char[] { '/' });
                string request = strRequest;

                ErrorLog.WriteLog("GatewayManager.cs", "SendRequesToRestAPI", "strRequest " + strRequest);

                var httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(newUrl);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = strMethod;
                // The timeout comes from GenericConfigManager and covers getting the request
                // stream and waiting for the response.
                httpWebRequest.Timeout = GenericConfigManager.OCRESTCALL_TIMEOUTVALUE;


                //for setting headers
                if (dictHeaders != null)
                {
                    foreach (var headerFields in dictHeaders)
                    {
                        // Headers are set by name through the Headers collection. Restricted
                        // headers such as Content-Type cannot be set this way; trying throws, and
                        // the outer catch returns false.
                        httpWebRequest.Headers[headerFields.Key] = headerFields.Value;
                        
                    }
                }
                // Only POST and PUT send strRequest; other methods ignore it.
                if (httpWebRequest.Method == "POST" || httpWebRequest.Method == "PUT")
                {
                    using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                    {
                        streamWriter.Write(request);
                    }
                }

                System.Net.HttpWebResponse httpResponse;
                try
                {
                    httpResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                }
                catch (System.Net.WebException ex)
                {
                    // HttpWebRequest throws WebException for error statuses, and taking
                    // ex.Response keeps the server's error body and status. When there is no
                    // response at all, as on a timeout, httpResponse is null, the next step
                    // throws, and the method returns false.
                    httpResponse = ex.Response as System.Net.HttpWebResponse;
                }
                string jsondata = string.Empty;
                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    jsondata = streamReader.ReadToEnd();

                }
                httpStatusCode = httpResponse.StatusCode;

                ErrorLog.WriteLog("GatewayManager.cs", "SendRequesToRestAPI: Response ", jsondata + " Code " + httpStatusCode);

                object res;
                System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
                // JavaScriptSerializer turns JSON objects into dictionaries and arrays into object
                // arrays, so callers cast strResponse to match the reply's shape.
                res = ser.Deserialize<object>(jsondata);

                strResponse = res;
                bResponse = true;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "SendRequesToRestAPI", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bResponse;
        }

        /// <summary>
        /// Posts a gateway string to the SendRequestToLanteTorGateway endpoint as {"msg": base64 of
        /// its UTF-8 bytes}, so "ab" travels as "YWI=". The reply is read as a JSON string holding
        /// base64 and decoded back to text in strResponse. Returns true only when that string is
        /// non-empty and decodes. HTTP errors, timeouts and bad base64 are logged and return false.
        /// </summary>
        public static bool SendRequesToOCRestAPI(string strUrl, string strRequest, out string strResponse)
        {
            bool bResponse = false;
            strResponse = string.Empty;
            try
            {
                // A slash is added only when missing, so configured URLs with or without it reach
                // the same endpoint.
                string newUrl = strUrl.EndsWith("/") ? strUrl : strUrl + "/";
                newUrl += "SendRequestToLanteTorGateway";

                string sendRequest = "{\"msg\":\"" + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(strRequest)) + "\"}";
                var httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(newUrl);
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Method = "POST";
                httpWebRequest.Timeout = GenericConfigManager.OCRESTCALL_TIMEOUTVALUE;

                using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(sendRequest);
                }

                System.Net.HttpWebResponse httpResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();

                string jsondata = string.Empty;
                // Any status other than OK leaves the body unread, and the empty text then leads
                // to a false result.
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        jsondata = streamReader.ReadToEnd();

                    }
                }

                System.Web.Script.Serialization.JavaScriptSerializer ser = new System.Web.Script.Serialization.JavaScriptSerializer();
                jsondata = ser.Deserialize<string>(jsondata);

                if(!string.IsNullOrEmpty(jsondata))
                {
                    strResponse = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(jsondata));
                    bResponse = true;
                }
                
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "SendRequesToOCRestAPI", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bResponse;
        }

        /// <summary>
        /// Copies login results from the REST reply dictionary into the first row of the first
        /// table, sets nLogonStatus to "1", and returns the same DataSet. A table with no rows, or
        /// a missing column, throws inside; the error is logged, and the DataSet comes back with
        /// the assignments made before the failure. A DataSet with no tables is returned unchanged.
        /// </summary>
        public static DataSet InsertOCRestResponse (DataSet dsOCLoginDetails, Dictionary<string, string> DiscOCRestResponse)
        {
            try
            {
                if (dsOCLoginDetails.Tables.Count > 0)
                {
                    dsOCLoginDetails.Tables[0].Rows[0]["nLogonStatus"] = "1";
                    dsOCLoginDetails.Tables[0].Rows[0]["sSessionId"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_SESSIONID.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nLogonStatusCode"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_LOGON_STATUS_CODE.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["sGroupId"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_GROUPID.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nExpiryDays"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_PASS_EXPIRY_DAYS.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["sLogonMessage"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_LOGON_MSG.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nLastLogonTime"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_LASTLOGONTIME.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nLoginAllowed"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_LOGINALLOWED.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nStatus"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_STATUS.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["UserCode"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_UNIQUECODE.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["TermId"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_TERMINALID.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nViewAllowed"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_VIEWSALLOWED.ToString());
                    dsOCLoginDetails.Tables[0].Rows[0]["nLoginType"] = CommonMethods.FindDictionaryVal(DiscOCRestResponse, Constants.TAG_LOGIN_TYPE.ToString());
                    
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("GatewayManager", "InsertOCRestResponse", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

            }
            return dsOCLoginDetails;
        }

        /// <summary>
        /// Asks the Authenticate endpoint whether a session is still valid by posting a
        /// CHECKNUPDATE JSON message. Returns 0 when the reply's "message" field reads "TRUE" in
        /// any letter case, and 1 otherwise. An empty reply, a reply without "message", invalid
        /// JSON or any call failure all give 1. Each call logs its URL, request and reply.
        /// </summary>
        public static int SendSessionCheckOCRestAPI( string sUserId, string sOCToken, string sOCURL, string sManagerInstanceId, string sGroupId = "")
        {
            int iStatus = 1;
            try
            {
                string url = sOCURL.EndsWith("/") ? sOCURL : sOCURL + "/";
                url += "Authenticate";

                ErrorLog.WriteLog("GatewayManager.cs", "SendSessionCheckOCRestAPI", "ocUrl " + url);

                JObject jsonReq = new JObject();
                jsonReq.Add("msgcode", "CHECKNUPDATE");
                jsonReq.Add("user_id", sUserId);
                jsonReq.Add("group_id", sGroupId);
                jsonReq.Add("session_id", sOCToken);
                // The tenant id comes from configuration, not from the caller.
                jsonReq.Add("tenant_id", ConfigManager.TENANTID);
                jsonReq.Add("mgr_instn_id", sManagerInstanceId);

                string res = RestClientHelper.Post<string>(url, jsonReq);

                ErrorLog.WriteLog("GatewayManager.cs", "SendSessionCheckOCRestAPI -> SessionCheck-OC ", string.Format("URL: {0} \n Request: {1} \n Response: {2}",
                    url,
                    JsonConvert.SerializeObject(jsonReq),
                    res));
                if (!string.IsNullOrEmpty(res))
                {
                    var json = JsonConvert.DeserializeObject<JObject>(res);
                    if (json["message"].ToString().ToUpper() == "TRUE")
                    {
                        iStatus = 0;
                    }
                    else
                        iStatus = 1;
                }
            }
            catch (Exception ex)
            {
                iStatus = 1;
                ErrorLog.WriteLog("GatewayManager.cs", "SendSessionCheckOCRestAPI", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return iStatus;
        }
    }

}
