using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Exception is thrown when the resolved object is not a context object
	/// </summary>
	public class NotContextException : NamingException
	{
		/// <summary>
		/// Simple constructor for a NotContextException
		/// </summary>
		public NotContextException() {
				
		}

		/// <summary>
		/// Simple constructor for a NotContextException
		/// </summary>
		/// <param name="message">error message</param>
		public NotContextException(string message) : base(message) {
			
		}
	}
}
