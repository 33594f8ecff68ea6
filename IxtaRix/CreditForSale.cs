/*
 * Holds six string properties; the three quantity fields and CFSValue are stored independently, so
 * nothing here checks that they agree.
 */
namespace IxtaRix
{
    public class CreditForSale
    {
        public string ScripName { get; set; }
        public string ISIN { get; set; }
        public string DPCFSQty { get; set; }
        public string POOLCFSQty { get; set; }
        public string SARCFSQty { get; set; }
        public string CFSValue { get; set; }
        

        public CreditForSale()
        {

        }
    }
}
