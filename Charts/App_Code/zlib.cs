/*
 * Compresses a string's ASCII bytes into a zlib stream at the caller's level, returns the bytes
 * and passes their count back through the ref argument.
 */
using System.IO;
using System.Text;
using Ionic.Zlib;

namespace LORVETRO
{
    /// <summary>
    /// zlib (RFC 1950) compression of the chart replies, through DotNetZip.
    /// </summary>
    public static class zlib
    {
        public static byte[] Compress(string strData, int iCompressLevel, ref int iCompressDataLength)
        {
            // Characters outside ASCII become '?'.
            byte[] bytData = Encoding.ASCII.GetBytes(strData);
            using (MemoryStream ms = new MemoryStream())
            {
                // The compressed data is complete only once this inner using disposes the
                // ZlibStream, before ToArray reads it.
                using (ZlibStream zs = new ZlibStream(ms, CompressionMode.Compress, (CompressionLevel)iCompressLevel))
                    zs.Write(bytData, 0, bytData.Length);
                byte[] bytCompressed = ms.ToArray();
                iCompressDataLength = bytCompressed.Length;
                return bytCompressed;
            }
        }
    }
}
