using System.Text;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    public class TradingLibraryTests
    {
        [Fact]
        public void GatewayPayloadIsCompressedAndRestored()
        {
            byte[] payload = Encoding.ASCII.GetBytes(new string('7', 400) + "|63=1|7=22|");
            byte[] sent = CompressionObject.GetDataToSend(payload);
            Assert.True(sent.Length < payload.Length);
            Assert.Equal(payload, CompressionObject.GetClientData(sent, null, 1));
        }

        [Fact]
        public void MappedSegmentIdsConvertBothWays()
        {
            Assert.Equal("2048", CommonMethods.ConvertToMappedSegmentId("13"));
            Assert.Equal(13, CommonMethods.ConvertFromMappedSegmentIdToNormal(2048));
            Assert.Equal("13", CommonMethods.GetMarketSegmentID("NSE", "FUTCUR"));
            Assert.Equal("2", CommonMethods.GetMarketSegmentID("NSE", "OPTIDX"));
        }
    }
}
