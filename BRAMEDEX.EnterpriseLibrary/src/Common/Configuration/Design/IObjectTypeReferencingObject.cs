using System;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design
{
	/// <summary>
	/// An edited object that names the type whose properties ObjectPropertySelectorEditor lists.
	/// </summary>
	public interface IObjectTypeReferencingObject
	{
		Type GetReferencedType();
	}
}
