using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	///<summary>
	///	The factory creates an instance of <see cref="ObjectStorageManager"/> from configuration.
	/// </summary>
	public class ObjectStorageManagerFactory : LocatorNameTypeFactoryBase<ObjectStorageManager>
	{
		protected ObjectStorageManagerFactory()
		{
		}

		public ObjectStorageManagerFactory( IConfigurationSource configurationSource ) : base( configurationSource )
		{
		}
	}
}
