// Stand-in for the FeedCache service of the filter-watch engine, a server that can't be had here. It hosts the library's
// IFeedCache contract (basicHttpBinding, WCF on Mono) at the URL given as argument and answers a filter-watch request
// (1162 bytes: header, client and group, up to 20 conditions, up to 50 scrips, remarks) with the scrips whose feed row
// (feed.tbl_TouchLine, prices in rupees) meets every condition, in the 7261-byte layout of the reply: the request's
// first 46 bytes, 50 slots of 144 bytes, the remarks.
// A condition compares a property (0 LTP, 1 open, 2 high, 3 low, 4 volume, 9 close) with another property, or, when
// the second property is -1, with its first input; operators 0 >=, 1 <=, 2 >, 3 <, 4 =.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using MySqlConnector;

namespace FeedCache
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, AddressFilterMode = AddressFilterMode.Any)]
    internal class FeedCacheService : IFeedCache
    {
        private const string Db = "Server=127.0.0.1;User ID=backend;Password=backend;Database=feed";

        public string GetData(int value)
        {
            return value.ToString();
        }

        public byte[] GetFilterWatchResponse(byte[] request)
        {
            byte[] reply = new byte[46 + 50 * 144 + 15];
            Buffer.BlockCopy(request, 0, reply, 0, 46);
            Buffer.BlockCopy(request, 1147, reply, 46 + 50 * 144, 15);
            int conditions = BitConverter.ToInt16(request, 63), scrips = BitConverter.ToInt16(request, 745), slot = 0;
            for (int i = 0; i < scrips && slot < 50; i++)
            {
                int token = BitConverter.ToInt32(request, 747 + i * 8), segment = BitConverter.ToInt32(request, 751 + i * 8);
                Dictionary<int, double> row = FeedRow(segment, token);
                if (row == null)
                    continue;
                bool meets = true;
                for (int c = 0; c < conditions && meets; c++)
                {
                    int at = 65 + c * 34;
                    double left = row[BitConverter.ToInt16(request, at)];
                    short property2 = BitConverter.ToInt16(request, at + 4);
                    double right = property2 < 0 ? BitConverter.ToDouble(request, at + 6) : row[property2];
                    meets = Compare(left, BitConverter.ToInt16(request, at + 2), right);
                }
                if (meets)
                    Write(reply, 46 + 144 * slot++, token, segment, row);
            }
            return reply;
        }

        private static bool Compare(double left, int op, double right)
        {
            switch (op)
            {
                case 0: return left >= right;
                case 1: return left <= right;
                case 2: return left > right;
                case 3: return left < right;
                default: return left == right;
            }
        }

        // the feed row by property id (prices in rupees), and the price divisor under 100
        private static Dictionary<int, double> FeedRow(int segment, int token)
        {
            using (MySqlConnection connection = new MySqlConnection(Db))
            {
                connection.Open();
                MySqlCommand command = new MySqlCommand("SELECT nLastTradedPrice, nOpen, nHigh, nLow, nTotalQuantityTraded, nClose, nDecimalLocator FROM tbl_TouchLine " +
                    "WHERE nMarketSegmentId = @s AND nToken = @t", connection);
                command.Parameters.AddWithValue("@s", segment);
                command.Parameters.AddWithValue("@t", token);
                using (MySqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    double divisor = Convert.ToDouble(reader.GetValue(6));
                    return new Dictionary<int, double> { { 0, Convert.ToDouble(reader.GetValue(0)) / divisor }, { 1, Convert.ToDouble(reader.GetValue(1)) / divisor },
                        { 2, Convert.ToDouble(reader.GetValue(2)) / divisor }, { 3, Convert.ToDouble(reader.GetValue(3)) / divisor }, { 4, Convert.ToDouble(reader.GetValue(4)) },
                        { 9, Convert.ToDouble(reader.GetValue(5)) / divisor }, { 100, divisor } };
                }
            }
        }

        // token, segment, open, high, low, last close, LTP ... previous close (@72), ... price divisor (@108)
        private static void Write(byte[] reply, int at, int token, int segment, Dictionary<int, double> row)
        {
            int divisor = (int)row[100];
            Action<int, int> put = (offset, value) => Buffer.BlockCopy(BitConverter.GetBytes(value), 0, reply, at + offset, 4);
            put(0, token);
            put(4, segment);
            put(8, (int)Math.Round(row[1] * divisor));
            put(12, (int)Math.Round(row[2] * divisor));
            put(16, (int)Math.Round(row[3] * divisor));
            put(20, (int)Math.Round(row[9] * divisor));
            put(24, (int)Math.Round(row[0] * divisor));
            put(72, (int)Math.Round(row[9] * divisor));
            put(108, divisor);
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(new FeedCacheService(), new Uri(args[0]));
            host.AddServiceEndpoint(typeof(IFeedCache), new BasicHttpBinding(), "");
            host.Open();
            Console.Error.WriteLine("feed cache stand-in on " + args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
