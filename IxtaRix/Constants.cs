// The library's constants: one set of values, reached as IxtaRix.Constants and under the
// names the files import (FT.Constant, LORVETRO.Constant, Constant).
namespace IxtaRix
{
    /// <summary>
    /// Holds only const and static members and nested enums. A const value is compiled into each
    /// caller, so an assembly that uses one must be rebuilt to see a changed value, while the
    /// static product-type texts are read at run time. The empty classes further down derive from
    /// this one so that the same members resolve through them.
    /// </summary>
    public class Constants
    {
        // exchanges and the ON switch
        public const string C_ADX = "ADX";
        /// <summary>
        /// Several exchange texts recur under other names below: C_NSE and C_S_NSE_EXCHANGE are
        /// both "NSE", and C_MCX, MCX_TEXT and C_S_COM_MCXSEGMENT are all "MCX". String == compares
        /// value and case, so any of these names matches the same text and "nse" matches none of
        /// them. Editing one name leaves its twins unchanged.
        /// </summary>
        public const string C_BFX = "BFX";
        public const string C_BSE = "BSE";
        public const string C_BSECOMM = "BSECOMM";
        public const string C_DFM = "DFM";
        public const string C_DGCX = "DGCX";
        public const string C_DSE = "DSE";
        public const string C_ICEX = "ICEX";
        public const string C_MCX = "MCX";
        public const string C_MSE = "MSE";
        public const string C_NCDEX = "NCDEX";
        public const string C_NSE = "NSE";
        public const string C_NSECOMM = "NSECOMM";
        public const string C_ON = "ON";

        // instruments
        public const string AUCBI = "AUCBI";
        /// <summary>
        /// Most instrument texts exist again as C_INSTRUMENTTYPE_ or _TEXT constants below, and
        /// OPTCUR and OPTFUT appear once more in FT.Tables.ConstantConfigurables. OPTSTK,
        /// OPTION_TEXT_STOCK and C_INSTRUMENTTYPE_OPTSTK are all "OPTSTK", so each of them matches
        /// the same incoming value.
        /// </summary>
        public const string AUCSO = "AUCSO";
        public const string AUCTBI = "AUCTBI";
        public const string AUCTSO = "AUCTSO";
        public const string COM = "COM";
        public const string COMDTY = "COMDTY";
        public const string CUR = "CUR";
        public const string EQUITIES = "EQUITIES";
        public const string FUTCOM = "FUTCOM";
        public const string FUTCUR = "FUTCUR";
        public const string FUTIDX = "FUTIDX";
        public const string FUTINT = "FUTINT";
        public const string FUTIRC = "FUTIRC";
        public const string FUTIRD = "FUTIRD";
        public const string FUTIRF = "FUTIRF";
        public const string FUTIRT = "FUTIRT";
        public const string FUTIVX = "FUTIVX";
        public const string FUTSTK = "FUTSTK";
        public const string FUTURES = "FUTURES";
        public const string INDEX = "INDEX";
        public const string OPTBLN = "OPTBLN";
        public const string OPTCOM = "OPTCOM";
        public const string OPTCUR = "OPTCUR";
        public const string OPTENR = "OPTENR";
        public const string OPTFUT = "OPTFUT";
        public const string OPTIDX = "OPTIDX";
        public const string OPTIONS = "OPTIONS";
        public const string OPTSTK = "OPTSTK";
        public const string SPOT = "SPOT";
        public const string SPTCOM = "SPTCOM";
        public const string UNDCUR = "UNDCUR";
        public const string UNDIRC = "UNDIRC";
        public const string UNDIRD = "UNDIRD";
        public const string UNDIRT = "UNDIRT";

