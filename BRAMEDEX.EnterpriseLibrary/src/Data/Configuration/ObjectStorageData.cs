using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// An object storage: the file whose objectSqlMapping section it is loaded from.
	/// </summary>
	public class ObjectStorageData : NamedConfigurationElement
	{
		private const string filePathProperty = "filePath";

		public ObjectStorageData() { }

		[ConfigurationProperty(filePathProperty, IsRequired = true)]
		public string FilePath
		{
			get { return (string)this[filePathProperty]; }
			set { this[filePathProperty] = value; }
		}
	}
}
