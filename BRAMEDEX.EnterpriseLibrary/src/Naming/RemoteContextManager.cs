using System;
using System.Reflection;
using System.Text;
using BRAMEDEX.Common.Util;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// The Remote Context Manager providers an interface for client applications
	/// to locate and use objects published in a remotely exporsed <see cref="InitialContext"/>.
	/// Calling the <see cref="GetRemoteObject"/> method causes the manager to load the remote
	/// configuration file for the remotely exposed context and return the appropriate object reference.
	/// 
	/// <para>
	/// HTTP and TCP Channels are currently supported protocols for this manager.
	/// </para>
	/// </summary>
	public class RemoteContextManager : LoggingObjectBase
	{
		/// <summary>
		/// Constant for Transmission Control Protocol
		/// </summary>
		public const string REMOTING_PROTOCOL_TCP = "tcp";
		/// <summary>
		/// Constant for HTTP Protocol
		/// </summary>
		public const string REMOTING_PROTOCOL_HTTP = "http";
		
		string mPort;
		string mHost;
		string mProtocol;
		string mConfigurationRootDir;
		InitialContext mCtx;

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteContextManager"/> class.
		/// </summary>
		public RemoteContextManager()
		{ }

		/// <summary>
		/// The communications port used as the network endpoint
		/// for the remotely exposed context.
		/// </summary>
		/// <value></value>
		public string Port
		{
			get{ return mPort;}
			set{ mPort = value;}
		}
		
		/// <summary>
		/// The hostname used as the network endpoint for 
		/// the remotely exposed context.
		/// </summary>
		/// <value></value>
		public string Host
		{
			get{ return mHost;}
			set{ mHost = value;}
		}
		
		/// <summary>
		/// The InitialContext this remote manager connects with.
		/// </summary>
		/// <value></value>
		public InitialContext Context
		{
			get{ return mCtx;}
			set{ mCtx = value;}
		}

		/// <summary>
		/// The root directory where the remote context configuration files can be found
		/// </summary>
		/// <value></value>
		public string ConfigRootDir
		{
			get{ return mConfigurationRootDir;}
			set{ mConfigurationRootDir = value;}
		}

		/// <summary>
		/// The network communications protocol used by the remotely exposed context
		/// </summary>
		/// <value></value>
		public string Protocol
		{
			// With no protocol set, tcp is the default.
			get{ if(mProtocol == null) return REMOTING_PROTOCOL_TCP; return mProtocol;}
			set
			{ 
				// Values other than tcp or http, compared without case, are ignored, and the
				// earlier protocol stays.
				if(value != null && 
				   (value.EqualsIgnoreCase(REMOTING_PROTOCOL_TCP) || 
				    value.EqualsIgnoreCase(REMOTING_PROTOCOL_HTTP)))
					mProtocol = value;
			}
		}

		/// <summary>
		/// The remote context location identifier used to access resources in a remote <see cref="InitialContext"/>
		/// </summary>
		/// <example>http://localhost:8080</example>
		/// <value></value>
		public string RemoteLinkName
		{
			get
			{
				if(Port != null && Host != null)
				{
					StringBuilder remoteLink = new StringBuilder();
					remoteLink.Append(Protocol).Append(":");
					remoteLink.Append("/").Append("/");
					remoteLink.Append(Host).Append(":");
					remoteLink.Append(Port);
					return remoteLink.ToString();
				}
				return null;
			}
		}

		/// <summary>
		/// Gets a remote object from the context configuration. Objects returned by this method
		/// are the remoting proxies for objects remotely exposed by the server.
		/// </summary>
		/// <returns></returns>
		public object GetRemoteObject(string pName)
		{
			// A missing name, host or port is logged and gives null instead of throwing.
			if(pName == null) 
			{
				this.LogError("RemoteContextManager can't find an object if the given name is null (GetObject(null) is not a valid call");
				return null; 
			}
			if(Host == null) 
			{
				this.LogError("RemoteContextManager configured incorrectly, a Host name is needed in order to locate the remote context");
				return null; 
			}
			if(Port == null) 
			{
				this.LogError("RemoteContextManager configured incorrectly, a Port number is needed in order to locate the remote context");
				return null;
			}

			string objLocator = RemoteLinkName;
			if(objLocator != null)
			{
				if(!pName.StartsWith("/")) 
				{
					objLocator += "/";
				}
				objLocator += pName;
			}
			try
			{
				//now manually parse the config file.
				this.LogDebug("RemoteContextManager attempting to locate remote resource " + objLocator);
				// The config path mirrors the name with exactly one separator; root "cfg/" and
				// name "/svc" give "cfg/svc.config". A null ConfigRootDir throws here and is
				// logged by the outer catch.
				string cfgFile = ConfigRootDir;
				if(!pName.StartsWith("/"))
				{
					if(cfgFile.EndsWith("/")) { cfgFile += pName; }
					else { cfgFile = cfgFile + "/" + pName; }
				}
				else
				{
					if(cfgFile.EndsWith("/")) { cfgFile += pName.Substring(1);}
					else { cfgFile += pName; }
				}
				cfgFile += ".config";
				// The component configuration supplies only the proxy type; the location comes
				// from objLocator.
				Configuration.ComponentConfiguration compConfiguration = Context.ParseComponentConfiguration(cfgFile);
				if(compConfiguration != null)
				{
					try
					{
						Assembly asmbly = System.Reflection.Assembly.Load(compConfiguration.ComponentType.AssemblyName);
						//finally, return the proxy object
						return Activator.GetObject(asmbly.GetType(compConfiguration.ComponentType.ClassName), objLocator);
					}
					catch(Exception e)
					{
						this.LogError("RemoteContextManager failed to locate resource named " + objLocator + " in context, due to reflection or activation problems", e);
						// This rethrow is caught and logged again by the outer handler.
						throw e;
					}
				}
				else
				{
					this.LogError("RemoteContextManager could not locate resource named " + pName + " in context, No Configuration File Found", null);
					throw new ComponentConfigurationException("RemoteContextManager could not locate resource named " + pName + " in context with root at " + this.ConfigRootDir);
				}
			}
			catch(Exception ex)
			{
				this.LogError("RemoteContextManager failed to locate object " + objLocator + " due to : " ,ex);
				// Rethrowing with "throw ex" resets the stack trace to this method.
				throw ex;
			}
		}
	}
}