        // product types; the names the product master gives replace them at start
        public static string C_S_PRODUCTTYPE_MARGIN_TEXT = "MARGIN";
        /// <summary>
        /// This field and the other product-type texts are plain static fields, not const or
        /// readonly. Any code can reassign them, and every alias class reads the same storage. They
        /// can't be switch case labels or attribute arguments, which need compile-time constants.
        /// Until reassigned, each holds the text written here.
        /// </summary>
        public static string C_S_PRODUCTTYPE_DELIVERY_TEXT = "DELIVERY";
        public static string C_S_PRODUCTTYPE_INTRADAY_TEXT = "INTRADAY";
        public static string C_S_PRODUCTTYPE_CARRYFORWARD_TEXT = "CARRYFORWARD";
        public static string C_S_PRODUCTTYPE_MP_TEXT = "MARGIN PLUS";
        public static string C_S_PRODUCTTYPE_MTF_TEXT = "MTF";
        public static string C_S_PRODUCTTYPE_PTST_TEXT = "PTST";
        public static string C_S_PRODUCTTYPE_OFS_TEXT = "OFS";
        public static string C_S_PRODUCTTYPE_AMO_MARGIN_TEXT = "AMO MARGIN";
        public static string C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT = "AMO DELIVERY";
        public static string C_S_PRODUCTTYPE_AMO_INTRADAY_TEXT = "AMO INTRADAY";
        public static string C_S_PRODUCTTYPE_AMO_CARRYFORWARD_TEXT = "AMO CARRYFORWARD";
        public static string BRACKET_ORDER_TEXT = "BRACKET ORDER";

        // alert message codes
        public const short MESSAGE_CODE_1001 = 1001;
        public const short MESSAGE_CODE_3007 = 3007;
        public const short MESSAGE_CODE_3008 = 3008;

        /// <summary>
        /// No member has an explicit value, so EQUAL is 0, GEQUAL 1, GREATERTHAN 2, LEQUAL 3 and
        /// LESSERTHAN 4. An unset field reads as EQUAL, and reordering the list changes which
        /// operator each number means.
        /// </summary>
        public enum AlertOperators
        {
            EQUAL, GEQUAL, GREATERTHAN, LEQUAL, LESSERTHAN
        }

        /// <summary>
        /// Values come from position: LASTTRADEDPRICE 0, VOLUME 12, OI 14, USEVALUE 24, twenty-five
        /// members in all. The default 0 is LASTTRADEDPRICE, and inserting a member shifts every
        /// later number by one.
        /// </summary>
        public enum AlertParameter
        {
            LASTTRADEDPRICE, LASTTRADEDQUANTITY, AVERAGEPRICE, BID, BIDQUANTITY, OFFER, OFFERQUANTITY, OPENPRICE, HIGH, LOW, PREVCLOSE, PERCENTCHANGE, VOLUME, VALUE, OI, OINETCHANGE, WEEK52HIGH, WEEK52LOW, PREVOPEN, PREVHIGH, PREVLOW, PREVOI, PREVVALUE, PREVVOLUME, USEVALUE
        }

        // the allowed-exchange keys (mapped segment ids) that each exchange's switch is read under
        public enum CInstrumentType
        {
            /// <summary>
            /// Every value is a single power of two and equals an ExchangeDetails id (EQUITIES 1 is
            /// NSE_E, CASH_NSX 512 is MSE_E, BSE_COMM 8192 is DSE, BSECOMM 16384 is BSECM_M), so a
            /// key compares directly with those ids. Keys also OR into a set: EQUITIES |
            /// BSEEQUITIES is 9, and (9 &amp; 8) != 0 finds BSEEQUITIES.
            /// </summary>
            EQUITIES = 1, FUTURES = 2, NSEOTS = 536870912, BSEFUTURES = 4, BSEEQUITIES = 8, COMMODITY = 16, NCDEX = 64, CASH_NSX = 512, MCXSK = 1024,
            BSECDS = 268435456, NSECDS = 2048, BFX = 262144, DGCX = 65536, NSELCX = 256, USEX = 4096, BSE_COMM = 8192, BSECOMM = 16384,
            NSECOMM = 32768, MSE_FIM = 134217728, DFM = 524288, ADX = 1048576, ICEX = 8388608
        }

