/*
 * Maps a requested naming context name for the configuration machinery: a null name is replaced by
 * the default context read from the configuration source, and any other name passes through
 * unchanged.
 */
using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Naming {
	/// <summary>
	/// Default prefix context name retriever
	/// </summary>
	internal class NamingContextDataRetriever : IConfigurationNameMapper {
		#region IConfigurationNameMapper	Members

		public string MapName(string name, IConfigurationSource configurationSource) {
			// Only null selects the default, and an empty string is returned as is.
			if (name == null) {
				NamingContextConfigurationView configurationView = new NamingContextConfigurationView(configurationSource);
				return configurationView.DefaultContext;
			} else {
				return name;
			}
		}

		#endregion
	}
}
