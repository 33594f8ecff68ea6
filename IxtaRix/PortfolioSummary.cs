/*
 * Holds nine string properties for one holding; PercHolding, gain and value stay as text, and
 * nothing here keeps PercHolding consistent across entries.
 */
namespace IxtaRix
{
    public class PortfolioSummary
    {
        public string ISIN { get; set; }
        public string Symbol { get; set; }
        public string InvestmentCost { get; set; }
        public string Sector { get; set; }
        public string PercHolding { get; set; }
        public string DailyGainLoss { get; set; }
        public string CurrentMarketValue { get; set; }
        public string News { get; set; }
        public string Research { get; set; }

        public PortfolioSummary()
        {

        }
    }
}
