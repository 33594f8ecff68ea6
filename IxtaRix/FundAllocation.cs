/*
 * Holds six string properties for one move of an amount between two products; Amount and the
 * date-time stay as unparsed text.
 */
namespace IxtaRix
{
    public class FundAllocation
    {
        public string TransactionType { get; set; }
        public string MovedFromProduct { get; set; }
        public string MovedToProduct { get; set; }
        public string Amount { get; set; }
        public string TransactionRefNo { get; set; }
        public string TransactionDateTime { get; set; }

        public FundAllocation()
        {

        }
    }
}
