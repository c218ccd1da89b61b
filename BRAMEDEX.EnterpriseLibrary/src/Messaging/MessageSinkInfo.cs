using System;

namespace BRAMEDEX.EnterpriseLibrary.Messaging {
	/// <summary>
	/// Represents configuration information regarding an endpoint where messages can be delivered.
	/// May specify settings for accessing messages from a queue.  Specifying "." as the server name instructs the system
	/// to utilize the localhost.
	/// <example>
	/// <exampleCode language="CS">
	/// string DEFAULT_PATH = "mySampleQueue";
	/// string DEFAULT_SERVER = ".";
	/// string DEFAULT_TYPE = MessageSourceInfo.QUEUETYPE_PRIVATE;
	/// string DEFAULT_LABEL = "Processed Data Queue";
	/// MessageSinkInfo info = new MessageSinkInfo();
	/// info.Path = DEFAULT_PATH;
	/// info.ServerName = DEFAULT_SERVER;
	/// info.Type = DEFAULT_TYPE;
	/// info.Label = DEFAULT_LABEL;
	/// </exampleCode>
	/// <exampleCode language="CS">
	/// MessageSinkInfo getSink(string server, string path, string type) {
	/// 	MessageSinkInfo combined = new MessageSinkInfo();
	/// 	combined.Path = path;
	/// 	combined.ServerName = server;
	/// 	combined.Label = server + "/" + Path;
	/// 	return combined;
	/// }
	/// </exampleCode>
	/// </example>
	/// </summary>
	public class MessageSinkInfo : MessageSourceInfo {
		private string mProcessor;

		/// <summary>
		/// Instantiates a new reference book MessageSinkInfo object
		/// </summary>
		public MessageSinkInfo() {
		}
		/// <summary>
		/// Gets or sets the processor name.  This processor may receive the information collected from the queue.
		/// </summary>
		public string Processor {
			get { return mProcessor; }
			set { mProcessor = value; }
		}
	}
}
