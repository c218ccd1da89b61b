using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design
{
	public partial class AssemblySelectorUI : Form
	{
		private const string AssemblyFileFilter = "Assemblies (*.exe;*.dll) | *.exe;*.dll";
		private OpenFileDialog openFileDialog = new OpenFileDialog();

		/// <summary>
		/// Constructor
		/// </summary>
		public AssemblySelectorUI()
		{
			InitializeComponent();

			// setup the open file dialog boxes
			openFileDialog.Filter = AssemblyFileFilter;

			// set up the list box
			listBoxAssemblies.SelectionMode = SelectionMode.One;
			listBoxAssemblies.MultiColumn = true;

			// get all the local assemblies and load into the ui
			listBoxAssemblies.BeginUpdate();
			// Only *.dll files directly in the current directory are scanned, not *.exe or
			// subfolders.
			string[] localList = Directory.GetFiles(Environment.CurrentDirectory, "*.dll");
			foreach(string file in localList) 
			{
				try 
				{
					// Files that are not loadable assemblies throw and are skipped, so the list
					// holds only assemblies, shown by their full names.
					Assembly assembly = Assembly.LoadFrom(file);
					listBoxAssemblies.Items.Add(assembly);
				}
				catch 
				{
					// we don't want to do anything if we try and fail
				}
			}
			listBoxAssemblies.EndUpdate();
		}

		/// <summary>
		/// user has requested to load an assembly from a location
		/// </summary>
		private void buttonLoad_Click(object sender, EventArgs e)
		{
			DialogResult result = openFileDialog.ShowDialog();
			if (result == DialogResult.OK)
			{
				try
				{
					// Loads from a temp copy so the chosen file is not kept locked; if copying
					// fails, the original path is loaded.
					Assembly assembly = Assembly.LoadFrom(GetAssemblyName(openFileDialog.FileName));
					listBoxAssemblies.BeginUpdate();
					// The list is replaced with just this one assembly.
					listBoxAssemblies.Items.Clear();
					listBoxAssemblies.Items.Add(assembly);
					listBoxAssemblies.EndUpdate();
				}
				catch (FileNotFoundException fnfe)
				{ 
					DisplayMessageBox("Failed to load Assembly " + openFileDialog.FileName + " : ex=" + fnfe.Message, String.Empty);
				}
				catch (BadImageFormatException bife)
				{ 
					DisplayMessageBox("Failed to load Assembly " + openFileDialog.FileName + " : ex=" + bife.Message, String.Empty);
				}
			}
		}

		/// <summary>
		/// Get a temp file to stop dependancy locking
		/// </summary>
		private string GetAssemblyName(string fileName)
		{
			string retval = fileName;
			try
			{
				// because load from locks a dependant file ... we need to copy it to a temp location
				string tempFileName = Path.GetTempFileName();
				File.Copy(openFileDialog.FileName, tempFileName, true);
				retval = tempFileName;
			}
			catch (System.IO.IOException) { } // on failure the original file name is used
			return retval;
		}

		/// <summary>
		/// display a message box
		/// </summary>
		private void DisplayMessageBox(string message, string caption)
		{
			// A default MessageBoxOptions has no flags; right-to-left flags are added only when
			// the form reads right to left.
			MessageBoxOptions mbo = new MessageBoxOptions();
			if (RightToLeft == RightToLeft.Yes) 
			{
				mbo = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
			}
			MessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, mbo);
		}

		/// <summary>
		/// use the selected assemlby
		/// </summary>
		private void buttonSelect_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// get the selected assembly
		/// </summary>
		public Assembly SelectedAssembly
		{
			get
			{
				// Items are the loaded assemblies, so one loaded from a file outside the probing
				// path is returned as it is; null while no item is picked.
				return listBoxAssemblies.SelectedItem as Assembly;
			}
		}

		/// <summary>
		/// select from the GAC directly
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonSelectFromGAC_Click(object sender, EventArgs e)
		{
			listBoxAssemblies.BeginUpdate();
			listBoxAssemblies.Items.Clear();

			// go through the GAC fusers to get all user level assemlbies
			string[] gacLocations = Directory.GetDirectories(Environment.GetEnvironmentVariable("WINDIR") + @"\assembly");
			foreach (string foundDir in gacLocations)
			{
				// Keeps only subfolders whose last path segment starts with "GAC", such as
				// GAC_MSIL or GAC_32.
				if (foundDir.Substring(foundDir.LastIndexOf("\\") + 1).StartsWith("GAC"))
				{
					// Searches every nested folder, and any DLL that fails to load is skipped.
					string[] dlls = Directory.GetFiles(foundDir, "*.dll", SearchOption.AllDirectories);
					foreach (string foundDLL in dlls)
					{
						try
						{
							Assembly assembly = Assembly.LoadFrom(foundDLL);
							listBoxAssemblies.Items.Add(assembly);
						}
						catch { }
					}
				}
			}

			listBoxAssemblies.EndUpdate();
		}
	}
}
