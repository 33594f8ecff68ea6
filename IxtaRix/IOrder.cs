/*
 * Declares the contract for an order record: read-write properties for side, type, quantity,
 * prices, validity, exchange identifiers and scrip details, plus a validation method returning a
 * string. Any implementer must supply a getter and setter for every property.
 */
using System;

namespace IxtaRix
{
    public interface IOrder
    {

        int OrderRequestType { get; set; }
        string OrderSide { get; set; }
        string OrderType { get; set; }
        int Quantity { get; set; }
        string ProtPercentage { get; set; }
        /// <summary>
        /// Price and TriggerPrice are strings, unlike the integer Quantity and DisclosedQty, so any
        /// numeric use needs parsing first.
        /// </summary>
        string Price { get; set; }
        string TriggerPrice { get; set; }
        string ProductType { get; set; }
        string Validity { get; set; }
        string Days { get; set; }
        Scrip ScripDetails { get; set; }
        int DisclosedQty { get; set; }
        string OrderTime { get; set; }
        string GatewayOrderId { get; set; }
        string ExchangeOrderId { get; set; }
        int ClientOrderId { get; set; }
        string AMOId { get; set; }
        string MarketStatus { get; set; }
        string NSESPOSMarketStatus { get; set; }
        string ParticipantID { get; set; }
        string DualLUT { get; set; }
        string SORID { get; set; }
        bool IsSOR { get; set; }
        /// <summary>
        /// Validation reports back as a string, not a bool; the interface itself fixes no value
        /// that means success.
        /// </summary>
        string IsValidOrder();
        string BasePrice { get; set; }
        string ExpiryValue { get; set; }
        string StrikeValue { get; set; }
        string MPMFFlag { get; set; }
        string SPOSFlag { get; set; }
        /// <summary>
        /// These two percentages are Double, unlike the integer DisclosedQty.
        /// </summary>
        Double MCXSXEQDisclosedQtyPerc { get; set; }
        Double MCXSXFAODisclosedQtyPerc { get; set; }
        string MPPROTPERC { get; set; }
        string COL { get; set; }
        bool IsForBulkOrder { get; set; }

    }
}
