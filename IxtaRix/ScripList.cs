/*
 * Holds seven string properties that identify one instrument; any property not assigned stays
 * null, because the empty constructor sets nothing.
 */
namespace IxtaRix
{
    public class ScripList
    {
        public string Exchange { get; set; }
        public string Instrument { get; set; }
        public string Symbol { get; set; }
        public string Series { get; set; }
        public string ExpiryDate { get; set; }
        public string StrikePrice { get; set; }
        public string OptionType { get; set; }

        public ScripList()
        {

        }
    }
}
