using System;
using System.Collections.Specialized;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// An ordered sequence of name components, such as the parts of "a/b/c".
	/// </summary>
	public interface IName : IComparable
	{
		IName Add(int pPosition, string pComponent);
		IName Add(string pComponent);
		IName AddAll(int pPosition, IName pName);
		IName AddAll(IName pName);
		bool EndsWith(IName pName);
		bool StartsWith(IName pName);
		string Get(int pPosition);
		StringCollection GetAll();
		IName GetPrefix(int pPosition);
		IName GetSuffix(int pPosition);
		bool IsEmpty { get; }
		object Remove(int pPosition);
		int Size { get; }
	}
}
