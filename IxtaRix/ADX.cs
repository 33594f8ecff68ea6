/*
 * Validates ADX equity orders and returns one pipe-delimited result string. IsValidEquityOrder
 * calls IsValidADXOrder, which records one message per failed check in the reusable sbErrMsg
 * buffer and sets retVal to 1. IsValidEquityOrder then puts that digit in front of the messages.
 * The checks cover price and trigger price (decimal digits and price tick) and, when the scrip has
 * a market lot, quantity and disclosed quantity.
 */
using System;

using DaldeRel;
using System.Text;

namespace IxtaRix
{
    
    public class ADX : Exchange
    {
        /// <summary>
        /// Reused across calls and emptied at the start of each validation, so its text belongs
        /// only to the latest call.
        /// </summary>
        StringBuilder sbErrMsg;
        StringBuilder sbErrMsgDerv;

        #region Order Validations

        /// <summary>
        /// Result is "0|" when every check passes, or "1" followed by the collected messages, e.g.
        /// "1|msgA|msgB"; each message already carries its leading bar.
        /// </summary>
        protected override string IsValidEquityOrder(IOrder order)
        {
            int retVal = 0;
            string errMsg = IsValidADXOrder(order, ref retVal);
            // Empty text means no check failed, so retVal is still 0 and the result becomes "0|".
            if (errMsg.Length == 0)
                errMsg = retVal.ToString() + "|" + errMsg;
            else
                errMsg = retVal.ToString() + errMsg;

            return errMsg;
        }

        private string IsValidADXOrder(IOrder order, ref int retVal)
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

                #region "Price"

                if (order.Price.Length > 0)
                {
                    status = CommonMethods.DecDigits(order.Price, 2);
                    if (status == false)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                    }

                    // Price is scaled to hundredths and rounded to the nearest integer by
                    // Convert.ToInt32, e.g. "12.35" gives 1235. With PriceTick 5 the remainder is
                    // 0 and the check passes, while "12.37" gives 1237, remainder 2, and adds
                    // OE39. A PriceTick of 0 makes the modulo throw, and the catch then handles
                    // it.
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
                // Quantity rules apply only when the scrip has a market lot; an empty MarketLot
                // skips all of them.
                if (order.ScripDetails.MarketLot.Length > 0)
                {
                    quantity = Convert.ToInt32(order.ScripDetails.MarketLot);

                    if (order.Quantity > 0)
                    {
                        if (order.DisclosedQty > order.Quantity)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE18"));
                        }

                        // Example with lot 100: quantity 250 leaves 50 and adds OE41. A disclosed
                        // quantity of 0 always passes the disclosed lot test below.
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
                // Logs the exception and rethrows it, so callers get the exception instead of a
                // result string.
                retVal = 1;
                ErrorLog.WriteLog("ADX", "IsValidADXOrder",
                    GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                throw;
            }

            return sbErrMsg.ToString();
        }
        #endregion Order Validations
    }
}
