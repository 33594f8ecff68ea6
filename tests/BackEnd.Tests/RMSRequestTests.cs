/*
 * Calls RMSQSRequest.aspx over HTTP, then reads the dealer's private queue to check the
 * fixed-width binary message the page writes. Each test first drains the queue with Receive, so
 * the queue is empty before the call. Receive turns a MessageQueueException into null, which both
 * ends the drain loop and shows that no further message was sent. Text reads one ASCII field and
 * drops its zero padding, so the fields compare as plain strings.
 */
using System;
using System.Messaging;
using System.Net;
using System.Text;
using Xunit;

namespace BackEnd.Tests
{
    // RMSQSRequest.aspx on the started charts site; DEALER1's queue and OM database come from ODINCONFIG
    public class RMSRequestTests
    {
        private const string DealerQueue = @"localhost\private$\rmsqsrequest_om1";

        private static string Request(string query)
        {
            using (WebClient client = new WebClient())
                return client.DownloadString("http://127.0.0.1:8081/RMSQSRequest.aspx?" + query);
        }

        private static byte[] Receive(string path)
        {
            try
            {
                return Site.Receive(path, "RMSQSRequestMsg", 1);
            }
            catch (MessageQueueException)
            {
                return null;
            }
        }

        private static string Text(byte[] message, int offset, int length)
        {
            return Encoding.ASCII.GetString(message, offset, length).TrimEnd('\0');
        }

        [Fact]
        public void RequestPutsOneMessageOnTheDealersQueue()
        {
            while (Receive(DealerQueue) != null)
            {
            }
            Assert.Equal("Request sent successfully", Request("UserId=DEALER1&GroupId=GRP1&OptType=2&SingleInterfaceFlag=ON"));
            byte[] message = Receive(DealerQueue);
            // Exactly one message was written for the request.
            Assert.Null(Receive(DealerQueue));

            // manager 10.0.0.5: 99 bytes, the fields 2 bytes on from the 9.1.0.5 layout
            Assert.Equal(99, message.Length);
            Assert.Equal(30180, BitConverter.ToInt16(message, 7));
            // Field slots: dealer code at 26 (6 bytes), user id at 32 (16), group code at 48 (6)
            // and group id at 54 (16).
            Assert.Equal(new[] { "D00001", "DEALER1", "G00001", "GRP1" },
                new[] { Text(message, 26, 6), Text(message, 32, 16), Text(message, 48, 6), Text(message, 54, 16) });
            // The Int32 at offset 70 carries the OptType 2 from the query.
            Assert.Equal(2, BitConverter.ToInt32(message, 70));
            // The 25-byte request id at 74 starts with the user id, the OptType and today's date
            // as ddMMyy.
            Assert.StartsWith("DEALER1-2-" + DateTime.Now.ToString("ddMMyy"), Text(message, 74, 25));

            // a user id longer than its slot is cut to it, as is the request id made from it, and the message still goes
            Site.Sql("INSERT INTO tbl_DietOdinConfiguration SELECT 'DEALERWITHLONGID1', sGroupId, sOCFVRequestPath, sOCOdinDSNString FROM tbl_DietOdinConfiguration WHERE sUserId = 'DEALER1'", "odinconfig");
            // Copies DEALER1's codes to the long id, so only the id's length differs from the
            // first request.
            Site.Sql("INSERT INTO tbl_DealerCode SELECT 'DEALERWITHLONGID1', sGroupId, sDealerCode, sGroupCode, NULL FROM tbl_DealerCode WHERE sUserId = 'DEALER1'", "odin");
            try
            {
                Assert.Equal("Request sent successfully", Request("UserId=DEALERWITHLONGID1&GroupId=GRP1&OptType=2&SingleInterfaceFlag=ON"));
                message = Receive(DealerQueue);
                // DEALERWITHLONGID1 has 17 characters, so the 16-byte slot keeps DEALERWITHLONGID;
                // its request id has 17 + 3 + 6 = 26 characters, and Substring(0, 25) drops the
                // last date digit.
                Assert.Equal(new[] { "D00001", "DEALERWITHLONGID", "G00001", "GRP1", ("DEALERWITHLONGID1-2-" + DateTime.Now.ToString("ddMMyy")).Substring(0, 25) },
                    new[] { Text(message, 26, 6), Text(message, 32, 16), Text(message, 48, 6), Text(message, 54, 16), Text(message, 74, 25) });
            }
            finally
            {
                // Removes both copied rows even when an assert fails, so the next run can insert
                // them again.
                Site.Sql("DELETE FROM tbl_DietOdinConfiguration WHERE sUserId = 'DEALERWITHLONGID1'", "odinconfig");
                Site.Sql("DELETE FROM tbl_DealerCode WHERE sUserId = 'DEALERWITHLONGID1'", "odin");
            }
        }

        [Fact]
        public void RequestWithoutADealerSendsNothing()
        {
            while (Receive(DealerQueue) != null)
            {
            }
            // No configuration or dealer row is added for NODEALER, and the page answers with this
            // message instead of queuing a request.
            Assert.Equal("Dealer Id or Group Id is empty", Request("UserId=NODEALER&GroupId=GRP1&OptType=2&SingleInterfaceFlag=ON"));
            Assert.Null(Receive(DealerQueue));
        }
    }
}
