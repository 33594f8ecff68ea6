/*
 * Holds twenty-one string properties for one alert, with no parsing or checks, so fields that
 * carry numbers, times or flags stay as text and must be converted wherever they are used.
 */
namespace IxtaRix
{
    /// <summary>
    /// Every property name here also appears on AlertsForSpecScrip, which adds five more, but the
    /// two types share no base, so adding or renaming a property here leaves the other type
    /// unchanged.
    /// </summary>
    public class AlertData
    {
        public string Operator { get; set; }
        public string Decimals { get; set; }
        public string Param1 { get; set; }
        public string Symbol { get; set; }
        public string PredefinedId { get; set; }
        public string SetTime { get; set; }
        public string AlertCondition { get; set; }
        public string MessageBox { get; set; }
        public string IntGTC { get; set; }
        public string InstNm { get; set; }
        public string Val1 { get; set; }
        public string GTC { get; set; }
        public string Triggered { get; set; }
        public string Param2 { get; set; }
        public string MarketSegmentId { get; set; }
        public string QueryStampId { get; set; }
        public string AlertNumber { get; set; }
        public string ScripDesc { get; set; }
        public string Token { get; set; }
        public string Remarks { get; set; }
        public string Series { get; set; }
        

        public AlertData()
        {

        }
    }
}
