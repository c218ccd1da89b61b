using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration.ObjectBuilder;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	///<summary>
	///	The factory creates an instance of <see cref="ObjectSqlQueryManager"/> from configuration.
	/// </summary>
	public class ObjectSqlQueryManagerFactory : LocatorNameTypeFactoryBase<ObjectSqlQueryManager>
	{
		/// <summary>
		/// <para>
		/// Initializes a new instance of the <see cref="ObjectSqlQueryManagerFactory"/> class.
		/// </para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// For internal use only.
		/// </para>
		/// </remarks>
		protected ObjectSqlQueryManagerFactory()
		{
		}

		/// <summary>
		/// <para>
		/// Initializes a new instance of the <see cref="ObjectSqlQueryManagerFactory"/> class
		/// containing the specified configuration source. 
		/// </para>
		/// </summary>
		/// <param name="configurationSource">
		/// <para>
		/// The <see cref="IConfigurationSource"/> that the <see cref="ObjectSqlQueryManagerFactory"/> will use
		/// to read its configuration information.
		/// </para>
		/// </param>
		public ObjectSqlQueryManagerFactory( IConfigurationSource configurationSource ) : base( configurationSource )
		{
		}
	}
}
