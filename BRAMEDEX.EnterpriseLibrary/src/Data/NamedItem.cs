/*
 * Wraps one name string, stored unchecked from the constructor and replaceable through Name.
 */
namespace BRAMEDEX.EnterpriseLibrary.Data
{
	public class NamedItem
	{
		string name;
		public NamedItem(string name)
		{
			this.name = name;
		}
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
	}
}
