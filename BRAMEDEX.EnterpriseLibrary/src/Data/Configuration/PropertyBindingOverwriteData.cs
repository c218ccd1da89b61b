/*
 * Binding override element that extends the base property binding data with an optional free-text
 * "direction" attribute. Instances sit in the bindings collection of a mapping reference.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration {
	/// <summary>
	/// Overwrite definition for a mapping binding
	/// </summary>
	public class PropertyBindingOverwriteData : BasePropertyBindingData {
		
		private const string directionProperty = "direction";



		public PropertyBindingOverwriteData() {
			
		}
		
		public PropertyBindingOverwriteData(string name) : base( name ) {
			
		}


		[ConfigurationProperty(directionProperty, IsRequired = false)]
		public string Direction {
			get { return (string)this[directionProperty]; }
			set { this[directionProperty] = value; }
		}


		
	}
}
