/*
 * Keeps one named table's property-to-column bindings, keyed by binding name, along with its
 * primary key name, a primary flag and a joint column. AddBinding stamps each binding with this
 * table's name. It also records, in add order, the names of bindings that carry a sub-query, and
 * ReferencedBindings resolves those names back through GetBinding. Clone copies the settings and
 * clones only the bindings that are not marked Ignore.
 */
using System;
using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// Describes how object properties are bound to the columns of a database table.
    /// </summary>
    public class ObjectSqlMappingTable : NamedItem, ICloneable
    {
        /// <summary>
        /// Created on the first AddBinding, so it stays null for a table with no bindings. Bindings
        /// and ContainsBinding handle that null; GetBinding and PrimaryKeyBinding do not.
        /// </summary>
        Dictionary<string, ObjectPropertySqlBinding> bindings;
        string primaryKeyName;
        bool isPrimary = false;
        String jointColumn;
        /// <summary>
        /// Holds names only, and they are looked up in bindings again on every read of
        /// ReferencedBindings.
        /// </summary>
        List<String> refBindings;

        public ObjectSqlMappingTable(string name) : base(name) { }

        public ICollection<ObjectPropertySqlBinding> Bindings
        {
            get
            {
                if (bindings != null)
                {
                    return bindings.Values;
                }
                // A table with no bindings yields a new empty list instead of null, so callers can
                // iterate it directly.
                return new List<ObjectPropertySqlBinding>();
            }
        }

        public bool IsPrimary
        {
            get { return isPrimary; }
            set { isPrimary = value; }
        }

        public string JointColumn
        {
            get { return jointColumn; }
            set { jointColumn = value; }
        }

        public string PrimaryKey
        {
            get { return primaryKeyName; }
            set { primaryKeyName = value; }
        }

        public void AddBinding(ObjectPropertySqlBinding value)
        {
            if (value != null)
            {
                if (bindings == null)
                {
                    bindings = new Dictionary<string, ObjectPropertySqlBinding>();
                }
                value.TableName = Name;
                if (value.SubQuery != null)
                {
                    if (refBindings == null)
                        refBindings = new List<string>();
                    refBindings.Add(value.Name);
                }
                // Dictionary.Add throws ArgumentException if a binding with the same name was
                // already added.
                bindings.Add(value.Name, value);
            }
        }

        public List<ObjectPropertySqlBinding> ReferencedBindings
        {
            get
            {
                List<ObjectPropertySqlBinding> refb = new List<ObjectPropertySqlBinding>();
                if (refBindings != null)
                {
                    foreach (string s in refBindings)
                    {
                        refb.Add(GetBinding(s));
                    }
                }
                return refb;
            }
        }

        /// <summary>
        /// Gets the <see cref="ObjectPropertySqlBinding"/> with the specified name.
        /// </summary>
        public ObjectPropertySqlBinding GetBinding(string name)
        {
            // Throws KeyNotFoundException for an unknown name.
            return bindings[name];
        }

        public bool ContainsBinding(string name)
        {
            return bindings != null && bindings.ContainsKey(name);
        }

        /// <summary>
        /// Gets the primary key binding.
        /// </summary>
        /// <value>The primary key binding.</value>
        public ObjectPropertySqlBinding PrimaryKeyBinding
        {
            get
            {
                // Depends on PrimaryKey naming a binding that has already been added.
                return GetBinding(primaryKeyName);
            }
        }

        public bool Ignore
        {
            get
            {
                foreach (ObjectPropertySqlBinding b in Bindings)
                {
                    if (!b.Ignore)
                        return false;
                }
                // Also true for a table with no bindings, because the loop never runs.
                return true;
            }
        }

        #region ICloneable Members

        public object Clone()
        {
            ObjectSqlMappingTable cloned = new ObjectSqlMappingTable(Name);
            cloned.IsPrimary = IsPrimary;
            cloned.JointColumn = JointColumn;
            cloned.PrimaryKey = PrimaryKey;
            // Ignored bindings are left out. If every binding is ignored, the clone ends up with
            // none, and its Ignore is still true.
            foreach (ObjectPropertySqlBinding b in Bindings)
            {
                if (!b.Ignore)
                    cloned.AddBinding((ObjectPropertySqlBinding)b.Clone());
            }

            return cloned;
        }
        #endregion
    }
}
