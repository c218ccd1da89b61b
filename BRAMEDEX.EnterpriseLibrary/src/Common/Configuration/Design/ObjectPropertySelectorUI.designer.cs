namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design 
{
	partial class ObjectPropertySelectorUI
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.listBoxProperties = new System.Windows.Forms.ListBox();
			this.labelType = new System.Windows.Forms.Label();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxProperties
			// 
			this.listBoxProperties.FormattingEnabled = true;
			this.listBoxProperties.ItemHeight = 16;
			this.listBoxProperties.Location = new System.Drawing.Point(21, 53);
			this.listBoxProperties.Name = "listBoxProperties";
			this.listBoxProperties.Size = new System.Drawing.Size(250, 404);
			this.listBoxProperties.TabIndex = 0;
			// 
			// labelType
			// 
			this.labelType.AutoSize = true;
			this.labelType.Location = new System.Drawing.Point(24, 12);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(0, 17);
			this.labelType.TabIndex = 1;
			// 
			// buttonSelect
			// 
			this.buttonSelect.Location = new System.Drawing.Point(79, 481);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(148, 28);
			this.buttonSelect.TabIndex = 2;
			this.buttonSelect.Text = "Select";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// ObjectPropertySelectorUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 522);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.listBoxProperties);
			this.Name = "ObjectPropertySelectorUI";
			this.Text = "ObjectPropertySelectorUI";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ListBox listBoxProperties;
		private System.Windows.Forms.Label labelType;
		private System.Windows.Forms.Button buttonSelect;
	}
}
