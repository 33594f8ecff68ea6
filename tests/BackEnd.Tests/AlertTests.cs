/*
 * Each test calls the alert library directly against the order-management database and message
 * queues. It then checks the library's answers, the stored rows and the raw bytes of the messages
 * it sends. xUnit builds a fresh instance for every test, so the constructor runs each time: it
 * empties tbl_Alert and drains the engine queue, so counts and Site.Receive see only what the test
 * itself creates. Alert and FilterWatch build requests with fixed dealer and client fields, and
 * tests vary only numbers, tokens, symbols, values and conditions. Several listings expect rows
 * the tests never insert, so they depend on the database's seed data.
 */
using System;
using System.Data;
using System.Linq;
using System.Messaging;
using System.Text;
using DaldeRel;
using IxtaRix;
using Xunit;

namespace BackEnd.Tests
{
    // Price alerts of TRADER1 (D00002): kept in the OM database (db/odin.sql) and sent to the alert engine's queue, which only
    // needs to receive them
    public class AlertTests
    {
        private const string AlertQueue = @"localhost\private$\setalerts_trading";
        /// <summary>
        /// The logged-in user supplies UserInfo.OMConString and OCProfileDBConString, the
        /// connection strings the library calls below take.
        /// </summary>
        private readonly User user = OrderTests.LoggedIn();

        public AlertTests()
        {
            // Removes alerts left by earlier tests, so the inserts below answer "1" and "2" and
            // listings hold only this test's rows.
            Site.Sql("DELETE FROM tbl_Alert", "odin");
            try
            {
                // Receive with a timeout throws MessageQueueException when nothing arrives within
                // 200 ms, so the loop ends once the queue has stayed empty that long. Without the
                // drain, a leftover message would be read in place of the one the test sends.
                MessageQueue nesper = new MessageQueue(DaldeRel.ConfigManager.NESPER_ALERT_MSMQ_PATH);
                while (true)
                    nesper.Receive(TimeSpan.FromMilliseconds(200));
            }
            catch (MessageQueueException)
            {
            }
        }

        // a "last traded price above" alert as the alert screen fills it
        private static SetAlerts Alert(long lAlertNumber, int iToken, string strSymbol, double dblValue)
        {
            // SetTime holds a fixed value here, which the first test replaces with one computed by
            // the library.
            return new SetAlerts { AlphaChar = "AL", TimeStamp1 = "", MsgCode = 1001, MarketSegmentId = 1, DealerCode = "D00002", ClientID = "TRADER1",
                Remarks = "", pFiller2 = "", pFiller3 = "", pFiller4 = "", InstrumentName = "EQUITIES", Symbol = strSymbol, Series = "EQ", OptionType = "XX",
                Param1 = 1, Operator = 2, Param2 = 0, Val = dblValue, Token = iToken, AlertNumber = lAlertNumber, StrikePrice = -1, CALevel = 3, GTC = 1,
                SetTime = 1796890000, Records = 1 };
        }

