/*
 * Converts byte payloads to a send form and back using the zlib ZStream port. A conversion type
 * selects the steps: 1 compresses, 2 pads, and 3 does both. The send path deflates the bytes and
 * then zero-pads them to a multiple of ENCRYPTION_LENGTH. The receive path inflates the bytes for
 * types 1 and 3. The public methods copy their input and return a new array, while the private
 * helpers drive ZStream one byte at a time.
 */
using System;
using LORVETRO.Constants;


namespace IxtaRix
{
public class CompressionObject
{

    private static System.Array myArray;   
    private static object compressedValue, unCompressedValue;    

    static CompressionObject()
    {
    }

    /// <summary>
    /// Block size in bytes; GetDataToSend pads types 2 and 3 to a whole multiple of this value.
    /// </summary>
    public const byte ENCRYPTION_LENGTH = 8;

    
    /// <summary>
    /// Deflates into a buffer ten times the input length, then trims the result to total_out bytes.
    /// </summary>
    private static byte[] CompressData(byte[] sbData)
    {
        zlib.ZStream oZStream = new zlib.ZStream();
        byte[] sbOutData = new byte[sbData.Length * 10];

        int zlibRetVal = oZStream.deflateInit(zlib.zlibConst.Z_DEFAULT_COMPRESSION);
        oZStream.next_in = sbData;
        oZStream.next_in_index = 0;
        oZStream.next_out = sbOutData;
        oZStream.next_out_index = 0;

        // Feeds deflate one input byte and one output byte per call until all input is consumed or
        // the output buffer is full.
        while (oZStream.total_in != sbData.Length && oZStream.total_out < sbOutData.Length)
        {
            oZStream.avail_in = oZStream.avail_out = 1;

            zlibRetVal = oZStream.deflate(zlib.zlibConst.Z_NO_FLUSH);
        }

        // Flushes the remaining compressed bytes with Z_FINISH, one output byte per call, until
        // zlib reports stream end or the buffer fills.
        while (true)
        {
            if (oZStream.total_out < oZStream.next_out.Length)
            {
                oZStream.avail_out = 1;
                zlibRetVal = oZStream.deflate(zlib.zlibConst.Z_FINISH);
                if (zlibRetVal == zlib.zlibConst.Z_STREAM_END)
                    break;
            }
            else
                break;
        }

        zlibRetVal = oZStream.deflateEnd();

        byte[] sbRetVal = new byte[oZStream.total_out];
        System.Buffer.BlockCopy(oZStream.next_out, 0, sbRetVal, 0, sbRetVal.Length);

        oZStream.free();

        return sbRetVal;
    } 

    /// <summary>
    /// Inflates in chunks and concatenates them into one array; empty input never enters the loop
    /// and returns null.
    /// </summary>
    private static byte[] UnCompressData(byte[] sbComprData)
    {
        zlib.ZStream oZStream = new zlib.ZStream();
        byte[] tmpBuf = null;

        int zlibRetVal = oZStream.inflateInit();

        oZStream.next_in = sbComprData;
        oZStream.next_in_index = 0;

        while (oZStream.next_in_index < oZStream.next_in.Length)
        {
            // Resetting total_out makes it count only this chunk's bytes, which both the inner
            // loop limit and the copy below rely on.
            oZStream.next_out_index = 0;
            oZStream.total_out = 0;
            // Each chunk holds 100 times the unread input, e.g. 20 bytes left gives a 2000-byte
            // chunk.
            byte[] tmpBuf1 = new byte[(oZStream.next_in.Length - oZStream.next_in_index) * 100];
            oZStream.next_out = tmpBuf1;

            while (oZStream.total_out < tmpBuf1.Length && oZStream.total_in < sbComprData.Length)
            {
                oZStream.avail_in = oZStream.avail_out = 1;

                zlibRetVal = oZStream.inflate(zlib.zlibConst.Z_NO_FLUSH);

                // Stops on stream end or any other non-OK code; the outer loop checks the same
                // code again after appending the chunk.
                if (zlibRetVal == zlib.zlibConst.Z_STREAM_END)
                    break;

                if (zlibRetVal != zlib.zlibConst.Z_OK)
                {
                    break;
                }
            }

            if (tmpBuf == null)
            {
                tmpBuf = new byte[oZStream.total_out];
                System.Buffer.BlockCopy(oZStream.next_out, 0, tmpBuf, 0, tmpBuf.Length);
            }
            else
            {
                // Grows the result by copying the earlier bytes first and then this chunk after
                // them.
                byte[] tmpBuf2 = tmpBuf;
                tmpBuf = new byte[tmpBuf2.Length + oZStream.total_out];
                System.Buffer.BlockCopy(tmpBuf2, 0, tmpBuf, 0, tmpBuf2.Length);
                System.Buffer.BlockCopy(oZStream.next_out, 0, tmpBuf, tmpBuf2.Length, tmpBuf.Length - tmpBuf2.Length);
            }

            if (zlibRetVal == zlib.zlibConst.Z_STREAM_END)
                break;

            if (zlibRetVal != zlib.zlibConst.Z_OK)
            {
                break;
            }
        }

        zlibRetVal = oZStream.inflateEnd();

        byte[] sbRetVal = tmpBuf;
        tmpBuf = null;

        oZStream.free();

        return sbRetVal;
    } 

