using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;

namespace DaldeRel
{
    public static class GenericMethods
    {
        // DES key (and IV) of the stored passwords and answers
        internal static readonly byte[] PasswordKey = new byte[] { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };

        // 1 when the application failed to start
        public static int StartUpFlag = 0;

        /// <summary>
        /// GZip-compresses a text for a binary DB column.
        /// </summary>
        public static byte[] Compress(string strData)
        {
            byte[] bytData = Encoding.UTF8.GetBytes(strData);
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                    gz.Write(bytData, 0, bytData.Length);
                return ms.ToArray();
            }
        }
    
        /// <summary>
        /// Inflates what Compress stored.
        /// </summary>
        public static string UnCompress(byte[] bytData)
        {
            using (GZipStream gz = new GZipStream(new MemoryStream(bytData), CompressionMode.Decompress))
            using (StreamReader sr = new StreamReader(gz, Encoding.UTF8))
                return sr.ReadToEnd();
        }

        public static string EncryptPassword(string strPassword)
        {
            byte[] bytData = Encoding.UTF8.GetBytes(strPassword);
            return Convert.ToBase64String(DesTransform(PasswordKey, bytData, true));
        }

        public static string DecryptPassword(string strEncryptedPassword)
        {
            return Encoding.UTF8.GetString(DesTransform(PasswordKey, Convert.FromBase64String(strEncryptedPassword), false));
        }

        internal static byte[] DesTransform(byte[] bytKey, byte[] bytData, bool bEncrypt)
        {
            DES des = new DESCryptoServiceProvider();
            using (ICryptoTransform ct = bEncrypt ? des.CreateEncryptor(bytKey, bytKey) : des.CreateDecryptor(bytKey, bytKey))
                return ct.TransformFinalBlock(bytData, 0, bytData.Length);
        }
    }
}
