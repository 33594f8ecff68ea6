/*
 * Keeps a generated numeric cipher grid in the ASP.NET cache and rebuilds it whenever that entry
 * leaves the cache. AutoSendCipher builds the grid, stores it under "CipherGrid" with an absolute
 * expiry and subscribes OnCacheExpire. The removal callback raises CacheExpired, which calls
 * AutoSendCipher again, so the cycle repeats while the setting stays "ON".
 */
using System;
using System.Web;
using System.Web.Caching;
using ECipher;

public static class CachECipherGrid
{
    internal static class Caching
    {

        internal delegate void IODelegate();

        internal static event IODelegate CacheExpired;

        public static void RemoveCallback(String k, Object o, CacheItemRemovedReason r)
        {
            // This runs for any removal reason, not just expiry, so an explicit removal also
            // triggers a rebuild.
            if (k == "CipherGrid")
            {
                FireCacheExpiredEvent();
            }
        }

        public static void FireCacheExpiredEvent()
        {
            if (CacheExpired != null)
            {
                CacheExpired();
            }
        }

        public static System.Web.Caching.Cache Cache
        {
            get
            {
                // Outside a request, such as when the removal callback runs, this falls back to
                // HttpRuntime.Cache.
                if (HttpContext.Current != null)
                    return HttpContext.Current.Cache;
                return HttpRuntime.Cache;
            }
        }

        /// <summary>
        /// This callback is used to get the Expiry event
        /// </summary>
        static CacheItemRemovedCallback onremove = null;


        public static void Inserttocache(string strKey, object objValue)
        {
            onremove = new CacheItemRemovedCallback(RemoveCallback);

            // The expiry setting must be a whole number of minutes, because a non-numeric value
            // makes Convert throw.
            Cache.Add(strKey, objValue,
                       null, DateTime.Now.AddMinutes(Convert.ToInt32(ConfigManager.NUMERICGRID_CACHE_EXPIRY)),
                       System.Web.Caching.Cache.NoSlidingExpiration,
                       System.Web.Caching.CacheItemPriority.High, onremove);
        }
    }

    public static class ECipherGrid
    {
        public static void AutoSendCipher()
        {
            if (ConfigManager.NUMERICGRID_AUTOGENERATION_ALLOWED == "ON")
            {
                //Generate grid
                ECipher.ECipher cipher = new ECipher.ECipher();
                cipher.AutoGenerateNumericGrid();

                //store in cache
                Caching.Inserttocache("CipherGrid", cipher);

                // Removing the handler before adding it leaves exactly one OnCacheExpire
                // subscription, however often this runs.
                Caching.CacheExpired -= new Caching.IODelegate(OnCacheExpire);
                Caching.CacheExpired += new Caching.IODelegate(OnCacheExpire);
            }
        }

        private static void OnCacheExpire()
        {
            // The flag blocks re-entry while a rebuild started by the event is still running.
            if (!bInProcess)
            {
                bInProcess = true;
                AutoSendCipher();
                bInProcess = false;
            }
        }
    }

    private static bool bInProcess = false;
}
