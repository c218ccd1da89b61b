using System;
using System.Collections.Generic;


namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration {
	/// <summary>
	/// Container for initialization of a generic collection during runtime
	/// </summary>
	public class GenericCollectionInitializer {

		/// <summary>
		/// Used as the Type value. Nothing here checks Type against these two constants.
		/// </summary>
		public const int TYPE_LIST = 0;
		
		public const int TYPE_DICTIONARY = 1;


		/// <summary>
		/// Held in GenericType. Setting Type does not change GenericType, so keep the two
		/// consistent by hand.
		/// </summary>
		public const string GENERICTYPE_LIST = "System.Collections.Generic.List";
		
		public const string GENERICTYPE_DICTIONARY = "System.Collections.Generic.Dictionary";




		private string mName;


		/// <summary>
		/// Stays null until AddEntry or the Entries setter runs, so Entries can return null.
		/// </summary>
		private System.Collections.ArrayList mValues;

		
		private int mType = TYPE_LIST;

		private string mGenericKeyType = typeof(string).FullName;

		private string mGenericValueType = typeof(string).FullName;

		/// <summary>
		/// Defaults describe a list of strings. The key type only matters for a dictionary.
		/// </summary>
		private string mGenericCollectionType = GENERICTYPE_LIST;


		/// <summary>
		/// Empty default constructor
		/// </summary>
		public GenericCollectionInitializer() {
		}



		/// <summary>
		/// Constructor for instantiating an initilaizer with a name
		/// </summary>
		/// <param name="name">name</param>
		/// <param name="type">initializer type</param>
		public GenericCollectionInitializer(string name, int type) {
			mName = name;
			// The value is stored as given, without a check against TYPE_LIST or TYPE_DICTIONARY.
			mType = type;
		}




		/// <summary>
		/// Name of the value to get from environment upon initialization
		/// </summary>
		public string Name {
			get { return mName; }
			set { mName = value; }
		}


		/// <summary>
		/// Collection to initialize from environment values as a key entry
		/// </summary>
		public System.Collections.ArrayList Entries {
			get { return mValues; }
			set { mValues = value; }
		}


		/// <summary>
		/// Type of the collection to initialize
		/// 0 => list
		/// 1 => dictionary
		/// </summary>
		public int Type {
			get { return mType; }
			set { mType = value; }
		}


		/// <summary>
		/// Generic key type of the dictionary
		/// </summary>
		public string GenericKeyType {
			get { return mGenericKeyType; }
			set { mGenericKeyType = value; }
		}


		/// <summary>
		/// Generic value type of the dictionary
		/// </summary>
		public string GenericValueType {
			get { return mGenericValueType; }
			set { mGenericValueType = value; }
		}

		/// <summary>
		/// Generic type of the collection
		/// </summary>
		public string GenericType {
			get { return mGenericCollectionType; }
			set { mGenericCollectionType = value; }
		}




		/// <summary>
		/// Adds an entry to initialize to the value collection
		/// </summary>
		/// <param name="entry">entry</param>
		public void AddEntry(object entry) {
			// The list is created on the first add, so an initializer with no entries keeps
			// Entries null.
			if (this.mValues == null) {
				this.mValues = new System.Collections.ArrayList();
			}
			this.mValues.Add(entry);
		}

		
	}
}
