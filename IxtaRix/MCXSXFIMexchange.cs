/*
 * Validates an order's price, trigger price and quantities against its scrip settings, and
 * separately computes a bond yield by a stepwise search. IsValidEquityOrder delegates to
 * IsValidNSEOrder, which checks price precision, tick multiples and lot multiples. For each
 * failure it appends one pipe-prefixed message to a per-instance StringBuilder and sets a ref flag
 * to 1. IsValidDerivativeOrder runs the same checks and adds a disclosed-quantity rule, collecting
 * the messages in a second builder. ComputeYield does not use the validators: it reprices the bond
 * from integer parameters at trial yields and narrows the yield one decimal place at a time until
 * the computed price crosses the given price.
 */
using System;
using System.Text;

using System.Messaging;
using System.Data.Common;
using System.Collections.Generic;
using System.ServiceModel;

// Requesting FrontEnd
using FT.FrontEnd;

using FT.Currency;
using FT.Cache;
using FT.MQHandler;

using FT.Tables;
using FT.Tables.TradingTable;

using FT.EBUZZ;
using FT.Framework;
using FT.Framework.Cache;
using FT.Framework.XMLSerialize;
using FT.Framework.Utility;

using FT.ExchangeEngine;
using Microsoft.VisualBasic;
using Oracle;
using ACCOUNT;
using CONFIGURATION;
using APPLICATIONLOGIN;
using IxtaRix.AMQP;

namespace IxtaRix
{
    /// <summary>
    /// Overrides IsValidEquityOrder from Exchange and adds derivative-order validation and a
    /// fixed-income yield computation.
    /// </summary>
    public class MCXSXFIM:Exchange
    {
        /// <summary>
        /// Collects messages for IsValidNSEOrder. It lives on the instance and is cleared at the
        /// start of each call, so a returned string reflects only the latest call.
        /// </summary>
        StringBuilder sbErrMsg;
        /// <summary>
        /// A separate collector for IsValidDerivativeOrder, so that the copy of IsValidNSEOrder's
        /// result it holds is not lost when IsValidNSEOrder later clears sbErrMsg.
        /// </summary>
        StringBuilder sbErrMsgDerv;
        /// <summary>
        /// Returns the status flag followed by the messages: "0|" when nothing failed, otherwise
        /// something like "1|&lt;OE38 text&gt;|&lt;OE41 text&gt;", because each message already
        /// starts with a pipe. Exceptions from the checks propagate to the caller.
        /// </summary>
        protected override string IsValidEquityOrder(IOrder order)
        {
            // Stays 0 unless a check fails, because IsValidNSEOrder sets it to 1 on every failure
            // it records.
            int retVal = 0;
            string ret = IsValidNSEOrder(order, ref retVal);
            // The message string is empty only when no check appended anything, so retVal is 0
            // here and the pipe is added explicitly to keep the flag|messages shape.
            if (ret.Length == 0)
                ret = retVal.ToString() + "|" + ret;
            else
                ret = retVal.ToString() + ret;
            return ret;
        }


