/*
 * Holds the settings for setting up a naming context: the context class, whether it is the initial
 * context, and a configuration file name.
 */
namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Contains elements used for initialize remote contexts
	/// </summary>
	public class ContextInitializer
	{		
		public ContextInitializer(){}

		private ClassAssemblyPair mContextClass;
		private bool mIsInitial = false;
		/// <summary>
		/// Used as the file name unless ConfigurationFile is set.
		/// </summary>
		private string mConfigurationFile = "ondi.config";
	
		public bool IsInitial
		{
			get{ return mIsInitial;}
			set{ mIsInitial = value;}
		}		
	
		public string ConfigurationFile
		{
			get{ return mConfigurationFile;}
			set{ mConfigurationFile = value;}
		}
    
		public ClassAssemblyPair ContextClass
		{
			get{ return mContextClass;}
			set{ mContextClass = value;}
		}
	}
}