    /// <summary>
    /// Undoes the compression step of GetDataToSend: types 1 and 3 inflate the copy, and other
    /// types return it unchanged. bKey must be non-null for types 2 and 3 because its length is
    /// read.
    /// </summary>
    public static byte[] GetClientData(byte[] bClientData, byte[] bKey, int nConvType)
    {
        byte[] sbData = new byte[bClientData.Length];
        System.Buffer.BlockCopy(bClientData, 0, sbData, 0, sbData.Length);

        if (nConvType == 2 || nConvType == 3)
        {
            byte[] sbKey = new byte[bKey.Length];
            System.Buffer.BlockCopy(bKey, 0, sbKey, 0, sbKey.Length);
        }

        //decompress
        if (nConvType == 1 || nConvType == 3)
        {
            byte[] tmpArray = UnCompressData(sbData);
            sbData = new byte[tmpArray.Length];
            System.Buffer.BlockCopy(tmpArray, 0, sbData, 0, sbData.Length);

        }

        byte[] sbRetData = new byte[sbData.Length];
        System.Buffer.BlockCopy(sbData, 0, sbRetData, 0, sbData.Length);

        return sbRetData;
    }

    public static byte[] GetDataToSend(byte[] bClientData)
    {
        // Defaults to type 1, which compresses only and needs no key.
        return GetDataToSend(bClientData, null, 1);
    }

    public static byte[] GetDataToSend(byte[] bClientData, byte[] bKey, short nConvType)
    {
        // A null payload comes back as null before any copying.
        if (bClientData == null) return bClientData;
        byte[] sbData = new byte[bClientData.Length];
        System.Buffer.BlockCopy(bClientData, 0, sbData, 0, sbData.Length);

        //Compress data if requested
        if (nConvType == 1 || nConvType == 3)
        {
            byte[] tmpArray = CompressData(sbData);
            sbData = new byte[tmpArray.Length];
            System.Buffer.BlockCopy(tmpArray, 0, sbData, 0, sbData.Length);
        }

        //Pad data to whole encryption blocks
        if (nConvType == 2 || nConvType == 3)
        {
            byte[] sbKey = new byte[bKey.Length];
            System.Buffer.BlockCopy(bKey, 0, sbKey, 0, sbKey.Length);

            // Zero-pads to the next multiple of 8, e.g. 13 bytes gain 3 to make 16; lengths that
            // are already multiples stay as they are.
            if (sbData.Length % ENCRYPTION_LENGTH != 0)
            {
                byte[] tempArray = new byte[sbData.Length + (ENCRYPTION_LENGTH - sbData.Length % ENCRYPTION_LENGTH)];
                System.Buffer.BlockCopy(sbData, 0, tempArray, 0, sbData.Length);

                sbData = tempArray;
            }
        }

        byte[] sbRetData = new byte[sbData.Length];
        System.Buffer.BlockCopy(sbData, 0, sbRetData, 0, sbData.Length);
        
        return sbRetData;
    }
}
}
