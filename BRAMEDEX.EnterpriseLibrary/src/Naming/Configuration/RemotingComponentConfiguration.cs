/*
 * Holds an object-mode string exposed through ObjectMode; it reads "Singleton" until another value
 * is assigned.
 */
using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	public class RemotingComponentConfiguration
	{
		String mWellKnownObjectMode = "Singleton";

		public RemotingComponentConfiguration()
		{
		}

		public String ObjectMode
		{
			get
			{
				return mWellKnownObjectMode;
			}
			set
			{
				mWellKnownObjectMode = value;
			}
		}

	}
}
