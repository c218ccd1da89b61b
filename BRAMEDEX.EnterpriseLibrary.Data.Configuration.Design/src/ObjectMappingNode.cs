/*
 * Edits the mapping of one object type. The node keeps the primary table and a linked type node,
 * its children hold the tables, and ObjectMappingData rebuilds the stored data from all of these
 * on each read. Linking a type renames the node. Removing the linked type node clears the link,
 * and Dispose takes the handler off that node.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// The mapping of one object type, named as its type node, with its primary table. Its
	/// children are ObjectMappingTableNode items.
	/// </summary>
	[Image(typeof(ObjectMappingNode))]
	[SelectedImage(typeof(ObjectMappingNode))]
	public class ObjectMappingNode : ConfigurationNode {
		private string primaryTable;
		private ObjectTypeDefNode typeNode;
		private EventHandler<ConfigurationNodeChangedEventArgs> typeNodeRemovedHandler;
		#region Constructors
		public ObjectMappingNode():this(new ObjectMappingData(Resource.DefaultObjectMappingName)){
		}
		
		/// <summary>
		/// The base call runs before the body, so the name expression tests for null itself,
		/// letting the body throw ArgumentNullException instead of failing on data.Name.
		/// </summary>
		public ObjectMappingNode(ObjectMappingData data)
			:base(data==null?Resource.DefaultObjectMappingName:data.Name){
			if(data == null){
				throw new ArgumentNullException("ObjectMappingData");
			}
			typeNodeRemovedHandler=new EventHandler<ConfigurationNodeChangedEventArgs>(OnTypeNodeRemoved);
			primaryTable=data.PrimaryTable;
			foreach (ObjectTableData tableData in data.Tables){
				AddNode(new ObjectMappingTableNode(tableData));
			}
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public ObjectMappingData ObjectMappingData{
			get {
				ObjectMappingData data=new ObjectMappingData(Name);
				// A null or empty primary table is left unset in the data.
				if(!string.IsNullOrEmpty(primaryTable)){
					data.PrimaryTable=primaryTable;
				}
				foreach (ObjectMappingTableNode node in Nodes){
					data.Tables.Add(node.ObjectTableData);
				}
				return data;
			}
		}
		
		public string PrimaryTable{
			get {
				return primaryTable;
			}
			set {
				primaryTable = value;
			}
		}
		
		/// <summary>
		/// The storage finds a mapping's type by the mapping's name, so linking a type renames
		/// this node to the type node's name.
		/// </summary>
		[SRDescription("ObjectMappingTypeDescription", typeof(Resource))]
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Editor(typeof(ReferenceEditor), typeof(UITypeEditor))]
		[ReferenceType(typeof(ObjectTypeDefNode))]
		[Required]
		public ObjectTypeDefNode Type{
			get {
				return typeNode;
			}
			set {
				typeNode = LinkNodeHelper.CreateReference(typeNode, value, typeNodeRemovedHandler, null);
				if (typeNode != null) {
					// With a null link the name stays as it was.
					Name = typeNode.Name;
				}
			}
		}
		#endregion
		
		#region Public
		protected override void Dispose (bool disposing){
			try{
				if (disposing && null != typeNode) {
					typeNode.Removed -= typeNodeRemovedHandler;
				}
			}finally{
				base.Dispose (disposing);
			}
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Raised when the linked type node is removed, so this mapping no longer points at a node
		/// outside the tree.
		/// </summary>
		private void OnTypeNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			typeNode=null;
		}
		#endregion
	}
}
