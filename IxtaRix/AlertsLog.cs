/*
 * Holds five string properties, including two times kept as unparsed text; nothing here converts
 * or checks them.
 */
namespace IxtaRix
{
    public class AlertsLog
    {
        public string ScripDesc { get; set; }
        public string AlertCondition { get; set; }
        public string TriggeredTime { get; set; }
        public string SetTime { get; set; }
        public string Remarks { get; set; }
        

        public AlertsLog()
        {

        }
    }
}
