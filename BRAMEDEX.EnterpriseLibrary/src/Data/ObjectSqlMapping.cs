/*
 * Describes how one object type maps onto SQL tables, and holds the query text built from that
 * description. Tables are stored by name in a dictionary that is created on first use. One table
 * is named as primary and is the default for lookups and query building. An ISqlQueryBuilder must
 * be assigned before any BuildQuery method runs, because those methods pass the mapping itself to
 * the builder and store its result in QueryText. Clone copies the settings and the non-ignored
 * tables, but shares the same builder.
 */
using System;
using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    public class ObjectSqlMapping : NamedItem, ICloneable 
	{
        /// <summary>
        /// Separate from the Name passed to the base class; the factory fills it from the mapping
        /// reference's name, while Name receives the reference's object id.
        /// </summary>
        private string mapName;

        private string objectType;

        private string objectAssembly;

		private string primaryTableName = null;

        private string queryText;

        private Dictionary<string, ObjectSqlMappingTable> tables = null;

        private ISqlQueryBuilder queryBuilder;

        public ObjectSqlMapping(string name) : base(name) {}
        public ObjectSqlMapping(string name, string mapName) : base(name) 
		{
            this.mapName = mapName;
		}

        public string ObjectType 
		{
            get { return objectType; }
            set { objectType = value; }
        }

        public string ObjectAssembly 
		{
            get { return objectAssembly; }
            set { objectAssembly = value; }
        }

		public string PrimaryTableName 
		{
			get { return primaryTableName; }
			set { primaryTableName = value; }
		}

		/// <summary>
		/// Empty until the first AddTable.
		/// </summary>
		public ICollection<ObjectSqlMappingTable> Tables
		{
			get
            {
                if(tables==null)
                {
                    return new ObjectSqlMappingTable[0];
                }
                return tables.Values;
            }
		}

		public void AddTable(ObjectSqlMappingTable table)
		{
            if(tables==null)
            {
                tables = new Dictionary<string, ObjectSqlMappingTable>();
            }
			// Dictionary.Add throws ArgumentException when a table with the same name has already
			// been added.
			tables.Add(table.Name, table);
		}

		public ObjectSqlMappingTable GetPrimaryTable()
		{
			return GetTable(PrimaryTableName);
		}
		public ObjectSqlMappingTable GetTable(string name)
		{
			// A null or empty name falls back to the primary table; a name with no matching table
			// makes the dictionary indexer throw KeyNotFoundException.
			if (string.IsNullOrEmpty(name))
			{
				name =  PrimaryTableName;
			}

            return tables[name];
		}

		public ObjectPropertySqlBinding PrimaryKeyBinding
		{
            get {return GetPrimaryTable().PrimaryKeyBinding; }
		}

		/// <summary>
		/// Searches the tables in the dictionary's enumeration order and returns the binding itself
		/// from the first table that contains the name, or null if no table does.
		/// </summary>
		public ObjectPropertySqlBinding GetBinding(string bindingName)
		{
            foreach (ObjectSqlMappingTable table in this.Tables)
            {
                if (table.ContainsBinding(bindingName))
                {
                    return table.GetBinding(bindingName);
                }
            }
            return null;
		}

        /// <summary>
        /// Unlike GetBinding, this returns clones, so callers can change the bindings in the list
        /// without changing this mapping.
        /// </summary>
        public List<ObjectPropertySqlBinding> GetBindings()
		{
            List<ObjectPropertySqlBinding> bindings = new List<ObjectPropertySqlBinding>();
            foreach (ObjectSqlMappingTable table in this.Tables)
            {
                foreach (ObjectPropertySqlBinding binding in table.Bindings)
                {
                    bindings.Add((ObjectPropertySqlBinding)binding.Clone());
                }
            }
            return bindings;
		}

		public ISqlQueryBuilder QueryBuilder {
            set { queryBuilder = value; }
            get { return queryBuilder; }
        }

        public string QueryText 
		{
			get { return queryText; }
			set { queryText = value; }
		}

		public string MapName 
		{
			get { return mapName; }
			set { mapName = value; }
		}

		public void BuildQueryByPropertyBindingText(string bindingName)
		{
            QueryText = queryBuilder.BuildSqlQueryString(this, bindingName);
		}

		public void BuildQueryText(MappingQueryType type)
		{
			BuildQueryText(type, PrimaryTableName);
		}

		/// <summary>
		/// Select builds from the whole mapping and ignores tableName; any MappingQueryType value
		/// not handled here leaves QueryText unchanged.
		/// </summary>
		public void BuildQueryText(MappingQueryType type, string tableName)
		{
			switch (type)
			{
				case  MappingQueryType.Select:
					QueryText = QueryBuilder.BuildSqlQueryString(this);
					break;
				case  MappingQueryType.Insert:
                    QueryText = QueryBuilder.BuildSqlInsertString(this, tableName);
					break;
				case  MappingQueryType.Update:
                    QueryText = QueryBuilder.BuildSqlUpdateString(this, tableName);
					break;
                case MappingQueryType.Delete:
                    QueryText = QueryBuilder.BuildSqlDeleteString(this, tableName);
                    break;
			}
		}

        /// <summary>
        /// QueryText is not copied, so the clone must build its own; tables marked Ignore are left
        /// out, and both mappings share the same builder instance.
        /// </summary>
        public object Clone()
        {
            ObjectSqlMapping mapping = new ObjectSqlMapping(Name);
            mapping.MapName = MapName;
            mapping.ObjectAssembly = ObjectAssembly;
            mapping.ObjectType = ObjectType;
            mapping.PrimaryTableName = PrimaryTableName;
            if (Tables != null)
            {
                foreach (ObjectSqlMappingTable table in Tables)
                {
                    if (!table.Ignore)
                    {
                        mapping.AddTable((ObjectSqlMappingTable)table.Clone());
                    }
                }
            }
            mapping.QueryBuilder = QueryBuilder;
            return mapping;
        }
	}
}
