using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Security.Permissions;

namespace BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design
{
    /// <summary>
    /// FullTrust is demanded of callers and subclasses because the editor shows Windows Forms
    /// dialogs.
    /// </summary>
    [PermissionSet( SecurityAction.LinkDemand, Name = "FullTrust" )]
    [PermissionSet( SecurityAction.InheritanceDemand, Name = "FullTrust" )]
    public class ObjectPropertySelectorEditor : UITypeEditor
    {
        public ObjectPropertySelectorEditor()
        { }

        /// <summary>
        /// This method is called by the designer to edit the value of the object. The edit
        /// will take place in a separate dialog or an editor contained in a dropdown.
        /// </summary>
        /// <param name="context">Context information.</param>
        /// <param name="value">The value is the object we are editing the type for.</param>
        /// <param name="provider">A service provider object.</param>
        /// <returns>A new value for th object.</returns>
        public override object EditValue( ITypeDescriptorContext context, IServiceProvider provider, object value )
        {
            // Without a provider or editor service the value is returned unchanged.
            System.Diagnostics.Debug.Assert( provider != null, "No service provider; we cannot edit the value" );
            if ( provider != null )
            {
                //Get an instance of the WindowsFormsEditorService
                IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService( typeof( IWindowsFormsEditorService ) );
                System.Diagnostics.Debug.Assert( edSvc != null, "No editor service; we cannot edit the value" );
                if ( edSvc != null )
                {
                    //Find the value to be set in the destination object
                    string str = (string)value;

                    using ( ObjectPropertySelectorUI ui = new ObjectPropertySelectorUI( GetObjectType( context ) ) )
                    {
                        // The value changes only on OK with a selected property; cancel keeps the
                        // original string.
                        if ( edSvc.ShowDialog( ui ) == DialogResult.OK )
                        {
                            if ( ui.SelectedProperty != null )
                            {
                                str = ui.SelectedProperty;
                            }
                        }
                    }

                    //Return the new value
                    return str;
                }
            }
            return value;
        }

        /// <summary>
        /// This method is called by the designer
        /// to determine which kind of editor support
        /// the EditValue() method provides. This method
        /// returns a modal editor.
        /// </summary>
        /// <param name="context">Context information.</param>
        /// <returns>UITypeEditorEditStyle.Modal editor.</returns>
        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// The edited instance must implement IObjectTypeReferencingObject to supply the type whose
        /// properties are listed; anything else throws.
        /// </summary>
        private Type GetObjectType( ITypeDescriptorContext context )
        {
            if ( context.Instance is IObjectTypeReferencingObject )
            {
                IObjectTypeReferencingObject propertyNameObject = (IObjectTypeReferencingObject)context.Instance;
                return propertyNameObject.GetReferencedType();
            }
            else
                throw new ApplicationException( "Objects using the ObjectPropertyTypeSelectorEditor as the type of ComponentModel.Editor must implement the IObjectTypeReferencingObject interface" );
        }
    }
}
