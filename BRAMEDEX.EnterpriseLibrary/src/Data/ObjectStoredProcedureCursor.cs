/*
 * Holds a named list of ObjectSqlMapping entries and deep-copies it: Clone builds a new cursor
 * with the same name and a clone of each mapping.
 */
using System;
using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data {
	public class ObjectStoredProcedureCursor: NamedItem, ICloneable {
		List<ObjectSqlMapping> mappings;

		public ObjectStoredProcedureCursor(string name) : base(name) { }

		public List<ObjectSqlMapping> Mappings {
			get { return mappings; }
			set { mappings = value; }
		}

		#region ICloneable Members

		public object Clone() {
			ObjectStoredProcedureCursor cursor = new ObjectStoredProcedureCursor(Name);
			// A null Mappings list becomes an empty list in the copy, not null.
			cursor.Mappings = new List<ObjectSqlMapping>();
			if (Mappings != null) {
				foreach (ObjectSqlMapping mapping in Mappings) {
					cursor.Mappings.Add((ObjectSqlMapping)mapping.Clone());
				}
			}
			return cursor;
		}

		#endregion
	}
}
