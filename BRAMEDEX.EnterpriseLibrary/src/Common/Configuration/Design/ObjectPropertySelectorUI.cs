using System;
using System.Windows.Forms;
using System.Reflection;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design 
{
	public partial class ObjectPropertySelectorUI : Form
	{
		// object type
		private Type objectType;

		/// <summary>
		/// constructor
		/// </summary>
		public ObjectPropertySelectorUI()
		{
			InitializeComponent();
		}

		/// <summary>
		/// constructor
		/// </summary>
		public ObjectPropertySelectorUI(Type type)
			: this()
		{
			// A null type is accepted; it leaves the label empty and the list with no items.
			objectType = type;

			// show the type
			labelType.Visible = true;
			labelType.Text = objectType != null ? objectType.FullName : String.Empty;

			listBoxProperties.BeginUpdate();

			// populate the property list with just the read-write properties
			// for the given object
			if (type != null)
			{
				PropertyInfo[] props = type.GetProperties();
				foreach (PropertyInfo prop in props)
				{
					// GetProperties returns public properties only, and of those only the ones
					// with both a getter and a setter are listed.
					if (prop.CanRead && prop.CanWrite)
					{
						listBoxProperties.Items.Add(prop.Name);
					}
				}
			}

			listBoxProperties.EndUpdate();
		}

		/// <summary>
		/// user hit select
		/// </summary>
		private void buttonSelect_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// get the property selected
		/// </summary>
		public string SelectedProperty
		{
			get
			{
				// Null while no item is picked, so the editor keeps the old value.
				return listBoxProperties.SelectedItem == null ? null : listBoxProperties.SelectedItem.ToString();
			}
		}
	}
}
