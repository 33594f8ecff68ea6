/*
 * Builds fixed-layout binary scanner requests for batches of instrument tokens, sends them through
 * FeedCacheClient, and turns the fixed-size binary replies into pipe-delimited "tag=value" text.
 * It also wraps stored procedures that read alert signs, bhav copy rows, condition definitions,
 * property mappings and scrip details. The header fields, the conditions in arrAlertDetails and
 * the Tokens map are instance state that must be set before WriteFilterWatchAlert runs.
 * WriteFilterWatchAlert cuts Tokens into batches of 50; for each batch,
 * SendFilerWatchRequestToEngine packs a 1162-byte request and ParseResponse decodes the 7261-byte
 * reply. Each database wrapper opens the configured database by name and runs one procedure; on
 * any exception it logs and returns null, except GetScripData, which returns an empty string.
 */
using DaldeRel;
using MSMQHandler;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using Newtonsoft.Json;

namespace IxtaRix
{
    /// <summary>
    /// Request header values, alert conditions and the token map live here as mutable fields.
    /// SendFilerWatchRequestToEngine reads them, so they must be assigned before a send.
    /// </summary>
    public class FilterWatchAlert
    {
        #region Global Variables

        /// <summary>
        /// Header values packed at the front of every request, in this order: timestamp, alpha
        /// characters, message code, error code, second timestamp text, message length.
        /// </summary>
        private int iTimeStamp;
        private string strAlphaChar;
        private int iMsgCode;
        private int iErrorCode;
        private string strTimeStamp1;
        private int iMsgLength;
        private double _InterestRate = 0;
        private double _Dividend = 0;
        private bool _ChkIndexScrip = false;
        private int iMarketSegmentId;
        /// <summary>
        /// Conditions sent with every batch. Each element becomes a 34-byte entry in a 680-byte
        /// block, so at most 20 fit. The array must be non-null before sending.
        /// </summary>
        public FilterWatchAlertDetails[] arrAlertDetails;
        private string strDealerCode;
        private string strClientID;
        private string strRemarks;
        private int iRecords;
        private string strEvtScannerRemarks;

        private string sDealerId;
        private string sGroupId;

        /// <summary>
        /// SendFilerWatchRequestToEngine overwrites both counts from arrAlertDetails and the batch
        /// size, so values a caller sets beforehand are replaced.
        /// </summary>
        private short intNoOfRecords;
        private short intNoOfTokens;
        private char[] intMultipleTokens;
        private long iQueryStampId;

        /// <summary>
        /// Copied into the last two bytes of every alert entry, so all conditions in one request
        /// share it.
        /// </summary>
        private short iAlertSubscriptionType;

        public string DealerId
        {
            get { return sDealerId; }
            set { sDealerId = value; }
        }

        public string GroupId
        {
            get { return sGroupId; }
            set { sGroupId = value; }
        }

        public double InterestRate
        {
            get { return _InterestRate; }
            set
            {
                if (_InterestRate != value)
                {
                    _InterestRate = value;
                }
            }
        }

        public double Dividend
        {
            get { return _Dividend; }
            set
            {
                if (_Dividend != value)
                {
                    _Dividend = value;
                }
            }
        }

        public bool ChkIndexScrip
        {
            get { return _ChkIndexScrip; }
            set
            {
                if (_ChkIndexScrip != value)
                {
                    _ChkIndexScrip = value;
                }
            }
        }

        public short NoOfRecords
        {
            get { return intNoOfRecords; }
            set { intNoOfRecords = value; }
        }

        public short NoOfTokens
        {
            get { return intNoOfTokens; }
            set { intNoOfTokens = value; }
        }

        public char[] MultipleTokens
        {
            get { return intMultipleTokens; }
            set { intMultipleTokens = value; }
        }

        public long QueryStampId
        {
            get { return iQueryStampId; }
            set { iQueryStampId = value; }
        }

        public short AlertSubscriptionType
        {
            get { return iAlertSubscriptionType; }
            set { iAlertSubscriptionType = value; }
        }

        #endregion Global Variables

        #region Public Properties

        /// <summary>
        /// The packing code reads these header values as they stand at send time; nothing here
        /// validates their widths.
        /// </summary>
        public int TimeStamp
        {
            get { return iTimeStamp; }
            set { iTimeStamp = value; }
        }

        public string AlphaChar
        {
            get { return strAlphaChar; }
            set { strAlphaChar = value; }
        }

        public int MsgCode
        {
            get { return iMsgCode; }
            set { iMsgCode = value; }
        }

        public int ErrorCode
        {
            get { return iErrorCode; }
            set { iErrorCode = value; }
        }

        public string TimeStamp1
        {
            get { return strTimeStamp1; }
            set { strTimeStamp1 = value; }
        }

