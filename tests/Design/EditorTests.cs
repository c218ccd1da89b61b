/*
 * Drives the design-time editors and the assembly selector dialog the way a property grid would,
 * showing real Windows Forms dialogs. Grid acts as both the type-descriptor context and the editor
 * service. Its ShowDialog hooks the dialog's Shown event, records the listed items, selects what
 * the choose function returns and clicks the select button, so each dialog closes with no user.
 * TypeReferencing is the instance the editors inspect, and it points them at Sample and its
 * assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BRAMEDEX.EnterpriseLibrary.Common.Configuration.Design;
using Xunit;

namespace Tests.Design
{
    /// <summary>
    /// ReadOnly has only a getter, so the property selector's listing is expected to hold just Name
    /// and Size.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public int Size { get; set; }
        public string ReadOnly { get { return ""; } }
    }

    /// <summary>
    /// The property grid's part: the edited instance, and an editor service that shows the dialog
    /// for real and, once it is shown, reads its list and makes the choice in it.
    /// </summary>
    public class Grid : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
    {
        /// <summary>
        /// Given the dialog's list, returns the item to select; returning null leaves nothing
        /// selected.
        /// </summary>
        private readonly Func<ListBox, object> choose;
        /// <summary>
        /// Replaced each time a dialog is shown, so it holds the items of the most recently shown
        /// one.
        /// </summary>
        public List<string> Listed = new List<string>();
        /// <summary>
        /// Runs before the list is read, so it can change what the dialog lists first.
        /// </summary>
        public Action<Form> BeforeChoice;

        public Grid(object instance, Func<ListBox, object> choose)
        {
            Instance = instance;
            this.choose = choose;
        }

        public object Instance { get; private set; }

        /// <summary>
        /// Returns the dialog's own modal result. Single() requires exactly one ListBox and one
        /// button named buttonSelect, or the handler throws.
        /// </summary>
        public DialogResult ShowDialog(Form dialog)
        {
            dialog.Shown += delegate
            {
                if (BeforeChoice != null)
                    BeforeChoice(dialog);
                ListBox list = dialog.Controls.OfType<ListBox>().Single();
                Listed = list.Items.Cast<object>().Select(item => item.ToString()).ToList();
                list.SelectedItem = choose(list);
                dialog.Controls.OfType<Button>().Single(button => button.Name == "buttonSelect").PerformClick();
            };
            return dialog.ShowDialog();
        }

        public object GetService(Type serviceType)
        {
            // Only the editor service is offered; a request for any other service gets null.
            return serviceType == typeof(IWindowsFormsEditorService) ? this : null;
        }

        public IContainer Container { get { return null; } }
        public PropertyDescriptor PropertyDescriptor { get { return null; } }
        public void OnComponentChanged() { }
        public bool OnComponentChanging() { return true; }
        public void CloseDropDown() { }
        public void DropDownControl(Control control) { }
    }

    /// <summary>
    /// Implements both interfaces the editors look for on the edited instance; each names Sample.
    /// </summary>
    public class TypeReferencing : IObjectTypeReferencingObject, IAssemblyReferencingObject
    {
        public Type GetReferencedType() { return typeof(Sample); }
        public Assembly GetReferencedAssembly() { return typeof(Sample).Assembly; }
    }

    [Collection("Windows Forms")]
    public class EditorTests
    {
        [Fact]
        public void PropertySelectorListsReadWritePropertiesAndReturnsTheChoice()
        {
            Grid grid = new Grid(new TypeReferencing(), list => "Size");
            // The current value "Name" goes in and the choice "Size" comes back.
            Assert.Equal("Size", new ObjectPropertySelectorEditor().EditValue(grid, grid, "Name"));
            Assert.Equal(new[] { "Name", "Size" }, grid.Listed.OrderBy(name => name));

            Grid none = new Grid(new TypeReferencing(), list => null);
            // With nothing selected, the current value is returned unchanged.
            Assert.Equal("Name", new ObjectPropertySelectorEditor().EditValue(none, none, "Name"));
        }

        [Fact]
        public void TypeSelectorListsTheAssemblysTypesAndReturnsTheType()
        {
            Grid grid = new Grid(new TypeReferencing(), list => typeof(Sample).FullName);
            Assert.Same(typeof(Sample), new AssemblyTypeSelectorEditor().EditValue(grid, grid, null));
            // The listing holds the types of Sample's assembly, which includes this test class.
            Assert.Contains(typeof(EditorTests).FullName, grid.Listed);

            Grid none = new Grid(new TypeReferencing(), list => null);
            // With nothing selected, even a string that names no type comes back as it was.
            Assert.Equal("No.Such.Type", new AssemblyTypeSelectorEditor().EditValue(none, none, "No.Such.Type"));
        }

        [Fact]
        public void EditorsNeedTheirInterfaceOnTheInstance()
        {
            // Sample implements neither interface, so both editors reject it with
            // ApplicationException.
            Grid grid = new Grid(new Sample(), list => null);
            Assert.Throws<ApplicationException>(() => new ObjectPropertySelectorEditor().EditValue(grid, grid, "Name"));
            Assert.Throws<ApplicationException>(() => new AssemblyTypeSelectorEditor().EditValue(grid, grid, null));
        }

        [Fact]
        public void AssemblySelectorListsTheCurrentFoldersAssemblies()
        {
            // CurrentDirectory is process-wide, so it is pointed at the test output folder for the
            // selector's listing and restored in finally.
            string previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Sample).Assembly.Location);
            try
            {
                Grid grid = new Grid(null, list => typeof(Sample).Assembly);
                using (AssemblySelectorUI selector = new AssemblySelectorUI())
                {
                    Assert.Equal(DialogResult.OK, grid.ShowDialog(selector));
                    Assert.Same(typeof(Sample).Assembly, selector.SelectedAssembly);
                }
                using (AssemblySelectorUI selector = new AssemblySelectorUI())
                {
                    // Nothing is chosen, so the selector keeps no assembly.
                    new Grid(null, list => null).ShowDialog(selector);
                    Assert.Null(selector.SelectedAssembly);
                }
                // InitialContextMarker exists so the test can name the Naming library's assembly
                // through a type in it.
                Assert.Contains(typeof(InitialContextMarker).Assembly.FullName, grid.Listed);
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }
        }
    }

    [Collection("Windows Forms")]
    public class AssemblyFileTests
    {
        private static object Field(object owner, Type type, string name)
        {
            // GetField returns null for a name it cannot find, so a wrong name throws
            // NullReferenceException here.
            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>The user presses Load, types the file's name in the file dialog and opens it.</summary>
        [Fact]
        public void AssemblySelectorLoadsTheFileTheUserPicks()
        {
            string file = typeof(Microsoft.Practices.ObjectBuilder.Locator).Assembly.Location;
            // After loading, the list holds only the loaded file, so its first item is the one
            // chosen.
            Grid grid = new Grid(null, list => list.Items[0]);
            grid.BeforeChoice = dialog =>
            {
                OpenFileDialog fileDialog = (OpenFileDialog)Field(dialog, typeof(AssemblySelectorUI), "openFileDialog");
                // Mono opens the dialog on the folder it remembers from earlier runs unless told otherwise.
                fileDialog.InitialDirectory = Path.GetDirectoryName(file);
                // The file dialog is modal, so the Load click below does not return until it
                // closes. The timer runs on the message loop that the dialog pumps and polls every
                // 200 ms until the dialog's form is visible.
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    Form shown = (Form)Field(fileDialog, typeof(FileDialog), "form");
                    if (shown == null || !shown.Visible)
                        return;
                    // Stopped before typing and clicking, so a later tick cannot act on the dialog
                    // again.
                    timer.Stop();
                    ((ComboBox)Field(fileDialog, typeof(FileDialog), "fileNameComboBox")).Text = file;
                    ((Button)Field(fileDialog, typeof(FileDialog), "openSaveButton")).PerformClick();
                };
                timer.Start();
                dialog.Controls.OfType<Button>().Single(button => button.Name == "buttonLoad").PerformClick();
            };
            using (AssemblySelectorUI selector = new AssemblySelectorUI())
            {
                grid.ShowDialog(selector);
                Assert.Same(typeof(Microsoft.Practices.ObjectBuilder.Locator).Assembly, selector.SelectedAssembly);
            }
            // The listing read after loading holds exactly the loaded assembly.
            Assert.Equal(new[] { typeof(Microsoft.Practices.ObjectBuilder.Locator).Assembly.FullName }, grid.Listed);
        }
    }

    internal class InitialContextMarker : BRAMEDEX.EnterpriseLibrary.Naming.NamingContextConstants
    {
    }
}
