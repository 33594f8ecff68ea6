using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace DaldeRel
{
    public static class GenericMethods
    {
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
    }
}
