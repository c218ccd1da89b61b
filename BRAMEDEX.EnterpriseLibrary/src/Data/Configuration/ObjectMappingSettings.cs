using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// Works with custom data access enterprise library configuration sections.
	/// </summary>
	public class ObjectMappingSettings : SerializableConfigurationSection
	{
		private const string queriesProperty = "queries";
		private const string objectsProperty = "objects";
		private const string mappingsProperty = "mappings";
		private const string queryBuildersProperty = "queryBuilders";
		private const string defaultQueryProperty = "defaultQuery";
		private const string defaultMappingProperty = "defaultMapping";
		private const string storedProceduresProperty = "storedProcedures";

		/// <summary>
		/// The configured section name for the ObjectMappingSettings.
		/// </summary>
		public const string SectionName = "objectSqlMapping";

		/// <summary>
		/// Gets the configured mappings for data binding to objects at runtime.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(queriesProperty)]
		public NamedElementCollection<SqlQueryData> Queries
		{
			get { return (NamedElementCollection<SqlQueryData>)base[queriesProperty]; }
		}

		/// <summary>
		/// Get or Set the configured query that the data factory will execute when
		/// asked to locate objects in the database and return them. This query
		/// will load <see cref="ObjectBase"/> instances according to the queryParameters
		/// passed into the data factory.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(objectsProperty)]
		public ObjectQueryData Objects
		{
			get { return (ObjectQueryData)base[objectsProperty]; }
			set { base[objectsProperty] = value; }
		}

		/// <summary>
		/// Gets the configured mappings to objects in the data access layer.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(mappingsProperty)]
		public NamedElementCollection<MappingQueryData> Mappings
		{
			get{ return (NamedElementCollection<MappingQueryData>) base[mappingsProperty];}
		}

		/// <summary>
		/// Gets the configured query builders used to construct queries based on 
		/// information in the Mapping, the QueryParameters and the QueryType.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(queryBuildersProperty)]
		public NamedElementCollection<QueryBuilderData> QueryBuilders
		{
			get{ return (NamedElementCollection<QueryBuilderData>) base[queryBuildersProperty];}
        }

		/// <summary>
		/// Gets or Sets the key referencing a default query retrieved from <see cref="Queries"/>.
		/// For instance: myQueries[0] or GetUsersQuery.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(defaultQueryProperty, IsRequired = true)]
		public string DefaultQuery
		{
			get { return (string) base[defaultQueryProperty];}
			set{ base[defaultQueryProperty] = value;}
		}
		
		/// <summary>
		/// Get or Set the key used to locate an object mapping for an object
		/// at runtime if a mapping is not specifically provided when a request is made.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(defaultMappingProperty, IsRequired = true)]
		public string DefaultMapping
		{
			get { return (string) base[defaultMappingProperty];}
			set { base[defaultMappingProperty] = value;}
		}
		
		/// <summary>
		/// Gets the object for stored procedures configured
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(storedProceduresProperty)]
		public NamedElementCollection<StoredProcedureData> StoredProcedures
		{
			get{ return (NamedElementCollection<StoredProcedureData>) base[storedProceduresProperty];}
		}

		/// <summary>
		/// Gets the configured <see cref="ObjectMappingSettings"/>
		/// </summary>
		/// <returns></returns>
		public static ObjectMappingSettings GetObjectMappingSettings(IConfigurationSource configurationSource) 
		{ 
			// Returns null when the source has no objectSqlMapping section; the cast throws if a
			// section of another type is registered under that name.
			return (ObjectMappingSettings) configurationSource.GetSection(ObjectMappingSettings.SectionName);
		}
	}
}
