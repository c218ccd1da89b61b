using System;
using System.Xml;

using BRAMEDEX.Common.Util;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// Summary description for ComponentConfigurationParser.
	/// </summary>
	public class ComponentConfigurationParser : GenericConfigurationParser
	{
		
		/// <summary>
		/// Returns null when the path is null, the file does not exist, there is no top-level
		/// "component" element, or the type node yields no class/assembly pair. Factory, methods,
		/// properties, constructor and remoting sections are each optional.
		/// </summary>
		public static ComponentConfiguration ParseComponentConfiguration( string fileName )
		{				
			if( fileName == null || !System.IO.File.Exists( fileName ) )
				return null;

			XmlDocument xmlDoc = XML.Parse( fileName );

			// The path "component" is relative to the document node, so only a root element named
			// exactly "component" matches; the other sections are then looked up
			// case-insensitively under the document element.
			XmlNode componentNode = xmlDoc.SelectSingleNode( "component" );
			if( componentNode == null )
				return null;

			// get type node
			XmlNode typeNode   = SelectNodeByNameIgnoreCase( xmlDoc.DocumentElement, "type" );
			ComponentConfiguration componentConfig = new ComponentConfiguration();
			// The result is either a ClassAssemblyPair or a plain class-name string, and both
			// become ComponentType below; any other type leaves ComponentType unset but parsing
			// continues.
			object classNameOrAssemblyPair = GetClassAssemblyPairFromNode( typeNode );
			
			if( classNameOrAssemblyPair != null )
			{
				// set the type that will be passed on to the factory
				if( classNameOrAssemblyPair is ClassAssemblyPair )
					componentConfig.ComponentType = (ClassAssemblyPair)classNameOrAssemblyPair;
				else if( classNameOrAssemblyPair is string )
					componentConfig.ComponentType = new ClassAssemblyPair( (string)classNameOrAssemblyPair );

			
				// look for a factory node
				XmlNode factoryNode = SelectNodeByNameIgnoreCase( xmlDoc.DocumentElement, "factory" );
				// A factory element with no children is ignored, and so is one without a method
				// element carrying a name attribute: Factory stays null in both cases.
				if( factoryNode != null && factoryNode.HasChildNodes )
				{				
					// get the type of the factory
					ComponentInitializationFactory factory = new ComponentInitializationFactory();
					factory.FactoryType = GetClassAssemblyPairFromNode( factoryNode );

					XmlNode methodNode = SelectNodeByNameIgnoreCase( factoryNode, "method" );
					if( methodNode != null && methodNode.Attributes["name"] != null )
					{
						factory.FactoryMethod = methodNode.Attributes["name"].Value;
					
						// look for the parameters - note that factories take classes as their param's
						if( methodNode.HasChildNodes )
						{
							foreach( XmlNode node in methodNode.ChildNodes )
							{
								if( node.Name == "param" )
								{
									factory.AddParameter( GetComponentInitializer( node ) );
								}
							}
						}

						componentConfig.Factory = factory;
					}
				}
			
				/// look for the methods
				XmlNode methodsNode = SelectNodeByNameIgnoreCase( xmlDoc.DocumentElement, "methods" );
				if( methodsNode != null && methodsNode.HasChildNodes )
				{
					foreach( XmlNode node in methodsNode.ChildNodes )
					{
						if( node.Name == "add" )
						{
							// create a component initializer for each method
							ComponentInitializer methodInitializer = new ComponentInitializer();
							// grab the name value for the method we are to invoke
							methodInitializer.Name = node.Attributes["name"].Value;
						
							// look for the parameters
							if( node.HasChildNodes )
							{
								ComponentInitializerCollection methodParams = new ComponentInitializerCollection();
								foreach( XmlNode paramNode in node.ChildNodes )
								{
									if( paramNode.Name == "param" )
									{
										// get the value and add it to the collection
										methodParams.Add( GetComponentInitializer( paramNode ) );
									}
								}
								// Value is left unset for a method element with no children, so a
								// parameterless method keeps a null Value rather than an empty
								// collection.
								methodInitializer.Value = methodParams;
							}
						
							componentConfig.AddMethod( methodInitializer );
						}
					}
				}
			
				/// look for the properties
				XmlNode propertiesNode = SelectNodeByNameIgnoreCase( xmlDoc.DocumentElement, "properties" );
				if( propertiesNode != null && propertiesNode.HasChildNodes )
				{
					foreach( XmlNode node in propertiesNode.ChildNodes )
					{
						if( node.Name == "add" )
						{
							componentConfig.AddProperty( GetComponentInitializer( node ) );
						}
					}
				}

				/// look for the constructor
				XmlNode constructorNode = SelectNodeByNameIgnoreCase( xmlDoc.DocumentElement, "constructor" );
				if(constructorNode != null && constructorNode.HasChildNodes )
				{
					foreach( XmlNode node in constructorNode.ChildNodes )
					{
						if( node.Name == "param" )
						{
							componentConfig.AddConstructorArgument( GetComponentInitializer( node ) );
						}
					}
				}
			
				// remoting
				XmlNode remotingNode = SelectNodeByNameIgnoreCase( xmlDoc.DocumentElement, "remoting" );
				if( remotingNode != null )
				{
					RemotingComponentConfiguration remotingConfig = new RemotingComponentConfiguration();
				
					XmlNode objectModeNode = SelectNodeByNameIgnoreCase( remotingNode, "objectMode" );
					if( objectModeNode != null )
					{
						// ObjectMode holds the raw element text and is not checked here.
						remotingConfig.ObjectMode = objectModeNode.InnerText;
					}
					componentConfig.Remoting = remotingConfig;
				}

				return componentConfig;
			}
			else
				return null;
		}

		/// <summary>
		/// The node must have a name attribute or this throws. A node with no children gives Type
		/// TEXT with a null Value. If the first child is text, the whole InnerText is used,
		/// including any text of later children.
		/// </summary>
		public static ComponentInitializer GetComponentInitializer( XmlNode node )
		{
			ComponentInitializer initializer = new ComponentInitializer();
		
			initializer.Name = node.Attributes["name"].Value;
			initializer.Type = ComponentInitializer.TYPE_VALUE;
		
			if( node.HasChildNodes )
			{
				// default type is text, get the value
				if( node.FirstChild.NodeType.Equals( XmlNodeType.Text ) )
				{
					initializer.Value = node.InnerText;
				}
				// if it is a specified type, do a recursive call
				else 			
				{
					// A reference child takes precedence over any other element content and stores
					// the referenced name as text with Type REFERENCE.
					XmlNode referenceNode = SelectNodeByNameIgnoreCase( node, "reference" );
					if( referenceNode != null )
					{
						initializer.Value = referenceNode.InnerText;
						initializer.Type = ComponentInitializer.TYPE_REF;
					}
					else
					{
						// either a composite or object node
						initializer.Value = GetComponentNodeValue( node );
					}
				}
			}
			return initializer;
		}
	}
}
