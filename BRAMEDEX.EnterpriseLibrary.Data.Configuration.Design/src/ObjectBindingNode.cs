/*
 * Holds, for editing in the configuration tool, the settings that bind one object property to a
 * column. The constructor copies them field by field out of a PropertyBindingData, and BindingData
 * rebuilds a new one on demand. Each editable value sits in a private field behind a plain get/set
 * property with no checks, so whatever the editor enters is kept until BindingData turns empty
 * strings into null. GetReferencedType finds the type whose property is bound by going two levels
 * up the tree to an ObjectMappingNode and reading the Type it holds.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design;
using Microsoft.Practices.EnterpriseLibrary.Configuration.Design.Validation;
using BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design.Properties;
using BRAMEDEX.EnterpriseLibrary.Common;
using BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration.Design {
	[SelectedImage(typeof(ObjectBindingNode))]
	[Image(typeof(ObjectBindingNode))]
	public class ObjectBindingNode : ConfigurationNode, IObjectTypeReferencingObject {
		private string columnName;
		private bool isIgnore;
		private string inName;
		private bool isCollection;
		private string jointBinding;	
		private string jointColumn;
		private string jointTable;
		private string nullableValue;
		private string outName;
		private bool isPrimaryKey;
		private string property;
		private string refType;
		private string sqlType;
		#region Constructors
		public ObjectBindingNode():this(new PropertyBindingData(Resource.DefaultObjectBindingName)){
			
		}
		
		/// <summary>
		/// The base call picks a fallback name when data is null only so that the null check below
		/// can run and throw ArgumentNullException instead of failing on data.Name during
		/// construction.
		/// </summary>
		public ObjectBindingNode(PropertyBindingData data)
			:base(data==null?Resource.DefaultObjectBindingName:data.Name){
			if(data == null){
				throw new ArgumentNullException("PropertyBindingData");
			}
			columnName=data.ColumnName;
			isIgnore=data.Ignore;
			inName=data.InName;
			isCollection=data.IsCollection;
			jointBinding =data.JointBinding;
			jointColumn=data.JointColumn;
			jointTable=data.JointTable;
			nullableValue=data.NullableValue;
			outName=data.OutName;
			isPrimaryKey=data.PrimaryKey;
			property=data.Property;
			refType=data.RefType;
			sqlType=data.SqlType;
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Maps both null and "" to null, so that a cleared text box in the editor yields an unset
		/// value in the data object rather than an empty string.
		/// </summary>
		private string NonEmptyString(string val){
			return (string.IsNullOrEmpty(val))?null:val;
		}
		#endregion
		
		#region Properties
		
		[Browsable(false)]
		public PropertyBindingData BindingData{
			// Builds a new PropertyBindingData on every read, so changing the returned object does
			// not change this node; string values pass through NonEmptyString while the three
			// flags are copied as they are.
			get {
				PropertyBindingData data=new PropertyBindingData(Name);
				data.ColumnName=NonEmptyString(ColumnName);
				data.InName=NonEmptyString(InName);
				data.JointBinding=NonEmptyString(JointBinding);
				data.JointColumn=NonEmptyString(JointColumn);
				data.JointTable=NonEmptyString(JointTable);
				data.NullableValue=NonEmptyString(NullableValue);
				data.OutName=NonEmptyString(OutName);
				data.Property=NonEmptyString(BoundProperty);
				data.RefType=NonEmptyString(ReferencedType);
				data.SqlType=NonEmptyString(SqlType);
				data.Ignore=Ignore;
				data.IsCollection=IsCollection;
				data.PrimaryKey=IsPrimaryKey;
				return data;
			}
		}
		
		public string ColumnName {
			get {
				return columnName;
			}
			set {
				columnName = value;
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
		
		public bool IsCollection {
			get {
				return isCollection;
			}
			set {
				isCollection=value;
			}
		}
		
		public string JointBinding{
			get{
				return jointBinding;
			}
			
			set {
				jointBinding = value;
			}
		}
		
		public string JointColumn{
			get{
				return jointColumn;
			}
			
			set {
				jointColumn = value;
			}
		}
		
		public string JointTable{
			get{
				return jointTable;
			}
			
			set {
				jointTable = value;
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

		public bool IsPrimaryKey {
			get {
				return isPrimaryKey;
			}
			set {
				isPrimaryKey=value;
			}
		}

		[Editor(typeof (Common.Configuration.Design.ObjectPropertySelectorEditor), typeof (UITypeEditor))]
		[SRDescription("ObjectPropertyBoundDescription", typeof(Resource))]
		[SRCategory("CategoryGeneral", typeof(Resource))]
		[Required]
		public string BoundProperty{
			get {
				return property;
			}
			
			set {
				property = value;
			}
		}
		
		public string ReferencedType{
			get{
				return refType;
			}
			
			set {
				refType = value;
			}
		}
		
		public string SqlType{
			get{
				return sqlType;
			}
			
			set {
				sqlType = value;
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Expects this node's grandparent to be an ObjectMappingNode and returns the Type wrapped
		/// by that node's Type property; returns null when there is no grandparent or that property
		/// is null.
		/// </summary>
		public Type GetReferencedType (){
			if(Parent.Parent != null) {
				ObjectMappingNode node = (ObjectMappingNode) Parent.Parent;
				if(node.Type != null) {
					return node.Type.Type;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Gives the full type name, for example System.String for the String type, or null under
		/// the same conditions as GetReferencedType.
		/// </summary>
		public string GetReferencedTypeName(){
			Type type = GetReferencedType();
			return type == null ? null : type.FullName;
		}
		#endregion
	}
}
