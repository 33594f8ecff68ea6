/*
 * Holds four string properties; in expressions inside this class DateTime means the property, so
 * the System type needs System.DateTime.
 */
using System;

namespace IxtaRix
{
    public class MyConnectionInfo
    {
        public string UserId { get; set; }
        public string DateTime { get; set; }
        public string Status { get; set; }
        public string IPAddress { get; set; }

        public MyConnectionInfo()
        {

        }
    }
}
