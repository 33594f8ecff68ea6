/*
 * Holds one cash or spot order as properties backed by private fields, and validates it.
 * IsValidOrder picks the validator from ScripDetails.InstrumentId. Equity-cash and spot orders go
 * to IsValidEquityOrder, which runs every rule in turn and collects all failures rather than
 * stopping at the first. It also calls CheckProductType and CheckValidity, then returns the text
 * "code|message|message…". Forward, FX and EquityB instruments get a fixed unsuccessful result,
 * and any other instrument gets an empty string. Validation reads .Length on ScripDetails and the
 * string properties, so they need non-null values first; otherwise the exception is logged and
 * rethrown.
 */
using System.Collections;
using System.Text;
using DaldeRel;
using LORVETRO.UserBL;
using System;
using LORVETRO.Constant;

namespace IxtaRix
{
    /// <summary>
    /// Order object for the cash and spot segments. Members in the IOrder Members region, including
    /// the validators, serve the IOrder contract. Members in the Properties region are extra data,
    /// and validation reads only MCXSXEQDisclosedQtyPerc from them.
    /// </summary>
    public class CashNSpotOrder : IOrder
    {
        #region IOrder Members
        /// <summary>
        /// Stored in bisBulkOrder, which starts false. No validation rule in this class reads it.
        /// </summary>
        public bool IsForBulkOrder
        {
            get
            {
                return bisBulkOrder;
            }

            set
            {
                bisBulkOrder = value;
            }
        }

        /// <summary>
        /// Compared against Constants.OrderRequestType values. Validation accepts only PlaceOrder,
        /// ModifyOrder and CancelOrder. ModifyOrder also reverses the trigger-versus-price rule for
        /// Margin Plus orders.
        /// </summary>
        public int OrderRequestType
        {
            get
            {
                return intOrderReqType;
            }
            set
            {
                intOrderReqType = value;
            }

        }
        /// <summary>
        /// Backing field for IsForBulkOrder. It is declared among the properties rather than in the
        /// Member Variables region.
        /// </summary>
        bool bisBulkOrder = false;
        
        /// <summary>
        /// CL Order ID
        /// </summary>
        public int ClientOrderId
        {
            get
            {
                return intClientOrderId;
            }
            set
            {
                intClientOrderId = value;
            }
        }
        /// <summary>
        /// Trigger checks treat the exact text "BUY" as a buy. Any other non-empty value, including
        /// lower-case "buy", goes through the sell branch.
        /// </summary>
        public string OrderSide
        {
            get
            {
                return strOrderSide;
            }
            set
            {
                strOrderSide = value;
            }
        }
        /// <summary>
        /// Validation accepts only the codes "RL", "RL MKT", "SL", "SL MKT", "CA" and "CB". The
        /// comparison is exact and case-sensitive.
        /// </summary>
        public string OrderType
        {
            get
            {
                return strOrderType;
            }
            set
            {
                strOrderType = value;
            }
        }
        /// <summary>
        /// Must be positive, have at most 8 digits, and, outside market segment 15, be a whole
        /// multiple of the scrip's MarketLot.
        /// </summary>
        public int Quantity
        {
            get
            {
                return intQuantity;
            }
            set
            {
                intQuantity = value;
            }
        }
        /// <summary>
        /// Stored as given; no validation rule in this class reads it.
        /// </summary>
        public string ProtPercentage
        {
            get
            {
                return strProtPercentage;
            }
            set
            {
                strProtPercentage = value;
            }
        }

        /// <summary>
        /// Kept as decimal text. Validation parses it with double.Parse, so non-numeric text
        /// throws, and multiplies it by 100 before the tick-size check. An empty Price counts as 0
        /// in that conversion but is reported as invalid by the price check.
        /// </summary>
        public string Price
        {
            get
            {
                return strPrice;
            }
            set
            {
                strPrice = value;
            }
        }
        /// <summary>
        /// An empty string means the order has no trigger. All trigger checks are skipped then,
        /// except the rule that SL orders need one.
        /// </summary>
        public string TriggerPrice
        {
            get
            {
                return strTriggPrice;
            }
            set
            {
                strTriggPrice = value;
            }
        }
        public string ProductType
        {
            get
            {
                return strProductType;
            }
            set
            {
                strProductType = value;
            }
        }
        /// <summary>
        /// One of the seven codes listed in CheckValidity. Several rules further restrict it by
        /// order type, such as CA needing IOC, or by exchange, such as Margin Plus regular orders.
        /// </summary>
        public string Validity
        {
            get
            {
                return strValidity;
            }
            set
            {
                strValidity = value;
            }
        }
        /// <summary>
        /// Parsed with int.Parse, and only when non-empty. It is allowed only with the EOTODY
        /// validity (must be 0) or the GTD validity (must be 0 or more).
        /// </summary>
        public string Days
        {
            get
            {
                return strDays;
            }
            set
            {
                strDays = value;
            }
        }

