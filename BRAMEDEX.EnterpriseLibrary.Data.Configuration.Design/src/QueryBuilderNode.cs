/*
 * Edits one query builder entry. The constructor copies the type name and default flag from
 * QueryBuilderData, and each read of QueryBuilderData copies them into fresh data. Mapping sets
 * and queries link to the node and store its name.
 */
using System;
using System.ComponentModel;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	/// <summary>
	/// A query builder: the assembly-qualified name of its ISqlQueryBuilder type, and whether it
	/// is the default.
	/// </summary>
	[Image(typeof(QueryBuilderNode))]
	[SelectedImage(typeof(QueryBuilderNode))]
	public class QueryBuilderNode : ConfigurationNode {
		/// <summary>
		/// Stored as text and never resolved here, so a wrong type name is kept unchanged.
		/// </summary>
		private string type;
		private bool isDefault;
		#region Constructors
		public QueryBuilderNode():this(new QueryBuilderData(Resource.DefaultQueryBuilderName)){
		}
		
		public QueryBuilderNode(QueryBuilderData data)
			:base(data==null?Resource.DefaultQueryBuilderName:data.Name){
			if(data == null){
				throw new ArgumentNullException("QueryBuilderData");
			}
			type=data.Type;
			isDefault=data.Default;
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public QueryBuilderData QueryBuilderData{
			get {
				QueryBuilderData data=new QueryBuilderData(Name);
				data.Type=type;
				data.Default=isDefault;
				return data;
			}
		}
		
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Required]
		public string Type{
			get {
				return type;
			}
			set {
				type = value;
			}
		}
		
		/// <summary>
		/// Nothing here keeps this flag to one builder; several nodes can be marked default.
		/// </summary>
		[SRCategory("CategoryGeneral", typeof(Resource))]
		public bool Default{
			get {
				return isDefault;
			}
			set {
				isDefault = value;
			}
		}
		#endregion
	}
}
