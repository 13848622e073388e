/*
 * A WPF command that verifies the filter sections of AudioFilterSettingViewModel and then saves
 * them through the base class's Save, passing an empty path. CanExecute finds and caches the
 * target Window and its DataGrid. Execute re-runs CanExecute, blocks drag-and-drop and shows a
 * wait cursor while it works, and restores both afterwards.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Command
{
    public class SaveAsFilterSectionCommand(AudioFilterSettingViewModel viewModel) : AbstractFileFilterSectionCommand(Core.MenuItemType.SaveAsFilterSection, viewModel)
    {
        internal DataGrid DataGrid { get; private set; } = default!;
        internal Window Window { get; private set; } = default!;

        public override void Execute(object parameter)
        {
            System.Windows.Input.Cursor cursor = System.Windows.Input.Mouse.OverrideCursor;
            try
            {
                this.ViewModel.AllowDrop = false;

                // Thrown only to leave the try block: the empty catch swallows it, and finally
                // still restores AllowDrop and the cursor.
                if (!this.CanExecute(parameter))
                {
                    throw new System.Exception();
                }

                Factory.DependencyFactory.CancelUiEdit(this.Window);

                var verify = this.ViewModel.Verify();
                if (!verify.Item1)
                {
                    // The cursor is restored before the verification message, so the message box
                    // does not appear under a wait cursor; Item2 and Item3 of the result go
                    // straight to the box.
                    System.Windows.Input.Mouse.OverrideCursor = cursor;
                    Factory.MessageFactory.MessageBoxShow(this.Window, verify.Item2, verify.Item3);
                    return;
                }

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // Passes an empty path, where SaveFilterSectionCommand passes FilePath.Value.
                this.Save(this.Window, cursor, string.Empty);
            }
            catch
            {
            }
            finally
            {
                this.ViewModel.AllowDrop = true;
                System.Windows.Input.Mouse.OverrideCursor = cursor;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                // The Window is cached from the first call whose parameter is a Window; once it is
                // set, later parameters are ignored.
                if (this.Window is null)
                {
                    this.Window = parameter as Window;
                }

                if (this.Window is null)
                {
                    return this.SetEnabled(false);
                }

                if (this.DataGrid is null)
                {
                    this.DataGrid = Factory.DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                }

                if (this.DataGrid is null)
                {
                    return this.SetEnabled(false);
                }

                // A null Sentences makes this comparison false, which disables the command; any
                // exception above also disables it.
                return this.SetEnabled(this.ViewModel.Sentences?.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
