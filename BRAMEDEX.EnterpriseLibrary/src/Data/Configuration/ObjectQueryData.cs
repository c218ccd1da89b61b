/*
 * Describes the objects element of the mapping configuration, which holds two named collections.
 * One holds assembly entries and the other holds type entries. Each type entry names an assembly
 * entry, so a mapped type is found through both collections.
 */
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// The assemblies and the object types that the mappings refer to.
	/// </summary>
	public class ObjectQueryData : ConfigurationElement
	{
		private const string assembliesProperty = "assemblies";
		private const string typesProperty = "types";

		[ConfigurationProperty(assembliesProperty)]
		public NamedElementCollection<AssemblyData> Assemblies
		{
			get { return (NamedElementCollection<AssemblyData>)this[assembliesProperty]; }
		}

		[ConfigurationProperty(typesProperty)]
		public NamedElementCollection<TypeData> Types
		{
			get { return (NamedElementCollection<TypeData>)this[typesProperty]; }
		}
	}
}
