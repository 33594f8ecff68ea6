/*
 * Holds nine string properties for one scrip; NetAvailable and CurrentValue are stored values, not
 * computed from the holding, buying and selling fields, so nothing here keeps them consistent.
 */
namespace IxtaRix
{
    public class ConcolidatedNetPosition
    {
        public string ISIN { get; set; }
        public string ScripName { get; set; }
        public string LTP { get; set; }
        public string FreeSettledHolding { get; set; }
        public string ObligationHolding { get; set; }
        public string TodaysBuying { get; set; }
        public string TodaysSelling { get; set; }
        public string NetAvailable { get; set; }
        public string CurrentValue { get; set; }

        public ConcolidatedNetPosition()
        {

        }
    }
}
