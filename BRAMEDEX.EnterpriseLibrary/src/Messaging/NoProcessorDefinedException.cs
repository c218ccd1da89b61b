using System;

namespace BRAMEDEX.EnterpriseLibrary.Messaging {
	/// <summary>
	/// Exception is thrown when no processor is defined for the requested operation
	/// </summary>
	public class NoProcessorDefinedException : Exception {
		/// <summary>
		/// Simple constructor for a NoProcessorDefinedException
		/// </summary>
		/// <param name="err">error message</param>
		public NoProcessorDefinedException(string err) : base(err) {
			
		}

		
		
		/// <summary>
		/// Simple constructor for a NoProcessorDefinedException
		/// </summary>
		/// <param name="err">error message</param>
		/// <param name="innerException">inner exception to be chained</param>
		public NoProcessorDefinedException(string err, Exception innerException) : base(err, innerException) {
			
		}


	}
}
