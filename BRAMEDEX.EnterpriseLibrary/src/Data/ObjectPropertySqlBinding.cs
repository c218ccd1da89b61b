using System;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Binds one object property to a column, to the input parameter it is written through and
    /// to the output field it is read from; a binding with a sub-query refers to another mapped
    /// object or, as a collection, to a list of them.
    /// </summary>
    public class ObjectPropertySqlBinding : NamedItem, ICloneable
    {
        private string propertyName;
        private string columnName;
        private string inputFieldName;
        private string outputFieldName;
        private string sqlType;
        private bool isPrimaryKey;
        private bool isCollection;
        private string jointBinding;
        private string jointColumn;
        private string jointTable;
        private string nullableValue;
        private bool ignore;
        private string direction;
        private string tableName;
        private ObjectSqlMapping subQuery;

        public ObjectPropertySqlBinding(string name) : base(name) { }

        public string PropertyName { get { return propertyName; } set { propertyName = value; } }
        public string ColumnName { get { return columnName; } set { columnName = value; } }
        public string InputFieldName { get { return inputFieldName; } set { inputFieldName = value; } }
        public string OutputFieldName { get { return outputFieldName; } set { outputFieldName = value; } }
        public string SqlType { get { return sqlType; } set { sqlType = value; } }
        public bool IsPrimaryKey { get { return isPrimaryKey; } set { isPrimaryKey = value; } }
        public bool IsCollection { get { return isCollection; } set { isCollection = value; } }
        public string JointBinding { get { return jointBinding; } set { jointBinding = value; } }
        public string JointColumn { get { return jointColumn; } set { jointColumn = value; } }
        public string JointTable { get { return jointTable; } set { jointTable = value; } }
        public string NullableValue { get { return nullableValue; } set { nullableValue = value; } }
        public bool Ignore { get { return ignore; } set { ignore = value; } }
        public string Direction { get { return direction; } set { direction = value; } }

        /// <summary>
        /// The table the binding was added to; set by ObjectSqlMappingTable.AddBinding.
        /// </summary>
        public string TableName { get { return tableName; } set { tableName = value; } }

        /// <summary>
        /// The mapping of the referenced object; null for a plain column.
        /// </summary>
        public ObjectSqlMapping SubQuery { get { return subQuery; } set { subQuery = value; } }

        /// <summary>
        /// A shallow copy: the sub-query mapping is shared.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
