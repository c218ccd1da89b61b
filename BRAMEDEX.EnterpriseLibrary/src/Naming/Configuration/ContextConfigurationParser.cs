using System;
using System.Collections;
using System.Xml;

using BRAMEDEX.Common.Util;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Reads a context file (ondi.config): its root folder, logger file, environment, global
	/// entries and subcontexts.
	/// </summary>
	public class ContextConfigurationParser : GenericConfigurationParser
	{
		/// <summary>
		/// Null when there is no file at that path.
		/// </summary>
		public static ContextConfiguration ParseContextConfiguration( string fileName )
		{
			if( fileName == null || !System.IO.File.Exists( fileName ) )
				return null;

			XmlElement root = XML.Parse( fileName ).DocumentElement;
			ContextConfiguration configuration = new ContextConfiguration();

			XmlNode rootNode = SelectNodeByNameIgnoreCase( root, ContextConfiguration.TAGNAME_ROOT );
			if( rootNode != null )
				configuration.RootDirectory = rootNode.InnerText.Trim();

			XmlNode logNode = SelectNodeByNameIgnoreCase( root, ContextConfiguration.TAGNAME_LOGCONFIG );
			if( logNode != null )
				configuration.LoggerConfigurationFile = logNode.InnerText.Trim();

			configuration.Environment = ReadEntries( SelectNodeByNameIgnoreCase( root, ContextConfiguration.TAGNAME_ENVIRONMENT ) );
			configuration.GlobalEntries = ReadEntries( SelectNodeByNameIgnoreCase( root, ContextConfiguration.TAGNAME_GLOBALENTRIES ) );

			XmlNode subContextNode = SelectNodeByNameIgnoreCase( root, ContextConfiguration.TAGNAME_SUBCONTEXT );
			if( subContextNode != null )
			{
				configuration.SubContexts = new Hashtable();
				foreach( XmlNode node in subContextNode.ChildNodes )
				{
					if( node.NodeType != XmlNodeType.Element )
						continue;
					// An <initial> element is the default subcontext; an <add name="..."> element
					// names any other.
					string name = node.Attributes[ GenericConfiguration.ATTRIBUTENAME_NAME ] != null
						? node.Attributes[ GenericConfiguration.ATTRIBUTENAME_NAME ].Value : node.Name;
					XmlNode configFileNode = SelectNodeByNameIgnoreCase( node, ContextConfiguration.TAGNAME_CONFIGFILE );
					XmlNode referenceNode = SelectNodeByNameIgnoreCase( node, GenericConfiguration.TAGNAME_REFERENCE );
					if( configFileNode != null )
						configuration.SubContexts[ name ] = configFileNode.InnerText.Trim();
					else if( referenceNode != null )
						configuration.SubContexts[ name ] = new ComponentInitializer( name, referenceNode.InnerText.Trim(), ComponentInitializer.TYPE_REF );
				}
			}
			return configuration;
		}

		/// <summary>
		/// The add elements of an environment or globalEntries element, by name; null when the
		/// element is missing.
		/// </summary>
		private static Hashtable ReadEntries( XmlNode node )
		{
			if( node == null )
				return null;
			Hashtable entries = new Hashtable();
			foreach( XmlNode entry in node.ChildNodes )
			{
				if( entry.Name.Equals( GenericConfiguration.TAGNAME_ADD, StringComparison.OrdinalIgnoreCase ) )
					entries[ entry.Attributes[ GenericConfiguration.ATTRIBUTENAME_NAME ].Value ] = GetEntryValue( entry );
			}
			return entries;
		}
	}
}
