/*
 * Holds three string properties; in expressions inside this class DateTime means the property, so
 * the System type must be written System.DateTime.
 */
using System;

namespace IxtaRix
{
    public class BrokerMessage
    {
        public string DateTime { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }

        public BrokerMessage()
        {

        }
    }
}
