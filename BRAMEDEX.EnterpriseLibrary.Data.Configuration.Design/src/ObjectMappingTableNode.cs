/*
 * Represents one table in an object mapping. Its children are the ObjectBindingNode entries built
 * from ObjectTableData.Bindings, and ObjectTableData rebuilds a fresh data object from the current
 * name, joint column and children in tree order.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	[Image(typeof(ObjectTypeDefNode))]
    [SelectedImage(typeof(ObjectTypeDefNode))]
	public class ObjectMappingTableNode : ConfigurationNode {
		private string jointColumn;
		#region Constructors
		public ObjectMappingTableNode():this(new ObjectTableData(Resource.DefaultObjectMappingTableName)){
			
		}
		
		public ObjectMappingTableNode(ObjectTableData data)
			:base(data==null?Resource.DefaultObjectMappingTableName:data.Name){
			if(data == null){
				throw new ArgumentNullException("ObjectTableData");
			}
			
			if(data.Bindings!= null){
				foreach (PropertyBindingData bd in data.Bindings){
					AddNode(new ObjectBindingNode(bd));
				}
			}
			
			jointColumn=data.JointColumn;
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public ObjectTableData ObjectTableData {
			get {
				ObjectTableData data=new ObjectTableData(Name);
				
				// An empty or null joint column is left unset rather than written.
				if(!string.IsNullOrEmpty(jointColumn)){
					data.JointColumn=jointColumn;
				}
				
				if(Nodes!= null){
					// Every child must be an ObjectBindingNode; the foreach casts each one and
					// throws InvalidCastException on any other type.
					foreach (ObjectBindingNode node in Nodes){
						data.Bindings.Add(node.BindingData);
					}
				}
				return data;
			}
		}
		
		public string JointColumn{
			get {
				return jointColumn;
			}
			set {
				jointColumn = value;
			}
		}
		#endregion
	}
}