        /// <summary>
        /// Must be set before validation, since almost every rule reads a field of it. A null Scrip
        /// throws, which the catch block logs and rethrows.
        /// </summary>
        public Scrip ScripDetails
        {
            get
            {
                return objScrip;
            }
            set
            {
                objScrip = value;
            }
        }

        /// <summary>
        /// Zero means nothing disclosed and passes most disclosed-quantity rules. Non-zero values
        /// are bounded by Quantity, by MarketLot and by per-segment minimums.
        /// </summary>
        public int DisclosedQty
        {
            get
            {
                return intDiscQty;
            }
            set
            {
                intDiscQty = value;
            }
        }

        public string OrderTime
        {
            get
            {
                return strOrderTime;
            }
            set
            {
                strOrderTime = value;
            }
        }

        /// <summary>
        /// Needed for modify and cancel requests, where it must be at least 5 characters long.
        /// </summary>
        public string GatewayOrderId
        {
            get
            {
                return strGatewayOrderId;
            }
            set
            {
                strGatewayOrderId = value;
            }

        }
        /// <summary>
        /// For modify and cancel requests, this may be empty only when AMOId is set.
        /// </summary>
        public string ExchangeOrderId
        {
            get
            {
                return strExchangeOrderId;
            }
            set
            {
                strExchangeOrderId = value;
            }

        }

        /// <summary>
        /// For modify and cancel requests, a non-empty AMOId lifts the need for ExchangeOrderId.
        /// </summary>
        public string AMOId
        {
            get
            {
                return strAMOId;
            }
            set
            {
                strAMOId = value;
            }
        }
        public string MarketStatus
        {
            get
            {
                return strMarketStatus;
            }
            set
            {
                strMarketStatus = value;
            }
        }

        /// <summary>
        /// When this is "OPEN" or "1" and ScripDetails.SPOS is "12" or "1", the session checks
        /// apply. Only RL orders are allowed, Margin Plus is refused, and on NSE only DAY validity
        /// and a positive price are accepted.
        /// </summary>
        public string NSESPOSMarketStatus
        {
            get
            {
                return strNSESPOSMarketStatus;
            }
            set
            {
                strNSESPOSMarketStatus = value;
            }
        }
        
