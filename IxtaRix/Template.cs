/*
 * Loads, saves and deletes a user's column template for a grid column profile. It works with three
 * stores: a web-admin database, a second connection string the caller supplies, and a REST cache
 * service that is used only when a config flag is "ON". The instance loaders fill private fields
 * that the properties expose, and callers then adjust the properties and call a save method to
 * write them back. Column definitions for each profile sit in HttpRuntime.Cache under one
 * dictionary key for eight hours; on a miss they are fetched from the cache service, or from the
 * database, which pushes them back on a not-found reply. User column preferences follow the same
 * cache-then-database path and are reshaped into the two-table layout the stored procedures
 * return, so both instance loaders can read either source.
 */
using DaldeRel;
using LORVETRO.UserBL.Redis;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Messaging;
using System.Threading.Tasks;
using System.Web;

namespace IxtaRix
{
    /// <summary>
    /// Holds one user's template for one column profile: the profile id, template name,
    /// pipe-delimited assigned column ids and names, sort and freeze column ids, assigned profiles,
    /// a default flag, and the full list of columns that the profile offers.
    /// </summary>
    [Serializable]
    public class Template
    {
        /// <summary>
        /// Read once when the type is initialised and passed to every ErrorLog call that takes a
        /// stack-trace flag, so later changes to the setting are not seen by this class.
        /// </summary>
        static bool bIncludeStackTrace = GenericConfigManager.EXCEPTION_STACKTRACE_STATUS;

        /// <summary>
        /// Used only by the fallback writes in SaveTemplateDetails and SaveReportDetails, which go
        /// to the caller-supplied connection after the web-admin write fails.
        /// </summary>
        Database dbTemplate;
        /// <summary>
        /// Recreated from the web-admin connection string by each instance loader and save method,
        /// so it holds whichever database the last of those calls opened.
        /// </summary>
        Database dbWATemplate;
        String strUserCode = String.Empty;
        String strTemplateName = String.Empty;
        int iColumnProfileId;
        Boolean bIsDefault;
        String strSortColumnId = String.Empty;
        String strColumnFreezeId = String.Empty;
        /// <summary>
        /// Columns the profile offers after the loader's filters are applied; it stays null until a
        /// loader reaches the point where it is assigned.
        /// </summary>
        DataTable dtColumnsList;
        /// <summary>
        /// Pipe-delimited column ids such as "18|1|11", in display order; the database and Redis
        /// loaders reset it to "" before fetching, so a failed load leaves it empty rather than
        /// stale.
        /// </summary>
        String strConcatAssignedColumns = String.Empty;
        String strConcatAssignedProfiles = String.Empty;
        /// <summary>
        /// Column names in the same order as the ids in strConcatAssignedColumns, also
        /// pipe-delimited; it is filled only by the loaders and has no public setter.
        /// </summary>
        String strConcatAssignedColumnNames = String.Empty;

        #region Constructors
        /// <summary>
        /// Performs no database access; callers set the properties and then call
        /// SaveTemplateDetails or SaveReportDetails.
        /// </summary>
        public Template()
        {

        }
        /// <summary>
        /// Loads the user's template for the profile, passing empty template and profile names to
        /// the stored procedure; the two flags choose the procedure variant and are forwarded
        /// unchanged.
        /// </summary>
        public Template(String strOCConnection, String sUserCode, Int32 iColumnProfileId, bool bCalledFromSL = false, bool bCalledFromFinalytics = false)
        {
            GetReportTemplateDetails(strOCConnection, iColumnProfileId, sUserCode, string.Empty, string.Empty, bCalledFromSL, bCalledFromFinalytics);
        }
        /// <summary>
        /// Loads by template name with an empty profile name, always through the non-SL procedure.
        /// </summary>
        public Template(String strOCConnection, String sUserCode, Int32 iColumnProfileId, String sTemplateName)
        {
            GetReportTemplateDetails(strOCConnection, iColumnProfileId, sUserCode, sTemplateName, string.Empty);
        }
        /// <summary>
        /// The profile id string is converted with Convert.ToInt16 before the loader runs, so a
        /// non-numeric value or one outside -32768..32767 throws from the constructor instead of
        /// being logged by the loader.
        /// </summary>
        public Template(String strOCConnection, String sUserCode, String sColumnProfileId, String sProfileName)
        {
            GetReportTemplateDetails(strOCConnection, Convert.ToInt16(sColumnProfileId), sUserCode, string.Empty, sProfileName);
        }
        /// <summary>
        /// Loads by both template name and profile name, forwarding the SL and Finalytics flags.
        /// </summary>
        public Template(String strOCConnection, String sUserCode, Int32 iColumnProfileId, String sProfileName, String strTempName, bool bCalledFromSL = false, bool bCalledFromFinalytics = false)
        {
            GetReportTemplateDetails(strOCConnection, iColumnProfileId, sUserCode, strTempName, sProfileName, bCalledFromSL, bCalledFromFinalytics);
        }
        /// <summary>
        /// Builds the template only from the in-memory column cache and the built-in id lists, with
        /// no per-user lookup.
        /// </summary>
        public Template(Int32 iColumnProfileId, bool bCalledFromFinalytics = false)
        {
            GetReportTemplateDetails(iColumnProfileId, bCalledFromFinalytics);
        }

        #endregion

