/*
 * Turns an HTTP request into a fixed-layout binary message and writes it to a message queue, then
 * writes a one-line status to the response. On the first load, Page_Load reads settings and query
 * values and gets the dealer code, group code and manager version, either as fixed values or from
 * SetOdinInfo. SetOdinInfo first calls GetUserDetails, which fills the shared RMSMsmqpath and
 * OMConString fields. SetOdinInfo then uses OMConString for its database lookups. FormRMSQSRequest
 * then either skips the queue for versions CheckForIntegratedManager accepts, or packs the fields
 * into one of two byte layouts and writes them to RMSMsmqpath.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MSMQHandler;


public partial class _RMSQSRequest : System.Web.UI.Page
{
    /// <summary>
    /// Page_Load overwrites both flags from configuration on every first load, and the code
    /// compares them only with the exact, case-sensitive strings "N" and "Y".
    /// </summary>
    public string RMSActiveStatus = "N";
    public string UseDefaultOdinManagerVersion = "Y";
    /// <summary>
    /// GetUserDetails sets these and later methods read them, so GetUserDetails must run before
    /// SetOdinInfo opens its database and before FormRMSQSRequest writes to the queue.
    /// </summary>
    public string RMSMsmqpath = string.Empty;
    public string OMConString = string.Empty;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Postbacks do nothing; no message is sent and nothing is written to the response.
            if (!Page.IsPostBack)
            {

                RMSMsmqpath = string.Empty;
                OMConString = string.Empty;
                // When a setting is missing or empty, it falls back to "N". The default-version
                // shortcut below therefore runs only when USE_DEFAULT_ODINMANAGER_VERSION is set
                // to "Y".
                RMSActiveStatus = string.IsNullOrEmpty(ConfigurationManager.AppSettings["RMS_ACTIVE_STATUS"]) ? "N" : Convert.ToString(ConfigurationManager.AppSettings["RMS_ACTIVE_STATUS"]);
                UseDefaultOdinManagerVersion = string.IsNullOrEmpty(ConfigurationManager.AppSettings["USE_DEFAULT_ODINMANAGER_VERSION"]) ? "N" : Convert.ToString(ConfigurationManager.AppSettings["USE_DEFAULT_ODINMANAGER_VERSION"]);
                string strUserId = "";
                string strGroupId = "";
                string strDealerId = "";
                string strGroupDealerId = "";
                string strOptType = "";
                string stRequestId = "";
                // The default "OFF" means GetUserDetails never receives null from here. Any value
                // other than exactly "ON" takes the application-configuration branch.
                string strSingleInterfaceFlag = "OFF";

                if (Request["UserId"] != null)
                {
                    strUserId = Convert.ToString(Request["UserId"]);
                }
                else
                {
                    strUserId = "";
                }

                if (Request["GroupId"] != null)
                {
                    strGroupId = Convert.ToString(Request["GroupId"]);
                }
                else
                {
                    strGroupId = "";
                }

                if (Request["SingleInterfaceFlag"] != null)
                {
                    strSingleInterfaceFlag = Convert.ToString(Request["SingleInterfaceFlag"]);
                }

                strUserId = strUserId.Trim();
                // The trimmed user id is stored in session before any lookup, even if the request
                // later fails.
                Session["UserId"] = strUserId;
                strGroupId = strGroupId.Trim();
                strSingleInterfaceFlag = strSingleInterfaceFlag.Trim();

                string[] odinInfo = new string[3];
                // The "-" placeholders pass the non-blank check below without a database call.
                // GetUserDetails is not called on this path, so RMSMsmqpath keeps the empty value
                // set above.
                if (RMSActiveStatus == "N" && UseDefaultOdinManagerVersion == "Y")
                {
                    odinInfo[0] = "-";
                    odinInfo[1] = "-";
                    odinInfo[2] = "10.0.0.5";
                }
                else
                {
                    odinInfo = SetOdinInfo(strUserId, strGroupId, strSingleInterfaceFlag);
                }
                strDealerId = odinInfo[0];
                strGroupDealerId = odinInfo[1];

                if (Request["OptType"] != null)
                {
                    strOptType = Convert.ToString(Request["OptType"]);
                }
                else
                {
                    strOptType = "";
                }

                // All three values must be non-blank. The message below names only dealer and
                // group, but it is also written when OptType is missing.
                if (strDealerId.Trim() != "" && strGroupDealerId.Trim() != "" && strOptType.Trim() != "")
                {
                    short msgCode = 30180;
                    string strTranReqID = "";
                    // A non-numeric OptType throws here. The outer catch logs the error and
                    // nothing is written to the response.
                    int iRequestType = Convert.ToInt32(strOptType);
                    string strCurDatetime;
                    DateTime nowdateTimestamp = DateTime.Now;
                    strCurDatetime = nowdateTimestamp.ToString("ddMMyyHHmmss");
                    // For example, user "U1" with OptType "3" gives "U1-3-" followed by twelve
                    // digits for day, month, two-digit year, hour, minute and second. Two requests
                    // with the same user and type in the same second get the same id.
                    stRequestId = strUserId.Trim() + "-" + iRequestType.ToString() + "-" + strCurDatetime.Trim();
                    strTranReqID = stRequestId;
                    if (strTranReqID.Trim() != "")
                    {
                        if (FormRMSQSRequest(msgCode, strDealerId, strUserId.Trim(), strGroupDealerId, strGroupId.Trim(), iRequestType, strTranReqID, strSingleInterfaceFlag, odinInfo[2]) == "Y")
                            Response.Write("Request sent successfully");
                        else
                            Response.Write("Request sending failed");
                    }

                }
                else
                {
                    Response.Write("Dealer Id or Group Id is empty");
                    LORVETRO.LogWriter.WriteLog("RMSQSRequest.aspx", "Page_Load", "Dealer Id or Group Id is empty");
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, so the client may get an empty response.
            LORVETRO.LogWriter.WriteLog("RMSQSRequest.aspx", "Page_Load", ex.ToString());
        }
    }

    /// <summary>
    /// Returns dealer code, group code and manager version in that order, from the first row only.
    /// An element stays "" when nothing is found or when an exception stops the method part way, so
    /// Page_Load's blank check rejects such results.
    /// </summary>
    private string[] SetOdinInfo(string strUserId, string strGroupId, string strSingleInterface)
    {
        string[] tempOdinInfo = new string[3];
        try
        {
            tempOdinInfo[0] = "";
            tempOdinInfo[1] = "";
            tempOdinInfo[2] = "";

            // This call must come first because it sets OMConString, which the next line uses.
            GetUserDetails(strUserId, strGroupId, strSingleInterface);

            Database db = DatabaseFactory.CreateDatabase(OMConString, true);
            DataSet dscommDet = db.ExecuteDataSet("stp_GetDealerCodeDetails", strUserId, strGroupId);
            if (dscommDet != null)
            {
                if (dscommDet.Tables.Count > 0)
                {
                    if (dscommDet.Tables[0].Rows.Count > 0)
                    {
                        tempOdinInfo[0] = Convert.ToString(dscommDet.Tables[0].Rows[0]["sDealerCode"]).Trim();
                        tempOdinInfo[1] = Convert.ToString(dscommDet.Tables[0].Rows[0]["sGroupCode"]).Trim();
                    }
                }
            }

            if (db == null)
            {
                db = DatabaseFactory.CreateDatabase(OMConString, true);
            }

            // ExecuteScalar takes the first column of the first row and returns null when there
            // are no rows, which leaves the version "". A DBNull value also becomes "" through
            // Convert.ToString.
            object odinManagerVersion = db.ExecuteScalar(CommandType.Text, "select nVersionNumber from tbl_ManagerVersion");
            if (odinManagerVersion != null)
            {
                tempOdinInfo[2] = Convert.ToString(odinManagerVersion);
            }
        }
        catch (Exception ex)
        {
            LORVETRO.LogWriter.WriteLog("RMSQSRequest.aspx", "SetOdinInfo", ex.ToString());
        }
        return tempOdinInfo;
    }

    /// <summary>
    /// Both fields are cleared first, so a lookup that finds nothing or fails leaves them empty
    /// rather than holding values from an earlier call.
    /// </summary>
    public void GetUserDetails(string UserId, string GroupId, string SingleInterFaceFlag)
    {
        try
        {
            DataSet dsodinInfo = new DataSet();
            RMSMsmqpath = string.Empty;
            OMConString = string.Empty;

            if (SingleInterFaceFlag != null)
            {
                // With "ON", the queue path and connection string come per user and group from a
                // separate configuration database. If no row comes back, both fields stay empty.
                if (SingleInterFaceFlag == "ON")
                {
                    Database db = DatabaseFactory.CreateDatabase(CommonMethods.ODINCONFIGConString, true);
                    dsodinInfo = db.ExecuteDataSet("stp_GetDietOdinConfiguration", UserId, GroupId);

                    if (dsodinInfo != null)
                    {
                        if (dsodinInfo.Tables[0].Rows.Count > 0)
                        {
                            RMSMsmqpath = Convert.ToString(dsodinInfo.Tables[0].Rows[0]["sOCFVRequestPath"]);
                            OMConString = Convert.ToString(dsodinInfo.Tables[0].Rows[0]["sOCOdinDSNString"]);
                        }
                    }
                }
                else
                {
                    // For any other flag value, both settings come from application-wide
                    // configuration.
                    RMSMsmqpath = Convert.ToString(ConfigurationManager.AppSettings["RMSQSRequestPath"]);
                    OMConString = Convert.ToString(CommonMethods.OMConString);
                }
            }
        }
        catch (Exception ex)
        {
            LORVETRO.LogWriter.WriteLog("RMSQSRequest.aspx", "GetUserDetails", ex.ToString());
        }
    }

    /// <summary>
    /// Returns true only when the version is a key in the list and RMSActiveStatus is "N". Key
    /// matching follows that dictionary's comparer.
    /// </summary>
    private bool CheckForIntegratedManager(string strManagerVersion)
    {
        bool isIntegrated = false;
        try
        {
            if (CommonMethods.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(strManagerVersion) && RMSActiveStatus == "N")
            {
                isIntegrated = true;
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return isIntegrated;
    }

    /// <summary>
    /// Returns "Y" when the message was written or deliberately skipped, and "N" when any step
    /// throws.
    /// </summary>
    private string FormRMSQSRequest(short iMsgCode, string sDealerCode, string sDealerID, string sGroupCode, string sGroupID, int iRequestType, string sTranReqID, string sSingleInterfaceFlag, string strmanagerVersion)
    {
        string strStatus = "N";
        DataTable dtTakeOver = new DataTable();
        try
        {
            // Integrated versions bypass the queue and still report success to Page_Load.
            if (CheckForIntegratedManager(strmanagerVersion))
            {
                LORVETRO.LogWriter.WriteLog("Request not to written to queue as Bulk Insert Mode value is 1", "FormRMSQSRequest", "");
                strStatus = "Y";
            }
            else
            {
                byte[] arMsgCode;
                byte[] arDealerCode;
                byte[] arDealerID;
                byte[] arGroupCode;
                byte[] arGroupID;
                byte[] arRequestType;
                byte[] arTranReqID;
                byte[] arMsg;
                // 97 is where the last field ends: the transaction id starts at offset 72 and has
                // room for 25 bytes.
                short spRMSQSRequestMsgSize = 97;
                int lenadjust = 2;

                // BitConverter uses host byte order and gives 2 bytes for the short and 4 for the
                // int. ASCII encoding turns non-ASCII characters into '?'.
                arMsgCode = BitConverter.GetBytes(iMsgCode);
                arDealerCode = Encoding.ASCII.GetBytes(sDealerCode);
                arDealerID = Encoding.ASCII.GetBytes(sDealerID);
                arGroupCode = Encoding.ASCII.GetBytes(sGroupCode);
                arGroupID = Encoding.ASCII.GetBytes(sGroupID);
                arRequestType = BitConverter.GetBytes(iRequestType);
                arTranReqID = Encoding.ASCII.GetBytes(sTranReqID);

                string sRMSQSRequestPath = RMSMsmqpath;
				
				if (strmanagerVersion == "7.10" ||  strmanagerVersion == "9.1.0.5")
				{
                    arMsg = new byte[spRMSQSRequestMsgSize];

                    // The message code goes at offset 7. Text fields go at 24, 30, 46, 52 and 72
                    // with caps of 6, 16, 6, 16 and 25 bytes, and the request type goes at 68.
                    // Longer text is cut off, shorter text leaves the rest of its field as zero
                    // bytes.
                    System.Buffer.BlockCopy(arMsgCode, 0, arMsg, 7, arMsgCode.Length);
                    System.Buffer.BlockCopy(arDealerCode, 0, arMsg, 24, Math.Min(arDealerCode.Length, 6));
                    System.Buffer.BlockCopy(arDealerID, 0, arMsg, 30, Math.Min(arDealerID.Length, 16));
                    System.Buffer.BlockCopy(arGroupCode, 0, arMsg, 46, Math.Min(arGroupCode.Length, 6));
                    System.Buffer.BlockCopy(arGroupID, 0, arMsg, 52, Math.Min(arGroupID.Length, 16));
                    System.Buffer.BlockCopy(arRequestType, 0, arMsg, 68, arRequestType.Length);
                    System.Buffer.BlockCopy(arTranReqID, 0, arMsg, 72, Math.Min(arTranReqID.Length, 25));

                    QueueWriter objQueueWriter;
                    objQueueWriter = new QueueWriter(@sRMSQSRequestPath, QueueWriter.MessageFormat.Binary, "RMSQSRequestMsg", 80);
                    objQueueWriter.WriteQueue(arMsg);

                }
				else
                {
                    // This buffer is 99 bytes. The message code stays at offset 7, every later
                    // field moves 2 bytes further on, and bytes 24 and 25 stay zero.
                    arMsg = new byte[(spRMSQSRequestMsgSize + lenadjust)];

                    System.Buffer.BlockCopy(arMsgCode, 0, arMsg, 7, arMsgCode.Length);
                    System.Buffer.BlockCopy(arDealerCode, 0, arMsg, (24 + lenadjust), Math.Min(arDealerCode.Length, 6));
                    System.Buffer.BlockCopy(arDealerID, 0, arMsg, (30 + lenadjust), Math.Min(arDealerID.Length, 16));
                    System.Buffer.BlockCopy(arGroupCode, 0, arMsg, (46 + lenadjust), Math.Min(arGroupCode.Length, 6));
                    System.Buffer.BlockCopy(arGroupID, 0, arMsg, (52 + lenadjust), Math.Min(arGroupID.Length, 16));
                    System.Buffer.BlockCopy(arRequestType, 0, arMsg, (68 + lenadjust), arRequestType.Length);
                    System.Buffer.BlockCopy(arTranReqID, 0, arMsg, (72 + lenadjust), Math.Min(arTranReqID.Length, 25));

                    QueueWriter objQueueWriter;
                    objQueueWriter = new QueueWriter(@sRMSQSRequestPath, QueueWriter.MessageFormat.Binary, "RMSQSRequestMsg", 80);
                    objQueueWriter.WriteQueue(arMsg);

                }

                // This is logged only after WriteQueue returns. If the write throws, the catch
                // below logs the error and the method returns "N".
                LORVETRO.LogWriter.WriteLog("Request written to queue", "FormRMSQSRequest", "");

                strStatus = "Y";
            }
        }
        catch (Exception ex)
        {
            LORVETRO.LogWriter.WriteLog("RMSQSRequest.aspx", "FormRMSQSRequest", ex.ToString().Trim());
            strStatus = "N";
        }

        return strStatus;
    }
}
