// Enumerations and codes the library's files share: market segments, exchanges, products, menus,
// message fields and login answers. Values of the market segment ids follow the mapped segment ids.
namespace IxtaRix
{
    // market segment ids (1-40), then the segment groups of the order, report and screen code
    public enum MarketSegment
    {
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
        BSE_EQ = 903,
        NSE_CM = 904,
        MCXSX_CM = 905,
        MCXSX_CM__FUT = 906,
        BSE_FUTIDX = 907,
        BSE_FUTSTK = 908,
        NSE_FUTIDX = 909,
        NSE_FUTSTK = 910,
        BSE_OPTIDX = 911,
        BSE_OPTSTK = 912,
        NSE_OPTIDX = 913,
        NSE_OPTSTK = 914,
        NCDEX_FUTCOM = 915,
        NSE_FUTIRC = 916,
        NSE_OPTIRC = 917,
        NSE_FUTIRT = 918,
        NSE_OPTIRT = 919,
        NSE_CD_FUT = 920,
        NSE_CURFUT = 921,
        BSE_CURNOPT = 922,
        NSE_BM = 923,
        BSE_BM = 924,
        MCXSX_CM_OT = 925,
        MCXSX_CM__FUT_OT = 926,
        BSE_FUTIDX_OT = 927,
        BSE_FUTSTK_OT = 928,
        NSE_FUTIDX_OT = 929,
        Equity = 1,
        Derivative = 2,
        Derivative_BSE = 4,
        EQ_Combined = 933,
        DERIV_Combined = 934,
        CURRENCY_Combined = 935,
        Interop = 936,
        Equity_BSE = 937,
        Commodity_MX = 938,
        Derivative_MX = 939,
        Commodity_NX = 940,
        Derivative_NX = 941,
        Commodity_NSEL = 942,
        Derivative_NSEL = 943,
        Currency_MSE = 944,
        Derivative_MSE = 945,
        Equity_GL_MSE = 946,
        Derivative_GL_MSE = 947,
        Currency = 948,
        Derivative_CDX = 949,
        Currency_BSE = 950,
        Derivative_CX_BSE = 951,
        Equity_DSE = 952,
        Commodity_BSE = 953,
        Commodity_BFX = 954,
        Derivative_BFX = 955,
        Commodity_DGX = 956,
        Derivative_DGX = 957,
        Commodity_NCX = 958,
        Commodity_UCX = 959,
        Interop_NSE_OTS = 960,
        Interop_MSE_FIM = 961,
        Commodity_ICEX = 962,
        Commodity_DFM = 963,
        Commodity_ADX = 964,
        Global = 965,
        CurrencyDerivatives = 966,
        CommodityDerivativesOpt = 967,
        IndexDerivatives_LanteTor = 968
    }

    public enum MarketSegments
    {
        GrpDerivatives = 1,
        SLBSOME = 2,
        CME = 3,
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
        public const int BSE_E = 1;
        public const int BSE_D = 2;
        public const int NSE_E = 3;
        public const int NSE_D = 4;
        public const int MSE_E = 5;
        public const int MSE_D = 6;
        public const int MSE_EX = 7;
        public const int NSECD_S = 8;
        public const int BFX = 9;
        public const int DGCX = 10;
        public const int NSE_COMM = 11;
        public const int NSE_OTS = 12;
        public const int DFM = 13;
        public const int ADX = 14;
        public const int MSE_FIM = 15;
        public const int GBOT_CFD = 16;
        public const int ICEX = 17;
        public const int NSE_DEBT = 18;
        public const int MCX = 19;
        public const int MCX_SX = 20;
        public const int NCDEX = 21;
        public const int NCDEX_SX = 22;
        public const int NSEL = 23;
        public const int NSEL_SX = 24;
        public const int MSE_SX = 25;
        public const int NSECD_SX = 26;
        public const int BSECD_S = 27;
        public const int BSECD_SX = 28;
        public const int BSECM_M = 29;
        public const int DSE = 30;
        public const int BFX_SX = 31;
        public const int DGCX_SX = 32;
        public const int NSE_COMM_SX = 33;
        public const int BSECM_SX = 34;

