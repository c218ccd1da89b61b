using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Messaging;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using BRAMEDEX.Common.Util;
using System.Runtime.Serialization.Formatters;
using BRAMEDEX.EnterpriseLibrary.Common.Logging;
using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;
using BRAMEDEX.EnterpriseLibrary.Naming.Factories;
using BRAMEDEX.EnterpriseLibrary.Naming.Spi;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Environment aware (jndi?) container which allows us to decouple contextual acces of
	/// different resources, which may be distributed or local.
	/// This Initial context class, will initialize, and expose all independant contexts defined 
	/// in a configuration file, as subcontexts, so it will serve as a lookup resource for all 
	/// other subcontexts.
	/// </summary>
	public class InitialContext : NamingContextConstants,INamingContext, IDisposable
	{
		#region Fields
        public const string CONTEXT_SETTINGS_KEY_NAME = "BRAMEDEX.EnterpriseLibrary.Naming.InitialContext";
        public const string CONTEXT_REMOTING_MONITOR_NAME = "BRAMEDEX/Remoting/Context/Monitor";
        public const string CONTEXT_REMOTE_LOOKUP_MANAGER_NAME = "BRAMEDEX/Remote/Context/Manager"; 

        private readonly object m_mutex = new object();
        private LogWriter mLogger = null;

		protected static InitialContext sInitialContext;
        protected Hashtable mRegisteredRemotingServices;
        private Hashtable mUnresolvedReferences;
        private StringCollection mInProcessComponents;
		protected IList mExceptionStack;
		protected bool gotDefault=false;
        protected INamingContext defaultInitCtx;
        private IChannelSender mClientChannel;
        private IChannelReceiver mServerChannel;
        protected string mInitialConfigurationFile = "ondi.config";

		protected Hashtable myProps;
		protected BindingTable myBindingTable;
		protected ContextTable mySubContexts;

		#endregion


        #region Properties

        public LogWriter Logger
        {
            get { return mLogger; }
        }

        public Hashtable RegisteredRemoteServices
        {
            get { return mRegisteredRemotingServices; }
        }

        #region Circular Referencing Memebers

        public Hashtable UnresolvedReferences
        {
            get { return mUnresolvedReferences; }
        }

        public void AddUnresolvedReference(String pName, String pReference)
        {
            if (mUnresolvedReferences == null)
            {
                mUnresolvedReferences = new Hashtable();
            }
            mUnresolvedReferences.Add(pName, pReference);
        }

        public void RemoveUnresolvedReferencesForNamedObject(string pName)
        {
            if (mUnresolvedReferences != null)
            {
                ArrayList lKeysToRemove = new ArrayList();

                foreach (object lobj in mUnresolvedReferences.Keys)
                {
                    String lKey = (String)lobj;
                    if (StringUtils.Contains(lKey, pName))
                    {
                        lKeysToRemove.Add(lKey);
                    }
                    else if (StringUtils.Contains((String)mUnresolvedReferences[lKey], pName))
                    {
                        lKeysToRemove.Add(lKey);
                    }
                }

                foreach (object obj in lKeysToRemove)
                {
                    String lRemovedKey = (String)obj;
                    Log(String.Format("Removing key {0} from unresolved references list because either the key or the value match a reference to invalid object named {1}", lRemovedKey, pName), null, LogLevel.Debug);
                    mUnresolvedReferences.Remove(lRemovedKey);
                }
            }
        }

        public bool IsInProcess(string pName)
        {
            if (mInProcessComponents == null)
                return false;
            if (!this.mInProcessComponents.Contains(pName))
                return false;
            return true;
        }

        public bool AddToInProcess(String name)
        {
            if (mInProcessComponents == null)
            {
                mInProcessComponents = new StringCollection();
            }
            if (mInProcessComponents.Contains(name))
            {
                return false;
            }
            else
            {
                mInProcessComponents.Add(name);
                return true;
            }
        }

        public void RemoveFromInProcess(String name)
        {
            if (mInProcessComponents != null)
            {
                mInProcessComponents.Remove(name);
            }
        }

        private void ResolveRemainingReferences()
        {
            if (mUnresolvedReferences != null && mUnresolvedReferences.Count > 0)
            {
                StringCollection lResolvedList = new StringCollection();

                foreach (object obj in mUnresolvedReferences.Keys)
                {
                    String lKey = (String)obj;
                    String lValue = (String)mUnresolvedReferences[lKey];
                    try
                    {
                        ComponentInitializer lComponent = new ComponentInitializer(lKey, lValue, ComponentInitializer.TYPE_REF);
                        object lRefObj = ComponentObjectFactory.GetReferencedObjectFromComponentInitializer(lComponent, this);

                        String lReferencedName = StringUtils.ExtractFromDelimiters(lKey, "[", "]");
                        String lPropName = lKey.Substring(lKey.LastIndexOf("]") + 1);

                        object lGroupObj = Lookup(lReferencedName);
                        if (lGroupObj != null)
                        {
                            PropertyInfo lPropInfo = lGroupObj.GetType().GetProperty(lPropName);

                            if (lPropInfo != null)
                            {
                                Log("Setting property " + lPropName + " on " + lReferencedName, null, LogLevel.Debug); 
                                lPropInfo.SetValue(lGroupObj, lRefObj, null);
                            }
                        }
                    }
                    catch (CircularReferenceException)
                    {
                        continue;
                    }
                    catch (Exception exc)
                    {
                        Log("Exception attempting to resolve circular reference", exc, LogLevel.Error); 
                    }
                    lResolvedList.Add(lKey);
                }

                foreach (String lKey in lResolvedList)
                {
                    mUnresolvedReferences.Remove(lKey);
                }
            }
        }

        #endregion

		public void AddException(Exception pExc)
		{
			if (mExceptionStack==null) mExceptionStack=new ArrayList();
			mExceptionStack.Add(pExc);
		}

		public void ClearExceptionStack()
		{
			mExceptionStack=null;
		}

		public IList Exceptions
		{
			get{return mExceptionStack;}
		}

		public INamingContext DefaultContext
		{
			get{return defaultInitCtx;}
		}

        /// <summary>
        /// Gets the remote link name form the intitial context environment settings, this is not the same as the 
        /// Remoting server name, which may or may not be enabled. This settings are for a remote client context, 
        /// which needs to connect to a server context that has remote access enabled.
        /// </summary>
        public string RemoteLinkName
        {
            get
            {
                //REMOTE_PORT: has to be defined otherwise link name is not defined
                //REMOTE_URL : has to be defined otherwise link name is not defined
                if (Environment[REMOTE_PORT] != null && Environment[REMOTE_URL] != null)
                {
                    if (Environment[REMOTE_PROTOCOL] == null)
                    {
                        Environment.Add(REMOTE_PROTOCOL, REMOTING_PROTOCOL_TCP); 
                    }

                    StringBuilder lRtn = new StringBuilder(); 
                    lRtn.Append(Environment[REMOTE_PROTOCOL]).Append(":");
                    lRtn.Append("/").Append("/");
                    lRtn.Append(Environment[REMOTE_URL]).Append(":");
                    lRtn.Append(Environment[REMOTE_PORT]);
                    return lRtn.ToString();
                }
                else
                    return null; 
            }
        }

        /// <summary>
        /// Gets the server link name for the current context environment settings, this part of the link name
        /// is a strictly local reference, it may be used by local contexts and components to link remote
        /// objects within their remoting context. Bear in mind that this will only resolve to a valid URI
        /// when there are objects hosted by a remoting server instance. 
        /// </summary>
        public string RemotingLinkName
        {
            get
            {
                //REMOTING_PORT: has to be defined otherwise link name is not defined
                if (Environment[REMOTING_PORT] != null)
                {
                    if (Environment[REMOTING_PROTOCOL] == null)
                    {
                        Environment.Add(REMOTING_PROTOCOL, REMOTING_PROTOCOL_TCP);
                    }

                    StringBuilder lRtn = new StringBuilder();
                    lRtn.Append(Environment[REMOTING_PROTOCOL]).Append(":");
                    lRtn.Append("/").Append("/");
                    lRtn.Append("localhost").Append(":");
                    lRtn.Append(Environment[REMOTING_PORT]);
                    return lRtn.ToString();
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Gets the remote context monitor URL, this might be used to pass on to remote client 
        /// contexts that need to keep track of the state of they server they are trying to communicate. 
        /// This URL points to the InitialContext CONTEXT_REMOTING_MONITOR_NAME resource, which is dinamically
        /// registered as a remote object by the server when an attempt to register remote resources is 
        /// performed during context initialization.
        /// </summary>
        public String RemoteContextMonitorUrl
        {
            get { return RemoteLinkName + "/" + CONTEXT_REMOTING_MONITOR_NAME; }
        }

        public IChannelSender RemotingClientChannel
        {
            get { return mClientChannel; }
        }

        public IChannelReceiver RemotingServerChannel
        {
            get { return mServerChannel; }
        }

        public String InitialConfigurationFile
        {
            get { return mInitialConfigurationFile; }
        }

        #endregion

        #region Construction
	    public InitialContext() : this(false)
		{ }

        protected InitialContext(bool lazy)
        {
            if (!lazy)
            {
                Init();
            }
        }

        /// <summary>
        /// Public constructor for the library's InitialContext class. Once the InitialContext is constructed
        /// you may call the Lookup method. If the object has not been initialized yet, the library will make sure that is 
        /// initialized properly before servicing any request. This day of age, and the multitude of support 
        /// bundles in machines that are almost impossible to control, might make for interesting of context
        /// failures, specially in remote object access within the ondi architecture (JMS for instance).
        /// In order to diligently initialize the context, it is preferred that you call the StaticInit() or 
        /// some equivalent method, once the app server is completely ready? 
        /// </summary>
        /// <param name="environment"></param>
        public InitialContext(Hashtable environment)
		{ 
			myProps=environment;
			Init();
		}

		/// <summary>
		/// Creates an instance of a NamingContext, takes a configuration file defining a naming environment, and allows you to look
		/// up for objects in that name space. This context will initialize, and expose all independant contexts defined 
		/// in a configuration file, as subcontexts.
		/// </summary>
		/// <param name="confFile"></param>
		public InitialContext(string confFile)
		{
            Init(confFile); 
		}

		/// <summary>
		/// Static method, lets you obtain or renew an instance of the singleton InitialContext class, which will serve as the
		/// central repository for all you context, naming, binding, and jndi needs
		/// </summary>
        public static void Reload()
		{
            Unload();
			StaticInit(sInitialConfigurationFile); 
		}

        /// <summary>
        /// Unloads the static instance of the InitializaContext class so that a new instance may be created
        /// WARNING: This will release all resources (if any) that are being held by the static Context.
        /// </summary>
        public static void Unload()
        {
            if (sInitialContext != null)
            {
                sInitialContext.Dispose();
            }
		    sInitialContext = null;
		}

        #endregion

        ~InitialContext()
        {
            Dispose(false);
        }

        #region Private Methods
	    protected void Init()
		{
		    string lFile = ConfigurationManager.AppSettings[CONTEXT_SETTINGS_KEY_NAME];
		    Init(string.IsNullOrEmpty(lFile) ? DEFAULT_INITIAL_FILE : lFile);
		}

	    protected void Init(String confFile)
		{
            ClearExceptionStack();

            if (myProps == null)
            {
                try
                {
                    mInitialConfigurationFile = confFile;
                    ContextConfiguration conf = ContextConfigurationParser.ParseContextConfiguration(mInitialConfigurationFile);
                    if (conf != null)
                    {
                        conf.ResolveReferences();

                        this.AddToEnvironment(LOCAL_CONTEXT_ROOT, conf.RootDirectory);

                        if (conf.Environment != null)
                        {
                            foreach (String lKey in conf.Environment.Keys)
                            {
                                AddToEnvironment(lKey, conf.Environment[lKey]);
                            }
                        }
                        
                        if (conf.LoggerConfigurationFile != null)
                        {
                            AddToEnvironment(LOCAL_CONTEXT_LOGGER, conf.LoggerConfigurationFile);
                            try
                            {
                                //create the logger object
                                FileConfigurationSource source = new FileConfigurationSource(conf.LoggerConfigurationFile); 
                                LogWriterFactory logFactory = new LogWriterFactory(source);
                                mLogger = logFactory.Create();
                                LogEntry lEntry = new LogEntry();
                                lEntry.Message = "Initialized logger on InitialContext";
                                lEntry.Categories = new List<string>();
                                lEntry.Categories.Add(LoggingObjectBase.GetLevelCategoryName(LogLevel.Information)); 
                                lEntry.TimeStamp = DateTime.Now;

                                mLogger.Write(lEntry);
                            }
                            catch (Exception exc)
                            {
                                AddException(exc); 
                            }
                        }

                        if (conf.GlobalEntries != null)
                        {
                            AddToEnvironment(LOCAL_GLOBAL_ENTRIES, conf.GlobalEntries);
                        }

                        if (conf.SubContexts != null && conf.SubContexts.Count > 0)
                        {
                            //We have found a Subcontext node, which includes a set of initializers, new or overriden, subdirectories
                            AddToEnvironment(SUB_CONTEXTS, conf.SubContexts);
                        }

                        if(Environment == null || Environment[OBJECT_FACTORIES] == null)
                        {
                            IList lFactories = new ArrayList();
                            lFactories.Add(new ClassAssemblyPair("BRAMEDEX.EnterpriseLibrary.Naming.Factories.DefaultNamingObjectFactory"));
                            AddToEnvironment(OBJECT_FACTORIES, lFactories); 
                        }

                        if (Environment == null || Environment[INITIAL_CONTEXT_FACTORY] == null)
                        {
                            AddToEnvironment(INITIAL_CONTEXT_FACTORY, new ClassAssemblyPair("BRAMEDEX.EnterpriseLibrary.Naming.Factories.DefaultNamingContextFactory"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    AddException(ex); 
                }
            }

            try
            {
                if (myProps[SUB_CONTEXTS] != null)
                {
                    foreach (string confKey in ((Hashtable) myProps[SUB_CONTEXTS]).Keys)
                    {
                        object subCtxCnf = ((Hashtable) myProps[SUB_CONTEXTS])[confKey];

                        INamingContext subContext = null;

                        if (subCtxCnf is string)
                        {
                            Hashtable subCtxEnv = new Hashtable();
                            subCtxEnv.Add(INITIAL_CONTEXT_FACTORY, myProps[INITIAL_CONTEXT_FACTORY]);
                            subCtxEnv.Add(INITIAL_CONTEXT_FACTORY_ASSEMBLY, myProps[INITIAL_CONTEXT_FACTORY_ASSEMBLY]);
                            string subCtxCnfFileStr = (string)
                                ContextValueParser.GetStringDefinedObject(myProps, null, (string) subCtxCnf, typeof(string));
                            subCtxEnv.Add(CONTEXT_SETTINGS_KEY_NAME, subCtxCnfFileStr);

                            try
                            {
                                subContext = NamingManager.GetInitialContext(subCtxEnv);

                                if (subContext != null)
                                {
                                    if (mySubContexts == null)
                                    {
                                        mySubContexts = new ContextTable();
                                    }
                                    mySubContexts.Add(confKey, subContext);

                                    //Debug: Let debug know that we were able to initialize a subcontext
                                    Log(
                                        "Successfull initialization of subcontext named " + confKey + ", using config file " +
                                        subCtxCnfFileStr, null, LogLevel.Debug);
                                }
                                else
                                {
                                    Log("Error initializing subcontext named " + confKey + " make sure the configuration points " +
                                        "to the correct path", null, LogLevel.Warning); 
                                }
                            }
                            catch (Exception e)
                            {
                                Log(
                                    "Error initializing subcontext named " + confKey + " the exception is : ",
                                    e,
                                    LogLevel.Error); 
                                AddException(e);
                            }
                        }
                        else if (subCtxCnf is ComponentInitializer)
                        {
                            ComponentInitializer candidateCfg = (ComponentInitializer) subCtxCnf;

                            subContext = CreateSubcontext((string) candidateCfg.Value);
                        }
                        if (subContext != null && confKey.ToLower().Equals("initial"))
                        {
                            this.defaultInitCtx = subContext;
                        }
                    }
                }

                bool lRemotingServerConfigured = false;
                if (myProps[REMOTING_PORT] != null)
                {
                    //Connect the server
                    try
                    {
                        if (!myProps.ContainsKey(REMOTING_PROTOCOL))
                        {
                            myProps.Add(REMOTING_PROTOCOL, REMOTING_PROTOCOL_TCP);
                        }

                        if (StringUtils.CompareToIgnoreCase((string) myProps[REMOTING_PROTOCOL], REMOTING_PROTOCOL_TCP) == 0)
                        {
                            BinaryServerFormatterSinkProvider lServFormatter = new BinaryServerFormatterSinkProvider();
                            lServFormatter.TypeFilterLevel = TypeFilterLevel.Full;
                            BinaryClientFormatterSinkProvider lCliFormatter = new BinaryClientFormatterSinkProvider();
                            IDictionary lProps = new Hashtable();
                            lProps["port"] = myProps[REMOTING_PORT];

                            if (this.Environment[REMOTING_CHANNEL_NAME] != null)
                            {
                                lProps["name"] = (String) this.Environment[REMOTING_CHANNEL_NAME];
                            }

                            //Register the remoting server channel
                            mServerChannel = new TcpChannel(lProps, lCliFormatter, lServFormatter);
                            ChannelServices.RegisterChannel(mServerChannel, true);
                            lRemotingServerConfigured = true;

                            //Debug: Let debug know that we are setting up remoting
                            Log(
                                "Successfull setup of Remoting SERVER on initial context [Port = " +
                                myProps[REMOTING_PORT] +
                                ", channelName = " + myProps[REMOTING_CHANNEL_NAME] +
                                ", type " + myProps[REMOTING_PROTOCOL], null, LogLevel.Debug); 
                        }
                        else
                        {
                            Log(
                                "Only tcp protocol is supported for remoting at this point, could not create " +
                                myProps[REMOTING_PROTOCOL] + " remoting not running", null, LogLevel.Warning); 
                        }
                    }
                    catch (Exception e)
                    {
                        Log(
                            "Encountered an error while setting up remoting on port " + myProps[REMOTING_PORT] +
                            " thru channel of type " + myProps[REMOTING_PROTOCOL] + "]", e, LogLevel.Warning); 
                        AddException(e); 
                    }
                }
                else if (myProps[REMOTING_CONFIGURATION] != null)
                {
                    try
                    {
                        RemotingConfiguration.Configure((string) myProps[REMOTING_CONFIGURATION], true);
                        lRemotingServerConfigured = true;

                        //Debug: Let debug know that we are setting up remoting
                        Log(
                            "Successfull setup of Remoting SERVER on initial context [configuration file = " +
                            (string) myProps[REMOTING_CONFIGURATION] + "]", null, LogLevel.Debug); 
                    }
                    catch (Exception e)
                    {
                        Log(
                            "Failed to configure remoting from configuration file : " + myProps[REMOTING_CONFIGURATION],
                            e,
                            LogLevel.Warning); 
                        AddException(e);
                    }
                }

                //If we have remoting on then we regsiter both the monitor [for context clients] and components configured for remoting access
                if (lRemotingServerConfigured)
                {
                    //NOTE: In order, to take advantage of marshalling back and forth formatted messages over a channel passed in as a method parameter
                    //on a remote object, you need to make sure that the server AND the client have been configured to listen for incoming messages
                    //as well as sending them. The way this occurs is that you instantiate a tempory TcpChannel with a port of zero (0) so its
                    //client only, and pass it into the object registration to let the client know that he can   
                    IChannelSender lTempClientChannel = null; 
                    try
                    {
                        //Debug: Let debug know that we are setting up remoting
                        BinaryServerFormatterSinkProvider lServFormatter = new BinaryServerFormatterSinkProvider();
                        lServFormatter.TypeFilterLevel = TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider lCliFormatter = new BinaryClientFormatterSinkProvider();
                        IDictionary lProps = new Hashtable();
                        lProps["port"] = 0;
                        lProps["name"] =  "TemporaryRemotingContextClient";
                        lTempClientChannel = new TcpChannel(lProps, lCliFormatter, lServFormatter);

                        //We want to debug this call to the remoting container, as it might be consume considerable resoruces when looking up a large number of objects
                        Log("Registered temporary remoting client to initialize remote objects.", null, LogLevel.Debug);
                        ChannelServices.RegisterChannel(lTempClientChannel, true);

                        //Create the Remote context monitor and any configured objects marked as remote
                        //As we can see from the above, this is a point of action for registering remote objects and monitor objects
                        //accessible from remote clients, this is why we keep references of remoting errors, and try to keep remote 
                        //objects well declared!
                        DirectoryInfo idir = new DirectoryInfo((string)this.myProps[LOCAL_CONTEXT_ROOT]);
                        this.RegisterRemoteComponents(idir);

                        if (mRegisteredRemotingServices != null)
                        {
                            //Only if there are remoting services do we bother to add a monitor
                            this.RegisterRemotingContextMonitor();
                        }
                        Log("Successfully registered remote objects from context ", null, LogLevel.Debug);
                    }
                    catch (Exception e)
                    {
                        Log(
                            "Failed to configure remoting from configuration when attempting to register remote objects ",
                            e,
                            LogLevel.Warning); 
                        AddException(e);
                    }
                    finally
                    {
                        if (lTempClientChannel != null)
                        {
                            //Once we are done with the registration, we destroy the temp client channel, but since we need to regiter and de-register the channel
                            //each time we create a context, it might cause problems if we intend to run multiple contexts/servers
                            ChannelServices.UnregisterChannel(lTempClientChannel);
                            Log("Un-Registered temporary remoting client after initializing remote objects.", null, LogLevel.Debug); 
                        }
                        lTempClientChannel = null;
                    }
                }


                //if we have a Linkname we construct a local client for the 
                //remote specified:port, which will be mapped as a local mount portion
                //otherwise we skip this portion of the code.
                if (this.myProps[REMOTE_URL] != null && this.myProps[REMOTE_PORT] != null)
                {
                    //Debug: Let debug know that we are setting up remoting
                    try
                    {
                        BinaryServerFormatterSinkProvider lServFormatter = new BinaryServerFormatterSinkProvider();
                        lServFormatter.TypeFilterLevel = TypeFilterLevel.Full;
                        BinaryClientFormatterSinkProvider lCliFormatter = new BinaryClientFormatterSinkProvider();
                        IDictionary lProps = new Hashtable();
                        lProps["port"] = 0;
                        if (this.Environment[REMOTE_CHANNEL_NAME] != null)
                        {
                            lProps["name"] = (String)this.Environment[REMOTE_CHANNEL_NAME];
                        }
                        mClientChannel = new TcpChannel(lProps, lCliFormatter, lServFormatter);
                        ChannelServices.RegisterChannel(mClientChannel, true);

                        //We also need to create a special resource llocator for the remote context
                        //And bind it as a remote lookup service thru the Lookup method in Context

                        RemoteContextManager lMgr = new RemoteContextManager();
                        lMgr.Port = (String) this.myProps[REMOTE_PORT];
                        lMgr.Host = (String)this.myProps[REMOTE_URL];
                        lMgr.Protocol = (String) this.myProps[REMOTE_PROTOCOL];
                        lMgr.ConfigRootDir = this.ContextRootDirectory;
                        lMgr.Context = this;
                        lMgr.Logger = this.Logger; 

                        this.Bind(CONTEXT_REMOTE_LOOKUP_MANAGER_NAME, lMgr);

                        Log(
                            "Successfull setup of Remoting CLIENT on initial context [Port = " +
                            myProps[REMOTE_PORT] + ", channelName = " + myProps[REMOTE_CHANNEL_NAME] +
                            ", type " + myProps[REMOTE_PROTOCOL] + "]", null, LogLevel.Debug); 
                    }
                    catch (Exception e)
                    {
                        mClientChannel = null;
                        Log(
                            "Encountered an error while setting up remoting client for " + myProps[REMOTE_PORT] +
                            " thru channel of type " + myProps[REMOTE_PROTOCOL], e, LogLevel.Warning); 
                        AddException(e);
                    }
                }
                else
                {
                    if (myProps[REMOTE_CONFIGURATION] != null)
                    {
                        //If no listener, specific config was found.. then apply the default listener file
                        try
                        {
                            RemotingConfiguration.Configure((string) myProps[REMOTE_CONFIGURATION], true); 
                        }
                        catch (Exception e)
                        {
                            Log(
                                "Failed to configure remote listeners from configuration file : " + myProps[REMOTE_CONFIGURATION],
                                e,
                                LogLevel.Warning); 
                            AddException(e);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddException(e);
            }

			if (defaultInitCtx!=null)
			{
				gotDefault=true;
			}
		}

        #region Static Members

        private static object s_mutex = new object();

        private static string sInitialConfigurationFile = null;

	    public static InitialContext StaticContext
		{
			get{StaticInit(); return sInitialContext;}
		}

        public static Hashtable GlobalEntries
        {
            get
            {
                return (Hashtable)InitialContext.StaticContext.Environment[LOCAL_GLOBAL_ENTRIES];
            }
        }

        public Hashtable ContextGlobalEntries
        {
            get
            {
                return (Hashtable)this.Environment[LOCAL_GLOBAL_ENTRIES];
            }
        }

        public void Log(String message, Exception exception, LogLevel logLevel)
        {
            if (mLogger!=null)
            { 
                LogEntry lEntry = new LogEntry();
                lEntry.Message = (message == null) ? string.Empty : message;
                lEntry.Categories = new List<string>(); 
                lEntry.Categories.Add(LoggingObjectBase.GetLevelCategoryName(logLevel));
                lEntry.Win32ThreadId = System.Threading.Thread.CurrentThread.Name;
                lEntry.TimeStamp = DateTime.Now;

                if (exception != null)
                {
                    lEntry.Message += "; " + System.Environment.NewLine + "\tException: " + exception.Message + System.Environment.NewLine
                                      + "\tStacktrace: " + exception.StackTrace;
                }
                mLogger.Write(lEntry);
            }
        }

		/// <summary>
		/// Static method, lets you obtain or renew an instance of the singleton InitialContext class, which will serve as the
		/// central repository for all you context, naming, binding, and jndi needs, with an explicit initial configuration file.
		/// </summary>
		public static void StaticInit(String initFile)
		{
            sInitialConfigurationFile = initFile; 
			StaticInit();
		}

		public static void StaticInit()
		{
			if (sInitialContext==null)
			{
                lock (s_mutex)
                {
                    if (sInitialContext == null)
                    {
                        try
                        {
                            if (sInitialConfigurationFile == null)
                            {
                                sInitialContext = new InitialContext();
                            }
                            else
                            {
                                sInitialContext = new InitialContext(sInitialConfigurationFile);
                            }
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                }
			}
		}
		/// <summary>
		/// Indicates whether the StaticContext has been initialized or not
		/// </summary>
		public static bool Initialized
		{
			get
			{
				if (sInitialContext==null) return false;
				return true;
			}
		}
		/// <summary>
		/// Static method, retrieves a particular instance of a NamingContext, from the static InitialContext singleton
		/// </summary>
		/// <returns>INamingContext</returns>
		public static INamingContext GetContext()
		{
			return InitialContext.GetContext(null);
		}
		/// <summary>
		/// Static method, retrieves a particular instance of a NamingContext, from the static InitialContext singleton
		/// </summary>
		/// <param name="name">Name specifier configured in the environment's sub-context</param>
		/// <returns>INamingContext</returns>
		public static INamingContext GetContext(String name)
		{
		    StaticInit();
		    if (name == null)
			{
				return InitialContext.StaticContext.DefaultContext;
			}
			else
			{
				return InitialContext.StaticContext.mySubContexts[name];
			}
		}
        #endregion

		/// <summary>
		/// Lets us know if the binding table currently in use for this context has been instantiated
		/// </summary>
		protected void CheckBindingTable()
		{
			if (myBindingTable==null)
			{
				myBindingTable=new BindingTable();
			}
		}
		/// <summary>
		/// Takes a file as an argument and will parse it for component configuration instructions. The
		/// component information will be respectively initialized.
		/// </summary>
		/// <param name="fileName">The path passed to this method is the absolute path to the configuration 
		/// file to be initialized. If a file was not found, a NamingException will be thrown</param>
		/// <returns>ComponentConfiguration Object</returns>
		public ComponentConfiguration ParseComponentConfiguration(String fileName)
		{
		    ComponentConfiguration lConf = ComponentConfigurationParser.ParseComponentConfiguration(fileName);
		    if (lConf != null)
		    {
		        //If we are trying to parse an assembly name that needs environment props, e.g. ${CONTEXT_ROOT}/common/dataaccess.dll
		        //Then we need to parse the value on the fly
		        if (StringUtils.Contains(lConf.ComponentType.AssemblyName, "${"))
		        {
		            lConf.ComponentType.AssemblyName =
		                (string)
		                ContextValueParser.GetStringDefinedObject(this.Environment, this, lConf.ComponentType.AssemblyName,
		                                                          typeof(string));
		        }
		    }
		    return lConf;
		}

		/// <summary>
		/// This class does the bookeeping of all remote resources initialized during the context initialization
		/// process. For every resource that has been declared as remote, it will create a special remote object
		/// as a remoting wrapper of the already initialized singleton object. It will bind that wrapper object 
		/// to the variable mRegisteredRemotingServices, in such a way that a remote ASP.NET client  may some day
		/// be able to use a local instance of its own config file, and compile a list of remote resources he 
		/// wishes to have access to.. client ==> grabs ondi.config for this server, asp.net binds context 
		/// resources to its ondi.config, and together the 2 contexts are able to syncronize proxies and aspx back end
		/// object references for control purposes
		/// </summary>
		private void RegisterRemotingContextMonitor()
		{
            Log("Registering RemotingContextMonitor ...", null, LogLevel.Information); 

            Type shareType = typeof(RemotingContextMonitor);
            System.Runtime.Remoting.WellKnownServiceTypeEntry wkse_single
                = new WellKnownServiceTypeEntry(shareType.FullName,
                                                shareType.Assembly.FullName,
                                                CONTEXT_REMOTING_MONITOR_NAME,
                                                WellKnownObjectMode.Singleton);

            RemotingConfiguration.RegisterWellKnownServiceType(wkse_single);
		}

        private void RegisterRemoteComponents(DirectoryInfo sourceDir)
        {
            FileInfo[] lFiles = sourceDir.GetFiles();
            foreach (FileInfo lFile in lFiles)
            {
                string lFName = StringUtils.BackToForwardSlash(lFile.FullName);
                if (lFName.EndsWith(CONFIG_EXTENSION))
                {
                    ComponentConfiguration lConf = ParseComponentConfiguration(lFile.FullName);
                    if (lConf != null && lConf.Remoting != null)
                    {
                        lFName = StringUtils.Delete(lFName, CONFIG_EXTENSION);
                        lFName = StringUtils.Delete(lFName, StringUtils.BackToForwardSlash(ContextRootDirectory) + "/");

                        try
                        {
                            Assembly lAssembly = Assembly.Load(lConf.ComponentType.AssemblyName);
                            if (lAssembly != null)
                            {
                                Type lType = lAssembly.GetType(lConf.ComponentType.ClassName);
                                Type lMBRType = typeof(System.MarshalByRefObject);

                                if (lType != null && lMBRType.IsAssignableFrom(lType))
                                {
                                    System.Runtime.Remoting.WellKnownServiceTypeEntry lWKSE_Single;

                                    if (lConf.Remoting.ObjectMode.ToLower().Equals("singleton"))
                                    {
                                        //This is a singleton mode object
                                        lWKSE_Single
                                            = new WellKnownServiceTypeEntry(lType.FullName,
                                                                            lType.Assembly.FullName,
                                                                            lFName,
                                                                            WellKnownObjectMode.Singleton);
                                        RegisterRemoteEntry(lWKSE_Single, lFName, lConf);
                                        Log("Registered remoting object " + lFName + " as a Singleton object", null, LogLevel.Information); 
                                    }
                                    else if (lConf.Remoting.ObjectMode.ToLower().Equals("singlecall"))
                                    {
                                        //This is a singlecall mode object
                                        WellKnownServiceTypeEntry lWKSE_SCall
                                            = new WellKnownServiceTypeEntry(lType.FullName,
                                                                            lType.Assembly.FullName,
                                                                            lFName,
                                                                            WellKnownObjectMode.SingleCall);
                                        RegisterRemoteEntry(lWKSE_SCall, lFName, lConf);
                                        Log("Registered remoting object " + lFName + " as a SingleCall object", null, LogLevel.Information);
                                    }
                                    else
                                    {
                                        Log(
                                            "Could not Register remoting object " + lFName + " because object mode " +
                                            lConf.Remoting.ObjectMode + " is not a valid mode", null, LogLevel.Warning); 
                                    }
                                }
                                else
                                {
                                    Log(
                                        "Could not Register remoting object " + lFName + " because object type " + lType +
                                        " is either null or not assignable to MarshalByRefObject", null, LogLevel.Warning); 
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log("Could not Register remoting object " + lFName + " an exception was caught", e, LogLevel.Error); 
                        }
                    }
                }
            }
            DirectoryInfo[] dirs = sourceDir.GetDirectories();
            foreach (DirectoryInfo dir in dirs)
            {
                this.RegisterRemoteComponents(dir);
            }
        }

        /// <summary>
        /// Rerferes remotingly to declared remote sources taago t helps to register the remoting object on the server
        /// proces side, and it also binds a marhsal by reference object on the client side so that it may sense disconnect/connect
        /// events so we may have to re-initialize the remote context
        /// </summary>
        /// <param name="entry"></param>
        /// <param name="componentName"></param>
        /// <param name="conf"></param>
        private void RegisterRemoteEntry(WellKnownServiceTypeEntry entry, String componentName, ComponentConfiguration conf)
        {
            RemotingConfiguration.RegisterWellKnownServiceType(entry);

            //Well then, we register the remote object, and we reflect copy on the proxy object so that the proxy's properties
            //are equal to the object properties, we do this so if the remote proxy object reference does not reflect the 
            //original, references to the proxy should automatically update.. look again.. this is because by default the remoting configures
            //to use singleton bindings so its the same real object anyways?
            object ctxObj = this.Lookup(componentName);
            if (ctxObj != null)
            {
                //We are able to initialize the remote reference, so type match will not be a problem
                //We now need to set local component, to remote proxy reference to component property (if any at all)
                //And conf will give us back all the information that is enough to perform reflection operations
                if (conf != null)
                {
                    try
                    {
                        string lPath = componentName;
                        //URI = protocol = "://" + server + ":" + port + "/" + "path" + entryName/componentName
                        String lLinkName = this.RemotingLinkName;
                        if (lLinkName != null)
                        {
                            if (!lPath.StartsWith("/"))
                            {
                                lPath = "/" + lPath;
                            }
                            lPath = lLinkName + lPath;
                        }

                        Assembly lAssemblyInfo = Assembly.Load(conf.ComponentType.AssemblyName);
                        Type lType = lAssemblyInfo.GetType(conf.ComponentType.ClassName);
                        // Create an instance of the remote object [this is client code at this point] and cast to your base type   
                        //Its up to the client to know this is remote..
                        object lRemObj = Activator.GetObject(lType, lPath); 
                        if (conf.Properties != null && conf.Properties.Count > 0)
                        {
                            foreach (ComponentInitializer propInit in conf.Properties)
                            {
                                PropertyInfo pInfo = lType.GetProperty(propInit.Name);
                                object value = pInfo.GetValue(ctxObj, null);
                                pInfo.SetValue(lRemObj, value, null);
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Log("Could not initialize remoting resource named " + componentName + " in context, due to reflection or activation problems", exc, LogLevel.Error); 
                        throw exc;
                    }
                }
            }
            if (this.mRegisteredRemotingServices == null)
            {
                mRegisteredRemotingServices = new Hashtable();
            }
            this.mRegisteredRemotingServices.Add(componentName, conf);
        }

        #region IContext Implementation
        public Object Lookup(IName pName)
        {
            CheckBindingTable();
			if (pName == null)
                return null;
            Binding lBind = myBindingTable[pName.ToString()];
            if (lBind != null)
			{
				return lBind.Object;
			}
			else
			{
				lock (m_mutex) 
				{
				    lBind = myBindingTable[pName.ToString()];
					if (lBind!=null) 
					{
						return lBind.Object;
					}

					//Circ Refernece check here

					if (!this.AddToInProcess(pName.ToString()))
					{
						throw new CircularReferenceException("Circular reference constraint violated while doing lookup on " + pName.ToString());
					}
					
					object lobj = null;

					try
					{
						lobj = NamingManager.GetObjectInstance(null, pName, this, Environment); 
					}
					catch (Exception e)
					{
                        Log("InitialContext threw exception while doing lookup on object named " + pName.ToString(), e, LogLevel.Error); 
						throw e;
					}
					finally
					{
						if (lobj != null)
						{
							Bind(pName,lobj);
						}
						this.RemoveFromInProcess(pName.ToString());

						//Circ Refernece Resolve
						this.ResolveRemainingReferences();
					}

					return lobj;
				}			
			}
		}

		/// <summary>
		/// This is a default implementation of the naming lookup, which will not indicate whether you got the the 
        /// object from the local context, from the subclass or from a distributed source?
		/// </summary>
		/// <param name="pName">String containing the name you want to look for in the current configuration</param>
        /// <returns></returns>
		public Object Lookup(String pName)
		{
            if (StringUtils.Contains(pName, ":"))
            {
                return this.LookupLink(pName);
            }
            CompositeNameParser lParser = new CompositeNameParser();
            return Lookup(lParser.Parse(pName));
        }

        /// <summary>
        /// Compensates the realization of remote objects with just the naming portion 
        /// of the name (this.ns1/admin.naming.IInit-> /admin.naming.IInit) by 
        /// attching the full status link name of the object, whatever the naming
        /// server provided as an object path for a naming specifier i.e. 
        /// tcp://machine_name:port/naming.IInit
        /// is this correct?
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Object LookupLink(IName name)
        {
            StringBuilder lName = new StringBuilder(); 
            String lLinkName = this.RemoteLinkName;
            if (lLinkName != null)
            {
                lName.Append(lLinkName);

                String lPath = name.ToString();
                if (!lPath.StartsWith("/"))
                {
                    lPath = "/" + lPath;
                }
                lName.Append(lPath);
                return this.LookupLink(lName.ToString()); 
            }
            return null; 
        }

		public Object LookupLink(String name)
        {
            if (!StringUtils.Contains(name, ":"))
            {
                //No protocol given, try to attach the one (defined within this context's server tag?
                //. links to certain resource
                String lLinkName = RemoteLinkName;
                if (lLinkName != null)
                {
                    if (!name.StartsWith("/"))
                    {
                        name = "/" + name;
                    }
                    name = lLinkName + name;
                }
            }


            //NOTE: at this point name is looking just like this
            //tcp://machine_name:port/componentName
            //so we need to lookup in the config file the object that 
            //will make reflection on OUR ATTEMPT FOR A RETRIEVAL FROM THE DUPLICATE NAMING
            //AUTHORITY,......... it should be a lot easier, but lets give it a swing for now

            if (StringUtils.Contains(name, ":"))
            {
                string lPath;
                lPath = name.Substring(name.LastIndexOf(":") + 1);
                lPath = lPath.Substring(lPath.IndexOf("/"));
                //And now.. we check the file name, and convert it to "WINDOWS" format
                string lPath2 = StringUtils.ForwardToBackSlash(lPath);

                //and just add the ondi.config to look for a configuration file for the object, under the local base directory
                //which is the context 
                lPath2 = this.ContextRootDirectory + lPath2 + CONFIG_EXTENSION;

                //And if we have an object and its configured for remoting,  make a lookup to the remote object
                ComponentConfiguration lConf = ParseComponentConfiguration(lPath2);

                if (lConf != null)
                {
                    try
                    {
                        Assembly lAssemblyInfo = Assembly.Load(lConf.ComponentType.AssemblyName);
                        Type lType = lAssemblyInfo.GetType(lConf.ComponentType.ClassName);

                        // Create an instance of the remote object [this is client code at this point] and cast to your base type       
                        return Activator.GetObject(lType,
                                                   name);
                    }
                    catch (Exception exc)
                    {
                        Log("Could not load resource named " + name + " in context, due to reflection or activation problems", exc, LogLevel.Error); 
                        return null;
                    }
                }
                else
                {
                    Log("Could not locate resource named " + name + " in context, No Configuration File Found", null, LogLevel.Error); 
                    return null;
                }
            }
            else
            {
                Log("Could not locate resource named " + name + " in context, Invalid Name", null, LogLevel.Error); 
                return null;
            }
        }

		public INamingContext GetSubcontext(IName name)
		{
            if (this.mySubContexts != null && mySubContexts.Contains(name.ToString()))
			{
                return this.mySubContexts[name.ToString()];
			}
			else
				return null;
		}

		public INamingContext GetSubcontext(String name)
		{
			CompositeNameParser lParser = new CompositeNameParser();
			return GetSubcontext(lParser.Parse(name));
		}

		public INamingContext GetSubcontext()
		{
			return GetSubcontext("initial");
		}

		public object AddToEnvironment(string propName, object propVal)
		{
            if ( string.IsNullOrEmpty(propName))
            {
                throw new NamingException("Attempting to add a property with an empty name to the environment"); 
            }
            object lRtn;
            lock (m_mutex)
            {
                if (myProps == null) 
                    myProps = new Hashtable();
                lRtn=null;
                if (myProps.ContainsKey(propName))
                {
                    lRtn=myProps[propName];
                    myProps.Remove(propName);
                }
                myProps.Add(propName,propVal);
            }
			return lRtn;
		}

		public object RemoveFromEnvironment(string propName)
		{
            if (string.IsNullOrEmpty(propName))
            {
                throw new NamingException("Attempting to remove a property with an empty name to the environment"); 
            }

            object lRtn = null;
			if (myProps!=null)
			{
			    lock (m_mutex)
			    {
			        if (myProps.ContainsKey(propName))
			        {
			            lRtn = myProps[propName];
			        }
			        myProps.Remove(propName);
			    }
			}
			return lRtn;
		}

		public Hashtable Environment
		{
			get{return myProps;}
		}

        public string ContextRootDirectory
        {
            get
            {
                return ((string)myProps[LOCAL_CONTEXT_ROOT]);
            }
        }

		public string NameInNamespace
		{
			get{return null;}
		}

		public void Bind(IName name, object obj)
		{
			if (name==null || name.GetAll().Count==0)
            {
                throw new NamingException("Attempting to bind an object with an empty name"); 
			}
			Bind(name.ToString(),obj);
		}

		public void Bind(String name, object obj)
		{
            if ( string.IsNullOrEmpty(name))
            {
                throw new NamingException("Attempting to bind an object with an empty name"); 
            }

			Type lType=obj.GetType();

			Binding lBinding=new Binding(
				name,
				lType.FullName,
				lType.Assembly.FullName,
				obj
                );

			CheckBindingTable();

			myBindingTable.Add(name,lBinding);
		}

		public void ReBind(IName name, object obj)
		{
			Bind(name, obj);
		}

		public void ReBind(String name, object obj)
		{
			Bind(name, obj);
		}

		public void UnBind(IName name)
		{
			UnBind(name.ToString());
		}

		public void UnBind(String name)
		{
            if ( string.IsNullOrEmpty(name))
            {
                throw new NamingException("Attempting to unbind an object with an empty name"); 
            }

			CheckBindingTable();
			myBindingTable.Remove(name);
		}

		public void Rename(IName oldName, IName newName)
		{
			Rename(oldName.ToString(), newName.ToString());
		}

		public void Rename(String oldName, String newName)
		{
		    if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(newName))
		    {
		        throw new NamingException("Attempting to rename an object with an empty name");
		    }

		    CheckBindingTable();
		    object lObj = null;
		    if (myBindingTable.Contains(oldName))
		    {
		        lObj = myBindingTable[oldName].Object;
		        UnBind(oldName);
		    }
		    else
		    {
		        throw new NamingException("Attempting to rename an object that is not bound: " + oldName);
		    }
		    Bind(newName, lObj);
		}

		public void Close()
		{
		}

		public IName ComposeName(IName name, IName prefix)
		{
			return name.AddAll(0, prefix);
		}

		public string ComposeName(string name, string prefix)
		{
			CompositeName lName=new CompositeName(name);
			return lName.AddAll(0,new CompositeName(prefix)).ToString();
		}

		public INamingContext CreateSubcontext(IName name)
		{
			INamingContext lCtx = null; 

			//use hastable fields to pass as Environment
			Hashtable lEnv=new Hashtable();

            lEnv.Add(INITIAL_CONTEXT_FACTORY, myProps[INITIAL_CONTEXT_FACTORY]);
            lEnv.Add(INITIAL_CONTEXT_FACTORY_ASSEMBLY, myProps[INITIAL_CONTEXT_FACTORY_ASSEMBLY]);

            object lConfigHolder = Lookup(name);
            if (lConfigHolder != null && lConfigHolder is SubContextConfiguration)
            {
                //Well then.. this is a special configured subcontext with its own properties
                lEnv.Add(CONTEXT_SETTINGS_KEY_NAME, ((SubContextConfiguration)lConfigHolder).ConfigurationFile);
                if (StringUtils.NotEmpty(((SubContextConfiguration)lConfigHolder).FactoryClass))
                {
                    lEnv[INITIAL_CONTEXT_FACTORY] = ((SubContextConfiguration)lConfigHolder).FactoryClass;
                }
                if (StringUtils.NotEmpty(((SubContextConfiguration)lConfigHolder).FactoryAssembly))
                {
                    lEnv[INITIAL_CONTEXT_FACTORY_ASSEMBLY] = ((SubContextConfiguration)lConfigHolder).FactoryAssembly;
                }
            }

			lCtx = NamingManager.GetInitialContext(lEnv); 
			
			if (lCtx!=null)
			{
				if (mySubContexts == null)
				{
					mySubContexts=new ContextTable();
				}
				if (mySubContexts.Contains(name.ToString()))
				{
					mySubContexts[name.ToString()]=lCtx;
                    //Debug: Let debug know that we were able to initialize a subcontext
                    Log("Successfull (overriden) initialization of subcontext named " + name, null, LogLevel.Debug); 
				}
				else
				{
					mySubContexts.Add(name.ToString(), lCtx);
                    //Debug: Let debug know that we were able to initialize a subcontext
                    Log("Successfull initialization of subcontext named " + name, null, LogLevel.Debug); 
				}
			}
			return lCtx;
		}

		public INamingContext CreateSubcontext(string name)
		{
			CompositeNameParser lParser=new CompositeNameParser();
			return CreateSubcontext(lParser.Parse(name));
		}

		public void DestroySubcontext(IName name)
		{
			mySubContexts.Remove(name.ToString());
		}

		public void DestroySubcontext(string name)
		{
			CompositeNameParser lParser=new CompositeNameParser();
			DestroySubcontext(lParser.Parse(name));
		}

        /// <summary>
        /// Return the parser associated with the named context.
        /// </summary>
        /// <param name="name">The name the returned parser should be associated with</param>
        /// <returns></returns>
		public INameParser GetNameParser(IName name)
		{
			return new CompositeNameParser();
		}
        /// <summary>
        /// Return the parser associate with the named context.
        /// </summary>
        /// <param name="name">The name the returned parser should be associated with</param>
        /// <returns></returns>
		public INameParser GetNameParser(string name)
		{
			return new CompositeNameParser();
		}

		public IEnumerator List(IName name)
		{
			return null;
		}

		public IEnumerator List(string name)
		{
			return null;
		}

		public IEnumerator ListBindings(IName name)
		{
			return null;
		}

		public IEnumerator ListBindings(string name)
		{
			return null;
		}
        #endregion

        #region IDisposable Implementation
        private Boolean mDisposed = false;

        public void Dispose()
        {
            if (!mDisposed)
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        public void Dispose(Boolean disposing)
        {
            this.Log("Called InitialContext.Dispose! Disposing context resources....", null, LogLevel.Information); 
            //Clear references to callbacks
            if (this.RemotingServerChannel != null)
            {
                this.RemotingServerChannel.StopListening(null);
                try
                {
                    ChannelServices.UnregisterChannel(this.RemotingServerChannel);
                }
                catch (Exception ex)
                {
                    this.Log("A non critical exception was thrown while attempting to unregister channel " + this.RemotingServerChannel.ChannelName + " with remoting services", ex, LogLevel.Information);
                }
            }
            if (this.RemotingClientChannel != null)
            {
                try
                {
                    ChannelServices.UnregisterChannel(this.RemotingClientChannel);
                }
                catch (Exception ex)
                {
                    this.Log("A non critical exception was thrown while attempting to unregister channel " + this.RemotingClientChannel.ChannelName + " with remoting services", ex, LogLevel.Information);
                }
            }
            //Clean up subcontext managed resources
            if (this.mySubContexts != null)
            {
                foreach (object lObj in this.mySubContexts.Values)
                {
                    if (lObj is IDisposable)
                    {
                        ((IDisposable)lObj).Dispose();
                    }
                }
            }
            mDisposed = true;
        }
        #endregion
		#endregion
    }
}
