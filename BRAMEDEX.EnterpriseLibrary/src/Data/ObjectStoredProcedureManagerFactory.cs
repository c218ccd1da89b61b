/*
 * Builds ObjectStoredProcedureManager instances by name through the Enterprise Library name/type
 * factory base, which reads their definitions from the supplied configuration source.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data {
	public class ObjectStoredProcedureManagerFactory:LocatorNameTypeFactoryBase<ObjectStoredProcedureManager> {
		protected ObjectStoredProcedureManagerFactory() 
		{
		}

		public ObjectStoredProcedureManagerFactory(IConfigurationSource configurationSource): base(configurationSource) 
		{
		}
	}
}
