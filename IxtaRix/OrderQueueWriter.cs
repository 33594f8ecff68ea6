/*
 * Sends byte payloads to one message queue through a single shared instance. The instance is built
 * once, when the type is first used, and opens the queue at ConfigManager.OC_MSMQ_PATH with an XML
 * formatter. WriteOrderMessage wraps each payload in a highest-priority message labelled "LOGIN"
 * and sends it.
 */
using System;
using System.Messaging;
using DaldeRel;

namespace IxtaRix
{
    public sealed class OrderQueueWriter
    {
        #region Member Variables

        private MessageQueue mqOEWritequeue;

        private IMessageFormatter imessFormatterOE;

        #endregion MemberVariables

        #region SingletonImplementation

        /// <summary>
        /// The type initializer creates this instance, so an exception in the constructor surfaces
        /// as a TypeInitializationException on the first access to HndlOrderQueueWriter.
        /// </summary>
        private static readonly OrderQueueWriter objOrderQueueWriter = new OrderQueueWriter();

        private OrderQueueWriter()
        {
            this.mqOEWritequeue = new MessageQueue(ConfigManager.OC_MSMQ_PATH);
            this.imessFormatterOE = new XmlMessageFormatter();
            this.mqOEWritequeue.Formatter = this.imessFormatterOE;
        }

        public static OrderQueueWriter HndlOrderQueueWriter
        {
            get { return objOrderQueueWriter; }
        }
        #endregion

        #region"To Write Login Request In LoginRequestQueue"

        /// <summary>
        /// To Write Login Request In LoginRequestQueue
        /// </summary>
        /// <param name="bapData">bapData Will Contain Login Request</param>
        public void WriteOrderMessage(Byte[] bapData)
        {
            try
            {
                Message omsgOrderEntry = new Message(bapData);
                omsgOrderEntry.Priority = System.Messaging.MessagePriority.Highest;
                omsgOrderEntry.Label = "LOGIN";
                this.mqOEWritequeue.Send(omsgOrderEntry);
            }
            catch (MessageQueueException Ex)
            {
                // Only MessageQueueException is caught. It is rethrown as a plain Exception
                // carrying the trimmed message, so callers lose the original type and stack trace;
                // other exception types pass through unchanged.
                throw new Exception(Ex.Message.Trim());
            }
        }
        #endregion
    }
}
