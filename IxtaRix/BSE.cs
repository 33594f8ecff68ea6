/*
 * Validates BSE orders and reports each result as a status digit followed by bar-prefixed
 * messages. IsValidEquityOrder runs the base checks in IsValidBSEOrder: price protection
 * percentage, price and trigger price digits and tick, and market-lot quantity rules.
 * IsValidFUTIDXOrder, IsValidFUTSTKOrder, IsValidOPTIDXOrder and IsValidOPTSTKOrder go through
 * IsValidDerivativeOrder. That method runs the same base checks and then requires any disclosed
 * quantity to equal the full quantity. Both helpers set the shared retVal to 1 on any failure, and
 * each keeps its messages in its own reusable buffer.
 */
using System;

using DaldeRel;
using System.Text;


namespace IxtaRix
{
    public class BSE : Exchange
    {
        /// <summary>
        /// Holds IsValidBSEOrder's messages and is emptied at the start of each call.
        /// </summary>
        StringBuilder sbErrMsg;
        /// <summary>
        /// Holds IsValidDerivativeOrder's combined messages. It is kept apart from sbErrMsg because
        /// IsValidBSEOrder clears and refills that buffer during the derivative check.
        /// </summary>
        StringBuilder sbErrMsgDerv;

        #region Order Validations

        /// <summary>
        /// Gives "0|" when no check fails, otherwise "1" plus the messages, e.g. "1|msgA|msgB".
        /// </summary>
        protected override string IsValidEquityOrder(IOrder order)
        {
            int retVal = 0;
            string errMsg = IsValidBSEOrder(order, ref retVal);
            if (errMsg.Length == 0)
                errMsg = retVal.ToString() + "|" + errMsg;
            else
                errMsg = retVal.ToString() + errMsg;

            return errMsg;
        }

        /// <summary>
        /// The four derivative overrides share this wrapping and differ only in the product type
        /// they handle.
        /// </summary>
        protected override string IsValidFUTIDXOrder(IOrder order)
        {
            int retVal = 0;
            string errMsg = IsValidDerivativeOrder(order, ref retVal);

            if (errMsg.Length == 0)
                errMsg = retVal.ToString() + "|" + errMsg;
            else
                errMsg = retVal.ToString() + errMsg;

            return errMsg;
        }

        protected override string IsValidFUTSTKOrder(IOrder order)
        {
            int retVal = 0;
            string errMsg = IsValidDerivativeOrder(order, ref retVal);

            if (errMsg.Length == 0)
                errMsg = retVal.ToString() + "|" + errMsg;
            else
                errMsg = retVal.ToString() + errMsg;

            return errMsg;
        }

        protected override string IsValidOPTIDXOrder(IOrder order)
        {
            int retVal = 0;
            string errMsg = IsValidDerivativeOrder(order, ref retVal);

            if (errMsg.Length == 0)
                errMsg = retVal.ToString() + "|" + errMsg;
            else
                errMsg = retVal.ToString() + errMsg;

            return errMsg;
        }

        protected override string IsValidOPTSTKOrder(IOrder order)
        {
            int retVal = 0;
            string errMsg = IsValidDerivativeOrder(order, ref retVal);

            if (errMsg.Length == 0)
                errMsg = retVal.ToString() + "|" + errMsg;
            else
                errMsg = retVal.ToString() + errMsg;

            return errMsg;
        }

        private string IsValidBSEOrder(IOrder order, ref int retVal)
        {
            bool status = false;
            bool triggerPriceStatus = false;
            int price = 0;
            int triggerPrice = 0;
            int quantity = 0;

            try
            {
                if (sbErrMsg == null)
                    sbErrMsg = new StringBuilder();
                sbErrMsg.Remove(0, sbErrMsg.Length);

                #region "Price Protection"

                // Optional field: an empty ProtPercentage skips the check. The value must be above
                // 0 and at most 99.99, so "0" and "100" add OE45 while "5.5" passes. Text that
                // double.Parse cannot read throws, and the catch handles it.
                if (order.ProtPercentage.Length > 0)
                {
                    double num = double.Parse(order.ProtPercentage);
                    if (num <= 0 || num > 99.99)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE45"));
                    }
                    status = CommonMethods.DecDigits(order.ProtPercentage, 2);
                    if (status == false)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE46"));
                    }
                }

                #endregion Price Protection

                #region "Price"

                if (order.Price.Length > 0)
                {
                    status = CommonMethods.DecDigits(order.Price, 2);

                    if (status == false)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                    }

                    // Scaled to hundredths with rounding, e.g. "12.35" gives 1235. PriceTick 5
                    // leaves remainder 0 and passes, while "12.37" leaves 2 and adds OE39.
                    price = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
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
                    triggerPriceStatus = CommonMethods.DecDigits(order.TriggerPrice, 2);

                    if (triggerPriceStatus == false)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
                    }

                    triggerPrice = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * 100);
                    if (triggerPrice % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
                    }
                }
                #endregion Trigger Price

                #region "Quantity"
                if (order.ScripDetails.MarketLot.Length > 0)
                {
                    // A MarketLot of "0" makes the modulo below throw; the exception is logged and
                    // rethrown.
                    quantity = Convert.ToInt32(order.ScripDetails.MarketLot);

                    if (order.Quantity > 0)
                    {
                        if (order.DisclosedQty > order.Quantity)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE18"));
                        }

                        // With lot 100, quantity 250 leaves 50 and adds OE41. A disclosed quantity
                        // of 0 passes the next test.
                        if (order.Quantity % quantity != 0)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE41"));
                        }

                        if (order.DisclosedQty % quantity != 0)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE42"));
                        }
                    }
                }
                #endregion Quantity
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so the caller gets the exception, not a result string.
                retVal = 1;
                ErrorLog.WriteLog("BSE", "IsValidBSEOrder",
                    GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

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

                // retVal is passed through by reference, so a failure here or in the disclosed
                // check below leaves it at 1.
                string errMsg = IsValidBSEOrder(order, ref retVal);

                sbErrMsgDerv.Append(errMsg);

                if (order.DisclosedQty > 0)
                {
                    // Example: quantity 50 with disclosed 25 passes the base checks (25 does not
                    // exceed 50) but adds OE43 here. Disclosed 0 skips this rule.
                    if (order.Quantity != order.DisclosedQty)
                    {
                        retVal = 1;
                        sbErrMsgDerv.Append("|" + MsgManager.GetMsgCodeValue("OE43"));
                    }
                }
            }
            catch (Exception ex)
            {
                retVal = 1;
                ErrorLog.WriteLog("BSE", "IsValidEquityOrder",
                    GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                throw;
            }

            return sbErrMsgDerv.ToString();
        }
        #endregion Order Validations
    }
}
