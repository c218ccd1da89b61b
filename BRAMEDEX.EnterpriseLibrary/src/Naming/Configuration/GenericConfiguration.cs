using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration {
	/// <summary>
	/// Represents the base class for configurations used in the naming resource API.
	/// </summary>
	public abstract class GenericConfiguration: MarshalByRefObject {
		#region static fields

		/// <summary>
		/// Represents the keyword "descendant::"
		/// </summary>
		public const string DESCENDANT_KEYWORD = "descendant::";

		/// <summary>
		/// Represents the keyword "child::"
		/// </summary>
		public const string CHILD_KEYWORD = "child::";

		/// <summary>
		/// Represents the keyword "list"
		/// </summary>
		public const string TAGNAME_LIST = "list";

		/// <summary>
		/// Represents the keyword "item"
		/// </summary>
		public const string TAGNAME_ITEM = "item";

		/// <summary>
		/// Represents the keyword "hashMap"
		/// </summary>
		public const string TAGNAME_HASHMAP = "hashMap";

		/// <summary>
		/// Represents the keyword "type"
		/// </summary>
		public const string TAGNAME_TYPE = "type";

		/// <summary>
		/// Represents the keyword "class"
		/// </summary>
		public const string TAGNAME_CLASS = "class";

		/// <summary>
		/// Represents the keyword "assembly"
		/// </summary>
		public const string TAGNAME_ASSEMBLY = "assembly";

		/// <summary>
		/// Represents the keyword "reference"
		/// </summary>
		public const string TAGNAME_REFERENCE = "reference";

		/// <summary>
		/// Represents the keyword "${"
		/// </summary>
		public const string ESCAPE_LINK_START = "${";

		/// <summary>
		/// Represents the keyword "}"
		/// </summary>
		public const string ESCAPE_LINK_END = "}";

		/// <summary>
		/// Represents the keyword "["
		/// </summary>
		public const string ESCAPE_INDEX_START = "[";

		/// <summary>
		/// Represents the keyword "]"
		/// </summary>
		public const string ESCAPE_INDEX_END = "]";

		/// <summary>
		/// Represents the keyword "add"
		/// </summary>
		public const string TAGNAME_ADD = "add";

		/// <summary>
		/// Represents the keyword "name"
		/// </summary>
		public const string ATTRIBUTENAME_NAME = "name";

		/// <summary>
		/// Represents the keyword "param"
		/// </summary>
		public const string TAGNAME_PARAM = "param";

		/// <summary>
		/// Represents the keyword "dictionary"
		/// </summary>
		public const string TAGNAME_DICTIONARY = "dictionary";

		/// <summary>
		/// Represents the keyword "genericType"
		/// </summary>
		public const string ATTRIBUTENAME_GENERICTYPE = "genericType";

		/// <summary>
		/// Represents the keyword "genericKeyType"
		/// </summary>
		public const string ATTRIBUTENAME_GENERICKEYTYPE = "genericKeyType";

		/// <summary>
		/// Represents the keyword "genericValueType"
		/// </summary>
		public const string ATTRIBUTENAME_GENERICVALUETYPE = "genericValueType";

		/// <summary>
		/// Represents the keyword "key"
		/// </summary>
		public const string TAGNAME_KEY = "key";

		/// <summary>
		/// Represents the keyword "value"
		/// </summary>
		public const string TAGNAME_VALUE = "value";

		#endregion

		/// <summary>
		/// Protected because only derived configuration types are instantiated.
		/// </summary>
		protected GenericConfiguration() {
		}
	}
}