        // the combined segment of the interop settings (tbl_InteropDetail) whose preferred broadcast values combined F&O positions
        public enum CombinedFOSegmentId
        {
            /// <summary>
            /// This BFO is 2, while ExchangeDetails.ExchangeSegment.BFO is 39, so casting one to
            /// the other gives a different member.
            /// </summary>
            BFO = 2
        }

        // mapped segment ids of the cash markets
        public enum MarketSegment
        {
            /// <summary>
            /// Inside Constants and its derived classes, the bare name MarketSegment means this
            /// enum, not IxtaRix.MarketSegment, and the two differ: BSECM is 8 here and 3 there.
            /// TBill, MIBEX and SLBS have no value of their own and follow MSECM as 513, 514 and
            /// 515.
            /// </summary>
            NSECM = 1, BSECM = 8, MSECM = 512, TBill, MIBEX, SLBS
        }

        // the net position window's columns, named by their tags as the database path of GetNetPosition fills them
        public enum ePositionBook
        {
            /// <summary>
            /// Market, Symbol, Series, InstrumentName, ExpDate, StrikePrice, OptionType, BuyQty and
            /// SellQty carry the numbers of the scrip tags (TAG_SYMBOL 31, TAG_BUYQTY 2,
            /// TAG_SELLQTY 5), and Product is 368 like TAG_DEPOSITARY_PARTICIPANT_ID. The value,
            /// average and MTM columns use 993-999, which no tag constant here uses.
            /// </summary>
            Market = 1, Symbol = 31, Series = 32, InstrumentName = 43, ExpDate = 33, StrikePrice = 34, OptionType = 35, Product = 368, BuyQty = 2, AvgBuyPrice = 994,
            BuyValuePrice = 993, SellQty = 5, AvgSellPrice = 996, SellValue = 995, NetBuySellQty = 999, NetBuySellValue = 997, NetMTM = 998, TabletScrip = 1111
        }

