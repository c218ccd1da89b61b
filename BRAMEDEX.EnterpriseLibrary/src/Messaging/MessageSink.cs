namespace BRAMEDEX.EnterpriseLibrary.Messaging
{
	using System;
	using System.Messaging;
	using System.Reflection;
	using BRAMEDEX.EnterpriseLibrary.Common.Logging;
	using BRAMEDEX.EnterpriseLibrary.Naming;
	using BRAMEDEX.EnterpriseLibrary.Naming.Factories;

	/// <summary>
	/// <p>Provides the functionality of processing messages from a message queue. </p>
	/// </summary>
	public class MessageSink : LoggingObjectBase
	{
		private MessageQueue myQueue = null;
		private MessageSinkInfo myInfo;
		private IMessageProcessor myProcessor = null;

		/// <summary>
		/// Primary constructor for the message sink which consumes a message queue's messages
		/// based on configuration information.
		/// </summary>
		public MessageSink(MessageSinkInfo info) : this(info, false)
		{}

		/// <summary>
		/// Primary constructor for the message sink which consumes a message queue's messages
		/// based on configuration information.
		/// </summary>
		public MessageSink( MessageSinkInfo info, bool logToContext ) 
		{
			myInfo = info;
			Init();
		}

		/// <summary>
		/// <p>A constructor that gets its message processor by retrieving an object that implements IMessageProcessor from the
		/// passed in context object. If the object can't be retrieved then the message sink is not created.</p>
		/// </summary>
		public MessageSink(MessageSinkInfo info, INamingContext context ) 
		{
			myInfo = info;
			Init(context);
		}

		/// <summary>
		/// 保证对象销毁时清理资源
		/// </summary>
		~MessageSink()
		{
			if ( myQueue != null )
			{
				myQueue.Close();
				myQueue = null;
			}
		}

		/// <summary>
		/// 强制关闭消息队列，释放资源
		/// </summary>
		public void Close()
		{
			if ( myQueue != null )
			{
				myQueue.Close();
				myQueue = null;
			}
		}

		/// <summary>
		/// 需要显式调用以重新初始化队列
		/// </summary>
		public void Init()
		{
			Init( null );
		}

		public void Init(INamingContext context)
		{
			// 如果当前存在消息队列对象，则关闭，以重新创建
			if ( myQueue != null )
			{
				myQueue.Close();
				myQueue = null;
			}

			if ( myInfo.Processor != null )
			{
				try
				{
					object obj = null;
					// 根据配置信息创建消息处理器对象
					if ( context == null )
					{
						string className = myInfo.Processor.Substring( 0, myInfo.Processor.IndexOf(",") ).Trim() ;
						string assemblyName = myInfo.Processor.Substring( myInfo.Processor.IndexOf(",") + 1 ).Trim() ;

						Assembly a = Assembly.Load( assemblyName );
						obj = a.CreateInstance( className);
					}
					else
					{
						try
						{
							obj = context.Lookup( myInfo.Processor );
						}
						catch ( ResourceInitializationException rie )
						{
							// 如果报错，则记录警告
							LogWarning( "MessageSink: Error initializing message processor for message sink from context object named " + myInfo.Processor, rie );
						}
					}

					// 查看创建的实例是否实现MessageProcessor对象
					if ( obj == null || !( typeof( IMessageProcessor ).IsAssignableFrom( obj.GetType() ) ) )
					{
						LogError( "MessageSink: Processor associated with message queue named " + myInfo.QueueName + ", either the processor can't be instantiated or it is " +
						"not an implementation of IMessageProcessor " );
						throw new NoProcessorDefinedException( "MessageSink: Processor associated with message queue named " + myInfo.QueueName + ", either the processor can't be instantiated or it is " +
							"not an implementation of IMessageProcessor " );
					}

					myProcessor = (IMessageProcessor)obj;
				}
				catch ( Exception except )
				{
					LogError( "MessageSink: Had a problem initializing processor for message queue named " + myInfo.QueueName, except );
					throw new NoProcessorDefinedException( "MessageSink: Had a problem initializing processor for message queue named " + myInfo.QueueName, except );
				}

				// 尝试连接消息队列
				try	
				{
					// 如果是公共队列
					if ( myInfo.IsPublicQueue )
					{
						if ( MessageQueue.Exists( myInfo.QueueName ) )
						{
							myQueue = new MessageQueue( myInfo.QueueName );
						}
						else
						{
							myQueue = MessageQueue.Create( myInfo.QueueName );
						}
					}
					else
					{
						myQueue = new MessageQueue( myInfo.QueueName );
					}

					// 设置消息格式化方式
					myQueue.Formatter = new BinaryMessageFormatter();

						// 激活消息接收处理
					myQueue.ReceiveCompleted += new ReceiveCompletedEventHandler(ReceiveCompleted);
					myQueue.BeginReceive();
				}
				catch ( InvalidOperationException ioe )
				{
					Close();
					LogError( "MessageSink: The process failed to initialize the message queue at path : " + myInfo.QueueName, ioe );
					throw ioe;
				}
				catch ( MessageQueueException mqe )
				{
					Close();
					LogError( "MessageSink: The process failed to attach a listener to the message queue at path : " + myInfo.QueueName, mqe );
					throw mqe;
				}
			}
			else
			{
				LogError( "MessageSink: Can not initialize message sink without a processor, make sure you defined one in the config file for " + myInfo.QueueName );
				throw new NoProcessorDefinedException( "MessageSink: Can not initialize message sink without a processor, make sure you defined one in the config file" +
															"for " + myInfo.QueueName );
			}
		}

		/// <summary>
		/// message queue control get method
		/// </summary>
		public MessageQueue Queue { get { return myQueue; } }

		/// <summary>
		/// Get method for MessageSinkInfo object
		/// </summary>
		public MessageSinkInfo SinkInfo { get { return myInfo; } }




		private void ReceiveCompleted(Object source, ReceiveCompletedEventArgs asyncResult)
		{
			try
			{
				MessageQueue mq = (MessageQueue)source;
				System.Messaging.Message m = mq.EndReceive(asyncResult.AsyncResult);

				if ( myProcessor != null )
				{
					myProcessor.Process(m);
				}
			}
			catch ( MessageQueueException mqe )
			{
				LogError( "MessageSink: Encountered a Messaging error processing message from queue " + myInfo.QueueName, mqe );
			}
			catch ( Exception e )
			{
				LogError( "MessageSink: Encountered an error processing message from queue " + myInfo.QueueName, e );
			}
			finally
			{
				// 继续侦听
				// after an error too, until the sink is closed
				if ( myQueue == source )
				{
					((MessageQueue)source).BeginReceive();
				}
			}
		}
	}
}
