/*
 * Builds the SELECT, INSERT, UPDATE and DELETE text for an ObjectSqlMapping and converts reader
 * values back to property types. Every select goes through BuildSelect, which lists the primary
 * table's columns, then left-joins each secondary table and adds its columns. Writes and key
 * conditions rely on SecondaryKeyColumn to find the column in which a secondary table holds the
 * primary key. All parameter names come from the parser returned by SqlParser.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Writes plain SQL for a mapping: its columns are those of the bindings that have a column
    /// and are not collections, selected under their output field names, and every value goes in
    /// through the input parameter of its binding. A secondary table is joined and keyed by its
    /// joint column, which holds the primary key.
    /// </summary>
    public class GenericSqlQueryBuilder : ISqlQueryBuilder
    {
        /// <summary>
        /// Parameter reads the virtual SqlParser property and not this field, so a subclass that
        /// overrides SqlParser changes the parameter syntax of every statement.
        /// </summary>
        private readonly ISqlParser parser = new GenericSqlParser();

        public virtual ISqlParser SqlParser
        {
            get { return parser; }
        }

        public string BuildSqlQueryString(ObjectSqlMapping mapping)
        {
            ObjectPropertySqlBinding key = mapping.PrimaryKeyBinding;
            // With primary table Person and a key binding on column Id with input field id, this
            // ends in "WHERE Person.Id = @id".
            return BuildSelect(mapping) + " WHERE " + Column(mapping.PrimaryTableName, key.ColumnName)
                + " = " + Parameter(key.InputFieldName);
        }

        public string BuildSqlQueryString(ObjectSqlMapping mapping, string bindingName)
        {
            ObjectPropertySqlBinding binding = FindBinding(mapping, bindingName);
            // A collection with a sub-query selects the child objects: their rows whose joint
            // column equals the parent's key, qualified by the binding's joint table when it names
            // one.
            if (binding.IsCollection && binding.SubQuery != null)
            {
                ObjectSqlMapping child = binding.SubQuery;
                string table = string.IsNullOrEmpty(binding.JointTable) ? child.PrimaryTableName : binding.JointTable;
                // The parameter is named from the parent mapping's primary key input field, so the
                // caller supplies the parent key rather than a value of the collection itself.
                return BuildSelect(child) + " WHERE " + Column(table, binding.JointColumn)
                    + " = " + Parameter(mapping.PrimaryKeyBinding.InputFieldName);
            }
            // Every other binding, including a collection without a sub-query, filters on its own
            // column, qualified by its TableName.
            return BuildSelect(mapping) + " WHERE " + Column(binding.TableName, binding.ColumnName)
                + " = " + Parameter(binding.InputFieldName);
        }

        public string BuildSqlInsertString(ObjectSqlMapping mapping, string tableName)
        {
            ObjectSqlMappingTable table = mapping.GetTable(tableName);
            List<string> columns = new List<string>();
            List<string> values = new List<string>();
            foreach (ObjectPropertySqlBinding binding in ColumnBindings(table))
            {
                columns.Add(binding.ColumnName);
                values.Add(Parameter(binding.InputFieldName));
            }
            // For a secondary table, the joint column is appended with the primary key's parameter
            // unless a binding already writes that column; for the primary table the value is null
            // and nothing is added.
            string jointColumn = SecondaryKeyColumn(mapping, table);
            if (jointColumn != null && !columns.Contains(jointColumn))
            {
                columns.Add(jointColumn);
                // Example: a secondary table Address with joint column PersonId, one binding
                // Street and key input field id gives "INSERT INTO Address (Street, PersonId)
                // VALUES (@street, @id)".
                values.Add(Parameter(mapping.PrimaryKeyBinding.InputFieldName));
            }
            return "INSERT INTO " + table.Name + " (" + string.Join(", ", columns.ToArray())
                + ") VALUES (" + string.Join(", ", values.ToArray()) + ")";
        }

        public string BuildSqlUpdateString(ObjectSqlMapping mapping, string tableName)
        {
            ObjectSqlMappingTable table = mapping.GetTable(tableName);
            string keyColumn = SecondaryKeyColumn(mapping, table);
            List<string> assignments = new List<string>();
            foreach (ObjectPropertySqlBinding binding in ColumnBindings(table))
            {
                // Key columns stay out of SET: the binding named by the table's PrimaryKey, and on
                // a secondary table also the binding that writes the joint column. The row is
                // matched on the key in WHERE instead.
                if (binding.Name != table.PrimaryKey && binding.ColumnName != keyColumn)
                {
                    assignments.Add(binding.ColumnName + " = " + Parameter(binding.InputFieldName));
                }
            }
            if (assignments.Count == 0)
            {
                // A table that holds only its key sets the key to itself, so the row still matches.
                string column = keyColumn ?? table.PrimaryKeyBinding.ColumnName;
                assignments.Add(column + " = " + column);
            }
            // KeyCondition appends the WHERE clause, so every update touches only the rows of one
            // object in one table.
            return "UPDATE " + table.Name + " SET " + string.Join(", ", assignments.ToArray()) + KeyCondition(mapping, table);
        }

        public string BuildSqlDeleteString(ObjectSqlMapping mapping, string tableName)
        {
            ObjectSqlMappingTable table = mapping.GetTable(tableName);
            // Only the named table is touched; each other table of the mapping needs a call of its
            // own.
            return "DELETE FROM " + table.Name + KeyCondition(mapping, table);
        }

        public object CastObjectFromReader(IDataReader reader, int ordinal, string sqlType, Type propertyType)
        {
            // A database null returns null before any conversion, even when the property has a
            // non-nullable value type.
            if (reader.IsDBNull(ordinal))
            {
                return null;
            }
            object value = reader.GetValue(ordinal);
            // A Nullable<T> target is unwrapped to T, so an int column read into an int? property
            // passes the instance test and is returned as is.
            Type targetType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (targetType.IsInstanceOfType(value))
            {
                return value;
            }
            if (targetType.IsEnum)
            {
                // An enum accepts its member name in any letter case, or a stored number, such as
                // 2, which becomes the member whose value is 2.
                return value is string ? Enum.Parse(targetType, (string)value, true) : Enum.ToObject(targetType, value);
            }
            if (targetType == typeof(Guid))
            {
                // A byte array goes straight to the Guid constructor, which needs exactly 16
                // bytes; any other value is parsed from its text.
                return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            }
            // Any remaining value, such as a long 5 read into an int property, is converted with
            // the invariant culture.
            return Convert.ChangeType(value, targetType, CultureInfo.InvariantCulture);
        }

        protected string Parameter(string inputFieldName)
        {
            return SqlParser.BuildInputParameterName(inputFieldName);
        }

        private static string Column(string table, string column)
        {
            // Joins the table and column with a dot, as in Person.Id.
            return table + "." + column;
        }

        /// <summary>
        /// The select over the primary table, with each secondary table joined on its joint column.
        /// </summary>
        private static string BuildSelect(ObjectSqlMapping mapping)
        {
            List<string> columns = new List<string>();
            StringBuilder from = new StringBuilder(mapping.PrimaryTableName);
            // Listing the primary table's columns first keeps them first whatever position that
            // table has in Tables.
            ObjectSqlMappingTable primary = mapping.GetPrimaryTable();
            foreach (ObjectPropertySqlBinding binding in ColumnBindings(primary))
            {
                columns.Add(SelectColumn(primary, binding));
            }
            foreach (ObjectSqlMappingTable table in mapping.Tables)
            {
                // The primary table is skipped because its columns are already listed and it is
                // the root of FROM.
                if (table.Name == mapping.PrimaryTableName)
                {
                    continue;
                }
                foreach (ObjectPropertySqlBinding binding in ColumnBindings(table))
                {
                    columns.Add(SelectColumn(table, binding));
                }
                // A LEFT JOIN keeps the object when a secondary table has no row for it, and that
                // table's columns then read as null.
                from.Append(" LEFT JOIN ").Append(table.Name).Append(" ON ")
                    .Append(Column(table.Name, SecondaryKeyColumn(mapping, table))).Append(" = ")
                    .Append(Column(mapping.PrimaryTableName, mapping.PrimaryKeyBinding.ColumnName));
            }
            return "SELECT " + string.Join(", ", columns.ToArray()) + " FROM " + from;
        }

        private static string SelectColumn(ObjectSqlMappingTable table, ObjectPropertySqlBinding binding)
        {
            // Without an output field name the column name is used as the alias, as in
            // "Person.Name AS Name".
            string outName = string.IsNullOrEmpty(binding.OutputFieldName) ? binding.ColumnName : binding.OutputFieldName;
            return Column(table.Name, binding.ColumnName) + " AS " + outName;
        }

        private static IEnumerable<ObjectPropertySqlBinding> ColumnBindings(ObjectSqlMappingTable table)
        {
            foreach (ObjectPropertySqlBinding binding in table.Bindings)
            {
                // Collections and bindings without a column are left out of every select list,
                // insert and update.
                if (!binding.IsCollection && !string.IsNullOrEmpty(binding.ColumnName))
                {
                    yield return binding;
                }
            }
        }

        /// <summary>
        /// The column of a secondary table that holds the primary key: its joint column, else the
        /// primary key's column name; null for the primary table.
        /// </summary>
        private static string SecondaryKeyColumn(ObjectSqlMapping mapping, ObjectSqlMappingTable table)
        {
            if (table.Name == mapping.PrimaryTableName)
            {
                return null;
            }
            // Without a joint column, the secondary table is keyed by a column with the same name
            // as the primary key's column, such as Id in both tables.
            return string.IsNullOrEmpty(table.JointColumn) ? mapping.PrimaryKeyBinding.ColumnName : table.JointColumn;
        }

        private string KeyCondition(ObjectSqlMapping mapping, ObjectSqlMappingTable table)
        {
            // The primary table is keyed by the column of its own key binding, and a secondary
            // table by its joint column; both compare against the parameter of the mapping's key.
            string keyColumn = SecondaryKeyColumn(mapping, table) ?? table.PrimaryKeyBinding.ColumnName;
            return " WHERE " + keyColumn + " = " + Parameter(mapping.PrimaryKeyBinding.InputFieldName);
        }

        /// <summary>
        /// The binding of that name, else the one bound to the property of that name.
        /// </summary>
        private static ObjectPropertySqlBinding FindBinding(ObjectSqlMapping mapping, string bindingName)
        {
            // Binding names are tried first. Only on a miss are property names searched, table by
            // table in Tables order, and the first match wins.
            ObjectPropertySqlBinding found = mapping.GetBinding(bindingName);
            if (found == null)
            {
                foreach (ObjectSqlMappingTable table in mapping.Tables)
                {
                    foreach (ObjectPropertySqlBinding binding in table.Bindings)
                    {
                        if (binding.PropertyName == bindingName)
                        {
                            return binding;
                        }
                    }
                }
                // A name that matches neither a binding nor a property throws instead of returning
                // null.
                throw new ArgumentException("Mapping " + mapping.Name + " has no binding " + bindingName, "bindingName");
            }
            return found;
        }
    }
}
