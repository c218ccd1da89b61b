using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Naming {
	/// <summary>
	/// Reads the naming contexts section of the configuration source it is handed.
	/// </summary>
	public class NamingContextConfigurationView {
		private readonly IConfigurationSource configurationSource;

		public NamingContextConfigurationView(IConfigurationSource configurationSource) {
			this.configurationSource = configurationSource;
		}

		public NamingContextSettings NamingContextSettings {
			get { return NamingContextSettings.GetNamingContextSettings(configurationSource); }
		}

		public string DefaultContext {
			get { return NamingContextSettings.DefaultContext; }
		}

		/// <summary>
		/// Null for a name that the section does not hold.
		/// </summary>
		public NamingContextData GetContextData(string name) {
			return NamingContextSettings.Contexts.Get(name);
		}
	}
}
