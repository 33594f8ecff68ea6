// Stand-in for the client of the SSO (single sign-on) service, a sign-in service that is not rebuilt
// here. No user is SSO-enabled, and every call the service would answer is refused.
namespace DaldeRel
{
    public class SSOResponse
    {
        public bool ResponseStatus { get; set; }
        public int ResponseCode { get; set; }
        public int LanteTorResponseCode { get; set; }
    }

    public class SSOUser
    {
        public SSOUser(string strUserId, string strGroupId)
        {
            APPId = string.Empty;
        }

        public SSOUser(string strUserId, string strGroupId, string strToken)
            : this(strUserId, strGroupId)
        {
        }

        public bool SSOEnabled { get; private set; }
        public string APPId { get; private set; }
    }

    public static class SSO
    {
        private const int NOT_AVAILABLE = 1;

        private static SSOResponse Refused()
        {
            return new SSOResponse { ResponseStatus = false, ResponseCode = NOT_AVAILABLE, LanteTorResponseCode = NOT_AVAILABLE };
        }

        public static string MapInstanceId(int iLoginType)
        {
            return iLoginType.ToString();
        }

        public static SSOResponse UpdatePTN(string strUserId, string strGroupId, string strOldPTN, string strNewPTN, int iFlag, string strAPPId)
        {
            return Refused();
        }

        public static SSOResponse UpdateUser2FAStatus(string strUserId, string strAPPId, string strInstanceId, string strToken, bool b2FAStatus)
        {
            return Refused();
        }

        public static SSOResponse LogoutInstance(string strUserId, string strToken, string strAPPId, string strInstanceId, string strHostIp)
        {
            return Refused();
        }

        public static SSOResponse ValidateSession(string strSessionId, string strAPPId, string strInstanceId, bool bTempSession, bool bUpdateSession)
        {
            return Refused();
        }

        public static SSOResponse ValidateUserPassword(string strUserId, string strAPPId, string strInstanceId, string strPassword, string strToken, string strHostIp)
        {
            return Refused();
        }
    }
}
