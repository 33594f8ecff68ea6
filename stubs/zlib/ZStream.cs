// Stand-in for zlib.net (ComponentAce), which is not served here: the ZStream members the code calls,
// handed on to DotNetZip's ZlibCodec, which keeps the same streaming model.
using Ionic.Zlib;

namespace zlib
{
    public sealed class zlibConst
    {
        public const int Z_NO_FLUSH = 0;
        public const int Z_FINISH = 4;
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    public class ZStream
    {
        private readonly ZlibCodec codec = new ZlibCodec();

        public byte[] next_in { get { return codec.InputBuffer; } set { codec.InputBuffer = value; } }
        public int next_in_index { get { return codec.NextIn; } set { codec.NextIn = value; } }
        public int avail_in { get { return codec.AvailableBytesIn; } set { codec.AvailableBytesIn = value; } }
        public long total_in { get { return codec.TotalBytesIn; } set { codec.TotalBytesIn = value; } }
        public byte[] next_out { get { return codec.OutputBuffer; } set { codec.OutputBuffer = value; } }
        public int next_out_index { get { return codec.NextOut; } set { codec.NextOut = value; } }
        public int avail_out { get { return codec.AvailableBytesOut; } set { codec.AvailableBytesOut = value; } }
        public long total_out { get { return codec.TotalBytesOut; } set { codec.TotalBytesOut = value; } }

        public int deflateInit(int level)
        {
            return codec.InitializeDeflate(level == zlibConst.Z_DEFAULT_COMPRESSION ? CompressionLevel.Default : (CompressionLevel)level);
        }

        public int deflate(int flush)
        {
            return codec.Deflate((FlushType)flush);
        }

        public int deflateEnd()
        {
            return codec.EndDeflate();
        }

        public int inflateInit()
        {
            return codec.InitializeInflate();
        }

        public int inflate(int flush)
        {
            return codec.Inflate((FlushType)flush);
        }

        public int inflateEnd()
        {
            return codec.EndInflate();
        }

        /// <summary>
        /// This stub's free() does nothing, so the codec keeps its buffer references, unlike
        /// zlib.net, whose free() sets the input and output buffer references to null.
        /// </summary>
        public void free()
        {
        }
    }
}
