/*
 * Reads and saves a user's preferences in the WEBADMIN database by user code and preference key.
 * UserPreferences reads the INFOPAGE key, or takes it from a login set that already holds it, and
 * the ONLINEMSGMODE key, and saves INFOPAGE as "1" or "0". InteropConfiguration returns the rows
 * for a template id. Reads go through Read, which returns the first table of the procedure's
 * answer.
 */
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;

namespace IxtaRix
{
    /// <summary>
    /// A user's screen preferences on WEBADMIN: whether the info page opens by default, and the
    /// mode of the online messages.
    /// </summary>
    public class UserPreferences
    {
        public string UserCode { get; set; }
        public bool IsInfoPagePrefExists { get; private set; }
        public bool isInfoPageDefault { get; private set; }
        public string OnlineMsgMode { get; private set; }

        // the preference from the login details (table sInfoPageDefault) or stp_GetUserPreference
        public void GetInfoPagePreference(User objUser, DataSet dsLoginDetails)
        {
            // A table named InfoPagePreference in the given set saves a database call. With a null
            // set or no such table, the procedure is called.
            DataTable dtPreference = dsLoginDetails != null && dsLoginDetails.Tables.Contains("InfoPagePreference")
                ? dsLoginDetails.Tables["InfoPagePreference"] : Read("stp_GetUserPreference", objUser.UserCode, "INFOPAGE");
            IsInfoPagePrefExists = dtPreference.Rows.Count > 0;
            // With no row both flags are false, and only a value of exactly "1" makes the info
            // page the default.
            isInfoPageDefault = IsInfoPagePrefExists && Convert.ToString(dtPreference.Rows[0]["sValue"]) == "1";
        }

        public bool SaveInfoPagePreference(User objUser, bool bDefault)
        {
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // Reports success only when the procedure reports at least one affected row.
            return oDB.ExecuteNonQuery("stp_SaveUserPreference", objUser.UserCode, "INFOPAGE", bDefault ? "1" : "0") > 0;
        }

        public void GetOnlineMsgModePreference()
        {
            // Uses this object's UserCode, which must be set first, while the info page methods
            // take the code from the User they are given.
            DataTable dtPreference = Read("stp_GetUserPreference", UserCode, "ONLINEMSGMODE");
            // With no row the mode is an empty string rather than null.
            OnlineMsgMode = dtPreference.Rows.Count > 0 ? Convert.ToString(dtPreference.Rows[0]["sValue"]) : string.Empty;
        }

        private static DataTable Read(string strProcedure, string strUserCode, string strPreference)
        {
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            return oDB.ExecuteDataSet(strProcedure, strUserCode, strPreference).Tables[0];
        }
    }

    /// <summary>
    /// The interop (circuit) details of a single-interface template (stp_GetInteropDetails on WEBADMIN).
    /// </summary>
    public static class InteropConfiguration
    {
        public static DataTable getInteropDetails(string strSITemplateId)
        {
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            return oDB.ExecuteDataSet("stp_GetInteropDetails", strSITemplateId).Tables[0];
        }
    }
}