        [Fact]
        public void AlertsAreStoredListedSentAndDeleted()
        {
            string strOM = user.UserInfo.OMConString;
            SetAlerts infy = Alert(1, 1594, "INFY", 1550), acc = Alert(2, 22, "ACC", 2200);
            // GetSetTimeForAlerts turns the formatted time into the numeric form that is stored,
            // and the listing below must give the same text back.
            infy.SetTime = Convert.ToInt64(infy.GetSetTimeForAlerts(strOM, "10/12/2026 09:15:00"));
            // The two inserts are expected to answer "1" and "2", the same as their alert numbers.
            Assert.Equal("1", infy.InsertAlertIntoDB(strOM));
            Assert.Equal("2", acc.InsertAlertIntoDB(strOM));
            // The listing keeps the order of insertion, the first alert before the second.
            Assert.Equal("INFY ACC", string.Join(" ", infy.GetAlertsData(strOM, "D00002").Rows.Cast<DataRow>().Select(dr => dr["pSymbol"])));
            Assert.Equal("10/12/2026 09:15:00", infy.GetAlertsData(strOM, "D00002").Rows[0]["SetTime"]);
            // Val is changed on the object and written back by UpdateAlertIntoDB. The per-scrip
            // query for segment 1, token 1594 must then hold exactly one row, whose fVal1 is the
            // new 1560.
            infy.Val = 1560;
            Assert.Equal("1", infy.UpdateAlertIntoDB(strOM));
            Assert.Equal(1560.0, infy.GetAlertsForSpecificScrip(strOM, "D00002", 1, 1594).Rows.Cast<DataRow>().Single()["fVal1"]);

            // the engine's message: 365 bytes, segment, dealer, value, token, alert number, symbol and CA level in their places
            Assert.Equal("Y", infy.WriteIntoAlertQueue(AlertQueue, "10.0.0.5"));
            // The body is a fixed 365-byte record. BitConverter reads in the machine's byte order,
            // which is little-endian on x86, so the numeric fields are laid out little-endian.
            byte[] message = Site.Receive(AlertQueue, "SetAlertMsg");
            Assert.Equal(365, message.Length);
            Assert.Equal(1, BitConverter.ToInt16(message, 46));
            // Text fields are ASCII at fixed offsets, with the six dealer-code characters starting
            // at byte 50.
            Assert.Equal("D00002", Encoding.ASCII.GetString(message, 50, 6));
            Assert.Equal(1560.0, BitConverter.ToDouble(message, 194));
            Assert.Equal(1594, BitConverter.ToInt32(message, 223));
            Assert.Equal(1, BitConverter.ToInt32(message, 227));
            // The symbol takes 13 bytes padded with NUL characters, which TrimEnd strips; a
            // four-letter symbol leaves nine NULs.
            Assert.Equal("INFY", Encoding.ASCII.GetString(message, 264, 13).TrimEnd('\0'));
            Assert.Equal(3, BitConverter.ToInt16(message, 291));

            // the alert screen's scrip, its previous day and the alert log
            Assert.StartsWith("1=1|7=1594|31=INFY|32=EQ|", infy.GetScripData(strOM, 1594, 1));
            // The scrip reply is a pipe-separated key=value string, and a segment-2 token resolves
            // too, with its symbol in field 31.
            Assert.Contains("|7=35001|31=NIFTY|", infy.GetScripData(strOM, 35001, 2));
            // The last argument picks the previous day's data: with 1, PrevClose is 149000; with
            // 0, the column reads "0".
            Assert.Equal(149000.0, Convert.ToDouble(infy.GetBhavCopyData(strOM, 1, 1594, 1).Rows[0]["PrevClose"]));
            Assert.Equal("0", infy.GetBhavCopyData(strOM, 1, 1594, 0).Rows[0]["PrevClose"].ToString());
            // The log lists both alert numbers in order. The SS variant takes the scrips as XML of
            // segment and token and returns only the row for token 1594.
            Assert.Equal("1 2", string.Join(" ", Reports.GetAlertsLog(strOM, "TRADER1", "GRP1", "D00002").Rows.Cast<DataRow>().Select(dr => dr["AlertNumber"])));
            Assert.Equal("1594", infy.GetAlertsLogSS(strOM, "D00002", "<ScripDetails><Sequence SegmentId=\"1\" Token=\"1594\" /></ScripDetails>").Rows.Cast<DataRow>()
                .Single()["nToken"].ToString());

            // Deleting by dealer, segment, token and alert number removes only alert 1, so the
            // other alert is still listed.
            Assert.Equal("1", infy.DeleteAlertFromDB(strOM, "D00002", 1, 1594, 1));
            Assert.Equal("ACC", string.Join(" ", infy.GetAlertsData(strOM, "D00002").Rows.Cast<DataRow>().Select(dr => dr["pSymbol"])));
        }

