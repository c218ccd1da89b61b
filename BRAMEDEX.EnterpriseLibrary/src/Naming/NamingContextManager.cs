/*
 * Exposes the INamingContext given at construction. Its internal constructor leaves
 * NamingContextManagerCustomFactory to create it, and NamingContextDataRetriever maps its
 * configuration names.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
    [CustomFactory(typeof(NamingContextManagerCustomFactory))]
	[ConfigurationNameMapper(typeof(NamingContextDataRetriever))]
	public class NamingContextManager {        
		private INamingContext ctx;
		
		internal NamingContextManager(INamingContext context) {
			ctx = context;
		}

        public INamingContext Context {
			get { return ctx; }
		}
	}
}
