using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Exception is thrown when a circular reference is detected while trying to resolve an object from binding
	/// </summary>
	[Serializable]
	public class CircularReferenceException : NamingException
	{
		/// <summary>
		/// Simple constructor for a CircularReferenceException
		/// </summary>
		public CircularReferenceException() {
				
		}

		/// <summary>
		/// Simple constructor for a CircularReferenceException
		/// </summary>
		/// <param name="message">error message</param>
		public CircularReferenceException(string message) : base(message) {
			
		}

		
		/// <summary>
		/// Simple constructor for a CircularReferenceException
		/// </summary>
		/// <param name="message">error message</param>
		/// <param name="inner">inner exception to chain</param>
		public CircularReferenceException(string message, Exception inner) : base(message, inner) {
			
		}
	}
}
