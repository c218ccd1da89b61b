/*
 * Edits an assembly entry. The node's name is the entry name that type nodes link to, and Value is
 * the assembly name that ObjectTypeDefNode passes to Assembly.Load. AssemblyData copies both into
 * new data on each read.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// An assembly of mapped types: its entry name and the assembly name it is loaded by.
	/// </summary>
	[Image(typeof(ObjectTypeAssemblyNode))]
	[SelectedImage(typeof(ObjectTypeAssemblyNode))]
	public class ObjectTypeAssemblyNode : ConfigurationNode {
		private string assemblyName;
		#region Constructors
		public ObjectTypeAssemblyNode():this(new AssemblyData(Resource.DefaultObjectTypeAssemblyName)){
		}
		
		public ObjectTypeAssemblyNode(AssemblyData data)
			:base(data==null?Resource.DefaultObjectTypeAssemblyName:data.Name){
			if(data == null){
				throw new ArgumentNullException("AssemblyData");
			}
			assemblyName=data.Value;
		}
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Renaming this node changes the assembly name that TypeData writes for every type linked
		/// to it.
		/// </summary>
		[Browsable(false)]
		public AssemblyData AssemblyData{
			get {
				AssemblyData data=new AssemblyData(Name);
				data.Value=assemblyName;
				return data;
			}
		}
		
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Required]
		public string Value{
			get {
				return assemblyName;
			}
			set {
				assemblyName = value;
			}
		}
		#endregion
	}
}
