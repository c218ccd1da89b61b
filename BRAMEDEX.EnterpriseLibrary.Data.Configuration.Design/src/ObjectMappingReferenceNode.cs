using System;
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// A query's reference to the mapping of one object in a mapping set, named as the set. Its
	/// children are ObjectBindingOverwriteNode items.
	/// </summary>
	[Image(typeof(ObjectMappingReferenceNode))]
	[SelectedImage(typeof(ObjectMappingReferenceNode))]
	public class ObjectMappingReferenceNode : ConfigurationNode {
		private string objectId;
		#region Constructors
		public ObjectMappingReferenceNode():this(new MappingReferenceData{Name=Resource.DefaultMappingReferenceName}){
		}
		
		public ObjectMappingReferenceNode(MappingReferenceData data)
			:base(data==null?Resource.DefaultMappingReferenceName:data.Name){
			if(data == null){
				throw new ArgumentNullException("MappingReferenceData");
			}
			objectId=data.ObjectId;
			foreach (PropertyBindingOverwriteData overwrite in data.OverwriteBindings){
				AddNode(new ObjectBindingOverwriteNode(overwrite));
			}
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public MappingReferenceData MappingData{
			get {
				MappingReferenceData data=new MappingReferenceData();
				data.Name=Name;
				data.ObjectId=objectId;
				foreach (ObjectBindingOverwriteNode node in Nodes){
					data.OverwriteBindings.Add(node.BindingOverwriteData);
				}
				return data;
			}
		}
		
		/// <summary>
		/// The name of the object mapping in the set.
		/// </summary>
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Required]
		public string ObjectId{
			get {
				return objectId;
			}
			set {
				objectId = value;
			}
		}
		#endregion
	}
}
