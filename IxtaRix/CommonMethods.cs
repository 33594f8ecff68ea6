/*
 * Part of the CommonMethods partial class, with lookups between exchange names, instruments and
 * numeric segment ids, order-type and validity codes and their short texts, and order statuses.
 * Segment ids come in a normal and a mapped form. ConvertFromMappedSegmentIdToNormal searches for
 * the normal id whose ConvertToMappedSegmentId result equals a mapped id, and
 * GetExchangeNameFromMappedSegmentId passes that result to GetExchangeName. When nothing matches,
 * the segment-id, instrument and status lookups return their input, an empty string or -1.
 * GetOrderType and GetValidityDesc throw on non-numeric codes.
 */
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxtaRix
{
    /// <summary>
    /// Segment, instrument, order type and validity lookups that the other parts of CommonMethods call.
    /// </summary>
    public static partial class CommonMethods
    {
        // mapped ids of the currency segments
        public enum MappedMarketSegmentId
        {
            MSECURRENCY = 1024,
            MSECURFO = 1025,
            NSECURRENCY = 2048,
            NSECURFO = 2049
        }

        // normal ids of BSE's currency segments
        public enum IBSEMarketSegmentId
        {
            /// <summary>
            /// GetMarketSegmentID casts this value to MarketSegment, so BSE currency instruments
            /// and the BSE currency segment yield 38.
            /// </summary>
            BSECURRENCY = 38,
            BSECURFO = 39
        }

        /// <summary>
        /// The ids do not follow the key order (FUTCUR is 17, FUTIRD is 9), so an id cannot be
        /// worked out from its position.
        /// </summary>
        private static readonly Dictionary<string, int> InstrumentIds = new Dictionary<string, int>
        {
            { "EQUITIES", 0 }, { "FUTIDX", 1 }, { "FUTSTK", 2 }, { "OPTIDX", 3 }, { "OPTSTK", 4 }, { "FUTCOM", 5 }, { "SPOT", 6 },
            { "SPTCOM", 7 }, { "FUTCUR", 17 }, { "FUTIRD", 9 }, { "COM", 10 }, { "FUTINT", 11 }, { "FUTIRF", 12 }, { "FUTIRT", 18 },
            { "FUTIRC", 33 }, { "FUTIVX", 15 }, { "FUTBLN", 16 }, { "FUTENR", 13 }, { "FUTBAS", 14 }, { "OPTCUR", 23 },
            { "INDEX", 30 }, { "OPTCOM", 40 }, { "OPTFUT", 41 }, { "FUTMET", 43 }, { "OPTBLN", 44 }
        };

        /// <summary>
        /// Wraps a backing field of this class that is separate from GenericMethods.StartUpFlag, so
        /// setting one leaves the other unchanged.
        /// </summary>
        public static int StartUpFlag
        {
            get { return _intStartUpFlag; }
            set { _intStartUpFlag = value; }
        }

        // the normal segment id whose mapped id this is
        public static int ConvertFromMappedSegmentIdToNormal(int intMappedSegmentId)
        {
            // Tries normal ids 1 to 40 in ascending order, comparing each mapped form with the
            // input as text, and returns the first match. When none matches, the input is returned
            // unchanged: if no id maps to 2048, the result is 2048. Each call may invoke
            // ConvertToMappedSegmentId up to 40 times.
            for (int intSegmentId = 1; intSegmentId <= 40; intSegmentId++)
                if (ConvertToMappedSegmentId(intSegmentId.ToString()) == intMappedSegmentId.ToString())
                    return intSegmentId;
            return intMappedSegmentId;
        }

        public static string GetExchangeNameFromMappedSegmentId(int intMappedSegmentId)
        {
            return GetExchangeName(ConvertFromMappedSegmentIdToNormal(intMappedSegmentId));
        }

        // the normal segment id of an instrument of an exchange
        public static string GetMarketSegmentID(string strExchange, string strInstrument)
        {
            // Currency is tested before derivative, since FUTCUR also starts with FUT. On NSE,
            // FUTCUR gives NSECDS, FUTIDX gives NSEFO and EQUITIES gives NSECM. The tests are
            // case-sensitive, and a null instrument throws.
            bool bCurrency = strInstrument.EndsWith("CUR") || strInstrument.StartsWith("FUTIR") || strInstrument == Constants.FUTINT;
            bool bDerivative = strInstrument.StartsWith("FUT") || strInstrument.StartsWith("OPT");
            MarketSegment segment;
            // Exchange names must match exactly, case included. Only NSE, BSE and MSE split by
            // instrument, each other exchange maps to a single segment, and an unknown exchange
            // returns an empty string.
            switch (strExchange)
            {
                case Constants.C_S_NSECDS_SEGMENT: segment = MarketSegment.NSECDS; break;
                case Constants.C_S_BSECDS_SEGMENT: segment = (MarketSegment)IBSEMarketSegmentId.BSECURRENCY; break;
                case Constants.C_NSE: segment = bCurrency ? MarketSegment.NSECDS : bDerivative ? MarketSegment.NSEFO : MarketSegment.NSECM; break;
                case Constants.C_BSE: segment = bCurrency ? (MarketSegment)IBSEMarketSegmentId.BSECURRENCY : bDerivative ? MarketSegment.BSEFO : MarketSegment.BSECM; break;
                case Constants.C_MSE: segment = bCurrency ? MarketSegment.MSECDS : bDerivative ? MarketSegment.MSEFO : MarketSegment.MSECM; break;
                case Constants.C_MCX: segment = MarketSegment.MCX; break;
                case Constants.C_NCDEX: segment = MarketSegment.NCDEX; break;
                case "NSEL": segment = MarketSegment.NSEL; break;
                case Constants.C_DSE: segment = MarketSegment.DSE; break;
                case Constants.C_BSECOMM: segment = MarketSegment.BSECOMM; break;
                case Constants.C_NSECOMM: segment = MarketSegment.NSECOMM; break;
                case Constants.C_DGCX: segment = MarketSegment.DGCX; break;
                case Constants.C_BFX: segment = MarketSegment.BFX; break;
                case Constants.C_DFM: segment = MarketSegment.DFM; break;
                case Constants.C_ADX: segment = MarketSegment.ADX; break;
                case Constants.C_ICEX: segment = MarketSegment.ICEX; break;
                case Constants.UCX: segment = MarketSegment.Commodity_UCX; break;
                case "NSE-OTS": segment = MarketSegment.NSEOTS; break;
                case "MSE-FIM": segment = MarketSegment.MSEFIM; break;
                default: return string.Empty;
            }
            return ((int)segment).ToString();
        }

        /// <summary>
        /// Trims and upper-cases the name before the lookup, so " optidx" gives 3 and an unknown
        /// name gives -1; a null name throws.
        /// </summary>
        public static int GetInstrumentId(string strInstrument)
        {
            int intInstrumentId;
            return InstrumentIds.TryGetValue(strInstrument.Trim().ToUpper(), out intInstrumentId) ? intInstrumentId : -1;
        }

        public static string GetOrderType(string strOrderType)
        {
            // Convert.ToInt32 throws FormatException for non-numeric text and turns null into 0. A
            // number matching no constant comes back as the input text.
            switch (Convert.ToInt32(strOrderType))
            {
                case Constants.ORD_LIMIT: return "RL";
                case Constants.ORD_MARKET: return "RL-MKT";
                case Constants.ORD_STOP_LOSS: return "SL";
                case Constants.ORD_STOP_MARKET: return "SL-MKT";
                case Constants.ORD_ATBEST: return "ATBEST";
                case Constants.ORD_COVERORDER: return "CO";
                default: return strOrderType;
            }
        }

        public static string GetValidityDesc(string strExchange, string strValidity, string strInstrument)
        {
            // Follows the same rules as GetOrderType: non-numeric text throws, and an unmatched
            // number is returned as given.
            switch (Convert.ToInt32(strValidity))
            {
                case Constants.VAL_DAY: return "DAY";
                case Constants.VAL_IMMDT_CANCEL: return "IOC";
                case Constants.VAL_GOODTILL_CNCEL: return "GTC";
                case Constants.VAL_GOODTILL_DATE: return "GTD";
                case Constants.VAL_GOODTILL_TIME: return "GTW";
                case Constants.VAL_END_OF_DAY: return "EOS";
                case Constants.VAL_FILL_OR_KILL: return "FOK";
                case Constants.VAL_FILL_AND_KILL: return "FAK";
                case Constants.VAL_ALL_OR_NONE: return "AON";
                case Constants.VAL_GOODTILL_MARKET: return "GTM";
                default: return strValidity;
            }
        }

        // the text of an order status of the order book
        public static string GetOrderStatus(string strOrderStatus)
        {
            // Scans every row of the no-argument GetOrderStatus overload on each call and returns
            // the Text of the first row whose Value equals the status as text; with no match the
            // input is returned.
            foreach (DataRow dr in GetOrderStatus().Rows)
                if (Convert.ToString(dr["Value"]) == strOrderStatus)
                    return Convert.ToString(dr["Text"]);
            return strOrderStatus;
        }

        public static string FindValue(string strRequest, string strKey)
        {
            // Splits on the first character of Constants.VS_PIPE and passes the pieces to the
            // array overload.
            return FindValue(strRequest.Split(Constants.VS_PIPE[0]), strKey);
        }

        public static string FormatScripDescForMW(Scrip scrip)
        {
            return FormatScripDesc(scrip);
        }

        // the password (hexadecimal) that the order interface holds for the user
        public static string GetUserPasswordFromDb(string strUserCode, string strOCConnection)
        {
            Database oDB = DatabaseFactory.CreateDatabase(strOCConnection, true);
            // ExecuteScalar yields null when there is no row, and Convert.ToString turns both null
            // and DBNull into an empty string.
            return Convert.ToString(oDB.ExecuteScalar("stp_GetUserPassword", strUserCode));
        }
    }
}
