/*
 * Holds the fields of one alert request, packs them into fixed-layout binary messages for a
 * message queue, and wraps the stored procedures that read, insert, update and delete alerts and
 * event-scanner setups. Three writers read the private fields directly: WriteIntoAlertQueue,
 * WriteIntoNesperAlertQueue and WriteIntoEvtScannerAlertQueue. Each converts fields to bytes in
 * the machine's byte order (BitConverter) and copies them at a running offset into a zero-filled
 * buffer. WriteEventScannerAlert splits the PredefinedIds and Tokens dictionaries into groups of
 * 20 and 50 and sends one message for each pair of groups. Within the class, instances to be
 * queued come from CommonMethods factory methods. Most database methods create a Database from a
 * connection name on each call and log failures, returning null, an empty string or "N" instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MSMQHandler;

using DaldeRel;

namespace IxtaRix
{
    /// <summary>
    /// Instances are mutable bags of alert values, and the writer methods read the fields at call
    /// time. Every field a writer touches must be set before the call.
    /// WriteIntoEvtScannerAlertQueue also overwrites NoOfRecords and NoOfTokens as a side effect.
    /// </summary>
    public class SetAlerts
    {
        /// <summary>
        /// WriteIntoAlertQueue converts this to 8 bytes and the other two writers convert it to 4
        /// bytes. All three give it a 4-byte slot, so only the low-order 4 bytes reach the message.
        /// </summary>
        private int iTimeStamp;
        private string strAlphaChar;
        private int iMsgCode;
        private int iErrorCode;
        private string strTimeStamp1;
        private int iMsgLength;
        private int iMarketSegmentId;
        /// <summary>
        /// Despite the str prefix, strParam1, strOperator and strParam2 are ints. The queue writer
        /// sends each as a 4-byte value into a one-byte slot, and the database methods pass them as
        /// integers.
        /// </summary>
        private int strParam1;
        private int strOperator;
        private int strParam2;
        private double dblVal;
        private string strInstrumentName;
        private string strSymbol;
        private string strSeries;
        private long iExpDate;
        private long iStrikePrice;
        private string strOptionType;
        private int iCALevel;
        private double dblPrevOpen;
        private double dblPrevHigh;
        private double dblPrevLow;
        private double dblPrevClose;
        private double dblPrevVolume;
        private double dblPrevValue;
        private double dbl52WkHigh;
        private double dbl52WkLow;
        private double dblPrevOpenInterest;
        private int iMessageBox;
        private int iGTC;
        /// <summary>
        /// Int flag that WriteIntoAlertQueue sends in a one-byte slot; the database methods pass it
        /// as an integer.
        /// </summary>
        private int strTriggered;
        private long iSetTime;
        private long iLastModifiedTime;
        private long iTriggeredTime;
        private int iNoOfTimeTriggered;
        private long iToken;
        private long iAlertNumber;
        private double dblDaysUntilExpiration;
        private double dblDecimals;
        private double dblPriceFactor;
        private int iCallPut;
        private int iStrategyType;
        private string strDealerCode;
        private int iProCli;
        private string strClientID;
        private long iBaseToken;
        private string strRemarks;
        private string strpFiller2;
        private string strpFiller3;
        private string strpFiller4;
        private long imFiller1;
        private long imFiller2;
        private long imFiller3;
        private long imFiller4;
        private int inFiller1;
        private int inFiller2;
        private int inFiller3;
        private int inFiller4;
        private int iRecords;
        private string strEvtScannerRemarks;
        /// <summary>
        /// strContextId through strPadding are strings that WriteIntoAlertQueue parses with
        /// Convert.ToInt64. Each must hold integer text or be null, which converts to 0. Any other
        /// text throws a FormatException, and the write returns "N".
        /// </summary>
        private string strContextId;
        private string strMessageType;
        private string strAppSpecific;
        private string strConnectionNo;
        private string strPadding;
        private int iSize;
        private string strData;
        private short intMsgCode;
        private string sDealerId;
        private string sGroupId;
        private short intNoOfRecords;
        private short intNoOfTokens;
        private char[] intMultipleTokens;
        private short intMsgLength;
        private short intErrorCode;
        private int iPredefineId;
        private short intCarryForwardFlag;
        private short intReoccuranceFlag;
        private long iQueryStampId;
        private short iAlertSubscriptionType;
        private int intToken;
        private long iInputValue;
        private int iSpotPrice;
        private int iInterest;
        private int iVolatility;
        private int iDividend;
        private int iDividendAmount;
        private int iDividendTime;

        /// <summary>
        /// This short message code is read only by the Nesper and event-scanner writers. It is
        /// separate from MsgCode, which only WriteIntoAlertQueue reads, so set the one that matches
        /// the writer. A value of 3008 changes how the event-scanner writer fills each record's
        /// query stamp slot.
        /// </summary>
        public short MsgCode1
        {
            get { return intMsgCode; }
            set { intMsgCode = value; }
        }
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
        /// <summary>
        /// WriteIntoEvtScannerAlertQueue overwrites this and NoOfTokens with the counts of the
        /// chunk it is writing. SaveEventScannerAlertQueries later stores their product.
        /// </summary>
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
        /// <summary>
        /// MsgLength1 and ErrorCode1 feed only the 2-byte header slots of the Nesper and
        /// event-scanner messages. WriteIntoAlertQueue reads the int MsgLength and ErrorCode
        /// instead.
        /// </summary>
        public short MsgLength1
        {
            get { return intMsgLength; }
            set { intMsgLength = value; }
        }
        public short ErrorCode1
        {
            get { return intErrorCode; }
            set { intErrorCode = value; }
        }
        public int PredefineId
        {
            get { return iPredefineId; }
            set { iPredefineId = value; }
        }
        public short CarryForwardFlag
        {
            get { return intCarryForwardFlag; }
            set { intCarryForwardFlag = value; }
        }
        public short ReoccuranceFlag
        {
            get { return intReoccuranceFlag; }
            set { intReoccuranceFlag = value; }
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
        /// <summary>
        /// Int token written by WriteIntoNesperAlertQueue into an 8-byte slot. The long Token
        /// property is what WriteIntoAlertQueue and the insert, update and delete procedures use.
        /// </summary>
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
        public int SpotPrice
        {
            get { return iSpotPrice; }
            set { iSpotPrice = value; }
        }
        public int Interest
        {
            get { return iInterest; }
            set { iInterest = value; }
        }
        public int Volatility
        {
            get { return iVolatility; }
            set { iVolatility = value; }
        }
        public int Dividend
        {
            get { return iDividend; }
            set { iDividend = value; }
        }
        public int DividendAmount
        {
            get { return iDividendAmount; }
            set { iDividendAmount = value; }
        }
        public int DividendTime
        {
            get { return iDividendTime; }
            set { iDividendTime = value; }
        }
        /// <summary>
        /// Maps query stamp id (key) to a predefined id (value). For message code 3008,
        /// WriteIntoEvtScannerAlertQueue looks up a record's predefined id among the values and
        /// sends one of the matching keys in place of it.
        /// </summary>
        public Dictionary<string, string> QueryStampIds = new Dictionary<string, string>();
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
        /// <summary>
        /// Read only by WriteIntoAlertQueue, which converts it to 4 bytes and keeps 2 in the
        /// message.
        /// </summary>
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
        public int Param1
        {
            get { return strParam1; }
            set { strParam1 = value; }
        }
        public int Operator
        {
            get { return strOperator; }
            set { strOperator = value; }
        }
        public int Param2
        {
            get { return strParam2; }
            set { strParam2 = value; }
        }
        public double Val
        {
            get { return dblVal; }
            set { dblVal = value; }
        }
        public string InstrumentName
        {
            get { return strInstrumentName; }
            set { strInstrumentName = value; }
        }
        public string Symbol
        {
            get { return strSymbol; }
            set { strSymbol = value; }
        }
        public string Series
        {
            get { return strSeries; }
            set { strSeries = value; }
        }
        public long ExpDate
        {
            get { return iExpDate; }
            set { iExpDate = value; }
        }
        public long StrikePrice
        {
            get { return iStrikePrice; }
            set { iStrikePrice = value; }
        }
        public string OptionType
        {
            get { return strOptionType; }
            set { strOptionType = value; }
        }
        public int CALevel
        {
            get { return iCALevel; }
            set { iCALevel = value; }
        }
        public double PrevOpen
        {
            get { return dblPrevOpen; }
            set { dblPrevOpen = value; }
        }
        public double PrevHigh
        {
            get { return dblPrevHigh; }
            set { dblPrevHigh = value; }
        }
        public double PrevLow
        {
            get { return dblPrevLow; }
            set { dblPrevLow = value; }
        }
        public double PrevClose
        {
            get { return dblPrevClose; }
            set { dblPrevClose = value; }
        }
        public double PrevVolume
        {
            get { return dblPrevVolume; }
            set { dblPrevVolume = value; }
        }
        public double PrevValue
        {
            get { return dblPrevValue; }
            set { dblPrevValue = value; }
        }
        public double FiftyTwoWkHigh
        {
            get { return dbl52WkHigh; }
            set { dbl52WkHigh = value; }
        }
        public double FiftyTwoWkLow
        {
            get { return dbl52WkLow; }
            set { dbl52WkLow = value; }
        }
        public double PrevOpenInterest
        {
            get { return dblPrevOpenInterest; }
            set { dblPrevOpenInterest = value; }
        }
        public int MessageBox
        {
            get { return iMessageBox; }
            set { iMessageBox = value; }
        }
        public int GTC
        {
            get { return iGTC; }
            set { iGTC = value; }
        }
        public int Triggered
        {
            get { return strTriggered; }
            set { strTriggered = value; }
        }
        public long SetTime
        {
            get { return iSetTime; }
            set { iSetTime = value; }
        }
        public long LastModifiedTime
        {
            get { return iLastModifiedTime; }
            set { iLastModifiedTime = value; }
        }
        public long TriggeredTime
        {
            get { return iTriggeredTime; }
            set { iTriggeredTime = value; }
        }
        public int NoOfTimeTriggered
        {
            get { return iNoOfTimeTriggered; }
            set { iNoOfTimeTriggered = value; }
        }
        public long Token
        {
            get { return iToken; }
            set { iToken = value; }
        }
        public long AlertNumber
        {
            get { return iAlertNumber; }
            set { iAlertNumber = value; }
        }
        public double DaysUntilExpiration
        {
            get { return dblDaysUntilExpiration; }
            set { dblDaysUntilExpiration = value; }
        }
        public double Decimals
        {
            get { return dblDecimals; }
            set { dblDecimals = value; }
        }
        public double PriceFactor
        {
            get { return dblPriceFactor; }
            set { dblPriceFactor = value; }
        }
        public int CallPut
        {
            get { return iCallPut; }
            set { iCallPut = value; }
        }
        public int StrategyType
        {
            get { return iStrategyType; }
            set { iStrategyType = value; }
        }
        public string DealerCode
        {
            get { return strDealerCode; }
            set { strDealerCode = value; }
        }
        public int ProCli
        {
            get { return iProCli; }
            set { iProCli = value; }
        }
        public string ClientID
        {
            get { return strClientID; }
            set { strClientID = value; }
        }
        public long BaseToken
        {
            get { return iBaseToken; }
            set { iBaseToken = value; }
        }
        public string Remarks
        {
            get { return strRemarks; }
            set { strRemarks = value; }
        }
        public string pFiller2
        {
            get { return strpFiller2; }
            set { strpFiller2 = value; }
        }
        public string pFiller3
        {
            get { return strpFiller3; }
            set { strpFiller3 = value; }
        }
        public string pFiller4
        {
            get { return strpFiller4; }
            set { strpFiller4 = value; }
        }
        public long mFiller1
        {
            get { return imFiller1; }
            set { imFiller1 = value; }
        }
        public long mFiller2
        {
            get { return imFiller2; }
            set { imFiller2 = value; }
        }
        public long mFiller3
        {
            get { return imFiller3; }
            set { imFiller3 = value; }
        }
        public long mFiller4
        {
            get { return imFiller4; }
            set { imFiller4 = value; }
        }
        public int nFiller1
        {
            get { return inFiller1; }
            set { inFiller1 = value; }
        }
        public int nFiller2
        {
            get { return inFiller2; }
            set { inFiller2 = value; }
        }
        public int nFiller3
        {
            get { return inFiller3; }
            set { inFiller3 = value; }
        }
        public int nFiller4
        {
            get { return inFiller4; }
            set { inFiller4 = value; }
        }
        public int Records
        {
            get { return iRecords; }
            set { iRecords = value; }
        }
        public string ContextId
        {
            get { return strContextId; }
            set { strContextId = value; }
        }
        public string Messagetype
        {
            get { return strMessageType; }
            set { strMessageType = value; }
        }
        public string AppSpecific
        {
            get { return strAppSpecific; }
            set { strAppSpecific = value; }
        }
        public string ConnectionNo
        {
            get { return strConnectionNo; }
            set { strConnectionNo = value; }
        }
        public string Padding
        {
            get { return strPadding; }
            set { strPadding = value; }
        }
        public int Size
        {
            get { return iSize; }
            set { iSize = value; }
        }
        public string EvtScannerRemarks
        {
            get { return strEvtScannerRemarks; }
            set { strEvtScannerRemarks = value; }
        }
        /// <summary>
        /// Each key is a token and each value an integer, both parsed with Convert.ToInt32 when
        /// written. WriteEventScannerAlert needs this to be non-null and sends it in groups of 50.
        /// </summary>
        public Dictionary<string, string> Tokens { get; set; }
        /// <summary>
        /// Each key has the form "predefinedId#conditionId" and each value is decimal text or
        /// empty. WriteEventScannerAlert needs this to be non-null and sends it in groups of 20.
        /// </summary>
        public Dictionary<string, string> PredefinedIds { get; set; }
        /// <summary>
        /// Runs stp_GetAlertSign with no arguments and returns its whole DataSet. Any failure is
        /// logged and yields null, so callers must check for null rather than for an empty set.
        /// </summary>
        public DataSet GetAlertSign(string strODINConnection)
        {
            DataSet dbSetAlertSign = new DataSet();
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dbSetAlertSign = odinDB.ExecuteDataSet("stp_GetAlertSign");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertSign", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dbSetAlertSign;
        }
        /// <summary>
        /// An intMode of 1 selects stp_GetBhavCopyDataForLanteTor, and any other value (0, 2 or
        /// negative) selects the dummy procedure with the same two arguments. Only the first result
        /// table is returned. A procedure that returns no tables throws inside the try, so the
        /// method returns null.
        /// </summary>
        public DataTable GetBhavCopyData(string strODINConnection, int intMktSegmentId, int intToken, int intMode)
        {
            DataTable dtBhavCopyData = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                if (intMode == 1)
                    dtBhavCopyData = odinDB.ExecuteDataSet("stp_GetBhavCopyDataForLanteTor", intMktSegmentId, intToken).Tables[0];
                else
                    dtBhavCopyData = odinDB.ExecuteDataSet("stp_GetDummyBhavCopyDataForLanteTor", intMktSegmentId, intToken).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetBhavCopyData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtBhavCopyData;
        }
        /// <summary>
        /// Uses the OM connection rather than the ODIN one. The three integers are passed
        /// positionally, so their order must match the procedure's parameters.
        /// </summary>
        public DataTable GetPreDefinedIds(string strOMConnection, int intParam1, int intParam2, int intOperator)
        {
            DataTable dtPreDefinedIds = null;
            try
            {
                Database omDB = null;
                omDB = DatabaseFactory.CreateDatabase(strOMConnection);

                dtPreDefinedIds = omDB.ExecuteDataSet("stp_GetPredefinedIds", intParam1, intParam2, intOperator).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetPreDefinedIds", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtPreDefinedIds;
        }
        /// <summary>
        /// Reads condition ids for one predefined id from the web admin connection; returns null on
        /// any failure.
        /// </summary>
        public DataTable GetConditionIds(string strWebAdminConnection, int iPreDefineId)
        {
            DataTable dtConditionIds = null;
            try
            {
                Database webAdminDB = null;
                webAdminDB = DatabaseFactory.CreateDatabase(strWebAdminConnection);
                dtConditionIds = webAdminDB.ExecuteDataSet("stp_GetConditionIds", iPreDefineId).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetConditionIds", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtConditionIds;
        }
        /// <summary>
        /// Reads the whole tbl_AlertConditions table with an inline text command instead of a
        /// stored procedure; returns null on any failure.
        /// </summary>
        public DataTable GetAlertConditions(string strODINConnection)
        {
            DataTable dtAlertConditions = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dtAlertConditions = odinDB.ExecuteDataSet(CommandType.Text, "select * from tbl_AlertConditions").Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertConditions;
        }

        /// <summary>
        /// Returns an empty DataTable, not null, when the procedure yields no tables, and returns
        /// null only after a logged exception. When a table exists, the procedure is executed a
        /// second time and the first table of that second result is returned. Each successful call
        /// therefore reaches the database twice with the same user code.
        /// </summary>
        public DataTable GetAlertsData(string strODINConnection, string strUserCode)
        {
            DataTable dtAlertsData = new DataTable();
            try
            {
                Database odinDB = null;
                DataSet dsAlert;

                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                dsAlert = odinDB.ExecuteDataSet("stp_GetAlertsForLanteTor", strUserCode);

                if (dsAlert != null && dsAlert.Tables.Count > 0)
                {
                    dtAlertsData = odinDB.ExecuteDataSet("stp_GetAlertsForLanteTor", strUserCode).Tables[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertsData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsData;
        }
        /// <summary>
        /// Same two-call pattern and return rules as GetAlertsData, against
        /// stp_NesperAuditAlertReport with a user id.
        /// </summary>
        public DataTable GetNesperAlertsData(string strODINConnection, string strUserId)
        {
            DataTable dtAlertsData = new DataTable();
            try
            {
                Database odinDB = null;
                DataSet dsAlert;

                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                dsAlert = odinDB.ExecuteDataSet("stp_NesperAuditAlertReport", strUserId);

                if (dsAlert != null && dsAlert.Tables.Count > 0)
                {
                    dtAlertsData = odinDB.ExecuteDataSet("stp_NesperAuditAlertReport", strUserId).Tables[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetNesperAlertsData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsData;
        }
        /// <summary>
        /// Reuses the first result instead of executing again, and still returns an empty table
        /// when no table comes back. strXMLScripData is passed through unchanged as the procedure's
        /// second argument.
        /// </summary>
        public DataTable GetNesperAlertsDataForSS(string strODINConnection, string strUserId, string strXMLScripData)
        {
            DataTable dtAlertsData = new DataTable();
            try
            {
                Database odinDB = null;
                DataSet dsAlert;

                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                dsAlert = odinDB.ExecuteDataSet("stp_NesperAuditAlertReportForSelectedScrip", strUserId, strXMLScripData);

                if (dsAlert != null && dsAlert.Tables.Count > 0)
                {
                    dtAlertsData = dsAlert.Tables[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetNesperAlertsData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsData;
        }
        /// <summary>
        /// First table of stp_NesperAlertReportLogs for the user, or null on failure, including
        /// when no table is returned.
        /// </summary>
        public DataTable GetNesperAlertLog(string strODINConnection, string strUserId)
        {
            DataTable dtAlertsLogData = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                dtAlertsLogData = odinDB.ExecuteDataSet("stp_NesperAlertReportLogs", strUserId).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetNesperAlertLog", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsLogData;
        }
        /// <summary>
        /// First table of stp_NesperGlobalAlert for the user, or null on failure.
        /// </summary>
        public DataTable GetNesperAlerts(string strODINConnection, string strUserId)
        {
            DataTable dtAlertsLogData = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                dtAlertsLogData = odinDB.ExecuteDataSet("stp_NesperGlobalAlert", strUserId).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetNesperAlerts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsLogData;
        }
        /// <summary>
        /// Packs the alert fields into one fixed-size binary message and sends it to the queue at
        /// strAlertsPath. It returns "Y" after the write and "N" after logging any exception. The
        /// offset moves by each slot's width, not by the number of bytes copied. A value wider than
        /// its slot spills into the next slot and is overwritten by the next copy, so the order of
        /// the copies below matters.
        /// </summary>
        public string WriteIntoAlertQueue(string strAlertsPath, string strManagerVersion)
        {
            string strReturnVal = "N";
            try
            {
                int iExtraBuffer = 0;
                if (strManagerVersion == "9.1.0.5++" ||
                    strManagerVersion == "10.0.0.2" || strManagerVersion == "10.0.0.3")
                    iExtraBuffer = 2;

                byte[] buf1 = BitConverter.GetBytes(Convert.ToInt64(iTimeStamp));
                // Encoding.ASCII.GetBytes throws on a null string, so every string field packed
                // here must be non-null or the method returns "N". Characters outside ASCII become
                // '?'.
                byte[] buf2 = System.Text.Encoding.ASCII.GetBytes(strAlphaChar);
                byte[] buf3 = BitConverter.GetBytes(Convert.ToInt32(iMsgCode));
                byte[] buf4 = BitConverter.GetBytes(Convert.ToInt32(iErrorCode));
                byte[] buf5 = System.Text.Encoding.ASCII.GetBytes(strTimeStamp1);
                byte[] buf6 = BitConverter.GetBytes(Convert.ToInt32(iMsgLength));
                byte[] buf7;
                // Under the same version test, the segment id is converted to 8 bytes instead of
                // 4, matching the wider slot reserved below.
                if (strManagerVersion == "9.1.0.5++" ||
                    strManagerVersion == "10.0.0.2" || strManagerVersion == "10.0.0.3")
                    buf7 = BitConverter.GetBytes(Convert.ToInt64(iMarketSegmentId));
                else
                    buf7 = BitConverter.GetBytes(Convert.ToInt32(iMarketSegmentId));

                // BitConverter on an int property gives 4 bytes, although each of these three
                // values gets only one byte in the layout below.
                byte[] buf9 = BitConverter.GetBytes((Param1));
                byte[] buf10 = BitConverter.GetBytes(Operator);
                byte[] buf11 = BitConverter.GetBytes(Param2);
                byte[] buf12 = BitConverter.GetBytes(Convert.ToDouble(dblVal));
                byte[] buf13 = System.Text.Encoding.ASCII.GetBytes(strInstrumentName);

                byte[] buf14 = System.Text.Encoding.ASCII.GetBytes(strSymbol);
                byte[] buf15 = System.Text.Encoding.ASCII.GetBytes(strSeries);
                byte[] buf16 = BitConverter.GetBytes(Convert.ToInt64(iExpDate));
                byte[] buf17 = BitConverter.GetBytes(Convert.ToInt64(iStrikePrice));
                byte[] buf18 = System.Text.Encoding.ASCII.GetBytes(strOptionType);

                byte[] buf19 = BitConverter.GetBytes(Convert.ToInt32(iCALevel));
                byte[] buf20 = BitConverter.GetBytes(Convert.ToDouble(dblPrevOpen));
                byte[] buf21 = BitConverter.GetBytes(Convert.ToDouble(dblPrevHigh));
                byte[] buf22 = BitConverter.GetBytes(Convert.ToDouble(dblPrevLow));
                byte[] buf23 = BitConverter.GetBytes(Convert.ToDouble(dblPrevClose));
                byte[] buf24 = BitConverter.GetBytes(Convert.ToDouble(dblPrevVolume));
                byte[] buf25 = BitConverter.GetBytes(Convert.ToDouble(dblPrevValue));
                byte[] buf26 = BitConverter.GetBytes(Convert.ToDouble(dbl52WkHigh));
                byte[] buf27 = BitConverter.GetBytes(Convert.ToDouble(dbl52WkLow));
                byte[] buf28 = BitConverter.GetBytes(Convert.ToDouble(dblPrevOpenInterest));

                byte[] buf29 = BitConverter.GetBytes(Convert.ToInt32(iMessageBox));
                byte[] buf30 = BitConverter.GetBytes(Convert.ToInt32(iGTC));
                byte[] buf31 = BitConverter.GetBytes(strTriggered);
                byte[] buf32 = BitConverter.GetBytes(Convert.ToInt64(iSetTime));
                byte[] buf33 = BitConverter.GetBytes(Convert.ToInt64(iLastModifiedTime));
                byte[] buf34 = BitConverter.GetBytes(Convert.ToInt64(iTriggeredTime));
                byte[] buf35 = BitConverter.GetBytes(Convert.ToInt64(iNoOfTimeTriggered));
                byte[] buf36 = BitConverter.GetBytes(Convert.ToInt64(iToken));
                byte[] buf37 = BitConverter.GetBytes(Convert.ToInt64(iAlertNumber));
                byte[] buf38 = BitConverter.GetBytes(Convert.ToDouble(dblDaysUntilExpiration));

                byte[] buf39 = BitConverter.GetBytes(Convert.ToDouble(dblDecimals));
                byte[] buf40 = BitConverter.GetBytes(Convert.ToDouble(dblPriceFactor));
                byte[] buf41 = BitConverter.GetBytes(Convert.ToInt32(iCallPut));
                byte[] buf42 = BitConverter.GetBytes(Convert.ToInt32(iStrategyType));
                byte[] buf43 = System.Text.Encoding.ASCII.GetBytes(strDealerCode);

                byte[] buf44 = BitConverter.GetBytes(Convert.ToInt32(iProCli));
                byte[] buf45 = System.Text.Encoding.ASCII.GetBytes(strClientID);
                byte[] buf46 = BitConverter.GetBytes(Convert.ToInt64(iBaseToken));
                byte[] buf47 = System.Text.Encoding.ASCII.GetBytes(strRemarks);
                byte[] buf48 = System.Text.Encoding.ASCII.GetBytes(strpFiller2);
                byte[] buf49 = System.Text.Encoding.ASCII.GetBytes(strpFiller3);
                byte[] buf50 = System.Text.Encoding.ASCII.GetBytes(strpFiller4);
                byte[] buf51 = BitConverter.GetBytes(Convert.ToInt64(imFiller1));
                byte[] buf52 = BitConverter.GetBytes(Convert.ToInt64(imFiller2));
                byte[] buf53 = BitConverter.GetBytes(Convert.ToInt64(imFiller3));
                byte[] buf54 = BitConverter.GetBytes(Convert.ToInt64(imFiller4));
                byte[] buf55 = BitConverter.GetBytes(Convert.ToInt32(inFiller1));
                byte[] buf56 = BitConverter.GetBytes(Convert.ToInt32(inFiller2));
                byte[] buf57 = BitConverter.GetBytes(Convert.ToInt32(inFiller3));
                byte[] buf58 = BitConverter.GetBytes(Convert.ToInt32(inFiller4));
                byte[] buf59 = BitConverter.GetBytes(Convert.ToInt64(iRecords));
                // Convert.ToInt64 on these strings turns null into 0 and throws on text that is
                // not an integer, which ends the method with "N".
                byte[] buf70 = BitConverter.GetBytes(Convert.ToInt64(strContextId));
                byte[] buf71 = BitConverter.GetBytes(Convert.ToInt64(strMessageType));
                byte[] buf72 = BitConverter.GetBytes(Convert.ToInt64(strAppSpecific));
                byte[] buf73 = BitConverter.GetBytes(Convert.ToInt64(strConnectionNo));
                byte[] buf74 = BitConverter.GetBytes(Convert.ToInt64(strPadding));
                byte[] buf75 = BitConverter.GetBytes(Convert.ToInt64(iSize));

                // The slot widths below add up to 365: 24 header bytes, 22 bytes up to MsgLength,
                // the segment slot of 2 plus iExtraBuffer, and so on through the nine 8-byte
                // previous-day values. The last copy (buf28 at offset 357 + iExtraBuffer) ends
                // exactly at the end of the buffer. Adding a field therefore means raising this
                // constant.
                int iMsgSize = 365 + iExtraBuffer;
                // A new byte array starts zero-filled, so any part of a slot that no copy covers,
                // such as the tail of a short string, is sent as zero bytes.
                byte[] buffer = new byte[iMsgSize];
                int offset = 0;

                // Header region: six values are each copied as 8 bytes, but the offset moves by
                // only 4. Each copy replaces the upper half of the one before, so on a
                // little-endian machine each slot keeps the low-order 4 bytes. The sixth copy
                // spills into offsets 24 to 27, which the TimeStamp copy then overwrites.
                Buffer.BlockCopy(buf70, 0, buffer, offset, buf70.Length);
                offset += 4;
                Buffer.BlockCopy(buf71, 0, buffer, offset, buf71.Length);
                offset += 4;
                Buffer.BlockCopy(buf72, 0, buffer, offset, buf72.Length);
                offset += 4;
                Buffer.BlockCopy(buf73, 0, buffer, offset, buf73.Length);
                offset += 4;
                Buffer.BlockCopy(buf74, 0, buffer, offset, buf74.Length);
                offset += 4;
                Buffer.BlockCopy(buf75, 0, buffer, offset, buf75.Length);
                offset += 4;

                // The body starts at offset 24: TimeStamp (8 copied, 4 kept), AlphaChar (3),
                // MsgCode and ErrorCode (4 copied, 2 kept each), TimeStamp1 (9) and MsgLength (2).
                // A string shorter than its slot leaves zeros behind it. A longer string runs into
                // the next slot until that slot's copy replaces it.
                Buffer.BlockCopy(buf1, 0, buffer, offset, buf1.Length);
                offset += 4;
                Buffer.BlockCopy(buf2, 0, buffer, offset, buf2.Length);
                offset += 3;
                Buffer.BlockCopy(buf3, 0, buffer, offset, buf3.Length);
                offset += 2;
                Buffer.BlockCopy(buf4, 0, buffer, offset, buf4.Length);
                offset += 2;
                Buffer.BlockCopy(buf5, 0, buffer, offset, buf5.Length);
                offset += 9;
                Buffer.BlockCopy(buf6, 0, buffer, offset, buf6.Length);
                offset += 2;
                // The segment slot is 2 bytes, or 4 when iExtraBuffer is 2, while the value copied
                // is 4 or 8 bytes; the next copy overwrites the excess. Every later offset shifts
                // by iExtraBuffer, which is why the total size adds it too.
                Buffer.BlockCopy(buf7, 0, buffer, offset, buf7.Length);
                offset += 2 + iExtraBuffer;
                // From here the order differs from field declaration order. It runs strategy type
                // (2), dealer code (6), ProCli (2), client id (11), base token (4 of 8), remarks
                // (15), three 25-byte string fillers, four 4-byte and four 2-byte numeric fillers,
                // then the record count (4 of 8).
                Buffer.BlockCopy(buf42, 0, buffer, offset, buf42.Length);
                offset += 2;
                Buffer.BlockCopy(buf43, 0, buffer, offset, buf43.Length);
                offset += 6;
                Buffer.BlockCopy(buf44, 0, buffer, offset, buf44.Length);
                offset += 2;
                Buffer.BlockCopy(buf45, 0, buffer, offset, buf45.Length);
                offset += 11;
                Buffer.BlockCopy(buf46, 0, buffer, offset, buf46.Length);
                offset += 4;
                Buffer.BlockCopy(buf47, 0, buffer, offset, buf47.Length);
                offset += 15;
                Buffer.BlockCopy(buf48, 0, buffer, offset, buf48.Length);
                offset += 25;
                Buffer.BlockCopy(buf49, 0, buffer, offset, buf49.Length);
                offset += 25;
                Buffer.BlockCopy(buf50, 0, buffer, offset, buf50.Length);
                offset += 25;
                Buffer.BlockCopy(buf51, 0, buffer, offset, buf51.Length);
                offset += 4;
                Buffer.BlockCopy(buf52, 0, buffer, offset, buf52.Length);
                offset += 4;
                Buffer.BlockCopy(buf53, 0, buffer, offset, buf53.Length);
                offset += 4;
                Buffer.BlockCopy(buf54, 0, buffer, offset, buf54.Length);
                offset += 4;
                Buffer.BlockCopy(buf55, 0, buffer, offset, buf55.Length);
                offset += 2;
                Buffer.BlockCopy(buf56, 0, buffer, offset, buf56.Length);
                offset += 2;
                Buffer.BlockCopy(buf57, 0, buffer, offset, buf57.Length);
                offset += 2;
                Buffer.BlockCopy(buf58, 0, buffer, offset, buf58.Length);
                offset += 2;
                Buffer.BlockCopy(buf59, 0, buffer, offset, buf59.Length);
                offset += 4;
                // Param1, Operator and Param2 each get one byte. Each copy writes 4 bytes and the
                // next copy covers the upper three, so on a little-endian machine only values 0 to
                // 255 arrive intact.
                Buffer.BlockCopy(buf9, 0, buffer, offset, buf9.Length);
                offset += 1;
                Buffer.BlockCopy(buf10, 0, buffer, offset, buf10.Length);
                offset += 1;
                Buffer.BlockCopy(buf11, 0, buffer, offset, buf11.Length);
                offset += 1;
                Buffer.BlockCopy(buf12, 0, buffer, offset, buf12.Length);
                offset += 8;
                Buffer.BlockCopy(buf29, 0, buffer, offset, buf29.Length);
                offset += 2;
                Buffer.BlockCopy(buf30, 0, buffer, offset, buf30.Length);
                offset += 2;
                // Triggered also gets a single byte, with the set-time copy covering the other
                // three bytes written here.
                Buffer.BlockCopy(buf31, 0, buffer, offset, buf31.Length);
                offset += 1;
                // Six values (set time, modified time, triggered time, trigger count, token and
                // alert number) are converted to 8 bytes but given 4-byte slots, so each keeps its
                // low-order 4 bytes. A value outside the Int32 range loses its upper bits.
                Buffer.BlockCopy(buf32, 0, buffer, offset, buf32.Length);
                offset += 4;
                Buffer.BlockCopy(buf33, 0, buffer, offset, buf33.Length);
                offset += 4;
                Buffer.BlockCopy(buf34, 0, buffer, offset, buf34.Length);
                offset += 4;
                Buffer.BlockCopy(buf35, 0, buffer, offset, buf35.Length);
                offset += 4;
                Buffer.BlockCopy(buf36, 0, buffer, offset, buf36.Length);
                offset += 4;
                Buffer.BlockCopy(buf37, 0, buffer, offset, buf37.Length);
                offset += 4;
                Buffer.BlockCopy(buf38, 0, buffer, offset, buf38.Length);
                offset += 8;

                Buffer.BlockCopy(buf39, 0, buffer, offset, buf39.Length);
                offset += 8;
                Buffer.BlockCopy(buf40, 0, buffer, offset, buf40.Length);
                offset += 8;
                Buffer.BlockCopy(buf41, 0, buffer, offset, buf41.Length);
                offset += 2;
                // Instrument details follow: instrument (7), symbol (13), series (3), expiry and
                // strike (4 each, from 8-byte values), option type (3) and CALevel (2).
                Buffer.BlockCopy(buf13, 0, buffer, offset, buf13.Length);
                offset += 7;
                Buffer.BlockCopy(buf14, 0, buffer, offset, buf14.Length);
                offset += 13;
                Buffer.BlockCopy(buf15, 0, buffer, offset, buf15.Length);
                offset += 3;
                Buffer.BlockCopy(buf16, 0, buffer, offset, buf16.Length);
                offset += 4;
                Buffer.BlockCopy(buf17, 0, buffer, offset, buf17.Length);
                offset += 4;
                Buffer.BlockCopy(buf18, 0, buffer, offset, buf18.Length);
                offset += 3;
                Buffer.BlockCopy(buf19, 0, buffer, offset, buf19.Length);
                offset += 2;
                // Nine doubles fill the last 72 bytes, from offset 293 + iExtraBuffer to the end
                // of the buffer.
                Buffer.BlockCopy(buf20, 0, buffer, offset, buf20.Length);
                offset += 8;
                Buffer.BlockCopy(buf21, 0, buffer, offset, buf21.Length);
                offset += 8;
                Buffer.BlockCopy(buf22, 0, buffer, offset, buf22.Length);
                offset += 8;
                Buffer.BlockCopy(buf23, 0, buffer, offset, buf23.Length);
                offset += 8;
                Buffer.BlockCopy(buf24, 0, buffer, offset, buf24.Length);
                offset += 8;
                Buffer.BlockCopy(buf25, 0, buffer, offset, buf25.Length);
                offset += 8;
                Buffer.BlockCopy(buf26, 0, buffer, offset, buf26.Length);
                offset += 8;
                Buffer.BlockCopy(buf27, 0, buffer, offset, buf27.Length);
                offset += 8;
                Buffer.BlockCopy(buf28, 0, buffer, offset, buf28.Length);
                offset += 8;

                // The queue writer is created for each call with the target path, binary format,
                // the label "SetAlertMsg" and the value 80. An exception from creating it or
                // writing with it makes the method return "N".
                QueueWriter objQueueWriter = new QueueWriter(strAlertsPath, QueueWriter.MessageFormat.Binary, "SetAlertMsg", 80);
                objQueueWriter.WriteQueue(buffer);

                strReturnVal = "Y";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "WriteIntoAlertQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strReturnVal = "N";
            }

            return strReturnVal;
        }
        /// <summary>
        /// Packs one single-condition alert into a 2427-byte message and queues it at
        /// strAlertsPath, returning "Y" or "N" like WriteIntoAlertQueue. It reads the short header
        /// fields (MsgCode1, ErrorCode1, MsgLength1) and the int Token1, not their int and long
        /// counterparts. Large regions in the middle of the message are skipped and sent as zeros.
        /// </summary>
        public string WriteIntoNesperAlertQueue(string strAlertsPath, string strManagerVersion)
        {
            string strReturnVal = "N";
            try
            {
                int iExtraBuffer = 0;
                if (strManagerVersion == "9.1.0.5++" ||
                    strManagerVersion == "10.0.0.2" || strManagerVersion == "10.0.0.3")
                    iExtraBuffer = 4;

                byte[] buf1 = BitConverter.GetBytes(Convert.ToInt32(iTimeStamp));// (4) 1 TimeStamp
                byte[] buf2 = System.Text.Encoding.ASCII.GetBytes(strAlphaChar);//(AlphaChar) (3) 2
                byte[] buf3 = BitConverter.GetBytes(intMsgCode);// (MsgCode) (2) 3
                byte[] buf4 = BitConverter.GetBytes(intErrorCode);// (ErrorCode) (2) 4
                byte[] buf5 = System.Text.Encoding.ASCII.GetBytes(strTimeStamp1);//(TimeStamp1) (9) 5
                byte[] buf6 = BitConverter.GetBytes(intMsgLength);//(MsgLength1) (2) 6
                byte[] buf7 = BitConverter.GetBytes(Convert.ToInt32(iMarketSegmentId));//(MarketSegmentId)
                byte[] buf8 = BitConverter.GetBytes(Param1);
                byte[] buf9 = BitConverter.GetBytes(Operator);
                byte[] buf10 = BitConverter.GetBytes(Param2);
                byte[] buf11 = BitConverter.GetBytes(Convert.ToDouble(dblVal));
                byte[] buf13 = BitConverter.GetBytes(intNoOfRecords);//(2) NoOfRecords
                byte[] buf12 = System.Text.Encoding.ASCII.GetBytes(sGroupId);//(GroupId) (6) GrpCode
                byte[] buf14 = BitConverter.GetBytes(Convert.ToInt64(iPredefineId));//PredefineId
                byte[] buf15 = BitConverter.GetBytes(intCarryForwardFlag);//(2) CarryForwardFlag
                byte[] buf16 = BitConverter.GetBytes(intReoccuranceFlag);//(2) ReoccuranceFlag
                byte[] buf17 = BitConverter.GetBytes(iQueryStampId);//(8) QueryStampId
                byte[] buf17_1 = BitConverter.GetBytes(iAlertSubscriptionType);//(2) AlertSubscriptionType
                byte[] buf18 = BitConverter.GetBytes(iInputValue);//(8) InputValue
                // SpotPrice through DividendTime are ints, so each gives 4 bytes. They go into
                // 8-byte slots whose upper 4 bytes stay zero. InputValue and QueryStampId are
                // longs and fill all 8 bytes.
                byte[] buf19 = BitConverter.GetBytes(iSpotPrice);//(8) SpotPrice
                byte[] buf20 = BitConverter.GetBytes(iInterest);//(8) Interest
                byte[] buf21 = BitConverter.GetBytes(iVolatility);//(8) Volatility
                byte[] buf22 = BitConverter.GetBytes(iDividend);//(8) Dividend
                byte[] buf23 = BitConverter.GetBytes(iDividendAmount);//(8) DividendAmount
                byte[] buf24 = BitConverter.GetBytes(iDividendTime);//(8) DividendTime
                byte[] buf25 = BitConverter.GetBytes(0);//(8) Maxoi
                byte[] buf26 = BitConverter.GetBytes(intNoOfTokens);//(2) NoOfTokens No Of Tokens selected

                byte[] buf73 = BitConverter.GetBytes(Convert.ToInt32(iGTC));//(iGTC) GTC
                byte[] buf28 = BitConverter.GetBytes(strTriggered);//(strTriggered)
                byte[] buf29 = BitConverter.GetBytes(intToken);//(intToken) Token
                byte[] buf30 = System.Text.Encoding.ASCII.GetBytes(strDealerCode);//(strDealerCode)
                byte[] buf31 = System.Text.Encoding.ASCII.GetBytes(strClientID);//(strClientID)
                byte[] buf32 = System.Text.Encoding.ASCII.GetBytes(strRemarks);//(strRemarks)
                byte[] buf73_1 = BitConverter.GetBytes(Convert.ToInt64(iRecords));//(8) SSCRecords

                // The slot widths add up to 2427. They are: 22 header bytes, 4 segment, 16 client
                // id, 6 group, 2 records, 4 predefine id, 2 + 2 flags, 8 segment, 8 token, eight
                // 8-byte option values, 8 query stamp and 2 subscription type (148 so far). Then
                // come 1902 zero bytes, 2 token count, 360 zero bytes and 15 remarks. The remarks
                // copy ends at 2427, so remarks longer than 15 ASCII bytes overrun the array and
                // the method returns "N".
                int iMsgSize = 2427;
                byte[] buffer = new byte[iMsgSize];
                int offset = 0;
                Buffer.BlockCopy(buf1, 0, buffer, offset, buf1.Length);// (4) 1 TimeStamp
                offset += 4;
                Buffer.BlockCopy(buf2, 0, buffer, offset, buf2.Length);//(3) 2 AlphaChar
                offset += 3;
                Buffer.BlockCopy(buf3, 0, buffer, offset, buf3.Length);//(2) 3 Msg
                offset += 2;
                Buffer.BlockCopy(buf4, 0, buffer, offset, buf4.Length);//(2) 4 Err
                offset += 2;
                Buffer.BlockCopy(buf5, 0, buffer, offset, buf5.Length);//(9) 5 TimeStamp1
                offset += 9;
                Buffer.BlockCopy(buf6, 0, buffer, offset, buf6.Length);//(2) 6 MsgLength
                offset += 2;
                Buffer.BlockCopy(buf7, 0, buffer, offset, buf7.Length);//(4) (MarketSegmentId)
                offset += 4;
                // The client id gets 16 bytes here, compared with 11 in WriteIntoAlertQueue. Text
                // longer than 16 bytes runs into the group code slot and is overwritten by it.
                Buffer.BlockCopy(buf31, 0, buffer, offset, buf31.Length);//(16) ClientID
                offset += 16;
                Buffer.BlockCopy(buf12, 0, buffer, offset, buf12.Length);//(6) GrpCode
                offset += 6;
                Buffer.BlockCopy(buf13, 0, buffer, offset, buf13.Length);//(2) NoOfRecords
                offset += 2;
                // buf14 came from an Int64, so this copy writes 8 bytes. The two 2-byte flag
                // copies that follow overwrite the upper 4, leaving the low-order 4 bytes of
                // PredefineId.
                Buffer.BlockCopy(buf14, 0, buffer, offset, buf14.Length);//(4) PredefineId
                offset += 4;
                Buffer.BlockCopy(buf15, 0, buffer, offset, buf15.Length);//(2) CarryForwardFlag
                offset += 2;
                Buffer.BlockCopy(buf16, 0, buffer, offset, buf16.Length);//(2) ReoccuranceFlag
                offset += 2;
                // The same 4-byte segment id is written a second time, into an 8-byte slot whose
                // upper 4 bytes stay zero.
                Buffer.BlockCopy(buf7, 0, buffer, offset, buf7.Length);//(8) MarketSegmentId
                offset += 8;
                // Token1 is an int, so only 4 bytes are written and the rest of this 8-byte slot
                // stays zero.
                Buffer.BlockCopy(buf29, 0, buffer, offset, buf29.Length);//(8) Token
                offset += 8;
                Buffer.BlockCopy(buf18, 0, buffer, offset, buf18.Length);//(8) InputValue
                offset += 8;
                Buffer.BlockCopy(buf19, 0, buffer, offset, buf19.Length);//(8) SpotPrice
                offset += 8;
                Buffer.BlockCopy(buf20, 0, buffer, offset, buf20.Length);//(8) Interest
                offset += 8;
                Buffer.BlockCopy(buf21, 0, buffer, offset, buf21.Length);//(8) Volatility
                offset += 8;
                Buffer.BlockCopy(buf22, 0, buffer, offset, buf22.Length);//(8) Dividend
                offset += 8;
                Buffer.BlockCopy(buf23, 0, buffer, offset, buf23.Length);//(8) DividendAmount
                offset += 8;
                Buffer.BlockCopy(buf24, 0, buffer, offset, buf24.Length);//(8) DividendTime
                offset += 8;
                Buffer.BlockCopy(buf25, 0, buffer, offset, buf25.Length);//(8) Maxoi
                offset += 8;
                Buffer.BlockCopy(buf17, 0, buffer, offset, buf17.Length);//(8) QueryStampId
                offset += 8;
                Buffer.BlockCopy(buf17_1, 0, buffer, offset, buf17_1.Length);//(2) AlertSubscriptionType
                offset += 2;

                // 1902 bytes are skipped and sent as zeros; nothing in this method fills them.
                offset += 1102;
                offset += 800;

                Buffer.BlockCopy(buf26, 0, buffer, offset, buf26.Length);//(2) NoOfTokens
                offset += 2;
                // 360 zero bytes separate the token count from the remarks.
                offset += 360;

                Buffer.BlockCopy(buf32, 0, buffer, offset, buf32.Length);//(strRemarks)
                offset += 15;

                // Uses the label "MSMQ" where WriteIntoAlertQueue uses "SetAlertMsg"; the other
                // arguments are the same.
                QueueWriter objQueueWriter = new QueueWriter(strAlertsPath, QueueWriter.MessageFormat.Binary, "MSMQ", 80);
                objQueueWriter.WriteQueue(buffer);
                strReturnVal = "Y";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "WriteIntoNesperAlertQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strReturnVal = "N";
            }

            return strReturnVal;
        }
        /// <summary>
        /// Splits PredefinedIds into groups of 20 and Tokens into groups of 50, and sends one
        /// event-scanner message for each pair of groups to the Nesper queue path from
        /// ConfigManager. Example: 45 ids and 120 tokens give id groups of 20, 20 and 5 and token
        /// groups of 50, 50 and 20, so nine messages are written. It returns false if any message
        /// returned "N" but still sends the rest. There is no try block, so a null dictionary
        /// throws to the caller.
        /// </summary>
        public bool WriteEventScannerAlert(string strManagerVersion)
        {
            int I = (PredefinedIds.Count / 20);
            int cntr = 0;
            bool isSuccess = true;
            var pair = PredefinedIds;
            var token = Tokens;
            List<Dictionary<string, string>> boxes = new List<Dictionary<string, string>>();
            List<Dictionary<string, string>> tokenBoxes = new List<Dictionary<string, string>>();

            // A do-while runs once even for an empty dictionary. An empty PredefinedIds still
            // yields one empty group, and its messages carry a record count of 0; the same holds
            // for Tokens. The group sizes match the 20 record slots and 50 token slots of the
            // message layout.
            do
            {
                Dictionary<string, string> box = pair.Take(20).ToDictionary(y => y.Key, y => y.Value);
                boxes.Add(box);
                // Each pass rebuilds the remainder as a new dictionary, so grouping follows the
                // dictionary's enumeration order.
                pair = pair.Skip(20).ToDictionary(y => y.Key, y => y.Value);
            } while (pair.Any());

            do
            {
                Dictionary<string, string> box = token.Take(50).ToDictionary(y => y.Key, y => y.Value);
                tokenBoxes.Add(box);
                token = token.Skip(50).ToDictionary(y => y.Key, y => y.Value);
            } while (token.Any());

            foreach (Dictionary<string, string> tokenBox in tokenBoxes)
            {
                foreach (Dictionary<string, string> box in boxes)
                {
                    // cntr is the index of the current token group and is passed as counter. For
                    // message code 3008, each token group can then pick a different query stamp id
                    // for the same predefined id.
                    string result = WriteIntoEvtScannerAlertQueue(ConfigManager.NESPER_ALERT_MSMQ_PATH, strManagerVersion, tokenBox, box, cntr);
                    if (result == "N")
                        isSuccess = false;
                }
                cntr++;
            }

            return isSuccess;
        }
        /// <summary>
        /// Builds one event-scanner message for at most 20 predefined-id records and 50 tokens and
        /// queues it at strAlertsPath, returning "Y" or "N". The record and token regions are fixed
        /// at 1960 and 400 bytes, and padding is computed from what was written. Callers must keep
        /// within those counts, as WriteEventScannerAlert does.
        /// </summary>
        public string WriteIntoEvtScannerAlertQueue(string strAlertsPath, string strManagerVersion, Dictionary<string, string> lstTokens, Dictionary<string, string> lstPredefinedIds, int counter)
        {
            string strReturnVal = "N";
            try
            {
                int iExtraBuffer = 0;
                if (strManagerVersion == "9.1.0.5++" ||
                    strManagerVersion == "10.0.0.2" || strManagerVersion == "10.0.0.3")
                    iExtraBuffer = 4;

                byte[] buf1 = BitConverter.GetBytes(Convert.ToInt32(iTimeStamp));// (4) 1 TimeStamp
                byte[] buf2 = System.Text.Encoding.ASCII.GetBytes(strAlphaChar);//(AlphaChar) (3) 2
                byte[] buf3 = BitConverter.GetBytes(intMsgCode);// (MsgCode) (2) 3
                byte[] buf4 = BitConverter.GetBytes(intErrorCode);// (ErrorCode) (2) 4
                byte[] buf5 = System.Text.Encoding.ASCII.GetBytes(strTimeStamp1);//(TimeStamp1) (9) 5
                byte[] buf6 = BitConverter.GetBytes(intMsgLength);//(MsgLength1) (2) 6
                // The counts pass through sbyte, so a count above 127 throws OverflowException and
                // the method returns "N". The sbyte widens to short on assignment, and within the
                // 20 and 50 limits this conversion always succeeds.
                NoOfRecords = Convert.ToSByte(lstPredefinedIds.Count);
                NoOfTokens = Convert.ToSByte(lstTokens.Count);
                byte[] buf7 = BitConverter.GetBytes(intNoOfRecords);//(2) NoOfRecords
                // The group code must be non-null, because ASCII.GetBytes throws on null. It gets
                // a 6-byte slot below.
                byte[] buf8 = System.Text.Encoding.ASCII.GetBytes(sGroupId);//(GroupId) (6) GrpCode
                byte[] buf9 = BitConverter.GetBytes(intCarryForwardFlag);//(2) CarryForwardFlag
                byte[] buf10 = BitConverter.GetBytes(iQueryStampId);//(8) QueryStampId
                byte[] buf11 = BitConverter.GetBytes(iAlertSubscriptionType);//(2) AlertSubscriptionType
                byte[] buf12 = BitConverter.GetBytes(iSpotPrice);//(8) SpotPrice
                byte[] buf13 = BitConverter.GetBytes(iInterest);//(8) Interest
                byte[] buf14 = BitConverter.GetBytes(iVolatility);//(8) Volatility
                byte[] buf15 = BitConverter.GetBytes(iDividend);//(8) Dividend
                byte[] buf16 = BitConverter.GetBytes(iDividendAmount);//(8) DividendAmount
                byte[] buf17 = BitConverter.GetBytes(iDividendTime);//(8) DividendTime
                byte[] buf18 = BitConverter.GetBytes(0);//(4) Maxoi
                byte[] buf19 = BitConverter.GetBytes(intNoOfTokens);//(2) NoOfTokens No Of Tokens selected

                byte[] buf22 = BitConverter.GetBytes(strTriggered);//(strTriggered)
                byte[] buf24 = System.Text.Encoding.ASCII.GetBytes(strDealerCode);//(strDealerCode)
                byte[] buf25 = System.Text.Encoding.ASCII.GetBytes(strClientID);//(strClientID)
                byte[] buf26 = System.Text.Encoding.ASCII.GetBytes(strEvtScannerRemarks);//(strEvtScannerRemarks)
                byte[] buf27 = BitConverter.GetBytes(Convert.ToInt64(iRecords));//(8) SSCRecords

                // Used bytes: 22 header, 4 skipped, 16 client id, 6 group, 2 record count (offset
                // 50), the 1960-byte record region (2010), 2 token count, the 400-byte token
                // region (2412) and 15 remarks (2427). The last 25 of the 2452 bytes stay zero.
                // Remarks of up to 40 bytes fit in the array, and bytes past the 15th land in that
                // zero tail.
                int iMsgSize = 2452;
                byte[] buffer = new byte[iMsgSize];
                int offset = 0;

                Buffer.BlockCopy(buf1, 0, buffer, offset, buf1.Length);// (4) 1 TimeStamp
                offset += 4;
                Buffer.BlockCopy(buf2, 0, buffer, offset, buf2.Length);//(3) 2 AlphaChar
                offset += 3;
                Buffer.BlockCopy(buf3, 0, buffer, offset, buf3.Length);//(2) 3 Msg
                offset += 2;
                Buffer.BlockCopy(buf4, 0, buffer, offset, buf4.Length);//(2) 4 Err
                offset += 2;
                Buffer.BlockCopy(buf5, 0, buffer, offset, buf5.Length);//(9) 5 TimeStamp1
                offset += 9;
                Buffer.BlockCopy(buf6, 0, buffer, offset, buf6.Length);//(2) 6 MsgLength
                offset += 2;

                // Offsets 22 to 25 are left zero. WriteIntoNesperAlertQueue puts the market
                // segment id at this position.
                offset += 4;
                Buffer.BlockCopy(buf25, 0, buffer, offset, buf25.Length);//(16) ClientID
                offset += 16;

                Buffer.BlockCopy(buf8, 0, buffer, offset, buf8.Length);//(6) GrpCode
                offset += 6;
                Buffer.BlockCopy(buf7, 0, buffer, offset, buf7.Length);//(2) NoOfRecords
                offset += 2;

                // Each record takes 98 bytes: 4 predefine id, 2 carry-forward flag, 2 condition
                // id, ten 8-byte slots, 8 query stamp and 2 subscription type. Twenty records fill
                // the 1960-byte region exactly.
                int sumModifiedRecordSetBytes = 0;
                foreach (KeyValuePair<string, string> Model in lstPredefinedIds)
                {
                    // A key such as "12#3" gives predefined id 12 and condition id 3. A key
                    // without '#', or with parts that are not integers, throws, and the whole
                    // message is abandoned with "N".
                    int preDefId = Convert.ToInt32(Model.Key.Split('#')[0]);
                    int condId = Convert.ToInt32(Model.Key.Split('#')[1]);

                    byte[] buf29 = BitConverter.GetBytes(preDefId);  //(4)PredefineId
                    Buffer.BlockCopy(buf29, 0, buffer, offset, buf29.Length);
                    offset += 4;
                    sumModifiedRecordSetBytes += 4;

                    Buffer.BlockCopy(buf9, 0, buffer, offset, buf9.Length);//(2) CarryForwardFlag
                    offset += 2;
                    sumModifiedRecordSetBytes += 2;

                    // The condition id is copied as 4 bytes into a 2-byte slot, so its upper two
                    // bytes land at the start of the value slot. Those bytes are zero for ids
                    // below 65536, and they are replaced when a value is present.
                    byte[] buf30 = BitConverter.GetBytes(condId); //(2)ConditionId
                    Buffer.BlockCopy(buf30, 0, buffer, offset, buf30.Length);
                    offset += 2;
                    sumModifiedRecordSetBytes += 2;

                    // The value is stored as an integer scaled by 100 in the first 4 bytes of an
                    // 8-byte slot, so "123.45" becomes 12345. Convert.ToDecimal follows the
                    // current culture's number format, and Convert.ToInt32 rounds half to even. An
                    // empty value leaves the slot zero.
                    if (!string.IsNullOrEmpty(Model.Value))
                    {
                        byte[] buf28 = BitConverter.GetBytes(Convert.ToInt32(Convert.ToDecimal(Model.Value) * 100));//(4)Getting ValueNo (i.e value corresponds to the nStrikePrice in the predefined query screen)
                        Buffer.BlockCopy(buf28, 0, buffer, offset, buf28.Length);
                    }
                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    // The next nine 8-byte slots (72 bytes) are left zero. They are still counted
                    // in sumModifiedRecordSetBytes so the padding below stays correct.
                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    offset += 8;
                    sumModifiedRecordSetBytes += 8;

                    // For message code 3008, a predefined id found among QueryStampIds' values is
                    // replaced by the counter-th key whose value matches it, in enumeration order.
                    // Example: with entries 501→"12" and 502→"12" and counter 1, record "12#3"
                    // sends 502. With too few matches, ElementAtOrDefault gives null, which
                    // Convert.ToInt64 turns into 0. Otherwise the predefined id itself is sent.
                    string tokenValue = string.Empty;
                    if (intMsgCode == 3008)
                    {
                        if (QueryStampIds.Values.Contains(Model.Key.Split('#')[0]))
                        {
                            var queryStampId = QueryStampIds.Where(a => a.Value == Model.Key.Split('#')[0]).Select(b => b.Key);
                            tokenValue = queryStampId.ElementAtOrDefault(counter);
                        }
                        else
                            tokenValue = Model.Key.Split('#')[0];
                    }
                    else
                        tokenValue = Model.Key.Split('#')[0];

                    byte[] buf34_1 = BitConverter.GetBytes(Convert.ToInt64(tokenValue)); // (8) QueryStampId
                    Buffer.BlockCopy(buf34_1, 0, buffer, offset, buf34_1.Length);
                    offset += 8;
                    sumModifiedRecordSetBytes += 8;
                    Buffer.BlockCopy(buf11, 0, buffer, offset, buf11.Length);//(2) AlertSubscriptionType
                    offset += 2;
                    sumModifiedRecordSetBytes += 2;
                }

                // Skips the rest of the record region. With 5 records written (490 bytes) the
                // offset advances 1470, so the token count always starts at offset 2010.
                int no_of_Extra_Modified_Records = 1960 - sumModifiedRecordSetBytes;

                offset += no_of_Extra_Modified_Records;

                Buffer.BlockCopy(buf19, 0, buffer, offset, buf19.Length);//(2) NoOfTokens No Of Tokens selected
                offset += 2;

                int sumTokenBytes = 0;
                // Each token entry is 8 bytes: the dictionary value as a 4-byte int, then the key
                // as a 4-byte int. Both must be integer text within the Int32 range.
                foreach (KeyValuePair<string, string> Model in lstTokens)
                {
                    byte[] buf35 = BitConverter.GetBytes(Convert.ToInt32(Model.Value));  //(4)Value
                    Buffer.BlockCopy(buf35, 0, buffer, offset, buf35.Length);
                    offset += 4;
                    sumTokenBytes += 4;

                    byte[] buf36 = BitConverter.GetBytes(Convert.ToInt32(Model.Key)); //(4)Token
                    Buffer.BlockCopy(buf36, 0, buffer, offset, buf36.Length);
                    offset += 4;
                    sumTokenBytes += 4;
                }

                // Pads the 400-byte token region. Twenty tokens use 160 bytes, so 240 are skipped,
                // which keeps the remarks at offset 2412.
                int no_of_Extra_Tokens = 400 - sumTokenBytes;

                offset += no_of_Extra_Tokens;
                Buffer.BlockCopy(buf26, 0, buffer, offset, buf26.Length);//(15) strEvtScannerRemarks
                offset += 15;

                QueueWriter objQueueWriter = new QueueWriter(strAlertsPath, QueueWriter.MessageFormat.Binary, "MSMQ", 80);
                objQueueWriter.WriteQueue(buffer);
                strReturnVal = "Y";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "WriteIntoNesperAlertQueue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strReturnVal = "N";
            }

            return strReturnVal;
        }
        /// <summary>
        /// Returns the scalar from stp_SetAlertTimeLanteTor as text. It returns "0" when the result
        /// is null or its string form is empty, which includes DBNull. Unlike most methods here, it
        /// does not log exceptions; the catch rethrows them to the caller.
        /// </summary>
        public string GetSetTimeForAlerts(string strODINConnection, string strSetTime)
        {
            string iSetTime = "0";
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                object oSetTime = odinDB.ExecuteScalar("stp_SetAlertTimeLanteTor", strSetTime);
                if (oSetTime != null && oSetTime.ToString().Length > 0)
                {
                    iSetTime = Convert.ToString(oSetTime);
                }
            }
            catch
            {
                throw;
            }
            return iSetTime;
        }
        /// <summary>
        /// Passes the instance's fields as positional values to stp_InsertAlertDetails. Enterprise
        /// Library assigns them to the procedure's parameters in order, so this argument order must
        /// follow the procedure's parameter list. It returns the scalar as text, or an empty string
        /// when the result is null or DBNull or after a logged exception.
        /// </summary>
        public string InsertAlertIntoDB(string strODINConnection)
        {
            string strResult = string.Empty;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                object oResult = odinDB.ExecuteScalar("stp_InsertAlertDetails", iMarketSegmentId
                    , iStrategyType, strDealerCode, iProCli, strClientID
                    , iBaseToken, strRemarks, strpFiller2, strpFiller3, strpFiller4
                    , imFiller1, imFiller2, imFiller3, imFiller4, inFiller1, inFiller2
                    , inFiller3, inFiller4, iRecords, strParam1, strOperator, strParam2
                    , dblVal, iMessageBox, iGTC, strTriggered,
                                iSetTime, iLastModifiedTime, iTriggeredTime,
                                iNoOfTimeTriggered, iToken, iAlertNumber,
                                dblDaysUntilExpiration, dblDecimals, dblPriceFactor,
                                iCallPut
                                , strInstrumentName
                                , strSymbol
                                , strSeries
                                , iExpDate
                                , iStrikePrice
                                , strOptionType
                                , iCALevel
                                , dblPrevOpen
                                , dblPrevHigh
                                , dblPrevLow
                                , dblPrevClose
                                , dblPrevVolume
                                , dblPrevValue
                                , dbl52WkHigh
                                , dbl52WkLow
                                , dblPrevOpenInterest);
                if (oResult != null && oResult.ToString().Length > 0)
                {
                    strResult = Convert.ToString(oResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "InsertIntoDB", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strResult;
        }
        /// <summary>
        /// The strDealerCode, iToken and iAlertNumber parameters hide the fields of the same names,
        /// so only the arguments reach stp_DeleteAlert, not the instance's state. It returns the
        /// scalar as text, or an empty string.
        /// </summary>
        public string DeleteAlertFromDB(string strODINConnection, string strDealerCode, int iMktSegmentID, int iToken, int iAlertNumber)
        {
            string strResult = string.Empty;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                object oResult = odinDB.ExecuteScalar("stp_DeleteAlert", strDealerCode,
                                            iMktSegmentID, iToken, iAlertNumber);
                if (oResult != null && oResult.ToString().Length > 0)
                {
                    strResult = Convert.ToString(oResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "InsertIntoDB", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strResult;
        }
        /// <summary>
        /// Looks up one instrument by token and segment and returns its details as "tag=value|"
        /// pairs, from "1=&lt;segment&gt;|7=&lt;token&gt;|..." to "399=&lt;scale&gt;|". Only the
        /// first row is used; an empty result throws inside the try, and the method returns "".
        /// Some row values are blanked: series or option type "XX", strike "-1" or "0", and the
        /// expiry strings tested below.
        /// </summary>
        public string GetScripData(string strODINConnection, int intToken, int intMktSegID)
        {
            string strSymbol = string.Empty, strSeries = string.Empty, strExpiry = string.Empty, strStrike = string.Empty
                                   , strOptType = string.Empty, strExchange = string.Empty;
            int iToken = 0, iMktSegID = 0, iMktSegSeg = 0;
            string strLotSize = string.Empty, strTickSize = string.Empty, strBdScale = string.Empty
                                        , strRetVal = string.Empty, strInstrument = string.Empty;
            try
            {
                DataSet odinDS = null;
                Database odinDB = DatabaseFactory.CreateDatabase(strODINConnection);
                odinDS = odinDB.ExecuteDataSet("stp_SymbolLookUpforLanteTor", intMktSegID, "",
                        intToken.ToString(), "", "", "0", "0", "", 'N', "");

                DataTable odinDT = odinDS.Tables[0];
                strSymbol = odinDT.Rows[0]["sSymbol"].ToString().Trim();
                strSeries = odinDT.Rows[0]["sSeries"].ToString().Trim();
                if (strSeries.Trim() != "XX")
                    strSeries = strSeries.Trim();
                else
                    strSeries = string.Empty;
                // The expiry column is converted from a number to a date string. If the text is
                // not numeric or the conversion throws, the raw column text is kept and tested
                // below.
                try
                {
                    strExpiry = CommonMethods.ConvertToDate(Convert.ToDouble(odinDT.Rows[0]["nExpiryDate"].ToString()));
                }
                catch (Exception)
                {
                    strExpiry = odinDT.Rows[0]["nExpiryDate"].ToString();
                }
                if (strExpiry.Trim() != "01Jan1980" && strExpiry.Trim() != "0" && strExpiry.ToUpper().Trim() != "01JAN2020")
                    strExpiry = strExpiry.ToUpper().Trim();
                else
                    strExpiry = string.Empty;
                // For segment id 15 the expiry is cleared whatever the row held.
                if (intMktSegID == 15)
                    strExpiry = string.Empty;

                strOptType = odinDT.Rows[0]["sOptionType"].ToString();
                if (strOptType.Trim() != "XX")
                    strOptType = strOptType.Trim();
                else
                    strOptType = string.Empty;
                strStrike = odinDT.Rows[0]["nStrikePrice"].ToString();
                if (strStrike.Trim() != "-1" && strStrike.Trim() != "0")
                    strStrike = strStrike.Trim();
                else
                    strStrike = string.Empty;
                iToken = Convert.ToInt32(odinDT.Rows[0]["nToken"].ToString().Trim());
                iMktSegID = Convert.ToInt32(odinDT.Rows[0]["nMarketSegmentId"].ToString().Trim());
                // The row's segment id is passed through ConvertFromMappedSegmentIdToNormal. That
                // result, not the intMktSegID argument, drives tag 1, the exchange name and the
                // strike conversion.
                iMktSegSeg = CommonMethods.ConvertFromMappedSegmentIdToNormal(iMktSegID);
                strLotSize = odinDT.Rows[0]["nRegularLot"].ToString().Trim();
                strTickSize = odinDT.Rows[0]["nPriceTick"].ToString().Trim();
                strBdScale = odinDT.Rows[0]["nPriceBdAttribute"].ToString().Trim();
                strInstrument = odinDT.Rows[0]["sInstrumentName"].ToString().Trim();
                // An instrument name of "COM" becomes "SPOT". Otherwise, the listed segment ids,
                // compared against the row value before conversion, turn the name into "EQUITIES".
                // Any other name passes through unchanged.
                if (strInstrument == "COM")
                    strInstrument = "SPOT";
                else if (strInstrument == "COM" && iMktSegID != 257)
                    strInstrument = "SPOT";
                else if (iMktSegID == 512 || iMktSegID == 8192 ||
                    iMktSegID == 1 || iMktSegID == 8 ||
                    iMktSegID == 524288 || iMktSegID == 1048576)
                    strInstrument = "EQUITIES";
                strInstrument = strInstrument.Trim();
                strExchange = CommonMethods.GetExchangeName(iMktSegSeg);
                // Strike conversion depends on the converted segment. Segment 11 with instrument
                // "OPTCUR" passes 11 and "10000", and segment 16 passes 4096 and the row's price
                // board scale. Every other case uses the one-argument form. A strike blanked above
                // is passed in as an empty string.
                if (iMktSegSeg == 11 && strInstrument == "OPTCUR")
                    strStrike = CommonMethods.ConvertToRe(strStrike, 11, "10000");
                else if (iMktSegSeg == 16)
                    strStrike = CommonMethods.ConvertToRe(strStrike, 4096, strBdScale);
                else
                    strStrike = CommonMethods.ConvertToRe(strStrike);

                // Tags appear in this fixed order, with 200 placed between 43 and 47, and every
                // pair ends with '|', including the last.
                strRetVal = 1 + "=" + iMktSegSeg + "|";
                strRetVal += 7 + "=" + iToken + "|";
                strRetVal += 31 + "=" + strSymbol + "|";
                strRetVal += 32 + "=" + strSeries + "|";
                strRetVal += 33 + "=" + strExpiry + "|";
                strRetVal += 34 + "=" + strStrike + "|";
                strRetVal += 35 + "=" + strOptType + "|";
                strRetVal += 43 + "=" + strInstrument + "|";
                strRetVal += 200 + "=" + strExchange + "|";
                strRetVal += 47 + "=" + strLotSize + "|";
                strRetVal += 48 + "=" + strTickSize + "|";
                strRetVal += 399 + "=" + strBdScale + "|";
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetScripData", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return "";
            }
            return strRetVal;
        }
        /// <summary>
        /// Deletes the alerts described by xmlData for one dealer code in a single procedure call.
        /// It returns the scalar as text, or an empty string on a null result or a logged
        /// exception.
        /// </summary>
        public string DeleteAlertsFromDB(string strODINConnection, string strDealerCode, string xmlData)
        {
            string strResult = string.Empty;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                object oResult = odinDB.ExecuteScalar("stp_DeleteAlerts", strDealerCode, xmlData);
                if (oResult != null && oResult.ToString().Length > 0)
                {
                    strResult = Convert.ToString(oResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "DeleteAlertsFromDB", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strResult;
        }
        /// <summary>
        /// First table of stp_GetAlertsForSpecificScrip for one user, segment and token, or null on
        /// failure.
        /// </summary>
        public DataTable GetAlertsForSpecificScrip(string strODINConnection, string strUserCode,
                                                   int iMktSegmentID, int iToken)
        {
            DataTable dtAlertsData = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dtAlertsData = odinDB.ExecuteDataSet("stp_GetAlertsForSpecificScrip",
                    strUserCode, iMktSegmentID, iToken).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "stp_GetAlertsForSpecificScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsData;
        }
        /// <summary>
        /// First table of stp_NesperAlertForSpecificScrip for one user, segment and token, or null
        /// on failure.
        /// </summary>
        public DataTable GetNesperAlertsForSpecificScrip(string strODINConnection, string strUserId,
                                                   int iMktSegmentID, int iToken)
        {
            DataTable dtAlertsData = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dtAlertsData = odinDB.ExecuteDataSet("stp_NesperAlertForSpecificScrip",
                    strUserId, iMktSegmentID, iToken).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "stp_NesperAlertForSpecificScrip", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsData;
        }
        /// <summary>
        /// First table of stp_GetAlertsLog for the user code, or null on failure.
        /// </summary>
        public DataTable GetAlertsLog(string strODINConnection, string strUserCode)
        {
            DataTable dtAlertsLogData = null;
            try
            {
                Database odinDB = null;

                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dtAlertsLogData = odinDB.ExecuteDataSet("stp_GetAlertsLog",
                    strUserCode).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertsLog", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsLogData;
        }
        /// <summary>
        /// strScripList is passed through unchanged as the second argument. Returns the first
        /// table, or null on failure.
        /// </summary>
        public DataTable GetAlertsLogSS(string strODINConnection, string strUserCode, string strScripList)
        {
            DataTable dtAlertsLogData = null;
            try
            {
                Database odinDB = null;

                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dtAlertsLogData = odinDB.ExecuteDataSet("stp_GetAlertsLogForSelectedScrip",
                    strUserCode, strScripList).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetAlertsLogSS", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return dtAlertsLogData;
        }
        /// <summary>
        /// Sends a subset of the instance's fields, positionally, to stp_UpdateAlertDetails, so
        /// their order must match the procedure. Instrument name, symbol, series, strategy, client
        /// and filler values are not part of the update. The long iToken field is the token sent.
        /// Returns the scalar as text, or an empty string.
        /// </summary>
        public string UpdateAlertIntoDB(string strODINConnection)
        {
            string strResult = string.Empty;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                object oResult = odinDB.ExecuteScalar("[stp_UpdateAlertDetails]", strDealerCode,
                                            iMarketSegmentId, iToken, strRemarks,
                                            strParam1, strOperator, strParam2, dblVal,
                                            iMessageBox, iGTC, iSetTime, iLastModifiedTime,
                                            iAlertNumber, dblDecimals, dblPriceFactor, iCallPut
                                            , iExpDate
                                            , iStrikePrice
                                            , strOptionType
                                            , iCALevel
                                            , dblPrevOpen
                                            , dblPrevHigh
                                            , dblPrevLow
                                            , dblPrevClose
                                            , dblPrevVolume
                                            , dblPrevValue
                                            , dbl52WkHigh
                                            , dbl52WkLow
                                            , dblPrevOpenInterest);

                if (oResult != null && oResult.ToString().Length > 0)
                {
                    strResult = Convert.ToString(oResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "UpdateAlertIntoDB", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return strResult;
        }

        /// <summary>
        /// Adds untyped (string) isAlertSet and nPrice columns and marks each row whose sScannerId
        /// equals the part of some key before '#'. A matched row gets that key's value as nPrice
        /// when nPriceDisplay is 1, and 0 otherwise; other rows get 0 and 0. Example: key "17#2"
        /// with value "250" marks row "17" with price "250". An exception, such as existing columns
        /// or a non-numeric nPriceDisplay, is logged and stops the remaining rows.
        /// </summary>
        private static void AddExtraEventAlertRows(DataTable grdDT, Dictionary<string, string> selectedConditions)
        {
            try
            {
                grdDT.Columns.Add(new DataColumn("isAlertSet"));
                grdDT.Columns.Add(new DataColumn("nPrice"));
                foreach (object row in grdDT.Rows)
                {
                    bool isFound = false;
                    DataRow edit = row as DataRow;

                    // The break keeps only the first matching key, so a second key with the same
                    // scanner id is never read.
                    foreach (string key in selectedConditions.Keys)
                    {
                        string[] split = key.Split("#".ToCharArray());
                        if (edit["sScannerId"].ToString() == split[0])
                        {
                            edit["isAlertSet"] = 1;

                            string strPrice = "";
                            Int16 i16 = Convert.ToInt16(edit["nPriceDisplay"]);
                            if (i16 == 1)
                            {
                                selectedConditions.TryGetValue(key.ToString(), out strPrice);
                                edit["nPrice"] = strPrice;
                            }
                            else
                            {
                                edit["nPrice"] = 0;
                            }

                            isFound = true;
                            break;
                        }
                    }


                    // A matched row already has both values set, so the reset to zero below is
                    // skipped for it.
                    if (isFound)
                    {
                        isFound = false;
                        continue;
                    }
                    edit["isAlertSet"] = 0;
                    edit["nPrice"] = 0;

                    edit = null;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "AddExtraEventAlertRows", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        /// <summary>
        /// Used when no setup is saved: adds the same two columns and sets both to 0 on every row.
        /// Calling it on a table that already has them throws, and the error is logged.
        /// </summary>
        private static void AddExtraEventAlertRows(DataTable grdDT)
        {
            try
            {
                grdDT.Columns.Add(new DataColumn("isAlertSet"));
                grdDT.Columns.Add(new DataColumn("nPrice"));
                foreach (object row in grdDT.Rows)
                {

                    DataRow edit = row as DataRow;

                    edit["isAlertSet"] = 0;
                    edit["nPrice"] = 0;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "AddExtraEventAlertRows", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Collects the profile's scrips on exchanges the user has switched on, builds an
        /// event-scanner object with message code "1001" and the given conditions, and sends it
        /// with WriteEventScannerAlert. The response carries the object and the "segment=token|"
        /// string. Nothing is sent when the profile query returns null or no tables. The write's
        /// boolean result is not checked: ResponseStatus becomes true once the call returns, and
        /// false only after a logged exception.
        /// </summary>
        public GenericResponse SetEventScannerConditions(string strOCConnection, string strProfileId, string strUserCode, string strUserId, string strGroupID, string strManagerVersion, short intModesAllowed, string strRemarks, string strConditions)
        {
            GenericResponse response = new GenericResponse();
            string subscribedScrips = string.Empty;
            Dictionary<string, string> dicQueryStampIds = new Dictionary<string, string>();

            try
            {
                User objUser = new User(strUserId, strGroupID, false, true, "", "");
                DataSet dsProfile = Profile.GetProfileListForSL(strUserCode, strProfileId, strOCConnection);
                if (dsProfile != null)
                {
                    if (dsProfile.Tables.Count > 0)
                    {
                        int noOfRows = dsProfile.Tables[0].Rows.Count;
                        if (noOfRows > 0)
                        {
                            foreach (DataRow scrip in dsProfile.Tables[0].Rows)
                            {
                                // Column 3 of each profile row holds "key=value" pairs separated
                                // by '$'; rows with an empty value are skipped. Key "1" holds the
                                // segment id and key "7" the token. A pair without '=', a repeated
                                // key or a missing key throws and aborts the whole request.
                                if (string.IsNullOrEmpty(scrip.ItemArray[3].ToString()))
                                    continue;
                                Dictionary<string, string> dicScrip = scrip.ItemArray[3].ToString().Split("$".ToCharArray()).Select(x => x.Split("=".ToCharArray())).ToDictionary(y => y[0], y => y[1]);

                                int intMktSegId = Convert.ToInt32(dicScrip["1"]);
                                int iOldMktSegId = CommonMethods.GetMappedMarketSegmentId(intMktSegId);
                                // The listed segment ids are replaced by their paired values, for
                                // example 257 by 256 and 32 by 16; other ids pass unchanged. The
                                // result is used both to look up ExchangesAllowed and as the
                                // segment written into the scrip string.
                                switch (iOldMktSegId)
                                {
                                    case 32:
                                        iOldMktSegId = 16;
                                        break;
                                    case 128:
                                        iOldMktSegId = 64;
                                        break;
                                    case 257:
                                        iOldMktSegId = 256;
                                        break;
                                    case 1025:
                                        iOldMktSegId = 1024;
                                        break;
                                    case 2049:
                                        iOldMktSegId = 2048;
                                        break;
                                    case 268435457:
                                        iOldMktSegId = 268435456;
                                        break;
                                    case 32769:
                                        iOldMktSegId = 32768;
                                        break;
                                    case 16385:
                                        iOldMktSegId = 16384;
                                        break;
                                    case 65537:
                                        iOldMktSegId = 65536;
                                        break;
                                    case 262145:
                                        iOldMktSegId = 262144;
                                        break;
                                }
                                string iMktSegIDCheck = Convert.ToString(iOldMktSegId);
                                // A scrip is kept only when its exchange entry exists and equals
                                // "ON" exactly. Example: a mapped id of 257 with token "22" and
                                // ExchangesAllowed["256"] == "ON" appends "256=22|".
                                if (objUser.ExchangesAllowed.ContainsKey(iMktSegIDCheck))
                                {
                                    if (objUser.ExchangesAllowed[iMktSegIDCheck] == "ON")
                                    {
                                        subscribedScrips += iOldMktSegId + "=" + dicScrip["7"] + "|";
                                    }
                                }
                            }
                        }

                        // The object is formed even when no scrip passed the filter, in which case
                        // an empty scrip string is passed in. The query stamp dictionary passed
                        // here is always empty.
                        SetAlerts objSetAlerts = CommonMethods.FormEvtScanAlertObject(strUserCode, strUserId,
                                                                    strGroupID, strManagerVersion, strConditions,
                                                                    subscribedScrips,
                                                                    "1001", intModesAllowed, strRemarks, dicQueryStampIds);

                        objSetAlerts.WriteEventScannerAlert(strManagerVersion);
                        response.ResponseStatus = true;
                        response.ResponseObject = objSetAlerts;
                        response.ResponseString = subscribedScrips;
                    }
                }
            }
            catch (Exception ex)
            {
                response.ResponseStatus = false;
                ErrorLog.WriteLog("SetAlerts.cs", "SetEventScannerConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }
        /// <summary>
        /// The last argument is NoOfRecords × NoOfTokens as left by the most recent event-scanner
        /// write on this instance, which are the counts of the final chunk pair. Example: 45 ids
        /// and 120 tokens end with a 5-id, 20-token chunk, so 100 is saved. Failures are logged and
        /// not reported to the caller.
        /// </summary>
        public void SaveEventScannerAlertQueries(string OMConString, string strUserCode, string strConditions, string strTokens, string strRemarks, int strProfileId, short intModesAllowed)
        {
            try
            {
                Database settingsDB = DatabaseFactory.CreateDatabase(OMConString);
                settingsDB.ExecuteDataSet("stp_SaveEventScannerAlertQueries", strUserCode, strConditions, strTokens, strRemarks, strProfileId, intModesAllowed, NoOfRecords * NoOfTokens);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "SaveEventScannerAlertQueries", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        /// <summary>
        /// Returns the scanner condition catalogue split by sGroupId into four tables named Bulish,
        /// Misc, PivotPoint and Bearish, each with isAlertSet and nPrice columns. With a saved
        /// setup, its conditions mark matching rows and ResponseString carries "83=&lt;profile
        /// id&gt;|Modes Allowed=&lt;n&gt;". Without one, every row is unmarked and ResponseString
        /// is not assigned. Any failure, including a null DataSet from a helper, sets
        /// ResponseStatus to false.
        /// </summary>
        public GenericResponse GetEventScannerConditions(string strUserCode, string OMConString)
        {
            GenericResponse response = new GenericResponse();
            try
            {
                short msgAllowed = 0;
                string strProfileId = string.Empty;
                string strSavedConditions = string.Empty;
                DataSet queries = GetEventScannerAlertQueries(OMConString, strUserCode);
                if (queries.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = queries.Tables[0].Rows[0];
                    strProfileId = Convert.ToString(dr["nProfileID"]);
                    // Convert.ToSByte accepts only -128 to 127, so a larger stored value throws
                    // and the whole response fails.
                    msgAllowed = Convert.ToSByte(dr["nMsgAllowed"]);
                    strSavedConditions = dr["sConditions"].ToString();
                    // Drops the last character before splitting, so an empty sConditions makes
                    // Substring throw. Example: "12#3$250,14#1," becomes {"12#3": "250", "14#1":
                    // ""}. A repeated key makes ToDictionary throw.
                    strSavedConditions = strSavedConditions.Substring(0, strSavedConditions.Length - 1);

                    Dictionary<string, string> dict = strSavedConditions.Split(",".ToCharArray()).Select(y => y.Split("$".ToCharArray())).ToDictionary(b => b[0], b => b.Count() > 1 ? b[1] : "");

                    DataSet data = GetEventScannerConditions(OMConString);
                    DataTable dtbl = data.Tables[0];

                    // dv through dv3 all refer to the same DefaultView. Each ToTable copies the
                    // rows for the current filter, so each copy must happen before the next
                    // RowFilter assignment replaces it. The filter strings must match the stored
                    // sGroupId text exactly as written.
                    DataView dv = dtbl.DefaultView;
                    string filter = "[sGroupId] in ('Bulish Conditions')";
                    dv.RowFilter = filter;
                    DataTable bulishCon = dv.ToTable();
                    bulishCon.TableName = "Bulish";
                    AddExtraEventAlertRows(bulishCon, dict);

                    DataView dv1 = dtbl.DefaultView;
                    filter = "[sGroupId] in ('Misc Conditions')";
                    dv1.RowFilter = filter;
                    DataTable miscCon = dv1.ToTable();
                    miscCon.TableName = "Misc";
                    AddExtraEventAlertRows(miscCon, dict);

                    DataView dv2 = dtbl.DefaultView;
                    filter = "[sGroupId] in ('Pivot Points')";
                    dv2.RowFilter = filter;
                    DataTable pivotPoints = dv2.ToTable();
                    pivotPoints.TableName = "PivotPoint";
                    AddExtraEventAlertRows(pivotPoints, dict);

                    DataView dv3 = dtbl.DefaultView;
                    filter = "[sGroupId] in ('Bearish Conditions')";
                    dv3.RowFilter = filter;
                    DataTable bearishCon = dv3.ToTable();
                    bearishCon.TableName = "Bearish";
                    AddExtraEventAlertRows(bearishCon, dict);

                    DataSet ds = new DataSet();
                    ds.Tables.Add(bulishCon);
                    ds.Tables.Add(miscCon);
                    ds.Tables.Add(pivotPoints);
                    ds.Tables.Add(bearishCon);

                    response.ResponseDataset = ds;
                    response.ResponseStatus = true;
                    response.ResponseString = 83 + "=" + strProfileId + "|Modes Allowed=" + msgAllowed;
                }
                else
                {
                    // Builds the same four tables as above, with every row unmarked because no
                    // saved setup exists.
                    DataSet data = GetEventScannerConditions(OMConString);
                    DataTable dtbl = data.Tables[0];

                    DataView dv = dtbl.DefaultView;
                    string filter = "[sGroupId] in ('Bulish Conditions')";
                    dv.RowFilter = filter;
                    DataTable bulishCon = dv.ToTable();
                    bulishCon.TableName = "Bulish";
                    AddExtraEventAlertRows(bulishCon);

                    DataView dv1 = dtbl.DefaultView;
                    filter = "[sGroupId] in ('Misc Conditions')";
                    dv1.RowFilter = filter;
                    DataTable miscCon = dv1.ToTable();
                    miscCon.TableName = "Misc";
                    AddExtraEventAlertRows(miscCon);

                    DataView dv2 = dtbl.DefaultView;
                    filter = "[sGroupId] in ('Pivot Points')";
                    dv2.RowFilter = filter;
                    DataTable pivotPoints = dv2.ToTable();
                    pivotPoints.TableName = "PivotPoint";
                    AddExtraEventAlertRows(pivotPoints);

                    DataView dv3 = dtbl.DefaultView;
                    filter = "[sGroupId] in ('Bearish Conditions')";
                    dv3.RowFilter = filter;
                    DataTable bearishCon = dv3.ToTable();
                    bearishCon.TableName = "Bearish";
                    AddExtraEventAlertRows(bearishCon);

                    DataSet ds = new DataSet();
                    ds.Tables.Add(bulishCon);
                    ds.Tables.Add(miscCon);
                    ds.Tables.Add(pivotPoints);
                    ds.Tables.Add(bearishCon);

                    response.ResponseDataset = ds;
                    response.ResponseStatus = true;

                }
            }
            catch (Exception ex)
            {
                response.ResponseStatus = false;
                ErrorLog.WriteLog("SetAlerts.cs", "GetEventScannerConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }
        /// <summary>
        /// Sends stop messages (code "3008") for the user's saved scanner setup and, once they
        /// succeed, deletes the saved setup. It first requires the number of query stamp rows found
        /// for the saved remarks to equal the saved nRecords. Otherwise it returns status false
        /// with a retry message and sends nothing. The QueryStampId→QueryId map is passed to
        /// FormEvtScanAlertObject and also returned in ResponseObject.
        /// </summary>
        public GenericResponse StopEventScanner(string OMConString, string strUserCode, string strUserId, string strGroupID, string strManagerVersion)
        {
            GenericResponse response = new GenericResponse();
            try
            {
                string strRemarks = string.Empty;
                string strScripIds = string.Empty;
                string strConditions = string.Empty;
                short msgAllowed = 0;
                int recordCount = 0;


                // With no saved row, the remarks stay empty and recordCount stays 0, so the check
                // below passes only when no stamps are found for empty remarks. A null DataSet
                // from the helper throws here and is logged as a failure.
                DataSet results = GetEventScannerAlertQueries(OMConString, strUserCode);
                if (results.Tables[0].Rows.Count > 0)
                {
                    DataRow allQueries = results.Tables[0].Rows[0];
                    strRemarks = allQueries["sRemark"].ToString();
                    recordCount = Convert.ToInt32(allQueries["nRecords"]);
                    msgAllowed = Convert.ToSByte(allQueries["nMsgAllowed"]);
                    strConditions = allQueries["sConditions"].ToString();
                    strScripIds = allQueries["sScrips"].ToString();
                }

                DataSet queryStampResults = GetQueryStampIds(OMConString, strRemarks, strUserId);
                int queryStampDsCount = queryStampResults.Tables[0].Rows.Count;
                if (queryStampDsCount == recordCount)
                {
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    if (queryStampResults.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in queryStampResults.Tables[0].Rows)
                        {
                            // A repeated QueryStampId is added once, and the first QueryId seen is
                            // kept. When no rows come back, ResponseObject is not assigned here
                            // and is passed on as it stands.
                            if (!dict.Keys.Contains(dr["QueryStampId"].ToString()))
                                dict.Add(dr["QueryStampId"].ToString(), dr["QueryId"].ToString());

                        }
                        response.ResponseObject = dict;
                    }

                    SetAlerts objSetAlerts = CommonMethods.FormEvtScanAlertObject(strUserCode, strUserId, strGroupID, strManagerVersion, strConditions, strScripIds,
                        "3008", msgAllowed, strRemarks, (Dictionary<string, string>)response.ResponseObject);

                    // The delete runs only when every chunk was queued, and the status then
                    // reflects the delete's result.
                    if (objSetAlerts.WriteEventScannerAlert(strManagerVersion))
                        response.ResponseStatus = DelEventScannerAlertQueries(OMConString, strUserCode);
                    else
                        response.ResponseStatus = false;
                }
                else
                {
                    response.ResponseString = "Please try after sometime";
                    response.ResponseStatus = false;
                }
            }
            catch (Exception ex)
            {
                response.ResponseStatus = false;
                ErrorLog.WriteLog("SetAlerts.cs", "StopEventScanner", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return response;
        }

        /// <summary>
        /// Returns null rather than an empty set on failure. Callers in this class index Tables[0]
        /// directly, so a failure surfaces as an exception in their catch blocks.
        /// </summary>
        public DataSet GetEventScannerConditions(string strODINConnection)
        {
            DataSet dsAlertConditions = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dsAlertConditions = odinDB.ExecuteDataSet("stp_GetEventScannerConditions");
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetEventScannerConditions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dsAlertConditions;
        }
        /// <summary>
        /// Returns the user's saved scanner setup, or null after a logged failure.
        /// </summary>
        public static DataSet GetEventScannerAlertQueries(string strODINConnection, string userCode)
        {
            DataSet dsScannerConditions = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dsScannerConditions = odinDB.ExecuteDataSet("stp_GetEventScannerAlertQueries", userCode);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetEventScannerAlertQueries", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dsScannerConditions;
        }
        /// <summary>
        /// Returns true only when the delete procedure ran without throwing; it does not report how
        /// many rows were removed.
        /// </summary>
        public static bool DelEventScannerAlertQueries(string strODINConnection, string userCode)
        {
            bool blnStatus = false;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                odinDB.ExecuteNonQuery("stp_DelEventScannerAlertQueries", userCode);
                blnStatus = true;
            }
            catch (Exception ex)
            {
                blnStatus = false;
                ErrorLog.WriteLog("SetAlerts.cs", "DelEventScannerAlertQueries", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return blnStatus;
        }
        /// <summary>
        /// Looks up query stamp rows by remarks and user id; returns null after a logged failure.
        /// </summary>
        public static DataSet GetQueryStampIds(string strODINConnection, string remarks, string userId)
        {
            DataSet dsQueryIds = null;
            try
            {
                Database odinDB = null;
                odinDB = DatabaseFactory.CreateDatabase(strODINConnection);

                dsQueryIds = odinDB.ExecuteDataSet("stp_GetQueryStampIds", remarks, userId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "GetQueryStampIds", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dsQueryIds;
        }
        /// <summary>
        /// Builds a Nesper alert from the request string and op code through CommonMethods, then
        /// queues it at the Nesper queue path. Returns the writer's "Y" or "N", or "N" if building
        /// throws.
        /// </summary>
        public static string PerformNesperAlertAction(string strUserCode, string OMConStr, string strUserId, string strGroupId,
                                                            string strReq, string strMngrVers, int iOpCode)
        {
            string strResponse = "N";
            try
            {
                SetAlerts nesperAlert = CommonMethods.FormNesperSetAlertsObject(strUserCode, OMConStr, strUserId, strGroupId,
                                                                strReq, iOpCode);

                strResponse = nesperAlert.WriteIntoNesperAlertQueue(ConfigManager.NESPER_ALERT_MSMQ_PATH, strMngrVers);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "PerformNesperAlertAction", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strResponse = "N";
            }
            return strResponse;
        }
        /// <summary>
        /// Same flow as the overload above, with the alert fields given one by one instead of in a
        /// request string.
        /// </summary>
        public static string PerformNesperAlertAction(string strUserCode, string OMConStr, string strUserId, string strGroupId,
                                                    string strRemark, int intParam1, int intParam2, int intOperator, short intModesAllowed,
                                                    short intGTC, string strMgrVersion, string struseval, int intDecimalLocator,
                                                    int intMktSegmentID, int intToken,
                                                    string strQueryStampId, string strPreDefineId, int iOpCode)
        {
            string strResponse = "N";
            try
            {
                SetAlerts nesperAlert = CommonMethods.FormNesperSetAlertsObject(strUserCode, OMConStr, strUserId, strGroupId,
                                                                strRemark, intParam1, intParam2, intOperator,
                                                                intModesAllowed, intGTC, strMgrVersion
                                                                , struseval, intDecimalLocator,
                                                                intMktSegmentID, intToken,
                                                                strQueryStampId, strPreDefineId, iOpCode);
                strResponse = nesperAlert.WriteIntoNesperAlertQueue(ConfigManager.NESPER_ALERT_MSMQ_PATH, strMgrVersion);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "PerformNesperAlertAction", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strResponse = "N";
            }
            return strResponse;
        }
        /// <summary>
        /// Builds the alert object for op code 3 without queueing it. If building throws, the error
        /// is logged and a new empty SetAlerts is returned instead of null.
        /// </summary>
        public static SetAlerts RemoveNesperAlerts(string strUserCode, string OMConStr, string strUserId, string strGroupId, string strReq)
        {
            SetAlerts nesperAlert = new SetAlerts();
            try
            {
                nesperAlert = CommonMethods.FormNesperSetAlertsObject(strUserCode, OMConStr, strUserId, strGroupId,
                                                                strReq, 3);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "RemoveNesperAlerts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return nesperAlert;
        }
        /// <summary>
        /// Passes 3 as the op code whatever iOpCode holds. As in the overload above, nothing is
        /// queued here.
        /// </summary>
        public static SetAlerts RemoveNesperAlerts(string strUserCode, string OMConStr, string strUserId, string strGroupId,
                                                    string strRemark, int intParam1, int intParam2, int intOperator, short intModesAllowed,
                                                    short intGTC, string strMgrVersion, string struseval, int intDecimalLocator,
                                                    int intMktSegmentID, int intToken,
                                                    string strQueryStampId, string strPreDefineId, int iOpCode)
        {
            SetAlerts nesperAlert = new SetAlerts();
            try
            {
                nesperAlert = CommonMethods.FormNesperSetAlertsObject(strUserCode, OMConStr, strUserId, strGroupId,
                                                                strRemark, intParam1, intParam2, intOperator,
                                                                intModesAllowed, intGTC, strMgrVersion
                                                                , struseval, intDecimalLocator,
                                                                intMktSegmentID, intToken,
                                                                strQueryStampId, strPreDefineId, 3);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SetAlerts.cs", "RemoveNesperAlerts", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return nesperAlert;
        }
    }
}