        #region Public Properties
        public string UserCode
        {
            get { return strUserCode; }
            set { strUserCode = value; }
        }
        public Int32 ColumnProfileID
        {
            get { return iColumnProfileId; }
            set { iColumnProfileId = value; }
        }
        public String TemplateName
        {
            get { return strTemplateName; }
            set { strTemplateName = value; }
        }
        public Boolean IsDefault
        {
            get { return bIsDefault; }
            set { bIsDefault = value; }
        }
        /// <summary>
        /// Read-only view of dtColumnsList; it is the same table instance, so changes a caller
        /// makes to it are seen by this object.
        /// </summary>
        public DataTable CompleteColumnList
        {
            get { return dtColumnsList; }
        }
        public String AssignedColumns
        {
            get { return strConcatAssignedColumns; }
            set { strConcatAssignedColumns = value; }
        }
        /// <summary>
        /// Read-only because the names are derived from the ids by the loaders; setting
        /// AssignedColumns does not update this value.
        /// </summary>
        public String AssignedColumnNames
        {
            get { return strConcatAssignedColumnNames; }
        }
        public String SortColumnId
        {
            get { return strSortColumnId; }
            set { strSortColumnId = value; }
        }
        public String ColumnFreezeId
        {
            get { return strColumnFreezeId; }
            set { strColumnFreezeId = value; }
        }
        public String AssignedProfiles
        {
            get { return strConcatAssignedProfiles; }
            set { strConcatAssignedProfiles = value; }
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Runs stp_GetTemplateColumns against the given connection and returns its DataSet, or
        /// null after logging when creating the database or executing the procedure throws.
        /// </summary>
        public static DataSet GetTemplateColumnList(String strOCConnection)
        {
            DataSet dsTempTable = null;

            try
            {
                Database db = DatabaseFactory.CreateDatabase(strOCConnection, true);
                dsTempTable = db.ExecuteDataSet("stp_GetTemplateColumns");
            }
            catch (Exception ex)
            {
                dsTempTable = null;
                ErrorLog.WriteLog("Template.cs", "GetTemplateColumnList()", bIncludeStackTrace, ex);
            }

            return dsTempTable;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Fills the instance from the web-admin procedures; the outer and inner catches both log,
        /// so any failure leaves the fields partly set and does not throw to the constructor.
        /// </summary>
        private void GetReportTemplateDetails(String strOCConnection_, Int32 iColumnProfileId_, String strUserCode_, string strTemplateName_, string strProfileName_, bool bCalledFromSL = false, bool bCalledFromFinalytics = false)
        {
            /*
             * if nColumnProfileId = 1 then Column List shown here will be assigned to stock trading column profile i.e. orderbook columns
             * for any other profile id, column profile table needs to be updated beforehand
            */
            try
            {
                // These two fields are set before any database work, so they hold the requested
                // values even when the fetch below fails.
                strUserCode = strUserCode_;
                iColumnProfileId = iColumnProfileId_;
                DataSet dsTemplateDetails = null;
                strConcatAssignedColumns = "";
                try
                {
                    // The SL flag chooses the procedure, and only the SL variant receives the
                    // Finalytics flag as a fifth argument.
                    dbWATemplate = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    if (!bCalledFromSL)
                        dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetReportTemplateDetails", iColumnProfileId_, strUserCode_, strTemplateName_, strProfileName_);
                    else
                        dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetReportTemplateDetailsForSL", iColumnProfileId_, strUserCode_, strTemplateName_, strProfileName_, bCalledFromFinalytics);

                    // Reads the first row of the second result table; if the result has fewer than
                    // two tables or that table has no rows, this throws, the inner catch logs it,
                    // and the rest of the load is skipped.
                    DataRow dr = dsTemplateDetails.Tables[1].Rows[0];
                    strConcatAssignedColumnNames = Convert.ToString(dr["sAssignedColumnsNames"]).Trim();
                    // Runs only for profile 1 when the assigned-names string is empty after
                    // trimming; any other profile with an empty assignment continues with what was
                    // returned.
                    if (strConcatAssignedColumnNames.Length == 0 && iColumnProfileId_ == 1)
                    {
                        // WA Template-If user does not have any assigned columns in watemplate table, the assigncolview SP will assign the stock trading template so that the columns are not empty
                        try
                        {
                            // stp_orderbookcolumnview runs for this user and profile, then the
                            // same procedure as above is called again so the steps below read the
                            // refreshed result; if either call throws, the error is logged and the
                            // first result is kept.
                            dbWATemplate.ExecuteNonQuery("stp_orderbookcolumnview", iColumnProfileId_, strUserCode_);
                            if (!bCalledFromSL)
                                dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetReportTemplateDetails", iColumnProfileId_, strUserCode_, strTemplateName_, strProfileName_);
                            else
                                dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetReportTemplateDetailsForSL", iColumnProfileId_, strUserCode_, strTemplateName_, strProfileName_, bCalledFromFinalytics);
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.WriteLog("Template.cs", "GetReportTemplateDetails()", bIncludeStackTrace, ex);
                        }
                    }
                    if (dsTemplateDetails.Tables[0] != null)
                    {
                        if (!bCalledFromSL)
                        {
                            DataView dv = dsTemplateDetails.Tables[0].DefaultView;
                            // Drops rows whose sColumnId is '199'; ToTable copies the filtered
                            // view, so dtColumnsList does not share rows with the fetched DataSet.
                            dv.RowFilter = "sColumnId not in ('199')";
                            dtColumnsList = dv.ToTable();
                        }
                        else
                        {
                            DataView dv = dsTemplateDetails.Tables[0].DefaultView;
                            // The SL path drops both '199' and '40' from the full column list,
                            // whatever the profile; the assigned lists below are stripped only for
                            // profile 3.
                            dv.RowFilter = "sColumnId not in ('199','40')";
                            dtColumnsList = dv.ToTable();
                        }
                    }
                    if (dsTemplateDetails.Tables[1] != null && dsTemplateDetails.Tables[1].Rows.Count > 0)
                    {
                        DataRow drTemplate = dsTemplateDetails.Tables[1].Rows[0];
                        // The ids and names are re-read here because the retry above may have
                        // replaced the DataSet after strConcatAssignedColumnNames was first read.
                        strConcatAssignedColumns = Convert.ToString(drTemplate["sAssignedColumnsIDs"]).Trim();
                        strConcatAssignedColumnNames = Convert.ToString(drTemplate["sAssignedColumnsNames"]).Trim();
                        if (!bCalledFromSL)
                        {
                            // Strips id 199 from the id list. For example, "5|199|7" becomes "5|7"
                            // at the first Replace, and "199|5" becomes "5" at the second.
                            strConcatAssignedColumns = strConcatAssignedColumns.Replace("|199", "");
                            strConcatAssignedColumns = strConcatAssignedColumns.Replace("199|", "");
                            strConcatAssignedColumns = strConcatAssignedColumns.Replace("|199|", "|");
                            // Strips "Calls" from the names in the same way, so for example
                            // "Qty|Calls|Price" becomes "Qty|Price".
                            strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|Calls", "");
                            strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("Calls|", "");
                            strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|Calls|", "");
                        }
                        else
                        {
                            // In SL mode only profile 3 has 199 and 40 removed from the ids (and
                            // "Calls" and "News" from the names); for every other profile the
                            // assigned lists are kept as returned.
                            if (iColumnProfileId_ == 3)
                            {
                                strConcatAssignedColumns = strConcatAssignedColumns.Replace("|199", "");
                                strConcatAssignedColumns = strConcatAssignedColumns.Replace("199|", "");
                                strConcatAssignedColumns = strConcatAssignedColumns.Replace("|199|", "|");
                                strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|Calls", "");
                                strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("Calls|", "");
                                strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|Calls|", "");
                                strConcatAssignedColumns = strConcatAssignedColumns.Replace("|40", "");
                                strConcatAssignedColumns = strConcatAssignedColumns.Replace("40|", "");
                                strConcatAssignedColumns = strConcatAssignedColumns.Replace("|40|", "|");
                                strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|News", "");
                                strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("News|", "");
                                strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|News|", "");
                            }
                        }

                        // Only result rows with more than three columns carry template name,
                        // assigned profiles, sort, freeze and default values; shorter rows leave
                        // those fields as they were.
                        if (drTemplate.ItemArray.Length > 3)
                        {
                            if (drTemplate["nTemplateName"] != null)
                            {
                                strTemplateName = Convert.ToString(drTemplate["nTemplateName"]).Trim();
                                strConcatAssignedProfiles = Convert.ToString(drTemplate["sAssignedProfiles"]).Trim();
                                strSortColumnId = Convert.ToString(drTemplate["sSortByColumn"]).Trim();
                                strColumnFreezeId = Convert.ToString(drTemplate["sColumnFreezeTill"]).Trim();
                                // This sets bIsDefault only to true when cIsDefault is "1" and
                                // never back to false, so a false value comes from the field
                                // default or an earlier setter call.
                                if (Convert.ToString(drTemplate["cIsDefault"]).Trim().Equals("1"))
                                    bIsDefault = true;
                            }
                        }
                    }
                    // When a third result table has rows, its sort and freeze ids overwrite the
                    // values taken from the second table.
                    if (dsTemplateDetails.Tables.Count > 2)
                    {
                        if(dsTemplateDetails.Tables[2] != null && dsTemplateDetails.Tables[2].Rows.Count > 0)
                        {
                            DataRow drTemplate = dsTemplateDetails.Tables[2].Rows[0];
                            strSortColumnId = Convert.ToString(drTemplate["sSortByColumn"]).Trim();
                            strColumnFreezeId = Convert.ToString(drTemplate["sColumnFreezeTill"]).Trim();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("Template.cs", "GetReportTemplateDetails()", bIncludeStackTrace, ex);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "GetReportTemplateDetails()", bIncludeStackTrace, ex);
            }
        }
        /// <summary>
        /// Async variant of the database loader that gets its DataSet from GetUserColumnPreference,
        /// which may serve it from the cache service. In SL mode it keeps the full column list and
        /// the assigned ids exactly as received, with no filtering or stripping.
        /// </summary>
        public async Task GetReportTemplateDetailsRedis(string strUserId_, int iColumnProfileId_, String strUserCode_, string strTemplateName_, string strProfileName_, bool bCalledFromSL = false, bool bCalledFromFinalytics = false)
        {
            /*
             * if nColumnProfileId = 1 then Column List shown here will be assigned to stock trading column profile i.e. orderbook columns
             * for any other profile id, column profile table needs to be updated beforehand
            */
            try
            {
                strUserCode = strUserCode_;
                iColumnProfileId = iColumnProfileId_;
                DataSet dsTemplateDetails = null;
                strConcatAssignedColumns = "";
                try
                {
                    // The reads below go through GetUserColumnPreference, which opens its own
                    // database if it needs one; this assignment only refreshes the field.
                    dbWATemplate = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    // Returns either the cache-built two-table DataSet or the procedure's result,
                    // so the table indexes used below hold for both sources.
                    dsTemplateDetails = await GetUserColumnPreference(strUserId_, iColumnProfileId_, strUserCode_, strTemplateName_, strProfileName_, bCalledFromSL, bCalledFromFinalytics);
                    if (dsTemplateDetails.Tables[0] != null)
                    {
                        if (!bCalledFromSL)
                        {
                            DataView dvTemplateDetails = dsTemplateDetails.Tables[0].DefaultView;
                            dvTemplateDetails.RowFilter = "sColumnId not in ('199')";
                            dtColumnsList = dvTemplateDetails.ToTable();
                        }
                        else 
                            dtColumnsList = dsTemplateDetails.Tables[0];
                    }
                    if (dsTemplateDetails.Tables[1] != null && dsTemplateDetails.Tables[1].Rows.Count > 0)
                    {
                        DataRow drTemplate = dsTemplateDetails.Tables[1].Rows[0];
                        strConcatAssignedColumns = Convert.ToString(drTemplate["sAssignedColumnsIDs"]).Trim();
                        strConcatAssignedColumnNames = Convert.ToString(drTemplate["sAssignedColumnsNames"]).Trim();
                        // Only the non-SL path removes id 199 and the name "Calls"; SL results
                        // keep every assigned id.
                        if (!bCalledFromSL)
                        {
                            strConcatAssignedColumns = strConcatAssignedColumns.Replace("|199", "");
                            strConcatAssignedColumns = strConcatAssignedColumns.Replace("199|", "");
                            strConcatAssignedColumns = strConcatAssignedColumns.Replace("|199|", "|");
                            strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|Calls", "");
                            strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("Calls|", "");
                            strConcatAssignedColumnNames = strConcatAssignedColumnNames.Replace("|Calls|", "");
                        }

                        // Cache-built results have only two columns in table 1, so template name,
                        // sort, freeze and default are left unchanged when the data came from the
                        // cache service.
                        if (drTemplate.ItemArray.Length > 3)
                        {
                            if (drTemplate["nTemplateName"] != null)
                            {
                                strTemplateName = Convert.ToString(drTemplate["nTemplateName"]).Trim();
                                strConcatAssignedProfiles = Convert.ToString(drTemplate["sAssignedProfiles"]).Trim();
                                strSortColumnId = Convert.ToString(drTemplate["sSortByColumn"]).Trim();
                                strColumnFreezeId = Convert.ToString(drTemplate["sColumnFreezeTill"]).Trim();
                                if (Convert.ToString(drTemplate["cIsDefault"]).Trim().Equals("1"))
                                    bIsDefault = true;
                            }
                        }
                    }
                    // A third table exists only in database results; when it has rows, its sort
                    // and freeze ids take precedence over table 1.
                    if (dsTemplateDetails.Tables.Count > 2)
                    {
                        if (dsTemplateDetails.Tables[2] != null && dsTemplateDetails.Tables[2].Rows.Count > 0)
                        {
                            DataRow drTemplate = dsTemplateDetails.Tables[2].Rows[0];
                            strSortColumnId = Convert.ToString(drTemplate["sSortByColumn"]).Trim();
                            strColumnFreezeId = Convert.ToString(drTemplate["sColumnFreezeTill"]).Trim();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.WriteLog("Template.cs", "GetReportTemplateDetails()", bIncludeStackTrace, ex);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "GetReportTemplateDetailsRedis()", bIncludeStackTrace, ex);
            }
        }

        /// <summary>
        /// Writes the current fields to the web-admin store and then to the caller's connection; if
        /// either of those two calls throws, it writes the template again through
        /// stp_SetTemplateDetails on the caller's connection. It returns false only when that
        /// fallback also throws.
        /// </summary>
        public Boolean SaveTemplateDetails(String strOCConnection_)
        {
            /*
             * if nColumnProfileId = 1 then Column List shown here will be assigned to stock trading column profile i.e. orderbook columns
             * for any other profile id, column profile table needs to be updated beforehand
            */

            bool bOCUpdated = true;

            try
            {
                try
                {
                    Database db = DatabaseFactory.CreateDatabase(strOCConnection_, true);
                    dbWATemplate = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    // The default flag is sent to the procedures as the string "1" or "0".
                    int iDefaultTemplate = bIsDefault ? 1 : 0;

                    // The web-admin write comes first. If it succeeds but
                    // stp_SetColTemplateDetails then throws, the fallback below still runs, so the
                    // caller's connection receives the full template.
                    dbWATemplate.ExecuteNonQuery("stp_WASetTemplateDetails", iColumnProfileId, strUserCode, strTemplateName,
                        strConcatAssignedColumns, strSortColumnId, strConcatAssignedProfiles, iDefaultTemplate.ToString());
                    db.ExecuteNonQuery("stp_SetColTemplateDetails", strUserCode, strTemplateName, strConcatAssignedProfiles);
                }
                catch (Exception ex)
                {
                    bOCUpdated = false;
                    ErrorLog.WriteLog("Template.cs", "SaveTemplateDetails()", bIncludeStackTrace, ex);
                }

                // if watemplate save fails, then save in mwtemplate as we will only be using this for template page in mw
                if (!bOCUpdated)
                {
                    // The fallback runs outside the inner try, so its exception reaches the outer
                    // catch, which logs it and returns false.
                    dbTemplate = DatabaseFactory.CreateDatabase(strOCConnection_, true);
                    int iDefaultTemplate = bIsDefault ? 1 : 0;
                    dbTemplate.ExecuteNonQuery("stp_SetTemplateDetails", iColumnProfileId, strUserCode, strTemplateName,
                        strConcatAssignedColumns, strSortColumnId, strConcatAssignedProfiles, iDefaultTemplate.ToString());
                }
            }
            catch (Exception ex)
            {
                bOCUpdated = false;
                ErrorLog.WriteLog("Template.cs", "SaveTemplateDetails()", bIncludeStackTrace, ex);
            }
            return bOCUpdated;
        }

        /// <summary>
        /// Saves only the assigned column ids for the current profile and user, sending empty
        /// strings for the template name, sort, profiles and default; any fallback mirrors
        /// SaveTemplateDetails.
        /// </summary>
        public Boolean SaveReportDetails(String strOCConnection_)
        {
            /*
             * if nTemplateName is empty the SP will save the details in the mwReportsConfig table
             * though nColumnProfileId = 1 corresponds to stock trading column profile i.e. orderbook columns
            */
            bool bOCUpdated = true;

            try
            {
                try
                {
                    dbWATemplate = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    // blank string is passed as template name in the SP, hence script will save in report configurator table
                    dbWATemplate.ExecuteNonQuery("stp_WASetTemplateDetails", iColumnProfileId, strUserCode, string.Empty, strConcatAssignedColumns,
                        string.Empty, string.Empty, string.Empty);
                }
                catch (Exception ex)
                {
                    bOCUpdated = false;
                    ErrorLog.WriteLog("Template.cs", "SaveReportDetails()", bIncludeStackTrace, ex);
                }

                // if watemplate save fails, then save in mwtemplate as we will only be using this for template page in mw
                if (!bOCUpdated)
                {
                    // The fallback runs only when the web-admin write threw; if it throws as well,
                    // the outer catch returns false.
                    dbTemplate = DatabaseFactory.CreateDatabase(strOCConnection_, true);
                    dbTemplate.ExecuteNonQuery("stp_SetTemplateDetails", iColumnProfileId, strUserCode, string.Empty, strConcatAssignedColumns,
                        string.Empty, string.Empty, string.Empty);
                }
                
            }
            catch (Exception ex)
            {
                bOCUpdated = false;
                ErrorLog.WriteLog("Template.cs", "SaveReportDetails()", bIncludeStackTrace, ex);
            }
            return bOCUpdated;
        }

        /// <summary>
        /// Deletes the named template for the user from the web-admin database; only if that throws
        /// does it delete through the caller's connection. It returns true if either delete
        /// completes.
        /// </summary>
        public static Boolean DeleteUserTemplate(String strOCConnection_, String strUserCode, String strTemplateName)
        {
            bool bOCUpdated = true;

            try
            {
                try
                {
                    Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    db.ExecuteNonQuery("stp_WADeleteUserTemplate", strUserCode, strTemplateName);
                }
                catch (Exception ex)
                {
                    bOCUpdated = false;
                    ErrorLog.WriteLog("Template.cs", "DeleteUserTemplate()", bIncludeStackTrace, ex);
                }

                // if watemplate delete fails, then delete in mwtemplate
                if (!bOCUpdated)
                {
                    // A failure here is caught by the outer handler, which logs it and returns
                    // false.
                    Database db = DatabaseFactory.CreateDatabase(strOCConnection_, true);
                    db.ExecuteNonQuery("stp_DeleteUserTemplate", strUserCode, strTemplateName);
                }
            }
            catch (Exception ex)
            {
                bOCUpdated = false;
                ErrorLog.WriteLog("Template.cs", "DeleteUserTemplate()", bIncludeStackTrace, ex);
            }
            return bOCUpdated;
        }

        /// <summary>
        /// Returns the SL template details from the web-admin database, or null when anything
        /// throws; such a failure is not logged.
        /// </summary>
        public static DataSet GetTemplateDetailsForSL(String strUserCode, String strProfileName, Int32 intColProfileId)
        {
            DataSet dsTemplateDetails = null;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                dsTemplateDetails = db.ExecuteDataSet("stp_WAGetTemplateDetailsForSL", strUserCode, strProfileName, intColProfileId);
            }
            catch (Exception)
            {
                dsTemplateDetails = null;
            }
            return dsTemplateDetails;
        }

        /// <summary>
        /// Lists the user's templates through stp_WAGetUserTemplates; on failure it logs and
        /// returns null.
        /// </summary>
        public static DataSet GetUserTemplateList(String strUserCode)
        {
            DataSet dsTemplateDetails = null;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                dsTemplateDetails = db.ExecuteDataSet("stp_WAGetUserTemplates", strUserCode);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "GetUserTemplateList", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dsTemplateDetails;
        }

        /// <summary>
        /// Writes an SL template straight to the web-admin database. Then, if the Redis flag is
        /// "ON" and a user id was passed, it pushes the assigned ids and template name to the cache
        /// service.
        /// </summary>
        public static bool SaveTemplateDetailsForSL(Int32 intColumnProfileId, String strUserCodeVal, String strTemplate, String strAssignedColumns, String strSortColId, String strFreezeColId, String strAssignedProfiles, bool bIsDefaultTemplate, string strUserId = null)
        {
            /*
             * If intColumnProfileId = 1 then column list shown here will be assigned to stock trading column profile i.e. orderbook columns
             * for any other profile id, column profile table needs to be updated beforehand
            */
            bool bCatchFlag = true;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                int iDefaultTemplate = bIsDefaultTemplate ? 1 : 0;
                db.ExecuteNonQuery("stp_WASetTemplateDetailsForSL", intColumnProfileId, strUserCodeVal, strTemplate, strAssignedColumns, strSortColId, strFreezeColId, strAssignedProfiles, iDefaultTemplate.ToString());
                // The sync result is ignored, so a failed cache update still returns true; if the
                // database write throws, the sync is skipped and false is returned.
                if(ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON" && !string.IsNullOrEmpty(strUserId))
                    SyncUserColumnPreference(strUserId, intColumnProfileId, strAssignedColumns, strTemplate);
            }
            catch (Exception ex)
            {
                bCatchFlag = false;
                ErrorLog.WriteLog("Template.cs", "SaveTemplateDetailsForSL", bIncludeStackTrace, ex);
            }
            return bCatchFlag;
        }

        /// <summary>
        /// Returns the column definitions for a profile. When the Redis flag is "ON" it tries the
        /// cache service first, then falls back to stp_WAGetColumnTemplatesForRedis, and it
        /// republishes the database result only after a not-found reply.
        /// </summary>
        public static DataTable GetWAColumnDetails(int nColProfileId)
        {
            DataTable dtColDetails = null;
            try
            {
                bool bRedisFetchSuccess = false;
                bool bSyncDataToRedis = false;
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                {
                    // For profile 4 the request goes to CACHE_SERVICE_URL followed by
                    // "WAColumnDetails/4".
                    string strURL = ConfigManager.CACHE_SERVICE_URL + "WAColumnDetails/" + nColProfileId;
                    NodeResponse response = RestClientHelper.CacheServiceGet(strURL);
                    if (response != null && response.isSuccess)
                    {
                        // The service data is a JSON array with one object per column; each is
                        // copied into a row of the table built below.
                        List<JObject> lstRet = JsonConvert.DeserializeObject<List<JObject>>(response.data.ToString());
                        // These five columns match the ones GetUserColumnPreference and
                        // GetReportTemplateDetails project, which lets callers use cache-built and
                        // database-built tables the same way.
                        DataTable dtColumn = new DataTable();
                        dtColumn.Columns.Add("sColumnId", typeof(String));
                        dtColumn.Columns.Add("sColumnName", typeof(String));
                        dtColumn.Columns.Add("sDisplayName", typeof(String));
                        dtColumn.Columns.Add("cIsDefault", typeof(char));
                        dtColumn.Columns.Add("nColumnWidth", typeof(int));

                        foreach (var item in lstRet)
                        {
                            DataRow dr = dtColumn.NewRow();
                            dr["sColumnId"] = item["sColumnId"];
                            dr["sColumnName"] = item["sColumnName"];
                            dr["sDisplayName"] = item["sDisplayName"];
                            // The value is trimmed as a string before it goes into the char-typed
                            // cIsDefault column.
                            dr["cIsDefault"] = item["cIsDefault"].ToString().Trim();
                            dr["nColumnWidth"] = item["nColumnWidth"];
                            dtColumn.Rows.Add(dr);
                        }
                        dtColDetails = dtColumn;
                        bRedisFetchSuccess = true;
                    }
                    else if(response?.code == "e-404")
                    {
                        // Only a not-found reply marks the data for republishing; other failed or
                        // null replies still fall back to the database but push nothing back.
                        bSyncDataToRedis = true;
                    }
                }
                if (!bRedisFetchSuccess)
                {
                    Database dbWATemplate = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    // The procedure is called with 1 and the profile id; when it returns no
                    // tables, dtColDetails stays null.
                    DataSet dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetColumnTemplatesForRedis", 1, nColProfileId);
                    if (dsTemplateDetails.Tables.Count > 0)
                    {
                        dtColDetails = dsTemplateDetails.Tables[0];
                        // The database table is passed on unchanged, so SyncColumnDetailsRedis
                        // reads its nColumnProfileId column and its typed fields.
                        if (bSyncDataToRedis)
                            SyncColumnDetailsRedis(dtColDetails);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception logs only its message and returns whatever dtColDetails held by
                // then, which may be null or a complete table.
                ErrorLog.WriteLog("Template.cs", "GetWAColumnDetails", ex.Message);
            }
            return dtColDetails;
        }

        /// <summary>
        /// Posts a JSON payload to the cache service when the Redis flag is "ON"; when the flag is
        /// off, it returns a new GenericResponse without any call.
        /// </summary>
        public static GenericResponse SyncColumnTemplatesData(string sMethodName, string sId, JObject objJData, bool bWriteFailedRequestInDB = false, string sType = "")
        {
            GenericResponse oGenResponse = new GenericResponse();
            try
            {
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                {
                    if (ConfigManager.NETNETADMIN_REST_API_LOGGING == "ON")
                        ErrorLog.WriteLog("Template.cs", "SyncColumnTemplatesData", "Method: " + sMethodName + " Type: " + sType + " ColProfId/UserId: " + sId + " \n");
                    // With method "WAColumnDetails" and an empty type the URL is CACHE_SERVICE_URL
                    // + "WAColumnDetails"; with type "X" it becomes CACHE_SERVICE_URL +
                    // "WAColumnDetails/X".
                    string url = ConfigManager.CACHE_SERVICE_URL + sMethodName + (string.IsNullOrEmpty(sType) ? "" : "/" + sType);
                    // bWriteFailedRequestInDB is passed through to RestClientHelper.Post
                    // unchanged.
                    var response = RestClientHelper.Post<NodeResponse>(url, objJData, bWriteFailedRequestInDB);
                    if (response != null && response.isSuccess == true)
                    {
                        oGenResponse.ResponseStatus = true;
                        oGenResponse.Messages.Add("Data updated in redis.");
                    }
                    else
                    {
                        // A null reply and a reply with isSuccess false are both reported this
                        // way, with the message added to the response and logged.
                        string strMessage = "Failed to sync data in redis for Method: " + sMethodName + "  ColProfId/UserId: " + sId;
                        oGenResponse.ResponseStatus = false;
                        oGenResponse.Messages.Add(strMessage);
                        ErrorLog.WriteLog("Template.cs", "SyncColumnTemplatesData", strMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                oGenResponse.ResponseStatus = false;
                // Exceptions are logged under "CommonMethod.aspx.cs" rather than this file's name,
                // so search for that name when tracing sync failures.
                ErrorLog.WriteLog("CommonMethod.aspx.cs", "SyncColumnTemplatesData", "Method: " + sMethodName + "  ColProfId / UserId: " + sId + " Sync Failed with Exception: " + ex.Message.ToString());
            }
            return oGenResponse;
        }
        /// <summary>
        /// Publishes a profile's whole column table to the cache service as one record; a null
        /// table returns a new response with no call made.
        /// </summary>
        public static GenericResponse SyncColumnDetailsRedis(DataTable dtColumns)
        {
            GenericResponse oGenResponse = new GenericResponse();
            int iSuccess = 0, iFailed = 0;
            try
            {
                if (dtColumns != null)
                {
                    // Field<string> and Field<int> need the columns typed as string and int, so a
                    // table whose cIsDefault is a char column makes this throw and the catch
                    // records the message.
                    var lstAllColumns = dtColumns.AsEnumerable().Select(a => new { sColumnId = a.Field<string>("sColumnId"), sColumnName = a.Field<string>("sColumnName"), sDisplayName = a.Field<string>("sDisplayName"), cIsDefault = a.Field<string>("cIsDefault"), nColumnWidth = a.Field<int>("nColumnWidth") }).ToList();
                    if (lstAllColumns.Count > 0)
                    {
                        // The profile id comes from the first row's nColumnProfileId, so the table
                        // must contain that column; the table built from the cache reply in
                        // GetWAColumnDetails does not.
                        string strId = Convert.ToString(dtColumns.Rows[0]["nColumnProfileId"]);
                        JObject objJData = new JObject();
                        objJData.Add("nColumnProfileId", strId);
                        objJData.Add("data", JToken.FromObject(lstAllColumns));
                        // For example, the payload is {"nColumnProfileId":"4","data":[...]},
                        // posted to the WAColumnDetails method.
                        GenericResponse response = Template.SyncColumnTemplatesData("WAColumnDetails", strId, objJData);
                        bool bStatus = response.ResponseStatus;
                        if (!bStatus)
                            iFailed++;
                        else
                            iSuccess++;
                    }
                    // ResponseStatus is true whenever no exception occurred; whether the post
                    // itself worked shows only in SucessRecords and FailedRecords, one of which is
                    // 1 when the table had rows.
                    oGenResponse.ResponseStatus = true;
                    oGenResponse.SucessRecords = iSuccess;
                    oGenResponse.FailedRecords = iFailed;
                }
            }
            catch (Exception ex)
            {
                oGenResponse.ResponseStatus = false;
                oGenResponse.Messages.Add(ex.Message);
                ErrorLog.WriteLog("Template.cs", "SyncColumnDetailsRedis", ex.Message);
            }
            return oGenResponse;
        }
        /// <summary>
        /// Sends one user's column preference and template name for a profile to the cache service
        /// through CommonMethod.RedisUpdateUserData.
        /// </summary>
        public static GenericResponse SyncUserColumnPreference(string strUserId, int nColumnProfileId, string strColPref, string strTemplate)
        {
            GenericResponse oGenResponse = new GenericResponse();
            int iSuccess = 0, iFailed = 0;
            try
            {
                // A null preference is sent as an empty string, so the payload always carries a
                // string value.
                if (strColPref == null)
                    strColPref = "";
                JObject objJData = new JObject();
                objJData.Add("UserId", strUserId);
                objJData.Add("nColumnProfileId", nColumnProfileId);
                // For example, user "U1" on profile 2 with ids "1|25" sends
                // {"UserId":"U1","nColumnProfileId":2,"data":{"ColPreference":"1|25","Template":...}}.
                objJData.Add("data", JToken.FromObject(new { ColPreference = strColPref, Template = strTemplate }));

                GenericResponse response = CommonMethod.RedisUpdateUserData("", objJData, strUserId, "WAUserColumnPreference", true);
                bool bStatus = response.ResponseStatus;
                if (!bStatus)
                    iFailed++;
                else
                    iSuccess++;
                // As in SyncColumnDetailsRedis, the overall status stays true when the update
                // failed; check FailedRecords to see the outcome.
                oGenResponse.ResponseStatus = true;
                oGenResponse.SucessRecords = iSuccess;
                oGenResponse.FailedRecords = iFailed;
            }
            catch (Exception ex)
            {
                oGenResponse.ResponseStatus = false;
                oGenResponse.Messages.Add(ex.Message);
                ErrorLog.WriteLog("Template.cs", "SyncUserColumnPreference", ex.Message);
            }
            return oGenResponse;
        }

        /// <summary>
        /// Builds the DataSet that GetReportTemplateDetailsRedis reads: column list in table 0 and
        /// assigned ids and names in table 1. It takes the ids from built-in lists, from the cache
        /// service, or, failing those, from the template procedures.
        /// </summary>
        public static async Task<DataSet> GetUserColumnPreference(string sUserId, int nColProfileId, String strUserCode, string strTemplateName, string strProfileName, bool bCalledFromSL, bool isFinalytics)
        {
            DataSet dsTemplateDetails = new DataSet();
            try
            {
                bool bRedisFetchSuccess = false;
                bool bSyncDataToRedis = false;
                string strColPref = "";
                // Column definitions come from the in-memory cache, which may in turn call
                // GetWAColumnDetails.
                var dtColumnDetails = GetColumnDetailsFromCache(nColProfileId);
                DataView dv = new DataView(dtColumnDetails);
                DataTable dtColDetails = new DataTable();
                // Finalytics callers get display names in place of column names; the column is
                // renamed to sColumnName so the lookups below read one name either way.
                if (isFinalytics)
                {
                    dtColDetails = dv.ToTable(false, new string[] { "sColumnId", "sDisplayName", "cIsDefault", "nColumnWidth" });
                    dtColDetails.Columns["sDisplayName"].ColumnName = "sColumnName";
                }
                else
                    dtColDetails = dv.ToTable(false, new string[] { "sColumnId", "sColumnName", "cIsDefault", "nColumnWidth" });
                if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                {
                    // For the user code "@@@@@" the ids come from the built-in lists below and the
                    // cache service is not called for preferences.
                    if(strUserCode == "@@@@@")
                    {
                        switch (nColProfileId.ToString())
                        {
                            case "1":
                                // These lists repeat the ones in GetReportTemplateDetails(int,
                                // bool), so any change must be made in both places.
                                strColPref = "18|1|11|12|31|33|34|35|14|383|368|20|32|43|72|15|21|250|254|28|16|19|7|901|902|13|903|904|5040|424|430|5000|477|480|481|488|nBOPosConvQty";
                                break;
                            case "2":
                                strColPref = "1|25|43|31|32|33|34|35|71|18|28|11|12|14|368|905|906|5040|424|430|5000|7|72|487";
                                break;
                            case "4":
                                strColPref = "1|992|900900|43|31|32|33|34|35|991|999|997|998|2|993|994|5|995|996|8|368|1104|1105|1103";
                                break;
                            case "5":
                                strColPref = "5001|5002|8|5003|5004|5005|5006|5030|5031|5032|5033|5007|5008|5009|5010|5011|5012|5013|5014|5015|5016|5017|5018|5020|5019|5021|5022|5034|5036|5035|5024|5037|5025|5026|5038|5023|5039|5043|5041|5042|5044|5045|5046|5082|5083|5084|5085";
                                break;
                            default:
                                strColPref = "";
                                break;
                        }
                    }
                    else
                    {
                        // For user "U1" on profile 2 the request goes to CACHE_SERVICE_URL
                        // followed by "WAUserColumnPreference/U1/2".
                        string strURL = ConfigManager.CACHE_SERVICE_URL + "WAUserColumnPreference/" + sUserId + "/" + nColProfileId;
                        NodeResponse response = await RestClientHelper.CacheServiceGetAsync(strURL);
                        if (response != null && response.isSuccess)
                        {
                            JObject respData = JsonConvert.DeserializeObject<JObject>(response.data.ToString());
                            strColPref = respData["ColPreference"].ToString();
                        }
                        else if (response?.code == "e-404")
                        {
                            // A not-found reply leads to the database fallback and marks the
                            // user's preference for republishing below.
                            bSyncDataToRedis = true;
                        }
                    }
                    // An empty preference, whether from a profile with no built-in list, a failed
                    // fetch or an empty stored value, leads to the database path below.
                    if (!string.IsNullOrEmpty(strColPref))
                    {
                        string strColPrefNames = "";
                        // Each id is matched as text against sColumnId. With ids "18|zz" where
                        // only 18 exists, the loop yields "Name18||", and TrimEnd removes the
                        // trailing pipes to give "Name18"; an unmatched id in the middle leaves an
                        // empty segment.
                        var lsColPreference = strColPref.Split(Convert.ToChar("|")).ToList();
                        lsColPreference.ForEach(a =>
                        {
                            var sDisplayName = dtColDetails.AsEnumerable().Where(b => b.Field<string>("sColumnId").Equals(a)).Select(s => s.Field<string>("sColumnName")).FirstOrDefault();
                            strColPrefNames += sDisplayName + "|";
                        });
                        DataTable dt1 = new DataTable();
                        dt1.Columns.Add("sAssignedColumnsIDs", typeof(String));
                        dt1.Columns.Add("sAssignedColumnsNames", typeof(String));
                        strColPrefNames = strColPrefNames.TrimEnd(Convert.ToChar("|"));
                        DataRow dr1 = dt1.NewRow();
                        dr1["sAssignedColumnsIDs"] = strColPref;
                        dr1["sAssignedColumnsNames"] = strColPrefNames;
                        dt1.Rows.Add(dr1);
                        // The two tables mirror the first two tables of the template procedures,
                        // though table 1 has only the ids and names columns.
                        dsTemplateDetails.Tables.Add(dtColDetails.Copy());
                        dsTemplateDetails.Tables.Add(dt1);
                        bRedisFetchSuccess = true;
                    }
                }
                // The DataSet built above is replaced here, so anything added to it before the
                // fallback is discarded.
                if (!bRedisFetchSuccess)
                {
                    Database dbWATemplate = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    if (!bCalledFromSL)
                        dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetReportTemplateDetails", nColProfileId, strUserCode, strTemplateName, strProfileName);
                    else
                        dsTemplateDetails = dbWATemplate.ExecuteDataSet("stp_WAGetReportTemplateDetailsForSL", nColProfileId, strUserCode, strTemplateName, strProfileName, isFinalytics);

                    // Republishes only after a not-found reply for a real user, and only when the
                    // result has a second table with at least one row and an sAssignedColumnsIDs
                    // column.
                    if (bSyncDataToRedis && strUserCode != "@@@@@" && dsTemplateDetails != null && dsTemplateDetails.Tables.Count > 1 && dsTemplateDetails.Tables[1].Rows.Count > 0
                        && dsTemplateDetails.Tables[1].Columns.Contains("sAssignedColumnsIDs"))
                    {
                        string sTempName = dsTemplateDetails.Tables[1].Columns.Contains("nTemplateName") ? dsTemplateDetails.Tables[1].Rows[0]["nTemplateName"].ToString() : "";
                        // The ids are sent only when cIsUserPreferredCols is "1"; otherwise an
                        // empty preference is stored, and on the next read it again leads to the
                        // database path.
                        string sColPrefs = (dsTemplateDetails.Tables[1].Columns.Contains("cIsUserPreferredCols") && dsTemplateDetails.Tables[1].Rows[0]["cIsUserPreferredCols"].ToString() == "1") ? dsTemplateDetails.Tables[1].Rows[0]["sAssignedColumnsIDs"].ToString() : "";
                        Template.SyncUserColumnPreference(sUserId, nColProfileId, sColPrefs, sTempName);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "GetUserColumnPreference", ex.Message);
            }
            // When an exception occurs, the DataSet returned is whatever had been built or fetched
            // up to that point.
            return dsTemplateDetails;
        }

        /// <summary>
        /// Returns the column table for a profile from the application cache, loading it on a miss;
        /// it returns null when no table could be loaded or an error was logged.
        /// </summary>
        public static DataTable GetColumnDetailsFromCache(int colProfileId)
        {
            DataTable dtColumns = null;
            try
            {
                if (HttpRuntime.Cache["DicColumnDetails"] != null)
                {
                    var dicColumnData = (Dictionary<int, DataTable>)HttpRuntime.Cache["DicColumnDetails"];
                    if (dicColumnData.ContainsKey(colProfileId))
                        dtColumns = dicColumnData[colProfileId];
                }
                // On a miss the profile is loaded into the shared dictionary and then read back
                // from the cache.
                if (dtColumns == null)
                {
                    SetColumnDetailsInCache(colProfileId);
                    var dicColumnData = (Dictionary<int, DataTable>)HttpRuntime.Cache["DicColumnDetails"];
                    if (dicColumnData.ContainsKey(colProfileId))
                        dtColumns = dicColumnData[colProfileId];
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "GetColumnDetailsFromCache", ex.Message);
            }
            return dtColumns;
        }
        /// <summary>
        /// Loads one profile's columns through GetWAColumnDetails and stores them in the dictionary
        /// cached under "DicColumnDetails".
        /// </summary>
        public static void SetColumnDetailsInCache(int colProfileId)
        {
            try
            {
                DataTable dtColumns = GetWAColumnDetails(colProfileId);
                // Null or empty results are not cached, so the next lookup for that profile tries
                // to load them again.
                if (dtColumns != null && dtColumns.Rows.Count > 0)
                {
                    Dictionary<int, DataTable> dicColumnData = new Dictionary<int, DataTable>();
                    if (HttpRuntime.Cache["DicColumnDetails"] != null)
                        dicColumnData = (Dictionary<int, DataTable>)(HttpRuntime.Cache["DicColumnDetails"]);
                    dicColumnData[colProfileId] = dtColumns;
                    // Cache.Add does not replace an existing entry, so when the key already exists
                    // the old entry and its expiry stay in place; the new profile appears in it
                    // only because the same dictionary instance was updated above.
                    HttpRuntime.Cache.Add("DicColumnDetails", dicColumnData, null, DateTime.Now.AddHours(8), TimeSpan.Zero, System.Web.Caching.CacheItemPriority.High, null);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "SetColumnDetailsInCache", ex.Message);
            }
        }

        /// <summary>
        /// Fills the instance from the cached column list and a built-in id list for the profile,
        /// with no user-specific data, and sets the matching names.
        /// </summary>
        public void GetReportTemplateDetails(int nColProfileId, bool bIsFinalytics)
        {
            try
            {
                iColumnProfileId = nColProfileId;
                DataTable dt = GetColumnDetailsFromCache(nColProfileId);
                DataView dvTemplateDetails = new DataView(dt);
                // The projection keeps only the four columns the grid uses; it throws if the
                // cached table lacks any of them, and the catch then logs the error.
                dt = new DataTable();
                if (bIsFinalytics)
                {
                    dt = dvTemplateDetails.ToTable(false, new string[] { "sColumnId", "sDisplayName", "cIsDefault", "nColumnWidth" });
                    dt.Columns["sDisplayName"].ColumnName = "sColumnName";
                }
                else
                    dt = dvTemplateDetails.ToTable(false, new string[] { "sColumnId", "sColumnName", "cIsDefault", "nColumnWidth" });
                // A copy is stored, so later changes to dtColumnsList do not affect the table held
                // in the application cache.
                dtColumnsList = dt.Copy();
                // Only profiles 1, 2, 4 and 5 have built-in lists; any other profile gets no
                // assigned columns.
                switch (nColProfileId.ToString())
                {
                    case "1":
                        strConcatAssignedColumns = "18|1|11|12|31|33|34|35|14|383|368|20|32|43|72|15|21|250|254|28|16|19|7|901|902|13|903|904|5040|424|430|5000|477|480|481|488|nBOPosConvQty";
                        break;
                    case "2":
                        strConcatAssignedColumns = "1|25|43|31|32|33|34|35|71|18|28|11|12|14|368|905|906|5040|424|430|5000|7|72|487";
                        break;
                    case "4":
                        strConcatAssignedColumns = "1|992|900900|43|31|32|33|34|35|991|999|997|998|2|993|994|5|995|996|8|368|1104|1105|1103";
                        break;
                    case "5":
                        strConcatAssignedColumns = "5001|5002|8|5003|5004|5005|5006|5030|5031|5032|5033|5007|5008|5009|5010|5011|5012|5013|5014|5015|5016|5017|5018|5020|5019|5021|5022|5034|5036|5035|5024|5037|5025|5026|5038|5023|5039|5043|5041|5042|5044|5045|5046|5082|5083|5084|5085";
                        break;
                    default:
                        strConcatAssignedColumns = "";
                        break;
                }
                strConcatAssignedColumnNames = "";
                // Ids are matched as text, so an entry that is not a number matches only a column
                // with exactly that id. For profile 3 the id string is "", which splits to one
                // empty id; that finds no column and produces "|".
                var lsColIds = strConcatAssignedColumns.Split("|".ToCharArray()).ToList();
                lsColIds.ForEach(a =>
                {
                    var sDisplayName = dtColumnsList.AsEnumerable().Where(b => b.Field<string>("sColumnId").Equals(a)).Select(s => s.Field<string>("sColumnName")).FirstOrDefault();
                    strConcatAssignedColumnNames += sDisplayName + "|";
                });
                // Trailing pipes are trimmed, so in the profile 3 case "|" becomes "" and the
                // names stay empty, matching the empty ids.
                strConcatAssignedColumnNames = strConcatAssignedColumnNames.TrimEnd("|".ToCharArray());
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("Template.cs", "GetReportTemplateDetails", ex.Message);
            }
        }
        #endregion
    }
}
