using System;
using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	/// <summary>
	/// Can be used as a central store with for object mappings and queries
	/// </summary>
	public class ObjectStorage : NamedItem, ICloneable
	{
		private Dictionary<string,ObjectSqlMappingSet> mappings;
		private Dictionary<string,ObjectSqlQuery> queries;
		private Dictionary<string,ObjectStoredProcedure> storedProcedures;

		private string defaultQuery;
		private string defaultMapping;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name"></param>
		public ObjectStorage( string name ) : base( name ) {}

		/// <summary>
		/// Provides a query runner for this storage instance
		/// </summary>
		/// <returns></returns>
		public virtual IObjectQueryRunner GetQueryRunner()
		{
			return new ObjectQueryManager( this );
		}

		/// <summary>
		/// Gets a query by name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public ObjectSqlQuery GetQuery( string name )
		{
			// Unlike GetMapping on ObjectSqlMappingManager, these lookups return null for an
			// unknown name instead of throwing.
			if( queries != null && queries.ContainsKey( name ) )
				return queries[ name ];

			return null;
		}
				
		/// <summary>
		/// Gets a stored procedure by name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public ObjectStoredProcedure GetStoredProcedure( string name )
		{
			if( storedProcedures != null && storedProcedures.ContainsKey( name ) )
				return storedProcedures[ name ];

			return null;
		}

		/// <summary>
		/// Gets a mapping set by name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public ObjectSqlMappingSet GetMappingSet( string name )
		{
			// A null name falls back to DefaultMappingName. If that is also null, ContainsKey
			// throws ArgumentNullException, because the map is already created.
			if( name == null )
				name = defaultMapping;
			// Once the map exists, a null name with no default set throws here.
			if( mappings != null && mappings.ContainsKey( name ) )
				return mappings[ name ];

			return null;
		}

		/// <summary>
		/// Gets a mapping by class type and object type's name
		/// </summary>
		/// <param name="objectName"></param>
		/// <returns></returns>
		public ObjectSqlMapping GetMapping( string mapName, string objectName )
		{
			ObjectSqlMappingSet mapSet = GetMappingSet( mapName );
			if( mapSet != null )
			{
				return mapSet.GetObjectMapping( objectName );
			}
			return null;
		}

		/// <summary>
		/// The name of the default query for this object storage instance.
		/// </summary>
		public string DefaultQueryName
		{
			get { return defaultQuery; }
			set { defaultQuery = value; }
		}

		/// <summary>
		/// The name of the default mapping for this object storage instance.
		/// The default is used if the caller passes null to <see cref="ObjectStorage.GetMappingSet"/>
		/// </summary>
		public string DefaultMappingName
		{
			get { return defaultMapping; }
			set { defaultMapping = value; }
		}

		/// <summary>
		/// Adds an object mapping to the collection
		/// </summary>
		/// <param name="mapping"></param>
		public void AddMapping( ObjectSqlMapping mapping )
		{
			if( mappings == null )
			{
				mappings = new Dictionary<string,ObjectSqlMappingSet>();
			}

			// Mappings are grouped by MapName: the first mapping with a given MapName creates its
			// set, and later ones are added to that set. A null MapName throws when it is looked
			// up.
			ObjectSqlMappingSet mapSet = GetMappingSet( mapping.MapName );
			if( mapSet == null )
			{
				mapSet = new ObjectSqlMappingSet();
				mapSet.AddObjectMapping( mapping );
				mappings.Add( mapping.MapName, mapSet );
			}
			else
			{
				mapSet.AddObjectMapping( mapping );
			}			
		}

		/// <summary>
		/// Add a named ObjectQueryObject
		/// </summary>
		/// <param name="query"></param>
		public void AddQuery( ObjectSqlQuery query )
		{
			if( queries == null )
			{
				queries = new Dictionary<string,ObjectSqlQuery>();
			}
			// Names must be unique; a duplicate query or stored procedure name throws
			// ArgumentException.
			queries.Add( query.Name, query );
		}

		/// <summary>
		/// Add a named stored procedure
		/// </summary>
		/// <param name="procedure"></param>
		public void AddStoredProcedure( ObjectStoredProcedure procedure )
		{
			if( storedProcedures == null )
			{
				storedProcedures = new Dictionary<string,ObjectStoredProcedure>();
			}
			storedProcedures.Add( procedure.Name, procedure );
		}

		/// <summary>
		/// The clone has copies of the mappings, queries and stored procedures, and the same
		/// default query and mapping names.
		/// </summary>
		public object Clone()
		{
			ObjectStorage other = new ObjectStorage( Name );
			other.DefaultQueryName = defaultQuery;
			other.DefaultMappingName = defaultMapping;
			
			if( mappings != null )
			{
				foreach( ObjectSqlMappingSet set in mappings.Values )
				{
					foreach( ObjectSqlMapping mapping in set.Mappings.Values )
					{
						other.AddMapping( (ObjectSqlMapping)mapping.Clone() );
					}
				}
			}

			if( queries != null )
			{
				foreach( ObjectSqlQuery query in queries.Values )
				{
					other.AddQuery( (ObjectSqlQuery)query.Clone() );
				}
			}

			if( storedProcedures != null )
			{
				foreach( ObjectStoredProcedure storedProc in storedProcedures.Values )
				{
					other.AddStoredProcedure( (ObjectStoredProcedure)storedProc.Clone() );
				}
			}

			return other;
		}
	}
}
