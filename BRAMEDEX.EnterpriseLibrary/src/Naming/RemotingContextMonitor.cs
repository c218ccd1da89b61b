using System;
using System.Collections;

using BRAMEDEX.Common.Util;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Summary description for RemotingContextMonitor.
	/// </summary>
	public class RemotingContextMonitor : MarshalByRefObject
	{
		public RemotingContextMonitor()
		{
		
		}

		public Hashtable GetListOfRemoteObjects()
		{
			return GetListOfRemoteObjects( null );
		}

		/// <summary>
		/// A null id returns the static initial context's services. "initial", matched ignoring
		/// case, returns the current initial context and falls back to the static one when none is
		/// set. Any other id returns services only if that context is an InitialContext. Every
		/// other case, and any exception, returns null.
		/// </summary>
		public Hashtable GetListOfRemoteObjects( string contextId )
		{
			try
			{
				if( contextId == null )
				{
					return InitialContext.StaticContext.RegisteredRemoteServices;
				}
				else
				{
					INamingContext context;
					if( StringUtils.EqualsIgnoreCase( contextId, "initial" ) )
					{
						context = InitialContext.GetContext();
						if( context == null )
						{
							// initial context will be returned when trying to get access on the remote monitor itself
							// and as the InitialContextName is null or there are not any initialised context retrieve the static 
							// initial context 																	   
							return GetListOfRemoteObjects();
						}
						else
						{
							if( context is InitialContext )
								return ((InitialContext)context).RegisteredRemoteServices;
						}
					}
					else
					{
						context = InitialContext.GetContext( contextId );
						if( context != null && context is InitialContext )
							return ((InitialContext)context).RegisteredRemoteServices;
					}
				}
			}
			catch
			{	
				//ignore
			}
			return null;
		}
	}
}
