using System;

namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	/// <summary>
	/// Summary description for ContextTable.
	/// </summary>
	public class ContextTable : System.Collections.DictionaryBase
	{
		/// <summary>
		///		This property allow the indexing of the custom collection by container name.
		/// </summary>
		public INamingContext this[ string key ]
		{
			// The key must already exist; the underlying Hashtable returns null for a missing key,
			// and that null is passed through without a cast.
			get 
			{ 
				return Dictionary[ key ] == null ? null: ( INamingContext )Dictionary[ key ]; }
			set 
			{ 
				Dictionary[ key ] = value; 
			}
		}

		/// <summary>
		///		This property retrieves an array containing the keys of each entry in the custom collection, in no
		///     particular order.
		/// </summary>
		public System.Collections.ICollection Keys
		{
			get { return Dictionary.Keys; }
		}

		/// <summary>
		///		This property retrieves an array containing the values of each entry in the custom collection, in no
		///     particular order.
		/// </summary>
		public System.Collections.ICollection Values
		{
			get { return Dictionary.Values; }
		}

		/// <summary>
		///		This method adds the specified key and <paramref name="value"/> entry to the custom collection.
		/// </summary>
		/// <param name="key">
		///		The unique string identifier for the new entry.
		/// </param>
		/// <param name="value">
		///		Definition for the BRAMEDEXContext object instance to be added to the container.
		///	</param>
		/// <returns>
		///		void
		/// </returns>
		public void Add( string key, INamingContext value )
		{
			Dictionary.Add( key, value );
		}

		/// <summary>
		///		This method determines whether the custom collection contains a specific container name key.
		/// </summary>
		/// <param name="key">
		///		The container name key located in the OrderedDictionary.
		/// </param>
		/// <returns>
		///		Returns "true" if the OrderedDictionary contains an element with the specified key; otherwise, returns "false".
		/// </returns>
		public bool Contains( string key )
		{
			return Dictionary.Contains( key );
		}

		/// <summary>
		///		This method removes the entry with the specified key from the custom collection.
		/// </summary>
		/// <param name="key">
		///		The unique string identifier for the entry to be removed.
		///	</param>
		/// <returns>
		///		void
		/// </returns>
		public void Remove( string key )
		{
			Dictionary.Remove( key );
		}

		/// <summary>
		/// These overrides keep the table limited to string keys and INamingContext values. A null
		/// key fails before them on Hashtable's own null check.
		/// </summary>
		protected override void OnInsert( object key, object value )
		{
			if( key.GetType() != System.Type.GetType( "System.String" ) )
				throw new ArgumentException( "key must be of type String.", "key" );

			if( !( value is BRAMEDEX.EnterpriseLibrary.Naming.INamingContext ) )
				throw new ArgumentException( "value must be of type BRAMEDEX.EnterpriseLibrary.Naming.INamingContext.", "value" );
		}

		protected override void OnRemove( object key, object value )
		{
			if ( key.GetType() != System.Type.GetType( "System.String" ) )
				throw new ArgumentException( "key must be of type String.", "key" );
		}

		protected override void OnSet( object key, object oldValue, object newValue )
		{
			if ( key.GetType() != System.Type.GetType( "System.String" ) )
				throw new ArgumentException( "key must be of type String.", "key" );

			if( !( newValue is BRAMEDEX.EnterpriseLibrary.Naming.INamingContext ) )
				throw new ArgumentException( "newValue must be of type BRAMEDEX.EnterpriseLibrary.Naming.INamingContext.", "newValue" );
		}

		/// <summary>
		/// Runs before insert, set and remove, so for those calls it repeats the checks in the more
		/// specific hooks.
		/// </summary>
		protected override void OnValidate( object key, object value )
		{
			if ( key.GetType() != System.Type.GetType( "System.String" ) )
				throw new ArgumentException( "key must be of type String.", "key" );

			if( !( value is BRAMEDEX.EnterpriseLibrary.Naming.INamingContext ) )
				throw new ArgumentException( "value must be of type ctl.Framework.Naming.INamingContext.", "value" );
		}
	}
}
