/*
 * Validates a commodity futures order for this exchange: the price and trigger price are checked
 * for format and tick, and quantity and disclosed-quantity rules apply when a market lot is set.
 * It returns a status digit, 0 or 1, followed by a "|"-prefixed message text for each failed rule,
 * or by a lone "|" when none failed. The string is built in an instance buffer that is cleared on
 * each call.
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
	public class NCDEX : Exchange
	{
		StringBuilder sbErrMsg = null;
		protected override string IsValidFUTCOMOrder(IOrder order)
		{
			int retVal = 0;
			bool bDecDigit = false;
			bool bDecDigitTrigger = false;
			int intPriceInPaiseVal = 0;
			int intPriceInPaiseTrigger = 0;
			int iMarketLotSize = 0;
			try
			{
				if (sbErrMsg == null)
					sbErrMsg = new StringBuilder();
				sbErrMsg.Remove(0, sbErrMsg.Length);

				// Validate price
				if (order.Price.Length > 0)
				{
					bDecDigit = CommonMethods.DecDigits(order.Price, 2);
					if (bDecDigit == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
					}

					// Price Tick Finding : Specific to NCDEX
					intPriceInPaiseVal = Convert.ToInt32(Convert.ToDouble(order.Price) * 100);
					// Prices are scaled to hundredths for the tick test: "450.50" becomes 45050,
					// which a tick of 5 divides evenly.
					if (intPriceInPaiseVal % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
					}
				}

				// Validate trigger price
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

				// Validate quantity and market lot size
				if (order.ScripDetails.MarketLot.Length > 0)
				{
					iMarketLotSize = Convert.ToInt32(order.ScripDetails.MarketLot);
					if (order.Quantity > 0)
					{
						if (order.DisclosedQty > order.Quantity)
						{
							retVal = 1;
							sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE18"));
						}
						// No segment is exempt here: with a lot of 10, a quantity of 25 fails, and
						// a disclosed quantity of 0 passes.
						if (order.Quantity % iMarketLotSize != 0)
						{
							retVal = 1;
							sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE41"));
						}
						if ((order.DisclosedQty % iMarketLotSize) != 0)
						{
							retVal = 1;
							sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE42"));
						}
					}
				}

			}
			catch (Exception ex)
			{
				// A failed conversion, or a zero lot or tick used in a modulus, is logged and
				// rethrown, so no status string is returned.
				retVal = 1;
				ErrorLog.WriteLog("NCDEX", "IsValidFUTCOMOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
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