        [Fact]
        public void DuplicateAlertIsFoundAndSeveralAreDeletedAtOnce()
        {
            string strOM = user.UserInfo.OMConString;
            // Two alerts on token 1594, with values 1550 and 1600, and one on token 22.
            Alert(1, 1594, "INFY", 1550).InsertAlertIntoDB(strOM);
            Alert(2, 22, "ACC", 2200).InsertAlertIntoDB(strOM);
            Alert(3, 1594, "INFY", 1600).InsertAlertIntoDB(strOM);
            // The second call differs only in its value: 1550 matches a stored alert and gives 1,
            // while 1575 matches none and gives 0.
            Assert.Equal(1, CommonMethods.IsDuplicateRecord(strOM, "1", "2", "0", "1550", "1594", "1", "D00002"));
            Assert.Equal(0, CommonMethods.IsDuplicateRecord(strOM, "1", "2", "0", "1575", "1594", "1", "D00002"));

            // The answer "2" equals the number of Alert elements in the XML. Alerts 1 and 3 go,
            // and only the token-22 alert remains.
            Assert.Equal("2", new SetAlerts().DeleteAlertsFromDB(strOM, "D00002", "<Alerts><Alert AlertNumber=\"1\" /><Alert AlertNumber=\"3\" /></Alerts>"));
            Assert.Equal("ACC", string.Join(" ", new SetAlerts().GetAlertsData(strOM, "D00002").Rows.Cast<DataRow>().Select(dr => dr["pSymbol"])));
        }

        [Fact]
        public void NesperAlertReachesTheEngineQueueWithItsPredefinedCondition()
        {
            string strOM = user.UserInfo.OMConString;
            SetAlerts lists = new SetAlerts();
            // GetAlertSign's first table maps operator codes to signs; code 2, the operator this
            // test sends, maps to ">".
            Assert.Equal(">", lists.GetAlertSign(strOM).Tables[0].Rows.Cast<DataRow>().Single(dr => dr["nOperator"].ToString() == "2")["sSign"]);
            Assert.Equal("LTP", lists.GetAlertConditions(strOM).Rows[0]["sParamName"]);
            // The arguments 0, -1 and 2 are the request's Param1, Param2 and Operator values, and
            // the id they give, 102, reappears in the queue message.
            Assert.Equal("102", lists.GetPreDefinedIds(strOM, 0, -1, 2).Rows[0]["nPredefinedId"].ToString());

            // LTP (0) above (2) 1550 on NSE INFY
            Assert.Equal("Y", SetAlerts.PerformNesperAlertAction("D00002", strOM, "TRADER1", "GRP1",
                "1003=infy above|Param1=0|Param2=-1|Operator=2|Modes Allowed=1|GTC=1|Use Value=1550|399=100|1=1|7=1594|", "10.0.0.5", 1));
            // The body is 2427 bytes long. The checked fields are 1001 (the same MsgCode the Alert
            // builder uses) at byte 7, a 1 at byte 22, the client ID in 16 NUL-padded bytes at 26,
            // and predefined id 102 at byte 50.
            byte[] body = Site.Receive(DaldeRel.ConfigManager.NESPER_ALERT_MSMQ_PATH, "MSMQ");
            Assert.Equal(2427, body.Length);
            Assert.Equal(1001, BitConverter.ToInt16(body, 7));
            Assert.Equal(1, BitConverter.ToInt32(body, 22));
            Assert.Equal("TRADER1", Encoding.ASCII.GetString(body, 26, 16).TrimEnd('\0'));
            Assert.Equal(102, BitConverter.ToInt32(body, 50));

            // the engine's alerts of the user: all, still waiting, triggered, of one scrip; a duplicate is found
            Assert.Equal(2, lists.GetNesperAlertsData(strOM, "TRADER1").Rows.Count);
            // Remarks are stored upper-cased, so "infy above" in the request is listed as "INFY
            // ABOVE".
            Assert.Equal("INFY ABOVE", lists.GetNesperAlerts(strOM, "TRADER1").Rows.Cast<DataRow>().Single()["pRemarks"]);
            // The triggered alert, on segment 8 token 500209, appears in the log and in the
            // per-scrip query, not among the waiting ones.
            Assert.Equal("INFY BELOW", lists.GetNesperAlertLog(strOM, "TRADER1").Rows.Cast<DataRow>().Single()["pRemarks"]);
            Assert.Equal("INFY BELOW", lists.GetNesperAlertsForSpecificScrip(strOM, "TRADER1", 8, 500209).Rows.Cast<DataRow>().Single()["pRemarks"]);
            Assert.Equal(1, lists.GetNesperAlertsDataForSS(strOM, "TRADER1", "<ScripDetails><Sequence SegmentId=\"1\" Token=\"1594\" /></ScripDetails>").Rows.Count);
            // the triggered alerts' log, with their predefined condition and its text, of all scrips or of the selected ones
            DataRow drLog = Reports.GetNesperAlertsLog(strOM, "TRADER1", "GRP1", "D00002").Rows.Cast<DataRow>().Single();
            // Each log row carries the predefined id together with its condition text.
            Assert.Equal("103 LTP < 1400", drLog["PredefinedId"] + " " + drLog["Condition"]);
            // The triggered alert is on segment 8, so filtering the log to segment 1 token 1594
            // leaves nothing.
            Assert.Empty(Reports.GetNesperAlertsLogSS(strOM, "TRADER1", "GRP1", "D00002", "<ScripDetails><Sequence SegmentId=\"1\" Token=\"1594\" /></ScripDetails>").Rows);
            // The predefined id, value, token and segment just sent give 1, and changing only the
            // value to 1600 gives 0.
            Assert.Equal(1, CommonMethods.IsDuplicateNesperRecord(strOM, "102", "1550", "1594", "1", "D00002"));
            Assert.Equal(0, CommonMethods.IsDuplicateNesperRecord(strOM, "102", "1600", "1594", "1", "D00002"));
        }

