// Enumerations and codes the library's files share: market segments, exchanges, products, menus,
// message fields and login answers. The segment groups take the normal segment ids (the ids that
// ConvertToMappedSegmentId maps), the exchange ids and allowed-exchange keys the mapped ones.
namespace IxtaRix
{
    // market segment ids (1-40), then the segment groups of the order, report and screen code (normal ids),
    // and the segment bits of a mask (those of enumMarketSegmentMask)
    public enum MarketSegment
    {
            /// <summary>
            /// Names in the three groups share numbers: 1 is NSECM, NSE_CM and Equity; 2 is NSEFO,
            /// NSE_FUTIDX and Derivative; 16 is MSEFO, NSE_FUTIRC, Derivative_GL_MSE and
            /// CurrencyDerivatives. Such names are one value, so a switch can't list two of them as
            /// separate cases. Enum.ToString on 16 may return any of its names, since .NET doesn't
            /// fix which.
            /// </summary>
            NSECM = 1,
            NSEFO = 2,
            BSECM = 3,
            BSEFO = 4,
            MCX = 5,
            MCX2 = 6,
            NCDEX = 7,
            NCDEX2 = 8,
            NSEL = 9,
            NSEL2 = 10,
            MSECDS = 11,
            MSECDS2 = 12,
            NSECDS = 13,
            NSECDS2 = 14,
            MSECM = 15,
            MSEFO = 16,
            DSE = 17,
            BSECOMM = 18,
            NSECOMM = 19,
            NSECOMM2 = 20,
            DGCX = 21,
            DGCX2 = 22,
            BFX = 25,
            BFX2 = 26,
            DFM = 31,
            ADX = 32,
            NSEOTS = 33,
            ICEX = 34,
            MSEFIM = 37,
            MSEFIMIRD = 38,
        FUTIDX = 900,
        FUTSTK = 901,
        OPTIDX = 902,
        BSE_EQ = 2048,
        NSE_CM = 1,
        MCXSX_CM = 2097152,
        MCXSX_CM__FUT = 262144,
        BSE_FUTIDX = 4096,
        BSE_FUTSTK = 8192,
        /// <summary>
        /// This enum has no [Flags] attribute and mixes mask bits with plain ids, so an OR of bits
        /// can land on an id. For example, NSE_FUTIDX | NSE_FUTSTK is 6, which is MCX2 and
        /// Derivative_MX, and ToString on it prints one of those names.
        /// </summary>
        NSE_FUTIDX = 2,
        NSE_FUTSTK = 4,
        BSE_OPTIDX = 16384,
        BSE_OPTSTK = 32768,
        NSE_OPTIDX = 8,
        NSE_OPTSTK = 1048576,
        NCDEX_FUTCOM = 524288,
        NSE_FUTIRC = 16,
        NSE_OPTIRC = 32,
        NSE_FUTIRT = 64,
        NSE_OPTIRT = 128,
        NSE_CD_FUT = 512,
        NSE_CURFUT = 256,
        BSE_CURNOPT = 65536,
        NSE_BM = 1024,
        BSE_BM = 131072,
        MCXSX_CM_OT = 4194304,
        MCXSX_CM__FUT_OT = 8388608,
        BSE_FUTIDX_OT = 16777216,
        BSE_FUTSTK_OT = 33554432,
        NSE_FUTIDX_OT = 67108864,
        Equity = 1,
        Derivative = 2,
        Derivative_BSE = 4,
        /// <summary>
        /// EQ_Combined to Interop (933-936), Global 965, 968 and FUTIDX to OPTIDX (900-902) belong
        /// to no other member, so each converts back to a single name.
        /// </summary>
        EQ_Combined = 933,
        DERIV_Combined = 934,
        CURRENCY_Combined = 935,
        Interop = 936,
        Equity_BSE = 3,
        Commodity_MX = 5,
        Derivative_MX = 6,
        Commodity_NX = 7,
        Derivative_NX = 8,
        Commodity_NSEL = 9,
        Derivative_NSEL = 10,
        Currency_MSE = 11,
        Derivative_MSE = 12,
        Equity_GL_MSE = 15,
        Derivative_GL_MSE = 16,
        Currency = 13,
        Derivative_CDX = 14,
        Currency_BSE = 38,
        Derivative_CX_BSE = 39,
        Equity_DSE = 17,
        Commodity_BSE = 18,
        Commodity_BFX = 25,
        Derivative_BFX = 26,
        Commodity_DGX = 21,
        Derivative_DGX = 22,
        Commodity_NCX = 19,
        Commodity_UCX = 20,
        Interop_NSE_OTS = 33,
        Interop_MSE_FIM = 37,
        Commodity_ICEX = 34,
        Commodity_DFM = 31,
        Commodity_ADX = 32,
        Global = 965,
        CurrencyDerivatives = 16,
        CommodityDerivativesOpt = 64,
        IndexDerivatives_LanteTor = 968
    }

