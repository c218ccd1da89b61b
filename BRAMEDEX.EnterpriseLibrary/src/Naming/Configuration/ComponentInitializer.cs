/*
 * Holds a name, a value object and an integer kind for a component, with TYPE_VALUE as the kind
 * unless the three-argument constructor or the Type setter changes it.
 */
using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration 
{
	public class ComponentInitializer 
	{
		public const int TYPE_VALUE = 0;
		public const int TYPE_REF = 1;

		private string mName;
		private object mValue;
		private int mType = TYPE_VALUE;

		public ComponentInitializer() 
		{
		}

		public ComponentInitializer(string name, object val, int type) 
		{
			this.mName = name;
			this.mValue = val;
			this.mType = type;
		}

		public string Name
		{
			get { return mName; }
			set { mName = value; }
		}

		public object Value
		{
			get { return mValue; }
			set { mValue = value; }
		}

		/// <summary>
		/// Any int is stored unchecked.
		/// </summary>
		public int Type
		{
			get { return mType; }
			set { mType = value; }
		}
	}
}
