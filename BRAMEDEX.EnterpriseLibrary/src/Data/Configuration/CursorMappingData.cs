/*
 * Configuration element that names a cursor mapping and holds, under its "mappings" child element,
 * a named collection of references to object mappings, which the configuration system fills when
 * the section is read.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// Definition of object mapping
	/// </summary>
	public class CursorMappingData : NamedConfigurationElement
	{
		
		private const string mappingProperty = "mappings";


		
		public CursorMappingData() {
			
		}
		
		public CursorMappingData(string name) : base( name ) {
			
		}

		

		[ConfigurationProperty(mappingProperty)]
		public NamedElementCollection<MappingReferenceData> Mappings {
			get { return (NamedElementCollection<MappingReferenceData>)this[mappingProperty]; }
		}
		
		
	}
}
