/*
 * Named configuration element that points at an object mapping by its objectId attribute and may
 * carry a "bindings" collection of per-property overrides for that reference.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;



namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration {
	/// <summary>
	/// Reference to an object mapping definition
	/// </summary>
	public class MappingReferenceData : NamedConfigurationElement {

		private const string objectIdProperty = "objectId";

		private const string bindingsProperty = "bindings";


		public MappingReferenceData() {
		}



		/// <summary>
		/// This attribute is required, so the configuration system rejects an element that omits
		/// objectId when it reads the section.
		/// </summary>
		[ConfigurationProperty(objectIdProperty, IsRequired = true)]
		public string ObjectId {
			get { return (string)this[objectIdProperty]; }
			set { this[objectIdProperty] = value; }
		}

		[ConfigurationProperty(bindingsProperty, IsRequired = false)]
		public NamedElementCollection<PropertyBindingOverwriteData> OverwriteBindings {
			get { return (NamedElementCollection<PropertyBindingOverwriteData>)this[bindingsProperty]; }
		}
	}
}
