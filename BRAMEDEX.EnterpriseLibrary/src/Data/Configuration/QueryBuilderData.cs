using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// A query builder: the assembly-qualified name of its ISqlQueryBuilder type, and whether it is the default.
	/// </summary>
	public class QueryBuilderData : NamedConfigurationElement
	{
		private const string typeProperty = "type";
		private const string defaultProperty = "default";

		public QueryBuilderData() { }

		public QueryBuilderData(string name) : base(name) { }

		[ConfigurationProperty(typeProperty, IsRequired = true)]
		public string Type
		{
			get { return (string)this[typeProperty]; }
			set { this[typeProperty] = value; }
		}

		/// <summary>
		/// The builder of the queries and mappings that name none.
		/// </summary>
		[ConfigurationProperty(defaultProperty, IsRequired = false, DefaultValue = false)]
		public bool Default
		{
			get { return (bool)this[defaultProperty]; }
			set { this[defaultProperty] = value; }
		}
	}
}
