using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	///<summary>
	///	The factory creates an instance of <see cref="ObjectStorageManager"/> from configuration.
	/// </summary>
	public class ObjectStorageManagerFactory : LocatorNameTypeFactoryBase<ObjectStorageManager>
	{
		public ObjectStorageManagerFactory( IConfigurationSource configurationSource ) : base( configurationSource )
		{
		}
	}

	///<summary>
	///	The factory creates an instance of <see cref="ObjectSqlMappingManager"/> from configuration.
	/// </summary>
	public class ObjectSqlMappingManagerFactory : LocatorNameTypeFactoryBase<ObjectSqlMappingManager>
	{
		public ObjectSqlMappingManagerFactory( IConfigurationSource configurationSource ) : base( configurationSource )
		{
		}
	}
}