        [Fact]
        public void EventScanIsSentSavedListedAndStopped()
        {
            // Conditions are comma-terminated entries. Tracing the first, "102#1$1550" is saved as
            // scanner id 102, isAlertSet 1 and price 1550.
            string strOM = user.UserInfo.OMConString, strConditions = "102#1$1550,113#2$900,";
            // Clears the saved scanner queries so the single-row and empty checks below hold.
            Site.Sql("DELETE FROM tbl_EventScannerQuery", "odin");
            // Sending uses the profile database. Its reply lists the scanned scrips as
            // pipe-terminated segment=token pairs, and the engine queue receives a 2452-byte body.
            GenericResponse sent = new SetAlerts().SetEventScannerConditions(user.UserInfo.OCProfileDBConString, "1", "D00002", "TRADER1", "GRP1", "10.0.0.5", 1,
                "scan", strConditions);
            Assert.True(sent.ResponseStatus);
            Assert.Equal("1=1594|8=500209|2=35001|", sent.ResponseString);
            byte[] body = Site.Receive(DaldeRel.ConfigManager.NESPER_ALERT_MSMQ_PATH, "MSMQ");
            Assert.Equal(2452, body.Length);
            Assert.Equal(1001, BitConverter.ToInt16(body, 7));

            ((SetAlerts)sent.ResponseObject).SaveEventScannerAlertQueries(strOM, "D00002", strConditions, sent.ResponseString, "scan", 1, 1);
            GenericResponse saved = new SetAlerts().GetEventScannerConditions("D00002", strOM);
            // Reading back gives this ResponseString and puts the conditions in the dataset table
            // named "Bulish".
            Assert.Equal("83=1|Modes Allowed=1", saved.ResponseString);
            DataRow drCondition = saved.ResponseDataset.Tables["Bulish"].Rows.Cast<DataRow>().Single();
            Assert.Equal("102 1 1550", string.Join(" ", drCondition["sScannerId"], drCondition["isAlertSet"], drCondition["nPrice"]));

            // Stopping puts a message with 3008 at byte 7 on the same queue and removes the saved
            // queries.
            Assert.True(new SetAlerts().StopEventScanner(strOM, "D00002", "TRADER1", "GRP1", "10.0.0.5").ResponseStatus);
            Assert.Equal(3008, BitConverter.ToInt16(Site.Receive(DaldeRel.ConfigManager.NESPER_ALERT_MSMQ_PATH, "MSMQ"), 7));
            Assert.Empty(SetAlerts.GetEventScannerAlertQueries(strOM, "D00002").Tables[0].Rows);
        }