        /// <summary>
        /// Runs every check without stopping at the first failure, so one call can report several
        /// codes in order: OE38 and OE39 for price, OE71 and OE72 for trigger price, OE18, OE41 and
        /// OE42 for quantities. Each failure sets retVal to 1 and appends "|" plus the text from
        /// MsgManager. retVal is never set back to 0 here, so callers pass it in as 0.
        /// </summary>
        private string IsValidNSEOrder(IOrder order, ref int retVal)
        {
            bool isValidOrder = false;
            bool isTriggerOrder = false;
            int iPrice;
            int iStopLoss;
            // Number of decimal places allowed in Price; it stays 2 unless DecimalLocator gives
            // another value below.
            int decimalLoc = 2;
            try
            {
                // Created on first use; later calls reuse the same builder.
                if (this.sbErrMsg == null)
                    this.sbErrMsg = new System.Text.StringBuilder();
                this.sbErrMsg.Remove(0, this.sbErrMsg.Length);

                // An empty Price string skips all price checks.
                if (order.Price.Length > 0)
                {
                    // The place count is the locator's length minus one: "100" gives 2 and "10000"
                    // gives 4.
                    if (order.ScripDetails.DecimalLocator != "0")
                        decimalLoc = (order.ScripDetails.DecimalLocator.Length - 1);

                    // A locator that parses to zero or less falls back to 2 places. A non-numeric
                    // locator throws FormatException here, which the catch logs and rethrows.
                    if (!(Convert.ToInt32(order.ScripDetails.DecimalLocator) > Convert.ToInt32("0")))
                        decimalLoc = 2;

                    // A false result from DecDigits for Price at decimalLoc places is reported as
                    // OE38; the tick check below still runs either way.
                    isValidOrder = CommonMethods.DecDigits(order.Price, decimalLoc);
                    if (!isValidOrder)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE38"));
                    }
                    // Scales the price to an integer: the multiplier is 100 when the locator is
                    // "0", otherwise the locator value itself. For example, "12.35" with locator
                    // "100" gives 1235. Convert.ToInt32 rounds to the nearest integer, so a
                    // floating-point product just below a whole number still lands on it.
                    if (order.ScripDetails.DecimalLocator == "0")
                        iPrice = Convert.ToInt32((Convert.ToDouble(order.Price)) * 100);
                    else
                        iPrice = Convert.ToInt32((Convert.ToDouble(order.Price)) * Convert.ToInt32(order.ScripDetails.DecimalLocator));
                    // The scaled price must be a multiple of PriceTick: with tick "5", 1235
                    // passes, while 1237 leaves remainder 2 and gives OE39. A tick of "0" throws
                    // DivideByZeroException, which is logged and rethrown.
                    if (iPrice % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE39"));
                    }
                }
                // The trigger price is checked like Price, except its decimal places are tested
                // against a fixed 2 instead of decimalLoc. Scaling and the tick test use the same
                // locator and PriceTick.
                if (order.TriggerPrice.Length > 0)
                {
                    //Code to check whether it is more than two decimal places
                    isTriggerOrder = CommonMethods.DecDigits(order.TriggerPrice, 2);
                    if (!isTriggerOrder)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE71"));
                    }
                    // Same scaling as Price: trigger "12.30" with locator "100" gives 1230, which
                    // passes tick "5"; any remainder gives OE72.
                    if (order.ScripDetails.DecimalLocator == "0")
                        iStopLoss = Convert.ToInt32((Convert.ToDouble(order.TriggerPrice)) * 100);
                    else
                        iStopLoss = Convert.ToInt32((Convert.ToDouble(order.TriggerPrice)) * Convert.ToInt32(order.ScripDetails.DecimalLocator));
                    if (iStopLoss % Convert.ToInt32(order.ScripDetails.PriceTick) != 0)
                    {
                        retVal = 1;
                        sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE72"));
                    }
                }

                // Quantity rules apply only when the scrip has a market lot and the order quantity
                // is positive; an empty MarketLot skips all of them.
                if (order.ScripDetails.MarketLot.Length > 0)
                {
                    // A lot of "0" makes the modulo checks below throw DivideByZeroException,
                    // which the catch logs and rethrows.
                    int marLot = Convert.ToInt32(order.ScripDetails.MarketLot);
                    if (order.Quantity > 0)
                    {
                        // OE18 is reported when the disclosed quantity exceeds the total quantity.
                        if (order.DisclosedQty > order.Quantity)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE18"));
                        }

                        // Quantity must be a whole number of lots: with lot 50, quantity 150
                        // passes, while 120 leaves 20 and gives OE41.
                        if ((order.Quantity % marLot) != 0)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE41"));
                        }
                        // A disclosed quantity of 0 passes because 0 % marLot is 0; with lot 50,
                        // disclosed 25 gives OE42.
                        if ((order.DisclosedQty % marLot) != 0)
                        {
                            retVal = 1;
                            sbErrMsg.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE42"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Marks the order invalid in the caller's ref variable before the exception
                // propagates, since no message string is returned on this path.
                retVal = 1;
                DaldeRel.ErrorLog.WriteLog("NSE", "IsValidNSEOrder", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Rethrows the original exception with its stack trace, so the caller sees the
                // real failure after it has been logged here.
                throw;
            }
            // Each message starts with a pipe, e.g. "|<OE41 text>"; the string is empty when every
            // check passed.
            return this.sbErrMsg.ToString();
        } 

