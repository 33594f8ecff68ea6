/*
 * Validates BSECOM orders in IsValidFUTCOMOrder and returns a status digit, 0 or 1, followed by
 * bar-prefixed messages. It checks disclosed quantity against the total, then checks price and
 * trigger price for decimal digits and price tick. Messages collect in a reusable buffer, and the
 * finally block puts the status in front.
 */
using System;

using DaldeRel;
using System.Text;

namespace IxtaRix
{
    public class BSECOM : Exchange
    {
        StringBuilder sbErrMsg;
        #region Order Validations
        
        protected override string IsValidFUTCOMOrder(IOrder order)
        {
            int retVal = 0;
            int price = 0;
            int triggerPrice = 0;
            bool status = false;
            bool triggerPriceStatus = false;


            try
            {
                // Shared across calls and cleared each time, so only this call's messages are
                // returned.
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
                    // Integer division: quantity 100 requires a disclosed quantity of at least 25,
                    // so 20 adds OE37. Disclosed 0 skips both rules.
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
                    status = CommonMethods.DecDigits(order.Price, 2);

                    if (status == false)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
                    }

                    // Hundredths with rounding: "12.35" gives 1235, which passes with PriceTick 5.
                    // "12.37" leaves remainder 2 and adds OE39.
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
            }
            catch (Exception ex)
            {
                retVal = 1;
                ErrorLog.WriteLog("BSECOMM", "IsValidFUTCOMOrder",
                    GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                throw;
            }
            finally
            {
                // Turns an empty message list into "0|" and otherwise puts the status in front,
                // e.g. "1|msgA". On the exception path it runs too, but the exception still
                // propagates.
                if (sbErrMsg.Length == 0)
                    sbErrMsg.Append("|");
                sbErrMsg.Insert(0, retVal.ToString());
                
            }

            return sbErrMsg.ToString();
        }
       #endregion Order Validations

    }
}
