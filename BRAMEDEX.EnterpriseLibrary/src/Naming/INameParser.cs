namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Turns a name string into its components.
	/// </summary>
	public interface INameParser
	{
		IName Parse(string name);
	}

	/// <summary>
	/// Parses "/"-delimited names into CompositeName objects.
	/// </summary>
	public class CompositeNameParser : INameParser
	{
		public IName Parse(string name)
		{
			return new CompositeName(name);
		}
	}
}
