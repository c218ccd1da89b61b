namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design 
{
	partial class AssemblySelectorUI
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
			if (disposing && (components != null))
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
			this.listBoxAssemblies = new System.Windows.Forms.ListBox();
			this.buttonLoad = new System.Windows.Forms.Button();
			this.buttonSelect = new System.Windows.Forms.Button();
			this.buttonSelectFromGAC = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxAssemblies
			// 
			this.listBoxAssemblies.FormattingEnabled = true;
			this.listBoxAssemblies.ItemHeight = 16;
			this.listBoxAssemblies.Location = new System.Drawing.Point(30, 22);
			this.listBoxAssemblies.Name = "listBoxAssemblies";
			this.listBoxAssemblies.Size = new System.Drawing.Size(634, 324);
			this.listBoxAssemblies.TabIndex = 0;
			// 
			// buttonLoad
			// 
			this.buttonLoad.Location = new System.Drawing.Point(26, 364);
			this.buttonLoad.Name = "buttonLoad";
			this.buttonLoad.Size = new System.Drawing.Size(175, 29);
			this.buttonLoad.TabIndex = 1;
			this.buttonLoad.Text = "Select From Location";
			this.buttonLoad.UseVisualStyleBackColor = true;
			this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
			// 
			// buttonSelect
			// 
			this.buttonSelect.Location = new System.Drawing.Point(233, 408);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(169, 28);
			this.buttonSelect.TabIndex = 2;
			this.buttonSelect.Text = "Use Selected";
			this.buttonSelect.UseVisualStyleBackColor = true;
			this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
			// 
			// buttonSelectFromGAC
			// 
			this.buttonSelectFromGAC.Location = new System.Drawing.Point(438, 366);
			this.buttonSelectFromGAC.Name = "buttonSelectFromGAC";
			this.buttonSelectFromGAC.Size = new System.Drawing.Size(225, 26);
			this.buttonSelectFromGAC.TabIndex = 3;
			this.buttonSelectFromGAC.Text = "Select from the GAC";
			this.buttonSelectFromGAC.UseVisualStyleBackColor = true;
			this.buttonSelectFromGAC.Click += new System.EventHandler(this.buttonSelectFromGAC_Click);
			// 
			// AssemblySelectorUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(686, 448);
			this.Controls.Add(this.buttonSelectFromGAC);
			this.Controls.Add(this.buttonSelect);
			this.Controls.Add(this.buttonLoad);
			this.Controls.Add(this.listBoxAssemblies);
			this.Name = "AssemblySelectorUI";
			this.Text = "Select an assembly";
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ListBox listBoxAssemblies;
		private System.Windows.Forms.Button buttonLoad;
		private System.Windows.Forms.Button buttonSelect;
		private System.Windows.Forms.Button buttonSelectFromGAC;
	}
}
