/*
 * Validates spot commodity orders. A disclosed quantity may not exceed the quantity or fall below
 * a tenth of it. Price and trigger price are checked with CommonMethods.DecDigits at two places
 * and against the scrip's PriceTick in hundredths. Each failure sets the flag to 1 and appends a
 * "|"-prefixed message, and the finally block then puts the flag in front, giving "0|" when
 * nothing failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DaldeRel;

namespace IxtaRix
{
    public class NSEL : Exchange
    {
        private StringBuilder sbErrMsg;
        protected override string IsValidSPTCOMOrder(IOrder order)
        {
            int retVal = 0;
            bool isPriceTick = false;
            bool isTriggerPriceTick = false;
            int intPriceTicks = 0;
            int intTriggerPriceTicks = 0;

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

                    // The tenth is Quantity / 10. For quantity 1000, a disclosed quantity of 90
                    // adds OE91 while 100 passes.
                    if (order.Quantity / 10 > order.DisclosedQty)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE91"));
                    }
                }

                if (order.Price.Length > 0)
                {
                    isPriceTick = CommonMethods.DecDigits(order.Price, 2);
                    if (!isPriceTick)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                    }
                    // Converts the price to hundredths, rounded by Convert.ToInt32. For example,
                    // 7.25 with PriceTick 5 gives 725, which passes.
                    intPriceTicks = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
                    if (intPriceTicks % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
                    }
                }

                if (order.TriggerPrice.Length > 0)
                {
                    isTriggerPriceTick = CommonMethods.DecDigits(order.TriggerPrice, 2);
                    if (!isTriggerPriceTick)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
                    }
                    intTriggerPriceTicks = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * 100);
                    if (intTriggerPriceTicks % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and rethrown, and retVal is not raised here. The finally
                // block still edits the buffer before the exception leaves the method.
                ErrorLog.WriteLog("MSE", "IsValidFUTCUROrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                throw;
            }
            finally
            {
                // An empty buffer becomes "|", so a passing order yields "0|". The flag is
                // inserted at position 0, in front of any messages.
                if (sbErrMsg.Length == 0)
                    sbErrMsg.Append("|");

                sbErrMsg.Insert(0, retVal.ToString());
            }

            return sbErrMsg.ToString();

        }







    }
}
