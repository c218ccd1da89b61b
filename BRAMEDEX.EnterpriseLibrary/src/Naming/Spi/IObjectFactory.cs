using System.Collections;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Spi
{
	/// <summary>
	/// Creates the object bound to a name; null when this factory can't.
	/// </summary>
	public interface IObjectFactory
	{
		object GetObjectInstance(object obj, IName name, INamingContext nameCtx, Hashtable environment);
	}

	/// <summary>
	/// Creates a naming context from an environment.
	/// </summary>
	public interface IInitialContextFactory
	{
		INamingContext GetInitialContext(Hashtable environment);
	}
}
