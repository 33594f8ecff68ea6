// Stand-in for five outside services of the trading library that can't be had here, on the URL given as argument
// (CACHE_SERVICE_URL, LLFC_API_URL, OMEX_API_URL, and the users' OCSessionRedisURL and REST order-interface path point at it):
// - the OC session store: createsession keeps a user's session token, checkOCSession answers whether it is kept
//   (the gateway stand-in drops it at logout);
// - the OC REST API: Authenticate (CHECKNUPDATE) answers whether the session is live at the order interface, and
//   SendRequestToLanteTorGateway hands the request on to the gateway queue and answers with the gateway's login state;
// - the LLFC market feed: GetBroadcastData answers the feed rows of the scrips asked for;
// - OMEx: PublisherList answers the publishers of cache.tbl_OMExPublisher;
// - the cache service: getStockView and getNetPosition answer the user's holdings and positions from the rows that the
//   OM database holds (odin);
//   a posted { type, userId, data } is kept in cache.tbl_CacheEntry, as the cache keeps it (a column template or
//   preference under its profile, and given back by GET route/profile or route/user/profile); what is
//   asked for and not kept is answered e-404, and the library then reads its database.
using System;
using System.IO;
using System.Linq;
using System.Messaging;
using System.Net;
using System.Text;
using System.Threading;
using IxtaRix;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    internal static class Program
    {
        private const string Db = "Server=127.0.0.1;User ID=backend;Password=backend;Database=";
        private static string gatewayQueue;

        private static void Main(string[] args)
        {
            gatewayQueue = args[1];
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(args[0]);
            listener.Start();
            Console.Error.WriteLine("services stand-in on " + args[0]);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            try
            {
                string route = context.Request.Url.AbsolutePath.Trim('/');
                JObject body = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd() is string s && s.Length > 0 ? s : "{}");
                object reply;
                if (route == "createsession")
                {
                    Execute("ocprofile", "REPLACE INTO tbl_OCSessionStore (sUserId, sToken) VALUES (@p0, @p1)", (string)body["sUserId"], (string)body["sToken"]);
                    reply = new { status = true };
                }
                else if (route == "checkOCSession")
                    reply = new { status = Count("ocprofile", "SELECT COUNT(*) FROM tbl_OCSessionStore WHERE sToken = @p0", (string)body["sToken"]) > 0 };
                else if (route == "Authenticate")
                    reply = new { message = LiveSession((string)body["session_id"]) ? "TRUE" : "FALSE" };
                else if (route == "SendRequestToLanteTorGateway")
                    reply = Convert.ToBase64String(Encoding.UTF8.GetBytes(HandOn(Encoding.UTF8.GetString(Convert.FromBase64String((string)body["msg"])))));
                else if (route == "GetBroadcastData")
                    reply = Broadcast((string)body["request"]);
                else if (route == "PublisherList")
                    reply = new { status = true, data = Rows("cache", "SELECT sPublisherCode, sPublisherName FROM tbl_OMExPublisher ORDER BY sPublisherCode")
                        .Select(r => new { sPublisherCode = r[0], sPublisherName = r[1] }) };
                else if (route == "getStockView")
                    reply = new { isSuccess = true, code = "s-200", message = "", data = Objects("odin", "CALL stp_GenerateClientDPReceivableView(@p0, @p1, @p2, @p3, @p4, @p5)",
                        (string)body["userId"], (string)body["groupId"], (int?)body["exchId"] ?? 0, (string)body["symbol"] ?? "", (string)body["isin"] ?? "", (int)body["combine"]) };
                else if (route == "getNetPosition")
                    reply = new { isSuccess = true, code = "s-200", message = "", data = Objects("odin", "SELECT p.nMarketSegmentId AS MarketSegmentId, p.nToken AS Token, " +
                        "p.sInstrumentName AS InstrumentName, p.sSymbol AS Symbol, p.sSeries AS Series, p.nExpiryDate AS ExpiryDate, p.nStrikePrice AS StrikePrice, " +
                        "p.sOptionType AS OptionType, p.nBuyQuantity AS BuyQuantity, p.nBuyValue AS BuyValue, p.nAvgBuyPrice AS TradedBuyAvgPrice, " +
                        "p.nSellQuantity AS SellQuantity, p.nSellValue AS SellValue, p.nAvgSellPrice AS TradedSellAvgPrice, p.nNetQuantity AS TradedNetQuantity, " +
                        "p.nNetValue AS TradedNetValue, p.nAvgNetPrice AS TradedNetAvgPrice, p.sProductType AS ProductType, " +
                        "p.nRegularLot AS RegularLot, p.nPriceNum AS PriceNumerator, p.nPriceDen AS PriceDenominator, p.nGeneralNum AS GeneralNumerator, " +
                        "p.nGeneralDen AS GeneralDenominator, p.nDecimalLocator AS DecimalLocator, " +
                        "p.nPriceTick AS PriceTick, 0 AS ReferanceRate, 0 AS AllowedNetQty, p.nMarketSegmentId AS PreferredSegmentId, p.nToken AS PreferredMTMToken " +
                        "FROM vw_NetPosition p WHERE p.sUserId = @p0 AND (@p1 = '' OR p.sProductType = @p1) AND (@p2 IN ('', '0') OR p.nMarketSegmentId = @p2) " +
                        "ORDER BY p.nMarketSegmentId, p.nToken", (string)body["userId"], (string)body["prod_type"] ?? "", (string)body["mktseg_id"] ?? "") };
                else if (context.Request.HttpMethod == "GET")
                {
                    // route/profile or route/user/profile
                    string[] parts = route.Split('/');
                    string[] kept = parts.Length < 2 ? null : Row("cache", "SELECT sData FROM tbl_CacheEntry WHERE sRoute = @p0 AND sUserId = @p1 AND sType = ''",
                        parts[0] + "/" + parts[parts.Length - 1], parts.Length > 2 ? parts[1] : "");
                    reply = kept != null && kept[0] != "" ? (object)new { isSuccess = true, code = "s-200", message = "", data = JToken.Parse(kept[0]) }
                        : new { isSuccess = false, code = "e-404", message = "not kept", data = (object)null };
                }
                else
                {
                    // a column template or preference is kept under its profile, as the cache gives it back
                    JToken data = body["data"] ?? new JObject();
                    JToken profile = body["nColumnProfileId"] ?? (data is JObject ? data["nColumnProfileId"] : null);
                    if (data is JObject && data["data"] != null)
                        data = data["data"];
                    Execute("cache", "REPLACE INTO tbl_CacheEntry (sRoute, sUserId, sType, sData) VALUES (@p0, @p1, @p2, @p3)", profile == null ? route : route + "/" + profile,
                        (string)body["userId"] ?? "", (string)body["type"] ?? "", data.ToString(Formatting.None));
                    reply = new { isSuccess = true, code = "s-200", message = "", data = body["data"] };
                }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                context.Response.StatusCode = 500;
            }
            context.Response.Close();
        }

        private static bool LiveSession(string token)
        {
            return Count("ocprofile", "SELECT COUNT(*) FROM tbl_OCLoginStatus WHERE sSessionId = @p0 AND sSessionId <> '' AND nLogonStatus = 1 AND nLogonStatusCode = '0'", token) > 0;
        }

        // the request goes to the gateway queue; once the gateway has read it, the answer carries the login state of the user it names
        private static string HandOn(string request)
        {
            MessageQueue queue = new MessageQueue(gatewayQueue) { Formatter = new BinaryMessageFormatter() };
            queue.Send(new Message(Encoding.UTF8.GetBytes(request), new BinaryMessageFormatter()));
            for (int i = 0; i < 50 && Count("octrans", "SELECT COUNT(*) FROM tbl_GatewayMessage WHERE sMessage = @p0", request) == 0; i++)
                Thread.Sleep(100);
            string code = CommonMethods.FindValue(request, Constants.TAG_MSG_TYPE.ToString());
            string[] login = Row("ocprofile", "SELECT l.sSessionId, l.nLogonStatusCode, l.sGroupId, l.sLogonMessage, l.sUserCode, l.nExpiryDays, l.nLoginAllowed, " +
                "l.nStatus FROM tbl_OCLoginStatus l " +
                "JOIN tbl_OCUser o ON o.sUserCode = l.sUserCode WHERE o.sUserId = @p0", CommonMethods.FindValue(request, "67"));
            return string.Join("|", new[] { Constants.TAG_VERSION + "=" + Constants.C_CONFIRMATION_PROTOCOL_VERSION, Constants.TAG_MSG_TYPE + "=" + code,
                Constants.TAG_MESSAGE_SEQ_NO + "=", Constants.TAG_MSG_CREATION_TIME + "=" + DateTime.Now.ToString("ddMMyyyy HHmmss"),
                Constants.TAG_SESSIONID + "=" + login[0], Constants.TAG_LOGON_STATUS_CODE + "=" + (login[1] == "" ? "0" : login[1]), Constants.TAG_GROUPID + "=" + login[2],
                Constants.TAG_PASS_EXPIRY_DAYS + "=" + login[5], Constants.TAG_LOGON_MSG + "=" + login[3], Constants.TAG_LASTLOGONTIME + "=0",
                Constants.TAG_LOGINALLOWED + "=" + login[6], Constants.TAG_STATUS + "=" + login[7], Constants.TAG_TERMINALID + "=", Constants.TAG_LOGIN_TYPE + "=0" }) + "|";
        }

        // the touchline of each "1=<mapped segment>$6=<token>" of the request, one "#" a scrip, in the market watch's tags
        private static string Broadcast(string request)
        {
            StringBuilder sbReply = new StringBuilder();
            foreach (string strScrip in request.Split('|').Where(p => p.Contains("$")))
            {
                string[] arrScrip = strScrip.Split('$');
                string[] row = Row("feed", "SELECT nBestFiveBuyPrice1, nBestFiveSellPrice1, nLastTradedPrice, nClose, pDPR, nDecimalLocator FROM tbl_TouchLine " +
                    "WHERE nMarketSegmentId = @p0 AND nToken = @p1", arrScrip[0].Split('=')[1], arrScrip[1].Split('=')[1]);
                if (row[0] == "")
                    continue;
                sbReply.Append((int)LORVETRO.Configuration.eScripInfo.MarketSegmentId + "=" + arrScrip[0].Split('=')[1] + "|" + (int)LORVETRO.Configuration.eScripInfo.Token + "=" +
                    arrScrip[1].Split('=')[1] + "|" + (int)LORVETRO.Configuration.eScripInfo.BestBuyPrice1 + "=" + row[0] + "|" + (int)LORVETRO.Configuration.eScripInfo.BestSellPrice1 +
                    "=" + row[1] + "|" + (int)LORVETRO.Configuration.eScripInfo.LastTradedPrice + "=" + row[2] + "|" + (int)LORVETRO.Configuration.eScripInfo.Close + "=" + row[3] +
                    "|" + (int)LORVETRO.Configuration.eScripInfo.DPR + "=" + row[4] + "|" + (int)LORVETRO.Configuration.eScripInfo.DecimalLocator + "=" + row[5] + "#");
            }
            return sbReply.ToString();
        }

        private static System.Collections.Generic.List<string[]> Rows(string database, string sql)
        {
            System.Collections.Generic.List<string[]> rows = new System.Collections.Generic.List<string[]>();
            using (MySqlConnection connection = new MySqlConnection(Db + database))
            using (MySqlDataReader reader = Command(connection, sql, new object[0]).ExecuteReader())
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i))).ToArray());
            return rows;
        }

        private static MySqlCommand Command(MySqlConnection connection, string sql, object[] values)
        {
            connection.Open();
            MySqlCommand command = new MySqlCommand(sql, connection);
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        private static void Execute(string database, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Db + database))
                Command(connection, sql, values).ExecuteNonQuery();
        }

        private static long Count(string database, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Db + database))
                return Convert.ToInt64(Command(connection, sql, values).ExecuteScalar());
        }

        // the rows as objects named by their columns
        private static JArray Objects(string database, string sql, params object[] values)
        {
            JArray rows = new JArray();
            using (MySqlConnection connection = new MySqlConnection(Db + database))
            using (MySqlDataReader reader = Command(connection, sql, values).ExecuteReader())
                while (reader.Read())
                    rows.Add(new JObject(Enumerable.Range(0, reader.FieldCount).Select(i => new JProperty(reader.GetName(i), reader.GetValue(i)))));
            return rows;
        }

        private static string[] Row(string database, string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection(Db + database))
            using (MySqlDataReader reader = Command(connection, sql, values).ExecuteReader())
                return reader.Read() ? Enumerable.Range(0, reader.FieldCount).Select(i => Convert.ToString(reader.GetValue(i))).ToArray() : Enumerable.Repeat("", reader.FieldCount).ToArray();
        }
    }
}
