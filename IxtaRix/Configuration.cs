// Tags of the scrip and feed fields that the market watch reads and writes.
namespace LORVETRO.Configuration
{
    public enum eScripInfo
    {
        MarketSegmentId = 1,
        Token = 7,
        BestBuyQuantity1 = 11,
        BestBuyPrice1 = 12,
        BestSellPrice1 = 13,
        BestSellQuantity1 = 14,
        LastTradedPrice = 8,
        TotalQuantityTraded = 9,
        Open = 75,
        High = 76,
        Low = 77,
        Close = 78,
        NetChange = 79,
        Symbol = 31,
        Series = 32,
        ExpiryDate = 33,
        StrikePrice = 34,
        OptionType = 35,
        SecurityDesc = 36,
        InstrumentName = 43,
        MarketLotSize = 47,
        TickSize = 48,
        DPR = 80,
        DecimalLocator = 399
    }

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
        public const string FNOINSTRUMENT_OPTFUT = "OPTFUT";
    }
}
