using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// The bindings of a context, by name.
	/// </summary>
	public class BindingTable : System.Collections.DictionaryBase
	{
		/// <summary>
		/// Null for a name that is not bound.
		/// </summary>
		public Binding this[ string key ]
		{
			get { return ( Binding )Dictionary[ key ]; }
		}

		/// <summary>
		/// Binding a name that is already bound replaces its binding, which is what ReBind relies on.
		/// </summary>
		public void Add( string key, Binding value )
		{
			Dictionary[ key ] = value;
		}

		public bool Contains( string key )
		{
			return Dictionary.Contains( key );
		}

		public void Remove( string key )
		{
			Dictionary.Remove( key );
		}
	}
}
