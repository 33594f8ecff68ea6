using System;
using System.Security.Cryptography;
using System.Text;

namespace ECipher
{
    /// <summary>
    /// Triple DES (ECB, PKCS7) with the MD5 hash of the key text as the key, Base64 output:
    /// the scheme of the messages sent to EBUZZ.
    /// </summary>
    public class TDESCrypto
    {
        public string Encrypt(string strPlainText, string strKey)
        {
            byte[] bytData = Encoding.UTF8.GetBytes(strPlainText);
            using (ICryptoTransform ct = CreateAlgorithm(strKey).CreateEncryptor())
                return Convert.ToBase64String(ct.TransformFinalBlock(bytData, 0, bytData.Length));
        }

        private static TripleDES CreateAlgorithm(string strKey)
        {
            TripleDES tdes = new TripleDESCryptoServiceProvider();
            // MD5 gives 16 bytes, which TripleDES takes as a two-key key, so the same key text
            // always yields the same key.
            tdes.Key = new MD5CryptoServiceProvider().ComputeHash(Encoding.UTF8.GetBytes(strKey));
            // ECB uses no IV, so equal plaintexts under one key give equal Base64 output.
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;
            return tdes;
        }
    }
}
