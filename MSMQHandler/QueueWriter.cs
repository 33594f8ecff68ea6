using System;
using System.Messaging;

namespace MSMQHandler
{
	public class QueueWriter
	{
		public enum MessageFormat
		{
			XMLFormat,
			BinaryFormat,
			ActiveXFormat,
			Binary = BinaryFormat,
			ByteArray
		}
		private MessageQueue queue ;
		private IMessageFormatter iMsgformat;
		private string strQueuePath="";
		private string strMessageLabel="";
		private int iMessageAppSpecific=0;
		/// <summary>
		/// Variable that is used to set the App specific property of the MSMQ message
		/// </summary>
		public static int iAppSpecific=0;
		/// <summary>
		/// Message Label format that is used to set the label property of the MSMQ message object
		/// </summary>
		public static string sMessageLabel="";
		/// <summary>
		/// Constructor for the MessageQue
		/// </summary>
		/// <param name="queuepath">path of the queue object that the messages have to be put into</param>
		/// <param name="msgformat">format of message which is used to create the appropriate MSMQ formatter type</param>
		public QueueWriter(string queuepath, MessageFormat msgformat, string sMsgLabel, int iAppSpecificID)
		{
			try
			{
				strQueuePath = queuepath;
				queue = new MessageQueue();

				//Depending upon the type of message format that has been specified the
				//formatter object instantiated would differ.
				if(msgformat==MessageFormat.XMLFormat)
					iMsgformat=new System.Messaging.XmlMessageFormatter(new System.Type[]{typeof(Byte[])}) ;
				else if (msgformat==MessageFormat.BinaryFormat)
					iMsgformat= new System.Messaging.BinaryMessageFormatter(System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple,System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded);
				else if (msgformat==MessageFormat.ActiveXFormat)
					iMsgformat=new System.Messaging.ActiveXMessageFormatter();
			
				
				//Set the formatter property of the queue.
				if(iMsgformat!=null)
					queue.Formatter=iMsgformat;
				// This value is used by the formatter to set the message label property.
				QueueWriter.sMessageLabel = sMsgLabel;
				strMessageLabel = sMsgLabel;
				//This value is used by the formatter to set the app specific property 
				QueueWriter.iAppSpecific = iAppSpecificID;
				iMessageAppSpecific = iAppSpecificID;

			}
			catch(System.Messaging.MessageQueueException msgQExp)
			{
				throw new System.Exception(msgQExp.Message.Trim() );
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message.Trim());
			}
		}
		/// <summary>
		/// Constructor of the callers that give a fifth value (always 0); this writer does not use it.
		/// </summary>
		public QueueWriter(string queuepath, MessageFormat msgformat, string sMsgLabel, int iAppSpecificID, int iReserved)
			: this(queuepath, msgformat, sMsgLabel, iAppSpecificID)
		{
		}

		#region Methods

		/// <summary>
		/// Write to the queue byte data. this method instantiates a formatter 
		/// (because it is different for every queue) whose instance is used by the 
		/// formatter object which has support for writing of MSMQ specific 
		/// properties like the Label, AppSpecific property etc.
		/// </summary>
		/// <param name="data"></param>
		public void WriteQueue(byte[] data)
		{
			try
			{
				//The message is made recoverable by the following formatter.
				MessageQueue myqueue =  new MessageQueue(strQueuePath);    
				myqueue.Formatter = new MSMQHandler.MsgFormatter(strMessageLabel, iMessageAppSpecific);  
				//Send the message using the queue object.
				myqueue.Send(data);
				myqueue.Close();
				myqueue.Dispose();
			}
			catch(System.Messaging.MessageQueueException msgQExp)
			{  
				throw new System.Exception(msgQExp.Message.Trim() );
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message.Trim());
			}
            finally
            {
				queue.Dispose();
            }
		}
		
		/// <summary>
		/// stub for Reading from a queue.
		/// </summary>

		public void ReadQueue()
		{
		}
		

		#endregion



	}
}
