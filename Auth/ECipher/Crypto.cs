namespace ECipher
{
    /// <summary>
    /// Encrypts the cipher codes stored in the database and decrypts the stored config keys,
    /// with the same scheme that ConfigManager.Encrypting uses to check them.
    /// </summary>
    public static class Crypto
    {
        public static string EncryptPassword(string strPassword)
        {
            return ConfigManager.Encrypting(strPassword);
        }

        /// <summary>
        /// Needs Base64 text produced by EncryptPassword. Any other input throws.
        /// </summary>
        public static string DecryptPassword(string strEncryptedPassword)
        {
            return ConfigManager.Decrypting(strEncryptedPassword);
        }
    }
}
