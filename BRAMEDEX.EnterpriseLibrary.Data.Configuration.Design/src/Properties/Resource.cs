/*
 * Supplies fixed English texts. Node constructors pass the default names to their base class when
 * a node is created new. The nodes' properties refer to the category and description texts by
 * name.
 */
namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties {
	/// <summary>
	/// The default node names, and the description and category texts of the nodes' properties.
	/// </summary>
	internal static class Resource {
		/// <summary>
		/// These are only starting names: ObjectMappingNode's parameterless constructor takes
		/// "Object", and linking a type then renames it.
		/// </summary>
		internal static string DefaultObjectMappingSettingsNodeName { get { return "Object SQL Mapping"; } }
		internal static string DefaultQueryBuilderCollectionNodeName { get { return "Query Builders"; } }
		internal static string DefaultQueryBuilderName { get { return "Generic Query Builder"; } }
		internal static string DefaultObjectTypeAssemblyCollectionNodeName { get { return "Assemblies"; } }
		internal static string DefaultObjectTypeAssemblyName { get { return "Assembly"; } }
		internal static string DefaultObjectTypeDefCollectionNodeName { get { return "Types"; } }
		internal static string DefaultObjectTypeDefName { get { return "Type"; } }
		internal static string DefaultSqlQueryCollectionNodeName { get { return "Queries"; } }
		internal static string DefaultSqlQueryName { get { return "Default Query"; } }
		/// <summary>
		/// Collection names stay fixed, since the collection nodes make Name read-only in the
		/// property grid.
		/// </summary>
		internal static string DefaultObjectSqlMappingCollectionNodeName { get { return "Mappings"; } }
		internal static string DefaultObjectSqlMappingName { get { return "Default Mapping"; } }
		internal static string DefaultObjectMappingName { get { return "Object"; } }
		internal static string DefaultObjectMappingTableName { get { return "Table"; } }
		internal static string DefaultObjectBindingName { get { return "Binding"; } }
		internal static string DefaultMappingReferenceName { get { return "Mapping Reference"; } }

		/// <summary>
		/// SRCategory and SRDescription give a property name as a string along with
		/// typeof(Resource), so these names must match those strings, e.g. "CategoryGeneral".
		/// </summary>
		internal static string CategoryGeneral { get { return "General"; } }
		internal static string DefaultSqlQueryDescription { get { return "The query run when no query is named."; } }
		internal static string DefaultSqlMappingDescription { get { return "The mapping set used when no mapping set is named."; } }
		internal static string SqlQuerySqlDescription { get { return "The SQL text of the query."; } }
		/// <summary>
		/// When no builder is chosen, ObjectSqlMappingNode leaves QueryBuilder unset in its data.
		/// </summary>
		internal static string QueryBuilderReferenceDescription { get { return "The query builder whose parser reads the parameters; the default builder when none is chosen."; } }
		internal static string ObjectPropertyBoundDescription { get { return "The property of the mapped type that the binding reads and writes."; } }
		internal static string ObjectBindingReferenceDescription { get { return "The binding of the referenced mapping that this overwrite changes."; } }
		internal static string ObjectTypeDescription { get { return "The mapped type, chosen from the types of its assembly."; } }
		internal static string ObjectTypeAssemblyDescription { get { return "The assembly that holds the type."; } }
		internal static string ObjectMappingTypeDescription { get { return "The type that the object mapping maps."; } }
	}
}
