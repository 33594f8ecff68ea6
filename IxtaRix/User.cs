/*
 * Holds a user's login and permission state and loads it through stored procedures on three
 * databases: WEBADMIN, the order interface (OC) profile database and the ODIN manager (OM)
 * database. A login goes either to WEBADMIN through SubmitLoginRequest, or to the gateway through
 * SubmitLoginRequestToGateway, which queues the request and then polls the OC database. Both set
 * the shared fields strAuthCode, strAuthMsg, strOCToken and bIsLogonSuccess. Several loaders take
 * a data set that was already fetched and query the database only when it is missing, so one round
 * trip can feed them all. Segment permissions are kept as maps from market segment id to "ON" or
 * "OFF".
 */
using DaldeRel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;

namespace IxtaRix
{
    /// <summary>
    /// The user's state that the other parts of User read, and its loaders: login details from
    /// WEBADMIN, the order interface (OC) and the ODIN manager, allowed segments and products, MPINs.
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// SetUserODINDetails copies these two from the nLoginAllowed and nMarginPlusAllowed
        /// columns of the WEBADMIN login row.
        /// </summary>
        private int iLoginAllowed;
        private int iMarginPlusAllowed;
        /// <summary>
        /// LoadAllowedProducts fills these three and intUserProductAllowed from table 1 of the
        /// WEBADMIN login details, and keeps their old values when that table has no row.
        /// </summary>
        private int iMarginAllowed;
        private long iBracketOrderAllowedSegments;
        private long intUserProductAllowed;
        private long intAMOLicenseAllowedForUser;
        private bool bAMOLicense;
        private bool bShowMarginOnOrderEntry;
        private bool IsEdisForMTF;
        private bool IsJUMPBothLTPAndTrigPrice;
        private string strExchangeAllowed;
        private string strAdminSqOffAllowed;
        private string strMISPassword;
        private string _VendorId;
        private string _NewsVendorId;
        private string _NewsCategories;
        /// <summary>
        /// These three maps go from segment id (as text) to "ON" or "OFF". The loaders replace a
        /// whole map rather than clearing it, so a reference taken earlier through a property keeps
        /// the old contents.
        /// </summary>
        private Dictionary<string, string> dExchangesAllowed = new Dictionary<string, string>();
        private Dictionary<string, string> dLoginAllowed = new Dictionary<string, string>();
        private Dictionary<string, string> dMarginPlusAllowed = new Dictionary<string, string>();
        /// <summary>
        /// Maps a segment id to its product types text from stp_GetCRPProductTypes, and is replaced
        /// as a whole by LoadAllowedCRPProducts.
        /// </summary>
        private Dictionary<string, string> dCRPProductTypesAllowed = new Dictionary<string, string>();
        private Dictionary<string, string> dVendorCategories = new Dictionary<string, string>();
        private Dictionary<int, string> dcDQData = new Dictionary<int, string>();
        private Dictionary<int, int> dcMarketProtectionPercentage = new Dictionary<int, int>();
        private List<string> lstMCXSXFIMInstruments = new List<string>();

        public bool IsNSEFAOCOLAllowed { get; set; }
        public string NSEEQParticipantID { get; set; }
        public string NSEDERVParticipantID { get; set; }
        public string NSXParticipantID { get; set; }
        public string BSECDXParticipantID { get; set; }
        public string DGCXParticipantID { get; set; }
        public string BSEPartType { get; set; }
        public string UserOnlineMsgMode { get; set; }
        public string SSOTokenId { get; set; }
        public string SSOAPPId { get; set; }
        public int OdinCategory { get; set; }
        /// <summary>
        /// The login methods overwrite the backing field with the session id that the order
        /// interface or WEBADMIN returns.
        /// </summary>
        public string OCToken { get { return strOCToken; } set { strOCToken = value; } }
        public string OCTransactionId { get; set; }
        public string ClientIPAddress { get { return strClientIPAddr; } set { strClientIPAddr = value; } }
        public double MCXSXEQ_DQPerc { get; set; }
        public double MCXSXFAO_DQPerc { get; set; }
        public long ProductAllowedForUser { get { return intUserProductAllowed; } }
        public Dictionary<string, string> ExchangesAllowed { get { return dExchangesAllowed; } }
        public Dictionary<string, string> LoginAllowed { get { return dLoginAllowed; } }
        public Dictionary<string, string> MarginPlusAllowed { get { return dMarginPlusAllowed; } }
        public Dictionary<string, string> CRPProductTypesAllowed { get { return dCRPProductTypesAllowed; } }
        public DataTable MWProfiles { get; set; }
        public DataTable ProfileList { get; set; }

