// Stand-in for the OC/exchange gateway behind the trading library's queues, a server that can't be had here.
// It reads the gateway queues given as arguments (RabbitMQ through Mono's System.Messaging; a compressed body is
// inflated as the library compresses it), keeps every request it reads in octrans.tbl_GatewayMessage, and records
// what the library reads back: orders in octrans.tbl_Order (a new order is pending with the next gateway order
// number, a modify changes it, a cancel cancels it) and the login state of the order interface in
// ocprofile.tbl_OCLoginStatus (a login with the user's password is answered with a new session id, another is refused, a logout
// ends it and drops it from the OC session store). An RMSQS request (label RMSQSRequestMsg, the binary layout of the
// library) is answered as the RMS server answers it: its transaction id is marked done in odin.tbl_RMSTransaction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.Text;
using System.Threading;
using MySqlConnector;

namespace Gateway
{
    internal static class Program
    {
        private const string Db = "Server=127.0.0.1;User ID=backend;Password=backend;Database=";

        private static int Main(string[] args)
        {
            MessageQueue[] queues = args.Select(p => new MessageQueue(p) { Formatter = new BinaryMessageFormatter() }).ToArray();
            Console.Error.WriteLine("gateway stand-in reading " + string.Join(", ", args));
            while (true)
            {
                foreach (MessageQueue queue in queues)
                {
                    try
                    {
                        Message message = queue.Receive(TimeSpan.FromMilliseconds(200));
                        if (message.Label == "RMSQSRequestMsg")
                        {
                            RmsRequest(message);
                            continue;
                        }
                        byte[] body = (byte[])message.Body;
                        string text = Encoding.UTF8.GetString(body);
                        if (text.IndexOf('=') < 0)
                            text = Encoding.UTF8.GetString(IxtaRix.CompressionObject.GetClientData(body, null, 1));
                        Handle(queue.Path, message.Label, text);
                    }
                    catch (MessageQueueException)
                    {
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                    }
                }
            }
        }

        // the dealer code at 26 and the transaction id at 74 (99-byte request of a 10.x manager), or 2 bytes before (97 bytes)
        private static void RmsRequest(Message message)
        {
            byte[] body = new byte[message.BodyStream.Length];
            message.BodyStream.Position = 0;
            message.BodyStream.Read(body, 0, body.Length);
            int shift = body.Length == 99 ? 0 : 2;
            Execute("odin", "INSERT INTO tbl_RMSTransaction (sTransactionId, sDealerCode, nTypeId) VALUES (@p0, @p1, 1)",
                Encoding.ASCII.GetString(body, 74 - shift, body.Length - 74 + shift).TrimEnd('\0'), Encoding.ASCII.GetString(body, 26 - shift, 6).TrimEnd('\0'));
        }

        // tag=value fields of a request; the first value of a tag counts
        private static Dictionary<string, string> Fields(string text)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (string pair in text.Split('|'))
            {
                int i = pair.IndexOf('=');
                if (i > 0 && !fields.ContainsKey(pair.Substring(0, i)))
                    fields[pair.Substring(0, i)] = pair.Substring(i + 1);
            }
            return fields;
        }

        private static string Get(Dictionary<string, string> fields, string tag)
        {
            string value;
            return fields.TryGetValue(tag, out value) ? value : string.Empty;
        }

