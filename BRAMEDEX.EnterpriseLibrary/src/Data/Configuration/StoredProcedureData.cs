using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// A stored procedure: the mapping references of its first result set and the cursors of the next ones.
	/// </summary>
	public class StoredProcedureData : NamedConfigurationElement
	{
		private const string mappingsProperty = "mappings";
		private const string cursorsProperty = "cursors";

		public StoredProcedureData() { }

		[ConfigurationProperty(mappingsProperty)]
		public NamedElementCollection<MappingReferenceData> Mappings
		{
			get { return (NamedElementCollection<MappingReferenceData>)this[mappingsProperty]; }
		}

		[ConfigurationProperty(cursorsProperty)]
		public NamedElementCollection<CursorMappingData> Cursors
		{
			get { return (NamedElementCollection<CursorMappingData>)this[cursorsProperty]; }
		}
	}
}
