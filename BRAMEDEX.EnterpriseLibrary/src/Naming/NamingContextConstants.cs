/*
 * String constants for the naming code: property-table keys, a default configuration file name,
 * local-context, remoting and sub-context keys, protocol values and a file extension. The class
 * holds no state, and its members are read through the type name.
 */
using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	public class NamingContextConstants
	{
		//the string constants defined in the property table
	    public const String APPLET = "Applet";
	    public const String AUTHORITATIVE = "Authoritative";
	    public const String BATCHSIZE = "BatchSize";
	    public const String DNS_URL = "DnsUrl";
	    public const String INITIAL_CONTEXT_FACTORY = "InitialContextFactory";
	    public const String INITIAL_CONTEXT_FACTORY_ASSEMBLY = "InitialContextFactoryAssembly";
	    public const String LANGUAGE = "Language";
	    public const String OBJECT_FACTORIES = "ObjectFactories";
	    public const String OBJECT_FACTORY_ASSEMBLIES = "ObjectFactoryAssemblies";
		public const String PROVIDER_URL = "ProviderUrl";
		public const String PROVIDER_PORT = "ProviderPort";
		public const String REFERRAL = "Referral";
	    public const String SECURITY_AUTHENTICATION = "SecurityAuthentication";
	    public const String SECURITY_CREDENTIALS = "SecurityCredentials";
	    public const String SECURITY_PRINCIPAL = "SecurityPrincipal";
	    public const String SECURITY_PROTOCOL = "SecurityProtocol";
	    public const String STATE_FACTORIES = "StateFactories";
	    public const String URL_PKG_PREFIXES = "UrlPkgPrefixes";


		/// <summary>
		/// Default initial file name; it ends in the same text as CONFIG_EXTENSION.
		/// </summary>
		public const String DEFAULT_INITIAL_FILE = "ondi.config";

		public const String LOCAL_CONTEXT_ROOT = "LocalContextRoot";
		public const String LOCAL_CONTEXT_LOGGER = "LocalContextLogger";
		public const String LOCAL_GLOBAL_ENTRIES = "LocalGlobalEntries";


		/// <summary>
		/// The Remoting* and Remote* constants form two parallel key sets, each with URL, port,
		/// protocol and channel name plus a separate configuration key.
		/// </summary>
		public const String REMOTING_URL = "RemotingUrl";
		public const String REMOTING_PORT = "RemotingPort";
		public const String REMOTING_PROTOCOL = "RemotingProtocol";
		public const String REMOTING_CHANNEL_NAME = "RemotingChannelName";  
		
		public const String REMOTING_CONFIGURATION = "RemotingConfiguration";
		
		public const String REMOTE_URL = "RemoteUrl";
		public const String REMOTE_PORT = "RemotePort";
		public const String REMOTE_PROTOCOL = "RemoteProtocol";
		public const String REMOTE_CHANNEL_NAME = "RemoteChannelName";

		public const String REMOTE_CONFIGURATION = "RemoteConfiguration";
		
		public const String SUB_CONTEXTS = "SubContexts";


		/// <summary>
		/// These two are values rather than keys, and both are lowercase.
		/// </summary>
		public const String REMOTING_PROTOCOL_TCP = "tcp";
		public const String REMOTING_PROTOCOL_HTTP = "http";

		/// <summary>
		/// Includes the leading dot, so "Sub" + CONFIG_EXTENSION gives "Sub.config".
		/// </summary>
		public const String CONFIG_EXTENSION = ".config";

	}
}
