/*
 * Builds a User for one account, either by running a login attempt or by reloading an account that
 * is already known, and records the result in shared fields: strAuthCode, strAuthMsg and
 * bIsLogonSuccess. The login constructors fetch one combined DataSet with
 * GetWALoginRelatedDetails, call SetUserODINDetails, and then read bLoginThroughOdin and bOdinUser
 * to decide how UserInfo is built and which login path runs. On the Odin path they prepare encoded
 * passwords and a counter before SendLoginRequest; otherwise they call
 * SubmitLoginRequestToWebdmin. Most constructors then load optional second-level auth and news
 * settings in the same order.
 */
#region Using directives
using System;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Security.Cryptography;
using DaldeRel;
using System.Net.Http;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;
using System.Data.Common;
using System.Data.SqlClient;
using iRise.Encryption;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
#endregion

namespace IxtaRix
{
    #region User

    [Serializable]
    public partial class User
    {
        /// <summary>
        /// Each constructor except the UserInfo copy constructor builds this object; the copy
        /// constructor stores the caller's instance. It is exposed read-only through the UserInfo
        /// property, and its OMConString and OCProfileDBConString values feed the later lookups.
        /// </summary>
        UserInfo userinfo;
        /// <summary>
        /// Key for every lookup in this class. The MPIN constructor upper-cases and trims it first,
        /// while the main login constructor stores it as given, apart from removing the "*API"
        /// marker.
        /// </summary>
        private string strUserId;
        private string strPassword;
        private string strUserName;
        private string strGroupId;
        private string strClientIPAddr;
        private string strDealerId;
        private string strOCToken;
        /// <summary>
        /// Result code of the last login step, held as a string. It is "5" when
        /// terms-and-conditions acceptance is missing and "2" when ValidateData rejects the input;
        /// otherwise it takes the numeric value of a LoginAuthMessageCodes member.
        /// </summary>
        private string strAuthCode;
        /// <summary>
        /// Text for strAuthCode from MsgManager. Some MPIN branches then fill {0} and {1}
        /// placeholders.
        /// </summary>
        private string strAuthMsg;
        private string strAppSessionId;
        private bool bIsNewOC;
        private string strClientIPAddress;
        public string strUserPwd;
        /// <summary>
        /// The login constructors reset this to false and force it back to false if a login call
        /// throws. They read it after the login calls. The constructor that takes a user code and a
        /// group code sets it to true once loading finishes.
        /// </summary>
        private bool bIsLogonSuccess;
        public string SSOInstanceId { get; set; }
        public bool SSOEnabled { get; set; }
        public bool IsLoginUserBySSOToken { get; set; }
        /// <summary>
        /// Read from the first row of GetUserPTNType on the full paths. The optimized paths copy
        /// GenericConfigManager.SECONDLEVEL_PTN_TYPE instead and skip that query.
        /// </summary>
        private string _PTNType;
        /// <summary>
        /// The MPIN fields below are filled only by the MPIN constructor, from table 10 of the
        /// combined DataSet.
        /// </summary>
        private int MPINInvalidAttempt;
        private string MPIN;
        private int MPINExpiryDaysRem;
        /// <summary>
        /// Set when the incoming user id carries the "*API" marker, which is then removed from the
        /// id.
        /// </summary>
        private bool IsCallFromAPI { get; set; }
        /// <summary>
        /// Both flags start false and are read right after SetUserODINDetails runs. They are
        /// separate from the public LoginThroughOdin and OdinUser properties, which only the
        /// UserInfo copy constructor assigns.
        /// </summary>
        private bool bLoginThroughOdin = false;
        private bool bOdinUser = false;
        /// <summary>
        /// Password login. Loads account data, runs the terms gate, validates the input, then sends
        /// the login or change-password request. Optional settings are loaded afterwards. Any
        /// exception outside the inner login try is logged and rethrown.
        /// </summary>
        public User(string userId, string pwd, string newpwd, string groupId, string strClientIPAddress, int iProductMode, string strSessionId, bool bForceLogin, bool isAuthenticated = false, bool bTermsAndCondition = false, string strMsgCode = "", bool bLoginUserBySSOToken = false, string strSSOToken = "", bool bIsOptimizedCall = false)
        {
            try
            {
                // The marker is removed wherever it appears, so "AB*API" becomes "AB" before any
                // lookup.
                if (userId.Contains("*API"))
                {
                    userId = userId.Replace("*API", "");
                    IsCallFromAPI = true;
                }

                strUserPwd = pwd;
                strUserId = userId;
                bIsLogonSuccess = false;
                strGroupId = groupId;
                strPassword = pwd;
                strClientIPAddr = strClientIPAddress;
                IsLoginUserBySSOToken = bLoginUserBySSOToken;

                // Only an exact empty string triggers the fallback; a null session id passes
                // through unchanged. Without an HTTP session, a new GUID gives the attempt a
                // unique id.
                if (strSessionId == string.Empty)
                    strSessionId = (HttpContext.Current != null && HttpContext.Current.Session != null) ? HttpContext.Current.Session.SessionID : Guid.NewGuid().ToString();

                strAppSessionId = strSessionId;
                // A single query returns many tables, and later steps index into them by position.
                // Table 4 holds the counter and table 7 the allied-product value. The same DataSet
                // is passed on so that the callees can reuse it.
                var oDs = GetWALoginRelatedDetails(strUserId, strGroupId, GenericConfigManager.OCUserIdForHA);
                SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING, oDs);

                // A DBNull or empty first cell converts to "" and then to "0", so
                // AlliedProductAllowed becomes 0. A non-numeric value throws FormatException,
                // which the outer catch logs and rethrows.
                if (oDs.Tables.Count > 7 && oDs.Tables[7].Rows.Count > 0)
                {
                    string vsallied = Convert.ToString(oDs.Tables[7].Rows[0][0]);
                    if (string.IsNullOrEmpty(vsallied))
                        vsallied = "0";
                    AlliedProductAllowed = Convert.ToInt32(vsallied);
                }
                // When neither Odin flag is set, UserInfo gets the "OFF" status and ManagerVersion
                // a fixed string. Otherwise it gets the configured single-interface status.
                if (!bLoginThroughOdin && !bOdinUser)
                {
                    ManagerVersion = "10.0.0.5";
                    userinfo = new UserInfo(strUserId, strGroupId, "OFF", oDs);
                }
                else
                    userinfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS, oDs);