        /// <summary>
        /// to validate the Equity Orders
        /// </summary>
        /// <returns>the result code and the error messages, separated by '|'</returns>
        private string IsValidEquityOrder()
        {
            // Receives the combined "code|messages" text built at the end.
            string strReturnResult = "";
            // Holds Price in hundredths for the tick and trigger comparisons. For example,
            // "101.25" becomes 10125.
            int intPrice = 0;
            int intTriggerPrice = 0;
            // Used twice: first as the allowed number of decimal places for MSE-FIM prices, then
            // overwritten with the final Success or UnSuccess code.
            int intReturnCode = 0;
           
            try
            {
                // b1 collects every direct field rule, and b2 and b3 take the results of
                // CheckProductType and CheckValidity. Each failed rule only clears a flag and
                // appends a message, so one call reports every problem at once.
                bool b1 = true;
                bool b2 = true;
                bool b3 = true;
               

                StringBuilder strMessages = new StringBuilder();	// For Error Messages

                //Symbol Check
                if (ScripDetails.Symbol.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE51") + "|");
                }

                //ExchangeID Check
                if (ScripDetails.ExchangeName.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE52") + "|");
                }

                //InstrumentID Check
                if (ScripDetails.InstrumentName.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE53") + "|");
                }

                //Series Check
                if (ScripDetails.Series.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE54") + "|");
                }

                if (OrderSide.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE55") + "|");
                }

                // Cash and spot scrips must carry no strike price or option type. An expiry date
                // is allowed only when the exchange name is exactly "MSE-FIM".
                if (ScripDetails.ExpiryDate.Length > 0 && ScripDetails.ExchangeName != "MSE-FIM")
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE56") + "|");
                }

                if (ScripDetails.StrikePrice.Length > 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE57") + "|");
                }

                if (ScripDetails.OptionType.Length > 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE58") + "|");
                }

                if (ScripDetails.TokenNo.ToString().Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE59") + "|");
                }

                //Order Type
                if (OrderType.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE62") + "|");
                }

                // The nested rules run only when an order type was given, because an empty type
                // has already been reported with OE62.
                if (OrderType.Length > 0)
                {
                    // Unknown types get OE6. The CB and CA segment checks below also append OE6,
                    // so the message can appear more than once in the result.
                    if (OrderType != "RL" && OrderType != "RL MKT" && OrderType != "SL" && OrderType != "SL MKT" && OrderType != "CA" && OrderType != "CB")
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE6") + "|");
                    }

                    // This session rule applies on any exchange. The Validity and price rules that
                    // follow apply only when ExchangeName is "NSE".
                    if (OrderType != "RL" && (ScripDetails.SPOS == "12" || ScripDetails.SPOS == "1") && (strNSESPOSMarketStatus == "OPEN" || strNSESPOSMarketStatus == "1"))
                    {
                        b1 = false;
                        strMessages.Append("Only Regular Order is allowed|");
                    }

                    if (ScripDetails.ExchangeName == "NSE")
                    {
                        if (Validity != "DAY" && (ScripDetails.SPOS == "12" || ScripDetails.SPOS == "1") && (strNSESPOSMarketStatus == "OPEN" || strNSESPOSMarketStatus == "1"))
                        {
                            b1 = false;
                            strMessages.Append("Only Day Validity is allowed |");
                        }

                        // Price.Length == 0 is checked first, so double.Parse never sees an empty
                        // string here. A price of zero or less counts as a market order and is
                        // refused during the session.
                        if (((Price.Length == 0) || (double.Parse(Price) <= 0)) && (ScripDetails.SPOS == "12" || ScripDetails.SPOS == "1") && (strNSESPOSMarketStatus == "OPEN" || strNSESPOSMarketStatus == "1"))
                        {
                            b1 = false;
                            strMessages.Append("Market Order not allowed |");
                        }
                    }
                    
                    if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT && (ScripDetails.SPOS == "12" || ScripDetails.SPOS == "1") && (strNSESPOSMarketStatus == "OPEN" || strNSESPOSMarketStatus == "1"))
                    {
                        b1 = false;
                        strMessages.Append("Margin Plus Product type not Allowed in SPOS session |");
                    }

                    // CB orders are accepted only for MarketSegmentId 1.
                    if (OrderType == "CB")
                    {
                        //Corporate Buyback enabled for market segment
                        if (ScripDetails.MarketSegmentId != 1)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE6") + "|");	// Invalid Order type
                        }
                    }

                    // CA orders need market segment 1, IOC validity and series "SM". Each failure
                    // adds its own message.
                    if (OrderType == "CA")
                    {
                        if (ScripDetails.MarketSegmentId != 1)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE6") + "|");	// Invalid Order type
                        }

