/*
 * Describes a failed name lookup by recording the part of the name already resolved, the part
 * still left, the object reached so far and an underlying root cause. All four values are plain
 * settable properties with no checks. Explanation joins the resolved name, remaining name and
 * resolved object into one line of text.
 */
namespace BRAMEDEX.EnterpriseLibrary.Naming {
	/// <summary>
	/// This class will provide specifics surrounding a naming exception.
	/// </summary>		
	public class NamingException : System.ApplicationException
	{
		protected IName remainingName;
		protected IName resolvedName;
		protected object resolvedObject;
		protected System.Exception rootException;

		public IName RemainingName
		{
			get { return remainingName;}
			set { remainingName = value;}
		}

		public IName ResolvedName
		{
			get { return resolvedName;}
			set { resolvedName = value;}
		}

		public object ResolvedObject
		{
			get { return resolvedObject;}
			set { resolvedObject = value;}
		}

		public System.Exception RootCause
		{
			get { return rootException;}
			set { rootException = value;}
		}

        public string Explanation
        {
            get
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // A null value adds nothing after its colon, and every other value appears through
                // its ToString.
                builder.Append("Naming exception caught while resolving object from named context");
                builder.Append(" : The resolved name is ").Append(ResolvedName);
                builder.Append(" : The remaining name is ").Append(RemainingName);
                builder.Append(" : The resolved object is ").Append(ResolvedObject);
                return builder.ToString();
            }
        }


		public NamingException() {}
		public NamingException(string message) : base (message) {}
        public NamingException(string message, System.Exception inner) : base(message, inner) { }

	}
}