        private static void Handle(string queue, string label, string text)
        {
            Dictionary<string, string> f = Fields(text);
            string code = Get(f, "64");
            if (Get(f, "987") == "CANCELORDER")
                Execute("octrans", "UPDATE tbl_Order SET sStatus = 'CANCELLED' WHERE nGatewayOrderNo = @p0", Get(f, "GWORDERNO"));
            else if (code == "2070")
                Execute("octrans", "UPDATE tbl_Order SET sStatus = 'CANCELLED' WHERE nGatewayOrderNo = @p0", Get(f, "28"));
            else if (code == "121" && Get(f, "22") == "1")
                Execute("octrans", "INSERT INTO tbl_Order (sUserCode, sUserId, nClientOrderNo, nMarketSegmentId, nToken, sSymbol, sSeries, sInstrumentName, " +
                    "sExpiryDate, sStrikePrice, sOptionType, nBuySell, nQuantity, nDisclosedQty, nPrice, nTriggerPrice, nValidity, nOrderType, sProductType, sStatus, " +
                    "nMappedSegmentId, nDays, nMarketLot, nPriceTick, sParticipantId, nOrderTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, " +
                    "@p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, 'PENDING', @p19, @p20, @p21, @p22, @p23, @p24)",
                    UserCode(Get(f, "4"), Get(f, "59")), Get(f, "59"), Number(Get(f, "10")), Number(Get(f, "1")), Number(Get(f, "7")), Get(f, "31"), Get(f, "32"),
                    Get(f, "43"), Get(f, "33"), Get(f, "34"), Get(f, "35"), Number(Get(f, "11")), Number(Get(f, "12")), Number(Get(f, "13")), Amount(Get(f, "14")),
                    Amount(Get(f, "15")), Number(Get(f, "16")), Number(Get(f, "72")), Get(f, "368"), IxtaRix.CommonMethods.ConvertToMappedSegmentId(Get(f, "1")),
                    Number(Get(f, "21")), Number(Get(f, "47")), Number(Get(f, "48")), Get(f, "60") + Get(f, "404"), Number(Get(f, "254")));
            else if (code == "121" && Get(f, "22") == "2")
                Execute("octrans", "UPDATE tbl_Order SET nQuantity = @p1, nDisclosedQty = @p2, nPrice = @p3, nTriggerPrice = @p4, nValidity = @p5, nOrderType = @p6, " +
                    "sStatus = 'PENDING' WHERE nGatewayOrderNo = @p0", Get(f, "28"), Number(Get(f, "12")), Number(Get(f, "13")), Amount(Get(f, "14")),
                    Amount(Get(f, "15")), Number(Get(f, "16")), Number(Get(f, "72")));
            else if (code == "121" && Get(f, "22") == "3")
                Execute("octrans", "UPDATE tbl_Order SET sStatus = 'CANCELLED' WHERE nGatewayOrderNo = @p0", Get(f, "28"));
            else if (code == "269" || code == "271")
            {
                // the password (68) must be the user's; a change of password (271, with the session's token 4) stores the new one (69)
                bool bKnown = Convert.ToInt32(Scalar("ocprofile", "SELECT COUNT(*) FROM tbl_OCUser WHERE sUserId = @p0 AND sGroupId = @p1 AND sHexPassword = @p2",
                    Get(f, "67"), Get(f, "396"), Hex(Get(f, "68")))) > 0;
                if (bKnown && code == "271")
                    Execute("ocprofile", "UPDATE tbl_OCUser SET sHexPassword = @p2 WHERE sUserId = @p0 AND sGroupId = @p1", Get(f, "67"), Get(f, "396"), Hex(Get(f, "69")));
                Execute("ocprofile", "REPLACE INTO tbl_OCLoginStatus (sUserCode, nLogonStatus, sSessionId, nLogonStatusCode, sGroupId, sLogonMessage, nLoginAllowed, nStatus) " +
                    "SELECT o.sUserCode, 1, @p2, @p3, @p1, @p4, @p5, @p5 FROM tbl_OCUser o WHERE o.sUserId = @p0 AND o.sGroupId = @p1", Get(f, "67"), Get(f, "396"),
                    bKnown ? (code == "271" ? Get(f, "4") : Guid.NewGuid().ToString("N")) : "", bKnown ? "0" : "2", bKnown ? "Logged in" : "Invalid user id or password",
                    bKnown ? 1 : 0);
            }
            else if (code == "108")
            {
                Execute("ocprofile", "UPDATE tbl_OCLoginStatus SET nLogonStatus = 0 WHERE sSessionId = @p0", Get(f, "4"));
                Execute("ocprofile", "DELETE FROM tbl_OCSessionStore WHERE sToken = @p0", Get(f, "4"));
            }
            else if (code == "257")
                Execute("ocprofile", "UPDATE tbl_OCLoginStatus l JOIN tbl_OCUser o ON o.sUserCode = l.sUserCode SET l.nLogonStatus = 0 " +
                    "WHERE o.sUserId = @p0 AND o.sGroupId = @p1", Get(f, "67"), Get(f, "396"));
            // kept last, once what it changed is recorded
            Execute("octrans", "INSERT INTO tbl_GatewayMessage (sQueue, sLabel, sMessage) VALUES (@p0, @p1, @p2)", queue, label, text);
        }

        // the user code of the session that sent the order, else the dealer code of the user id it names
        private static string UserCode(string session, string userId)
        {
            using (MySqlConnection connection = new MySqlConnection(Db + "ocprofile"))
            {
                connection.Open();
                MySqlCommand command = new MySqlCommand("SELECT sUserCode FROM tbl_OCLoginStatus WHERE sSessionId = @p0 AND sSessionId <> '' " +
                    "UNION ALL SELECT sDealerCode FROM odin.tbl_DealerCode WHERE sUserId = @p1 LIMIT 1", connection);
                command.Parameters.AddWithValue("@p0", session);
                command.Parameters.AddWithValue("@p1", userId);
                return Convert.ToString(command.ExecuteScalar() ?? userId);
            }
        }

        // a password as the library sends it at login: "0x" and the hexadecimal codes of its characters
        private static string Hex(string value)
        {
            return value.StartsWith("0x") ? value.ToUpper().Replace("0X", "0x") : "0x" + string.Concat(value.Select(c => ((int)c).ToString("X")));
        }

        private static object Scalar(string database, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Db + database))
                return Command(connection, sql, values).ExecuteScalar();
        }

        private static long Number(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number : 0;
        }

        private static decimal Amount(string value)
        {
            decimal amount;
            return decimal.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out amount) ? amount : 0;
        }

        private static void Execute(string database, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Db + database))
                Command(connection, sql, values).ExecuteNonQuery();
        }

        // the statement on the opened connection, with its values as @p0, @p1 ...
        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }
    }
}
