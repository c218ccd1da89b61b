using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// A class name with the name of the assembly that holds it; without an assembly name the
	/// class is found by Type.GetType.
	/// </summary>
	[Serializable]
	public class ClassAssemblyPair
	{
		private string mClassName;
		private string mAssemblyName;

		public ClassAssemblyPair( string className ) : this( className, null ) {}

		public ClassAssemblyPair( string className, string assemblyName )
		{
			mClassName = className;
			mAssemblyName = assemblyName;
		}

		public string ClassName
		{
			get { return mClassName; }
			set { mClassName = value; }
		}

		public string AssemblyName
		{
			get { return mAssemblyName; }
			set { mAssemblyName = value; }
		}

		public string ClassAssemblyName
		{
			get { return string.IsNullOrEmpty( mAssemblyName ) ? mClassName : mClassName + ", " + mAssemblyName; }
		}

		/// <summary>
		/// Loads the type from its assembly, or through Type.GetType when there is no assembly name.
		/// </summary>
		public Type GetClassType()
		{
			if( string.IsNullOrEmpty( mAssemblyName ) )
				return Type.GetType( mClassName );
			return System.Reflection.Assembly.Load( mAssemblyName ).GetType( mClassName );
		}
	}
}
