using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// A mapping set: the object mappings it holds and the query builder they use.
	/// </summary>
	public class MappingQueryData : NamedConfigurationElement
	{
		private const string queryBuilderProperty = "queryBuilder";
		private const string objectsProperty = "objects";

		public MappingQueryData() { }

		public MappingQueryData(string name) : base(name) { }

		/// <summary>
		/// Optional; without it the default query builder is used.
		/// </summary>
		[ConfigurationProperty(queryBuilderProperty, IsRequired = false)]
		public string QueryBuilder
		{
			get { return (string)this[queryBuilderProperty]; }
			set { this[queryBuilderProperty] = value; }
		}

		[ConfigurationProperty(objectsProperty)]
		public NamedElementCollection<ObjectMappingData> Objects
		{
			get { return (NamedElementCollection<ObjectMappingData>)this[objectsProperty]; }
		}
	}
}
