using System;
using BRAMEDEX.Common.Naming.Util;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	///		Definition for the structure of a single entry in the custom BRAMEDEXContext collection storage object.
	/// </summary>
	[Serializable]
	public class Binding : NameClassPair
	{
		private object mObject;

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="name">
		///		A <see cref="System.String"/> object that contains the name of a context key entry.
		/// </param>
		/// <param name="obj">
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </param>
		public Binding( string name, object obj ) : this( name, obj, false ) {}

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="name">
		///		A <see cref="System.String"/> object that contains the name of a context key entry.
		/// </param>
		/// <param name="obj">
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </param>
		public Binding(	string name, object obj, bool isRelative ) : this( name, null, obj, isRelative ) {}

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="name">
		///		A <see cref="System.String"/> object that contains the name of a context key entry.
		/// </param>
		/// <param name="className">
		///		A <see cref="System.String"/> object that contains the name of object instance class in the context key entry value.
		/// </param>
		/// <param name="obj">
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </param>
		public Binding( string name, string className, object obj ) : this( name, className, obj, false ) {}

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="name">
		///		A <see cref="System.String"/> object that contains the name of a context key entry.
		/// </param>
		/// <param name="className">
		///		A <see cref="System.String"/> object that contains the name of object instance class in the context key entry value.
		/// </param>
		/// <param name="assemblyName">
		///		A <see cref="System.String"/> object that contains the name of the class object instance assembly in the context key entry value.
		/// </param>
		/// <param name="obj">
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </param>
		public Binding( string name, string className, string assemblyName, object obj ) : this( name, className, assemblyName, obj, false ) {}

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="name">
		///		A <see cref="System.String"/> object that contains the name of a context key entry.
		/// </param>
		/// <param name="className">
		///		A <see cref="System.String"/> object that contains the name of object instance class in the context key entry value.
		/// </param>
		/// <param name="obj">
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </param>
		public Binding( string name, string className, object obj, bool isRelative ) : this( name, className, null, obj, isRelative ) {}

		/// <summary>
		///		Constructor
		/// </summary>
		/// <param name="name">
		///		A <see cref="System.String"/> object that contains the name of a context key entry.
		/// </param>
		/// <param name="className">
		///		A <see cref="System.String"/> object that contains the name of object instance class in the context key entry value.
		/// </param>
		/// <param name="assemblyName">
		///		A <see cref="System.String"/> object that contains the name of the class object instance assembly in the context key entry value.
		/// </param>
		/// <param name="obj">
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </param>
		public Binding( string name, string className, string assemblyName, object obj, bool isRelative ) : base( name, className, assemblyName, isRelative )
		{							
			this.mObject = obj;
		}

		/// <summary>
		///		A <see cref="System.String"/> object that contains the name of object instance class in this Binding.
		/// </summary>
		public override string ClassName
		{
			// An explicit class name wins. Without one, the name is taken at read time from the
			// bound object's runtime type, so replacing Object can change what this returns.
			get
			{ 
				// if the has not been set but mObject is
				// make reflection call to obtain the class name from mObject
				if( mClassName == null && mObject != null )
				    return mObject.GetType().FullName;

				return mClassName;
			}
		}

		/// <summary>
		///		A <see cref="System.String"/> object that contains the name of the assembly for the object instance class in this Binding.
		/// </summary>
		public override string AssemblyName
		{
			// Same fallback as ClassName, but using the full display name of the object's
			// assembly.
			get
			{ 
				// if the has not been set but mObject is 
				// make reflection call to obtain the assembly name from mObject
				if( mAssemblyName == null && mObject != null )
				    return mObject.GetType().Assembly.FullName;
				
				return mAssemblyName;
			}
		}

		/// <summary>
		///		A <see cref="System.String"/> object that contains the name of the Assembly qualified
		///     class instance class. This returns a string that is formated as 
		///     ClassName,AssemblyName
		/// </summary>
		public override string ClassAssemblyName
		{
			// Joins the effective names; when both are null and there is no object, this gives
			// ",".
			get { return this.ClassName + "," + this.AssemblyName; }
		}

		/// <summary>
		///		Definition for the object instance to be added to the BRAMEDEXContext collection.
		/// </summary>
		public object Object 
		{ 
			get{ return mObject; } 
			set{ mObject = value; }
		}	
		
		/// <summary>
		/// This uses the stored fields rather than the derived properties, so unset names show as
		/// empty. It throws when Object is null.
		/// </summary>
		public override String ToString()
		{
			// For name "a", no class or assembly set, and an object whose ToString gives "x", the
			// result is "a:,:x".
			return mName+":"+mClassName+","+mAssemblyName+":"+mObject.ToString()+"";
		}
	}
}