    public enum MarketSegments
    {
        /// <summary>
        /// This is a separate type from MarketSegment despite the one-letter difference, and names
        /// the two share carry other numbers here. MCX is 6 here and 5 there, and Currency is 2048
        /// here and 13 there; only Derivative is 2 in both.
        /// </summary>
        GrpDerivatives = 101,
        SLBSOME = 102,
        CME = 103,
        Capital = 4,
        CapitalIndex = 5,
        MCX = 6,
        MCXIndex = 7,
        Currency = 2048,
        CurrencyIndex = 9,
        MFGOLD = 10,
        MFIndex = 11,
        Derivative = 2,
        DerivativeIndex = 13,
        International = 14,
        InternationalIndex = 15
    }

    public enum enumMarketSegmentMask
    {
        /// <summary>
        /// Each member is a distinct single bit, from 1 (2^0) through 524288 (2^19), so a set of
        /// segments is their OR and membership is tested with &amp;. For example, NSE_CM | BSE_EQ
        /// is 2049, and (2049 &amp; 2048) != 0 finds BSE_EQ. Without [Flags], ToString on 2049
        /// prints the number, not the names.
        /// </summary>
        NSE_CM = 1,
        NSE_FUTIDX = 2,
        NSE_FUTSTK = 4,
        NSE_OPTIDX = 8,
        NSE_FUTIRC = 16,
        NSE_OPTIRC = 32,
        NSE_FUTIRT = 64,
        NSE_OPTIRT = 128,
        NSE_CURFUT = 256,
        NSE_CD_FUT = 512,
        NSE_BM = 1024,
        BSE_EQ = 2048,
        BSE_FUTIDX = 4096,
        BSE_FUTSTK = 8192,
        BSE_OPTIDX = 16384,
        BSE_OPTSTK = 32768,
        BSE_CURNOPT = 65536,
        BSE_BM = 131072,
        MCXSX_CM__FUT = 262144,
        NCDEX_FUTCOM = 524288
    }

    // exchange ids
    public class ExchangeDetails
    {
        /// <summary>
        /// Most ids are single powers of two. Each _SX id except MCX_SX (32) and NCDEX_SX (128) is
        /// its base id plus one, for example NSEL 256 and NSEL_SX 257, or BSECM_M 16384 and
        /// BSECM_SX 16385. Since 257 is 256 | 1, such an id also has NSE_E's bit set and overlaps
        /// it if ORed with other ids.
        /// </summary>
        public const int BSE_E = 8;
        public const int BSE_D = 4;
        public const int NSE_E = 1;
        public const int NSE_D = 2;
        public const int MSE_E = 512;
        public const int MSE_D = 4096;
        public const int MSE_EX = 1024;
        public const int NSECD_S = 2048;
        public const int BFX = 262144;
        public const int DGCX = 65536;
        public const int NSE_COMM = 32768;
        public const int NSE_OTS = 536870912;
        public const int DFM = 524288;
        public const int ADX = 1048576;
        public const int MSE_FIM = 134217728;
        public const int GBOT_CFD = 2097152;
        public const int ICEX = 8388608;
        public const int NSE_DEBT = 67108864;
        public const int MCX = 16;
        public const int MCX_SX = 32;
        public const int NCDEX = 64;
        public const int NCDEX_SX = 128;
        public const int NSEL = 256;
        public const int NSEL_SX = 257;
        public const int MSE_SX = 1025;
        public const int NSECD_SX = 2049;
        public const int BSECD_S = 268435456;
        public const int BSECD_SX = 268435457;
        public const int BSECM_M = 16384;
        public const int DSE = 8192;
        public const int BFX_SX = 262145;
        public const int DGCX_SX = 65537;
        public const int NSE_COMM_SX = 32769;
        public const int BSECM_SX = 16385;