                DataSet oOdinds = null;
                string sPassword = string.Empty;
                string sHexPassword = string.Empty;
                string sHexOCLoginPassword = string.Empty;
                string strOCCounter = string.Empty;
                string fromSessionLogin = "0";
                // Only the Odin path needs both password encodings and the counter. On other paths
                // they stay empty and are not used.
                if (bLoginThroughOdin)
                {
                    sPassword = CommonMethods.Encryption(pwd);
                    sHexPassword = CommonMethods.ConvertToHexStr(pwd);

                    if (oDs.Tables.Count > 4 && oDs.Tables[4].Rows.Count > 0)
                        strOCCounter = Convert.ToString(oDs.Tables[4].Rows[0]["Counter"]);

                // A stored counter of "0" is replaced by user id + HHmmss + a random number from 0
                // to 99998. For user "U1" at 14:05:09 with random 42, the result is "U114050942".
                // If table 4 is missing, the counter stays empty and is not regenerated.
                if (strOCCounter == "0")
                    {
                        Random r = new Random();
                        strOCCounter = strUserId + DateTime.Now.ToString("HHmmss") + r.Next(99999);
                    }

                    // "2" is sent when SSOEnabled is true and "0" otherwise. The same value is
                    // later passed to SendLoginRequest.
                    fromSessionLogin = SSOEnabled ? "2" : "0";
                    oOdinds = GetOCLoginRelatedDetails(strUserId, strOCCounter, fromSessionLogin, sPassword, sHexPassword, userinfo.OCProfileDBConString);
                    // A group id is looked up from the OC details only when the caller gave none.
                    // This has to happen before ValidateData and the login calls use strGroupId.
                    if (string.IsNullOrEmpty(strGroupId))
                        strGroupId = GetGroupId(strUserId, userinfo.OCProfileDBConString, oOdinds);
                    GetOCVersion(oOdinds);
                    NSEFAOCOLAllowed(oOdinds);

                    // bIsNewOC decides which form of the password the OC login receives: the
                    // Encryption output when it is false, the hex string when it is true.
                    if (!bIsNewOC)
                        sHexOCLoginPassword = sPassword;
                    else
                        sHexOCLoginPassword = sHexPassword;
                }

                DataSet oODINds = null;
                // For ODIN users, table 0 supplies the manager version and table 1 the dealer and
                // group codes. Each is read only when its table has rows. GroupCode must be set
                // before LoadAllowedMarketSegments receives it.
                if (bOdinUser)
                {
                    oODINds = GetODINLoginRelatedDetails(strUserId, userinfo.OMConString);
                    if (oODINds.Tables.Count > 0 && oODINds.Tables[0].Rows.Count > 0)
                        ManagerVersion = Convert.ToString(oODINds.Tables[0].Rows[0]["nVersionNumber"]);

                    if (oODINds.Tables.Count > 1 && oODINds.Tables[1].Rows.Count > 0)
                    {
                        UserCode = Convert.ToString(oODINds.Tables[1].Rows[0]["sDealerCode"]);
                        GroupCode = Convert.ToString(oODINds.Tables[1].Rows[0]["sGroupCode"]);
                    }

                    LoadAllowedMarketSegments(UserId, userinfo.OMConString, GroupCode, oODINds);
                }

