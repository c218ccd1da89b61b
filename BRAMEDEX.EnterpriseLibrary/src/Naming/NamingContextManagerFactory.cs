using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
  ///<summary>
  ///	The factory creates an instance of <see cref="NamingContextManager"/> from configuration. 
  ///</summary>
  public class NamingContextManagerFactory : LocatorNameTypeFactoryBase<NamingContextManager>
  {
    /// <summary>
    /// <para>
    /// Initializes a new instance of the <see cref="NamingContextManagerFactory"/> class.
    /// </para>
    /// </summary>
    /// <remarks>
    /// <para>
    /// For internal use only.
    /// </para>
    /// </remarks>
    protected NamingContextManagerFactory()
    {
    }

    /// <summary>
    /// <para>
    /// Initializes a new instance of the <see cref="NamingContextManagerFactory"/> class
    /// containing the specified configuration source. 
    /// </para>
    /// </summary>
    /// <param name="configurationSource">
    /// <para>
    /// The <see cref="IConfigurationSource"/> that the <see cref="NamingContextManagerFactory"/> will use
    /// to read its configuration information.
    /// </para>
    /// </param>
    public NamingContextManagerFactory( IConfigurationSource configurationSource ) : base( configurationSource )
    {
    }
  }
}
