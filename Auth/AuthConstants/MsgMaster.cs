/*
 * Caches the message catalogue in a static dictionary loaded from the database and serves messages
 * by code, returning an empty string instead of throwing. LoadMsgMaster connects with
 * ConfigManager.WEBADMIN_CONN_STRING, so it must run after ConfigManager has read its connection
 * strings.
 */
namespace AuthConstants
{
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System;
    using System.Collections.Generic;
    using System.Data;

    public static class MsgMaster
    {
        private static Dictionary<string, string> dMsgMaster;

        public static void LoadMsgMaster()
        {
            try
            {
                Database database = DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING, true);
                DataSet set = database.ExecuteDataSet("stp_GetMsgMasterAuth", new object[0]);
                // The dictionary is replaced only once the query has returned; a duplicate
                // sMsgCode makes Add throw, which is logged and leaves only the rows read before
                // it.
                dMsgMaster = new Dictionary<string, string>();
                foreach (DataRow row in set.Tables[0].Rows)
                {
                    dMsgMaster.Add(row["sMsgCode"].ToString(), row["sMessage"].ToString());
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("MsgManager", "LoadMsgMaster", exception.Message);
            }
        }

        public static string GetMsgCodeValue(string msgCode)
        {
            string str = string.Empty;
            try
            {
                if (dMsgMaster != null)
                {
                    // An unknown code throws KeyNotFoundException, which is logged, so the caller
                    // gets an empty string.
                    str = dMsgMaster[msgCode];
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("MsgManager", "GetMsgCodeValue", exception.Message);
            }
            return str;
        }
    }
}
