/*
 * Configuration section holding the named object storage definitions and the name of the one to
 * use by default. Callers obtain it through GetObjectStorageSettings, which looks the section up
 * by SectionName in an Enterprise Library configuration source. The storage collection and the
 * required defaultStorage attribute are then read from the loaded section.
 */
using System;
using System.Configuration;

using BRAMEDEX.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration {
	/// <summary>
	/// Application configuration entry point for data object storage
	/// </summary>
	public class ObjectStorageSettings : SerializableConfigurationSection {
		
		private const String storageProperty = "storage";

		private const String defaultStorageProperty = "defaultStorage";
		
		public const String SectionName = "objectStorage";


		public ObjectStorageSettings() {
		}



		/// <summary>
		/// Retrieves the configuration settings
		/// </summary>
		/// <param name="configurationSource">configuration source to read from</param>
		/// <returns>object storage settings</returns>
		public static ObjectStorageSettings GetObjectStorageSettings(IConfigurationSource configurationSource) {
			// A missing section stays null through the cast, while a section of another type under
			// this name throws InvalidCastException.
			return (ObjectStorageSettings)configurationSource.GetSection(SectionName);
		}
		
		
		[ConfigurationProperty(storageProperty)]
		public NamedElementCollection<ObjectStorageData> Storages {
			get {
				return (NamedElementCollection<ObjectStorageData>)this[storageProperty];
			}
		}


		[ConfigurationProperty(defaultStorageProperty, IsRequired = true)]
		public string DefaultStorage {
			get { return (string)this[defaultStorageProperty]; }
			set { this[defaultStorageProperty] = value; }
		}
		
		
	}
}
