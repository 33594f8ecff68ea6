/*
 * Plain property bag for one order-book row, with every field held as a string, including
 * quantities, prices, flags and times. It has no constructor logic, parsing or validation. Any
 * numeric or date handling, and any check that fields agree with each other, is left to the code
 * that fills or reads it.
 */
namespace IxtaRix
{
    public class OrderBook
    {
        #region "Property Accessors"

        /// <summary>
        /// The cancel, modify, exit and position-conversion flags are free text; nothing here
        /// limits them to particular values.
        /// </summary>
        public string CancelFlag { get; set; }
        public string ModifyFlag { get; set; }
        public string exitOptFlag { get; set; }
        public string posConvFlag { get; set; }
        public string ExOrderNo { get; set; }
        public string Exch { get; set; }
        public string BuySell { get; set; }
        /// <summary>
        /// PendQty and Qty are independent strings, so nothing keeps the pending quantity at or
        /// below the total quantity.
        /// </summary>
        public string PendQty { get; set; }
        public string Qty { get; set; }
        public string Sym { get; set; }
        public string ExpDate { get; set; }
        public string StrPrc { get; set; }
        public string OptType { get; set; }
        public string Prc { get; set; }
        public string AMOID { get; set; }
        public string ProdType { get; set; }
        public string OrdStat { get; set; }
        public string Series { get; set; }
        public string Inst { get; set; }
        public string OrderType { get; set; }
        public string TrigPrc { get; set; }
        public string Days { get; set; }
        public string Time { get; set; }
        public string GatewayOrdNo { get; set; }
        public string Validity { get; set; }
        public string Error { get; set; }
        public string ScripCode { get; set; }
        public string OrderDate { get; set; }
        public string SecurityDesc { get; set; }
        public string DiscQty { get; set; }
        public string InitiatedFrm { get; set; }
        public string ModifiedFrm { get; set; }
        public string Misc { get; set; }
        public string SORID { get; set; }
        /// <summary>
        /// ClientOdrNo and ClientOrdNo, further down, are two separate properties. Writing one
        /// leaves the other unchanged, so the code that fills and reads this object must agree on
        /// which one it uses.
        /// </summary>
        public string ClientOdrNo { get; set; }
        public string OdrFrom { get; set; }
        public string GTTTime { get; set; }
        public string Fill { get; set; }
        public string Private { get; set; }
        public string PrivateVal { get; set; }
        public string MktLot { get; set; }
        /// <summary>
        /// DecimalLoc, PrcTick and MktLot are kept as text beside the price fields, so any scaling
        /// of Prc, TrigPrc or StrPrc by them has to be done by the caller.
        /// </summary>
        public string DecimalLoc { get; set; }
        public string PrcTick { get; set; }
        public string OrderTime { get; set; }
        public string COL { get; set; }
        public string SLJumpPrc { get; set; }
        public string LTPJumpPrc { get; set; }
        public string ProfitOrdPrc { get; set; }
        public string SLOrdPrc { get; set; }
        public string SLTrigPrc { get; set; }
        public string SPOSFLAG { get; set; }
        public string LegIndicator { get; set; }
        public string PosIndicator { get; set; }
        /// <summary>
        /// The bracket-order fields have no link to each other; setting BracketOrdId does not fill
        /// or clear the status, the modify bit or the stop-loss order type.
        /// </summary>
        public string BracketOrdId { get; set; }
        public string BracketOrdModifyBit { get; set; }
        public string BracketOrdSLOrdType { get; set; }
        public string MktProt { get; set; }
        public string OFSMargin { get; set; }
        public string ClientOrdNo { get; set; }
        public string ParticipantID { get; set; }
        public string ServerEntryTime { get; set; }
        public string BracketOrderStatus { get; set; }
        public string LastTradedQty { get; set; }
        public string RecoId { get; set; }
        public string OrderId { get; set; }
        public string ISGTD { get; set; }
        public string GTDOrdStatus { get; set; }
        public string Publisher { get; set; }
        public string BOPriceIndicator { get; set; }
        public string SLOrderPriceDiffOrPerCent { get; set; }
        public string SLTriggerPriceDiffOrPerCent { get; set; }
        public string ProfitPriceDiffOrPerCent { get; set; }
        public string BOPosConvQty { get; set; }

        #endregion
    }
}
