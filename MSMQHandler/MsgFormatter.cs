using System;
using System.IO;
using System.Messaging;
namespace MSMQHandler
{
	public class MsgFormatter : IMessageFormatter, ICloneable
	{
		private string sMessageLabel = QueueWriter.sMessageLabel;
		private int iAppSpecific = QueueWriter.iAppSpecific;

		public MsgFormatter()
		{
		}

		/// <summary>
		/// Formatter of one writer's messages: their label and app specific property
		/// </summary>
		public MsgFormatter(string sMsgLabel, int iAppSpecificID)
		{
			sMessageLabel = sMsgLabel;
			iAppSpecific = iAppSpecificID;
		}

		#region IMessageFormatter Members

		/// <summary>
		/// This function sets the MSMQ specific variables and the body
		/// of the MSMQ message
		/// </summary>
		/// <param name="msg">MSMQ messahe</param>
		/// <param name="obj">object holding the byte data of the message body</param>
		public void Write(System.Messaging.Message msg, object obj)
		{
			//This specifies the source application of the msg and makes querying messahes
			//very simple. And also makes this Msg recoverable by setting the recoverable
			//property as true.
			msg.AppSpecific = iAppSpecific ;
			msg.Recoverable = true; 
			msg. Label = sMessageLabel ;
			Stream objmsgStream = new MemoryStream((byte[])obj);
			msg.BodyStream = objmsgStream;
		}

		/// <summary>
		/// This function reads the body of the message as a string
		/// </summary>
		/// <param name="msg">is the MSMQ message to be formatted</param>
		/// <returns></returns>
		public object Read(System.Messaging.Message msg)
		{
			return new StreamReader(msg.BodyStream).ReadToEnd();
		}

		/// <summary>
		/// This function always returns true to signal to the queue that it can read
		/// from the queue.
		/// </summary>
		/// <param name="msg">This parameter passes the MSMQ message to the queue</param>
		/// <returns></returns>
		public bool CanRead(System.Messaging.Message msg)
		{
			// Method to return whether the format can read the body stream
			return true;
		}
		public object Clone()
		{
			return new MsgFormatter(sMessageLabel, iAppSpecific);
		}
		#endregion
	}
}
