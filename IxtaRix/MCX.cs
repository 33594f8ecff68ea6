/*
 * Validates a commodity futures order for this exchange and returns the verdict as one string. The
 * string is a status digit, 0 for valid or 1 for invalid, followed by "|" plus a looked-up message
 * text for each failed rule, or by a lone "|" when none failed. The instance's StringBuilder is
 * reused and cleared at the start of each call, so the returned string is a snapshot taken by
 * ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using DaldeRel;
using LORVETRO.Constants;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace IxtaRix
{
	public class MCX : Exchange
	{
		StringBuilder sbErrMsg;
		protected override string IsValidFUTCOMOrder(IOrder order)
		{
			int retVal = 0;
			int intPriceInPaiseVal = 0;
			int intPriceInPaiseTrigger = 0;
			bool bDecDigit = false;
			bool bDecDigitTrigger = false;
			try
			{
				if (sbErrMsg == null)
					sbErrMsg = new StringBuilder();
				sbErrMsg.Remove(0, sbErrMsg.Length);

				// ensure whether disclosedQuantity is less than or equal to the Order quantity
				if (order.DisclosedQty > 0)
				{
					if (order.DisclosedQty > order.Quantity)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE48"));
					}
					// Integer division sets the floor: Quantity 100 gives 25, so a disclosed
					// quantity of 20 fails while 25 passes.
					if ((order.Quantity / 4) > order.DisclosedQty)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE37"));
					}
				}

				if (order.Price.Length > 0)
				{
					bDecDigit = CommonMethods.DecDigits(order.Price, 2);
					if (bDecDigit == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
					}

					// Price Tick Finding : Specific to MCX
					intPriceInPaiseVal = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
					// The price is scaled to hundredths and must be a whole multiple of PriceTick:
					// "12.35" becomes 1235, which passes with a tick of 5 but fails with a tick of
					// 10.
					if (intPriceInPaiseVal % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
					}
				}

				if (order.TriggerPrice.Length > 0)
				{
					bDecDigitTrigger = CommonMethods.DecDigits(order.TriggerPrice, 2);
					if (bDecDigitTrigger == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
					}
					intPriceInPaiseTrigger = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * 100);
					if (intPriceInPaiseTrigger % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
					}
				}
			}
			catch (Exception ex)
			{
				retVal = 1;
				ErrorLog.WriteLog("MCX", "IsValidFUTCOMOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			finally
			{

				if (sbErrMsg.Length == 0)
					sbErrMsg.Append("|");
				sbErrMsg.Insert(0, retVal);
			}
			return sbErrMsg.ToString();
		}
	}
}
