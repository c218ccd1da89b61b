using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Exception is thrown when an invalid name is detected
	/// </summary>
	public class InvalidNameException : NamingException
	{
		/// <summary>
		/// Simple constructor for an InvalidNameException
		/// </summary>
		public InvalidNameException() {
			
		}

		

		/// <summary>
		/// Simple constructor for a InvalidNameException
		/// </summary>
		/// <param name="message">error message</param>
		public InvalidNameException(string message)  : base( message ) {
				
		}



		/// <summary>
		/// Simple constructor for a InvalidNameException
		/// </summary>
		/// <param name="message">error message</param>
		/// <param name="inner">inner exception to chain</param>
		public InvalidNameException(string message, Exception inner)  : base( message, inner ) {
				
		}
	}
}