        public enum ExchangeSegment
        {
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
            MCX_DMA = 1,
            MCX_IDX_Futures = 2,
            MCX_SX_Futures = 8,
            MCX_SX_Options = 4,
            MCX_SX_MIX_Trading = 16,
            MCX_IFSC_Trading = 64,
            MCX_IDX_MIX_Trading = 256,
            MCX_IDX_Options = 32,
            MCX_IDX_Futures_currency = 128,
            MCX_IDX_Options_Currency = 512,
            MCX_IDX_Options_Currency_High = 1024,
            MCX_IDX_Options_OILGAS_High = 2048,
            MCX_IDX_Lower_Futures = 8192,
            MCX_SX_Future = 16384,
            MCX_SX_Options_Currency_High = 65536,
            MCX_SX_Options_OILGAS_High = 4096,
            MCX_SX_Lower_Futures = 32768,
            BSE_IDX_Options_Plus_Trading = 524288,
            BSE_IDX_FUTURES_Plus_Trading = 1048576,
            BSE_Options_Gold_Silver_Trading = 8388608
        }

        public enum NewFeaturesAllowed
        {
            ODIN_JUMP_PRICE = 1,
            ODIN_MARGIN_FLAG = 2,
            ODIN_EDIS_MTF = 3
        }
    }

    public enum PRODUCTTYPE
    {
        MARGIN = 1,
        INTRADAY = 2,
        DELIVERY = 3,
        MARGINPLUS = 4,
        BRACKET = 5
    }

    public enum ADMIN_MENUS
    {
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
        SUCCESS = 0,
        FAILURE = 1
    }

    // column tags of the market watch rows
    public enum MessageFields
    {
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
            BUY_SELL_INDICATOR = 500,
            PRICE = 501,
            EXCH_ORDER_REF_NO = 502,
            ORDER_TYPE = 503,
            VALIDITY_TYPE = 504,
            ORIGINAL_QTY = 505,
            PENDING_QTY = 506,
            NO_DAYS = 507,
            AMO_ID = 508,
            USER_TAG = 509,
            DISCLOSED_QTY = 510,
            TRIGGER_PRICE = 511,
            ORDER_STATUS_LASTUPDTIME = 512,
            CL_ORDER_REF_NO = 513,
            ERROR_STRING = 514,
            ORDER_STATUS = 515,
            MTM_SETTLEMENT_MEMBERID = 516,
            COL = 517
        }

        public enum OrderFileFieldRename
        {
            TRANSACTION_CODE = 500,
            MARKET_SEGMENT_ID = 1,
            INSTTYPE = 501,
            SCRIP_CODE = 7,
            ORDER_TYPE = 502,
            BUY_SELL_INDICATOR = 503,
            ORIGINAL_QTY = 504,
            DISCLOSED_QTY = 505,
            PRICE = 506,
            TRIGGER_PRICE = 507,
            VALIDITY_TYPE = 508,
            NO_DAYS = 509,
            USER_ID = 510,
            EXCH_ORDER_REF_NO = 511,
            ORIGIN_TYPE = 512,
            SYSTEM_TIME = 513,
            INSTRUMENT_CODE = 43,
            SECURITY_CODE = 31,
            SERIES = 32,
            EXPIRY_DATE = 33,
            STRIKE_PRICE = 34,
            OPTION_TYPE = 35,
            MARKET_LOT = 47,
            PRICE_TICK_SIZE = 48,
            GTWAY_CNTR_ORDER_REFNO = 514,
            USER_TAG = 515,
            CONVERT_AMO = 516,
            SMART_ORDER_ID = 517,
            BENEFICIARY_CLIENTID = 518,
            MTM_SETTLEMENT_MEMBERID = 519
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
