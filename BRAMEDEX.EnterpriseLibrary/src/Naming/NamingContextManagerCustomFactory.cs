/*
 * Resolves a naming context by name. It reads the namingContexts section through a configuration
 * view and builds an InitialContext from the matching filePath. When the builder has a locator
 * that holds a lifetime container, it registers the result there before returning it.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;
using Microsoft.Practices.ObjectBuilder;
using BRAMEDEX.EnterpriseLibrary.Naming.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Builds a NamingContextManager around the InitialContext of the named context's ondi.config
	/// file; null when the name is not configured.
	/// </summary>
	public class NamingContextManagerCustomFactory : ICustomFactory
	{
		public object CreateObject(IBuilderContext context, string name, IConfigurationSource configurationSource, ConfigurationReflectionCache reflectionCache)
		{
			NamingContextConfigurationView configurationView = new NamingContextConfigurationView(configurationSource);
			NamingContextManager createdObject = null;
			NamingContextData contextData = configurationView.GetContextData(name);
			if (contextData != null)
			{
				createdObject = new NamingContextManager(new InitialContext(contextData.FilePath));
			}
			if (context.Locator != null)
			{
				ILifetimeContainer container = context.Locator.Get<ILifetimeContainer>(typeof(ILifetimeContainer), SearchMode.Local);
				if (container != null)
				{
					// Keyed by type and name, so a later request for the same name in this builder
					// can find the same manager; adding it to the container ties its lifetime to
					// the builder's.
					context.Locator.Add(new DependencyResolutionLocatorKey(typeof(NamingContextManager), name), createdObject);
					container.Add(createdObject);
				}
			}
			return createdObject;
		}
	}
}
