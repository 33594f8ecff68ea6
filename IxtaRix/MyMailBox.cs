/*
 * Holds one client mail message and runs stored-procedure calls against the database named by the
 * connection string given to the constructor. The Database object is created by whichever method
 * runs first and is reused afterwards. Insertion sends the message fields currently set on the
 * instance. The inbox read counts rows and unread mail into properties, and the single-mail read
 * copies the first returned row into the same fields the properties expose. Each method reports
 * through a GenericResponse whose ResponseStatus and Messages describe the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;

using DaldeRel;
using LORVETRO.Constants;


namespace IxtaRix
{
    public class MyMailbox
    {
        #region Private Data Members

        /// <summary>
        /// Message id; InsertClientMails sends it, and GetMailDetailsForClient overwrites it from
        /// the first row it reads.
        /// </summary>
        int nID;
        string strClientId;
        string strGroupId;
        string strClientName;
        string strAdminName;
        string strAdminUserId;
        string strSubCategory;
        string strSubCategoryName;
        string strRefNo;
        DateTime dtSentDate;
        string strContent;
        /// <summary>
        /// Read and reply flags, filled from the nReadStatus and nReplyStatus columns of the first
        /// row in GetMailDetailsForClient.
        /// </summary>
        bool sReadStatus;
        bool sReplyStatus;

        private string strConnection = string.Empty;
        private Database dbWebAdmin = null;
        /// <summary>
        /// Row and unread totals set by GetClientInboxDetails; an empty result leaves both at their
        /// previous values.
        /// </summary>
        private int iTotalRowCount = 0;
        private int iUnReadCount = 0;
        DateTime dtDate = DateTime.Now;
        #endregion

        #region constructor

        public MyMailbox(string strConnString)
        {
            strConnection = strConnString;
        }

        #endregion

        #region Property

        public int MsgID
        {
            get { return nID; }
            set { nID = value; }
        }
        public string ClientId
        {
            get { return strClientId; }
            set { strClientId = value; }
        }
        public string GroupId
        {
            get { return strGroupId; }
            set { strGroupId = value; }
        }
        public string ClientName
        {
            get { return strClientName; }
            set { strClientName = value; }
        }
        public string AdminName
        {
            get { return strAdminName; }
            set { strAdminName = value; }
        }
        public string AdminUserId
        {
            get { return strAdminUserId;}
            set { strAdminUserId = value; }
        }
        public string SubCategory
        {
            get { return strSubCategory; }
            set { strSubCategory = value; }
        }
        public string SubCategoryName
        {
            get { return strSubCategoryName; }
            set { strSubCategoryName = value; }
        }
        public string RefNo
        {
            get { return strRefNo; }
            set { strRefNo = value; }
        }
        public DateTime SentDate
        {
            get { return dtSentDate; }
            set { dtSentDate = value; }
        }
        public string Content
        {
            get { return strContent; }
            set { strContent = value; }
        }
        public bool ReadStatus
        {
            get { return sReadStatus; }
            set { sReadStatus = value; }
        }
        public bool ReplyStatus
        {
            get { return sReplyStatus; }
            set { sReplyStatus = value; }
        }
        public int TotalRowCount
        {
            get { return iTotalRowCount; }
            set { iTotalRowCount = value; }
        }
        public int UnReadCount
        {
            get { return iUnReadCount; }
            set { iUnReadCount = value; }
        }
      #endregion

        #region Methods

        public GenericResponse InsertClientMails()
        {
            GenericResponse retVal = new GenericResponse();
            string strErrMsg = string.Empty;
            retVal.Messages = new List<string>();

            if (dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);

            // Arguments go in the stored procedure's positional order and end with two zeros.
            // AdminUserId, RefNo, SentDate and the status flags are not sent.
            object objRetVal = dbWebAdmin.ExecuteScalar("stp_WAInsertClientMail", nID, strClientId, strGroupId, strClientName, strAdminName, strSubCategory, strContent, 0, 0);

            // A scalar of 0 counts as sent and anything else as a failure. Convert.ToInt32 turns a
            // null scalar into 0, which also reports success.
            if (Convert.ToInt32(objRetVal) == 0)
            {
                retVal.ResponseStatus = true;
                retVal.Messages.Add("Mail Sent");

            }
            else
            {
                retVal.ResponseStatus = false;
                retVal.Messages.Add("Failed to send Mail ");
            }

            return retVal;
        }

        public GenericResponse GetClientInboxDetails(int nId, string sClientId, string sGroupId, string sFlag, string sFromDate, string sToDate, string sSubCategoryId)
        {
            GenericResponse retVal = new GenericResponse();
            retVal.Messages = new List<string>();

            if (dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);

            retVal.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_WAGetClientMailDetails", nId, sClientId, sGroupId, sFlag, sFromDate, sToDate, sSubCategoryId);

            // ResponseStatus depends only on whether any table came back, so an empty first table
            // still reports success, with no message.
            if (retVal.ResponseDataset.Tables.Count > 0)
            {
                retVal.ResponseStatus = true;
                DataTable dt = retVal.ResponseDataset.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    iTotalRowCount = dt.Rows.Count;
                    for (int i = 0; i < iTotalRowCount; i++)
                    {
                        // Only mail that is neither read nor replied to counts as unread: with
                        // five rows, two of which have both flags false, TotalRowCount becomes 5
                        // and UnReadCount grows by 2.
                        if (Convert.ToBoolean(dt.Rows[i]["nReadStatus"]) == false && Convert.ToBoolean(dt.Rows[i]["nReplyStatus"]) == false)
                        {
                            // The count adds onto its existing value and is not reset in this
                            // method, so repeated calls on one instance keep adding to it.
                            iUnReadCount += 1;
                        }
                    }
                }
            }
            else
            {
                retVal.ResponseStatus = false;
                retVal.Messages.Add("No Mails");
            }
    
            return retVal;
        }

        public GenericResponse GetSubjectCategory()
        {
            GenericResponse retVal = new GenericResponse();
            retVal.Messages = new List<string>();

            if (dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);

            retVal.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_WAGetSubCatogeryMasterDetails");

            // Success here means only that a DataSet came back; no message is added on either
            // path.
            if (retVal.ResponseDataset != null)
                retVal.ResponseStatus = true;
            else
            {
                retVal.ResponseStatus = false;
            }
            return retVal;
        }

        public GenericResponse GetMailDetailsForClient(int nId, string sFlag, string sFromDate, string sToDate)
        {
            GenericResponse retVal = new GenericResponse();
            retVal.Messages = new List<string>();

            if (dbWebAdmin == null)
                dbWebAdmin = DatabaseFactory.CreateDatabase(strConnection, true);

            // Same procedure as the inbox read, but with empty client and group ids and no
            // subcategory argument.
            retVal.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_WAGetClientMailDetails", nId, "", "", sFlag, sFromDate, sToDate);

            if (retVal.ResponseDataset.Tables.Count > 0)
            {
                retVal.ResponseStatus = true;
                DataTable dt = retVal.ResponseDataset.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Only the first row is copied into the fields, so a result with several rows
                    // exposes just that one row through the properties.
                    nID = Convert.ToInt32(dt.Rows[0]["nID"]);
                    strSubCategoryName = Convert.ToString(dt.Rows[0]["sSubCategoryName"]);
                    // Convert.ToString gives an empty string for a DBNull date, so a missing sent
                    // date leaves dtSentDate unchanged instead of failing the conversion.
                    if (Convert.ToString(dt.Rows[0]["dtSentDate"]) != "")
                        dtSentDate = Convert.ToDateTime(dt.Rows[0]["dtSentDate"]);
                    sReadStatus = Convert.ToBoolean(dt.Rows[0]["nReadStatus"]);
                    sReplyStatus = Convert.ToBoolean(dt.Rows[0]["nReplyStatus"]);
                    strContent = Convert.ToString(dt.Rows[0]["sContent"]);
                    strSubCategory = Convert.ToString(dt.Rows[0]["nSubCategoryId"]);
                    strAdminName = Convert.ToString(dt.Rows[0]["sAdminName"]);
                }
            }
            else
            {
                retVal.ResponseStatus = false;
                retVal.Messages.Add("No Mails");
            }
            return retVal;
        }
        #endregion
    }
}