        public enum ExchangeSegment
        {
            /// <summary>
            /// Values are 39-42, and 39 is also MarketSegment.Derivative_CX_BSE.
            /// Enumerations.ExchangeSegment is a different type with other members (MCXFNO 5 to
            /// NCDEXSPOT 7), so code using both must qualify each by its enclosing class.
            /// </summary>
            BFO = 39,
            MFO = 40,
            CDX = 41,
            NCX = 42
        }
    }

    public class GenericEnums
    {
        public enum ProductTypeAllowed
        {
            /// <summary>
            /// All twenty members are distinct single bits, written out of numeric order, so an
            /// allowed set is their OR: MCX_DMA | MCX_SX_Futures is 9, and (9 &amp; 8) != 0 finds
            /// MCX_SX_Futures. Bits 32, 128 and 131072, among others, belong to no member.
            /// </summary>
            MCX_DMA = 1,
            MCX_IDX_Futures = 2,
            MCX_SX_Futures = 8,
            MCX_SX_Options = 4,
            MCX_SX_MIX_Trading = 16,
            MCX_IFSC_Trading = 64,
            MCX_IDX_MIX_Trading = 256,
            MCX_IDX_Options = 1024,
            MCX_IDX_Futures_currency = 2048,
            MCX_IDX_Options_Currency = 268435456,
            MCX_IDX_Options_Currency_High = 512,
            MCX_IDX_Options_OILGAS_High = 4096,
            MCX_IDX_Lower_Futures = 8192,
            MCX_SX_Future = 16384,
            MCX_SX_Options_Currency_High = 65536,
            MCX_SX_Options_OILGAS_High = 262144,
            MCX_SX_Lower_Futures = 32768,
            BSE_IDX_Options_Plus_Trading = 524288,
            BSE_IDX_FUTURES_Plus_Trading = 1048576,
            BSE_Options_Gold_Silver_Trading = 8388608
        }

        public enum NewFeaturesAllowed
        {
            /// <summary>
            /// Unlike ProductTypeAllowed, these count up rather than take separate bits: 1 | 2 is
            /// 3, the value of ODIN_EDIS_MTF. The members therefore work only as single values, not
            /// combined.
            /// </summary>
            ODIN_JUMP_PRICE = 1,
            ODIN_MARGIN_FLAG = 2,
            ODIN_EDIS_MTF = 3
        }
    }

    public enum PRODUCTTYPE
    {
        /// <summary>
        /// 0, the default, names no member, so a PRODUCTTYPE that is never assigned matches none of
        /// these five.
        /// </summary>
        MARGIN = 1,
        INTRADAY = 2,
        DELIVERY = 3,
        MARGINPLUS = 4,
        BRACKET = 5
    }

    public enum ADMIN_MENUS
    {
        /// <summary>
        /// ADMIN_SSO_MENUS lists the same nineteen entries with the same values 1-19, each name
        /// prefixed SSO, so a cast keeps the matching entry:
        /// (ADMIN_SSO_MENUS)ADMIN_MENUS.MENU_BO_LEDGER is SSOMENU_BO_LEDGER, 9.
        /// </summary>
        MENU_BO_ADMINUSERMGT_CLIENTMAPPING = 1,
        MENU_BO_ADMINUSERMGT_BULKCLIENTMAPPING = 2,
        MENU_BO_ADMINUSERMGT_AUTHORIZATION = 3,
        MENU_BO_CLIENTVIEW = 4,
        MENU_BO_GROUPDETAIL = 5,
        MENU_BO_CLIENTTRANSFER = 6,
        MENU_BO_CAPITALGAINREPORT = 7,
        MENU_BO_INCOMEREPORT = 8,
        MENU_BO_LEDGER = 9,
        MENU_BO_TRADEBOOK = 10,
        MENU_BO_TRADEHISTORY = 11,
        MENU_BO_DAYWISEORDERSPANDING = 12,
        MENU_BO_COMPLETEORDERBOOK = 13,
        MENU_BO_ONDEMANDPNL = 14,
        MENU_BO_HOLDING = 15,
        MENU_BO_PNLREPORT = 16,
        MENU_BO_ORDERHISTORY = 17,
        MENU_BO_ACCOUNTSTATEMENT = 18,
        MENU_BO_CLIENTTRANSFERHISTORY = 19
    }