        public int MsgLength
        {
            get { return iMsgLength; }
            set { iMsgLength = value; }
        }

        public int MarketSegmentId
        {
            get { return iMarketSegmentId; }
            set { iMarketSegmentId = value; }
        }

        public string DealerCode
        {
            get { return strDealerCode; }
            set { strDealerCode = value; }
        }

        public string ClientID
        {
            get { return strClientID; }
            set { strClientID = value; }
        }

        public string Remarks
        {
            get { return strRemarks; }
            set { strRemarks = value; }
        }

        public int Records
        {
            get { return iRecords; }
            set { iRecords = value; }
        }

        public string EvtScannerRemarks
        {
            get { return strEvtScannerRemarks; }
            set { strEvtScannerRemarks = value; }
        }

        public int Token1
        {
            get { return intToken; }
            set { intToken = value; }
        }

        public long Inputvalue
        {
            get { return iInputValue; }
            set { iInputValue = value; }
        }

        #endregion Public Properties

        #region Public Dictionaries

        /// <summary>
        /// Maps a market segment id (key) to a token (value). Both strings must parse as Int32 when
        /// packed, or the request for that batch fails.
        /// </summary>
        public Dictionary<string, string> Tokens { get; set; }

        public Dictionary<string, string> PredefinedIds { get; set; }

        public Dictionary<string, string> QueryStampIds = new Dictionary<string, string>();

        #endregion Public Dictionaries

        #region Private Vars

        private int intToken;
        private long iInputValue;

        #endregion Private Vars

        #region Public Methods

        /// <summary>
        /// Runs stp_GetAlertSign with no arguments and returns every result set. If opening or
        /// executing fails, it logs and returns null, not the empty DataSet created above.
        /// </summary>
        public DataSet GetAlertSign(string strODINConnection)
        {
            DataSet dstGetAlertSign = new DataSet();
            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strODINConnection);
                dstGetAlertSign = dbContaxConnection.ExecuteDataSet("stp_GetAlertSign");
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertSign", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dstGetAlertSign;
        }

