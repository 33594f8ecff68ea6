/*
 * Authenticates a user's password and logs users out, then loads per-user trading settings into
 * fields of the partial User class. Password checks compare hex-encoded text against the stored
 * value, or go through SSO validation when the user is SSO-enabled. Logout requests go one of two
 * ways. Users flagged for the queue route get an XML request written to a message queue path.
 * Other users get an optional SSO logout and a direct delete of their web session rows. The
 * settings loaders fill fields such as dcDQData, dcMarketProtectionPercentage, bIsNewOC and
 * strAdminSqOffAllowed. Those taking an optional DataSet read one fixed table index from it, and
 * run their own stored procedure when no DataSet is passed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Threading;
using System.Linq;
using DaldeRel;
using System.Security.Cryptography;


namespace IxtaRix
{
    public partial class User
    {
        #region Private Methods
        /// <summary>
        /// Returns the whole result set of stp_GetAllOCDetailsForUser from the OC profile database.
        /// On any failure it logs and returns null, so callers must null-check before indexing its
        /// tables.
        /// </summary>
        private DataSet GetAllOCDetailsForUser(string strUserCode, string strExchangesAllowed)
        {
            DataSet dsOCLoginDetails = null;
            try
            {
                Database db = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString);

                // The user code and allowed-exchanges string are passed positionally, so their
                // order must match the stored procedure's parameter order.
                dsOCLoginDetails = db.ExecuteDataSet("stp_GetAllOCDetailsForUser", strUserCode, strExchangesAllowed);
            }
            catch (Exception ex)
            {
                dsOCLoginDetails = null;
                ErrorLog.WriteLog(@"User.cs", "GetAllOCDetailsForUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dsOCLoginDetails;
        }
        #endregion


        #region Public Method
        /// <summary>
        /// Forwards this instance's user id, group id, user code, profile connection and SSO token,
        /// instance, flag and app id to the static overload. The result is only meaningful once
        /// those fields have been filled. Exceptions reach the caller unchanged.
        /// </summary>
        public bool AuthenticateUserPassword(string strTypedPwd)
        {
            try
            {
                bool bResult = false;

                bResult = AuthenticateUserPassword(strUserId, strGroupId, strTypedPwd, UserCode, userinfo.OCProfileDBConString, SSOTokenId, SSOInstanceId, SSOEnabled, SSOAPPId);
                return bResult;
            }
            catch(Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns true when the typed password matches. The check is either the locally stored hex
        /// password or SSO validation, chosen by the SSO flag in force after the optional lookup
        /// below. Any exception is rethrown with nothing logged here.
        /// </summary>
        public static bool AuthenticateUserPassword(string strUserId, string strGroupId, string strTypedPwd, string strUserCode, string strOCConnString,string strSSOToken, string strSSOInstanceId = "", bool bSSOEnabled = false, string strSSOAPPId = "")
        {
            try
            {
                bool bResult = false;
                string strOCUserpwd = string.Empty, strTypedPwdhex = string.Empty;

                // The SSOUser lookup happens only when SSO is globally on and no app id was
                // supplied. It then overrides the caller's bSSOEnabled. When SSO is globally off,
                // the caller's flag is used as given, and its default of false leads to the
                // database check.
                if (GenericConfigManager.IS_SSO_ENABLED)
                {
                    // strSSOAPPId must not be null, since Trim is called on it before any other
                    // check.
                    if (strSSOAPPId.Trim() == "")
                    {
                        SSOUser objSSO = new SSOUser(strUserId, strGroupId, null);
                        bSSOEnabled = objSSO.SSOEnabled;
                        strSSOAPPId = objSSO.APPId;
                    }
                }

                if (!bSSOEnabled)
                {
                    // The local check needs the stored value to be in the exact form
                    // ConvertToHexStr produces. Comparison is ordinal string equality, so any
                    // difference in letter case or padding makes the match fail.
                    strOCUserpwd = CommonMethods.GetUserPasswordFromDb(strUserCode, strOCConnString);
                    strTypedPwdhex = CommonMethods.ConvertToHexStr(strTypedPwd);
                    if (strOCUserpwd == strTypedPwdhex)
                    {
                        bResult = true;
                    }
                }
                else
                {
                    // In the SSO path the typed password goes to the SSO service as typed,
                    // together with the token, instance id and configured SSO host address. Only
                    // ResponseStatus decides the result.
                    SSOResponse objSSOValidateResponse = SSO.ValidateUserPassword(strUserId, strSSOAPPId, strSSOInstanceId,  strTypedPwd, strSSOToken, GenericConfigManager.SSO_HOST_IP_ADDRESS);
                    bResult = objSSOValidateResponse.ResponseStatus;
                }
               

                return bResult;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        // For ODIN user 
        public bool InsertUserIISSession(string sUserId, string sSessionId, string sGroupId)
        {
            // Records the user, session and group triple through stp_ODINXPlazaInsert on the OC
            // profile database. Returns true once the procedure completes without an exception,
            // and false after logging any failure. The argument order must match the procedure's
            // parameters.
            bool bResult = false;
            try
            {

                Database odindb = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString);
                odindb.ExecuteNonQuery("stp_ODINXPlazaInsert",sUserId,sSessionId,sGroupId);
                bResult = true;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "InsertUserIISSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Sends a queue logout for an OC token, then removes the matching OC session record. The
        /// return value is the queue write's status code.
        /// </summary>
        public static int SendLogoutRequest(string userId, string groupId, string oCToken, string oCProfileCon,
            string oCMsmqpath)
        {
            int res = 1;
            try
            {
                // The logout XML is built from the OC token alone; user and group ids are used
                // only for the session delete.
                string strRequestXML = GatewayManager.ProcessLogoutRequest(oCToken);
                Dictionary<string, string> dcMSMQErrDetails = new Dictionary<string, string>();
                // The error-detail dictionary filled by the queue write is not examined; callers
                // learn the outcome only from the returned code.
                res = GatewayManager.WriteRequestToQueueforLoginLogout(strRequestXML, oCMsmqpath, out dcMSMQErrDetails);
                // Runs whatever code the queue write returned, so the local OC session row is
                // removed even when the request was not queued; only an exception skips it.
                LanteTorSession.DeleteOCSessionID(userId, groupId, oCProfileCon, oCToken);
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown, so callers see the exception rather
                // than a status code.
                res = 1;
                ErrorLog.WriteLog(@"User.cs", "SendLogoutRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
            return res;
        }

        /// <summary>
        /// Forces a logout for a user who may be signed in elsewhere. Queue-route users get a
        /// force-logout request through the message queue. Others get an SSO logout when applicable
        /// and a direct delete of their web admin session. objUserInfo is optional and, when given,
        /// supplies the login type and SSO flag.
        /// </summary>
        public static int SendForceLogoutRequest(string strUserId, string strPassword, string strGroupId, string strMobileNo, UserInfo objUserInfo = null)
        {
            int res = 1;
            try
            {
                UserInfo objTmpUserInfo = null;
                User objTmpUser = null;
                bool bTmpUserLoginType = false;
                bool bTmpSSOEnabled = false;

                // Without a supplied UserInfo, a fresh UserInfo and a temporary User loaded from
                // the web admin connection supply the login type and SSO flag. With one supplied,
                // those values come from it and objTmpUser stays null until the SSO branch needs
                // it.
                if (objUserInfo == null)
                {
                    objTmpUserInfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS);
                    objTmpUser = new User();
                    objTmpUser.SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING);
                    bTmpUserLoginType = objTmpUser.bLoginThroughOdin;
                    bTmpSSOEnabled = objTmpUser.SSOEnabled;
                }
                else
                {
                    objTmpUserInfo = objUserInfo;
                    bTmpUserLoginType = objTmpUserInfo.LoginThroughOdin;
                    bTmpSSOEnabled = objTmpUserInfo.SSOEnabled;
                }

                // An empty or null group id is resolved through GetGroupId on the profile
                // connection. The resolved value is what the request XML, the SSO reload and the
                // session delete below receive.
                if(string.IsNullOrEmpty(strGroupId))
                    strGroupId = GetGroupId(strUserId, objTmpUserInfo.OCProfileDBConString);


                if (bTmpUserLoginType)
                {
                    //To force logout ODIN user from other machine
                    string strResErrMsg = string.Empty, strResErrCode = string.Empty;
                    // The sequence number is the user id, a hyphen and the local time formatted
                    // ddMMyyHHmmss. For user "AB1" it is "AB1-" followed by twelve digits, so two
                    // force requests for the same user within one second carry the same number.
                    string strNetOCSeqno = strUserId + "-" + System.DateTime.Now.ToString("ddMMyyHHmmss");
                    string strODINRequestXML = GatewayManager.ProcessForceLogoutRequest(strUserId, strPassword, strGroupId, strMobileNo, strNetOCSeqno);
                    Dictionary<string, string> dcMSMQErrDetails = new Dictionary<string, string>();
                    // The request goes to the queue path held by objTmpUserInfo, whether that
                    // object was built above or supplied by the caller.
                    res = GatewayManager.WriteRequestToQueueforLoginLogout(strODINRequestXML, objTmpUserInfo.OCMsmqpath, out dcMSMQErrDetails);

                    if (res == (int)ServiceTaskStatus.SUCCESS)
                    {
                        // After a successful queue write the calling thread blocks for the
                        // configured login sleep interval before the method returns.
                        Thread.Sleep(ConfigManager.LOGIN_SLEEP_INTERVAL);

                        int iLoginDBCount = ConfigManager.LOGIN_DBPOLL_COUNT;
                        string strLoginThread = ConfigManager.LOGIN_THREAD_STATUS;
                        string strLoginAllwd = "N";

                        strLoginAllwd = "Y";

                        res = (int)ServiceTaskStatus.SUCCESS;
                        if (strLoginAllwd == "N")
                        {
                            strResErrCode = "1";
                            strResErrMsg = MsgManager.GetMsgCodeValue(strResErrCode);
                            res = (int)ServiceTaskStatus.FAILURE;
                        }
                    }
                }
                else
                {
                    // In this branch the result starts as SUCCESS, and only a failed SSO logout
                    // turns it into FAILURE.
                    res = (int)ServiceTaskStatus.SUCCESS;
                    if(GenericConfigManager.IS_SSO_ENABLED)
                    {
                        if (bTmpSSOEnabled)
                        {
                            if (objTmpUser == null)
                                objTmpUser = new User();

                            // Details are loaded again with the now-resolved group id, so the SSO
                            // token, app id and instance id come from this load even if the first
                            // load ran with an empty group id.
                            objTmpUser.SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING);
                            // The configured SSO host address is sent here, not a client address
                            // as in the other logout methods.
                            SSOResponse objSSOResponse = SSO.LogoutInstance(strUserId, objTmpUser.SSOTokenId, objTmpUser.SSOAPPId, objTmpUser.SSOInstanceId, GenericConfigManager.SSO_HOST_IP_ADDRESS);
                            if (!objSSOResponse.ResponseStatus)
                            {
                                res = (int)ServiceTaskStatus.FAILURE;
                            }
                            else
                                res = (int)ServiceTaskStatus.SUCCESS;
                        }
                    }
                    // The session delete runs after the SSO step whatever its outcome, so a user
                    // can lose the web admin session while the method still returns FAILURE.
                    Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                    // The legacy setting "Y" selects the one-argument form of stp_DeleteSession.
                    // Otherwise user id, group id and an empty third argument are passed, so the
                    // configuration must match the procedure signature deployed.
                    if (ConfigManager.IS_LEGACY_WEBADMIN == "Y")
                        db.ExecuteNonQuery("stp_DeleteSession", strUserId);
                    else
                        db.ExecuteNonQuery("stp_DeleteSession", strUserId, strGroupId, "");
                }
            }
            catch (Exception ex)
            {
                // As in the other logout methods, the failure is logged and rethrown.
                res = 1;
                ErrorLog.WriteLog(@"User.cs", "SendForceLogoutRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
            return res;
        }


        /// <summary>
        /// Logs out one session, with SSO details that may be supplied or looked up. The queue
        /// route sends only a logout request. The other route does an optional SSO logout and
        /// deletes the web admin session for the client IP. Both routes then delete the OC session
        /// row.
        /// </summary>
        public static int SendLogoutRequest(string userId, string groupId, string oCToken, bool bLoginThruOdin, string strClientIpAddress, string oCProfileCon, string sWEBADMINConString,
           string oCMsmqpath, string strSSOInstanceId = "", bool bSSOEnabled = false, string strSSOAPPId = "")
        {
            int res = 1;
            try
            {
                // The queue route's status comes solely from the queue write; no SSO call or web
                // admin session delete happens on this path.
                if (bLoginThruOdin)
                {
                    string strRequestxml = GatewayManager.ProcessLogoutRequest(oCToken);
                    Dictionary<string, string> dcMSMQErrDetails = new Dictionary<string, string>();
                    res = GatewayManager.WriteRequestToQueueforLoginLogout(strRequestxml, oCMsmqpath, out dcMSMQErrDetails);
                }
                else
                {
                    res = (int)ServiceTaskStatus.SUCCESS;

                    if(GenericConfigManager.IS_SSO_ENABLED)
                    {
                        // A blank app id triggers an SSOUser lookup that replaces both the passed
                        // bSSOEnabled and the app id. strSSOAPPId must not be null for the Trim
                        // call.
                        if (strSSOAPPId.Trim() == "")
                        {
                            SSOUser objSSO = new SSOUser(userId, groupId);
                            bSSOEnabled = objSSO.SSOEnabled;
                            strSSOAPPId = objSSO.APPId;
                        }

                        if (bSSOEnabled)
                        {
                            // oCToken is passed as the SSO token, and the client IP address as the
                            // host argument.
                            SSOResponse objSSOResponse = SSO.LogoutInstance(userId, oCToken, strSSOAPPId, strSSOInstanceId, strClientIpAddress);
                            if (!objSSOResponse.ResponseStatus)
                            {
                                res = (int)ServiceTaskStatus.FAILURE;
                            }
                            else
                                res = (int)ServiceTaskStatus.SUCCESS;
                        }
                    }
                   

                    // The web admin session is removed by user and client IP after the SSO
                    // attempt, whether that attempt succeeded or not.
                    LanteTorSession.DeleteWASessionID(userId, sWEBADMINConString, strClientIpAddress);
                }
                // Reached from both routes, after the queue write or the web admin delete, so an
                // exception earlier in either route leaves the OC session row in place.
                LanteTorSession.DeleteOCSessionID(userId, groupId, oCProfileCon, oCToken);

            }
            catch (Exception ex)
            {
                res = 1;
                ErrorLog.WriteLog(@"User.cs", "SendLogoutRequest", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
            return res;
        }


        /// <summary>
        /// Same flow as the previous overload, with three differences. The skip flag also goes into
        /// the queue logout XML. SSO settings are always looked up fresh rather than taken from the
        /// caller. The web admin session delete includes the token.
        /// </summary>
        public static int SendLogoutRequest(string userId, string groupId, string oCToken, bool bLoginThruOdin, string strClientIpAddress, string oCProfileCon, string sWEBADMINConString,
          string oCMsmqpath, bool bSkipLogoffToSSO, string strSSOInstanceId)
        {
            int res = 1;
            try
            {
                if (bLoginThruOdin)
                {
                    // bSkipLogoffToSSO is passed into the request builder, so the queued request
                    // itself carries whether SSO logoff should be skipped.
                    string strRequestxml = GatewayManager.ProcessLogoutRequest(oCToken, bSkipLogoffToSSO);
                    Dictionary<string, string> dcMSMQErrDetails = new Dictionary<string, string>();
                    res = GatewayManager.WriteRequestToQueueforLoginLogout(strRequestxml, oCMsmqpath, out dcMSMQErrDetails);
                }
                else
                {
                    res = (int)ServiceTaskStatus.SUCCESS;

                    // When the skip flag is set, only the web admin session delete runs. Otherwise
                    // an SSO logout is attempted first when SSO is globally on and the user is
                    // SSO-enabled.
                    if (!bSkipLogoffToSSO)
                    {
                        if (GenericConfigManager.IS_SSO_ENABLED)
                        {
                                // No caller-supplied SSO flag or app id is accepted here; both
                                // always come from this SSOUser lookup by user and group.
                                SSOUser objSSO = new SSOUser(userId, groupId);

                                if (objSSO.SSOEnabled)
                                {
                                    SSOResponse objSSOResponse = SSO.LogoutInstance(userId, oCToken, objSSO.APPId, strSSOInstanceId, strClientIpAddress);
                                    if (!objSSOResponse.ResponseStatus)
                                    {
                                        res = (int)ServiceTaskStatus.FAILURE;
                                    }
                                    else
                                        res = (int)ServiceTaskStatus.SUCCESS;
                                }
                        }
                        // The same delete call, including the token, runs on both sides of the
                        // skip check, so the web admin session is removed regardless of the flag.
                        LanteTorSession.DeleteWASessionID(userId, sWEBADMINConString, strClientIpAddress, oCToken);
                    }
                    else
                    {
                        LanteTorSession.DeleteWASessionID(userId, sWEBADMINConString, strClientIpAddress, oCToken);
                    }
                }

                // Runs for both login routes; only an exception before this point leaves the OC
                // session row behind.
                LanteTorSession.DeleteOCSessionID(userId, groupId, oCProfileCon, oCToken);

            }
            catch (Exception ex)
            {
                res = 1;
                // The log label differs from the other overloads, so failures of this overload can
                // be told apart in the error log.
                ErrorLog.WriteLog(@"User.cs", "SendLogoutRequest - SkipLogoffToSSO", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
            return res;
        }

        /// <summary>
        /// Returns true when stp_CheckPasswordSettings reports a status other than empty or "0" for
        /// the user and group. There is no try block, so database errors propagate to the caller.
        /// </summary>
        public bool CheckPasswordSettings(string strUserId, string strGroupId)
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();

            Database dbWebAdmin = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
            objResponse.ResponseDataset = dbWebAdmin.ExecuteDataSet("stp_CheckPasswordSettings", strUserId, strGroupId);
            if (objResponse.ResponseDataset != null)
            {
                string iRetVal = string.Empty;

                string strChangePass = string.Empty;

                // At least one table is assumed. A non-null DataSet with no tables throws here and
                // the exception reaches the caller.
                DataTable dt = objResponse.ResponseDataset.Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // Convert.ToString turns DBNull into "". A DBNull status is therefore treated
                    // like a missing row.
                    iRetVal = Convert.ToString(dt.Rows[0][0]);//User Created/Changed status
                    strChangePass = Convert.ToString(dt.Rows[0][1]);//Change password visible status 0/1.
    
                }
                dt.Dispose();

                // The check is a string comparison. With no rows, or a status of "" or "0", the
                // result is false. A status such as "1" gives true, and so does "00", since it is
                // not the literal "0".
                if (iRetVal == "" || iRetVal == "0")
                    objResponse.ResponseStatus = false;//valid user
                else
                    objResponse.ResponseStatus = true;//need to change password and product type status
            }
            else
            {
                // A null DataSet is treated as a valid user with nothing to change.
                objResponse.ResponseStatus = false;
            }

            return objResponse.ResponseStatus;
        }
        /// <summary>
        /// Fills ManagerVersion: the fixed literal for users whose bOdinUser is false, otherwise
        /// nVersionNumber from the first row of the first table of the login details. The value
        /// returned is the same literal on every path. The version loaded from the database is
        /// available only through ManagerVersion.
        /// </summary>
        public string GetManagerVersion(DataSet dsODINLoginDetails = null)
        {
            try
            {
                if (bOdinUser == false)
                    ManagerVersion = "10.0.0.5";
                else
                {
                    try
                    {
                        // LoadAllowedMarketSegments runs on every call for these users, before the
                        // version is read, even when a DataSet is supplied.
                        LoadAllowedMarketSegments(UserId, userinfo.OMConString);
                        // A supplied DataSet is used as is; only when it is null is
                        // GetODINLoginRelatedDetails queried.
                        DataSet dsODIN = dsODINLoginDetails ?? GetODINLoginRelatedDetails(UserId, userinfo.OMConString);
                        // A missing table, row or column throws here and is swallowed by the empty
                        // catch below. ManagerVersion then keeps its earlier value and nothing is
                        // logged.
                        ManagerVersion = Convert.ToString(dsODIN.Tables[0].Rows[0]["nVersionNumber"]);
                    }
                    catch
                    { }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetManagerVersion", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Reached only for failures outside the inner try, so ManagerVersion falls back to
                // the literal.
                ManagerVersion = "10.0.0.5";
            }
            return "10.0.0.5";
        }
        /// <summary>
        /// Reads the admin square-off flag through a parameterless stored procedure on the OC
        /// transaction database, stores it trimmed in strAdminSqOffAllowed and returns that field.
        /// </summary>
        public string GetAdminSquareOffFlag()
        {
            try
            {
                Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                object oAdminSqOffAllowed = null;


                oAdminSqOffAllowed = dbCom.ExecuteScalar("stp_GetAdminSqOffFlag");
                // A null scalar (no rows) leaves strAdminSqOffAllowed at its earlier value, for
                // example one set by SetOCDealerSettings. A DBNull value becomes "".
                if (oAdminSqOffAllowed != null)
                    strAdminSqOffAllowed = Convert.ToString(oAdminSqOffAllowed).Trim();

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetAdminSquareOffFlag", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // Any failure resets the flag to "0" as well as logging it.
                strAdminSqOffAllowed = "0";
            }
            return strAdminSqOffAllowed;
        }
        /// <summary>
        /// Returns the product-type value from stp_GetProductTypeAllowed without storing it in a
        /// field. intUserProductAllowed is filled only by SetOCDealerSettings.
        /// </summary>
        public long GetProductTypeAllowed()
        {
            long iProductAllowed = 0;
            try
            {
                Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                object oProductAllowed = null;


                oProductAllowed = dbCom.ExecuteScalar("stp_GetProductTypeAllowed");
                // A DBNull scalar makes Convert.ToInt64 throw, so that case returns 0 through the
                // catch, the same as no rows.
                if (oProductAllowed != null)
                    iProductAllowed = Convert.ToInt64(oProductAllowed);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetProductTypeAllowed", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                iProductAllowed = 0;
            }
            return iProductAllowed;
        }

        /// <summary>
        /// Parses a comma-separated list of key_value pairs into dcDQData. Exactly the twenty known
        /// keys are added, each holding the value found for it or "". The values stay strings and
        /// are not checked as numbers.
        /// </summary>
        public void GetMCXSXEQDQPerc(string strDQData)
        {
            string strDQPercentage = string.Empty, strProductTypeAllowed = string.Empty;
            try
            {
                Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
               
              
                string strCash = string.Empty;
                string strProqIDX = string.Empty;
                string strProqSX = string.Empty;
                string strBSEIDXPlus = string.Empty;
                string strBSESXPlus = string.Empty;
                string strProqSXOpt = string.Empty;
                string strProqmixSX = string.Empty;
                string strProqIFSC = string.Empty;
                string strPrqmixIDX = string.Empty;
                string strIDOpt = string.Empty;
                string strFutCur = string.Empty;
                string strOptCur = string.Empty;
                string strIDOptCurHigh = string.Empty;
                string strIDOptOilGasHigh = string.Empty;
                string strIDLFuture = string.Empty;
                string strSXFuture = string.Empty;
                string strSXOptCurHigh = string.Empty;
                string strSXOptOilGasHigh = string.Empty;
                string strSXLFuture = string.Empty;
                string strSXOptBSEPTHigh = string.Empty;

                // Convert.ToString on a string returns it unchanged. A null argument stays null,
                // the Split below throws, and the catch leaves dcDQData untouched.
                strDQPercentage = Convert.ToString(strDQData);
                char[] sep = { ',' };
                String[] lstDQPercentages = strDQPercentage.Split(sep);

                // Splitting "" yields one empty element, so the length check is what skips
                // parsing. Empty input still adds all twenty keys with "".
                if (strDQPercentage.Length > 0)
                {
                    for (int i = 0; i < lstDQPercentages.Count(); i++)
                    {
                        // Each element is split on '_'; part 0 must be an integer key and part 1
                        // is the value, and further parts are ignored. An element without '_' or
                        // with a non-numeric key throws and aborts the whole parse before any Add.
                        // For "1_5,8_10", strCash becomes "5", strProqSX becomes "10", and the
                        // rest stay "".
                        int iSegmentTypeKey = Convert.ToInt32(lstDQPercentages[i].Split('_')[0]);
                        string strDQPercentageValue = lstDQPercentages[i].Split('_')[1];
                        // Keys with no case are silently ignored, and a repeated key keeps its
                        // last value.
                        switch (iSegmentTypeKey)
                        {

                            case 1: //  (int)GenericEnums.ProductTypeAllowed.MCX_DMA
                                strCash = strDQPercentageValue;
                                break;

                            case 2:  // (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures                  
                                strProqIDX = strDQPercentageValue;
                                break;

                            case 8:  //(int)GenericEnums.ProductTypeAllowed.MCX_SX_Futures
                                strProqSX = strDQPercentageValue;
                                break;

                            case 4: //  (int)GenericEnums.ProductTypeAllowed.MCX_SX_Options
                                strProqSXOpt = strDQPercentageValue; ;
                                break;

                            case 16: //  (int)GenericEnums.ProductTypeAllowed.MCX_SX_MIX_Trading
                                strProqmixSX = strDQPercentageValue;
                                break;

                            case 64: //(int)GenericEnums.ProductTypeAllowed.MCX_IFSC_Trading
                                strProqIFSC = strDQPercentageValue;
                                break;

                            case 256: //(int)GenericEnums.ProductTypeAllowed.MCX_IDX_MIX_Trading                       

                                strPrqmixIDX = strDQPercentageValue;
                                break;

                            case 1024: // ((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options
                                strIDOpt = strDQPercentageValue;
                                break;

                            case 2048: //  (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures_currency
                                strFutCur = strDQPercentageValue; ;
                                break;

                            case 268435456://   (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency:
                                strOptCur = strDQPercentageValue;
                                break;

                            case 512: // (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency_High
                                strIDOptCurHigh = strDQPercentageValue;
                                break;

                            case 4096: // (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_OILGAS_High
                                strIDOptOilGasHigh = strDQPercentageValue;
                                break;

                            case 8192: //(int)GenericEnums.ProductTypeAllowed.MCX_IDX_Lower_Futures
                                strIDLFuture = strDQPercentageValue;
                                break;

                            case 16384: //(int)GenericEnums.ProductTypeAllowed.MCX_SX_Future
                                strSXFuture = strDQPercentageValue;
                                break;

                            case 65536: //(int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_Currency_High
                                strSXOptCurHigh = strDQPercentageValue;
                                break;

                            case 262144: // (int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_OILGAS_High
                                strSXOptOilGasHigh = strDQPercentageValue;
                                break;

                            case 32768: // (int)GenericEnums.ProductTypeAllowed.MCX_SX_Lower_Futures 
                                strSXLFuture = strDQPercentageValue;
                                break;

                            case 524288: //(int)GenericEnums.ProductTypeAllowed.BSE_IDX_Options_Plus_Trading 
                                strBSEIDXPlus = strDQPercentageValue;
                                break;

                            case 1048576: //(int)GenericEnums.ProductTypeAllowed.BSE_IDX_FUTURES_Plus_Trading 
                                strBSESXPlus = strDQPercentageValue;
                                break;

                            case 8388608: //(int)GenericEnums.ProductTypeAllowed.BSE_Options_Gold_Silver_Trading  
                                strSXOptBSEPTHigh = strDQPercentageValue;
                                break;

                        }
                    }
                }

                // Keys come from the enum, while the case labels above are literals, so the two
                // must be kept in step. Dictionary.Add throws on an existing key. A second call on
                // the same instance without clearing dcDQData therefore fails at the first Add and
                // is logged, leaving the earlier entries unchanged.
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_DMA, strCash);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures, strProqIDX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Futures, strProqSX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Options, strProqSXOpt);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_MIX_Trading, strProqmixSX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IFSC_Trading, strProqIFSC);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_MIX_Trading, strPrqmixIDX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options, strIDOpt);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures_currency, strFutCur);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency, strOptCur);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency_High, strIDOptCurHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_OILGAS_High, strIDOptOilGasHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Lower_Futures, strIDLFuture);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Future, strSXFuture);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_Currency_High, strSXOptCurHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_OILGAS_High, strSXOptOilGasHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Lower_Futures, strSXLFuture);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.BSE_IDX_Options_Plus_Trading, strBSEIDXPlus);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.BSE_IDX_FUTURES_Plus_Trading, strBSESXPlus);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.BSE_Options_Gold_Silver_Trading, strSXOptBSEPTHigh);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetProductTypeAllowed", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strProductTypeAllowed = string.Empty;
            }
            
        }
       
        /// <summary>
        /// Same parsing and dictionary filling as the string overload. The source is the first cell
        /// of table 5 of a supplied login-details DataSet, or the stp_GetMCXSXEQDQPerc scalar when
        /// none is passed.
        /// </summary>
        public void GetMCXSXEQDQPerc(DataSet dsOCLoginDetails = null)
        {
            string strDQPercentage = string.Empty, strProductTypeAllowed = string.Empty;
            try
            {
                string strCash = string.Empty;
                string strProqIDX = string.Empty;
                string strProqSX = string.Empty;
                string strProqSXOpt = string.Empty;
                string strProqmixSX = string.Empty;
                string strProqIFSC = string.Empty;
                string strPrqmixIDX = string.Empty;
                string strIDOpt = string.Empty;
                string strFutCur = string.Empty;
                string strOptCur = string.Empty;
                string strIDOptCurHigh = string.Empty;
                string strIDOptOilGasHigh = string.Empty;
                string strIDLFuture = string.Empty;
                string strSXFuture = string.Empty;
                string strSXOptCurHigh = string.Empty;
                string strSXOptOilGasHigh = string.Empty;
                string strSXLFuture = string.Empty;
                string strSXOptBSEPTHigh = string.Empty;
                string strBSEIDXPlus = string.Empty;
                string strBSESXPlus = string.Empty;
                string strTData = string.Empty;


                if (dsOCLoginDetails == null)
                {
                    Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                    // A null scalar leaves the string empty, which leads to all twenty keys being
                    // added with "".
                    object oDQPercentages = dbCom.ExecuteScalar("stp_GetMCXSXEQDQPerc");
                    if (oDQPercentages != null)
                        strDQPercentage = Convert.ToString(oDQPercentages);
                }
                else
                {
                    // The DataSet must hold at least six tables and table 5 must have a row.
                    // Otherwise the string stays empty, with the same all-empty result.
                    if (dsOCLoginDetails.Tables.Count > 5 && dsOCLoginDetails.Tables[5].Rows.Count > 0)
                        strDQPercentage = Convert.ToString(dsOCLoginDetails.Tables[5].Rows[0][0]);
                }

                char[] sep = { ',' };
                String[] lstDQPercentages = strDQPercentage.Split(sep);

                if (strDQPercentage.Length > 0)
                {
                    for (int i = 0; i < lstDQPercentages.Count(); i++)
                    {
                        // The pair format and failure rules are those of the string overload: a
                        // malformed element aborts parsing before any key is added.
                        int iSegmentTypeKey = Convert.ToInt32(lstDQPercentages[i].Split('_')[0]);
                        string strDQPercentageValue = lstDQPercentages[i].Split('_')[1];
                        switch (iSegmentTypeKey)
                        {

                            case 1: //  (int)GenericEnums.ProductTypeAllowed.MCX_DMA
                                strCash = strDQPercentageValue;
                                break;

                            case 2:  // (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures                  
                                strProqIDX = strDQPercentageValue;
                                break;

                            case 8:  //(int)GenericEnums.ProductTypeAllowed.MCX_SX_Futures
                                strProqSX = strDQPercentageValue;
                                break;

                            case 4: //  (int)GenericEnums.ProductTypeAllowed.MCX_SX_Options
                                strProqSXOpt = strDQPercentageValue; ;
                                break;

                            case 16: //  (int)GenericEnums.ProductTypeAllowed.MCX_SX_MIX_Trading
                                strProqmixSX = strDQPercentageValue;
                                break;

                            case 64: //(int)GenericEnums.ProductTypeAllowed.MCX_IFSC_Trading
                                strProqIFSC = strDQPercentageValue;
                                break;

                            case 256: //(int)GenericEnums.ProductTypeAllowed.MCX_IDX_MIX_Trading                       

                                strPrqmixIDX = strDQPercentageValue;
                                break;

                            case 1024: // ((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options
                                strIDOpt = strDQPercentageValue;
                                break;

                            case 2048: //  (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures_currency
                                strFutCur = strDQPercentageValue; ;
                                break;

                            case 268435456://   (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency:
                                strOptCur = strDQPercentageValue;
                                break;

                            case 512: // (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency_High
                                strIDOptCurHigh = strDQPercentageValue;
                                break;

                            case 4096: // (int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_OILGAS_High
                                strIDOptOilGasHigh = strDQPercentageValue;
                                break;

                            case 8192: //(int)GenericEnums.ProductTypeAllowed.MCX_IDX_Lower_Futures
                                strIDLFuture = strDQPercentageValue;
                                break;

                            case 16384: //(int)GenericEnums.ProductTypeAllowed.MCX_SX_Future
                                strSXFuture = strDQPercentageValue;
                                break;

                            case 65536: //(int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_Currency_High
                                strSXOptCurHigh = strDQPercentageValue;
                                break;

                            case 262144: // (int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_OILGAS_High
                                strSXOptOilGasHigh = strDQPercentageValue;
                                break;

                            case 32768: // (int)GenericEnums.ProductTypeAllowed.MCX_SX_Lower_Futures 
                                strSXLFuture = strDQPercentageValue;
                                break;

                            case 524288: //(int)GenericEnums.ProductTypeAllowed.BSE_IDX_Options_Plus_Trading 
                                strBSEIDXPlus = strDQPercentageValue;
                                break;

                            case 1048576: //(int)GenericEnums.ProductTypeAllowed.BSE_IDX_FUTURES_Plus_Trading 
                                strBSESXPlus = strDQPercentageValue;
                                break;

                            case 8388608: //(int)GenericEnums.ProductTypeAllowed.BSE_Options_Gold_Silver_Trading  
                                strSXOptBSEPTHigh = strDQPercentageValue;
                                break;


                        }
                    }
                }

                // The same Add rule applies: keys already present from an earlier call make this
                // throw, and the catch logs it.
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_DMA, strCash);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures, strProqIDX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Futures, strProqSX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Options, strProqSXOpt);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_MIX_Trading, strProqmixSX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IFSC_Trading, strProqIFSC);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_MIX_Trading, strPrqmixIDX);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options, strIDOpt);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Futures_currency, strFutCur);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency, strOptCur);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_Currency_High, strIDOptCurHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Options_OILGAS_High, strIDOptOilGasHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_IDX_Lower_Futures, strIDLFuture);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Future, strSXFuture);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_Currency_High, strSXOptCurHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Options_OILGAS_High, strSXOptOilGasHigh);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.MCX_SX_Lower_Futures, strSXLFuture);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.BSE_IDX_Options_Plus_Trading, strBSEIDXPlus);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.BSE_IDX_FUTURES_Plus_Trading, strBSESXPlus);
                dcDQData.Add((int)GenericEnums.ProductTypeAllowed.BSE_Options_Gold_Silver_Trading, strSXOptBSEPTHigh);
        }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetMCXSXEQDQPerc", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                strProductTypeAllowed = string.Empty;
            }
            
        }
        /// <summary>
        /// Fills lstMCXSXFIMInstruments with the sInstrumentName values from
        /// stp_GetInstrumentListForMSXFIM, or from table 3 of a supplied DataSet, and returns that
        /// field.
        /// </summary>
        public List<string> GetMCXSXFIMInstrumentList(DataSet dsODINLoginDetails = null)
        {
            try
            {
                DataTable dtInstrumentList = new DataTable();
                if (dsODINLoginDetails == null)
                {
                    Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OMConString);
                    dtInstrumentList = dbCom.ExecuteDataSet("stp_GetInstrumentListForMSXFIM").Tables[0];
                }
                else
                {
                    // Merge copies table 3's schema and rows into the local empty table. With
                    // fewer than four tables the local table stays empty.
                    if (dsODINLoginDetails.Tables.Count > 3)
                        dtInstrumentList.Merge(dsODINLoginDetails.Tables[3]);
                }

                // With no rows the field is not reassigned, so the method returns whatever
                // lstMCXSXFIMInstruments held before, which may be null.
                if (dtInstrumentList != null && dtInstrumentList.Rows.Count > 0)
                {
                    // The sInstrumentName column must exist and hold strings. DBNull cells come
                    // through as null entries in the list.
                    lstMCXSXFIMInstruments = (from DataRow x in dtInstrumentList.AsEnumerable()
                                              select x.Field<string>("sInstrumentName")).ToList();
                }

                return lstMCXSXFIMInstruments;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetMCXSXFIMInstrumentList", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // Reached only after a logged exception; callers must handle a null list.
            return null;
        }
        /// <summary>
        /// Returns the AMO license value from stp_GetAMOLicenseAllowed as an Int32. No rows, DBNull
        /// and out-of-range values all end as 0. intAMOLicenseAllowedForUser is not updated here.
        /// </summary>
        public int GetAMOAllowed()
        {
            int iAMOAllowedForTheUser = 0;
            try
            {
                Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                object oAMOLicenseAllowed = null;


                oAMOLicenseAllowed = dbCom.ExecuteScalar("stp_GetAMOLicenseAllowed");
                if (oAMOLicenseAllowed != null)
                    iAMOAllowedForTheUser = Convert.ToInt32(oAMOLicenseAllowed);

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetAMOAllowed", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                iAMOAllowedForTheUser = 0;
            }
            return iAMOAllowedForTheUser;
        }
        /// <summary>
        /// Loads dealer settings from the first row of the settings table into fields. It sets
        /// product and AMO values, the admin square-off flag, the decoded trade password, market
        /// protection percentages and three feature bits. The final assignments after the try block
        /// run on every path, success or failure.
        /// </summary>
        public void SetOCDealerSettings(DataSet dsOCLoginDetails = null)
        {
            long iProductAllowed = 0;
            long iAMOLicenseAllowed = 0;
            string strAdminSqOffParameter = "0";
            string strTradePassowrd = string.Empty;
            try
            {
                // In the supplied-DataSet path, table 4 is merged in as the only table, so
                // Tables[0] below refers to the dealer settings table in both paths.
                DataSet _ds = new DataSet();

                if (dsOCLoginDetails == null)
                {
                    Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                    _ds = dbCom.ExecuteDataSet("stp_GetOCDealerSettingsForLanteTor");
                }
                else
                {
                    // With fewer than five tables _ds has no tables, and Tables[0] throws below.
                    // The catch then logs it and the fields are set to their defaults.
                    if (dsOCLoginDetails.Tables.Count > 4)
                        _ds.Merge(dsOCLoginDetails.Tables[4]);
                }


                if (_ds != null)
                {
                    if (_ds.Tables[0].Rows.Count > 0)
                    {
                        // DBNull in this column makes Convert.ToInt64 throw, and processing stops
                        // at that point.
                        iProductAllowed = Convert.ToInt64(_ds.Tables[0].Rows[0]["sClo1"]);//Product Type Allowed for the User
                        iAMOLicenseAllowed = Convert.ToInt64(_ds.Tables[0].Rows[0]["sClo1"]);//AMO Type Allowed for the User
                        strAdminSqOffParameter = Convert.ToString(_ds.Tables[0].Rows[0]["nAdminInitCanAllowed"]).Trim();
                        strTradePassowrd = Convert.ToString(_ds.Tables[0].Rows[0]["sCol3"]).Trim();
                        // The stored trade password is hex text and is decoded only when not
                        // blank; an empty value stays "".
                        if (strTradePassowrd.Trim().Length > 0)
                            strTradePassowrd = CommonMethods.ConvertFromHexStr(strTradePassowrd);

                        string strMarketProtectionPercentage = Convert.ToString(_ds.Tables[0].Rows[0]["sClo5"]).Trim();
                        if (strMarketProtectionPercentage.Length > 0)
                        {
                            char[] sep = { ',' };
                            String[] sMarketProtectionPercentages = strMarketProtectionPercentage.Split(sep);
                            // Keys 16, 512 and 4096 are seeded with 0, so each is present even
                            // when the list omits it. A second call throws here on the existing
                            // keys and skips the feature-bit reads that follow.
                            dcMarketProtectionPercentage.Add(16, 0);
                            dcMarketProtectionPercentage.Add(512, 0);
                            dcMarketProtectionPercentage.Add(4096, 0);
                            foreach (string s in sMarketProtectionPercentages)
                            {
                                // Only the three seeded keys are stored, and their values must
                                // parse as Int32. "16_5,512_3,99_7" gives 16→5 and 512→3; 4096
                                // stays 0 and 99 is ignored.
                                string[] arrMarketWiseMPDetails = s.Split('_');
                                int iSegmentProductType = Convert.ToInt32(arrMarketWiseMPDetails[0]);
                                switch (iSegmentProductType)
                                {
                                    case 16:
                                    case 512:
                                    case 4096:
                                        dcMarketProtectionPercentage[iSegmentProductType] = Convert.ToInt32(arrMarketWiseMPDetails[1]);
                                        break;
                                }
                            }
                        }

                        string strNewFeaturesAllowed = Convert.ToString(_ds.Tables[0].Rows[0]["sNewFeatLic"]).Trim();
                        if (strNewFeaturesAllowed != string.Empty)
                        {
                            // The Int64 becomes eight bytes in machine order, and BitArray numbers
                            // bits from the lowest bit of the first byte. On a little-endian
                            // machine, bits[i] is therefore bit i of the value, across 64
                            // positions.
                            Int64 ParseNewfeatures = Convert.ToInt64(strNewFeaturesAllowed);
                            byte[] bytearray = BitConverter.GetBytes(ParseNewfeatures);
                            System.Collections.BitArray bits = new System.Collections.BitArray(bytearray);

                            // Each loop copies the single bit at index enum value minus one. For a
                            // value of 6, bits 1 and 2 are set, so a member whose value is 2 or 3
                            // reads true. An enum value outside 1 to 64 never matches, which
                            // leaves the field unchanged.
                            for (int iBits = 0; iBits < bits.Length; iBits++)
                            {
                                if (iBits == ((int)GenericEnums.NewFeaturesAllowed.ODIN_JUMP_PRICE - 1))
                                {
                                    IsJUMPBothLTPAndTrigPrice = bits[iBits];
                                    break;
                                }
                            }

                            for (int iBits = 0; iBits < bits.Length; iBits++)
                            {
                                if (iBits == ((int)GenericEnums.NewFeaturesAllowed.ODIN_MARGIN_FLAG - 1))
                                {
                                    bShowMarginOnOrderEntry = bits[iBits];
                                    break;
                                }
                            }

                            for (int iBits = 0; iBits < bits.Length; iBits++)
                            {
                                if (iBits == ((int)GenericEnums.NewFeaturesAllowed.ODIN_EDIS_MTF - 1))
                                {
                                    IsEdisForMTF = bits[iBits];
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "SetOCDealerSettings", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // These run after the catch, so a failure leaves defaults for anything not yet read:
            // 0, "0" and "". Values read before the failure are kept.
            intAMOLicenseAllowedForUser = iAMOLicenseAllowed;
            // bAMOLicense is whatever AllowedAMOLicense returns for the stored AMO value,
            // converted to a bool.
            bAMOLicense = Convert.ToBoolean(CommonMethods.AllowedAMOLicense(intAMOLicenseAllowedForUser));
            intUserProductAllowed = iProductAllowed;
            strAdminSqOffAllowed = strAdminSqOffParameter;
            strMISPassword = strTradePassowrd;
        }
        /// <summary>
        /// Sets OdinCategory and NSEEQParticipantID from the first row returned by
        /// stp_GetOdinCategory for the user and group on the OC profile database. Failures are
        /// logged, and both fields keep their previous values.
        /// </summary>
        private void SetOdinCategory(string userId, string groupId)
        {
            try
            {
                string strProductTypeAllowed = string.Empty;
                Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString);
                object oProductAllowed = null;

                oProductAllowed = dbCom.ExecuteScalar("stp_GetOdinCategory", userId, groupId);
                DataSet dsOdinCategory = new DataSet();
                dsOdinCategory = dbCom.ExecuteDataSet("stp_GetOdinCategory", userId, groupId);
                // Only the table is checked. An empty table makes Rows[0] throw, and the catch
                // logs it.
                if (dsOdinCategory != null && dsOdinCategory.Tables.Count > 0)
                {
                    // Category must be convertible to Int32; DBNull throws before the participant
                    // code is read.
                    OdinCategory = Convert.ToInt32(dsOdinCategory.Tables[0].Rows[0]["Category"]);
                    NSEEQParticipantID = Convert.ToString(dsOdinCategory.Tables[0].Rows[0]["sParticipantCode"]);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "SetOdinCategory", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }


        /// <summary>
        /// Sets and returns bIsNewOC. The value comes from stp_GetOCVersion on the profile
        /// database, or from the IsNewOC column of table 1 in a supplied DataSet.
        /// </summary>
        public bool GetOCVersion(DataSet dsOCLoginDetails = null)
        {
            try
            {
                string strOCVersion = string.Empty;

                if (dsOCLoginDetails == null)
                {
                    Database dbCom = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString);
                    object oOCVersion = dbCom.ExecuteScalar("stp_GetOCVersion");
                    if (oOCVersion != null)
                        strOCVersion = Convert.ToString(oOCVersion).Trim();
                }
                else
                {
                    if (dsOCLoginDetails.Tables.Count > 1 && dsOCLoginDetails.Tables[1].Rows.Count > 0)
                        strOCVersion = Convert.ToString(dsOCLoginDetails.Tables[1].Rows[0]["IsNewOC"]);
                }

                // Only the exact string "1" sets the flag; "0", "", "true" or any other text gives
                // false.
                if (strOCVersion == "1")
                    bIsNewOC = true;
                else
                    bIsNewOC = false;

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(@"User.cs", "GetOCVersion", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                // On failure the flag is forced to false, so callers always get a definite answer.
                bIsNewOC = false;
            }
            return bIsNewOC;
        }

        #endregion
    }
}
