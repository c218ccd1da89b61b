using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// A named SQL query, its query builder and the mapping references its rows are read through.
	/// </summary>
	public class SqlQueryData : NamedConfigurationElement
	{
		private const string sqlProperty = "sql";
		private const string queryBuilderProperty = "queryBuilder";
		private const string mappingsProperty = "mappings";

		public SqlQueryData() { }

		public SqlQueryData(string name) : base(name) { }

		[ConfigurationProperty(sqlProperty, IsRequired = true)]
		public string Sql
		{
			get { return (string)this[sqlProperty]; }
			set { this[sqlProperty] = value; }
		}

		/// <summary>
		/// Optional; without it the default query builder is used.
		/// </summary>
		[ConfigurationProperty(queryBuilderProperty, IsRequired = false)]
		public string QueryBuilder
		{
			get { return (string)this[queryBuilderProperty]; }
			set { this[queryBuilderProperty] = value; }
		}

		[ConfigurationProperty(mappingsProperty)]
		public NamedElementCollection<MappingReferenceData> Mappings
		{
			get { return (NamedElementCollection<MappingReferenceData>)this[mappingsProperty]; }
		}
	}
}
