namespace BRAMEDEX.EnterpriseLibrary.Naming.Configuration
{
	/// <summary>
	/// One entry of a dictionary initializer: its key and value as configured, before they are
	/// converted to the dictionary's types.
	/// </summary>
	public class KeyValuePair
	{
		private object mKey;
		private object mValue;

		public KeyValuePair( object key, object value )
		{
			mKey = key;
			mValue = value;
		}

		public object Key
		{
			get { return mKey; }
		}

		public object Value
		{
			get { return mValue; }
		}
	}
}
