/*
 * Edits one mapped type. It links to an ObjectTypeAssemblyNode and keeps the type's full name.
 * Type is resolved by loading the linked assembly and looking that name up in it. TypeData writes
 * the type name and the assembly node's name, and the link is cleared when that assembly node is
 * removed. GetReferencedAssembly serves IAssemblyReferencingObject, so AssemblyTypeSelectorEditor
 * can list that assembly's types.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// A mapped type: the assembly node that holds it and the type, chosen from that assembly.
	/// </summary>
	[Image(typeof(ObjectTypeDefNode))]
	[SelectedImage(typeof(ObjectTypeDefNode))]
	public class ObjectTypeDefNode : ConfigurationNode, IAssemblyReferencingObject {
		/// <summary>
		/// Kept as text, so the node still saves when its assembly cannot be loaded.
		/// </summary>
		private string typeName;
		private ObjectTypeAssemblyNode assemblyNode;
		private EventHandler<ConfigurationNodeChangedEventArgs> assemblyNodeRemovedHandler;
		#region Constructors
		public ObjectTypeDefNode():this(new TypeData(Resource.DefaultObjectTypeDefName)){
		}
		
		public ObjectTypeDefNode(TypeData data)
			:base(data==null?Resource.DefaultObjectTypeDefName:data.Name){
			if(data == null){
				throw new ArgumentNullException("TypeData");
			}
			assemblyNodeRemovedHandler=new EventHandler<ConfigurationNodeChangedEventArgs>(OnAssemblyNodeRemoved);
			typeName=data.Type;
		}
		#endregion
		
		#region Properties
		
		/// <summary>
		/// The assembly is written by the name of its assembly node.
		/// </summary>
		[Browsable(false)]
		public TypeData TypeData{
			get {
				TypeData data=new TypeData(Name);
				data.Type=typeName;
				if(assemblyNode != null){
					data.Assembly=assemblyNode.Name;
				}
				return data;
			}
		}
		
		[SRDescription("ObjectTypeAssemblyDescription", typeof(Resource))]
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Editor(typeof(ReferenceEditor), typeof(UITypeEditor))]
		[ReferenceType(typeof(ObjectTypeAssemblyNode))]
		[Required]
		public ObjectTypeAssemblyNode Assembly{
			get {
				return assemblyNode;
			}
			set {
				assemblyNode = LinkNodeHelper.CreateReference(assemblyNode, value, assemblyNodeRemovedHandler, null);
			}
		}
		
		/// <summary>
		/// Null while no assembly is linked or the assembly does not hold the type.
		/// </summary>
		[Editor(typeof(AssemblyTypeSelectorEditor), typeof(UITypeEditor))]
		[SRDescription("ObjectTypeDescription", typeof(Resource))]
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Required]
		public Type Type{
			get {
				System.Reflection.Assembly assembly = GetReferencedAssembly();
				// Every read calls Assembly.Load through GetReferencedAssembly; Assembly.GetType
				// returns null when the name is not in that assembly.
				return assembly == null || string.IsNullOrEmpty(typeName) ? null : assembly.GetType(typeName);
			}
			set {
				// Only FullName is kept, e.g. "Shop.Customer" for type Customer in namespace Shop,
				// so the type resolves only within the linked assembly.
				typeName = value == null ? null : value.FullName;
			}
		}
		#endregion
		
		#region Public
		public System.Reflection.Assembly GetReferencedAssembly(){
			// Assembly.Load throws when the assembly node's Value cannot be resolved, so reading
			// Type can throw too.
			return assemblyNode == null ? null : System.Reflection.Assembly.Load(assemblyNode.Value);
		}
		
		protected override void Dispose (bool disposing){
			try{
				if (disposing && null != assemblyNode) {
					assemblyNode.Removed -= assemblyNodeRemovedHandler;
				}
			}finally{
				base.Dispose (disposing);
			}
		}
		#endregion
		
		#region Event Handlers
		/// <summary>
		/// Type then reads as null until another assembly is linked.
		/// </summary>
		private void OnAssemblyNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			assemblyNode=null;
		}
		#endregion
	}
}
