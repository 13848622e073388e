/*
 * Follows the same flow as SaveAsFilterSectionCommand, but saves to the view model's current
 * FilePath, and only when NeedSave returns true. CanExecute caches the Window and its DataGrid;
 * Execute blocks drag-and-drop and shows a wait cursor during the work, then restores both.
 */
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Command
{
    public class SaveFilterSectionCommand : AbstractFileFilterSectionCommand
    {
        public SaveFilterSectionCommand(AudioFilterSettingViewModel viewModel) : base(Core.MenuItemType.SaveFilterSection, viewModel)
        {
        }

        internal DataGrid DataGrid { get; private set; } = default!;
        internal Window Window { get; private set; } = default!;

        public override void Execute(object parameter)
        {
            // Captured so that every exit, including the early return after a failed verification,
            // puts back the cursor that was there before.
            System.Windows.Input.Cursor cursor = System.Windows.Input.Mouse.OverrideCursor;
            try
            {
                this.ViewModel.AllowDrop = false;

                if (!this.CanExecute(parameter))
                {
                    throw new System.Exception();
                }

                Factory.DependencyFactory.CancelUiEdit(this.Window);

                var verify = this.ViewModel.Verify();
                if (!verify.Item1)
                {
                    System.Windows.Input.Mouse.OverrideCursor = cursor;
                    Factory.MessageFactory.MessageBoxShow(this.Window, verify.Item2, verify.Item3);
                    return;
                }

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // When NeedSave is false, nothing is written; the finally block still resets
                // AllowDrop and the cursor.
                if (this.ViewModel.NeedSave())
                {
                    this.Save(this.Window, cursor, this.ViewModel.FilePath.Value);
                }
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
                // The Window is taken only from a parameter that is a Window and is kept for all
                // later calls; the DataGrid is then found as its first DataGrid child and cached
                // too.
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

                // Enabled only when there is at least one sentence; a null Sentences or any
                // exception disables the command.
                return this.SetEnabled(this.ViewModel.Sentences?.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