        [Fact]
        public void FilterWatchConditionsAreSavedListedAndDeletedWithTheirProperties()
        {
            // Filter-watch conditions live in the web-admin database, reached through
            // GenericConfigManager's connection string.
            string strWA = DaldeRel.GenericConfigManager.WEBADMIN_CONN_STRING;
            FilterWatchAlert filterWatch = new FilterWatchAlert();
            // Clears every saved condition so the listings hold only the two saved below.
            Site.Sql("DELETE FROM tbl_UserCondition");
            // Parts are saved with "&eq;" between them and listed with "=", so "0&eq;2&eq;1550"
            // comes back as "0=2=1550".
            filterWatch.SaveCondition("TRADER1", "BREAKOUT", "0&eq;2&eq;1550", "1", strWA);
            filterWatch.SaveCondition("TRADER1", "VOLUME", "4&eq;0&eq;100000", "1", strWA);
            Assert.Equal("BREAKOUT 0=2=1550,VOLUME 4=0=100000", string.Join(",", filterWatch.GetAlertConditions("TRADER1", strWA).Tables[0].Rows.Cast<DataRow>()
                .Select(dr => dr["sConditionName"] + " " + dr["sConditionInfo"])));
            // DeleteConditions answers with the user's remaining conditions, here only VOLUME.
            Assert.Equal("VOLUME", filterWatch.DeleteConditions("TRADER1", "BREAKOUT", strWA).Tables[0].Rows.Cast<DataRow>().Single()["sConditionName"]);
            Assert.Empty(filterWatch.GetAlertConditions("WEBUSER", strWA).Tables[0].Rows);

            // Six properties in all; target properties for "0" are the four price fields in this
            // order; id 102 has two condition ids.
            Assert.Equal(6, filterWatch.GetAllProperties(strWA).Tables[0].Rows.Count);
            Assert.Equal("Open High Low Close", string.Join(" ", filterWatch.GetTargetPropertiesDetails(strWA, "0").Tables[0].Rows.Cast<DataRow>().Select(dr => dr["sPropertyName"])));
            Assert.Equal(2, filterWatch.GetConditionIds(strWA, 102).Rows.Count);
        }

        // a filter-watch request for the scrips of segments 1, 2 and 8 (one each) with the given conditions
        private static FilterWatchAlert FilterWatch(params FilterWatchAlertDetails[] conditions)
        {
            // Tokens maps a segment ID to one token, and the reply holds a record only for the
            // scrips that pass every condition.
            return new FilterWatchAlert { AlphaChar = "", TimeStamp1 = "", GroupId = "GRP1", ClientID = "TRADER1", EvtScannerRemarks = "watch", AlertSubscriptionType = 1,
                arrAlertDetails = conditions, Tokens = new System.Collections.Generic.Dictionary<string, string> { { "1", "1594" }, { "2", "35001" }, { "8", "500209" } } };
        }

        private static FilterWatchAlertDetails Condition(int iProperty1, int iOperator, int iProperty2, string strValue)
        {
            // QueryInputs pairs the compared value with a fixed "0".
            return new FilterWatchAlertDetails { ConditionProperty1 = iProperty1, Operator = iOperator, ConditionProperty2 = iProperty2, QueryInputs = new[] { strValue, "0" } };
        }

        [Fact]
        public void FilterWatchAnswersTheScripsThatMeetEveryCondition()
        {
            Site.UseProcessConfiguration();
            // LTP above 1500 (INFY on BSE, NIFTY) and above the previous close (all three)
            string strReply = FilterWatch(Condition(0, 2, -1, "1500"), Condition(0, 2, 9, "0")).WriteFilterWatchAlert("10.0.0.5");
            // The reply is '$'-separated records with a trailing '$'. Each record is cut before
            // its first "9=", so fields from there on are not compared. The segment-1 scrip fails
            // and is absent.
            Assert.Equal(new[] { "1=2|7=35001|2=24000|3=24200|5=23950|6=24000|8=24100|", "1=8|7=500209|2=1495|3=1510|5=1485|6=1490|8=1500.1|" },
                strReply.TrimEnd('$').Split('$').Select(s => s.Substring(0, s.IndexOf("9="))));
        }
    }
}
