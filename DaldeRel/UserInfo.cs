/*
 * Builds a user's connection and interface settings from one data row. The constructor uses the
 * given login-details DataSet, or queries stp_GetUserInfo on WEBADMIN when that DataSet is null or
 * its first table is empty. It then copies each column of the first row onto the public property
 * of the same name, converted to the property's type. Properties with no such column, or with
 * DBNull, keep their earlier value. Failures are logged and swallowed, which can leave the object
 * partly filled.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Data;
using System.Reflection;

namespace DaldeRel
{
    /// <summary>
    /// The databases, queues and order-interface settings that serve one user: the columns of the
    /// user's login details, or of stp_GetUserInfo (WEBADMIN) when none are given.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Passes null login details, so this overload always queries the database.
        /// </summary>
        public UserInfo(string strUserId, string strGroupId, string strSingleInterface)
            : this(strUserId, strGroupId, strSingleInterface, null)
        {
        }

        public UserInfo(string strUserId, string strGroupId, string strSingleInterface, DataSet dsLoginDetails)
        {
            UserId = strUserId;
            GroupId = strGroupId;
            // Assigned before the row is read, so a WEBADMINConString column in the row replaces
            // it, and likewise UserId or GroupId columns replace the arguments.
            WEBADMINConString = GenericConfigManager.WEBADMIN_CONN_STRING;
            try
            {
                if (dsLoginDetails == null || dsLoginDetails.Tables.Count == 0 || dsLoginDetails.Tables[0].Rows.Count == 0)
                {
                    Database database = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    dsLoginDetails = database.ExecuteDataSet("stp_GetUserInfo", strUserId, strGroupId, strSingleInterface);
                }
                // Checked again because the query may also return no rows; then only UserId,
                // GroupId and WEBADMINConString hold values.
                if (dsLoginDetails.Tables.Count > 0 && dsLoginDetails.Tables[0].Rows.Count > 0)
                {
                    DataRow drUser = dsLoginDetails.Tables[0].Rows[0];
                    foreach (PropertyInfo property in typeof(UserInfo).GetProperties())
                        if (drUser.Table.Columns.Contains(property.Name) && drUser[property.Name] != DBNull.Value)
                            property.SetValue(this, Convert.ChangeType(drUser[property.Name], property.PropertyType), null);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("UserInfo.cs", "UserInfo", ex.Message);
            }
        }

        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string UserUniqueId { get; set; }
        public string OMConString { get; set; }
        public string OFConString { get; set; }
        public string OCProfileDBConString { get; set; }
        public string OCTransactionDBConString { get; set; }
        public string WEBADMINConString { get; set; }
        public string OCMsmqpath { get; set; }
        public string OCTransMsmqpath { get; set; }
        public string OCSessionRedisURL { get; set; }
        public int OCType { get; set; }
        public string ManagerInstanceId { get; set; }
        public string MultiOC { get; set; }
        public bool LoginThroughOdin { get; set; }
        public bool OdinUser { get; set; }
        public bool SSOEnabled { get; set; }
    }
}
