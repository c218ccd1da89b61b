namespace BRAMEDEX.EnterpriseLibrary.Messaging
{
	/// <summary>
	/// Handles each message that a MessageSink receives.
	/// </summary>
	public interface IMessageProcessor
	{
		void Process(System.Messaging.Message message);
	}
}
