/*
 * Validates a trading order against per-segment tables and a long list of field rules. When a
 * subclass hook reports back, it also rewrites the order into a scaled form. IsValidOrder drives
 * the whole process: it clears the shared message builder and asks GetProductTypes, GetValidity
 * and GetAllowedSegments for the lists allowed in the order's market segment. It appends one
 * pipe-prefixed message per failed rule and dispatches by instrument name to an overridable
 * IsValid…Order hook. Only when a hook returns a non-empty string and no error has been flagged
 * does it scale strike, price and trigger and normalise disclosed quantity in place. The result is
 * one string: the error flag first, followed by the messages.
 */
using System;
using System.Collections.Generic;
using System.Text;

using FT.Constant;
using DaldeRel;

using System.Collections;

namespace IxtaRix
{
    /// <summary>
    /// Abstract base for exchange-specific validators. Subclasses supply instrument rules by
    /// overriding the protected IsValid…Order hooks, while the shared checks, the segment tables
    /// and the price conversion stay in IsValidOrder. Instances keep state between calls (message
    /// builder, cached segment list, last market status), so an instance reflects the last order it
    /// checked.
    /// </summary>
    public abstract class Exchange
    {
        #region Constants
        #endregion

        #region Data Members
        /// <summary>
        /// Reused across calls. IsValidOrder creates it once, empties it at the start of each call
        /// and returns its text, so the returned string must be taken before the next call on the
        /// same instance.
        /// </summary>
        private StringBuilder sbErrMsg;
        /// <summary>
        /// Cache of permitted market segment ids, filled on the first successful GetAllowedSegments
        /// call and kept afterwards. Dictionaries passed on later IsValidOrder calls do not change
        /// it. It goes back to null only when building it throws.
        /// </summary>
        private ArrayList alstSegments;
        private Hashtable htMarketStatus;
        /// <summary>
        /// Holds the current order's MarketStatus. IsValidOrder sets it before the AMO and Pre Open
        /// rules read it, and the AMO product mapping in the conversion step reads it again.
        /// </summary>
        private string strMarketStatus = "";
        #endregion

        #region Private Methods
        /// <summary>
        /// Hook for EQUITIES orders and for every order whose exchange name is MSE-FIM. The base
        /// returns an empty string, which makes IsValidOrder skip both the hook result and the
        /// whole conversion step. An override must return a flag, then '|', then messages, e.g.
        /// "1|msg". The text before the first '|' is parsed as a number: 1 appends the messages and
        /// marks the order invalid, while any other value lets conversion run if no earlier rule
        /// failed.
        /// </summary>
        protected virtual string IsValidEquityOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for the FUTIDX and FUTIVX instrument names, with the same return format as
        /// IsValidEquityOrder.
        /// </summary>
        protected virtual string IsValidFUTIDXOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for FUTSTK instruments, same return format as the equity hook.
        /// </summary>
        protected virtual string IsValidFUTSTKOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for OPTIDX instruments, same return format as the equity hook.
        /// </summary>
        protected virtual string IsValidOPTIDXOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for OPTSTK instruments, same return format as the equity hook.
        /// </summary>
        protected virtual string IsValidOPTSTKOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        protected virtual string IsValidOPTCOMOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for FUTCOM, OPTFUT, OPTCOM and COMDTY. It also handles SPTCOM and the four auction
        /// instrument names when the exchange name is not NSEL.
        /// </summary>
        protected virtual string IsValidFUTCOMOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for SPTCOM and the four auction instrument names, reached only when the exchange
        /// name is exactly NSEL.
        /// </summary>
        protected virtual string IsValidSPTCOMOrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Hook for the currency and interest-rate instrument names grouped with FUTCUR in the
        /// dispatch switch.
        /// </summary>
        protected virtual string IsValidFUTCUROrder(IOrder order)
        {
            string strErrMsg = "";

            return strErrMsg;
        }

        /// <summary>
        /// Runs every rule in turn without stopping at the first failure, so one call can report
        /// many problems. Each failure appends '|' plus a message, mostly looked up by code through
        /// MsgManager, and sets the flag to 1. The finally block puts the flag in front: "0|" for a
        /// clean order, or e.g. "1|&lt;OE1 text&gt;|&lt;OE3 text&gt;" for two failures. The method
        /// may also rewrite order fields (price, trigger, strike, disclosed quantity, product type,
        /// order time, instrument name) directly on the passed order.
        /// </summary>
        public string IsValidOrder(IOrder order, Dictionary<string, string> dcExchAllowed, string strOdinFeedConnection, string strManagerVersion)
        {
            // Only ever 0 or 1. It becomes the first character of the returned string.
            int iErrorFlag = 0;
            try
            {
                // Created on first use and then emptied, so messages from a previous order on this
                // instance never reach this result.
                if (sbErrMsg == null) sbErrMsg = new StringBuilder();
                sbErrMsg.Remove(0, sbErrMsg.Length);
                // Both lists depend only on the segment id, plus the manager version for products.
                // An id missing from their switches gives an empty list, and then every product or
                // validity is rejected.
                ArrayList alstProducts = GetProductTypes(order.ScripDetails.MarketSegmentId, strManagerVersion);
                ArrayList alstValidity = GetValidity(order.ScripDetails.MarketSegmentId);
                
                // Returns the cached field list. The dictionary is read only on the first
                // successful build.
                ArrayList alstSegments = GetAllowedSegments(dcExchAllowed);

                // A segment not switched ON in the exchange dictionary fails here with OE1.
                if (!alstSegments.Contains(order.ScripDetails.MarketSegmentId))
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE1"));
                }

              // Kept in a field because the conversion step further down reads it again for the
              // AMO product mapping.
              strMarketStatus = order.MarketStatus;

                // The product is matched exactly against the segment's list. AMO renaming of
                // products happens only later, so the caller's product name is what gets checked.
                if (!alstProducts.Contains(order.ProductType))
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE2"));
                }

