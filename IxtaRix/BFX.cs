/*
 * Validates BFX orders and returns a pipe-delimited result whose first character is 0 for pass or
 * 1 for fail. IsValidFUTCUROrder, IsValidFUTIDXOrder and IsValidOPTIDXOrder accept every order
 * without checks. IsValidFUTCOMOrder checks disclosed quantity, price and trigger price. For
 * scrips whose ExchangeName is "BFX", the allowed decimal places and the price scaling come from
 * the scrip's DecimalLocator; other exchange names use a fixed 2 digits and a factor of 100.
 * Messages collect in the reusable sbErrMsg buffer, and the finally block adds the status prefix.
 */
using System;

using DaldeRel;
using System.Text;

namespace IxtaRix
{
    public class BFX : Exchange
    {
        # region variables
        /// <summary>
        /// Reused by every IsValidFUTCOMOrder call and cleared at the start of each one.
        /// </summary>
        StringBuilder sbErrMsg;
        #endregion variables

        /// <summary>
        /// Returns the pass form "0|" for any order, with no checks.
        /// </summary>
        protected override string IsValidFUTCUROrder(IOrder order)
        {
            return "0|";
        } 

        protected override string IsValidFUTIDXOrder(IOrder order)
        {
            return "0|";
        }

        protected override string IsValidOPTIDXOrder(IOrder order)
        {
            return "0|";
        }

        #region Compound
        protected override string IsValidFUTCOMOrder(IOrder order)
        {
            int retVal = 0;
            int price = 0;
            int triggerPrice = 0;
            bool status = false;
            bool triggerPriceStatus = false;
            int decimalDigits = 2;
            try
            {
                if (sbErrMsg == null)
                    sbErrMsg = new StringBuilder();
                sbErrMsg.Remove(0, sbErrMsg.Length);

                #region "Disclosed Quantity"
                if (order.DisclosedQty > 0)
                {
                    if (order.DisclosedQty > order.Quantity)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE48"));
                    }
                    // Integer division: quantity 100 gives 25, so a disclosed 20 adds OE37 while
                    // 25 passes. Quantity 10 gives 2, so a disclosed 2 passes.
                    if ((order.Quantity / 4) > order.DisclosedQty)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE37"));
                    }
                }




                #endregion Disclosed Quantity

                #region "Price"

                if (order.Price.Length > 0)
                {
                    if (order.ScripDetails.ExchangeName != "BFX")
                    {
                        status = CommonMethods.DecDigits(order.Price, 2);
                        if (status == false)
                        {
                            retVal = 1;

                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                        }
                    }

                    else if (order.ScripDetails.ExchangeName == "BFX")
                    {
                        // Decimal places equal the DecimalLocator's length minus one, e.g. "100"
                        // gives 2 and "10000" gives 4. A locator of "0", or any value not above 0,
                        // keeps 2.
                        if (order.ScripDetails.DecimalLocator != "0")
                            decimalDigits = order.ScripDetails.DecimalLocator.Length - 1;
                        if (!(Convert.ToInt32(order.ScripDetails.DecimalLocator) > Convert.ToInt32("0")))
                            decimalDigits = 2;

                        status = CommonMethods.DecDigitsBFX(order.Price, (decimalDigits));
                        if (status == false)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|Price can have " + decimalDigits + " decimal places max");
                        }
                    }
                    if (order.ScripDetails.ExchangeName == "BFX")
                    {
                        // Price is multiplied by the DecimalLocator itself, e.g. "12.35" with
                        // locator "100" gives 1235, and the result is then tested against
                        // PriceTick below. With locator "0" the product is 0, which divides evenly
                        // by any nonzero tick.
                        price = Convert.ToInt32(Convert.ToDouble(order.Price) * Convert.ToInt32(order.ScripDetails.DecimalLocator));
                    }
                    else
                    {
                        price = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
                    }

                    if (price % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
                    }
                }
                #endregion Price

                #region "Triger Price"
                if (order.TriggerPrice.Length > 0)
                {
                    if (order.ScripDetails.ExchangeName != "BFX")
                    {
                        triggerPriceStatus = CommonMethods.DecDigits(order.TriggerPrice, 2);

                        if (triggerPriceStatus == false)
                        {
                            retVal = 1;

                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
                        }
                    }
                    else if (order.ScripDetails.ExchangeName == "BFX")
                    {
                        if (order.ScripDetails.DecimalLocator != "0")
                            decimalDigits = order.ScripDetails.DecimalLocator.Length - 1;
                        if (!(Convert.ToInt32(order.ScripDetails.DecimalLocator) > Convert.ToInt32("0")))
                            decimalDigits = 2;

                        triggerPriceStatus = CommonMethods.DecDigitsBFX(order.TriggerPrice, (decimalDigits));
                        if (triggerPriceStatus == false)
                        {
                            retVal = 1;

                            sbErrMsg.Append("|TriggerPrice can have " + decimalDigits + " decimal places max");
                        }
                    }


                    // Same scaling split as for price: a factor of 100 for other exchange names,
                    // the DecimalLocator for "BFX".
                    if (order.ScripDetails.ExchangeName.Trim() != "BFX")
                        triggerPrice = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * 100);

                    if (order.ScripDetails.ExchangeName.Trim() == "BFX")
                        triggerPrice = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * Convert.ToDouble(order.ScripDetails.DecimalLocator));
                    if (triggerPrice % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;

                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
                    }
                }
                #endregion Trigger Price
            }
            catch (Exception ex)
            {
                retVal = 1;
                ErrorLog.WriteLog("DGCX", "IsValidFUTCOMOrder",
                    GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                throw;
            }
            finally
            {
                // On the normal path this runs before the return. It turns an empty message list
                // into "0|" and otherwise puts the digit in front, e.g. "1|msgA". On the exception
                // path it still runs, but the exception propagates.
                if (sbErrMsg.Length == 0)
                    sbErrMsg.Append("|");
                sbErrMsg.Insert(0, retVal.ToString());

            }

            return sbErrMsg.ToString();
        }
        #endregion Compound

    }
}
