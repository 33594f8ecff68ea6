/*
 * Validates futures-style derivative orders before they are accepted, producing a status code
 * followed by every failed check's message, all joined with "|". The class overrides three
 * validators from DerivativeOrder: currency, commodity, and index or stock orders. Each one first
 * calls IsValidFutureOrder for the checks they share, then checks quantity, disclosed quantity,
 * price and trigger price. Prices are scaled to whole tick units using the scrip's DecimalLocator
 * or a configured multiplier, then tested against PriceTick. Nothing is written outside local
 * variables, so the validators can be called in any order and more than once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FT.Constant;
using FT.Tables;
using DaldeRel;

namespace IxtaRix
{
    /// <summary>
    /// Declares no fields of its own. Every check reads members declared elsewhere, such as
    /// Quantity, DisclosedQty, Price, TriggerPrice, Validity, OrderSide, ProductType,
    /// OrderRequestType and ScripDetails.
    /// </summary>
    public class FutureOrder : DerivativeOrder
    {

        #region Protected Member Functions
        /// <summary>
        /// This member function is overriden from base class and used for validation of Currency orders 
        /// </summary>
        protected override string IsValidCurrencyOrder()
        {
           
                // Currency validation runs every check instead of stopping at the first failure,
                // so the caller receives all problems at once. The status code stays 0 until the
                // end decides between the normal and error values.
                int iRetVal = 0;
                // Each appended message ends with "|". The finally block reads this builder even
                // after an exception, so messages gathered before a failure are still returned.
                StringBuilder wsErrMsg = new StringBuilder();
                string sRetVal = "";
                try
                {

                    // Any failed check clears this flag. The final status needs both this flag and
                    // the shared checks' result to be good.
                    bool bvalidflag = true;
                    double dPrice = 0;
                    double dTriggerPrice = 0;
                    int iRetValue = 0;

                    // The shared checks run first, so their messages lead the list. Their verdict
                    // comes back through iRetValue, where 0 means passed and 1 means failed.
                    wsErrMsg.Append(IsValidFutureOrder(ref iRetValue));

                    //Validation of Quantity

                    if (Quantity <= 0 || Quantity.ToString().Length == 0)
                    {
                        // Quantity must be greater than zero; zero or a negative value adds OE50.
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE50") + "|");
                    }
                    // The text form of Quantity must be 1 to 8 characters. For example, 123456789
                    // has nine digits and adds OE77.
                    if (Quantity.ToString().Length < 1 || Quantity.ToString().Length > 8)
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE77") + "|");
                    }


                    //Validation of DisclosedQty

                    if (DisclosedQty < 0 || DisclosedQty.ToString().Length == 0)
                    {
                        // A negative disclosed quantity adds OE78; zero is allowed and means
                        // nothing is disclosed.
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE78") + "|");
                    }
                    // Disclosed quantity is held to the same 1 to 8 character length as Quantity.
                    if (DisclosedQty.ToString().Length < 1 || DisclosedQty.ToString().Length > 8)
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE79") + "|");
                    }
                    // A disclosed quantity larger than the order quantity is rejected here as
                    // well.
                    if (DisclosedQty > Quantity)
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE80") + "|");
                    }

                    // A nonzero disclosed quantity has a minimum share of Quantity. It is one
                    // tenth on NSECDS and BSECDS and one quarter elsewhere. A disclosed quantity
                    // of 0 always passes.
                    if (ScripDetails.ExchangeName.Trim() == "NSECDS" || ScripDetails.ExchangeName.Trim() == "BSECDS")
                    {

						// Example: Quantity 100 with DisclosedQty 5 gives 100 / 10 = 10, which is
						// more than 5, so OE91 is added. DisclosedQty 10 passes.
						if (Quantity / 10 > DisclosedQty)
                        {
                            if (DisclosedQty != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE91") + "|");
                            }
                        }
                    }
                    else
                    {
						// Example: Quantity 100 with DisclosedQty 20 gives 100 / 4 = 25, which is
						// more than 20, so OE37 is added. DisclosedQty 25 passes.
						if (Quantity / 4 > DisclosedQty)
                        {
                            if (DisclosedQty != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE37") + "|");
                            }
                        }
                    }
                    // Immediate-or-cancel orders may not disclose any part of their quantity.
                    if (Validity == "IOC" && DisclosedQty > 0)
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE81") + "|");
                    }

                    //validation of Price

                    if (double.Parse(Price) < 0 || Price.Length == 0)
                    {
                        // Reached for a negative Price. An empty Price already makes double.Parse
                        // throw inside the condition, so that case ends in the catch block with
                        // the error status.
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE15") + "|");
                    }
                    // Price is checked by CommonMethods.DecDigits against 4 decimal digits; a
                    // failure adds OE40.
                    if (!CommonMethods.DecDigits(Price, 4))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE40") + "|");

                    }
                    // Converts Price into whole tick units, and the branch order matters. NSECDS
                    // and BSECDS come first. Next is a locator equal to the text of
                    // PriceDecimalMutiplier4. MSE with FUTIDX, OPTIDX, FUTSTK or OPTSTK, and BFX,
                    // use the locator itself. Every other exchange uses PriceDecimalMutiplier2.
                    if (ScripDetails.DecimalLocator.Length > 0)
                    {
                        if (ScripDetails.ExchangeName== "NSECDS" || ScripDetails.ExchangeName == "BSECDS")
                        {
                            // Example: Price "1.2345" with DecimalLocator "10000" gives 12345
                            // after rounding.
                            dPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(Price) * Convert.ToDouble(ScripDetails.DecimalLocator)));
                            // Only the currency exchanges bound the scaled price by the int range.
                            // The limit shown is int.MaxValue divided by 10,000,000, printed with
                            // six decimals as 214.748365.
                            if (dPrice > int.MaxValue)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append("Price should be less than " + (int.MaxValue / 10000000d).ToString("0.000000") + "|");
                            }
                        }
                        else if (ScripDetails.DecimalLocator == ConstantConfigurables.PriceDecimalMutiplier4.ToString())
                        {
                            dPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(Price) * ConstantConfigurables.PriceDecimalMutiplier4));
                        }
                        else if (ScripDetails.ExchangeName == "MSE" && (ScripDetails.InstrumentName == "FUTIDX" || ScripDetails.InstrumentName == "OPTIDX" || ScripDetails.InstrumentName == "FUTSTK" || ScripDetails.InstrumentName == "OPTSTK"))
                        {
                            dPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(Price) * Convert.ToDouble(ScripDetails.DecimalLocator)));
                        }
                        else if (ScripDetails.ExchangeName == "BFX")
                        {
                            dPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(Price) * Convert.ToDouble(ScripDetails.DecimalLocator)));
                        }
                        else
                        {
                            dPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(Price) * ConstantConfigurables.PriceDecimalMutiplier2));
                        }
                    }
                    else
                    {
                        // With no locator, Convert.ToInt32 rounds halves to the nearest even
                        // number. It throws OverflowException outside the int range, which the
                        // catch turns into the error status.
                        dPrice = Convert.ToInt32(Convert.ToDouble(Price) * ConstantConfigurables.PriceDecimalMutiplier2);
                    }
                    // The scaled price must be an exact multiple of PriceTick. Example: dPrice
                    // 12345 with tick 25 leaves 20, so it is rejected, while 12350 passes. An
                    // empty PriceTick adds OE68, and a non-numeric one throws into the catch.
                    if (ScripDetails.PriceTick.Length > 0)
                    {
                        if (dPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                        {
                            bvalidflag = false;
                            // The tick is shown in price units for these exchanges. For example,
                            // tick 25 with locator "10000" prints as 0.0025.
                            if (ScripDetails.ExchangeName== "NSECDS" || ScripDetails.ExchangeName == "BSECDS")
                            {
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.0000") + "|");
                            }
                            else if ((ScripDetails.ExchangeName == "MSE" && ScripDetails.InstrumentName == "FUTIDX") || ScripDetails.InstrumentName == "OPTIDX" || ScripDetails.InstrumentName == "FUTSTK" || ScripDetails.InstrumentName == "OPTSTK")
                            {
                                // The format string is built from the locator digits after the
                                // first one. For example, "10000" becomes "0.0000", so the tick
                                // prints with the locator's number of decimals.
                                string sTickRoundValue = "0.";
                                sTickRoundValue += ScripDetails.DecimalLocator.Substring(1);
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString(sTickRoundValue) + "|");
                            }
                            else if (ScripDetails.ExchangeName == "BFX")
                            {

                                // For BFX the displayed decimals follow the locator: "1000" gives
                                // three, "10000" gives four, and any other value gives two.
                                if (ScripDetails.DecimalLocator == "1000")
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.000") + "|");
                                else if (ScripDetails.DecimalLocator == "10000")
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.0000") + "|");
                                else
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.00") + "|");
                            }
                            else if (ScripDetails.ExchangeName == "DGCX" || ScripDetails.ExchangeName == "NSECOMM")
                            
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.00") + "|");
                            else
                            {
                                // The remaining exchanges show the raw PriceTick in scaled units,
                                // without converting it back to a price.
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + ScripDetails.PriceTick + "|");
                            }
                        }
                    }
                    else
                    {
                        // With no PriceTick the tick cannot be checked, so the order fails with
                        // OE68.
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                    }



                    //validation of triggerPrice

                    if (TriggerPrice.Length > 0)
                    {
                        // Trigger checks run only when TriggerPrice is non-empty. Without a
                        // trigger, the price-versus-trigger side rules below are also skipped.
                        if (double.Parse(TriggerPrice) < 0)
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE70") + "|");
                        }

                        // The trigger has the same 4 decimal digit limit as Price, reported as
                        // OE76.
                        if (!CommonMethods.DecDigits(TriggerPrice, 4))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE76") + "|");
                        }

                        if (ScripDetails.DecimalLocator.Length > 0)
                        {
                            // Unlike the price conversion, the
                            // locator-equals-PriceDecimalMutiplier4 test comes before the exchange
                            // tests here. No int-range bound is applied to the trigger.
                            if (ScripDetails.DecimalLocator == ConstantConfigurables.PriceDecimalMutiplier4.ToString())
                            {
                                dTriggerPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(TriggerPrice) * ConstantConfigurables.PriceDecimalMutiplier4));
                            }
                            else if (ScripDetails.ExchangeName== "NSECDS" || ScripDetails.ExchangeName == "BSECDS" || ScripDetails.ExchangeName == "BFX" || (ScripDetails.ExchangeName == "MSE" && (ScripDetails.InstrumentName == "FUTIDX" || ScripDetails.InstrumentName == "OPTIDX" || ScripDetails.InstrumentName == "FUTSTK" || ScripDetails.InstrumentName == "OPTSTK")))
                            {
                                // These exchanges scale the trigger by DecimalLocator itself, so
                                // the trigger uses the same units as dPrice for them.
                                dTriggerPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(TriggerPrice) * Convert.ToDouble(ScripDetails.DecimalLocator)));
                            }
                            else
                            {
                                dTriggerPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(TriggerPrice) * ConstantConfigurables.PriceDecimalMutiplier2));
                            }

                        }
                        else
                        {
                            dTriggerPrice = Math.Round(Convert.ToDouble(Convert.ToDouble(TriggerPrice) * ConstantConfigurables.PriceDecimalMutiplier2));
                        }

                        // The scaled trigger must also be a whole multiple of PriceTick.
                        if (ScripDetails.PriceTick.Length > 0)
                        {
                            if (dTriggerPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                            {
                                bvalidflag = false;
                                if (ScripDetails.ExchangeName == "NSECDS" || ScripDetails.ExchangeName == "BSECDS")
                                {
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE72") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.0000") + "|");
                                }
                                else
                                {
                                    // Outside NSECDS and BSECDS, the message carries the raw tick
                                    // in scaled units.
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE72") + " " + ScripDetails.PriceTick + "|");
                                }
                            }
                        }
                        else
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                        }

                        // Compares the scaled trigger with the scaled price. Every comparison is
                        // skipped when dPrice is 0, so a zero price puts no limit on the trigger.
                        // For an ordinary buy, the trigger may not exceed the price: price 100.00
                        // with trigger 101.00 adds OE23.
                        if (OrderSide == Constants.TransactionType_BUY)
                        {
                            if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                            {
                                // Margin plus orders split by request type. SimpleMarginPlus keeps
                                // the ordinary direction and uses a literal message. Other margin
                                // plus types reverse it, so a buy trigger may not be below the
                                // price (OE21).
                                if (OrderRequestType == (int)Constant.MarginPlusOrderType.SimpleMarginPlus)
                                {
                                    if (dTriggerPrice > dPrice && dPrice != 0)
                                    {
                                        bvalidflag = false;
                                        wsErrMsg.Append("Trigger price should be less than or equal to price for buy margin plus orders|");
                                    }
                                }
                                else
                                {
                                    if (dTriggerPrice < dPrice && dPrice != 0)
                                    {
                                        bvalidflag = false;
                                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE21") + "|");
                                    }
                                }

                            }
                            else
                            {
                                // Ordinary buy: the trigger must be at or below the price.
                                if (dTriggerPrice > dPrice && dPrice != 0)
                                {
                                    bvalidflag = false;
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE23") + "|");
                                }
                            }
                        }
                        else
                        {
                            // Sell orders mirror the buy rules. Ordinary and SimpleMarginPlus
                            // sells need the trigger at or above the price. Other margin plus
                            // sells need it at or below the price (OE22).
                            if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                            {
                                if (OrderRequestType == (int)Constant.MarginPlusOrderType.SimpleMarginPlus)
                                {
                                    if (dTriggerPrice < dPrice && dPrice != 0)
                                    {
                                        bvalidflag = false;
                                        wsErrMsg.Append("Trigger price should be greater than or equal to price for sell margin plus orders|");
                                    }
                                }
                                else
                                {
                                    if (dTriggerPrice > dPrice && dPrice != 0)
                                    {
                                        bvalidflag = false;
                                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE22") + "|");
                                    }
                                }

                            }
                            else
                            {
                                // Ordinary sell: a trigger below the price adds OE24.
                                if (dTriggerPrice < dPrice && dPrice != 0)
                                {
                                    bvalidflag = false;
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE24") + "|");
                                }
                            }
                        }

                    }



                    // Drops the final separator so that, once the status prefix is added, the
                    // result reads "status|msg1|msg2" with no empty last field.
                    if (wsErrMsg.ToString().EndsWith("|")) wsErrMsg.Remove(wsErrMsg.Length - 1, 1);

                    // The normal status needs this method's checks and the shared checks in
                    // IsValidFutureOrder to have all passed.
                    if (bvalidflag == true && iRetValue == 0)
                        iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Normal;
                    else
                        iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Error;
                }
                catch (Exception ex)
                {
                    // Any exception, such as a parse or overflow failure, ends in the error status
                    // and is logged. Messages collected so far are kept, and their trailing
                    // separator is not removed.
                    iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Error;
                    ErrorLog.WriteLog("CashNSpotOrder", "IsValidEquityOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                }
                finally
                {
                    // The finally block sets the result on both paths. When there are no messages,
                    // the result is the status followed by a lone "|".
                    sRetVal = iRetVal + "|" + wsErrMsg;
                }




                return sRetVal;
           
        }


        /// <summary>
        /// This member function is overriden from base class and used for validation of Commodity orders 
        /// </summary>

        protected override string IsValidCommodityOrder()
        {
            // Commodity validation checks prices, triggers and disclosed quantity, and returns the
            // same "status|messages" string. Apart from the shared checks, it has no quantity
            // checks of its own.
            StringBuilder wsErrMsg = new StringBuilder();
            int iRetVal = 0;
            string sRetVal = "";
            // Maximum decimal places derived from DecimalLocator for MSE and BFX; they stay 0 for
            // other exchanges.
            int iDecimalsPart = 0;
            int DecimalIndex = 0;

            try
            {
                bool bvalidflag = true;
                // Scaled prices are ints here. Convert.ToInt32 throws OverflowException beyond the
                // int range, which lands in the catch.
                int dPrice = 0;
                int dTriggerPrice = 0;
                int iRetValue = 0;

                wsErrMsg.Append(IsValidFutureOrder(ref iRetValue));

                // A negative Price normally adds OE15. It is accepted only when the segment passes
                // IsNegativeValueExchange, Price is non-empty, and the product is neither margin
                // plus nor bracket.
                if (double.Parse(Price) < 0 || Price.Length == 0)
                {
                    //added for condition of IsNegativeValueExchange
                    if (!((CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) && Price.Length != 0) || ((CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) && ((ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT) || (ProductType == Constants.BRACKET_ORDER_TEXT))))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE15") + "|");
                    }
                }
                //validate of decimal
                if (!CommonMethods.DecDigits(Price, 2) && ScripDetails.ExchangeName.Trim() != "MSE")
                {
                    // Outside MSE, Price must pass DecDigits with 2 decimals; otherwise OE38 is
                    // added.
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE38") + "|");

                }
                else if (ScripDetails.ExchangeName.Trim() == "MSE")
                {
                    // The MSE decimal count is the locator length minus one. For example, "10000"
                    // gives 4, while "0" or a negative locator gives 2. A non-numeric locator
                    // throws in Convert.ToInt32.
                    if (ScripDetails.DecimalLocator != "0")
                        iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                    if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                        iDecimalsPart = 2;

                    // MSE prices are checked with DecDigitsMSX against that count, and the message
                    // states the count.
                    if (!CommonMethods.DecDigitsMSX(Price, iDecimalsPart))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append("Price can have" + iDecimalsPart + " decimal places max|");
                    }
                }

                // A second pass adds the BFX rule and checks MSE again; exchanges other than BFX
                // and MSE are tested once more with 2 decimals.
                if (!CommonMethods.DecDigits(Price, 2) && (ScripDetails.ExchangeName.Trim() != "BFX" && ScripDetails.ExchangeName.Trim() != "MSE"))
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE38") + "|");

                }
                else if (ScripDetails.ExchangeName.Trim() == "BFX")
                {
                    // DecimalIndex is derived from the locator the same way, for BFX: "1000" gives
                    // 3.
                    if (ScripDetails.DecimalLocator != "0")
                        DecimalIndex = ScripDetails.DecimalLocator.Length - 1;
                    if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                        DecimalIndex = 2;

                    // BFX prices go through DecDigitsBFX with that count.
                    if (!CommonMethods.DecDigitsBFX(Price, DecimalIndex))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append("Price can have" + DecimalIndex + " decimal places max|");
                    }
                }
                else if (ScripDetails.ExchangeName.Trim() == "MSE")
                {
                    if (ScripDetails.DecimalLocator != "0")
                        iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                    if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                        iDecimalsPart = 2;

                    if (!CommonMethods.DecDigitsMSX(Price, iDecimalsPart))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append("Price can have" + iDecimalsPart + " decimal places max|");
                    }
                }
                // BFX and MSE prices are scaled by DecimalLocator, and other exchanges by
                // PriceDecimalMutiplier2. Example: BFX locator "1000" with Price "2.5" gives 2500.
                if (ScripDetails.ExchangeName.Trim() == "BFX" || ScripDetails.ExchangeName.Trim() == "MSE")
                {
                    dPrice = Convert.ToInt32(Convert.ToDouble(Price) * Convert.ToDouble(ScripDetails.DecimalLocator));
                }
                else
                {
                    dPrice = Convert.ToInt32(Convert.ToDouble(Price) * ConstantConfigurables.PriceDecimalMutiplier2);
                }

                // The scaled price must divide evenly by PriceTick. A failure message wraps the
                // tick between NNSL62 and NNSL63.
                if (ScripDetails.PriceTick.Length > 0)
                {
                    if (dPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("NNSL62") + " " + ScripDetails.PriceTick + MsgManager.GetMsgCodeValue("NNSL63") + "|");
                    }
                }
                else
                {
                    // A missing PriceTick fails the order with OE68.
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                }

                // Trigger checks run only when TriggerPrice is non-empty.
                if (TriggerPrice.Length > 0)
                {
                    if (double.Parse(TriggerPrice) < 0)
                    {
                        // A negative trigger is allowed only on a segment that passes
                        // IsNegativeValueExchange and for products other than margin plus and
                        // bracket. Emptiness is not tested because the length is already known to
                        // be positive.
                        if (!(CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) || ((CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) && ((ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT) || (ProductType == Constants.BRACKET_ORDER_TEXT))))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE70") + "|");
                        }
                    }

                    // The trigger decimal checks follow the same two passes as the price,
                    // reporting OE71 for the fixed two-decimal rule.
                    if (!CommonMethods.DecDigits(TriggerPrice, 2) && ScripDetails.ExchangeName.Trim() != "MSE")
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE71") + "|");

                    }
                    else if (ScripDetails.ExchangeName.Trim() == "MSE")
                    {
                        if (ScripDetails.DecimalLocator != "0")
                            iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                        if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                            iDecimalsPart = 2;

                        if (!CommonMethods.DecDigitsMSX(TriggerPrice, iDecimalsPart))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append("Trigger Price can have" + iDecimalsPart + " decimal places max|");
                        }
                    }

                    // Second pass: BFX triggers are checked by DecDigitsBFX, and the
                    // locator-derived count is stored in iDecimalsPart.
                    if (!CommonMethods.DecDigits(TriggerPrice, 2) && ScripDetails.ExchangeName.Trim() != "BFX" && ScripDetails.ExchangeName.Trim() != "MSE")
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE71") + "|");
                    }
                    else if (ScripDetails.ExchangeName.Trim() == "BFX")
                    {
                        if (ScripDetails.DecimalLocator != "0")
                            iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                        if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                            iDecimalsPart = 2;

                        if (!CommonMethods.DecDigitsBFX(TriggerPrice, iDecimalsPart))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append("Trigger Price can have" + iDecimalsPart + " decimal places max|");
                        }
                    }
                    else if (ScripDetails.ExchangeName.Trim() == "MSE")
                    {
                        if (ScripDetails.DecimalLocator != "0")
                            iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                        if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                            iDecimalsPart = 2;

                        if (!CommonMethods.DecDigitsMSX(TriggerPrice, iDecimalsPart))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append("Trigger Price can have" + iDecimalsPart + " decimal places max|");
                        }
                    }

                    // The two conditions are complementary, so exactly one scaling applies. Other
                    // exchanges multiply by a fixed 100, and BFX and MSE multiply by
                    // DecimalLocator.
                    if (ScripDetails.ExchangeName.Trim() != "BFX" && ScripDetails.ExchangeName.Trim() != "MSE")
                        dTriggerPrice = Convert.ToInt32(Convert.ToDouble(TriggerPrice) * 100);
                    if (ScripDetails.ExchangeName.Trim() == "BFX" || ScripDetails.ExchangeName.Trim() == "MSE")
                        dTriggerPrice = Convert.ToInt32(Convert.ToDouble(TriggerPrice) * Convert.ToDouble(ScripDetails.DecimalLocator));
                    // Trigger tick check; the message appends the tick directly to OE72, without a
                    // space.
                    if (ScripDetails.PriceTick.Length > 0)
                    {
                        if (dTriggerPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE72") + ScripDetails.PriceTick + "|");
                        }
                    }
                    else
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                    }
                    // Commodity side rules make no SimpleMarginPlus distinction. Any margin plus
                    // buy needs the trigger at or above the price (OE21), and an ordinary buy
                    // needs it at or below (OE23). Zero dPrice skips the comparison.
                    if (OrderSide == Constants.TransactionType_BUY)
                    {
                        if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            if (dTriggerPrice < dPrice && dPrice != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE21") + "|");
                            }
                        }
                        else
                        {
                            if (dTriggerPrice > dPrice && dPrice != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE23") + "|");
                            }
                        }
                    }
                    else
                    {
                        // Sells mirror the buys. A margin plus sell needs the trigger at or below
                        // the price (OE22), and an ordinary sell needs it at or above (OE24).
                        if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            if (dTriggerPrice > dPrice && dPrice != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE22") + "|");
                            }
                        }
                        else
                        {
                            if (dTriggerPrice < dPrice && dPrice != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE24") + "|");
                            }
                        }
                    }

                }



                //validate of disclosed quantity
                if (DisclosedQty.ToString().Length > 0 && DisclosedQty > 0)
                {
                    // Only a positive disclosed quantity is checked, and the MF_MCXCOM segment is
                    // exempt from the share test.
                    if (ScripDetails.MapMarketSegmentId != (int)Constants.MarketFeedSegment.MF_MCXCOM)
                    {

                        // The ratio DisclosedQty × ValueOf100 / Quantity is computed in double and
                        // compared with ValueOf10. A Quantity of 0 makes the ratio infinite, so
                        // the test passes.
                        if ((Convert.ToDouble(DisclosedQty) * ConstantConfigurables.ValueOf100) / Convert.ToDouble(Quantity) < ConstantConfigurables.ValueOf10)
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE37") + "|");
                        }
                    }
                }

                // Every MF_MCXCOM order on a FUTCOM instrument is refused, whatever its other
                // fields. Comparing the integers' text forms gives the same result as comparing
                // the integers.
                if ((ScripDetails.MapMarketSegmentId.ToString() == ((int)Constants.MarketFeedSegment.MF_MCXCOM).ToString()) && (ScripDetails.InstrumentName == "FUTCOM"))
                {
                    bvalidflag = false;
                    wsErrMsg.Append("Placement of orders not allowed in this scrip |");
                }


                // Trims the last separator before the status is decided.
                if (wsErrMsg.ToString().EndsWith("|")) wsErrMsg.Remove(wsErrMsg.Length - 1, 1);
                // The normal status requires both this method's flag and the shared result from
                // IsValidFutureOrder.
                if (bvalidflag == true && iRetValue == 0)
                    iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Normal;
                else
                    iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Error;
            }
            catch (Exception ex)
            {
                // Exceptions give the error status and are logged. The messages gathered up to
                // that point still reach the caller.
                iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Error;
                ErrorLog.WriteLog("CashNSpotOrder", "IsValidEquityOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            finally
            {
                // Builds "status|messages" on every path, including after an exception.
                sRetVal = iRetVal + "|" + wsErrMsg;
            }

            return sRetVal;
        }



        /// <summary>
        /// This member function is overriden from base class and used for validation of IDX STK orders 
        /// </summary>

        protected override string IsValidIDXSTKOrder()
        {
            // Validation for index and stock orders adds market-lot rules, a
            // disclosed-equals-quantity rule and an MCXSX percentage rule to the price and trigger
            // checks. It returns the same "status|messages" string.
            StringBuilder wsErrMsg = new StringBuilder();
            int iRetVal = 0;
            string sRetVal = "";
            // iLenOfLocator holds the BFX decimal count and iDecimalsPart holds the MSE count,
            // both derived from DecimalLocator.
            int iLenOfLocator = 0;
            int iDecimalsPart = 0;
            try
            {
                bool bvalidflag = true;
                int dPrice = 0;
                int dTriggerPrice = 0;
                int iRetValue = 0;
                // The shared checks' messages come first, and their verdict arrives in iRetValue.
                wsErrMsg.Append(IsValidFutureOrder(ref iRetValue));


                //Validation of Quantity

                if (Quantity <= 0 || Quantity.ToString().Length == 0)
                {
                    // Quantity must be positive (OE16) and 1 to 8 characters long (OE63).
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE16") + "|");
                }
                if (Quantity.ToString().Length < 1 || Quantity.ToString().Length > 8)
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE63") + "|");
                }

                // Outside MF_BFXIDX, Quantity must be a whole number of lots. Example: MarketLot
                // "50" with Quantity 120 leaves 20, so OE41 is added followed by the lot size.
                if (ScripDetails.MarketLot.Length > 0)
                {
                    if(ScripDetails.MapMarketSegmentId.ToString() != ((int)Constants.MarketFeedSegment.MF_BFXIDX).ToString())
                    {
                        if (Quantity % Convert.ToInt32(ScripDetails.MarketLot) != 0)
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE41") + ScripDetails.MarketLot + "|");
                        }
                    }
                }
                else
                {
                    // An empty MarketLot fails the order with OE67.
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE67") + "|");
                }



                //Validation of DisclosedQty

                if (DisclosedQty < 0 || DisclosedQty.ToString().Length == 0)
                {
                    // A negative disclosed quantity adds OE17, and its length must be 1 to 8
                    // characters (OE69).
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE17") + "|");
                }
                if (DisclosedQty.ToString().Length < 1 || DisclosedQty.ToString().Length > 8)
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE69") + "|");
                }

                if (ScripDetails.MarketLot.Length > 0)
                {
                    if (ScripDetails.MapMarketSegmentId.ToString() != ((int)Constants.MarketFeedSegment.MF_BFXIDX).ToString())
                    {

                        // Outside MF_BFXIDX, the disclosed quantity must also be a whole number of
                        // lots, with OE42 followed by the lot size.
                        if (DisclosedQty % Convert.ToInt32(ScripDetails.MarketLot) != 0)
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE42") + ScripDetails.MarketLot + "|");
                        }
                    }
                }
                else
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE67") + "|");
                }
                // The disclosed quantity may not exceed the order quantity.
                if (DisclosedQty > Quantity)
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE18") + "|");
                }

                // Outside MF_BFXIDX, a nonzero disclosed quantity must equal Quantity. Example:
                // Quantity 100 with DisclosedQty 50 adds OE43, while 0 or 100 passes.
                if (Quantity != DisclosedQty && DisclosedQty != 0 && ScripDetails.MapMarketSegmentId.ToString() != ((int)Constants.MarketFeedSegment.MF_BFXIDX).ToString())
                {
                    if (DisclosedQty != 0)
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE43") + "|");
                    }
                }

                //MCX SX disclosed qty validation starts
                if (ScripDetails.MarketSegmentId == (int)Constants.MarketFeedSegment.MF_MCXSX)
                {
                    // This rule is keyed on MarketSegmentId, not MapMarketSegmentId. A nonzero
                    // disclosed quantity must be at least MCXSXFAODisclosedQtyPerc percent of
                    // Quantity.
                    if (DisclosedQty != 0)
                    {
                        double d_DisclosedQtyPerc = MCXSXFAODisclosedQtyPerc / 100;
                        // Quantity multiplied by the percentage fraction gives the smallest
                        // allowed disclosed quantity, and the message repeats the configured
                        // percentage.
                        if (Quantity * d_DisclosedQtyPerc > DisclosedQty)
                        {

                            bvalidflag = false;
                            wsErrMsg.Append("Please enter valid disclosed quantity. Disclosed quantity cannot be less than " + MCXSXFAODisclosedQtyPerc.ToString() + "% of quantity|");
                        }
                    }
                }
                //MCX SX disclosed qty validation ends

                //validation of Price

                if (double.Parse(Price) < 0 || Price.Length == 0)
                {
                    //added for condition of IsNegativeValueExchange
                    if (!((CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) && Price.Length != 0) || ((CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) && ((ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT) || (ProductType == Constants.BRACKET_ORDER_TEXT))))
                    {
                        // Reached for a negative Price unless the segment passes
                        // IsNegativeValueExchange, Price is non-empty, and the product is neither
                        // margin plus nor bracket. An empty Price throws earlier in double.Parse.
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE15") + "|");
                    }
                }
                // Decimal checks run in two passes, as in commodity validation: a two-decimal rule
                // outside MSE and BFX, and locator-derived counts for MSE and BFX.
                if (!CommonMethods.DecDigits(Price, 2) && ScripDetails.ExchangeName.Trim() != "MSE")
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE38") + "|");

                }
                else if (ScripDetails.ExchangeName.Trim() == "MSE")
                {
                    if (ScripDetails.DecimalLocator != "0")
                        iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                    if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                        iDecimalsPart = 2;

                    if (!CommonMethods.DecDigitsMSX(Price, iDecimalsPart))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append("Price can have" + iDecimalsPart + " decimal places max|");
                    }
                }

                if (!CommonMethods.DecDigits(Price, 2) && ScripDetails.ExchangeName.Trim() != "BFX" && ScripDetails.ExchangeName.Trim() != "MSE")
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE38") + "|");

                }
                else if (ScripDetails.ExchangeName.Trim() == "BFX")
                {
                    // BFX count: the locator length minus one, or 2 when the locator is 0 or less.
                    // For example, "10000" gives 4.
                    if (ScripDetails.DecimalLocator != "0")
                        iLenOfLocator = ScripDetails.DecimalLocator.Length - 1;
                    if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                        iLenOfLocator = 2;

                    if (!CommonMethods.DecDigitsBFX(Price, iLenOfLocator))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append("Price can have" + iLenOfLocator + " decimal places max|");
                    }
                }
                else if (ScripDetails.ExchangeName.Trim() == "MSE")
                {
                    if (ScripDetails.DecimalLocator != "0")
                        iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                    if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                        iDecimalsPart = 2;

                    if (!CommonMethods.DecDigitsMSX(Price, iDecimalsPart))
                    {
                        bvalidflag = false;
                        wsErrMsg.Append("Price can have" + iDecimalsPart + " decimal places max|");
                    }
                }
                // BFX and MSE prices are scaled by DecimalLocator, and other exchanges by
                // PriceDecimalMutiplier2, with Convert.ToInt32 rounding and overflow rules.
                if (ScripDetails.ExchangeName.Trim() == "BFX" || ScripDetails.ExchangeName.Trim() == "MSE")
                {
                    dPrice = Convert.ToInt32(Convert.ToDouble(Price) * Convert.ToDouble(ScripDetails.DecimalLocator));
                }
                else
                    dPrice = Convert.ToInt32(Convert.ToDouble(Price) * ConstantConfigurables.PriceDecimalMutiplier2);

                // The scaled price must be a multiple of PriceTick; an empty PriceTick adds OE68.
                if (ScripDetails.PriceTick.Length > 0)
                {
                    if (dPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                    {
                        bvalidflag = false;

                        // NSECDS and BSECDS show the tick in price units with four decimals.
                        if (ScripDetails.ExchangeName == "NSECDS" || ScripDetails.ExchangeName == "BSECDS")
                        {
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString("0.0000") + "|");
                        }
                        else if (ScripDetails.ExchangeName == "MSE")
                        {
                            // MSE shows the tick with as many decimals as the locator has after
                            // its first digit. For example, "1000" gives "0.000".
                            string sTickRoundValue = "0.";
                            sTickRoundValue += ScripDetails.DecimalLocator.Substring(1);
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString(sTickRoundValue) + "|");
                        }
                        else
                        {
                            // Other exchanges show the raw scaled tick.
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE39") + " " + ScripDetails.PriceTick + "|");
                        }
                    }
                }
                else
                {
                    bvalidflag = false;
                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                }

                // Trigger checks run only when TriggerPrice is non-empty.
                if (TriggerPrice.Length > 0)
                {
                    if (double.Parse(TriggerPrice) < 0)
                    {
                        // A negative trigger passes only on a segment that passes
                        // IsNegativeValueExchange, for products other than margin plus and
                        // bracket.
                        if (!(CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) || ((CommonMethods.IsNegativeValueExchange(ScripDetails.MapMarketSegmentId)) && ((ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT) || (ProductType == Constants.BRACKET_ORDER_TEXT))))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE70") + "|");
                        }
                    }

                    // Here the fixed two-decimal trigger rule is applied once, with separate
                    // branches for BFX and MSE.
                    if (!CommonMethods.DecDigits(TriggerPrice, 2) && ScripDetails.ExchangeName.Trim() != "BFX" && ScripDetails.ExchangeName.Trim() != "MSE")
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE71") + "|");

                    }
                    else if (ScripDetails.ExchangeName.Trim() == "BFX")
                    {
                        if (ScripDetails.DecimalLocator != "0")
                            iLenOfLocator = ScripDetails.DecimalLocator.Length - 1;
                        if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                            iLenOfLocator = 2;

                        if (!CommonMethods.DecDigitsBFX(TriggerPrice, iLenOfLocator))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append("TriggerPrice can have" + iLenOfLocator + " decimal places max|");
                        }
                    }
                    else if (ScripDetails.ExchangeName.Trim() == "MSE")
                    {
                        if (ScripDetails.DecimalLocator != "0")
                            iDecimalsPart = ScripDetails.DecimalLocator.Length - 1;
                        if (Convert.ToInt32(ScripDetails.DecimalLocator) <= Convert.ToInt32("0"))
                            iDecimalsPart = 2;

                        if (!CommonMethods.DecDigitsMSX(TriggerPrice, iDecimalsPart))
                        {
                            bvalidflag = false;
                            wsErrMsg.Append("TriggerPrice can have" + iDecimalsPart + " decimal places max|");
                        }
                    }
                    // Complementary scalings: a fixed 100 for most exchanges, and DecimalLocator
                    // for BFX and MSE.
                    if (ScripDetails.ExchangeName.Trim() != "BFX" && ScripDetails.ExchangeName.Trim() != "MSE")
                        dTriggerPrice = Convert.ToInt32(Convert.ToDouble(TriggerPrice) * 100);
                    if (ScripDetails.ExchangeName.Trim() == "BFX" || ScripDetails.ExchangeName.Trim() == "MSE")
                        dTriggerPrice = Convert.ToInt32(Convert.ToDouble(TriggerPrice) * Convert.ToDouble(ScripDetails.DecimalLocator));


                    // The trigger must fall on a tick. For MSE the message shows the tick in price
                    // units, and for others it appends the raw tick to OE72.
                    if (ScripDetails.PriceTick.Length > 0)
                    {
                        if (dTriggerPrice % Convert.ToInt32(ScripDetails.PriceTick) != 0)
                        {
                            bvalidflag = false;

                            if (ScripDetails.ExchangeName == "MSE")
                            {
                                string sTriggerTickRoundValue = "0.";
                                sTriggerTickRoundValue += ScripDetails.DecimalLocator.Substring(1);
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE72") + " " + Convert.ToDouble(Convert.ToDouble(ScripDetails.PriceTick) / Convert.ToDouble(ScripDetails.DecimalLocator)).ToString(sTriggerTickRoundValue) + "|");
                            }
							else
                            {
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE72") + ScripDetails.PriceTick + "|");
                            }
                        }
                    }
                    else
                    {
                        bvalidflag = false;
                        wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE68") + "|");
                    }
                    // Same side rules as currency orders, skipped when dPrice is 0. An ordinary or
                    // SimpleMarginPlus buy needs the trigger at or below the price. Other margin
                    // plus buys need it at or above.
                    if (OrderSide == Constants.TransactionType_BUY)
                    {
                        if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            if (OrderRequestType == (int)Constant.MarginPlusOrderType.SimpleMarginPlus)
                            {
                                if (dTriggerPrice > dPrice && dPrice != 0)
                                {
                                    bvalidflag = false;
                                    wsErrMsg.Append("Trigger price should be less than or equal to price for buy margin plus orders|");
                                }
                            }
                            else
                            {
                                if (dTriggerPrice < dPrice && dPrice != 0)
                                {
                                    bvalidflag = false;
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE21") + "|");
                                }
                            }

                        }
                        else
                        {
                            if (dTriggerPrice > dPrice && dPrice != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE23") + "|");
                            }
                        }
                    }
                    else
                    {
                        // Sells mirror the buys. An ordinary or SimpleMarginPlus sell needs the
                        // trigger at or above the price. Other margin plus sells need it at or
                        // below (OE22).
                        if (ProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            if (OrderRequestType == (int)Constant.MarginPlusOrderType.SimpleMarginPlus)
                            {
                                if (dTriggerPrice < dPrice && dPrice != 0)
                                {
                                    bvalidflag = false;
                                    wsErrMsg.Append("Trigger price should be greater than or equal to price for sell margin plus orders|");
                                }
                            }
                            else
                            {
                                if (dTriggerPrice > dPrice && dPrice != 0)
                                {
                                    bvalidflag = false;
                                    wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE22") + "|");
                                }
                            }
                        }
                        else
                        {
                            if (dTriggerPrice < dPrice && dPrice != 0)
                            {
                                bvalidflag = false;
                                wsErrMsg.Append(MsgManager.GetMsgCodeValue("OE24") + "|");
                            }
                        }
                    }





                }

                // Removes the trailing separator before the status is chosen.
                if (wsErrMsg.ToString().EndsWith("|")) wsErrMsg.Remove(wsErrMsg.Length - 1, 1);

                // The normal status requires this method's checks and the shared checks to have
                // all passed.
                if (bvalidflag == true && iRetValue == 0)
                    iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Normal;
                else
                    iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Error;
            }
            catch (Exception ex)
            {
                // An exception, for example from parsing or int conversion, yields the error
                // status. The partial messages are still returned.
                iRetVal = (int)Constants.IsValidOrder.IsValidDerivativeOrder_RetValue_Error;
                ErrorLog.WriteLog("CashNSpotOrder", "IsValidEquityOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            finally
            {
                // Assembles "status|messages" whether or not an exception occurred.
                sRetVal = iRetVal + "|" + wsErrMsg;
            }

            return sRetVal;
        }

        #endregion


        #region Other Member Functions    

        /// <summary>
        /// This member function is used for validation of Future orders 
        /// </summary>    

        protected StringBuilder IsValidFutureOrder(ref int iRetVal)
        {
            // Checks shared by all three validators. The messages come back in a new builder, each
            // ending with "|", and the verdict is written to iRetVal.
            try
            {
                bool bValidflag1 = true;
                bool bValidflag2 = true;
                bool bValidflag3 = true;
                // A fresh builder per call, so nothing carries over between validations.
                StringBuilder wserrMsg = new StringBuilder();
                //Validation of StrikePrice
                if (ScripDetails.InstrumentName != ConstantConfigurables.CURINSTRUMENT_OPTCUR && ScripDetails.InstrumentName != ConstantConfigurables.FNOINSTRUMENT_OPTFUT && ScripDetails.InstrumentName != "OPTCOM")
                {
                    // Strike price and option type must both be empty unless the instrument is
                    // ConstantConfigurables.CURINSTRUMENT_OPTCUR,
                    // ConstantConfigurables.FNOINSTRUMENT_OPTFUT or "OPTCOM". If either is set,
                    // OE57 or OE58 is added.
                    if (ScripDetails.StrikePrice.Length > 0)
                    {
                        bValidflag1 = false;
                        wserrMsg.Append(MsgManager.GetMsgCodeValue("OE57") + "|");
                    }

                    if (ScripDetails.OptionType.Length > 0)
                    {
                        bValidflag1 = false;
                        wserrMsg.Append(MsgManager.GetMsgCodeValue("OE58") + "|");
                    }
                }

                //Validation of DisclosedQty

                if (DisclosedQty > Quantity)
                {
                    // A disclosed quantity above the order quantity adds OE18 to the shared
                    // messages.
                    bValidflag1 = false;
                    wserrMsg.Append(MsgManager.GetMsgCodeValue("OE18") + "|");
                }

                // Callers read 0 as passed. A value of 1 forces their final status to the error
                // value even when their own checks pass.
                if (bValidflag1 == true && bValidflag2 == true && bValidflag3 == true)
                    iRetVal = 0;
                else
                    iRetVal = 1;

                return wserrMsg;

            }
            catch (Exception)
            {
                // Rethrows with the original stack, so the calling validator's catch logs the
                // exception and returns the error status.
                throw;
            }

        }

        #endregion


    }
}
