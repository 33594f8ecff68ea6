/*
 * Validates currency futures orders. A disclosed quantity may not exceed the quantity or fall
 * below a tenth of it. Price and trigger price are checked with CommonMethods.DecDigits at four
 * places and then, after scaling by the scrip's DecimalLocator (100 when it is empty) and
 * rounding, against its PriceTick. Each failure sets the flag to 1 and appends a "|"-prefixed
 * message, and the finally block puts the flag in front, so a passing order gives "0|".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DaldeRel;

namespace IxtaRix
{
    public class NSX : Exchange
    {
        private StringBuilder sbErrMsg;

        protected override string IsValidFUTCUROrder(IOrder order)
        {
            int retVal = 0;
            bool isPriceTick = false;
            bool isTriggerPriceTick = false;
            double intPriceTicks = 0;
            double intTriggerPriceTicks = 0;
            // Default scale used when the scrip has no DecimalLocator text. The price block may
            // replace it, and the trigger block applies the same rule.
            double intDecLocator = System.Convert.ToDouble(100);
            try
            {
                if (sbErrMsg == null)
                    sbErrMsg = new StringBuilder();

                sbErrMsg.Remove(0, sbErrMsg.Length);

                if (order.DisclosedQty > 0)
                {
                    if (order.DisclosedQty > order.Quantity)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE48"));
                    }

                    // For quantity 1000 the tenth is 100, so a disclosed quantity of 90 adds OE19
                    // and 100 passes.
                    if (order.Quantity / 10 > order.DisclosedQty)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE19"));
                    }
                }

                if (order.Price.Length > 0)
                {
                    isPriceTick = CommonMethods.DecDigits(order.Price, 4);
                    if (!isPriceTick)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE40"));
                    }
                    if (order.ScripDetails.DecimalLocator.Length > 0)
                    {
                        intDecLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                        // Rounds the scaled price to a whole number with Math.Round. For example,
                        // locator "10000" and price 82.5025 give 825025, which passes a PriceTick
                        // of 25 because 825025 = 25 × 33001.
                        intPriceTicks = Math.Round(Convert.ToDouble(Convert.ToDouble(order.Price) * intDecLocator));
                    }
                    else
                    {
                        intPriceTicks = Math.Round(Convert.ToDouble(Convert.ToDouble(order.Price) * intDecLocator));
                    }
                    // The tick count is a double, so a PriceTick of 0 does not throw. The
                    // remainder is NaN, which is not 0, so OE39 is added.
                    if (intPriceTicks % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
                    }
                }

                if (order.TriggerPrice.Length > 0)
                {
                    isTriggerPriceTick = CommonMethods.DecDigits(order.TriggerPrice, 4);
                    if (!isTriggerPriceTick)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE76"));
                    }
                    // Repeats the scale choice so the trigger check works when the price is empty.
                    // When DecimalLocator is empty, intDecLocator is still 100, since the price
                    // block only changes it for a non-empty locator.
                    if (order.ScripDetails.DecimalLocator.Length > 0)
                    {
                        intDecLocator = Convert.ToDouble(order.ScripDetails.DecimalLocator);
                        intTriggerPriceTicks = Math.Round(Convert.ToDouble(Convert.ToDouble(order.TriggerPrice) * intDecLocator));
                    }
                    else
                    {
                        intTriggerPriceTicks = Math.Round(Convert.ToDouble(Convert.ToDouble(order.TriggerPrice) * intDecLocator));
                    }
                    if (intTriggerPriceTicks % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
                    }
                }
            }
            catch (Exception exception)
            {
                retVal = 1;
                ErrorLog.WriteLog("NSX", "IsValidFUTCUROrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                throw;
            }
            finally
            {
                // Formats the buffer both on success and when an exception leaves the method. Only
                // the normal path returns it, as "0|" or, for example, "1|<OE40 text>".
                if (sbErrMsg.Length == 0)
                    sbErrMsg.Append("|");

                sbErrMsg.Insert(0, retVal.ToString());
            }

            return sbErrMsg.ToString();

        }

       

        

    }
}
