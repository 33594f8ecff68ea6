// Tags of the scrip and feed fields that the market watch reads and writes.
namespace LORVETRO.Configuration
{
    /// <summary>
    /// Enum.GetValues returns members by numeric value, not in the order written here:
    /// BestSellQuantity1 (5) comes before BestSellPrice1 (6), and Token (7) comes after both. Most
    /// numbers equal the TAG_ constants in Constants; for example, Token 7 is TAG_SCRIP_CODE and
    /// LastTradedPrice 8 is TAG_LTP.
    /// </summary>
    public enum eScripInfo
    {
        MarketSegmentId = 1,
        Token = 7,
        BestBuyQuantity1 = 2,
        BestBuyPrice1 = 3,
        BestSellPrice1 = 6,
        BestSellQuantity1 = 5,
        LastTradedPrice = 8,
        TotalQuantityTraded = 79,
        Open = 75,
        High = 77,
        Low = 78,
        Close = 76,
        NetChange = 54,
        Symbol = 31,
        Series = 32,
        ExpiryDate = 33,
        StrikePrice = 34,
        OptionType = 35,
        SecurityDesc = 1001,
        InstrumentName = 43,
        MarketLotSize = 47,
        TickSize = 48,
        DPR = 380,
        DecimalLocator = 399
    }

    /// <summary>
    /// Only ProtocolVersion is set, and the rest count up from it, MsgType 2 through
    /// IsFrom_TBT34556 7, so inserting a member renumbers every one after it.
    /// </summary>
    public enum sLLFCInputParams
    {
        ProtocolVersion = 1,
        MsgType,
        PacketLength,
        Time,
        BodyLength,
        Token,
        IsFrom_TBT34556
    }

    public enum eOdinExchangeSegment
    {
        NSECM = 1,
        NSEFO = 2,
        BSECM = 3,
        BSEFO = 4
    }
}

namespace FT.Tables
{
    // price scaling of futures orders
    public static class ConstantConfigurables
    {
        public const int PriceDecimalMutiplier2 = 2;
        public const int PriceDecimalMutiplier4 = 4;
        public const int ValueOf100 = 100;
        public const int ValueOf10 = 10;
        public const string CURINSTRUMENT_OPTCUR = "OPTCUR";
        /// <summary>
        /// These hold the same texts as Constants.OPTCUR and Constants.OPTFUT but are separate
        /// constants, so changing one leaves the other as it was.
        /// </summary>
        public const string FNOINSTRUMENT_OPTFUT = "OPTFUT";
    }
}
