/*
 * Validates and submits batches of order records held in DataTables, one record at a time, by
 * loading each row into the instance fields that the properties expose. ValidateBulkOrder passes
 * each row to ValidateDetails. ValidateDetails checks the fields by exchange text and instrument
 * and looks the scrip up through CreateSymbolLookUpRequest. When the record passes, it sends it
 * through formOrderString and OrderEntry.SubmitOrder and sorts the outcome into success and error
 * tables. SubmitBulkOrder sends rows that already carry lookup data, with rising client order
 * numbers. UploadBulkOrderFileForHTML turns posted CSV text into a table for validation, and
 * SetOrderParameters parses formOrderString's tag layout back into the fields.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Collections;
using System.Collections.ObjectModel;
using FT.Constant;
using DaldeRel;

namespace IxtaRix
{
    /// <summary>
    /// Holds the state of one order record at a time in private fields. Every validation, lookup
    /// and submission step reads and overwrites those same fields, so the steps for one record must
    /// finish before the next record is loaded. The result tables get their columns added during
    /// each bulk call, so one instance serves one batch.
    /// </summary>
    [Serializable]
    public class BulkOrderEntry
    {
        #region Internals
        #region Bulk Validation

        /// <summary>
        /// Result tables for the validation pass. dtSuccess receives records that SubmitOrder
        /// accepted, and dtError receives records that were invalid, failed the lookup or were
        /// rejected, each with a message. dtDiffOfRecords shares the success layout.
        /// ValidateBulkOrder puts them into dsSuccessError in that order, so callers read them as
        /// Tables[0], Tables[1] and Tables[2].
        /// </summary>
        DataTable dtSuccess = new DataTable();
        DataTable dtError = new DataTable();
        DataSet dsSuccessError = new DataSet();
        DataTable dtDiffOfRecords = new DataTable();
        #endregion
        #region Bulk Submission

        /// <summary>
        /// Buffer for the outgoing tag string. formOrderString replaces it with a new builder
        /// before every order and addToOrderString appends to it, so addToOrderString only works
        /// after formOrderString has set it.
        /// </summary>
        protected StringBuilder sbOrderString = null;
        /// <summary>
        /// Result tables for SubmitBulkOrder. They are added to dsSubmitSuccessError as Tables[0]
        /// for submitted rows and Tables[1] for rejected rows carrying an ErrorMessage.
        /// </summary>
        private DataTable dtSubmitSuccess = new DataTable();
        private DataTable dtSubmitError = new DataTable();
        private DataSet dsSubmitSuccessError = new DataSet();
        #endregion
        #endregion
        #region public properties

        /// <summary>
        /// Per-record working fields. ValidateDetails and SubmitSingleOrder overwrite them from
        /// each row. CreateSymbolLookUpRequest and formOrderString read them, and the result rows
        /// are copied from them. A field that a given path does not assign keeps the value from the
        /// previous record.
        /// </summary>
        string strMktSegmentID = string.Empty;
        /// <summary>
        /// Segment ID returned by CommonMethods.GetMarketSegmentID for the exchange text and
        /// instrument. CheckValidity, the license lookup and the integer comparisons in
        /// ValidateDetails use it.
        /// </summary>
        string strNormalMktSegID = string.Empty;
        /// <summary>
        /// Result of CommonMethods.ConvertToMappedSegmentId on the normal ID. The scrip lookup,
        /// CheckProductType_CRP and the IsNegativeValueExchange tests take this one, converted to
        /// int.
        /// </summary>
        string strMappedMktSegmentID = string.Empty;
        /// <summary>
        /// Only SetOrderParameters assigns this field, from the EXCHANGE tag. The validation and
        /// submission paths keep the exchange text in strMktSegmentID instead.
        /// </summary>
        string strExchange = string.Empty;
        string strToken = string.Empty;
        int intInstrumentID = 0;
        string strInstrument = string.Empty;
        string strSymbol = string.Empty;
        string strSeries = string.Empty;
        string strExpiryDate = string.Empty;
        string strStrikePrice = string.Empty;
        string strOptionType = string.Empty;
        string strProduct = string.Empty;
        string strBuySell = string.Empty;
        string strOrderType = string.Empty;
        string strTotalQty = string.Empty;
        string strPrice = string.Empty;
        string strDisclosedQty = string.Empty;
        string strTriggerPrice = string.Empty;
        string strValidity = string.Empty;
        string strDays = string.Empty;
        string strUserRemarks = string.Empty;
        /// <summary>
        /// Its length minus one is the number of decimal places allowed, and "0." followed by its
        /// characters after the first forms the price format. For example, "100" allows 2 places
        /// and gives the format "0.00". An empty value or "0" means the default two-place
        /// formatting. ValidateDetails replaces it with the value from the symbol lookup.
        /// </summary>
        string strDecimalLocator = string.Empty;
        string strMarketLot = string.Empty;
        string strPriceTick = string.Empty;
        /// <summary>
        /// Taken from field 11 of a successful symbol lookup and copied only into the validation
        /// success row.
        /// </summary>
        string strScripInstrument = string.Empty;
        string strResponse = string.Empty;
        string[] strSuccessError = null;
        /// <summary>
        /// Filled only by SetOrderParameters from PRODUCTTYPE. The validation and submission paths
        /// keep the product in strProduct, which is the field formOrderString writes out.
        /// </summary>
        string strProductType = string.Empty;
        string strProtectionPer = string.Empty;
        string strGWOrderNo = string.Empty;
        string strExchangeOrdNo = string.Empty;
        string strOrderTime = string.Empty;
        string strAMOID = string.Empty;
        string strModifyCancelFlag = string.Empty;
        string strMarketStatus = string.Empty;
        string strParticipantID = string.Empty;
        string strIsSOR = string.Empty;
        string strDualLUT = string.Empty;
        string strSORID = string.Empty;
        string strPageName = string.Empty;
        /// <summary>
        /// Holds "1" when the looked-up scrip's SPOS is "12" and "0" otherwise. Only
        /// CreateSymbolLookUpRequest sets it, and formOrderString writes it as tag 462. An order
        /// built without a lookup therefore carries the last looked-up value, or empty on a new
        /// instance.
        /// </summary>
        string strSPOS = string.Empty;
        /// <summary>
        /// '|' separates tags from each other and a status from its message, '$' separates the
        /// fields of a lookup record, and '=' separates a tag from its value.
        /// </summary>
        char[] chPipeDelimeter = { '|' };
        char[] chRecordDelimeter = { '$' };
        char[] chNameDelimeter = { '=' };

        #region BracketOrder
        /// <summary>
        /// Optional record values. They are read only when the input table has OFSMargin or ProtPer
        /// columns and otherwise keep their previous contents. They are copied into the result rows
        /// but not into the order string.
        /// </summary>
        string strOFSMargin= string.Empty;
        string strProtPerc = string.Empty;
        #endregion 
        #region Getters and Setters

        /// <summary>
        /// Exchange text as read from the record's MarketSegment column, trimmed and upper-cased.
        /// Validation compares it with the exchange constants, and formOrderString writes it as the
        /// EXCHANGE tag.
        /// </summary>
        public string MktSegmentID
        {
            get
            {
                return strMktSegmentID;
            }
            set
            {
                strMktSegmentID = value;
            }
        }

        public string NormalMktSegID
        {
            get { return strNormalMktSegID; }
            set { strNormalMktSegID = value; }
        }

        public string MappedMktSegmentID
        {
            get { return strMappedMktSegmentID; }
            set { strMappedMktSegmentID = value; }
        }

        public string Exchange
        {
            get
            {
                return strExchange;
            }
            set
            {
                strExchange = value;
            }
        }

        public string Token
        {
            get
            {
                return strToken;
            }
            set
            {
                strToken = value;
            }
        }

        /// <summary>
        /// Set from CommonMethods.GetInstrumentId for the instrument text. ValidateDetails sets it
        /// only when the instrument is non-empty, so an empty instrument leaves the previous
        /// record's ID in place.
        /// </summary>
        public int InstrumentID
        {
            get
            {
                return intInstrumentID;
            }
            set
            {
                intInstrumentID = value;
            }
        }

        public string Instrument
        {
            get
            {
                return strInstrument;
            }
            set
            {
                strInstrument = value;
            }
        }

        public string Symbol
        {
            get
            {
                return strSymbol;
            }
            set
            {
                strSymbol = value;
            }
        }

        public string Series
        {
            get
            {
                return strSeries;
            }
            set
            {
                strSeries = value;
            }
        }

        public string ExpiryDate
        {
            get
            {
                return strExpiryDate;
            }
            set
            {
                strExpiryDate = value;
            }
        }

        public string StrikePrice
        {
            get
            {
                return strStrikePrice;
            }
            set
            {
                strStrikePrice = value;
            }
        }

        public string OptionType
        {
            get
            {
                return strOptionType;
            }
            set
            {
                strOptionType = value;
            }
        }

        public string Product
        {
            get
            {
                return strProduct;
            }
            set
            {
                strProduct = value;
            }
        }

        public string BuySell
        {
            get
            {
                return strBuySell;
            }
            set
            {
                strBuySell = value;
            }
        }

        public string OrderType
        {
            get
            {
                return strOrderType;
            }
            set
            {
                strOrderType = value;
            }
        }

        /// <summary>
        /// Kept as text. Validation checks it with GenericMethods.IsNumeric and converts it only
        /// where a rule needs the number, such as the zero check and the disclosed-quantity ratios.
        /// </summary>
        public string TotalQty
        {
            get
            {
                return strTotalQty;
            }
            set
            {
                strTotalQty = value;
            }
        }

        /// <summary>
        /// Text price. After validation it is reformatted to four places, to the decimal-locator
        /// format or to two places, depending on segment and instrument.
        /// </summary>
        public string Price
        {
            get
            {
                return strPrice;
            }
            set
            {
                strPrice = value;
            }
        }

        public string DisclosedQty
        {
            get
            {
                return strDisclosedQty;
            }
            set
            {
                strDisclosedQty = value;
            }
        }

        public string TriggerPrice
        {
            get
            {
                return strTriggerPrice;
            }
            set
            {
                strTriggerPrice = value;
            }
        }

        public string Validity
        {
            get
            {
                return strValidity;
            }
            set
            {
                strValidity = value;
            }
        }

        /// <summary>
        /// Number of days for GTD validity. When validity is GTD, Convert.ToInt32 is applied to it,
        /// so it must then hold an integer.
        /// </summary>
        public string Days
        {
            get
            {
                return strDays;
            }
            set
            {
                strDays = value;
            }
        }
        #region BracketOrder
        public string OFSMargin
        {
            get { return strOFSMargin; }
            set { strOFSMargin = value; }
        }
        #endregion 
        public string UserRemarks
        {
            get
            {
                return strUserRemarks;
            }
            set
            {
                strUserRemarks = value;
            }
        }

        public string DecimalLocator
        {
            get
            {
                return strDecimalLocator;
            }
            set
            {
                strDecimalLocator = value;
            }
        }

        public string MarketLot
        {
            get
            {
                return strMarketLot;
            }
            set
            {
                strMarketLot = value;
            }
        }

        public string PriceTick
        {
            get
            {
                return strPriceTick;
            }
            set
            {
                strPriceTick = value;
            }
        }

        /// <summary>
        /// Reads the field that SetOrderParameters fills, which is separate from strProduct used by
        /// validation and by formOrderString.
        /// </summary>
        public string ProductType
        {
            get
            {
                return strProductType;
            }
            set
            {
                strProductType = value;
            }
        }

        /// <summary>
        /// Filled only by SetOrderParameters. formOrderString sends PROTECTIONPERCENTAGE empty
        /// regardless of this value.
        /// </summary>
        public string ProtectionPercentage
        {
            get
            {
                return strProtectionPer;
            }
            set
            {
                strProtectionPer = value;
            }
        }

        /// <summary>
        /// SetOrderParameters fills this field and the next three from their tags. formOrderString
        /// sends GWORDERNO, EXCHANGEORDNO, ORDERTIME and AMOID empty.
        /// </summary>
        public string GatewayOrderNo
        {
            get
            {
                return strGWOrderNo;
            }
            set
            {
                strGWOrderNo = value;
            }
        }

        public string ExchangeOrderNo
        {
            get
            {
                return strExchangeOrdNo;
            }
            set
            {
                strExchangeOrdNo = value;
            }
        }

        public string OrderTime
        {
            get
            {
                return strOrderTime;
            }
            set
            {
                strOrderTime = value;
            }
        }

        public string AMOID
        {
            get
            {
                return strAMOID;
            }
            set
            {
                strAMOID = value;
            }
        }

        /// <summary>
        /// Filled from the tag named 987 by SetOrderParameters. formOrderString writes that tag
        /// empty.
        /// </summary>
        public string ModifyCancelFlag
        {
            get
            {
                return strModifyCancelFlag;
            }
            set
            {
                strModifyCancelFlag = value;
            }
        }

        /// <summary>
        /// Filled by SetOrderParameters. formOrderString takes MARKETSTATUS from its Hashtable
        /// argument instead.
        /// </summary>
        public string MarketStatus
        {
            get
            {
                return strMarketStatus;
            }
            set
            {
                strMarketStatus = value;
            }
        }

        /// <summary>
        /// Filled from PARTICIPANTID by SetOrderParameters. formOrderString computes its own value
        /// through ReturnParticipantID rather than reading this field.
        /// </summary>
        public string ParticipantID
        {
            get
            {
                return strParticipantID;
            }
            set
            {
                strParticipantID = value;
            }
        }

        public string IsSOR
        {
            get
            {
                return strIsSOR;
            }
            set
            {
                strIsSOR = value;
            }
        }

        public string DualLUT
        {
            get
            {
                return strDualLUT;
            }
            set
            {
                strDualLUT = value;
            }
        }

        public string SORID
        {
            get
            {
                return strSORID;
            }
            set
            {
                strSORID = value;
            }
        }

        /// <summary>
        /// formOrderString writes its strMode argument as PAGENAME: "BLKOE" from ValidateDetails
        /// and "OE" from SubmitSingleOrder.
        /// </summary>
        public string PageName
        {
            get
            {
                return strPageName;
            }
            set
            {
                strPageName = value;
            }
        }
        #endregion
        #endregion
        #region public methods

        #region Common

        /// <summary>
        /// Parses a tag string such as TAG=value|TAG=value| into the instance fields and derives
        /// the segment and instrument IDs. This is the layout formOrderString produces. Every tag
        /// read here must be present, because a missing one yields null from the Hashtable and
        /// ToString then throws. A duplicated tag makes Hashtable.Add throw. Either failure is
        /// logged and rethrown, and fields assigned before the failure stay changed.
        /// </summary>
        public void SetOrderParameters(string strParam)
        {
            try
            {
                Hashtable htParam = new Hashtable();
                int intLoop = 0;
                string[] strFieldNames = strParam.Split(chPipeDelimeter);
                if (strFieldNames.Length > 0)
                {
                    // Stops one short of the last piece, because a string ending in '|' leaves an
                    // empty piece after it. Without that trailing pipe, the final pair would be
                    // skipped. A value that itself contains '=' keeps only its text up to that
                    // sign.
                    for (intLoop = 0; intLoop < strFieldNames.Length - 1; intLoop++)
                    {
                        string[] strFieldValValues = strFieldNames[intLoop].Split(chNameDelimeter);
                        htParam.Add(strFieldValValues[0], strFieldValValues[1]);
                    }
                }

                strBuySell = htParam["ORDERSIDE"].ToString();
                strExchange = htParam["EXCHANGE"].ToString();
                strInstrument = htParam["INSTRUMENT"].ToString();
                strSymbol = htParam["SYMBOL"].ToString();

                // Restores '&' from the AMP; escape, so "AAMP;B" becomes "A&B".
                if (strSymbol.IndexOf("AMP;") != -1)
                    strSymbol = strSymbol.Replace("AMP;", "&");

                strSeries = htParam["SERIES"].ToString();
                strExpiryDate = htParam["EXPIRYDATE"].ToString();
                strStrikePrice = htParam["STRIKEPRICE"].ToString();
                strOptionType = htParam["OPTIONTYPE"].ToString();
                strOrderType = htParam["ORDERTYPE"].ToString();
                strTotalQty = htParam["QUANTITY"].ToString();
                // Read before the price is formatted, because the MSE branch below builds its
                // format from it.
                strDecimalLocator = htParam["DECIMALLOCATOR"].ToString();

                strPrice = htParam["PRICE"].ToString();
                if (strPrice.Length == 0)
                    strPrice = "0";

                // Four decimals apply to the listed currency and interest-rate instruments on
                // Constants.MSE, and to any instrument when the exchange is C_S_NSE_CDSSEGMENT or
                // BSECDS. For example, "74.5" becomes "74.5000".
                if ((strExchange == Constants.MSE && (strInstrument == Constants.FUTURE_TEXT_CURRENCY
                                                      || strInstrument == Constants.CURRENCY_TEXT
                                                      || strInstrument == Constants.FUTURE_INTEREST_RATE
                                                      || strInstrument == Constants.OPTION_TEXT_CURRENCY
                                                      || strInstrument == Constants.FUTURE_INTEREST_RATE_FUTURE)) || strExchange == Constants.C_S_NSE_CDSSEGMENT||strExchange==Constants.BSECDS)
                    strPrice = Convert.ToDouble(strPrice).ToString("F4");
                else if (strExchange == Constants.MSE && (strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX ||
                                                          strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK))
                {
                    // For the four MSE index and stock instruments, the format comes from the
                    // decimal locator. With locator "100" the format is "0.00", so 12.5 prints as
                    // 12.50. An empty or "0" locator falls back to two places.
                    string tempPriceFormat = "0.";
                    string strPriceFormat = "";
                    if (strDecimalLocator != "" && strDecimalLocator != "0")
                    {
                        strPriceFormat = tempPriceFormat + strDecimalLocator.Substring(1);
                        strPrice = Convert.ToDouble(strPrice).ToString(strPriceFormat);
                    }
                    else
                    {
                        strPrice = Convert.ToDouble(strPrice).ToString("F2");
                    }

                }
                else
                    strPrice = Convert.ToDouble(strPrice).ToString("F2");


                strDisclosedQty = htParam["DISCLOSEDQTY"].ToString();
                strTriggerPrice = htParam["TRIGGERPRICE"].ToString();
                // The trigger price is optional. It is left empty when absent and otherwise
                // formatted by the same segment rules as the price.
                if (strTriggerPrice.Length > 0)
                {
                    if ((strExchange == Constants.MSE && (strInstrument == Constants.FUTURE_TEXT_CURRENCY
                                                          || strInstrument == Constants.CURRENCY_TEXT
                                                          || strInstrument == Constants.FUTURE_INTEREST_RATE
                                                          || strInstrument == Constants.OPTION_TEXT_CURRENCY
                                                          || strInstrument == Constants.FUTURE_INTEREST_RATE_FUTURE)) || strExchange == Constants.C_S_NSE_CDSSEGMENT||strExchange==Constants.BSECDS)
                        strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString("F4");
                    else if (strExchange == Constants.MSE && (strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX ||
                                                              strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK))
                    {
                        string tempPriceFormat = "0.";
                        string strPriceFormat = "";
                        if (strDecimalLocator != "" && strDecimalLocator != "0")
                        {
                            strPriceFormat = tempPriceFormat + strDecimalLocator.Substring(1);
                            strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString(strPriceFormat);
                        }
                        else
                        {
                            strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString("F2");
                        }

                    }
                    else
                        strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString("F2");
                }
                strProtectionPer = htParam["PROTECTIONPERCENTAGE"].ToString();
                strProductType = htParam["PRODUCTTYPE"].ToString();
                strValidity = htParam["VALIDITY"].ToString();
                strDays = htParam["DAYS"].ToString();
                strToken = htParam["TOKEN"].ToString();
                                
                // Read a second time with the same tag, so it holds the same value used for price
                // formatting above.
                strDecimalLocator = htParam["DECIMALLOCATOR"].ToString();
                strMarketLot = htParam["MARKETLOT"].ToString();
                strPriceTick = htParam["PRICETICK"].ToString();
                strGWOrderNo = htParam["GWORDERNO"].ToString();
                strExchangeOrdNo = htParam["EXCHANGEORDNO"].ToString();
                strOrderTime = htParam["ORDERTIME"].ToString();
                strAMOID = htParam["AMOID"].ToString();
                strModifyCancelFlag = htParam["987"].ToString();
                strMarketStatus = htParam["MARKETSTATUS"].ToString();
                strParticipantID = htParam["PARTICIPANTID"].ToString();
                strIsSOR = htParam["ISSOR"].ToString();
                strDualLUT = htParam["DUALLUT"].ToString();
                strSORID = htParam["SORID"].ToString();
                strPageName = htParam["PAGENAME"].ToString();


                // The IDs are derived from the exchange and instrument just parsed, so they match
                // those tags. GetInstrumentId's result goes through Convert.ToInt32 and must be
                // numeric.
                strNormalMktSegID = CommonMethods.GetMarketSegmentID(strExchange, strInstrument);
                strMappedMktSegmentID = CommonMethods.ConvertToMappedSegmentId(strNormalMktSegID);
                intInstrumentID = Convert.ToInt32(CommonMethods.GetInstrumentId(strInstrument));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "SetOrderParameters", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);

                // The exception is logged and passed on, so the caller learns the parse failed.
                throw ex;
            }
        }
        #endregion
        #region Bulk Validation

        /// <summary>
        /// Builds the three result tables and copies each input row into a detached row. Each copy
        /// goes to ValidateDetails, which adds exactly one row to dtSuccess or dtError per record.
        /// POAStatus and EDISForMTF only feed the sell-side restrictions in ValidateDetails. An
        /// exception here is logged, and the DataSet is returned as far as it got, possibly without
        /// tables.
        /// </summary>
        public DataSet ValidateBulkOrder(DataTable dtDetails, User objUser, bool POAStatus = true, bool EDISForMTF = false)
        {
            try
            {
                // The two unnamed columns get the DataTable default names Column1 and Column2.
                // Columns are added to the instance tables on every call, so a second call on the
                // same object throws on the repeated names and ends in the catch below.
                dtSuccess.Columns.Add("");
                dtSuccess.Columns.Add("");
                dtSuccess.Columns.Add("MarketSegment", typeof(string));
                dtSuccess.Columns.Add("InstrumentName", typeof(string));
                dtSuccess.Columns.Add("Symbol", typeof(string));
                dtSuccess.Columns.Add("Series", typeof(string));
                dtSuccess.Columns.Add("ExpiryDate", typeof(string));
                dtSuccess.Columns.Add("StrikePrice", typeof(string));
                dtSuccess.Columns.Add("OptionType", typeof(string));
                dtSuccess.Columns.Add("ProductType", typeof(string));
                dtSuccess.Columns.Add("BuySell", typeof(string));
                dtSuccess.Columns.Add("OrderType", typeof(string));
                dtSuccess.Columns.Add("TotalQuantity", typeof(string));
                dtSuccess.Columns.Add("Price", typeof(string));
                dtSuccess.Columns.Add("DisclosedQuantity", typeof(string));
                dtSuccess.Columns.Add("TriggerPrice", typeof(string));
                dtSuccess.Columns.Add("Validity", typeof(string));
                dtSuccess.Columns.Add("Days", typeof(string));
                dtSuccess.Columns.Add("Token", typeof(string));
                dtSuccess.Columns.Add("DecimalLocator", typeof(string));
                dtSuccess.Columns.Add("MarketLot", typeof(string));
                dtSuccess.Columns.Add("PriceTick", typeof(string));
                dtSuccess.Columns.Add("OFSMargin", typeof(string));
                dtSuccess.Columns.Add("ProtPer", typeof(string));

                dtSuccess.Columns.Add("ScripInstrument", typeof(string));

                // The error layout drops the two leading columns and the lookup columns Token,
                // DecimalLocator, MarketLot and PriceTick, and it adds ErrorMessage.
                dtError.Columns.Add("MarketSegment", typeof(string));
                dtError.Columns.Add("InstrumentName", typeof(string));
                dtError.Columns.Add("Symbol", typeof(string));
                dtError.Columns.Add("Series", typeof(string));
                dtError.Columns.Add("ExpiryDate", typeof(string));
                dtError.Columns.Add("StrikePrice", typeof(string));
                dtError.Columns.Add("OptionType", typeof(string));
                dtError.Columns.Add("ProductType", typeof(string));
                dtError.Columns.Add("BuySell", typeof(string));
                dtError.Columns.Add("OrderType", typeof(string));
                dtError.Columns.Add("TotalQuantity", typeof(string));
                dtError.Columns.Add("Price", typeof(string));
                dtError.Columns.Add("DisclosedQuantity", typeof(string));
                dtError.Columns.Add("TriggerPrice", typeof(string));
                dtError.Columns.Add("Validity", typeof(string));
                dtError.Columns.Add("Days", typeof(string));
                dtError.Columns.Add("OFSMargin", typeof(string));
                dtError.Columns.Add("ProtPer", typeof(string));
                dtError.Columns.Add("ErrorMessage", typeof(string));


                // Same layout as dtSuccess but without ScripInstrument. UploadBulkOrderFileForHTML
                // copies success rows into it when they reach the configured limit.
                dtDiffOfRecords.Columns.Add("");
                dtDiffOfRecords.Columns.Add("");
                dtDiffOfRecords.Columns.Add("MarketSegment", typeof(string));
                dtDiffOfRecords.Columns.Add("InstrumentName", typeof(string));
                dtDiffOfRecords.Columns.Add("Symbol", typeof(string));
                dtDiffOfRecords.Columns.Add("Series", typeof(string));
                dtDiffOfRecords.Columns.Add("ExpiryDate", typeof(string));
                dtDiffOfRecords.Columns.Add("StrikePrice", typeof(string));
                dtDiffOfRecords.Columns.Add("OptionType", typeof(string));
                dtDiffOfRecords.Columns.Add("ProductType", typeof(string));
                dtDiffOfRecords.Columns.Add("BuySell", typeof(string));
                dtDiffOfRecords.Columns.Add("OrderType", typeof(string));
                dtDiffOfRecords.Columns.Add("TotalQuantity", typeof(string));
                dtDiffOfRecords.Columns.Add("Price", typeof(string));
                dtDiffOfRecords.Columns.Add("DisclosedQuantity", typeof(string));
                dtDiffOfRecords.Columns.Add("TriggerPrice", typeof(string));
                dtDiffOfRecords.Columns.Add("Validity", typeof(string));
                dtDiffOfRecords.Columns.Add("Days", typeof(string));
                dtDiffOfRecords.Columns.Add("Token", typeof(string));
                dtDiffOfRecords.Columns.Add("DecimalLocator", typeof(string));
                dtDiffOfRecords.Columns.Add("MarketLot", typeof(string));
                dtDiffOfRecords.Columns.Add("PriceTick", typeof(string));
                dtDiffOfRecords.Columns.Add("OFSMargin", typeof(string));
                dtDiffOfRecords.Columns.Add("ProtPer", typeof(string));


                int intTotalRows = dtDetails.Rows.Count;

                DataRow drBulkRecord = null;

                for (int intLoop = 0; intLoop < intTotalRows; intLoop++)
                {
                    // NewRow gives a detached row with the input table's schema, so the copy never
                    // alters dtDetails. It also lets ValidateDetails test
                    // drBulkRecord.Table.Columns for the optional columns. The input must have
                    // every column named here, because a missing one throws and stops the whole
                    // batch in the catch below.
                    drBulkRecord = dtDetails.NewRow();
                    drBulkRecord["MarketSegment"] = dtDetails.Rows[intLoop]["MarketSegment"];
                    drBulkRecord["InstrumentName"] = dtDetails.Rows[intLoop]["InstrumentName"];
                    drBulkRecord["Symbol"] = dtDetails.Rows[intLoop]["Symbol"];
                    drBulkRecord["Series"] = dtDetails.Rows[intLoop]["Series"];
                    drBulkRecord["ExpiryDate"] = dtDetails.Rows[intLoop]["ExpiryDate"];
                    drBulkRecord["StrikePrice"] = dtDetails.Rows[intLoop]["StrikePrice"];
                    drBulkRecord["OptionType"] = dtDetails.Rows[intLoop]["OptionType"];
                    drBulkRecord["ProductType"] = dtDetails.Rows[intLoop]["ProductType"];
                    drBulkRecord["BuySell"] = dtDetails.Rows[intLoop]["BuySell"];
                    drBulkRecord["OrderType"] = dtDetails.Rows[intLoop]["OrderType"];
                    drBulkRecord["TotalQuantity"] = dtDetails.Rows[intLoop]["TotalQuantity"];
                    drBulkRecord["Price"] = dtDetails.Rows[intLoop]["Price"];
                    drBulkRecord["DisclosedQuantity"] = dtDetails.Rows[intLoop]["DisclosedQuantity"];
                    drBulkRecord["TriggerPrice"] = dtDetails.Rows[intLoop]["TriggerPrice"];
                    drBulkRecord["Validity"] = dtDetails.Rows[intLoop]["Validity"];
                    drBulkRecord["Days"] = dtDetails.Rows[intLoop]["Days"];
                    // OFSMargin and ProtPer are optional input columns and are copied only when
                    // the input table has them.
                    if (dtDetails.Columns.Contains("OFSMargin"))
                        drBulkRecord["OFSMargin"] = dtDetails.Rows[intLoop]["OFSMargin"];
                    if (dtDetails.Columns.Contains("ProtPer"))
                        drBulkRecord["ProtPer"] = dtDetails.Rows[intLoop]["ProtPer"];
                    // The boolean result is not used. Each record's outcome is the row
                    // ValidateDetails appends to dtSuccess or dtError.
                    ValidateDetails(drBulkRecord, objUser,POAStatus,EDISForMTF);
                }
                // The table order fixes the indexes that UploadBulkOrderFileForHTML relies on:
                // success 0, error 1 and the capped copy 2.
                dsSuccessError.Tables.Add(dtSuccess);
                dsSuccessError.Tables.Add(dtError);
                dsSuccessError.Tables.Add(dtDiffOfRecords);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "ValidateBulkOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return dsSuccessError;
        }

        /// <summary>
        /// Validates one record against presence, instrument, exchange, login, product, validity,
        /// price-format and disclosed-quantity rules. Every failure message is collected in sbError
        /// rather than stopping at the first. A record that passes is submitted with mode "BLKOE".
        /// The result goes to dtSuccess when SubmitOrder answers with status 0 and to dtError
        /// otherwise. Any exception writes an error row and returns false; every other path returns
        /// true.
        /// </summary>
        private bool ValidateDetails(DataRow drBulkRecord, User objUser, bool POAStatus = true, bool EDISForMTF = false)
        {
            try
            {
                bool isRecordValid = true;
                string strSendMessageRequest = string.Empty;
                // These locals hide the fields of the same names, so the lookup and submit
                // responses handled here never reach the fields.
                string strResponse = string.Empty;
                StringBuilder sbError = new StringBuilder(string.Empty);
                string[] strSuccessError = null;
                string[] strRespData = null;
                DataRow drSuccessRow = null;
                DataRow drErrorRow = null;
                bool isNumericVal = true;
                bool isPrice = true;
                bool isPriceVal = true;
                bool isPriceStrikeVal = true;
                bool isPriceTrigVal = true;
                string strProdType = string.Empty;
                string[] strValidateCRPArr = null;
                bool bCRPFlag = false;
                #region Read the fields of input record

                // Every field except ProductType is trimmed and upper-cased, so the comparisons
                // below match upper-case constants and literals. ProductType is only trimmed, so
                // it must match the product constants exactly, including case.
                strMktSegmentID = drBulkRecord["MarketSegment"].ToString().Trim().ToUpper();
                strInstrument = drBulkRecord["InstrumentName"].ToString().Trim().ToUpper();
                strSymbol = drBulkRecord["Symbol"].ToString().Trim().ToUpper();
                strSeries = drBulkRecord["Series"].ToString().Trim().ToUpper();
                strExpiryDate = drBulkRecord["ExpiryDate"].ToString().Trim().ToUpper();
                strStrikePrice = drBulkRecord["StrikePrice"].ToString().Trim().ToUpper();
                strOptionType = drBulkRecord["OptionType"].ToString().Trim().ToUpper();
                strProduct = drBulkRecord["ProductType"].ToString().Trim();
                strBuySell = drBulkRecord["BuySell"].ToString().Trim().ToUpper();
                strOrderType = drBulkRecord["OrderType"].ToString().Trim().ToUpper();
                strTotalQty = drBulkRecord["TotalQuantity"].ToString().Trim().ToUpper();

                strPrice = drBulkRecord["Price"].ToString().Trim().ToUpper();
                strDisclosedQty = drBulkRecord["DisclosedQuantity"].ToString().Trim().ToUpper();
                strTriggerPrice = drBulkRecord["TriggerPrice"].ToString().Trim().ToUpper();
                strValidity = drBulkRecord["Validity"].ToString().Trim().ToUpper();
                strDays = drBulkRecord["Days"].ToString().Trim().ToUpper();
                if (drBulkRecord.Table.Columns.Contains("OFSMargin"))
                    strOFSMargin = drBulkRecord["OFSMargin"].ToString().Trim().ToUpper();
                if (drBulkRecord.Table.Columns.Contains("ProtPer"))
                    strProtPerc = drBulkRecord["ProtPer"].ToString().Trim().ToUpper();
                
                #endregion

                #region Blank validation for fields
                // Blank checks for the mandatory fields. Each missing field adds its own message,
                // so one record can report several. Series, expiry, strike, option type, price,
                // disclosed quantity, trigger price and days may be blank at this stage.
                if (strMktSegmentID.Length == 0)
                {
                    sbError.Append("MarketSegmentID not provided | ");
                    isRecordValid = false;
                }

                if (strInstrument.Length == 0)
                {
                    sbError.Append("Instrument Name not provided | ");
                    isRecordValid = false;
                }

                if (strSymbol.Length == 0)
                {
                    sbError.Append("Symbol Name not provided | ");
                    isRecordValid = false;
                }

                if (strProduct.Length == 0)
                {
                    sbError.Append("ProductType  not provided | ");
                    isRecordValid = false;
                }

                if (strBuySell.Length == 0)
                {
                    sbError.Append("OrderSide (Buy / Sell) not provided | ");
                    isRecordValid = false;
                }

                if (strOrderType.Length == 0)
                {
                    sbError.Append("Order Type not provided | ");
                    isRecordValid = false;
                }

                if (strTotalQty.Length == 0)
                {
                    sbError.Append("Total quantity not provided | ");
                    isRecordValid = false;
                }


                if (strValidity.Length == 0)
                {
                    sbError.Append("Validity not provided | ");
                    isRecordValid = false;
                }


                #endregion
                // An empty normal ID means GetMarketSegmentID found no match for the exchange text
                // and instrument. The mapped ID is then left from the previous record, but the
                // record becomes invalid. That skips the block below, whose Convert.ToInt32 calls
                // need a numeric ID.
                strNormalMktSegID = CommonMethods.GetMarketSegmentID(strMktSegmentID, strInstrument);
                if (strNormalMktSegID.Length > 0)
                {
                    strMappedMktSegmentID = CommonMethods.ConvertToMappedSegmentId(strNormalMktSegID);
                }
                else
                {
                    sbError.Append("Invalid combination of Exchange / Instrument | ");
                    isRecordValid = false;
                }
                // Convert.ToInt32 requires GetInstrumentId to return a numeric value for any
                // non-empty instrument. A non-numeric result throws into the catch at the end.
                if (strInstrument.Length > 0)
                    intInstrumentID = Convert.ToInt32(CommonMethods.GetInstrumentId(strInstrument));

                // Sell restrictions for clients whose POAStatus is false. With EDISForMTF set, an
                // MTF sell on EQUITY_TEXT is refused. A delivery sell on EQUITY_TEXT is refused
                // regardless of EDISForMTF, using message text from MsgManager.
                if (!POAStatus && EDISForMTF && strInstrument == Constants.EQUITY_TEXT && strProduct == Constants.C_S_PRODUCTTYPE_MTF_TEXT && strBuySell == Constants.C_ORDERSIDE_SELL)
                {
                    sbError.Append("MTF Sell order not allowed for Non-POA clients | ");
                    isRecordValid = false;
                }
                if (!POAStatus && (strInstrument == Constants.EQUITY_TEXT) && strProduct == Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT && strBuySell == Constants.C_ORDERSIDE_SELL)
                {
                    sbError.Append(MsgManager.GetMsgCodeValue(Constants.C_S_MSGCODE_DELIVERY_SELL_NON_POA_FOR_EDIS)).Append(" |");
                    isRecordValid = false;
                }
                // Every check from here to the end of this block runs only when the presence and
                // segment checks passed. Inside the block, failures still accumulate instead of
                // returning early.
                if (isRecordValid)
                {

                    // Equity records need a series and may not carry expiry, strike or option
                    // type.
                    if (strInstrument == Constants.EQUITY_TEXT)
                    {
                        if (strSeries.Length == 0)
                        {
                            sbError.Append("Please enter Series for Equity order | ");
                            isRecordValid = false;
                        }
                        if (strExpiryDate.Length != 0)
                        {
                            sbError.Append("Expiry Date not allowed for Equity order | ");
                            isRecordValid = false;
                        }
                        if (strStrikePrice.Length != 0)
                        {
                            sbError.Append("Strike Price not allowed for Equity order | ");
                            isRecordValid = false;
                        }
                        if (strOptionType.Length != 0)
                        {
                            sbError.Append("Option Type not allowed for Equity order | ");
                            isRecordValid = false;
                        }
                    }
                    #region Check For Derivative Order
                    // The future instruments need an expiry and take no series, strike or option
                    // type.
                    if (strInstrument == Constants.FUTURE_TEXT_INDEX || strInstrument == Constants.FUTURE_TEXT_STOCK || strInstrument == Constants.C_INSTRUMENTHISTORIC_FUTIVX)
                    {
                        if (strSeries.Length != 0)
                        {
                            sbError.Append("Series not allowed for Derivative Order | ");
                            isRecordValid = false;
                        }
                        if (strExpiryDate.Length == 0)
                        {
                            sbError.Append("Please enter Expiry Date for Derivative Order | ");
                            isRecordValid = false;
                        }
                        if (strStrikePrice.Length != 0)
                        {
                            sbError.Append("Strike Price not allowed for Derivative order | ");
                            isRecordValid = false;
                        }
                        if (strOptionType.Length != 0)
                        {
                            sbError.Append("Option Type not allowed for Derivative order | ");
                            isRecordValid = false;
                        }
                    }
                    // The option instruments need expiry, strike and option type, and take no
                    // series.
                    if (strInstrument == Constants.OPTION_TEXT_INDEX || strInstrument == Constants.OPTION_TEXT_STOCK ||
                        strInstrument == Constants.C_INSTRUMENTTYPE_OPTFUT || strInstrument == Constants.C_INSTRUMENTTYPE_OPTCOM)
                    {
                        if (strSeries.Length != 0)
                        {
                            sbError.Append("Series not allowed for Derivative Order | ");
                            isRecordValid = false;
                        }
                        if (strExpiryDate.Length == 0)
                        {
                            sbError.Append("Please enter Expiry Date for Derivative Order | ");
                            isRecordValid = false;
                        }
                        if (strStrikePrice.Length == 0)
                        {
                            sbError.Append("Please enter Strike Price for Derivative order | ");
                            isRecordValid = false;
                        }
                        if (strOptionType.Length == 0)
                        {
                            sbError.Append("Please enter Option Type for Derivative order | ");
                            isRecordValid = false;
                        }
                    }

                    #region RBI Derivative Order
                    // For the listed exchange texts the instrument rules run again with shorter
                    // messages. An instrument that also matched one of the blocks above can
                    // therefore report the same problem twice, such as a series on
                    // FUTURE_TEXT_STOCK.
                    if (strMktSegmentID == Constants.MCX_TEXT || strMktSegmentID == Constants.NCDEX_TEXT ||
                        strMktSegmentID == Constants.MSE || strMktSegmentID == "BSECOMM" ||
                        strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT || strMktSegmentID == Constants.DGCX || strMktSegmentID == Constants.BFX || strMktSegmentID == Constants.UCX || strMktSegmentID == Constants.C_INSTRUMENTTYPE_NSECOMM || strExchange == Constants.BSECDS)
                    {
                        if (strInstrument == Constants.C_INSTRUMENTTYPE_FUTCOM || strInstrument == Constants.C_INSTRUMENTTYPE_FUTCUR ||
                            strInstrument == Constants.C_INSTRUMENTTYPE_FUTINT || strInstrument == Constants.C_INSTRUMENTTYPE_OPTCUR ||
                            strInstrument == Constants.C_INSTRUMENTTYPE_FUTIRD || strInstrument == Constants.C_INSTRUMENTTYPE_FUTIRT ||
                            strInstrument == Constants.FUTURE_TEXT_STOCK || strInstrument == Constants.OPTION_TEXT_STOCK ||
                            strInstrument == Constants.FUTURE_TEXT_INDEX || strInstrument == Constants.OPTION_TEXT_INDEX ||
                            strInstrument == Constants.C_INSTRUMENTTYPE_FUTIRC || strInstrument == Constants.C_INSTRUMENTTYPE_FUTIRF ||
                            strInstrument == Constants.C_INSTRUMENTTYPE_OPTBAS ||strInstrument == Constants.C_INSTRUMENTTYPE_FUTBAS ||
                            strInstrument == Constants.C_INSTRUMENTTYPE_FUTBLN || strInstrument == Constants.C_INSTRUMENTTYPE_OPTFUT || strInstrument == Constants.C_INSTRUMENTTYPE_OPTCOM 
                            || strInstrument == Constants.C_INSTRUMENTTYPE_FUTENR || strInstrument == Constants.C_INSTRUMENTTYPE_FUTMET || strInstrument==Constants.C_INSTRUMENTTYPE_OPTENR
                            || strInstrument == Constants.C_INSTRUMENTTYPE_OPTBLN)
                        {
                            if (strSeries.Length != 0)
                            {
                                sbError.Append("Series not allowed | ");
                                isRecordValid = false;
                            }
                            if (strExpiryDate.Length == 0)
                            {
                                sbError.Append("Please enter Expiry Date | ");
                                isRecordValid = false;
                            }

                            // Instruments outside this exclusion list must not carry a strike or
                            // option type. OPTCUR, OPTION_TEXT_STOCK and OPTBAS must carry both.
                            // OPTCOM and OPTFUT reach neither branch here and are covered only by
                            // the option check above.
                            if (strInstrument != Constants.C_INSTRUMENTTYPE_OPTCUR && strInstrument != Constants.OPTION_TEXT_STOCK && strInstrument != Constants.C_INSTRUMENTTYPE_OPTCOM && strInstrument !=  Constants.C_INSTRUMENTTYPE_OPTFUT && strInstrument != Constants.C_INSTRUMENTTYPE_OPTBAS)
                            {
                                if (strStrikePrice.Length != 0)
                                {
                                    sbError.Append("Strike Price not allowed | ");
                                    isRecordValid = false;
                                }
                                if (strOptionType.Length != 0)
                                {
                                    sbError.Append("Option Type not allowed | ");
                                    isRecordValid = false;
                                }

                            }
                            else
                                if (strInstrument == Constants.C_INSTRUMENTTYPE_OPTCUR || strInstrument == Constants.OPTION_TEXT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_OPTBAS)
                                {
                                    if (strStrikePrice.Length == 0)
                                    {
                                        sbError.Append("Please enter Strike Price | ");
                                        isRecordValid = false;
                                    }
                                    if (strOptionType.Length == 0)
                                    {
                                        sbError.Append("Please enter Option Type | ");
                                        isRecordValid = false;
                                    }
                                }
                        }
                        else
                        {
                            // Instruments outside the derivative list pass without further checks
                            // when they are one of these on MCX_TEXT, or equity on MSE. The empty
                            // block is the accepting case.
                            if ((strMktSegmentID == Constants.MCX_TEXT && (strInstrument == Constants.EQUITY_TEXT ||
                                                                           strInstrument == Constants.FUTURE_TEXT_INDEX ||
                                                                           strInstrument == Constants.FUTURE_TEXT_STOCK ||
                                                                           strInstrument == Constants.OPTION_TEXT_STOCK ||
                                                                           strInstrument == Constants.OPTION_TEXT_INDEX ||
                                                                           strInstrument == Constants.AUCTION_BID_TEXT ||
                                                                           strInstrument == Constants.AUCTION_OFFSET_TEXT ||
                                                                           strInstrument == Constants.AUCTION_TRADEFICATION_BID_TEXT ||
                                                                           strInstrument == Constants.AUCTION_TRADEFICATION_OFFSET_TEXT ||
                                                                           strInstrument == Constants.C_INSTRUMENTTYPE_OPTFUT ||
                                                                           strInstrument == Constants.C_INSTRUMENTTYPE_OPTCOM)) ||
                       (strMktSegmentID == Constants.MSE && (strInstrument == Constants.EQUITY_TEXT)))
                            {

                            }
                            else
                            {
                                // NCDEX_TEXT with COMMODITY_TEXT is a plain order. It takes no
                                // series, expiry, strike, option type, disclosed quantity, trigger
                                // price or days, only order type RL and only validity DAY. Any
                                // other unlisted instrument on these exchanges is rejected with
                                // the spot market message.
                                if ((strMktSegmentID == Constants.NCDEX_TEXT) &&
                                    (strInstrument == Constants.COMMODITY_TEXT))
                                {
                                    if (strSeries.Length != 0)
                                    {
                                        sbError.Append("Series not allowed | ");
                                        isRecordValid = false;
                                    }

                                    if (strExpiryDate.Length != 0)
                                    {
                                        sbError.Append("Expiry Date not allowed | ");
                                        isRecordValid = false;
                                    }
                                    if (strStrikePrice.Length != 0)
                                    {
                                        sbError.Append("Strike Price not allowed | ");
                                        isRecordValid = false;
                                    }
                                    if (strOptionType.Length != 0)
                                    {
                                        sbError.Append("Option Type not allowed | ");
                                        isRecordValid = false;
                                    }
                                    if (strOrderType.Length != 0)
                                    {
                                        if (strOrderType != "RL")
                                        {
                                            sbError.Append("Only RL orders Allowed |");
                                            isRecordValid = false;
                                        }
                                    }

                                    if (strDisclosedQty.Length > 0)
                                    {
                                        sbError.Append("Disclosed Qty not allowed |");
                                        isRecordValid = false;
                                    }
                                    if (strTriggerPrice.Length > 0)
                                    {
                                        sbError.Append("Trigger Price not allowed | ");
                                        isRecordValid = false;
                                    }
                                    if (strValidity.Length > 0)
                                    {
                                        if (strValidity != "DAY")
                                        {
                                            sbError.Append("Only DAY Validity allowed |");
                                            isRecordValid = false;
                                        }
                                    }
                                    if (strDays.Length > 0)
                                    {
                                        sbError.Append("Days not allowed |");
                                        isRecordValid = false;
                                    }

                                }
                                else
                                {
                                    sbError.Append("Order not allowed for SPOT market | ");
                                    isRecordValid = false;
                                }
                            }
                        }
                    }
                    #endregion

                    #region NSEL Derivative Order
                    // On C_S_NSE_NSELSEGMENT, SPTCOM orders take no series, expiry, strike or
                    // option type. The four auction instruments get the same rules plus RL-only
                    // order type, no disclosed quantity and EOS-only validity.
                    if (strMktSegmentID == Constants.C_S_NSE_NSELSEGMENT)
                    {
                        if (strInstrument == Constants.C_S_INSTRUMENTTYPE_SPTCOM)
                        {
                            if (strSeries.Length != 0)
                            {
                                sbError.Append("Series not allowed for Spot order | ");
                                isRecordValid = false;
                            }
                            if (strExpiryDate.Length != 0)
                            {
                                sbError.Append("Expiry Date not allowed for Spot order | ");
                                isRecordValid = false;
                            }
                            if (strStrikePrice.Length != 0)
                            {
                                sbError.Append("Strike Price not allowed for Spot order | ");
                                isRecordValid = false;
                            }
                            if (strOptionType.Length != 0)
                            {
                                sbError.Append("Option Type not allowed for Spot order |");
                                isRecordValid = false;
                            }
                        }
                        if ((strInstrument == Constants.C_S_INSTRUMENTTYPE_AUCI) || (strInstrument == Constants.C_S_INSTRUMENTTYPE_AUCO) ||
                            (strInstrument == Constants.C_S_INSTRUMENTTYPE_AUCTI) || (strInstrument == Constants.C_S_INSTRUMENTTYPE_AUCTO))
                        {
                            if (strSeries.Length != 0)
                            {
                                sbError.Append("Series not allowed for Auction order | ");
                                isRecordValid = false;
                            }
                            if (strExpiryDate.Length != 0)
                            {
                                sbError.Append("Expiry Date not allowed for Auction order | ");
                                isRecordValid = false;
                            }
                            if (strStrikePrice.Length != 0)
                            {
                                sbError.Append("Strike Price not allowed for Auction order | ");
                                isRecordValid = false;
                            }
                            if (strOptionType.Length != 0)
                            {
                                sbError.Append("Option Type not allowed for Auction order |");
                                isRecordValid = false;
                            }
                            if (strOrderType.Length != 0)
                            {
                                if (strOrderType != "RL")
                                {
                                    sbError.Append("Only RL orders Allowed for Auction order |");
                                    isRecordValid = false;
                                }
                            }
                            if (strDisclosedQty.Length > 0)
                            {
                                sbError.Append("Disclosed Qty not allowed for Auction order |");
                                isRecordValid = false;
                            }
                            if (strValidity.Length > 0)
                            {
                                if (strValidity != "EOS")
                                {
                                    sbError.Append("Only EOS Validity allowed for Auction Market |");
                                    isRecordValid = false;
                                }
                            }

                        }
                    }
                    #endregion

                    #endregion

                    // IsLoginAllowed decides from the user's LoginAllowed value and the normal
                    // segment ID whether the user may trade this segment. If not, every check in
                    // this branch is skipped and only the segment message is added.
                    bool loginAllowed = CommonMethods.IsLoginAllowed(objUser.LoginAllowed, strNormalMktSegID);
                    if (loginAllowed)
                    {
                        #region negative value check
                        // calNegValue lets IsPrice accept negative values and drops the
                        // zero-strike rule on exchanges that IsNegativeValueExchange reports,
                        // except for margin-plus and bracket products. Convert.ToInt32 needs a
                        // numeric mapped ID here.
                        bool calNegValue = false;
                        if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMappedMktSegmentID.ToString())) && strProduct != Constants.C_S_PRODUCTTYPE_MP_TEXT && strProduct != Constants.BRACKET_ORDER_TEXT)
                        {
                            calNegValue = true;
                        }
                        #endregion

                        #region Market Segment ID Validation ()
                        if (strBuySell.Trim().ToUpper() != "BUY" && strBuySell.Trim().ToUpper() != "SELL")
                        {
                            sbError.Append("Invalid OrderSide provided | ");
                            isRecordValid = false;
                        }
                        // Normal segment 1 also accepts CA and CB. Other segments accept only RL,
                        // SL, RL MKT and SL MKT. The comparison is exact text, so "RL  MKT" with
                        // two spaces fails.
                        if (Convert.ToInt32(strNormalMktSegID) == 1)
                        {
                            if (strOrderType.Trim().ToUpper() != "RL" && strOrderType.Trim().ToUpper() != "SL" &&
                                strOrderType.Trim().ToUpper() != "CA" && strOrderType.Trim().ToUpper() != "CB" &&
                                strOrderType.Trim().ToUpper() != "RL MKT" && strOrderType.Trim().ToUpper() != "SL MKT")
                            {
                                sbError.Append("Invalid OrderType provided | ");
                                isRecordValid = false;
                            }
                        }
                        else 
                        {
                            if (strOrderType.Trim().ToUpper() != "RL" && strOrderType.Trim().ToUpper() != "SL"
                                && strOrderType.Trim().ToUpper() != "RL MKT" && strOrderType.Trim().ToUpper() != "SL MKT")
                            {
                                sbError.Append("Invalid OrderType provided | ");
                                isRecordValid = false;
                            }
                        }
                        // Stop-loss types need a trigger price and may not use fill-or-kill
                        // validity, whose message comes from MsgManager code OE98. Because
                        // validity was upper-cased, only the FILLORKILL spelling can match here.
                        if (strOrderType == "SL" || strOrderType == "SL MKT")
                        {
                            if (strTriggerPrice.Length == 0)
                            {
                                sbError.Append("Trigger Price not provided | ");
                                isRecordValid = false;
                            }
                            if (strValidity == "FillOrKill" || strValidity == "FILLORKILL")
                            {
                                sbError.Append(MsgManager.GetMsgCodeValue("OE98"));
                                isRecordValid = false;
                            }

                        }


                        if (strStrikePrice.Length > 0)
                        {
                            isPriceVal = GenericMethods.IsPrice(strStrikePrice, calNegValue);

                            if (!isPriceVal)
                            {
                                sbError.Append("Strike Price not in valid format | ");
                                isRecordValid = false;
                            }

                            // The zero test sits in its own try so that a strike which already
                            // failed IsPrice and cannot convert does not abort the record. The
                            // format message has already been recorded for it.
                            try
                            {
                                if (Convert.ToDouble(strStrikePrice) == 0 && !calNegValue)
                                {
                                    sbError.Append("Strike Price cannot be 0 | ");
                                    isRecordValid = false;
                                }
                            }
                            catch { }
                        }

                        // Quantity must pass IsNumeric and must not be zero, so "0" reports an
                        // invalid order quantity. A value that cannot convert is reported only by
                        // the format message.
                        if (strTotalQty.Length > 0)
                        {
                            isNumericVal = GenericMethods.IsNumeric(strTotalQty);
                            if (!isNumericVal)
                            {
                                sbError.Append("Total quantity not in valid format.Should be numeric only with out decimal character | ");
                                isRecordValid = false;
                            }
                            try
                            {
                                if (Convert.ToDouble(strTotalQty) == 0)
                                {
                                    sbError.Append("Invalid order quantity | ");
                                    isRecordValid = false;
                                }
                            }
                            catch { }
                        }

                        // Price is optional at this point. When present, its format is checked
                        // with the same negative-value allowance as the strike.
                        if (strPrice.Length > 0)
                        {
                            isPrice = GenericMethods.IsPrice(strPrice, calNegValue);

                            if (!isPrice)
                            {
                                sbError.Append("Order Price not in valid format | ");
                                isRecordValid = false;
                            }
                        }

                        if (strDisclosedQty.Length > 0)
                        {
                            isNumericVal = GenericMethods.IsNumeric(strDisclosedQty);
                            if (!isNumericVal)
                            {
                                sbError.Append("Disclosed quantity not in valid format.Should be numeric only with out decimal character | ");
                                isRecordValid = false;
                            }
                        }

                        if (strTriggerPrice.Length > 0)
                        {
                            isPriceTrigVal = GenericMethods.IsPrice(strTriggerPrice, calNegValue);

                            if (!isPriceTrigVal)
                            {
                                sbError.Append("Trigger Price not in valid format | ");
                                isRecordValid = false;
                            }
                        }
                        #endregion
                        // Margin-plus and bracket products are refused outright. Any other product
                        // must pass CheckProductType_CRP, which tests the user's bitmask for the
                        // mapped segment. product_Flag decides whether the license check below
                        // runs.
                        bool product_Flag = false;
                        if (strProduct == Constants.C_S_PRODUCTTYPE_MP_TEXT)
                        {
                            sbError.Append("Margin Plus Product Type Not Allowed | ");
                            isRecordValid = false;
                            product_Flag = false;
                        }
                        else if (strProduct == Constants.BRACKET_ORDER_TEXT.ToUpper())
                        {
                            sbError.Append(Constants.BRACKET_ORDER_TEXT + " Product Type Not Allowed | ");
                            isRecordValid = false;
                            product_Flag = false;
                        }
                        else
                        {
                            #region Product Type Validation Using CRP
                            product_Flag = CheckProductType_CRP(Convert.ToInt32(strMappedMktSegmentID), strProduct, objUser);
                            if (!product_Flag)
                            {
                                sbError.Append("Invalid Product Type for corresponding exchange | ");
                                isRecordValid = false;
                            }
                            #endregion
                        }

                        if (product_Flag)
                        {
                            // AllowedProductTypes returns segments separated by '|', each written
                            // as normalID:name=...$name=..., for example "1:A=x$B=y|2:C=z". The
                            // product passes when a name before '=' in its own segment's list
                            // equals strProduct. This check uses the normal ID, while
                            // CheckProductType_CRP used the mapped one.
                            string strValidateCRP = CommonMethods.AllowedProductTypes(true, true, true, true, objUser.LoginAllowed, objUser.ManagerVersion, objUser.ProductAllowedForUser, objUser.CRPProductTypesAllowed, objUser.MarginPlusAllowed, objUser.UserInfo.WEBADMINConString, true, 0L, 0);
                            string[] strValidateCRPArrAllmkts = strValidateCRP.Split('|');
                            foreach (string mkt in strValidateCRPArrAllmkts)
                            {
                                strProdType = mkt;
                                strValidateCRPArr = strProdType.Split(':');

                                if (strValidateCRPArr[0] == strNormalMktSegID)
                                {
                                    string[] strProducts = strValidateCRPArr[1].Split('$');
                                    foreach (string strPt in strProducts)
                                    {
                                        string[] strPType = strPt.Split('=');
                                        if (strPType[0] == strProduct)
                                        {
                                            bCRPFlag = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!bCRPFlag)
                            {
                                sbError.Append("License for " + strProduct + " product type not available | ");
                                isRecordValid = false;
                            }
                        }

                        // CheckValidity receives the normal ID as an int. Its result decides
                        // whether the GTD day checks run.
                        bool validity_Flag = CheckValidity(Convert.ToInt32(strNormalMktSegID), strValidity);
                        if (!validity_Flag)
                        {
                            sbError.Append("Invalid Validity for corresponding exchange | ");
                            isRecordValid = false;
                        }

                        #region IF 
                        if (validity_Flag)
                        {
                            // GTD needs Days. A value below 1 is refused, and Days may not exceed
                            // the whole days from today to the expiry. For example, an expiry 10
                            // days away with Days 12 reports "between 1 to 10". An expiry that
                            // cannot be parsed, including an empty one, skips the range test
                            // through the empty catch. A non-integer Days throws at the first
                            // conversion and ends in the outer catch.
                            if (strValidity == "GTD")
                            {
                                if (strDays.Length > 0)
                                {
                                    if (Convert.ToInt32(strDays) < 1)
                                    {
                                        sbError.Append("Day field should be greater than 1 | ");
                                        isRecordValid = false;
                                    }
                                        try
                                        {
                                            if (Convert.ToInt32(strDays) > (Convert.ToDateTime(strExpiryDate).Date -
                                                                         System.DateTime.Now.Date).TotalDays)
                                            {
                                                sbError.Append("Value of days should be between 1 to " +
                                                               (Convert.ToDateTime(strExpiryDate).Date -
                                                                System.DateTime.Now.Date).TotalDays + " | ");
                                                isRecordValid = false;
                                            }

                                        }
                                        catch (Exception) { }
                                 
                                }
                                else
                                {
                                    sbError.Append("Please enter days for GTD (Good till days) order | ");
                                    isRecordValid = false;
                                }
                            }
                        }
                        #endregion

                    }
                    else
                    {
                        sbError.Append("Currently not allowed to place order in this segment | ");
                        isRecordValid = false;
                    }


                    // The scrip lookup runs for every record that reached this block, even one
                    // already marked invalid, because its decimal locator drives the decimal
                    // checks below. On status "0" the '$' fields are split, and field 10 is the
                    // decimal locator. strRespData stays null when the lookup fails.
                    strResponse = CreateSymbolLookUpRequest(strNormalMktSegID, strMappedMktSegmentID, objUser);
                    strSuccessError = strResponse.Split(chPipeDelimeter);

                    if (strSuccessError[0] == 0.ToString())
                    {
                        strRespData = strSuccessError[1].ToString().Split(chRecordDelimeter);
                        strDecimalLocator = strRespData[10];
                    }

                    #region decimal  validation

                    // With no '.', a price may have at most 5 characters on Constants.MSE and
                    // C_S_NSE_CDSSEGMENT, or when strExchange is BSECDS, and at most 7 otherwise.
                    // For example, "123456" fails the 5-character rule but passes the 7-character
                    // one. A leading sign counts toward the length.
                    if (strPrice.Length > 0)
                    {
                        if (strPrice.IndexOf('.') == -1)
                        {
                            if ((strMktSegmentID == Constants.MSE) ||
                                (strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT) || strExchange == Constants.BSECDS)
                            {
                                if (strPrice.Length > 5)
                                {
                                    sbError.Append("Price can be max 5 character long | ");
                                    isRecordValid = false;
                                }
                            }
                            else
                            {
                                if (strPrice.Length > 7)
                                {
                                    sbError.Append("Price can be max 7 character long | ");
                                    isRecordValid = false;
                                }
                            }
                        }
                        else
                        {
                            // With a '.', the integer part and the fraction are limited
                            // separately. Currency-style instruments allow 5 and 4 digits. MSE
                            // index and stock instruments allow 5 digits and locator length minus
                            // one decimals. Everything else allows 7 and 2, so "12.345" reports
                            // the two-decimal message.
                            if ((strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT) || strMktSegmentID == Constants.BSECDS ||
                                (strMktSegmentID == Constants.MSE &&
                                 (strInstrument == Constants.FUTURE_TEXT_CURRENCY || strInstrument == Constants.CURRENCY_TEXT ||
                                  strInstrument == Constants.FUTURE_INTEREST_RATE || strInstrument == Constants.OPTION_TEXT_CURRENCY
                                  || strInstrument == Constants.FUTURE_INTEREST_RATE_FUTURE)))
                            {
                                if (strPrice.Split('.')[0].Length > 5)
                                {
                                    sbError.Append("Price can be max 5 characters long | ");
                                    isRecordValid = false;
                                }

                                if (strPrice.Split('.')[1].Length > 4)
                                {
                                    sbError.Append("Please enter price with four decimal digits | ");
                                    isRecordValid = false;
                                }
                            }
                            else if (strMktSegmentID == Constants.MSE &&
                                     (strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK ||
                                      strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX))
                            {
                                if (strPrice.Split('.')[0].Length > 5)
                                {
                                    sbError.Append("Price can be max 5 characters long | ");
                                    isRecordValid = false;
                                }
                                if (strDecimalLocator != "" && strDecimalLocator != "0")
                                {
                                    if (strPrice.Split('.')[1].Length > (strDecimalLocator.Length - 1))
                                    {
                                        string LengthDicimal = "Please enter price with " + Convert.ToString(strDecimalLocator.Length - 1) + " decimal digits | ";
                                        sbError.Append(LengthDicimal);
                                        isRecordValid = false;
                                    }
                                }
                            }
                            else
                            {
                                if (strPrice.Split('.')[0].Length > 7)
                                {
                                    sbError.Append("Price can be max 7 characters long | ");
                                    isRecordValid = false;
                                }

                                if (strPrice.Split('.')[1].Length > 2)
                                {
                                    sbError.Append("Please enter price with two decimal digits | ");
                                    isRecordValid = false;
                                }
                            }
                        }
                        // Market order types must carry price 0. On negative-value exchanges,
                        // outside bracket and margin-plus products, the message asks for an empty
                        // price instead, matching how the success row shows such prices.
                        if (strOrderType == "RL MKT" || strOrderType == "SL MKT")
                        {
                            if (Convert.ToDouble(strPrice) != 0)
                            {
                                if(CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMappedMktSegmentID.ToString())) && strProduct!=Constants.BRACKET_ORDER_TEXT.ToUpper() && strProduct != Constants.C_S_PRODUCTTYPE_MP_TEXT.ToUpper())
                                {
                                    sbError.Append("Price should be empty for market order type | ");
                                }
                                else
                                    sbError.Append("Price should be 0 for market order type | ");

                                isRecordValid = false;
                            }
                        }
                    }


                    // The trigger price follows the same length and decimal rules as the price,
                    // per segment and instrument.
                    if (strTriggerPrice.Length > 0)
                    {
                        if (strTriggerPrice.IndexOf('.') == -1)
                        {
                            if ((strMktSegmentID == Constants.MSE) || strExchange == Constants.BSECDS ||
                                (strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT))
                            {
                                if (strTriggerPrice.Length > 5)
                                {
                                    sbError.Append("Trigger Price can be max 5 character long | ");
                                    isRecordValid = false;
                                }
                            }
                            else
                            {
                                if (strTriggerPrice.Length > 7)
                                {
                                    sbError.Append("Trigger Price can be max 7 character long | ");
                                    isRecordValid = false;
                                }
                            }
                        }
                        else
                        {
                            if ((strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT || strMktSegmentID == Constants.BSECDS) ||
                                (strMktSegmentID == Constants.MSE &&
                                 (strInstrument == Constants.FUTURE_TEXT_CURRENCY || strInstrument == Constants.CURRENCY_TEXT ||
                                  strInstrument == Constants.FUTURE_INTEREST_RATE || strInstrument == Constants.OPTION_TEXT_CURRENCY
                                  || strInstrument == Constants.FUTURE_INTEREST_RATE_FUTURE)))
                            {
                                if (strTriggerPrice.Split('.')[0].Length > 5)
                                {
                                    sbError.Append("Trigger Price can be max 5 characters long | ");
                                    isRecordValid = false;
                                }

                                if (strTriggerPrice.Split('.')[1].Length > 4)
                                {
                                    sbError.Append("Please enter trigger price with four decimal digits | ");
                                    isRecordValid = false;
                                }

                            }
                            else if (strMktSegmentID == Constants.MSE &&
                                     (strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK ||
                                      strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX))
                            {
                                if (strTriggerPrice.Split('.')[0].Length > 5)
                                {
                                    sbError.Append("Trigger Price can be max 5 characters long | ");
                                    isRecordValid = false;
                                }
                                if (strDecimalLocator != "" && strDecimalLocator != "0")
                                {
                                    if (strTriggerPrice.Split('.')[1].Length > (strDecimalLocator.Length - 1))
                                    {
                                        string LengthDicimal = "Please enter trigger price with " + Convert.ToString(strDecimalLocator.Length - 1) + " decimal digits | ";
                                        sbError.Append(LengthDicimal);
                                        isRecordValid = false;
                                    }
                                }

                            }
                            else
                            {
                                if (strTriggerPrice.Split('.')[0].Length > 7)
                                {
                                    sbError.Append("Trigger Price can be max 7 characters long | ");
                                    isRecordValid = false;
                                }

                                if (strTriggerPrice.Split('.')[1].Length > 2)
                                {
                                    sbError.Append("Please enter trigger price with two decimal digits | ");
                                    isRecordValid = false;
                                }
                            }
                        }
                    }

                    #region Strike Price


                    // Strike decimals are limited only for the four MSE index and stock
                    // instruments, to the locator length minus one. Other strikes are checked only
                    // by IsPrice earlier.
                    if (strStrikePrice.Length > 0)
                    {
                        if (strStrikePrice.IndexOf('.') != -1)
                        {

                            if ((strMktSegmentID == Constants.MSE) && (strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK
                                   || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX))
                            {
                                if (strDecimalLocator != "" && strDecimalLocator != "0")
                                {
                                    if (strStrikePrice.Split('.')[1].Length > (strDecimalLocator.Length - 1))
                                    {
                                        string LengthDicimal = "Please enter Strike price with " + Convert.ToString(strDecimalLocator.Length - 1) + " decimal digits | ";
                                        sbError.Append(LengthDicimal);
                                        isRecordValid = false;
                                    }
                                }

                            }
                        }

                    }

                    #endregion

                    #endregion
                    // The disclosed-quantity rules run only when nothing has failed so far, so
                    // their Convert.ToInt32 calls see quantities that passed the earlier numeric
                    // checks.
                    if (isRecordValid)
                    {
                        #region Disclosed quantity and Market protection % check

                        if (strDisclosedQty.Length > 0)
                        {
                            #region Nsel check for disclosed qty Whith Fill or Kill

                            if (strMktSegmentID == Constants.C_S_NSE_NSELSEGMENT && (strValidity == "FillOrKill" || strValidity == "FILLORKILL"))
                            {
                                sbError.Append("Disclosed Quantity not allowed for FillOrKill orders | ");
                                isRecordValid = false;
                            }

                            #endregion
                            // Disclosed may not exceed total. The exchanges listed here get the
                            // LOT wording and the rest get the quantity wording.
                            if (strTotalQty.Length > 0)
                            {
                                if (Convert.ToInt32(strDisclosedQty) > Convert.ToInt32(strTotalQty))
                                {
                                    if ((strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT) || (strMktSegmentID == Constants.BFX) || strMktSegmentID == Constants.DGCX || (strMktSegmentID == Constants.UCX) || (strMktSegmentID == Constants.C_INSTRUMENTTYPE_NSECOMM) ||
                                         (strMktSegmentID == Constants.MCX_TEXT)
                                         || (strMktSegmentID == Constants.C_S_NSE_NSELSEGMENT)
                                         || (strMktSegmentID == "BSECOMM")
                                         || (strMktSegmentID == Constants.MSE) || strExchange == Constants.BSECDS)
                                    {
                                        sbError.Append("Disclosed LOT cannot be greater than Total LOT | ");
                                        isRecordValid = false;
                                    }
                                    else
                                    {
                                        sbError.Append("Disclosed Quantity cannot be greater than Total Quantity | ");
                                        isRecordValid = false;
                                    }
                                }
                            }

                            // For derivatives on C_S_NSE_EXCHANGE, disclosed must equal total, so
                            // total 50 with disclosed 25 fails. Stop-loss equity orders there may
                            // not disclose at all.
                            if (strMktSegmentID == Constants.C_S_NSE_EXCHANGE)
                            {
                                if ((strInstrument == Constants.C_INSTRUMENTTYPE_FUTIDX) || (strInstrument == Constants.C_INSTRUMENTTYPE_FUTIVX) ||
                                    (strInstrument == Constants.C_INSTRUMENTTYPE_FUTSTK) || (strInstrument == Constants.C_INSTRUMENTTYPE_OPTIDX) ||
                                    (strInstrument == Constants.C_INSTRUMENTTYPE_OPTSTK))
                                {
                                    if (Convert.ToInt32(strDisclosedQty) != Convert.ToInt32(strTotalQty))
                                    {
                                        sbError.Append("Disclosed quantity should be 100% of quantity | ");
                                        isRecordValid = false;
                                    }
                                }
                                if (strInstrument == Constants.C_S_ORDERTYPE_EQUITIES && (strOrderType == "SL" || strOrderType == "SL MKT"))
                                {
                                    sbError.Append("Disclosed quantity not allowed for NSE stop loss order| ");
                                    isRecordValid = false;
                                }
                            }
                            // Equities on MSE must disclose at least MCXSXEQ_DQPerc percent: with
                            // 10 percent of 150 the minimum is 15, so disclosed 10 fails. Other
                            // equities need at least a tenth by integer division, so total 25
                            // requires 2. A disclosed value of 0 skips these minimums.
                            if (strTotalQty.Length > 0)
                            {
                                if (strInstrument == Constants.C_S_ORDERTYPE_EQUITIES || strInstrument == "EQUITY")
                                {
                                    if (strMktSegmentID == Constants.MSE)
                                    {
                                        if (Convert.ToInt32(strDisclosedQty) != 0)
                                        {
                                            double DiscPer = (double)(Convert.ToDouble(objUser.MCXSXEQ_DQPerc) / 100);
                                            if (Convert.ToDouble(strTotalQty) * DiscPer >
                                                Convert.ToDouble(strDisclosedQty))
                                            {
                                                sbError.Append("Please enter valid disclosed quantity. The disclosed quantity cannot be less than " + objUser.MCXSXEQ_DQPerc + "% of quantity");
                                                isRecordValid = false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (Convert.ToInt32(strDisclosedQty) != 0)
                                        {
                                            if ((Convert.ToInt32(strTotalQty) / 10) >
                                                Convert.ToInt32(strDisclosedQty))
                                            {
                                                sbError.Append("Please enter valid disclosed quantity. The disclosed quantity cannot be less than 10% of quantity | ");
                                                isRecordValid = false;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For non-equity instruments, the first group of segments
                                    // needs a tenth, so total 25 needs 2. C_S_COM_MCXSEGMENT,
                                    // C_STR_BSE_COMMOSEGMENT and the four MSE currency instruments
                                    // listed need a quarter, so total 10 needs 2. MSE index and
                                    // stock instruments use the user's MCXSXFAO_DQPerc. Both
                                    // ratios use integer division.
                                    if ((strMktSegmentID == Constants.C_S_COM_NCDEXSEGMENT) || (strMktSegmentID == Constants.C_S_NSE_NSELSEGMENT) || (strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT||strExchange == Constants.BSECDS))
                                    {
                                        if (Convert.ToInt32(strDisclosedQty) != 0)
                                        {
                                            if ((Convert.ToInt32(strTotalQty) / 10) > Convert.ToInt32(strDisclosedQty))
                                            {
                                                if ((strMktSegmentID == Constants.C_S_COM_NCDEXSEGMENT))
                                                {
                                                    sbError.Append("Please enter valid disclosed quantity. The disclosed quantity cannot be less than 10% of quantity | ");
                                                    isRecordValid = false;
                                                }
                                                else
                                                {
                                                    sbError.Append("Please enter valid disclosed lot. The disclosed lot cannot be less than 10% of lot | ");
                                                    isRecordValid = false;
                                                }
                                            }
                                        }
                                    }
                                    else if ((strMktSegmentID == Constants.C_S_COM_MCXSEGMENT) || (strMktSegmentID == Constants.C_STR_BSE_COMMOSEGMENT)
                                             || (strMktSegmentID == Constants.MSE &&
                                                 (strInstrument == Constants.FUTURE_TEXT_CURRENCY || strInstrument == Constants.CURRENCY_TEXT ||
                                                  strInstrument == Constants.FUTURE_INTEREST_RATE || strInstrument == Constants.OPTION_TEXT_CURRENCY))
                                    )
                                    {
                                        if (Convert.ToInt32(strDisclosedQty) != 0)
                                        {
                                            if ((Convert.ToInt32(strTotalQty) / 4) > Convert.ToInt32(strDisclosedQty))
                                            {
                                                sbError.Append("Please enter valid disclosed lot. The disclosed lot cannot be less than 25% of lot | ");
                                                isRecordValid = false;
                                            }
                                        }
                                    }
                                    #region DQ % Check as per CAH5

                                    else if (strMktSegmentID == Constants.MSE &&
                                             (strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK
                                             || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX))
                                    {
                                        if (Convert.ToInt32(strDisclosedQty) != 0)
                                        {
                                            double DiscPer = (double)(objUser.MCXSXFAO_DQPerc / 100);
                                            if ((Convert.ToDouble(strTotalQty) * DiscPer) > Convert.ToInt32(strDisclosedQty))
                                            {
                                                sbError.Append("Please enter valid disclosed quantity. The disclosed quantity cannot be less than " + objUser.MCXSXFAO_DQPerc + "% of quantity");
                                                isRecordValid = false;
                                            }
                                        }
                                    }
                                    #endregion
                                }
                            }


                        }
                        #endregion
                    }

                    // On C_S_NSE_EXCHANGE, series C_S_NSE_EQSERIES_SM must use order type CA with
                    // IOC validity and no trigger or disclosed quantity, and any other series may
                    // not use CA. These checks run even when an earlier rule failed.
                    if (strMktSegmentID == Constants.C_S_NSE_EXCHANGE)
                    {
                        if ((strSeries.Length > 0) && (strSeries == Constants.C_S_NSE_EQSERIES_SM))
                        {
                            if (strOrderType.Length == 0)
                            {
                                sbError.Append("Order Type not provided for call auction scrip | ");
                                isRecordValid = false;
                            }
                            else
                            {
                                if (strOrderType != "CA")
                                {
                                    sbError.Append("Invalid Order Type | ");
                                    isRecordValid = false;
                                }
                            }
                            if (strValidity.Length == 0)
                            {
                                sbError.Append("Validity not provided for call auction scrip | ");
                                isRecordValid = false;
                            }
                            else
                            {
                                if (strValidity != "IOC")
                                {
                                    sbError.Append("Invalid Validity provided. Only IOC supported | ");
                                    isRecordValid = false;
                                }
                            }
                            if (strTriggerPrice.Length > 0)
                            {
                                sbError.Append("Trigger Price not allowed for call auction scrip | ");
                                isRecordValid = false;
                            }
                            if (strDisclosedQty.Length > 0)
                            {
                                sbError.Append("Disclosed quantity not allowed for call auction scrip | ");
                                isRecordValid = false;
                            }
                        }
                        else
                        {
                            if (strOrderType == "CA")
                            {
                                sbError.Append("Invalid Order Type | ");
                                isRecordValid = false;
                            }
                        }

                    }

                    // Stop-loss orders may not disclose any quantity on C_S_NSECDS_SEGMENT. On
                    // C_S_BSECDS_SEGMENT, only a value other than "0" is refused.
                    if (strMktSegmentID == Constants.C_S_NSECDS_SEGMENT)
                    {
                        if (strOrderType == "SL" || strOrderType == "SL MKT")
                        {
                            if (strDisclosedQty.Length > 0)
                            {
                                sbError.Append("Disclosed quantity not allowed for StopLoss Orders in NSECDS| ");
                                isRecordValid = false;
                            }
                        }
                    }
                    if (strMktSegmentID == Constants.C_S_BSECDS_SEGMENT)
                    {
                        if (strOrderType == "SL" || strOrderType == "SL MKT")
                        {
                            if (strDisclosedQty.Length > 0 && strDisclosedQty!="0")
                            {
                                sbError.Append("Disclosed quantity not allowed for StopLoss Orders in BSECDX| ");
                                isRecordValid = false;
                            }
                        }
                    }

                    // Records with exchange text "NSE-OTS" may only buy.
                    if (strMktSegmentID == "NSE-OTS")
                    {
                        if (strBuySell.Trim().ToUpper() == "SELL")
                        {
                            sbError.Append("Invalid Order side provided| ");
                            isRecordValid = false;
                        }
                    }

                    // For "NSE-OTS", an empty price means 0 and series IS refuses price 0. A user
                    // who is neither C_S_ODIN_TRADING nor has an NSEEQParticipantID may not send
                    // OFS margin. Users who are either of those may not use series RS.
                    if (strMktSegmentID == "NSE-OTS")
                    {
                        if (strPrice.Length == 0)
                            strPrice = "0";
                        if ((strSeries == "IS") && Convert.ToDouble(strPrice) == 0)
                        {
                            sbError.Append("Market order not allowed for IS series| ");
                            isRecordValid = false;
                        }
                        if (objUser.OdinCategory != Constants.C_S_ODIN_TRADING && objUser.NSEEQParticipantID.Length == 0)
                        {
                            if (strOFSMargin.Length > 0)
                            {
                                sbError.Append("OFS Margin not allowed for this user| ");
                                isRecordValid = false;
                            }
                        }
                        else if (objUser.OdinCategory == Constants.C_S_ODIN_TRADING || objUser.NSEEQParticipantID.Length > 0)
                        {
                            if (strSeries == "RS")
                            {
                                sbError.Append("RS series not allowed for this client| ");
                                isRecordValid = false;
                            }
                        }
                        DataTable dtSeriesWistNameSpace;
                        dtSeriesWistNameSpace = new DataTable();
                        // The cut-off parameters are fetched with the token from lookup field 7,
                        // so this line needs the lookup to have returned status 0. Otherwise
                        // strRespData is null and the record ends in the outer catch. Missing
                        // parameters leave floor, cap and set price at 0 and isCutOffAllowed at
                        // -1.
                        dtSeriesWistNameSpace = CommonMethods.GetOTSCutOffParams(objUser.UserInfo.OMConString, CommonMethods.GetMarketSegmentID("NSE-OTS", Constants.C_S_INSTRUMENTTYPE_EQUITIES), Convert.ToString(strRespData[7]));
                        double floorPrice = 0, capPrice = 0, setPrice = 0;
                        int isCutOffAllowed = -1;
                        if (dtSeriesWistNameSpace != null && dtSeriesWistNameSpace.Rows.Count > 0)
                        {
                            floorPrice = Convert.ToDouble(dtSeriesWistNameSpace.Rows[0]["FloorPrice"]);
                            capPrice = Convert.ToDouble(dtSeriesWistNameSpace.Rows[0]["CapPrice"]);
                            setPrice = Convert.ToDouble(dtSeriesWistNameSpace.Rows[0]["SetPrice"]);
                            isCutOffAllowed = Convert.ToInt32(dtSeriesWistNameSpace.Rows[0]["IsCutOffAllowed"]);
                        }
                        // Price 0 is refused only when the parameters say cut-off is not allowed
                        // (0). The -1 left by missing parameters lets it through.
                        if (Convert.ToDouble(strPrice) == 0 && isCutOffAllowed == 0)
                        {
                            sbError.Append("Market order allowed only for cut off. Price cannot be 0| ");
                            isRecordValid = false;
                        }
                        double TradingPrice = Convert.ToDouble(strPrice);
                        // Band check on a non-zero price. With floor 100 and cap 120, a price of
                        // 125 reports "between 100.00 and 120.00". A zero floor or zero cap drops
                        // that side of the band, and both at zero disable it. Both sides are
                        // multiplied by 100, which leaves the comparison unchanged.
                        if (isRecordValid)
                        {
                            if (Convert.ToDouble(strPrice) != 0)
                            {
                                if (Convert.ToDouble(capPrice * 100) != 0 &&
                                    Convert.ToDouble(floorPrice * 100) != 0)
                                {
                                    if (Convert.ToDouble(TradingPrice * 100) <
                                        Convert.ToDouble(floorPrice * 100) ||
                                        Convert.ToDouble(TradingPrice * 100) >
                                        Convert.ToDouble(capPrice * 100))
                                    {
                                        sbError.Append("Kindly enter price between " +
                                                       Convert.ToDouble(floorPrice).ToString("F2") + " and " +
                                                       Convert.ToDouble(capPrice).ToString("F2"));
                                        isRecordValid = false;
                                    }
                                }
                                if (Convert.ToDouble(capPrice * 100) == 0 &&
                                    Convert.ToDouble(floorPrice * 100) != 0)
                                {
                                    if (Convert.ToDouble(TradingPrice * 100) < Convert.ToDouble(floorPrice * 100))
                                    {
                                        sbError.Append("Kindly enter price above " + Convert.ToDouble(floorPrice).ToString("F2"));
                                        isRecordValid = false;
                                    }
                                }
                                if (Convert.ToDouble(capPrice * 100) != 0 &&
                                    Convert.ToDouble(floorPrice * 100) == 0)
                                {
                                    if (Convert.ToDouble(TradingPrice * 100) > Convert.ToDouble(capPrice * 100))
                                    {
                                        sbError.Append("Kindly enter price below " + Convert.ToDouble(capPrice).ToString("F2"));
                                        isRecordValid = false;
                                    }
                                }

                            }

                        }
                    }
                }

                // Only a record with no collected errors is normalised and submitted. Otherwise it
                // goes to dtError with all its messages.
                if (isRecordValid)
                {
                    OrderEntry objOrderEntry = new OrderEntry();

                    #region ExpiryDate
                    if (strExpiryDate.Length > 0)
                    {
                        // Hyphens are removed from the expiry, so the order string and the result
                        // row carry it without separators.
                        strExpiryDate = strExpiryDate.ToUpper().Replace("-", "");
                    }
                    #endregion
                    #region For decimal

                    // Prices are reformatted with the same segment rules as in SetOrderParameters.
                    // One difference: an MSE index or stock price with an empty or "0" locator is
                    // left as entered rather than forced to two places.
                    if (strPrice.Length == 0)
                        strPrice = "0";

                    if ((strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT) || strMktSegmentID == Constants.BSECDS ||
                        (strMktSegmentID == Constants.MSE &&
                         (strInstrument == Constants.FUTURE_TEXT_CURRENCY || strInstrument == Constants.CURRENCY_TEXT ||
                          strInstrument == Constants.FUTURE_INTEREST_RATE || strInstrument == Constants.OPTION_TEXT_CURRENCY
                          || strInstrument == Constants.FUTURE_INTEREST_RATE_FUTURE)))
                        strPrice = Convert.ToDouble(strPrice).ToString("F4");
                    else if (strMktSegmentID == Constants.MSE &&
                             (strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK ||
                              strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX))
                    {
                        if (strDecimalLocator != "" && strDecimalLocator != "0")
                        {
                            string tempPriceFormat = "0.";
                            tempPriceFormat += strDecimalLocator.Substring(1);
                            strPrice = Convert.ToDouble(strPrice).ToString(tempPriceFormat);
                        }
                    }
                    else
                        strPrice = Convert.ToDouble(strPrice).ToString("F2");


                    if (strTriggerPrice.Length > 0)
                    {
                        if ((strMktSegmentID == Constants.C_S_NSE_CDSSEGMENT) || strMktSegmentID == Constants.BSECDS ||
                            (strMktSegmentID == Constants.MSE &&
                             (strInstrument == Constants.FUTURE_TEXT_CURRENCY || strInstrument == Constants.CURRENCY_TEXT ||
                              strInstrument == Constants.FUTURE_INTEREST_RATE || strInstrument == Constants.OPTION_TEXT_CURRENCY
                              || strInstrument == Constants.FUTURE_INTEREST_RATE_FUTURE)
                            ))
                            strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString("F4");

                        else if (strMktSegmentID == Constants.MSE &&
                                 (strInstrument == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK ||
                                  strInstrument == Constants.C_INSTRUMENTTYPE_MSEIDX || strInstrument == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX))
                        {
                            if (strDecimalLocator != "" && strDecimalLocator != "0")
                            {
                                string tempPriceFormat = "0.";
                                tempPriceFormat += strDecimalLocator.Substring(1);
                                strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString(tempPriceFormat);
                            }
                        }
                        else
                            strTriggerPrice = Convert.ToDouble(strTriggerPrice).ToString("F2");
                    }
                    #endregion

                    #region Submit the order
                    // Submission needs the lookup to have succeeded. Its token, market lot, price
                    // tick and scrip instrument are copied into the fields that formOrderString
                    // and the success row read.
                    if (strSuccessError[0] == 0.ToString())
                    {
                        if (strRespData != null)
                        {
                            strToken = strRespData[7];
                            strMarketLot = strRespData[8];
                            strPriceTick = strRespData[9];
                            strScripInstrument = strRespData[11];
                        }
                        // formOrderString gets an empty Hashtable, so MARKETSTATUS and
                        // CLIENTORDERNO go out empty. The response is a status and a message
                        // separated by '|', with "0" meaning accepted.
                        strResponse = objOrderEntry.SubmitOrder(formOrderString(objUser, "BLKOE", new Hashtable()), objUser);
                        string[] strOrderRes = strResponse.Split(chPipeDelimeter);

                        if (strOrderRes[0] == 0.ToString())
                        {
                            drSuccessRow = dtSuccess.NewRow();
                            drSuccessRow["MarketSegment"] = strMktSegmentID;
                            drSuccessRow["InstrumentName"] = strInstrument;
                            drSuccessRow["Symbol"] = strSymbol;
                            drSuccessRow["Series"] = strSeries;
                            drSuccessRow["ExpiryDate"] = strExpiryDate;
                            drSuccessRow["StrikePrice"] = strStrikePrice;
                            drSuccessRow["OptionType"] = strOptionType;
                            drSuccessRow["ProductType"] = strProduct;
                            drSuccessRow["BuySell"] = strBuySell;
                            drSuccessRow["OrderType"] = strOrderType;
                            drSuccessRow["TotalQuantity"] = strTotalQty;
                            // On negative-value exchanges, market-order prices are shown empty
                            // rather than as the formatted zero, except for bracket and
                            // margin-plus products.
                            if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMappedMktSegmentID.ToString())) && strProduct != Constants.BRACKET_ORDER_TEXT.ToUpper() && strProduct != Constants.C_S_PRODUCTTYPE_MP_TEXT.ToUpper() && (strOrderType == "RL MKT" || strOrderType == "SL MKT"))
                            {
                                drSuccessRow["Price"] = "";
                            }
                            else
                                drSuccessRow["Price"] = strPrice;

                            drSuccessRow["DisclosedQuantity"] = strDisclosedQty;
                            drSuccessRow["TriggerPrice"] = strTriggerPrice;
                            drSuccessRow["Validity"] = strValidity;
                            drSuccessRow["Days"] = strDays;
                            drSuccessRow["Token"] = strToken;
                            drSuccessRow["DecimalLocator"] = strDecimalLocator;
                            drSuccessRow["MarketLot"] = strMarketLot;
                            drSuccessRow["PriceTick"] = strPriceTick;
                            drSuccessRow["OFSMargin"] = strOFSMargin;
                            drSuccessRow["ProtPer"] = strProtPerc;
                            drSuccessRow["ScripInstrument"] = strScripInstrument;
                            dtSuccess.Rows.Add(drSuccessRow);
                        }
                        else
                        {
                            drErrorRow = dtError.NewRow();
                            drErrorRow["MarketSegment"] = strMktSegmentID;
                            drErrorRow["InstrumentName"] = strInstrument;
                            drErrorRow["Symbol"] = strSymbol;
                            drErrorRow["Series"] = strSeries;
                            drErrorRow["ExpiryDate"] = strExpiryDate;
                            drErrorRow["StrikePrice"] = strStrikePrice;
                            drErrorRow["OptionType"] = strOptionType;
                            drErrorRow["ProductType"] = strProduct;
                            drErrorRow["BuySell"] = strBuySell;
                            drErrorRow["OrderType"] = strOrderType;
                            drErrorRow["TotalQuantity"] = strTotalQty;
                            drErrorRow["Price"] = strPrice;
                            drErrorRow["DisclosedQuantity"] = strDisclosedQty;
                            drErrorRow["TriggerPrice"] = strTriggerPrice;
                            drErrorRow["Validity"] = strValidity;
                            drErrorRow["Days"] = strDays;
                            drErrorRow["OFSMargin"] = strOFSMargin;
                            // Substring(1) removes only the one-character status, so the message
                            // keeps its leading '|': "1|Rejected" becomes "|Rejected".
                            drErrorRow["ErrorMessage"] = strResponse.Substring(1);
                            drErrorRow["ProtPer"] = strProtPerc;
                            dtError.Rows.Add(drErrorRow);

                        }
                    }
                    else
                    {
                        // Lookup failure. The record is reported with the lookup message, such as
                        // "No records found" or "Unable to fetch scrip details".
                        drErrorRow = dtError.NewRow();
                        drErrorRow["MarketSegment"] = strMktSegmentID;
                        drErrorRow["InstrumentName"] = strInstrument;
                        drErrorRow["Symbol"] = strSymbol;
                        drErrorRow["Series"] = strSeries;
                        drErrorRow["ExpiryDate"] = strExpiryDate;
                        drErrorRow["StrikePrice"] = strStrikePrice;
                        drErrorRow["OptionType"] = strOptionType;
                        drErrorRow["ProductType"] = strProduct;
                        drErrorRow["BuySell"] = strBuySell;
                        drErrorRow["OrderType"] = strOrderType;
                        drErrorRow["TotalQuantity"] = strTotalQty;
                        drErrorRow["Price"] = strPrice;
                        drErrorRow["DisclosedQuantity"] = strDisclosedQty;
                        drErrorRow["TriggerPrice"] = strTriggerPrice;
                        drErrorRow["Validity"] = strValidity;
                        drErrorRow["Days"] = strDays;
                        drErrorRow["OFSMargin"] = strOFSMargin;

                        drErrorRow["ErrorMessage"] = strSuccessError[1];
                        drErrorRow["ProtPer"] = strProtPerc;
                        dtError.Rows.Add(drErrorRow);
                    }


                    #endregion
                }
                else
                {
                    // Failed validation. The collected messages, each ending in a '|' separator,
                    // become ErrorMessage.
                    drErrorRow = dtError.NewRow();
                    drErrorRow["MarketSegment"] = strMktSegmentID;
                    drErrorRow["InstrumentName"] = strInstrument;
                    drErrorRow["Symbol"] = strSymbol;
                    drErrorRow["Series"] = strSeries;
                    drErrorRow["ExpiryDate"] = strExpiryDate;
                    drErrorRow["StrikePrice"] = strStrikePrice;
                    drErrorRow["OptionType"] = strOptionType;
                    drErrorRow["ProductType"] = strProduct;
                    drErrorRow["BuySell"] = strBuySell;
                    drErrorRow["OrderType"] = strOrderType;
                    drErrorRow["TotalQuantity"] = strTotalQty;
                    drErrorRow["Price"] = strPrice;
                    drErrorRow["DisclosedQuantity"] = strDisclosedQty;
                    drErrorRow["TriggerPrice"] = strTriggerPrice;
                    drErrorRow["Validity"] = strValidity;
                    drErrorRow["Days"] = strDays;
                    drErrorRow["OFSMargin"] = strOFSMargin;
                    drErrorRow["ErrorMessage"] = sbError.ToString();
                    drErrorRow["ProtPer"] = strProtPerc;
                    dtError.Rows.Add(drErrorRow);
                }

            }

            catch (Exception ex)
            {
                // Any exception while validating, including failed conversions, is logged and
                // reported as one error row built from whatever the fields held at that moment.
                ErrorLog.WriteLog("BulkOrderEntry.cs", "ValidateBulkOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                DataRow drExRow = dtError.NewRow();
                drExRow["MarketSegment"] = strMktSegmentID;
                drExRow["InstrumentName"] = strInstrument;
                drExRow["Symbol"] = strSymbol;
                drExRow["Series"] = strSeries;
                drExRow["ExpiryDate"] = strExpiryDate;
                drExRow["StrikePrice"] = strStrikePrice;
                drExRow["OptionType"] = strOptionType;
                drExRow["ProductType"] = strProduct;
                drExRow["BuySell"] = strBuySell;
                drExRow["OrderType"] = strOrderType;
                drExRow["TotalQuantity"] = strTotalQty;
                drExRow["Price"] = strPrice;
                drExRow["DisclosedQuantity"] = strDisclosedQty;
                drExRow["TriggerPrice"] = strTriggerPrice;
                drExRow["Validity"] = strValidity;
                drExRow["Days"] = strDays;
                drExRow["OFSMargin"] = strOFSMargin;
                drExRow["ErrorMessage"] = "Unable to validate record | ";
                drExRow["ProtPer"] = strProtPerc;
                dtError.Rows.Add(drExRow);
                return false;
            }
            return true;
        }
        #endregion
        #region submit


        /// <summary>
        /// Looks up the current record's scrip with Scrip.GetScripFromCacheForBLKOrder using the
        /// instance fields and returns a "status|message" string. A match gives "0|" followed by
        /// twelve '$'-separated fields from the first result, in the order of the inline comment.
        /// No match or an exception gives "1|" with a message. It also sets strSPOS, which
        /// formOrderString reads.
        /// </summary>
        private string CreateSymbolLookUpRequest(string strNormalMktSegID, string strMappedMktSegID, User objUser)
        {
            Collection<Scrip> objScripCol = null;
            string strMessage = string.Empty;
            string strTemp = string.Empty;
            int intStatusFlag = 0;
            string valParams = string.Empty;

            try
            {
                string strInstName = string.Empty;
                string strExch = string.Empty;
                string strInst = string.Empty;
                string strScr = string.Empty;
                string strSer = string.Empty;
                string strExp = string.Empty;
                string strStr = string.Empty;
                string strOpt = string.Empty;
                // strToken and strScripInstrument here are locals that hide the fields.
                // ValidateDetails copies those values out of the returned string instead.
                string strToken = string.Empty;
                string strMktLot = string.Empty;
                string strTick = string.Empty;
                string strdecLocator = string.Empty;
                string strScripInstrument = string.Empty;

                // For equities on C_S_NSE_EXCHANGE or C_S_BSE_EXCHANGE, the lookup uses an empty
                // instrument name.
                strInstName = ReturnInstrumentName(strMktSegmentID, strInstrument);

                double price;
                Scrip objScrip = new Scrip();
                objScrip.ExchangeName = strMktSegmentID;
                objScrip.InstrumentName = strInstName;
                objScrip.Symbol = strSymbol;
                objScrip.Series = strSeries;
                objScrip.ExpiryDate = strExpiryDate;

                // The strike is scaled according to mapped segment and instrument. Mapped 1024
                // currency options and mapped 32768 OPTBAS are multiplied by 10000, so 72.5
                // becomes 725000. Mapped 2048 and 268435456 are multiplied by 10000000. Mapped
                // 4096 index and stock instruments keep the value, and all others are multiplied
                // by 100, so 1500 becomes 150000.
                if (strStrikePrice != string.Empty)
                {
                    if (strMappedMktSegID == 1024.ToString() && strInstName == Constants.OPTION_TEXT_CURRENCY)
                        price = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 10000);
                    else if (strMappedMktSegID == 2048.ToString() || strMappedMktSegID == 268435456.ToString())
                        price = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 10000000);
                    else if (strMappedMktSegID == 4096.ToString() &&
                            (strInstName == Constants.C_INSTRUMENTTYPE_MSEFUT_STOCK || strInstName == Constants.C_INSTRUMENTTYPE_MSEOPT_STOCK ||
                            strInstName == Constants.C_INSTRUMENTTYPE_MSEOPT_INDEX || strInstName == Constants.C_INSTRUMENTTYPE_MSEIDX))
                        price = Convert.ToDouble(Convert.ToDouble(strStrikePrice));
                    else if (strMappedMktSegID == 32768.ToString() && strInstName == Constants.C_INSTRUMENTTYPE_OPTBAS)
                        price = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 10000);
                    else
                        price = Convert.ToDouble(Convert.ToDouble(strStrikePrice) * 100);
                }
                else
                    price = 0;

                // A zero result, including no strike at all, is sent as an empty strike. The
                // exception is negative-value exchanges for instrument names starting with OPT,
                // where "0" is kept. The test compares the text of the double with "0", so only an
                // exact zero counts.
                if (price.ToString() == "0")
                {
                    if (CommonMethods.IsNegativeValueExchange(Convert.ToInt32(strMappedMktSegmentID.ToString())))
                    {
                        if (strInstName.StartsWith("OPT"))
                        {
                            objScrip.StrikePrice = price.ToString();
                        }
                        else
                        {
                            objScrip.StrikePrice = string.Empty;
                        }
                    }
                    else
                    {
                        objScrip.StrikePrice = string.Empty;
                    }
                }
                else
                    objScrip.StrikePrice = price.ToString();

                objScrip.OptionType = strOptionType;
                objScrip.MarketSegmentId = Convert.ToInt32(strNormalMktSegID);
                objScrip.MapMarketSegmentId = Convert.ToInt32(strMappedMktSegID);

                // When the cache returns several scrips, only the first is used.
                objScripCol = Scrip.GetScripFromCacheForBLKOrder(objScrip, objScrip.MapMarketSegmentId, objUser.UserInfo.OCProfileDBConString);
                if (objScripCol != null)
                {
                    if (objScripCol.Count > 0)
                    {
                        strExch = objScripCol[0].ExchangeName;
                        strInst = objScripCol[0].InstrumentName;
                        strScr = objScripCol[0].Symbol;
                        strSer = objScripCol[0].Series;
                        strExp = objScripCol[0].ExpiryDate;
                        strStr = objScripCol[0].StrikePrice;
                        strOpt = objScripCol[0].OptionType;

                        strToken = objScripCol[0].TokenNo.ToString();
                        strMktLot = objScripCol[0].MarketLot;
                        strTick = objScripCol[0].PriceTick;
                        strdecLocator = objScripCol[0].DecimalLocator;

                        if (objScripCol[0].SPOS == "12")
                            strSPOS = "1";
                        else
                            strSPOS = "0";

                        strScripInstrument = objScripCol[0].ScripInstrument.ToString();

                        //Exchange$Instrument$Symbol$Series$Expiry$StrikePrice$OptionType$token$MarketLot$PriceTick$decLocator$ScripInstrument
                        strMessage = strExch.Trim() + "$" + strInst.Trim() + "$" + strScr.Trim() +
                                     "$" + strSer.Trim() + "$" + strExp.Trim() +
                                     "$" + strStr.Trim() + "$" + strOpt.Trim() +
                                     "$" + strToken.Trim() + "$" + strMktLot.Trim() +
                                     "$" + strTick.Trim() + "$" + strdecLocator + "$" + strScripInstrument;

                        intStatusFlag = 0;
                    }
                    else
                    {
                        strMessage = "No records found";
                        intStatusFlag = 1;
                    }
                }
                else
                {
                    strMessage = "No records found";
                    intStatusFlag = 1;
                }
               
            }

            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "CreateSymbolLookUpRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strMessage = "Unable to fetch scrip details";
                intStatusFlag = 1;
            }

            // The status and message are joined with '|', giving for example "1|No records found".
            valParams = Convert.ToString(intStatusFlag) + "|" + strMessage;


            return valParams;
        }

        /// <summary>
        /// Maps the instrument to the name used for the scrip lookup. C_S_INSTRUMENTTYPE_EQUITIES
        /// on C_S_NSE_EXCHANGE or C_S_BSE_EXCHANGE becomes empty, and every other instrument is
        /// returned unchanged.
        /// </summary>
        private string ReturnInstrumentName(string strExchangeName, string strInstrumentName)
        {
            string strReturnInstName = string.Empty;
            try
            {
                if ((strExchangeName == Constants.C_S_NSE_EXCHANGE || strExchangeName == Constants.C_S_BSE_EXCHANGE) && strInstrumentName == Constants.C_S_INSTRUMENTTYPE_EQUITIES)
                    strReturnInstName = string.Empty;
                else
                    strReturnInstName = strInstrumentName;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "ReturnInstrumentName", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return strReturnInstName;
        }

        /// <summary>
        /// Builds the order string sent to OrderEntry.SubmitOrder from the current fields, as
        /// TAG=value| pairs in a fixed order that SetOrderParameters can parse back. Gateway order
        /// number, exchange order number, order time, AMO and protection percentage are sent empty.
        /// On success the string ends with '|'. On any exception it logs and returns an empty
        /// string.
        /// </summary>
        public string formOrderString(User objUser, string strMode, Hashtable htMarketStatus, int ClientOrdNo = -1)
        {
            string strOrderString = string.Empty;
            string strParticipantId = string.Empty;
            try
            {
                // A new builder per call, so a string never carries tags from a previous order.
                sbOrderString = new StringBuilder();

                #region Internal Fields (Default)
                addToOrderString("ORDERSIDE", strBuySell);
                addToOrderString("EXCHANGE", strMktSegmentID);
                addToOrderString("INSTRUMENT", strInstrument);
                addToOrderString("SYMBOL", strSymbol);
                addToOrderString("SERIES", strSeries);
                addToOrderString("EXPIRYDATE", strExpiryDate);
                addToOrderString("STRIKEPRICE", strStrikePrice);
                addToOrderString("OPTIONTYPE", strOptionType);
                addToOrderString("ORDERTYPE", strOrderType);
                addToOrderString("QUANTITY", strTotalQty);
                addToOrderString("PRICE", strPrice);
                addToOrderString("DISCLOSEDQTY", strDisclosedQty);
                addToOrderString("TRIGGERPRICE", strTriggerPrice);
                addToOrderString("PROTECTIONPERCENTAGE", "");
                addToOrderString("PRODUCTTYPE", strProduct);
                addToOrderString("VALIDITY", strValidity);
                addToOrderString("DAYS", strDays);
                addToOrderString("TOKEN", strToken);
                addToOrderString("DECIMALLOCATOR", strDecimalLocator);
                addToOrderString("MARKETLOT", strMarketLot);
                addToOrderString("PRICETICK", strPriceTick);

                addToOrderString("GWORDERNO", "");
                addToOrderString("EXCHANGEORDNO", "");

                addToOrderString("ORDERTIME", "");

                // The default of -1 means no client order number and gives an empty CLIENTORDERNO.
                // SubmitBulkOrder passes its running number.
                if (ClientOrdNo != -1)
                    addToOrderString("CLIENTORDERNO", ClientOrdNo.ToString());
                else
                    addToOrderString("CLIENTORDERNO", "");

                addToOrderString("AMOID", "");
                addToOrderString("987", "");

                // The market status table is keyed by the integer segment ID from
                // GetMarketSegmentID. When the table has entries but lacks that key, the lookup
                // gives null, ToString throws, and the catch returns an empty order string.
                if (htMarketStatus.Count > 0)
                    addToOrderString("MARKETSTATUS", htMarketStatus[Convert.ToInt32(CommonMethods.GetMarketSegmentID(strMktSegmentID, strInstrument))].ToString());
                else
                    addToOrderString("MARKETSTATUS", "");

                // A value equal to Constants.C_S_BSE_EXCHANGE is turned into a part-type code with
                // GetPartTypeValue before it is written. Any other participant value is written as
                // returned.
                strParticipantId = ReturnParticipantID(strMktSegmentID, strInstrument, objUser);

                if (strParticipantId == Constants.C_S_BSE_EXCHANGE)
                {
                    addToOrderString("PARTICIPANTID", GetPartTypeValue(strParticipantId));
                }
                else
                {
                    addToOrderString("PARTICIPANTID", strParticipantId);
                }

                addToOrderString("ISSOR", "");
                addToOrderString("DUALLUT", "");
                addToOrderString("SORID", "");
                addToOrderString("PAGENAME", strMode);


                // Tag 462 carries strSPOS from the most recent lookup on this instance. COL is
                // always "1".
                addToOrderString("462", strSPOS);
                addToOrderString("COL", "1");

                #endregion

                strOrderString = sbOrderString.ToString();
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "formOrderString", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strOrderString;
        }

        /// <summary>
        /// Appends one TAG=value| pair with the value unescaped. A value holding '|' or '=' would
        /// therefore split differently when SetOrderParameters parses the string.
        /// </summary>
        private void addToOrderString(string strTag, string strValue)
        {
            try
            {
                sbOrderString.Append(strTag).Append("=").Append(strValue).Append("|");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Chooses the participant value by exchange text. C_S_NSE_EXCHANGE gives
        /// NSEEQParticipantID for C_S_INSTRUMENTTYPE_EQUITIES and NSEDERVParticipantID otherwise.
        /// C_S_BSE_EXCHANGE gives the caption for BSEPartType, C_S_NSECDS_SEGMENT gives
        /// NSXParticipantID, and any other exchange gives empty. Exceptions are logged and yield
        /// empty.
        /// </summary>
        private string ReturnParticipantID(string strExchange, string strInstrument, User objUser)
        {
            string strParticipantID = string.Empty;
            try
            {
                if (strExchange == Constants.C_S_NSE_EXCHANGE)
                {
                    if (strInstrument == Constants.C_S_INSTRUMENTTYPE_EQUITIES)
                        strParticipantID = objUser.NSEEQParticipantID.ToString().Trim();
                    else
                        strParticipantID = objUser.NSEDERVParticipantID.ToString().Trim();
                }
                else if (strExchange == Constants.C_S_BSE_EXCHANGE)
                    strParticipantID = GetPartTypeCaption(objUser.BSEPartType.ToString().Trim());
                else if (strExchange == Constants.C_S_NSECDS_SEGMENT)
                    strParticipantID = objUser.NSXParticipantID.ToString().Trim();
                else
                    strParticipantID = string.Empty;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "ReturnParticipantID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strParticipantID;
        }

        /// <summary>
        /// Turns a part-type code into its caption. The client code and any unknown code both give
        /// an empty caption.
        /// </summary>
        private string GetPartTypeCaption(string strPartType)
        {
            string strRetValue = string.Empty;
            try
            {

                if (strPartType == Constants.BSE_Client)  // 32 
                    strRetValue = "";
                else if (strPartType == Constants.BSE_Bank) // 66
                    strRetValue = "BANK";
                else if (strPartType == Constants.BSE_DFI)  //68
                    strRetValue = "DFI";
                else if (strPartType == Constants.BSE_MF)  //77
                    strRetValue = "MF";
                else if (strPartType == Constants.BSE_FII)  //  70
                    strRetValue = "FII";
                else if (strPartType == Constants.BSE_Insurance)   // 73
                    strRetValue = "INS";
                else if (strPartType == Constants.BSE_NRI)  // 78
                    strRetValue = "NRI";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "GetPartTypeCaption", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strRetValue;
        }

        /// <summary>
        /// Reverse of GetPartTypeCaption. Empty text gives the client code, each known caption
        /// gives its code, and anything else gives empty.
        /// </summary>
        private string GetPartTypeValue(string strPartType)
        {
            string strRetValue = string.Empty;
            try
            {
                if (strPartType == string.Empty)
                    strRetValue = Constants.BSE_Client;
                else if (strPartType == "BANK")
                    strRetValue = Constants.BSE_Bank;
                else if (strPartType == "DFI")
                    strRetValue = Constants.BSE_DFI;
                else if (strPartType == "MF")
                    strRetValue = Constants.BSE_MF;
                else if (strPartType == "FII")
                    strRetValue = Constants.BSE_FII;
                else if (strPartType == "INS")
                    strRetValue = Constants.BSE_Insurance;
                else if (strPartType == "NRI")
                    strRetValue = Constants.BSE_NRI;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "GetPartTypeValue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strRetValue;
        }

        /// <summary>
        /// Returns whether the validity appears in the list allowed for the normal segment ID. The
        /// lists are case-sensitive, and ValidateDetails passes upper-cased text, so FILLORKILL
        /// matches but FillOrKill cannot. Segments with no list accept nothing. Exceptions are
        /// logged and rethrown.
        /// </summary>
        private bool CheckValidity(int intMktSegID, string strValidity)
        {
            try
            {
                bool isValid = true;
                ArrayList arrValidity = new ArrayList();

                if (intMktSegID == 1 || intMktSegID == 2 || intMktSegID == 13 || intMktSegID == 38)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                }
                else if (intMktSegID == 9)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("EOS");
                    arrValidity.Add("FillOrKill");
                    arrValidity.Add("FILLORKILL");
                }
                else if (intMktSegID == 11 || intMktSegID == 7 || intMktSegID == 25 || intMktSegID == 21)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("GTD");
                    arrValidity.Add("GTC");
                    arrValidity.Add("FOK");
                }
                else if (intMktSegID == 3)
                {
                    arrValidity.Add("EOSESS");
                    arrValidity.Add("EOTODY");
                    arrValidity.Add("EOSTLM");
                    arrValidity.Add("IOC");
                }
                else if (intMktSegID == 18)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("EOS");
                }
                else if (intMktSegID == 19)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                }
                else if (intMktSegID == 5)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("GTD");
                    arrValidity.Add("GTC");
                    arrValidity.Add("EOS");
                }
                else if (intMktSegID == 16)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("EOS");
                }
                else if (intMktSegID == 15)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("EOS");
                }
                else if (intMktSegID == 33)
                {
                    arrValidity.Add("DAY");
                }
                else if (intMktSegID == 34)
                {
                    arrValidity.Add("DAY");
                    arrValidity.Add("IOC");
                    arrValidity.Add("GTD");
                    arrValidity.Add("GTC");
                }
 

                // Segments 1 and 3 also accept GTD, added after their main lists. Segment 1 thus
                // allows DAY, IOC and GTD.
                if (intMktSegID == 1 || intMktSegID == 3)
                    arrValidity.Add("GTD");

                isValid = arrValidity.Contains(strValidity);
                return isValid;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "CheckValidity", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Decides from the user's bitmask whether a product is allowed for a mapped segment. The
        /// mask is read from CRPProductTypesAllowed, keyed by the mapped ID as text. On segments 1,
        /// 8 and 512, bits 1, 2, 4, 8 and 64 allow margin, delivery, margin plus, MTF and PTST, so
        /// mask 66 allows delivery and PTST. Segment 256 honours only bits 1 and 2. Segment
        /// 536870912 allows only OFS, and unlisted segments allow nothing.
        /// </summary>
        private bool CheckProductType_CRP(int intMktSegID, string strProductType, User objUser)
        {
            try
            {
                bool isValid = true;
                ArrayList arrValidity = new ArrayList();


                // A missing or non-numeric mask ends this inner try with an empty list, so the
                // product is refused instead of an exception escaping.
                try
                {
                    int intAllowedIntPrd = Convert.ToInt32(objUser.CRPProductTypesAllowed[intMktSegID.ToString()]);
                    int C_INT_MARGIN = 1;
                    int C_INT_DELIVERY = 2;
                    int C_INT_MARGINPLUS = 4;
                    int C_INT_MTF = 8;
                    int C_INT_PTST = 64;

                    //commodity & Cash
                    if (intMktSegID == 1 || intMktSegID == 8 || intMktSegID == 512)
                    {
                        if ((intAllowedIntPrd & C_INT_MARGIN) == C_INT_MARGIN)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
                        }

                        if ((intAllowedIntPrd & C_INT_DELIVERY) == C_INT_DELIVERY)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
                        }

                        if ((intAllowedIntPrd & C_INT_MARGINPLUS) == C_INT_MARGINPLUS)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_MP_TEXT);
                        }

                        if ((intAllowedIntPrd & C_INT_MTF) == C_INT_MTF)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_MTF_TEXT);
                        }
                        if ((intAllowedIntPrd & C_INT_PTST) == C_INT_PTST)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_PTST_TEXT);
                        }
                    }
                    else if (intMktSegID == 256)
                    {
                        if ((intAllowedIntPrd & C_INT_MARGIN) == C_INT_MARGIN)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_MARGIN_TEXT);
                        }

                        if ((intAllowedIntPrd & C_INT_DELIVERY) == C_INT_DELIVERY)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_DELIVERY_TEXT);
                        }

                    }
                    else if (
                        intMktSegID == 2
                        || intMktSegID == 262144
                        || intMktSegID == 65536
                        || intMktSegID == 4
                        || intMktSegID == 16
                        || intMktSegID == 1024
                        || intMktSegID == 64
                        || intMktSegID == 16384
                        || intMktSegID == 4096
                        || intMktSegID == 32768
                        || intMktSegID == 2048
                        || intMktSegID == 268435456
                        || intMktSegID == 8388608
                    )
                    {
                        // On this list of segments, bit 1 allows the intraday product text and bit
                        // 2 the carry-forward text.
                        if ((intAllowedIntPrd & C_INT_MARGIN) == C_INT_MARGIN)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_INTRADAY_TEXT);
                        }

                        if ((intAllowedIntPrd & C_INT_DELIVERY) == C_INT_DELIVERY)
                        {
                            arrValidity.Add(Constants.C_S_PRODUCTTYPE_CARRYFORWARD_TEXT);
                        }

                    }
                    else if (intMktSegID == 536870912)
                    {
                        arrValidity.Add(Constants.C_S_PRODUCTTYPE_OFS_TEXT);
                    }
                }
                catch (Exception) { }

                // Contains compares case-sensitively against the constant texts.
                isValid = arrValidity.Contains(strProductType);
                return isValid;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "CheckValidity", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
        }

        /// <summary>
        /// Submits rows that already carry lookup data, without validating them again. The input
        /// must have Token, DecimalLocator, MarketLot and PriceTick columns. It returns submitted
        /// and rejected rows as Tables[0] and Tables[1]. Like ValidateBulkOrder, it adds columns to
        /// instance tables, so each instance handles one call. Exceptions are logged and the
        /// DataSet is returned as far as it was built.
        /// </summary>
        public DataSet SubmitBulkOrder(DataTable dtDetails, User objUser, Hashtable htMarketStatus)
        {
            try
            {
                dtSubmitSuccess.Columns.Add("");
                dtSubmitSuccess.Columns.Add("");
                dtSubmitSuccess.Columns.Add("MarketSegment", typeof(string));
                dtSubmitSuccess.Columns.Add("InstrumentName", typeof(string));
                dtSubmitSuccess.Columns.Add("Symbol", typeof(string));
                dtSubmitSuccess.Columns.Add("Series", typeof(string));
                dtSubmitSuccess.Columns.Add("ExpiryDate", typeof(string));
                dtSubmitSuccess.Columns.Add("StrikePrice", typeof(string));
                dtSubmitSuccess.Columns.Add("OptionType", typeof(string));
                dtSubmitSuccess.Columns.Add("ProductType", typeof(string));
                dtSubmitSuccess.Columns.Add("BuySell", typeof(string));
                dtSubmitSuccess.Columns.Add("OrderType", typeof(string));
                dtSubmitSuccess.Columns.Add("TotalQuantity", typeof(string));
                dtSubmitSuccess.Columns.Add("Price", typeof(string));
                dtSubmitSuccess.Columns.Add("DisclosedQuantity", typeof(string));
                dtSubmitSuccess.Columns.Add("TriggerPrice", typeof(string));
                dtSubmitSuccess.Columns.Add("Validity", typeof(string));
                dtSubmitSuccess.Columns.Add("Days", typeof(string));
                dtSubmitSuccess.Columns.Add("Token", typeof(string));
                dtSubmitSuccess.Columns.Add("DecimalLocator", typeof(string));
                dtSubmitSuccess.Columns.Add("MarketLot", typeof(string));
                dtSubmitSuccess.Columns.Add("PriceTick", typeof(string));


                dtSubmitError.Columns.Add("MarketSegment", typeof(string));
                dtSubmitError.Columns.Add("InstrumentName", typeof(string));
                dtSubmitError.Columns.Add("Symbol", typeof(string));
                dtSubmitError.Columns.Add("Series", typeof(string));
                dtSubmitError.Columns.Add("ExpiryDate", typeof(string));
                dtSubmitError.Columns.Add("StrikePrice", typeof(string));
                dtSubmitError.Columns.Add("OptionType", typeof(string));
                dtSubmitError.Columns.Add("ProductType", typeof(string));
                dtSubmitError.Columns.Add("BuySell", typeof(string));
                dtSubmitError.Columns.Add("OrderType", typeof(string));
                dtSubmitError.Columns.Add("TotalQuantity", typeof(string));
                dtSubmitError.Columns.Add("Price", typeof(string));
                dtSubmitError.Columns.Add("DisclosedQuantity", typeof(string));
                dtSubmitError.Columns.Add("TriggerPrice", typeof(string));
                dtSubmitError.Columns.Add("Validity", typeof(string));
                dtSubmitError.Columns.Add("Days", typeof(string));
                dtSubmitError.Columns.Add("ErrorMessage", typeof(string));


                int intTotalRows = dtDetails.Rows.Count;

                DataRow drBulkRecord = null;
                // Client order numbers continue from the user's current maximum: with a maximum of
                // 40, three rows go out as 41, 42 and 43. The number is advanced before each
                // submission, so a row that fails still uses up its number.
                int ClOrderNo = GatewayManager.GetMaxClientOrderNo(objUser.UserCode.ToUpper(), objUser.UserInfo.OCTransactionDBConString);

                for (int intLoop = 0; intLoop < intTotalRows; intLoop++)
                {
                    drBulkRecord = dtDetails.NewRow();
                    drBulkRecord["MarketSegment"] = dtDetails.Rows[intLoop]["MarketSegment"];
                    drBulkRecord["InstrumentName"] = dtDetails.Rows[intLoop]["InstrumentName"];
                    drBulkRecord["Symbol"] = dtDetails.Rows[intLoop]["Symbol"];
                    drBulkRecord["Series"] = dtDetails.Rows[intLoop]["Series"];
                    drBulkRecord["ExpiryDate"] = dtDetails.Rows[intLoop]["ExpiryDate"];
                    drBulkRecord["StrikePrice"] = dtDetails.Rows[intLoop]["StrikePrice"];
                    drBulkRecord["OptionType"] = dtDetails.Rows[intLoop]["OptionType"];
                    drBulkRecord["ProductType"] = dtDetails.Rows[intLoop]["ProductType"];
                    drBulkRecord["BuySell"] = dtDetails.Rows[intLoop]["BuySell"];
                    drBulkRecord["OrderType"] = dtDetails.Rows[intLoop]["OrderType"];
                    drBulkRecord["TotalQuantity"] = dtDetails.Rows[intLoop]["TotalQuantity"];
                    drBulkRecord["Price"] = dtDetails.Rows[intLoop]["Price"];
                    drBulkRecord["DisclosedQuantity"] = dtDetails.Rows[intLoop]["DisclosedQuantity"];
                    drBulkRecord["TriggerPrice"] = dtDetails.Rows[intLoop]["TriggerPrice"];
                    drBulkRecord["Validity"] = dtDetails.Rows[intLoop]["Validity"];
                    drBulkRecord["Days"] = dtDetails.Rows[intLoop]["Days"];
                    drBulkRecord["DecimalLocator"] = dtDetails.Rows[intLoop]["DecimalLocator"];
                    drBulkRecord["Token"] = dtDetails.Rows[intLoop]["Token"];
                    drBulkRecord["MarketLot"] = dtDetails.Rows[intLoop]["MarketLot"];
                    drBulkRecord["PriceTick"] = dtDetails.Rows[intLoop]["PriceTick"];
                    ClOrderNo = ClOrderNo + 1;
                    SubmitSingleOrder(drBulkRecord, objUser, htMarketStatus, ClOrderNo);

                }


                dsSubmitSuccessError.Tables.Add(dtSubmitSuccess);
                dsSubmitSuccessError.Tables.Add(dtSubmitError);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "ValidateBulkOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return dsSubmitSuccessError;
        }

        /// <summary>
        /// Loads one row into the fields, here also upper-casing ProductType. It sends the row
        /// through formOrderString in mode "OE" with the market status table and client number. On
        /// status "0" it adds a row to dtSubmitSuccess; otherwise it adds a row to dtSubmitError
        /// with the message after the status digit. No lookup runs here, so strSPOS keeps its
        /// earlier value. An exception is logged, and the row appears in neither table.
        /// </summary>
        private void SubmitSingleOrder(DataRow drBulkRecord, User objUser, Hashtable htMarketStatus, int ClientOrdNo = -1)
        {
            try
            {
                string strResponse = string.Empty;
                DataRow drSuccessRow = null;
                DataRow drErrorRow = null;
                #region Read the fields of input record

                strMktSegmentID = drBulkRecord["MarketSegment"].ToString().Trim().ToUpper();
                strInstrument = drBulkRecord["InstrumentName"].ToString().Trim().ToUpper();
                strSymbol = drBulkRecord["Symbol"].ToString().Trim().ToUpper();
                strSeries = drBulkRecord["Series"].ToString().Trim().ToUpper();
                strExpiryDate = drBulkRecord["ExpiryDate"].ToString().Trim().ToUpper();
                strStrikePrice = drBulkRecord["StrikePrice"].ToString().Trim().ToUpper();
                strOptionType = drBulkRecord["OptionType"].ToString().Trim().ToUpper();
                strProduct = drBulkRecord["ProductType"].ToString().Trim().ToUpper();
                strBuySell = drBulkRecord["BuySell"].ToString().Trim().ToUpper();
                strOrderType = drBulkRecord["OrderType"].ToString().Trim().ToUpper();
                strTotalQty = drBulkRecord["TotalQuantity"].ToString().Trim().ToUpper();
                strPrice = drBulkRecord["Price"].ToString().Trim().ToUpper();
                strDisclosedQty = drBulkRecord["DisclosedQuantity"].ToString().Trim().ToUpper();
                strTriggerPrice = drBulkRecord["TriggerPrice"].ToString().Trim().ToUpper();
                strValidity = drBulkRecord["Validity"].ToString().Trim().ToUpper();
                strDays = drBulkRecord["Days"].ToString().Trim().ToUpper();
                strDecimalLocator = drBulkRecord["DecimalLocator"].ToString().Trim().ToUpper();
                strToken = drBulkRecord["Token"].ToString().Trim().ToUpper();
                strMarketLot = drBulkRecord["MarketLot"].ToString().Trim().ToUpper();
                strPriceTick = drBulkRecord["PriceTick"].ToString().Trim().ToUpper();
                #endregion

                OrderEntry objOrderEntry = new OrderEntry();

                strResponse = objOrderEntry.SubmitOrder(formOrderString(objUser, "OE", htMarketStatus, ClientOrdNo), objUser);
                string[] strOrderRes = strResponse.Split(chPipeDelimeter);

                if (strOrderRes[0] == 0.ToString())
                {
                    drSuccessRow = dtSubmitSuccess.NewRow();
                    drSuccessRow["MarketSegment"] = strMktSegmentID;
                    drSuccessRow["InstrumentName"] = strInstrument;
                    drSuccessRow["Symbol"] = strSymbol;
                    drSuccessRow["Series"] = strSeries;
                    drSuccessRow["ExpiryDate"] = strExpiryDate;
                    drSuccessRow["StrikePrice"] = strStrikePrice;
                    drSuccessRow["OptionType"] = strOptionType;
                    drSuccessRow["ProductType"] = strProduct;
                    drSuccessRow["BuySell"] = strBuySell;
                    drSuccessRow["OrderType"] = strOrderType;
                    drSuccessRow["TotalQuantity"] = strTotalQty;
                    drSuccessRow["Price"] = strPrice;
                    drSuccessRow["DisclosedQuantity"] = strDisclosedQty;
                    drSuccessRow["TriggerPrice"] = strTriggerPrice;
                    drSuccessRow["Validity"] = strValidity;
                    drSuccessRow["Days"] = strDays;
                    drSuccessRow["Token"] = strToken;
                    drSuccessRow["DecimalLocator"] = strDecimalLocator;
                    drSuccessRow["MarketLot"] = strMarketLot;
                    drSuccessRow["PriceTick"] = strPriceTick;
                    dtSubmitSuccess.Rows.Add(drSuccessRow);
                }
                else
                {
                    drErrorRow = dtSubmitError.NewRow();
                    drErrorRow["MarketSegment"] = strMktSegmentID;
                    drErrorRow["InstrumentName"] = strInstrument;
                    drErrorRow["Symbol"] = strSymbol;
                    drErrorRow["Series"] = strSeries;
                    drErrorRow["ExpiryDate"] = strExpiryDate;
                    drErrorRow["StrikePrice"] = strStrikePrice;
                    drErrorRow["OptionType"] = strOptionType;
                    drErrorRow["ProductType"] = strProduct;
                    drErrorRow["BuySell"] = strBuySell;
                    drErrorRow["OrderType"] = strOrderType;
                    drErrorRow["TotalQuantity"] = strTotalQty;
                    drErrorRow["Price"] = strPrice;
                    drErrorRow["DisclosedQuantity"] = strDisclosedQty;
                    drErrorRow["TriggerPrice"] = strTriggerPrice;
                    drErrorRow["Validity"] = strValidity;
                    drErrorRow["Days"] = strDays;
                    // As in ValidateDetails, only the first character is removed, so "1|Rejected"
                    // is stored as "|Rejected".
                    drErrorRow["ErrorMessage"] = strResponse.Substring(1);
                    dtSubmitError.Rows.Add(drErrorRow);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "SubmitSingleOrder", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        #endregion
        #region public methods for hmtl5
        /// <summary>
        /// Writes the posted CSV text to a file under Files\Upload named by
        /// GenericMethods.GenerateBatchId, then reads it back into a table whose columns come from
        /// the header line. It validates the table with ValidateBulkOrder, which also submits
        /// passing records, and returns copies of the success and error tables. Empty input yields
        /// empty tables. A header without 17 fields returns null, and any exception returns an
        /// empty DataSet.
        /// </summary>
        public DataSet UploadBulkOrderFileForHTML(string strRequest, string strUserId, string strGroupId, string strUserCode, bool POAStatus = true, bool EDISForMTF = false)
        {
            DataSet dsTemp = new DataSet();
            DataSet dsFileInfo = new DataSet();
            try
            {

                #region create file
                // Needs a live HttpContext, because the folder is built from the request's
                // physical application path.
                string strUploadPath = HttpContext.Current.Request.PhysicalApplicationPath + "Files\\Upload";
                if (!strUploadPath.EndsWith("\\"))
                {
                    strUploadPath += "\\";
                }
                if (!Directory.Exists(strUploadPath))
                {
                    Directory.CreateDirectory(strUploadPath);
                }
                string strFileName = strUploadPath + GenericMethods.GenerateBatchId(strUserCode) + ".csv";

                // The file is created and closed empty first, so File.AppendAllText writes the
                // request into a fresh file.
                StreamWriter createFile = File.CreateText(strFileName);
                createFile.Close();

                StringBuilder sbLogin = new StringBuilder();
                sbLogin.Append(strRequest);
                File.AppendAllText(strFileName, sbLogin.ToString());
                #endregion
                string strLine = string.Empty;
                string[] strCSVArray = null;
                FileStream oFileStream = new FileStream(strFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
                System.IO.StreamReader objStreamReader = new System.IO.StreamReader(oFileStream);
                int intLoop = 0;
                bool isTitle = true;
                DataRow dr;
                DataTable tbl = new DataTable("Details");
                // ReturnSuccessDTSchema gives a new table with no rows. The count check therefore
                // compares 0 with the configured maximum, and MaxMergRows becomes that maximum.
                DataTable dtSuccess = ReturnSuccessDTSchema();
                if (dtSuccess.Rows.Count < ConfigManager.CONST_MAX_BULKORDERALLWOEDINGRID)
                {
                    int MaxMergRows = ConfigManager.CONST_MAX_BULKORDERALLWOEDINGRID - dtSuccess.Rows.Count;
                    while ((strLine = objStreamReader.ReadLine()) != null)
                    {
                        // Blank lines are skipped before and after the header. The first non-empty
                        // line must split into exactly 17 comma-separated names. Those names
                        // become the column names, so they must be the names ValidateBulkOrder
                        // reads, such as MarketSegment and InstrumentName.
                        if (isTitle)
                        {
                            if (strLine.Length > 0)
                            {
                                strCSVArray = strLine.Split(',');
                                if (strCSVArray.Length == 17)
                                {
                                    for (intLoop = 0; intLoop < strCSVArray.Length; intLoop++)
                                    {
                                        tbl.Columns.Add(new DataColumn(strCSVArray[intLoop], typeof(string)));
                                    }
                                    isTitle = false;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        else
                        {
                            if (strLine.Length > 0)
                            {
                                // Fields are split on every comma with no quoting, so a value
                                // containing a comma shifts the rest. A row with more fields than
                                // header columns throws and ends in the catch.
                                strCSVArray = strLine.Split(',');
                                dr = tbl.NewRow();
                                for (intLoop = 0; intLoop < strCSVArray.Length; intLoop++)
                                {
                                    dr[intLoop] = strCSVArray[intLoop];
                                }
                                tbl.Rows.Add(dr);
                            }
                            intLoop++;
                        }
                    }
                    // The User is built from the passed IDs and code. POAStatus and EDISForMTF go
                    // straight through to the sell checks.
                    User objUser = new User(strUserId, strGroupId, strUserCode);
                    dsTemp = ValidateBulkOrder(tbl, objUser, POAStatus, EDISForMTF);
                    if (dsTemp.Tables.Count > 0)
                    {
                        // When the accepted rows are fewer than MaxMergRows, they are all merged
                        // into the local schema table. Otherwise only the first MaxMergRows are
                        // copied into Tables[2], and that table is merged.
                        if (dsTemp.Tables[0].Rows.Count < MaxMergRows)
                        {
                            dtSuccess.Merge(dsTemp.Tables[0]);
                        }
                        else
                        {
                            for (int iLoop = 0; iLoop < MaxMergRows; iLoop++)
                            {
                                DataRow dr1 = dsTemp.Tables[2].NewRow();
                                dr1["MarketSegment"] = dsTemp.Tables[0].Rows[iLoop]["MarketSegment"];
                                dr1["InstrumentName"] = dsTemp.Tables[0].Rows[iLoop]["InstrumentName"];
                                dr1["Symbol"] = dsTemp.Tables[0].Rows[iLoop]["Symbol"];
                                dr1["Series"] = dsTemp.Tables[0].Rows[iLoop]["Series"];
                                dr1["ExpiryDate"] = dsTemp.Tables[0].Rows[iLoop]["ExpiryDate"];
                                dr1["StrikePrice"] = dsTemp.Tables[0].Rows[iLoop]["StrikePrice"];
                                dr1["OptionType"] = dsTemp.Tables[0].Rows[iLoop]["OptionType"];
                                dr1["ProductType"] = dsTemp.Tables[0].Rows[iLoop]["ProductType"];
                                dr1["BuySell"] = dsTemp.Tables[0].Rows[iLoop]["BuySell"];
                                dr1["OrderType"] = dsTemp.Tables[0].Rows[iLoop]["OrderType"];
                                dr1["TotalQuantity"] = dsTemp.Tables[0].Rows[iLoop]["TotalQuantity"];
                                dr1["Price"] = dsTemp.Tables[0].Rows[iLoop]["Price"];
                                dr1["DisclosedQuantity"] = dsTemp.Tables[0].Rows[iLoop]["DisclosedQuantity"];
                                dr1["TriggerPrice"] = dsTemp.Tables[0].Rows[iLoop]["TriggerPrice"];
                                dr1["Validity"] = dsTemp.Tables[0].Rows[iLoop]["Validity"];
                                dr1["Days"] = dsTemp.Tables[0].Rows[iLoop]["Days"];
                                dr1["Token"] = dsTemp.Tables[0].Rows[iLoop]["Token"];
                                dr1["MarketLot"] = dsTemp.Tables[0].Rows[iLoop]["MarketLot"];
                                dr1["PriceTick"] = dsTemp.Tables[0].Rows[iLoop]["PriceTick"];
                                dr1["DecimalLocator"] = dsTemp.Tables[0].Rows[iLoop]["DecimalLocator"];
                                dsTemp.Tables[2].Rows.Add(dr1);
                            }
                            dtSuccess.Merge(dsTemp.Tables[2]);
                        }
                        // The reader and stream are closed here, inside the branch where
                        // validation produced tables.
                        objStreamReader.Close();
                        objStreamReader.Dispose();
                        oFileStream.Close();
                        oFileStream.Dispose();
                    }
                }

                // Copies are needed because a DataTable can belong to only one DataSet, and these
                // tables still belong to dsTemp.
                DataTable dtSucecss = ((dsTemp.Tables[0]).Copy());
                DataTable dtError = ((dsTemp.Tables[1]).Copy());
                dsFileInfo.Tables.Add(dtSucecss);
                dsFileInfo.Tables.Add(dtError);


                #region delete File
                // A failure to delete the file is ignored.
                if (File.Exists(strFileName))
                {
                    try
                    {
                        File.Delete(strFileName);
                    }
                    catch { }
                }
                #endregion
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BulkOrderEntry.cs", "UploadBulkOrderFileForHTML", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dsFileInfo;
        }

        /// <summary>
        /// Returns a new, empty table with the success layout used by ValidateBulkOrder, minus the
        /// ProtPer and ScripInstrument columns. The two unnamed columns get default names.
        /// </summary>
        private DataTable ReturnSuccessDTSchema()
        {
            DataTable dtSuccess = new DataTable();
            try
            {
                dtSuccess.Columns.Add("");
                dtSuccess.Columns.Add("");
                dtSuccess.Columns.Add("MarketSegment", typeof(string));
                dtSuccess.Columns.Add("InstrumentName", typeof(string));
                dtSuccess.Columns.Add("Symbol", typeof(string));
                dtSuccess.Columns.Add("Series", typeof(string));
                dtSuccess.Columns.Add("ExpiryDate", typeof(string));
                dtSuccess.Columns.Add("StrikePrice", typeof(string));
                dtSuccess.Columns.Add("OptionType", typeof(string));
                dtSuccess.Columns.Add("ProductType", typeof(string));
                dtSuccess.Columns.Add("BuySell", typeof(string));
                dtSuccess.Columns.Add("OrderType", typeof(string));
                dtSuccess.Columns.Add("TotalQuantity", typeof(string));
                dtSuccess.Columns.Add("Price", typeof(string));
                dtSuccess.Columns.Add("DisclosedQuantity", typeof(string));
                dtSuccess.Columns.Add("TriggerPrice", typeof(string));
                dtSuccess.Columns.Add("Validity", typeof(string));
                dtSuccess.Columns.Add("Days", typeof(string));
                dtSuccess.Columns.Add("Token", typeof(string));
                dtSuccess.Columns.Add("DecimalLocator", typeof(string));
                dtSuccess.Columns.Add("MarketLot", typeof(string));
                dtSuccess.Columns.Add("PriceTick", typeof(string));
                dtSuccess.Columns.Add("OFSMargin", typeof(string));
            }

            catch (Exception)
            {

            }

            return dtSuccess;
        }
        #endregion
        #endregion
    }
}
