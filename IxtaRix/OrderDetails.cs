/*
 * Loads one order, found by its gateway order number, from the order book report and keeps its
 * fields as display-ready strings, then can build and send a cancellation request for that order.
 * The constructor copies connection strings and user identity from the User object and then calls
 * GetOrderDetails. GetOrderDetails reads the first row of the first table returned by
 * Reports.GetOrderBook and turns raw codes for series, option type, strike price, order type,
 * validity, product type and status into text. Load errors are logged rather than thrown, so
 * callers read the results through the read-only properties after checking SuccessfullyRetrieved.
 * SubmitOrderForCancellation reuses the loaded fields and writes them as tag=value pairs through
 * addToOrderString. It hands the result to GatewayManager only when the order status is one of
 * three cancellable states.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using DaldeRel;

namespace IxtaRix
{
    /// <summary>
    /// Each instance is bound to one order and one user. GetOrderDetails is private and called only
    /// from the constructor, so seeing a changed order needs a new instance.
    /// </summary>
    public class OrderDetails
    {
        #region Private Variables
        /// <summary>
        /// The gateway order number is both the lookup key passed to GetOrderBook and the value
        /// sent back under GTWAY_CNTR_ORDER_REFNO when cancelling.
        /// </summary>
        private string _strGatewayOrderNo = string.Empty;
        /// <summary>
        /// The constructor copies these from the User. The connection strings and user code feed
        /// GetOrderBook; the user id and the OC token are written into the cancellation string, the
        /// token under the INSTTYPE tag.
        /// </summary>
        private string _strOCProfileConString = string.Empty;
        private string _strOCTranConString = string.Empty;
        private string _strUserCode = string.Empty;
        private string _strUserId = string.Empty;
        private string _strOCToken = string.Empty;
        /// <summary>
        /// Passed to GetOrderBook so the report query knows whether the caller is a mobile device.
        /// </summary>
        private bool _IsMobileDevice = false;
        /// <summary>
        /// Stays false unless GetOrderDetails reaches the end of its row branch without an
        /// exception; exposed as SuccessfullyRetrieved.
        /// </summary>
        private bool _IsSuccess;

        /// <summary>
        /// Contract fields filled from the order book row. Several are rewritten from their raw
        /// form: a blank instrument becomes EQUITIES, a series or option type of XX becomes empty,
        /// and the strike price is rescaled and formatted.
        /// </summary>
        private string _strExchange = string.Empty;
        private string _strInstrument = string.Empty;
        private string _strSymbol = string.Empty;
        private string _strSeries = string.Empty;
        private string _strExpirydate = string.Empty;
        private string _strStrikePrice = string.Empty;
        private string _strOptionType = string.Empty;
        private string _strPriceTick = string.Empty;
        private string _strMarketLot = string.Empty;
        private string _strDecimalLocator = string.Empty;
        private string _strToken = string.Empty;

        /// <summary>
        /// Order fields, mostly stored as trimmed strings. The original and pending quantities are
        /// stored untrimmed.
        /// </summary>
        private string _strBuyOrSell = string.Empty;
        private string _strPrice = string.Empty;
        private string _strExchangeOrderNo = string.Empty;
        private string _strOrderTypeVal = string.Empty;
        private string _strOrderTypeText = string.Empty;
        private string _strValidityVal = string.Empty;
        private string _strValidityText = string.Empty;
        private string _strOriginalQty = string.Empty;
        private string _strDays = string.Empty;
        private string _strAMOID = string.Empty;
        private string _strProdductTypeVal = string.Empty;
        private string _strProdductTypeText = string.Empty;
        private string _strDisclosedQty = string.Empty;
        private string _strTriggerPrice = string.Empty;
        private string _strOrderTime = string.Empty;
        /// <summary>
        /// Raw ORDER_STATUS_LASTUPDTIME value. It drives the OrderTime property and is sent back
        /// unchanged as SYSTEM_TIME when cancelling.
        /// </summary>
        private string _strOrderTimeInSec = string.Empty;
        private string _strClientOrderNo = string.Empty;
        private string _strNewClientOrderNo = string.Empty;
        private string _strOrderErrorString = string.Empty;
        private string _strOrderStatus = string.Empty;
        private string _strPendingQty = string.Empty;

        /// <summary>
        /// _strParticipantID comes from the MTM_SETTLEMENT_MEMBERID column, _strPOS from column
        /// 5040 and _strSPOS from column 462.
        /// </summary>
        private string _strParticipantID = string.Empty;
        private string _strPOS = string.Empty;
        private string _strSPOS = string.Empty;

        /// <summary>
        /// The mapped segment id picks the strike price divisor and decimals, the exchange name,
        /// the segment id sent on cancellation, and which participant tag is written.
        /// </summary>
        private int _intMappedMarketSegmentId;

        /// <summary>
        /// The dataset and row are kept after loading. sbOrderString is created anew at the start
        /// of each SubmitOrderForCancellation call, and addToOrderString appends to it, so
        /// addToOrderString can only run after that point.
        /// </summary>
        private DataSet dsOrderBook;
        private DataRow drOrderBook;
        private StringBuilder sbOrderString;

        /// <summary>
        /// Optional yield parameters keyed by column name. An entry exists only when the row's
        /// table has that column, and an empty value is stored as 0.
        /// </summary>
        private Dictionary<string, int> _dMSXFIMYieldParameters = new Dictionary<string, int>();
        /// <summary>
        /// Empty unless the row's table has the COL column. A value of ON or OFF later selects the
        /// SMART_ORDER_ID sent on cancellation.
        /// </summary>
        private string _strCOL = string.Empty;

        #endregion

        #region Public Properties
        public string ExchangeName
        {
            get { return _strExchange; }
        }
        public string InstrumentName
        {
            get { return _strInstrument; }
        }
        public string Symbol
        {
            get { return _strSymbol; }
        }
        public string Series
        {
            get { return _strSeries; }
        }
        public string Expirydate
        {
            get { return _strExpirydate; }
        }
        public string StrikePrice
        {
            get { return _strStrikePrice; }
        }
        public string OptionType
        {
            get { return _strOptionType; }
        }
        public string PriceTick
        {
            get { return _strPriceTick; }
        }
        public string MarketLot
        {
            get { return _strMarketLot; }
        }
        public string DecimalLocator
        {
            get { return _strDecimalLocator; }
        }
        public string Token
        {
            get { return _strToken; }
        }
        public int MappedMarketSegmentId
        {
            get { return _intMappedMarketSegmentId; }
        }
        public string BuyOrSell
        {
            get { return _strBuyOrSell; }
        }
        public string Price
        {
            get { return _strPrice; }
        }
        public string ExchangeOrderNo
        {
            get { return _strExchangeOrderNo; }
        }
        public string OrderTypeVal
        {
            get { return _strOrderTypeVal; }
        }
        public string OrderTypeText
        {
            get { return _strOrderTypeText; }
        }
        public string ValidityValue
        {
            get { return _strValidityVal; }
        }
        public string ValidityText
        {
            get { return _strValidityText; }
        }
        public string OriginalQty
        {
            get { return _strOriginalQty; }
        }
        public string Days
        {
            get { return _strDays; }
        }
        public string AMOID
        {
            get { return _strAMOID; }
        }
        public string ProdductTypeVal
        {
            get { return _strProdductTypeVal; }
        }
        public string ProdductTypeText
        {
            get { return _strProdductTypeText; }
        }
        public string DisclosedQty
        {
            get { return _strDisclosedQty; }
        }
        public string TriggerPrice
        {
            get { return _strTriggerPrice; }
        }
        /// <summary>
        /// This property is set from the SQl Function - IST
        /// </summary>
        public string OrderTime
        {
            get
            {
                if (_strOrderTimeInSec == "0") // order not placed
                    _strOrderTime = "";
                else
                {
                    // Recomputed on every read and cached in _strOrderTime: the raw value is
                    // parsed as a double and formatted by CommonMethods.FormatDate with the
                    // HH:mm:ss pattern.
                    string strTime = CommonMethods.FormatDate(Convert.ToDouble(_strOrderTimeInSec), "HH:mm:ss");
                    _strOrderTime = strTime;
                }
                return _strOrderTime;
            }
        }
        public string OrderTimeInSec
        {
            get { return _strOrderTimeInSec; }
        }
        public string ClientOrderNo
        {
            get { return _strClientOrderNo; }
        }
        public string NewClientOrderNo
        {
            get { return _strNewClientOrderNo; }
        }
        public string OrderErrorString
        {
            get { return _strOrderErrorString; }
        }
        public string OrderStatus
        {
            get { return _strOrderStatus; }
        }
        public string PendingQty
        {
            get { return _strPendingQty; }
        }
        public string GatewayOrderNo
        {
            get { return _strGatewayOrderNo; }
        }
        /// <summary>
        /// True only when a row was found and fully read. When false, the other properties may hold
        /// their empty defaults or values from a partly read row.
        /// </summary>
        public bool SuccessfullyRetrieved
        {
            get { return _IsSuccess; }
        }
        public string ParticipantID
        {
            get { return _strParticipantID; }
        }
        public string POS
        {
            get { return _strPOS; }
        }
        public string SPOS
        {
            get { return _strSPOS; }
        }
        /// <summary>
        /// NIP and LIP are the only settable string values; no other member of this class reads or
        /// writes them.
        /// </summary>
        string _strNIP = string.Empty;
        public string NIP
        {
            get { return _strNIP; }
            set { _strNIP = value; }
        }
        string _strLIP = string.Empty;
        public string LIP
        {
            get { return _strLIP; }
            set { _strLIP = value; }
        }
        /// <summary>
        /// The setter replaces the whole dictionary. GetOrderDetails fills the dictionary that
        /// exists during construction, so a replacement set afterwards does not hold the loaded
        /// parameters.
        /// </summary>
        public Dictionary<string, int> MSXFIMYieldParameters
        {
            get { return _dMSXFIMYieldParameters; }
            set { _dMSXFIMYieldParameters = value; }
        }
        public string COL
        {
            get { return _strCOL; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Exceptions from copying the user data or from loading are logged through ErrorLog and
        /// not rethrown. Check SuccessfullyRetrieved before using the data.
        /// </summary>
        public OrderDetails(string strGatewayOrderNo, User objUser, bool IsMobileDevice)
        {
            try
            {
                _strGatewayOrderNo = strGatewayOrderNo;
                _strOCProfileConString = objUser.UserInfo.OCProfileDBConString;
                _strOCTranConString = objUser.UserInfo.OCTransactionDBConString;
                _strUserCode = objUser.UserCode;
                _IsMobileDevice = IsMobileDevice;
                _strUserId = objUser.UserId;
                _strOCToken = objUser.OCToken;
                // Loading comes last because GetOrderBook needs the connection strings, user code
                // and device flag set just above.
                GetOrderDetails(objUser.ManagerVersion);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("OrderDetails", "OrderDetailsConstructor", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        #endregion

        #region private methods
        private void GetOrderDetails(string strManagerVersion)
        {
            try
            {
                // Requests the order book filtered to this gateway order number, using the user's
                // connection strings, user code and device flag. Only the first row of the first
                // table is used.
                dsOrderBook = Reports.GetOrderBook(_strOCProfileConString, _strOCTranConString, _strUserCode,
                     0, 0, _strGatewayOrderNo, "", "", _IsMobileDevice, strManagerVersion, "0", "0", 0, SPOS, _strProdductTypeVal);
                if (dsOrderBook != null)
                {
                    // With a null dataset or an empty first table nothing is assigned, and
                    // _IsSuccess stays false.
                    if (dsOrderBook.Tables[0].Rows.Count != 0)
                    {
                        drOrderBook = dsOrderBook.Tables[0].Rows[0];
                        // Columns are addressed by the enum member's integer value rendered as a
                        // string, so the result set's column names are numbers.
                        _intMappedMarketSegmentId = Convert.ToInt32(drOrderBook[((int)Enumerations.ReturnFileFieldRename.MARKET_SEGMENT_ID).ToString()]);
                        _strExchange = CommonMethods.GetExchangeNameFromMappedSegmentId(_intMappedMarketSegmentId);
                        _strInstrument = drOrderBook[((int)Enumerations.ReturnFileFieldRename.INSTRUMENT_CODE).ToString()].ToString().Trim();
                        // A blank instrument is shown as EQUITIES. SubmitOrderForCancellation
                        // turns EQUITIES back into an empty string before sending.
                        if (_strInstrument.Trim().Length == 0)
                        {
                            _strInstrument = "EQUITIES";
                        }
                        _strSymbol = drOrderBook[((int)Enumerations.ReturnFileFieldRename.SECURITY_CODE).ToString()].ToString().Trim();
                        _strSeries = drOrderBook[((int)Enumerations.ReturnFileFieldRename.SERIES).ToString()].ToString().Trim();
                        if (_strSeries == "XX")
                            _strSeries = "";
                        _strExpirydate = drOrderBook[((int)Enumerations.ReturnFileFieldRename.EXPIRY_DATE).ToString()].ToString().Trim();
                        _strStrikePrice = drOrderBook[((int)Enumerations.ReturnFileFieldRename.STRIKE_PRICE).ToString()].ToString().Trim();
                        // The raw strike is an integer scaled per segment: currency options
                        // (OPTCUR) on NSECURFO or MSECURFO divide by 10000, NSECURRENCY divides by
                        // 10000000, and everything else by 100. For example, a raw 150000 in
                        // another segment gives 1500, and a raw 2500000 on NSECURRENCY gives 0.25.
                        double d;
                        if ((_intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.NSECURFO || _intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.MSECURFO) && _strInstrument.Trim() == "OPTCUR")
                            d = Convert.ToDouble(_strStrikePrice) / 10000;
                        else if (_intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.NSECURRENCY)
                            d = Convert.ToDouble(_strStrikePrice) / 10000000;
                        else
                            d = Convert.ToDouble(_strStrikePrice) / 100;
                        // A zero or negative result, such as from a raw strike of 0, is shown as
                        // an empty string.
                        if (d <= 0)
                            _strStrikePrice = "";
                        else
                        {
                            // Four decimals are used for OPTCUR on NSECURFO, for NSECURRENCY and
                            // for every MSECURFO row; all others get two. Continuing the examples,
                            // 1500 becomes "1500.00" and 0.25 becomes "0.2500".
                            if ((_intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.NSECURFO &&
                                _strInstrument.Trim() == "OPTCUR") ||
                                _intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.NSECURRENCY ||
                                _intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.MSECURFO)
                                _strStrikePrice = d.ToString("0.0000");
                            else
                                _strStrikePrice = d.ToString("0.00"); 
                        }
                        _strOptionType = drOrderBook[((int)Enumerations.ReturnFileFieldRename.OPTION_TYPE).ToString()].ToString().Trim();
                        if (_strOptionType == "XX")
                            _strOptionType = "";
                        _strPriceTick = drOrderBook[((int)Enumerations.ReturnFileFieldRename.PRICE_TICK_SIZE).ToString()].ToString().Trim();
                        _strMarketLot = drOrderBook[((int)Enumerations.ReturnFileFieldRename.MARKET_LOT).ToString()].ToString().Trim();
                        _strDecimalLocator = drOrderBook[((int)Enumerations.ReturnFileFieldRename.DECIMAL_LOCATOR_FLAG).ToString()].ToString().Trim();
                        // The SCRIP_CODE value is kept as the token and sent back under SCRIP_CODE
                        // on cancellation.
                        _strToken = drOrderBook[((int)Enumerations.ReturnFileFieldRename.SCRIP_CODE).ToString()].ToString().Trim();

                        _strBuyOrSell = drOrderBook[((int)Enumerations.ReturnFileFieldRename.BUY_SELL_INDICATOR).ToString()].ToString().Trim();
                        _strPrice = drOrderBook[((int)Enumerations.ReturnFileFieldRename.PRICE).ToString()].ToString().Trim();
                        _strExchangeOrderNo = drOrderBook[((int)Enumerations.ReturnFileFieldRename.EXCH_ORDER_REF_NO).ToString()].ToString().Trim();
                        // An exchange order number of "0" is blanked for display.
                        // SubmitOrderForCancellation turns an empty value back into "0".
                        if (_strExchangeOrderNo == "0")
                            _strExchangeOrderNo = "";
                        _strOrderTypeVal = drOrderBook[((int)Enumerations.ReturnFileFieldRename.ORDER_TYPE).ToString()].ToString().Trim();
                        // The text comes from CommonMethods.GetOrderType. For MCX only, order type
                        // values 8, 9, 10 and 11 override it with RL.
                        _strOrderTypeText = CommonMethods.GetOrderType(_strOrderTypeVal);
                        if (_strExchange == "MCX" && (_strOrderTypeVal == "8" || _strOrderTypeVal == "9" || _strOrderTypeVal == "10" || _strOrderTypeVal == "11"))
                            _strOrderTypeText = "RL";
                        _strValidityVal = drOrderBook[((int)Enumerations.ReturnFileFieldRename.VALIDITY_TYPE).ToString()].ToString().Trim();
                        // Depends on the exchange and instrument, so those must already be set.
                        // SubmitOrderForCancellation compares this text with GTD, EOTODY and DAY.
                        _strValidityText = CommonMethods.GetValidityDesc(_strExchange, _strValidityVal, _strInstrument);
                        // Unlike the neighbouring fields, the quantities are not trimmed, so the
                        // "0" and empty checks in SubmitOrderForCancellation see the raw column
                        // text.
                        _strOriginalQty = drOrderBook[((int)Enumerations.ReturnFileFieldRename.ORIGINAL_QTY).ToString()].ToString();
                        _strPendingQty = drOrderBook[((int)Enumerations.ReturnFileFieldRename.PENDING_QTY).ToString()].ToString();
                        _strDays = drOrderBook[((int)Enumerations.ReturnFileFieldRename.NO_DAYS).ToString()].ToString().Trim();
                        // A day count of "0" is blanked. For GTD orders the cancellation sends
                        // this field as it stands, so it may go out empty.
                        if (_strDays.Trim() == "0")
                            _strDays = "";
                        _strAMOID = drOrderBook[((int)Enumerations.ReturnFileFieldRename.AMO_ID).ToString()].ToString().Trim();
                        // The USER_TAG column supplies the product type value. It is turned into
                        // text using the segment and the manager version.
                        _strProdductTypeVal = drOrderBook[((int)Enumerations.ReturnFileFieldRename.USER_TAG).ToString()].ToString().Trim();
                        _strProdductTypeText = CommonMethods.GetProductTypeText(_strProdductTypeVal, _intMappedMarketSegmentId, strManagerVersion);
                        _strDisclosedQty = drOrderBook[((int)Enumerations.ReturnFileFieldRename.DISCLOSED_QTY).ToString()].ToString().Trim();
                        _strTriggerPrice = drOrderBook[((int)Enumerations.ReturnFileFieldRename.TRIGGER_PRICE).ToString()].ToString().Trim();

                        // The raw time is stored here; the OrderTime property formats it when
                        // read.
                        _strOrderTimeInSec = drOrderBook[((int)Enumerations.ReturnFileFieldRename.ORDER_STATUS_LASTUPDTIME).ToString()].ToString().Trim();
                        _strClientOrderNo = drOrderBook[((int)Enumerations.ReturnFileFieldRename.CL_ORDER_REF_NO).ToString()].ToString().Trim();
                        // Columns 430, 5040 and 462 are read by literal name. DataRow throws if a
                        // named column is missing, which ends loading through the catch below.
                        _strNewClientOrderNo = drOrderBook["430"].ToString().Trim();
                        _strOrderErrorString = drOrderBook[((int)Enumerations.ReturnFileFieldRename.ERROR_STRING).ToString()].ToString().Trim();
                        // The status text produced here is what gates cancellation: only PENDING,
                        // AMO SUBMITTED and OMS XMITTED are acted on.
                        _strOrderStatus = CommonMethods.GetOrderStatus(drOrderBook[((int)Enumerations.ReturnFileFieldRename.ORDER_STATUS).ToString()].ToString().Trim());
                        _strParticipantID = drOrderBook[((int)Enumerations.ReturnFileFieldRename.MTM_SETTLEMENT_MEMBERID).ToString()].ToString().Trim();
                        _strPOS = drOrderBook["5040"].ToString().Trim();
                        _strSPOS = drOrderBook["462"].ToString().Trim();

                        // Each optional column maps an empty value to 0 and otherwise uses
                        // Convert.ToInt32. A non-integer such as "7.5" throws FormatException,
                        // which stops loading with _IsSuccess still false. Add would throw on a
                        // repeated key, but this runs once per instance on a dictionary that
                        // starts empty.
                        if (drOrderBook.Table.Columns.Contains("Frequency"))
                            _dMSXFIMYieldParameters.Add("Frequency", drOrderBook["Frequency"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["Frequency"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("CouponRate"))
                            _dMSXFIMYieldParameters.Add("CouponRate", drOrderBook["CouponRate"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["CouponRate"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("FaceValue"))
                            _dMSXFIMYieldParameters.Add("FaceValue", drOrderBook["FaceValue"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["FaceValue"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("Period"))
                            _dMSXFIMYieldParameters.Add("Period", drOrderBook["Period"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["Period"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("Redumption"))
                            _dMSXFIMYieldParameters.Add("Redumption", drOrderBook["Redumption"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["Redumption"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("Redumption_100"))
                            _dMSXFIMYieldParameters.Add("Redumption_100", drOrderBook["Redumption_100"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["Redumption_100"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("NoOfCoupons"))
                            _dMSXFIMYieldParameters.Add("NoOfCoupons", drOrderBook["NoOfCoupons"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["NoOfCoupons"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("AccuredDays"))
                            _dMSXFIMYieldParameters.Add("AccuredDays", drOrderBook["AccuredDays"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["AccuredDays"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("AccuredInterest"))
                            _dMSXFIMYieldParameters.Add("AccuredInterest", drOrderBook["AccuredInterest"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["AccuredInterest"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("DaysInMonth"))
                            _dMSXFIMYieldParameters.Add("DaysInMonth", drOrderBook["DaysInMonth"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["DaysInMonth"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("MonthsInYear"))
                            _dMSXFIMYieldParameters.Add("MonthsInYear", drOrderBook["MonthsInYear"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["MonthsInYear"].ToString().Trim()));
                        if (drOrderBook.Table.Columns.Contains("MarginTypeIndicator"))
                            _dMSXFIMYieldParameters.Add("MarginTypeIndicator", drOrderBook["MarginTypeIndicator"].ToString().Trim() == String.Empty ? 0 : Convert.ToInt32(drOrderBook["MarginTypeIndicator"].ToString().Trim()));
                        // COL is optional; without the column _strCOL stays empty and no
                        // SMART_ORDER_ID is ever sent.
                        if (drOrderBook.Table.Columns.Contains(((int)Enumerations.ReturnFileFieldRename.COL).ToString()))
                        {
                            _strCOL = drOrderBook[((int)Enumerations.ReturnFileFieldRename.COL).ToString()].ToString().Trim();
                        }

                        // Set only after every field above has been read, so a partial load never
                        // reports success.
                        _IsSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed. Fields assigned before the failure keep their
                // values, and _IsSuccess stays false.
                ErrorLog.WriteLog("OrderDetails", "OrderDetailsConstructor", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Builds a cancellation message from the loaded fields and passes it, with strOCMsmqPath,
        /// to GatewayManager.SubmitOrderForCancellation. strParticipantID is used only for the
        /// BSECURRENCY and BSECURFO segments. For any other status the method returns without
        /// sending and without error.
        /// </summary>
        public void SubmitOrderForCancellation(string strOCMsmqPath, string strParticipantID)
        {
            string strFinalString = string.Empty;
            try
            {
                // A fresh builder on each call, so a second call does not append to the previous
                // message.
                sbOrderString = new StringBuilder();
                
                if (_strOrderStatus == "PENDING" || _strOrderStatus == "AMO SUBMITTED" || _strOrderStatus == "OMS XMITTED")
                {
                    // The quantity sent is the pending quantity if non-zero, else the original
                    // quantity, else "1". For example, pending "0" and original "500" send "500";
                    // both "0" send "1".
                    string strOriginalQty = _strPendingQty;
                    if (_strPendingQty == "0" || string.IsNullOrEmpty(_strPendingQty))
                        strOriginalQty = _strOriginalQty;
                    if (strOriginalQty == "0" || string.IsNullOrEmpty(strOriginalQty))
                        strOriginalQty = "1";
                    // These defaults and the EQUITIES reset rewrite the instance's fields. After a
                    // call, DisclosedQty, ExchangeOrderNo and InstrumentName return the rewritten
                    // values.
                    if (string.IsNullOrEmpty(_strDisclosedQty))
                        _strDisclosedQty = "0";
                    if (string.IsNullOrEmpty(_strExchangeOrderNo))
                        _strExchangeOrderNo = "0";
                    if (_strInstrument == "EQUITIES")
                        _strInstrument = string.Empty;

                    // The transaction code is written first; the remaining pairs follow in the
                    // order below, each as tag=value|.
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.TRANSACTION_CODE).ToString(), ((int)Enumerations.TransactionCodes.ORDER_CANCELLATION).ToString());

                    // The mapped segment id is converted back to the normal segment id for the
                    // outgoing message.
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.MARKET_SEGMENT_ID).ToString(),
                        CommonMethods.ConvertFromMappedSegmentIdToNormal(_intMappedMarketSegmentId).ToString());
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.INSTTYPE).ToString(),
                        _strOCToken);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.SCRIP_CODE).ToString(),
                        _strToken);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.ORDER_TYPE).ToString(),
                        _strOrderTypeVal);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.BUY_SELL_INDICATOR).ToString(),
                        _strBuyOrSell);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.ORIGINAL_QTY).ToString(),
                        strOriginalQty);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.DISCLOSED_QTY).ToString(),
                        _strDisclosedQty);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.PRICE).ToString(),
                        _strPrice);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.TRIGGER_PRICE).ToString(),
                        _strTriggerPrice);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.VALIDITY_TYPE).ToString(),
                        _strValidityVal);
                    // NO_DAYS is written only for GTD, using the stored days, and for EOTODY,
                    // always as 0. Other validities omit the tag entirely.
                    if (_strValidityText == "GTD")
                        addToOrderString(((int)Enumerations.OrderFileFieldRename.NO_DAYS).ToString(),
                            _strDays);
                    else if (_strValidityText == "EOTODY")
                        addToOrderString(((int)Enumerations.OrderFileFieldRename.NO_DAYS).ToString(),
                            "0");
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.USER_ID).ToString(),
                        _strUserId);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.EXCH_ORDER_REF_NO).ToString(),
                        _strExchangeOrderNo);
                    // The origin type is always the ORDER_ENTRY_NNF constant.
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.ORIGIN_TYPE).ToString(), ((int)Enumerations.OrderOriginTypes.ORDER_ENTRY_NNF).ToString());
                    // The raw time value is sent here, not the HH:mm:ss text from OrderTime.
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.SYSTEM_TIME).ToString(), _strOrderTimeInSec);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.INSTRUMENT_CODE).ToString(),
                        _strInstrument);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.SECURITY_CODE).ToString(),
                        _strSymbol);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.SERIES).ToString(),
                        _strSeries);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.EXPIRY_DATE).ToString(),
                        _strExpirydate);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.STRIKE_PRICE).ToString(),
                        _strStrikePrice);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.OPTION_TYPE).ToString(),
                        _strOptionType);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.MARKET_LOT).ToString(),
                        _strMarketLot);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.PRICE_TICK_SIZE).ToString(),
                        _strPriceTick);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.GTWAY_CNTR_ORDER_REFNO).ToString(),
                        _strGatewayOrderNo);
                    addToOrderString(((int)Enumerations.ReturnFileFieldRename.CL_ORDER_REF_NO).ToString(), _strClientOrderNo);
                    addToOrderString(((int)Enumerations.OrderFileFieldRename.USER_TAG).ToString(), _strProdductTypeVal);

                    // An OMS XMITTED order also carries CONVERT_AMO=1.
                    if (_strOrderStatus == "OMS XMITTED")
                        addToOrderString(((int)Enumerations.OrderFileFieldRename.CONVERT_AMO).ToString(), "1");

                    // Only for MSECURRENCY, NSECURRENCY or MSECURFO orders with DAY validity: COL
                    // OFF sends SMART_ORDER_ID 1 and ON sends 2. Any other COL value, including
                    // empty, adds no tag.
                    if ((_intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.MSECURRENCY ||
                        _intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.NSECURRENCY ||
                        _intMappedMarketSegmentId == (int)CommonMethods.MappedMarketSegmentId.MSECURFO) && _strValidityText == "DAY")
                    {
                        if (_strCOL == "OFF")
                            addToOrderString(((int)Enumerations.OrderFileFieldRename.SMART_ORDER_ID).ToString(), "1");
                        else if (_strCOL == "ON")
                            addToOrderString(((int)Enumerations.OrderFileFieldRename.SMART_ORDER_ID).ToString(), "2");
                    }

                    // The segment test uses the normal id after conversion. These BSE segments
                    // write the caller's participant id under BENEFICIARY_CLIENTID, while all
                    // others write the loaded id under MTM_SETTLEMENT_MEMBERID.
                    if (CommonMethods.ConvertFromMappedSegmentIdToNormal(_intMappedMarketSegmentId) == (int)CommonMethods.IBSEMarketSegmentId.BSECURRENCY
                        || CommonMethods.ConvertFromMappedSegmentIdToNormal(_intMappedMarketSegmentId) == (int)CommonMethods.IBSEMarketSegmentId.BSECURFO)
                    {
                        // comnet override 
                        addToOrderString(((int)Enumerations.OrderFileFieldRename.BENEFICIARY_CLIENTID).ToString(),
                            strParticipantID);
                    }
                    else
                    {
                        //Actual Exch id b4 comnet override 
                        addToOrderString(((int)Enumerations.OrderFileFieldRename.MTM_SETTLEMENT_MEMBERID).ToString(),
                            _strParticipantID);
                    }

                    // The finished string ends with a trailing | separator from the last pair.
                    strFinalString = sbOrderString.ToString();
                    GatewayManager.SubmitOrderForCancellation(strFinalString, strOCMsmqPath);
                }
            }
            catch
            {
                // Unlike loading, failures here, including those from the gateway call, propagate
                // to the caller.
                throw;
            }
        }
        /// <summary>
        /// Appends one pair to sbOrderString, so it must follow the builder's creation in
        /// SubmitOrderForCancellation. For example, strTag "A" and strValue "B" append "A=B|", and
        /// an empty value appends "A=|".
        /// </summary>
        private void addToOrderString(string strTag, string strValue)
        {
            try
            {
                sbOrderString.Append(strTag).Append("=").Append(strValue).Append("|");
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
