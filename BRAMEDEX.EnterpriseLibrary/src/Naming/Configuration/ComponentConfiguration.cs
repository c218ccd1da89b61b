namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration {
	/// <summary>
	/// Represents a generic componet configuration file
	/// </summary>
	public class ComponentConfiguration : GenericConfiguration {

		/// <summary>
		/// Represents the keyword "component"
		/// </summary>
		public const string TAGNAME_COMPONENT = "component";

		/// <summary>
		/// Represents the keyword "methods"
		/// </summary>
		public const string TAGNAME_METHODS = "methods";

		/// <summary>
		/// Represents the keyword "properties"
		/// </summary>
		public const string TAGNAME_PROPERTIES = "properties";

		/// <summary>
		/// Represents the keyword "constructor"
		/// </summary>
		public const string TAGNAME_CONSTRUCTOR = "constructor";

		/// <summary>
		/// Represents the keyword "remoting"
		/// </summary>
		public const string TAGNAME_REMOTING = "remoting";

		/// <summary>
		/// Represents the keyword "objectMode"
		/// </summary>
		public const string TAGNAME_REMOTING_OBJECTMODE = "objectMode";

		/// <summary>
		/// Represents the keyword "factory"
		/// </summary>
		public const string TAGNAME_FACTORY = "factory";

		/// <summary>
		/// Represents the keyword "method"
		/// </summary>
		public const string TAGNAME_METHOD = "method";

		#region ctor

		public ComponentConfiguration() {
		}

		#endregion

		#region fields

		private ClassAssemblyPair mType;
		private ComponentInitializerCollection mMethods;
		private ComponentInitializerCollection mProperties;
		private ComponentInitializerCollection mConstructorArguments;
		private RemotingComponentConfiguration mRemoting;
		private ComponentInitializationFactory mFactory;

		#endregion

		/// <summary>
		/// The class to retrieve
		/// </summary>
		public ClassAssemblyPair ComponentType {
			get { return mType; }
			set { mType = value; }
		}

		/// <summary>
		/// The methods to run during initialization, or null
		/// </summary>
		public ComponentInitializerCollection Methods {
			// Null until the first AddMethod call, so readers must check for null.
			get { return mMethods; }
		}
		public void AddMethod(ComponentInitializer p) {
			if (mMethods == null)
				mMethods = new ComponentInitializerCollection();
			mMethods.Add(p);
		}

		/// <summary>
		/// The properties to set during initialization, or null
		/// </summary>
		public ComponentInitializerCollection Properties {
			// Null until the first AddProperty call.
			get { return mProperties; }
		}
		public void AddProperty(ComponentInitializer p) {
			if (mProperties == null)
				mProperties = new ComponentInitializerCollection();
			mProperties.Add(p);
		}

		/// <summary>
		/// The properties to specify as constructor arguments, or null
		/// Note: If arguments are given, the only acceptable format for the underlying component is that of a constructor method
		/// accepting matching arguments.
		/// </summary>
		public ComponentInitializerCollection ConstructorArguments {
			// Null or empty selects the parameterless constructor.
			get { return mConstructorArguments; }
		}
		public void AddConstructorArgument(ComponentInitializer p) {
			if (mConstructorArguments == null)
				mConstructorArguments = new ComponentInitializerCollection();
			mConstructorArguments.Add(p);
		}

		/// <summary>
		/// Gets the remoting settings for this componnet configuration
		/// </summary>
		public RemotingComponentConfiguration Remoting {
			get { return mRemoting; }
			set { mRemoting = value; }
		}

		/// <summary>
		/// Gets a factory definition, if it exists
		/// </summary>
		public ComponentInitializationFactory Factory {
			// When set, the factory is used instead of any constructor.
			get { return mFactory; }
			set { mFactory = value; }
		}

	}
}
