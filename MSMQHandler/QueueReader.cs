/*
 * Reads messages from one MSMQ queue path. The constructor opens the queue, or creates it if
 * missing, and installs the formatter chosen by MessageFormat. SetupQueue, ReadQueue and
 * ReadQueueToByte each reopen the path with a new MessageQueue using MsgFormatter, replace the
 * shared queue field and dispose the instance they replaced. The remaining reads and
 * IsDataAvailable act on whichever instance the field holds. Errors are rethrown as plain
 * Exception carrying only the message text.
 */
using System;
using System.Messaging;
using System.Text;
namespace MSMQHandler
{
	public class QueueReader
	{
		public enum MessageFormat
		{
			XMLFormat,
			BinaryFormat,
			ActiveXFormat
		}
		
		private MessageQueue queue ;
		private IMessageFormatter iMsgformat;
		/// <summary>
		/// Passed to TimeSpan(long), so it counts ticks; no code here assigns it, so every wait is
		/// zero.
		/// </summary>
		private int iTimeSpan;
		private string strQueuePath = "";

		/// <summary>
		/// Constructor for Queue Reader object, initializes Queue Object based on format and is ready to be read.
		/// </summary>
		/// <param name="queuepath">path of the message queue we are opening to read from</param>
		/// <param name="msgformat">the message format in which we are intrepretting the data from</param>
		public QueueReader(string queuepath, MessageFormat msgformat)
		{
			try
			{
				
				strQueuePath = queuepath;

				if (MessageQueue.Exists(queuepath))
				{
					queue = new MessageQueue(queuepath) ;
				}
				else
				{
					queue  = MessageQueue.Create(queuepath) ;
				}

				// The byte[] target type lets Body deserialize to a byte array for the casts in
				// PeekToByte and ReadToByte.
				if(msgformat==MessageFormat.XMLFormat)
					iMsgformat=new System.Messaging.XmlMessageFormatter(new System.Type[]{typeof(Byte[])}) ;
				else if (msgformat==MessageFormat.BinaryFormat)
					iMsgformat= new System.Messaging.BinaryMessageFormatter();
				else if (msgformat==MessageFormat.ActiveXFormat)
					iMsgformat=new System.Messaging.ActiveXMessageFormatter();
			
				
				queue.Formatter=iMsgformat;

			}
			catch(System.Messaging.MessageQueueException msgQExp)
			{
				// The new exception drops the original type, stack and inner exception.
				throw new System.Exception(msgQExp.Message.Trim() );
			}
			catch(Exception ex)
			{
				throw new Exception(ex.Message.Trim());
			}
		}

		#region Methods
		/// <summary>
		/// Set up the Queue, formatter property to read strings
		/// </summary>
		public void SetupQueue()
		{
			MessageQueue previousQueue = queue;
			try
			{
				

				// Unlike the constructor, this path must already exist and is not created.
				if(MessageQueue.Exists(strQueuePath))
				{
					queue = new MessageQueue(strQueuePath);
					queue.Formatter=new MSMQHandler.MsgFormatter();
				}
				else
				{
					throw new Exception("Read Queue does not exist");
				}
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
				// If the swap failed before assignment, queue is still the old instance and must
				// not be disposed.
				if (previousQueue != null && previousQueue != queue)
					previousQueue.Dispose();
            }
		}

		
		public void ReadQueue()
		{
			MessageQueue previousQueue = queue;
			try
			{
				
				
				if(MessageQueue.Exists(strQueuePath))
				{
					queue = new MessageQueue(strQueuePath);
					queue.Formatter=new MsgFormatter();
				}
				else
				{
					throw new Exception("Read Queue does not exist");
				}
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
				if (previousQueue != null && previousQueue != queue)
					previousQueue.Dispose();
				
			}
		}

		public byte[] PeekToByte()
		{
			try
			{
				// Peek with no timeout blocks until a message arrives. Body comes from the
				// installed formatter, and MsgFormatter.Read returns a string, not a byte array.
				return (byte[])queue.Peek().Body;
			}
			catch(System.Messaging.MessageQueueException messageQueueException)
			{
				throw new Exception(messageQueueException.Message) ;
			}
			catch(Exception exception)
			{
				throw new Exception(exception.Message) ;
			}
		}

		/// <summary>
		/// ReadToByte() helper function returns a byte[] instead of a string
		/// </summary>
		/// <returns>byte[]</returns>
		public byte[] ReadToByte()
		{
			try
			{
				// With zero ticks, Receive on an empty queue throws a timeout
				// MessageQueueException at once.
				return (byte[])queue.Receive(new TimeSpan(this.iTimeSpan)).Body;
			}
			catch(System.Messaging.MessageQueueException messageQueueException)
			{
				throw new Exception(messageQueueException.Message) ;
			}
			catch(Exception exception)
			{
				throw new Exception(exception.Message) ;
			}
		}


		public byte[] ReadQueueToByte()
		{
			MessageQueue previousQueue = queue;
			try
			{
				byte[] iRequestInput;	
				
				if(MessageQueue.Exists(strQueuePath))
				{
					queue = new MessageQueue(strQueuePath);
					queue.Formatter = new MsgFormatter();

					// Copies the raw BodyStream and ignores the formatter. Position is reset to 0
					// so the whole body is read, e.g. a 5-byte body gives a 5-byte array.
					System.Messaging.Message mgreceived = queue.Receive(new TimeSpan(this.iTimeSpan));
					iRequestInput = new byte[mgreceived.BodyStream.Length];
					mgreceived.BodyStream.Position = 0;
					mgreceived.BodyStream.Read(iRequestInput, 0, iRequestInput.Length);
					return iRequestInput;
					
				}
				else
				{
					throw new Exception("Read Queue does not exist");
				}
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
				if (previousQueue != null && previousQueue != queue)
					previousQueue.Dispose();
			}
		}

		public string ReadToByteString()
		{
			try
			{
				// Under MsgFormatter, Body is already the decoded body text, so ToString returns
				// it unchanged.
				return queue.Receive(new TimeSpan(this.iTimeSpan)).Body.ToString();
			}
			catch(System.Messaging.MessageQueueException messageQueueException)
			{
				throw new Exception(messageQueueException.Message) ;
			}
			catch(Exception exception)
			{
				throw new Exception(exception.Message) ;
			}
		}
		#endregion

		#region Properties

		public int Delay 
		{
			get{ return iTimeSpan;}
		}

		public bool IsDataAvailable 
		{
			get
			{
				try
				{
					// Peek throws when it times out on an empty queue, so any exception means no
					// message was found.
					queue.Peek(new System.TimeSpan(this.iTimeSpan));

					return true;
				}
				catch (MessageQueueException)
				{
					return false;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}
		public void Close()
		{
			// Close releases the queue's handles but does not dispose the object.
			queue.Close();
		}

		#endregion



	}
}
