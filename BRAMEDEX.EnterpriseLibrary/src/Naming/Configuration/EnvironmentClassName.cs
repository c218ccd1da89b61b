using System;
using BRAMEDEX.Common.Util;
using System.Xml;
using System.Xml.Serialization;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Used to persist in configuration file the configured value for an environment variable.
	/// </summary>
	public class EnvironmentClassName
	{
		private string mClass;
		private string mAssembly;

		/// <summary>
		/// The fully qualified class name of a system object
		/// </summary>
		/// <value></value>
		[XmlElement("class")]
		public string ClassName
		{
			get{ return mClass;}
			set{ mClass = value;}
		}
		/// <summary>
		/// The assembly name containing the class definition
		/// </summary>
		/// <value></value>
		[XmlElement("assembly")]
		public string AssemblyName
		{
			get{ 
				// A null or empty assembly name falls back to the assembly that defines
				// EnvironmentClassName itself, so a configured class name with no assembly is
				// looked up there.
				if(mAssembly == null || mAssembly.Equals(String.Empty)) return this.GetType().Assembly.FullName; 
				return mAssembly;
			}
			set{ mAssembly = value;}
		}

		public EnvironmentClassName()
		{ }
	}
}
