using System.Collections;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// An ordered list of component initializers: constructor arguments, properties, methods or
	/// method parameters.
	/// </summary>
	public class ComponentInitializerCollection : CollectionBase
	{
		public ComponentInitializer this[ int index ]
		{
			get { return ( ComponentInitializer )List[ index ]; }
		}

		public int Add( ComponentInitializer initializer )
		{
			return List.Add( initializer );
		}
	}
}
