/*
 * Holds a named stored procedure's lists of object mappings and cursors, and makes the copies that
 * ObjectStorage.Clone asks for when it clones each stored procedure it holds.
 */
using System;
using System.Collections.Generic;

namespace BRAMEDEX.EnterpriseLibrary.Data
{
	/// <summary>
	/// Can be used to process stored procedure
	/// </summary>
	public class ObjectStoredProcedure : NamedItem, ICloneable
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name"></param>
		public ObjectStoredProcedure(string name) : base(name) { }

		private List<ObjectSqlMapping> mappings;
		public List<ObjectSqlMapping> Mappings
		{
			get { return mappings; }
			set { mappings = value; }
		}

		private List<ObjectStoredProcedureCursor> cursors;
		public List<ObjectStoredProcedureCursor> Cursors
		{
			get { return cursors; }
			set { cursors = value; }
		}

		/// <summary>
		/// Builds two new lists and fills them with each element's own Clone, so the copy holds
		/// cloned elements, not the source lists. Mappings and Cursors are read directly here, so
		/// both must be non-null.
		/// </summary>
		public object Clone()
		{
			ObjectStoredProcedure other = new ObjectStoredProcedure( Name );
			other.Mappings = new List<ObjectSqlMapping>();
			foreach( ObjectSqlMapping mapping in Mappings )
			{
				other.Mappings.Add( (ObjectSqlMapping)mapping.Clone() );
			}
			other.Cursors = new List<ObjectStoredProcedureCursor>();
			foreach( ObjectStoredProcedureCursor cursor in Cursors )
			{
				other.Cursors.Add( (ObjectStoredProcedureCursor)cursor.Clone() );
			}
			return other;
		}
	}
}