        /// <summary>
        /// intMode 1 reads stp_GetBhavCopyDataForLanteTor; any other value reads the dummy
        /// procedure with the same two arguments. Only the first table is returned, and a result
        /// with no tables throws inside the try, which yields null.
        /// </summary>
        public DataTable GetBhavCopyData(string strODINConnection, int intMktSegmentId, int intToken, int intMode)
        {
            DataTable dtBhavCopyData = null;
            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strODINConnection);
                if (intMode == 1)
                    dtBhavCopyData = dbContaxConnection.ExecuteDataSet("stp_GetBhavCopyDataForLanteTor", intMktSegmentId, intToken).Tables[0];
                else
                    dtBhavCopyData = dbContaxConnection.ExecuteDataSet("stp_GetDummyBhavCopyDataForLanteTor", intMktSegmentId, intToken).Tables[0];
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetBhavCopyData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dtBhavCopyData;
        }

        /// <summary>
        /// Returns the first table of stp_GetConditionIds for one predefined id, or null after
        /// logging any failure.
        /// </summary>
        public DataTable GetConditionIds (string strWebAdminConnection, int iPreDefineId)
        {
            DataTable dtGetConditions = null;
            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strWebAdminConnection);
                dtGetConditions = dbContaxConnection.ExecuteDataSet("stp_GetConditionIds", iPreDefineId).Tables[0];
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetConditionIds", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dtGetConditions;
        }
        
        /// <summary>
        /// Returns every result set of stp_GetAllProperties, or null when the call fails.
        /// </summary>
        public DataSet GetAllProperties(string strWAConnection)
        {
            DataSet dstAllPropertyRecords = null;
            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strWAConnection);
                dstAllPropertyRecords = dbContaxConnection.ExecuteDataSet("stp_GetAllProperties");
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dstAllPropertyRecords;
        }

        /// <summary>
        /// The source id goes to stp_GetMappedProperties as a string; it returns all result sets,
        /// or null on failure.
        /// </summary>
        public DataSet GetTargetPropertiesDetails(string strWebAdminConnection, string iSourceId)
        {
            DataSet dstGetSourceTargetDetails = null;
            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strWebAdminConnection);
                dstGetSourceTargetDetails = dbContaxConnection.ExecuteDataSet("stp_GetMappedProperties", iSourceId);
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetConditionIds", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dstGetSourceTargetDetails;
        }

        /// <summary>
        /// Returns the stored conditions for one user id, or null when the lookup throws.
        /// </summary>
        public DataSet GetAlertConditions(string strUserId, string strWAConnection)
        {
            DataSet dstAlertConditions = null;
            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strWAConnection);
                dstAlertConditions = dbContaxConnection.ExecuteDataSet("stp_GetUserConditions", strUserId);
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dstAlertConditions;
        }

        /// <summary>
        /// Runs the delete procedure for one user and condition and returns whatever result sets it
        /// produces; null means the call threw.
        /// </summary>
        public DataSet DeleteConditions(string strUserCode, string strCondition, string strWAConnection)
        {
            DataSet dstDeleteConditions = new DataSet();

            try
            {
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strWAConnection);
                dstDeleteConditions = dbContaxConnection.ExecuteDataSet("stp_DeleteUserConditions", strUserCode, strCondition);
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertsData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dstDeleteConditions;
        }

        /// <summary>
        /// Splits Tokens into batches, sends one request per batch and concatenates the decoded
        /// texts. For example, 120 tokens make batches of 50, 50 and 20, so there are three
        /// requests, and the result is the records of all three joined together.
        /// </summary>
        public string WriteFilterWatchAlert(string strManagerVersion)
        {
            // remainingTokens starts as the same dictionary, but each Skip(50) builds a new one,
            // so Tokens itself is never modified. A null Tokens makes Take throw, and that is not
            // caught here.
            Dictionary<string, string> remainingTokens = Tokens;
            string ParsedResponse = string.Empty;
            List<Dictionary<string, string>> lstTokens = new List<Dictionary<string, string>>();

            // The do-while runs at least once, so an empty Tokens still yields one empty batch and
            // therefore one request with a token count of zero.
            do
            {
                // Fifty matches the 400-byte token block in the request (50 pairs of 8 bytes) and
                // the 50 record slots in the reply.
                Dictionary<string, string> newTokensMaps = remainingTokens.Take(50) // take 50 tokens map per request
                                       .ToDictionary(y => y.Key, y => y.Value);

                lstTokens.Add(newTokensMaps);

                remainingTokens = remainingTokens.Skip(50) // skip 50 tokens map and update with rest of the map
                              .ToDictionary(y => y.Key, y => y.Value);

            } while (remainingTokens.Any());

            // Batches go out in order. A failed send returns null, and ParseResponse turns null
            // into an empty string, so a failed batch adds nothing to the result instead of
            // stopping the loop.
            foreach (var tm in lstTokens)
            {
                byte[] arrResponse = SendFilerWatchRequestToEngine(strManagerVersion, tm);

                ParsedResponse += ParseResponse(arrResponse);
            }

            return ParsedResponse;
        }

        /// <summary>
        /// Decodes one reply into "tag=value|" pairs, with one "$"-terminated record per filled
        /// slot. An empty string means the reply was missing, had the wrong size, or failed before
        /// any record was appended.
        /// </summary>
        private string ParseResponse(byte[] baResponse)
        {
            StringBuilder FilterWatchResponse = new StringBuilder();

            try
            {
                int nTokenDataLength;

                nTokenDataLength = 144;
                int nTokenMaxCount = 50;
                int nIntegerSize = 4;
                int nLongSize = 8;
                // A 46-byte header, 50 records of 144 bytes and 15 trailing bytes: 46 + 7200 + 15
                // = 7261.
                int nTotalResponseSize = 46 + (nTokenDataLength * nTokenMaxCount) + 15;

                // Any other length, including the null returned after a failed send, gives an
                // empty string rather than a partial parse.
                if (baResponse == null || baResponse.Length != nTotalResponseSize)
                {
                    return FilterWatchResponse.ToString();
                }
                
                var strClientId = BitConverter.ToString(baResponse.Skip(26).Take(10).ToArray()); // Client Id
                var strGroupId = BitConverter.ToString(baResponse.Skip(36).Take(10).ToArray()); // Group Id

                var sTokenData = BitConverter.ToString(baResponse.Skip(46 + (nTokenDataLength * nTokenMaxCount)).Take(15).ToArray());//Token Data

                // Slices the 7200-byte record area into 50 arrays of 144 bytes each, one per slot.
                var bTokenBytes = baResponse.Skip(46).Take(nTokenDataLength * nTokenMaxCount).ToArray();
                var lstTokens = new List<byte[]>();
                for (int i = 0; i < bTokenBytes.Length; i += nTokenDataLength)
                    lstTokens.Add(bTokenBytes.Skip(i).Take(nTokenDataLength).ToArray());

                foreach (var arrTokenData in lstTokens)
                {
                    // Offsets within a record: eight 4-byte ints end at 32, the last traded time
                    // ends at 40, the fields through the price divisor end at 112, and four 8-byte
                    // doubles end exactly at 144.
                    int nIndex = 0;

                    // Values are read with BitConverter in host byte order, the same order
                    // SendFilerWatchRequestToEngine uses when it writes.
                    var nToken = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                    var nExchangeSegment = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                    // Slots whose token or segment is zero or negative are empty and produce no
                    // output.
                    if (nToken > 0 && nExchangeSegment > 0)
                    {
                        var nOpen = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nHigh = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nLow = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nLCPrice = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nLTPrice = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nLTQuantity = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var lLtt = BitConverter.ToInt64(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); // Last Traded Time
                        // The raw long passes through CommonMethods.ConvertToDate with this format
                        // and is emitted as text under tag 74.
                        var sLtt = CommonMethods.ConvertToDate((double)lLtt, "dd-MMM-yyyy HHmmss");
                        nIndex += nLongSize;

                        var nLongPTPrice = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        // Read as an 8-byte double, unlike the integer price fields around it, and
                        // divided by the price divisor further down.
                        var lVW_Average = BitConverter.ToDouble(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        var nVWAPChange = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nBestBidPrice = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nBestOfferPrice = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nLowerCircuit = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nUpperCircuit = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nPreviousClose = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var lBestBidQty = BitConverter.ToInt64(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        var lBestOfferQty = BitConverter.ToInt64(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        var nATP = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var nPercentChange = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var lOpenInterest = BitConverter.ToInt64(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        // Scale for every price in this record. For example, 123450 with a divisor
                        // of 100 becomes 1234.5. A zero divisor yields Infinity or NaN from double
                        // division rather than an exception.
                        var nPriceDivisor = BitConverter.ToInt32(arrTokenData.Skip(nIndex).Take(nIntegerSize).ToArray(), 0); nIndex += nIntegerSize;

                        var dAdditional1 = BitConverter.ToDouble(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        var dAdditional2 = BitConverter.ToDouble(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        var dAdditional3 = BitConverter.ToDouble(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        var dAdditional4 = BitConverter.ToDouble(arrTokenData.Skip(nIndex).Take(nLongSize).ToArray(), 0); nIndex += nLongSize;

                        // Net change is taken from the raw integers before scaling: 123450 -
                        // 120000 = 3450, which becomes 34.5 with a divisor of 100.
                        int nNetChange = nLTPrice - nPreviousClose;

                        double dHigh = (double)nHigh / (double)nPriceDivisor;
                        double dLCPrice = (double)nLCPrice / (double)nPriceDivisor;
                        double dLTPrice = (double)nLTPrice / (double)nPriceDivisor;
                        double dVW_Average = (double)lVW_Average / nPriceDivisor;
                        double dBestBidPrice = (double)nBestBidPrice / (double)nPriceDivisor;
                        double dBestOfferPrice = (double)nBestOfferPrice / (double)nPriceDivisor;
                        double dLowerCircuit = (double)nLowerCircuit / (double)nPriceDivisor;
                        double dUpperCircuit = (double)nUpperCircuit / (double)nPriceDivisor;
                        double dPreviousClose = (double)nPreviousClose / (double)nPriceDivisor;
                        double dNetChange = (double)nNetChange / (double)nPriceDivisor;
                        // Both changes use a fixed scale of 100 whatever the divisor, so 250
                        // becomes 2.5.
                        double dVWAPChange = nVWAPChange / 100d;
                        double dPercentChange = nPercentChange / 100d;

                        // Doubles are formatted with the current culture through string
                        // concatenation. Open and low are scaled inline, while quantities, ATP,
                        // open interest and nLongPTPrice are emitted unscaled.
                        FilterWatchResponse.Append("1=" + nExchangeSegment + "|7=" + nToken + "|");

                        FilterWatchResponse.Append("2=" + (double)nOpen / nPriceDivisor + "|3=" + dHigh + "|");

                        FilterWatchResponse.Append("5=" + (double)nLow / nPriceDivisor + "|6=" + dLCPrice + "|");

                        FilterWatchResponse.Append("8=" + dLTPrice + "|9=" + nLTQuantity + "|74=" + sLtt + "|");

                        FilterWatchResponse.Append("79=" + nLongPTPrice + "|91=" + dVW_Average + "|");

                        FilterWatchResponse.Append("99=" + dVWAPChange + "|80=" + dBestBidPrice + "|");

                        FilterWatchResponse.Append("77=" + dBestOfferPrice + "|78=" + dLowerCircuit + "|");

                        FilterWatchResponse.Append("75=" + dUpperCircuit + "|76=" + dPreviousClose + "|");

                        FilterWatchResponse.Append("81=" + lBestBidQty + "|82=" + lBestOfferQty + "|");

                        FilterWatchResponse.Append("393=" + dNetChange + "|88=" + nATP + "|89=" + dPercentChange + "|");

                        FilterWatchResponse.Append("102=" + dAdditional1 + "|104=" + dAdditional3 + "|");

                        FilterWatchResponse.Append("103=" + dAdditional2 + "|105=" + dAdditional4 + "|");

                        // The "$" after the divisor tag closes one record, so records from
                        // concatenated batches stay separable.
                        FilterWatchResponse.Append("71=" + lOpenInterest + "|399=" + nPriceDivisor + "$");
                    }

                }

            }
            catch (Exception e)
            {
                // After an exception, the records appended so far are still returned.
                ErrorLog.WriteLog("FilterWatchAlert.cs", "ParseResponse", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }

            return FilterWatchResponse.ToString();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Packs the instance state, the conditions and one token batch into a zero-filled
        /// 1162-byte buffer, sends it, and returns the raw reply. It returns null if packing or
        /// sending throws.
        /// </summary>
        public byte[] SendFilerWatchRequestToEngine(string strManagerVersion, Dictionary<string, string> lstTokens)
        {
            byte[] arrResponse = null;

            try
            {
                // The header is 4+3+2+2+9+2 = 22 bytes, followed by 4 skipped bytes, so the client
                // id starts at offset 26 and the group id at 36, the same offsets ParseResponse
                // reads in the reply.
                byte[] baTimeStamp = BitConverter.GetBytes(Convert.ToInt32(iTimeStamp)); //iTimeStamp = 4 byte
                // Strings are copied at their full ASCII length while the offset advances by a
                // fixed width, so each must fit its slot: 3 for AlphaChar, 9 for TimeStamp1, 10
                // for client and group id, and 15 for remarks. A null string makes GetBytes throw,
                // which yields a null result.
                byte[] baAlphaChar = Encoding.ASCII.GetBytes(strAlphaChar);             //strAlphaChar = 3 byte
                // MsgCode and ErrorCode are ints, so GetBytes returns four bytes while the offset
                // moves by two. The next copy overwrites the upper two bytes, leaving the low two
                // in each slot.
                byte[] baMsgCode = BitConverter.GetBytes(iMsgCode);                     //nMsgCode = 2byte
                byte[] baErrorCode = BitConverter.GetBytes(iErrorCode);                 //nErrorCode = 2byte
                byte[] baTimeStamp1 = Encoding.ASCII.GetBytes(strTimeStamp1);           //sTimeStamp = 9byte
                byte[] baMsgLength = BitConverter.GetBytes(iMsgLength);                 //nMsgLength = 2bytes

                // Convert.ToSByte throws OverflowException above 127, and the catch turns that
                // into a null result. Otherwise the value is widened back into the short field and
                // written as 2 bytes.
                NoOfRecords = Convert.ToSByte(arrAlertDetails.Length);
                NoOfTokens = Convert.ToSByte(lstTokens.Count);
                byte[] baNoOfRecords = BitConverter.GetBytes(intNoOfRecords);
                byte[] baGroupId = Encoding.ASCII.GetBytes(sGroupId);
                byte[] baInterestRate = BitConverter.GetBytes(InterestRate);
                byte[] baDividend = BitConverter.GetBytes(Dividend);
                // A bool converts to a single byte, which matches the 1-byte slot.
                byte[] baChkIndexScrip = BitConverter.GetBytes(ChkIndexScrip);
                byte[] baQueryStampId = BitConverter.GetBytes(iQueryStampId);
                byte[] baAlertSubscriptionType = BitConverter.GetBytes(iAlertSubscriptionType);
                byte[] baNoOfTokens = BitConverter.GetBytes(intNoOfTokens);
                byte[] baMultipleTokens = null;
                byte[] baClientId = Encoding.ASCII.GetBytes(strClientID);
                byte[] baRemarks = Encoding.ASCII.GetBytes(strEvtScannerRemarks);

                // 65 bytes of header and fixed fields, 680 for alerts, 2 for the token count, 400
                // for tokens and 15 for remarks add up to 1162.
                int nTotalRequestSize = 1162; //sizeof(EVT_SCANNER_SEARCH_ALERTS_REQ)
                // A new array is zero-filled, so every gap and unused slot that is skipped rather
                // than written goes out as zero.
                byte[] baArrRequestBuffer = new byte[nTotalRequestSize];
                int nAllignOffset = 0;

                Buffer.BlockCopy(baTimeStamp, 0, baArrRequestBuffer, nAllignOffset, baTimeStamp.Length);
                nAllignOffset += 4; //4 byte

                Buffer.BlockCopy(baAlphaChar, 0, baArrRequestBuffer, nAllignOffset, baAlphaChar.Length);
                nAllignOffset += 3; //3 byte

                Buffer.BlockCopy(baMsgCode, 0, baArrRequestBuffer, nAllignOffset, baMsgCode.Length);
                nAllignOffset += 2; //2 byte

                Buffer.BlockCopy(baErrorCode, 0, baArrRequestBuffer, nAllignOffset, baErrorCode.Length);
                nAllignOffset += 2; //2 byte

                Buffer.BlockCopy(baTimeStamp1, 0, baArrRequestBuffer, nAllignOffset, baTimeStamp1.Length);
                nAllignOffset += 9; //9 byte

                Buffer.BlockCopy(baMsgLength, 0, baArrRequestBuffer, nAllignOffset, baMsgLength.Length);
                nAllignOffset += 2;//2 byte

                // Skips four bytes without writing; they stay zero.
                nAllignOffset += 4;

                Buffer.BlockCopy(baClientId, 0, baArrRequestBuffer, nAllignOffset, baClientId.Length); nAllignOffset += 10; //10 byte
                Buffer.BlockCopy(baGroupId, 0, baArrRequestBuffer, nAllignOffset, baGroupId.Length); nAllignOffset += 10; //10 byte
                Buffer.BlockCopy(baInterestRate, 0, baArrRequestBuffer, nAllignOffset, baInterestRate.Length); nAllignOffset += 8; //8 byte
                Buffer.BlockCopy(baDividend, 0, baArrRequestBuffer, nAllignOffset, baDividend.Length); nAllignOffset += 8; //8 byte
                Buffer.BlockCopy(baChkIndexScrip, 0, baArrRequestBuffer, nAllignOffset, baChkIndexScrip.Length); nAllignOffset += 1; //1 byte
                Buffer.BlockCopy(baNoOfRecords, 0, baArrRequestBuffer, nAllignOffset, baNoOfRecords.Length); nAllignOffset += 2; //2 byte

                // Each alert entry is 2+2+2+8+8+2+8+2 = 34 bytes, so the 680-byte block holds 20
                // entries.
                int nAlertSize = 0;

                foreach (var objAlertDetail in arrAlertDetails)
                {
                    byte[] baConditionProperty1 = BitConverter.GetBytes(objAlertDetail.ConditionProperty1);
                    Buffer.BlockCopy(baConditionProperty1, 0, baArrRequestBuffer, nAllignOffset, baConditionProperty1.Length); nAllignOffset += 2; //2 byte
                    nAlertSize += 2;

                    byte[] baOperator = BitConverter.GetBytes(objAlertDetail.Operator);
                    Buffer.BlockCopy(baOperator, 0, baArrRequestBuffer, nAllignOffset, baOperator.Length); nAllignOffset += 2; //2 byte
                    nAlertSize += 2;

                    byte[] baConditionProperty2 = BitConverter.GetBytes(objAlertDetail.ConditionProperty2);
                    Buffer.BlockCopy(baConditionProperty2, 0, baArrRequestBuffer, nAllignOffset, baConditionProperty2.Length); nAllignOffset += 2; //2 byte
                    nAlertSize += 2;

                    // QueryInputs needs at least two elements, each convertible to double. A
                    // missing or invalid entry throws and abandons the whole request.
                    byte[] baQueryInputs1 = BitConverter.GetBytes(Convert.ToDouble(objAlertDetail.QueryInputs[0]));
                    Buffer.BlockCopy(baQueryInputs1, 0, baArrRequestBuffer, nAllignOffset, baQueryInputs1.Length); nAllignOffset += 8; //8 byte
                    nAlertSize += 8; 

                    byte[] baQueryInputs2 = BitConverter.GetBytes(Convert.ToDouble(objAlertDetail.QueryInputs[1]));
                    Buffer.BlockCopy(baQueryInputs2, 0, baArrRequestBuffer, nAllignOffset, baQueryInputs2.Length); nAllignOffset += 8;//8 byte
                    nAlertSize += 8;

                    byte[] baAppendOperator = BitConverter.GetBytes(objAlertDetail.AppendOperator);
                    Buffer.BlockCopy(baAppendOperator, 0, baArrRequestBuffer, nAllignOffset, baAppendOperator.Length); nAllignOffset += 2; //2 byte
                    nAlertSize += 2;

                    // GetBytes(0) yields four zero bytes while the slot is eight wide; the other
                    // four are already zero from the array's initialization.
                    byte[] baReserved = BitConverter.GetBytes(0);
                    Buffer.BlockCopy(baReserved, 0, baArrRequestBuffer, nAllignOffset, baReserved.Length); nAllignOffset += 8; //8 byte
                    nAlertSize += 8;

                    Buffer.BlockCopy(baAlertSubscriptionType, 0, baArrRequestBuffer, nAllignOffset, baAlertSubscriptionType.Length); nAllignOffset += 2; //2 byte
                    nAlertSize += 2;
                }

                // Pads to the end of the 680-byte alert block. With 3 alerts, 680 - 102 = 578
                // bytes are skipped, which puts the token count at offset 745.
                int nAllignByteLengthForAlertFeild = 680 - nAlertSize;

                nAllignOffset += (nAllignByteLengthForAlertFeild);
                Buffer.BlockCopy(baNoOfTokens, 0, baArrRequestBuffer, nAllignOffset, baNoOfTokens.Length); nAllignOffset += 2; //2 byte

                int nTokenSize = 0;

                foreach (var dicToken in lstTokens)
                {
                    // Each pair is written token first, then market segment id: the dictionary
                    // value supplies the token and the key supplies the segment.
                    byte[] baToken = BitConverter.GetBytes(Convert.ToInt32(dicToken.Value));
                    Buffer.BlockCopy(baToken, 0, baArrRequestBuffer, nAllignOffset, baToken.Length); nAllignOffset += 4; //4 byte
                    nTokenSize += 4;

                    byte[] bamktsgmtId = BitConverter.GetBytes(Convert.ToInt32(dicToken.Key));
                    Buffer.BlockCopy(bamktsgmtId, 0, baArrRequestBuffer, nAllignOffset, bamktsgmtId.Length); nAllignOffset += 4; //4 byte
                    nTokenSize += 4;
                }

                // Pads the 400-byte token block. A 20-token batch writes 160 bytes and skips 240,
                // so the remarks start at offset 1147.
                int nAllignByteLengthForTokenFeild = 400 - nTokenSize;

                nAllignOffset += (nAllignByteLengthForTokenFeild);
                Buffer.BlockCopy(baRemarks, 0, baArrRequestBuffer, nAllignOffset, baRemarks.Length); nAllignOffset += 15; //15 byte

                // The full buffer goes to the feed cache, and the returned bytes are handed back
                // unchanged so ParseResponse can check their size.
                FeedCacheClient feedCacheClient = new FeedCacheClient();
                arrResponse = feedCacheClient.GetFilterWatchResponse(baArrRequestBuffer);
                ErrorLog.WriteLog("SetAlerts.cs", "WriteIntoNesperAlertQueue - Result", arrResponse.ToString());
            }
            catch (Exception e)
            {
                // Any exception during packing or sending is logged and leaves arrResponse null.
                ErrorLog.WriteLog("SetAlerts.cs", "WriteIntoNesperAlertQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }

            return arrResponse;
        }

        /// <summary>
        /// Looks up one scrip by token and market segment and flattens the first row into
        /// "tag=value|" text. An empty lookup or any failed conversion returns an empty string.
        /// </summary>
        public string GetScripData(string strODINConnection, int intToken, int intMktSegID)
        {
            string strSymbol = string.Empty, strSeries = string.Empty, strExpiryDate = string.Empty, strOptionType = string.Empty, strStrikePrice = string.Empty, strMktSegID = string.Empty, strTradingSymbol = string.Empty;
            int nToken = 0, nMktSegId = 0, intExchnageId = 0;
            string nRegularLot = string.Empty,nPriceTick = string.Empty,nPriceBdAttribute = string.Empty, strInstrument = string.Empty,strExchange = string.Empty;
            string strScripInfo = string.Empty;
            try
            {
                DataSet scripInfo = null;

                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strODINConnection);
                // The token is passed as a string among fixed filler arguments. Only the first row
                // of the first table is used, so a lookup with no rows throws and ends in an empty
                // result.
                scripInfo = dbContaxConnection.ExecuteDataSet("stp_SymbolLookUpforLanteTor", intMktSegID, "", intToken.ToString(), "", "", "0", "0", "", 'N', "");

                System.Data.DataTable topthreeScrip = scripInfo.Tables[0];

                strSymbol = topthreeScrip.Rows[0]["sSymbol"].ToString().Trim();

                strSeries = topthreeScrip.Rows[0]["sSeries"].ToString().Trim();
                // "XX" in the series column, and likewise in the option type column below, is
                // replaced by an empty value.
                if (strSeries.Trim() != "XX")
                    strSeries = strSeries.Trim();
                else
                    strSeries = string.Empty;

                // A numeric expiry is converted through CommonMethods.ConvertToDate; if the column
                // is not numeric, its raw text is kept instead.
                try
                {
                    strExpiryDate = CommonMethods.ConvertToDate(Convert.ToDouble(topthreeScrip.Rows[0]["nExpiryDate"].ToString()));
                }
                catch (Exception)
                {
                    strExpiryDate = topthreeScrip.Rows[0]["nExpiryDate"].ToString();
                }

                // These two date strings and "0" are treated as no expiry and cleared; any other
                // value is upper-cased.
                if (strExpiryDate.Trim() != "01Jan1980" && strExpiryDate.Trim() != "0" && strExpiryDate.ToUpper().Trim() != "01JAN2020")
                    strExpiryDate = strExpiryDate.ToUpper().Trim();
                else
                    strExpiryDate = string.Empty;

                // Segment 15 always gets an empty expiry, whatever the row holds.
                if (intMktSegID == 15)
                    strExpiryDate = string.Empty;

                strOptionType = topthreeScrip.Rows[0]["sOptionType"].ToString();
                if (strOptionType.Trim() != "XX")
                    strOptionType = strOptionType.Trim();
                else
                    strOptionType = string.Empty;

                // A strike price of -1 or 0 is cleared. Any other strike is kept in strMktSegID,
                // which is the value emitted under tag 34 after conversion.
                strStrikePrice = topthreeScrip.Rows[0]["nStrikePrice"].ToString();
                if (strStrikePrice.Trim() != "-1" && strStrikePrice.Trim() != "0")
                    strMktSegID = strStrikePrice.Trim();
                else
                    strMktSegID = string.Empty;

                nToken = Convert.ToInt32(topthreeScrip.Rows[0]["nToken"].ToString().Trim());
                nMktSegId = Convert.ToInt32(topthreeScrip.Rows[0]["nMarketSegmentId"].ToString().Trim());

                // nMktSegId comes from the row; the converted id is what tag 1 and the exchange
                // name lookup use.
                intExchnageId = CommonMethods.ConvertFromMappedSegmentIdToNormal(nMktSegId);

                nRegularLot = topthreeScrip.Rows[0]["nRegularLot"].ToString().Trim();
                nPriceTick = topthreeScrip.Rows[0]["nPriceTick"].ToString().Trim();
                nPriceBdAttribute = topthreeScrip.Rows[0]["nPriceBdAttribute"].ToString().Trim();

                strInstrument = topthreeScrip.Rows[0]["sInstrumentName"].ToString().Trim();
                // COM instruments become SPOT, the listed segment ids relabel the instrument as
                // EQUITIES, and any other name passes through unchanged.
                if (strInstrument == "COM")
                    strInstrument = "SPOT";
                else if (strInstrument == "COM" && nMktSegId != 257)
                    strInstrument = "SPOT";
                else if (nMktSegId == 512 || nMktSegId == 8192 || nMktSegId == 1 || nMktSegId == 8 || nMktSegId == 524288 || nMktSegId == 1048576)
                    strInstrument = "EQUITIES";
                strInstrument = strInstrument.ToString();

                strExchange = CommonMethods.GetExchangeName(intExchnageId);

                // CommonMethods.ConvertToRe receives 11 and "10000" for exchange 11 with OPTCUR,
                // receives 4096 and the row's nPriceBdAttribute for exchange 16, and gets no extra
                // arguments otherwise.
                if (intExchnageId == 11 && strInstrument == "OPTCUR")
                    strMktSegID = CommonMethods.ConvertToRe(strMktSegID, 11, "10000");
                else if (intExchnageId == 16)
                    strMktSegID = CommonMethods.ConvertToRe(strMktSegID, 4096, nPriceBdAttribute);
                else
                    strMktSegID = CommonMethods.ConvertToRe(strMktSegID);

                // Tags: 1 exchange id, 7 token, 31 symbol, 32 series, 33 expiry, 34 strike, 35
                // option type, 43 instrument, 200 exchange name, 47 regular lot, 48 price tick,
                // 399 price band attribute.
                strScripInfo = "1" + "=" + intExchnageId.ToString() + "|" + "7" + "=" + nToken.ToString() + "|" + "31=" + strSymbol + "|" + "32=" + strSeries + "|" + "33=" + strExpiryDate + "|" + "34=" + strMktSegID + "|" + "35=" + strOptionType + "|" + "43=" + strInstrument + "|" + 200 + "=" + strExchange + "|" + "47=" + nRegularLot + "|" + "48=" + nPriceTick + "|" + "399=" + nPriceBdAttribute + "|";

            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetScripData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return "";
            }

            return strScripInfo;
        }

        /// <summary>
        /// Stores one named condition for a user through stp_SaveUserConditions and returns the
        /// procedure's result sets, or null on failure.
        /// </summary>
        public DataSet SaveCondition(string strUserID, string strConditionName, string strConditionInfo, string strConditionMode, string strWebAdminConnection)
        {
            DataSet dstCondition = null;

            try
            {
                // "&eq;" is decoded to "=" before saving, so "a&eq;5" is stored as "a=5". A null
                // condition text throws here, inside the try, and returns null.
                strConditionInfo = strConditionInfo.Replace("&eq;","=");
                Database dbContaxConnection = DatabaseFactory.CreateDatabase(strWebAdminConnection); 
                dstCondition = dbContaxConnection.ExecuteDataSet("stp_SaveUserConditions", strUserID, strConditionName, strConditionInfo, strConditionMode);
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
                return null;
            }

            return dstCondition;
        }
        #endregion
    }
}
