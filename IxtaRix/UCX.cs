/*
 * Validates commodity orders for an exchange and returns a string of an error flag followed by
 * pipe-separated messages. Options orders always pass. Futures orders are checked for disclosed
 * quantity, price and trigger price, with messages collected in a builder field that each call
 * reuses.
 */
#region Using Directives
using System;
using System.Data.SqlClient;
using System.Text;
using System.Net.Mail;
using System.Net.Sockets;
using System.Messaging;

using DaldeRel;
using CalraRa;
#endregion

namespace IxtaRix
{
    public class UCX : Exchange
    {
        /// <summary>
        /// One builder per instance, cleared at the start of every futures validation, so
        /// concurrent calls on the same instance share it.
        /// </summary>
        StringBuilder sbErrMsg;
        /// <summary>
        /// Accepts every options order without checks: the flag 0 means no error, and the lone pipe
        /// means no messages.
        /// </summary>
        protected override string IsValidOPTCOMOrder(IOrder order)
        {
            return "0|";
        }

        protected override string IsValidFUTCOMOrder(IOrder order)
        {
            int iErrCode = 0;
            int uiPrice = 0;
            int uiTriggerPrice = 0;
            bool blnPriceValidate = false;
            bool blnTriggerPriceValidate = false;
            try
            {
                if (sbErrMsg == null) sbErrMsg = new StringBuilder();
                sbErrMsg.Remove(0, sbErrMsg.Length);
                // Disclosed quantity must not exceed the quantity and must be at least a quarter
                // of it, so a quantity of 100 needs 25 or more disclosed.
                if (order.DisclosedQty > 0)
                {
                    if (order.DisclosedQty > order.Quantity)
                    {
                        iErrCode = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE48"));
                    }
                    if (order.Quantity / 4 > order.DisclosedQty )
                    {
                        iErrCode = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE37"));
                    }
                }

                if (order.Price.Length > 0)
                {
                    blnPriceValidate = CommonMethods.DecDigits(order.Price, 2);
                    if (!blnPriceValidate)
                    {
                        iErrCode = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                    }

                    // The price is scaled to hundredths and must be a multiple of the tick, so
                    // 12.35 becomes 1235, which passes with a tick of 5 but fails with OE39 when
                    // the tick is 10.
                    if (blnPriceValidate) uiPrice = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
                    if (blnPriceValidate && (uiPrice % Convert.ToInt32(order.ScripDetails.PriceTick)) != 0)
                    {
                        iErrCode = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
                    }
                }

                // The trigger price gets the same two-decimal and tick checks but reports its own
                // codes.
                if (order.TriggerPrice.Length > 0)
                {
                    blnTriggerPriceValidate = CommonMethods.DecDigits(order.TriggerPrice, 2);
                    if (!blnTriggerPriceValidate)
                    {
                        iErrCode = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
                    }

                    if (blnTriggerPriceValidate) uiTriggerPrice = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * 100);
                    if (blnTriggerPriceValidate && (uiTriggerPrice % Convert.ToInt32(order.ScripDetails.PriceTick)) != 0)
                    {
                        iErrCode = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so the finally block still runs but its
                // result string is never returned.
                iErrCode = 1;
                ErrorLog.WriteLog("UCX", "IsValidFUTCOMOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            finally
            {
                // A valid order yields "0|", while a failing one yields something like
                // "1|msgA|msgB".
                if (sbErrMsg.Length == 0) sbErrMsg.Append("|");
                sbErrMsg.Insert(0, iErrCode.ToString());
            }
            return sbErrMsg.ToString();
        }
    }
}
