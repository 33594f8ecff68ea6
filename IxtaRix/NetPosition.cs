/*
 * Holds thirty-nine string properties for one position row: instrument identity, buy, sell and net
 * quantities and values with their averages, pricing factors and limits. Every value is text and
 * none is computed here, so the net, average and value fields do not follow changes to BuyQty,
 * SellQty or their values.
 */
namespace IxtaRix
{
    public class NetPosition
    {
        public string Exch { get; set; }
        public string SquareOff { get; set; }
        public string Inst { get; set; }
        public string Sym { get; set; }
        public string Series { get; set; }
        public string ExpDate { get; set; }
        public string StrPrc { get; set; }
        public string OptType { get; set; }
        /// <summary>
        /// MTM, like RefRate and BrokerageValue below, is a stored string rather than a figure
        /// recomputed from LTP and the quantities.
        /// </summary>
        public string MTM { get; set; }
        public string NetQty { get; set; }
        public string AvgNetPrc { get; set; }
        public string NetValue { get; set; }
        public string BuyQty { get; set; }
        public string BuyValue { get; set; }
        public string AvgBuyPrc { get; set; }
        public string SellQty { get; set; }
        public string SellValue { get; set; }
        public string AvgSellPrc { get; set; }
        public string LTP { get; set; }
        public string ProdType { get; set; }
        public string Token { get; set; }
        public string SegmentId { get; set; }
        public string RegularLot { get; set; }
        /// <summary>
        /// PriceNum with PriceDen, and GenNum with GenDen, are stored as separate strings; code
        /// that forms a ratio from a pair must parse both and handle an empty or zero denominator
        /// itself.
        /// </summary>
        public string PriceNum { get; set; }
        public string PriceDen { get; set; }
        public string GenNum { get; set; }
        public string GenDen { get; set; }
        public string DecLocator { get; set; }
        public string PrcTick { get; set; }
        public string AllowedNetQty { get; set; }
        public string PrefMktSegId { get; set; }
        public string PrefToken { get; set; }
        public string RefRate { get; set; }
        public string CFAvgPrice { get; set; }
        public string CFBuyValue { get; set; }
        public string CFSellValue { get; set; }
        public string UnsettledQty { get; set; }
        public string BrokerageValue { get; set; }
        public string MaxSingleTransactionQty { get; set; }

        public NetPosition()
        {
        }
    }
}