        // protocol tags, message codes, validities, order types and separators
        public const string AUCTION_BID_TEXT = "AUCBI";
        public const string AUCTION_OFFSET_TEXT = "AUCSO";
        public const string AUCTION_TRADEFICATION_BID_TEXT = "AUCTBI";
        public const string AUCTION_TRADEFICATION_OFFSET_TEXT = "AUCTSO";
        public const string BFX = "BFX";
        public const string BSECDS = "BSECDS";
        public const string BSE_Bank = "BANK";
        public const string BSE_Client = "CLIENT";
        public const string BSE_DFI = "DFI";
        public const string BSE_FII = "FII";
        public const string BSE_Insurance = "INSURANCE";
        public const string BSE_MF = "MF";
        public const string BSE_NRI = "NRI";
        public const string COMMODITY_TEXT = "COMMODITY";
        public const string CURRENCY_TEXT = "CURRENCY";
        public const string C_CONFIRMATION_PROTOCOL_VERSION = "FT3.0";
        public const string C_DEFAULT_PROFILE_NAME = "DEFAULT";
        public const string C_INSTRUMENTHISTORIC_FUTIVX = "FUTIVX";
        public const string C_INSTRUMENTTYPE_FUTBAS = "FUTBAS";
        public const string C_INSTRUMENTTYPE_FUTBLN = "FUTBLN";
        public const string C_INSTRUMENTTYPE_FUTCOM = "FUTCOM";
        public const string C_INSTRUMENTTYPE_FUTCUR = "FUTCUR";
        public const string C_INSTRUMENTTYPE_FUTENR = "FUTENR";
        public const string C_INSTRUMENTTYPE_FUTIDX = "FUTIDX";
        public const string C_INSTRUMENTTYPE_FUTINT = "FUTINT";
        public const string C_INSTRUMENTTYPE_FUTIRC = "FUTIRC";
        public const string C_INSTRUMENTTYPE_FUTIRD = "FUTIRD";
        public const string C_INSTRUMENTTYPE_FUTIRF = "FUTIRF";
        public const string C_INSTRUMENTTYPE_FUTIRT = "FUTIRT";
        public const string C_INSTRUMENTTYPE_FUTIVX = "FUTIVX";
        public const string C_INSTRUMENTTYPE_FUTMET = "FUTMET";
        public const string C_INSTRUMENTTYPE_FUTSTK = "FUTSTK";
        public const string C_INSTRUMENTTYPE_MSEFUT_STOCK = "MSEFUT_STOCK";
        public const string C_INSTRUMENTTYPE_MSEIDX = "MSEIDX";
        public const string C_INSTRUMENTTYPE_MSEOPT_INDEX = "MSEOPT_INDEX";
        public const string C_INSTRUMENTTYPE_MSEOPT_STOCK = "MSEOPT_STOCK";
        public const string C_INSTRUMENTTYPE_NSECOMM = "NSECOMM";
        public const string C_INSTRUMENTTYPE_OPTBAS = "OPTBAS";
        public const string C_INSTRUMENTTYPE_OPTBLN = "OPTBLN";
        public const string C_INSTRUMENTTYPE_OPTCOM = "OPTCOM";
        public const string C_INSTRUMENTTYPE_OPTCUR = "OPTCUR";
        public const string C_INSTRUMENTTYPE_OPTENR = "OPTENR";
        public const string C_INSTRUMENTTYPE_OPTFUT = "OPTFUT";
        public const string C_INSTRUMENTTYPE_OPTIDX = "OPTIDX";
        public const string C_INSTRUMENTTYPE_OPTSTK = "OPTSTK";
        /// <summary>
        /// Message codes are plain ints, all distinct (108, 128, 257, 9002, 9003, 9005, 9006,
        /// 9007). Because they are constants rather than an enum, nothing checks at compile time
        /// that an int passed as a message code is one of them.
        /// </summary>
        public const int C_MSG_BESTFIVE_RES = 128;
        public const int C_MSG_ERROR_RES = 9002;
        public const int C_MSG_HOLDINGCONV_REQ = 9003;
        public const int C_MSG_LOGOFF_ALL_SESSION = 257;
        public const int C_MSG_MKT_WATCH_INDEX_RES = 9005;
        public const int C_MSG_MKT_WATCH_RES = 9006;
        public const int C_MSG_OPTION_CHAIN_RESPONSE = 9007;
        public const int C_MSG_USER_LOGOUT_REQ = 108;
        public const string C_NORMAL_ORDER_VALUE = "1";
        public const string C_ORDERSIDE_SELL = "SELL";
        public const string C_RESPONSE_CAPTION_FAILURE = "FAILURE";
        public const string C_RESPONSE_CAPTION_SUCCESS = "SUCCESS";
        public const string C_STR_BSE_COMMOSEGMENT = "BSECOMM";
        public const string C_S_BSECDS_SEGMENT = "BSECDS";
        public const string C_S_BSE_EXCHANGE = "BSE";
        public const string C_S_COM_MCXSEGMENT = "MCX";
        public const string C_S_COM_NCDEXSEGMENT = "NCDEX";
        public const string C_S_INSTRUMENTTYPE_AUCI = "AUCBI";
        public const string C_S_INSTRUMENTTYPE_AUCO = "AUCSO";
        public const string C_S_INSTRUMENTTYPE_AUCTI = "AUCTBI";
        public const string C_S_INSTRUMENTTYPE_AUCTO = "AUCTSO";
        public const string C_S_INSTRUMENTTYPE_EQUITIES = "EQUITIES";
        public const string C_S_INSTRUMENTTYPE_SPTCOM = "SPTCOM";
        public const string C_S_MSGCODE_DELIVERY_SELL_NON_POA_FOR_EDIS = "OE101";
        public const string C_S_NSECDS_SEGMENT = "NSECDS";
        public const string C_S_NSE_CDSSEGMENT = "NSECDS";
        public const string C_S_NSE_EQSERIES_SM = "SM";
        public const string C_S_NSE_EXCHANGE = "NSE";
        public const string C_S_NSE_NSELSEGMENT = "NSEL";
        public const int C_S_ODIN_TRADING = 1;
        public const string C_S_OFS_CONST = "33";
        public const string C_S_ORDERTYPE_EQUITIES = "EQUITIES";
        public const string DGCX = "DGCX";
        public const string EQUITY_TEXT = "EQUITY";
        public const string FUTURE_INTEREST_RATE = "FUTIRD";
        public const string FUTURE_INTEREST_RATE_FUTURE = "FUTIRF";
        public const string FUTURE_TEXT_CURRENCY = "FUTCUR";
        public const string FUTURE_TEXT_INDEX = "FUTIDX";
        public const string FUTURE_TEXT_STOCK = "FUTSTK";
        public const int I_DEBT_SEGMENT = 44;
        public const int I_MTFPLUS_EGEN_MARKETID = 90;
        public const int I_MTFPLUS_FGEN_MARKETID = 91;
        public const string MCX_TEXT = "MCX";
        public const string MSE = "MSE";
        public const string NCDEX_TEXT = "NCDEX";
        public const string OPTION_TEXT_CURRENCY = "OPTCUR";
        public const string OPTION_TEXT_INDEX = "OPTIDX";
        public const string OPTION_TEXT_STOCK = "OPTSTK";
        /// <summary>
        /// Order types run 1 to 11 with no gaps or repeats (ORD_LIMIT 1, ORD_MARKET 2,
        /// ORD_STOP_LOSS 3, ORD_STOP_MARKET 4, then ORD_ATBEST 5 up to ORD_FUTURE_SPREAD_OCX 11).
        /// They are written in name order rather than number order.
        /// </summary>
        public const int ORD_ATBEST = 5;
        public const int ORD_CALLAWAYISSUE = 6;
        public const int ORD_COVERORDER = 7;
        public const int ORD_FUTURE_OCE = 8;
        public const int ORD_FUTURE_OCX = 9;
        public const int ORD_FUTURE_SPREAD_OCE = 10;
        public const int ORD_FUTURE_SPREAD_OCX = 11;
        public const int ORD_LIMIT = 1;
        public const int ORD_MARKET = 2;
        public const int ORD_STOP_LOSS = 3;
        public const int ORD_STOP_MARKET = 4;
        /// <summary>
        /// Tags are sorted by name, and some numbers have several names: TAG_CHECK_SUM,
        /// TAG_MESSAGE_SEQ_NO and TAG_VIEWSALLOWED are all 65, TAG_UNIQUECODE and TAG_VERSION are
        /// both 63, and TAG_CLOSE and TAG_CLOSEPR are both 76. Renumbering one leaves its namesakes
        /// as they were.
        /// </summary>
        public const int TAG_ATP = 80;
        public const int TAG_BUYORSELL = 11;
        public const int TAG_BUYPRICE = 3;
        public const int TAG_BUYQTY = 2;
        public const int TAG_CHECK_SUM = 65;
        public const int TAG_CHG_FROM_PREV = 54;
        public const int TAG_CLIENTORDNO = 10;
        public const int TAG_CLOSE = 76;
        public const int TAG_CLOSEPR = 76;
        public const int TAG_DECIMAL_LOCATOR = 399;
        public const int TAG_DEPOSITARY_PARTICIPANT_ID = 368;
        public const int TAG_DPR = 380;
        public const int TAG_EXPIRY_DATE = 33;
        public const int TAG_FORMATTED_ORDERID = 14;
        public const int TAG_GATEWAYORDNO = 28;
        public const int TAG_GROUPID = 396;
        public const int TAG_HIGHPR = 77;
        public const int TAG_INDEX = 18;
        public const int TAG_INDICATOR = 19;
        public const int TAG_INSTRUMENT_NAME = 43;
        public const int TAG_LASTLOGONTIME = 21;
        public const int TAG_LIFEHIGH = 93;
        public const int TAG_LIFELOW = 94;
        public const int TAG_LOGINALLOWED = 24;
        public const int TAG_LOGIN_TYPE = 25;
        public const int TAG_LOGON_MSG = 26;
        public const int TAG_LOGON_STATUS_CODE = 27;
        public const int TAG_LOWPR = 78;
        public const int TAG_LTP = 8;
        public const int TAG_LTQ = 9;
        public const int TAG_LTT = 73;
        public const int TAG_LUT = 74;
        public const int TAG_MARKET_SEGMENT_ID = 1;
        public const int TAG_MESSAGE_SEQ_NO = 65;
        public const int TAG_MSG_CREATION_TIME = 66;
        public const int TAG_MSG_TYPE = 64;
        public const int TAG_NETCHANGEINRS = 393;
        public const int TAG_NORMALORDER = 38;
        public const int TAG_OI_PERCENTAGE = 39;
        public const int TAG_OPENINTEREST = 71;
        public const int TAG_OPENPR = 75;
        public const int TAG_OPTION_TYPE = 35;
        public const int TAG_PARTICIPANT_ID = 60;
        public const int TAG_PASS_EXPIRY_DAYS = 44;
        public const int TAG_PROFILE_NAME = 45;
        public const int TAG_PROFILE_NUMBER = 46;
        public const int TAG_SCRIP_CODE = 7;
        public const int TAG_SELLPRICE = 6;
        public const int TAG_SELLQTY = 5;
        public const int TAG_SERIES = 32;
        public const int TAG_SESSIONID = 51;
        public const int TAG_STATUS = 52;
        public const int TAG_STRIKE_PRICE = 34;
        public const int TAG_SYMBOL = 31;
        public const int TAG_TERMINALID = 55;
        public const int TAG_TMPLNAME = 56;
        public const int TAG_TMPLTSTR = 57;
        public const int TAG_TOTALQTY = 12;
        public const int TAG_TOTBUYQTY = 81;
        public const int TAG_TOTSELLQTY = 82;
        public const int TAG_TRADE_EXEC_RANGE = 61;
        public const int TAG_UNDERLYING_TOKEN = 62;
        public const int TAG_UNIQUECODE = 63;
        public const int TAG_VERSION = 63;
        public const int TAG_VIEWSALLOWED = 65;
        public const int TAG_VOLUME = 79;
        public const string TransactionType_BUY = "BUY";
        public const string UCX = "UCX";
        /// <summary>
        /// Validity codes run 1 to 10, each distinct: VAL_DAY 1, VAL_GOODTILL_DATE 2,
        /// VAL_GOODTILL_CNCEL 3, VAL_IMMDT_CANCEL 4, up to VAL_GOODTILL_TIME 10. Like the order
        /// types they are ints, so 0 or 11 compiles wherever one of them is expected.
        /// </summary>
        public const int VAL_ALL_OR_NONE = 7;
        public const int VAL_DAY = 1;
        public const int VAL_END_OF_DAY = 5;
        public const int VAL_FILL_AND_KILL = 8;
        public const int VAL_FILL_OR_KILL = 6;
        public const int VAL_GOODTILL_CNCEL = 3;
        public const int VAL_GOODTILL_DATE = 2;
        public const int VAL_GOODTILL_MARKET = 9;
        public const int VAL_GOODTILL_TIME = 10;
        public const int VAL_IMMDT_CANCEL = 4;
        /// <summary>
        /// VS_PIPE and VS_RESPPIPE are the same "|", so text split on one is split on the other
        /// too. "|", "$" and "^" are regular-expression metacharacters: string.Split treats them as
        /// literal text, but Regex.Split or Regex.Match need them passed through Regex.Escape.
        /// </summary>
        public const string VS_COMPACTMSG_SEPRATOR = "#";
        public const string VS_EQUAL = "=";
        public const string VS_PIPE = "|";
        public const string VS_RESPPIPE = "|";
        public const string VS_RESPTILD = "~";
        public const string VS_RESP_SEP = "^";
        public const string VS_SEP = "$";

