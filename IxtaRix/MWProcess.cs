/*
 * Builds market-watch data for a set of instruments. It parses '|'- and '$'-delimited scrip
 * strings into Scrip lists and XML requests, and fetches quote rows either from an HTTP feed or
 * from stored procedures. It also lays out the columns of a market-watch DataTable. The instance
 * members depend on call order: CreateMktWatchTable fills the shared column list and layout
 * strings, and PopulateMktWatch, ColsArr, ColNameArr and ActionFlag then read that layout.
 * GetMWDataSetWithTochLineData merges stored-procedure quote rows into such a table by matching
 * segment and token, then formats prices and changes. Many data methods return null on failure,
 * while others rethrow.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using DaldeRel;
using LORVETRO.Configuration;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.Linq;
namespace IxtaRix
{
    /// <summary>
    /// Mixes static helpers, which keep no state, with instance members that hold one market-watch
    /// layout at a time. A new instance, or a new CreateMktWatchTable call, is needed before the
    /// layout changes to another template or device.
    /// </summary>
    public class MWProcess
    {
        /// <summary>
        /// Display names for hidden helper columns that CreateMktWatchTable appends after the
        /// visible ones. Each is paired with a column id, so the name list and the id list grow by
        /// the same count.
        /// </summary>
        public const string strHidLTP = "hidLTP";
        public const string strHidBuyPrice = "hidBuyPrice";
        public const string strHidSellPrice = "hidSellPrice";
        public const string strHidBuyQty = "hidBuyQty";
        public const string strHidSellQty = "hidSellQty";
        public const string strHidOpen = "hidOpen";
        public const string strHidHigh = "hidHigh";
        public const string strHidLow = "hidLow";
        public const string strHidClose = "hidClose";
        public const string strHidVolume = "hidVolume";
        public const string strHidNetChange = "hidNetChange";
        public const string strHidInst = "hidInst";
        public const string strHidSeries = "hidSeries";
        public const string strHidExpiryDate = "hidExpiryDate";
        public const string strHidStrikePrice = "hidStrikePrice";
        public const string strHidOptionType = "hidOptionType";
        public const string strScripDesc = "hidScripDesc";
        public const string strHidExch = "hidExchange";
        public const string strHidSymbol = "hidSymbol";
        public const string strHidFaceValue = "hidActualFaceValue";
        public const string strHidCoupon = "hidCouponRate";
        public const string strFrequency = "hidFrequency";
        public const string strRedumption = "hidRedemption";
        public const string strSettlementDate = "hidSettelmentDate";
        public const string strMonthsInYear = "hidMonthsInYear";
        public const string strDaysYear = "hidDaysInYear";
        public const string strLastIntPaymentDate = "hidLastIntPaymentDate";
        public const string strNextIntPaymentDate = "hidNextIntPaymentDate";
        public const string strPeriod = "hidPeriod";
        public const string strNoCoupon = "hidNoCoupon";
        /// <summary>
        /// Column ids that are not eScripInfo numbers. CreateMktWatchTable uses each string as both
        /// id and display name, and PopulateMktWatch and GetMWDataSetWithTochLineData index DataRow
        /// cells by them.
        /// </summary>
        public const string strMktSegId = "MktSegId";
        public const string strRemove = "Remove";
        public const string strAction = "Action";
        public const string strISIN = "ISIN";
        public const string strOldToken = "OldToken";
        public const string strGlobalIdxFlag = "GlobalIndexFlag";
        public const string strSPOS = "SPOSFlag";
        public const string strAssetToken = "AssetToken";
        /// <summary>
        /// Separator for rows in request strings and for the id and name lists built by
        /// CreateMktWatchTable. The split calls use its first char.
        /// </summary>
        private const string sPipeDelimiter = "|";

        /// <summary>
        /// Ids and headers from the last CreateMktWatchTable call, split from lists built in step,
        /// so index k of each array describes the same column. Both stay null until that method has
        /// run.
        /// </summary>
        private string[] strColsArr;
        private string[] strColNameArr;
        #region Methods and Functions
        /// <summary>
        /// Returns the array itself, so changes a caller makes to its elements show up in later
        /// calls until CreateMktWatchTable assigns a new one.
        /// </summary>
        public string[] ColsArr()
        {
            return strColsArr;
        }
        public string[] ColNameArr()
        {
            return strColNameArr;
        }
        /// <summary>
        /// "ON" when the last built layout has no Action column, "OFF" when it has one, and empty
        /// before CreateMktWatchTable runs. The built-in default, phone and tablet layouts all
        /// include Action, so only a template that omits it yields "ON".
        /// </summary>
        public string ActionFlag
        {
            get { return strActionFlag; }
        }

        /// <summary>
        /// Turns a delimited scrip string into the XML request for market-watch data, using page
        /// source 1. Returns an empty string when CreateTokenList gives null.
        /// </summary>
        public static string ProcessReuqestString(string strResponse)
        {
            Collection<Scrip> scripList = CreateTokenList(strResponse);
            string strScripReq = "";
            if (scripList != null)
            {
                strScripReq = CommonMethods.CreateScripXml(scripList, 1);
            }
            return strScripReq;
        }

        /// <summary>
        /// Splits the input on '|' into rows, then each row holding '$' into fields, and reads
        /// segment id and token through FindValue by their eScripInfo numbers as text. An empty
        /// input gives an empty collection, not null. A non-numeric segment id, including an empty
        /// one, makes Convert.ToInt32 throw, and the whole result becomes null, dropping every row
        /// already parsed.
        /// </summary>
        private static Collection<Scrip> CreateTokenList(string strResponse)
        {
            try
            {
                string[] strRows = strResponse.Split(sPipeDelimiter.ToCharArray());
                string[] strCols = null;
                string strMarketSegmentId = string.Empty;
                string strToken = string.Empty;
                Collection<Scrip> lstScrip = new Collection<Scrip>();

                for (int i = 0; i < strRows.Length; i++)
                {
                    // Rows without '$' are skipped, including empty pieces produced by a leading,
                    // trailing or doubled '|'.
                    if (strRows[i].IndexOf("$") != -1)
                    {
                        strCols = strRows[i].Split("$".ToCharArray());
                        Scrip objScrip = new Scrip();

                        strMarketSegmentId = CommonMethods.FindValue(strCols, ((int)LORVETRO.Configuration.eScripInfo.MarketSegmentId).ToString());
                        strToken = CommonMethods.FindValue(strCols, ((int)LORVETRO.Configuration.eScripInfo.Token).ToString());

                        // An empty token becomes -1, so the Int32 conversion below does not throw
                        // on it.
                        strToken = Convert.ToString(strToken) == string.Empty ? "-1" : Convert.ToString(strToken);

                        objScrip.MarketSegmentId = Convert.ToInt32(strMarketSegmentId);
                        objScrip.TokenNo = Convert.ToInt32(strToken);
                        // MapMarketSegmentId is what GetFeedFromLLFC sends as each scrip's
                        // segment, so every Scrip built here carries both the raw and the mapped
                        // id.
                        objScrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(objScrip.MarketSegmentId.ToString()));

                        lstScrip.Add(objScrip);
                    }
                }

                return lstScrip;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Counterpart of ProcessReuqestString that parses symbols instead of tokens and builds the
        /// XML with CreateScripXmlForReferenceRate. It returns an empty string when parsing gives
        /// null.
        /// </summary>
        public static string ProcessRequestString(string strResponse)
        {
            Collection<Scrip> scripList = CreateSymbolList(strResponse);
            string strScripReq = "";
            if (scripList != null)
            {
                strScripReq = CommonMethods.CreateScripXmlForReferenceRate(scripList, 1);
            }
            return strScripReq;
        }

        /// <summary>
        /// Works like CreateTokenList but reads the symbol instead of the token. The symbol stays
        /// text, so only a bad segment id turns the whole result into null. TokenNo is not set
        /// here.
        /// </summary>
        private static Collection<Scrip> CreateSymbolList(string strResponse)
        {
            try
            {
                string[] strRows = strResponse.Split(sPipeDelimiter.ToCharArray());
                string[] strCols = null;
                string Symbol = string.Empty;
                string strMarketSegmentId = string.Empty;
                Collection<Scrip> lstScrip = new Collection<Scrip>();

                for (int i = 0; i < strRows.Length; i++)
                {
                    if (strRows[i].IndexOf("$") != -1)
                    {
                        strCols = strRows[i].Split("$".ToCharArray());
                        Scrip objScrip = new Scrip();

                        strMarketSegmentId = CommonMethods.FindValue(strCols, ((int)LORVETRO.Configuration.eScripInfo.MarketSegmentId).ToString());
                        Symbol = CommonMethods.FindValue(strCols, ((int)LORVETRO.Configuration.eScripInfo.Symbol).ToString());

                        objScrip.MarketSegmentId = Convert.ToInt32(strMarketSegmentId);
                        objScrip.Symbol = Convert.ToString(Symbol);
                        objScrip.MapMarketSegmentId = Convert.ToInt32(CommonMethods.ConvertToMappedSegmentId(objScrip.MarketSegmentId.ToString()));

                        lstScrip.Add(objScrip);
                    }
                }
                return lstScrip;
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Runs stp_GetMarketWatchDetailsRevamp with the XML as its only positional value.
        /// Enterprise Library discovers the procedure's parameters and assigns the values in order.
        /// A CommandTimeout of 0 lets the call wait without limit. Any failure, from an unknown
        /// connection name to a SQL error, is logged and returns null.
        /// </summary>
        public static DataSet GetMWDataSet(string strXmlData, string strODINFeedConnection)
        {
            try
            {
                DataSet dsMWD = null;

                Database db = null;

                db = DatabaseFactory.CreateDatabase(strODINFeedConnection);

                DbCommand dbCommand = db.GetStoredProcCommand("stp_GetMarketWatchDetailsRevamp", strXmlData);

                dbCommand.CommandTimeout = 0;

                dsMWD = db.ExecuteDataSet(dbCommand);
                return dsMWD;
            }
            catch (System.Exception ex)
            {
                ErrorLog.WriteLog("MWProcess.cs", "GetMWDataSet", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        /// <summary>
        /// Picks the quote source. When MARKET_PRICE_FROM_LLFC is exactly "ON" (case-sensitive), it
        /// tries the HTTP feed first; a null result from it, including after a logged failure,
        /// falls through to the stored procedure with XML built for pageSource. The HTTP result has
        /// the eight columns built in GetFeedFromLLFC, while the procedure's columns come from the
        /// database.
        /// </summary>
        public static DataSet GetMWDataSet(Collection<Scrip> lstScrip, string strODINFeedConnection, int pageSource)
        {
            try
            {
                string MARKET_PRICE_FROM_LLFC = DaldeRel.ConfigManager.MARKET_PRICE_FROM_LLFC;
                string LLFC_API_URL = DaldeRel.ConfigManager.LLFC_API_URL;

                DataSet dsMWD = null;

                if (MARKET_PRICE_FROM_LLFC == "ON")
                {
                    dsMWD = GetFeedFromLLFC(lstScrip, MARKET_PRICE_FROM_LLFC, LLFC_API_URL);

                    if (dsMWD != null)
                    {
                        return dsMWD;
                    }
                }

                string strScripReq = CommonMethods.CreateScripXml(lstScrip, pageSource);
                dsMWD = GetMWDataSet(strScripReq, strODINFeedConnection);

                return dsMWD;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MWProcess.cs", "GetMWDataSet override with 3 parameter", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        private static DataSet GetFeedFromLLFC(Collection<Scrip> lstScrip, string MARKET_PRICE_FROM_LLFC, string LLFC_API_URL)
        {
            try
            {
                HttpWebRequest webRequest = null;
                // The endpoint name is appended directly to LLFC_API_URL, so the configured URL
                // must already end with its own separator.
                webRequest = (HttpWebRequest)WebRequest.Create(LLFC_API_URL + @"GetBroadcastData");
                webRequest.Method = "POST";
                webRequest.ContentType = "application/json";

                DateTime myDateTime = DateTime.Now;
                string ProtocolVersion = "FIX3.0";
                string MsgType = "206";
                // Placeholder that is replaced once the full JSON text is known; see the Replace
                // call below.
                string PacketLength_s = @"#PACKET_LENGTH#";
                string Time_s = myDateTime.ToString("HH:mm:ss");
                string FilterRequestFlag = "";
                string IsFrom39954 = "1";

                // The body is a JSON object with one string member, request, whose value is a
                // '|'-separated list of numeric-key=value pairs. No escaping is applied; the
                // values built here contain no quotes or backslashes.
                string request = @"{""request"":""";

                StringBuilder strReq = new StringBuilder();

                // Header pairs are keyed by sLLFCInputParams numbers. The BodyLength key carries
                // the empty FilterRequestFlag as its value.
                strReq.Append(((int)sLLFCInputParams.ProtocolVersion) + @"=" + ProtocolVersion + @"|");
                strReq.Append(((int)sLLFCInputParams.MsgType) + @"=" + MsgType + @"|");
                strReq.Append(((int)sLLFCInputParams.PacketLength) + @"=" + PacketLength_s + @"|");
                strReq.Append(((int)sLLFCInputParams.Time) + @"=" + Time_s + @"|");
                strReq.Append(((int)sLLFCInputParams.BodyLength) + @"=" + FilterRequestFlag + @"|");

                // Each scrip adds a segment pair and a token pair joined by '$' and ended by '|'.
                // For example, a mapped segment S with token 22 adds "<segment key>=S$<token
                // key>=22|". The segment key comes from eScripInfo and the token key from
                // sLLFCInputParams.
                foreach (Scrip objScrip in lstScrip)
                {
                    strReq.Append(((int)eScripInfo.MarketSegmentId) + @"=" + objScrip.MapMarketSegmentId.ToString() + "$");
                    strReq.Append(((int)sLLFCInputParams.Token) + @"=" + objScrip.TokenNo.ToString() + @"|");
                }

                strReq.Append(((int)sLLFCInputParams.IsFrom_TBT34556) + "=" + IsFrom39954);

                string strReqNew = strReq.ToString();

                request += strReqNew;
                request += @"""}";
                // The length inserted is that of the whole JSON text, including the {"request":"
                // wrapper, measured while it still holds the 15-character placeholder.
                request = request.Replace(@"#PACKET_LENGTH#", request.Length.ToString());

                // ContentLength is set from the UTF-8 byte count, which equals the string length
                // only while the text is ASCII.
                byte[] bytes = Encoding.UTF8.GetBytes(request.ToString());

                webRequest.ContentLength = bytes.Length;
                webRequest.AllowAutoRedirect = true;
                System.IO.Stream requestStream = webRequest.GetRequestStream();
                requestStream.Write(bytes, 0, bytes.Length);
                requestStream.Close();

                HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();

                System.IO.BinaryReader br = new System.IO.BinaryReader(webResponse.GetResponseStream());
                string strReply = string.Empty;

                // Reads the reply in blocks of up to 4096 bytes until ReadBytes returns none. Each
                // block is decoded as ASCII on its own and appended to a string that is rebuilt on
                // every pass.
                while (true)
                {
                    byte[] bReadBuffer = br.ReadBytes(4096);
                    if (bReadBuffer.Length == 0)
                    {
                        break;
                    }

                    strReply = strReply + Encoding.ASCII.GetString(bReadBuffer);
                }

                br.Close();
                webResponse.Close();

                // All double quotes are stripped, so a JSON string reply reduces to its raw text.
                // An empty reply yields null, which makes GetMWDataSet fall back to the database.
                strReply = strReply.Replace(@"""", "");

                if (strReply == string.Empty)
                {
                    return null;
                }

                // Parses the reply into one dictionary per record. Records are split on '#' and
                // empty ones dropped; each record is split on '|' into pieces, and each piece on
                // '='. Only pieces with exactly one '=' are kept, so "a=100|b=1=2|c" keeps just
                // a→100. A key repeated within one record makes ToDictionary throw, which ends the
                // method with null.
                List<Dictionary<string, string>> objRows = (from x in strReply.Split("#".ToCharArray())
                                                            where (x.Length > 0)
                                                            select (from z in x.Split("|".ToCharArray()).Select(s => s.Split("=".ToCharArray())).Where(a => a.Length == 2)
                                                                    select z).ToDictionary(y => y[0], y => y[1])).ToList();

                // Column names match those read from the stored-procedure result
                // (nBestFiveBuyPrice1, nLastTradedPrice, nClose, nDecimalLocator,
                // nMarketSegmentId, nToken), so callers of GetMWDataSet can read either source by
                // the same names.
                DataTable dt = new DataTable();
                dt.Clear();

                // Price columns are Int32, so the feed's text values are converted on assignment.
                // A non-integer value throws, and the whole result becomes null. Only pDPR stays
                // as text.
                dt.Columns.Add("nBestFiveBuyPrice1", typeof(System.Int32));
                dt.Columns.Add("nBestFiveSellPrice1", typeof(System.Int32));
                dt.Columns.Add("nLastTradedPrice", typeof(System.Int32));
                dt.Columns.Add("nClose", typeof(System.Int32));
                dt.Columns.Add("pDPR", typeof(System.String));
                dt.Columns.Add("nDecimalLocator", typeof(System.Int32));

                dt.Columns.Add("nMarketSegmentId", typeof(System.Int32));
                dt.Columns.Add("nToken", typeof(System.Int32));

                foreach (Dictionary<string, string> objData in objRows)
                {
                    // A record in which no piece had exactly one '=' gives an empty dictionary and
                    // adds no row.
                    if (objData.Count > 0)
                    {
                        DataRow row = dt.NewRow();
                        // Each cell is looked up by its eScripInfo number as text, matching the
                        // numeric keys in the reply.
                        row["nBestFiveBuyPrice1"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.BestBuyPrice1).ToString());
                        row["nBestFiveSellPrice1"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.BestSellPrice1).ToString());
                        row["nLastTradedPrice"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.LastTradedPrice).ToString());
                        row["nClose"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.Close).ToString());
                        row["pDPR"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.DPR).ToString());
                        row["nDecimalLocator"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.DecimalLocator).ToString());

                        row["nMarketSegmentId"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.MarketSegmentId).ToString());
                        row["nToken"] = CommonMethods.FindDictionaryVal(objData, ((int)eScripInfo.Token).ToString());

                        dt.Rows.Add(row);
                    }

                }

                // Wrapped in a DataSet so the result has the same shape as the stored-procedure
                // path, with the data table at index 0.
                DataSet dsData = new DataSet();
                dsData.Tables.Add(dt);

                return dsData;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MWProcess.cs", "GetMarketPriceFromLLFC", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetMWDataSet, but runs stp_GetReferenceRateData on the connection passed
        /// in. Errors are logged and return null.
        /// </summary>
        public static DataSet GetReferenceRateDataSet(string strXmlData, string strODINMgrConnection)
        {
            try
            {
                DataSet dsMWD = null;
                Database db = null;
                db = DatabaseFactory.CreateDatabase(strODINMgrConnection);

                DbCommand dbCommand = db.GetStoredProcCommand("stp_GetReferenceRateData", strXmlData);

                dbCommand.CommandTimeout = 0;

                dsMWD = db.ExecuteDataSet(dbCommand);
                return dsMWD;
            }
            catch (System.Exception ex)
            {
                ErrorLog.WriteLog("MWProcess.cs", "GetReferenceRateDataSet", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        /// <summary>
        /// BL to get data for LTP column
        /// </summary>
        public static DataSet GetMWDataSetForLTP(string strXmlData, string strODINFeedConnection)
        {
            // Differs from GetMWDataSet only in the procedure it runs. It has the same unlimited
            // timeout, logging and null on failure.
            try
            {
                DataSet dsMWD = null;

                Database db = null;

                db = DatabaseFactory.CreateDatabase(strODINFeedConnection);



                DbCommand dbCommand = db.GetStoredProcCommand("stp_GetMarketWatchDetailsRevampForLTP", strXmlData);

                dbCommand.CommandTimeout = 0;
                dsMWD = db.ExecuteDataSet(dbCommand);
                return dsMWD;
            }
            catch (System.Exception ex)
            {
                ErrorLog.WriteLog("MWProcess.cs", "GetMWDataSetForLTP", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }

        /// <summary>
        /// Runs the same procedure as GetMWDataSet, but through ExecuteDataSet with a procedure
        /// name, so the provider's default command timeout applies instead of none. Failures return
        /// null without being logged.
        /// </summary>
        public static DataSet GetMWDataSetForSL(string strXmlData, string strODINFeedConnection)
        {
            try
            {
                DataSet dsMWD = null;

                Database db = null;

                db = DatabaseFactory.CreateDatabase(strODINFeedConnection);

                dsMWD = db.ExecuteDataSet("stp_GetMarketWatchDetailsRevamp", strXmlData);

                return dsMWD;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Same call shape as GetMWDataSetForSL, against stp_GetDPRLifeTimeHighLowForLanteTor.
        /// Failures return null with nothing logged.
        /// </summary>
        public static DataSet GetDPRLifeTimeHighLow(string strXmlData, string strODINFeedConnection)
        {
            try
            {
                DataSet dsDPR = null;

                Database db = null;

                db = DatabaseFactory.CreateDatabase(strODINFeedConnection);

                dsDPR = db.ExecuteDataSet("stp_GetDPRLifeTimeHighLowForLanteTor", strXmlData);

                return dsDPR;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the user's stored profile table when it has rows. Otherwise it builds a new
        /// one-row table, taking ProfileId and ProfileName from the first available of: the default
        /// profile, the first row of ProfileList, or id "100" named "Profile 1". The fallback table
        /// is not stored on the user, so it is rebuilt on every such call.
        /// </summary>
        public static DataTable getMarketWatchProfiles(User lUserObj)
        {
            DataTable dtRMRMky = null;
            dtRMRMky = lUserObj.MWProfiles;
            if (dtRMRMky == null || dtRMRMky.Rows.Count == 0)
            {
                dtRMRMky = new DataTable();
                dtRMRMky.Columns.Add("ProfileId");
                dtRMRMky.Columns.Add("ProfileName");
                DataRow dRow = dtRMRMky.NewRow();
                // Index 0 of DefaultProfile() is used as the id and index 1 as the name. An empty
                // id or "-1" counts as no default.
                if (lUserObj.DefaultProfile()[0].Length != 0 && lUserObj.DefaultProfile()[0] != "-1")
                {
                    dRow["ProfileId"] = lUserObj.DefaultProfile()[0];
                    dRow["ProfileName"] = lUserObj.DefaultProfile()[1];
                }
                else if (lUserObj.ProfileList.Rows.Count > 0)
                {
                    dRow["ProfileId"] = lUserObj.ProfileList.Rows[0]["ProfileId"];
                    dRow["ProfileName"] = lUserObj.ProfileList.Rows[0]["ProfileName"];
                }
                else
                {
                    dRow["ProfileId"] = "100";
                    dRow["ProfileName"] = "Profile 1";
                }
                dtRMRMky.Rows.Add(dRow);
            }
            return dtRMRMky;
        }
        /// <summary>
        /// Returns null when fromMobile is false. Otherwise it builds a fresh one-row table without
        /// looking at MWProfiles, taking the first available of: the last viewed mobile profile,
        /// the default profile, the first listed profile, or "100"/"Profile 1". Exceptions, such as
        /// from a null user, propagate.
        /// </summary>
        public static DataTable getMarketWatchProfiles(User lUserObj, bool fromMobile)
        {
            DataTable dtRMRMky = null;
            try
            {
                if (fromMobile)
                {
                    dtRMRMky = new DataTable();
                    dtRMRMky.Columns.Add("ProfileId");
                    dtRMRMky.Columns.Add("ProfileName");
                    DataRow dRow = dtRMRMky.NewRow();
                    if (lUserObj.LastViewedMobileProfile()[0].Length != 0 && lUserObj.LastViewedMobileProfile()[0] != "-1")
                    {
                        dRow["ProfileId"] = lUserObj.LastViewedMobileProfile()[0];
                        dRow["ProfileName"] = lUserObj.LastViewedMobileProfile()[1];
                    }
                    else if (lUserObj.DefaultProfile()[0].Length != 0 && lUserObj.DefaultProfile()[0] != "-1")
                    {
                        dRow["ProfileId"] = lUserObj.DefaultProfile()[0];
                        dRow["ProfileName"] = lUserObj.DefaultProfile()[1];
                    }
                    else if (lUserObj.ProfileList.Rows.Count > 0)
                    {
                        dRow["ProfileId"] = lUserObj.ProfileList.Rows[0]["ProfileId"];
                        dRow["ProfileName"] = lUserObj.ProfileList.Rows[0]["ProfileName"];
                    }
                    else
                    {
                        dRow["ProfileId"] = "100";
                        dRow["ProfileName"] = "Profile 1";
                    }
                    dtRMRMky.Rows.Add(dRow);
                }
                return dtRMRMky;
            }
            catch (Exception)
            {
                
                throw;
            }
        }
        /// <summary>
        /// Builds an empty DataTable whose columns are the visible layout followed by hidden helper
        /// columns, and leaves that layout in instance state for PopulateMktWatch, ColsArr,
        /// ColNameArr and ActionFlag. The visible layout comes from the template, or from a
        /// built-in default when the template is null or has no assigned columns. Phone and tablet
        /// callers get a fixed layout that replaces both. Any exception, such as from a duplicate
        /// column id, returns null.
        /// </summary>
        public DataTable CreateMktWatchTable(Template objCurrTmp, bool fromMobile, bool fromTablet)
        {
            try
            {
                DataTable dtMktWatch = new DataTable();
                string strMobCol_inc = DaldeRel.ConfigManager.MOBILE_MARKETWATCH_COLUMN_INCREASE;
                // Resets shared state first, because addColToList appends to these strings and
                // skips ids already in _lstCols; values left from an earlier call would otherwise
                // carry over.
                strAssignedCols = string.Empty;
                strAssginedColNames = string.Empty;
                _lstCols.Clear();
                if (objCurrTmp != null)
                {
                    if (objCurrTmp.AssignedColumns.Length != 0)
                    {
                        strAssignedCols = objCurrTmp.AssignedColumns;
                        strAssginedColNames = objCurrTmp.AssignedColumnNames;
                    }
                    else
                    {
                        // The default ids start with Remove and the names start with an empty
                        // entry, so both lists have 33 entries that pair by position and Remove
                        // gets a blank header.
                        strAssignedCols = "Remove|Action|TrendIndicator|1|43|32|31|34|33|35|2|3|5|6|8|9|73|74|75|77|78|76|79|88|99|80|81|82|393|380|1001|1003|40";
                        strAssginedColNames = "|Action|Trend|Exch.|Instru.|Series|Symbol|Str.Price|Exp.Date|Opt.Type|Buy.Qty|Buy Prc|Sell.Qty|Sell Prc|LTP|LTQ|LTT|LUT|Open|High|Low|Close|Volume|OI|%Change|ATP|Tot.Buy Qty|Tot.Sell Qty|DPR|Net Chg(Rs.)|Scrip Desc|Alert|News";
                    }
                }
                else
                {
                    strAssignedCols = "Remove|Action|TrendIndicator|1|43|32|31|34|33|35|2|3|5|6|8|9|73|74|75|77|78|76|79|88|99|80|81|82|393|380|1001|1003|40";
                    strAssginedColNames = "|Action|Trend|Exch.|Instru.|Series|Symbol|Str.Price|Exp.Date|Opt.Type|Buy.Qty|Buy Prc|Sell.Qty|Sell Prc|LTP|LTQ|LTT|LUT|Open|High|Low|Close|Volume|OI|%Change|ATP|Tot.Buy Qty|Tot.Sell Qty|DPR|Net Chg(Rs.)|Scrip Desc|Alert|News";
                }
                // With MOBILE_MARKETWATCH_COLUMN_INCREASE set to "ON", phones and tablets share
                // one 14-column layout. Otherwise tablets get 15 columns and phones 11, and both
                // of those layouts include LTPIndicator. Each built-in layout has as many names as
                // ids.
                if (fromMobile | fromTablet)
                {
                    if (strMobCol_inc.Equals("ON"))
                    {
                        strAssignedCols = "Action|31|8|75|77|78|76|99|54|2|3|5|6|79";
                        strAssginedColNames = "Action|Symbol|LTP/LTY|Open|High|Low|Close|%Change|Net Changes(Rs)|Buy Qty|Buy Price|Sell Qty|Sell Price|Volume";
                    }
                    else
                    {
                        if (fromTablet)
                        {
                            strAssignedCols = "Action|TrendIndicator|1|31|1001|8|99|43|32|33|34|35|LTPIndicator|3|6";
                            strAssginedColNames = "Action|Trend|Exch.|Symbol|Scrip Description|LTP|%Change|Instru.|Series|Exp.Date|Str.Price|Opt.Type|LTPIndicator|Buy Price|Sell Price";
                            // Only header text changes here; the ids stay the same. After this
                            // line, the Symbol column is also headed "Scrip Description", and the
                            // Buy and Sell Price headers gain an HTML line break.
                            strAssginedColNames = strAssginedColNames.Replace("Symbol", "Scrip Description");
                            strAssginedColNames = strAssginedColNames.Replace("LTP1", "LTP (LTQ) </br> LTY");
                            strAssginedColNames = strAssginedColNames.Replace("Buy Price", "Buy Price (Qty) </br> Buy Yield");
                            strAssginedColNames = strAssginedColNames.Replace("Sell Price", "Sell Price (Qty) </br> Sell Yield");
                        }
                        else
                        {
                            strAssignedCols = "Action|1|31|8|99|43|32|33|34|35|LTPIndicator";
                            strAssginedColNames = "Action|Exch.|Symbol|LTP/LTY|%Change|Instru.|Series|Exp.Date|Str.Price|Opt.Type|LTPIndicator";
                        }
                    }
                }
                // _lstCols now holds the visible ids. addColToList checks it, so a hidden id that
                // is already visible is not added twice.
                _lstCols = CreateColList(strAssignedCols);

                // Ends the visible lists with one '|'. Each hidden column then adds its id and
                // name, each followed by '|'. A phone layout "Action|...|LTPIndicator" therefore
                // becomes "Action|...|LTPIndicator|<token id>|MktSegId|...|" with a trailing '|'
                // that is trimmed below.
                addDelim("|");
                // Hidden columns are always present, which lets PopulateMktWatch and
                // GetMWDataSetWithTochLineData write these cells without checking the layout. When
                // an id is already visible, its hidden name is dropped and the visible header is
                // kept.
                addColToList(((int)eScripInfo.Token).ToString(), ((int)eScripInfo.Token).ToString(), sPipeDelimiter);
                addColToList(strMktSegId, strMktSegId, sPipeDelimiter);
                addColToList(((int)eScripInfo.MarketLotSize).ToString(), ((int)eScripInfo.MarketLotSize).ToString(), sPipeDelimiter);
                addColToList(((int)eScripInfo.TickSize).ToString(), ((int)eScripInfo.TickSize).ToString(), sPipeDelimiter);
                addColToList(((int)eScripInfo.DecimalLocator).ToString(), ((int)eScripInfo.DecimalLocator).ToString(), sPipeDelimiter);
                addColToList(((int)eScripInfo.BestBuyPrice1).ToString(), strHidBuyPrice, sPipeDelimiter);
                addColToList(((int)eScripInfo.BestSellPrice1).ToString(), strHidSellPrice, sPipeDelimiter);
                addColToList(((int)eScripInfo.BestBuyQuantity1).ToString(), strHidBuyQty, sPipeDelimiter);
                addColToList(((int)eScripInfo.BestSellQuantity1).ToString(), strHidSellQty, sPipeDelimiter);
                addColToList(((int)eScripInfo.Open).ToString(), strHidOpen, sPipeDelimiter);
                addColToList(((int)eScripInfo.High).ToString(), strHidHigh, sPipeDelimiter);
                addColToList(((int)eScripInfo.Low).ToString(), strHidLow, sPipeDelimiter);
                addColToList(((int)eScripInfo.Close).ToString(), strHidClose, sPipeDelimiter);
                addColToList(((int)eScripInfo.NetChange).ToString(), strHidNetChange, sPipeDelimiter);
                addColToList(((int)eScripInfo.TotalQuantityTraded).ToString(), strHidVolume, sPipeDelimiter);
                addColToList(((int)eScripInfo.InstrumentName).ToString(), strHidInst, sPipeDelimiter);
                addColToList(((int)eScripInfo.Series).ToString(), strHidSeries, sPipeDelimiter);
                addColToList(((int)eScripInfo.ExpiryDate).ToString(), strHidExpiryDate, sPipeDelimiter);
                addColToList(((int)eScripInfo.StrikePrice).ToString(), strHidStrikePrice, sPipeDelimiter);
                addColToList(((int)eScripInfo.OptionType).ToString(), strHidOptionType, sPipeDelimiter);
                addColToList(((int)eScripInfo.MarketSegmentId).ToString(), strHidExch, sPipeDelimiter);
                addColToList(((int)eScripInfo.Symbol).ToString(), strHidSymbol, sPipeDelimiter);
                addColToList(((int)eScripInfo.SecurityDesc).ToString(), strScripDesc, sPipeDelimiter);
                addColToList(((int)eScripInfo.LastTradedPrice).ToString(), strHidLTP, sPipeDelimiter);
                addColToList(strISIN, strISIN, sPipeDelimiter);
                addColToList(strOldToken, strOldToken, sPipeDelimiter);
                addColToList(strGlobalIdxFlag, strGlobalIdxFlag, sPipeDelimiter);
                addColToList(strSPOS, strSPOS, sPipeDelimiter);
                addColToList("FACEVALUE", strHidFaceValue, sPipeDelimiter);
                addColToList("COUPON", strHidCoupon, sPipeDelimiter);
                addColToList("FREQUENCY", strFrequency, sPipeDelimiter);
                addColToList("REDUMPTION", strRedumption, sPipeDelimiter);
                addColToList("SETTLEMENTDT", strSettlementDate, sPipeDelimiter);
                addColToList("MONINYEAR", strMonthsInYear, sPipeDelimiter);
                addColToList("DAYSINYEAR", strDaysYear, sPipeDelimiter);
                addColToList("LASTINNTPayDT", strLastIntPaymentDate, sPipeDelimiter);
                addColToList("NEXTINNTPayDT", strNextIntPaymentDate, sPipeDelimiter);
                addColToList("PERIOD", strPeriod, sPipeDelimiter);
                addColToList("NOOFCOUPON", strNoCoupon, sPipeDelimiter);
                addColToList(strAssetToken.ToString(), strAssetToken, sPipeDelimiter);

                // Drops the trailing '|' left by the last append. addDelim guarantees the strings
                // end in '|', so one character is always safe to remove.
                strAssginedColNames = strAssginedColNames.Substring(0, strAssginedColNames.Length - 1);
                strAssignedCols = strAssignedCols.Substring(0, strAssignedCols.Length - 1);
                
                // None of the hidden ids is Action, so this test reflects only the visible layout.
                if (_lstCols.IndexOf(strAction) == -1)
                {
                    strActionFlag = "ON";
                }
                else
                {
                    strActionFlag = "OFF";
                }

                // Splitting on one char keeps empty entries, so the blank Remove header of the
                // default layout survives as an empty name at index 0.
                strColsArr = strAssignedCols.Split(sPipeDelimiter.ToCharArray()[0]);
                strColNameArr = strAssginedColNames.Split(sPipeDelimiter.ToCharArray()[0]);

                // Columns are added by id only, all typed as string. The matching headers stay in
                // ColNameArr for the caller.
                for (int k = 0; k < strColsArr.Length; k++)
                {
                    dtMktWatch.Columns.Add(strColsArr[k]);
                }
                return dtMktWatch;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Adds one row per profile scrip to a table built by CreateMktWatchTable on this same
        /// instance, because the visible-column checks read _lstCols from that call. Descriptive
        /// visible columns are filled only when present. The exchange column gets the exchange
        /// name, while hidden MktSegId keeps the numeric id. Hidden columns are written
        /// unconditionally. Exceptions are rethrown, so a normal return gives 0.
        /// </summary>
        public int PopulateMktWatch(Profile objProfile, DataTable dtMktWatch)
        {
            int sReturn = 0;
            try
            {
                Collection<Scrip> scripList = objProfile.ScripList;
                foreach (Scrip objScrip in scripList)
                {
                    DataRow dataRow = dtMktWatch.NewRow();
                    if (_lstCols.IndexOf(((int)eScripInfo.Symbol).ToString()) != -1) dataRow[((int)eScripInfo.Symbol).ToString()] = objScrip.Symbol;
                    if (_lstCols.IndexOf(((int)eScripInfo.Series).ToString()) != -1) dataRow[((int)eScripInfo.Series).ToString()] = objScrip.Series;
                    if (_lstCols.IndexOf(((int)eScripInfo.InstrumentName).ToString()) != -1) dataRow[((int)eScripInfo.InstrumentName).ToString()] = objScrip.InstrumentName;
                    if (_lstCols.IndexOf(((int)eScripInfo.ExpiryDate).ToString()) != -1) dataRow[((int)eScripInfo.ExpiryDate).ToString()] = objScrip.ExpiryDate;
                    if (_lstCols.IndexOf(((int)eScripInfo.StrikePrice).ToString()) != -1) dataRow[((int)eScripInfo.StrikePrice).ToString()] = objScrip.StrikePrice;
                    if (_lstCols.IndexOf(((int)eScripInfo.OptionType).ToString()) != -1) dataRow[((int)eScripInfo.OptionType).ToString()] = objScrip.OptionType;
                    if (_lstCols.IndexOf(((int)eScripInfo.MarketSegmentId).ToString()) != -1) dataRow[((int)eScripInfo.MarketSegmentId).ToString()] = objScrip.ExchangeName;
                    if (_lstCols.IndexOf(((int)eScripInfo.SecurityDesc).ToString()) != -1) dataRow[((int)eScripInfo.SecurityDesc).ToString()] = objScrip.MWSecurityDesc;
                    if (_lstCols.IndexOf(strAction) != -1) dataRow[strAction] = "";
                    if (_lstCols.IndexOf(strRemove) != -1) dataRow[strRemove] = "";
                    dataRow[((int)eScripInfo.MarketLotSize).ToString()] = objScrip.MarketLot;
                    dataRow[((int)eScripInfo.TickSize).ToString()] = objScrip.PriceTick;
                    dataRow[((int)eScripInfo.DecimalLocator).ToString()] = objScrip.DecimalLocator;
                    dataRow[((int)eScripInfo.Token).ToString()] = objScrip.TokenNo;
                    dataRow[strMktSegId] = objScrip.MarketSegmentId;
                    dataRow[strISIN] = objScrip.ISIN;
                    dataRow[strOldToken] = objScrip.OldToken;
                    dataRow[strGlobalIdxFlag] = objScrip.GlobalScrip;
                    dataRow[strSPOS] = objScrip.SPOS;
                    dataRow["FACEVALUE"] = objScrip.FaceValue;
                    dataRow["COUPON"] = objScrip.Coupon;
                    dataRow["FREQUENCY"] = objScrip.Frequency;
                    dataRow["REDUMPTION"] = objScrip.Redumption;
                    dataRow["MONINYEAR"] = objScrip.MonthsInYear;
                    dataRow["DAYSINYEAR"] = objScrip.DaysYear;
                    dataRow["LASTINNTPayDT"] = objScrip.LastIntPaymentDate;
                    dataRow["NEXTINNTPayDT"] = objScrip.NextIntPaymentDate;
                    dataRow["NOOFCOUPON"] = objScrip.NoCoupon;
                    dataRow["PERIOD"] = objScrip.Period;
                    dataRow[strAssetToken] = objScrip.AssetToken;
                    dtMktWatch.Rows.Add(dataRow);




                }
            }
            catch
            {
                sReturn = 1;
                throw;
            }
            return sReturn;
        }

        /// <summary>
        /// Layout state shared by CreateMktWatchTable, addColToList, addDelim and PopulateMktWatch.
        /// The two strings grow by appending and are reset at the start of each CreateMktWatchTable
        /// call.
        /// </summary>
        string strActionFlag = string.Empty,
            strAssignedCols = string.Empty,
            strAssginedColNames = string.Empty;

        /// <summary>
        /// Ids already in the layout, in column order. It prevents duplicates while the layout is
        /// built and tells PopulateMktWatch which visible cells exist.
        /// </summary>
        List<string> _lstCols = new List<string>();
        /// <summary>
        /// Appends an id and its display name, each followed by the delimiter, unless the id is
        /// already listed. Skipping both together keeps the id and name lists aligned by position.
        /// </summary>
        private void addColToList(string colId, string colName, string sDelimiter)
        {
            if (_lstCols.IndexOf(colId) == -1)
            {
                strAssignedCols = strAssignedCols + colId + sDelimiter;
                strAssginedColNames = strAssginedColNames + colName + sDelimiter;
                _lstCols.Add(colId);
            }
        }
        /// <summary>
        /// Appends only the delimiter to both lists, closing the visible part before hidden columns
        /// are added. A second call would create an empty column entry.
        /// </summary>
        private void addDelim(string sDelimiter)
        {
            strAssignedCols = strAssignedCols + sDelimiter;
            strAssginedColNames = strAssginedColNames + sDelimiter;
        }


        /// <summary>
        /// Splits on '|' and keeps empty entries, so a layout string with a trailing or doubled '|'
        /// puts an empty id in the list.
        /// </summary>
        private static List<string> CreateColList(string strAssignedCols)
        {
            string[] strCols = strAssignedCols.Split(sPipeDelimiter.ToCharArray()[0]);
            List<string> _lstCols = new List<string>();
            for (int i = 0; i < strCols.Length; i++)
            {
                _lstCols.Add(strCols[i]);
            }
            return _lstCols;
        }
        #region getMarketWatchDetails
        /// <summary>
        /// Fetches stored-procedure quotes for the given scrips and copies them into matching rows
        /// of a table built by CreateMktWatchTable. Every table row is compared with every result
        /// row; a pair matches when the mapped segment id equals nMarketSegmentId and the "7" cell
        /// equals nToken. It calls the XML overload directly, so the HTTP feed is not used, and the
        /// result must carry pLTPIndicator, nOpen, nHigh, nLow and the quantity columns read below.
        /// Nothing changes on a null or empty result, and exceptions are rethrown.
        /// </summary>
        public static void GetMWDataSetWithTochLineData(Collection<Scrip> lstScripList, DataTable dtMktWatch, string strODINFeedConnection)
        {
            try
            {
                string strMobCol_inc = DaldeRel.ConfigManager.MOBILE_MARKETWATCH_COLUMN_INCREASE;
                string strScripReq = CommonMethods.CreateScripXml(lstScripList, 1);
                double nChange = 0;
                double nNetChange = 0;
                string UnitRe = "0.00";
                string NetChange = string.Empty;
                string Decimalocy = string.Empty;
                string LTPIndicator = string.Empty;
                DataSet dsMWD = GetMWDataSet(strScripReq, strODINFeedConnection);
                DataTable dtMWD = dsMWD != null ? dsMWD.Tables[0] : null;
                if (dsMWD != null)
                {
                    if (dtMWD.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtMktWatch.Rows.Count; i++)
                        {
                            for (int j = 0; j < dtMWD.Rows.Count; j++)
                            {
                                // Scratch values are reset for every pair, so a match never sees
                                // values left from the previous comparison.
                                nChange = 0;
                                nNetChange = 0;
                                UnitRe = "0.00";
                                NetChange = string.Empty;
                                Decimalocy = string.Empty;
                                LTPIndicator = string.Empty;
                                if ((CommonMethods.ConvertToMappedSegmentId(dtMktWatch.Rows[i][strMktSegId].ToString()) == dtMWD.Rows[j]["nMarketSegmentId"].ToString()) && (dtMktWatch.Rows[i]["7"].ToString() == dtMWD.Rows[j]["nToken"].ToString()))
                                {
                                    // A blank decimal locator is treated as 100. A locator of
                                    // exactly "10000" formats net change with four decimals; any
                                    // other value uses two.
                                    Decimalocy = dtMWD.Rows[j]["nDecimalLocator"].ToString();
                                    if (Decimalocy.Trim() == "") { Decimalocy = "100"; }
                                    if (Decimalocy.Trim() == "10000") { UnitRe = "0.0000"; }
                                    else { UnitRe = "0.00"; }
                                    // Percent change is computed only when close is nonzero, so
                                    // there is no division by zero. When close is 0, the "99" cell
                                    // keeps its earlier value and NetChange stays empty.
                                    if (Convert.ToDouble(dtMWD.Rows[j]["nClose"].ToString()) != 0)
                                    {
                                        // Example: LTP 10500 and close 10000 give
                                        // (10500-10000)/10000*100 = 5, written "+5.00"; LTP 9750
                                        // gives -2.5, written "-2.50". A change of exactly 0
                                        // passes neither test below, so the cell becomes an empty
                                        // string.
                                        nNetChange = ((Convert.ToDouble(dtMWD.Rows[j]["nLastTradedPrice"].ToString()) - Convert.ToDouble(dtMWD.Rows[j]["nClose"].ToString()))) / ((Convert.ToDouble(dtMWD.Rows[j]["nClose"].ToString()))) * (100);
                                        string strNChange = "";

                                        if (nNetChange > 0)
                                        {
                                            strNChange = "+" + nNetChange.ToString("0.00");
                                        }
                                        // A negative value is detected by the minus sign in its
                                        // default text form, not by a numeric comparison.
                                        if (nNetChange.ToString().IndexOf('-') != -1)
                                        {
                                            strNChange = nNetChange.ToString("0.00");
                                        }
                                        if (strMobCol_inc.Equals("OFF"))
                                            dtMktWatch.Rows[i]["99"] = strNChange;
                                        else
                                            dtMktWatch.Rows[i]["99"] = strNChange;

                                        nChange = ((Convert.ToDouble(dtMWD.Rows[j]["nLastTradedPrice"].ToString()) - Convert.ToDouble(dtMWD.Rows[j]["nClose"].ToString())) / Convert.ToDouble(Decimalocy));
                                        if (nChange > 0) NetChange = "+" + nChange.ToString(UnitRe);
                                        else NetChange = nChange.ToString(UnitRe);
                                    }
                                    // Among the built-in layouts, LTPIndicator exists only in the
                                    // phone and tablet layouts used when the mobile column
                                    // increase is off; for other tables the Contains checks skip
                                    // it.
                                    if (dtMktWatch.Columns.Contains("LTPIndicator") && dtMWD.Rows[j]["pLTPIndicator"].ToString() != "")
                                    {
                                        dtMktWatch.Rows[i]["LTPIndicator"] = dtMWD.Rows[j]["pLTPIndicator"].ToString();
                                    }
                                    else if (dtMktWatch.Columns.Contains("LTPIndicator"))
                                    {
                                        dtMktWatch.Rows[i]["LTPIndicator"] = "";
                                    }

                                    // Blanks prices for the NSECM and NSEFO segments when
                                    // LBS_NSE_ON is "OFF", and for BSECM and BSEFO when LBS_BSE_ON
                                    // is "OFF". The test compares eOdinExchangeSegment numbers
                                    // with the result row's segment id. Column index 4 is cleared
                                    // by position, so which column it hits depends on the order
                                    // CreateMktWatchTable produced.
                                    if (((DaldeRel.ConfigManager.LBS_NSE_ON == "OFF") &&
                                        ((dtMWD.Rows[j]["nMarketSegmentId"].ToString() == ((int)eOdinExchangeSegment.NSECM).ToString()) ||
                                        (dtMWD.Rows[j]["nMarketSegmentId"].ToString() == ((int)eOdinExchangeSegment.NSEFO).ToString()))) ||
                                        ((DaldeRel.ConfigManager.LBS_BSE_ON == "OFF") &&
                                        ((dtMWD.Rows[j]["nMarketSegmentId"].ToString() == ((int)eOdinExchangeSegment.BSECM).ToString()) ||
                                        (dtMWD.Rows[j]["nMarketSegmentId"].ToString() == ((int)eOdinExchangeSegment.BSEFO).ToString()))))
                                    {
                                        dtMktWatch.Rows[i][((int)eScripInfo.LastTradedPrice).ToString()] = "";
                                        dtMktWatch.Rows[i][((int)eScripInfo.BestBuyPrice1).ToString()] = "";
                                        dtMktWatch.Rows[i][((int)eScripInfo.BestSellPrice1).ToString()] = "";
                                        dtMktWatch.Rows[i][4] = "";
                                        if (strMobCol_inc.Equals("ON"))
                                        {
                                            dtMktWatch.Rows[i][((int)eScripInfo.BestBuyQuantity1).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.BestSellQuantity1).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.Open).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.High).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.Low).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.Close).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.NetChange).ToString()] = "";
                                            dtMktWatch.Rows[i][((int)eScripInfo.TotalQuantityTraded).ToString()] = "";
                                        }

                                    }
                                    else
                                    {
                                        // Prices are converted to display form by ConvertToRe,
                                        // using the result row's segment and decimal locator. In
                                        // the wider mobile layout, quantities and volume are
                                        // copied as raw text, while open, high, low and close also
                                        // go through ConvertToRe.
                                        dtMktWatch.Rows[i][((int)eScripInfo.LastTradedPrice).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nLastTradedPrice"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());

                                        dtMktWatch.Rows[i][((int)eScripInfo.BestBuyPrice1).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nBestFiveBuyPrice1"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());
                                        dtMktWatch.Rows[i][((int)eScripInfo.BestSellPrice1).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nBestFiveSellPrice1"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());
                                        if (strMobCol_inc.Equals("ON"))
                                        {
                                            dtMktWatch.Rows[i][((int)eScripInfo.BestBuyQuantity1).ToString()] = dtMWD.Rows[j]["nBestFiveBuyQuantity1"].ToString();
                                            dtMktWatch.Rows[i][((int)eScripInfo.BestSellQuantity1).ToString()] = dtMWD.Rows[j]["nBestFiveSellQuantity1"].ToString();
                                            dtMktWatch.Rows[i][((int)eScripInfo.Open).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nOpen"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());
                                            dtMktWatch.Rows[i][((int)eScripInfo.High).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nHigh"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());
                                            dtMktWatch.Rows[i][((int)eScripInfo.Low).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nLow"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());
                                            dtMktWatch.Rows[i][((int)eScripInfo.Close).ToString()] = CommonMethods.ConvertToRe(dtMWD.Rows[j]["nClose"].ToString(), Convert.ToInt32(dtMWD.Rows[j]["nMarketSegmentId"]), dtMWD.Rows[j]["nDecimalLocator"].ToString());
                                            // NetChange is empty when close was 0, which clears
                                            // any earlier value in this cell.
                                            dtMktWatch.Rows[i][((int)eScripInfo.NetChange).ToString()] = NetChange;
                                            dtMktWatch.Rows[i][((int)eScripInfo.TotalQuantityTraded).ToString()] = dtMWD.Rows[j]["nTotalQuantityTraded"].ToString();
                                        }
                                    }
                                }
                                else
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        #region GetBasePrice for TClient
        /// <summary>
        /// Reads the first cell of the first row from stp_GetBasePriceFromScripMaster, passing
        /// segment then token as positional values. Returns an empty string when no row comes back
        /// or on any error, which is swallowed without logging, so an empty result covers both
        /// cases.
        /// </summary>
        public static string GetBasePrice(int iToken, int iMarketSegmentId, string strODINCon)
        {
            string strNetChg = string.Empty;
            try
            {
                DataSet ds = null;
                Database db = null;

                db = DatabaseFactory.CreateDatabase(strODINCon);
                DbCommand dbCmd = db.GetStoredProcCommand("stp_GetBasePriceFromScripMaster", iMarketSegmentId, iToken);
                dbCmd.CommandTimeout = 0;
                ds = db.ExecuteDataSet(dbCmd);
                if (ds != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        strNetChg = ds.Tables[0].Rows[0][0].ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return strNetChg;
        }
        #endregion
        #endregion
    }
}
