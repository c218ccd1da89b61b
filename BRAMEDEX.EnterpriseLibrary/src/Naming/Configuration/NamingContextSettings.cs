using System;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration {
	/// <summary>
	/// Application configuration entry point for naming contexts: each context with its
	/// ondi.config file, and the default one.
	/// </summary>
	public class NamingContextSettings : SerializableConfigurationSection {

		private const String contextsProperty = "contexts";

		private const String defaultContextProperty = "defaultContext";

		public const String SectionName = "namingContexts";

		public static NamingContextSettings GetNamingContextSettings(IConfigurationSource configurationSource) {
			return (NamingContextSettings)configurationSource.GetSection(SectionName);
		}

		[ConfigurationProperty(contextsProperty)]
		public NamedElementCollection<NamingContextData> Contexts {
			get { return (NamedElementCollection<NamingContextData>)this[contextsProperty]; }
		}

		[ConfigurationProperty(defaultContextProperty, IsRequired = true)]
		public string DefaultContext {
			get { return (string)this[defaultContextProperty]; }
			set { this[defaultContextProperty] = value; }
		}
	}

	/// <summary>
	/// One naming context: its name and ondi.config file.
	/// </summary>
	public class NamingContextData : NamedConfigurationElement {

		private const String filePathProperty = "filePath";

		[ConfigurationProperty(filePathProperty, IsRequired = true)]
		public string FilePath {
			get { return (string)this[filePathProperty]; }
			set { this[filePathProperty] = value; }
		}
	}
}
