namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Summary description for ComponentConfigurationException.
	/// </summary>
	public class ComponentConfigurationException : NamingException
	{
		/// <summary>
		/// Summary description for ComponentConfigurationException.
		/// </summary>
		public ComponentConfigurationException()
		{
		}

		/// <summary>
		/// The message is passed straight to NamingException.
		/// </summary>
		public ComponentConfigurationException(string message) : base(message)
		{
		}       
	}
}
