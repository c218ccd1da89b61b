using System.Collections;
using BRAMEDEX.EnterpriseLibrary.Naming.Spi;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Factories
{
	/// <summary>
	/// Builds an InitialContext: from the file under CONTEXT_SETTINGS_KEY_NAME where the
	/// environment names one, otherwise around the environment itself.
	/// </summary>
	public class DefaultNamingContextFactory : IInitialContextFactory
	{
		public INamingContext GetInitialContext(Hashtable environment)
		{
			string configurationFile = environment == null ? null : environment[InitialContext.CONTEXT_SETTINGS_KEY_NAME] as string;
			if (configurationFile != null)
			{
				return new InitialContext(configurationFile);
			}
			return new InitialContext(environment);
		}
	}
}
