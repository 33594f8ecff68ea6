using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace LORVETRO
{
    /// <summary>
    /// AES (CBC, PKCS7) of the chart requests that clients post encrypted, as URL-encoded Base64.
    /// The posted form may come back URL-encoded or not, and with a '=' of its own at the end.
    /// </summary>
    public static class AES
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("LORVETROCHARTKEY");
        private static readonly byte[] IV = Encoding.ASCII.GetBytes("CHARTSERVER2FAIV");

        public static string Decrypt(string strCipherText)
        {
            // Escaping '+' as %2b keeps a raw Base64 '+' from decoding to a space. Every '=' at
            // the end, padding or extra, is dropped here and rebuilt below.
            string strBase64 = HttpUtility.UrlDecode(strCipherText.Replace("+", "%2b")).TrimEnd('=');
            // Pads back to a multiple of 4: a length of 10 gets two '=', and a length of 12 gets
            // none.
            byte[] bytData = Convert.FromBase64String(strBase64.PadRight(strBase64.Length + (4 - strBase64.Length % 4) % 4, '='));
            using (Aes aes = new AesManaged())
            using (ICryptoTransform ct = aes.CreateDecryptor(Key, IV))
                return Encoding.UTF8.GetString(ct.TransformFinalBlock(bytData, 0, bytData.Length));
        }
    }
}
