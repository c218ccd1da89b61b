/*
 * Describes the factory used to create a component: its class, the method to call and that
 * method's parameters. ComponentConfigurationParser fills it from a component file's factory node,
 * setting the type and method name and adding each param element through AddParameter.
 */
namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Summary description for ComponentInitializationFactory.
	/// </summary>
	public class ComponentInitializationFactory
	{

		private ClassAssemblyPair factoryType;
		private string factoryMethod;
		private ComponentInitializerCollection factoryMethodParameters;
		
		public ClassAssemblyPair FactoryType
		{
			get{ return factoryType; }
			set{ factoryType = value; }
		}

		public string FactoryMethod
		{
			get{ return factoryMethod; }
			set{ factoryMethod = value; }
		}

		public ComponentInitializerCollection FactoryMethodParameters
		{
			get{ return factoryMethodParameters; }
			set{ factoryMethodParameters = value; }
		}
		
		/// <summary>
		/// Creates the collection on first use, so it stays null until a parameter is added.
		/// </summary>
		public void AddParameter( ComponentInitializer param )
		{
			if( factoryMethodParameters == null )
			{
				factoryMethodParameters = new ComponentInitializerCollection();
			}
			factoryMethodParameters.Add( param );
		}
	}
}