        public enum IsValidOrder
        {
            /// <summary>
            /// Normal is 0 and Error is 1, so an IsValidOrder field that is never assigned reads as
            /// Normal.
            /// </summary>
            IsValidDerivativeOrder_RetValue_Normal, IsValidDerivativeOrder_RetValue_Error
        }

        public enum MarketFeedSegment
        {
            /// <summary>
            /// MF_MCXCOM is 0 and MF_BFXIDX is 1 by position. Only MF_MCXSX is set, to 16, so a
            /// member added after MF_BFXIDX would take 2.
            /// </summary>
            MF_MCXCOM, MF_BFXIDX, MF_MCXSX = 16
        }

        public enum MessageCode
        {
            /// <summary>
            /// Success is 0, the type's default, so a MessageCode that is never assigned reads as
            /// Success.
            /// </summary>
            Success, UnSuccess
        }

        public enum OrderRequestType
        {
            /// <summary>
            /// NEW and MODIFY have the same values as PlaceOrder and ModifyOrder, so a switch can't
            /// list both names of a pair as separate cases. Enum.ToString on 1 may print PlaceOrder
            /// or NEW, since .NET doesn't fix which name wins.
            /// </summary>
            PlaceOrder = 1, ModifyOrder = 2, CancelOrder = 3, NEW = 1, MODIFY = 2
        }