    public enum ADMIN_SSO_MENUS
    {
        SSOMENU_BO_ADMINUSERMGT_CLIENTMAPPING = 1,
        SSOMENU_BO_ADMINUSERMGT_BULKCLIENTMAPPING = 2,
        SSOMENU_BO_ADMINUSERMGT_AUTHORIZATION = 3,
        SSOMENU_BO_CLIENTVIEW = 4,
        SSOMENU_BO_GROUPDETAIL = 5,
        SSOMENU_BO_CLIENTTRANSFER = 6,
        SSOMENU_BO_CAPITALGAINREPORT = 7,
        SSOMENU_BO_INCOMEREPORT = 8,
        SSOMENU_BO_LEDGER = 9,
        SSOMENU_BO_TRADEBOOK = 10,
        SSOMENU_BO_TRADEHISTORY = 11,
        SSOMENU_BO_DAYWISEORDERSPANDING = 12,
        SSOMENU_BO_COMPLETEORDERBOOK = 13,
        SSOMENU_BO_ONDEMANDPNL = 14,
        SSOMENU_BO_HOLDING = 15,
        SSOMENU_BO_PNLREPORT = 16,
        SSOMENU_BO_ORDERHISTORY = 17,
        SSOMENU_BO_ACCOUNTSTATEMENT = 18,
        SSOMENU_BO_CLIENTTRANSFERHISTORY = 19
    }

    public enum SINGLE_CCL_SEGMENT_ENUM
    {
        SINGLE_CCL_NSE_SEGMENT = 1,
        SINGLE_CCL_BSE_SEGMENT = 2,
        SINGLE_CCL_MCX_SEGMENT = 3,
        SINGLE_CCL_NCDEX_SEGMENT = 4,
        SINGLE_CCL_MCSX_SEGMENT = 5
    }

    public enum ServiceTaskStatus
    {
        /// <summary>
        /// SUCCESS is 0, the default, so a status that is never assigned reads as SUCCESS.
        /// </summary>
        SUCCESS = 0,
        FAILURE = 1
    }

    // column tags of the market watch rows
    public enum MessageFields
    {
        /// <summary>
        /// iFldToken, sFldExchangeId, sSymbol, sSeries and sFldLastTradedPrice have the numbers of
        /// TAG_SCRIP_CODE, TAG_MARKET_SEGMENT_ID, TAG_SYMBOL, TAG_SERIES and TAG_LTP in Constants,
        /// so casting one to int gives that column's feed tag.
        /// </summary>
        iFldToken = 7,
        sFldExchangeId = 1,
        sSymbol = 31,
        sSeries = 32,
        sFldLastTradedPrice = 8,
        sFldPreClosePrice = 75
    }

    public enum LoginAuthMessageCodes
    {
        MultipleLoginInProgress = 101,
        ChangePasswordRequest = 102,
        MPINExpireCheck = 103,
        CannotReUsePreviousUserMPIN = 104,
        MPINLimitExceed = 105,
        MPINLastAttemptCheck = 106,
        MPINInvalidCheck = 107,
        MPINNotEnabled = 108
    }

    public enum MPINActionEnum
    {
        /// <summary>
        /// Values start at 1, so 0, the default, matches no action.
        /// </summary>
        Save = 1,
        ResetMPIN = 2,
        DelactiveExpiry = 3
    }

    public enum eEncodeType
    {
        eEBUZZ_ENCODE_LOGIC = 1
    }

    public enum MWDataType
    {
        SNAPDATA = 1
    }

