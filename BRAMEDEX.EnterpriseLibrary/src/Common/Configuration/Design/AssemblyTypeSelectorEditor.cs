using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms.Design;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design
{	
	/// <summary>
	/// Provides a UI type editor for editing an <see cref="System.Type"/> and implements <see cref="UITypeEditor"/>.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Installs a dialog to select a type from the types of an assembly.
	/// </para>
	/// <para>
	/// The assembly used as a search space is specified by the object that uses this
	/// editor.  The object used as context to the UI type editor must implement
	/// <see cref="IAssemblyReferencingObject"/> to return the assembly from its
	/// GetReferencedAssembly method. If not, then the editor will throw an ApplicationException.
	/// </para>
	/// </remarks>
	/// 
	/// <seealso cref="AssemblyTypeSelectorUI"/>
	/// <seealso cref="IAssemblyReferencingObject"/>
	/// 
	[PermissionSet( SecurityAction.LinkDemand, Name = "FullTrust" )]
	[PermissionSet( SecurityAction.InheritanceDemand, Name = "FullTrust" )]
	public class AssemblyTypeSelectorEditor : UITypeEditor
	{				
		/// <summary>
		/// Constructor
		/// </summary>		
		public AssemblyTypeSelectorEditor() {}
		
		/// <summary>
		/// Returns the edited value. 
		/// </summary> 
		public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
		{
			// The assert only fires in debug builds. In release, a missing provider or editor
			// service returns the incoming value unchanged.
			Debug.Assert( provider != null, "No service provider; we cannot edit the value" );
			if( provider != null )
			{
				IWindowsFormsEditorService editorService =
					(IWindowsFormsEditorService) provider.GetService( typeof(IWindowsFormsEditorService) );

				Debug.Assert( editorService != null, "No editor service; we cannot edit the value" );
				if( editorService != null )
				{
					// Pass a type class that exists or null
					// Start out with no type selected

					Type selectedClass = null;

					// If the initial value is a string
					// get a Type for it.
					if( value != null )
					{
						if( value is Type )
						{
							selectedClass =  (Type)value;							
						}
						else
						{
							// A string that does not resolve gives null, which is what the dialog
							// starts from when the type is not found.
							selectedClass = Type.GetType( value.ToString() );
						}
					}

					// Show the dialog to get the selected name;
					// if it's non-null, then set the edited value from it.
					
					Assembly assemblyToSearch = this.GetAssembly( context );
					using( AssemblyTypeSelectorUI typeSelector =
						new AssemblyTypeSelectorUI( assemblyToSearch ) )
					{
						// When the dialog is cancelled, or nothing is picked, the incoming value is
						// kept as it was.
						if( editorService.ShowDialog( typeSelector ) == DialogResult.OK && typeSelector.SelectedType != null )
						{
							selectedClass = typeSelector.SelectedType;
						}
						else
						{
							return value;
						}
					}
					
					// Return the value
					return selectedClass;
				}
			}
			// The editor provider's not available
			// Simply return the default value
			return value;
		}

		/// <summary>
		/// Gets the editor style used by the this editor. 
		/// </summary> 
		/// <param name="context">
		///		An ITypeDescriptorContext that indicates the context in which the value is being edited.
		/// </param>
		/// <returns>
		///		A UITypeEditorEditStyle value that indicates the style of editor.
		/// </returns>
		public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
		{
			// Modal makes the property grid show a button that opens a dialog rather than a
			// drop-down.
			return UITypeEditorEditStyle.Modal;
		}

		private Assembly GetAssembly( ITypeDescriptorContext context )
		{
			if( context.Instance is IAssemblyReferencingObject )
			{
				IAssemblyReferencingObject assemblyReferencingObject =  
					(IAssemblyReferencingObject)context.Instance;
				return assemblyReferencingObject.GetReferencedAssembly();
			}
			else
				throw new ApplicationException( "Objects using the AssemblyTypeSelectorEditor as the type of ComponentModel.Editor must implement the IAssemblyReferencingObject interface" );
		}
	}    	
}
