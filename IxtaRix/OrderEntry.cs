/*
 * Turns a pipe-delimited name=value request into order fields, then either answers a scrip lookup
 * from the OM database, validates an order through OrderManager, or submits or cancels it through
 * ExchangeManager and GatewayManager. SetOrderParameters must run first, because
 * CreateSymbolLookUpRequest and CallOrdManagerforOrderValidation read only the instance fields it
 * fills. Validation leaves its order object in objOrder, and SubmitOrder sends that same object to
 * the exchange. Lookup results and order-path failures come back as a code, a pipe and a text, and
 * SubmitOrder sends an order on only when validation's code is 0. The margin-plus methods take all
 * their inputs as arguments and combine stored-procedure results with feed snapshots into their
 * own pipe-joined strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.ObjectModel;
using System.Web;
using FT.Constant;
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace IxtaRix
{
    /// <summary>
    /// Every order entry point reparses its input into instance fields. A reused instance therefore
    /// overwrites most fields on each call, but keeps any field whose key is absent or read only
    /// under a condition.
    /// </summary>
    public class OrderEntry
    {

        #region Member Variables
        /// <summary>
        /// These fields mirror the request keys that SetOrderParameters reads and start out empty.
        /// CreateSymbolLookUpRequest and CallOrdManagerforOrderValidation read them, so they carry
        /// meaning only after a parse.
        /// </summary>
        private string strOrderSide = "";
        private string strExch = "";
        private string strInst = "";
        private string strSymbol = "";
        private string strSeries = "";
        /// <summary>
        /// A parse leaves this field alone when EXCHANGE is MSE-FIM, so it keeps its initial empty
        /// value or whatever an earlier request on the same instance set.
        /// </summary>
        private string strExpDate = "";
        /// <summary>
        /// Holds the strike exactly as sent. CreateSymbolLookUpRequest works on a scaled copy for
        /// the lookup, while validation passes this text unchanged into the scrip details.
        /// </summary>
        private string strStrikePrice = "";
        private string strOptionType = "";
        private string strOrderType = "";
        private string strQuantity = "";
        private string strPrice = "";
        private string strDiscQty = "";
        private string strTriggerPrice = "";
        private string strProtectionPer = "";
        private string strProductType = "";
        private string strValidity = "";
        private string strDays = "";
        /// <summary>
        /// When the token is empty and the modify/cancel flag is also empty, SubmitOrder treats the
        /// request as a symbol lookup instead of an order.
        /// </summary>
        private string strToken = "";
        private string strDecimalLocator = "";
        private string strMarketLot = "";
        private string strPriceTick = "";
        private string strGWOrderNo = "";
        private string strExchangeOrdNo = "";
        private string strOrderTime = "";
        private string strAMOID = "";
        /// <summary>
        /// Read from key 987. The value CANCELORDER sends SubmitOrder down the gateway cancellation
        /// path, and any non-empty value keeps a token-less request off the lookup path.
        /// </summary>
        private string strModifyCancelFlag = "";
        private string strMarketStatus = "";//only for CM
        private string strParticipantID = "";
        private string strIsSOR = "";//only for CM
        private string strDualLUT = "";//only for NSE F&O
        private string strSORID = "";
        /// <summary>
        /// The value BLKOE selects the bulk lookup query, leaves the strike unscaled for the
        /// futures and options cases in segment 4096, and forces validation to mark the order as
        /// NEW. The value is also passed to ExchangeManager.SubmitOrder.
        /// </summary>
        private string strPageName = ""; // Block order 
        /// <summary>
        /// This field and the next three are filled only when the product type equals
        /// Constants.C_S_PRODUCTTYPE_MP_TEXT; for other product types they keep earlier values.
        /// </summary>
        private string strBasePrice = ""; //MarginPlus
        private string strExpiryValue = "";
        private string strStrikeValue = "";
        private string strMPMFFLAG = "";
        /// <summary>
        /// Starts at 0 and changes only when a margin-plus request carries MARGINPLUS_PROTPERC, so
        /// later requests without that key keep the previous value.
        /// </summary>
        private string strMPPROTPERC = "0"; //Protection Percentage
        private string strNSESPOSStatus = ""; //For NSE Market Status
        // For Bulk Order Client ID 
        int ClientOrderNo;
        /// <summary>
        /// Set together with ClientOrderNo only when CLIENTORDERNO is present. An empty value gives
        /// false and -1, any other value gives true and that number, and validation copies it into
        /// ClientOrderId.
        /// </summary>
        bool IsBulkOrder = false;

        /// <summary>
        /// The normal segment id comes from CommonMethods.GetMarketSegmentID for the exchange and
        /// instrument, and the mapped id is derived from it. Both are stored as text and converted
        /// with Convert.ToInt32 where they are used.
        /// </summary>
        string strNormalMktSegID = string.Empty;
        string strMappedMktSegmentID = string.Empty;
        /// <summary>
        /// Holds the last response from the order entry points. When one of them catches an
        /// exception without assigning this field, the earlier value is what gets returned.
        /// </summary>
        string strResponse = string.Empty;
        /// <summary>
        /// The pipe separates name=value pairs in requests, and the code from the text in
        /// responses. The equals sign splits each pair into key and value.
        /// </summary>
        char[] chPipeDelimeter = { '|' };
        char[] chNameDelimeter = { '=' };
        /// <summary>
        /// Holds the split validation response in SubmitOrder. Its first element decides whether
        /// the order goes on to the exchange.
        /// </summary>
        string[] strSuccessError = null;
        /// <summary>
        /// Comes from CommonMethods.GetInstrumentId for the parsed instrument and picks the order
        /// implementation in OrderManager.CreateOrder.
        /// </summary>
        int intInstrumentID;
        int iGlobalFlag;
        /// <summary>
        /// Read from request key 462 and copied into both ScripDetails.SPOS and SPOSFlag of the
        /// validated order.
        /// </summary>
        private string strSPOS = "0"; // For NSE Mkt segment differentiation
        private string strCOL = string.Empty; // Covered order flag
        /// <summary>
        /// Built by CallOrdManagerforOrderValidation and then sent by SubmitOrder to
        /// ExchangeManager.SubmitOrder. Validation must therefore run on the same instance just
        /// before submission.
        /// </summary>
        private IOrder objOrder = null;
        /// <summary>
        /// SubmitOrder assigns this only while it is null, so the first user passed to an instance
        /// stays for all later calls. Validation reads it for the disclosed-quantity percentages.
        /// </summary>
        User objUser1;

        #endregion

        #region Private Methods
        /// <summary>
        /// Form the symbol look up response by passing the required param values.
        /// </summary>
        /// <returns>Symbol look up response</returns>
        private string CreateSymbolLookUpRequest(string strNormalMktSegID, string strMappedMktSegID, User objUser)
        {
            // Builds a Scrip from the parsed fields, looks it up in the OM database and returns an
            // error code, a pipe and a body. The code is 0 with tagged fields from the first
            // match, or 1 with No records found. After an exception it is 1 with an empty body,
            // unless a body was already formed.
            Collection<Scrip> colScrips = null;
            string strRespOut = "";
            string strRespFinal = "";
            int iErr = 0;

            try
            {
                string strInstName = "";
                string strFormExch = "";
                string strFormInstument = "";
                string strFormSymbol = "";
                string strFormSeries = "";
                string strFormExpDate = "";
                string strFormStrikePrice = "";
                string strFormOptType = "";
                string strFormToken = "";
                string strFormMrktLot = "";
                string strFormTickSize = "";
                string strFormDecimalLocator = "";
                string strGlobalScrip = "";//added to find whether global scrip
                // NSE and BSE equities are looked up with an empty instrument name, following the
                // mapping in ReturnInstrumentName.
                strInstName = ReturnInstrumentName(strExch, strInst);
                double dblStrPrice;
                Scrip objScrip = new Scrip();
                objScrip.ExchangeName = strExch;
                objScrip.InstrumentName = strInstName;
                objScrip.Symbol = strSymbol;
                objScrip.Series = strSeries;
                objScrip.ExpiryDate = strExpDate;
                objScrip.GlobalScrip = iGlobalFlag;
                objScrip.DecimalLocator = strDecimalLocator;
                // An empty strike gives 0, which later goes out as an empty StrikePrice. Any other
                // strike is scaled to the integer form used by the lookup, for example 250.5
                // becomes 25050 under the default factor of 100.
                if (strStrikePrice.ToString() != "")
                {

                    // OPTCUR in mapped segment 1024 or 268435456 is multiplied by 10000. Any other
                    // instrument in those segments falls through to the default factor of 100,
                    // while segment 2048 uses 10000000, so 250.5 becomes 2505000000.
                    if ((strMappedMktSegID == "1024" || strMappedMktSegID == "268435456") && strInstName == "OPTCUR")
                        dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 10000);
                    else if (strMappedMktSegID == "2048")
                        dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 10000000);
                    else if (strMappedMktSegID == "4096" &&
        (strInstName == "FUTSTK" || strInstName == "OPTSTK" ||
        strInstName == "OPTIDX" || strInstName == "FUTIDX"))
                    {
                        // Block order requests keep the strike as typed, without the decimal
                        // scaling applied to other pages.
                        if (strPageName == "BLKOE") { dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice)); } //Block Order
                        else
                        {
                            // The scrip's decimal locator is the factor, so a locator of 10000
                            // turns strike 1.25 into 12500. An empty or 0 locator falls back to
                            // 100.
                            if (objScrip.DecimalLocator != "" && objScrip.DecimalLocator != "0")
                                dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * Convert.ToDouble(objScrip.DecimalLocator));
                            else
                                dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 100);
                        }
                    }
                    else if (strMappedMktSegID == "4096" && strInstName == "FUTIVX")
                    {
                        if (strPageName == "BLKOE") { dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice)); } //Block Order
                        else
                        {
                            if (objScrip.DecimalLocator != "" && objScrip.DecimalLocator != "0")
                                dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * Convert.ToDouble(objScrip.DecimalLocator));
                            else
                                dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 100);
                        }
                    }
                    else
                        dblStrPrice = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 100);
                }
                else
                    dblStrPrice = 0;
                // Compares the text form, so only an exact zero clears the strike. Any non-zero
                // result is sent as its default double text, such as 25050.
                if (dblStrPrice.ToString() == "0")
                    objScrip.StrikePrice = "";
                else
                    objScrip.StrikePrice = dblStrPrice.ToString();

                objScrip.OptionType = strOptionType;
                // The parameter strNormalMktSegID hides the field of the same name. Both callers
                // pass the field, so the two values match.
                objScrip.MarketSegmentId = Convert.ToInt32(strNormalMktSegID);
                objScrip.MapMarketSegmentId = Convert.ToInt32(strMappedMktSegID);
                // Block order pages query through GetLookupFromDbForBulkOrder and every other page
                // through GetLookupFromDb, both on the user's OM connection string.
                if (strPageName == "BLKOE")
                    colScrips = Scrip.GetLookupFromDbForBulkOrder(objUser.UserInfo.OMConString, objScrip);
                else
                    colScrips = Scrip.GetLookupFromDb(objUser.UserInfo.OMConString, objScrip);


                // A null collection and an empty collection both produce 1|No records found. When
                // several scrips match, only the first one is used.
                if (colScrips != null)
                {
                    if (colScrips.Count > 0)
                    {
                        strFormExch = colScrips[0].ExchangeName;
                        strFormInstument = colScrips[0].InstrumentName;
                        strFormSymbol = colScrips[0].Symbol;
                        strFormSeries = colScrips[0].Series;
                        strFormExpDate = colScrips[0].ExpiryDate;
                        strFormStrikePrice = colScrips[0].StrikePrice;
                        strFormOptType = colScrips[0].OptionType;
                        strFormToken = colScrips[0].TokenNo.ToString();
                        strFormMrktLot = colScrips[0].MarketLot;
                        strFormTickSize = colScrips[0].PriceTick;
                        strFormDecimalLocator = colScrips[0].DecimalLocator;
                        strGlobalScrip = Convert.ToString(colScrips[0].GlobalScrip);//to find whether global scrip exists.
                        // An SPOS of 12 is reported as 1 in tag 462, and every other value as 0.
                        string spos = colScrips[0].SPOS.ToString();
                        if (spos == "12")
                            spos = "1";
                        else spos = "0";
                        // Fields are joined as tag=value pairs separated by $, starting with tag
                        // 200 and ending with tag 555. Most values are trimmed, but the decimal
                        // locator and the global scrip flag are copied as they are.
                        strRespOut = "200" + "=" + strFormExch.Trim() +
                            "$" + "29" + "=" + strFormInstument.Trim() +
                            "$" + "31" + "=" + strFormSymbol.Trim() +
                            "$" + "32" + "=" + strFormSeries.Trim() +
                            "$" + "33" + "=" + strFormExpDate.Trim() +
                            "$" + "34" + "=" + strFormStrikePrice.Trim() +
                            "$" + "35" + "=" + strFormOptType.Trim() +
                            "$" + "7" + "=" + strFormToken.Trim() +
                            "$" + "47" + "=" + strFormMrktLot.Trim() +
                            "$" + "48" + "=" + strFormTickSize.Trim() +
                            "$" + "399" + "=" + strFormDecimalLocator +
                            "$" + "462" + "=" + spos + "$" + "555" + "=" + strGlobalScrip;
                        iErr = 0;
                    }
                    else
                    {
                        strRespOut = "No records found";
                        iErr = 1;
                    }
                }
                else
                {
                    //Should Not Come here
                    strRespOut = "No records found";
                    iErr = 1;
                }
            }
            catch (Exception objException)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "CreateSymbolLookUpRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, objException);
                iErr = 1;
            }
            // Callers split on the first pipe, for example 0|200=NSE$29=...$555=0 on success or
            // 1|No records found on a miss.
            strRespFinal = Convert.ToString(iErr) + "|" + strRespOut;
            return strRespFinal;
        }

        /// <summary>
        /// Map the instrument name with application instrument name.
        /// Possible values exchanges are NSE, NFO, BSE, BFO.
        /// </summary>
        /// <param name="strExchangeName">exchange name - NSE, ...</param>
        /// <param name="strInstrumentName">instrument name- EQUITIES, ...</param>
        /// <returns>Mapped instrument name</returns>
        private string ReturnInstrumentName(string strExchangeName, string strInstrumentName)
        {
            // For example, NSE or BSE with EQUITIES returns an empty string, while any other pair
            // returns the instrument name unchanged, so NFO with FUTSTK stays FUTSTK.
            string strRetInstName = "";
            try
            {
                if ((strExchangeName == "NSE" || strExchangeName == "BSE") && strInstrumentName == "EQUITIES")
                {
                    strRetInstName = "";
                }
                else
                    strRetInstName = strInstrumentName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "ReturnInstrumentName", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strRetInstName;
        }

        /// <summary>
        /// Calls order manager to validate order.
        /// </summary>
        /// <param name="intInstrumentID">instrument id</param>
        /// <param name="strMappedMktSegmentID">mapped segment id</param>
        /// <param name="strNormalMktSegID">normal segment id</param>
        public string CallOrdManagerforOrderValidation(int intInstrumentID, string strMappedMktSegmentID, string strNormalMktSegID, string strNSESPOSStatus)
        {
            // Copies the parsed fields into a new IOrder and stores it in objOrder for
            // SubmitOrder, then returns the text from IsValidOrder. Any exception, such as a
            // non-numeric token, segment or quantity, returns 1| plus message OE87 instead. The
            // strNSESPOSStatus parameter hides the field, which both callers pass.
            string strResOut = string.Empty;
            try
            {
                // A new order object is created on every call and replaces any order left by an
                // earlier validation.
                objOrder = OrderManager.CreateOrder(intInstrumentID);

                //set scrip details
                if (objOrder.ScripDetails == null)
                    objOrder.ScripDetails = new Scrip();

                // The scrip details take the unscaled strike and the raw instrument name. The
                // lookup request, by contrast, scales the strike and blanks NSE and BSE equity
                // names.
                objOrder.ScripDetails.DecimalLocator = strDecimalLocator;
                objOrder.ScripDetails.ExchangeName = strExch;
                objOrder.ScripDetails.ExpiryDate = strExpDate;
                objOrder.ScripDetails.InstrumentId = intInstrumentID;
                objOrder.ScripDetails.InstrumentName = strInst;
                objOrder.ScripDetails.MapMarketSegmentId = Convert.ToInt32(strMappedMktSegmentID);
                objOrder.ScripDetails.MarketLot = strMarketLot;
                objOrder.ScripDetails.MarketSegmentId = Convert.ToInt32(strNormalMktSegID);
                objOrder.ScripDetails.OptionType = strOptionType;
                objOrder.ScripDetails.PriceTick = strPriceTick;
                objOrder.ScripDetails.Series = strSeries;
                objOrder.ScripDetails.StrikePrice = strStrikePrice;
                objOrder.ScripDetails.Symbol = strSymbol;
                // The token must be numeric, otherwise the conversion throws and the catch returns
                // the OE87 failure.
                objOrder.ScripDetails.TokenNo = Convert.ToInt32(strToken);
      
                objOrder.ScripDetails.SPOS = strSPOS;
                //set order details
                objOrder.AMOId = strAMOID;

                if (strDays.Length > 0)
                    objOrder.Days = strDays;
                else
                    objOrder.Days = "";
                // An explicit disclosed quantity wins. Without one, the full quantity is disclosed
                // unless validity is IOC or the instrument is one of the four AUC types. For
                // example, QUANTITY=50 with DAY validity on FUTSTK gives 50, while the same order
                // with IOC gives 0.
                if (strDiscQty != "")
                    objOrder.DisclosedQty = Convert.ToInt32(strDiscQty);
                else
                {
                    if (strQuantity != "" && strValidity != "IOC")
                    {
                        // These four auction instruments always get a disclosed quantity of 0 when
                        // none was sent.
                        if (strInst == "AUCBI" || strInst == "AUCSO" || strInst == "AUCTBI" || strInst == "AUCTSO")
                            objOrder.DisclosedQty = 0;
                        else
                            objOrder.DisclosedQty = Convert.ToInt32(strQuantity);
                    }
                    else
                        objOrder.DisclosedQty = 0;
                }

                objOrder.ExchangeOrderId = strExchangeOrdNo;
                objOrder.GatewayOrderId = strGWOrderNo;
                objOrder.OrderTime = strOrderTime;
                objOrder.MarketStatus = strMarketStatus.ToUpper();

                // Block orders are always NEW. Otherwise an order with no gateway order id and no
                // order time is NEW, and one that has either value is a MODIFY.
                if (strPageName == "BLKOE")
                    objOrder.OrderRequestType = (int)Constants.OrderRequestType.NEW;
                else if (objOrder.GatewayOrderId == "" && objOrder.OrderTime == "")
                    objOrder.OrderRequestType = (int)Constants.OrderRequestType.NEW;
                else
                    objOrder.OrderRequestType = (int)Constants.OrderRequestType.MODIFY;

                objOrder.OrderSide = strOrderSide;
                objOrder.OrderType = strOrderType;
                objOrder.Price = strPrice;
                objOrder.ProductType = strProductType;
                objOrder.ProtPercentage = strProtectionPer;

                // An empty quantity becomes 0 instead of failing the conversion.
                if (strQuantity != "")
                    objOrder.Quantity = Convert.ToInt32(strQuantity);
                else
                    objOrder.Quantity = 0;


                objOrder.TriggerPrice = strTriggerPrice;
                objOrder.Validity = strValidity;
                objOrder.ParticipantID = strParticipantID;
                objOrder.DualLUT = strDualLUT;
                objOrder.SORID = strSORID;
                // These percentages are copied only when objUser1 is set, which happens only
                // through SubmitOrder. A ValidateOrder-only instance leaves them at the order's
                // defaults.
                if (objUser1 != null && objOrder.ScripDetails.MarketSegmentId == (int)MarketSegment.CurrencyDerivatives)
                {
                    objOrder.MCXSXFAODisclosedQtyPerc = objUser1.MCXSXFAO_DQPerc;
                }
                if (objUser1 != null && objOrder.ScripDetails.MarketSegmentId == 15)
                {
                    objOrder.MCXSXEQDisclosedQtyPerc = objUser1.MCXSXEQ_DQPerc;
                }

                // Only the exact text SOR marks the order as smart-routed, and any other value,
                // including an empty one, clears the flag.
                if (strIsSOR.Length > 0 && strIsSOR == "SOR")
                {
                    objOrder.IsSOR = true;
                }
                else
                {
                    objOrder.IsSOR = false;
                }
                objOrder.BasePrice = strBasePrice;
                objOrder.ExpiryValue = strExpiryValue;
                objOrder.StrikeValue = strStrikeValue;
                objOrder.MPMFFlag = strMPMFFLAG;
                objOrder.NSESPOSMarketStatus = strNSESPOSStatus;
                objOrder.MPPROTPERC = strMPPROTPERC;
                objOrder.SPOSFlag = strSPOS;
                objOrder.COL = strCOL; // COl for CO order...
                // The bulk flag and ClientOrderNo come from the CLIENTORDERNO handling in
                // SetOrderParameters. The client id is copied only for bulk orders.
                objOrder.IsForBulkOrder = IsBulkOrder;
                if (IsBulkOrder)
                    objOrder.ClientOrderId = ClientOrderNo;
                // The IsValidOrder text is returned unchanged. SubmitOrder reads its first
                // pipe-separated field and treats 0 as passed.
                strResOut = objOrder.IsValidOrder();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "CallOrdManagerforOrderValidation", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strResOut = 1 + "|" + MsgManager.GetMsgCodeValue("OE87");
            }
            return strResOut;
        }


        /// <summary>
        /// Set order parameter values into the local variables.
        /// </summary>
        /// <param name="strParam">Symbol look up and validate order input data</param>
        private void SetOrderParameters(string strParam)
        {
            try
            {
                // Parses text such as ORDERSIDE=BUY|EXCHANGE=NSE|...| into a table. Certain input
                // makes the parse throw, and the catch below logs the exception and rethrows it to
                // the caller: a duplicate key, a segment without an equals sign, or a missing
                // required key.
                Hashtable htblOrderParams = new Hashtable();
                int index = 0;
                string[] strParams = strParam.Split(chPipeDelimeter);

                if (strParams.Length != 0)
                {
                    // The loop stops one short of the last split element, so the text after the
                    // final pipe is ignored. With a trailing pipe that element is empty. A value
                    // containing a second equals sign keeps only the part before it.
                    for (index = 0; index < strParams.Length - 1; index++)
                    {
                        string[] strNameValues = strParams[index].Split(chNameDelimeter);
                        htblOrderParams.Add(strNameValues[0], strNameValues[1]);
                    }
                }

                // For buy/sell or auction buy/sell scrip's
                strOrderSide = htblOrderParams["ORDERSIDE"].ToString();
                // Most keys are required, because a missing key makes the indexer return null and
                // ToString then throws. Only EXPIRYDATE for MSE-FIM, the margin-plus keys,
                // MARGINPLUS_PROTPERC, NSESPOSMARKETSTATUS and CLIENTORDERNO are conditional or
                // guarded.
                strExch = htblOrderParams["EXCHANGE"].ToString();
                strInst = htblOrderParams["INSTRUMENT"].ToString();

                strSymbol = htblOrderParams["SYMBOL"].ToString();

                // Each AMP; in the symbol is turned back into an ampersand, so MAMP;M becomes M&M.
                if (!(strSymbol.IndexOf("AMP;") == -1)) //if "AMP;" present in format then remove it
                {
                    strSymbol = strSymbol.Replace("AMP;", "&");
                }

                strSeries = htblOrderParams["SERIES"].ToString();

                //put expiry for all market segments except for MSE
                if (strExch != "MSE-FIM")
                    strExpDate = htblOrderParams["EXPIRYDATE"].ToString();

                strStrikePrice = htblOrderParams["STRIKEPRICE"].ToString();
                strOptionType = htblOrderParams["OPTIONTYPE"].ToString();
                strOrderType = htblOrderParams["ORDERTYPE"].ToString();
                strQuantity = htblOrderParams["QUANTITY"].ToString();
                strPrice = htblOrderParams["PRICE"].ToString();
                strDiscQty = htblOrderParams["DISCLOSEDQTY"].ToString();
                strTriggerPrice = htblOrderParams["TRIGGERPRICE"].ToString();
                strProtectionPer = htblOrderParams["PROTECTIONPERCENTAGE"].ToString();
                strProductType = htblOrderParams["PRODUCTTYPE"].ToString();
                strValidity = htblOrderParams["VALIDITY"].ToString();
                strDays = htblOrderParams["DAYS"].ToString();
                strToken = htblOrderParams["TOKEN"].ToString();
                strDecimalLocator = htblOrderParams["DECIMALLOCATOR"].ToString();
                strMarketLot = htblOrderParams["MARKETLOT"].ToString();
                strPriceTick = htblOrderParams["PRICETICK"].ToString();
                strGWOrderNo = htblOrderParams["GWORDERNO"].ToString();
                strExchangeOrdNo = htblOrderParams["EXCHANGEORDNO"].ToString();
                strOrderTime = htblOrderParams["ORDERTIME"].ToString();
                strAMOID = htblOrderParams["AMOID"].ToString();
                // The modify/cancel flag travels under the numeric key 987 rather than a named
                // key.
                strModifyCancelFlag = htblOrderParams["987"].ToString();
                strMarketStatus = htblOrderParams["MARKETSTATUS"].ToString();
                strParticipantID = htblOrderParams["PARTICIPANTID"].ToString();
                strIsSOR = htblOrderParams["ISSOR"].ToString();
                strDualLUT = htblOrderParams["DUALLUT"].ToString();
                strSORID = htblOrderParams["SORID"].ToString();
                strPageName = htblOrderParams["PAGENAME"].ToString();
                // The segment ids and the instrument id can only be worked out after the exchange
                // and instrument fields are parsed. The segment id must be non-numeric-safe for
                // the conversions done later in lookup and validation.
                strNormalMktSegID = CommonMethods.GetMarketSegmentID(strExch, strInst);
                strMappedMktSegmentID = CommonMethods.ConvertToMappedSegmentId(strNormalMktSegID);
                intInstrumentID = Convert.ToInt32(CommonMethods.GetInstrumentId(strInst));
                // The four margin-plus keys are required only for this product type, and the
                // protection percentage stays optional even then.
                if (strProductType == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                {
                    strBasePrice = htblOrderParams["BASEPRICE"].ToString();
                    strExpiryValue = htblOrderParams["EXPIRYVALUE"].ToString();
                    strStrikeValue = htblOrderParams["STRIKEVALUE"]. ToString();
                    strMPMFFLAG = htblOrderParams["MP_MFFLAG"].ToString();
                    if (htblOrderParams.ContainsKey("MARGINPLUS_PROTPERC"))
                        strMPPROTPERC = htblOrderParams["MARGINPLUS_PROTPERC"].ToString();
                }
                // A missing NSESPOSMARKETSTATUS key throws inside this inner try and is replaced
                // with Unavailable instead of failing the whole parse.
                try
                {
                    strNSESPOSStatus = htblOrderParams["NSESPOSMARKETSTATUS"].ToString();
                }
                catch
                {
                    strNSESPOSStatus = "Unavailable";
                }
                //Take SPOS in Hash table for NSE Marketsegment
                strSPOS = htblOrderParams["462"].ToString();
                // COL is read without a guard, so a request without it fails the parse.
                strCOL = htblOrderParams["COL"].ToString();     // Covered order
                // ClientOrderNo goes through Convert.ToInt16, so a value outside -32768 to 32767
                // or a non-numeric value throws and the parse fails.
                if (htblOrderParams.ContainsKey("CLIENTORDERNO"))
                {
                    if (Convert.ToString(htblOrderParams["CLIENTORDERNO"]) == "")
                    {
                        IsBulkOrder = false;
                        ClientOrderNo = -1;
                    }
                    else
                    {
                        IsBulkOrder = true;
                        ClientOrderNo = Convert.ToInt16(htblOrderParams["CLIENTORDERNO"]);
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "SetOrderParameters", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Parses the request and then takes one of three paths. With no token and no modify/cancel
        /// flag it returns a symbol lookup. With the flag CANCELORDER it sends a cancellation to
        /// the gateway. Otherwise it validates the order and, on success, submits it to the
        /// exchange. Any exception returns 1| plus message OE88.
        /// </summary>
        public string SubmitOrder(string strParam, User objUser)
        {
            try
            {
                //Method to set the parameters to the local variables, sent by the user
                SetOrderParameters(strParam);
                // Only the first user passed to an instance is kept, and later calls leave
                // objUser1 unchanged.
                if (objUser1 == null)
                    objUser1 = objUser;
                //checking the token length(required param) to find whether request is for symbol look up request
                if (Convert.ToInt32(strToken.Length) == 0 && strModifyCancelFlag == "")
                {
                    //call to create lookup request
                    strResponse = CreateSymbolLookUpRequest(strNormalMktSegID, strMappedMktSegmentID, objUser);
                }
                else
                {
                    // Cancellation drops the text after the last pipe of the raw request, so
                    // A=1|B=2| becomes A=1|B=2. The gateway gets OCTransMsmqpath as the queue
                    // path, or OCMsmqpath when OCTransMsmqpath is blank.
                    if (strModifyCancelFlag == "CANCELORDER")
                    {
                        //submit cancel order and return response - to manager
                        strParam = strParam.Substring(0, strParam.LastIndexOf('|'));
                        string CMTransmissionMSMQ = string.IsNullOrWhiteSpace(objUser.UserInfo.OCTransMsmqpath) ? objUser.UserInfo.OCMsmqpath : objUser.UserInfo.OCTransMsmqpath;
                        GatewayManager.SubmitOrderForCancellation(strParam, CMTransmissionMSMQ);
                    }
                    else
                    {

                        //call the order manager here to verify whether order for submission is valid or not
                        strResponse = CallOrdManagerforOrderValidation(intInstrumentID, strMappedMktSegmentID, strNormalMktSegID, strNSESPOSStatus);
                        // Only a response whose first field is 0 goes on to the exchange. Any
                        // other validation response is returned to the caller unchanged.
                        strSuccessError = strResponse.Split(chPipeDelimeter);

                        if (strSuccessError[0].ToString() == "0")
                        {
                            // Without a user there is no token or connection to submit with, so
                            // the method returns 1| plus message OE88.
                            if (objUser != null)
                            {
                                string CMTransmissionMSMQ = string.IsNullOrWhiteSpace(objUser.UserInfo.OCTransMsmqpath) ? objUser.UserInfo.OCMsmqpath : objUser.UserInfo.OCTransMsmqpath;
                                // The order validated just above is sent together with the user's
                                // tokens, connection strings, queue path and page name. The
                                // exchange manager's reply becomes the response.
                                strResponse = ExchangeManager.SubmitOrder(objOrder, objUser.OCToken, objUser.UserId.ToUpper(), objUser.UserCode.ToUpper(), objUser.ExchangesAllowed, objUser.UserInfo.OCTransactionDBConString, objUser.UserInfo.OFConString, CMTransmissionMSMQ, objUser.ManagerVersion, strPageName, objUser.UserInfo.MultiOC,objUser.UserInfo.OMConString);
                            }
                            else
                                strResponse = 1 + "|" + MsgManager.GetMsgCodeValue("OE88");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "SubmitOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strResponse = 1 + "|" + MsgManager.GetMsgCodeValue("OE88");
            }

            return strResponse;
        }

        /// <summary>
        /// Validate the order.
        /// </summary>
        /// <param name="strParam">Parameter values needed for validation -ordertype, quantity...</param>
        /// <returns>Validation response (error code success/failure + error message from message config file)</returns>
        public string ValidateOrder(string strParam)
        {
            // No user is passed here, so objUser1 stays as an earlier SubmitOrder left it. A parse
            // or validation exception is logged and the previous response is returned.
            try
            {
                //Method to set the parameters to the local variables, sent by the user
                SetOrderParameters(strParam);

                strResponse = CallOrdManagerforOrderValidation(intInstrumentID, strMappedMktSegmentID, strNormalMktSegID, strNSESPOSStatus);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "ValidateOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strResponse;
        }

        /// <summary>
        /// Process the symbol look up search request.
        /// </summary>
        /// <param name="strParam">Required param values for symbol look up request - Token, symbol,...</param>
        /// <returns>Symbol look up response</returns>
        public string ProcessSymbolLookUpRequest(string strParam,User objUser)
        {
            // Always runs the lookup, whatever the token or flags. On an exception it logs and
            // returns the previous response.
            try
            {
                //Method to set the parameters to the local variables, sent by the user
                SetOrderParameters(strParam);

                strResponse = CreateSymbolLookUpRequest(strNormalMktSegID, strMappedMktSegmentID, objUser);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "ProcessSymbolLookUpRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

            }
            return strResponse;
        }
        #endregion

        #region  GetMarginPlusParam
        /// <summary>
        /// Process the Fetch Margin Plus Params
        /// </summary>
        /// <returns>Margin Plus request</returns>
        public string FetchMarginPlusParams(string strToken, string strMktSegID, string strInstName, string strSymbol, string strSeries, string strExpDate, string strStrikePrice, string strOptionType, string strODINConnection, string strODINFEEDConnection, string strDecimalLocator, string strProductTypeVal = "MP", bool bFetchLTPFromFeed = true, string strMoneyMode = "",bool bRequestFromApi=false)
        {
            // For option instruments it can work out a money mode from the underlying price and
            // the list of strikes, then calls stp_ComputeMarginPlus. For other instruments it
            // calls stp_ComputeMarginPlus directly and can read the feed snapshot. The result is
            // pipe-joined margin-plus parameters, or an empty string when no result row comes back
            // or an exception is caught.
            string strLowerBand = string.Empty;
            string strHigherband = string.Empty;
            string strWarningPercent = string.Empty;
            string strDecLocator = string.Empty;
            string strPrecision = string.Empty;
            string strUnderlyingClose = string.Empty;
            string strUnderlyingLTP = string.Empty;
            string strIsMatching = string.Empty;
            string strExpiryFlag = string.Empty;
            string strStrikeFlag = string.Empty;
            string strBasePricePrecision = string.Empty;
            // These locals hide the fields of the same names, so this method never changes the
            // order-entry state or the response returned by the order methods.
            string strBasePrice = string.Empty;
            string strPriceTick = string.Empty;
            string strPriceTickPrecision = string.Empty;
            string strTradingAllowed = string.Empty;
            double dblMinTriggerPercent = 0;
            double dblMinLimitPercent = 0;
            double dblDPRPercent = 0;
            double dblUnderlyingClose = 0;
            double dblUnderlyingLTP = 0;
            double dblMinLimigPercentRange = 0;
            // -1 marks an underlying price that was never found. The fallbacks below run while the
            // closing price is still -1 or 0.
            double dblUnderLyingClose = -1;
            double dblUnderlyingClosingPrice = -1;
            bool ATM = false;
            bool ITM = false;
            bool OTM = false;
            bool ATMPlusOne = false;
            bool ATMMinusOne = false;
            string strResponse = string.Empty;
            string strProductTypeOut = string.Empty;
            double dblStrikePrice = 0;

            // This conversion sits outside the try, so a non-numeric segment id throws to the
            // caller instead of being logged here.
            int intMappedMarketsegment = CommonMethods.GetMappedMarketSegmentId(Convert.ToInt32(strMktSegID));
            try
            {
                Database dbODIN = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(strODINConnection, true);
                strExpDate = strExpDate.ToUpper();
                strSymbol = strSymbol.ToUpper();
                if (strInstName.StartsWith("OPT"))
                {
                    // An empty locator defaults to 100. The scaled strike passed to the stored
                    // procedure is strike times locator, so 250.5 becomes 25050.
                    if (strDecimalLocator.Length == 0)
                        strDecimalLocator = "100";
                    double dblFetchStrike = Convert.ToDouble(strStrikePrice) * (Convert.ToDouble(strDecimalLocator));
                    // When the feed is not consulted, the caller's strMoneyMode is used as given,
                    // and the underlying checks and feed prices are skipped.
                    if (bFetchLTPFromFeed)
                    {
                        List<double> lstStrikes = new List<double>();
                        List<double> lstStrikes2 = new List<double>();

                        if (strDecimalLocator.Length == 0)
                            strDecimalLocator = "100";
                        // The first table's first row supplies the underlying token, and the
                        // second table supplies the strike list used for the neighbour-strike
                        // checks.
                        DataSet dsLooUpData = dbODIN.ExecuteDataSet("stp_MarginPlusParamForOptions", strToken, intMappedMarketsegment, strInstName, strSymbol, strExpDate, '0');
                        if (dsLooUpData != null && dsLooUpData.Tables.Count > 0)
                        {
                            if (dsLooUpData.Tables[0] != null && dsLooUpData.Tables[0].Rows.Count > 0)
                            {
                                string strUnderLyingToken = string.Empty;
                                // For options the underlying segment is overridden to 5 in
                                // currency derivatives, 7 in commodity option derivatives and 19
                                // in mapped segment 32768. Otherwise it is taken from
                                // FindUnderlyingSegmentID.
                                int intMarketSegmentID = CommonMethods.FindUnderlyingSegmentID(Convert.ToInt32(strMktSegID));
                                if (intMappedMarketsegment == (int)MarketSegment.CurrencyDerivatives && strInstName.StartsWith("OPT"))
                                    intMarketSegmentID = 5;
                                else if (intMappedMarketsegment == (int)MarketSegment.CommodityDerivativesOpt && strInstName.StartsWith("OPT"))
                                    intMarketSegmentID = 7;
                                else if (intMappedMarketsegment == 32768 && strInstName.StartsWith("OPT"))
                                    intMarketSegmentID = 19;
                               
                                
                                
                                // In segments 5 and 7 the underlying token is read from the
                                // nWarningPercent column, and in every other segment from
                                // nAssetToken.
                                if (intMarketSegmentID == 5 || intMarketSegmentID == 7)
                                    strUnderLyingToken = dsLooUpData.Tables[0].Rows[0]["nWarningPercent"].ToString();
                                else
                                    strUnderLyingToken = dsLooUpData.Tables[0].Rows[0]["nAssetToken"].ToString();
                                // The snapshot request carries two scrips: objScrip with the
                                // underlying token and segment, and objUnderlyingScrip with the
                                // requested token and segment.
                                Collection<Scrip> colScrips = new Collection<Scrip>();
                                Scrip objScrip = new Scrip();
                                objScrip.TokenNo = Convert.ToInt32(strUnderLyingToken);
                                objScrip.MarketSegmentId = Convert.ToInt32(intMarketSegmentID);
                                int intUnderlyingMappedSegmentID = CommonMethods.GetMappedMarketSegmentId(Convert.ToInt32(intMarketSegmentID));
                                objScrip.MapMarketSegmentId = intUnderlyingMappedSegmentID;
                                colScrips.Add(objScrip);
                                Scrip objUnderlyingScrip = new Scrip();
                                objUnderlyingScrip.TokenNo = Convert.ToInt32(strToken);
                                objUnderlyingScrip.MarketSegmentId = Convert.ToInt32(strMktSegID);
                                objUnderlyingScrip.MapMarketSegmentId = CommonMethods.GetMappedMarketSegmentId(Convert.ToInt32(strMktSegID));
                                colScrips.Add(objUnderlyingScrip);
                                DataSet dsMWData = MWProcess.GetMWDataSet(colScrips, strODINFEEDConnection, (int)MWDataType.SNAPDATA);
                                DataTable dtbMWData = dsMWData.Tables[0];

                                if (dsMWData != null && dtbMWData.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dtbMWData.Rows.Count; i++)
                                    {
                                        // The row for the requested token supplies its close, last
                                        // traded price, decimal locator and price band. Those
                                        // values appear in the non-API response.
                                        if (dtbMWData.Rows[i]["nMarketSegmentId"].ToString() == intMappedMarketsegment.ToString() && dtbMWData.Rows[i]["nToken"].ToString() == strToken)
                                        {
                                            // Feed prices are integers divided by the decimal
                                            // locator, so nClose 245050 with locator 100 gives
                                            // 2450.5, which the 0.00 precision formats as 2450.50.
                                            dblUnderlyingClose = Convert.ToDouble(Convert.ToDouble(dtbMWData.Rows[i]["nClose"].ToString()) / Convert.ToDouble(dtbMWData.Rows[i]["nDecimalLocator"].ToString()));
                                            dblUnderlyingLTP = Convert.ToDouble(Convert.ToDouble(dtbMWData.Rows[i]["nLastTradedPrice"].ToString()) / Convert.ToDouble(dtbMWData.Rows[i]["nDecimalLocator"].ToString()));
                                            strDecLocator = dtbMWData.Rows[i]["nDecimalLocator"].ToString();
                                            strPrecision = ReturnPrecision(strDecLocator);
                                            // The band text is split on a hyphen, so
                                            // 2200.00-2700.00 gives a lower band of 2200.00 and a
                                            // higher band of 2700.00, later reformatted as 2200
                                            // and 2700. A bare hyphen splits into two empty parts,
                                            // and both bands become 0.
                                            strHigherband = dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[1].Trim();
                                            strLowerBand = dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[0].Trim();
                                            if (strLowerBand == "-" || strLowerBand == "")
                                            {
                                                strHigherband = "0";
                                                strLowerBand = "0";
                                            }
                                            else if (strHigherband == "-" || strHigherband == "")
                                            {
                                                strHigherband = "0";
                                                strLowerBand = "0";
                                            }
                                            else
                                            {
                                                strHigherband = Convert.ToDouble(dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[1].Trim()).ToString();
                                                strLowerBand = Convert.ToDouble(dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[0].Trim()).ToString();
                                            }
                                            strUnderlyingClose = dblUnderlyingClose.ToString(strPrecision);
                                            strUnderlyingLTP = dblUnderlyingLTP.ToString(strPrecision);
                                        }
                                        else if (dtbMWData.Rows[i]["nMarketSegmentId"].ToString() == intUnderlyingMappedSegmentID.ToString() && dtbMWData.Rows[i]["nToken"].ToString() == strUnderLyingToken)
                                        {
                                            // The underlying row supplies the reference price from
                                            // nLastTradedPrice. Its close is rounded by formatting
                                            // it with the precision and parsing it back, so
                                            // 2450.456 with 0.00 becomes 2450.46.
                                            dblUnderLyingClose = Convert.ToDouble(Convert.ToDouble(dtbMWData.Rows[i]["nClose"].ToString()) / Convert.ToDouble(dtbMWData.Rows[i]["nDecimalLocator"].ToString()));
                                            dblUnderlyingClosingPrice = Convert.ToDouble(Convert.ToDouble(dtbMWData.Rows[i]["nLastTradedPrice"].ToString()) / Convert.ToDouble(dtbMWData.Rows[i]["nDecimalLocator"].ToString()));
                                            strDecLocator = dtbMWData.Rows[i]["nDecimalLocator"].ToString();
                                            strPrecision = ReturnPrecision(strDecLocator);
                                            string strunderlyingclose = dblUnderLyingClose.ToString(strPrecision);
                                            string strunderlyingclosingprice = dblUnderlyingClosingPrice.ToString(strPrecision);
                                            dblUnderLyingClose = Convert.ToDouble(strunderlyingclose);
                                            dblUnderlyingClosingPrice = Convert.ToDouble(dblUnderlyingClosingPrice);
                                        }
                                    }

                                    // When the feed gave no usable underlying price in the
                                    // IndexDerivatives_LanteTor segment, the PrevClose of the
                                    // first row from stp_GetBhavCopyDataForLanteTor is used
                                    // instead.
                                    if ((dblUnderlyingClosingPrice == -1 || dblUnderlyingClosingPrice == 0) && intMappedMarketsegment == (int)MarketSegment.IndexDerivatives_LanteTor)
                                    {
                                        DataSet dsBhavCopy = dbODIN.ExecuteDataSet("stp_GetBhavCopyDataForLanteTor", intMappedMarketsegment, strToken);
                                        if (dsBhavCopy != null && dsBhavCopy.Tables.Count > 0)
                                        {
                                            dblUnderlyingClosingPrice = Convert.ToDouble(dsBhavCopy.Tables[0].Rows[0]["PrevClose"]);
                                        }

                                    }
                                }

                                // If we are not able to fetch values check that in balance file

                                if (dblUnderlyingClosingPrice == -1 || dblUnderlyingClosingPrice == 0)
                                {
                                    // As a last source, the index data is searched for the first
                                    // row matching the underlying segment and token. Its
                                    // nCurrentIndexValue divided by the locator becomes the
                                    // underlying price.
                                    DataSet dsIndexData = GatewayManager.GetIndexData(strODINFEEDConnection);
                                    if (dsIndexData != null && dsIndexData.Tables[0].Rows.Count > 0)
                                    {
                                        for (int i = 0; i < dsIndexData.Tables[0].Rows.Count; i++)
                                        {
                                            if (dsIndexData.Tables[0].Rows[i]["nMarketSegmentId"].ToString() == intUnderlyingMappedSegmentID.ToString() && dsIndexData.Tables[0].Rows[i]["nToken"].ToString() == strUnderLyingToken)
                                            {
                                                dblUnderLyingClose = Convert.ToDouble(Convert.ToDouble(dsIndexData.Tables[0].Rows[i]["nClose"].ToString()) / Convert.ToDouble(dsIndexData.Tables[0].Rows[i]["nDecimalLocator"].ToString()));
                                                dblUnderlyingClosingPrice = Convert.ToDouble(Convert.ToDouble(dsIndexData.Tables[0].Rows[i]["nCurrentIndexValue"].ToString()) / Convert.ToDouble(dsIndexData.Tables[0].Rows[i]["nDecimalLocator"].ToString()));
                                                strDecLocator = dsIndexData.Tables[0].Rows[i]["nDecimalLocator"].ToString();
                                                strPrecision = ReturnPrecision(strDecLocator);
                                                string strunderlyingclose = dblUnderLyingClose.ToString(strPrecision);
                                                string strunderlyingclosingprice = dblUnderlyingClosingPrice.ToString(strPrecision);
                                                dblUnderLyingClose = Convert.ToDouble(strunderlyingclose);
                                                dblUnderlyingClosingPrice = Convert.ToDouble(dblUnderlyingClosingPrice);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            // The strikes are collected in table row order. The neighbour checks
                            // below rely on that order.
                            if (dsLooUpData.Tables[1] != null && dsLooUpData.Tables[1].Rows.Count > 0)
                            {
                                DataTable dtbStikes = dsLooUpData.Tables[1];
                                foreach (DataRow dr in dtbStikes.Rows)
                                {
                                    lstStrikes.Add(Convert.ToDouble(dr["StrikePrice"].ToString()));
                                }
                            }
                            //Forming Money Modes for Option Scrip's
                            if (strStrikePrice.Length > 0)
                                dblStrikePrice = Convert.ToDouble(strStrikePrice);

                            // With no positive underlying price, every flag stays false, the money
                            // mode is empty and the order is refused below. Option types other
                            // than CA, CE, PA and PE leave all flags false as well.
                            if (dblUnderlyingClosingPrice > 0)
                            {
                                // For calls, a strike below the underlying price is ITM, one above
                                // it is OTM and an equal strike is ATM. An ATM call gets no
                                // neighbour check and ends as mode 3.
                                if (strOptionType == "CA" || strOptionType == "CE")
                                {
                                    if (dblUnderlyingClosingPrice > dblStrikePrice)
                                        ITM = true;
                                    else if (dblUnderlyingClosingPrice < dblStrikePrice)
                                        OTM = true;
                                    else if (dblUnderlyingClosingPrice == dblStrikePrice)
                                        ATM = true;


                                    // Example: underlying 2450 and strikes 2400, 2450, 2500, 2550
                                    // in that order. A call at 2500 is OTM, the strikes above 2450
                                    // are 2500 and 2550, and the first of them equals the strike,
                                    // so ATMPlusOne is set and the mode is 4.
                                    if (OTM)
                                    {
                                        foreach (double dblstrike in lstStrikes)
                                        {
                                            if (dblstrike > dblUnderlyingClosingPrice)
                                                lstStrikes2.Add(dblstrike);
                                        }
                                        if (lstStrikes2.Count > 0)
                                        {
                                            if (dblStrikePrice == lstStrikes2[0])
                                                ATMPlusOne = true;
                                        }

                                    }
                                    // For an ITM call the strikes below the price are reversed, so
                                    // the nearest strike in table order comes first. With the same
                                    // strikes, a call at 2400 collects only 2400, which matches,
                                    // so ATMMinusOne is set and the mode is 2.
                                    if (ITM)
                                    {
                                        foreach (double dblstrike in lstStrikes)
                                        {
                                            if (dblstrike < dblUnderlyingClosingPrice)
                                                lstStrikes2.Add(dblstrike);
                                        }
                                        if (lstStrikes2.Count > 0)
                                        {
                                            lstStrikes2.Reverse();
                                            if (dblStrikePrice == lstStrikes2[0])
                                                ATMMinusOne = true;
                                        }
                                    }

                                }
                                else if (strOptionType == "PA" || strOptionType == "PE")
                                {
                                    // Puts use the opposite test: a strike below the price is OTM
                                    // and checked against the next strike below, and a strike
                                    // above is ITM and checked against the next strike above.
                                    if (dblUnderlyingClosingPrice > dblStrikePrice)
                                        OTM = true;
                                    else if (dblUnderlyingClosingPrice < dblStrikePrice)
                                        ITM = true;
                                    else if (dblUnderlyingClosingPrice == dblStrikePrice)
                                        ATM = true;

                                    if (OTM)
                                    {
                                        foreach (double dblstrike in lstStrikes)
                                        {
                                            if (dblstrike < dblUnderlyingClosingPrice)
                                                lstStrikes2.Add(dblstrike);
                                        }
                                        if (lstStrikes2.Count > 0)
                                        {
                                            lstStrikes2.Reverse();
                                            if (dblStrikePrice == lstStrikes2[0])
                                                ATMMinusOne = true;
                                        }
                                    }
                                    if (ITM)
                                    {
                                        foreach (double dblstrike in lstStrikes)
                                        {
                                            if (dblstrike > dblUnderlyingClosingPrice)
                                                lstStrikes2.Add(dblstrike);
                                        }
                                        if (lstStrikes2.Count > 0)
                                        {
                                            if (dblStrikePrice == lstStrikes2[0])
                                                ATMPlusOne = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Overwrites the strMoneyMode argument with the single code chosen by
                        // FormMoneymodes, or an empty string when no flag is set.
                        strMoneyMode = FormMoneymodes(ATM, ITM, OTM, ATMPlusOne, ATMMinusOne);
                        // This response is still empty on entry, so a missing underlying price
                        // alone sets it here and stops the compute step below.
                        if (dblUnderlyingClosingPrice <= 0)
                            strResponse = "0" + "|" + "Order Not allowed as underlying LTP not available";
                    }

                    if (strResponse.Trim() == "")
                    {
                        // Passes the computed money mode and the scaled strike. An empty result
                        // set leaves the response empty.
                        DataSet dsMarginPlus = dbODIN.ExecuteDataSet("stp_ComputeMarginPlus", strToken, intMappedMarketsegment, strInstName, strSymbol, strSeries, strExpDate, strMoneyMode, strOptionType, dblFetchStrike, strProductTypeVal);
                        if (dsMarginPlus != null && dsMarginPlus.Tables[0].Rows.Count > 0)
                        {
                            strIsMatching = dsMarginPlus.Tables[0].Rows[0]["nIsMatching"].ToString();
                            // An nIsMatching of 0 means no margin-plus row matched. Only other
                            // values produce the parameter list.
                            if (strIsMatching != "0")
                            {
                                strDecimalLocator = dsMarginPlus.Tables[0].Rows[0]["nDecimalLocator"].ToString();
                                strBasePricePrecision = ReturnPrecision(strDecimalLocator);

                                // Database prices are divided by the decimal locator, so
                                // nBasePrice 245050 with locator 100 gives 2450.50.
                                if (dsMarginPlus.Tables[0].Rows[0]["nBasePrice"].ToString().Length > 0)
                                    strBasePrice = (Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nBasePrice"].ToString()) / Convert.ToDouble(strDecimalLocator)).ToString(strBasePricePrecision);
                                // Percentages are stored times 10000, so 150 becomes 0.015. The
                                // API response multiplies by 100 and shows 1.5.
                                if (dsMarginPlus.Tables[0].Rows[0]["nMinDiffTriggerPricePercentage"].ToString().Length > 0)
                                    dblMinTriggerPercent = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nMinDiffTriggerPricePercentage"].ToString()) / 10000;

                                if (dsMarginPlus.Tables[0].Rows[0]["nMinDiffLimitPricePercentage"].ToString().Length > 0)
                                    dblMinLimitPercent = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nMinDiffLimitPricePercentage"].ToString()) / 10000;

                                strWarningPercent = dsMarginPlus.Tables[0].Rows[0]["nDPRValidationOn"].ToString();
                                if (dsMarginPlus.Tables[0].Rows[0]["nDPRPercentage"].ToString().Length > 0)
                                    dblDPRPercent = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nDPRPercentage"].ToString()) / 10000;
                                if (dsMarginPlus.Tables[0].Rows[0]["PriceTick"].ToString().Length > 0)
                                    strPriceTick = (Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["PriceTick"].ToString()) / Convert.ToDouble(strDecimalLocator)).ToString(strBasePricePrecision);
                                strExpiryFlag = dsMarginPlus.Tables[0].Rows[0]["ExpiryValue"].ToString();
                                strStrikeFlag = dsMarginPlus.Tables[0].Rows[0]["StrikePriceValue"].ToString();
                                strTradingAllowed = dsMarginPlus.Tables[0].Rows[0]["nTradingAllowed"].ToString();
                                // Unlike the fields around it, this one is converted without a
                                // length check, so an empty value throws and the catch leaves the
                                // response empty.
                                dblMinLimigPercentRange = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nMinDiffLimitTriggerPricePercentage"].ToString()) / 10000;
                                strProductTypeOut = Convert.ToString(dsMarginPlus.Tables[0].Rows[0]["nProductType"]);

                                //*****Order Value check********
                                double dbPPP = 0;
                                if (dsMarginPlus.Tables[0].Rows[0]["nProfitPricePercentage"].ToString().Length > 0)
                                    dbPPP = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nProfitPricePercentage"].ToString()) / 10000;

                                // API callers get eight fields with percentages in whole-percent
                                // form. Other callers get eighteen fields with the raw fractions,
                                // feed prices, bands and flags.
                                if (bRequestFromApi)
                                {
                                    strResponse = strIsMatching + "|" + (dblMinTriggerPercent * 100) + "|" + (dblMinLimitPercent * 100) + "|" + strWarningPercent + "|" + (dblDPRPercent * 100) + "|" + strTradingAllowed + "|" + (dblMinLimigPercentRange * 100) + "|" + (dbPPP * 100);
                                }
                                else
                                {
                                    strResponse = strIsMatching + "|" + strHigherband + "|" + strLowerBand
                                    + "|" + strDecimalLocator + "|" + dblMinTriggerPercent + "|" + dblMinLimitPercent + "|" + strWarningPercent
                                    + "|" + dblDPRPercent + "|" + strUnderlyingLTP + "|" + strUnderlyingClose + "|" + strPriceTick + "|" + strBasePrice + "|" + strExpiryFlag + "|"
                                    + strStrikeFlag + "|" + strTradingAllowed + "|" + dblMinLimigPercentRange + "|" + strProductTypeOut + "|" + dbPPP;
                                }
                            }
                            else
                            {
                                // A caller-supplied money mode of -1 adds the message Underlying
                                // price Required after the 0 code. Otherwise the text after 0| is
                                // empty.
                                string mmIsRequired = strMoneyMode.Equals("-1") ? "Underlying price Required" : "";
                                strResponse = "0" + "|" + mmIsRequired;
                            }
                        }
                    }
                }
                else
                {
                    // Non-option instruments pass strStrikePrice and a strike of 0 in the argument
                    // positions that the option path fills with the money mode and the scaled
                    // strike.
                    DataSet dsMarginPlus = dbODIN.ExecuteDataSet("stp_ComputeMarginPlus", strToken, intMappedMarketsegment, strInstName, strSymbol, strSeries, strExpDate, strStrikePrice, strOptionType, 0, strProductTypeVal);
                    if (dsMarginPlus != null && dsMarginPlus.Tables[0].Rows.Count > 0)
                    {
                        strIsMatching = dsMarginPlus.Tables[0].Rows[0]["nIsMatching"].ToString();
                        strDecimalLocator = dsMarginPlus.Tables[0].Rows[0]["nDecimalLocator"].ToString();
                        strBasePricePrecision = ReturnPrecision(strDecimalLocator);

                        if (dsMarginPlus.Tables[0].Rows[0]["nBasePrice"].ToString().Length > 0)
                            strBasePrice = (Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nBasePrice"].ToString()) / Convert.ToDouble(strDecimalLocator)).ToString(strBasePricePrecision);
                        if (dsMarginPlus.Tables[0].Rows[0]["nMinDiffTriggerPricePercentage"].ToString().Length > 0)
                            dblMinTriggerPercent = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nMinDiffTriggerPricePercentage"].ToString()) / 10000;

                        if (dsMarginPlus.Tables[0].Rows[0]["nMinDiffLimitPricePercentage"].ToString().Length > 0)
                            dblMinLimitPercent = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nMinDiffLimitPricePercentage"].ToString()) / 10000;

                        strWarningPercent = dsMarginPlus.Tables[0].Rows[0]["nDPRValidationOn"].ToString();
                        if (dsMarginPlus.Tables[0].Rows[0]["nDPRPercentage"].ToString().Length > 0)
                            dblDPRPercent = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nDPRPercentage"].ToString()) / 10000;
                        if (dsMarginPlus.Tables[0].Rows[0]["PriceTick"].ToString().Length > 0)
                            strPriceTick = (Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["PriceTick"].ToString()) / Convert.ToDouble(strDecimalLocator)).ToString(strBasePricePrecision);
                        strExpiryFlag = dsMarginPlus.Tables[0].Rows[0]["ExpiryValue"].ToString();
                        strStrikeFlag = dsMarginPlus.Tables[0].Rows[0]["StrikePriceValue"].ToString();
                        strTradingAllowed = dsMarginPlus.Tables[0].Rows[0]["nTradingAllowed"].ToString();

                        if (dsMarginPlus.Tables[0].Rows[0]["nMinDiffTriggerPricePercentage"].ToString().Length > 0)
                            dblMinLimigPercentRange = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nMinDiffLimitTriggerPricePercentage"].ToString()) / 10000;

                        strProductTypeOut = Convert.ToString(dsMarginPlus.Tables[0].Rows[0]["nProductType"]);

                        //*****Order Value check********
                        double dbPPP = 0;
                        if (dsMarginPlus.Tables[0].Rows[0]["nProfitPricePercentage"].ToString().Length > 0)
                            dbPPP = Convert.ToDouble(dsMarginPlus.Tables[0].Rows[0]["nProfitPricePercentage"].ToString()) / 10000;

                        // All margin-plus fields are read before this check, but the response uses
                        // them only when a row matched. Otherwise it is just 0|.
                        if (strIsMatching != "0")
                        {
                            // Only the requested scrip is fetched from the feed. It supplies the
                            // close, last traded price and bands the same way as the option
                            // branch, and they stay empty when no row matches.
                            if (bFetchLTPFromFeed)
                            {
                                Scrip objScrip = new Scrip();

                                objScrip.TokenNo = Convert.ToInt32(strToken);
                                objScrip.MarketSegmentId = Convert.ToInt32(strMktSegID);
                                objScrip.MapMarketSegmentId = CommonMethods.GetMappedMarketSegmentId(Convert.ToInt32(strMktSegID));
                                Collection<Scrip> colScrips = new Collection<Scrip>();
                                colScrips.Add(objScrip);
                                DataSet dsMWData = MWProcess.GetMWDataSet(colScrips, strODINFEEDConnection, (int)MWDataType.SNAPDATA);
                                DataTable dtbMWData = dsMWData.Tables[0];
                                if (dsMWData != null && dtbMWData.Rows.Count > 0)
                                {
                                    for (int i = 0; i < dtbMWData.Rows.Count; i++)
                                    {
                                        if (dtbMWData.Rows[i]["nMarketSegmentId"].ToString() == intMappedMarketsegment.ToString() && dtbMWData.Rows[i]["nToken"].ToString() == strToken)
                                        {
                                            dblUnderlyingClose = Convert.ToDouble(Convert.ToDouble(dtbMWData.Rows[i]["nClose"].ToString()) / Convert.ToDouble(dtbMWData.Rows[i]["nDecimalLocator"].ToString()));
                                            dblUnderlyingLTP = Convert.ToDouble(Convert.ToDouble(dtbMWData.Rows[i]["nLastTradedPrice"].ToString()) / Convert.ToDouble(dtbMWData.Rows[i]["nDecimalLocator"].ToString()));
                                            strDecLocator = dtbMWData.Rows[i]["nDecimalLocator"].ToString();
                                            strPrecision = ReturnPrecision(strDecLocator);
                                            strHigherband = dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[1].Trim();
                                            strLowerBand = dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[0].Trim();
                                            if (strLowerBand == "-" || strLowerBand == "")
                                            {
                                                strHigherband = "0";
                                                strLowerBand = "0";
                                            }
                                            else if (strHigherband == "-" || strHigherband == "")
                                            {
                                                strHigherband = "0";
                                                strLowerBand = "0";
                                            }
                                            else
                                            {
                                                strHigherband = Convert.ToDouble(dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[1].Trim()).ToString();
                                                strLowerBand = Convert.ToDouble(dtbMWData.Rows[i]["pDPR"].ToString().Split('-')[0].Trim()).ToString();
                                            }
                                            strUnderlyingClose = dblUnderlyingClose.ToString(strPrecision);
                                            strUnderlyingLTP = dblUnderlyingLTP.ToString(strPrecision);
                                        }
                                    }
                                }
                            }

                            // The response layouts match the option branch, with the same eight
                            // API fields and eighteen non-API fields.
                            if (bRequestFromApi)
                            {
                                strResponse = strIsMatching + "|" + (dblMinTriggerPercent * 100) + "|" + (dblMinLimitPercent * 100) + "|" + strWarningPercent + "|" + (dblDPRPercent * 100) + "|" + strTradingAllowed + "|" + (dblMinLimigPercentRange * 100) + "|" + (dbPPP * 100);
                            }
                            else
                            {
                                strResponse = strIsMatching + "|" + strHigherband + "|" + strLowerBand + "|" + strDecimalLocator + "|" + dblMinTriggerPercent + "|" + dblMinLimitPercent + "|" + strWarningPercent
                            + "|" + dblDPRPercent + "|" + strUnderlyingLTP + "|" + strUnderlyingClose + "|" + strPriceTick + "|" + strBasePrice + "|" + strExpiryFlag + "|" + strStrikeFlag + "|" + strTradingAllowed + "|" + dblMinLimigPercentRange + "|" + strProductTypeOut + "|" + dbPPP;
                            }
                        }
                        else
                        {
                            strResponse = "0" + "|";
                        }
                    }
                }

            }
            catch (Exception Error)
            {
                // Exceptions are only logged here, so the caller receives whatever response text
                // was built before the failure, often an empty string.
                ErrorLog.WriteLog("OrderEntry.cs", "FetchMarginPlusParams", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Error);
            }
            return strResponse;
        }

        #endregion

        #region Get Margin Plus Params for options
        /// <summary>
        /// Get Margin Plus Paramaters for options based on Token No, MarketSegment ID, Instrument Name, Symbol, Expiry Date.
        /// </summary>
        public string GetMarginPlusParamForOptions(string strToken, string strMktSegID, string strInstName, string strSymbol, string strExpDate, string strODINConnection)
        {
            // Returns the underlying segment, the asset token and the distinct strike list for an
            // option series as tagged pairs. For example, 5042=5|5049=1234|5041=100#105.
            StringBuilder sbOMReturn = new StringBuilder();
            Database dbODIN;
            int intMarketSegmentID;
            List<double> lstStrikePrice;
            List<string> lstStrikes;
            string strAssetToken = "0";
            DataSet dsLookupData;
            try
            {
                dbODIN = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(strODINConnection, true);
                int intMappedMarketsegment = CommonMethods.GetMappedMarketSegmentId(Convert.ToInt32(strMktSegID));
                intMarketSegmentID = CommonMethods.FindUnderlyingSegmentID(Convert.ToInt32(strMktSegID));
                // The same currency and commodity option overrides as in FetchMarginPlusParams
                // decide the underlying segment and which column the asset token is read from.
                if (intMappedMarketsegment == (int)MarketSegment.CurrencyDerivatives && strInstName.StartsWith("OPT"))
                    intMarketSegmentID = 5;
                else if (intMappedMarketsegment == (int)MarketSegment.CommodityDerivativesOpt && strInstName.StartsWith("OPT"))
                    intMarketSegmentID = 7;
                lstStrikePrice = new List<double>();
                lstStrikes = null;
                // The asset token stays 0 when the first table has no rows.
                strAssetToken = "0";
                dsLookupData = dbODIN.ExecuteDataSet("stp_MarginPlusParamForOptions", strToken, intMappedMarketsegment, strInstName, strSymbol.ToUpper(), strExpDate.ToUpper(), '0');
                if (dsLookupData != null && dsLookupData.Tables.Count > 0)
                {
                    if (dsLookupData.Tables[0] != null && dsLookupData.Tables[0].Rows.Count > 0)
                    {
                        if (intMarketSegmentID == 5 || intMarketSegmentID == 7)
                            strAssetToken = dsLookupData.Tables[0].Rows[0]["nWarningPercent"].ToString();
                        else
                            strAssetToken = dsLookupData.Tables[0].Rows[0]["nAssetToken"].ToString();
                    }
                    if (dsLookupData.Tables[1] != null && dsLookupData.Tables[1].Rows.Count > 0)
                    {
                        // Strike values are read as text and deduplicated in first-seen order
                        // before being joined with #.
                        lstStrikes = dsLookupData.Tables[1].AsEnumerable().Select(x => x.Field<string>("StrikePrice")).Distinct().ToList();            
                    }
                }

                sbOMReturn.Append("5042" + "=" + intMarketSegmentID.ToString() + "|");
                sbOMReturn.Append("5049" + "=" + strAssetToken + "|");
                // When the second table has no rows, the strike list stays null and this join
                // throws. The catch then returns only the two tags already appended.
                sbOMReturn.Append("5041" + "=" + string.Join("#", lstStrikes.ToArray().Select(p => p.ToString())));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderEntry.cs", "GetMarginPlusParamForOptions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return sbOMReturn.ToString();
        }

        #endregion
        #region OrderManager
        /// <summary>
        /// this method is to getMWscrip for Underlying.
        /// </summary>
        private DataTable FormTouclineReq(Collection<Scrip> lstScripList, string strConnection)
        {
            // Converts the scrip list to the XML form expected by MWProcess and returns the first
            // table of the snapshot result.
            string strScrip = CommonMethods.CreateScripXml(lstScripList, 1);
            DataSet dsScrips = MWProcess.GetMWDataSet(strScrip, strConnection);
            DataTable dtDetails = dsScrips.Tables[0];
            return dtDetails;
        }

        /// <summary>
        /// Picks a display format from the decimal locator. 10000 and 10000000 give four decimals,
        /// and every other value, including an empty one that is treated as 100, gives two. For
        /// example, 2450.5 under 0.00 prints as 2450.50.
        /// </summary>
        private string ReturnPrecision(string nDecimalLoc)
        {
            string strDecLocator = nDecimalLoc;
            string strPrecision = string.Empty;
            if (strDecLocator.Trim() == "")
                strDecLocator = "100";
            if (strDecLocator.Trim() == "10000")
                strPrecision = "0.0000";
            else if (strDecLocator.Trim() == "10000000")
                strPrecision = "0.0000";
            else
                strPrecision = "0.00";
            return strPrecision;
        }

        /// <summary>
        /// Returns exactly one code, checked in priority order: ATMPlusOne gives 4, ATMMinusOne
        /// gives 2, OTM gives 5, ITM gives 1 and ATM gives 3. An OTM call that is also ATMPlusOne
        /// yields 4, and no flags yield an empty string.
        /// </summary>
        private string FormMoneymodes(bool bATM, bool bITM, bool bOTM, bool bATMPlusOne, bool bATMMinusOne)
        {
            string strMMode = string.Empty;
            try
            {
                if (bATMPlusOne)
                    strMMode = "4,";
                else if (bATMMinusOne)
                    strMMode = "2,";
                else if (bOTM)
                    strMMode = "5,";
                else if (bITM)
                    strMMode = "1,";
                else if (bATM)
                    strMMode = "3,";
                // Every code is written with a trailing comma that is always removed here, so
                // callers receive a bare digit.
                if (strMMode.EndsWith(","))
                    strMMode = strMMode.Substring(0, strMMode.Length - 1);
            }
            catch (Exception )
            {
            }
            return strMMode;
        }
        #endregion
    }
}
