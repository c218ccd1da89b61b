/*
 * An exception type that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace BRAMEDEX.EnterpriseLibrary.Messaging
{
    public class InvalidMessageQueueException : Exception 
    {
        public InvalidMessageQueueException(string err) : base(err) { }
            
        public InvalidMessageQueueException(string err, Exception innerException) : base(err, innerException) { }
    }
}
