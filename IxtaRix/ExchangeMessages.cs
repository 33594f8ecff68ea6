/*
 * Holds two string properties, a time kept as text and a message.
 */
namespace IxtaRix
{
    public class ExchangeMessages
    {
        public string Time { get; set; }
        public string Msg { get; set; }

        public ExchangeMessages()
        {

        }
    }
}
