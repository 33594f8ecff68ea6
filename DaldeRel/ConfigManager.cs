namespace DaldeRel
{
    /// <summary>
    /// Application params of the product, filled by GenericConfigManager.
    /// </summary>
    public static class ConfigManager
    {
        public static string CONST_SECONDLEVEL_AUTH_STATUS = string.Empty;
        public static string CONST_MAX_ALLOWEDQUESTION = string.Empty;
        public static string CONST_MAX_ALLOWEDQUESTIONFORCHALLENGE = string.Empty;

        // set from the licence: the segments whose chart data may be served, and their limits
        public static string FTP_CHARTS_SEGMENTS_ALLOWED = null;
        public static string FTP_CHARTS_SEGMENTS_INFO = null;
    }
}
