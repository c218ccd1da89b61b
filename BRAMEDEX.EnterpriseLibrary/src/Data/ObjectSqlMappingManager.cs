using System.Collections.Generic;

using Microsoft.Practices.EnterpriseLibrary.Common;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	/// <summary>
	/// Definse sql mapping mapping manager used for object sql mappings
	/// </summary>
	[ConfigurationNameMapper( typeof( ObjectSqlMappingDataRetriever ) )]
	[CustomFactory( typeof( ObjectSqlMappingManagerCustomFactory ) )]
	public class ObjectSqlMappingManager
	{
		private Dictionary<string,ObjectSqlMapping> mappings;
		
		internal ObjectSqlMappingManager() {}

		/// <summary>
		/// Adds an ObjectSqlMapping to the manager
		/// </summary>
		/// <param name="name"></param>
		/// <param name="mapping"></param>
		public void AddMapping( string name, ObjectSqlMapping mapping )
		{
			// The dictionary is created on the first add. Adding a name that is already present
			// throws, so each name maps to one mapping.
			if( mappings == null )
			{
				mappings = new Dictionary<string,ObjectSqlMapping>();
			}
			mappings.Add( name, mapping );
		}
		
		/// <summary>
		/// Retrieves a nmamed ObjectSqlMapping 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public ObjectSqlMapping GetMapping( string name )
		{
			// Once any mapping has been added, an unknown name throws KeyNotFoundException instead
			// of returning null; null comes back only while the manager is still empty.
			if( mappings != null )
				return mappings[ name ];
			
			return null;
		}
	}
}
