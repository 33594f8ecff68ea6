/*
 * Finds exchange scrips and builds Scrip objects, each holding one instrument's master data as
 * text and integer fields. The cache path looks in HttpContext.Current.Cache for a table keyed by
 * the mapped segment id. On a miss it loads the rows with GetScripMasterFromDb and stores them
 * through CreateSegmentCache, then filters the table with a DataView row filter and passes the
 * matches to CreateScripCol. The lookup methods skip the cache: they normalise the search Scrip in
 * place, call a stored procedure and pass its first table to CreateScripCol too. The remaining
 * statics each run one stored procedure and return its DataSet, scalar or text.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaldeRel;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace IxtaRix
{
    /// <summary>
    /// Marked serializable, so any field added to the class must also be of a serializable type.
    /// The string, int and Dictionary&lt;string, int&gt; fields here all are.
    /// </summary>
    [Serializable]
    public class Scrip
    {
        #region Declaration
        /// <summary>
        /// Normal segment id. CreateScripCol derives it from the mapped id through
        /// CommonMethods.ConvertFromMappedSegmentIdToNormal, and the stored-procedure lookups send
        /// this value, not the mapped one. -1 means not set.
        /// </summary>
        int iMarketSegmentId = -1;
        /// <summary>
        /// Exchange token. In the cache searches -1 means no token filter, so token 0 is still
        /// filtered on. The database lookups turn -1 into 0 before calling their procedures.
        /// </summary>
        int iTokenNo = -1;
        /// <summary>
        /// Filled from the nPriceBdAttribute column by CreateScripCol.
        /// </summary>
        string strDecimalLocator = "";
        /// <summary>
        /// Text fields start as empty strings because the search methods call Trim on fields such
        /// as Symbol, ExpiryDate and InstrumentName. A null there throws, and the search's catch
        /// logs it and returns null or an empty collection.
        /// </summary>
        string strSymbol = "";
        string strSeries = "";
        string strInstrumentName = "";
        /// <summary>
        /// Holds the upper-cased display date from CommonMethods.ConvertToDate, or "" when the row
        /// has no real expiry. The cache searches overwrite it on the caller's object with the
        /// seconds value from ConvertToSeconds.
        /// </summary>
        string strExpiryDate = "";
        string strOptionType = "";
        /// <summary>
        /// Filled from the nRegularLot column, as PriceTick is from nPriceTick.
        /// </summary>
        string strMarketLot = "";
        string strPriceTick = "";
        /// <summary>
        /// CreateScripCol builds this with CommonMethods.FormatScripDesc after the other fields are
        /// set; the searches also use it as a prefix filter on sSecurityDesc.
        /// </summary>
        string strSecurityDesc = "";
        /// <summary>
        /// Watch-list description from CommonMethods.FormatScripDescForMW. It is exposed through
        /// the MWSecurityDesc property.
        /// </summary>
        string strMWScripDesc = "";
        /// <summary>
        /// Raw nStrikePrice text from the row, or "" when the row holds -1 or 0. IsScripPresent
        /// compares it with the caller's price multiplied by 100.
        /// </summary>
        string strStrikePrice = "";
        /// <summary>
        /// Mapped segment id. It is both the cache key of the segment table and the value stored in
        /// the nMarketSegmentId column. -1 means not set.
        /// </summary>
        int iMapMarketSegmentId = -1;
        /// <summary>
        /// Set by CreateScripCol from CommonMethods.GetExchangeName on the normal segment id.
        /// </summary>
        string strExchangeName = "";
        int iInstrumentId = -1;
        /// <summary>
        /// Set from the ISINCode column when it can be read, otherwise left or reset to "".
        /// </summary>
        string strISIN = "";
        int iOldToken = -1;
        /// <summary>
        /// Exposed as FIIFLAG; read from nFIIFlag, 0 when the column is missing or its value cannot
        /// be converted.
        /// </summary>
        int nFIIFlag = 0;
        /// <summary>
        /// Exposed as MARGINFLAG; read from nMarginTypeIndicator, with the same 0 fallback.
        /// </summary>
        int nMarginFlag = 0;
        /// <summary>
        /// Exposed as GlobalScrip; read from sGlobalNormalFlag, 0 when the column is missing or
        /// empty.
        /// </summary>
        int _GlobalScrip = 0;
        /// <summary>
        /// CreateScripCol writes "12" or "0" here, depending on the row's SPOS and SPOSTYPE columns
        /// and the mapped segment.
        /// </summary>
        string _SPOS = "0";
        /// <summary>
        /// CreateScripCol writes "1" when the row's SPOS column reads "12", and "0" otherwise.
        /// </summary>
        string _PreOpen = "0";
        string strGlobalNormalFlag = "";
        /// <summary>
        /// Text copy of nMarginTypeIndicator when that column exists. The same value also feeds
        /// MARGINFLAG and the MarginTypeIndicator key of MSXFIMParameters.
        /// </summary>
        string _MarginTypeIndicator = "0";
        /// <summary>
        /// This field and the others down to strNoCoupon hold text copies of optional columns.
        /// CreateScripCol sets each one only when its column is present, except SettlementDate,
        /// which it always clears. FaceValue comes from the ActualFaceValue column.
        /// </summary>
        string strFaceValue = "";
        string strCoupon = "";
        string strFrequency = "";
        string strRedumption = "";
        string strSettlementDate = "";
        string strMonthsInYear = "";
        /// <summary>
        /// DaysYear is filled from the DaysInMonth column.
        /// </summary>
        string strDaysYear = "";
        string strLastIntPaymentDate = "";
        string strNextIntPaymentDate = "";
        string strPeriod = "";
        string strNoCoupon = "";
        /// <summary>
        /// Filled from nAssetToken when that column is present.
        /// </summary>
        string strAssetToken = "";
        /// <summary>
        /// Starts at 1, but CreateScripCol sets 0 on every scrip it builds. Only a Scrip created
        /// directly keeps 1.
        /// </summary>
        int _valueMethod = 1;//For G Include value method
        /// <summary>
        /// Per-instance map of integer parameters. CreateScripCol adds keys such as Frequency,
        /// CouponRate, FaceValue and MarginTypeIndicator when their columns exist. Each key is
        /// added at most once to a freshly created Scrip, so Add never meets a duplicate there.
        /// </summary>
        Dictionary<string, int> _MSXFIMParameters = new Dictionary<string, int>();
        #endregion
        #region Get Methods
        /// <summary>
        /// GetScripFromCache matches this as a prefix, while GetScripFromCacheForBLKOrder requires
        /// an exact match.
        /// </summary>
        public string Symbol
        {
            get { return strSymbol; }
            set { strSymbol = value; }
        }
        public string FaceValue
        {
            get { return strFaceValue; }
            set { strFaceValue = value; }
        }
        public string Coupon
        {
            get { return strCoupon; }
            set { strCoupon = value; }
        }
        public string Period
        {
            get { return strPeriod; }
            set { strPeriod = value; }
        }
        public string NoCoupon
        {
            get { return strNoCoupon; }
            set { strNoCoupon = value; }
        }
        public string AssetToken
        {
            get { return strAssetToken; }
            set { strAssetToken = value; }
        }
        public string Frequency
        {
            get { return strFrequency; }
            set { strFrequency = value; }
        }
        public string Redumption
        {
            get { return strRedumption; }
            set { strRedumption = value; }
        }
        public string SettlementDate
        {
            get { return strSettlementDate; }
            set { strSettlementDate = value; }
        }
        public string MonthsInYear
        {
            get { return strMonthsInYear; }
            set { strMonthsInYear = value; }
        }
        public string DaysYear
        {
            get { return strDaysYear; }
            set { strDaysYear = value; }
        }
        public string LastIntPaymentDate
        {
            get { return strLastIntPaymentDate; }
            set { strLastIntPaymentDate = value; }
        }
        public string NextIntPaymentDate
        {
            get { return strNextIntPaymentDate; }
            set { strNextIntPaymentDate = value; }
        }
        public string GlobalNormalFlag
        {
            get { return strGlobalNormalFlag; }
            set { strGlobalNormalFlag = value; }
        }
        public string Series
        {
            get { return strSeries; }
            set { strSeries = value; }
        }
        public string InstrumentName
        {
            get { return strInstrumentName; }
            set { strInstrumentName = value; }
        }
        public string ExpiryDate
        {
            get { return strExpiryDate; }
            set { strExpiryDate = value; }
        }
        public string OptionType
        {
            get { return strOptionType; }
            set { strOptionType = value; }
        }
        public string MarketLot
        {
            get { return strMarketLot; }
            set { strMarketLot = value; }
        }
        public string PriceTick
        {
            get { return strPriceTick; }
            set { strPriceTick = value; }
        }
        public string SecurityDesc
        {
            get { return strSecurityDesc; }
            set { strSecurityDesc = value; }
        }
        public string MWSecurityDesc
        {
            get { return strMWScripDesc; }
            set { strMWScripDesc = value; }
        }
        public string StrikePrice
        {
            get { return strStrikePrice; }
            set { strStrikePrice = value; }
        }
        public string DecimalLocator
        {
            get { return strDecimalLocator; }
            set { strDecimalLocator = value; }
        }
        public int MarketSegmentId
        {
            get { return iMarketSegmentId; }
            set { iMarketSegmentId = value; }
        }
        public int MapMarketSegmentId
        {
            get { return iMapMarketSegmentId; }
            set { iMapMarketSegmentId = value; }
        }
        public int TokenNo
        {
            get { return iTokenNo; }
            set { iTokenNo = value; }
        }
        public string ExchangeName
        {
            get { return strExchangeName; }
            set { strExchangeName = value; }
        }
        public int InstrumentId
        {
            get { return iInstrumentId; }
            set { iInstrumentId = value; }
        }

        public string ISIN
        {
            get { return strISIN; }
            set { strISIN = value; }
        }
        public int FIIFLAG
        {
            get { return nFIIFlag; }
            set { nFIIFlag = value; }
        }
        public int MARGINFLAG
        {
            get { return nMarginFlag; }
            set { nMarginFlag = value; }
        }
        public int OldToken
        {
            get { return iOldToken; }
            set { iOldToken = value; }
        }
        public int GlobalScrip
        {
            get { return _GlobalScrip; }
            set { _GlobalScrip = value; }
        }
        public string SPOS
        {
            get { return _SPOS; }
            set { _SPOS = value; }
        }
        public string PreOpen
        {
            get { return _PreOpen; }
            set { _PreOpen = value; }
        }
        /// <summary>
        /// Auto-property that starts as null, unlike the text fields above. CreateScripCol fills
        /// it, trimmed, from the LIP column, which also feeds LastIntPaymentDate.
        /// </summary>
        public string LIP
        {
            get;
            set;
        }
        /// <summary>
        /// Also starts as null; filled, trimmed, from the NIP column, which also feeds
        /// NextIntPaymentDate.
        /// </summary>
        public string NIP
        {
            get;
            set;
        }
        public string MarginTypeIndicator
        {
            get { return _MarginTypeIndicator; }
            set { _MarginTypeIndicator = value; }
        }
        /// <summary>
        /// Auto-property, so it starts as null rather than "".
        /// </summary>
        public string OtherExchToken
        {
            get;
            set;
        }
        public string OtherMktSegId
        {
            get;
            set;
        }
        public int ValueMethod
        {
            get { return _valueMethod; }
            set { _valueMethod = value; }
        }
        //For CDS
        public Dictionary<string, int> MSXFIMParameters
        {
            // The getter hands out the live map, so a caller's changes affect this Scrip; the
            // setter replaces the whole map.
            get { return _MSXFIMParameters; }
            set { _MSXFIMParameters = value; }
        }
        public int ScripInstrument
        {
            get;
            set;
        }
        #endregion
        #region  Lookup
        /// <summary>
        /// This method is used to get scrip matching the user's parameters from cache
        /// </summary>
        /// <param name="srchDetails">Scrip holding the user's search input</param>
        /// <param name="mapMktSegId">Market Segment Id matching the user' entry</param>
        /// <returns>Collection of scrips</returns>
        public static Collection<Scrip> GetScripFromCache(Scrip srchDetails, int mapMktSegId)
        {
            // Stays null unless CreateScripCol runs, and any exception is logged and also leaves
            // null, so callers must check for null.
            Collection<Scrip> scrip = null;
            try
            {
                DataTable segmentTable = null;
                //confirm if the segment table is available in cache else create it
                if (!CommonMethods.CacheCheck(mapMktSegId.ToString()))
                {
                    // On a miss only this segment's rows are loaded (IsSegment true) and cached
                    // under the mapped id, so later calls for the same segment are served from
                    // memory.
                    DataTable dtScripMaster = GetScripMasterFromDb(true, mapMktSegId.ToString());
                    CreateSegmentCache(dtScripMaster,mapMktSegId);
                }
                //now get the segmentTable from cache and create a dataview object to filter based on search parameters
                segmentTable = (DataTable)HttpContext.Current.Cache[mapMktSegId.ToString()];
                // The cast yields null when no entry exists under the key, and the method then
                // returns null.
                if (segmentTable != null)
                {
                    // The filter uses DataView expression syntax. Each clause after the segment id
                    // is added only for a non-empty field, so an empty field matches everything.
                    // Text values have single quotes doubled so that a quote in the input stays
                    // inside the literal.
                    string strFilter = "";
                    //add the filtering clause where entered parameters match
                    strFilter = strFilter + "nMarketSegmentId = " + srchDetails.MapMarketSegmentId;
                    if (srchDetails.Symbol.Trim().Length != 0)
                    {
                        // Prefix match: "AB" matches "AB", "ABC" and "ABD".
                        strFilter = strFilter + " and sSymbol like '" + srchDetails.Symbol.Replace("'", "''") + "%'";
                    }
                    if (srchDetails.SecurityDesc.Trim().Length > 0)
                    {
                        strFilter = strFilter + " and sSecurityDesc like '" + srchDetails.SecurityDesc.Replace("'", "''") + "%'";
                    }
                    if (srchDetails.TokenNo != -1)
                    {
                        strFilter = strFilter + " and nToken = " + srchDetails.TokenNo + "";
                    }
                    if (srchDetails.Series.Trim().Length != 0)
                    {
                        strFilter = strFilter + " and sSeries = '" + srchDetails.Series.Replace("'", "''") + "'";
                    }
                    if (srchDetails.ExpiryDate.Trim().Length != 0)
                    {
                        // Overwrites the caller's ExpiryDate with its seconds form, so the search
                        // object is changed after the call returns.
                        srchDetails.ExpiryDate = CommonMethods.ConvertToSeconds(srchDetails.ExpiryDate.Trim());
                        // The range covers one day. If ConvertToSeconds gives 1000, rows with 1000
                        // <= nExpiryDate < 87400 match. Convert.ToInt32 throws on a non-numeric
                        // result, which is logged and yields null.
                        string strExpDate = Convert.ToString(Convert.ToInt32(srchDetails.ExpiryDate) + 86400);
                        strFilter = strFilter + " and nExpiryDate >= " + srchDetails.ExpiryDate + " and nExpiryDate <" + strExpDate;
                    }
                    if (srchDetails.OptionType.Trim().Length != 0)
                    {
                        strFilter = strFilter + " and sOptionType = '" + srchDetails.OptionType.Replace("'", "''") + "'";
                    }
                    if (srchDetails.StrikePrice.Trim().Length != 0)
                    {
                        // The strike price is placed into the filter as a bare number, so it must
                        // already be in the stored nStrikePrice form.
                        strFilter = strFilter + " and nStrikePrice = " + srchDetails.StrikePrice + "";
                    }
                    if (srchDetails.InstrumentName.Trim().Length != 0)
                    {
                        // Rows behind the display name "EQUITIES" store an empty sInstrumentName,
                        // so this name becomes an empty-string match.
                        if (srchDetails.InstrumentName == "EQUITIES")
                        {
                            strFilter += " and sInstrumentName =''";
                        }
                        else
                        {
                            strFilter = strFilter + " and sInstrumentName = '" + srchDetails.InstrumentName.Replace("'", "''") + "'";
                        }
                    }
                    // Filtering happens in the view; the cached table is shared by every request
                    // and is left unchanged.
                    DataView dvFilteredScrip = new DataView(segmentTable);
                    dvFilteredScrip.RowFilter = strFilter;
                    if (dvFilteredScrip.Table.Rows.Count > 0)
                    {
                        IEnumerator enumScripResult = dvFilteredScrip.GetEnumerator();
                        scrip = CreateScripCol(enumScripResult);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not thrown, so a failed search reaches the caller as a null
                // result just as some empty searches do.
                ErrorLog.WriteLog("Scrip.cs", "GetScripFromCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;

        }
        /// <summary>
        /// Gets scrips from cache for bulk orders, matching the symbol exactly and loading the scrip master from the given connection
        /// </summary>
        /// <param name="srchDetails">Scrip holding the search input.</param>
        /// <param name="mapMktSegId">mapped market segment.</param>
        /// <param name="strOCProfileDBConn">Connection used to load the scrip master.</param>
        public static Collection<Scrip> GetScripFromCacheForBLKOrder(Scrip srchDetails, int mapMktSegId, string strOCProfileDBConn)
        {
            // Same flow as GetScripFromCache(Scrip, int), except that a missing segment is loaded
            // through strOCProfileDBConn and the symbol must match exactly rather than as a
            // prefix.
            Collection<Scrip> scrip = null;
            try
            {
                DataTable segmentTable = null;
                //confirm if the segment table is available in cache else create it
                if (!CommonMethods.CacheCheck(mapMktSegId.ToString()))
                {
                    // The connection string is passed through; an empty one makes
                    // GetScripMasterFromDb use the configured profile connection.
                    DataTable dtScripMaster = GetScripMasterFromDb(true, mapMktSegId.ToString(), strOCProfileDBConn);
                    CreateSegmentCache(dtScripMaster, mapMktSegId);
                }
                //now get the segmentTable from cache and create a dataview object to filter based on search parameters
                segmentTable = (DataTable)HttpContext.Current.Cache[mapMktSegId.ToString()];
                if (segmentTable != null)
                {
                    string strFilter = "";
                    //add the filtering clause where entered parameters match
                    strFilter = strFilter + "nMarketSegmentId = " + srchDetails.MapMarketSegmentId;
                    if (srchDetails.Symbol.Trim().Length != 0)
                    {
                        // Exact match: "AB" matches only "AB", not "ABC".
                        strFilter = strFilter + " and sSymbol = '" + srchDetails.Symbol.Replace("'", "''") + "'";
                    }
                    if (srchDetails.SecurityDesc.Trim().Length > 0)
                    {
                        strFilter = strFilter + " and sSecurityDesc like '" + srchDetails.SecurityDesc.Replace("'", "''") + "%'";
                    }
                    if (srchDetails.TokenNo != -1)
                    {
                        strFilter = strFilter + " and nToken = " + srchDetails.TokenNo + "";
                    }
                    if (srchDetails.Series.Trim().Length != 0)
                    {
                        strFilter = strFilter + " and sSeries = '" + srchDetails.Series.Replace("'", "''") + "'";
                    }
                    if (srchDetails.ExpiryDate.Trim().Length != 0)
                    {
                        // The caller's ExpiryDate is overwritten with its seconds form here as
                        // well, and the same one-day window follows.
                        srchDetails.ExpiryDate = CommonMethods.ConvertToSeconds(srchDetails.ExpiryDate.Trim());
                        string strExpDate = Convert.ToString(Convert.ToInt32(srchDetails.ExpiryDate) + 86400);
                        strFilter = strFilter + " and nExpiryDate >= " + srchDetails.ExpiryDate + " and nExpiryDate <" + strExpDate;
                    }
                    if (srchDetails.OptionType.Trim().Length != 0)
                    {
                        strFilter = strFilter + " and sOptionType = '" + srchDetails.OptionType.Replace("'", "''") + "'";
                    }
                    if (srchDetails.StrikePrice.Trim().Length != 0)
                    {
                        strFilter = strFilter + " and nStrikePrice = " + srchDetails.StrikePrice + "";
                    }
                    if (srchDetails.InstrumentName.Trim().Length != 0)
                    {
                        if (srchDetails.InstrumentName == "EQUITIES")
                        {
                            strFilter += " and sInstrumentName =''";
                        }
                        else
                        {
                            strFilter = strFilter + " and sInstrumentName = '" + srchDetails.InstrumentName.Replace("'", "''") + "'";
                        }
                    }
                    DataView dvFilteredScrip = new DataView(segmentTable);
                    dvFilteredScrip.RowFilter = strFilter;
                    if (dvFilteredScrip.Table.Rows.Count > 0)
                    {
                        IEnumerator enumScripResult = dvFilteredScrip.GetEnumerator();
                        scrip = CreateScripCol(enumScripResult);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Scrip.cs", "GetScripFromCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;

        }

        /// <summary>
        /// Searches through stp_SymbolLookUpforAPI instead of the cache. The search Scrip is
        /// normalised in place first: blank ExpiryDate and StrikePrice become "0", token -1 becomes
        /// 0, "EQUITIES" becomes "", and normal segment 15 forces "EQUITY". The result is an empty
        /// collection when nothing is found or when an exception is logged before results are
        /// built, and null only when CreateScripCol fails.
        /// </summary>
        public static Collection<Scrip> GetLookupFromDbForAPI(String strOdinCon, Scrip srchDetails)
        {
            Collection<Scrip> scrip = null;

            try
            {
                scrip = new Collection<Scrip>();
                DataSet retDataSet = null;
                //create the database handle and call the stored procedure stp_SymbolLookup where result matching user entered category is returned
                Database oDBODIN = DatabaseFactory.CreateDatabase(strOdinCon, true);
                // Trim throws on a null ExpiryDate before any database call. These defaults send
                // "0" for no expiry and no strike instead of empty text.
                if (string.IsNullOrEmpty(srchDetails.ExpiryDate.Trim()))
                    srchDetails.ExpiryDate = "0";

                if (string.IsNullOrEmpty(srchDetails.StrikePrice.Trim()))
                    srchDetails.StrikePrice = "0";

                if (srchDetails.TokenNo == -1)
                    srchDetails.TokenNo = 0;

                if (srchDetails.InstrumentName.Trim() == "EQUITIES")
                {
                    srchDetails.InstrumentName = string.Empty;
                }
                // Runs after the EQUITIES step, so for segment 15 the caller's instrument name is
                // always replaced with "EQUITY".
                if (srchDetails.MarketSegmentId == 15)
                    srchDetails.InstrumentName = "EQUITY";
                // Added For StrikePrice and OptionType
                retDataSet = oDBODIN.ExecuteDataSet("stp_SymbolLookUpforAPI", srchDetails.MarketSegmentId, srchDetails.InstrumentName, srchDetails.TokenNo.ToString(), srchDetails.Symbol, srchDetails.Series, srchDetails.ExpiryDate.ToUpper(), srchDetails.StrikePrice, srchDetails.OptionType, 'N', srchDetails.SecurityDesc);

                // Only the first result table is read. A procedure that returns no table makes
                // Tables[0] throw, which is logged and leaves the empty collection.
                DataTable scripResult = retDataSet.Tables[0];
                DataView dvScrip = scripResult.DefaultView;
                // With no rows, CreateScripCol is skipped and the empty collection is returned.
                if (dvScrip.Table.Rows.Count > 0)
                {
                    IEnumerator enumScripResult = dvScrip.GetEnumerator();
                    scrip = CreateScripCol(enumScripResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Lookup.aspx", "GetLookupFromDb", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;
        }
        /// <summary>
        /// Same normalisation and result rules as GetLookupFromDbForAPI, including the segment 15
        /// rule, but calls stp_SymbolLookUpforLanteTor.
        /// </summary>
        public static Collection<Scrip> GetLookupFromDb(String strOdinCon, Scrip srchDetails)
        {
            Collection<Scrip> scrip = null;

            try
            {
                scrip = new Collection<Scrip>();
                DataSet retDataSet = null;
                //create the database handle and call the stored procedure stp_SymbolLookup where result matching user entered category is returned
                Database oDBODIN = DatabaseFactory.CreateDatabase(strOdinCon, true);
                if (string.IsNullOrEmpty(srchDetails.ExpiryDate.Trim()))
                    srchDetails.ExpiryDate = "0";

                if (string.IsNullOrEmpty(srchDetails.StrikePrice.Trim()))
                    srchDetails.StrikePrice = "0";

                // The caller's TokenNo stays 0 after the call, so a later cache search with the
                // same object would filter on token 0.
                if (srchDetails.TokenNo == -1)
                    srchDetails.TokenNo = 0;

                if (srchDetails.InstrumentName.Trim() == "EQUITIES")
                {
                    srchDetails.InstrumentName = string.Empty;
                }
                if (srchDetails.MarketSegmentId == 15)
                    srchDetails.InstrumentName = "EQUITY";
                // Added For StrikePrice and OptionType
                retDataSet = oDBODIN.ExecuteDataSet("stp_SymbolLookUpforLanteTor", srchDetails.MarketSegmentId, srchDetails.InstrumentName, srchDetails.TokenNo.ToString(), srchDetails.Symbol, srchDetails.Series, srchDetails.ExpiryDate.ToUpper(), srchDetails.StrikePrice, srchDetails.OptionType, 'N', srchDetails.SecurityDesc);

                DataTable scripResult = retDataSet.Tables[0];
                DataView dvScrip = scripResult.DefaultView;
                if (dvScrip.Table.Rows.Count > 0)
                {
                    IEnumerator enumScripResult = dvScrip.GetEnumerator();
                    scrip = CreateScripCol(enumScripResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Lookup.aspx", "GetLookupFromDb", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;
        }
        /// <summary>
        /// Overload that appends ntradeable and iFromiWin as two extra trailing arguments to
        /// stp_SymbolLookUpforLanteTor. Unlike the two-argument form, it does not force "EQUITY"
        /// for segment 15.
        /// </summary>
        public static Collection<Scrip> GetLookupFromDb(String strOdinCon, Scrip srchDetails, int ntradeable, int iFromiWin)
        {
            Collection<Scrip> scrip = null;

            try
            {
                scrip = new Collection<Scrip>();
                DataSet retDataSet = null;
                //create the database handle and call the stored procedure stp_SymbolLookup where result matching user entered category is returned
                Database oDBODIN = DatabaseFactory.CreateDatabase(strOdinCon, true);
                if (string.IsNullOrEmpty(srchDetails.ExpiryDate.Trim()))
                    srchDetails.ExpiryDate = "0";

                if (string.IsNullOrEmpty(srchDetails.StrikePrice.Trim()))
                    srchDetails.StrikePrice = "0";

                if (srchDetails.TokenNo == -1)
                    srchDetails.TokenNo = 0;

                if (srchDetails.InstrumentName.Trim() == "EQUITIES")
                {
                    srchDetails.InstrumentName = string.Empty;
                }

                // Added For StrikePrice and OptionType, newly added for tradable and iwin
                retDataSet = oDBODIN.ExecuteDataSet("stp_SymbolLookUpforLanteTor", srchDetails.MarketSegmentId, srchDetails.InstrumentName, srchDetails.TokenNo.ToString(), srchDetails.Symbol, srchDetails.Series, srchDetails.ExpiryDate.ToUpper(), srchDetails.StrikePrice, srchDetails.OptionType, 'N', srchDetails.SecurityDesc, ntradeable, iFromiWin);

                DataTable scripResult = retDataSet.Tables[0];
                DataView dvScrip = scripResult.DefaultView;
                if (dvScrip.Table.Rows.Count > 0)
                {
                    IEnumerator enumScripResult = dvScrip.GetEnumerator();
                    scrip = CreateScripCol(enumScripResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Lookup.aspx", "GetLookupFromDb", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;
        }

        /// <summary>
        /// Same as the four-argument GetLookupFromDb, but calls stp_SymbolLookUpforiWin; there is
        /// no segment 15 rule and the same empty-or-null result rules apply.
        /// </summary>
        public static Collection<Scrip> GetLookupFromDbForiWin(String strOdinCon, Scrip srchDetails, int ntradeable, int iFromiWin)
        {
            Collection<Scrip> scrip = null;

            try
            {
                scrip = new Collection<Scrip>();
                DataSet retDataSet = null;
                //create the database handle and call the stored procedure stp_SymbolLookUpforiWin where result matching user entered category is returned
                Database oDBODIN = DatabaseFactory.CreateDatabase(strOdinCon, true);
                if (string.IsNullOrEmpty(srchDetails.ExpiryDate.Trim()))
                    srchDetails.ExpiryDate = "0";

                if (string.IsNullOrEmpty(srchDetails.StrikePrice.Trim()))
                    srchDetails.StrikePrice = "0";

                if (srchDetails.TokenNo == -1)
                    srchDetails.TokenNo = 0;

                if (srchDetails.InstrumentName.Trim() == "EQUITIES")
                {
                    srchDetails.InstrumentName = string.Empty;
                }

                // Added For StrikePrice and OptionType, newly added for tradable and iwin
                retDataSet = oDBODIN.ExecuteDataSet("stp_SymbolLookUpforiWin", srchDetails.MarketSegmentId, srchDetails.InstrumentName, srchDetails.TokenNo.ToString(), srchDetails.Symbol, srchDetails.Series, srchDetails.ExpiryDate.ToUpper(), srchDetails.StrikePrice, srchDetails.OptionType, 'N', srchDetails.SecurityDesc, ntradeable, iFromiWin);

                DataTable scripResult = retDataSet.Tables[0];
                DataView dvScrip = scripResult.DefaultView;
                if (dvScrip.Table.Rows.Count > 0)
                {
                    IEnumerator enumScripResult = dvScrip.GetEnumerator();
                    scrip = CreateScripCol(enumScripResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Lookup.aspx", "GetLookupFromDbForiWin", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;
        }

        /// <summary>
        /// Bulk-order variant that calls stp_SymbolLookUpForBulkOrder with the ten base arguments
        /// and without the segment 15 rule. Result rules match GetLookupFromDbForAPI.
        /// </summary>
        public static Collection<Scrip> GetLookupFromDbForBulkOrder(String strOdinCon, Scrip srchDetails)
        {
            Collection<Scrip> scrip = null;

            try
            {
                scrip = new Collection<Scrip>();
                DataSet retDataSet = null;
                //create the database handle and call the stored procedure stp_SymbolLookup where result matching user entered category is returned
                Database oDBODIN = DatabaseFactory.CreateDatabase(strOdinCon, true);
                if (string.IsNullOrEmpty(srchDetails.ExpiryDate.Trim()))
                    srchDetails.ExpiryDate = "0";

                if (string.IsNullOrEmpty(srchDetails.StrikePrice.Trim()))
                    srchDetails.StrikePrice = "0";

                if (srchDetails.TokenNo == -1)
                    srchDetails.TokenNo = 0;

                if (srchDetails.InstrumentName.Trim() == "EQUITIES")
                {
                    srchDetails.InstrumentName = string.Empty;
                }
                // Added For StrikePrice and OptionType
                retDataSet = oDBODIN.ExecuteDataSet("stp_SymbolLookUpForBulkOrder", srchDetails.MarketSegmentId, srchDetails.InstrumentName, srchDetails.TokenNo.ToString(), srchDetails.Symbol, srchDetails.Series, srchDetails.ExpiryDate.ToUpper(), srchDetails.StrikePrice, srchDetails.OptionType, 'N', srchDetails.SecurityDesc);

                DataTable scripResult = retDataSet.Tables[0];
                DataView dvScrip = scripResult.DefaultView;
                if (dvScrip.Table.Rows.Count > 0)
                {
                    IEnumerator enumScripResult = dvScrip.GetEnumerator();
                    scrip = CreateScripCol(enumScripResult);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Lookup.aspx", "GetLookupFromDb", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;
        }


        /// <summary>
        /// This method is used to link a particular scrip
        /// </summary>
        /// <param name="strToken">The scrip token, or -1 for all scrips of the segment.</param>
        /// <param name="strMarketSegmentId">The market segment id.</param>
        public static Collection<Scrip> GetScripFromCache(string strToken, string strMarketSegmentId)
        {
            // Converts the normal segment id to its mapped id first, because the cache keys and
            // nMarketSegmentId hold mapped ids. A non-numeric strMarketSegmentId makes
            // Convert.ToInt32 throw, and the catch returns null.
            Collection<Scrip> scrip = null;
            try
            {
                DataTable segmentTable = null;
                //confirm if the segment table is available in cache else create it

                int iMappedSegmentId = CommonMethods.GetMappedMarketSegmentId(Convert.ToInt32(strMarketSegmentId));
                if (!CommonMethods.CacheCheck(iMappedSegmentId.ToString()))
                {
                    DataTable dtScripMaster = GetScripMasterFromDb(true, iMappedSegmentId.ToString());
                    CreateSegmentCache(dtScripMaster, iMappedSegmentId);
                }
                //now get the segmentTable from cache and create a dataview object to filter based on search parameters
                segmentTable = (DataTable)HttpContext.Current.Cache[iMappedSegmentId.ToString()];
                if (segmentTable != null)
                {
                    string strFilter = "";
                    //add the filtering clause where entered parameters match
                    strFilter = strFilter + "nMarketSegmentId = " + iMappedSegmentId;
                    // Token "-1" skips the token clause, so every cached scrip of the segment is
                    // turned into a Scrip.
                    if (strToken != "-1")
                    {
                        strFilter = strFilter + "and nToken = " + strToken + " ";
                    }
                    DataView dvFilteredScrip = new DataView(segmentTable);
                    dvFilteredScrip.RowFilter = strFilter;
                    if (dvFilteredScrip.Table.Rows.Count > 0)
                    {
                        IEnumerator enumScripResult = dvFilteredScrip.GetEnumerator();
                        scrip = CreateScripCol(enumScripResult);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Scrip.cs", "GetScripFromCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return scrip;
        }
        /// <summary>
        /// This method pulls the scrip master from database based on segment id.
        /// It is called with segment id when we need to update the cache of a particular segment
        /// When called with IsSegment false, we get all the scrips in one datatable.
        /// </summary>
        /// <param name="IsSegment">Whether to filter on the segment id</param>
        /// <param name="mapMktSegid">The mapped segment id</param>
        /// <param name="strOCProfileDBConn">Connection string; the configured one is used when empty</param>
        internal static DataTable GetScripMasterFromDb(bool IsSegment, string mapMktSegid, string strOCProfileDBConn="")
        {
            // Returns null on any failure, such as a connection or procedure error. A caller that
            // passes this null on to CreateSegmentCache gets an exception there from Clone.
            try
            {
                DataTable dtScripMaster = new DataTable();
                // The optional parameter defaults to "", which selects
                // GenericConfigManager.OCPROFILEDB_CONN_STRING; any other value is used as the
                // connection string.
                strOCProfileDBConn = strOCProfileDBConn == string.Empty ? GenericConfigManager.OCPROFILEDB_CONN_STRING : strOCProfileDBConn;
                DataSet retDataSet;
                Database oDB = DatabaseFactory.CreateDatabase(strOCProfileDBConn, true);
                // Both branches call stp_GetScripMasterRevamp. CreateScripCache uses the "" form
                // and then splits the single table by segment itself.
                if (IsSegment)
                    retDataSet = oDB.ExecuteDataSet("stp_GetScripMasterRevamp", mapMktSegid);
                else
                    retDataSet = oDB.ExecuteDataSet("stp_GetScripMasterRevamp", "");
                dtScripMaster = retDataSet.Tables[0];
                return dtScripMaster;
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// This method uses a different stored procedure to get all the scripmaster fields
        /// </summary>
        /// <param name="IsSegment">Whether to filter on the segment id</param>
        /// <param name="mapMktSegid">The mapped segment id</param>
        internal static DataTable GetScripMasterFromDbForReports(bool IsSegment, string mapMktSegid)
        {
            // Same pattern as GetScripMasterFromDb, but always uses the configured profile
            // connection and calls stp_GetScripMasterMinRevamp. It returns null on any failure.
            try
            {
                DataTable dtScripMaster = new DataTable();
                DataSet retDataSet;
                Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.OCPROFILEDB_CONN_STRING, true);
                if (IsSegment)
                    retDataSet = oDB.ExecuteDataSet("stp_GetScripMasterMinRevamp", mapMktSegid);
                else
                    retDataSet = oDB.ExecuteDataSet("stp_GetScripMasterMinRevamp", "");
                dtScripMaster = retDataSet.Tables[0];
                return dtScripMaster;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the procedure's scalar as text, or null when the call fails or returns no value,
        /// because ToString on a null scalar throws and is caught.
        /// </summary>
        internal static string GetISINCodeForToken(int strToken, int strMktSegId)
        {
            try
            {
                DataTable dtISINToken = new DataTable();
                Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.OCPROFILEDB_CONN_STRING, true);
                String strISIN = oDB.ExecuteScalar("stp_GetISINCodeForToken", strToken, strMktSegId).ToString();
                return strISIN;
            }
            catch (Exception ex)
            {
                return null;
            }


        }
        /// <summary>
        /// This method calls the CreateSegmentCache method to create a cached scrip master for all segments
        /// </summary>
        /// <returns>int- indicating success/failure</returns>
        public static int CreateScripCache()
        {
            // Starts at 1 and stays 1 unless the single-interface status is "OFF", so in that case
            // no caches are built.
            int result = 1;
            try
            {
                if (GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS == "OFF")
                {
                    // The whole scrip master is read once and then split, instead of one database
                    // call per segment.
                    DataTable dtScripMaster = GetScripMasterFromDb(false, "");
                    // Each call copies one segment's rows into its own cached table. result keeps
                    // only the last call's value, and a failing call throws instead of returning,
                    // so reaching the end means every call completed without an exception.
                    result = CreateSegmentCache(dtScripMaster, 1);
                    result = CreateSegmentCache(dtScripMaster, 2);
                    result = CreateSegmentCache(dtScripMaster, 8);
                    result = CreateSegmentCache(dtScripMaster, 4);
                    result = CreateSegmentCache(dtScripMaster, 16);
                    result = CreateSegmentCache(dtScripMaster, 32);
                    result = CreateSegmentCache(dtScripMaster, 64);
                    result = CreateSegmentCache(dtScripMaster, 128);
                    result = CreateSegmentCache(dtScripMaster, 256);
                    result = CreateSegmentCache(dtScripMaster, 257);
                    result = CreateSegmentCache(dtScripMaster, 1024);
                    result = CreateSegmentCache(dtScripMaster, 1025);
                    result = CreateSegmentCache(dtScripMaster, 2048);
                    result = CreateSegmentCache(dtScripMaster, 2049);
                    result = CreateSegmentCache(dtScripMaster, 268435456);
                    result = CreateSegmentCache(dtScripMaster, 268435457);
                    result = CreateSegmentCache(dtScripMaster, 512);
                    result = CreateSegmentCache(dtScripMaster, 4096);
                    result = CreateSegmentCache(dtScripMaster, 8192);
                    result = CreateSegmentCache(dtScripMaster, 16384);
                    result = CreateSegmentCache(dtScripMaster, 65536);
                    result = CreateSegmentCache(dtScripMaster, 65537);
                    result = CreateSegmentCache(dtScripMaster, 262144);
                    result = CreateSegmentCache(dtScripMaster, 262145);
                    result = CreateSegmentCache(dtScripMaster, 32768);
                    result = CreateSegmentCache(dtScripMaster, 32769);
                    result = CreateSegmentCache(dtScripMaster, 16384);
                    result = CreateSegmentCache(dtScripMaster, 16385);
                    result = CreateSegmentCache(dtScripMaster, 524288);
                    result = CreateSegmentCache(dtScripMaster, 1048576);
                    result = CreateSegmentCache(dtScripMaster, 8388608);
                }
            }
            catch (Exception ex)
            {
                // Marks startup as failed through CommonMethods.StartUpFlag, logs, and rethrows,
                // so the caller still receives the original exception.
                result = 1;
                CommonMethods.StartUpFlag = 1;
                ErrorLog.WriteLog("Scrip.cs", "CreateScripCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw;
            }
            return result;
        }
        /// <summary>
        /// This method creates a dataset of scrip parameters grouped based on segment id. Creates an indiviual cache for each segment.
        /// </summary>
        private static int CreateSegmentCache(DataTable scripMaster, int mapMktsegId)
        {
            int result = 1;
            try
            {
                //Filter out the table and create new table for this segment
                DataTable dtSegment = new DataTable();
                // Clone copies the columns and constraints but no rows, so the segment table has
                // the master's schema.
                dtSegment = scripMaster.Clone();
                // Select picks this segment's rows; for mapMktsegId 8 the expression is
                // "nMarketSegmentId =8". A segment with no rows still gets an empty cached table.
                IEnumerator scripMasterEnum = scripMaster.Select("nMarketSegmentId =" + mapMktsegId.ToString()).GetEnumerator();
                while (scripMasterEnum.MoveNext())
                {
                    DataRow drSource = (DataRow)scripMasterEnum.Current;
                    // ItemArray copies the values into a new row, so the cached table shares no
                    // rows with the master table.
                    dtSegment.Rows.Add(drSource.ItemArray);
                }
                //cache the segment table with key "MapMarketSegmentId" and value as the table with all scrips
                HttpContext.Current.Cache.Add(mapMktsegId.ToString(), dtSegment, null, System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration, System.Web.Caching.CacheItemPriority.High, null);
                // The entry has no absolute or sliding expiry and high priority, so time never
                // removes it. Cache.Add keeps an existing entry under the same key rather than
                // replacing it. 0 reports success.
                result = 0;
            }
            catch (Exception ex)
            {
                // Logs and then rethrows, so the failure reaches the caller; CreateScripCache
                // depends on this.
                ErrorLog.WriteLog("Scrip.cs", "CreateSegmentCache", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                result = 1;
                throw;
            }
            return result;
        }
        /// <summary>
        /// A simple comparison method to check whether this scrip is the same as the one in cache
        /// </summary>
        /// <returns>
        /// 1 if scrips mismatch
        /// 0 if scrips are same
        /// </returns>
        public int IsScripPresent()
        {
            // Any exception, including a null collection from the cache search, returns 1, so only
            // a fully matching cached scrip gives 0.
            try
            {
                int result = 0;
                int intStrikePrice = 0;

                // The search Scrip carries only the mapped segment and the token, so its other
                // fields stay "" and the cache filter matches on those two alone.
                Scrip srchScrip = new Scrip();
                srchScrip.MapMarketSegmentId = Convert.ToInt32(MapMarketSegmentId);
                srchScrip.TokenNo = Convert.ToInt32(TokenNo);
                if (StrikePrice.Length > 0)
                    intStrikePrice = (int)Math.Round(Convert.ToDouble(StrikePrice) * 100);
                Collection<Scrip> scrinCol = GetScripFromCache(srchScrip, srchScrip.iMapMarketSegmentId);
                // Exactly one cached match is required; zero or several count as a mismatch.
                if (scrinCol.Count == 1)
                {
                    // Each compared field sets result to 1 on a difference without stopping, so
                    // one differing field is enough for 1. ExpiryDate is compared with the display
                    // form CreateScripCol produced.
                    if (scrinCol[0].ExchangeName != ExchangeName)
                        result = 1;
                    if (scrinCol[0].MapMarketSegmentId.ToString() != MapMarketSegmentId.ToString())
                        result = 1;
                    if (scrinCol[0].TokenNo.ToString() != TokenNo.ToString())
                        result = 1;
                    if (scrinCol[0].Symbol != Symbol)
                        result = 1;
                    if (scrinCol[0].Series != Series)
                        result = 1;
                    if (scrinCol[0].ExpiryDate != ExpiryDate)
                        result = 1;
                    // With an entered price, the cached text must equal the scaled integer; for
                    // example, cached "1250" matches "12.5". With no price, the cached value must
                    // be "", which CreateScripCol gives for a stored -1 or 0.
                    if (StrikePrice.Length > 0)
                    {
                        if (scrinCol[0].StrikePrice != intStrikePrice.ToString())
                            result = 1;
                    }
                    else
                    {
                        if (scrinCol[0].StrikePrice != StrikePrice.ToString())
                            result = 1;
                    }
                    if (scrinCol[0].OptionType != OptionType)
                        result = 1;
                    if (scrinCol[0].MarketLot != MarketLot)
                        result = 1;
                    if (scrinCol[0].PriceTick != PriceTick)
                        result = 1;
                }
                else
                {
                    result = 1;
                }
                return result;

            }
            catch (Exception)
            {
                return 1;
            }
        }

        /// <summary>
        /// This method converts a normal datatable into a Scrip.
        /// This has nothing to do with the cache. Or with database.
        /// </summary>
        internal static Collection<Scrip> CreateScripCol(IEnumerator enumScripResult)
        {
            // Walks an enumerator of DataRowView items and builds one new Scrip per row. An
            // exception in any row is logged and the whole call returns null, so one bad row loses
            // the whole batch. The columns sSymbol, sSeries, nExpiryDate, nMarketSegmentId,
            // sOptionType, nStrikePrice, nToken, nRegularLot, nPriceTick, nPriceBdAttribute and
            // sInstrumentName must exist; the others are read only when present.
            try
            {
                string strExpiryDate = string.Empty;
                string strOptionType = string.Empty;
                string strStrikePrice = string.Empty;
                string strSymbol = string.Empty;
                string strSeries = string.Empty;
                string strInstrumentId = string.Empty;
                string strMarketSegId = string.Empty;
                string strTokenNo = string.Empty;
                string strMarketLot = string.Empty;
                string strPriceTick = string.Empty;
                string strDecLocator = string.Empty;
                string strInstrumentName = string.Empty;
                string strSecurityDesc = string.Empty;
                string strMWSecurityDesc = string.Empty;
                string strExchangeName = string.Empty;
                string strGlobalNormalFlag = string.Empty;
                string strSPOSType = string.Empty;
                string strSPOS = "0";

                // The collection is returned even when no row is read, so an empty enumerator
                // gives an empty collection, not null.
                Collection<Scrip> objScrip = new Collection<Scrip>();
                Scrip scrip;
                while (enumScripResult.MoveNext())
                {
                    // A new Scrip per row gives each row its own MSXFIMParameters map, so the Add
                    // calls below never collide across rows.
                    scrip = new Scrip();
                    strExpiryDate = string.Empty;
                    strOptionType = string.Empty;
                    strStrikePrice = string.Empty;
                    strSymbol = string.Empty;
                    strSeries = string.Empty;
                    strInstrumentId = string.Empty;
                    strMarketSegId = string.Empty;
                    strTokenNo = string.Empty;


                    // Each item is cast to DataRowView, so the enumerator must come from a
                    // DataView; items of a DataTable's Rows collection would fail the cast.
                    scrip.Symbol = ((DataRowView)enumScripResult.Current).Row["sSymbol"].ToString().Trim();
                    strSeries = ((DataRowView)enumScripResult.Current).Row["sSeries"].ToString().Trim();

                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("nMarginTypeIndicator"))
                        strSPOS = ((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"].ToString().Trim();

                    // These optional columns go through Convert.ToInt32 on their text. An empty
                    // value, such as DBNull, or a non-integer such as "7.5" throws and ends the
                    // whole call with null.
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Frequency"))//For NSE CD
                        scrip._MSXFIMParameters.Add("Frequency", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["Frequency"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("CouponRate"))//For NSE CD
                        scrip._MSXFIMParameters.Add("CouponRate", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["CouponRate"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("ActualFaceValue"))//For NSE CD
                        scrip._MSXFIMParameters.Add("FaceValue", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["ActualFaceValue"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Redumption"))//For NSE CD
                        scrip._MSXFIMParameters.Add("Redumption", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["Redumption"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("DaysInMonth"))//For NSE CD
                        scrip._MSXFIMParameters.Add("DaysInMonth", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["DaysInMonth"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("MonthsInYear"))//For NSE CD
                        scrip._MSXFIMParameters.Add("MonthsInYear", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["MonthsInYear"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Period"))//For NSE CD
                        scrip._MSXFIMParameters.Add("Period", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["Period"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("NoOfCoupons"))//For NSE CD
                        scrip._MSXFIMParameters.Add("NoOfCoupons", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["NoOfCoupons"].ToString().Trim()));
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Redumption_100"))//For NSE CD
                        scrip._MSXFIMParameters.Add("Redumption_100", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["Redumption_100"].ToString().Trim()));

                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("AccuredDays"))//For NSE CD
                        scrip._MSXFIMParameters.Add("AccuredDays", 120);

                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("AccuredInterest"))//For NSE CD
                        scrip._MSXFIMParameters.Add("AccuredInterest", 4);

                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("LIP"))//For NSE CD
                        scrip.LIP = ((DataRowView)enumScripResult.Current).Row["LIP"].ToString().Trim();

                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("NIP"))//For NSE CD
                        scrip.NIP = ((DataRowView)enumScripResult.Current).Row["NIP"].ToString().Trim();

                    // "XX" is the stored marker for no series and becomes "".
                    if (strSeries.Trim() != "XX")
                        scrip.Series = strSeries.Trim();
                    else
                        scrip.Series = string.Empty;
                    try
                    {
                        strExpiryDate = CommonMethods.ConvertToDate(Convert.ToDouble(((DataRowView)enumScripResult.Current).Row["nExpiryDate"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        strExpiryDate = ((DataRowView)enumScripResult.Current).Row["nExpiryDate"].ToString();
                    }
                    try
                    {
                        strInstrumentId = ((DataRowView)enumScripResult.Current).Row["nMarketSegmentId"].ToString().Trim();
                    }
                    catch (Exception ex)
                    {
                        strInstrumentId = ((DataRowView)enumScripResult.Current).Row["nMarketSegmentId"].ToString();
                    }
                    // "01Jan1980", "0" and "01JAN2020" are treated as no expiry and stored as "";
                    // any other date is stored upper-cased.
                    if (strExpiryDate.Trim() != "01Jan1980" && strExpiryDate.Trim() != "0" && strExpiryDate.ToUpper().Trim() != "01JAN2020")
                        scrip.ExpiryDate = strExpiryDate.ToUpper().Trim();
                    else
                        scrip.ExpiryDate = string.Empty;
                    #region Series Change
                    // strInstrumentId holds the row's nMarketSegmentId text, so rows of mapped
                    // segment 512 never carry an expiry.
                    if (strInstrumentId == 512.ToString())
                        scrip.ExpiryDate = string.Empty;

                    #endregion Series Change

                    strOptionType = ((DataRowView)enumScripResult.Current).Row["sOptionType"].ToString();
                    // "XX" marks no option type and becomes "".
                    if (strOptionType.Trim() != "XX")
                        scrip.OptionType = strOptionType.Trim();
                    else
                        scrip.OptionType = string.Empty;

                    strStrikePrice = ((DataRowView)enumScripResult.Current).Row["nStrikePrice"].ToString();
                    // -1 and 0 mark no strike. Other values are kept as stored, not scaled, so
                    // they stay in the whole-number form IsScripPresent compares against.
                    if (strStrikePrice.Trim() != "-1" && strStrikePrice.Trim() != "0")
                        scrip.StrikePrice = strStrikePrice.Trim();
                    else
                        scrip.StrikePrice = string.Empty;
                    // The token and the mapped segment must be integers; a blank or non-numeric
                    // value throws and fails the whole call.
                    scrip.TokenNo = Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["nToken"].ToString().Trim());
                    scrip.MapMarketSegmentId = Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["nMarketSegmentId"].ToString().Trim());
                    // The normal id is derived from the mapped one, and ExchangeName below comes
                    // from this normal id, so MapMarketSegmentId must be set first.
                    scrip.MarketSegmentId = CommonMethods.ConvertFromMappedSegmentIdToNormal(scrip.MapMarketSegmentId);
                    scrip.MarketLot = ((DataRowView)enumScripResult.Current).Row["nRegularLot"].ToString().Trim();
                    scrip.PriceTick = ((DataRowView)enumScripResult.Current).Row["nPriceTick"].ToString().Trim();
                    scrip.DecimalLocator = ((DataRowView)enumScripResult.Current).Row["nPriceBdAttribute"].ToString().Trim();
                    //For CDS
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("nMarginTypeIndicator"))
                        scrip.MarginTypeIndicator = ((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"].ToString().Trim();
                    // Forced to 0 for every scrip built here, overriding the field's default of 1.
                    scrip.ValueMethod = 0;
                    // The DBNull check runs before the conversion, so an empty indicator simply
                    // leaves the key out instead of failing the call.
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("nMarginTypeIndicator") && ((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"] != DBNull.Value)
                        scrip.MSXFIMParameters.Add("MarginTypeIndicator", Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"].ToString().Trim()));

                    // A missing ISINCode column throws inside this try, which leaves ISIN as "".
                    try
                    {
                        if (((DataRowView)enumScripResult.Current).Row["ISINCode"] != null && ((DataRowView)enumScripResult.Current).Row["ISINCode"] != string.Empty)
                            scrip.ISIN = Convert.ToString(((DataRowView)enumScripResult.Current).Row["ISINCode"]).Trim();
                    }
                    catch
                    {
                        scrip.ISIN = string.Empty;
                    }
                    // FIIFLAG falls back to 0 when the column is missing or the value cannot be
                    // converted; for example, Convert.ToInt32 on DBNull throws.
                    try
                    {
                        if (((DataRowView)enumScripResult.Current).Row["nFIIFlag"] != null && ((DataRowView)enumScripResult.Current).Row["nFIIFlag"] != string.Empty)
                            scrip.FIIFLAG = Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["nFIIFlag"]);
                    }
                    catch
                    {
                        scrip.FIIFLAG = 0;
                    }
                    // Same fallback for MARGINFLAG, read from nMarginTypeIndicator.
                    try
                    {
                        if (((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"] != null && ((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"] != string.Empty)
                            scrip.MARGINFLAG = Convert.ToInt32(((DataRowView)enumScripResult.Current).Row["nMarginTypeIndicator"]);
                    }
                    catch
                    {
                        scrip.MARGINFLAG = 0;
                    }
                    // A stored "COM" is shown as "SPOT" on every segment. Otherwise, mapped
                    // segments 512 and 8192 are shown as "EQUITIES", which the cache searches turn
                    // back into an empty-name filter.
                    strInstrumentName = ((DataRowView)enumScripResult.Current).Row["sInstrumentName"].ToString().Trim();
                    //For NCDEX COmm
                    if (strInstrumentName == "COM")
                        strInstrumentName = "SPOT";

                    // Added For NCDEX Commodity
                    else if (strInstrumentName == "COM" && scrip.MapMarketSegmentId != 257)
                        strInstrumentName = "SPOT";
                    else if (scrip.MapMarketSegmentId == 512 || scrip.MapMarketSegmentId == 8192)
                        strInstrumentName = "EQUITIES";
                    // The three helper calls after this receive the whole scrip, so they see the
                    // values set above. Moving them earlier would hand them a partly filled scrip.
                    scrip.InstrumentName = strInstrumentName;
                    scrip.SecurityDesc = CommonMethods.FormatScripDesc(scrip);
                    scrip.MWSecurityDesc = CommonMethods.FormatScripDescForMW(scrip);
                    scrip.ExchangeName = CommonMethods.GetExchangeName(scrip.MarketSegmentId);

                    string strColumnName = string.Empty;

                    // A missing sGlobalNormalFlag column throws and is ignored, which leaves ""
                    // and so GlobalScrip 0. A non-numeric flag throws in the conversion below and
                    // fails the whole call.
                    try
                    {
                        strColumnName = Convert.ToString(((DataRowView)enumScripResult.Current).Row["sGlobalNormalFlag"]);

                    }
                    catch
                    {
                        ///intentional one
                    }
                    scrip._GlobalScrip = (strColumnName != string.Empty) ? Convert.ToInt32(strColumnName) : 0;

                    #region SPOS Condition
                    // SPOS "12" with SPOSTYPE "12" gives PreOpen "1" and SPOS "12". SPOS "12" with
                    // SPOSTYPE "0" gives PreOpen "1" and SPOS "0". On mapped segment 1, SPOSTYPE
                    // "12" alone sets SPOS "12". A missing column leaves its text "", which counts
                    // as not "12".
                    string strSPOSType1 = "", strSPOS1 = "";
                    try
                    {
                        strSPOS1 = Convert.ToString(((DataRowView)enumScripResult.Current).Row["SPOS"]);
                        strSPOSType1 = Convert.ToString(((DataRowView)enumScripResult.Current).Row["SPOSTYPE"]);
                    }
                    catch
                    {
                        ///intentional one
                    }
                    if (strSPOS1 == "12") // CM and CD
                        scrip._PreOpen = "1";
                    else
                        scrip._PreOpen = "0";

                    if (strSPOS1 == "12" && strSPOSType1 == "12") // CM
                        scrip._SPOS = "12";
                    else
                        scrip._SPOS = "0";

                    if (scrip.MapMarketSegmentId == 1)// CD
                    {
                        if (strSPOSType1 == "12")
                        {
                            scrip._SPOS = "12";
                        }
                    }
                    #endregion SPOS Condition

                    //For NSE CD
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("ActualFaceValue"))
                        scrip.FaceValue = System.Convert.ToString(((DataRowView)enumScripResult.Current)["ActualFaceValue"]);
                    // These text copies go through Convert.ToString, so DBNull becomes "" here
                    // rather than throwing as in the integer map above.
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("CouponRate"))
                        scrip.Coupon = System.Convert.ToString(((DataRowView)enumScripResult.Current)["CouponRate"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Frequency"))
                        scrip.Frequency = System.Convert.ToString(((DataRowView)enumScripResult.Current)["Frequency"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Redumption"))
                        scrip.Redumption = System.Convert.ToString(((DataRowView)enumScripResult.Current)["Redumption"]);
                    // Always cleared here; no column feeds it.
                    scrip.SettlementDate = "";
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("MonthsInYear"))
                        scrip.MonthsInYear = System.Convert.ToString(((DataRowView)enumScripResult.Current)["MonthsInYear"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("DaysInMonth"))
                        scrip.DaysYear = System.Convert.ToString(((DataRowView)enumScripResult.Current)["DaysInMonth"]);
                    // LIP and NIP feed both the LIP/NIP properties, trimmed, and these date
                    // properties, untrimmed.
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("LIP"))
                        scrip.LastIntPaymentDate = System.Convert.ToString(((DataRowView)enumScripResult.Current)["LIP"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("NIP"))
                        scrip.NextIntPaymentDate = System.Convert.ToString(((DataRowView)enumScripResult.Current)["NIP"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("Period"))
                        scrip.Period = System.Convert.ToString(((DataRowView)enumScripResult.Current)["Period"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("NoOfCoupons"))
                        scrip.NoCoupon = System.Convert.ToString(((DataRowView)enumScripResult.Current)["NoOfCoupons"]);
                    if (((DataRowView)enumScripResult.Current).Row.Table.Columns.Contains("nAssetToken"))
                        scrip.AssetToken = System.Convert.ToString(((DataRowView)enumScripResult.Current)["nAssetToken"]);
                    objScrip.Add(scrip);
                }
                return objScrip;
            }
            catch (Exception ex)
            {
                // Logs and returns null, discarding any scrips already built for earlier rows.
                ErrorLog.WriteLog("Scrip.cs", "CreateScripCol", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
        }
        #endregion

        #region Get Contract/Security Details
        /// <summary>
        /// Builds the arguments for stp_GetContractInfo from the literal text "NULL". Expiry "NULL"
        /// sends DBNull for both expiry and strike. A real expiry with strike "NULL" sends DBNull
        /// for the strike only. Otherwise the strike is parsed as a double. The segment id is
        /// parsed with Convert.ToInt32, and any failure is rethrown to the caller.
        /// </summary>
        public static DataSet GetContractInfoData(String strODINConnection, String strMarketSegmentId, String strSymbol, String strExpiryDate, String strInstrumentName, String strStrikePrice, String strOptionType)
        {
            DataSet retDataSet = new DataSet();
            try
            {
                Database oDbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                if (!strExpiryDate.Equals("NULL"))
                {
                    if (strStrikePrice.Equals("NULL"))
                    {
                        retDataSet = oDbODIN.ExecuteDataSet("stp_GetContractInfo", Convert.ToInt32(strMarketSegmentId), strSymbol, strExpiryDate, strInstrumentName, Convert.DBNull, strOptionType);
                    }
                    else
                    {
                        retDataSet = oDbODIN.ExecuteDataSet("stp_GetContractInfo", Convert.ToInt32(strMarketSegmentId), strSymbol, strExpiryDate, strInstrumentName, Convert.ToDouble(strStrikePrice), strOptionType);
                    }
                }
                else
                {
                    // Without an expiry the strike text is ignored, even when it holds a number.
                    retDataSet = oDbODIN.ExecuteDataSet("stp_GetContractInfo", Convert.ToInt32(strMarketSegmentId), strSymbol, Convert.DBNull, strInstrumentName, Convert.DBNull, strOptionType);
                }
            }
            catch
            {
                throw;
            }
            return retDataSet;
        }

        /// <summary>
        /// Runs stp_GetSecurityInfo for a mapped segment and token. Errors reach the caller because
        /// the catch only rethrows.
        /// </summary>
        public static DataSet GetSecurityInfoData(String strODINConnection, int iMappedMarketSegmentId, int iScripTokenId)
        {
            DataSet retDataSet = new DataSet();
            try
            {
                Database oDbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                retDataSet = oDbODIN.ExecuteDataSet("stp_GetSecurityInfo", iMappedMarketSegmentId, iScripTokenId);

            }
            catch
            {
                throw;
            }
            return retDataSet;
        }
        /// <summary>
        /// Same shape as GetSecurityInfoData, but uses the connection passed as strOCConnection and
        /// the stp_GetGSMGradeCategory procedure.
        /// </summary>
        public static DataSet GetGSMGradeCategory(String strOCConnection, int iMappedMarketSegmentId, int iScripTokenId)
        {
            DataSet retDataSet = new DataSet();
            try
            {
                Database oDbOC = DatabaseFactory.CreateDatabase(strOCConnection, true);
                retDataSet = oDbOC.ExecuteDataSet("stp_GetGSMGradeCategory", iMappedMarketSegmentId, iScripTokenId);

            }
            catch
            {
                throw;
            }
            return retDataSet;
        }
        /// <summary>
        /// The scalar is unboxed straight to int, so the procedure must return an int. A null
        /// result or another numeric type throws, and the exception reaches the caller.
        /// </summary>
        public static int GetMCXSXSPOSStatus(String strOCConnection, int iMappedMarketSegmentId, int iScripTokenId)
        {
            int iRetVal = 0;
            try
            {
                Database oDbODIN = DatabaseFactory.CreateDatabase(strOCConnection, true);
                iRetVal = (int)oDbODIN.ExecuteScalar("stp_GetMCXSXSPOSStatus", iMappedMarketSegmentId, iScripTokenId);
            }
            catch
            {
                throw;
            }
            return iRetVal;
        }

        /// <summary>
        /// Returns two statuses joined by "|": first from stp_GetMCXSXSPOSStatus on OCString, then
        /// from stp_GetMCXSXPreOpenStatus on OMString. Each half falls back to "0" on its own, so
        /// both failing gives "0|0", and only the second failing after a first result of 1 gives
        /// "1|0".
        /// </summary>
        public static string GetMSXSPOS_PREOPENStatus(string strToken, string strMktSegId, string OMString,string OCString)
        {
            string iRetVal = "0";
            try
            {
                Database oDBOC = DatabaseFactory.CreateDatabase(OCString, true);
                // Unlike GetMCXSXSPOSStatus, this passes the segment and token as text plus a
                // third argument, and turns the scalar into text with ToString, so any scalar type
                // is accepted.
                iRetVal = oDBOC.ExecuteScalar("stp_GetMCXSXSPOSStatus", strMktSegId, strToken, 1).ToString();

            }
            catch
            {
                iRetVal = "0";
            }
            try
            {
                Database oDBOM = DatabaseFactory.CreateDatabase(OMString, true);
                // Appends to whatever the first step left, so the first half is kept even when
                // this call fails.
                iRetVal = iRetVal + "|" + oDBOM.ExecuteScalar("stp_GetMCXSXPreOpenStatus", strMktSegId, strToken).ToString();
            }
            catch
            {
                iRetVal += "|0";
            }
            return iRetVal;
        }

        /// <summary>
        /// Errors are swallowed and an empty DataSet is returned, so a caller cannot tell a failure
        /// from no data.
        /// </summary>
        public static DataSet GetScripExpDateForFutAndOptions(string strOMConString, string strMktSegId, string strSymbol)
        {
            DataSet retDS = new DataSet();
            try
            {
                Database odb = DatabaseFactory.CreateDatabase(strOMConString, true);
                retDS = odb.ExecuteDataSet("stp_GetScripExpiryForFutNOpt", strMktSegId, strSymbol);
            }
            catch
            {
            }
            return retDS;
        }

        /// <summary>
        /// Swallows errors in the same way and returns an empty DataSet on failure.
        /// </summary>
        public static DataSet GetScripSymbolsForFutAndOptions(string strOMConString, string strMktSegId)
        {
            DataSet retDS = new DataSet();
            try
            {
                Database odb = DatabaseFactory.CreateDatabase(strOMConString, true);
                retDS = odb.ExecuteDataSet("stp_GetScripSymbolsForFutNOpt", strMktSegId);
            }
            catch
            {
            }
            return retDS;
        }

        #endregion

        #region Banned Scrip Check

        /// <summary>
        /// Unboxes the scalar of stp_ODINCheckBannedSecurity to int. A null or non-int scalar
        /// throws and, like database errors, is rethrown to the caller.
        /// </summary>
        public static int GetBannedScripStatus(string strODINConnection, int iMappedMarketSegmentId, int iScripTokenId)
        {
            int iRetVal = 0;
            try
            {
                Database oDbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);
                iRetVal = (int)oDbODIN.ExecuteScalar("stp_ODINCheckBannedSecurity", iMappedMarketSegmentId, iScripTokenId);
            }
            catch
            {
                throw;
            }
            return iRetVal;
        }

        #endregion
    }
}
