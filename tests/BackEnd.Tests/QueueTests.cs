using System;
using System.Messaging;
using System.Threading;
using MSMQHandler;
using Xunit;

namespace BackEnd.Tests
{
    // MSMQHandler's writer and reader on a queue of their own
    public class QueueTests
    {
        private const string QueuePath = @"localhost\private$\msmqhandler_test";

        // the reader waits no time for a message: read again until it is there
        private static byte[] Read(Func<byte[]> read)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    return read();
                }
                catch (Exception) when (i < 50)
                {
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void EachWriterLabelsItsOwnMessagesAndTheReaderReturnsTheirBytes()
        {
            QueueReader reader = new QueueReader(QueuePath, QueueReader.MessageFormat.BinaryFormat);
            try
            {
                new MessageQueue(QueuePath).Purge();
            }
            catch (Exception)
            {
                // on a fresh machine no message has made the queue yet: there is nothing to purge
            }
            QueueWriter alerts = new QueueWriter(QueuePath, QueueWriter.MessageFormat.Binary, "SetAlertMsg", 80);
            QueueWriter rms = new QueueWriter(QueuePath, QueueWriter.MessageFormat.Binary, "RMSQSRequestMsg", 80);
            alerts.WriteQueue(new byte[] { 1, 2 });
            Assert.Equal(new byte[] { 1, 2 }, Site.Receive(QueuePath, "SetAlertMsg"));

            rms.WriteQueue(new byte[] { 65, 200, 255 });
            Assert.Equal(new byte[] { 65, 200, 255 }, Read(reader.ReadQueueToByte));

            // a body the XML formatter wrote
            QueueReader xmlReader = new QueueReader(QueuePath, QueueReader.MessageFormat.XMLFormat);
            new MessageQueue(QueuePath).Send(new Message(new byte[] { 7, 8 }, new XmlMessageFormatter(new[] { typeof(byte[]) })));
            Assert.Equal(new byte[] { 7, 8 }, Read(xmlReader.ReadToByte));
        }
    }
}
