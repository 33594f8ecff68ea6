/*
 * Holds the product's application params as public static fields that
 * GenericConfigManager.SetParams fills by reflection. Each field whose name matches a param name
 * returned for the product gets that param's value, converted according to the field's type:
 * string, int, bool or string dictionary. A field with no matching param keeps the initial value
 * shown here, so strings default to empty, numbers to zero and flags to false. The values are
 * static and writable, so the whole process shares them, and they are only as current as the last
 * PopulateConfigParamsFromDB call.
 */
using System.Collections.Generic;

namespace DaldeRel
{
    /// <summary>
    /// Application params of the product, filled by GenericConfigManager from the params of the same name.
    /// </summary>
    public static class ConfigManager
    {
        public static string CONST_SECONDLEVEL_AUTH_STATUS = string.Empty;
        public static string CONST_MAX_ALLOWEDQUESTION = string.Empty;
        public static string CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE = string.Empty;

        // set from the licence: the segments whose chart data may be served, and their limits
        public static string FTP_CHARTS_SEGMENTS_ALLOWED = null;
        /// <summary>
        /// Starts as null rather than empty, unlike most strings here, so code that reads it before
        /// it is set must allow for null.
        /// </summary>
        public static string FTP_CHARTS_SEGMENTS_INFO = null;

        // the trading product's params
        public static string ADDENDUM_NOTICE_BUTTONS_TEXT = string.Empty;
        /// <summary>
        /// A flag declared as string keeps the raw param text, such as "Y" or "ON", so callers
        /// compare the text themselves; only bool fields go through the ON/TRUE/Y/1 test.
        /// </summary>
        public static string ADDENDUM_NOTICE_DISPLAY_FLAG = string.Empty;
        public static string APP_MPIN_LAST_CHECK_COUNT = string.Empty;
        /// <summary>
        /// Int fields are converted with Convert.ToInt32. A non-numeric param value throws inside
        /// SetParams; PopulateConfigParamsFromDB catches and logs it, and any fields not yet
        /// reached keep their previous values.
        /// </summary>
        public static int APP_MPIN_MAX_INVALID_ATTEMPT = 0;
        public static string BELNOLIA_TPSSO_SESSION_ENC_KEY = string.Empty;
        public static string BROKER_INFO_FILE = string.Empty;
        public static string CACHE_SERVICE_URL = string.Empty;
        public static string CHANGEPWD_MAILSEND_FLAG = string.Empty;
        public static int CONST_BFXDQ_ALLOWED = 0;
        public static int CONST_BSEDQ_ALLOWED = 0;
        public static int CONST_DGCXDQ_ALLOWED = 0;
        public static int CONST_IWIN_NEWS_ALLOWED = 0;
        public static int CONST_MAX_BULKORDERALLWOEDINGRID = 0;
        public static string CONST_NEWS_ALLOWED = string.Empty;
        public static string CONST_SOR_ALLOWED = string.Empty;
        public static int CONST_UCXDQ_ALLOWED = 0;
        public static string C_S_GBOT_EXCHANGE_TEXT = string.Empty;
        public static string C_S_GBOT_FUTURES_DESC = string.Empty;
        /// <summary>
        /// SetParams does not replace this dictionary; it adds to it. Each non-blank
        /// comma-separated item of a param named ColumnPreference becomes both key and value, and
        /// keys from earlier loads stay.
        /// </summary>
        public static Dictionary<string, string> ColumnPreference = new Dictionary<string, string>();
        public static string DGCX_CINNOBAR = string.Empty;
        public static string FINALYTICS_API_ENC_ALGO = string.Empty;
        public static string FINALYTICS_API_KEY = string.Empty;
        public static string FT_RESERVED = string.Empty;
        public static string INTEGRATED_MANAGER_B2 = string.Empty;
        public static string IS_LEGACY_WEBADMIN = string.Empty;
        public static string LBS_BSE_ON = string.Empty;
        public static string LBS_NSE_ON = string.Empty;
        public static string LLFC_API_URL = string.Empty;
        public static int LOGIN_DBPOLL_COUNT = 0;
        public static int LOGIN_SLEEP_INTERVAL = 0;
        public static string LOGIN_THREAD_STATUS = string.Empty;
        /// <summary>
        /// Becomes true only when the param, trimmed and upper-cased, is ON, TRUE, Y or 1; for
        /// example " yes " gives false and " on " gives true.
        /// </summary>
        public static bool MAC_CAPTURE = false;
        public static string MARGINPLUS_ACTIVE_STATUS = string.Empty;
        public static string MARKET_PRICE_FROM_LLFC = string.Empty;
        public static string MCXSX_FUTINT_ACTIVE = string.Empty;
        public static string MCXSX_OPTCUR_ACTIVE = string.Empty;
        public static string MOBILE_MARKETWATCH_COLUMN_INCREASE = string.Empty;
        public static string MSMQ_COMPRESSION_ENABLED = string.Empty;
        public static string MTF_ACTIVE_STATUS = string.Empty;
        public static string NESPER_ALERT_MSMQ_PATH = string.Empty;
        public static string NETNETADMIN_REST_API_LOGGING = string.Empty;
        public static string NSECALLAUCTION2 = string.Empty;
        public static string OC_MSMQ_PATH = string.Empty;
        public static string OMEX_API_URL = string.Empty;
        public static string PDF_TEMPLATE_PATH = string.Empty;
        public static string PDF_TEMPLATE_TAGMAP_PATH = string.Empty;
        public static string PTST_ACTIVE_STATUS = string.Empty;
        public static string RECOMMENDATIONS_ALLOWED = string.Empty;
        public static string RMS_ACTIVE_STATUS = string.Empty;
        public static string RMS_DBPOLL_COUNT = string.Empty;
        public static string RMS_MESSAGE_CODE = string.Empty;
        public static string SECRET_QUEANS_STATUS = string.Empty;
        public static string SMTP_SERVER_IPADDR = string.Empty;
        public static string SMTP_SERVER_PASSWORD = string.Empty;
        /// <summary>
        /// Remains 0 until a param of this name is loaded.
        /// </summary>
        public static int SMTP_SERVER_PORT = 0;
        public static string SMTP_SERVER_USENAME = string.Empty;
        public static string TENANTID = string.Empty;
        public static string TERMS_AND_CONDITION_CHECK = string.Empty;
        public static string TERMS_AND_CONDITION_IWIN_CHECK = string.Empty;
        public static string USER_DATA_IN_REDIS_FLAG = string.Empty;
        public static string USER_REPORT_IN_REDIS_FLAG = string.Empty;
        public static string VERSION_IS_SP16B = string.Empty;
        public static string _711_ACTIVE_STATUS = string.Empty;
    }
}
