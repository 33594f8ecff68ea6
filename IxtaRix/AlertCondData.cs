/*
 * Holds six string properties for one alert condition and does nothing else; the empty constructor
 * leaves each one null until it is assigned.
 */
namespace IxtaRix
{
    public class AlertCondData
    {
        public string PredefinedId { get; set; }
        public string Operator { get; set; }
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public string Condition { get; set; }
        public string QueryStampId { get; set; }
        

        public AlertCondData()
        {

        }
    }
}
