using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using ECipher;
using AuthConstants;
using Vendor;
using System.Text.RegularExpressions;
using DaldeRel;

[WebService(Namespace = "http://www.tokenauth.example")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
public class Service : System.Web.Services.WebService
{
    /// <summary>
    /// Failure limit, read from ConfigManager.FAILED_LOGIN_ATTEMPTS each time an instance is built;
    /// a value that is not numeric makes construction throw. The non-cipher failure branches
    /// compare the incremented stored count with it; for example, with a limit of 5 a user whose
    /// stored count is 4 reaches 5 and is written with tokenState "3".
    /// </summary>
    private short intFailedAttempts = Convert.ToInt16(ConfigManager.FAILED_LOGIN_ATTEMPTS);
    /// <summary>
    /// Interval passed unchanged to SessionManager.AddSession after a vendor token succeeds; its
    /// unit is whatever SessionManager.AddSession uses, so keep this setting in that unit.
    /// </summary>
    private int intSessionTimeOutInterval = Convert.ToInt32(ConfigManager.TIMEINTERVAL_OTP_CHECK_MIN);
    /// <summary>
    /// Per-instance flag, raised only around GenerateRandomECipherGridForAdmin inside
    /// SendCipherGridByAdmin; while it is set, that loop skips generation and reuses the previous
    /// result.
    /// </summary>
    private bool bInproc = false;
    public Service()
    { 
    }

    /// <summary>
    /// Checks an OTP for the user found by userId and groupId. The requested level must be enabled:
    /// nLoginLevelStatus when isLoginLevel is true, otherwise nTransLevelStatus. Inside that check,
    /// vendorIds other than 3 and 4 go to the vendor object named by sVendorName and vendorId 3 is
    /// checked locally by PTN type. vendorId 4 is validated by ValidateCIPHER only through the
    /// outer else-if, that is, when the requested level flag is not 1. The first field of the reply
    /// is the status, and any exception gives "1|" plus message A5.
    /// </summary>
    [WebMethod]
    public string Authenticate(string userId, string groupId, string otp, bool isLoginLevel)
    {
        // Stays "" and is returned as is when no branch assigns it, for example when tokenState
        // holds a value outside "0" to "3", or when the PTN user row is missing.
        string retVal = "";
        try
        {
            // GetUserDetails returns an empty DataSet rather than null when the query fails, so a
            // database error ends in the "1|" plus A6 reply below instead of in the catch.
            DataSet dsUserDetails = GetUserDetails(userId, groupId);
            DataTable dtUser = new DataTable();
            if (dsUserDetails!=null && dsUserDetails.Tables.Count > 0)
            {
                dtUser = dsUserDetails.Tables[0];
            }

            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                // Only the first row of the first table is used; tokenState and serverState are
                // kept as strings and compared with the texts "0" to "3" and "1" below.
                string tokenId = Convert.ToString(dtUser.Rows[0]["sTokenId"]);
                string vendorName = Convert.ToString(dtUser.Rows[0]["sVendorName"]);
                string tokenState = Convert.ToString(dtUser.Rows[0]["nTokenState"]);
                string serverState = Convert.ToString(dtUser.Rows[0]["nServerState"]);

                int loginLevelStatus = 0;
                int transLevelStatus = 0;
                int vendorId = 0;
                // A blank or DBNull column becomes 0, because Convert.ToString of DBNull is "",
                // and a 0 fails the level check below; a value that cannot be converted to an
                // integer throws and ends in the catch.
                loginLevelStatus = (Convert.ToString(dtUser.Rows[0]["nLoginLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nLoginLevelStatus"]) : 0;
                transLevelStatus = (Convert.ToString(dtUser.Rows[0]["nTransLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nTransLevelStatus"]) : 0;
                vendorId = (Convert.ToString(dtUser.Rows[0]["nVendorId"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nVendorId"]) : 0;
                // The order of the checks matters here: when the requested level flag is 1, a
                // vendorId of 4 falls into the inner final else and gets "1|" plus A4. The cipher
                // validation further down is reached only when that flag is not 1.
                if ((isLoginLevel && loginLevelStatus == 1) || (!isLoginLevel && transLevelStatus == 1))
                {
                    // vendorIds other than 3 and 4 are served by an external vendor implementation
                    // chosen by the name in sVendorName.
                    if (!(vendorId == 3 || vendorId == 4))
                    {
                        if (tokenId.Length > 0 && vendorName.Length > 0)
                        {
                            // If SessionManager still holds a value for this tokenId, which
                            // AddSession stores after an earlier success below, the call returns
                            // status 0 with A3 without asking the vendor and without touching the
                            // failure count.
                            if (SessionManager.GetSessionValue(tokenId) != null)
                            {
                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                            }
                            else
                            {
                                // A serverState other than "1" returns status 0 with A3 without
                                // checking the OTP; tokenState "1" is the only state that reaches
                                // the vendor.
                                if (serverState == "1")
                                {
                                    if (tokenState == "1")
                                    {
                                        // A null from the factory means sVendorName matched no
                                        // known implementation, which gives "1|" plus A1.
                                        IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                                        if (objVendor != null)
                                        {
                                            // The vendor's own pipe-delimited reply becomes the
                                            // result; only its first field is inspected here, to
                                            // update local state.
                                            retVal = objVendor.Authenticate(tokenId,otp );
                                            string[] arrRetVals = retVal.Split(Convert.ToChar("|"));
                                            if (arrRetVals != null && arrRetVals.Length > 0)
                                            {
                                                // First field "0": the OTP is stored in
                                                // SessionManager for intSessionTimeOutInterval and
                                                // the stored failure count is reset to 0 with
                                                // tokenState "1".
                                                if (arrRetVals[0] == "0")
                                                {
                                                    tokenState = "1";
                                                    SessionManager.AddSession(tokenId, otp, intSessionTimeOutInterval);
                                                    UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                                }
                                                else if (arrRetVals[0] == "2")
                                                {
                                                    // First field "2": the stored nLoginAttempts, 0 if
                                                    // blank or unparsable, is incremented and saved, and
                                                    // reaching intFailedAttempts also writes tokenState
                                                    // "3". Example: limit 5 and stored 4 gives 5, and 5
                                                    // >= 5 locks. Any other first field leaves the
                                                    // database unchanged and is returned exactly as the
                                                    // vendor sent it.
                                                    int loginAttempts = 0;
                                                    Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                                    loginAttempts++;
                                                    if (loginAttempts >= intFailedAttempts)
                                                    {
                                                        tokenState = "3";
                                                    }
                                                    UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                                        }
                                    }
                                    else if (tokenState == "2" || tokenState == "3")
                                    {
                                        // tokenState "2" or "3" returns status 9 with A2; "3" is
                                        // the value written by the failure-limit branches in this
                                        // class.
                                        retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                                    }
                                    else if (tokenState == "0")
                                    {
                                        // tokenState "0" returns status 0 with A3 without any OTP
                                        // check, the same first field that a successful vendor
                                        // check produces.
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                    }
                                }
                                else
                                {
                                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                }
                            }
                        }
                        else
                        {
                            // Reached when sTokenId or sVendorName is empty for a vendor token.
                            retVal = "1|" + MsgMaster.GetMsgCodeValue("A4");
                        }
                    }
                    else if (vendorId == 3)
                    {
                        // vendorId 3 has no external vendor: the OTP is compared locally with
                        // values from GetUserWADetails, and the PTN type id chooses which stored
                        // value or values count as a match.
                        if(serverState == "1")
                        {
                            if(tokenState == "1")
                            {
                                // The PTN type comes from the first row of the table shared by all
                                // users through GetUserPTNType, not from the user's own row; an
                                // empty table keeps the default "1".
                                DataTable dtPTNType = GetUserPTNType();
                                string strPTNTypeId = "1";
                                if (dtPTNType.Rows.Count > 0)
                                {
                                    strPTNTypeId = Convert.ToString(dtPTNType.Rows[0]["nPTNTypeId"]);
                                }
                                // GetUserWADetails returns null on a database error; that leaves
                                // an empty table, so no branch below runs and retVal stays "".
                                DataSet dtUserDetails = GetUserWADetails(userId, groupId);
                                DataTable dtUserWADetails = new DataTable();
                                if (dtUserDetails != null && dtUserDetails.Tables.Count > 0)
                                {
                                    dtUserWADetails = dtUserDetails.Tables[0];
                                }
                                if (dtUserWADetails.Rows.Count > 0)
                                {
                                    string strPassword = Convert.ToString(dtUserWADetails.Rows[0]["sPassword"]);
                                    string strPTN = Convert.ToString(dtUserWADetails.Rows[0]["sPTN"]);
                                    string strPAN = Convert.ToString(dtUserWADetails.Rows[0]["sPAN"]);
                                    string strMobileNo = string.Empty;
                                    // Convert.ToString of DBNull is "", so a missing mobile number
                                    // is skipped; a present value must be a byte array, which
                                    // GenericMethods.UnCompress turns into the text compared with
                                    // the OTP.
                                    if (dtUserWADetails.Rows[0]["sMobileNo"] != null &&
                                        Convert.ToString(dtUserWADetails.Rows[0]["sMobileNo"]) != string.Empty)
                                    {
                                        strMobileNo = GenericMethods.UnCompress(
                                            (byte[])dtUserWADetails.Rows[0]["sMobileNo"]);
                                    }
                                    // sDOB is matched only after ConvertToNormalDate, so a stored
                                    // day-month-year value with "/" or "-" must be typed as eight
                                    // digits in ddMMyyyy order.
                                    string strDOB = Convert.ToString(dtUserWADetails.Rows[0]["sDOB"]);

                                    // Type 1 compares in encoded form: the typed OTP is passed
                                    // through ConfigManager.Encrypting and must equal the stored
                                    // sPTN exactly.
                                    string strPlainPTN = ConfigManager.Encrypting(otp);
                                    // Every success branch in this chain returns status 0 with A3
                                    // and writes a failure count of 0 while keeping tokenState
                                    // "1".
                                    if (strPlainPTN == strPTN && strPTNTypeId == "1")
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "2" && otp == strMobileNo)
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "3" && otp == ConvertToNormalDate(strDOB))
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "4" && otp.ToUpper() == strPAN.ToUpper())
                                    {
                                        // sPAN is compared after upper-casing both sides, so its
                                        // case does not matter, while the mobile and date
                                        // comparisons are exact.
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "5" && otp == strMobileNo || strPTNTypeId == "5" && otp == ConvertToNormalDate(strDOB))
                                    {
                                        // Because && binds tighter than ||, each combined
                                        // condition reads as (type 5 and the mobile matches) or
                                        // (type 5 and the date matches); types 6, 7 and 8 follow
                                        // the same pattern with their own pair or triple of stored
                                        // values.
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "6" && otp == strMobileNo || strPTNTypeId == "6" && otp.ToUpper() == strPAN.ToUpper())
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "7" && otp == ConvertToNormalDate(strDOB) || strPTNTypeId == "7" && otp.ToUpper() == strPAN.ToUpper())
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "8" && otp == ConvertToNormalDate(strDOB) || strPTNTypeId == "8" && otp.ToUpper() == strPAN.ToUpper() || strPTNTypeId == "8" && otp == strMobileNo)
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                        UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    }
                                    else if (strPTNTypeId == "9")
                                    {
                                        // Type 9: the OTP holds question-answer pairs joined by
                                        // "$$", each written as id "@@" answer; for example
                                        // "3@@blue$$7@@rex" gives {3: blue, 7: rex}. A repeated
                                        // id, a non-numeric id or a pair without "@@" throws, and
                                        // the outer catch turns that into "1|" plus A5 without
                                        // counting a failure.
                                        Dictionary<int, string> dicSelectedQA = otp.Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries)
                                                           .Select(part => part.Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries))
                                                           .ToDictionary(split => Convert.ToInt32(split[0]), split => Convert.ToString(split[1]));

                                        // The stored answers come from the second table of the
                                        // GetUserWADetails result; if that table is absent or
                                        // empty, Rows[0] throws and the call ends in the catch.
                                        DataTable dtUserQuestionAnswers = new DataTable();
                                        if (dtUserDetails != null && dtUserDetails.Tables.Count > 1)
                                        {
                                            dtUserQuestionAnswers = dtUserDetails.Tables[1];
                                        }
                                        string storedQA = (string)dtUserQuestionAnswers.Rows[0]["sUserQuestionAnswers"];
                                        // The stored string is decrypted with
                                        // GenericMethods.DecryptPassword and parsed in the same
                                        // "$$" and "@@" format, so whatever writes
                                        // sUserQuestionAnswers must use that format.
                                        string decryptQA = GenericMethods.DecryptPassword(storedQA);
                                        Dictionary<int, string> dicUserQA = decryptQA.Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries)
                                                           .Select(part => part.Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries))
                                                           .ToDictionary(split => Convert.ToInt32(split[0]), split => Convert.ToString(split[1]));

                                        // Starts false and stays false for an empty selection,
                                        // because the loop never runs; it ends true only when
                                        // every submitted id exists in the stored set with an
                                        // exactly equal, case-sensitive answer.
                                        bool allAnswerSame = false;
                                        foreach (KeyValuePair<int, string> item in dicSelectedQA)
                                        {
                                            if (dicUserQA.Keys.Contains(item.Key))
                                            {
                                                if (dicUserQA[item.Key] == item.Value)
                                                {
                                                    allAnswerSame = true;
                                                }
                                                else
                                                {
                                                    allAnswerSame = false;
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                allAnswerSame = false;
                                                break;
                                            }
                                        }

                                        // Besides matching, the number of answers given must reach
                                        // the smaller of CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE and
                                        // the number stored. Example: a setting of 2 with five
                                        // stored answers needs at least 2 correct answers; with
                                        // only one stored answer, one correct answer suffices.
                                        if (allAnswerSame && dicSelectedQA.Count >= Math.Min(Convert.ToInt32(DaldeRel.ConfigManager.CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE), dicUserQA.Count))
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else
                                        {
                                            // This branch writes tokenState "3" when the new count
                                            // equals intFailedAttempts - 1, while the other
                                            // failure branches test >= intFailedAttempts. Example
                                            // with a limit of 5: stored 3 gives 4, which equals 4
                                            // and locks; stored 4 gives 5, which does not equal 4,
                                            // so the state stays "1".
                                            int loginAttempts = 0;
                                            Int32.TryParse(dtUser.Rows[0]["nLoginAttempts"].ToString(), out loginAttempts);
                                            loginAttempts++;
                                            if (loginAttempts == intFailedAttempts - 1)
                                            {
                                                tokenState = "3";
                                            }
                                            UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                            retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
                                        }
                                    }
                                    else
                                    {
                                        // Any other type id, or an OTP that matched nothing,
                                        // counts a failure with the >= intFailedAttempts lock test
                                        // and returns "1|" plus A7.
                                        int loginAttempts = 0;
                                        Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                        loginAttempts++;
                                        if (loginAttempts >= intFailedAttempts)
                                        {
                                            tokenState = "3";
                                        }
                                        UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
                                    }
                                }
                            }
                            else if (tokenState == "2" || tokenState == "3")
                            {
                                retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                            }
                            else if(tokenState == "0")
                            {
                                // The inactive state "0" gets a fixed text with status 1 here,
                                // while the vendor and cipher paths answer the same state with
                                // status 0.
                                retVal = "1|Wrong PTN or PTN is not assigned / deactivated for user at WebAdmin level.";
                            }
                        }
                        else
                        {
                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                        }
                    }
                    else
                    {
                        // Reached for vendorId 4 when the requested level flag is 1, and for any
                        // vendorId other than 3 that is not served above.
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A4");
                    }
                }
                else if(vendorId == 4)
                {
                    if(serverState == "1")
                    {
                        if (tokenState == "1")
                        {
                            retVal = ValidateCIPHER(dtUser, userId, groupId, otp);
                        }
                        else if (tokenState == "2" || tokenState == "3")
                        {
                            retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                        }
                        else if (tokenState == "0")
                        {
                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                        }
                    }
                    else
                    {
                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                    }
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A4");
                }
            }
            else
            {
                // No user row, which includes the case where GetUserDetails met a database error.
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A6");
            }
        }
        catch (Exception ex)
        {
            // Any exception, for example from a malformed question-answer string or a failed
            // conversion, is logged and reported as "1|" plus A5; database writes already made
            // before it are not undone.
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "Authenticate", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Passes tokenId straight to the vendor named by vendorName without looking up a user. An
    /// empty tokenId or vendorName gives "1|" plus A7, an unknown vendor "1|" plus A1, and a null
    /// argument throws on .Length, which is reported as "1|" plus A5.
    /// </summary>
    [WebMethod]
    public string ActivateToken(string tokenId, string vendorName)
    {
        string retVal = "";

        try
        {
            if (tokenId.Length > 0 && vendorName.Length > 0)
            {
                IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                if (objVendor != null)
                {
                    retVal = objVendor.ActivateToken(tokenId);
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "ActivateToken", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Same argument checks and replies as ActivateToken; only the vendor call differs, and the
    /// vendor's reply is returned unchanged.
    /// </summary>
    [WebMethod]
    public string DeActivateToken(string tokenId, string vendorName)
    {
        string retVal = "";

        try
        {
            if (tokenId.Length > 0 && vendorName.Length > 0)
            {
                IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                if (objVendor != null)
                {
                    retVal = objVendor.DeActivateToken(tokenId);
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "DeActivateToken", ex.ToString());
        }
        return retVal;

    }

    /// <summary>
    /// Same argument checks and replies as ActivateToken, forwarding to the vendor's EnableToken.
    /// </summary>
    [WebMethod]
    public string EnableToken(string tokenId, string vendorName)
    {
        string retVal = "";

        try
        {
            if (tokenId.Length > 0 && vendorName.Length > 0)
            {
                IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                if (objVendor != null)
                {
                    retVal = objVendor.EnableToken(tokenId);
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "EnableToken", ex.ToString());
        }
        return retVal;

    }

    /// <summary>
    /// Same argument checks and replies as ActivateToken, forwarding to the vendor's DisableToken.
    /// </summary>
    [WebMethod]
    public string DisableToken(string tokenId, string vendorName)
    {
        string retVal = "";
        try
        {
            if (tokenId.Length > 0 && vendorName.Length > 0)
            {
                IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                if (objVendor != null)
                {
                    retVal = objVendor.DisableToken(tokenId);
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "DisableToken", ex.ToString());
        }
        return retVal;

    }

    /// <summary>
    /// Always uses the vendor registered under the fixed name below and forwards all seven strings
    /// unchanged. There is no try/catch, so a null from the factory or any vendor exception reaches
    /// the web-service caller as a SOAP fault instead of a "1|" status.
    /// </summary>
    [WebMethod]
    public string CreateToken(string applicationType, string otpEngineId, string deliveryChannel, string deliveryChannelType, string deliveryChannelAddr, string tokenName, string expiryDtTime)
    {
        string retVal = "";
        IVendor objVendor = VendorFactory.VendorFactory.GetVendor("ATOM");
        retVal = objVendor.CreateToken(applicationType, otpEngineId, deliveryChannel, deliveryChannelType, deliveryChannelAddr, tokenName, expiryDtTime);

        return retVal;
    }

    /// <summary>
    /// Same argument checks and replies as ActivateToken, forwarding to the vendor's DeleteTokenId.
    /// </summary>
    [WebMethod]
    public string DeleteToken(string tokenId, string vendorName)
    {
        string retVal = "";
        try
        {
            if (tokenId.Length > 0 && vendorName.Length > 0)
            {
                IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                if (objVendor != null)
                {
                    retVal = objVendor.DeleteTokenId(tokenId);
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "DeleteToken", ex.ToString());
        }
        return retVal;

    }

    /// <summary>
    /// Looks up the user's token and vendor, then passes two OTPs to the vendor's Synchronize and
    /// returns its reply unchanged. Unlike Authenticate, it checks no level flags, token state,
    /// server state or session, and it writes nothing locally.
    /// </summary>
    [WebMethod]
    public string Synchronize(string userId, string groupId, string otp1, string otp2)
    {
        string retVal = "";
        try
        {
            DataSet dsUserDetails = GetUserDetails(userId, groupId);
            DataTable dtUser = new DataTable();
            if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
            {
                dtUser = dsUserDetails.Tables[0];
            }

            if (dtUser != null)
            {
                if (dtUser.Rows.Count > 0)
                {
                    string tokenId = Convert.ToString(dtUser.Rows[0]["sTokenId"]);
                    string vendorName = Convert.ToString(dtUser.Rows[0]["sVendorName"]);

                    if (tokenId.Length > 0 && vendorName.Length > 0)
                    {
                        IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                        if (objVendor != null)
                        {
                            retVal = objVendor.Synchronize(tokenId, otp1, otp2);
                        }
                        else
                        {
                            retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                        }
                    }
                    else
                    {
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A4");
                    }
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A6");
                }
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "Synchronize", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Same argument checks and replies as ActivateToken, forwarding to the vendor's UnlockToken.
    /// </summary>
    [WebMethod]
    public string UnLockToken(string tokenId, string vendorName)
    {
        string retVal = "";
        try
        {
            if (tokenId.Length > 0 && vendorName.Length > 0)
            {
                IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                if (objVendor != null)
                {
                    retVal = objVendor.UnlockToken(tokenId);
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "UnLockToken", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Tells the caller which second-factor levels apply to a product, as "login|trans" built from
    /// nLoginLevelStatus and nTransLevelStatus. "0|0" stays the reply when the feature switch is
    /// not "ON", productId is not 1, 2, 4 or 8, no row exists, or a condition below fails. For the
    /// cipher vendor with the product bit set, the reply is the product list followed by CGenflag
    /// and CValidity instead. Exceptions are logged and whatever resultVal held at that moment is
    /// returned.
    /// </summary>
    [WebMethod]
    public string CheckTokenAndAuthStatus(string userId, string groupId, int productId)
    {
        string resultVal = "0|0";
        try
        {
            if(DaldeRel.ConfigManager.CONST_SECONDLEVEL_AUTH_STATUS == "ON"){
                // productId must be a single bit because it is tested against the nAuthStatus bit
                // mask with &. Example: nAuthStatus 5 (binary 101) with productId 4 gives 5 & 4 =
                // 4, which is true; with productId 2 it gives 0, which is false.
                if (productId == 1 || productId == 2 || productId == 4 || productId == 8)
                {
                    DataSet dsUserDetails = GetUserDetails(userId, groupId);

                    DataTable dtUserDetails = new DataTable();
                    if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
                    {
                        dtUserDetails = dsUserDetails.Tables[0];
                    }

                    if (dtUserDetails != null && dtUserDetails.Rows.Count > 0)
                    {
                        string tokenId = Convert.ToString(dtUserDetails.Rows[0]["sTokenId"]);
                        int tokenState = 0;
                        int loginLevelStatus = 0;
                        int transLevelStatus = 0;
                        int vendorId = 0;
                        int authStatus = 0;

                        tokenState = (Convert.ToString(dtUserDetails.Rows[0]["nTokenState"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[0]["nTokenState"]) : 0;
                        loginLevelStatus = (Convert.ToString(dtUserDetails.Rows[0]["nLoginLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[0]["nLoginLevelStatus"]) : 0;
                        transLevelStatus = (Convert.ToString(dtUserDetails.Rows[0]["nTransLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[0]["nTransLevelStatus"]) : 0;
                        vendorId = (Convert.ToString(dtUserDetails.Rows[0]["nVendorId"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[0]["nVendorId"]) : 0;

                        string strServerState = "1";
                        // A blank nServerState counts as "1" here, whereas Authenticate treats a
                        // blank value as different from "1".
                        strServerState = (Convert.ToString(dtUserDetails.Rows[0]["nServerState"]).Trim() != string.Empty) ? Convert.ToString(dtUserDetails.Rows[0]["nServerState"]).Trim() : "1";

                        if (vendorId != Convert.ToInt32(VENDORS.USER_PASSWORD_TOKEN) && dtUserDetails.Rows[0]["sTokenId"] != null && tokenId.Length > 0)
                        {
                            authStatus = (Convert.ToString(dtUserDetails.Rows[0]["nAuthStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[0]["nAuthStatus"]) : 0;
                        }
                        else
                        {
                            authStatus = (Convert.ToString(dtUserDetails.Rows[0]["nAuthStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[0]["nAuthStatus"]) : 0;
                        }

                        // For VENDORS.USER_PASSWORD_TOKEN the GetUserPTNType call loads the shared
                        // PTN type table if it is empty; the level pair is returned only when the
                        // server state is "1", the token state is not 0 and the product bit is
                        // set.
                        if (vendorId == Convert.ToInt32(VENDORS.USER_PASSWORD_TOKEN))
                        {
                            DataTable dtPTNType = GetUserPTNType();

                            if (strServerState != "1")
                            {
                                resultVal = "0|0";
                            }
                            else
                            {
                                if (Convert.ToString(tokenState) != "0" && Convert.ToBoolean(authStatus & productId))
                                {
                                    resultVal = Convert.ToString(loginLevelStatus) + "|" + Convert.ToString(transLevelStatus);
                                }
                            }
                        }
                        else if (vendorId == Convert.ToInt32(VENDORS.CIPHER))
                        {
                            if (strServerState != "1")
                            {
                                resultVal = "0|0";
                            }
                            else
                            {
                                // With the product bit set, the reply is the nEnable list from the
                                // second table, then CGenflag and CValidity; for example, rows 1
                                // and 0 with flags "1" and "2" give "1|0|1|2". The regenerate
                                // count is also reset through ResetCipherRegenerateAttempts.
                                // Without the bit, the plain level pair is returned.
                                if (Convert.ToString(tokenState) != "0")
                                {
                                    string strProductList = string.Empty;
                                    if (Convert.ToBoolean(authStatus & productId))
                                    {
                                        if (dsUserDetails != null && dsUserDetails.Tables.Count > 1)
                                        {
                                            strProductList = GetProductListForCipher(dsUserDetails.Tables[1]);
                                        }
                                        resultVal = strProductList;
                                        ECipher.ECipher objECiper = new ECipher.ECipher();
                                        // GetANDParseRulesXML must run on this instance before
                                        // CGenflag and CValidity are read.
                                        string xmlRetval = objECiper.GetANDParseRulesXML();

                                        ResetCipherRegenerateAttempts(userId, groupId);
                                        resultVal = resultVal + "|" + objECiper.CGenflag;
                                        resultVal = resultVal + "|" + objECiper.CValidity;
                                    }
                                    else
                                    {
                                        resultVal = Convert.ToString(loginLevelStatus) + "|" + Convert.ToString(transLevelStatus);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Vendors other than the two above additionally need a non-empty
                            // sTokenId for the level pair to be returned.
                            if (tokenId.Length > 0 && Convert.ToString(tokenState) != "0" && Convert.ToBoolean(authStatus & productId))
                            {
                                resultVal = Convert.ToString(loginLevelStatus) + "|" + Convert.ToString(transLevelStatus);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "CheckTokenAndAuthStatus", ex.ToString());
        }
        return resultVal;
    }

    private void NotifyMember(int vendorId)
    {

    }

    /// <summary>
    /// Runs stp_GetUserTokenDetails with both ids upper-cased and trimmed plus the fixed flag 'N'.
    /// Callers rely on the table order: table 0 holds the token row, table 1 is read by the cipher
    /// product list and by GetUserQuestionlist, and table 2 by GetUserQuestionlist. On failure the
    /// error is logged and an empty DataSet, never null, is returned; a null id throws inside the
    /// try and takes that same path.
    /// </summary>
    private DataSet GetUserDetails(string userId, string groupId)
    {
        DataSet ds = new DataSet();
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);

            string storeProcedure = "stp_GetUserTokenDetails";
            ds = objDB.ExecuteDataSet(storeProcedure, new object[] { userId.ToUpper().Trim(), groupId.ToUpper().Trim(), 'N' });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetUserDetails", ex.ToString());
        }
        return ds;
    }

    /// <summary>
    /// Writes the failure count and token state through stp_UpdateUserTokenDetails; the other
    /// positions receive fixed empty or zero values and the 'N' flag, so their meaning is set by
    /// the procedure's parameter order. Callers pass 0 after a success and the incremented count
    /// after a failure. Errors are logged and swallowed, so a failed write never changes the reply
    /// the caller builds.
    /// </summary>
    private void UpdateFailedAttempts(string userId, string groupId, int attempts, string tokenState)
    {
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_UpdateUserTokenDetails";
            objDB.ExecuteNonQuery(storeProcedure, new object[] { userId, groupId, "", 0, 0, attempts, tokenState, 0, 0, 'N' });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "UpdateFailedAttempts", ex.ToString());
        }
    }

    /// <summary>
    /// Runs stp_UpdateCipherAttempts for the user; it is called right after a cipher is regenerated
    /// because the attempt limit was reached. Errors are logged only.
    /// </summary>
    private void UpdateCipherLoginAttempts(string userId, string groupId)
    {
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_UpdateCipherAttempts";
            objDB.ExecuteNonQuery(storeProcedure, new object[] { userId, groupId });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "UpdateCipherLoginAttempts", ex.ToString());
        }
    }

    /// <summary>
    /// Takes nWAUserId as text and converts it to an integer for
    /// stp_WAUpdateCipherRegenerateAttempts; non-numeric text throws, which is logged and ignored.
    /// ReGenerateCipher calls it only after a successful generation.
    /// </summary>
    private void UpdateCipherRegenerateAttempts(string strUserUniqueId)
    {
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_WAUpdateCipherRegenerateAttempts";
            objDB.ExecuteNonQuery(storeProcedure, new object[] { Convert.ToInt32(strUserUniqueId) });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "UpdateCipherRegenerateAttempts", ex.ToString());
        }
    }

    /// <summary>
    /// Returns null on a database error, and callers treat null like an empty result. Table 0
    /// supplies sPTN, sPAN, sMobileNo and sDOB for the local checks, and table 1 supplies
    /// sUserQuestionAnswers.
    /// </summary>
    private DataSet GetUserWADetails(string strUserId, string strGroupId)
    {
        DataSet dsUserDetails = null;
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_WAGetUserDetailsFor2FA";
            dsUserDetails = objDB.ExecuteDataSet(storeProcedure, new object[] { strUserId, strGroupId });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetUserWADetails", ex.ToString());
        }
        return dsUserDetails;
    }
    /// <summary>
    /// Joins the nEnable value of each row with "|", turning blanks into 0. Example: rows holding
    /// 1, blank and 1 build "1|0|1|", and the trailing pipe is removed to give "1|0|1". A null or
    /// empty table gives "", and a non-numeric value throws, is logged, and also gives "".
    /// </summary>
    private string GetProductListForCipher(DataTable dtUserDetails)
    {
        string strRetVal = string.Empty;
        try
        {
            string str2FAProds = string.Empty;
            if (dtUserDetails != null)
            {
                if (dtUserDetails.Rows.Count > 0)
                {
                    for (int i = 0; i < dtUserDetails.Rows.Count; i++)
                    {
                        str2FAProds += (Convert.ToString(dtUserDetails.Rows[i]["nEnable"]).Trim() != string.Empty) ? Convert.ToInt32(dtUserDetails.Rows[i]["nEnable"]) : 0;
                        str2FAProds += "|";
                    }
                }
            }
            if (str2FAProds.EndsWith("|"))
            {
                strRetVal = str2FAProds.Remove(str2FAProds.Length - 1, 1);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetProductListForCipher", ex.ToString());
        }
        return strRetVal;
    }


    /// <summary>
    /// Runs the same procedure as the two-argument GetUserDetails but without upper-casing and
    /// returns table 1 or null. Null is returned when table 1 has no rows, when the result has only
    /// one table (the index throws and is caught), or on any database error.
    /// </summary>
    private DataTable GetUserDetails(string userId, string groupId, string strFlag)
    {
        DataTable dtUserDetails = null;
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_GetUserTokenDetails";
            DataSet ds = objDB.ExecuteDataSet(storeProcedure, new object[] { userId, groupId, 'N' });
            if(ds != null && ds.Tables.Count > 0){
                if(ds.Tables[1].Rows.Count > 0){
                    if (ds.Tables[1] != null) {
                        dtUserDetails = ds.Tables[1];
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "CheckTokenAndAuthStatus", ex.ToString());
        }
        return dtUserDetails;
    }
    /// <summary>
    /// Reads sCipherCode and sChallenge through stp_WAGetUserCipherDetails; it returns an empty
    /// table, never null, when there is no result or on error, which ValidateCIPHER answers with
    /// "4|Session Expire".
    /// </summary>
    private DataTable GetUserCipherDetails(string strUserId, string strGroupId)
    {
        DataTable dtUserDetails = new DataTable();
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_WAGetUserCipherDetails";
            DataSet ds = objDB.ExecuteDataSet(storeProcedure, new object[] { strUserId, strGroupId });
            if (ds != null && ds.Tables.Count > 0){
                dtUserDetails = ds.Tables[0];
            }       
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetUserCipherDetails", ex.ToString());
        }
        return dtUserDetails;
    }

    /// <summary>
    /// Returns table 0 of stp_WAGetUserDetailsForCipher, or an empty table on error; it supplies
    /// nVendorId, nTokenState, nRegenCipherCount, nWAUserId and the compressed sMobileNo and sEmail
    /// used before a cipher is generated.
    /// </summary>
    private DataTable GetUserDetailsForCipher(string strUserId, string strGroupId)
    {
        DataTable dtUserDetails = new DataTable();
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_WAGetUserDetailsForCipher";
            DataSet ds = objDB.ExecuteDataSet(storeProcedure, new object[] { strUserId, strGroupId });
            if (ds != null && ds.Tables.Count > 0){
                dtUserDetails = ds.Tables[0];
            }     
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetUserDetailsForCipher", ex.ToString());
        }
        return dtUserDetails;
    }

    /// <summary>
    /// Returns the scalar from stp_WAVerifyECipher as text, with three outcomes that callers branch
    /// on. "1" is returned by the procedure or used as the default when the result is null or the
    /// call fails; "" comes back when the procedure returns DBNull, since Convert.ToString of
    /// DBNull is ""; any other value is parsed with Convert.ToDateTime by GenerateValidCipher and
    /// GenerateValidCipherM.
    /// </summary>
    private string IsValidCipher(string strUserId, string strGroupId, int iMode)
    {
        string strRetVal = "1";
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }

            string storeProcedure = "stp_WAVerifyECipher";
            object result = objDB.ExecuteScalar(storeProcedure, new object[] { strUserId, strGroupId, iMode });
            if(result != null){
                strRetVal = Convert.ToString(result);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "IsValidCipher", ex.ToString());
        }
        return strRetVal;
    }

    /// <summary>
    /// Checks a cipher-vendor OTP in one of two modes chosen by the stored sChallenge: with a
    /// challenge, the OTP must match the grid cells for the challenge letters; without one, it must
    /// equal the stored code in encoded form. Failures increment nLoginAttempts and, once CAttempts
    /// is reached, either lock the token or regenerate the cipher, depending on CFailed. Any
    /// exception is logged and "" is returned.
    /// </summary>
    private string ValidateCIPHER(DataTable dtUser, string userId, string groupId, string otp)
    {
        string retVal = string.Empty;
        try
        {
            if (dtUser.Rows.Count > 0)
            {
                string tokenId = Convert.ToString(dtUser.Rows[0]["sTokenId"]);
                string vendorName = Convert.ToString(dtUser.Rows[0]["sVendorName"]);
                string tokenState = Convert.ToString(dtUser.Rows[0]["nTokenState"]);
                string serverState = Convert.ToString(dtUser.Rows[0]["nServerState"]);
                string wAUserId = Convert.ToString(dtUser.Rows[0]["nWAUserId"]);
                int loginLevelStatus = 0;
                int transLevelStatus = 0;
                int vendorId = 0;
                loginLevelStatus = (Convert.ToString(dtUser.Rows[0]["nLoginLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nLoginLevelStatus"]) : 0;
                transLevelStatus = (Convert.ToString(dtUser.Rows[0]["nTransLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nTransLevelStatus"]) : 0;
                vendorId = (Convert.ToString(dtUser.Rows[0]["nVendorId"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nVendorId"]) : 0;
               
                if (tokenState == "1")
                {
                    DataTable dtCipherDetails = GetUserCipherDetails(userId, groupId);

                    //Get Autogenerated cipher records
                    DataTable dtUserGridDetails = ECipher.ECipher.GetAutoGeneratedNumericGrid(userId, groupId);

                    if (dtCipherDetails.Rows.Count > 0)
                    {
                        string strCipherCode = Convert.ToString(dtCipherDetails.Rows[0]["sCipherCode"]);
                        string strChallenge = Convert.ToString(dtCipherDetails.Rows[0]["sChallenge"]);

                        // An empty sChallenge selects the plain-code mode in the else branch.
                        if (strChallenge != "")
                        {
                            // The stored challenge is used, so the OTP must answer the challenge
                            // most recently written by UpdateChallengeToDB.
                            if (ValidateCipherGrid(strCipherCode, strChallenge, otp))
                            {
                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                UpdateFailedAttempts(userId, groupId, 0, tokenState);
                            }                                
                            else
                            {
                                if(dtUserGridDetails.Rows.Count > 0 && ValidateCipherGrid(Convert.ToString(dtUserGridDetails.Rows[0]["sCipherCode"]),strChallenge, otp))
                                {
                                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                    UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                    ECipher.ECipher.UpdateCipherGridStatus(wAUserId);
                                }
                                else
                                {
                                    // The failure count is saved first; a lock below writes the
                                    // same count again with tokenState "3". A fresh challenge of
                                    // CLen letters then replaces the stored one, so the next OTP
                                    // must answer the new letters, and the reply carries that
                                    // challenge plus a trailing "|3" field.
                                    int loginAttempts = 0;
                                    ECipher.ECipher objCipher = new ECipher.ECipher();
                                    string xmlRetval = objCipher.GetANDParseRulesXML();

                                    Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                    loginAttempts++;
                                    UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);

                                    string randomChallenge = ECipher.ECipher.GenerateChallenge(objCipher.CLen);
                                    objCipher.UpdateChallengeToDB(userId, groupId, randomChallenge);
                                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A7") + "|Please re-enter corresponding numeric value for " + randomChallenge + " (without space) from 2FA Password grid. |3";
                                    // CAttempts is compared with the new count. Example: CAttempts
                                    // 3 and a stored count of 2 give 3, and 3 <= 3 holds, so
                                    // CFailed "1" locks the token and returns "9|" plus A2; any
                                    // other CFailed runs ReGenerateCipher, whose reply replaces
                                    // the challenge message.
                                    if (Convert.ToInt32(objCipher.CAttempts) <= loginAttempts)
                                    {
                                        if (objCipher.CFailed == "1")
                                        {
                                            tokenState = "3";
                                            UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                            retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                                        }
                                        else
                                        {
                                            retVal = ReGenerateCipher(userId, groupId, "");
                                            // A reply that starts with "0|", the first field this
                                            // class uses for a passed check, is returned starting
                                            // with "4|" instead; replies with any other start pass
                                            // through unchanged.
                                            retVal = System.Text.RegularExpressions.Regex.Replace(retVal, "^0\\|", "4|");
                                            // update regenerate count and Re-generate the Cipher
                                            UpdateCipherLoginAttempts(userId, groupId);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Plain-code mode: the entered value is encoded with
                            // ConfigManager.Encrypting and compared with sCipherCode exactly as
                            // stored.
                            string strPlainCipherCode = ConfigManager.Encrypting(otp);
                            if (strPlainCipherCode == strCipherCode)
                            {
                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                UpdateFailedAttempts(userId, groupId, 0, tokenState);
                            }
                            else
                            {
                                ECipher.ECipher objCipher = new ECipher.ECipher();
                                string xmlRetval = objCipher.GetANDParseRulesXML();

                                int loginAttempts = 0;
                                Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                loginAttempts++;
                                UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                // The reply reports progress, for example "Attempt 2 of 3" after a
                                // second failure when CAttempts is 3.
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7") + " Attempt " + loginAttempts + " of " + objCipher.CAttempts;
                                if (Convert.ToInt32(objCipher.CAttempts) <= loginAttempts)
                                {
                                    if (objCipher.CFailed == "1")
                                    {
                                        tokenState = "3";
                                        UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                        retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                                    }
                                    else
                                    {
                                        retVal = ReGenerateCipher(userId, groupId, "");
                                        retVal = System.Text.RegularExpressions.Regex.Replace(retVal, "^0\\|", "4|");
                                        // update regenerate count and Re-generate the Cipher
                                        UpdateCipherLoginAttempts(userId, groupId);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No cipher record exists for the user.
                        retVal = "4|Session Expire";
                    }
                }
                else if (tokenState == "2" || tokenState == "3")
                {
                    // Locked states add a trailing "|10" field here, which the lock replies in
                    // Authenticate do not carry.
                    retVal = "9|" + MsgMaster.GetMsgCodeValue("A2") + "|10";
                }
                else if (tokenState == "0")
                {
                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "ValidateCIPHER", ex.ToString());
        }

        return retVal;
    }

    /// <summary>
    /// Looks up a user's group with stp_GetGroupId and returns the first cell; no rows or an error
    /// give "", which the callers then use as the group id.
    /// </summary>
    private string GetGroupId(string userId)
    {
        string groupId = string.Empty;
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);

            string storeProcedure = "stp_GetGroupId";
            DataSet ds = objDB.ExecuteDataSet(storeProcedure, new object[] { userId });
            if (ds != null && ds.Tables.Count > 0){
                groupId = Convert.ToString(ds.Tables[0].Rows[0][0]);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetGroupId", ex.ToString());
        }
        return groupId;
    }

    /// <summary>
    /// Issues a new cipher for a cipher-vendor user when CGenflag is "1". Before that it checks
    /// that the channels required by CSMS and CEmail have an address, that the token is neither
    /// locked nor inactive, and, for ProdScreenId "RESTAPI" only, that the CRATTEMPTS limit is not
    /// passed. An empty groupId is first looked up from userId. Errors give "1|" plus A13.
    /// </summary>
    [WebMethod]
    public string ReGenerateCipher(string userId, string groupId, string ProdScreenId)
    {
        string retVal = "";
        string smsRetVal = string.Empty; ;
        try
        {
            if(groupId.Length == 0)
            {
                groupId = GetGroupId(userId);
            }
            ECipher.ECipher objCipher = new ECipher.ECipher();
            string strRetVal = objCipher.GetANDParseRulesXML();

            // A CGenflag other than "1" refuses regeneration before any user lookup.
            if (objCipher.CGenflag == "1")
            {
                DataTable dtUserDetails = GetUserDetailsForCipher(userId, groupId);
                if (dtUserDetails != null)
                {
                    if (dtUserDetails.Rows.Count > 0)
                    {
                        if(Convert.ToString(dtUserDetails.Rows[0]["nVendorId"]) == Convert.ToString((int)(VENDORS.CIPHER)))
                        {
                            string strMobileNo = string.Empty;
                            string strEmail = string.Empty;

                            // sMobileNo and sEmail are compressed byte arrays; DBNull gives ""
                            // from Convert.ToString and is skipped.
                            if (Convert.ToString(dtUserDetails.Rows[0]["sMobileNo"]) != null && Convert.ToString(dtUserDetails.Rows[0]["sMobileNo"]) != "")
                            {
                                strMobileNo = GenericMethods.UnCompress((byte[])dtUserDetails.Rows[0]["sMobileNo"]);
                            }
                            if (Convert.ToString(dtUserDetails.Rows[0]["sEmail"]) != null && Convert.ToString(dtUserDetails.Rows[0]["sEmail"]) != "")
                            {
                                strEmail = GenericMethods.UnCompress((byte[])dtUserDetails.Rows[0]["sEmail"]);
                            }

                            String strUserId = Convert.ToString(dtUserDetails.Rows[0]["nWAUserId"]);

                            // A DBNull regeneration count makes Convert.ToInt32 throw, which ends
                            // in the catch with A13.
                            int nRegenCipherCount = Convert.ToInt32(dtUserDetails.Rows[0]["nRegenCipherCount"]);

                            string tokenState = Convert.ToString(dtUserDetails.Rows[0]["nTokenState"]);
                            // Contact checks: with CSMS set and CEmail not, a missing mobile
                            // number gives A9; with CEmail set and CSMS not, a missing e-mail
                            // gives A10; with both set, only both missing gives A11, so one
                            // available address is enough.
                            if (objCipher.CSMS && strMobileNo == "" && !objCipher.CEmail)
                            {
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A9");
                            }
                            else if (objCipher.CEmail && strEmail == "" && !objCipher.CSMS)
                            {
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A10");
                            }
                            else if (objCipher.CSMS && strMobileNo == "" && objCipher.CEmail && strEmail == "")
                            {
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A11");
                            }
                            else if (tokenState == "2" || tokenState == "3")
                            {
                                retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                            }
                            else if (tokenState == "0")
                            {
                                retVal = "1|Token state is inactive";
                            }
                            else if (ProdScreenId == "RESTAPI" && (nRegenCipherCount + 1) > Convert.ToInt32(objCipher.CRATTEMPTS))
                            {
                                // The limit applies only to ProdScreenId "RESTAPI". Example:
                                // CRATTEMPTS 3 with nRegenCipherCount 3 gives 4 > 3, so the
                                // request is refused with A16; with a count of 2, 3 > 3 is false
                                // and generation goes ahead.
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A16");
                            }
                            else
                            {
                                ECipher.ECipher objCipher2 = new ECipher.ECipher();
                                smsRetVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                                // The generator reports failure as "1" or ""; any other value is
                                // its result.
                                if (smsRetVal == "1" || smsRetVal == "")
                                {
                                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                                }
                                else
                                {
                                    // For CType "3" a separator follows the leading 0; for other
                                    // types the generator's result is appended directly after "0".
                                    if (objCipher.CType != "3")
                                    {
                                        retVal = "0" + smsRetVal + "|" + MsgMaster.GetMsgCodeValue("A13");
                                    }
                                    else
                                    {
                                        retVal = "0|" + smsRetVal + "|" + MsgMaster.GetMsgCodeValue("A13");
                                    }
                                    // When this regeneration reaches the limit, a "|5|" field and
                                    // A16 are appended as a warning, for example with CRATTEMPTS 3
                                    // and a count of 2, since 3 >= 3. This happens for every
                                    // ProdScreenId, although only "RESTAPI" is refused above.
                                    if ((nRegenCipherCount + 1) >= Convert.ToInt32(objCipher.CRATTEMPTS))
                                    {
                                        retVal = retVal + "|5|" + MsgMaster.GetMsgCodeValue("A16");
                                    }

                                    // The regeneration count is updated only after a successful
                                    // generation.
                                    UpdateCipherRegenerateAttempts(strUserId);
                                }
                            }
                        }
                        else
                        {
                            retVal = "1|ECipher is not set for the user";
                        }
                    }
                    else
                    {
                        // No row came from GetUserDetailsForCipher; A13 also appears in the
                        // success replies, so only the status field tells them apart.
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
                    }
                }
            }
            else
            {
                retVal = "1|Regeneration of Ecipher is not allowed.";
            }

        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
            ErrorLog.WriteLog("Service.cs", "ReGenerateCipherForRestAPI", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Decides whether the user's current cipher is still valid and then either issues a new
    /// cipher, issues a new grid challenge, or reports the time returned by IsValidCipher. It
    /// repeats the contact and token-state checks of ReGenerateCipher but has no regeneration
    /// limit. An empty groupId is first looked up from userId, and errors give "1|" plus A13.
    /// </summary>
    [WebMethod]
    public string GenerateValidCipher(string userId, string groupId, int iMode)
    {
        string strRetVal = "";
        try
        {
            if(groupId.Length == 0)
            {
                groupId = GetGroupId(userId);
            }
            ECipher.ECipher objCipher = new ECipher.ECipher();
            string strXML = objCipher.GetANDParseRulesXML();
            // iMode is overwritten with CValidity from the rules, so that value is what
            // IsValidCipher receives; a non-numeric CValidity throws.
            iMode = Convert.ToInt32(objCipher.CValidity);

            DataTable dtUserDetails = GetUserDetailsForCipher(userId, groupId);
            if (dtUserDetails != null)
            {
                if (dtUserDetails.Rows.Count > 0)
                {
                    if (Convert.ToString(dtUserDetails.Rows[0]["nVendorId"]) == Convert.ToString((int)(VENDORS.CIPHER)))
                    {
                        string strMobileNo = string.Empty;
                        string strEmail = string.Empty;
                        if (Convert.ToString(dtUserDetails.Rows[0]["sMobileNo"]) != null && Convert.ToString(dtUserDetails.Rows[0]["sMobileNo"]) != "")
                        {
                            strMobileNo = GenericMethods.UnCompress((byte[])dtUserDetails.Rows[0]["sMobileNo"]);
                        }
                        if (Convert.ToString(dtUserDetails.Rows[0]["sEmail"]) != null && Convert.ToString(dtUserDetails.Rows[0]["sEmail"]) != "")
                        {
                            strEmail = GenericMethods.UnCompress((byte[])dtUserDetails.Rows[0]["sEmail"]);
                        }

                        String strUserId = Convert.ToString(dtUserDetails.Rows[0]["nWAUserId"]);

                        string tokenState = Convert.ToString(dtUserDetails.Rows[0]["nTokenState"]);
                        if (objCipher.CSMS && strMobileNo == "" && !objCipher.CEmail)
                        {
                            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A9");
                        }
                        else if (objCipher.CEmail && strEmail == "" && !objCipher.CSMS)
                        {
                            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A10");
                        }
                        else if (objCipher.CSMS && strMobileNo == "" && objCipher.CEmail && strEmail == "")
                        {
                            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A11");
                        }
                        else if (tokenState == "2" || tokenState == "3")
                        {
                            strRetVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                        }
                        else if (tokenState == "0")
                        {
                            strRetVal = "1|Token state is inactive";
                        }
                        else
                        {
                            DataTable dt = new DataTable();
                            // IsValidCipher is queried up to three times in this chain, each a
                            // separate database call: "1" takes this branch, "" or a CValidity of
                            // "0" takes the next, and any other value is parsed as a date and time
                            // in the last.
                            if (IsValidCipher(userId, groupId, iMode) == "1")
                            {
                                ECipher.ECipher objCipher2 = new ECipher.ECipher();
                                // For CType "3", UpdateCipherGridStatus returns a table whose
                                // first cell decides: "1" generates a new grid, anything else
                                // keeps the grid and stores a new challenge of CLen letters. An
                                // empty table makes Rows[0] throw.
                                if (objCipher.CType == "3")
                                {
                                    dt = ECipher.ECipher.UpdateCipherGridStatus(strUserId);
                                    if (Convert.ToString(dt.Rows[0][0]) == "1")
                                    {
                                        strRetVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                                        if (strRetVal == "1" || strRetVal == "")
                                        {
                                            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                                        }
                                        else
                                        {
                                            strRetVal = "0|" + strRetVal + "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                                        }
                                    }
                                    else
                                    {
                                        string strChallenge = ECipher.ECipher.GenerateChallenge(objCipher.CLen);
                                        objCipher.UpdateChallengeToDB(userId, groupId, strChallenge);
                                        string strRandomChallenge = "Please enter corresponding numeric value for " + strChallenge + " (without space) from 2FA Password grid. ";
                                        // The current server date and time are sent as dd-MM-yyyy
                                        // and HH:mm:ss fields after the challenge text.
                                        string systemdate = System.DateTime.Now.Date.ToString("dd-MM-yyyy");
                                        string systemtime = System.DateTime.Now.Hour.ToString("00")+":"+System.DateTime.Now.Minute.ToString("00")+":"+System.DateTime.Now.Second.ToString("00");
                                        // Reply fields in order: 0, challenge text, date, time,
                                        // message A13, CType.
                                        strRetVal = "0|" + strRandomChallenge + "|" + systemdate + "|" + systemtime+ "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                                    }
                                }
                                else{
                                    strRetVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                                    if (strRetVal == "1" || strRetVal == "")
                                    {
                                        strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                                    }
                                    else
                                    {
                                        strRetVal = "0|" + strRetVal + "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                                    }
                                }
                            }
                            else if (objCipher.CValidity == Convert.ToString(0) || IsValidCipher(userId, groupId, iMode) == "")
                            {
                                ECipher.ECipher objCipher2 = new ECipher.ECipher();
                                if (objCipher.CType == "3")
                                {
                                    dt = ECipher.ECipher.UpdateCipherGridStatus(strUserId);
                                    if (Convert.ToString(dt.Rows[0][0]) == "1")
                                    {
                                        strRetVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                                        if (strRetVal == "1" || strRetVal == "")
                                        {
                                            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                                        }
                                        else
                                        {
                                            strRetVal = "0|" + strRetVal + "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                                        }
                                    }
                                    else
                                    {
                                        ECipher.ECipher objCipher3 = new ECipher.ECipher();
                                        string strChallenge = ECipher.ECipher.GenerateChallenge(objCipher.CLen);
                                        objCipher.UpdateChallengeToDB(userId, groupId, strChallenge);
                                        string strRandomChallenge = "Please enter corresponding numeric value for " + strChallenge + " (without space) from 2FA Password grid. ";
                                        string systemdate = System.DateTime.Now.Date.ToString("dd-MM-yyyy");
                                        string systemtime = System.DateTime.Now.Hour.ToString("00")+":"+System.DateTime.Now.Minute.ToString("00")+":"+System.DateTime.Now.Second.ToString("00");                                                                        
                                        // This reply has an empty field between the time and A13,
                                        // so A13 is the sixth field here and the fifth in the
                                        // similar challenge reply above.
                                        strRetVal = "0|" + strRandomChallenge + "|" + systemdate +"|"+ systemtime + "||" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;

                                    }
                                }
                                else
                                {
                                    strRetVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                                    if (strRetVal == "1" || strRetVal == "")
                                    {
                                        strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                                    }
                                    else
                                    {
                                        strRetVal = "0|" + strRetVal + "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                                    }
                                }
                            }
                            else
                            {
                                // The value from IsValidCipher is read as a date and time; one
                                // that Convert.ToDateTime cannot parse throws and ends in the
                                // catch. Non-grid types get status 3 with the date and time, and
                                // grid type "3" also gets a new stored challenge and CType.
                                string cipherDateTime = IsValidCipher(userId, groupId, iMode);
                                DateTime dt1= Convert.ToDateTime(cipherDateTime);
                                if (objCipher.CType != "3")
                                {
                                    strRetVal = "3|" + dt1.Date.ToString("dd-MM-yyyy") + "|" + dt1.ToString("HH:mm:ss");
                                }
                                else
                                {
                                    string strRandomChallenge = ECipher.ECipher.GenerateChallenge(objCipher.CLen);
                                    objCipher.UpdateChallengeToDB(userId, groupId, strRandomChallenge);
                                   strRetVal = "3|" + dt1.Date.ToString("dd-MM-yyyy") + "|" + dt1.ToString("HH:mm:ss") + "|Please enter corresponding numeric value for " + strRandomChallenge + " (without space) from 2FA Password grid. |" + objCipher.CType;
                                }
                            }
                        }
                    }
                    else
                    {
                        strRetVal = "1|ECipher is not set for the user";
                    }
                }
                else
                {
                    strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
                }
            }
        }
        catch (Exception ex)
        {
            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
            ErrorLog.WriteLog("Service.cs", "GenerateValidCipher", ex.ToString());
        }
        return strRetVal;
    }


    /// <summary>
    /// Variant of Authenticate that accepts either level flag, takes iMode for the cipher vendor,
    /// and returns "" when no branch applies, for example when neither level flag is 1, or when a
    /// vendor token lacks its token id or vendor name. It does not consult SessionManager before
    /// calling the vendor, and locked cipher tokens return status 1 rather than 9.
    /// </summary>
    [WebMethod]
    public string AuthenticateM(string userId, string groupId, string otp,int iMode)
    {
        string retVal = "";
        try
        {
            DataSet dsUserDetails = GetUserDetails(userId, groupId);
            DataTable dtUser = new DataTable();
            if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
            {
                dtUser = dsUserDetails.Tables[0];
            }
            if (dtUser != null)
            {
                if (dtUser.Rows.Count > 0)
                {
                    string tokenId = Convert.ToString(dtUser.Rows[0]["sTokenId"]);
                    string vendorName = Convert.ToString(dtUser.Rows[0]["sVendorName"]);
                    string tokenState = Convert.ToString(dtUser.Rows[0]["nTokenState"]);
                    string serverState = Convert.ToString(dtUser.Rows[0]["nServerState"]);
                    int loginLevelStatus = 0;
                    int transLevelStatus = 0;
                    int vendorId = 0;
                    loginLevelStatus = (Convert.ToString(dtUser.Rows[0]["nLoginLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nLoginLevelStatus"]) : 0;
                    transLevelStatus = (Convert.ToString(dtUser.Rows[0]["nTransLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nTransLevelStatus"]) : 0;
                    vendorId = (Convert.ToString(dtUser.Rows[0]["nVendorId"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nVendorId"]) : 0;

                    if (!(vendorId == 3 || vendorId == 4))
                    {
                        // Both a level flag and a non-empty token id and vendor name are needed;
                        // if either is missing, retVal stays "".
                        if ((loginLevelStatus == 1 || transLevelStatus == 1) && (tokenId.Length > 0 && vendorName.Length > 0))
                        {
                            if (serverState == "1")
                            {
                                if (tokenState == "1")
                                {
                                    IVendor objVendor = VendorFactory.VendorFactory.GetVendor(vendorName);
                                    if (objVendor != null)
                                    {
                                        retVal = objVendor.Authenticate(tokenId, otp);
                                        string[] arrRetVals = retVal.Split(Convert.ToChar("|"));
                                        if (arrRetVals != null && arrRetVals.Length > 0)
                                        {
                                            if (arrRetVals[0] == "0")
                                            {
                                                tokenState = "1";
                                                SessionManager.AddSession(tokenId, otp, intSessionTimeOutInterval);
                                                UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                            }
                                            else if (arrRetVals[0] == "2")
                                            {
                                                int loginAttempts = 0;
                                                Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                                loginAttempts++;
                                                if (loginAttempts >= intFailedAttempts)
                                                {
                                                    tokenState = "3";
                                                }
                                                UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A1");
                                    }
                                }
                                else if (tokenState == "2" || tokenState == "3")
                                {
                                    retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                                }
                                else if (tokenState == "0")
                                {
                                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                }
                            }
                            else
                            {
                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                            }
                        }
                    }
                    else if (vendorId == 3)
                    {
                        // vendorId 3 uses the same PTN type checks and failure rules as
                        // Authenticate, but here either level flag is enough.
                        if (loginLevelStatus == 1 || transLevelStatus == 1)
                        {
                            if (serverState == "1")
                            {
                                if (tokenState == "1")
                                {
                                    DataTable dtPTNType = GetUserPTNType();
                                    string strPTNTypeId = "1";
                                    if (dtPTNType.Rows.Count > 0)
                                    {
                                        strPTNTypeId = Convert.ToString(dtPTNType.Rows[0]["nPTNTypeId"]);
                                    }
                                    DataSet dtUserDetails = GetUserWADetails(userId, groupId);
                                    DataTable dtUserWADetails = new DataTable();
                                    if (dtUserDetails != null && dtUserDetails.Tables.Count > 0)
                                    {
                                        dtUserWADetails = dtUserDetails.Tables[0];
                                    }
                                    if (dtUserWADetails.Rows.Count > 0)
                                    {
                                        string strPassword = Convert.ToString(dtUserWADetails.Rows[0]["sPassword"]);
                                        string strPTN = Convert.ToString(dtUserWADetails.Rows[0]["sPTN"]);
                                        string strPAN = Convert.ToString(dtUserWADetails.Rows[0]["sPAN"]);
                                        string strMobileNo = string.Empty;
                                        if (dtUserWADetails.Rows[0]["sMobileNo"] != null && Convert.ToString(dtUserWADetails.Rows[0]["sMobileNo"]) != string.Empty)
                                        {
                                            strMobileNo = GenericMethods.UnCompress((byte[])dtUserWADetails.Rows[0]["sMobileNo"]);
                                        }
                                        string strDOB = Convert.ToString(dtUserWADetails.Rows[0]["sDOB"]);
                                        string strPlainPTN = ConfigManager.Encrypting(otp);
                                        if (strPlainPTN == strPTN && strPTNTypeId == "1")
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "2" && otp == strMobileNo)
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "3" && otp == ConvertToNormalDate(strDOB))
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "4" && otp.ToUpper() == strPAN.ToUpper())
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "5" && otp == strMobileNo || strPTNTypeId == "5" && otp == ConvertToNormalDate(strDOB))
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "6" && otp == strMobileNo || strPTNTypeId == "6" && otp.ToUpper() == strPAN.ToUpper())
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "7" && otp == ConvertToNormalDate(strDOB) || strPTNTypeId == "7" && otp.ToUpper() == strPAN.ToUpper())
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "8" && otp == ConvertToNormalDate(strDOB) || strPTNTypeId == "8" && otp.ToUpper() == strPAN.ToUpper() || strPTNTypeId == "8" && otp == strMobileNo)
                                        {
                                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                            UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                        }
                                        else if (strPTNTypeId == "9")
                                        {
                                            Dictionary<int, string> dicSelectedQA = otp.Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries)
                                                               .Select(part => part.Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries))
                                                               .ToDictionary(split => Convert.ToInt32(split[0]), split => Convert.ToString(split[1]));

                                            DataTable dtUserQuestionAnswers = new DataTable();
                                            if (dtUserDetails != null && dtUserDetails.Tables.Count > 1)
                                            {
                                                dtUserQuestionAnswers = dtUserDetails.Tables[1];
                                            }
                                            string storedQA = (string)dtUserQuestionAnswers.Rows[0]["sUserQuestionAnswers"];
                                            string decryptQA = GenericMethods.DecryptPassword(storedQA);
                                            Dictionary<int, string> dicUserQA = decryptQA.Split(new[] { "$$" }, StringSplitOptions.RemoveEmptyEntries)
                                                               .Select(part => part.Split(new[] { "@@" }, StringSplitOptions.RemoveEmptyEntries))
                                                               .ToDictionary(split => Convert.ToInt32(split[0]), split => Convert.ToString(split[1]));

                                            bool allAnswerSame = false;
                                            foreach (KeyValuePair<int, string> item in dicSelectedQA)
                                            {
                                                if (dicUserQA.Keys.Contains(item.Key))
                                                {
                                                    if (dicUserQA[item.Key] == item.Value)
                                                    {
                                                        allAnswerSame = true;
                                                    }
                                                    else
                                                    {
                                                        allAnswerSame = false;
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    allAnswerSame = false;
                                                    break;
                                                }
                                            }

                                            if (allAnswerSame && dicSelectedQA.Count >= Math.Min(Convert.ToInt32(DaldeRel.ConfigManager.CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE), dicUserQA.Count))
                                            {
                                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                                UpdateFailedAttempts(userId, groupId, 0, tokenState);
                                            }
                                            else
                                            {
                                                int loginAttempts = 0;
                                                Int32.TryParse(dtUser.Rows[0]["nLoginAttempts"].ToString(), out loginAttempts);
                                                loginAttempts++;
                                                if (loginAttempts == intFailedAttempts - 1)
                                                {
                                                    tokenState = "3";
                                                }
                                                UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
                                            }
                                        }
                                        else
                                        {
                                            int loginAttempts = 0;
                                            Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                            loginAttempts++;
                                            if (loginAttempts >= intFailedAttempts)
                                            {
                                                tokenState = "3";
                                            }
                                            UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                            retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
                                        }
                                    }
                                }
                                else if (tokenState == "2" || tokenState == "3")
                                {
                                    retVal = "9|" + MsgMaster.GetMsgCodeValue("A2");
                                }
                                else if (tokenState == "0")
                                {
                                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                }
                            }
                            else
                            {
                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                            }
                        }
                    }
                    else if (vendorId == 4)
                    {
                        // Level flags are not checked for vendorId 4 in this method.
                        if (serverState == "1")
                        {
                            // For iMode 2 or 3 the OTP is checked only when IsValidCipher does not
                            // return "1"; a "1", which is also its default on error, returns
                            // "4|Session Expire".
                            if (iMode == 2 || iMode == 3)
                            {
                                if (IsValidCipher(userId, groupId, iMode) != "1")
                                {
                                    if (tokenState == "1")
                                    {
                                        retVal = ValidateCIPHER(dtUser, userId, groupId, otp);
                                    }
                                    else if (tokenState == "2" || tokenState == "3")
                                    {
                                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A2");
                                    }
                                    else if (tokenState == "0")
                                    {
                                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                    }
                                }
                                else
                                {
                                    retVal = "4|Session Expire";
                                }
                            }
                            else
                            {
                                if (tokenState == "1")
                                {
                                    retVal = ValidateCIPHER(dtUser, userId, groupId, otp);
                                }
                                else if (tokenState == "2" || tokenState == "3")
                                {
                                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A2");
                                }
                                else if (tokenState == "0")
                                {
                                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                }
                            }
                        }
                        else
                        {
                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                        }
                    }
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A6");
                }

            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "AuthenticateM", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Combines two results in one reply. The first part is the cipher product list with CGenflag
    /// and CValidity, left empty unless the user is on VENDORS.CIPHER and not inactive. The second
    /// part is a generation status worked out as in GenerateValidCipher, but without the
    /// grid-status step. Any exception replaces the whole reply with "1|" plus A13.
    /// </summary>
    [WebMethod]
    public string GenerateValidCipherM(string userId, string groupId)
    {
        string strRetVal = string.Empty;
        try
        {
            if (groupId.Length == 0)
            {
                groupId = GetGroupId(userId);
            }
            DataSet dsUserDetails = GetUserDetails(userId, groupId);
            DataTable dtUser = new DataTable();
            if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
            {
                dtUser = dsUserDetails.Tables[0];
            }
            ECipher.ECipher objCipher = new ECipher.ECipher();
            string strXML = objCipher.GetANDParseRulesXML();
            if (dtUser != null)
            {
                if (dtUser.Rows.Count > 0)
                {
                    string tokenId = Convert.ToString(dtUser.Rows[0]["sTokenId"]);
                    int tokenState = 0;
                    int loginLevelStatus = 0;
                    int transLevelStatus = 0;
                    int vendorId = 0;
                    int authStatus = 0;

                    tokenState = (Convert.ToString(dtUser.Rows[0]["nTokenState"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nTokenState"]) : 0;
                    loginLevelStatus = (Convert.ToString(dtUser.Rows[0]["nLoginLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nLoginLevelStatus"]) : 0;
                    transLevelStatus = (Convert.ToString(dtUser.Rows[0]["nTransLevelStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nTransLevelStatus"]) : 0;
                    vendorId = (Convert.ToString(dtUser.Rows[0]["nVendorId"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nVendorId"]) : 0;
                    authStatus = (Convert.ToString(dtUser.Rows[0]["nAuthStatus"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nAuthStatus"]) : 0;
                    if (vendorId == Convert.ToInt32(VENDORS.CIPHER))
                    {
                        if (Convert.ToString(tokenState) != "0")
                        {
                            string strProductList = string.Empty;
                            if (dsUserDetails != null && dsUserDetails.Tables.Count > 1)
                            {
                                strProductList = GetProductListForCipher(dsUserDetails.Tables[1]);
                            }
                            strRetVal = strProductList;
                            strRetVal = strRetVal + "|" + objCipher.CGenflag;
                            strRetVal = strRetVal + "|" + objCipher.CValidity;
                        }
                    }
                }
            }

            string retVal = "";
            // iMode comes from CValidity, which must be numeric or Convert.ToInt32 throws.
            int iMode = Convert.ToInt32(objCipher.CValidity);

            DataTable dtUserDetails = GetUserDetailsForCipher(userId, groupId);
            if (dtUser != null)
            {
                if (dtUserDetails.Rows.Count > 0)
                {
                    string strMobileNo = string.Empty;
                    string strEmail = string.Empty;
                    if (Convert.ToString(dtUserDetails.Rows[0]["sMobileNo"]) != null && Convert.ToString(dtUserDetails.Rows[0]["sMobileNo"]) != "")
                    {
                        strMobileNo = GenericMethods.UnCompress((byte[])dtUserDetails.Rows[0]["sMobileNo"]);
                    }
                    if (Convert.ToString(dtUserDetails.Rows[0]["sEmail"]) != null && Convert.ToString(dtUserDetails.Rows[0]["sEmail"]) != "")
                    {
                        strEmail = GenericMethods.UnCompress((byte[])dtUserDetails.Rows[0]["sEmail"]);
                    }

                    String strUserId = Convert.ToString(dtUserDetails.Rows[0]["nWAUserId"]);

                    // Token state is read again from the GetUserDetailsForCipher row; this half
                    // does not check nVendorId.
                    string tokenState1 = Convert.ToString(dtUserDetails.Rows[0]["nTokenState"]);
                    if (objCipher.CSMS && strMobileNo == "" && !objCipher.CEmail)
                    {
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A9");
                    }
                    else if (objCipher.CEmail && strEmail == "" && !objCipher.CSMS)
                    {
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A10");
                    }
                    else if (objCipher.CSMS && strMobileNo == "" && objCipher.CEmail && strEmail == "")
                    {
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A11");
                    }
                    else if (tokenState1 == "2" || tokenState1 == "3")
                    {
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A2");
                    }
                    else if (tokenState1 == "0")
                    {
                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                    }
                    else
                    {
                        if (IsValidCipher(userId, groupId, iMode) == "1")
                        {
                            ECipher.ECipher objCipher2 = new ECipher.ECipher();
                            retVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                            if (retVal == "1" || retVal == "")
                            {
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                            }
                            else if (objCipher.CType != "3")
                            {
                                retVal = "0" + retVal + "|" + MsgMaster.GetMsgCodeValue("A13");
                            }
                            else
                            {
                                retVal = "0|" + retVal + "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                            }
                        }
                        else if (objCipher.CValidity == Convert.ToString(0) || IsValidCipher(userId, groupId, iMode) == "")
                        {
                            ECipher.ECipher objCipher2 = new ECipher.ECipher();
                            retVal = objCipher2.GenerateRandomECipher(strUserId, strEmail, strMobileNo, userId, groupId, 1);
                            if (retVal == "1" || retVal == "")
                            {
                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                            }
                            else if (objCipher.CType != "3")
                            {
                                retVal = "0" + retVal + "|" + MsgMaster.GetMsgCodeValue("A13");
                            }
                            else
                            {
                                retVal = "0|" + retVal + "|" + MsgMaster.GetMsgCodeValue("A13") + "|" + objCipher.CType;
                            }
                        }
                        else
                        {
                            string cipherDateTime = IsValidCipher(userId, groupId, iMode);
                            DateTime dt1 = Convert.ToDateTime(cipherDateTime);
                            if (objCipher.CType != "3")
                            {
                                retVal = "3|" + dt1.Date.ToString("dd-MM-yyyy") + "|" + dt1.ToString("HH:mm:ss");
                            }
                            else
                            {
                                string strRandomChallenge = ECipher.ECipher.GenerateChallenge(objCipher.CLen);
                                objCipher.UpdateChallengeToDB(userId, groupId, strRandomChallenge);
                                retVal = "3|" + dt1.Date.ToString("dd-MM-yyyy") + "|" + dt1.ToString("HH:mm:ss") + "|Please enter corresponding numeric value for " + strRandomChallenge + " (without space) from 2FA Password grid. |" + objCipher.CType;
                            }
                        }
                    }
                }
                else
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
                }
                // The status is appended after the product part with a separator even when the
                // product part is empty, so a user who is not on the cipher vendor gets a reply
                // that starts with "|".
                strRetVal = strRetVal + "|" + retVal;
            }
        }
        catch (Exception ex)
        {
            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
            ErrorLog.WriteLog("Service.cs", "GenerateValidCipherM", ex.ToString());
        }
        return strRetVal;
    }

    /// <summary>
    /// Letters A, B, C and onward name the comma-separated cells of strPTN in order. The OTP must
    /// be exactly six characters and equal the cells for the first three challenge letters joined
    /// together. Example: grid "12,34,56,78" with challenge "ACD" gives "12" + "56" + "78" =
    /// "125678". A challenge letter beyond the grid, a lower-case letter, or a challenge shorter
    /// than three characters throws.
    /// </summary>
    public bool ValidateCipherGrid(string strPTN, string strChallenge, string strOTP)
    {
        string[] arrPTN = strPTN.Split(',');
        Dictionary<string, string> dicCG = new Dictionary<string, string>();

        //Create dictionary of cipher grid
        int asciiV = 65;
        for (int i = 0; i < arrPTN.Length; i++)
        {
            dicCG.Add(Convert.ToChar(asciiV + i).ToString(), arrPTN[i]);
        }
        string strChipher = string.Empty;

        //If otp length is equal to 6, get the corresponding cipher for the corresponding alphabet and then compare with otp
        if (strOTP.Length == 6)
        {
            for (int i = 0; i < 3; i++)
            {
                strChipher = strChipher + dicCG[strChallenge.Substring(i, 1)];
            }
            if (strChipher == strOTP)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }

    }


    /// <summary>
    /// Changes a user's PTN. With AdminUpdate 0 the current PTN is first checked through
    /// Authenticate at login level, so that call's side effects apply: a wrong PTN counts a failure
    /// and may lock the token, and a right one resets the count. Any other AdminUpdate skips the
    /// check and sends the stored sPTN as the old value. The procedure's scalar result decides the
    /// reply.
    /// </summary>
    [WebMethod]
    public string UpdatePTN(string userId, string groupId, string PTN, string NewPTN, int AdminUpdate)
    {
        Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
        string retVal = string.Empty;
        string otpGenRetVal = string.Empty;
        string strPTN = string.Empty;
        try
        {
            if (objDB == null)
            {
                objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
            }
            if (AdminUpdate == 0){
                otpGenRetVal = Authenticate(userId, groupId, PTN, true);
            }
            else{
                DataSet dsUserDetails = GetUserWADetails(userId, groupId);
                DataTable dtUserWADetails = new DataTable();
                if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
                {
                    dtUserWADetails = dsUserDetails.Tables[0];
                }
                if(dtUserWADetails.Rows.Count > 0)
                {
                    strPTN = Convert.ToString(dtUserWADetails.Rows[0]["sPTN"]);
                }
                // The admin path sets a status-0 result so that the shared check below passes.
                otpGenRetVal = "0|" + string.Empty;
            }

            string[] arrRetVals = otpGenRetVal.Split(Convert.ToChar("|"));
            if (arrRetVals[0] == "0")
            {
                // A blank NewPTN leaves retVal "", which is what is returned.
                if (NewPTN.Trim().Length > 0)
                {
                    // Both old and new values are sent in encoded form: the user path encodes the
                    // typed PTN, and the admin path already holds the stored encoded value.
                    strPTN = (AdminUpdate == 0) ? ConfigManager.Encrypting(PTN) : strPTN;
                    string strNPTN = ConfigManager.Encrypting(NewPTN);
                    // The scalar is cast to int, so the procedure must return an integer: 1, 0 and
                    // 2 map to A14, A4 and "2|" plus A7, and any other value leaves retVal "". A
                    // null scalar throws and gives "1|" plus A5.
                    int RetVal = (int)objDB.ExecuteScalar("stp_WAChangePtnAndUpdateStatus", new object[] { userId, groupId, strPTN, strNPTN });
                    if (RetVal == 1)
                    {
                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A14");
                    }
                    else if (RetVal == 0)
                    {
                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A4");
                    }
                    else if (RetVal == 2)
                    {
                        retVal = "2|" + MsgMaster.GetMsgCodeValue("A7");
                    }
                }
            }
            else
            {
                // Reached for any non-zero first field from Authenticate, including the status 9
                // of a locked token.
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A4");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "UpdatePTN", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Maps CLen to grid dimensions: "9" gives 3 rows by 3 columns, "12" gives 4 by 3, and "16"
    /// gives 4 by 4; any other length gives 0 and 0. The first field is the integer value of
    /// VALIDATION_ERRORS.VALIDATION_ERROR_PASS.
    /// </summary>
    [WebMethod]
    public string ReturnGridSize()
    {
        string retVal = "";
        try
        {
            ECipher.ECipher objCipher2 = new ECipher.ECipher();
            string strRetVal = objCipher2.GetANDParseRulesXML();
            int rows = 0, cols = 0;
            string strLen = objCipher2.CLen;
            if (strLen == "9")
            {
                rows = 3;
                cols = 3;
            }
            else if (strLen == "12")
            {
                rows = 4;
                cols = 3; ;
            }
            else if (strLen == "16")
            {
                rows = 4;
                cols = 4;
            }
            retVal = ((int)VALIDATION_ERRORS.VALIDATION_ERROR_PASS) + "|" + Convert.ToString(rows) + "|" + Convert.ToString(cols);
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "ReturnGridSize", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Checks a grid answer against a challenge supplied by the caller rather than the stored one.
    /// Only vendorId 4 is validated; other vendors, an inactive token and a server state other than
    /// "1" all return status 0 with A3. No level flags are checked.
    /// </summary>
    [WebMethod]
    public string AuthenticateNumericGrid(string userId, string groupId, string otp, string strChallenge)
    {
        string retVal = "";
        try
        {
            DataSet dsUserDetails = GetUserDetails(userId, groupId);
            DataTable dtUser = new DataTable();
            if (dsUserDetails != null && dsUserDetails.Tables.Count > 0)
            {
                dtUser = dsUserDetails.Tables[0];
            }
            if (dtUser != null && dtUser.Rows.Count > 0)
            {
                string tokenState = Convert.ToString(dtUser.Rows[0]["nTokenState"]);
                string serverState = Convert.ToString(dtUser.Rows[0]["nServerState"]);
                int vendorId = 0;
                vendorId = (Convert.ToString(dtUser.Rows[0]["nVendorId"]).Trim() != string.Empty) ? Convert.ToInt32(dtUser.Rows[0]["nVendorId"]) : 0;
                if (vendorId == 4)
                {
                    if (serverState == "1")
                    {
                        if (tokenState == "1")
                        {
                            retVal = ValidateCIPHERGridDIET(dtUser, userId, groupId, otp, strChallenge);
                        }
                        else if (tokenState == "2" || tokenState == "3")
                        {
                            retVal = "1|" + MsgMaster.GetMsgCodeValue("A2");
                        }
                        else if (tokenState == "0")
                        {
                            retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                        }
                    }
                    else
                    {
                        retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                    }
                }
                else
                {
                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                }
            }
            else
            {
                retVal = "1|" + MsgMaster.GetMsgCodeValue("A6");
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "AuthenticateNumericGrid", ex.ToString());
        }
        return retVal;
    }

    private string ValidateCIPHERGridDIET(DataTable dtUser, string userId, string groupId, string otp, string strChallenge)
    {
        string retVal = string.Empty;
        try
        {
            if (dtUser.Rows.Count > 0)
            {
                string tokenState = Convert.ToString(dtUser.Rows[0]["nTokenState"]);
                if (tokenState == "1")
                {
                    DataTable dtCipherDetails = GetUserCipherDetails(userId, groupId);
                    if (dtCipherDetails.Rows.Count > 0)
                    {
                        string strCipherCode = Convert.ToString(dtCipherDetails.Rows[0]["sCipherCode"]);
                        if (strChallenge != "")
                        {
                            if (ValidateCipherGrid(strCipherCode, strChallenge, otp))
                            {
                                retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                                UpdateFailedAttempts(userId, groupId, 0, tokenState);
                            }
                            else
                            {
                                ECipher.ECipher objCipher = new ECipher.ECipher();
                                string strXML = objCipher.GetANDParseRulesXML();

                                int loginAttempts = 0;
                                Int32.TryParse(Convert.ToString(dtUser.Rows[0]["nLoginAttempts"]), out loginAttempts);
                                loginAttempts++;
                                UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);

                                retVal = "1|" + MsgMaster.GetMsgCodeValue("A7");
                                // Same attempt-limit rule as ValidateCIPHER: once failures reach
                                // CAttempts, CFailed "1" locks the token, and any other CFailed
                                // regenerates the cipher and rewrites a leading "0|" to "4|".
                                if (Convert.ToInt32(objCipher.CAttempts) <= loginAttempts)
                                {
                                    if (objCipher.CFailed == "1")
                                    {
                                        tokenState = "3";
                                        UpdateFailedAttempts(userId, groupId, loginAttempts, tokenState);
                                        retVal = "1|" + MsgMaster.GetMsgCodeValue("A2");
                                    }
                                    else
                                    {
                                        retVal = ReGenerateCipher(userId, groupId, "");
                                        retVal = System.Text.RegularExpressions.Regex.Replace(retVal, "^0\\|", "4|");
                                        // update regenerate count and Re-generate the Cipher
                                        UpdateCipherLoginAttempts(userId, groupId);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        retVal = "4|Session Expire";
                    }
                }
                else if (tokenState == "2" || tokenState == "3")
                {
                    retVal = "1|" + MsgMaster.GetMsgCodeValue("A2") + "|10";
                }
                else if (tokenState == "0")
                {
                    retVal = "0|" + MsgMaster.GetMsgCodeValue("A3");
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "ValidateCIPHERGridDIET", ex.ToString());
        }

        return retVal;
    }

    /// <summary>
    /// Generates and sends new grids for several users in one call. strUserDetails lists entries as
    /// nWAUserId "|" flag, each followed by "$"; the segment after the last "$" is never read, so
    /// every entry needs its trailing "$". Example: "12|5$40|1$" selects users 12 and 40. Only the
    /// reply for the last processed user is returned.
    /// </summary>
    [WebMethod]
    public string SendCipherGridByAdmin(string strUserDetails)
    {
        string strRetVal = "";
        bool isSMSSend = false;
        bool isEMailSend = false;
        string strRetVal2 = string.Empty;
        string strUserId = string.Empty;
        string strGroupId = string.Empty;
        try
        {
            ECipher.ECipher objCipher = new ECipher.ECipher();
            string strRetVal1 = objCipher.GetANDParseRulesXML();
            String[] UserDetails = strUserDetails.Split('$');
            DataTable dtUserDetails = new DataTable();
            dtUserDetails.Columns.Add("nWAUserId");
            // Length - 1 skips the segment after the last "$", which is empty for well-formed
            // input; a non-numeric id throws and ends in the catch.
            for (int i = 0; i < UserDetails.Length-1; i++)
            {
                string[] userDtls = UserDetails[i].Split('|');
                DataRow dr = dtUserDetails.NewRow();
                dr["nWAUserId"] = Convert.ToInt32(userDtls[0]);
                dtUserDetails.Rows.Add(dr);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dtUserDetails);
            // The ids reach GetDetailsForAllSelectedUsers as the XML form of this one-table
            // DataSet.
            string xmlUserDetails = ds.GetXml();
            DataTable dt =  ECipher.ECipher.GetDetailsForAllSelectedUsers(xmlUserDetails);
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {                    
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The flag is found by matching the returned nWAUserId against the trimmed
                        // id of each input entry; if no entry matches, Find returns null and the
                        // Split throws. Bit 1 sets isEMailSend and bit 4 sets isSMSSend, so 5 sets
                        // both and 4 sets only isSMSSend.
                        int sendFlag = Convert.ToInt32(Array.Find(UserDetails, u => u.Split('|')[0].Trim() == Convert.ToString(dt.Rows[i]["nWAUserId"])).Split('|')[1].ToString());
                        isEMailSend = Convert.ToBoolean(sendFlag & 1);
                        isSMSSend = Convert.ToBoolean(sendFlag & 4);
                        if(sendFlag == 5)
                        {
                            isEMailSend = true;
                            isSMSSend = true;
                        }
                        string strMobileNo = string.Empty;
                        string strEmail = string.Empty;
                        if (Convert.ToString(dt.Rows[i]["sMobileNo"]) != null && Convert.ToString(dt.Rows[i]["sMobileNo"]) != "")
                        {
                            strMobileNo = GenericMethods.UnCompress((byte[])dt.Rows[i]["sMobileNo"]);
                        }
                        if (Convert.ToString(dt.Rows[i]["sEmail"]) != null && Convert.ToString(dt.Rows[i]["sEmail"]) != "")
                        {
                            strEmail = GenericMethods.UnCompress((byte[])dt.Rows[i]["sEmail"]);
                        }

                        strUserId = Convert.ToString(dt.Rows[i]["nWAUserId"]);
                        string strLoginUserId = Convert.ToString(dt.Rows[i]["sLoginUserId"]);
                        strGroupId = Convert.ToString(dt.Rows[i]["sLoginGroupId"]);
                        ECipher.ECipher objCipher2 = new ECipher.ECipher();

                        // bInproc is raised only around the generation call; while it is set, the
                        // call is skipped and strRetVal2 keeps the previous user's result.
                        if (!bInproc)
                        {
                        bInproc = true;
                        strRetVal2 = objCipher2.GenerateRandomECipherGridForAdmin(strUserId, strEmail, strMobileNo, strLoginUserId, strGroupId, 1, isEMailSend, isSMSSend);
                            bInproc = false;
                        }
                        // strRetVal is overwritten for every row, so the reply reflects only the
                        // last user processed.
                        if (strRetVal2 == "1" || strRetVal2 == "")
                        {
                            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A12");
                        }
                        else
                        {
                            strRetVal = "0|" + strRetVal2 + "|" + MsgMaster.GetMsgCodeValue("A13");
                        }
                    }                    
                }
                else
                {
                    strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
                }
            }           
         }
        catch (Exception ex)
        {
            strRetVal = "1|" + MsgMaster.GetMsgCodeValue("A13");
            ErrorLog.WriteLog("Service.cs", "SendCipherGridByAdmin", ex.ToString());
        }
        return strRetVal;
    }

    /// <summary>
    /// Returns CGenflag, CCPTime and CCPTimerRequired joined by "|" with no status field in front;
    /// a failure returns "1|" plus A5 instead, which callers can tell apart only by its content.
    /// </summary>
    [WebMethod]
    public string GetRegenerateCoolingPeriod()
    {
        string retVal = "";
        try
        {
            ECipher.ECipher objCipher = new ECipher.ECipher();
            string strXML = objCipher.GetANDParseRulesXML();
            retVal = objCipher.CGenflag + "|" + objCipher.CCPTime + "|" + objCipher.CCPTimerRequired;
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "GetRegenerateCoolingPeriod", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Loads stp_GetUserPTNType and keeps the result in ConfigManager.UserPTNType, which all
    /// requests share; the database is read again only while that table is null or empty. The
    /// second table of the result is used, so a result with only one table throws. Errors are
    /// logged and an empty table is returned, which Authenticate treats as PTN type "1".
    /// </summary>
    public DataTable GetUserPTNType()
    {
        DataTable dt = new DataTable();
        try
        {
            if(ConfigManager.UserPTNType == null || ConfigManager.UserPTNType.Rows.Count <= 0)
            {
                Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
                string storeProcedure = "stp_GetUserPTNType";
                DataSet ds = objDB.ExecuteDataSet(storeProcedure);
                if (ds != null && ds.Tables.Count > 0)
                {
                    dt = ds.Tables[1];
                    ConfigManager.UserPTNType = dt;
                }
            }
            else
            {
                dt = ConfigManager.UserPTNType;
            }
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetUserPTNType", ex.ToString());
        }
        return dt;
    }
    /// <summary>
    /// Turns a day-month-year string using "/" or "-" into eight digits in ddMMyyyy order, giving a
    /// leading zero to a single-digit day or month. Null or empty input, or input that does not
    /// split into exactly three parts, gives "". Non-numeric parts, any extra text such as a time
    /// in the year part, or an impossible day throw to the caller.
    /// </summary>
    public static string ConvertToNormalDate(string strInputDate)
    {
        string DateResult = string.Empty;
        if (string.IsNullOrEmpty(strInputDate))
        {
            DateResult = string.Empty;
        }
        else
        {
            strInputDate = strInputDate.Replace("/", "-");
            String[] SubDate = strInputDate.Split('-');
            if (SubDate.Length == 3) // checking full date 
            {
                string day = SubDate[0];
                string month = SubDate[1];
                string year = SubDate[2];
                DateTime dt = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                DateResult = dt.ToString("ddMMyyyy");
            }

        }

        return DateResult;
    }
    /// <summary>
    /// Runs stp_WAResetCipherRegenerateAttempts for the user; CheckTokenAndAuthStatus calls it each
    /// time a cipher user's product bit check passes. Errors are logged only.
    /// </summary>
    private void ResetCipherRegenerateAttempts(string userId, string groupId)
    {
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database objDB = null;
            objDB = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);

            string storeProcedure = "stp_WAResetCipherRegenerateAttempts";
            objDB.ExecuteNonQuery(storeProcedure, new object[] { userId, groupId });
        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "ResetCipherRegenerateAttempts", ex.ToString());
        }
    }

    /// <summary>
    /// Forwards userId, groupId, otp and isLoginLevel to Authenticate and returns its reply
    /// unchanged.
    /// </summary>
    [WebMethod]
    public string AuthenticateWithSSOParams(string userId, string groupId, string otp, bool isLoginLevel, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return Authenticate(userId, groupId, otp, isLoginLevel);
    }
    /// <summary>
    /// Forwards userId, groupId, otp and iMode to AuthenticateM and returns its reply unchanged.
    /// </summary>
    [WebMethod]
    public string AuthenticateMWithSSOParams(string userId, string groupId, string otp, int iMode, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return AuthenticateM(userId, groupId, otp, iMode);
    }
    /// <summary>
    /// Forwards userId, groupId and ProdScreenId to ReGenerateCipher, so the "RESTAPI" limit
    /// applies only when the caller passes that id.
    /// </summary>
    [WebMethod]
    public string ReGenerateCipherWithSSOParams(string userId, string groupId, string ProdScreenId, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return ReGenerateCipher(userId, groupId, ProdScreenId);
    }
    /// <summary>
    /// Forwards userId and groupId to GenerateValidCipherM and returns its combined reply
    /// unchanged.
    /// </summary>
    [WebMethod]
    public string GenerateValidCipherMWithSSOParams(string userId, string groupId, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return GenerateValidCipherM(userId, groupId);
    }
    /// <summary>
    /// Forwards to GenerateValidCipher, which replaces iMode with CValidity before using it.
    /// </summary>
    [WebMethod]
    public string GenerateValidCipherWithSSOParams(string userId, string groupId, int iMode, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return GenerateValidCipher(userId, groupId, iMode);
    }
    /// <summary>
    /// Forwards to UpdatePTN, so with AdminUpdate 0 the PTN check and its failure counting happen
    /// through Authenticate.
    /// </summary>
    [WebMethod]
    public string UpdatePTNWithSSOParams(string userId, string groupId, string PTN, string NewPTN, int AdminUpdate, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return UpdatePTN(userId, groupId, PTN, NewPTN, AdminUpdate);
    }
    /// <summary>
    /// Forwards userId, groupId and the "$$"/"@@" answer string to SaveSelectedQuestionAnswers.
    /// </summary>
    [WebMethod]
    public string SaveSelectedQuestionAnswersWithSSOParams(string userId, string groupId, string selectedQuestionAnswers, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return SaveSelectedQuestionAnswers(userId, groupId, selectedQuestionAnswers);
    }
    /// <summary>
    /// Forwards userId and groupId to GetQuestionMasterList and returns its question list
    /// unchanged.
    /// </summary>
    [WebMethod]
    public string GetQuestionMasterListWithSSOParams(string userId, string groupId, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return GetQuestionMasterList(userId, groupId);
    }
    /// <summary>
    /// Forwards userId and groupId to ResetTwoFAQuestion and returns its row count or error text.
    /// </summary>
    [WebMethod]
    public string ResetTwoFAQuestionWithSSOParams(string userId, string groupId, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return ResetTwoFAQuestion(userId, groupId);
    }
    /// <summary>
    /// Forwards userId and groupId to GetUserQuestionlist and returns its reply unchanged.
    /// </summary>
    [WebMethod]
    public string GetUserQuestionlistWithSSOParams(string userId, string groupId, Boolean isSSOEnabledUser, string APPId, string InstanceId)
    {
        return GetUserQuestionlist(userId, groupId);
    }

    /// <summary>
    /// Stores a user's chosen questions and answers and, for a new user, returns a random subset of
    /// the stored questions to ask. Input is id "@@" answer pairs joined by "$$". Replies: "1|"
    /// with a fixed text for too few questions or a bad answer, "0|" on success followed by
    /// "$$id~question" items for a new user, and "1|" plus A5 on other errors.
    /// </summary>
    [WebMethod]
    public string SaveSelectedQuestionAnswers(string userId, string groupId, string selectedQuestionAnswers)
    {
        String retVal = "";
        DataSet dtUserQuestions = null;
        DataSet dtQuestions = null;
        int[] storedQues = null;
        Microsoft.Practices.EnterpriseLibrary.Data.Database db = null;
        const string specialChar = @"([&@$|])+";
        Regex regex = new Regex(specialChar);
        try
        {
            // Collects the ids in order and drops empty ones. Example: "3@@a$$7@@b$$9@@c" gives
            // "3,7,9", three questions. Input yielding no ids still counts as one below, because
            // splitting "" on ',' gives one element.
            String selectedQuestions = string.Join(",", selectedQuestionAnswers.Split(new string[] { "$$" }, StringSplitOptions.None)
                        .Select(x => x.Split(new string[] { "@@" }, StringSplitOptions.None))
                        .Select(x => x[0]).Where(x => !string.IsNullOrEmpty(x)).ToArray()
                        .Select(i => i.ToString()).ToArray());

            // At least CONST_MAX_ALLOWEDQUESTION questions must be selected before anything is
            // saved.
            if (selectedQuestions.Split(',').Count() >= Convert.ToInt32(DaldeRel.ConfigManager.CONST_MAX_ALLOWEDQUESTION))
            {
                //To check special characters such as &@$| which are internally being used, hence not allowed                
                try
                {
                    // Every pair must split into at most two parts with an answer free of &, @, $
                    // and |, because those characters build the stored format. A pair lacking
                    // "@@", such as the empty segment after a trailing "$$", throws on item[1] and
                    // is reported as invalid as well.
                    var selectedQAarray = selectedQuestionAnswers.Split(new string[] { "$$" }, StringSplitOptions.None)
                             .Select(x => x.Split(new string[] { "@@" }, StringSplitOptions.None)).DefaultIfEmpty();
                    foreach (var item in selectedQAarray)
                    {
                        if (item.Count() > 2 || regex.IsMatch(item[1]))
                        {
                            retVal = "1|Answers contains invalid or empty characters";
                            throw new ArgumentException("Answers contains invalid or empty characters");
                        }
                    }
                }
                catch (Exception)
                {
                    return retVal = "1|Answers contains invalid or empty characters";
                }

                if (db == null)
                {
                    db = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
                }

                // The whole input string, ids and answers together, is encrypted and stored
                // alongside the id list.
                String encryptStr = DaldeRel.GenericMethods.EncryptPassword(selectedQuestionAnswers);

                dtUserQuestions = db.ExecuteDataSet("stp_WASaveUserTwoFAQuestion", new object[] { userId, groupId, selectedQuestions, encryptStr });
                retVal = "0|";
                Boolean newUser = false;
                if (dtUserQuestions != null && dtUserQuestions.Tables.Count > 0)
                {
                    // Table 0 row 0 carries newUser; a missing row throws and gives A5 even though
                    // the save has already run.
                    newUser = Convert.ToBoolean(dtUserQuestions.Tables[0].Rows[0]["newUser"]);
                }

                if (newUser && dtUserQuestions.Tables.Count > 1)
                {

                    // Table 1 row 0 column 1 holds the stored question ids as a comma list;
                    // int.Parse throws on any non-numeric part.
                    String selectedQuesStr = Convert.ToString(dtUserQuestions.Tables[1].Rows[0][1]);

                    storedQues = Array.ConvertAll(selectedQuesStr.Split(','), int.Parse);

                    int maxQAChallenge = Convert.ToInt32(DaldeRel.ConfigManager.CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE);

                    // Copy is needed because GetTwoFAQuestionsList returns the DataSet held in the
                    // ASP.NET cache; deleting rows on that instance would remove questions for
                    // every later request.
                    dtQuestions = GetTwoFAQuestionsList().Copy();

                    foreach (DataRow dr in dtQuestions.Tables[0].Rows)
                    {
                        if (!storedQues.Contains(Convert.ToInt32(dr["nQuestionId"])))
                        {
                            dr.Delete();
                        }
                    }
                    // AcceptChanges drops the rows marked deleted, so the row indexes below cover
                    // only the stored questions.
                    dtQuestions.Tables[0].AcceptChanges();

                    List<int> randIndex = new List<int>();
                    Random rnd = new Random();
                    DataTable selectedQuesDt = new DataTable();
                    selectedQuesDt.Columns.Add("nQuestionId");
                    selectedQuesDt.Columns.Add("sQuestion");
                    Boolean loopFlag = false;
                    // Picks distinct random rows until maxQAChallenge are chosen or every row is
                    // used; for example, five stored questions and a limit of 3 give three
                    // different rows. With no rows, Rows[0] throws and the reply is A5.
                    while (!loopFlag)
                    {
                        var randValue = rnd.Next(dtQuestions.Tables[0].Rows.Count);
                        if (!randIndex.Contains(randValue))
                        {
                            var randDr = selectedQuesDt.NewRow();
                            randDr["nQuestionId"] = dtQuestions.Tables[0].Rows[randValue]["nQuestionId"];
                            randDr["sQuestion"] = dtQuestions.Tables[0].Rows[randValue]["sQuestion"];
                            selectedQuesDt.Rows.Add(randDr);
                            randIndex.Add(randValue);
                        }
                        if (randIndex.Count == maxQAChallenge || randIndex.Count == dtQuestions.Tables[0].Rows.Count)
                        {
                            loopFlag = true;
                            break;
                        }
                    }

                    foreach (DataRow dr in selectedQuesDt.Rows)
                    {
                        // Each chosen question is appended as "$$" id "~" text after the "0|"
                        // prefix.
                        retVal = retVal + "$$" + Convert.ToString(dr["nQuestionId"]) + "~" + Convert.ToString(dr["sQuestion"]);
                    }
                }
            }
            else
            {
                retVal = "1|The selected questions must be greater than number of question allowed to set";
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "SaveSelectedQuestionAnswers", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Lists every question from the cached question set as id "~" text, with entries joined by
    /// "$$".
    /// </summary>
    [WebMethod]
    public string GetQuestionMasterList(string userId, string groupId)
    {
        String retVal = string.Empty;
        DataSet qsList = new DataSet();
        DataTable dt = new DataTable();
        try
        {
            qsList = GetTwoFAQuestionsList();
            if (qsList != null && qsList.Tables.Count > 0)
            {
                dt = qsList.Tables[0];
            }
            foreach (DataRow dr in dt.Rows)
            {
                retVal = retVal + Convert.ToString(dr["nQuestionId"]) + "~" + Convert.ToString(dr["sQuestion"]) + "$$";
            }
            // Removes the final "$$"; an empty list stays "".
            if (retVal.EndsWith('$'.ToString()))
            {
                retVal = retVal.Substring(0, retVal.Length - 2);
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "GetQuestionMasterList", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Keeps the result of stp_GetTwoFAQuestions in the ASP.NET cache under "TwoFAQuestions" with
    /// no expiry, so database changes show only after the entry is evicted or the application
    /// restarts. The cached DataSet itself is returned, so callers that change it must copy it
    /// first. Outside a request HttpContext.Current is null; the error is logged and an empty
    /// DataSet is returned.
    /// </summary>
    private DataSet GetTwoFAQuestionsList()
    {
        DataSet qsList = new DataSet();
        try
        {
            bool blnLoadFromDB = true;
            if (System.Web.HttpContext.Current.Cache["TwoFAQuestions"] != null)
            {
                qsList = (DataSet)System.Web.HttpContext.Current.Cache["TwoFAQuestions"];
                if (qsList != null)
                    blnLoadFromDB = false;
            }

            if (blnLoadFromDB)
            {
                Microsoft.Practices.EnterpriseLibrary.Data.Database db = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(ConfigManager.WEBADMIN_CONN_STRING);
                qsList = db.ExecuteDataSet("stp_GetTwoFAQuestions");
                System.Web.HttpContext.Current.Cache.Add("TwoFAQuestions", qsList, null,
                    System.Web.Caching.Cache.NoAbsoluteExpiration, System.Web.Caching.Cache.NoSlidingExpiration,
                    System.Web.Caching.CacheItemPriority.Normal, null);
            }

        }
        catch (Exception ex)
        {
            ErrorLog.WriteLog("Service.cs", "GetTwoFAQuestionsList", ex.ToString());
        }
        return qsList;
    }

    /// <summary>
    /// Runs stp_ResetUserTwoFAQuestions and returns the affected-row count as text with no status
    /// field; errors return "1|" plus A5, which a caller must tell apart by its form. The
    /// connection string comes from DaldeRel.GenericConfigManager rather than ConfigManager.
    /// </summary>
    [WebMethod]
    public string ResetTwoFAQuestion(string userId, string groupId)
    {
        string retVal = string.Empty;
        try
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING);
            int result = db.ExecuteNonQuery("stp_ResetUserTwoFAQuestions", new object[] { userId, groupId });
            retVal = Convert.ToString(result);

        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "ResetTwoFAQuestion", ex.ToString());
        }
        return retVal;
    }

    /// <summary>
    /// Builds "flag|max|id~question$$id~question" from GetUserDetails: flag is 1 or 0 from
    /// isQuestionSet in table 2, max is CONST_MAX_ALLOWEDQUESTION, and the list comes from table 1.
    /// With fewer than two tables the reply is ""; with exactly two, reading table 2 throws and the
    /// reply is A5.
    /// </summary>
    [WebMethod]
    public string GetUserQuestionlist(string userId, string groupId)
    {
        string retVal = string.Empty;
        try
        {
            DataSet dsUserDetails = GetUserDetails(userId, groupId);
            DataTable dtQuestions = null;
            DataTable dtIsQuestionSet = null;
            if (dsUserDetails.Tables.Count > 1)
            {
                dtQuestions = dsUserDetails.Tables[1];
                dtIsQuestionSet = dsUserDetails.Tables[2];
                Boolean isQuestionSet = Convert.ToBoolean(dtIsQuestionSet.Rows[0]["isQuestionSet"]);
                if (isQuestionSet)
                {
                    retVal += "1" + '|';
                }
                else
                {
                    retVal += "0" + '|';
                }
                retVal += DaldeRel.ConfigManager.CONST_MAX_ALLOWEDQUESTION + '|';

                if (dtQuestions != null && dtQuestions.Rows.Count >= 1)
                {
                    foreach (DataRow dr in dtQuestions.Rows)
                    {
                        retVal = retVal + Convert.ToString(dr["nQuestionId"]) + "~" + Convert.ToString(dr["sQuestion"]) + "$$";
                    }
                }

                if (retVal.EndsWith('$'.ToString()))
                {
                    retVal = retVal.Substring(0, retVal.Length - 2);
                }
            }
        }
        catch (Exception ex)
        {
            retVal = "1|" + MsgMaster.GetMsgCodeValue("A5");
            ErrorLog.WriteLog("Service.cs", "GetUserQuestionlist", ex.ToString());
        }
        return retVal;
    }
}
