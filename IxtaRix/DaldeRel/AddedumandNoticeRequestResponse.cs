/*
 * Request and response shapes for a password change. Clone makes a shallow copy of the request;
 * all its members are strings or an int, so the copy can be changed without affecting the
 * original.
 */
using System;

namespace DaldeRel
{
    public class ChangePwdRequest : ICloneable
    {
        public string msgcode { get; set; }
        public string user_id { get; set; }
        public string password { get; set; }
        public string new_password { get; set; }
        public string group_id { get; set; }
        public string client_ip_address { get; set; }
        public int product_code { get; set; }
        public string trace_no { get; set; }
        public string tenant_id { get; set; }
        public string mgr_instn_id { get; set; }
        public string session_id { get; set; }
        public string source { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
    /// <summary>
    /// Reply to a password change, holding a success flag, a login status value and a message.
    /// </summary>
    public class ChangePwdResponse
    {
        public bool status { get; set; }
        public string LognStat { get; set; }
        public string message { get; set; }
    }
}
