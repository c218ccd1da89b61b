/*
 * Carries the object reached while resolving a name together with the part of the name still left
 * to resolve; the append methods extend that remainder in place.
 */
namespace BRAMEDEX.EnterpriseLibrary.Naming.Spi
{
	public class ResolveResult
	{
		protected IName remainingName;
		protected object resolvedObj;

		public ResolveResult()
		{}

		public ResolveResult(object robj, IName rname)
		{
			resolvedObj = robj;
			remainingName = rname;
		}

		public ResolveResult(object robj, string rcomp)
		{
			resolvedObj = robj;
			remainingName = new CompositeName(rcomp);
		}

		public IName RemainingName
		{
			get
			{
				return remainingName;
			}
			set
			{
				remainingName = value;
			}
		}

		public object ResolvedObject
		{
			get
			{
				return resolvedObj;

			}
			set
			{
				resolvedObj = value;
			}
		}

		/// <summary>
		/// The parameterless constructor leaves remainingName null, so it must be set before either
		/// append method is called.
		/// </summary>
		public void AppendRemainingName(IName name)
		{
			remainingName.AddAll(name);
		}


		public void AppendRemainingComponent(string name)
		{
			remainingName.Add(name);
		}

	}
}
