/*
 * Sends changes of a user's cached data to the cache service. UpdatePTNInRedis wraps the encrypted
 * PTN in a data object and hands it, with the type "ptn" and the method name updateUserPTN, to
 * RedisUpdateUserData, which posts it and turns the node reply into a GenericResponse.
 */
using DaldeRel;
using Newtonsoft.Json.Linq;

namespace LORVETRO.UserBL.Redis
{
    /// <summary>
    /// Updates of the user data that the cache service keeps (CACHE_SERVICE_URL).
    /// </summary>
    public static class CommonMethod
    {
        // posts { type, userId, data } to CACHE_SERVICE_URL + method
        public static GenericResponse RedisUpdateUserData(string strType, JObject objData, string strUserId, string strMethod, bool bWriteFailedRequestInDB = false)
        {
            JObject objRequest = new JObject();
            objRequest["type"] = strType;
            objRequest["userId"] = strUserId;
            objRequest["data"] = objData;
            NodeResponse response = RestClientHelper.Post<NodeResponse>(ConfigManager.CACHE_SERVICE_URL + strMethod, objRequest, bWriteFailedRequestInDB);
            GenericResponse genericResponse = new GenericResponse();
            // A null reply gives a failed status with no message, while a reply with isSuccess
            // false fails and carries its own message.
            genericResponse.ResponseStatus = response != null && response.isSuccess;
            if (response != null && !response.isSuccess)
                genericResponse.Messages.Add(response.message);
            return genericResponse;
        }

        public static GenericResponse UpdatePTNInRedis(string strUserId, string strEncryptedPTN)
        {
            JObject objData = new JObject();
            objData["ptn"] = strEncryptedPTN;
            return RedisUpdateUserData("ptn", objData, strUserId, "updateUserPTN");
        }
    }
}
