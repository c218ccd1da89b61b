using System.Reflection;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design
{
	/// <summary>
	/// An edited object that names the assembly whose types AssemblyTypeSelectorEditor lists.
	/// </summary>
	public interface IAssemblyReferencingObject
	{
		Assembly GetReferencedAssembly();
	}
}