                // Product modes 1 and 4 use the IWIN terms flag, and every other mode uses the
                // general flag. For example, mode 2 with TERMS_AND_CONDITION_CHECK "ON" and no
                // acceptance gives code "5", and no login is attempted.
                if (ConfigManager.TERMS_AND_CONDITION_IWIN_CHECK == "ON" && !bTermsAndCondition && (iProductMode == 1 || iProductMode == 4)) // T&C Check For WEB_NCDEX & WebIWIN
                {
                    strAuthCode = "5";
                    strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                }
                else if (ConfigManager.TERMS_AND_CONDITION_CHECK == "ON" && !bTermsAndCondition && (iProductMode != 1 && iProductMode != 4))// T&C Check For FNO
                {
                    strAuthCode = "5";
                    strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                }

                else
                {
                    // A false result skips every login call and sets code "2".
                    if (ValidateData(strUserId, pwd, newpwd, strGroupId, bLoginUserBySSOToken))
                    {
                        try
                        {
                            // With isAuthenticated true, no login request is sent. Only the Odin
                            // path then calls AuthenticateRequest; the non-Odin path does nothing.
                            if (!isAuthenticated)
                            {
                                // Without braces, the first else belongs to the strMsgCode test
                                // and the second else to the Odin test. Message code "271" sends a
                                // change-password request with force-login off; any other code
                                // sends the full login with the prepared DataSets.
                                if (bLoginThroughOdin)
                                    if (strMsgCode == "271")
                                        SendChangePasswordReqeust(pwd, newpwd, strClientIPAddress, iProductMode, false, strSessionId);
                                    else
                                        SendLoginRequest(pwd, newpwd, strClientIPAddress, iProductMode, bForceLogin, bLoginUserBySSOToken, strSSOToken, sHexOCLoginPassword, strOCCounter, fromSessionLogin, oDs, oOdinds, oODINds);
                                else
                                {
                                    // After the WebAdmin login, a MultipleLoginInProgress result
                                    // removes the stored session through stp_DeleteSession. The
                                    // legacy procedure takes only the user id. If strAuthCode were
                                    // left null, the Equals call would throw and the catch below
                                    // would mark the login as failed.
                                    SubmitLoginRequestToWebdmin(pwd, newpwd, GenericConfigManager.WEBADMIN_CONN_STRING, bForceLogin, bLoginUserBySSOToken, strSSOToken, iProductMode);
                                    if (!bLoginThroughOdin && strAuthCode.Equals(((int)LoginAuthMessageCodes.MultipleLoginInProgress).ToString()))
                                    {
                                        Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                                        if (ConfigManager.IS_LEGACY_WEBADMIN == "Y")
                                            oDB.ExecuteNonQuery("stp_DeleteSession", strUserId);
                                        else
                                            oDB.ExecuteNonQuery("stp_DeleteSession", strUserId, strGroupId, strClientIPAddr);
                                    }
                                }
                            }
                            else
                            {
                                if (bLoginThroughOdin)
                                    AuthenticateRequest(pwd, newpwd, strClientIPAddress, iProductMode, bForceLogin);
                            }
                        }
                        catch
                        {
                            // The exception is swallowed here. strAuthCode and strAuthMsg keep
                            // whatever value they had before the throw.
                            bIsLogonSuccess = false;
                        }
                    }
                    else
                    {
                        strAuthCode = "2";
                        strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                    }

                }

                // Mail is sent only after a successful change-password result while the mail flag
                // is on, and only when user details come back with rows. The mail result is not
                // used.
                if (bIsLogonSuccess && strAuthCode.Equals(((int)LoginAuthMessageCodes.ChangePasswordRequest).ToString()) && ConfigManager.CHANGEPWD_MAILSEND_FLAG == "ON")
                {
                    var oDt = GenericMethods.GetUserDetails(strUserId, strGroupId);

                    if (oDt != null && oDt.Rows.Count > 0)
                    {
                        var sResult = SendMailToUser(strUserId, oDt, ConfigManager.PDF_TEMPLATE_PATH, ConfigManager.PDF_TEMPLATE_TAGMAP_PATH, newpwd, GenericConfigManager.WEBADMIN_CONN_STRING);
                    }
                }

