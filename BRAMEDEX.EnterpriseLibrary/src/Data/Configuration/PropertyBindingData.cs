using System;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// One property-to-column binding of an object mapping, read from configuration attributes.
	/// </summary>
	public class PropertyBindingData : BasePropertyBindingData
	{
		#region Private Fields Constants

		private const string propertyProperty = "property";
		private const string sqlTypeProperty = "sqlType";
		private const string refTypeProperty = "refType";
		private const string primaryKeyProperty = "primaryKey";
		private const string columnProperty = "column";
		private const string collectionProperty = "collection";
		private const string jointBindingProperty = "jointBinding";
		private const string jointColumnProperty = "jointColumn";
		private const string jointTableProperty = "jointTable";

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyBindingData"/> class.
		/// </summary>
		public PropertyBindingData()
		{ }
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyBindingData"/> class.
		/// </summary>
		/// <param name="name">The query's name.</param>
		public PropertyBindingData(string name):base(name)
		{ }

		/// <summary>
		/// Gets or Sets the name of the column to retrieve when this object is being bound and the name of the column to update or insert when this object is bound by ADO.NET.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(propertyProperty, IsRequired = false)]
		public string Property
		{
			get { return (string) base[propertyProperty]; }
			set
			{ base[propertyProperty] = value; }
		}

		/// <summary>
		/// The <see cref="T:System.Data.SqlDbType"/> of the parameter.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(sqlTypeProperty, IsRequired = false)]
		public string SqlType
		{
			get { return (string) base[sqlTypeProperty]; }
			set { base[sqlTypeProperty] = value;}
		}
		
		/// <summary>
		/// Get or Set the type of the property that this binding is for, the Type.FullName string property is what should be put in this configuration value.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(refTypeProperty, IsRequired = false)]
		public string RefType
		{
			get { return (string) base[refTypeProperty]; }
			set { base[refTypeProperty] = value;}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether the column associated with this binding is the primary key for the object we are binding. This is only used for binding update and insert statements.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(primaryKeyProperty, IsRequired = false, DefaultValue=false)]
		public bool PrimaryKey
		{
			get { return (bool) base[primaryKeyProperty]; }
			set{ base[primaryKeyProperty] = value;}
		}

		/// <summary>
		/// Gets or Sets the name of the sql column to be referenced when updating or inserting values for this property.
		/// </summary>
		/// <value></value>
		[ConfigurationProperty(columnProperty, IsRequired = false)]
		public string ColumnName
		{
			get { return (string) base[columnProperty]; }
			set 
			{ 	base[columnProperty] = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [is collection].
		/// </summary>
		/// <value><c>true</c> if this instance is collection; otherwise, <c>false</c>.</value>
		[ConfigurationProperty(collectionProperty, IsRequired = false, DefaultValue=false)]
		public bool IsCollection
		{
			get { return (bool) base[collectionProperty]; }
			set{ base[collectionProperty] = value;}
		}

		/// <summary>
		/// Gets or sets the joint binding key.
		/// </summary>
		/// <value>The joint binding key.</value>
		[ConfigurationProperty(jointBindingProperty, IsRequired = false)]
		public string JointBinding
		{
			get { return (string)base[jointBindingProperty]; }
			set { base[jointBindingProperty] = value; }
		}

		/// <summary>
		/// Gets or sets the joint column used to lookup a joint table query.
		/// </summary>
		/// <value>The joint column.</value>
		[ConfigurationProperty(jointColumnProperty, IsRequired = false)]
		public string JointColumn
		{
			get { return (string)base[jointColumnProperty]; }
			set { base[jointColumnProperty] = value; }
		}

		/// <summary>
		/// Gets or sets the table to look in for joint table references.
		/// </summary>
		/// <value>The joint table.</value>
		[ConfigurationProperty(jointTableProperty, IsRequired = false)]
		public string JointTable
		{
			get { return (string)base[jointTableProperty]; }
			set { base[jointTableProperty] = value; }
		}
	}
}