        /// <summary>
        /// Runs all of IsValidNSEOrder's checks, then requires that a positive disclosed quantity
        /// equal the full quantity (OE43). Unlike IsValidEquityOrder, it returns only the
        /// pipe-prefixed messages and leaves the status in retVal.
        /// </summary>
        private string IsValidDerivativeOrder(IOrder order, ref int retVal)
        {
            try
            {
                if (this.sbErrMsgDerv == null)
                    this.sbErrMsgDerv = new System.Text.StringBuilder();
                // Cleared before reuse so that messages from an earlier call do not carry over.
                this.sbErrMsgDerv.Remove(0, this.sbErrMsgDerv.Length);

                // IsValidNSEOrder clears and refills sbErrMsg, so its result is copied into this
                // method's own builder right away.
                string ret = IsValidNSEOrder(order, ref retVal);
                sbErrMsgDerv.Append(ret);
                // For example, quantity 100 with disclosed 50 gives OE43, while disclosed 0 skips
                // the rule.
                if (order.DisclosedQty > 0)
                {
                    if (order.Quantity != order.DisclosedQty)
                    {
                        retVal = 1;
                        sbErrMsgDerv.Append("|" + DaldeRel.MsgManager.GetMsgCodeValue("OE43"));
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from IsValidNSEOrder is logged a second time here, under this
                // method's name, before it is rethrown.
                retVal = 1;
                DaldeRel.ErrorLog.WriteLog("NSE", "IsValidDerivativeOrder", DaldeRel.GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return this.sbErrMsgDerv.ToString();
        }

        /// <summary>
        /// This method computes the Yield of the Bond (FIM - Fixed Interest Markets in MCX-SX).
        /// </summary>
        /// <param name="Bond_Price">Price input is price of the Bond</param>
        /// <param name="dMSXFIMYieldParameters">Dictionary of string,int that consists of key value pairs "CouponRate","Frequency","NoOfCoupons","Period","AccuredDays","Redumption_100","FaceValue" mentioning the corresponding varaiable names.</param>
        /// <returns>This method returns the yield of the bond passed </returns>
        public double ComputeYield(double Bond_Price, System.Collections.Generic.Dictionary<string, int> dMSXFIMYieldParameters)
        {
            // Stays 0 when none of the three price comparisons holds, which happens only for a NaN
            // Bond_Price. Every parameter is read by key, so a missing key throws
            // KeyNotFoundException. All values are integers, and each division casts one side to
            // double, so CouponRate 9 with Frequency 2 gives 4.5 rather than 4.
            double retval = 0;
            double yield, price;
            yield = 0;
            price = 0;

            //if price = face value then yield equals coupon rate
            if (Bond_Price == dMSXFIMYieldParameters["FaceValue"])
            {
                // Returns the raw CouponRate, without the multiplication by Frequency that the
                // other two branches apply.
                yield = dMSXFIMYieldParameters["CouponRate"];
                retval = yield;
            }

            //if price < face value the yield is more than coupon rate
            if (Bond_Price < dMSXFIMYieldParameters["FaceValue"])
            {
                yield = dMSXFIMYieldParameters["CouponRate"];
                price = 0;
                // Every pass prices the bond the same way: each of NoOfCoupons coupons pays 100 *
                // CouponRate / Frequency and is discounted by (1 + yield) raised to (i - 1) plus
                // (Period - AccuredDays) / Period. For example, Period 180 and AccuredDays 60 give
                // exponents 0.667, 1.667 and 2.667 for i = 1, 2 and 3.
                for (int i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                {
                    price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                }

                // Adds Redumption_100 discounted over the last coupon's exponent, then subtracts
                // accrued interest: the coupon amount times AccuredDays / Period. For example,
                // CouponRate 9, Frequency 2 and 60 of 180 days subtract 450 / 3 = 150.
                price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);

                // Starts the coarse search one full unit above CouponRate. For positive cash flows
                // the computed price falls as the yield rises, so lowering the yield step by step
                // raises the price toward Bond_Price.
                yield += 1;
                // Setting price to 0 makes the loop body run at least once for any positive
                // Bond_Price.
                price = 0;
                // Each stage stops at the first trial yield whose price reaches or passes
                // Bond_Price, so the solution lies between that yield and one step above it.
                while (price < Bond_Price)
                {
                    yield -= 0.1;
                    price = 0;

                    for (int i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // Steps back to the last yield whose price was still below Bond_Price, then
                // searches again with a step ten times smaller. For example, if the 0.1 stage
                // stopped at 0.3, this stage restarts from 0.4 and tries 0.39, 0.38 and so on.
                yield += 0.1;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.01;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // Same back-off and tenfold refinement, now at the third decimal place; the stages
                // below repeat this pattern one place further each time.
                yield += 0.01;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield += 0.001;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.0001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield += 0.0001;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.00001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield += 0.00001;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.000001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield += 0.000001;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.0000001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield += 0.0000001;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.00000001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // The last stage narrows to steps of 0.000000001, after which the yield is the
                // first value on that grid whose price is at least Bond_Price.
                yield += 0.00000001;
                price = 0;
                while (price < Bond_Price)
                {
                    yield -= 0.000000001;
                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // Converts the per-period yield to an annual figure: a per-period 0.045 with
                // Frequency 2 returns 0.09.
                retval = yield * dMSXFIMYieldParameters["Frequency"];
            }

            //if price > face we need to increment ytm
            if (Bond_Price > dMSXFIMYieldParameters["FaceValue"])
            {
                // Mirrors the lower-price branch: the search starts one unit below CouponRate and
                // raises the yield, which lowers the price, until the price falls to or below
                // Bond_Price.
                yield = dMSXFIMYieldParameters["CouponRate"];
                price = 0;
                for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                {
                    price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                }

                price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);

                yield -= 1;

                // A large sentinel price makes the first loop test true, so the body runs at least
                // once; each later stage resets it the same way.
                price = 999999999.0;
                // Stops at the first yield whose price is at or below Bond_Price, so the solution
                // lies between that yield and one step below it.
                while (price > Bond_Price)
                {
                    yield += 0.1;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // Backs off to the last yield whose price was still above Bond_Price and retries
                // with a step ten times smaller. For example, a stop at 0.2 restarts from 0.1 and
                // tries 0.11, 0.12 and so on.
                yield -= 0.1;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.01;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield -= 0.01;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield -= 0.001;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.0001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield -= 0.0001;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.00001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield -= 0.00001;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.000001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield -= 0.000001;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.0000001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                yield -= 0.0000001;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.00000001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // The last refinement uses steps of 0.000000001 and leaves the yield at or just
                // above the per-period solution on that grid.
                yield -= 0.00000001;
                price = 999999999.0;
                while (price > Bond_Price)
                {
                    yield += 0.000000001;

                    price = 0;

                    for (double i = 1; i <= dMSXFIMYieldParameters["NoOfCoupons"]; i++)
                    {
                        price += ((100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"])) / (Math.Pow(1 + yield, ((i - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"]))))));
                    }

                    price += (dMSXFIMYieldParameters["Redumption_100"] / (Math.Pow(1 + yield, ((dMSXFIMYieldParameters["NoOfCoupons"] - 1) + (((double)(dMSXFIMYieldParameters["Period"] - dMSXFIMYieldParameters["AccuredDays"]) / dMSXFIMYieldParameters["Period"])))))) - 100 * ((double)dMSXFIMYieldParameters["CouponRate"] / dMSXFIMYieldParameters["Frequency"]) * ((double)dMSXFIMYieldParameters["AccuredDays"] / dMSXFIMYieldParameters["Period"]);
                }

                // Annualised by Frequency, the same way as in the lower-price branch.
                retval = yield * dMSXFIMYieldParameters["Frequency"];
            }

            // Returns 0 when Bond_Price is NaN, since none of the branches ran.
            return retval;
        }


    }
}
