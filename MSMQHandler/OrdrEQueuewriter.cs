using System;
using System.Messaging;
using System.Collections;
using System.IO;

namespace MSMQHandler
{
	/// <summary>
	/// Sends byte[] bodies to one queue path, serialized by the formatter picked in the
	/// constructor. Every send reopens the queue from the stored path.
	/// </summary>
	public class OrdrEQueuewriter
	{
		//PRIVATE MEMBER OBJECTS&VARAIBLES
		private MessageQueue mqOEWritequeue; //Object for outgoing Workflow
		private IMessageFormatter imessFormatterOE;
		private string strWriteQueuePath = "";
		private int iAppSpecificOE; //App specific property of each message sent

		/// <summary>
		/// Constructor for the Absrtract OE triggering MsgQ objects.
		/// Abstract WriteQ's constructor involves determining the format the OE flow exits in.
		/// </summary>
		/// <param name="strpWriteQueuePath">Path of the Queue to be Wrote on</param>
		/// <param name="pmessageformat">Format of Msg the Queue receives and sends</param>
		public OrdrEQueuewriter(string strpWriteQueuePath, MessageFormat pmessageformat)
		{
			// Only a MessageQueueException is caught. It is rethrown as a plain Exception that
			// carries just its trimmed message, so callers lose the original type and stack.
			try
			{
				
				strWriteQueuePath = strpWriteQueuePath;
				//Step1: Create a MessageQueue Object for the outgoing Queue from the OE flow
				mqOEWritequeue=new MessageQueue(strWriteQueuePath);
			
				//Step2: Determine the Format of the Message Expected in the OE outgoing flow.
				if(pmessageformat==MessageFormat.XMLFormat)
					imessFormatterOE=new System.Messaging.XmlMessageFormatter();
				else if(pmessageformat==MessageFormat.BinaryFormat)
					imessFormatterOE=new System.Messaging.BinaryMessageFormatter();
				else if(pmessageformat==MessageFormat.ActiveXFormat)
					imessFormatterOE=new System.Messaging.ActiveXMessageFormatter();
			
				// Binary, being equal to BinaryFormat, gets the binary formatter. Any value
				// outside the three leaves the formatter null.
				mqOEWritequeue.Formatter=imessFormatterOE;
			
			}

			//CATCH EXCEPTION, IF ANY IN THE CONSTRUCTOR INITIALIZATION
			catch(System.Messaging.MessageQueueException messQExp)
			{
				throw new System.Exception(messQExp.Message.Trim() );
			}
			
		}
		

		/// <summary>
		/// Constructor that also sets the App specific property of the messages sent.
		/// </summary>
		public OrdrEQueuewriter(string strpWriteQueuePath, MessageFormat pmessageformat, int iAppSpecific)
			: this(strpWriteQueuePath, pmessageformat)
		{
			// With the two-argument constructor this stays 0. Every send copies it into the
			// message's AppSpecific.
			iAppSpecificOE = iAppSpecific;
		}

		/// <summary>
		/// Write the Data on to the OutGoing Queue
		/// </summary>
		/// <param name="bapData">the Byte[] data to be Wrote onto the outgoing Queue</param>
		public void WriteMessage(byte[] bapData)
		{
			try
			{
				// A new queue object is made for each send. The message below carries its own
				// formatter, so it decides how the body is serialized.
				mqOEWritequeue=new MessageQueue(strWriteQueuePath);

				//ASSIGN THE MESSAGE FORMAT FOR THE OUT GOING QUEUE
				mqOEWritequeue.Formatter=imessFormatterOE;

				//WRITE  THE DATA INTO THE OUT GOING QUEUE
				mqOEWritequeue.Send(new Message(bapData, imessFormatterOE) { AppSpecific = iAppSpecificOE });

				//CLOSE THE QUEUE
				mqOEWritequeue.Close();
			}

			//CATCH EXCEPTION, IF ANY IN SENDING THE QUEUE
			catch(System.Messaging.MessageQueueException messQExp)
			{
				// Exceptions other than MessageQueueException pass through unchanged.
				throw new System.Exception(messQExp.Message.Trim() );
			}
		}

		/// <summary>
		/// Send The Message to the Queue with Maximum Priority//EQ
		/// </summary>
		/// <param name="bapData">Data to be Sent to the Queue</param>
		public void WriteMessageWithPriority(byte[] bapData)
		{
			try
			{
				//CREATE APPROPRIATE INSTNACE OF THE QUEUE
				mqOEWritequeue=new MessageQueue(strWriteQueuePath);

				//CREATE A MESSAGE IN THE GIVEN FORMAT  WITH MAXIMUM PRIORITY
				Message msg = new Message(bapData,imessFormatterOE);
				// Highest places the message ahead of lower-priority messages already waiting in
				// the queue.
				msg.Priority =MessagePriority.Highest;
				msg.AppSpecific = iAppSpecificOE;
				// The label is always LOGIN here; the overload below takes the label from the
				// caller.
				msg.Label = "LOGIN";
				mqOEWritequeue.Send(msg);

				//CLOSE THE QUEUE
				mqOEWritequeue.Close();
			}

			//CATCH EXCEPTION, IF ANY IN SENDING THE QUEUE
			catch(System.Messaging.MessageQueueException messQExp)
			{
				throw new System.Exception(messQExp.Message.Trim() );
			}
			
		}

		/// <summary>
		/// Send The Message to the Queue with Maximum Priority
		/// </summary>
		/// <param name="bapData">Data to be Sent to the Queue</param>
		public void WriteMessageWithPriority(byte[] bapData,string strLabelName)
		{
			try
			{
				//CREATE APPROPRIATE INSTNACE OF THE QUEUE
				mqOEWritequeue=new MessageQueue(strWriteQueuePath);

				//CREATE A MESSAGE IN THE GIVEN FORMAT  WITH MAXIMUM PRIORITY
				Message msg = new Message(bapData,imessFormatterOE);
				msg.Priority =MessagePriority.Highest;
				msg.AppSpecific = iAppSpecificOE;
				msg.Label = strLabelName;
				mqOEWritequeue.Send(msg);

				//CLOSE THE QUEUE
				mqOEWritequeue.Close();
			}
				
				//CATCH EXCEPTION, IF ANY IN SENDING THE QUEUE
			catch(System.Messaging.MessageQueueException messQExp)
			{
				throw new System.Exception(messQExp.Message.Trim() );
			}
			
		}
	}
}
