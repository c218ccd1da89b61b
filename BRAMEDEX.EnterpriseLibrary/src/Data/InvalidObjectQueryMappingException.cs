using System;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// A mapping does not fit the result set it is read from.
    /// </summary>
    public class InvalidObjectQueryMappingException : Exception
    {
        public InvalidObjectQueryMappingException(string message) : base(message) { }
    }
}
