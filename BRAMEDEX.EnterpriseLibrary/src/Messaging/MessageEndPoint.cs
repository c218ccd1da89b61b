/*
 * Describes a server endpoint with its message sinks and sources, each kept in a hashtable keyed
 * by Id and exposed as arrays for XML serialization. Every sink and source carries the endpoint's
 * server name: the Sinks and Sources setters stamp it on each item as it is added, and changing
 * ServerName restamps and rebuilds both tables, so the two setters can run in either order.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace BRAMEDEX.EnterpriseLibrary.Messaging {
	/// <summary>
	/// Defines a transfer endpoint on a server with its message sinks and sources
	/// </summary>
	public class MessageEndPoint {

		public const string ENDPOINT_LOCALHOST = ".";



		private Hashtable mSinks;

		private Hashtable mSources;

		private string mServerName = ENDPOINT_LOCALHOST;


		public MessageEndPoint() {
		}




		
		public string ServerName {
			get { return mServerName; }
			set {
				// Null or empty becomes ".", so ServerName is never null or empty.
				if (value == null || value.Equals(string.Empty)) {
					value = MessageEndPoint.ENDPOINT_LOCALHOST;
				}

				this.mServerName = value;

				if (this.mSinks != null) {
					MessageSinkInfo[] s = new MessageSinkInfo[this.mSinks.Count];
					int x = 0;
					foreach (MessageSinkInfo si in this.mSinks.Values) {
						si.ServerName = this.mServerName;
						s[x] = si;
						x++;
					}

					// The table is cleared before reassigning through Sinks, which builds a fresh
					// table and stamps the name again.
					this.mSinks = null;
					this.Sinks = s;
				}

				if (this.mSources != null) {
					MessageSourceInfo[] s = new MessageSourceInfo[this.mSources.Count];
					int x = 0;
					foreach (MessageSourceInfo si in this.mSources.Values) {
						si.ServerName = this.mServerName;
						s[x] = si;
						x++;
					}

					this.mSources = null;
					this.Sources = s;
				}
			}

		}



		[XmlArray(ElementName="Sinks")]
		[XmlArrayItem("MessageSinkInfo", typeof(MessageSinkInfo))]
		public MessageSinkInfo[] Sinks {
			get {
				if (this.mSinks == null) return null;
				// The order follows the hashtable, not the order given to the setter.
				MessageSinkInfo[] retVal = new MessageSinkInfo[this.mSinks.Values.Count];
				this.mSinks.Values.CopyTo(retVal, 0);
				return retVal;
			}
			set {
				this.mSinks = new Hashtable();
				// Each call replaces the whole table. A null array throws in the foreach, and two
				// items with the same Id make Hashtable.Add throw ArgumentException after the
				// earlier items are already in.
				foreach (MessageSinkInfo psi in value) {
					psi.ServerName = this.ServerName;
					this.mSinks.Add(psi.Id, psi);
				}
			}
		}


		[XmlArray(ElementName="Sources")]
		[XmlArrayItem("MessageSourceInfo", typeof(MessageSourceInfo))]
		public MessageSourceInfo[] Sources {
			get {
				if (this.mSources == null) return null;
				MessageSourceInfo[] retVal = new MessageSourceInfo[this.mSources.Values.Count];
				this.mSources.Values.CopyTo(retVal, 0);
				return retVal;
			}
			set {
				this.mSources = new Hashtable();
				foreach (MessageSourceInfo psi in value) {
					psi.ServerName = this.ServerName;
					this.mSources.Add(psi.Id, psi);
				}
			}
		}



		/// <summary>
		/// Returns a message sink info defined by ID parameter
		/// </summary>
		/// <param name="sinkId">sink id to get sink info</param>
		public MessageSinkInfo GetMessageSinkInfo(string sinkId) {
			// This throws NullReferenceException if Sinks was never set, and an unknown id returns
			// null.
			return (MessageSinkInfo)this.mSinks[sinkId];
		}

		
		/// <summary>
		/// Returns a message source info defined by ID parameter
		/// </summary>
		/// <param name="sourceId">source id to get source info</param>
		public MessageSourceInfo GetMessageSourceInfo(string sourceId) {
			return (MessageSourceInfo)this.mSources[sourceId];
		}
	}
}
