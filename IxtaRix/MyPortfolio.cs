/*
 * Holds twenty-two string properties for one holding row, combining price, change, quantity, cost
 * and gain figures with instrument identifiers.
 */
namespace IxtaRix
{
    public class MyPortfolio
    {
        public string CompanyName { get; set; }
        public string Exchange { get; set; }
        public string LTP { get; set; }
        public string PerChange { get; set; }
        public string ActualChange { get; set; }
        public string Qty { get; set; }
        public string AvgPrice { get; set; }
        /// <summary>
        /// Value, gain and percentage fields are stored, not computed, so updating Qty, AvgPrice or
        /// LTP alone leaves them out of step.
        /// </summary>
        public string CurrentMktValueInvestmentCost { get; set; }
        public string InvestmentCost { get; set; }
        public string UnrealizedGainLoss { get; set; }
        public string PercentUnrealized { get; set; }
        public string DaysGainLoss { get; set; }
        public string LTPChange { get; set; }
        public string Instr { get; set; }
        public string Symbol { get; set; }
        public string MarketSegment { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// PrefMktSegId and PrefToken are separate from MarketSegment and Token; NetPosition
        /// declares the same pair.
        /// </summary>
        public string PrefMktSegId { get; set; }
        public string PrefToken { get; set; }
        public string HoldingsQty { get; set; }
        public string TodaysQty { get; set; }
        public string TodaysAvgPrice { get; set; }

        public MyPortfolio()
        {

        }
    }
}
