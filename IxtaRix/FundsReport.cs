/*
 * Holds eight string properties per funds entry; amount, status and both dates are plain text, so
 * sorting them as strings does not give numeric or chronological order.
 */
namespace IxtaRix
{
    public class FundsReport
    {
        public string Product { get; set; }
        public string Amount { get; set; }
        public string TransRefNo { get; set; }
        public string Bank { get; set; }
        public string TransType { get; set; }
        public string Status { get; set; }
        public string TransDateTime { get; set; }
        public string HoldExpDate { get; set; }

        public FundsReport()
        {

        }
    }
}
