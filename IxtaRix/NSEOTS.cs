/*
 * Validates equity, futures and options orders like the plain exchange validator, but scales
 * prices by the scrip's DecimalLocator instead of always using hundredths. Each override formats a
 * flag-plus-messages string from IsValidNSEOrder for equity or IsValidDerivativeOrder for
 * derivatives. IsValidDerivativeOrder calls IsValidNSEOrder first, copies its messages into a
 * second buffer and adds the rule that a disclosed quantity must equal the full quantity. Both
 * helpers raise a retVal passed by ref and reuse StringBuilder fields that are cleared at the
 * start of each call. Exceptions are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DaldeRel;
using System.Reflection;

namespace IxtaRix
{
    public class NSEOTS : Exchange
    {
        /// <summary>
        /// Message buffer for IsValidNSEOrder, reused across calls and cleared at the start of each
        /// one.
        /// </summary>
        private StringBuilder sbErrMsg;
        /// <summary>
        /// A second buffer lets the derivative rule append after the nested IsValidNSEOrder call,
        /// because that call clears sbErrMsg.
        /// </summary>
        private StringBuilder sbErrMsgDerv;

        /// <summary>
        /// An empty message list gives "0|". Otherwise the flag is prepended to messages that
        /// already start with "|", as in "1|&lt;OE39 text&gt;". The four derivative overrides below
        /// format the same way.
        /// </summary>
        protected override string IsValidEquityOrder(IOrder order)
        {
            int retVal = 0;
            string strValidOrder = IsValidNSEOrder(order, ref retVal);

            if (strValidOrder.Length == 0)
                strValidOrder = retVal + "|" + strValidOrder;
            else
                strValidOrder = retVal + strValidOrder;

            return strValidOrder;
        }
        protected override string IsValidFUTIDXOrder(IOrder order)
        {
            int retVal = 0;
            string strValidOrder = IsValidDerivativeOrder(order, ref retVal);
            if (strValidOrder.Length == 0)
                strValidOrder = retVal + "|" + strValidOrder;
            else
                strValidOrder = retVal + strValidOrder;

            return strValidOrder;
        }

        protected override string IsValidFUTSTKOrder(IOrder order)
        {
            int retVal = 0;
            string strValidOrder = IsValidDerivativeOrder(order, ref retVal);

            if (strValidOrder.Length == 0)
                strValidOrder = retVal + "|" + strValidOrder;
            else
                strValidOrder = retVal + strValidOrder;

            return strValidOrder;
        }


        protected override string IsValidOPTIDXOrder(IOrder order)
        {
            int retVal = 0;
            string strValidOrder = IsValidDerivativeOrder(order, ref retVal);

            if (strValidOrder.Length == 0)
                strValidOrder = retVal + "|" + strValidOrder;
            else
                strValidOrder = retVal + strValidOrder;

            return strValidOrder;
        }
        protected override string IsValidOPTSTKOrder(IOrder order)
        {
            int retVal = 0;
            string strValidOrder = IsValidDerivativeOrder(order, ref retVal);

            if (strValidOrder.Length == 0)
                strValidOrder = retVal + "|" + strValidOrder;
            else
                strValidOrder = retVal + strValidOrder;

            return strValidOrder;
        }
        /// <summary>
        /// Runs every check even after a failure, so several messages can be returned together.
        /// iDecimalLocator is the decimal-place count handed to CommonMethods.DecDigits and
        /// defaults to 2.
        /// </summary>
        private string IsValidNSEOrder(IOrder order, ref int retVal)
        {
            bool isPriceTick = false;
            bool isTriggerPriceTick = false;
            int intPriceTicks = 0;
            int intTriggerPriceTicks = 0;
            int marketLot = 0;
            int iDecimalLocator = 2;

            try
            {
                if (sbErrMsg == null)
                    sbErrMsg = new StringBuilder();

                sbErrMsg.Remove(0, sbErrMsg.Length);

                if (order.Price.Length > 0)
                {
                    // A locator other than "0" gives one fewer than its length, so "100" gives 2
                    // and "10000" gives 4.
                    if (order.ScripDetails.DecimalLocator != "0")
                        iDecimalLocator = order.ScripDetails.DecimalLocator.Length - 1;

                    // Any locator that parses to 0 or less falls back to 2. A locator that is not
                    // numeric makes Convert.ToInt32 throw, and the catch logs and rethrows.
                    if (!(Convert.ToInt32(order.ScripDetails.DecimalLocator) > Convert.ToInt32("0")))
                        iDecimalLocator = 2;


                    isPriceTick = CommonMethods.DecDigits(order.Price, iDecimalLocator);

                    if (!isPriceTick)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                    }

                    // With locator "0" the price is scaled to hundredths; otherwise it is
                    // multiplied by the locator itself. For example, price 1.2525 with locator
                    // "10000" gives 12525, which passes a PriceTick of 25 (12525 % 25 = 0).
                    // Convert.ToInt32 rounds the double product to the nearest integer.
                    if (order.ScripDetails.DecimalLocator == "0")
                        intPriceTicks = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
                    else
                        intPriceTicks = Convert.ToInt32(Convert.ToDouble(order.Price) * Convert.ToInt32(order.ScripDetails.DecimalLocator));

                    if (intPriceTicks % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
                    }
                }
                if (order.TriggerPrice.Length > 0)
                {
                    // The decimal count is worked out again here so the trigger check is correct
                    // even when no price was given and the block above was skipped.
                    if (order.ScripDetails.DecimalLocator != "0")
                        iDecimalLocator = order.ScripDetails.DecimalLocator.Length - 1;

                    if (!(Convert.ToInt32(order.ScripDetails.DecimalLocator) > Convert.ToInt32("0")))
                        iDecimalLocator = 2;

                    isTriggerPriceTick = CommonMethods.DecDigits(order.TriggerPrice, iDecimalLocator);
                    if (!isTriggerPriceTick)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
                    }
                    if (order.ScripDetails.DecimalLocator == "0")
                        intTriggerPriceTicks = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * 100);
                    else
                        intTriggerPriceTicks = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * Convert.ToInt32(order.ScripDetails.DecimalLocator));
                    if (intTriggerPriceTicks % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
                    }
                }

                // Lot checks run only with a non-empty MarketLot and a positive quantity. The
                // quantity and any disclosed quantity must both be whole multiples of the lot, and
                // a disclosed quantity of 0 passes since 0 % lot is 0. A MarketLot of "0" makes
                // the modulo throw.
                if (order.ScripDetails.MarketLot.Length > 0)
                {
                    marketLot = Convert.ToInt32(order.ScripDetails.MarketLot);
                    if (order.Quantity > 0)
                    {
                        if (order.DisclosedQty > order.Quantity)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE18"));
                        }

                        if ((order.Quantity % marketLot) != 0)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE41"));
                        }
                        if ((order.DisclosedQty % marketLot) != 0)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE42"));
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Setting retVal here does not reach a formatted result, because the rethrow
                // leaves the override before it formats anything.
                retVal = 1;
                ErrorLog.WriteLog("NSE", MethodInfo.GetCurrentMethod().Name, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                throw;
            }

            return sbErrMsg.ToString();
        }

        private string IsValidDerivativeOrder(IOrder order, ref int retVal)
        {
            try
            {
                if (sbErrMsgDerv == null)
                    sbErrMsgDerv = new StringBuilder();

                sbErrMsgDerv.Remove(0, sbErrMsgDerv.Length);

                //If it is derivative order call the NSE , and then the DNF specific... 
                string strNSEOrder = IsValidNSEOrder(order, ref retVal);
                sbErrMsgDerv.Append(strNSEOrder);
                // A positive disclosed quantity must equal the quantity. For quantity 75, a
                // disclosed quantity of 25 adds OE43.
                if (order.DisclosedQty > 0)
                {
                    if (order.Quantity != order.DisclosedQty)
                    {
                        retVal = 1;
                        sbErrMsgDerv.Append("|" + MsgManager.GetMsgCodeValue("OE43"));
                    }
                }
            }
            catch (Exception exception)
            {
                retVal = 1;
                ErrorLog.WriteLog("NSE", MethodInfo.GetCurrentMethod().Name, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                throw;
            }
            return sbErrMsgDerv.ToString();
        }

    }
}
