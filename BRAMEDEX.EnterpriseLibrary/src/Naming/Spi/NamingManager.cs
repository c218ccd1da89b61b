using System;
using System.Collections;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Spi
{
	/// <summary>
	/// Creates contexts and objects through the factories that an environment names.
	/// </summary>
	public class NamingManager
	{
		/// <summary>
		/// Builds a context through the INITIAL_CONTEXT_FACTORY of the environment, given as a
		/// ClassAssemblyPair or as a class name, with INITIAL_CONTEXT_FACTORY_ASSEMBLY as its
		/// assembly; without one, DefaultNamingContextFactory builds it.
		/// </summary>
		public static INamingContext GetInitialContext(Hashtable environment)
		{
			object factoryName = environment[NamingContextConstants.INITIAL_CONTEXT_FACTORY];
			IInitialContextFactory factory = factoryName == null
				? new Factories.DefaultNamingContextFactory()
				: (IInitialContextFactory)CreateInstance(factoryName, (string)environment[NamingContextConstants.INITIAL_CONTEXT_FACTORY_ASSEMBLY]);
			return factory.GetInitialContext(environment);
		}

		/// <summary>
		/// Asks each of the OBJECT_FACTORIES of the environment in turn, and returns the first
		/// object one of them creates; obj itself when none does.
		/// </summary>
		public static object GetObjectInstance(object obj, IName name, INamingContext nameCtx, Hashtable environment)
		{
			IList factories = environment == null ? null : environment[NamingContextConstants.OBJECT_FACTORIES] as IList;
			if (factories != null)
			{
				foreach (object factoryName in factories)
				{
					IObjectFactory factory = (IObjectFactory)CreateInstance(factoryName, null);
					object created = factory.GetObjectInstance(obj, name, nameCtx, environment);
					if (created != null)
						return created;
				}
			}
			return obj;
		}

		private static object CreateInstance(object className, string assemblyName)
		{
			ClassAssemblyPair pair = className as ClassAssemblyPair;
			if (pair == null)
				pair = new ClassAssemblyPair((string)className, assemblyName);
			Type type = pair.GetClassType();
			if (type == null)
				throw new NamingException("Factory class " + pair.ClassAssemblyName + " could not be found");
			return Activator.CreateInstance(type);
		}
	}
}
