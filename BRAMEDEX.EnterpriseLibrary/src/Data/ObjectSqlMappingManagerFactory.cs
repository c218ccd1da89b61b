using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	///<summary>
	///	The factory creates an instance of <see cref="ObjectSqlMappingManager"/> from configuration.
	/// </summary>
	public class ObjectSqlMappingManagerFactory : LocatorNameTypeFactoryBase<ObjectSqlMappingManager>
	{
		protected ObjectSqlMappingManagerFactory()
		{
		}

		public ObjectSqlMappingManagerFactory( IConfigurationSource configurationSource ) : base( configurationSource )
		{
		}
	}
}
