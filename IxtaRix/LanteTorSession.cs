/*
 * Decides whether a session token is still valid, and records or removes sessions, for an OC store
 * reached through its own connection string and a WA store reached through a WA connection string.
 * The OC check methods first ask an HTTP session cache with a PUT to the cache URL plus
 * /checkOCSession. When the cache gives no usable reply, they fall back to an OC REST API or the
 * stp_CheckAndUpdateSessionId procedure. Public wrappers such as ValidateSession and the WCF and
 * REST entry points pick a path from IS_SSO_ENABLED, the request product and the login type. SSO
 * paths end in a private CheckAndUpdateSSOSession overload, which reconciles the database answer
 * with SSO.ValidateSession, may send a logout request and reports an expire code. The class holds
 * no state, so each call creates its own database object or request, and most methods log
 * exceptions through ErrorLog.WriteLog and answer false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using LORVETRO.Constant;
using DaldeRel;
using DaldeRel.CacheManager;
using LORVETRO.Parser;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.Script.Serialization;
using DaldeRel.OIDataModel;

namespace IxtaRix
{
    /// <summary>
    /// to validate tbe session
    /// </summary>
    public static class LanteTorSession
    {

        #region Session Check and Validate Methods

        #region OCConString Methods
        /// <summary>
        /// Checking session id is valid in OC level
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="sOCConString"></param>
        /// <returns>return status</returns>
        public static bool CheckSession(string sSessionId, string sOCConString, string sOCSessionRedis, bool isEncrypted = false, string sUserID = "", int nOCType = 0, string sManagerInstId = "", string sOCAPIURL = "")
        {
            // Result rule: nRetVal starts at -1 and only the value 0 becomes true. So a cache
            // reply saying valid, or a fallback that returns 0, validates the session. Any other
            // code, a missing connection string or an exception before 0 is stored gives false.
            // sOCConString must be non-empty even when the cache alone would answer.
            int nRetVal = -1;
            bool bReturn = false;

            try
            {
                // An empty OC connection string skips every check, including the cache request, so
                // nRetVal stays -1 and the method returns false.
                if (!string.IsNullOrEmpty(sOCConString))
                {
                    bool bRedisReply = false;

                    try
                    {
                        // The cache is optional. With no cache URL, bRedisReply stays false and
                        // the fallback below decides. TrimEnd removes every trailing slash before
                        // /checkOCSession is appended, so a URL given with or without a final
                        // slash yields the same endpoint.
                        if (!string.IsNullOrWhiteSpace(sOCSessionRedis))
                        {
                            sOCSessionRedis = sOCSessionRedis.TrimEnd('/') + "/checkOCSession";
                            string query = string.Empty;
                            object JRedisResp = null;
                            
                            // The JSON body carries the user id, an empty instance id and the
                            // trimmed token. The user id may be empty here, since this variant
                            // does not require one for the cache.
                            query = new JavaScriptSerializer().Serialize(new { sUserId = sUserID, sInstanceId = string.Empty, sToken = sSessionId.Trim() });
                            HttpStatusCode httpStatusCode;
                            bool bRequestStatus = GatewayManager.SendRequesToRestAPI("PUT", null, sOCSessionRedis, query, out JRedisResp, out httpStatusCode);
                            if (bRequestStatus)
                            {
                                // The reply is expected to be a dictionary with a "status" entry.
                                // A different shape, or a missing key, throws into the inner
                                // catch; bRedisReply stays false there, so the fallback still
                                // runs.
                                var objRedisRes = (Dictionary<string, object>)JRedisResp;
                                if (Convert.ToBoolean(objRedisRes["status"]))
                                {
                                    nRetVal = 0;
                                }

                                // In this variant any completed request counts as a reply, even
                                // one whose status is false. Such a reply returns false without
                                // consulting the API or the procedure.
                                bRedisReply = true;

                                // Fallback changes                    
                                if (httpStatusCode == HttpStatusCode.ServiceUnavailable || httpStatusCode == HttpStatusCode.InternalServerError)
                                {
                                    // Only HTTP 503 or 500 reopen the fallback. In that case the
                                    // fallback's code replaces a 0 already stored from the cache,
                                    // so the fallback has the final say.
                                    bRedisReply = false;
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        ErrorLog.WriteLog("LanteTorSession.cs", "CheckSession: parsing sOCConString", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                    }

                    if (!bRedisReply)
                    {
                        // Fallback choice: OC type 1 with both an API URL and a user id goes to
                        // the OC REST API. Anything else, including type 1 with a blank URL or
                        // user id, queries the stored procedure. Both are read with the same rule:
                        // 0 means valid.
                        if (nOCType == 1 && !string.IsNullOrWhiteSpace(sOCAPIURL) && !string.IsNullOrWhiteSpace(sUserID))
                        {
                            nRetVal = GatewayManager.SendSessionCheckOCRestAPI(sUserID, sSessionId, sOCAPIURL, sManagerInstId);
                        }
                        else
                        {
                            var database = DatabaseFactory.CreateDatabase(sOCConString, true);
                            // Enterprise Library binds these values by position to the procedure's
                            // discovered parameters, so their order must match the procedure. This
                            // check passes "Y" as the third value. The SSO methods below map a
                            // check without update to "Y", while CheckAndUpdateSession passes "N"
                            // plus the user id.
                            object retVal = database.ExecuteScalar("stp_CheckAndUpdateSessionId", sSessionId.Trim(), "N", "Y");
                            nRetVal = Convert.ToInt32(retVal);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // The final decision below rests only on nRetVal. Whatever code was last stored
                // before an exception therefore still decides the result.
                bReturn = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "CheckSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }

            if (nRetVal == 0)
                bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// Check whether the session is valid. If valid, then update its status
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="sOCConString"></param>
        /// <returns></returns>
        public static bool CheckAndUpdateSession(string sSessionId, string sOCConString, string sOCSessionRedis = "", bool isEncrypted = false, string sUserID = "", int nOCType = 0, string sManagerInstId = "", string sOCAPIURL = "")
        {
            // Same result rule as CheckSession: only 0 is true. This variant trims the token and
            // may decrypt it first, and it needs a user id before it asks the cache. A cache
            // status of false counts as no reply, so the API or procedure gets the final word.
            int nRetVal = -1;
            bool bReturn = false;
            string sSessionToken = string.Empty;

            // The cache URL is logged on every call, before any check is made.
            ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession", "User sOCSessionRedis " + sOCSessionRedis);

            try
            {
                // Trimming happens inside the try, so a null sSessionId is logged by the outer
                // handler and the method gives false.
                sSessionId = sSessionId.Trim();
                if (!string.IsNullOrEmpty(sOCConString) && !string.IsNullOrEmpty(sSessionId))
                {
                    try
                    {
                        // With isEncrypted, CommonMethods.DecryptionOCToken produces the plain
                        // token. If it throws, sSessionToken stays empty and the block below is
                        // skipped. The method then returns false without calling the cache, the
                        // API or the database.
                        if (isEncrypted)
                        {
                            sSessionToken = CommonMethods.DecryptionOCToken(sSessionId);
                        }
                        else
                        {
                            sSessionToken = sSessionId;
                        }
                    }
                    catch (Exception exception)
                    {
                        nRetVal = -1;
                        ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                    }

                    if (!string.IsNullOrEmpty(sSessionToken))
                    {
                        bool bRedisReply = false;

                        try
                        {
                            // The cache is used only when a cache URL and a user id are both
                            // present. With an empty user id, the check goes straight to the
                            // fallback.
                            if (!string.IsNullOrEmpty(sOCConString) && !string.IsNullOrWhiteSpace(sOCSessionRedis) && !string.IsNullOrEmpty(sUserID))
                            {
                                sOCSessionRedis = sOCSessionRedis.TrimEnd('/') + "/checkOCSession";
                                string query = string.Empty;
                                object JRedisResp = null;
                                query = new JavaScriptSerializer().Serialize(new { sUserId = sUserID, sInstanceId = string.Empty, sToken = sSessionToken.Trim() });
                                HttpStatusCode httpStatusCode;
                                bool bRequestStatus = GatewayManager.SendRequesToRestAPI("PUT", null, sOCSessionRedis, query, out JRedisResp, out httpStatusCode);

                                ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession", "bRequestStatus " + bRequestStatus.ToString());
                                if (bRequestStatus)
                                {
                                    var objRedisRes = (Dictionary<string, object>)JRedisResp;
                                    // There are three outcomes. Status true with HTTP OK is final:
                                    // nRetVal is 0 and no fallback runs. Status false leaves the
                                    // decision to the fallback. Status true with any other HTTP
                                    // code also falls back, and the fallback's code overwrites the
                                    // 0 stored here.
                                    if (Convert.ToBoolean(objRedisRes["status"]))
                                    {
                                        nRetVal = 0;
                                        bRedisReply = true;
                                    }
                                    else
                                    {
                                        bRedisReply = false;
                                    }

                                    if (httpStatusCode != HttpStatusCode.OK)
                                    {
                                        bRedisReply = false;
                                        ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession", "httpStatusCode is not OK ");
                                    }
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession: parsing sOCConString", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                        }
                        ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession", "iRedisRes " + bRedisReply.ToString());

                        if (!bRedisReply)
                        {
                            // The fallback is chosen as in CheckSession, but both branches use the
                            // decrypted token rather than the value the caller passed.
                            if (nOCType == 1 && !string.IsNullOrWhiteSpace(sOCAPIURL) && !string.IsNullOrWhiteSpace(sUserID))
                            {
                                nRetVal = GatewayManager.SendSessionCheckOCRestAPI(sUserID, sSessionToken, sOCAPIURL, sManagerInstId);
                                ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession OCAPI ", "iRetVal " + nRetVal);
                            }
                            else
                            {
                                var database = DatabaseFactory.CreateDatabase(sOCConString, true);
                                // The procedure receives the token, "N", "N" and the user id. With
                                // the third value "N", this is the updating form of the call,
                                // unlike CheckSession's "Y".
                                object retVal = database.ExecuteScalar("stp_CheckAndUpdateSessionId", sSessionToken, "N", "N", sUserID);
                                nRetVal = Convert.ToInt32(retVal);
                            }
                        }
                    }
                }
                else
                {
                    // An empty connection string, or an id that is empty after trimming, returns
                    // false without any request.
                    bReturn = false;
                }
            }
            catch (Exception exception)
            {
                bReturn = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }

            if (nRetVal == 0)
                bReturn = true;

            return bReturn;
        }


        /// <summary>
        /// SetOCSessionID
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="sOCConString"></param>
        /// <param name="strSessionId"></param>
        public static void SetOCSessionID(string strUserId, string strGroupId, string sOCConString, string strSessionId)
        {
            try
            {
                // Nothing happens when the OC connection string is empty. The method returns
                // nothing, so a failed insert shows up only in the log.
                if (!string.IsNullOrEmpty(sOCConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sOCConString, true);
                    // Values bind by position to the procedure as user id, session id, group id.
                    // DeleteOCSessionID passes user id, group id, token in that order for its own
                    // procedure, so keep each order as it is.
                    database.ExecuteScalar("stp_ODINXPlazaInsert", strUserId, strSessionId, strGroupId);
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "SetOCSessionID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
        }

        /// <summary>
        /// DeleteOCSessionID
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="sOCConString"></param>
        /// <param name="OCToken"></param>
        public static void DeleteOCSessionID(string strUserId, string strGroupId, string sOCConString, string OCToken)
        {
            try
            {
                if (!string.IsNullOrEmpty(sOCConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sOCConString, true);
                    // The OC session row is removed by user id, group id and token, in that
                    // positional order. Errors are logged and not reported to the caller.
                    database.ExecuteScalar("stp_ODINXPlazaDelete", strUserId, strGroupId, OCToken);
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "DeleteOCSessionID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
        }

        #endregion

        #region WAConString methods
        /// <summary>
        /// Setting Wa Session into UCC
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="sWAConString"></param>
        /// <param name="strSessionId"></param>
        public static void SetWASessionID(string strUserId, string sWAConString, string strSessionId)
        {
            try
            {
                if (!string.IsNullOrEmpty(sWAConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sWAConString, true);
                    // Stores the session id against the user in the WA store, given as user id
                    // then session id. This is skipped when the WA connection string is empty.
                    database.ExecuteScalar("stp_SetSession", strUserId, strSessionId);
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "SetWASessionID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
        }

        /// <summary>
        /// Removing Wa Session id from UCC
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="sWAConString"></param>
        public static void DeleteWASessionID(string strUserId, string sWAConString, string strClientIPAddr)
        {
            try
            {
                if (!string.IsNullOrEmpty(sWAConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sWAConString, true);
                    // The procedure receives the user id, an empty string as the second value, and
                    // the client IP address. The overload below adds the session id as a fourth
                    // value to the same procedure.
                    database.ExecuteScalar("stp_DeleteSession", strUserId, string.Empty, strClientIPAddr);
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "DeleteWASessionID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
        }

        /// <summary>
        /// Removing Wa Session id from UCC
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="sWAConString"></param>
        public static void DeleteWASessionID(string strUserId, string sWAConString, string strClientIPAddr, string strSessionId)
        {
            try
            {
                if (!string.IsNullOrEmpty(sWAConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sWAConString, true);
                    // Same call as the three-value overload, extended with the session id, so the
                    // procedure receives four positional values.
                    database.ExecuteScalar("stp_DeleteSession", strUserId, string.Empty, strClientIPAddr, strSessionId);
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "DeleteWASessionID", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
        }

        /// <summary>
        /// Check WA session is valid
        /// </summary>
        /// <param name="strUniqueUserId"></param>
        /// <param name="strSessionId"></param>
        /// <param name="sWAConString"></param>
        /// <returns></returns>
        public static bool ValidateWASession(string strUniqueUserId, string strSessionId, string sWAConString)
        {
            bool bRetVal = false;
            try
            {
                if (!string.IsNullOrEmpty(sWAConString))
                {
                    // The database object is created before the emptiness test. An empty user id
                    // or session id therefore returns false only after that creation, with no
                    // query run.
                    var database = DatabaseFactory.CreateDatabase(sWAConString, true);
                    if (!string.IsNullOrEmpty(strUniqueUserId) && !string.IsNullOrEmpty(strSessionId))
                    {
                        // strUniqueUserId must parse as an int, or a FormatException is logged and
                        // false is returned. The scalar is cast straight to int, so a null or
                        // non-int result also ends in the catch. Any non-zero int counts as valid,
                        // and 0 as invalid.
                        int nvalue = (int)database.ExecuteScalar("stp_WACheckSession", Convert.ToInt32(strUniqueUserId), strSessionId);
                        bRetVal = Convert.ToBoolean(nvalue);
                    }
                }
            }
            catch (Exception exception)
            {
                bRetVal = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "ValidateWASession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bRetVal;
        }

        /// <summary>
        /// Check WA session is valid
        /// </summary>
        /// <param name="strUserId"></param>
        /// <param name="strGroupId"></param>
        /// <param name="strSessionId"></param>
        /// <param name="sWAConString"></param>
        /// <returns></returns>
        public static bool ValidateWASession(string strUserId, string strGroupId, string strSessionId, string sWAConString)
        {
            bool bRetVal = false;
            try
            {
                if (!string.IsNullOrEmpty(sWAConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sWAConString, true);
                    if (!string.IsNullOrEmpty(strUserId) && !string.IsNullOrEmpty(strSessionId))
                    {
                        // Same rule as the other overload: non-zero means valid. Here the user id
                        // and group id go to a by-user procedure as strings, so no integer parsing
                        // happens. strGroupId is not checked for emptiness.
                        int nvalue = (int)database.ExecuteScalar("stp_WACheckSessionByUserId", strUserId, strGroupId, strSessionId);
                        bRetVal = Convert.ToBoolean(nvalue);
                    }
                }
            }
            catch (Exception exception)
            {
                bRetVal = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "ValidateWASession UserId GroupId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bRetVal;
        }

        /// <summary>
        /// Sending Back Office Session Id
        /// </summary>
        /// <param name="strUserId">User's Id</param>
        /// <param name="strGroupId">User's Group ID</param>
        /// <param name="sWAConString">Conecction String</param>
        /// <param name="strSessionId">Current Session ID</param>
        public static bool ValidateWABOSession(string strUserId, string strGroupId, string strSessionId, string sWAConString, int intProductId = 0)
        {
            // Valid only when the stored back-office session id for the user, the group and the
            // product id equals the id supplied.
            bool bRetVal = false;
            try
            {
                // Use Connection String Here to pick Back Office Session Id
                if (!string.IsNullOrEmpty(sWAConString))
                {
                    var database = DatabaseFactory.CreateDatabase(sWAConString, true);
                    // The comparison is ordinal and case-sensitive. The cast to string makes a
                    // non-string scalar, such as DBNull, throw, and that case is logged as false.
                    // intProductId defaults to 0; the WCF router passes 23 for BackOfficeOR and 26
                    // for BackOfficePL.
                    string sResultSessionId = (string)database.ExecuteScalar("stp_WAGetSessionId", strUserId, strGroupId, intProductId);

                    if (strSessionId == sResultSessionId)
                        bRetVal = true;
                }
            }
            catch (Exception exception)
            {
                bRetVal = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "ValidateWABOSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bRetVal;
        }

        #endregion

        /// <summary>
        /// Gets the OC back office session ID.
        /// </summary>
        /// <param name="strUserId">The string user id.</param>
        /// <param name="strGroupID">The string group id.</param>
        /// <param name="sOCConString">The s oc connection string.</param>
        /// <param name="strSessionId">The string session id.</param>
        /// <returns></returns>
        public static bool GetOCBackOfficeSessionId(string strUserId, string strGroupID, string sOCConString, string strSessionId)
        {
            bool bIsOdinSession = false;
            // The database object is created outside the try, so a failure here reaches the
            // caller. ValidateBackOfficeOCSessionId wraps this call, and through it such a failure
            // is logged and gives false.
            var database = DatabaseFactory.CreateDatabase(sOCConString, true);
            try
            {
                // Convert.ToBoolean turns a null scalar into false and a non-zero number into
                // true. A DBNull, or a string that is not "True" or "False", throws; the error is
                // logged and false is returned.
                bIsOdinSession = Convert.ToBoolean(database.ExecuteScalar("stp_GetSessionId", strUserId, strGroupID, strSessionId));
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "GetOCBackOfficeSessionId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                return false;
            }
            return bIsOdinSession;
        }

        /// <summary>
        /// Validates the back office oc session id.
        /// </summary>
        /// <param name="strUserId">The string user id.</param>
        /// <param name="strGroupId">The string group id.</param>
        /// <param name="sOCConString">The s oc connection string.</param>
        /// <param name="strSessionId">The string session id.</param>
        /// <returns></returns>
        public static bool ValidateBackOfficeOCSessionId(string strUserId, string strGroupId, string strSessionId, string sOCConString)
        {
            bool bIsOdinSession = false;
            try
            {
                // The wrapper's own catch only comes into play when database creation in
                // GetOCBackOfficeSessionId throws, because that method already catches failures
                // from the query itself.
                bIsOdinSession = LanteTorSession.GetOCBackOfficeSessionId(strUserId, strGroupId, sOCConString, strSessionId);
            }
            catch (Exception exception)
            {
                bIsOdinSession = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "ValidateBackOfficeOCSessionId", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bIsOdinSession;
        }

        #endregion

        public static Tuple<bool, int> ValidateSession(User objUser, bool bIsUpdateSession = true)
        {
            // Returns (valid, expire code). The code stays 0 on every non-SSO path and for a null
            // user. Only the SSO path fills it, starting from 112.
            bool bValidSession = false;
            int intSessionExpireCode = 0;
            try
            {
                if (objUser != null)
                {
                    // Without SSO, an OC login uses the cache, API or procedure check, either
                    // updating or check-only as bIsUpdateSession says, and a WA login uses
                    // ValidateWASession. With SSO, every login goes through
                    // CheckAndUpdateSSOSession, which handles both login types itself.
                    if (!GenericConfigManager.IS_SSO_ENABLED)
                    {
                        if (objUser.LoginThroughOdin)
                        {
                            // The user's OCMsmqpath is the value passed as sOCAPIURL, which the OC
                            // REST API fallback uses when OCType is 1. isEncrypted is false, so
                            // OCToken is used exactly as stored on the user.
                            if (bIsUpdateSession)
                                bValidSession = LanteTorSession.CheckAndUpdateSession(
                                    objUser.OCToken, objUser.UserInfo.OCProfileDBConString, objUser.UserInfo.OCSessionRedisURL,
                                    false, objUser.UserId, objUser.UserInfo.OCType, objUser.UserInfo.ManagerInstanceId, objUser.UserInfo.OCMsmqpath);
                            else bValidSession = LanteTorSession.CheckSession(objUser.OCToken, objUser.UserInfo.OCProfileDBConString,
                                objUser.UserInfo.OCSessionRedisURL, false, objUser.UserId, objUser.UserInfo.OCType, objUser.UserInfo.ManagerInstanceId, objUser.UserInfo.OCMsmqpath);
                        }
                        else
                        {
                            // For WA logins, OCToken is the session id, and UserUniqueId must
                            // parse as an integer inside ValidateWASession, or the result is
                            // false.
                            bValidSession = LanteTorSession.ValidateWASession(objUser.UserUniqueId, objUser.OCToken, objUser.UserInfo.WEBADMINConString);
                        }
                    }
                    else
                    {
                        // The instance id is passed by ref and may be replaced from the database
                        // result. The new value stays in this local and is not written back to
                        // objUser.
                        string strInstanceId = objUser.SSOInstanceId;
                        bValidSession = LanteTorSession.CheckAndUpdateSSOSession(objUser.OCToken, false, objUser.UserInfo.OCProfileDBConString,
                                                objUser.UserInfo.OCMsmqpath, objUser.LoginThroughOdin, objUser.ClientIPAddress, objUser.UserId,
                                                objUser.UserUniqueId, bIsUpdateSession, objUser.OCTransactionId, out intSessionExpireCode, ref strInstanceId);
                    }
                }
            }
            catch (Exception exception)
            {
                ErrorLog.WriteLog("LanteTorSession.cs", "ValidateSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return new Tuple<bool, int>(bValidSession, intSessionExpireCode);
        }
        /// <summary>
        /// A wrapper used for checking and updating iWin sessions.
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="sOCConString"></param>
        /// <returns></returns>
        public static bool CheckAndUpdateIwinSession(string sSessionId, string sOCConString)
        {
            // Without SSO, only the session id and connection string are passed. The defaults
            // therefore leave out the cache and the OC API, and the check reaches
            // stp_CheckAndUpdateSessionId with an empty user id.
            if (!GenericConfigManager.IS_SSO_ENABLED)
            {
                return LanteTorSession.CheckAndUpdateSession(sSessionId, sOCConString);
            }
            else
            {
                // Under SSO, this is an OC login with update and no message path, client IP, user
                // id or transaction id. The user id is then read from the procedure's second
                // table. "IWin" stays the instance id unless that table supplies nFELoginType.
                // Only the bool reaches the caller.
                int intSessionExpireCode = 109;
                string strInstanceId = "IWin";

                return LanteTorSession.CheckAndUpdateSSOSession(sSessionId, false, sOCConString, string.Empty, true, string.Empty, string.Empty, string.Empty, true, string.Empty, out intSessionExpireCode, ref strInstanceId);
            }
        }

        /// <summary>
        /// This wrapper method is used for checking WCF services requests.
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="objTemplate"></param>
        /// <param name="isEncrypted"></param>
        /// <param name="ReqProduct"></param>
        /// <param name="intSessionExpireCode"></param>
        /// <returns></returns>
        public static bool CheckAndUpdateWCFSessionWithInstanceId(string sSessionId, SITemplate objTemplate, bool isEncrypted,
            Constants.RequestProduct ReqProduct, string strOCTransactionId, out int intSessionExpireCode, out string strInstanceId)
        {
            // Expire code 112 and an empty instance id are the values returned on the non-SSO
            // path. There the cache URL is empty and the OC type defaults to 0, so
            // CheckAndUpdateSession checks through the procedure only, with an empty user id.
            intSessionExpireCode = 112;
            strInstanceId = string.Empty;
            if (!GenericConfigManager.IS_SSO_ENABLED)
            {
                return LanteTorSession.CheckAndUpdateSession(sSessionId, objTemplate.OCProfileDBConString, string.Empty, isEncrypted);
            }
            else
            {
                // Under SSO, the product seeds the instance id: LanteTorPlus gives "LanteTor+",
                // LanteTorHT gives "Net.NetHT", and any other product keeps the empty string. The
                // SSO check may replace it, and the final value comes back through the out
                // parameter.
                if (ReqProduct == Constants.RequestProduct.LanteTorPlus) strInstanceId = "LanteTor+";
                else if (ReqProduct == Constants.RequestProduct.LanteTorHT) strInstanceId = "Net.NetHT";

                return LanteTorSession.CheckAndUpdateSSOSession(sSessionId, isEncrypted, objTemplate.OCProfileDBConString,
                    objTemplate.OCMsmqpath, true, string.Empty, string.Empty, string.Empty, true, strOCTransactionId,
                    out intSessionExpireCode, ref strInstanceId);
            }
        }

        public static bool CheckAndUpdateWCFSession(string sSessionId, SITemplate objTemplate, bool isEncrypted,
            Constants.RequestProduct ReqProduct, string strOCTransactionId, out int intSessionExpireCode)
        { 
            string strInstanceId;
            strInstanceId = string.Empty;
            // Runs the instance-id version and keeps only its bool and expire code; the instance
            // id it reports is dropped.
            return CheckAndUpdateWCFSessionWithInstanceId(sSessionId, objTemplate, isEncrypted,
			             ReqProduct, strOCTransactionId, out intSessionExpireCode, out strInstanceId);
        }

        public static bool CheckWCFSession(string sSessionId, SITemplate objTemplate, bool isEncrypted,
            Constants.RequestProduct ReqProduct, string strOCTransactionId, out int intSessionExpireCode)
        {
            // Under SSO this differs from CheckAndUpdateWCFSessionWithInstanceId only in passing
            // false for bIsUpdateSession: the procedure then gets "Y" and SSO.ValidateSession gets
            // false. Without SSO it makes the same CheckAndUpdateSession call.
            intSessionExpireCode = 112;
            if (!GenericConfigManager.IS_SSO_ENABLED)
            {
                return LanteTorSession.CheckAndUpdateSession(sSessionId, objTemplate.OCProfileDBConString, string.Empty, isEncrypted);
            }
            else
            {
                string strInstanceId = string.Empty;
                if (ReqProduct == Constants.RequestProduct.LanteTorPlus) strInstanceId = "LanteTor+";
                else if (ReqProduct == Constants.RequestProduct.LanteTorHT) strInstanceId = "Net.NetHT";

                return CheckAndUpdateSSOSession(sSessionId, isEncrypted, objTemplate.OCProfileDBConString,
                    objTemplate.OCMsmqpath, true, string.Empty, string.Empty, string.Empty, false, strOCTransactionId,
                    out intSessionExpireCode, ref strInstanceId);
            }
        }

        /// <summary>
        /// This method is responsible for checking and updating sso session.
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="isEncrypted"></param>
        /// <param name="strOCConnString"></param>
        /// <param name="strOCMsmqpath"></param>
        /// <param name="bLoginThruOdin"></param>
        /// <param name="strClientIpAddress"></param>
        /// <param name="strUserId"></param>
        /// <param name="strWAUserUniqueId"></param>
        /// <param name="bIsUpdateSession"></param>
        /// <param name="intSessionExpireCode"></param>
        /// <param name="strInstanceId"></param>
        /// <returns></returns>
        private static bool CheckAndUpdateSSOSession(string sSessionId, bool isEncrypted, string strOCConnString,
                    string strOCMsmqpath, bool bLoginThruOdin, string strClientIpAddress, string strUserId,
                    string strWAUserUniqueId, bool bIsUpdateSession, string strTransactionId, out int intSessionExpireCode, ref string strInstanceId)
        {
            // Steps: optional decryption, then a database check that sets bValidSession and
            // collects the user id, stored transaction id and instance id. Then, when SSO is on
            // and a user id is known, SSO.ValidateSession runs, and its answer overrides the
            // database result. The expire code stays 112 unless the SSO step sets it.
            bool bValidSession = false;
            intSessionExpireCode = 112;
            string strOCConString_Token = string.Empty;
            string strDBTransactionId = string.Empty;
            bool bUserDetailsValidation = false;
            // A null transaction id becomes empty, and an empty id later switches off the
            // transaction-id comparison.
            strTransactionId = string.IsNullOrEmpty(strTransactionId) ? string.Empty : strTransactionId;
            try
            {

                if (isEncrypted)
                {
                    // Decryption runs inside the try, so a decryption failure is logged and the
                    // method returns false with code 112.
                    sSessionId = CommonMethods.DecryptionOCToken(sSessionId);
                }

                if (bLoginThruOdin)
                {
                    // The flag is inverted: an updating check sends "N" and a check-only call
                    // sends "Y".
                    string strisupdatesession = bIsUpdateSession ? "N" : "Y";
                    var database = DatabaseFactory.CreateDatabase(strOCConnString, true);
                    // Two result tables are expected. Table 0 holds nLogonStatus, where 0 means
                    // valid. Table 1 holds sUserId, sTransactionId and nFELoginType. Table 1 is
                    // read whenever any table exists, so a result with one table throws into the
                    // catch, and the value already in bValidSession is returned.
                    DataSet retVal = database.ExecuteDataSet("stp_CheckAndUpdateSessionIdForSSO", sSessionId.Trim(), "N", strisupdatesession, strUserId, strTransactionId);

                    if (retVal != null && retVal.Tables.Count > 0)
                    {
                        if (retVal.Tables[0].Rows.Count > 0)
                        {
                            bValidSession = (Convert.ToInt32(retVal.Tables[0].Rows[0]["nLogonStatus"]) == 0) ? true : false;
                        }

                        // An empty table 1 sets bUserDetailsValidation. That flag later suppresses
                        // the logout request sent when SSO rejects the session, though not the one
                        // sent in the 109 case.
                        if (retVal.Tables[1].Rows.Count > 0)
                        {
                            // A blank caller user id is replaced by the stored one. This lets the
                            // SSO step below run for callers, such as CheckAndUpdateIwinSession,
                            // that pass no user id.
                            if (strUserId.Trim() == "") strUserId = Convert.ToString(retVal.Tables[1].Rows[0]["sUserId"]).Trim();
                            strDBTransactionId = Convert.ToString(retVal.Tables[1].Rows[0]["sTransactionId"]);

                            // When present, nFELoginType is mapped to an instance id by
                            // SSO.MapInstanceId, replacing the caller's value. A DBNull converts
                            // to an empty string and leaves the value unchanged.
                            if (!string.IsNullOrEmpty(Convert.ToString(retVal.Tables[1].Rows[0]["nFELoginType"])))
                                strInstanceId = SSO.MapInstanceId(Convert.ToInt32(retVal.Tables[1].Rows[0]["nFELoginType"]));
                        }
                        else
                            bUserDetailsValidation = true;
                    }
                }
                else
                {
                    // WA logins use the configured WEBADMIN_CONN_STRING rather than
                    // strOCConnString, and strWAUserUniqueId must parse as an integer. Here the
                    // first column of table 0 must equal 1 for a valid session, and table 1
                    // supplies the transaction id and instance id directly.
                    var database = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);

                    DataSet retVal = database.ExecuteDataSet("stp_WACheckSessionForSSO", Convert.ToInt32(strWAUserUniqueId), sSessionId);

                    if (retVal != null && retVal.Tables.Count > 0)
                    {
                        if (retVal.Tables[0].Rows.Count > 0)
                        {
                            bValidSession = (Convert.ToInt32(retVal.Tables[0].Rows[0][0]) == 1) ? true : false;
                        }

                        if (retVal.Tables[1].Rows.Count > 0)
                        {
                            strDBTransactionId = Convert.ToString(retVal.Tables[1].Rows[0]["sTransactionId"]);
                            strInstanceId = Convert.ToString(retVal.Tables[1].Rows[0]["sInstanceId"]);
                        }
                    }
                }

                // The SSO step needs SSO switched on and a non-empty user id. A WA login with an
                // empty strUserId therefore keeps the database result, because this branch never
                // fills the user id.
                if (GenericConfigManager.IS_SSO_ENABLED && strUserId != "")
                {
                    // SSOUser reports whether this user takes part in SSO and supplies the app id.
                    // When the user does not, the database result stands and the expire code stays
                    // 112.
                    SSOUser objSSOUser = new SSOUser(strUserId, strOCConString_Token, null);

                    if (objSSOUser.SSOEnabled)
                    {
                        bool bTempSessionStatus = bValidSession;
                        bool bSSOUpdatedSessionStatus = false;
                        // The database result and the update flag go to SSO. Its ResponseStatus
                        // becomes the new validity, and its LanteTorResponseCode becomes the
                        // expire code.
                        SSOResponse objSSOSession = SSO.ValidateSession(sSessionId, objSSOUser.APPId, strInstanceId, bTempSessionStatus, bIsUpdateSession);

                        bValidSession = bSSOUpdatedSessionStatus = objSSOSession.ResponseStatus;
                        intSessionExpireCode = objSSOSession.LanteTorResponseCode;

                        // The condition reduces to SSO answering false, whatever the database
                        // said. A logout request is then sent with true as its ninth value, unless
                        // table 1 had no rows. An empty message path is first filled from the
                        // user's profile.
                        if (bTempSessionStatus && !bSSOUpdatedSessionStatus || !bTempSessionStatus && !bSSOUpdatedSessionStatus)
                        {
                            if (strOCMsmqpath.Trim() == "")
                            {
                                User objUser = new User(strUserId, strOCConString_Token, true);
                                strOCMsmqpath = objUser.UserInfo.OCMsmqpath;
                            }
                            if (!bUserDetailsValidation)
                                User.SendLogoutRequest(strUserId, strOCConString_Token, sSessionId, bLoginThruOdin, strClientIpAddress, strOCConnString, GenericConfigManager.WEBADMIN_CONN_STRING, strOCMsmqpath, true, strInstanceId);
                        }

                        // Database invalid but SSO valid: the session is still rejected with code
                        // 109, and a logout request is sent with false as its ninth value.
                        // Example: nLogonStatus 1 with SSO status true ends as (false, 109).
                        if (!bTempSessionStatus && bSSOUpdatedSessionStatus)
                        {
                            bValidSession = false;
                            intSessionExpireCode = 109;
                            if (strOCMsmqpath.Trim() == "")
                            {
                                User objUser = new User(strUserId, strOCConString_Token, true);
                                strOCMsmqpath = objUser.UserInfo.OCMsmqpath;
                            }
                            User.SendLogoutRequest(strUserId, strOCConString_Token, sSessionId, bLoginThruOdin, strClientIpAddress, strOCConnString, GenericConfigManager.WEBADMIN_CONN_STRING, strOCMsmqpath, false, strInstanceId);
                        }

                        // Both sides are valid and the caller sent a transaction id: it must equal
                        // sTransactionId from table 1, or the result becomes false with code 112.
                        // Example: the caller sends "A" and the table holds "B", giving false. An
                        // empty caller id skips this test.
                        if (strTransactionId != "" && bTempSessionStatus && bSSOUpdatedSessionStatus)
                        {
                            if (strTransactionId != strDBTransactionId)
                            {
                                bValidSession = false;
                                intSessionExpireCode = 112;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged, and the bValidSession reached so far is returned, which
                // may be a database result stored before a later step failed. The expire code
                // keeps its last value.
                ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSSOSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bValidSession;
        }

        /// <summary>
        /// Checks the session for SSO.
        /// </summary>
        /// <param name="sSessionId">The s session id.</param>
        /// <param name="sOCConString">The s oc connection string.</param>
        /// <param name="isEncrypted">if set to <c>true</c> [is encrypted].</param>
        /// <param name="strUserId">The string user id.</param>
        /// <param name="bIsUpdateSession">if set to <c>true</c> [b is update session].</param>
        /// <param name="strTransactionId">The string transaction id.</param>
        /// <param name="strInstanceId">The string instance id.</param>
        /// <returns></returns>
        public static bool CheckSessionForSSO(string sSessionId, string sOCConString, bool isEncrypted, string strUserId,
                    bool bIsUpdateSession, string strTransactionId, ref string strInstanceId)
        {
            // This is the database-only form of the SSO check. It decrypts when asked, calls
            // stp_CheckAndUpdateSessionIdForSSO with four values and no transaction id, treats
            // nLogonStatus 0 as valid, and maps nFELoginType into the ref instance id. No SSO call
            // or logout happens.
            bool bValidSession = false;
            try
            {

                if (isEncrypted)
                {
                    sSessionId = CommonMethods.DecryptionOCToken(sSessionId);
                }

                // As in CheckAndUpdateSSOSession, an updating call sends "N" and a check-only call
                // sends "Y".
                string strisupdatesession = bIsUpdateSession ? "N" : "Y";
                var database = DatabaseFactory.CreateDatabase(sOCConString, true);
                DataSet retVal = database.ExecuteDataSet("stp_CheckAndUpdateSessionIdForSSO", sSessionId.Trim(), "N", strisupdatesession, strUserId);

                if (retVal != null && retVal.Tables.Count > 0)
                {
                    if (retVal.Tables[0].Rows.Count > 0)
                    {
                        bValidSession = (Convert.ToInt32(retVal.Tables[0].Rows[0]["nLogonStatus"]) == 0) ? true : false;
                    }

                    // Table 1 is read whenever any table exists. With only one table the access
                    // throws, the catch sets false, and the instance id stays as passed.
                    if (retVal.Tables[1].Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(Convert.ToString(retVal.Tables[1].Rows[0]["nFELoginType"])))
                        {
                            int nFELoginType = Convert.ToInt32(retVal.Tables[1].Rows[0]["nFELoginType"]);
                            strInstanceId = SSO.MapInstanceId(nFELoginType);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                bValidSession = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "CheckSessionForSSO", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bValidSession;
        }

        /// <summary>
        /// Checking session id is valid in OC level for Rest Service
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="sOCConString"></param>
        /// <returns>return status</returns>
        public static bool CheckAndUpdateRestSession(string sUserId, string sSessionId, string sOCConString, string sOCSessionRedis = "", int nOCType = 0, string sManagerInstId = "", string sOCAPIURL = "")
        {
            // REST form of CheckAndUpdateSession, without decryption; only nRetVal 0 gives true.
            // The id is trimmed before the try, so a null sSessionId throws to the caller instead
            // of returning false.
            int nRetVal = -1;
            bool bReturn = false;
            string sSessionToken = sSessionId.Trim();

            // The user id and cache URL are logged on every call.
            ErrorLog.WriteLog("LanteTorSession.cs","CheckAndUpdateRestSession", "User :" + sUserId + ", sOCSessionRedis " + sOCSessionRedis);
            try
            {
                if (!string.IsNullOrEmpty(sOCConString) && !string.IsNullOrEmpty(sSessionToken))
                {
                    bool bRedisReply = false;

                    try
                    {
                        // Unlike CheckAndUpdateSession, the cache is tried even when sUserId is
                        // empty, with only a cache URL required.
                        if (!string.IsNullOrWhiteSpace(sOCSessionRedis))
                        {
                            sOCSessionRedis = sOCSessionRedis.TrimEnd('/') + "/checkOCSession";
                            string query = string.Empty;
                            object JRedisResp = null;
                            query = new JavaScriptSerializer().Serialize(new { sUserId = sUserId, sInstanceId = string.Empty, sToken = sSessionId.Trim() });
                            HttpStatusCode httpStatusCode;
                            bool bRequestStatus = GatewayManager.SendRequesToRestAPI("PUT",null,sOCSessionRedis, query, out JRedisResp, out httpStatusCode);
                            if (bRequestStatus)
                            {
                                var objRedisRes = (Dictionary<string, object>)JRedisResp;
                                // Logs the URL and every entry of the reply. string.Join over the
                                // dictionary prints each entry in KeyValuePair form, as [key,
                                // value].
                                ErrorLog.WriteLog("LanteTorSession.cs","CheckAndUpdateRestSession -> SessionCheck-CacheService", string.Format("URL: {0} \n Response: {1}", sOCSessionRedis, string.Join(", ", objRedisRes)));
                                // Same three outcomes as CheckAndUpdateSession. Status true with
                                // HTTP OK ends the check. Status false, or true with another code,
                                // falls back, and the fallback code replaces any 0 stored here.
                                if (Convert.ToBoolean(objRedisRes["status"]))
                                {
                                    nRetVal = 0;
                                    bRedisReply = true;
                                }
                                else
                                {
                                    bRedisReply = false;
                                }

                                if (httpStatusCode != HttpStatusCode.OK)
                                {
                                    bRedisReply = false;
                                    ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateRestSession", "httpStatusCode is not OK ");
                                }
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSession: parsing sOCConString", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                    }

                    ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateRestSession", "iRedisRes " + bRedisReply.ToString());

                    if (!bRedisReply)
                    {
                        // Fallback: OC type 1 with an API URL and a user id goes to the REST API
                        // with sSessionId as passed. Otherwise the procedure gets the trimmed
                        // token, "N", "N" and the user id.
                        if (nOCType == 1 && !string.IsNullOrWhiteSpace(sOCAPIURL) && !string.IsNullOrWhiteSpace(sUserId))
                        {
                            nRetVal = GatewayManager.SendSessionCheckOCRestAPI(sUserId, sSessionId, sOCAPIURL, sManagerInstId);
                            ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateRestSession", "iRetVal " + nRetVal);
                        }
                        else
                        {
                            var database = DatabaseFactory.CreateDatabase(sOCConString, true);
                            object retVal = database.ExecuteScalar("stp_CheckAndUpdateSessionId", sSessionToken, "N", "N", sUserId);
                            nRetVal = Convert.ToInt32(retVal);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                bReturn = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateRestSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            if (nRetVal == 0)
                bReturn = true;

            return bReturn;
        }

        /// <summary>
        /// REST service requests.
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="objTemplate"></param>
        /// <param name="isEncrypted"></param>
        /// <param name="ReqProduct"></param>
        /// <param name="intSessionExpireCode"></param>
        /// <returns></returns>
        public static bool CheckAndUpdatRestSession(string sUserId, string sSessionId, SITemplate objTemplate, bool isEncrypted,
            Constants.RequestProduct ReqProduct, string strOCTransactionId, bool bSSOEnabled, string strSSOAPPId, out int intSessionExpireCode)
        {
            // Without SSO, the template supplies the cache URL, OC type and manager instance id,
            // and its OCMsmqpath serves as the OC API URL for the fallback.
            string strInstanceId = string.Empty;
            intSessionExpireCode = 112;
            if (!GenericConfigManager.IS_SSO_ENABLED)
            {
                return LanteTorSession.CheckAndUpdateRestSession(sUserId, sSessionId, objTemplate.OCProfileDBConString, objTemplate.OCSessionRedisURL, objTemplate.OCType, objTemplate.ManagerInstanceId, objTemplate.OCMsmqpath);
            }
            else
            {
                // Under SSO, the product seeds the instance id as in the WCF wrappers, and the
                // thirteen-parameter CheckAndUpdateSSOSession runs as an OC login with update.
                // bSSOEnabled and strSSOAPPId come from the caller; a blank app id makes that
                // method look both up.
                if (ReqProduct == Constants.RequestProduct.LanteTorPlus) strInstanceId = "LanteTor+";
                else if (ReqProduct == Constants.RequestProduct.LanteTorHT) strInstanceId = "Net.NetHT";

                return LanteTorSession.CheckAndUpdateSSOSession(sSessionId, objTemplate.OCProfileDBConString,
                    objTemplate.OCMsmqpath, true, string.Empty, sUserId, string.Empty, true, strOCTransactionId,
                    bSSOEnabled, strSSOAPPId, out intSessionExpireCode, ref strInstanceId);
            }
        }


        public static bool CheckAndUpdatRestSession(string sSessionId, SITemplate objTemplate, bool isEncrypted,
            Constants.RequestProduct ReqProduct, string strOCTransactionId, bool bSSOEnabled, string strSSOAPPId,
            out int intSessionExpireCode, string strUserId, string strGroupId, string strWAUserUniqueId, bool bLoginThroughOdin)
        {
            // Forwards to the thirteen-parameter router. An empty or null WA user id becomes "0",
            // so the WA paths, which convert it with Convert.ToInt32, do not fail on an empty
            // string.
            string strInstanceId;
            strInstanceId = string.Empty;
            return CheckAndUpdateWCFSessionWithInstanceId(sSessionId, objTemplate, isEncrypted,
			             ReqProduct, strOCTransactionId, bSSOEnabled, strSSOAPPId, out intSessionExpireCode, out strInstanceId, 
                         strUserId, strGroupId, string.IsNullOrEmpty(strWAUserUniqueId) ? "0" : strWAUserUniqueId, bLoginThroughOdin);
        }

        /// <summary>
        /// This wrapper method is used for checking WCF services requests.
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="objTemplate"></param>
        /// <param name="isEncrypted"></param>
        /// <param name="ReqProduct"></param>
        /// <param name="intSessionExpireCode"></param>
        /// <returns></returns>
        public static bool CheckAndUpdateWCFSessionWithInstanceId(string sSessionId, SITemplate objTemplate, bool isEncrypted,
            Constants.RequestProduct ReqProduct, string strOCTransactionId, bool bSSOEnabled, string strSSOAPPId, out int intSessionExpireCode, out string strInstanceId,
            string strUserId, string strGroupId, string strWAUCCUserId, bool bLoginThruOdin)
        {
            // Without SSO, and even with SSO for the back-office products and LanteTorHT, the
            // session is checked directly. Other products under SSO go through the SSO
            // reconciliation. Only that branch can change the expire code from 112 or the instance
            // id from empty.
            intSessionExpireCode = 112;
            strInstanceId = string.Empty;
            if (!GenericConfigManager.IS_SSO_ENABLED || ReqProduct == Constants.RequestProduct.BackOfficeOR || ReqProduct == Constants.RequestProduct.BackOfficePL ||
                ReqProduct == Constants.RequestProduct.BackOfficeUCC || ReqProduct == Constants.RequestProduct.BackOfficeWA || ReqProduct == Constants.RequestProduct.LanteTorHT)
            {
                int nWebAdminModuleId = 0;
                // BackOfficeOR and BackOfficePL compare against the stored WA back-office session,
                // using product id 23 for OR and 26 for PL. These, and the BackOfficeUCC and
                // BackOfficeWA checks below, all read the configured WEBADMIN_CONN_STRING, not the
                // template.
                if (ReqProduct == Constants.RequestProduct.BackOfficeOR || ReqProduct == Constants.RequestProduct.BackOfficePL)
                {
                    if (ReqProduct == Constants.RequestProduct.BackOfficeOR)
                    {
                        nWebAdminModuleId = 23;
                    }
                    else if (ReqProduct == Constants.RequestProduct.BackOfficePL)
                    {
                        nWebAdminModuleId = 26;
                    }

                    return LanteTorSession.ValidateWABOSession(strUserId, strGroupId, sSessionId, GenericConfigManager.WEBADMIN_CONN_STRING, nWebAdminModuleId);
                }
                else if (ReqProduct == Constants.RequestProduct.BackOfficeUCC || ReqProduct == Constants.RequestProduct.BackOfficeWA)
                    return LanteTorSession.ValidateWASession(strWAUCCUserId, sSessionId, GenericConfigManager.WEBADMIN_CONN_STRING);
                else
                {
                    // The remaining cases are non-SSO products and LanteTorHT. OC logins go to
                    // CheckAndUpdateSession; for LanteTorHT an empty cache URL and OC type 0 send
                    // the check straight to stp_CheckAndUpdateSessionId. Non-OC logins are checked
                    // as WA sessions by numeric user id.
                    if (bLoginThruOdin)
                        return LanteTorSession.CheckAndUpdateSession(sSessionId, objTemplate.OCProfileDBConString,
                            ReqProduct == Constants.RequestProduct.LanteTorHT ? string.Empty : objTemplate.OCSessionRedisURL,
                            isEncrypted, strUserId, ReqProduct == Constants.RequestProduct.LanteTorHT ? 0 : objTemplate.OCType,
                            objTemplate.ManagerInstanceId, objTemplate.OCMsmqpath);
                    else return LanteTorSession.ValidateWASession(strWAUCCUserId, sSessionId, GenericConfigManager.WEBADMIN_CONN_STRING);
                }
            }
            else
            {
                // SSO branch: the product seeds the instance id, and the caller's login type picks
                // the OC or WA database check inside CheckAndUpdateSSOSession.
                if (ReqProduct == Constants.RequestProduct.LanteTorPlus) strInstanceId = "LanteTor+";
                else if (ReqProduct == Constants.RequestProduct.LanteTorHT) strInstanceId = "Net.NetHT";

                return LanteTorSession.CheckAndUpdateSSOSession(sSessionId, objTemplate.OCProfileDBConString,
                    objTemplate.OCMsmqpath, bLoginThruOdin, string.Empty, strUserId, strWAUCCUserId, true, strOCTransactionId,
                    bSSOEnabled, strSSOAPPId, out intSessionExpireCode, ref strInstanceId);
            }
        }


        /// <summary>
        /// This method is responsible for checking and updating sso session.
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="strOCConnString"></param>
        /// <param name="strOCMsmqpath"></param>
        /// <param name="bLoginThruOdin"></param>
        /// <param name="strClientIpAddress"></param>
        /// <param name="strUserId"></param>
        /// <param name="strWAUserUniqueId"></param>
        /// <param name="bIsUpdateSession"></param>
        /// <param name="intSessionExpireCode"></param>
        /// <param name="strInstanceId"></param>
        /// <returns></returns>
        private static bool CheckAndUpdateSSOSession(string sSessionId, string strOCConnString,
                    string strOCMsmqpath, bool bLoginThruOdin, string strClientIpAddress, string strUserId,
                    string strWAUserUniqueId, bool bIsUpdateSession, string strTransactionId, bool bSSOEnabled,
                    string strSSOAPPId, out int intSessionExpireCode, ref string strInstanceId)
        {
            // Same flow as the twelve-parameter overload, with two differences. The session id is
            // used as given, with no decryption step. SSO membership and app id come from the
            // caller, and SSOUser is consulted only when strSSOAPPId is blank.
            bool bValidSession = false;
            intSessionExpireCode = 112;
            string strOCConString_Token = string.Empty;
            string strDBTransactionId = string.Empty;
            bool bUserDetailsValidation = false;
            strTransactionId = string.IsNullOrEmpty(strTransactionId) ? string.Empty : strTransactionId;            
            try
            {
                if (bLoginThruOdin)
                {
                    string strisupdatesession = bIsUpdateSession ? "N" : "Y";
                    var database = DatabaseFactory.CreateDatabase(strOCConnString, true);
                    DataSet retVal = database.ExecuteDataSet("stp_CheckAndUpdateSessionIdForSSO", sSessionId.Trim(), "N", strisupdatesession, strUserId, strTransactionId);

                    // The result shape is read as in the other overload: table 0's nLogonStatus 0
                    // means valid, and table 1 carries the user id, transaction id and FE login
                    // type. A blank caller user id is filled from table 1, and an empty table 1
                    // sets bUserDetailsValidation.
                    if (retVal != null && retVal.Tables.Count > 0)
                    {
                        if (retVal.Tables[0].Rows.Count > 0)
                        {
                            bValidSession = (Convert.ToInt32(retVal.Tables[0].Rows[0]["nLogonStatus"]) == 0) ? true : false;
                        }

                        if (retVal.Tables[1].Rows.Count > 0)
                        {
                            if (strUserId.Trim() == "") strUserId = Convert.ToString(retVal.Tables[1].Rows[0]["sUserId"]).Trim();
                            strDBTransactionId = Convert.ToString(retVal.Tables[1].Rows[0]["sTransactionId"]);

                            if (!string.IsNullOrEmpty(Convert.ToString(retVal.Tables[1].Rows[0]["nFELoginType"])))
                                strInstanceId = SSO.MapInstanceId(Convert.ToInt32(retVal.Tables[1].Rows[0]["nFELoginType"]));
                        }
                        else
                            bUserDetailsValidation = true;
                    }
                }
                else
                {
                    var database = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                    // WA logins read the configured WEBADMIN_CONN_STRING, parse strWAUserUniqueId
                    // as an integer, and count the session valid only when the first column of
                    // table 0 equals 1.
                    DataSet retVal = database.ExecuteDataSet("stp_WACheckSessionForSSO", Convert.ToInt32(strWAUserUniqueId), sSessionId);

                    if (retVal != null && retVal.Tables.Count > 0)
                    {
                        if (retVal.Tables[0].Rows.Count > 0)
                        {
                            bValidSession = (Convert.ToInt32(retVal.Tables[0].Rows[0][0]) == 1) ? true : false;
                        }

                        if (retVal.Tables[1].Rows.Count > 0)
                        {
                            strDBTransactionId = Convert.ToString(retVal.Tables[1].Rows[0]["sTransactionId"]);
                            strInstanceId = Convert.ToString(retVal.Tables[1].Rows[0]["sInstanceId"]);
                        }
                    }
                }

                if (GenericConfigManager.IS_SSO_ENABLED && strUserId != "")
                {
                    // A blank app id makes SSOUser supply both the enabled flag and the app id,
                    // replacing the caller's bSSOEnabled. A non-blank app id is used as passed,
                    // together with the caller's flag.
                    if (strSSOAPPId.Trim() == "")
                    {
                        SSOUser objSSOUser = new SSOUser(strUserId, strOCConString_Token, null);
                        bSSOEnabled = objSSOUser.SSOEnabled;
                        strSSOAPPId = objSSOUser.APPId;
                    }
                    if (bSSOEnabled)
                    {
                        bool bTempSessionStatus = bValidSession;
                        bool bSSOUpdatedSessionStatus = false;
                        SSOResponse objSSOSession = SSO.ValidateSession(sSessionId, strSSOAPPId, strInstanceId, bTempSessionStatus, bIsUpdateSession);

                        bValidSession = bSSOUpdatedSessionStatus = objSSOSession.ResponseStatus;
                        intSessionExpireCode = objSSOSession.LanteTorResponseCode;

                        // Same reconciliation as the other overload. An SSO false answer sends a
                        // logout with true, skipped when table 1 was empty. Database false with
                        // SSO true gives code 109 and a logout with false. Both true with a
                        // differing transaction id gives code 112.
                        if (bTempSessionStatus && !bSSOUpdatedSessionStatus || !bTempSessionStatus && !bSSOUpdatedSessionStatus)
                        {
                            if (strOCMsmqpath.Trim() == "")
                            {
                                User objUser = new User(strUserId, strOCConString_Token, true);
                                strOCMsmqpath = objUser.UserInfo.OCMsmqpath;
                            }
                            if (!bUserDetailsValidation)
                                User.SendLogoutRequest(strUserId, strOCConString_Token, sSessionId, bLoginThruOdin, strClientIpAddress, strOCConnString, GenericConfigManager.WEBADMIN_CONN_STRING, strOCMsmqpath, true, strInstanceId);
                        }

                        if (!bTempSessionStatus && bSSOUpdatedSessionStatus)
                        {
                            bValidSession = false;
                            intSessionExpireCode = 109;
                            if (strOCMsmqpath.Trim() == "")
                            {
                                User objUser = new User(strUserId, strOCConString_Token, true);
                                strOCMsmqpath = objUser.UserInfo.OCMsmqpath;
                            }
                            User.SendLogoutRequest(strUserId, strOCConString_Token, sSessionId, bLoginThruOdin, strClientIpAddress, strOCConnString, GenericConfigManager.WEBADMIN_CONN_STRING, strOCMsmqpath, false, strInstanceId);
                        }

                        // Example: database valid, SSO valid and the caller's transaction id equal
                        // to table 1's value leaves true, with the code SSO returned.
                        if (strTransactionId != "" && bTempSessionStatus && bSSOUpdatedSessionStatus)
                        {
                            if (strTransactionId != strDBTransactionId)
                            {
                                bValidSession = false;
                                intSessionExpireCode = 112;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged, and the bValidSession reached so far is returned along
                // with the last expire code set.
                ErrorLog.WriteLog("LanteTorSession.cs", "CheckAndUpdateSSOSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bValidSession;
        }

        /// <summary>
        /// This method used to create a session for UserId or Groupid with Session details
        /// </summary>
        /// <param name="sSessionId"></param>
        /// <param name="response"></param>
        /// <param name="sOCConString"></param>
        /// <param name="sOCSessionRedis"></param>
        /// <param name="isEncrypted"></param>
        /// <param name="sUserID"></param>
        /// <param name="nOCType"></param>
        /// <param name="sManagerInstId"></param>
        /// <param name="sOCAPIURL"></param>
        /// <returns></returns>
        public static bool createsession(string sSessionId, object response, string sOCConString, string sOCSessionRedis, bool isEncrypted = false, string sUserID = "", int nOCType = 0, string sManagerInstId = "", string sOCAPIURL = "")
        {
            // Returns exactly the bool reported by SendRequesToRestAPI; the reply and the HTTP
            // status code are not inspected. An empty session id returns false without any
            // request.
            bool bReturn = false;
            try
            {
                if (!string.IsNullOrEmpty(sSessionId))
                {
                    try
                    {
                        // A whitespace-only id passes the outer empty test but is stopped here, so
                        // it returns false.
                        if (!string.IsNullOrWhiteSpace(sSessionId))
                        {
                            // TrimEnd on a null sOCSessionRedis throws; the inner catch logs it
                            // and false is returned. Trailing slashes are trimmed before
                            // /createsession is appended.
                            sOCSessionRedis = sOCSessionRedis.TrimEnd('/') + "/createsession";
                            ErrorLog.WriteLog("LanteTorSession.cs", "createsession", "Session : " + sUserID + " , " + sOCSessionRedis);
                            string query1 = string.Empty;
                            object JRedisResp = null;
                            
                            // JavaScriptSerializer writes the response object's public properties
                            // and fields under oResponse, next to the user id, an empty instance
                            // id, the trimmed token and an empty sResponse.
                            query1 = new JavaScriptSerializer().Serialize(new { sUserId = sUserID, sInstanceId = string.Empty, sToken = sSessionId.Trim(),sResponse = string.Empty, oResponse = response});

                            HttpStatusCode httpStatusCode;
                            bReturn = GatewayManager.SendRequesToRestAPI("POST", null, sOCSessionRedis, query1, out JRedisResp, out httpStatusCode);                            
                        }
                    }
                    catch (Exception exception)
                    {
                        ErrorLog.WriteLog("LanteTorSession.cs", "createsession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
                    }
                }
            }
            catch (Exception exception)
            {
                bReturn = false;
                ErrorLog.WriteLog("LanteTorSession.cs", "createsession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exception);
            }
            return bReturn;
        }
    }
}