                // Validity is matched exactly against the segment's list. For example, GTC in
                // segment 2 fails with OE3.
                if (!alstValidity.Contains(order.Validity))
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE3"));
                }

                // After-market orders must use DAY or EOSESS validity. Segments 15 and 16 are
                // exempt, so there any validity from the segment's list passes this rule.
                if (strMarketStatus == "AMO" && order.Validity != "DAY" && order.Validity != "EOSESS" && order.ScripDetails.MarketSegmentId != 16 && order.ScripDetails.MarketSegmentId != 15)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE5"));
                }
                // The next three rules block the MTF, PTST and MP products for after-market
                // orders, each with its own message code.
                if (strMarketStatus == "AMO" && order.ProductType == Constants.C_S_PRODUCTTYPE_MTF_TEXT)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE82"));
                }
                if (strMarketStatus == "AMO" && order.ProductType == Constants.C_S_PRODUCTTYPE_PTST_TEXT)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE83"));
                }
                if (strMarketStatus == "AMO" && order.ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE84"));
                }
                // MP products are also refused while the market status is Pre Open.
                if (strMarketStatus == "Pre Open" && order.ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE100"));
                }

                // Only six order type strings are recognised. The comparison is exact and
                // case-sensitive, so "rl" fails with OE6.
                if (order.OrderType != "RL" && order.OrderType != "SL" && order.OrderType != "CA" && order.OrderType != "CB" && order.OrderType != "RL MKT" && order.OrderType != "SL MKT")
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE6"));
                }

                // Request types 1, 2 and 3 are the only accepted values. Types 2 and 3 get the
                // identifier checks below, and type 1 later has its order time reset to "0".
                if (order.OrderRequestType != 1 && order.OrderRequestType != 2 && order.OrderRequestType != 3)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE7"));
                }

                // Side must be exactly BUY or SELL. The SL rules further down branch on these same
                // strings.
                if (order.OrderSide != "BUY" && order.OrderSide != "SELL")
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE8"));
                }

                // Request types 2 and 3 must carry the order time and gateway identifiers of the
                // order they refer to.
                if (order.OrderRequestType == 2 || order.OrderRequestType == 3)
                {
                    if (order.OrderTime.Length == 0)
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE9"));
                    }

                    // An empty gateway id fails both this rule and the length rule below, so OE10
                    // and OE11 appear together.
                    if (order.GatewayOrderId.Length == 0)
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE10"));
                    }

                    // Any gateway id shorter than five characters fails with OE11.
                    if (order.GatewayOrderId.Length < 5)
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE11"));
                    }
                    
                    // An exchange order id is required only when no AMO id is present. An order
                    // that carries an AMO id passes without one.
                    if (order.AMOId.Length == 0)
                    {
                        if (order.ExchangeOrderId.Length == 0)
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE12"));
                        }
                    }
                }

                // A client order id of zero is accepted; only negative values fail.
                if (order.ClientOrderId < 0)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE13"));
                }

                if (order.Price.Length == 0)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE14"));
                }

                if (order.Price.Length > 0)
                {
                    // A negative price fails with OE15. Zero passes this rule, and the SL
                    // comparisons below skip zero values.
                    if (Convert.ToDouble(order.Price) < 0)
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE15"));
                    }
                }

                // Zero or negative quantity fails with OE16.
                if (order.Quantity <= 0)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE16"));
                }

                // Negative disclosed quantity fails. Zero means nothing is disclosed and skips the
                // floor checks below.
                if (order.DisclosedQty < 0)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE17"));
                }

                    // The disclosed-quantity floor applies only to EQUITIES orders with a positive
                    // disclosed quantity.
                    if (order.DisclosedQty > 0 && order.ScripDetails.InstrumentName == "EQUITIES")
                {
                    if (order.ScripDetails.MarketSegmentId != 3)
                    {                       
			// Outside segment 3, disclosed quantity must be at least one tenth of quantity.
			// Quantity 1000 with disclosed 50 gives 100 > 50 and fails with OE19, while disclosed
			// 100 passes.
			if ((order.Quantity/10) > order.DisclosedQty)
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE19"));
                        }
                    }
                    else
                    {

                        // In segment 3 the floor is the smaller of a configured value and one
                        // tenth of quantity. Quantity 1000 gives a tenth of 100, so the floor is
                        // 100 unless the configured value is lower. The floor itself is appended
                        // after the OE97 text, so the message shows the number.
                        int BD_NEW_DQ_ALLOWED = ConfigManager.CONST_BSEDQ_ALLOWED;
                        int BD_NEW_QTY_FACTOR = Convert.ToInt32(order.Quantity / 10);

                        int MIN_FACTOR_VALUE = Math.Min(BD_NEW_DQ_ALLOWED, BD_NEW_QTY_FACTOR);

                        if (order.DisclosedQty < MIN_FACTOR_VALUE)
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE97") + MIN_FACTOR_VALUE);

                        }                   
                    }
                }

                // For SL orders, the required price–trigger relation depends on side, on whether
                // the product is MP, and for MP on whether the request is a modification (type 2).
                // The comparisons run only when the trigger is non-empty and both values are
                // positive.
                if (order.OrderType == "SL")
                {
                    if (order.Price.Length > 0)
                    {
                        if (order.OrderSide == "BUY")
                        {
                            if (order.ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT && order.TriggerPrice.Length > 0)
                            {
                                if (order.OrderSide == "BUY")
                                {
                                    if (Convert.ToDouble(order.Price) > 0 && Convert.ToDouble(order.TriggerPrice) > 0)
                                    {
                                        //For MP orders, if order is modified to set the trigger price between market and original trigger price, throw an error that order is already first in the market or order fails to be first inthe market.
                                        if (order.OrderRequestType == 2)
                                        {
                                            // MP buy modification: the trigger must not exceed the
                                            // price, so price 100 with trigger 101 fails.
                                            if (Convert.ToDouble(order.TriggerPrice) > Convert.ToDouble(order.Price))
                                            {
                                                iErrorFlag = 1;
                                                sbErrMsg.Append("|Trigger price should be less than or equal to price for buy margin plus orders");
                                            }
                                        }
                                        else
                                        {
                                            // MP buy new or cancel request, with the opposite
                                            // relation: the trigger must be at least the price.
                                            // Price 100 with trigger 99 fails with OE21.
                                            if (Convert.ToDouble(order.TriggerPrice) < Convert.ToDouble(order.Price))
                                            {
                                                iErrorFlag = 1;
                                                sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE21"));
                                            }
                                        }

                                    }
                                   
                                }
                            }

                            // Non-MP buy SL: a trigger above the price fails with OE23, e.g. price
                            // 100 with trigger 105.
                            if (order.ProductType != Constants.C_S_PRODUCTTYPE_MP_TEXT && order.TriggerPrice.Length > 0)
                            {
                                if (order.OrderSide == "BUY")
                                {
                                    if (Convert.ToDouble(order.Price) > 0 && Convert.ToDouble(order.TriggerPrice) > 0)
                                    {
                                        if (Convert.ToDouble(order.TriggerPrice) > Convert.ToDouble(order.Price))
                                        {
                                            iErrorFlag = 1;
                                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE23"));
                                        }
                                    }
                                }

                            }

                        }

                        if (order.OrderSide == "SELL")
                        {
                            if (order.ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT && order.TriggerPrice.Length > 0)
                            {
                                if (order.OrderSide == "SELL")
                                {
                                    if (Convert.ToDouble(order.Price) > 0 && Convert.ToDouble(order.TriggerPrice) > 0)
                                    {
                                        //For MP orders, if order is modified to set the trigger price between market and original trigger price, throw an error that order is already first in the market or order fails to be first inthe market.
                                        if (order.OrderRequestType == 2)
                                        {
                                            // MP sell modification: the trigger must be at least
                                            // the price, so price 100 with trigger 99 fails.
                                            if (Convert.ToDouble(order.TriggerPrice) < Convert.ToDouble(order.Price))
                                            {
                                                iErrorFlag = 1;
                                                sbErrMsg.Append("|Trigger price should be greater than or equal to price for sell margin plus orders");
                                            }
                                        }
                                        else
                                        {
                                            // MP sell new or cancel request: a trigger above the
                                            // price fails with OE22.
                                            if (Convert.ToDouble(order.TriggerPrice) > Convert.ToDouble(order.Price))
                                            {
                                                iErrorFlag = 1;
                                                sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE22"));
                                            }
                                        }
                                    }
                                   
                                }
                            }

                            // Non-MP sell SL: a trigger below the price fails with OE24, mirroring
                            // the buy rule.
                            if (order.ProductType != Constants.C_S_PRODUCTTYPE_MP_TEXT && order.TriggerPrice.Length > 0)
                            {
                                if (order.OrderSide == "SELL")
                                {
                                    if (Convert.ToDouble(order.Price) > 0 && Convert.ToDouble(order.TriggerPrice) > 0)
                                    {
                                        if (Convert.ToDouble(order.TriggerPrice) < Convert.ToDouble(order.Price))
                                        {
                                            iErrorFlag = 1;
                                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE24"));
                                        }
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        // An SL order with an empty price gets OE14 here as well as from the
                        // general empty-price check above.
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE14"));
                    }



                    // Every SL order needs a strictly positive trigger. An empty trigger gives
                    // OE26; zero or negative gives OE25.
                    if (order.TriggerPrice.Length > 0)
                    {
                        if (Convert.ToDouble(order.TriggerPrice) <= 0)
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE25"));
                        }
                    }
                    else
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE26"));
                    }
                    // IOC validity is refused for SL orders in every segment except 2, 13 and 38.
                    if (order.ScripDetails.MarketSegmentId != 2 && order.ScripDetails.MarketSegmentId != 13 && order.ScripDetails.MarketSegmentId != 38)
                    {
                        if (order.Validity == "IOC")
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE27"));
                        }
                    }

                }

                // A regular limit order may send an empty or zero trigger, but no other value.
                if (order.OrderType == "RL")
                {
                    if (order.TriggerPrice.Length > 0)
                    {
                        if (Convert.ToDouble(order.TriggerPrice) != 0)
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE28"));
                        }
                    }
                }

                // Orders on instruments named SPOT, CUR or COM are always rejected with OE29,
                // whatever the segment.
                if (order.ScripDetails.InstrumentName == "SPOT" || order.ScripDetails.InstrumentName == "CUR" || order.ScripDetails.InstrumentName == "COM")
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE29"));
                }

                // MP validity depends on segment: segment 3 needs EOSESS, and every other segment
                // needs DAY.
                if (order.ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    if (order.ScripDetails.MarketSegmentId == 3)
                    {
                        if (order.Validity != "EOSESS")
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE102"));
                        }
                    }
                    else if (order.ScripDetails.MarketSegmentId == 4)
                    {
                        if (order.Validity != "DAY")
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE30"));
                        }
                    }

                    else
                    {
                        if (order.Validity != "DAY" && order.ScripDetails.MarketSegmentId != 3)
                        {
                            iErrorFlag = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE30"));
                        }
                    }
                }

                // A regular IOC order may not disclose any quantity.
                if (order.OrderType == "RL" && order.Validity == "IOC" && order.DisclosedQty > 0)
                {
                    iErrorFlag = 1;
                    sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE31"));
                }

                // CA orders are accepted only in segment 1 and only with IOC validity. A wrong
                // segment reuses the OE6 order-type message.
                if (order.OrderType == "CA")
                {
                    if (order.ScripDetails.MarketSegmentId != 1)
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE6"));
                    }
                    if (order.Validity != "IOC")
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|Only IOC validity supported for CA order type");
                    }
                }

                // CB orders are accepted only in segment 1; their validity is not restricted here.
                if (order.OrderType == "CB")
                {
                    if (order.ScripDetails.MarketSegmentId != 1)
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE6"));
                    }
                }

                // GTD orders need a Days value, and the mapped segment decides its range. Ids 1
                // and 8 only need at least 1, ids 16, 64 and 16384 are not range-checked, and the
                // rest must be 1 to 7. Days is parsed with Convert.ToInt16, so a non-numeric value
                // ends in the catch block with flag 1.
                if (order.Validity == "GTD")
                {
                    if (order.Days.Length > 0)
                    {
                        if (order.ScripDetails.MapMarketSegmentId == 1 || order.ScripDetails.MapMarketSegmentId == 8)
                        {
                            if (Convert.ToInt16(order.Days) < 1)
                            {
                                iErrorFlag = 1;
                                sbErrMsg.Append("|GTD days value should not be less than 1");
                            }
                        }
                        else if (order.ScripDetails.MapMarketSegmentId != 16 && order.ScripDetails.MapMarketSegmentId != 64 && order.ScripDetails.MapMarketSegmentId != 16384)
                        {
                            if (Convert.ToInt16(order.Days) < 1 || Convert.ToInt16(order.Days) > 7)
                            {
                                iErrorFlag = 1;
                                sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE32"));
                            }
                        }
                    }
                    else
                    {
                        iErrorFlag = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE33"));
                    }

                }

                // Dispatches to the subclass hook by instrument name. Names not listed, including
                // SPOT, CUR and COM, leave the result empty and so skip conversion.
                string strInstType = order.ScripDetails.InstrumentName;
                string strErrorString = "";
                switch (strInstType)
                {
                    case "EQUITIES":
                        strErrorString = IsValidEquityOrder(order);
                        break;
                    case "FUTIDX":
                    case "FUTIVX":
                        strErrorString = IsValidFUTIDXOrder(order);
                        break;
                    case "FUTSTK":
                        strErrorString = IsValidFUTSTKOrder(order);
                        break;
                    case "OPTIDX":
                        strErrorString = IsValidOPTIDXOrder(order);
                        break;
                    case "OPTSTK":
                        strErrorString = IsValidOPTSTKOrder(order);
                        break;
                    case "FUTCOM":
                    case "OPTFUT":
                    case "OPTCOM":
                    case "COMDTY":
                        strErrorString = IsValidFUTCOMOrder(order);
                        break;
                    case "FUTCUR":
                    case "FUTINT":
                    case "OPTCUR":
                    case "FUTIRD":
                    case "FUTIRT":
                    case "FUTIRC":
                    case "FUTIRF":
                        strErrorString = IsValidFUTCUROrder(order);
                        break;
                    case "SPTCOM":
                    case "AUCBI":
                    case "AUCSO":
                    case "AUCTBI":
                    case "AUCTSO":
                        // For spot and auction names the exchange name picks the hook: NSEL uses
                        // the SPTCOM hook, and any other exchange uses the FUTCOM hook.
                        if (order.ScripDetails.ExchangeName == "NSEL")
                        {
                            strErrorString = IsValidSPTCOMOrder(order);
                        }
                        else
                        {
                            strErrorString = IsValidFUTCOMOrder(order);
                        }
                        break;
                }

                // An MSE-FIM exchange always uses the equity hook, replacing whatever the switch
                // chose.
                if (order.ScripDetails.ExchangeName == "MSE-FIM")
                {
                    strErrorString = IsValidEquityOrder(order);
                }

                //Check for specific exchange rules
                if (strErrorString.Length > 0)
                {
                    // The hook result must contain '|'. With none, IndexOf returns -1, Substring
                    // throws and the catch sets flag 1. Convert.ToInt16 also throws on a
                    // non-numeric prefix.
                    int iIndex = strErrorString.IndexOf("|");
                    int iError = Convert.ToInt16(strErrorString.Substring(0, iIndex));
                    // Only a prefix of 1 counts as an error. Its messages are appended starting at
                    // the '|', so the separator format is kept: "1|bad tick" adds "|bad tick".
                    if (iError == 1)
                    {
                        iErrorFlag = iError;
                        sbErrMsg.Append(strErrorString.Substring(iIndex));
                    }
                    //If there is already error message in StringBuilder, and if the strErrorString doesn't contain errorOccured as '1', then do not add strErrorString to StringBuilder, as 
                    //strErrorString may contain user side validation messages only, but not exchange validation messages. 

                    if (iErrorFlag == 0)
                    {
                        // Conversion runs only when no error is flagged. dDecimalLocator starts at
                        // 100, the multiplier for segments that do not read the scrip's own
                        // locator.
                        double dPrice = 0.0;
                        double dPriceX = 0.0;
                        double dTriggerPrice = 0.0;
                        double dDecimalLocator = Convert.ToDouble(100);

                        // The trigger is read only for SL orders. Every other order type leaves it
                        // at 0, so the TriggerPrice written back below is "0".
                        if (order.OrderType == "SL")
                            dTriggerPrice = Convert.ToDouble(order.TriggerPrice);
                        // Price cannot be empty here, because an empty price sets the flag and
                        // skips this block.
                        dPriceX = Convert.ToDouble(order.Price);

                        #region PRICE CONVERSION
                        ////PRICE CONVERSION
                        if (order.ScripDetails.StrikePrice.Length > 0 && Convert.ToDouble(order.ScripDetails.StrikePrice) > 0)
                        {
                            // Only positive strikes are scaled; otherwise dPrice stays 0. Mapped
                            // segment 1024 or 268435456 with OPTCUR multiplies by 10000, and 2048
                            // by 10000000. Segment 4096 uses the scrip's locator, or 100 when the
                            // locator is empty or "0", and all others use 100. Strike "2450.5" in
                            // another mapped segment becomes 245050.
                            if ((order.ScripDetails.MapMarketSegmentId == 1024 || order.ScripDetails.MapMarketSegmentId == 268435456) && strInstType == "OPTCUR")
                                dPrice = Convert.ToDouble(order.ScripDetails.StrikePrice) * 10000;
                            else if (order.ScripDetails.MapMarketSegmentId == 2048)
                                dPrice = Convert.ToDouble(order.ScripDetails.StrikePrice) * 10000000;
                            else if (order.ScripDetails.MapMarketSegmentId == 4096)
                            {
                                // A locator of "0" would zero the strike, so it falls back to 100
                                // just like an empty one.
                                if (order.ScripDetails.DecimalLocator.Length > 0 && order.ScripDetails.DecimalLocator != "0")
                                {
                                    dPrice = Convert.ToDouble(order.ScripDetails.StrikePrice) * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                }
                                else
                                {
                                    dPrice = Convert.ToDouble(order.ScripDetails.StrikePrice) * dDecimalLocator;
                                }
                            }
                            else
                                dPrice = Convert.ToDouble(order.ScripDetails.StrikePrice) * 100;


                        }
                        //Fix for Decimallocator sent as 0 so always sending 100
                        if (order.ScripDetails.DecimalLocator.Length == 0 || order.ScripDetails.DecimalLocator == "0")
                            order.ScripDetails.DecimalLocator = "100";

                        // Written unconditionally, so an order with no strike or a non-positive
                        // strike leaves here with StrikePrice "0".
                        order.ScripDetails.StrikePrice = dPrice.ToString();
                        // After-market orders get product types renamed. Margin and intraday
                        // become the AMO margin type, delivery and carry forward become the AMO
                        // delivery type, and other products keep their name.
                        if (strMarketStatus == "AMO")
                        {
                            if (order.ProductType == Constants.C_S_PRODUCTTYPE_MARGIN_TEXT || order.ProductType == Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT) order.ProductType = Constants.C_S_PRODUCTTYPE_AMO_MARGIN_TEXT;
                            else if (order.ProductType == Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT || order.ProductType == Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT) order.ProductType = Constants.C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT;
                        }
                        ////PRICE CONVERSION
                        #endregion

                        if (order.OrderRequestType == 1)
                        {
                            // New orders (request type 1) always send order time "0", whatever the
                            // caller set.
                            order.OrderTime = "0";
                        }

                        // Per-segment conversion, with two disclosed-quantity rules. Most segments
                        // clear it to 0 when it is not below quantity. Segments 5, 9, 11, 18, 19,
                        // 21, 25 and 34 instead fill it with the full quantity when it is 0 or
                        // above quantity. Segments with no case, such as 6 or 8, keep price,
                        // trigger and disclosed quantity as they are.
                        switch (order.ScripDetails.MarketSegmentId)
                        {
                            case 1:
                                // Disclosed quantity equal to or above quantity drops to 0, so 500
                                // of 500 becomes 0 while 100 of 500 stays.
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                // Price and trigger are multiplied by the fixed 100, so price
                                // 101.25 becomes 10125 and a trigger of 0 stays 0.
                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segments 2, 3, 4 and 7 repeat the segment 1 conversion exactly.
                            case 2:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 3:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 4:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 7:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segments 13 and 38 scale by the scrip's own locator, which was set
                            // to "100" earlier if it was empty or "0". Locator 10000 turns price
                            // 83.25 into 832500.
                            case 13:
                            case 38:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 5:
                                // In segment 5 the auction instrument names always disclose 0. Any
                                // other order with disclosed 0 or above quantity discloses the
                                // full quantity, e.g. quantity 200 with disclosed 0 becomes 200.
                                if (strInstType == "AUCBI" || strInstType == "AUCSO" || strInstType == "AUCTBI" || strInstType == "AUCTSO")
                                    order.DisclosedQty = 0;
                                else if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 21:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;

                                dPriceX = dPriceX * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 25:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;

                                dPriceX = dPriceX * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 19:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;

                                dPriceX = dPriceX * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segment 11 fills disclosed quantity like segment 5 but scales by the
                            // scrip's locator.
                            case 11:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segment 9 applies the fill rule first and then zeroes disclosed
                            // quantity for the auction names, so auction orders always end with 0.
                            case 9:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;
                                if (order.ScripDetails.InstrumentName == "AUCBI" || order.ScripDetails.InstrumentName == "AUCSO" || order.ScripDetails.InstrumentName == "AUCTBI" || order.ScripDetails.InstrumentName == "AUCTSO")
                                    order.DisclosedQty = 0;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segments 15 and 17 also rename the instrument to SPTCOM on the order
                            // itself. Segment 15 scales by the scrip's locator, and segment 17 by
                            // the fixed 100.
                            case 15:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                order.ScripDetails.InstrumentName = "SPTCOM";
                                break;
                            case 17:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                order.ScripDetails.InstrumentName = "SPTCOM";
                                break;
                            // Segment 16 clears disclosed quantity like segment 1 and scales by
                            // the scrip's locator.
                            case 16:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;

                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segment 18 fills disclosed quantity with the full quantity and
                            // scales by the fixed 100.
                            case 18:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segment 33 never carries a trigger: TriggerPrice is forced to "0"
                            // and only price is scaled. A locator string that parses to 0 but is
                            // not exactly "0", such as "0.0", was not replaced by the earlier
                            // default, so it falls back to 100 here.
                            case 33:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                }
                                if (dDecimalLocator != 0)
                                    dPriceX = dPriceX * dDecimalLocator;
                                else
                                    dPriceX = dPriceX * 100;
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = "0";
                                break;
                            // Segments 31 and 32 scale by the scrip's locator, with a literal 100
                            // as the fallback.
                            case 31:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * 100;
                                    dTriggerPrice = dTriggerPrice * 100;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            case 32:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * 100;
                                    dTriggerPrice = dTriggerPrice * 100;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segment 37 scales by the scrip's locator, like segments 13 and 38.
                            case 37:
                                if (order.DisclosedQty >= order.Quantity)
                                    order.DisclosedQty = 0;
                                if (order.ScripDetails.DecimalLocator.Length > 0)
                                {
                                    dDecimalLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                else
                                {
                                    dPriceX = dPriceX * dDecimalLocator;
                                    dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                }
                                order.Price = dPriceX.ToString();
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                            // Segment 34 fills disclosed quantity with the full quantity and
                            // scales by the fixed 100.
                            case 34:
                                if (order.DisclosedQty > order.Quantity || order.DisclosedQty == 0)
                                    order.DisclosedQty = order.Quantity;

                                dPriceX = dPriceX * dDecimalLocator;
                                order.Price = dPriceX.ToString();
                                dTriggerPrice = dTriggerPrice * dDecimalLocator;
                                order.TriggerPrice = dTriggerPrice.ToString();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and turns the result into an error, including parse
                // failures on price, trigger, days, locator or the hook result. Messages appended
                // before the throw remain, and changes already written to the order stay.
                iErrorFlag = 1;
                ErrorLog.WriteLog("Exchange", "IsValidOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            finally
            {
                // A bare "|" keeps the flag-then-separator format when there are no messages. A
                // clean order returns "0|", and an exception with no messages returns "1|".
                if (sbErrMsg.Length == 0) 
                    sbErrMsg.Append("|");
                // The flag goes in front only after all messages are in, so callers can read the
                // first character and split the rest on '|'.
                sbErrMsg.Insert(0, iErrorFlag.ToString());
            }
            return sbErrMsg.ToString();
        }

        /// <summary>
        /// Returns true only when the scrip's IsScripPresent returns 0; any other return gives
        /// false. Exceptions are logged and rethrown, so callers must handle them.
        /// </summary>
        protected static bool IsValidScrip(Scrip scrip)
        {
            bool bIsValid = false;
            try
            {
                int iResult = scrip.IsScripPresent();
                if (iResult == 0)
                    bIsValid = true;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Exchange", "IsValidScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return bIsValid;
        }


        /// <summary>
        /// Builds a fresh list of allowed product type strings for a segment on every call. A
        /// segment not in the switch gets an empty list, so IsValidOrder rejects every product
        /// there with OE2.
        /// </summary>
        private static ArrayList GetProductTypes(int marketSegmentId, string strManagerVersion)
        {
            ArrayList alstProducts = new ArrayList();

            try
            {
                switch (marketSegmentId)
                {
                    // These segments allow margin, delivery, MTF, MP and PTST, whatever the
                    // manager version.
                    case 1:
                    case 3:
                    case 15:
                    case 17:
                    case 31:
                    case 32:
                    case 37:
                        alstProducts.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
                        alstProducts.Add(Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
                        alstProducts.Add(Constants.C_S_PRODUCTTYPE_MTF_TEXT);
                        alstProducts.Add(Constants.C_S_PRODUCTTYPE_MP_TEXT);
                        alstProducts.Add(Constants.C_S_PRODUCTTYPE_PTST_TEXT);
                        break;
                    case 2:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 16:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 25:
                    case 26:
                    case 34:
                    case 38:
                    case 39:

                        if (strManagerVersion == "9.1.0.5+" || GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion))
                        {
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT);
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT);
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_MP_TEXT);
                        }
                        else
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);


                        break;
                    // Segment 9 allows delivery, margin and MP.
                    case 9:

                        if (marketSegmentId == 9)
                        {
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_MP_TEXT);
                        }

                        break;

                    // Segment 33 allows only the OFS product type.
                    case 33:
                        if (marketSegmentId == 33)
                        {
                            alstProducts.Add(Constants.C_S_PRODUCTTYPE_OFS_TEXT);
                        }

                        break;
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Exchange", "GetProductTypes", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return alstProducts;
        }

        /// <summary>
        /// Returns a new list of validity strings for a segment. IsValidOrder matches validity
        /// exactly and case-sensitively, so segment 9 needs both FillOrKill and FILLORKILL to
        /// accept either spelling. Unlisted segments give an empty list, and every validity then
        /// fails with OE3.
        /// </summary>
        private static ArrayList GetValidity(int marketSegmentId)
        {
            ArrayList alstValidity = new ArrayList();

            try
            {
                switch (marketSegmentId)
                {
                    case 1:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        alstValidity.Add("GTD");
                        break;
                    case 2:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        break;
                    case 3:
                        // Segment 3 uses session-based names instead of DAY, matching the EOSESS
                        // checks in the AMO and MP rules of IsValidOrder.
                        alstValidity.Add("EOSESS");
                        alstValidity.Add("EOTODY");
                        alstValidity.Add("EOSTLM");
                        alstValidity.Add("IOC");
                        alstValidity.Add("GTD");
                        break;
                    case 4:
                    case 19:
                    case 21:
                    case 25:
                        alstValidity.Add("DAY");
                        alstValidity.Add("GTD");
                        alstValidity.Add("GTC");
                        alstValidity.Add("IOC");
                        alstValidity.Add("FOK");
                        break;
                    case 5:
                    case 7:
                    case 11:
                    case 18:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        alstValidity.Add("GTD");
                        alstValidity.Add("GTC");
                        alstValidity.Add("EOS");
                        break;
                    case 13:
                    case 38:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        break;
                    case 17:
                        alstValidity.Add("DAY");
                        alstValidity.Add("EOS");
                        alstValidity.Add("IOC");
                        alstValidity.Add("GTD");
                        alstValidity.Add("GTC");
                        break;
                    case 16:
                    case 37:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        alstValidity.Add("EOS");
                        break;
                    case 15:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        alstValidity.Add("EOS");
                        break;
                    case 9:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        alstValidity.Add("GTD");
                        alstValidity.Add("GTC");
                        alstValidity.Add("FillOrKill");
                        alstValidity.Add("EOS");
                        alstValidity.Add("FILLORKILL");
                        break;
                    // Segment 33 accepts only DAY.
                    case 33:
                        alstValidity.Add("DAY");
                        break;
                    // Segments 31 and 32 share most of their list; segment 32 adds AT BEST.
                    case 31:
                        alstValidity.Add("DAY");
                        alstValidity.Add("AON");
                        alstValidity.Add("FOK");
                        alstValidity.Add("GTC");
                        alstValidity.Add("GTW");
                        alstValidity.Add("GTM");
                        alstValidity.Add("GTD");
                        break;
                    case 32:
                        alstValidity.Add("DAY");
                        alstValidity.Add("AON");
                        alstValidity.Add("FOK");
                        alstValidity.Add("GTC");
                        alstValidity.Add("GTW");
                        alstValidity.Add("GTM");
                        alstValidity.Add("GTD");
                        alstValidity.Add("AT BEST");
                        break;
                    case 34:
                        alstValidity.Add("DAY");
                        alstValidity.Add("IOC");
                        alstValidity.Add("GTD");
                        alstValidity.Add("GTC");
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Exchange", "GetProductTypes", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }

            return alstValidity;
        }

        /// <summary>
        /// Maps the exchange dictionary to segment ids on first use and caches the result in the
        /// field. Each key that is set to exactly "ON" enables one or two ids, e.g. "16" enables 5
        /// and 6, and "8" enables 3. Every listed key must exist. A missing key or a null
        /// dictionary throws; the catch logs it, leaves the cache null so the next call tries
        /// again, and returns an empty list, so this order fails with OE1.
        /// </summary>
        private ArrayList GetAllowedSegments(Dictionary<string, string> dcExchAllowed)
        {
            try
            {
                // Once built, the cache is returned without reading dcExchAllowed again. Later
                // changes to the dictionary have no effect on this instance.
                if (alstSegments == null)
                {
                    alstSegments = new ArrayList();

                    string getSegment1 = dcExchAllowed["1"];
                    string getSegment2 = dcExchAllowed["2"];
                    string getSegment8 = dcExchAllowed["8"];
                    string getSegment4 = dcExchAllowed["4"];
                    string getSegment16 = dcExchAllowed["16"];
                    string getSegment64 = dcExchAllowed["64"];
                    string getSegment256 = dcExchAllowed["256"];
                    string getSegment1024 = dcExchAllowed["1024"];
                    string getSegment2048 = dcExchAllowed["2048"];
                    string getSegment268435456 = dcExchAllowed["268435456"];
                    string getSegment512 = dcExchAllowed["512"];
                    string getSegment4096 = dcExchAllowed["4096"];
                    string getSegment8192 = dcExchAllowed["8192"];
                    string getSegment16384 = dcExchAllowed["16384"];
                    string getSegment65536 = dcExchAllowed["65536"];
                    string getSegment262144 = dcExchAllowed["262144"];
                    string getSegment32768 = dcExchAllowed["32768"];
                    string getSegment536870912 = dcExchAllowed["536870912"];
                    string getSegment524288 = dcExchAllowed["524288"];
                    string getSegment1048576 = dcExchAllowed["1048576"];
                    string getSegment134217728 = dcExchAllowed["134217728"];
                    string getSegment8388608 = dcExchAllowed["8388608"];

                    // Values are compared exactly, so "on" or "On" leaves the segment disabled.
                    if (getSegment1 == "ON") alstSegments.Add(1);
                    if (getSegment2 == "ON") alstSegments.Add(2);
                    if (getSegment8 == "ON") alstSegments.Add(3);
                    if (getSegment4 == "ON") alstSegments.Add(4);
                    // Each of these keys switches on two segment ids at once.
                    if (getSegment16 == "ON")
                    {
                        alstSegments.Add(5);
                        alstSegments.Add(6);
                    }
                    if (getSegment65536 == "ON")
                    {
                        alstSegments.Add(21);
                        alstSegments.Add(22);
                    }
                    if (getSegment262144 == "ON")
                    {
                        alstSegments.Add(25);
                        alstSegments.Add(26);
                    }
                    if (getSegment32768 == "ON")
                    {
                        alstSegments.Add(19);
                        alstSegments.Add(20);
                    }
                    if (getSegment64 == "ON")
                    {
                        alstSegments.Add(7);
                        alstSegments.Add(8);
                    }
                    if (getSegment256 == "ON")
                    {
                        alstSegments.Add(9);
                        alstSegments.Add(10);
                    }
                    if (getSegment1024 == "ON")
                    {
                        alstSegments.Add(11);
                        alstSegments.Add(12);
                    }
                    if (getSegment2048 == "ON")
                    {
                        alstSegments.Add(13);
                        alstSegments.Add(14);
                    }
                    if (getSegment268435456 == "ON")
                    {
                        alstSegments.Add(38);
                        alstSegments.Add(39);
                    }
                    // Each of these keys enables a single segment id.
                    if (getSegment512 == "ON")
                    {
                        alstSegments.Add(15);
                    }
                    if (getSegment4096 == "ON")
                    {
                        alstSegments.Add(16);
                    }
                    if (getSegment8192 == "ON")
                    {
                        alstSegments.Add(17);
                    }
                    if (getSegment16384 == "ON")
                    {
                        alstSegments.Add(18);
                    }
                    if (getSegment536870912 == "ON")
                    {
                        alstSegments.Add(33);
                    }
                    if (getSegment524288 == "ON") alstSegments.Add(31);
                    if (getSegment1048576 == "ON") alstSegments.Add(32);
                    if (getSegment134217728 == "ON") alstSegments.Add(37);
                    if (getSegment8388608 == "ON") alstSegments.Add(34);

                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Exchange", "GetAllowedSegments", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                alstSegments = null;
                return new ArrayList();
            }

            // Returns the cached field itself, so the list IsValidOrder receives and the field are
            // the same object.
            return alstSegments;
        }
        #endregion
        #region Public Methods
        #endregion
    }
}
