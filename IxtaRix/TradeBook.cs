/*
 * Property bag for one trade row, with every field held as a string. It shares names such as Exch,
 * Sym, ExOrderNo and GatewayOrdNo with OrderBook, but adds fields of its own such as TradeNo,
 * TradeValue and the spread set. It has no logic.
 */
namespace IxtaRix
{
    public class TradeBook
    {
        #region "Property Accessors"

        public string Exch { get; set; }
        public string TradeNo { get; set; }
        public string Inst { get; set; }
        public string Sym { get; set; }
        public string Series { get; set; }
        public string ExpDate { get; set; }
        public string StrPrc { get; set; }
        public string OptType { get; set; }
        public string Time { get; set; }
        public string ExOrderNo { get; set; }
        public string GatewayOrdNo { get; set; }
        public string BuySell { get; set; }
        public string Qty { get; set; }
        public string Prc { get; set; }
        public string InitiatedFrm { get; set; }
        public string ModifiedFrm { get; set; }
        public string Misc { get; set; }
        public string SORID { get; set; }
        public string ClientOrdNo { get; set; }
        public string OdrFrom { get; set; }
        public string ScripCode { get; set; }
        /// <summary>
        /// TradeValue is stored, not computed, so nothing ties it to Qty and Prc.
        /// </summary>
        public string TradeValue { get; set; }
        /// <summary>
        /// SpreadSym, Spread and SpreadPrc are independent strings; setting one does not fill the
        /// others, and nothing links them to MappingId.
        /// </summary>
        public string SpreadSym { get; set; }
        public string MappingId { get; set; }
        public string OrderType { get; set; }
        public string Spread { get; set; }
        public string SpreadPrc { get; set; }
        public string ProdType { get; set; }
        public string RecoId { get; set; }
        public string OrderId { get; set; }
        public string Publisher { get; set; }

        #endregion
    }
}
