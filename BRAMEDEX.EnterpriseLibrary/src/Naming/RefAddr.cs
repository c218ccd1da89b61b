/*
 * Serializable base for addresses that pair a type string with content supplied by subclasses. Two
 * addresses are equal when their types compare equal and their contents are both null or equal,
 * and the hash sums both parts so that equal addresses hash alike.
 */
using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	[Serializable]
	public abstract class RefAddr
	{
		protected string addrType;

        protected RefAddr( string addrType )
        {
            this.addrType = addrType;
        }

		public abstract object Content { get; }

		public String AddrType
		{
			get
			{
				return addrType;
			}
		}

		public override Boolean Equals(Object obj)
		{
			if (obj != null && obj is RefAddr)
			{
				RefAddr ra = (RefAddr) obj;

				if (AddrType.CompareTo(ra.AddrType) == 0)
				{
					if (ra.Content == null && this.Content == null)
						return true;
					else if (ra.Content != null && ra.Content.Equals(this.Content))
					{
						return true;
					}
				}
			}
			return false;
		}


		public override int GetHashCode()
		{
			int typeHash = 0;
			if(AddrType != null)
				typeHash = AddrType.GetHashCode();

			int contentHash = 0;
			if(Content != null)
				contentHash = Content.GetHashCode();

			// A null part adds 0, so a null type with null content hashes to 0.
			return (typeHash + contentHash);
		}

		public override String ToString()
		{
			return "addrType=" + AddrType + ", content=" + Content;
		}


	}
}
