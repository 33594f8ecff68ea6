/*
 * Validates orders for this exchange by segment and returns a status digit, 0 or 1, followed by
 * "|"-prefixed message texts. Currency futures are checked on their own. Equity and the four
 * derivative kinds share one core that checks price format, price tick and market-lot multiples,
 * and derivatives then add a disclosed-quantity rule. The core and the currency check share the
 * sbErrMsg buffer, which each clears on entry, so the derivative path copies the core's result
 * into its own sbErrMsgDerv before adding to it. A failing conversion is logged and rethrown
 * rather than reported in the string.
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
	public class MCXSX : Exchange
	{
		StringBuilder sbErrMsg;
		StringBuilder sbErrMsgDerv;

		protected override string IsValidFUTCUROrder(IOrder order)
		{
			int retVal = 0;
			bool bDecDigit = false;
			bool bDecDigitTrigger = false;
			int intPriceInPaiseVal = 0;
			int intPriceInPaiseTrigger = 0;
			double dblConvertVal = Convert.ToDouble(100);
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

					// A disclosed quantity must be at least a tenth of the quantity, by integer
					// division: Quantity 95 gives 9, so 8 fails and 9 passes.
					if ((order.Quantity / 10) > order.DisclosedQty)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE91"));
					}
				}

				if (order.Price.Length > 0)
				{
					bDecDigit = CommonMethods.DecDigits(order.Price, 4);
					if (bDecDigit == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE40"));
					}

					// Price Tick Finding : Specific to MCXSX
					if (order.ScripDetails.DecimalLocator.Length > 0)
					{
						// get decimal locator
						dblConvertVal = Convert.ToDouble(order.ScripDetails.DecimalLocator);
						intPriceInPaiseVal = Convert.ToInt32(Convert.ToDouble(order.Price) * dblConvertVal);
					}
					else
						intPriceInPaiseVal = Convert.ToInt32(Convert.ToDouble(order.Price) * dblConvertVal);

					// DecimalLocator, when present, is the factor that turns the price into whole
					// units, and 100 is used otherwise: price "82.1250" with locator "10000"
					// becomes 821250, which a tick of 25 divides evenly.
					if (intPriceInPaiseVal % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
					}
				}

				if (order.TriggerPrice.Length > 0)
				{
					bDecDigitTrigger = CommonMethods.DecDigits(order.TriggerPrice, 4);
					if (bDecDigitTrigger == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE76"));
					}

					if (order.ScripDetails.DecimalLocator.Length > 0)
					{
						// get decimal locator
						dblConvertVal = Convert.ToDouble(order.ScripDetails.DecimalLocator);
						intPriceInPaiseTrigger = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * dblConvertVal);
					}
					else
						intPriceInPaiseTrigger = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * dblConvertVal);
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
				ErrorLog.WriteLog("MSE", "IsValidFUTCUROrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			finally
			{
				if (sbErrMsg.Length == 0)
					sbErrMsg.Append("|");
				// The finally block also runs on the rethrow path, but the string is returned only
				// on success, where it reads "0|" or "1|" followed by the messages.
				sbErrMsg.Insert(0, retVal);
			}
			return sbErrMsg.ToString();
		}

		protected override string IsValidEquityOrder(IOrder order)
		{
			int retVal = 0;
			string msg = IsValidMCXSXOrder(order, ref retVal);
			// The core returns only the message text, so an empty text means no rule failed and
			// becomes "0|". Otherwise the digit is put before a text that already starts with "|".
			if (msg.Length == 0)
				msg = retVal.ToString() + "|" + msg;
			else
				msg = retVal.ToString() + msg;
			return msg;
		}

		private string IsValidMCXSXOrder(IOrder order, ref int retVal)
		{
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

				if (order.Price.Length > 0)
				{
					// The allowed decimal places are the locator's length minus one: "100" allows
					// 2 and "10000" allows 4. The same locator, parsed as an integer, scales the
					// price for the tick check below.
					bDecDigit = CommonMethods.DecDigits(order.Price, order.ScripDetails.DecimalLocator.Length - 1);
					if (bDecDigit == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE38"));
					}

					// Price Tick Finding : Specific to MCXSX
					intPriceInPaiseVal = Convert.ToInt32(Convert.ToDouble(order.Price) * Convert.ToInt32(order.ScripDetails.DecimalLocator));
					if (intPriceInPaiseVal % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE39"));
					}
				}

				if (order.TriggerPrice.Length > 0)
				{
					bDecDigitTrigger = CommonMethods.DecDigits(order.TriggerPrice, order.ScripDetails.DecimalLocator.Length - 1);
					if (bDecDigitTrigger == false)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE71"));
					}

					intPriceInPaiseTrigger = Convert.ToInt32(Convert.ToDouble(order.TriggerPrice) * Convert.ToInt32(order.ScripDetails.DecimalLocator));
					if (intPriceInPaiseTrigger % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
					{
						retVal = 1;
						sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE72"));
					}
				}
				// Quantity rules run only when a market lot is set and Quantity is positive. A
				// disclosed quantity of 0 passes the lot test, since 0 modulo any lot is 0.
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
						if (order.ScripDetails.MapMarketSegmentId.ToString() != "4096")
						{
							// Quantity must be a whole number of lots except in segment 4096: with
							// a lot of 50, 125 leaves 25 and fails, while 150 passes.
							if (order.Quantity % iMarketLotSize != 0)
							{
								retVal = 1;
								sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE41"));
							}
						}
						if (order.ScripDetails.MapMarketSegmentId.ToString() != "4096") //This check is not applicable for BID
						{
							if ((order.DisclosedQty % iMarketLotSize) != 0)
							{
								retVal = 1;
								sbErrMsg.Append("|" + MsgManager.GetMsgCodeValue("OE42"));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				retVal = 1;
				ErrorLog.WriteLog("MXCSX", "IsValidMXCSXEQOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			// No status is inserted here; callers read retVal through the ref parameter and build
			// the prefix themselves.
			return sbErrMsg.ToString();
		}

		protected override string IsValidFUTIDXOrder(IOrder order)
		{
			int retVal = 0;
			// FUTIDX, FUTSTK, OPTIDX and OPTSTK orders all share this same derivative check and
			// formatting.
			string msg = IsValidDerivativeOrder(order, ref retVal);
			if (msg.Length == 0)
				msg = retVal.ToString() + "|" + msg;
			else
				msg = retVal.ToString() + msg;
			return msg;
		}

		protected override string IsValidFUTSTKOrder(IOrder order)
		{
			int retVal = 0;
			string msg = IsValidDerivativeOrder(order, ref retVal);
			if (msg.Length == 0)
				msg = retVal.ToString() + "|" + msg;
			else
				msg = retVal.ToString() + msg;
			return msg;
		}

		protected override string IsValidOPTIDXOrder(IOrder order)
		{
			int retVal = 0;
			string msg = IsValidDerivativeOrder(order, ref retVal);
			if (msg.Length == 0)
				msg = retVal.ToString() + "|" + msg;
			else
				msg = retVal.ToString() + msg;
			return msg;
		}

		protected override string IsValidOPTSTKOrder(IOrder order)
		{
			int retVal = 0;
			string msg = IsValidDerivativeOrder(order, ref retVal);
			if (msg.Length == 0)
				msg = retVal.ToString() + "|" + msg;
			else
				msg = retVal.ToString() + msg;
			return msg;
		}

		private string IsValidDerivativeOrder(IOrder order, ref int retVal)
		{
			try
			{
				if (sbErrMsgDerv == null)
					sbErrMsgDerv = new StringBuilder();
				// A separate builder is needed because IsValidMCXSXOrder clears and refills
				// sbErrMsg, so its result is captured as a string and copied in first.
				sbErrMsgDerv.Remove(0, sbErrMsgDerv.Length);

				// validate order with derivative segment to avoid duplication of validation code
				string msg = IsValidMCXSXOrder(order, ref retVal);
				sbErrMsgDerv.Append(msg);

				if (order.DisclosedQty > 0)
				{
					// Outside segment 4096, any disclosed quantity must equal the whole quantity,
					// so disclosing 40 of 100 adds OE43.
					if (order.Quantity != order.DisclosedQty && order.ScripDetails.MapMarketSegmentId.ToString() != "4096")	//This check is not applicable for BID
					{
						retVal = 1;
						sbErrMsgDerv.Append("|" + MsgManager.GetMsgCodeValue("OE43"));
					}
				}
			}
			catch (Exception ex)
			{
				retVal = 1;
				ErrorLog.WriteLog("MSE", "IsValidDerivativeOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
				throw;
			}
			return sbErrMsgDerv.ToString();
		}
	}
}