        // a user whose state is filled afterwards
        public User()
        {
        }

        // the login data is valid when the ids are given and a password, or an SSO token, is
        private bool ValidateData(string strUserId, string strPwd, string strNewPwd, string strGroupId, bool bLoginBySSOToken)
        {
            // Only the user id is checked, and the password too when SSO is not used. For example,
            // user "A1" with an empty password is valid under SSO and invalid otherwise.
            return !string.IsNullOrEmpty(strUserId) && (bLoginBySSOToken || !string.IsNullOrEmpty(strPwd));
        }

        // { ProfileId, ProfileName } of the user's default market watch profile, or { "-1", "" }
        public string[] DefaultProfile()
        {
            return ProfileOfKind("bDefault");
        }

        // { ProfileId, ProfileName } of the profile last viewed on mobile, or { "-1", "" }
        public string[] LastViewedMobileProfile()
        {
            return ProfileOfKind("bLastViewedMobile");
        }

        /// <summary>
        /// Returns the id and name of the first ProfileList row whose flag column holds exactly
        /// "1". A missing table, a missing column or no flagged row gives { "-1", "" }, and DBNull
        /// in the flag counts as not set.
        /// </summary>
        private string[] ProfileOfKind(string strFlagColumn)
        {
            if (ProfileList != null && ProfileList.Columns.Contains(strFlagColumn))
                foreach (DataRow dr in ProfileList.Rows)
                    if (Convert.ToString(dr[strFlagColumn]) == "1")
                        return new[] { Convert.ToString(dr["ProfileId"]), Convert.ToString(dr["ProfileName"]) };
            return new[] { "-1", string.Empty };
        }

        /// <summary>
        /// Table 0 of this result is read by SetUserODINDetails and table 1 by LoadAllowedProducts.
        /// Each shown call passes the HA user id from configuration as the third value.
        /// </summary>
        private DataSet GetWALoginRelatedDetails(string strUserId, string strGroupId, string strOCUserIdForHA)
        {
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            return oDB.ExecuteDataSet("stp_GetWALoginRelatedDetails", strUserId, strGroupId, strOCUserIdForHA);
        }

        private DataSet GetOCLoginRelatedDetails(string strUserId, string strOCCounter, string strFromSessionLogin, string strPassword, string strHexPassword, string strOCConnection)
        {
            Database oDB = DatabaseFactory.CreateDatabase(strOCConnection, true);
            return oDB.ExecuteDataSet("stp_GetOCLoginRelatedDetails", strUserId, strOCCounter, strFromSessionLogin, strPassword, strHexPassword);
        }

        private DataSet GetODINLoginRelatedDetails(string strUserId, string strOMConnection)
        {
            Database oDB = DatabaseFactory.CreateDatabase(strOMConnection, true);
            return oDB.ExecuteDataSet("stp_GetODINLoginRelatedDetails", strUserId);
        }

        /// <summary>
        /// Takes sGroupId from the first row of an OC login set that has one, and calls
        /// stp_GetGroupId only otherwise. A null or DBNull answer becomes an empty string through
        /// Convert.ToString.
        /// </summary>
        private static string GetGroupId(string strUserId, string strOCConnection, DataSet dsOCLogin = null)
        {
            if (dsOCLogin != null && dsOCLogin.Tables.Count > 0 && dsOCLogin.Tables[0].Columns.Contains("sGroupId") && dsOCLogin.Tables[0].Rows.Count > 0)
                return Convert.ToString(dsOCLogin.Tables[0].Rows[0]["sGroupId"]);
            Database oDB = DatabaseFactory.CreateDatabase(strOCConnection, true);
            return Convert.ToString(oDB.ExecuteScalar("stp_GetGroupId", strUserId));
        }

