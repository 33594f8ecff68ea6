using System;
using System.Web;
using System.Web.Caching;

/// <summary>
/// Keeps an authenticated token's OTP for a number of minutes: while it is kept, the token
/// is not checked again at the vendor.
/// </summary>
public static class SessionManager
{
    /// <summary>
    /// The prefix keeps these entries apart from other keys in the application-wide cache.
    /// </summary>
    private const string KEY_PREFIX = "OTPSession_";

    /// <summary>
    /// Returns null when no entry exists or it has expired.
    /// </summary>
    public static object GetSessionValue(string strTokenId)
    {
        return HttpRuntime.Cache[KEY_PREFIX + strTokenId];
    }

    public static void AddSession(string strTokenId, string strOtp, int iMinutes)
    {
        // Expiry is absolute, so reads never extend it. Inserting the same token again replaces
        // the OTP and restarts the time.
        HttpRuntime.Cache.Insert(KEY_PREFIX + strTokenId, strOtp, null, DateTime.Now.AddMinutes(iMinutes), Cache.NoSlidingExpiration);
    }
}
