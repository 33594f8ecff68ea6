/*
 * Holds nine string properties for one exchange and product row; NetAvab is stored rather than
 * derived from TotLim and MarginUtilized, and every figure stays as text.
 */
namespace IxtaRix
{
    public class MarginReport
    {
        public string Exch { get; set; }
        public string ProdType { get; set; }
        public string TotLim { get; set; }
        public string MarginUtilized { get; set; }
        public string ExpoMargin { get; set; }
        public string NetAvab { get; set; }
        public string BookedPL { get; set; }
        public string MTMPL { get; set; }
        public string Scrip { get; set; }

        public MarginReport()
        {

        }
    }
}