                // With second-level auth on, SetUserAuthDetails is skipped for SSO users, but the
                // PTN type is still queried. An empty result table makes Rows[0] throw, and the
                // outer catch logs and rethrows it.
                if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                {
                    if (!SSOEnabled) SetUserAuthDetails(strUserId, strGroupId, null);
                    _PTNType = Convert.ToString(GetUserPTNType().Rows[0]["nPTNTypeId"]);
                }
                // News vendor details load when any one of the three news or recommendation
                // settings is enabled.
                if ((ConfigManager.CONST_NEWS_ALLOWED == "ON" || ConfigManager.CONST_IWIN_NEWS_ALLOWED != 0) || ConfigManager.RECOMMENDATIONS_ALLOWED == "ON")
                    SetUserNewsVendorDetails(userinfo.OMConString, null);
            }
            catch (Exception ex)
            {
                // The error is logged before it is rethrown, so the caller still sees the failure.
                ErrorLog.WriteLog("User.cs", "User", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
        }

        /// <summary>
        /// These public properties are separate from the strUserId and strGroupId fields that the
        /// lookups use. In this class, only the UserInfo copy constructor sets UserId and GroupId.
        /// </summary>
        public string GroupId { get; set; }
        public string UserCode { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Read-only view of bIsLogonSuccess; callers cannot change the login outcome.
        /// </summary>
        public bool IsLogonSuccess
        {
            get { return bIsLogonSuccess; }
        }

        public UserInfo UserInfo
        {
            get { return userinfo; }
        }
        public string GroupCode { get; set; }
        public bool LoginThroughOdin { get; set; }
        public bool OdinUser { get; set; }
        public string UserUniqueId { get; set; }
        public string ManagerVersion { get; set; }
        public int AlliedProductAllowed { get; set; }

        /// <summary>
        /// Set to 1 when table 10 holds a non-empty MPIN or UDID, and 0 otherwise. Only the MPIN
        /// constructor writes these, together with TOTPEnabled.
        /// </summary>
        public int MPINEnabled { get; set; }
        public int FingerprintEnabled { get; set; }
        public bool TOTPEnabled { get; set; }

        /// <summary>
        /// Reloads a user known by its codes and optional OC token, with no password check. If
        /// every step completes, the user ends with IsLogonSuccess true; any exception is logged
        /// and rethrown.
        /// </summary>
        public User(string userId, string groupId, string usercode, string groupcode, string octoken = "", string strSSOInstanceId = "", bool bIsOptimizedCall = false)
        {
            try
            {
                strUserId = userId;
                strGroupId = groupId;
                UserInfo userinfo;
                // Only an optimized call fetches the combined DataSet. Otherwise null is passed to
                // SetUserODINDetails in its place.
                DataSet oDs = null;
                if (bIsOptimizedCall)
                {
                    oDs = GetWALoginRelatedDetails(strUserId, strGroupId, GenericConfigManager.OCUserIdForHA);
                }
                SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING,oDs);

                SSOInstanceId = strSSOInstanceId;
                // The "OFF" branch builds UserInfo without the DataSet, while the Odin branch
                // passes it (possibly null). The local variable is copied to the field afterwards.
                if (!bLoginThroughOdin && !bOdinUser)
                {
                    userinfo = new UserInfo(strUserId, strGroupId, "OFF");
                }
                else
                    userinfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS, oDs);

                this.userinfo = userinfo;
                strDealerId = strUserId;
                UserCode = usercode;
                strOCToken = octoken;
                GroupCode = groupcode;
                // GetUserName runs after this.userinfo is assigned. Manager version and allowed
                // products are loaded next, and Odin users also get their exchange list.
                strUserName = GetUserName();
                LoadAllowedProducts();
                GetManagerVersion(null);
                if (bLoginThroughOdin || bOdinUser)
                    LoadAllowedExchangesForDiet(this.strUserId, this.strGroupId);

                if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                {
                    SetUserAuthDetails(this.strUserId, this.strGroupId, null);
                    _PTNType = Convert.ToString(GetUserPTNType().Rows[0]["nPTNTypeId"]);
                }

                bIsLogonSuccess = true;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "User", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
        }

        /// <summary>
        /// construct the object
        /// </summary>
        public User(string userId, string groupId, bool bIsOptimizedCall = false, bool bIsODINDetailsRequired = true, string strProductId = "", string strRef = "")
        {
            try
            {
                strUserId = userId;
                strGroupId = groupId;
                UserInfo userinfo;
                DataSet oDs = null;
                if (bIsOptimizedCall)
                {
                    oDs = GetWALoginRelatedDetails(strUserId, strGroupId, GenericConfigManager.OCUserIdForHA);
                }
                SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING,oDs);

                if (!bLoginThroughOdin && !bOdinUser)
                {
                    userinfo = new UserInfo(strUserId, strGroupId, "OFF");
                }
                else
                    userinfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS, oDs);

                this.userinfo = userinfo;
                strUserName = GetUserName();

                DataSet oODINDs = null;
                // The ODIN query runs only for ODIN users when the caller wants those details.
                // Otherwise oODINDs stays null, and that null is passed to LoadAllowedProducts.
                if (bOdinUser & bIsODINDetailsRequired)
                {
                    oODINDs = GetODINLoginRelatedDetails(strUserId, userinfo.OMConString);
                    if (oODINDs.Tables.Count > 0 && oODINDs.Tables[0].Rows.Count > 0)
                        ManagerVersion = Convert.ToString(oODINDs.Tables[0].Rows[0]["nVersionNumber"]);

                    if (oODINDs.Tables.Count > 1 && oODINDs.Tables[1].Rows.Count > 0)
                    {
                        UserCode = Convert.ToString(oODINDs.Tables[1].Rows[0]["sDealerCode"]);
                        GroupCode = Convert.ToString(oODINDs.Tables[1].Rows[0]["sGroupCode"]);
                    }

                    // Market segments are loaded only on the non-optimized path. ManagerVersion,
                    // the codes and the exchanges load either way.
                    if (!bIsOptimizedCall)
                    {
                    LoadAllowedMarketSegments(UserId, userinfo.OMConString, GroupCode, oODINDs);
                    }

                    LoadAllowedExchangesForDiet(this.strUserId, this.strGroupId);
                }

                // Either DataSet may be null here, depending on bIsOptimizedCall and the ODIN
                // flags.
                LoadAllowedProducts(oDs, oODINDs);

                // The non-optimized path queries the PTN type and fetches full basic details. The
                // optimized path takes the PTN type from configuration, passes the fetched
                // DataSets to the auth and news loaders, and fetches only participant-id details.
                if (!bIsOptimizedCall)
                {
                    if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                    {
                        SetUserAuthDetails(this.strUserId, this.strGroupId, null);
                        _PTNType = Convert.ToString(GetUserPTNType().Rows[0]["nPTNTypeId"]);
                    }

                    if ((ConfigManager.CONST_NEWS_ALLOWED == "ON" || ConfigManager.CONST_IWIN_NEWS_ALLOWED != 0) || ConfigManager.RECOMMENDATIONS_ALLOWED == "ON")
                    SetUserNewsVendorDetails(userinfo.OMConString, null);

                    FetchBasicUserDetails(strUserId, strGroupId);

                    // Account details load only when strRef holds non-whitespace text; both paths
                    // apply the same check.
                    if (!string.IsNullOrWhiteSpace(strRef))
                    {
                        GetUserAccountDetails(strUserId, strGroupId, strProductId);
                    }
                }
                else
                {
                    if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                    {
                        if (!SSOEnabled) SetUserAuthDetails(this.strUserId, this.strGroupId, oDs);
                        _PTNType = GenericConfigManager.SECONDLEVEL_PTN_TYPE;
                    }
                    if ((ConfigManager.CONST_NEWS_ALLOWED == "ON" || ConfigManager.CONST_IWIN_NEWS_ALLOWED != 0) || ConfigManager.RECOMMENDATIONS_ALLOWED == "ON")
                        SetUserNewsVendorDetails(userinfo.OMConString, oODINDs);

                    FetchUserParticipantIDDetails(strUserId, strGroupId);
                    if (!string.IsNullOrWhiteSpace(strRef))
                    {
                        GetUserAccountDetails(strUserId, strGroupId, strProductId);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "User", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
        }


        /// <summary>
        /// Copies identity values from an existing UserInfo without touching the database. The
        /// private id fields and flags stay at their defaults, so IsLogonSuccess is false. A null
        /// argument throws on the first line and is swallowed, which leaves every property unset.
        /// </summary>
        public User(UserInfo objUserInfo)
        {
            try
            {
                UserId = objUserInfo.UserId;
                GroupId = objUserInfo.GroupId;
                LoginThroughOdin = objUserInfo.LoginThroughOdin;
                OdinUser = objUserInfo.OdinUser;
                UserUniqueId = objUserInfo.UserUniqueId;
                userinfo = objUserInfo;

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reloads a user from ids and a user code with no DataSets; every loader receives null or
        /// no DataSet argument. Besides the common settings, it loads dealer-code details, OC
        /// dealer settings, CRP products and the Odin category, in that order.
        /// </summary>
        public User(string userId, string groupId, string strusercode)
        {
            try
            {
                strUserId = userId;
                strGroupId = groupId;
                UserCode = strusercode;
                SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING, null);

                // Neither branch passes a DataSet to UserInfo, because none is fetched in this
                // constructor.
                if (!bLoginThroughOdin && !bOdinUser)
                {
                    userinfo = new UserInfo(strUserId, strGroupId, "OFF");
                }
                else
                    userinfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS);

                GetDelearCodeDetails();
                GetManagerVersion(null);
                if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                {
                    SetUserAuthDetails(this.strUserId, this.strGroupId, null);
                    _PTNType = Convert.ToString(GetUserPTNType().Rows[0]["nPTNTypeId"]);
                }
                if ((ConfigManager.CONST_NEWS_ALLOWED == "ON" || ConfigManager.CONST_IWIN_NEWS_ALLOWED != 0) || ConfigManager.RECOMMENDATIONS_ALLOWED == "ON")
                    SetUserNewsVendorDetails(userinfo.OMConString, null);

                FetchBasicUserDetails(strUserId, strGroupId);
                SetOCDealerSettings(null);
                LoadAllowedCRPProducts(null);
                SetOdinCategory(userId, groupId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "User", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
        }

        /// <summary>
        /// construct the object for MPIN
        /// </summary>
        public User(string userId, string pwd, string newpwd, string groupId, string strClientIPAddress, int iProductMode, string strSessionId, bool bTermsAndCondition, bool bForceLogin, bool bLoginUserBySSOToken, string strSSOToken, bool bIsOptimizedCall, string strMsgCode, bool bMPINLoginRequest, string strMPINLoginType)
        {
            try
            {
                if (userId.Contains("*API"))
                {
                    userId = userId.Replace("*API", "");
                    IsCallFromAPI = true;
                }

                strUserPwd = pwd;
                strUserId = userId.ToUpper().Trim();
                bIsLogonSuccess = false;
                strGroupId = groupId.ToUpper().Trim();
                strPassword = pwd;
                strClientIPAddr = strClientIPAddress;
                IsLoginUserBySSOToken = bLoginUserBySSOToken;

                // Unlike the main login constructor, there is no GUID fallback here. Without an
                // HTTP session, the session id stays empty.
                if (strSessionId == string.Empty)
                {
                    if (HttpContext.Current != null)
                    {
                        if (HttpContext.Current.Session != null)
                            strSessionId = HttpContext.Current.Session.SessionID;
                    }
                }

                strAppSessionId = strSessionId;
                var oDs = GetWALoginRelatedDetails(strUserId, strGroupId, GenericConfigManager.OCUserIdForHA);
                bool isValidMPIN = false;
                // Table 10 holds the stored MPIN and UDID. If it is missing, the code becomes
                // MPINNotEnabled. A password request (bMPINLoginRequest false) still runs the
                // login block below, which may overwrite that code.
                if (oDs != null && oDs.Tables.Count > 10 && oDs.Tables[10].Rows.Count > 0)
                {
                    var mpinEncrypt = oDs.Tables[10].Rows[0]["sMPIN"].ToString();
                    MPIN = mpinEncrypt;
                    var udid = oDs.Tables[10].Rows[0]["sUDID"].ToString();
                    MPINEnabled = mpinEncrypt != "" ? 1 : 0;
                    FingerprintEnabled = udid != "" ? 1 : 0;
                    if (bMPINLoginRequest)
                    {
                        // Counts this attempt on top of the stored invalid attempts. A stored
                        // count of 2 makes this attempt 3, and every limit test below uses that
                        // value.
                        var getMPINAttempt = Convert.ToInt32(oDs.Tables[10].Rows[0]["nMPINInvalidAttempt"]) + 1;
                        MPINInvalidAttempt = getMPINAttempt;
                        // When no group id is given, the group from table 0's sLoginGroupId is
                        // used for all MPIN procedure calls.
                        var mpinGroup = string.IsNullOrEmpty(strGroupId) ? oDs.Tables[0].Rows[0]["sLoginGroupId"].ToString() : strGroupId;
                        // Login type "F" compares the password against the decrypted UDID; any
                        // other type compares it against the decrypted MPIN.
                        var mpin = strMPINLoginType == "F" ? udid : mpinEncrypt;
                        mpin = CommonMethods.DecryptTDES(mpin, ConfigManager.FINALYTICS_API_KEY);
                        if (strUserPwd == mpin)
                        {
                            var mpinExpDays = Convert.ToInt32(oDs.Tables[10].Rows[0]["ExpiryDaysRem"]);
                            MPINExpiryDaysRem = mpinExpDays;
                            // A matching MPIN with ExpiryDaysRem of 0 or less is expired. Without
                            // a new value, the result is MPINExpireCheck. A new value is refused
                            // if it appears in the old-MPIN list; otherwise it is encrypted and
                            // saved, and the login proceeds only when the save returns Valid "1".
                            if (mpinExpDays <= 0)
                            {
                                if (string.IsNullOrEmpty(newpwd))
                                {
                                    strAuthCode = ((int)LoginAuthMessageCodes.MPINExpireCheck).ToString();
                                    strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                                }
                                else
                                {
                                    List<string> oldMPINs = GetUserOldMPINs(strUserId, mpinGroup);
                                    if (oldMPINs.Contains(newpwd))
                                    {
                                        string msg = MsgManager.GetMsgCodeValue(((int)LoginAuthMessageCodes.CannotReUsePreviousUserMPIN).ToString());
                                        msg = msg.Replace("{0}", ConfigManager.APP_MPIN_LAST_CHECK_COUNT.ToString());
                                        strAuthCode = ((int)LoginAuthMessageCodes.CannotReUsePreviousUserMPIN).ToString();
                                        strAuthMsg = msg;
                                    }
                                    else
                                    {
                                        var updatedMPIN = CommonMethods.EncryptTDES(newpwd, ConfigManager.FINALYTICS_API_KEY);
                                        var resetMPIN = SetUserMPIN((int)MPINActionEnum.Save, strUserId, mpinGroup, updatedMPIN);
                                        if (resetMPIN != null && resetMPIN.Tables.Count > 0 && resetMPIN.Tables[0].Rows.Count > 0)
                                        {
                                            var isMPINUpdated = resetMPIN.Tables[0].Rows[0]["Valid"].ToString();
                                            if (isMPINUpdated == "1")
                                            {
                                                isValidMPIN = true;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                isValidMPIN = true;
                            }

                        }
                        else
                        {
                            // The attempt number is checked against the configured maximum. With a
                            // maximum of 5: attempt 3 gives MPINInvalidCheck with "3" and "5"
                            // filled in; attempt 4 gives MPINLastAttemptCheck; attempt 5 runs the
                            // forgot-password procedure, calls ResetMPIN when it returns 1, and
                            // reports MPINLimitExceed; attempt 6 or more only reports
                            // MPINLimitExceed.
                            if (ConfigManager.APP_MPIN_MAX_INVALID_ATTEMPT <= getMPINAttempt)
                            {
                                if (ConfigManager.APP_MPIN_MAX_INVALID_ATTEMPT == getMPINAttempt)
                                {
                                    Database oDB = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                                    var getResult = oDB.ExecuteScalar("stp_WAValidateDataAndSendForgotPwdReq", strUserId, mpinGroup, null, null, "", 0,
                                        0, "", 11, strClientIPAddress, "");
                                    int iRetVal = (int)getResult;
                                    if (iRetVal == 1)
                                    {
                                        SetUserMPIN((int)MPINActionEnum.ResetMPIN, strUserId, mpinGroup);
                                    }
                                }
                                strAuthCode = ((int)LoginAuthMessageCodes.MPINLimitExceed).ToString();
                                strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                            }
                            else
                            {
                                SetUserMPIN((int)MPINActionEnum.ResetMPIN, strUserId, mpinGroup);
                                if (ConfigManager.APP_MPIN_MAX_INVALID_ATTEMPT - 1 == getMPINAttempt)
                                {
                                    strAuthCode = ((int)LoginAuthMessageCodes.MPINLastAttemptCheck).ToString();
                                    strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                                }
                                else
                                {
                                    strAuthCode = ((int)LoginAuthMessageCodes.MPINInvalidCheck).ToString();
                                    string msg = MsgManager.GetMsgCodeValue(strAuthCode);
                                    msg = msg.Replace("{0}", getMPINAttempt.ToString());
                                    msg = msg.Replace("{1}", ConfigManager.APP_MPIN_MAX_INVALID_ATTEMPT.ToString());
                                    strAuthMsg = msg;
                                }
                            }
                        }
                        // Clears the new value after MPIN handling, so ValidateData, the login
                        // calls and the change-password mail later see an empty new password.
                        newpwd = "";
                    }
                }
                else
                {
                    strAuthCode = ((int)LoginAuthMessageCodes.MPINNotEnabled).ToString();
                    strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                }
                // Table 11's bActive flag sets TOTPEnabled whenever that table has rows, whatever
                // the MPIN outcome.
                if (oDs != null && oDs.Tables.Count > 11 && oDs.Tables[11].Rows.Count > 0)
                {
                    this.TOTPEnabled = Convert.ToBoolean(oDs.Tables[11].Rows[0]["bActive"]);
                }
                // The ODIN flags are set only after the MPIN check, from the same DataSet. The
                // rest of the flow matches the main login constructor.
                SetUserODINDetails(strUserId, strGroupId, GenericConfigManager.WEBADMIN_CONN_STRING, oDs);

                if (oDs.Tables.Count > 7 && oDs.Tables[7].Rows.Count > 0)
                {
                    string vsallied = Convert.ToString(oDs.Tables[7].Rows[0][0]);
                    if (string.IsNullOrEmpty(vsallied))
                        vsallied = "0";
                    AlliedProductAllowed = Convert.ToInt32(vsallied);
                }
                if (!bLoginThroughOdin && !bOdinUser)
                {
                    ManagerVersion = "10.0.0.5";
                    userinfo = new UserInfo(strUserId, strGroupId, "OFF", oDs);
                }
                else
                    userinfo = new UserInfo(strUserId, strGroupId, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS, oDs);

                // A failed or expired MPIN skips the login block and keeps the MPIN code set
                // above. bIsLogonSuccess then stays false.
                if (!bMPINLoginRequest || isValidMPIN)
                {
                    DataSet oOdinds = null;
                    string sPassword = string.Empty;
                    string sHexPassword = string.Empty;
                    string sHexOCLoginPassword = string.Empty;
                    string strOCCounter = string.Empty;
                    string fromSessionLogin = "0";
                    if (bLoginThroughOdin)
                    {
                        sPassword = CommonMethods.Encryption(pwd);
                        sHexPassword = CommonMethods.ConvertToHexStr(pwd);

                        if (oDs.Tables.Count > 4 && oDs.Tables[4].Rows.Count > 0)
                            strOCCounter = Convert.ToString(oDs.Tables[4].Rows[0]["Counter"]);

                        if (strOCCounter == "0")
                        {
                            Random r = new Random();
                            strOCCounter = strUserId + DateTime.Now.ToString("HHmmss") + r.Next(99999);
                        }
                        fromSessionLogin = SSOEnabled ? "2" : "0";
                        oOdinds = GetOCLoginRelatedDetails(strUserId, strOCCounter, fromSessionLogin, sPassword, sHexPassword, userinfo.OCProfileDBConString);
                        if (string.IsNullOrEmpty(strGroupId))
                            strGroupId = GetGroupId(strUserId, userinfo.OCProfileDBConString, oOdinds);
                        GetOCVersion(oOdinds);
                        NSEFAOCOLAllowed(oOdinds);

                        if (!bIsNewOC)
                            sHexOCLoginPassword = sPassword;
                        else
                            sHexOCLoginPassword = sHexPassword;
                    }

                    DataSet oODINds = null;
                    if (bOdinUser)
                    {
                        oODINds = GetODINLoginRelatedDetails(strUserId, userinfo.OMConString);
                        // For an MPIN login by an ODIN user, pwd is replaced with the stored value
                        // from table 6. ValidateData and SendLoginRequest then receive that value
                        // instead of the MPIN.
                        if (bMPINLoginRequest && oODINds.Tables.Count > 6 && oODINds.Tables[6].Rows.Count > 0)
                        {
                            pwd = GenericMethods.UnCompressMPIN((byte[])oODINds.Tables[6].Rows[0]["encryptedPwd"]);
                        }
                        if (oODINds.Tables.Count > 0 && oODINds.Tables[0].Rows.Count > 0)
                            ManagerVersion = Convert.ToString(oODINds.Tables[0].Rows[0]["nVersionNumber"]);

                        if (oODINds.Tables.Count > 1 && oODINds.Tables[1].Rows.Count > 0)
                        {
                            UserCode = Convert.ToString(oODINds.Tables[1].Rows[0]["sDealerCode"]);
                            GroupCode = Convert.ToString(oODINds.Tables[1].Rows[0]["sGroupCode"]);
                        }

                        LoadAllowedMarketSegments(UserId, userinfo.OMConString, GroupCode, oODINds);
                    }
                    if (ConfigManager.TERMS_AND_CONDITION_IWIN_CHECK == "ON" && !bTermsAndCondition && (iProductMode == 1 || iProductMode == 4)) // T&C Check For WEB_NCDEX & WebIWIN
                    {
                        strAuthCode = "5";
                        strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                    }
                    else if (ConfigManager.TERMS_AND_CONDITION_CHECK == "ON" && !bTermsAndCondition && (iProductMode != 1 && iProductMode != 4))// T&C Check For FNO
                    {
                        strAuthCode = "5";
                        strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                    }

                    else
                    {
                        if (ValidateData(strUserId, pwd, newpwd, strGroupId, bLoginUserBySSOToken))
                        {
                            try
                            {
                                // This path has no isAuthenticated branch and no removal of a
                                // multiple-login session after the WebAdmin login.
                                if (bLoginThroughOdin)
                                {
                                    if (strMsgCode == "271")
                                        SendChangePasswordReqeust(pwd, newpwd, strClientIPAddress, iProductMode, false, strSessionId);
                                    else
                                        SendLoginRequest(pwd, newpwd, strClientIPAddress, iProductMode, bForceLogin, bLoginUserBySSOToken, strSSOToken, sHexOCLoginPassword, strOCCounter, fromSessionLogin, oDs, oOdinds, oODINds);
                                }
                                else
                                    SubmitLoginRequestToWebdmin(pwd, newpwd, GenericConfigManager.WEBADMIN_CONN_STRING, bForceLogin, bLoginUserBySSOToken, strSSOToken, iProductMode);
                            }
                            catch
                            {
                                bIsLogonSuccess = false;
                            }
                        }
                        else
                        {
                            strAuthCode = "2";
                            strAuthMsg = MsgManager.GetMsgCodeValue(strAuthCode);
                        }
                    }

                    if (bIsLogonSuccess && strAuthCode.Equals(((int)LoginAuthMessageCodes.ChangePasswordRequest).ToString()) && ConfigManager.CHANGEPWD_MAILSEND_FLAG == "ON")
                    {
                        var oDt = GenericMethods.GetUserDetails(strUserId, strGroupId);

                        if (oDt != null && oDt.Rows.Count > 0)
                        {
                            var sResult = SendMailToUser(strUserId, oDt, ConfigManager.PDF_TEMPLATE_PATH, ConfigManager.PDF_TEMPLATE_TAGMAP_PATH, newpwd, GenericConfigManager.WEBADMIN_CONN_STRING);
                        }
                    }

                    // Unlike the main login constructor, this takes the PTN type from
                    // configuration and passes oDs to SetUserAuthDetails rather than querying
                    // again.
                    if (ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON")
                    {
                        if (!SSOEnabled) SetUserAuthDetails(strUserId, strGroupId, oDs);
                        _PTNType = GenericConfigManager.SECONDLEVEL_PTN_TYPE;
                    }
                    if ((ConfigManager.CONST_NEWS_ALLOWED == "ON" || ConfigManager.CONST_IWIN_NEWS_ALLOWED != 0) || ConfigManager.RECOMMENDATIONS_ALLOWED == "ON")
                        SetUserNewsVendorDetails(userinfo.OMConString, oODINds);
                }

                // Runs after any successful login, whether by MPIN or by password, and calls
                // SetUserMPIN with the DelactiveExpiry action for the normalized ids.
                if (IsLogonSuccess)
                {
                    SetUserMPIN((int)MPINActionEnum.DelactiveExpiry, strUserId, strGroupId);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "User", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                throw ex;
            }
        }
    }
    #endregion
}