        // the user's login switches and identity from the WEBADMIN login details (table 0)
        private void SetUserODINDetails(string strUserId, string strGroupId, string strWebAdminConnection, DataSet dsWALogin = null)
        {
            if (dsWALogin == null)
                dsWALogin = GetWALoginRelatedDetails(strUserId, strGroupId, GenericConfigManager.OCUserIdForHA);
            // With no row the method returns before setting anything, so UserId, GroupId and the
            // flags keep their earlier values.
            if (dsWALogin == null || dsWALogin.Tables.Count == 0 || dsWALogin.Tables[0].Rows.Count == 0)
                return;
            DataRow dr = dsWALogin.Tables[0].Rows[0];
            // The private flag and the property are set from the same "1" test, so any other
            // value, DBNull included, gives false for both.
            bLoginThroughOdin = LoginThroughOdin = Convert.ToString(dr["bLoginThroughOdin"]) == "1";
            bOdinUser = OdinUser = Convert.ToString(dr["bOdinUser"]) == "1";
            UserUniqueId = Convert.ToString(dr["nWAUserId"]);
            UserCode = Convert.ToString(dr["sUserCode"]);
            UserId = strUserId;
            GroupId = strGroupId;
            // Convert.ToInt32 throws on DBNull, so the procedure must return numbers in these two
            // columns.
            iLoginAllowed = Convert.ToInt32(dr["nLoginAllowed"]);
            iMarginPlusAllowed = Convert.ToInt32(dr["nMarginPlusAllowed"]);
        }

        // the market segments the dealer may trade: ODIN login details table 2 (nMarketSegmentId, nValue)
        private void LoadAllowedMarketSegments(string strUserId, string strOMConnection, string strGroupCode = null, DataSet dsODINLogin = null)
        {
            dExchangesAllowed = new Dictionary<string, string>();
            // Table 2 of an ODIN login set is used when the set has at least three tables.
            // Otherwise the procedure is called with the given group code, or with GroupCode when
            // none is given.
            DataTable dtSegments = dsODINLogin != null && dsODINLogin.Tables.Count > 2 ? dsODINLogin.Tables[2]
                : DatabaseFactory.CreateDatabase(strOMConnection, true).ExecuteDataSet("stp_GetAllowedMarketSegments", strUserId, strGroupCode ?? GroupCode).Tables[0];
            foreach (DataRow dr in dtSegments.Rows)
                dExchangesAllowed[dr["nMarketSegmentId"].ToString()] = dr["nValue"].ToString() == "1" ? "ON" : "OFF";
        }

        // a segment is allowed when its bit is set in the mask (stp_GetMarketSegmentMaster: nMarketSegmentId, nMask)
        private static Dictionary<string, string> SegmentsOfMask(int iMask, string strConnection)
        {
            Dictionary<string, string> dSegments = new Dictionary<string, string>();
            Database oDB = DatabaseFactory.CreateDatabase(strConnection, true);
            // Every segment in the master gets an entry, so a disallowed one shows as "OFF" rather
            // than missing. For example, mask 5 (binary 101) with nMask 4 gives 4, so "ON"; with
            // nMask 2 it gives 0, so "OFF".
            foreach (DataRow dr in oDB.ExecuteDataSet("stp_GetMarketSegmentMaster").Tables[0].Rows)
                dSegments[dr["nMarketSegmentId"].ToString()] = (iMask & Convert.ToInt32(dr["nMask"])) != 0 ? "ON" : "OFF";
            return dSegments;
        }

        private void LoadLoginAllowed(int iMask, string strConnection)
        {
            dLoginAllowed = SegmentsOfMask(iMask, strConnection);
        }

        private void LoadMarginPlusAllowed(int iMask, string strConnection)
        {
            dMarginPlusAllowed = SegmentsOfMask(iMask, strConnection);
        }

        private void LoadAllowedProducts()
        {
            // Fetches the WEBADMIN details afresh with the stored user and group ids and passes no
            // ODIN set.
            LoadAllowedProducts(GetWALoginRelatedDetails(strUserId, strGroupId, GenericConfigManager.OCUserIdForHA), null);
        }

