using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace BRAMEDEX.EnterpriseLibrary.Data.Configuration
{
	/// <summary>
	/// The settings that a property binding and its overwrites share.
	/// </summary>
	public class BasePropertyBindingData : NamedConfigurationElement
	{
		private const string ignoreProperty = "ignore";
		private const string outNameProperty = "outName";
		private const string inNameProperty = "inName";
		private const string nullableValueProperty = "nullableValue";

		public BasePropertyBindingData() { }

		public BasePropertyBindingData(string name) : base(name) { }

		[ConfigurationProperty(ignoreProperty, IsRequired = false, DefaultValue = false)]
		public bool Ignore
		{
			get { return (bool)this[ignoreProperty]; }
			set { this[ignoreProperty] = value; }
		}

		/// <summary>
		/// The field the value is read from in a result set.
		/// </summary>
		[ConfigurationProperty(outNameProperty, IsRequired = false)]
		public string OutName
		{
			get { return (string)this[outNameProperty]; }
			set { this[outNameProperty] = value; }
		}

		/// <summary>
		/// The parameter the value is written through, without its prefix.
		/// </summary>
		[ConfigurationProperty(inNameProperty, IsRequired = false)]
		public string InName
		{
			get { return (string)this[inNameProperty]; }
			set { this[inNameProperty] = value; }
		}

		/// <summary>
		/// The value that stands for a database null, as text of the binding's sqlType.
		/// </summary>
		[ConfigurationProperty(nullableValueProperty, IsRequired = false)]
		public string NullableValue
		{
			get { return (string)this[nullableValueProperty]; }
			set { this[nullableValueProperty] = value; }
		}
	}
}
