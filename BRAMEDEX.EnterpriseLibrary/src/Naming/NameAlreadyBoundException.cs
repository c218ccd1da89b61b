/*
 * A NamingException subtype whose constructors forward nothing, a message, or a message and inner
 * exception to the base.
 */
using System;
using System.Xml.XPath;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	public class NameAlreadyBoundException : NamingException
    {
        public NameAlreadyBoundException() 
			: base()
        {
        }

        public NameAlreadyBoundException(String message) 
			: base(message)
        {
        }

        public NameAlreadyBoundException(String message, Exception inner) 
			: base(message, inner)
        {
        }
	}
}
