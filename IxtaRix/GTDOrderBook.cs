/*
 * Holds thirty-eight string properties for one order entry, covering identifiers, quantities,
 * prices, flags, timing and instrument details. Nothing here computes or validates them, so the
 * type does not enforce any relation among TotalQuantity, QuantityOpen, QuantityExecuted and
 * PrevTradedQuantity.
 */
namespace IxtaRix
{
    public class GTDOrderBook
    {
        /// <summary>
        /// ModifyFlag, like CancelFlag below, is a string rather than a bool, so every reader and
        /// writer must agree on the text it holds.
        /// </summary>
        public string ModifyFlag { get; set; }
        public string GTDOrderId { get; set; }
        public string Exchange { get; set; }
        public string Symbol { get; set; }
        public string Series { get; set; }
        public string BuySell { get; set; }
        public string GTDDate { get; set; }
        public string Price { get; set; }
        /// <summary>
        /// GTDOrderStatus and Status are separate properties; setting one does not change the
        /// other.
        /// </summary>
        public string GTDOrderStatus { get; set; }
        public string Status { get; set; }
        public string TotalQuantity { get; set; }
        public string QuantityOpen { get; set; }
        public string QuantityExecuted { get; set; }
        public string GTDDay { get; set; }
        public string PrevTradedQuantity { get; set; }
        public string OrderType { get; set; }
        public string TriggerPrice { get; set; }
        public string CancelFlag { get; set; }
        public string ExchangeOrderNumber { get; set; }
        public string DiscQty { get; set; }
        public string GatewayOrderNumber { get; set; }
        public string OrderTime { get; set; }
        public string ClientOrderNumber { get; set; }
        public string ProdType { get; set; }
        public string ScripCode { get; set; }
        /// <summary>
        /// MarketLot, PriceTick and DecimalLoc are kept as text, so code that rounds prices or
        /// quantities with them must parse them first.
        /// </summary>
        public string MarketLot { get; set; }
        public string PriceTick { get; set; }
        public string DecimalLoc { get; set; }
        public string GTDOrdTime { get; set; }
        public string Instrument { get; set; }
        public string ExpDate { get; set; }
        public string StrPrice { get; set; }
        public string OptType { get; set; }
        public string TargetTriggerPrice { get; set; }
        public string TargetPrice { get; set; }
        public string InitiatedFrom { get; set; }
        public string ModifiedFrom { get; set; }
        public string Error { get; set; }

        public GTDOrderBook()
        {

        }
    }
}
