using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// One table of an object mapping and the bindings of its columns.
	/// </summary>
	public class ObjectTableData : NamedConfigurationElement
	{
		private const string jointColumnProperty = "jointColumn";
		private const string bindingsProperty = "bindings";

		public ObjectTableData() { }

		public ObjectTableData(string name) : base(name) { }

		/// <summary>
		/// For a secondary table, the column that holds the primary key.
		/// </summary>
		[ConfigurationProperty(jointColumnProperty, IsRequired = false)]
		public string JointColumn
		{
			get { return (string)this[jointColumnProperty]; }
			set { this[jointColumnProperty] = value; }
		}

		[ConfigurationProperty(bindingsProperty)]
		public NamedElementCollection<PropertyBindingData> Bindings
		{
			get { return (NamedElementCollection<PropertyBindingData>)this[bindingsProperty]; }
		}
	}
}
