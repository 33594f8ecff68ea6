/*
 * Holds thirteen string properties for one trade row, including trade, exchange and order numbers,
 * BS, quantity and price, none of them parsed.
 */
using System;

namespace IxtaRix
{
    public class TradeHistory
    {
        /// <summary>
        /// In expressions inside this class, DateTime resolves to this string property, so the
        /// System type must be written as System.DateTime here.
        /// </summary>
        public string DateTime { get; set; }
        public string TrNo { get; set; }
        public string ScripDescription { get; set; }
        public string ExOrdNo { get; set; }
        public string OrdNo { get; set; }
        public string BS { get; set; }
        public string Qty { get; set; }
        public string Price { get; set; }
        public string ProductType { get; set; }
        public string Misc { get; set; }
        public string SORID { get; set; }
        public string OrderFrom { get; set; }
        public string MappingId { get; set; }
        

        public TradeHistory()
        {

        }
    }
}
