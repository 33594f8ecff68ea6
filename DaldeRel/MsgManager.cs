/*
 * Maps message codes to text from the WEBADMIN catalogue. The first call loads the whole catalogue
 * into a static dictionary, and later calls are answered from memory.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;

namespace DaldeRel
{
    /// <summary>
    /// The platform's message catalogue (stp_GetMsgMaster on WEBADMIN), loaded on first use.
    /// </summary>
    public static class MsgManager
    {
        private static Dictionary<string, string> dMessages;

        public static string GetMsgCodeValue(string strMsgCode)
        {
            try
            {
                // The dictionary is built in a local and published only once complete, so a failed
                // load leaves it null and the next call retries. Concurrent first calls may each
                // load, and the last assignment stays.
                if (dMessages == null)
                {
                    Dictionary<string, string> dLoaded = new Dictionary<string, string>();
                    Database database = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    foreach (DataRow row in database.ExecuteDataSet("stp_GetMsgMaster").Tables[0].Rows)
                        dLoaded[row["sMsgCode"].ToString()] = row["sMessage"].ToString();
                    dMessages = dLoaded;
                }
                string strMessage;
                // An unknown code gives an empty string, as does any failure, so callers never
                // receive null.
                return dMessages.TryGetValue(strMsgCode, out strMessage) ? strMessage : string.Empty;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("MsgManager.cs", "GetMsgCodeValue", ex.Message);
                return string.Empty;
            }
        }
    }
}
