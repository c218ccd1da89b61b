using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Settings for a sub context: its configuration file and the factory class and assembly that
	/// create it.
	/// </summary>
	public class SubContextConfiguration
	{
		String mConfigurationFile = null;		//file name of sub context file, chould contain absolute filepath
		String mFactoryClass = null;			//nameing ContextFactory class to use for the sub context
		String mFactoryAssembly = null;			//the assembly that contains the class.

		public SubContextConfiguration()
		{
		}

		public String ConfigurationFile
		{
			get
			{
				return mConfigurationFile;
			}
			set
			{
				mConfigurationFile = value;
			}
		}

		public String FactoryClass
		{
			get
			{
				return mFactoryClass;
			}
			set
			{
				mFactoryClass = value;
			}
		}

		public String FactoryAssembly
		{
			get
			{
				return mFactoryAssembly;
			}
			set
			{
				mFactoryAssembly = value;
			}
		}
	}
}