        // the instrument ids (CommonMethods.GetInstrumentId) of cash and spot orders
        public enum ProductType
        {
            /// <summary>
            /// EquityCash is 0, the default, so an unset ProductType reads as EquityCash. C# names
            /// are case-sensitive, so this type and IxtaRix.PRODUCTTYPE are separate types; in that
            /// one, MARGIN to BRACKET run 1 to 5.
            /// </summary>
            EquityCash = 0, Spot = 6, Forward = 7, FX = 10, EquityB = 30
        }

        public enum enumDefColProfileType
        {
            DefColProfileTypeTemplate
        }

        public enum RequestProduct
        {
            /// <summary>
            /// No member has an explicit value: None is 0, the default, and the rest count up in
            /// the order written, with ADMIN at 8 and Exercise at 18. Inserting a member changes
            /// every number after it.
            /// </summary>
            None, ODIN, LanteTorHT, LanteTorPlus, BackOfficeOR, BackOfficePL, BackOfficeUCC, BackOfficeWA,
            ADMIN, BX, CNT, COMMODITY, DIET, Dart, GenericAPISLK, MobCrossCurrency, TWS, Outright, Exercise
        }

        public enum AUTH_STATUS
        {
        }

        public enum AddendumNoticeProducts
        {
            WebTrader = 1
        }

        public enum AddendumNotice_ActionOnRejectType
        {
            Default = 0
        }
    }
}

namespace IxtaRix.Constant
{
    /// <summary>
    /// Adds nothing of its own: deriving from IxtaRix.Constants makes each const, static field and
    /// nested enum reachable as IxtaRix.Constant.Constants.X. A static field has one storage
    /// location in its declaring class, so assigning C_S_PRODUCTTYPE_MARGIN_TEXT through this name
    /// changes the value every alias reads.
    /// </summary>
    public class Constants : IxtaRix.Constants
    {
    }

    public enum MarginPlusOrderType
    {
        SimpleMarginPlus = 1
    }
}

namespace FT.Constant
{
    /// <summary>
    /// A member declared here with a base member's name would hide it only for code that writes
    /// FT.Constant.Constants. Code going through IxtaRix.Constants or the other aliases would still
    /// get the base value.
    /// </summary>
    public class Constants : IxtaRix.Constants
    {
    }
}

namespace LORVETRO.Constant
{
    public class Constants : IxtaRix.Constants
    {
    }
}
