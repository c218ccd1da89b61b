namespace BRAMEDEX.EnterpriseLibrary.Naming
{
	using System;
	using System.Collections;

	/// <summary>
	/// Item wrapper collection for name objects
	/// </summary>
	public class NameCollection : CollectionBase
	{
		// Item indexer for strongly typed name objects.
		/// <summary>
		/// Strongly typed Indexer
		/// </summary>
		public IName this[int index] { get { return (IName)List[index]; } set { List[index] = value; } }

		/// <summary>
		/// Add a name to the collection
		/// </summary>
		public int Add( IName name)
		{
			// Returns the zero-based index of the added name; CollectionBase rejects null.
			return List.Add( name );
		}

		/// <summary>
		/// 添加一个Name实例到指定的位置
		/// </summary>
		public void Insert( int index, IName name )
		{
			List.Insert( index, name );
		}

		/// <summary>
		/// 移出指定的Name实例
		/// </summary>
		public void Remove( IName name )
		{
			// Throws ArgumentException when the name is absent, since CollectionBase does not
			// ignore missing items.
			List.Remove( name );
		}

		/// <summary>
		/// 检查Name是否存在
		/// </summary>
		public bool Contains( IName name )
		{
			// Matching uses Equals.
			return List.Contains( name );
		}
	}
}
