/*
 * Named configuration element describing an object mapping: a required "tables" collection of
 * table entries and an optional "primaryTable" attribute, both read through the base element's
 * indexer.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;



namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration {
	/// <summary>
	/// Definition of an object mapping
	/// </summary>
	public class ObjectMappingData : NamedConfigurationElement {

		private const string tablesProperty = "tables";
		
		private const string primaryTableProperty = "primaryTable";
		


		public ObjectMappingData() {
		}


		public ObjectMappingData(string name) : base(name) {
		}




		/// <summary>
		/// This is kept as a plain string, and nothing here checks that it names an entry of
		/// Tables.
		/// </summary>
		[ConfigurationProperty(primaryTableProperty, IsRequired = false)]
		public string PrimaryTable {
			get { return (string)this[primaryTableProperty]; }
			set { this[primaryTableProperty] = value; }
		}
		
		
		/// <summary>
		/// This is required, so a section that lacks the "tables" element fails to load.
		/// </summary>
		[ConfigurationProperty(tablesProperty, IsRequired = true)]
		public NamedElementCollection<ObjectTableData> Tables {
			get { return (NamedElementCollection<ObjectTableData>)this[tablesProperty]; }
		}

		
	}
}
