/*
 * Loads and updates a user's login, entitlement and credential data, mostly by running stored
 * procedures through Enterprise Library Database objects built from configured connection strings.
 * Instance methods fill fields shared across the partial User class, such as _VendorId,
 * dExchangesAllowed, iLoginAllowed, the participant codes and the news vendor and category
 * strings. Their data comes from a fresh query or from a login DataSet passed in by the plugin
 * flow, and they rely on that DataSet's table positions. Static methods serve requests that need
 * no User instance: PTN changes, forgot-password and data checks, token unlocks and state updates,
 * session checks and DES string encoding. Many methods log exceptions through ErrorLog and return
 * a default result. When the SSO and Redis settings are on, some changes also go to the SSO
 * service or are mirrored to Redis.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using DaldeRel;
using LORVETRO.Constant;

namespace IxtaRix
{
    public partial class User
    {
        /// <summary>
        /// Status code that IsInactiveUser compares with 9; as a private int it holds 0 until it is
        /// assigned.
        /// </summary>
        int iUserStatus;

        /// <summary>
        /// Decides a feature permission from bit 7 of a license number. The number comes from
        /// stp_IsNSEFAOCOLAllowed on the OC profile database or, when a login DataSet is supplied,
        /// from column sNewFeatLic of that DataSet's third table. The result is stored in
        /// IsNSEFAOCOLAllowed and also returned.
        /// </summary>
        public bool NSEFAOCOLAllowed(DataSet dsOCLoginDetails = null)
        {
            try
            {
                String sValue = string.Empty;
                String _Result = string.Empty;
                if (dsOCLoginDetails == null)
                {
                    Database oOCProfileDBConnection = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString);
                    Object oValue = oOCProfileDBConnection.ExecuteScalar("stp_IsNSEFAOCOLAllowed");

                    // A null scalar leaves sValue empty, and the check below then treats the
                    // permission as not allowed.
                    if (oValue != null)
                        sValue = Convert.ToString(oValue).Trim();
                }
                else
                {
                    // The third table is optional: with fewer than three tables, or an empty third
                    // table, sValue stays empty and the permission is false.
                    if (dsOCLoginDetails.Tables.Count > 2 && dsOCLoginDetails.Tables[2].Rows.Count > 0)
                        sValue = Convert.ToString(dsOCLoginDetails.Tables[2].Rows[0]["sNewFeatLic"]);
                }

                if (string.IsNullOrEmpty(sValue) || sValue == "0")
                    IsNSEFAOCOLAllowed = false;
                else
                {
                    // A non-numeric value makes Convert.ToInt64 throw, and the catch then sets the
                    // permission to false.
                    long iNewFeatLic = Convert.ToInt64(sValue);
                    byte[] bytes = BitConverter.GetBytes(iNewFeatLic);
                    // BitArray numbers bits from the least significant bit of the first byte, so
                    // on a little-endian host index 7 is the bit worth 128. For example, 128 or
                    // 129 gives true, while 127 gives false.
                    BitArray bits = new BitArray(bytes);
                    // The loop only picks index 7; a long yields 64 bits, so the index is always
                    // reached and _Result ends up as "True" or "False".
                    for (int indexer = 0; indexer < bits.Length; indexer++)
                    {
                        if (indexer == 7)
                        {
                            _Result = bits[indexer].ToString();// is true or false string
                            break;
                        }
                    }
                    // bool.ToString gives "True" or "False", so the upper-cased compare matches
                    // only when the bit is set.
                    if (_Result.ToUpper() == "TRUE")
                        IsNSEFAOCOLAllowed = true;
                    else
                        IsNSEFAOCOLAllowed = false;
                }
            }
            catch (Exception _ex)
            {
                // Any failure, including a database error, is logged and denies the permission
                // instead of propagating.
                ErrorLog.WriteLog("User.cs", "NSEFAOCOLAllowed", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, _ex);
                IsNSEFAOCOLAllowed = false;
            }
            return IsNSEFAOCOLAllowed;
        }

        /// <summary>
        /// Reads strExchangeAllowed and iLoginAllowed from the user's exchange row in the OM
        /// database. It then passes strExchangeAllowed to stp_MarketsAllowedForDiet to rebuild
        /// dExchangesAllowed, and finally hands iLoginAllowed to LoadLoginAllowed. The steps must
        /// run in this order because each query feeds the next.
        /// </summary>
        private void LoadAllowedExchangesForDiet(string strUserId, string strGroupId)
        {
            try
            {
                Database oOMDBConnection = DatabaseFactory.CreateDatabase(userinfo.OMConString);
                DataSet dsUserLogin = new DataSet();
                dsUserLogin = oOMDBConnection.ExecuteDataSet("stp_GetUserExchangeAllowed", strUserId, strGroupId);

                // With no matching row, strExchangeAllowed and iLoginAllowed keep whatever values
                // they already held, and those values drive the next two steps.
                if (dsUserLogin != null && dsUserLogin.Tables[0].Rows.Count > 0)
                {
                    strExchangeAllowed = Convert.ToString(dsUserLogin.Tables[0].Rows[0]["nViewingSegmentId"]);
                    iLoginAllowed = Convert.ToInt32(dsUserLogin.Tables[0].Rows[0]["nLoginSegmentId"]);
                }

                DataSet dsUserExchange = oOMDBConnection.ExecuteDataSet("stp_MarketsAllowedForDiet", strExchangeAllowed);

                if (dsUserExchange != null)
                {
                    // The dictionary is replaced, not merged, so exchanges from an earlier load
                    // are dropped. A duplicate nMarketSegmentId makes Add throw.
                    dExchangesAllowed = new Dictionary<string, string>();
                    if (dsUserExchange.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dsUserExchange.Tables[0].Rows)
                        {
                            dExchangesAllowed.Add(dr["nMarketSegmentId"].ToString(), dr["nValue"].ToString());
                        }
                    }
                }
                LoadLoginAllowed(iLoginAllowed, userinfo.OMConString);
            }
            catch (Exception _Ex)
            {
                ErrorLog.WriteLog("User.cs", "LoadAllowedExchangesForDiet", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, _Ex);
                // Unlike most methods here, a failure propagates to the caller after it is logged.
                throw _Ex;
            }
        }

        /// <summary>
        /// Looks up the second-level auth vendor for the user and group, stores it in _VendorId and
        /// returns it. When no row comes back, the previous _VendorId is returned unchanged.
        /// </summary>
        public string Setvendor(string strUserId, string strGroupId)
        {
            // added group id also in the dataset fetching
            DataSet dsAuthDetails = GetUserAuthDetails(strUserId, strGroupId);

            // GetUserAuthDetails returns an empty DataSet on error, so the table count check keeps
            // the indexing below from throwing.
            if (dsAuthDetails.Tables.Count > 0 && dsAuthDetails.Tables[0].Rows.Count > 0)
            {
                _VendorId = Convert.ToString(dsAuthDetails.Tables[0].Rows[0]["nVendorId"]);
            }
            return _VendorId;
        }

        //One time registration - to get the User Authdetails
        private void SetUserAuthDetails(string strUserId, string strGroupId, DataSet dsLoginDetails = null)
        {
            // With no login DataSet the vendor is queried the same way Setvendor does it.
            // Otherwise it is read from the ninth table of the supplied DataSet.
            if (dsLoginDetails == null) // To Handle Normal Login Flow
            {
                // added group id also in the dataset fetching
                DataSet dsAuthDetails = GetUserAuthDetails(strUserId, strGroupId);

                if (dsAuthDetails.Tables.Count > 0 && dsAuthDetails.Tables[0].Rows.Count > 0)
                {
                    _VendorId = Convert.ToString(dsAuthDetails.Tables[0].Rows[0]["nVendorId"]);
                }
            }
            else // To Handle PLUGIN API LOGIN FLOW
            {
                // The check for at least 9 tables guards index 8; a shorter DataSet or an empty
                // ninth table leaves _VendorId as it was.
                if (dsLoginDetails.Tables.Count >= 9 && dsLoginDetails.Tables[8].Rows.Count > 0)
                {
                    _VendorId = Convert.ToString(dsLoginDetails.Tables[8].Rows[0]["nVendorId"]);
                }
            }
        }

        /// <summary>
        /// Runs stp_WAGetSecondLevelAuthDetails on the web admin database with trimmed ids. On any
        /// error, including a null id that makes Trim throw, it logs and returns the empty DataSet
        /// created up front.
        /// </summary>
        private DataSet GetUserAuthDetails(string _strClientId, string _strGroupId)
        {
            DataSet dsvendor = new DataSet();
            try
            {
                // read query from stored procedure
                Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                dsvendor = oDataBase.ExecuteDataSet("stp_WAGetSecondLevelAuthDetails", _strClientId.Trim(), _strGroupId.Trim());

            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("User.cs", "GetUserAuthDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }
            return dsvendor;
        }

        /// <summary>
        /// Changes a user's PTN in the web admin database or, for SSO-enabled users, through the
        /// SSO service. It then records the request with stp_WAInsertPTNRequest. The two paths use
        /// opposite result codes: the database procedure returns 1 for success and 0 for failure,
        /// while SSO returns 0 for success and 1 for failure. Both use 2 for an incorrect current
        /// PTN.
        /// </summary>
        public static GenericResponse ChangeUserPTN(string userId, string ptn, string newptn, string groupId
                                                    , string strClientIPAddress, int iProductMode, string strSessionId)
        {
            GenericResponse objResponse = new GenericResponse();
            try
            {
                objResponse.Messages = new List<string>();
                int LogResult = 0;
                int iResult = 0;
                Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                bool _bIsSSOEnabled = false;
                string _APPId = string.Empty;
                // SSO is consulted only when it is switched on globally; the user's own SSOEnabled
                // flag then picks the path below.
                if (GenericConfigManager.IS_SSO_ENABLED)
                {
                    SSOUser _user = new SSOUser(userId, groupId);
                    _bIsSSOEnabled = _user.SSOEnabled;
                    _APPId = _user.APPId;
                }
                // Each incoming PTN goes through DecryptPassword and then EncryptPassword. The
                // plain form is what SSO receives, and the re-encrypted form is what the database
                // procedures receive.
                string sOldDPtn = GenericMethods.DecryptPassword(ptn);
                string sOldEPtn = GenericMethods.EncryptPassword(sOldDPtn);
                string sNewEPtn = string.Empty;
                string sNewDPtn = string.Empty;
                // An empty new PTN leaves both new values empty. In the database path no procedure
                // then runs, so iResult stays 0 and the reply is a failure.
                if (!string.IsNullOrEmpty(newptn))
                {
                    sNewDPtn = GenericMethods.DecryptPassword(newptn);
                    sNewEPtn = GenericMethods.EncryptPassword(sNewDPtn);
                }

                if (!_bIsSSOEnabled)
                {
                    if (!string.IsNullOrEmpty(newptn)) iResult = (int)oDataBase.ExecuteScalar("stp_WAChangePtnAndUpdateStatus", userId, groupId, sOldEPtn, sNewEPtn);
                    // A result other than 0, 1 or 2 adds no message and leaves ResponseStatus at
                    // its default.
                    if (iResult == 1)
                    {
                        objResponse.ResponseStatus = true;
                        objResponse.Messages.Add("PTN changed successfully");

                        // Redis is updated only in this database path, and only after a successful
                        // change; the SSO path below does not touch Redis.
                        if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
                        {
                            //UPDATING PTN FOR THE USER IN USER BASE                        
                            LORVETRO.UserBL.Redis.CommonMethod.UpdatePTNInRedis(userId, sNewEPtn);

                        }
                    }
                    else if (iResult == 0)
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add("Failed to Change PTN");
                    }
                    else if (iResult == 2)
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add("Incorrect PTN");
                    }
                }
                else
                {
                    SSOResponse _response = SSO.UpdatePTN(userId, groupId, sOldDPtn, sNewDPtn, 0, _APPId);
                    iResult = _response.ResponseCode;
                    if (iResult == 0)
                    {
                        objResponse.ResponseStatus = true;
                        objResponse.Messages.Add("PTN changed successfully");
                        // After SSO accepts the change, the new encrypted PTN is also written to
                        // the web admin database.
                        oDataBase.ExecuteNonQuery("stp_WAUpdatePtn", userId, groupId, sNewEPtn);
                    }
                    else if (iResult == 1)
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add("Failed to Change PTN");
                    }
                    else if (iResult == 2)
                    {
                        objResponse.ResponseStatus = false;
                        objResponse.Messages.Add("Incorrect PTN");
                    }
                }

                // The request is recorded after either path, for success and failure alike.
                LogResult = (int)oDataBase.ExecuteScalar("stp_WAInsertPTNRequest", userId, groupId);

                return objResponse;
            }
            catch (Exception e)
            {
                // Any exception appends a failure message, including one thrown by the request
                // record after a success message was already added. ResponseStatus is not set
                // here.
                ErrorLog.WriteLog("User.cs", "ChangeUserPTN", e.Message);
                objResponse.Messages.Add("Change PTN failed");
                return objResponse;
            }
        }
        /// <summary>
        /// Encrypts text with DES in the provider's default CBC mode and returns Base64. The ASCII
        /// bytes of strEncryptKey serve as both key and IV. DES needs an 8-byte key, so any other
        /// key length makes CreateEncryptor throw, and the catch then returns the original text as
        /// it is.
        /// </summary>
        public static string DESEncrypt(string strOriginalText, string strEncryptKey)
        {
            String strEncryptedString = "";
            try
            {
                Byte[] key = { };
                key = Encoding.ASCII.GetBytes(strEncryptKey);

                System.Security.Cryptography.DESCryptoServiceProvider desCryptoProvider = new DESCryptoServiceProvider();
                System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
                CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, desCryptoProvider.CreateEncryptor(key, key), CryptoStreamMode.Write);

                // StreamWriter encodes the text as UTF-8. It must be flushed before
                // FlushFinalBlock so every byte reaches the cipher, which then pads the data to
                // whole blocks: 3 input bytes become one 8-byte block, or 12 Base64 characters.
                StreamWriter streamWriter = new StreamWriter(cryptoStream);
                streamWriter.Write(strOriginalText);
                streamWriter.Flush();
                cryptoStream.FlushFinalBlock();
                streamWriter.Flush();

                // GetBuffer can be longer than the data written, so only Length bytes are encoded.
                strEncryptedString = System.Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
            }
            catch
            {
                strEncryptedString = strOriginalText;
            }
            return strEncryptedString;
        }

        /// <summary>
        /// Reverses DESEncrypt, using the same key bytes as key and IV. Bad Base64, a wrong key
        /// length or a padding error yields an empty string instead of an exception.
        /// </summary>
        public static string DESDecrypt(string strEncryptedString, string strEncryptKey)
        {
            String strDecryptedString = "";
            try
            {
                System.Security.Cryptography.DESCryptoServiceProvider desCryptoProvider = new System.Security.Cryptography.DESCryptoServiceProvider();
                System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(new System.IO.MemoryStream(Convert.FromBase64String(strEncryptedString)), desCryptoProvider.CreateDecryptor(Encoding.ASCII.GetBytes(strEncryptKey), Encoding.ASCII.GetBytes(strEncryptKey)), System.Security.Cryptography.CryptoStreamMode.Read);
                StreamReader streamReader = new StreamReader(cryptoStream);
                strDecryptedString = streamReader.ReadToEnd();
            }
            catch
            {
                strDecryptedString = "";
            }
            return strDecryptedString;
        }

        /// <summary>
        /// Returns the first table that stp_WAGetUserDetailsForDiet gives for a session id, or null
        /// when the query fails. CheckDietUserSession reads its sUserId and sGroupID columns.
        /// </summary>
        public static DataTable GetUserDetailsDiet(string strSessionId)
        {
            DataTable uotMap = null;
            try
            {
                Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                uotMap = oDataBase.ExecuteDataSet("stp_WAGetUserDetailsForDiet", strSessionId).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "GetUserDetailsDiet", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return uotMap;
        }

        /// <summary>
        /// Builds the user's news vendor and category strings from GetNewsCategoriesForUser, which
        /// gets the ODIN login DataSet when one is passed. Results land in dVendorCategories
        /// (vendor id to category text), _NewsVendorId and _NewsCategories. Errors are logged, and
        /// the response received so far is returned.
        /// </summary>
        private GenericResponse SetUserNewsVendorDetails(string strODINConnectionString, DataSet dsODINLoginDetails = null)
        {

            GenericResponse objResponse = new GenericResponse();
            try
            {
                NewsDetails news = new NewsDetails();
                var ClientCode = UserCode;
                // Both strings are cleared first, so a failed or empty lookup leaves them empty
                // instead of holding values from an earlier call.
                _NewsVendorId = string.Empty;
                _NewsCategories = string.Empty;
                objResponse = news.GetNewsCategoriesForUser(ClientCode, strODINConnectionString, dsODINLoginDetails);
                // A false status from the news lookup skips the build, leaving both strings empty
                // and dVendorCategories as it was.
                if (objResponse.ResponseStatus)
                {
                    DataSet dataset = objResponse.ResponseDataset;
                    if (dataset != null && dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                    {
                        string nVendorId = string.Empty;
                        string nCategoryId = string.Empty;

                        dVendorCategories = new Dictionary<string, string>();
                        List<string> nCategoryList = new List<string>();

                        var dView = dataset.Tables[0].DefaultView;
                        string nCategory = string.Empty;

                        // For each vendor, the first row stores its category id bare. Later rows
                        // append the id followed by a comma when the id is not yet in
                        // nCategoryList. That list is shared by all vendors and never holds a
                        // vendor's first id. Example: rows (V1,C1),(V1,C2) give
                        // dVendorCategories[V1] = "C1,C2,".
                        foreach (DataRow dr in dataset.Tables[0].Rows)
                        {
                            nVendorId = Convert.ToString(dr["nVendorSegmentId"]);
                            nCategoryId = Convert.ToString(dr["nCategoryId"]);
                            if (!dVendorCategories.ContainsKey(nVendorId))
                            {
                                dVendorCategories.Add(nVendorId, nCategoryId);
                                _NewsCategories = string.Empty;
                            }
                            else
                            {
                                // _NewsCategories serves as scratch space inside the loop, so
                                // after the last row it holds that row's vendor text, or empty if
                                // that row opened a new vendor.
                                _NewsCategories = dVendorCategories[nVendorId];
                                if (!nCategoryList.Contains(nCategoryId))
                                {
                                    nCategoryList.Add(nCategoryId);
                                    _NewsCategories = _NewsCategories + "," + nCategoryId + ",";
                                    dVendorCategories[nVendorId] = _NewsCategories;
                                }
                            }
                        }
                        // Each key is wrapped in commas, so vendors V1 and V2 give ",V1,,V2,".
                        foreach (var key in dVendorCategories.Keys)
                        {
                            _NewsVendorId = _NewsVendorId + "," + key + ",";
                        }
                        // Values are appended to whatever _NewsCategories held after the last row,
                        // not to an empty string. For rows (V1,C1),(V1,C2) it becomes "C1,C2," +
                        // ",C1,C2,," = "C1,C2,,C1,C2,,".
                        foreach (var value in dVendorCategories.Values)
                        {
                            _NewsCategories = _NewsCategories + "," + value + ",";
                        }
                    }
                }
            }
            catch (Exception _ex)
            {
                ErrorLog.WriteLog("User.cs", "SetUserNewsVendorDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, _ex);
            }
            return objResponse;
        }

        /// <summary>
        /// Returns true when an info page preference exists and is the default. When none exists,
        /// it saves a default preference and returns whether the save worked. An existing
        /// non-default preference gives false. Errors are logged and rethrown.
        /// </summary>
        private bool GetUserInfoPagePreference(User objTradUser, DataSet dsLoginDetails = null)
        {
            bool _Status = false;
            try
            {
                UserPreferences objInfoPagePreference;

                objInfoPagePreference = new UserPreferences();
                objInfoPagePreference.GetInfoPagePreference(objTradUser, dsLoginDetails);
                if (objInfoPagePreference.IsInfoPagePrefExists && objInfoPagePreference.isInfoPageDefault) _Status = true;
                else if (!objInfoPagePreference.IsInfoPagePrefExists) _Status = objInfoPagePreference.SaveInfoPagePreference(objTradUser, true);
                else _Status = false;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "GetUserInfoPagePreference", ex.Message);
                throw ex;
            }
            return _Status;
        }

        /// <summary>
        /// Reads the product permission from the first column of the first row of
        /// stp_GetProductAllowed for this user and group. Any error, including an empty result
        /// where Rows[0] throws, returns -1, so a failure can be told apart from a permission of 0.
        /// </summary>
        public int GetProductAllowed()
        {
            DataTable dtProductAllowed = null;
            try
            {
                Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                dtProductAllowed = oDataBase.ExecuteDataSet("stp_GetProductAllowed", UserId, GroupId).Tables[0];
                int _iProductPermission = 0;
                if (dtProductAllowed != null)
                {
                    _iProductPermission = Convert.ToInt32(dtProductAllowed.Rows[0][0]);
                }
                return _iProductPermission;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "GetProductAllowed", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return -1;
            }

        }

        /// <summary>
        /// Returns the failed-login-count DataSet from the OC profile database, or null on error.
        /// </summary>
        private DataSet GetLoginFailedAttemptsCount(string strUserCode)
        {
            DataSet dsFailedCount = null;
            try
            {
                // read query from stored procedure
                Database oDataBase = DatabaseFactory.CreateDatabase(userinfo.OCProfileDBConString);
                dsFailedCount = oDataBase.ExecuteDataSet("stp_LoginFailedAttemptsCount", strUserCode);
            }
            catch (Exception e)
            {
                dsFailedCount = null;
                ErrorLog.WriteLog("User.cs", "GetLoginFailedAttemptsCount", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }
            return dsFailedCount;
        }

        /// <summary>
        /// Checks the security answer and contact data in one stored procedure call. A result of 1
        /// is success with an empty message, any other result gives message code 11004, and an
        /// exception gives 11006. The answer is passed through EncryptPassword, and the e-mail and
        /// mobile number through Compress, before they reach the procedure.
        /// </summary>
        public static GenericResponse SendAngelForgotPwdRequest(string strUserId, string strGroupId, string strQuestionCode
                                                       , string strAnswer, string sEmailId, string strConn, int nFlag
                                                       , string strClientIP, string strClientMACAdress, string strMobileNo)
        {
            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();
            int NResult = 0;
            // The database object is created outside the try, so an error here propagates to the
            // caller instead of giving code 11006.
            Database oDataBase = DatabaseFactory.CreateDatabase(strConn);

            try
            {
                // The SECRET_QUEANS_STATUS setting changes only the fifth argument: 1 when it is
                // ON and 0 otherwise. A non-numeric question code makes Convert.ToInt32 throw and
                // yields code 11006.
                if (ConfigManager.SECRET_QUEANS_STATUS == "ON") // Change [Additona app level setting is provided here - Secret QueAns 'ON' or 'OFF']
                    NResult = (int)oDataBase.ExecuteScalar("stp_WAValidateDataAndSendPwd", strUserId, strGroupId, Convert.ToInt32(strQuestionCode)
                            , GenericMethods.EncryptPassword(strAnswer), 1, GenericMethods.Compress(sEmailId), nFlag, strClientIP, strClientMACAdress, GenericMethods.Compress(strMobileNo));
                else
                    NResult = (int)oDataBase.ExecuteScalar("stp_WAValidateDataAndSendPwd", strUserId, strGroupId, Convert.ToInt32(strQuestionCode)
                               , GenericMethods.EncryptPassword(strAnswer), 0, GenericMethods.Compress(sEmailId), nFlag, strClientIP, strClientMACAdress, GenericMethods.Compress(strMobileNo));

                if (NResult == 1)
                {
                    objResponse.ResponseStatus = true;
                    objResponse.Messages.Add("");
                }
                else
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("11004"));
                }

            }
            catch (Exception)
            {

                objResponse.ResponseStatus = false;
                NResult = 0;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("11006"));

            }
            return objResponse;
        }

        /// <summary>
        /// Checks the user, group and compressed mobile number with stp_WAValidateData. Results map
        /// to messages as in SendAngelForgotPwdRequest, and the database object is likewise created
        /// outside the try.
        /// </summary>
        public static GenericResponse ValidateData(string strUserId, string strGroupId, string strMobileNo, string strConn)
        {

            GenericResponse objResponse = new GenericResponse();
            objResponse.Messages = new List<string>();
            int NResult = 0;
            Database oDataBase = DatabaseFactory.CreateDatabase(strConn);

            try
            {


                NResult = (int)oDataBase.ExecuteScalar("stp_WAValidateData", strUserId, strGroupId, GenericMethods.Compress(strMobileNo));


                if (NResult == 1)
                {
                    objResponse.ResponseStatus = true;
                    objResponse.Messages.Add("");
                }
                else
                {
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add(MsgManager.GetMsgCodeValue("11004"));
                }

            }
            catch (Exception)
            {

                objResponse.ResponseStatus = false;
                NResult = 0;
                objResponse.Messages.Add(MsgManager.GetMsgCodeValue("11006"));

            }
            return objResponse;
        }

        /// <summary>
        /// Unlocks a user's token. For SSO users the 2FA status is first updated with the SSO
        /// service; then stp_UnlockUserTokenDetails runs, and its affected-row count becomes
        /// ResponseCode. With no try block, database or SSO errors reach the caller.
        /// </summary>
        public static GenericResponse UpdateUserTokenDetails(string strConn, string _sUserId, string _sGroupId, string _sTokenId, string _sVendorId, string _sAuthStatus, int _nTokenState)
        {
            if (GenericConfigManager.IS_SSO_ENABLED)
            {
                SSOUser _user = new SSOUser(_sUserId, _sGroupId);
                if (_user.SSOEnabled)
                    SSO.UpdateUser2FAStatus(_sUserId, _user.APPId, "", "", true);
            }

            GenericResponse objResponse = new GenericResponse();
            Database oDataBase = DatabaseFactory.CreateDatabase(strConn);
            objResponse.ResponseCode = oDataBase.ExecuteNonQuery("stp_UnlockUserTokenDetails", _sUserId, _sGroupId, _sTokenId, _sVendorId, _sAuthStatus, _nTokenState);
            // The unlock message is added whatever the row count; only the Redis step below checks
            // the count.
            objResponse.Messages.Add("User Unlock Success");
            if (ConfigManager.USER_DATA_IN_REDIS_FLAG == "ON")
            {
                // A count of 0 means no row matched, so Redis is left alone and the miss is only
                // logged. Otherwise the cached user's token state is set and its login attempts
                // are reset to 0.
                if (objResponse.ResponseCode > 0)
                {
                    JObject userJobject = new JObject();
                    userJobject.Add("UserId", _sUserId);
                    userJobject.Add("TokenState", _nTokenState);
                    userJobject.Add("LoginAttempts", 0);
                    GenericResponse updateResponse = LORVETRO.UserBL.Redis.CommonMethod.RedisUpdateUserData("tokenstate", userJobject, _sUserId, "updateUserSecLevAuthData");
                    if (!updateResponse.ResponseStatus)
                        objResponse.Messages[0] += string.Format("but update failed in Redis UserId:{0}", _sUserId);
                }
                else
                    ErrorLog.WriteLog("User.cs", "UpdateUserTokenDetails", string.Format("Cache Service User: {0} 2FA Update Failed as details not found in Database", _sUserId));
            }
            return objResponse;
        }

        /// <summary>
        /// Runs stp_UpdateTokenState and hands back its DataSet in ResponseDataset. ResponseStatus
        /// is not set, and errors propagate.
        /// </summary>
        public static GenericResponse UpdateTokenState(string strConn, string _sTokenId, string _sNewState)
        {

            GenericResponse objResponse = new GenericResponse();
            Database oDataBase = DatabaseFactory.CreateDatabase(strConn);
            objResponse.ResponseDataset = oDataBase.ExecuteDataSet("stp_UpdateTokenState", _sTokenId, _sNewState);
            return objResponse;

        }

        /// <summary>
        /// Returns the first table of stp_GetUserTokenDetails for the user and group, with the
        /// character 'N' as the third argument. It returns null when the query fails or returns no
        /// rows.
        /// </summary>
        public static DataTable GetUserDetails(string userId, string groupId, string strFlag, string strWAConn)
        {
            DataTable dtNTokenIDDetails = null;

            try
            {
                Database oDataBase = null;
                if (oDataBase == null)
                    oDataBase = DatabaseFactory.CreateDatabase(strWAConn);
                DataSet dsNTokenIDDetails = oDataBase.ExecuteDataSet("stp_GetUserTokenDetails", userId, groupId, 'N');
                if (dsNTokenIDDetails != null && dsNTokenIDDetails.Tables.Count > 0 && dsNTokenIDDetails.Tables[0].Rows.Count > 0 && dsNTokenIDDetails.Tables[0] != null)
                {
                    dtNTokenIDDetails = dsNTokenIDDetails.Tables[0];
                }
            }
            catch (Exception exe)
            {
                ErrorLog.WriteLog("User.cs", "GetUserDetails", exe.ToString());
            }
            return dtNTokenIDDetails;
        }

        /// <summary>
        /// Returns the second table of stp_GetUserPTNType, so the procedure must return at least
        /// two result sets. With no try block, errors propagate.
        /// </summary>
        public static DataTable GetUserPTNType()
        {

            GenericResponse objResponse = new GenericResponse();
            Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
            objResponse.ResponseDataset = oDataBase.ExecuteDataSet("stp_GetUserPTNType");
            if (objResponse.ResponseDataset == null)
            {
                objResponse.ResponseStatus = false;
            }
            else
            {
                objResponse.ResponseStatus = true;
            }

            return objResponse.ResponseDataset.Tables[1];
        }

        public bool IsInactiveUser()
        {
            return iUserStatus == 9;
        }

        /// <summary>
        /// Copies the online message mode preference for UserCode into UserOnlineMsgMode. UserCode
        /// must be set on the preference object before GetOnlineMsgModePreference runs. On error
        /// the current mode is kept.
        /// </summary>
        private void GetUserOnlineMsgModePreference()
        {
            try
            {
                UserPreferences objOnlineMsgModePreference;

                objOnlineMsgModePreference = new UserPreferences();
                objOnlineMsgModePreference.UserCode = UserCode;
                objOnlineMsgModePreference.GetOnlineMsgModePreference();
                UserOnlineMsgMode = objOnlineMsgModePreference.OnlineMsgMode;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "GetUserOnlineMsgModePreference", ex.Message);
            }
        }

        /// <summary>
        /// Reads the user's participant codes from the first table of stp_BasicUserDetails. The
        /// sParticipantCode, sDervParticipantCode and nParticipantType columns are read directly.
        /// The NSX, BSECDX and DGCX columns are read only when present. A missing directly-read
        /// column throws and is logged, and fields assigned before it keep their new values.
        /// </summary>
        public void FetchUserParticipantIDDetails(string strUserId, string strGroupId)
        {
            try
            {
                Database oOCTransactionDBConnection = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                DataSet resultset = oOCTransactionDBConnection.ExecuteDataSet("stp_BasicUserDetails", strUserId, strGroupId);

                if (resultset != null)
                {
                    // Only the first row is read; any other rows are ignored.
                    if (resultset.Tables[0] != null && resultset.Tables[0].Rows.Count > 0)
                    {
                        NSEEQParticipantID = resultset.Tables[0].Rows[0]["sParticipantCode"].ToString().Trim();
                        NSEDERVParticipantID = resultset.Tables[0].Rows[0]["sDervParticipantCode"].ToString().Trim();

                        if (resultset.Tables[0].Columns.Contains("sParticipantCodeNSX"))
                        {
                            NSXParticipantID = resultset.Tables[0].Rows[0]["sParticipantCodeNSX"].ToString().Trim();
                        }

                        if (resultset.Tables[0].Columns.Contains("sParticipantCodeBSECDX"))
                        {
                            BSECDXParticipantID = resultset.Tables[0].Rows[0]["sParticipantCodeBSECDX"].ToString().Trim();
                        }

                        if (resultset.Tables[0].Columns.Contains("sParticipantCodeDGCX"))
                        {
                            DGCXParticipantID = resultset.Tables[0].Rows[0]["sParticipantCodeDGCX"].ToString().Trim();
                        }

                        BSEPartType = resultset.Tables[0].Rows[0]["nParticipantType"].ToString().Trim();

                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "FetchUserParticipantIDDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>
        /// Loads the login, margin, bracket order and product permissions, plus the allowed
        /// exchanges, from one stp_BasicUserDetails call that reads tables 0 to 3. After the try,
        /// LoadLoginAllowed and LoadMarginPlusAllowed run with the current field values even when
        /// the query failed. intUserProductAllowed gets the sClo1 value, or 0 if that read was not
        /// reached.
        /// </summary>
        public void FetchBasicUserDetails(string strUserId, string strGroupId)
        {
            int _iClo1 = 0;
            try
            {
                Database oOCTransactionDBConnection = DatabaseFactory.CreateDatabase(userinfo.OCTransactionDBConString);
                DataSet resultset = oOCTransactionDBConnection.ExecuteDataSet("stp_BasicUserDetails", strUserId, strGroupId);

                if (resultset != null)
                {
                    if (resultset.Tables[0] != null && resultset.Tables[0].Rows.Count > 0)
                    {
                        iLoginAllowed = Convert.ToInt32(resultset.Tables[0].Rows[0]["LoginAllowed"]);

                        // When table 1 has rows, table 3 must exist too; otherwise the sClo1 read
                        // throws, which skips the bracket order value and the exchange load.
                        if (resultset.Tables[1] != null && resultset.Tables[1].Rows.Count > 0)
                        {
                            iMarginPlusAllowed = Convert.ToInt32(resultset.Tables[1].Rows[0]["nMarginPlusAllowed"].ToString());
                            iMarginAllowed = Convert.ToInt32(resultset.Tables[1].Rows[0]["nMarginAllowed"].ToString());
                            // LoadMarginPlusAllowed runs here and again after the try with the
                            // same value.
                            LoadMarginPlusAllowed(iMarginPlusAllowed, userinfo.OCProfileDBConString);
                            _iClo1 = Convert.ToInt32(resultset.Tables[3].Rows[0]["sClo1"]);
                            // With VERSION_IS_SP16B set to ON, the bracket order segment value is
                            // forced to 0 and nBracketOrdAllowedSegments is not read.
                            if (ConfigManager.VERSION_IS_SP16B == "ON") { iBracketOrderAllowedSegments = 0; } else { iBracketOrderAllowedSegments = Convert.ToInt64(resultset.Tables[1].Rows[0]["nBracketOrdAllowedSegments"]); }


                        }
                        // An exception rethrown by LoadAllowedExchanges is caught below and only
                        // logged.
                        LoadAllowedExchanges(resultset.Tables[2]);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "FetchBasicUserDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            intUserProductAllowed = _iClo1;
            LoadLoginAllowed(iLoginAllowed, userinfo.OCProfileDBConString);
            LoadMarginPlusAllowed(iMarginPlusAllowed, userinfo.OCProfileDBConString);
        }

        // CASH5.13_CHANGE_LEVEL
        private void LoadAllowedExchanges(DataTable dsAllOCDetails)
        {
            // Rebuilds dExchangesAllowed from the market segment rows, mapping nMarketSegmentId to
            // nValue. It then adds MCXFNO, NCDEXFNO and NCDEXSPOT with "OFF" when the table lacks
            // them, so lookups of those segments always find a key. A null table leaves the
            // dictionary untouched. A duplicate segment id makes Add throw, and the error is
            // logged and rethrown.
            try
            {
                if (dsAllOCDetails != null)
                {
                    dExchangesAllowed = new Dictionary<string, string>();
                    if (dsAllOCDetails.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dsAllOCDetails.Rows)
                        {
                            dExchangesAllowed.Add(dr["nMarketSegmentId"].ToString(), dr["nValue"].ToString());
                        }
                    }

                    //Address FO Changes
                    if (!dExchangesAllowed.ContainsKey(Convert.ToString(Convert.ToInt32(Enumerations.ExchangeSegment.MCXFNO))))
                        dExchangesAllowed.Add(Convert.ToString(Convert.ToInt32(Enumerations.ExchangeSegment.MCXFNO)), "OFF");
                    //NCDEX FO Changes
                    if (!dExchangesAllowed.ContainsKey(Convert.ToString(Convert.ToInt32(Enumerations.ExchangeSegment.NCDEXFNO))))
                        dExchangesAllowed.Add(Convert.ToString(Convert.ToInt32(Enumerations.ExchangeSegment.NCDEXFNO)), "OFF");
                    // Keys are the enum's integer value written as a decimal string, the same text
                    // form as the ids added from the rows.
                    if (!dExchangesAllowed.ContainsKey(Convert.ToString(Convert.ToInt32(Enumerations.ExchangeSegment.NCDEXSPOT))))
                        dExchangesAllowed.Add(Convert.ToString(Convert.ToInt32(Enumerations.ExchangeSegment.NCDEXSPOT)), "OFF");
                    //Address FO Changes End
                }

            }
            catch (Exception _Ex)
            {
                ErrorLog.WriteLog("User.cs", "LoadAllowedExchanges", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, _Ex);

                throw _Ex;
            }
        }

        /// <summary>
        /// Ends the SSO instance for SSO users only. The SSO response is not checked.
        /// </summary>
        public void LogoutSSOSession()
        {
            if (SSOEnabled)
            {
                SSOResponse _response = SSO.LogoutInstance(strUserId, SSOTokenId, SSOAPPId, SSOInstanceId, GenericConfigManager.SSO_HOST_IP_ADDRESS);
            }
        }

        /// <summary>
        /// Reads nVendorId from the first row of stp_WAGetSecondLevelAuthDetails, as Setvendor
        /// does. It returns "" when there is no row or the query fails, and it sets no instance
        /// field.
        /// </summary>
        public static string Get2FAVendorId(string strUserId, string strGroupId)
        {
            string _VendorId = "";
            try
            {
                // read query from stored procedure
                Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                DataSet dsvendor = oDataBase.ExecuteDataSet("stp_WAGetSecondLevelAuthDetails", strUserId.Trim(), strGroupId.Trim());
                if (dsvendor.Tables.Count > 0 && dsvendor.Tables[0].Rows.Count > 0)
                {
                    _VendorId = Convert.ToString(dsvendor.Tables[0].Rows[0]["nVendorId"]);
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteLog("User.cs", "GetUserAuthDetails", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, e);
            }
            return _VendorId;
        }

        public DataTable ProductTypeNameMaping { get; set; }

        /// <summary>
        /// When strProduct equals the text of Constants.RequestProduct.Dart, the session must exist
        /// in the diet lookup and its first row must carry the same user and group. For any other
        /// product, any row from the TWS session check counts as valid. A failed lookup returns
        /// null, so the Rows access throws and the catch returns false.
        /// </summary>
        public static bool CheckDietUserSession(string strSessionId, string strProduct, string strUserId, string strGroupId)
        {
            DataTable uotMap = null;
            bool blSessionValidFlag = false;
            try
            {
                if (Convert.ToString(Constants.RequestProduct.Dart) == (strProduct))
                {
                    uotMap = GetUserDetailsDiet(strSessionId);
                    // The user and group compare is exact and case-sensitive, and only the first
                    // row is checked.
                    if (uotMap.Rows.Count > 0 && Convert.ToString(uotMap.Rows[0]["sUserId"]) == strUserId && Convert.ToString(uotMap.Rows[0]["sGroupID"]) == strGroupId)
                        blSessionValidFlag = true;

                }
                else
                {
                    uotMap = GetUserDetailsForTWS(strUserId, strGroupId, strSessionId, strProduct);
                    // Any returned row is accepted; user, group and product are passed to the
                    // procedure rather than compared here.
                    if (uotMap.Rows.Count > 0)
                        blSessionValidFlag = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "CheckDietUserSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return false;
            }
            return blSessionValidFlag;
        }

        /// <summary>
        /// Returns the first table of stp_WAEQSIPCheckSession for the user, group, session and
        /// product, or null on error.
        /// </summary>
        public static DataTable GetUserDetailsForTWS(string strUserId, string strGroupId, string strSessionId, string strProduct)
        {
            DataTable uotMap = null;
            try
            {
                Database oDataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING);
                uotMap = oDataBase.ExecuteDataSet("stp_WAEQSIPCheckSession", strUserId, strGroupId, strSessionId, strProduct).Tables[0];
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "GetUserDetailsForTWS", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return null;
            }
            return uotMap;

        }
    }
}
