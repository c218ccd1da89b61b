/*
 * Holds an override of selected settings of an existing property binding: the ignore flag, the in
 * and out names and the nullable value. The node points at its ObjectBindingNode through Binding,
 * which takes the bound node's name as its own. BindingOverwriteData writes only that name plus
 * the four overridden values, so the link to the binding is carried by name. When the referenced
 * binding is removed from the tree, OnBindingNodeRemoved clears the reference, and Dispose
 * detaches that handler.
 */
using System;
using System.Drawing.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using System.ComponentModel;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	[Image(typeof(ObjectBindingOverwriteNode))]
	[SelectedImage(typeof(ObjectBindingOverwriteNode))]
	public class ObjectBindingOverwriteNode : ConfigurationNode {
		private bool isIgnore;
		private string inName;
		private string nullableValue;
		private string outName;
		private EventHandler<ConfigurationNodeChangedEventArgs> bindingNodeRemovedHandler;
		private ObjectBindingNode bindingNode;
		
		#region Constructors
		public ObjectBindingOverwriteNode():this(new PropertyBindingOverwriteData(Resource.DefaultObjectBindingName)){
			
		}
		
		public ObjectBindingOverwriteNode(PropertyBindingOverwriteData data)
			:base(data==null?Resource.DefaultObjectBindingName:data.Name){
			if(data == null){
				throw new ArgumentNullException("PropertyBindingOverwriteData");
			}
			// The handler is built once and kept so the same instance is handed to LinkNodeHelper
			// and later detached from Removed in Dispose.
			bindingNodeRemovedHandler = new EventHandler<ConfigurationNodeChangedEventArgs>(OnBindingNodeRemoved);
			
			isIgnore=data.Ignore;
			inName=data.InName;
			nullableValue=data.NullableValue;
			outName=data.OutName;
		}
		#endregion
		
		#region Private Methods
		private string NonEmptyString(string val){
			return (string.IsNullOrEmpty(val))?null:val;
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public PropertyBindingOverwriteData BindingOverwriteData{
			// A new data object per read; empty strings become null, Ignore is copied directly.
			get {
				PropertyBindingOverwriteData data=new PropertyBindingOverwriteData(Name);
				data.InName=NonEmptyString(InName);
				data.NullableValue=NonEmptyString(NullableValue);
				data.OutName=NonEmptyString(OutName);
				data.Ignore=Ignore;
				return data;
			}
		}
		
		[Required]
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[ReferenceType(typeof(ObjectBindingNode))]
		[Editor(typeof(ReferenceEditor), typeof(UITypeEditor))]
		[SRDescription("ObjectBindingReferenceDescription", typeof(Resource))]
		public ObjectBindingNode Binding {
			
			get {
				return bindingNode;
			}
			
			set {
				// CreateReference swaps the old reference for value and wires
				// bindingNodeRemovedHandler to it; a null value leaves the node's current name
				// unchanged.
				bindingNode = LinkNodeHelper.CreateReference(bindingNode, value, bindingNodeRemovedHandler, null);
				if (bindingNode != null) {
					Name = bindingNode.Name;
				}
			}
		}
		
		public bool Ignore{
			get {
				return isIgnore;
			}
			set {
				isIgnore = value;
			}
		}
		
		public string InName{
			get{
				return inName;
			}
			
			set {
				inName = value;
			}
		}
		
		public string NullableValue{
			get {
				return nullableValue;
			}
			set {
				nullableValue = value;
			}
		}
		
		public string OutName{
			get{
				return outName;
			}
			
			set {
				outName = value;
			}
		}
		#endregion
		
		#region Dispose
		protected override void Dispose (bool disposing){
			try{
				if (disposing) {
					if ( null != bindingNode ){
						bindingNode.Removed -= bindingNodeRemovedHandler;
					}
				}
			}finally{
				base.Dispose (disposing);
			}
		}
		#endregion
		
		#region Events
		private void OnBindingNodeRemoved(object sender, ConfigurationNodeChangedEventArgs e) {
			// Only the reference is dropped; Name keeps the removed binding's name, so
			// BindingOverwriteData still writes it.
			bindingNode=null;
		}
		#endregion
	}
}
