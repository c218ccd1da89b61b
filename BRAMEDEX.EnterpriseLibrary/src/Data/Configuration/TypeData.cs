using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// A mapped object type: its full class name and the name of the assembly entry that holds it.
	/// </summary>
	public class TypeData : NamedConfigurationElement
	{
		private const string typeProperty = "type";
		private const string assemblyProperty = "assembly";

		public TypeData() { }

		public TypeData(string name) : base(name) { }

		[ConfigurationProperty(typeProperty, IsRequired = true)]
		public string Type
		{
			get { return (string)this[typeProperty]; }
			set { this[typeProperty] = value; }
		}

		/// <summary>
		/// The name of an AssemblyData entry.
		/// </summary>
		[ConfigurationProperty(assemblyProperty, IsRequired = true)]
		public string Assembly
		{
			get { return (string)this[assemblyProperty]; }
			set { this[assemblyProperty] = value; }
		}
	}
}
