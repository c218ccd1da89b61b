using System;
using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
    /// <summary>
    /// A named SQL statement, the query builder whose parser reads its parameters, and the
    /// mapping references its rows are read through.
    /// </summary>
    public class ObjectSqlQuery : NamedItem, ICloneable
    {
        private string sqlText;
        private ISqlQueryBuilder queryBuilder;
        private List<ObjectSqlMapping> mappings;

        public ObjectSqlQuery(string name) : base(name) { }

        public string SqlText
        {
            get { return sqlText; }
            set { sqlText = value; }
        }

        public ISqlQueryBuilder QueryBuilder
        {
            get { return queryBuilder; }
            set { queryBuilder = value; }
        }

        public List<ObjectSqlMapping> Mappings
        {
            get { return mappings; }
            set { mappings = value; }
        }

        /// <summary>
        /// Each mapping is cloned; the query builder is shared.
        /// </summary>
        public object Clone()
        {
            ObjectSqlQuery other = new ObjectSqlQuery(Name);
            other.SqlText = SqlText;
            other.QueryBuilder = QueryBuilder;
            if (Mappings != null)
            {
                other.Mappings = new List<ObjectSqlMapping>();
                foreach (ObjectSqlMapping mapping in Mappings)
                {
                    other.Mappings.Add((ObjectSqlMapping)mapping.Clone());
                }
            }
            return other;
        }
    }
}
