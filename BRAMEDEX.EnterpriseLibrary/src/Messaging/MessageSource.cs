/*
 * Sends one object to the message queue named in a MessageSourceInfo, opening a fresh queue
 * connection for each send and closing it in the finally block. A public queue is created when it
 * does not exist yet, and any other name is opened directly. Each message is binary-serialized and
 * marked recoverable. Any failure is logged together with the queue name and then thrown again.
 */
using System;
using System.Messaging;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;

namespace BRAMEDEX.EnterpriseLibrary.Messaging
{
	public class MessageSource : LoggingObjectBase
	{
		private MessageSourceInfo myInfo;
				
		public MessageSource (MessageSourceInfo info) : this (info, false){}
	
		public MessageSource (MessageSourceInfo info, bool logToContext)
		{
			myInfo = info;
		}

		public void SendObjectMessage (object objectMessage) { SendObjectMessage(objectMessage, null); }

		public void SendObjectMessage (object objectMessage, string label)
		{
			MessageQueue queue = null;
			try
			{
                if (myInfo.IsPublicQueue)
                {
                    if (MessageQueue.Exists(myInfo.QueueName))
                    {
                        queue = new MessageQueue(myInfo.QueueName);
                    }
                    else
                    {
                        queue = MessageQueue.Create(myInfo.QueueName);
                    }
                }
                else
                {
                    queue = new MessageQueue(myInfo.QueueName);
                }
				
				queue.Formatter = new BinaryMessageFormatter ();
				// Recoverable messages are stored on disk rather than kept only in memory.
				queue.DefaultPropertiesToSend.Recoverable = true;

				// An explicit label takes precedence over the configured Label, and with neither
				// the message is sent without a label.
				if (label != null)
					queue.Send(objectMessage, label);
				else if (myInfo.Label != null)
					queue.Send(objectMessage, myInfo.Label);
				else
					queue.Send(objectMessage);
			}
			catch (Exception e)
			{
				LogError("MessageSource: Send object message action failed for queue : " + myInfo.QueueName, e);			
				throw e;
			}
			finally
			{
				//Cleanup
				if (queue != null)
					queue.Close();
			}
		}

		public MessageSourceInfo SourceInfo
		{
			get {return myInfo;}
		}
	}
}
