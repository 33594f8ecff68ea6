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
    }
}
