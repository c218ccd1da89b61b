/*
 * Shows a dialog that lists the full name of every type in one assembly and hands back the type
 * the user picks. The assembly constructor fills the list once, and the button closes the form
 * with OK. SelectedType then looks the chosen name up again in the same assembly, and returns null
 * when there is no assembly or no selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design
{
	public class AssemblyTypeSelectorUI : System.Windows.Forms.Form
	{
		private ListBox listBoxTypes;
		private Button buttonSelect;
		private System.Reflection.Assembly assembly;
	
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listBoxTypes = new System.Windows.Forms.ListBox();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxTypes
            // 
            this.listBoxTypes.FormattingEnabled = true;
            this.listBoxTypes.HorizontalScrollbar = true;
            this.listBoxTypes.ItemHeight = 16;
            this.listBoxTypes.Location = new System.Drawing.Point(26, 26);
            this.listBoxTypes.Name = "listBoxTypes";
            this.listBoxTypes.Size = new System.Drawing.Size(607, 420);
            this.listBoxTypes.TabIndex = 0;
            // 
            // buttonSelect
            // 
            this.buttonSelect.Location = new System.Drawing.Point(244, 478);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(143, 30);
            this.buttonSelect.TabIndex = 1;
            this.buttonSelect.Text = "Use Selected Type";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // AssemblyTypeSelectorUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(659, 535);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.listBoxTypes);
            this.Name = "AssemblyTypeSelectorUI";
            this.Text = "Select a Type";
            this.ResumeLayout(false);

		}
		#endregion


		public AssemblyTypeSelectorUI()
		{
			InitializeComponent();
		}

		public AssemblyTypeSelectorUI(Assembly assembly): this()
		{
			this.assembly = assembly;
			// BeginUpdate and EndUpdate stop the list from repainting after each added name. A
			// null assembly leaves the list empty.
			listBoxTypes.BeginUpdate();
			if (assembly != null)
				foreach (Type t in assembly.GetTypes())
					listBoxTypes.Items.Add(t.FullName);
			listBoxTypes.EndUpdate();			
		}

		private void buttonSelect_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult to OK lets a caller of ShowDialog tell a real selection apart
			// from simply closing the window.
			this.DialogResult = DialogResult.OK;
			Close();
		}
		
		public Type SelectedType
		{
			get
			{
				if (this.assembly == null || this.listBoxTypes.SelectedItem == null)
					return null;
				return this.assembly.GetType(this.listBoxTypes.SelectedItem.ToString());
			}
		}		
	}
}