                        if (Validity != "IOC")
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE93") + "|");	// Invalid Validity
                        }

                        if(ScripDetails.Series != "SM")
                        {
                            b1 = false;
                            strMessages.Append("Invalid series for corresponding order type selected |");
                        }
                    }
                }



                // This applies to any order type: an "SM" series scrip in segment 1 never accepts
                // the Margin Plus product type.
                if (ScripDetails.Series == "SM" && ScripDetails.MarketSegmentId == 1)
                {
                    if(ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                    {
                        b1 = false;
                        strMessages.Append("MarginPlus product type not allowed for auction scrips|");
                    }
                }


                //Quantity Check
                if (Quantity <= 0 || Quantity.ToString().Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE16") + "|");
                }

                // Counts the characters of the integer text, so 123456789 (9 characters) fails
                // with OE63. A negative value such as -5 has 2 characters and passes this rule,
                // having already failed the rule above.
                if (Quantity.ToString().Length < 1 || Quantity.ToString().Length > 8)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE63") + "|");
                }

                if (Convert.ToString(Quantity).IndexOf('.') != -1)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE85") + "|");
                }

                //Minimum Quantity Check
                if(ScripDetails.MarketSegmentId != 15)
                {
                    if (ScripDetails.MarketLot.Length > 0)
                    {
                        if ((Quantity % Convert.ToInt32(ScripDetails.MarketLot)) != 0)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE41") + " " + ScripDetails.MarketLot + "|");
                        }
                    }
                    else
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE67") + ScripDetails.MarketLot + "|");
                    }
                }
                

                //Price Check
                if (Price.Length == 0 || double.Parse(Price) < 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE15") + "|");
                }

                // For exchanges other than MSE-FIM, a price that fails DecDigits with 2 places is
                // checked again using the scrip's DecimalLocator. OE38 is added only when both
                // checks fail.
                if ((CommonMethods.DecDigits(Price, 2) == false) && ScripDetails.ExchangeName.Trim() != ("MSE-FIM"))
                {
                    if ((CommonMethods.DecDigits(Price, Convert.ToInt32(ScripDetails.DecimalLocator)) == false))
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE38") + "|");
                    }
                }

                else if (ScripDetails.ExchangeName.Trim() == ("MSE-FIM"))
                {
                    if (ScripDetails.DecimalLocator != "0")
                        intReturnCode = ScripDetails.DecimalLocator.Length - 1;
                    if (!(Convert.ToInt32(ScripDetails.DecimalLocator) > Convert.ToInt32("0")))
                        intReturnCode = 2;
                    if (!(CommonMethods.DecDigitsMSX(Price, intReturnCode)))
                    {
                        b1 = false;
                        strMessages.Append("Price can have " + intReturnCode + " decimal places max|");
                    }
                }
                

                // Convert.ToInt32 of a double rounds to the nearest integer rather than
                // truncating. An empty Price gives 0.
                intPrice = Price.Length == 0 ? 0 : Convert.ToInt32(Convert.ToDouble(Price) * 100);

                // PriceTick is in the same hundredths as intPrice. With tick 5, 10125 % 5 = 0 and
                // passes. With tick 10, the remainder is 5, so the order fails with OE39 and the
                // message reads "10 paise". An empty PriceTick fails with OE68.
                if (ScripDetails.PriceTick.Length > 0)
                {
                    if (intPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE39") + " " + ScripDetails.PriceTick + " paise|");
                    }
                }
                else
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                }


                //DisclosedQty Check
                if (DisclosedQty < 0 || DisclosedQty.ToString().Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE17") + "|");
                }
                if (DisclosedQty.ToString().Length < 1 || DisclosedQty.ToString().Length > 8)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE69") + "|");
                }
                if (Convert.ToString(DisclosedQty).IndexOf('.') != -1)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE86") + "|");
                }

                //Minimum Quantity Check
                if(ScripDetails.MarketSegmentId != 15)
                {
                    if (ScripDetails.MarketLot.Length > 0)
                    {
                        if ((DisclosedQty % Convert.ToInt32(ScripDetails.MarketLot)) != 0)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE42") + " " + ScripDetails.MarketLot + "|");
                        }
                    }
                    else
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE67") + ScripDetails.MarketLot + "|");
                    }
                }
                
                // A disclosed quantity above the order quantity fails with OE18, whatever the
                // segment.
                if (DisclosedQty > Quantity)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE18") + "|");
                }

                //to validate disclosed quantity price ,based on market segment
                if (ScripDetails.MarketSegmentId == 15)
                {
                    if(DisclosedQty != 0)
                    {
                        double DiscQty = 0;
                        DiscQty = MCXSXEQDisclosedQtyPerc / 100;

                        if (Quantity * DiscQty > DisclosedQty)
                        {
                            b1 = false;
                            strMessages.Append("Please enter valid disclosed quantity. Disclosed quantity cannot be less than " + MCXSXEQDisclosedQtyPerc.ToString() + "% of quantity|");
                        }
                    }
                }
                else
                {
                    // Segments other than 15 and 3 apply this branch. An NSE SL order may disclose
                    // only 0 or the full quantity; anything in between fails.
                    if (ScripDetails.MarketSegmentId != 3)
                    {
                        if (ScripDetails.ExchangeName == "NSE" && OrderType == "SL")
                        {
                            //Disclosed quantity should be zero for NSE stop loss orders. BSE will default it to the quantity
                            if (DisclosedQty != Quantity)
                            {
                                if (DisclosedQty != 0)
                                {
                                    b1 = false;
                                    strMessages.Append("Disclosed quantity not allowed|");
                                }
                            }
                        }

                        // Integer division sets the floor at one tenth of Quantity. A quantity of
                        // 1000 gives 100, so a disclosed 50 fails with OE19, while a disclosed 0
                        // is exempt. A quantity of 15 gives 1.
                        if (Quantity / 10 > DisclosedQty)
                        {
                            if (DisclosedQty != 0)
                            {
                                b1 = false;
                                strMessages.Append(MsgManager.GetMsgCodeValue("OE19") + "|");
                            }
                        }
                    }
                    else
                    {
                        // In segment 3, a config value of 0 keeps the plain one-tenth rule.
                        // Otherwise the floor is the smaller of the config value and Quantity /
                        // 10. It is enforced only for non-IOC orders that disclose something.
                        if (ConfigManager.CONST_BSEDQ_ALLOWED == 0)
                        {
                            if (Quantity / 10 > DisclosedQty)
                            {
                                if (DisclosedQty != 0)
                                {
                                    b1 = false;
                                    strMessages.Append(MsgManager.GetMsgCodeValue("OE19") + "|");
                                }
                            }
                        }
                        else
                        {
                            int DisclosedQuantity = ConfigManager.CONST_BSEDQ_ALLOWED;
                            int MaxDisclosed = 0;
                            int MaxDQ = 0;
                            MaxDisclosed = Convert.ToInt32(Quantity / 10);
                            // Example: a config of 500 and a quantity of 2000 give min(500, 200) =
                            // 200. A disclosed 150 then fails with OE97 followed by 200.
                            MaxDQ = Math.Min(DisclosedQuantity, MaxDisclosed);

                            if (Validity != "IOC" && DisclosedQty > 0)
                            {
                                if (DisclosedQty < MaxDQ)
                                {
                                    b1 = false;
                                    strMessages.Append(MsgManager.GetMsgCodeValue("OE97") + MaxDQ);
                                }
                            }
                        }
                    }
                }

                //Product type check
                b2 = CheckProductType();

                if (b2 == false)
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE2") + "|");


                // The validity result goes into b3 and, like b2, is combined with b1 at the end.
                b3 = CheckValidity();

                if (b3 == false)
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE3") + "|");

                // All trigger rules are skipped when no trigger price is given. double.Parse
                // throws on non-numeric text.
                if (TriggerPrice.Length > 0)
                {
                    //Trigger Price Check
                    if (double.Parse(TriggerPrice) < 0)
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE70") + "|");
                    }

                    if (CommonMethods.DecDigits(TriggerPrice, 2) == false)
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE71") + "|");
                    }

                    // Converted to hundredths like intPrice, so the same PriceTick divisibility
                    // rule applies to the trigger.
                    intTriggerPrice = Convert.ToInt32(Convert.ToDouble(TriggerPrice) * 100);

                    if (ScripDetails.PriceTick.Length > 0)
                    {
                        if (intTriggerPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE72") + ScripDetails.PriceTick + "|");
                        }
                    }
                    else
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE68") + ScripDetails.PriceTick + "|");
                    }

                    //Order Type Check
                    if (OrderType == "RL")
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE28") + "|");
                    }

                    //Trigger Price and Price Checking
                    if (OrderSide == "BUY")
                    {
                        if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            if (OrderRequestType == (int)Constants.OrderRequestType.ModifyOrder)
                            {
                                if (intTriggerPrice > intPrice && intPrice != 0)
                                {
                                    b1 = false;
                                    strMessages.Append("Trigger price should be less than or equal to price for buy margin plus orders|");
                                }
                            }
                            else
                            {
                                if (intTriggerPrice < intPrice && intPrice != 0)
                                {
                                    b1 = false;
                                    strMessages.Append(MsgManager.GetMsgCodeValue("OE21") + "|");
                                }
                            }
                        }
                        else
                        {
                            if (intTriggerPrice > intPrice && intPrice != 0)
                            {
                                b1 = false;
                                strMessages.Append(MsgManager.GetMsgCodeValue("OE23") + "|");
                            }
                        }
                    }
                    else
                    {
                        if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            if (OrderRequestType == (int)Constants.OrderRequestType.ModifyOrder)
                            {
                                if (intTriggerPrice < intPrice && intPrice != 0)
                                {
                                    b1 = false;
                                    strMessages.Append("Trigger price should be greater than or equal to price for sell margin plus orders|");
                                }
                            }
                            else
                            {
                                if (intTriggerPrice > intPrice && intPrice != 0)
                                {
                                    b1 = false;
                                    strMessages.Append(MsgManager.GetMsgCodeValue("OE22") + "|");
                                }
                            }
                        }
                        else
                        {
                            if (intTriggerPrice < intPrice && intPrice != 0)
                            {
                                b1 = false;
                                strMessages.Append(MsgManager.GetMsgCodeValue("OE24") + "|");
                            }
                        }
                    }
                }
                // Days is parsed only when non-empty, and non-integer text throws. EOTODY needs 0
                // days and GTD needs 0 or more. Days given with any other validity fail with OE74.
                if (Days.Length > 0)
                {
                    //Days check
                    if (Validity == "EOTODY")
                    {
                        if (int.Parse(Days) > 0 || int.Parse(Days) < 0)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE73") + "|");
                        }
                    }
                    else if (Validity == "GTD")
                    {
                        if (int.Parse(Days) < 0)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE73") + "|");
                        }
                    }
                    else
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE74") + "|");
                    }
                }

                // An SL order with a trigger price of exactly 0 fails with OE25. Below, an SL
                // order with no trigger at all fails with OE26.
                if (TriggerPrice.Length > 0)
                {
                    if (OrderType == "SL" && double.Parse(TriggerPrice) == 0 && TriggerPrice.Length > 0)
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE25") + "|");
                    }
                }

                if (OrderType == "SL" && TriggerPrice.Length == 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE26") + "|");
                }
                
                // SL orders may not use IOC validity, except on scrips mapped to the TBill, MIBEX
                // or SLBS market segments.
                if (ScripDetails.MapMarketSegmentId != (int)Constants.MarketSegment.TBill && ScripDetails.MapMarketSegmentId != (int)Constants.MarketSegment.MIBEX && ScripDetails.MapMarketSegmentId != (int)Constants.MarketSegment.SLBS)
                {
                    if (OrderType == "SL" && Validity == "IOC")
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE27") + "|");
                    }
                }

                // IOC orders may not disclose any quantity, in any segment.
                if (Validity == "IOC" && DisclosedQty > 0)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE31") + "|");
                }
                
                if (OrderType == "SL" && double.Parse(Price) == 0 && ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE20") + "|");
                }

                // Regular Margin Plus orders need EOSESS validity on BSE equities (OE102). They
                // need DAY validity on other BSE instruments and on every other exchange (OE30).
                if (OrderType == "RL" && ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    if (Validity != "EOSESS" && ScripDetails.ExchangeName =="BSE" && ScripDetails.InstrumentName == "EQUITIES")
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE102") + "|");
                    }
                    else if (Validity != "DAY" && ScripDetails.ExchangeName == "BSE" && ScripDetails.InstrumentName != "EQUITIES")
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE30") + "|");
                    }
                    else
                    {
                        if (Validity != "DAY" && ScripDetails.ExchangeName != "BSE")
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE30") + "|");
                        }
                    }
                }

                // Any request type other than place, modify or cancel fails with OE7.
                if (OrderRequestType != (int)Constants.OrderRequestType.PlaceOrder && OrderRequestType != (int)Constants.OrderRequestType.ModifyOrder && OrderRequestType != (int)Constants.OrderRequestType.CancelOrder)
                {
                    b1 = false;
                    strMessages.Append(MsgManager.GetMsgCodeValue("OE7") + "|");
                }

                //Order References : GatewayId,ExGatewayId and AMOId
                if (OrderRequestType == (int)Constants.OrderRequestType.ModifyOrder || OrderRequestType == (int)Constants.OrderRequestType.CancelOrder)
                {
                    if (AMOId.Length == 0)
                    {
                        if (ExchangeOrderId.Length == 0)
                        {
                            b1 = false;
                            strMessages.Append(MsgManager.GetMsgCodeValue("OE12") + "|");
                        }
                    }

                    if (GatewayOrderId.Length == 0)
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE10") + "|");
                    }

                    if (GatewayOrderId.Length < 5)
                    {
                        b1 = false;
                        strMessages.Append(MsgManager.GetMsgCodeValue("OE11") + "|");
                    }
                }

                


                // Drops the last separator so the text ends with a message rather than "|".
                // Messages that already end in a space before the "|" keep that space.
                if (strMessages.ToString().EndsWith("|"))
                    strMessages.Remove(strMessages.Length - 1, 1);

                // The order counts as valid only when the field rules, product type and validity
                // all passed.
                if (b1 == true && b2 == true && b3 == true)
                    intReturnCode = (int)Constants.MessageCode.Success;
                else
                    intReturnCode = (int)Constants.MessageCode.UnSuccess;

                // The format is "<code>|<messages>". A valid order yields the Success code
                // followed by "|" and an empty message list.
                strReturnResult = intReturnCode + "|" + strMessages;

                return strReturnResult;
            }
            catch (Exception e)
            {
                // Logs under this class and method name, then rethrows with "throw;", which keeps
                // the original stack trace for the caller.
                ErrorLog.WriteLog("CashNSpotOrder", "IsValidEquityOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                throw;
            }
        }

        /// <summary>
        /// Commodity orders are not allowed for cash/spot orders
        /// </summary>
        /// <returns>the unsuccessful result code and the error message, separated by '|'</returns>
        private static string IsValidCommodityOrder()
        {
            // Static and independent of the order's fields. It always returns the UnSuccess code
            // with the OE29 message, so these instruments are always refused.
            string strReturnResult = "";
            int intRetCode = 0;
            string strReturnMessage = "";
            try
            {

                intRetCode = (int)Constants.MessageCode.UnSuccess;
                strReturnMessage = MsgManager.GetMsgCodeValue("OE29");

                strReturnResult = intRetCode.ToString() + "|" + strReturnMessage;

                return strReturnResult;
            }
            catch (Exception e)
            {
                // The log entry is written under the method name "IsValidEquityOrder", as the
                // string passed here shows.
                ErrorLog.WriteLog("CashNSpotOrder", "IsValidEquityOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                throw;
            }
        }

        /// <summary>
        /// Call the the Equity and Commodity validate methods based on the Parameters
        /// </summary>
        /// <returns></returns>
        public string IsValidOrder()
        {
            // Stays empty when InstrumentId matches none of the five listed product types. Callers
            // then get "", with neither a success nor a failure code.
            string strResult = "";
            //call cash/spot validation
            if (ScripDetails.InstrumentId == (int)Constants.ProductType.EquityCash || ScripDetails.InstrumentId == (int)Constants.ProductType.Spot)
            {
                strResult = IsValidEquityOrder();
            }
            //call commodity validation
            else if (ScripDetails.InstrumentId == (int)Constants.ProductType.Forward || ScripDetails.InstrumentId == (int)Constants.ProductType.FX || ScripDetails.InstrumentId == (int)Constants.ProductType.EquityB)
            {
                strResult = IsValidCommodityOrder();
            }
            return strResult;
        }

        /// <summary>
        /// To verify the product type
        /// Cash and spot
        /// All the CASH's products are valid types.
        /// </summary>
        /// <returns>True if the product is valid otherwise false</returns>
        public bool CheckProductType()
        {
            try
            {
                // The list is rebuilt on every call. ArrayList.Contains compares strings with
                // Equals, so the match is exact and case-sensitive against the six product-type
                // constants.
                bool bCheckProduct = true;
                ArrayList arlList = new ArrayList();
                arlList.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
                arlList.Add(Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
                arlList.Add(Constants.C_S_PRODUCTTYPE_MTF_TEXT);
                arlList.Add(Constants.C_S_PRODUCTTYPE_PTST_TEXT);
                arlList.Add(Constants.C_S_PRODUCTTYPE_MP_TEXT);
                arlList.Add(Constants.C_S_PRODUCTTYPE_OFS_TEXT);

                // The initial true is always overwritten, so the result depends only on list
                // membership.
                bCheckProduct = arlList.Contains(ProductType);

                return bCheckProduct;

            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("CashNSpotOrder", "CheckProductType", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                throw;
            }
        }

        /// <summary>
        /// To verify the Validity code
        /// </summary>
        /// <returns>True if the validity is valid otherwise false</returns>
        public bool CheckValidity()
        {
            try
            {
                // Exactly seven codes are accepted, compared case-sensitively, so "day" fails
                // while "DAY" passes. Other rules narrow this set per order type and exchange.
                bool bCheckValidity = true;
                ArrayList arlList = new ArrayList();
                arlList.Add("DAY");
                arlList.Add("IOC");
                arlList.Add("EOSESS");
                arlList.Add("EOTODY");
                arlList.Add("EOSTLM");
                arlList.Add("EOS");
                arlList.Add("GTD");

                bCheckValidity = arlList.Contains(Validity);
                return bCheckValidity;

            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("CashNSpotOrder", "CheckValidity", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                throw;
            }
        }

        /// <summary>
        /// Stored as given; no validation rule in this class reads it, nor ExpiryValue or
        /// StrikeValue below.
        /// </summary>
        public string BasePrice
        {
            get
            {
                return strBasePrice;
            }
            set
            {
                strBasePrice = value;
            }
        }

        public string ExpiryValue
        {
            get
            {
                return strExpiryValue;
            }
            set
            {
                strExpiryValue = value;
            }
        }

        public string StrikeValue
        {
            get
            {
                return strStrikeValue;
            }
            set
            {
                strStrikeValue = value;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// Extra order attributes stored as given. Among this region's properties, validation reads
        /// only MCXSXEQDisclosedQtyPerc.
        /// </summary>
        public string ParticipantID { get { return strParticipantID; } set { strParticipantID = value; } }
                public string SPOSFlag { get { return strSPOSFlag; } set { strSPOSFlag = value; } }
        public string COL { get { return strCOL; } set { strCOL = value; } }
        public string DualLUT { get { return strDualLUT; } set { strDualLUT = value; } }
        //Sor
        public string SORID { get { return strSORID; } set { strSORID = value; } }
        /// <summary>
        /// Defaults to false through bIsSOR, and is stored together with SORID.
        /// </summary>
        public bool IsSOR { get { return bIsSOR; } set { bIsSOR = value; } }

        public string MPMFFlag { get { return strMP_MFFLAG; } set { strMP_MFFLAG = value; } }
        public string MPPROTPERC { get { return strMP_ProtPerc; } set { strMP_ProtPerc = value; } }
        /// <summary>
        /// A percentage, so 10 means ten percent. The segment-15 disclosed-quantity rule divides it
        /// by 100, and its default of 0 lets any non-zero disclosed quantity pass that rule.
        /// </summary>
        public double MCXSXEQDisclosedQtyPerc { get { return strMCXSXEQDisclosedQtyPerc; } set { strMCXSXEQDisclosedQtyPerc = value; } }
        /// <summary>
        /// Stored as given; no validation rule in this class reads it.
        /// </summary>
        public double MCXSXFAODisclosedQtyPerc { get { return strMCXSXFAODisclosedQtyPerc; } set { strMCXSXFAODisclosedQtyPerc = value; } }
        #endregion

        #region Member Variables

        /// <summary>
        /// String fields start as null. Validation calls .Length on AMOId, ExchangeOrderId,
        /// GatewayOrderId, OrderSide, OrderType, Price, TriggerPrice and Days, so these need
        /// assigning first.
        /// </summary>
        string strAMOId;
        string strExchangeOrderId;
        string strGatewayOrderId;
        string strMarketStatus;
        string strNSESPOSMarketStatus;

        string strOrderSide;
        string strOrderTime;
        string strOrderType;
        string strPrice;
        string strProductType;
        string strProtPercentage;
        string strTriggPrice;
        string strValidity;
        Scrip objScrip;

        /// <summary>
        /// Starts at 0 until OrderRequestType is set. Validation compares it only against the
        /// PlaceOrder, ModifyOrder and CancelOrder constants.
        /// </summary>
        private int intOrderReqType = 0;

        int intQuantity = 0;
        string strDays;
        int intDiscQty = 0;
        int intClientOrderId = 0;
        
        string strParticipantID;
        string strSPOSFlag;
        string strCOL;
        string strDualLUT;

        string strSORID;
        bool bIsSOR = false;

        string strBasePrice;
        string strExpiryValue;
        string strStrikeValue;
        string strMP_MFFLAG;
        string strMP_ProtPerc;
        /// <summary>
        /// Back the two disclosed-quantity percentage properties and default to 0.
        /// </summary>
        double strMCXSXEQDisclosedQtyPerc = 0;
        double strMCXSXFAODisclosedQtyPerc = 0;

        #endregion
    }
}
