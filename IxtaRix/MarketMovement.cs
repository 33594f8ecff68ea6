/*
 * Holds eight string properties for one time point: Time, four price points, ATP and two traded
 * totals, all stored as text; the empty constructor leaves each one null.
 */
namespace IxtaRix
{
    public class MarketMovement
    {
        public string Time { get; set; }
        public string Open { get; set; }
        public string High { get; set; }
        public string Low { get; set; }
        public string Close { get; set; }
        public string ATP { get; set; }
        public string TotalTradedQty { get; set; }
        public string TotalTradedValue { get; set; }

        public MarketMovement()
        {
        }
    }
}
