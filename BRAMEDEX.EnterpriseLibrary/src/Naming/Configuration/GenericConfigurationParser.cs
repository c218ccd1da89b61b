using System;
using System.Collections;
using System.Xml;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Reads the value vocabulary shared by context and component files: text, references,
	/// lists, hashMaps, and generic lists and dictionaries.
	/// </summary>
	public class GenericConfigurationParser
	{
		/// <summary>
		/// The first child element of parent whose name matches, in any letter case.
		/// </summary>
		public static XmlNode SelectNodeByNameIgnoreCase( XmlNode parent, string name )
		{
			if( parent == null )
				return null;
			foreach( XmlNode node in parent.ChildNodes )
			{
				if( node.NodeType == XmlNodeType.Element && string.Equals( node.Name, name, StringComparison.OrdinalIgnoreCase ) )
					return node;
			}
			return null;
		}

		/// <summary>
		/// Reads class and assembly child elements; a node with text only names the class alone.
		/// </summary>
		public static ClassAssemblyPair GetClassAssemblyPairFromNode( XmlNode node )
		{
			if( node == null )
				return null;
			XmlNode classNode = SelectNodeByNameIgnoreCase( node, GenericConfiguration.TAGNAME_CLASS );
			if( classNode == null )
			{
				string text = node.InnerText.Trim();
				return text.Length > 0 && !HasElements( node ) ? new ClassAssemblyPair( text ) : null;
			}
			XmlNode assemblyNode = SelectNodeByNameIgnoreCase( node, GenericConfiguration.TAGNAME_ASSEMBLY );
			return new ClassAssemblyPair( classNode.InnerText.Trim(), assemblyNode == null ? null : assemblyNode.InnerText.Trim() );
		}

		/// <summary>
		/// The value of an element whose content is not plain text: a list (an ArrayList, or a
		/// GenericCollectionInitializer when it names a genericType), a hashMap (a Hashtable), a
		/// dictionary (a GenericCollectionInitializer of KeyValuePair entries) or a reference (a
		/// referencing ComponentInitializer).
		/// </summary>
		public static object GetComponentNodeValue( XmlNode node )
		{
			XmlNode valueNode = FirstElement( node );
			if( valueNode == null )
				return node.InnerText;

			string tag = valueNode.Name;
			if( tag.Equals( GenericConfiguration.TAGNAME_LIST, StringComparison.OrdinalIgnoreCase ) )
			{
				GenericCollectionInitializer generic = GetGenericInitializer( valueNode, GenericCollectionInitializer.TYPE_LIST );
				IList list = new ArrayList();
				foreach( XmlNode item in valueNode.ChildNodes )
				{
					if( item.Name.Equals( GenericConfiguration.TAGNAME_ITEM, StringComparison.OrdinalIgnoreCase ) )
					{
						object value = GetEntryValue( item );
						if( generic != null )
							generic.AddEntry( value );
						else
							list.Add( value );
					}
				}
				if( generic != null )
				{
					return generic;
				}
				return list;
			}
			if( tag.Equals( GenericConfiguration.TAGNAME_HASHMAP, StringComparison.OrdinalIgnoreCase ) )
			{
				Hashtable table = new Hashtable();
				foreach( XmlNode entry in valueNode.ChildNodes )
				{
					if( entry.Name.Equals( GenericConfiguration.TAGNAME_ADD, StringComparison.OrdinalIgnoreCase ) )
						table[ entry.Attributes[ GenericConfiguration.ATTRIBUTENAME_NAME ].Value ] = GetEntryValue( entry );
				}
				return table;
			}
			if( tag.Equals( GenericConfiguration.TAGNAME_DICTIONARY, StringComparison.OrdinalIgnoreCase ) )
			{
				GenericCollectionInitializer dictionary = GetGenericInitializer( valueNode, GenericCollectionInitializer.TYPE_DICTIONARY );
				foreach( XmlNode entry in valueNode.ChildNodes )
				{
					if( entry.Name.Equals( GenericConfiguration.TAGNAME_ADD, StringComparison.OrdinalIgnoreCase ) )
					{
						dictionary.AddEntry( new KeyValuePair(
							GetEntryValue( SelectNodeByNameIgnoreCase( entry, GenericConfiguration.TAGNAME_KEY ) ),
							GetEntryValue( SelectNodeByNameIgnoreCase( entry, GenericConfiguration.TAGNAME_VALUE ) ) ) );
					}
				}
				return dictionary;
			}
			if( tag.Equals( GenericConfiguration.TAGNAME_REFERENCE, StringComparison.OrdinalIgnoreCase ) )
			{
				return new ComponentInitializer( null, valueNode.InnerText.Trim(), ComponentInitializer.TYPE_REF );
			}
			return node.InnerText;
		}

		/// <summary>
		/// The value of a list item, hashMap entry, or dictionary key or value: its text, or the
		/// value of the element that it holds.
		/// </summary>
		protected static object GetEntryValue( XmlNode node )
		{
			if( node == null )
				return null;
			return HasElements( node ) ? GetComponentNodeValue( node ) : node.InnerText;
		}

		/// <summary>
		/// Null for a plain list, which names no genericType; a dictionary is always generic.
		/// </summary>
		private static GenericCollectionInitializer GetGenericInitializer( XmlNode node, int type )
		{
			XmlAttribute genericType = node.Attributes[ GenericConfiguration.ATTRIBUTENAME_GENERICTYPE ];
			if( genericType == null && type == GenericCollectionInitializer.TYPE_LIST )
				return null;

			GenericCollectionInitializer initializer = new GenericCollectionInitializer( null, type );
			initializer.Entries = new ArrayList();
			initializer.GenericType = genericType != null ? genericType.Value : GenericCollectionInitializer.GENERICTYPE_DICTIONARY;
			XmlAttribute keyType = node.Attributes[ GenericConfiguration.ATTRIBUTENAME_GENERICKEYTYPE ];
			if( keyType != null )
				initializer.GenericKeyType = keyType.Value;
			XmlAttribute valueType = node.Attributes[ GenericConfiguration.ATTRIBUTENAME_GENERICVALUETYPE ];
			if( valueType != null )
				initializer.GenericValueType = valueType.Value;
			return initializer;
		}

		private static XmlNode FirstElement( XmlNode node )
		{
			foreach( XmlNode child in node.ChildNodes )
			{
				if( child.NodeType == XmlNodeType.Element )
					return child;
			}
			return null;
		}

		protected static bool HasElements( XmlNode node )
		{
			return FirstElement( node ) != null;
		}
	}
}