    // column tags of the order book and order files
    public class Enumerations
    {
        public enum ReturnFileFieldRename
        {
            /// <summary>
            /// Every field named in both this enum and OrderFileFieldRename carries the same number
            /// (SCRIP_CODE 7, PRICE 14, USER_TAG 368), so one tag reads the same field from either
            /// file. ORDER_STATUS_LASTUPDTIME here and SYSTEM_TIME there also share 254. Many
            /// numbers match the scrip tags too; for example, SECURITY_CODE 31 is TAG_SYMBOL.
            /// </summary>
            MARKET_SEGMENT_ID = 1,
            INSTRUMENT_CODE = 43,
            SECURITY_CODE = 31,
            SERIES = 32,
            EXPIRY_DATE = 33,
            STRIKE_PRICE = 34,
            OPTION_TYPE = 35,
            PRICE_TICK_SIZE = 48,
            MARKET_LOT = 47,
            DECIMAL_LOCATOR_FLAG = 399,
            SCRIP_CODE = 7,
            BUY_SELL_INDICATOR = 11,
            PRICE = 14,
            EXCH_ORDER_REF_NO = 18,
            ORDER_TYPE = 72,
            VALIDITY_TYPE = 16,
            ORIGINAL_QTY = 12,
            PENDING_QTY = 506,
            NO_DAYS = 21,
            AMO_ID = 508,
            USER_TAG = 368,
            DISCLOSED_QTY = 13,
            TRIGGER_PRICE = 15,
            ORDER_STATUS_LASTUPDTIME = 254,
            CL_ORDER_REF_NO = 10,
            ERROR_STRING = 514,
            ORDER_STATUS = 515,
            MTM_SETTLEMENT_MEMBERID = 60,
            COL = 57
        }

        public enum OrderFileFieldRename
        {
            /// <summary>
            /// TRANSACTION_CODE has the number of Constants.TAG_MSG_TYPE, 64.
            /// </summary>
            TRANSACTION_CODE = 64,
            MARKET_SEGMENT_ID = 1,
            INSTTYPE = 4,
            SCRIP_CODE = 7,
            ORDER_TYPE = 72,
            BUY_SELL_INDICATOR = 11,
            ORIGINAL_QTY = 12,
            DISCLOSED_QTY = 13,
            PRICE = 14,
            TRIGGER_PRICE = 15,
            VALIDITY_TYPE = 16,
            NO_DAYS = 21,
            USER_ID = 59,
            EXCH_ORDER_REF_NO = 18,
            ORIGIN_TYPE = 512,
            SYSTEM_TIME = 254,
            INSTRUMENT_CODE = 43,
            SECURITY_CODE = 31,
            SERIES = 32,
            EXPIRY_DATE = 33,
            STRIKE_PRICE = 34,
            OPTION_TYPE = 35,
            MARKET_LOT = 47,
            PRICE_TICK_SIZE = 48,
            GTWAY_CNTR_ORDER_REFNO = 28,
            USER_TAG = 368,
            CONVERT_AMO = 516,
            SMART_ORDER_ID = 517,
            BENEFICIARY_CLIENTID = 518,
            MTM_SETTLEMENT_MEMBERID = 60
        }

        public enum TransactionCodes
        {
            ORDER_CANCELLATION = 2070
        }

        public enum OrderOriginTypes
        {
            ORDER_ENTRY_NNF = 1
        }

        public enum ExchangeSegment
        {
            MCXFNO = 5,
            NCDEXFNO = 6,
            NCDEXSPOT = 7
        }
    }
}

namespace LORVETRO.Constant
{
    public class Enums
    {
        /// <summary>
        /// This enum is reached as Enums.MarketSegment, and its numbers mean other segments than
        /// those of IxtaRix.MarketSegment. 3 is BSE here and BSECM there, and 8 is COMM here and
        /// NCDEX2 there, so a value cast between the two names a different segment.
        /// </summary>
        public enum MarketSegment
        {
            NSE = 1,
            NSEFO = 2,
            BSE = 3,
            BSEFO = 4,
            MCXSX = 5,
            NSECD = 6,
            INT = 7,
            COMM = 8
        }
    }
}