        // product switches from the WEBADMIN login details (table 1: nProductAllowed, nMarginAllowed, nBracketOrderSegments)
        private void LoadAllowedProducts(DataSet dsWALogin, DataSet dsODINLogin)
        {
            if (dsWALogin != null && dsWALogin.Tables.Count > 1 && dsWALogin.Tables[1].Rows.Count > 0)
            {
                DataRow dr = dsWALogin.Tables[1].Rows[0];
                // The value is read as a 32-bit int, so it must fit in int, and is then widened
                // into the long field.
                intUserProductAllowed = Convert.ToInt32(dr["nProductAllowed"]);
                iMarginAllowed = Convert.ToInt32(dr["nMarginAllowed"]);
                iBracketOrderAllowedSegments = Convert.ToInt64(dr["nBracketOrderSegments"]);
            }
        }

        // product types per segment (stp_GetCRPProductTypes: nMarketSegmentId, sProductTypes)
        private void LoadAllowedCRPProducts(DataSet dsCRPProducts)
        {
            // Without a given set, the product types are read from the OC profile database using
            // the stored user and group ids.
            if (dsCRPProducts == null)
                dsCRPProducts = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString, true).ExecuteDataSet("stp_GetCRPProductTypes", strUserId, strGroupId);
            dCRPProductTypesAllowed = new Dictionary<string, string>();
            foreach (DataRow dr in dsCRPProducts.Tables[0].Rows)
                dCRPProductTypesAllowed[dr["nMarketSegmentId"].ToString()] = dr["sProductTypes"].ToString();
        }

        private string GetUserName()
        {
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // Convert.ToString turns a missing or DBNull name into an empty string.
            return Convert.ToString(oDB.ExecuteScalar("stp_GetUserName", strUserId, strGroupId));
        }

        /// <summary>
        /// Uses its parameters, not the stored ids, and sets UserCode and GroupCode from the first
        /// row; with no row both keep their earlier values.
        /// </summary>
        private void GetUserAccountDetails(string strUserId, string strGroupId, string strProductId)
        {
            Database oDB = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString, true);
            DataSet ds = oDB.ExecuteDataSet("stp_GetUserAccountDetails", strUserId, strGroupId, strProductId);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                UserCode = Convert.ToString(ds.Tables[0].Rows[0]["sUserCode"]);
                GroupCode = Convert.ToString(ds.Tables[0].Rows[0]["sGroupCode"]);
            }
        }

        /// <summary>
        /// Reads from the OM database with the stored ids. Both codes are trimmed, unlike in
        /// GetUserAccountDetails, so padding in the table does not reach UserCode or GroupCode.
        /// </summary>
        private void GetDelearCodeDetails()
        {
            Database oDB = DatabaseFactory.CreateDatabase(userinfo.OMConString, true);
            DataSet ds = oDB.ExecuteDataSet("stp_GetDealerCodeDetails", strUserId, strGroupId);
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                UserCode = Convert.ToString(ds.Tables[0].Rows[0]["sDealerCode"]).Trim();
                GroupCode = Convert.ToString(ds.Tables[0].Rows[0]["sGroupCode"]).Trim();
            }
        }

        // the login at the order interface, through the gateway's login queue (code 269)
        private void SendLoginRequest(string strPwd, string strNewPwd, string strClientIP, int iProductMode, bool bForceLogin, bool bLoginBySSOToken,
                                      string strSSOToken, string strHexOCLoginPassword, string strOCCounter, string strFromSessionLogin,
                                      DataSet dsWALogin, DataSet dsOCLogin, DataSet dsODINLogin)
        {
            // The gateway receives the hex form of the password. The product switches are loaded
            // only after a successful logon, from the WEBADMIN set the caller fetched.
            SubmitLoginRequestToGateway(strHexOCLoginPassword, strNewPwd, strClientIP, iProductMode, 269);
            if (bIsLogonSuccess)
                LoadAllowedProducts(dsWALogin, dsODINLogin);
        }

        private void SubmitLoginRequestToWebdmin(string strPwd, string strNewPwd, string strWebAdminConnection, bool bForceLogin, bool bLoginBySSOToken, string strSSOToken, int iProductMode)
        {
            // Values go by position in the procedure's order: user, group, password, new password,
            // client IP, product mode and force flag (1 or 0). An empty new password is sent as an
            // empty string, not encrypted.
            SubmitLoginRequest(strWebAdminConnection, "stp_WALogin", strUserId, strGroupId, GenericMethods.EncryptPassword(strPwd),
                               string.IsNullOrEmpty(strNewPwd) ? string.Empty : GenericMethods.EncryptPassword(strNewPwd), strClientIPAddr, iProductMode, bForceLogin ? 1 : 0);
        }

        private void AuthenticateRequest(string strPwd, string strNewPwd, string strClientIP, int iProductMode, bool bForceLogin)
        {
            // Uses the same gateway login code (269) as SendLoginRequest, but with the password as
            // given and no new password, and it loads no products afterwards.
            SubmitLoginRequestToGateway(strPwd, string.Empty, strClientIP, iProductMode, 269);
        }

        // the change of password at the order interface carries the session token (code 271)
        private void SendChangePasswordReqeust(string strPwd, string strNewPwd, string strClientIP, int iProductMode, bool bForceLogin, string strSessionId)
        {
            // strSessionId is not passed on; the token sent is the stored strOCToken, which
            // SubmitLoginRequestToGateway hands to the gateway.
            SubmitLoginRequestToGateway(strPwd, strNewPwd, strClientIP, iProductMode, 271);
        }

        // writes the request on the gateway's login queue (OCMsmqpath), waits LOGIN_SLEEP_INTERVAL and reads the answer
        // that the order interface leaves in the OC profile database, LOGIN_DBPOLL_COUNT times at most
        private void SubmitLoginRequestToGateway(string strPwd, string strNewPwd, string strClientIP, int iProductMode, int iMsgCode)
        {
            // The request id is the user id, a dash, and the time as day, month, two-digit year,
            // hours, minutes and seconds, so two requests by one user within the same second share
            // an id.
            string strTransReqId = strUserId + "-" + DateTime.Now.ToString("ddMMyyHHmmss");
            string strRequest = GatewayManager.SumitLoginRequestToGateway(strUserId, strPwd, strNewPwd, strGroupId, strTransReqId, strClientIP, iProductMode, iMsgCode, SSOEnabled, strOCToken);
            Dictionary<string, string> dcResponse;
            // The result is reset to failure (code "1" and its message) before anything is sent. A
            // queue error, or no answer within the polls, therefore leaves the user not logged on
            // with that message.
            bIsLogonSuccess = false;
            strAuthCode = "1";
            strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
            // If the queue write fails the method returns at once without polling. dcResponse
            // holds the gateway's direct answer, which a REST gateway needs below.
            if (GatewayManager.WriteRequestToQueueforLoginLogout(strRequest, userinfo.OCMsmqpath, out dcResponse) != (int)ServiceTaskStatus.SUCCESS)
                return;
            // Each poll sleeps before it reads, so even a prompt answer costs one interval. The
            // longest wait is LOGIN_DBPOLL_COUNT intervals, for example 10 polls of 500 ms give
            // about 5 seconds.
            for (int i = 0; i < ConfigManager.LOGIN_DBPOLL_COUNT; i++)
            {
                System.Threading.Thread.Sleep(ConfigManager.LOGIN_SLEEP_INTERVAL);
                DataSet ds = GetAllOCDetailsForUser(UserCode, strExchangeAllowed);
                // For a REST gateway, the data set and the queued call's answer go to
                // InsertOCRestResponse, and its result replaces the data set.
                if (ds != null && CommonMethods.IsRestCall(userinfo.OCMsmqpath))
                    ds = GatewayManager.InsertOCRestResponse(ds, dcResponse);
                // Only a first row whose nLogonStatus is "1" ends the polling; any other status
                // keeps it going.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && Convert.ToString(ds.Tables[0].Rows[0]["nLogonStatus"]) == "1")
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    strAuthCode = Convert.ToString(dr["nLogonStatusCode"]);
                    strAuthMsg = Convert.ToString(dr["sLogonMessage"]);
                    strOCToken = Convert.ToString(dr["sSessionId"]);
                    // Code "0" or the change-password code count as logged on, so a user who must
                    // change the password still gets a session token.
                    bIsLogonSuccess = strAuthCode == "0" || strAuthCode == ((int)LoginAuthMessageCodes.ChangePasswordRequest).ToString();
                    return;
                }
            }
        }

        // a login procedure answers sAuthCode (0 = logged in), sAuthMsg and the session token sOCToken
        private void SubmitLoginRequest(string strConnection, string strProcedure, params object[] values)
        {
            Database oDB = DatabaseFactory.CreateDatabase(strConnection, true);
            DataSet ds = oDB.ExecuteDataSet(strProcedure, values);
            // This expects at least one table with one row; an empty answer throws here.
            DataRow dr = ds.Tables[0].Rows[0];
            strAuthCode = Convert.ToString(dr["sAuthCode"]);
            strAuthMsg = Convert.ToString(dr["sAuthMsg"]);
            strOCToken = Convert.ToString(dr["sOCToken"]);
            bIsLogonSuccess = strAuthCode == "0" || strAuthCode == ((int)LoginAuthMessageCodes.ChangePasswordRequest).ToString();
        }

        // mails the user the text of the template file with its tags (tag map lines "TAG=column") filled in
        private string SendMailToUser(string strUserId, DataTable dtUser, string strTemplatePath, string strTagMapPath, string strNewPwd, string strWebAdminConnection)
        {
            string strBody = System.IO.File.ReadAllText(strTemplatePath);
            foreach (string strLine in System.IO.File.ReadAllLines(strTagMapPath))
            {
                string[] arrTag = strLine.Split('=');
                // A line "TAG=column" replaces every TAG in the template with that column of the
                // first user row, for example "{NAME}=sName". Lines without exactly one '=', or
                // naming a column the table lacks, are skipped.
                if (arrTag.Length == 2 && dtUser.Columns.Contains(arrTag[1]))
                    strBody = strBody.Replace(arrTag[0], Convert.ToString(dtUser.Rows[0][arrTag[1]]));
            }
            // The new password is inserted after the mapped tags, so a mapped value that holds
            // {NEWPASSWORD} is replaced as well.
            strBody = strBody.Replace("{NEWPASSWORD}", strNewPwd);
            using (SmtpClient smtp = new SmtpClient(ConfigManager.SMTP_SERVER_IPADDR, ConfigManager.SMTP_SERVER_PORT))
            {
                smtp.Credentials = new System.Net.NetworkCredential(ConfigManager.SMTP_SERVER_USENAME, ConfigManager.SMTP_SERVER_PASSWORD);
                // The SMTP user name is also the sender address, and the recipient is sEmail of
                // the first row. A failed send throws, so "0" is returned only after the mail is
                // sent.
                smtp.Send(ConfigManager.SMTP_SERVER_USENAME, Convert.ToString(dtUser.Rows[0]["sEmail"]), "Password changed", strBody);
            }
            return "0";
        }

        // saves, resets or ends the expiry of the user's MPIN (stp_SetUserMPIN answers Valid = 1 when done)
        private DataSet SetUserMPIN(int iAction, string strUserId, string strGroup, string strMPIN = "")
        {
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // Values go by position as action, user, group and MPIN; an omitted MPIN is sent as an
            // empty string, not NULL.
            return oDB.ExecuteDataSet("stp_SetUserMPIN", iAction, strUserId, strGroup, strMPIN);
        }

        private List<string> GetUserOldMPINs(string strUserId, string strGroup)
        {
            List<string> lstMPINs = new List<string>();
            Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            // Collects sMPIN from every row of table 0, in the order the procedure returns them.
            foreach (DataRow dr in oDB.ExecuteDataSet("stp_GetUserOldMPINs", strUserId, strGroup).Tables[0].Rows)
                lstMPINs.Add(Convert.ToString(dr["sMPIN"]));
            return lstMPINs;
        }
    }
}
