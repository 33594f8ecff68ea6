/*
 * Holds four string properties, a transaction time, two order identifiers and message text, none
 * of them parsed.
 */
namespace IxtaRix
{
    public class OrderMessages
    {
        public string TrnDateTime { get; set; }
        public string CliOrdNo { get; set; }
        public string MsgDetails { get; set; }
        public string OrderId { get; set; }

        public OrderMessages()
        {

        }
    }
}
