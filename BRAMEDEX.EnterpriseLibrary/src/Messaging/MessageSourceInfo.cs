using System;
using BRAMEDEX.Common.Util;

namespace BRAMEDEX.EnterpriseLibrary.Messaging {
    /// <summary>
    /// Represents configuration information regarding an endpoint from which a message can be recieved.
    /// May specify settings for accessing a messages from a queue.
    /// </summary>
    public class MessageSourceInfo  {
        /// <summary>
        /// Represents the prefix "FormatName:"
        /// </summary>
        public const string PREFIX_FORMATNAME = "FormatName:";
        /// <summary>
        /// Represents the prefix "DIRECT=OS:"
        /// </summary>
        public const string PREFIX_DIRECT_OS = "DIRECT=OS:";
		/// <summary>
		/// Represents the prefix "Private$"
		/// </summary>
        public const string PREFIX_PRIVATE = "Private$";
		/// <summary>
		/// Represents the value "public"
		/// </summary>
        public const string QUEUETYPE_PUBLIC = "public";
		/// <summary>
		/// Represents the value "private"
		/// </summary>
        public const string QUEUETYPE_PRIVATE = "private";

        private string mServer;
        private string mPath;
        private string mType;
        private string mId;
        private string mLabel;

        /// <summary>
        /// Instantantiates a new reference book MessageSourceInfo object
        /// </summary>
        public MessageSourceInfo() {
        }
        /// <summary>
        /// Gets or sets path to the queue identified by this object
        /// </summary>
        public string Path {
            get { return mPath; }
            set { mPath = value; }
        }
        /// <summary>
        /// Represents the type of the queue identified [public | private]
        /// </summary>
        public string Type {
            get { return mType; }
            set { mType = value; }
        }
        /// <summary>
        /// Gets or sets the server on which the queue reside [empty == local]
        /// </summary>
        public string ServerName {
            get { return mServer; }
            set { mServer = value; }
        }
        /// <summary>
        /// Gets or sets the id, if used to generate object names for externals sources
        /// </summary>
        public string Id {
            get {
                if (string.IsNullOrEmpty(mId)) {
                    // Falls back to the computed queue name, so an unset Id is never empty.
                    return QueueName;
                } else return mId;
            }
            set { mId = value; }
        }
        /// <summary>
        /// Gets or sets an identifier useful for human consumption in descriptions of the endpoint
        /// </summary>
        public string Label {
            get { return mLabel; }
            set { mLabel = value; }
        }
        /// <summary>
        /// Gets the name of the queue by resolving the path, type, and server name
        /// </summary>
        public string QueueName {
            get {
                string queueFormatName = ".";
                if (StringUtils.NotEmpty(ServerName)) {
                    queueFormatName = ServerName;
                }
                // Any type other than "public", including null, is treated as private and
                // addressed by direct format name. For example, with server "srv" and path "q", a
                // private queue gives "FormatName:DIRECT=OS:srv\Private$\q" and a public one gives
                // "srv\q".
                if (Type == null || !Type.ToLower().Equals(QUEUETYPE_PUBLIC)) {
                    queueFormatName = PREFIX_FORMATNAME + PREFIX_DIRECT_OS + queueFormatName + "\\" + PREFIX_PRIVATE;
                }
                queueFormatName = queueFormatName + "\\" + Path;
                return queueFormatName;
            }
        }
        /// <summary>
        /// Gets whether the queue type is public
        /// </summary>
        public bool IsPublicQueue {
            get {
                // Comparison ignores case. A null type counts as not public.
                return Type != null && Type.ToLower().Equals(QUEUETYPE_PUBLIC);
            }
        }
    }
}
