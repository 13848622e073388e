/*
 * Loads filter settings from a file the user picks. It offers to save unsaved changes first, then
 * shows an open-file dialog titled and filtered from the language data. Both a missing file and a
 * failed Open report E0004 with the file name. CanExecute only needs the window and its first
 * DataGrid, and finally restores dropping and the entry cursor on every path.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Properties;
using InvokeOpenFileDialog = Quaneno.Quick_IO.Gui.InvokeOpenFileDialog;
using Wpf32Window = Quaneno.Quick_IO.Gui.Wpf32Window;

namespace Quaneno.Audio.Gui.Command
{

    public class OpenFilterSectionCommand : AbstractFileFilterSectionCommand
    {

        public OpenFilterSectionCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.OpenFilterSection, viewModel)
        {
        }


        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            this.ViewModel.AllowDrop = false;
            Cursor currentCursor = Mouse.OverrideCursor;

            try
            {
                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);

                // Same prompt as for a new file: Yes saves, No discards, and a failed save cancels
                // the open.
                if (this.ViewModel.NeedSave() == true)
                    if (MessageFactory.MessageBoxShow(this.Window, string.IsNullOrEmpty(this.ViewModel.FilePath.Value) ? ErrorCode.VQ000007 : ErrorCode.VQ000006, MessageBoxButton.YesNo, this.ViewModel.FilePath.Value) == MessageBoxResult.Yes)
                        if (this.Save(this.Window, currentCursor, this.ViewModel.FilePath.Value) == false)
                            return;

                InvokeOpenFileDialog dialog = new InvokeOpenFileDialog
                {
                    Title = DependencyFactory.GetXmlDataProviderString("OpenFile", this.ViewModel.XmlLanguageDataProvider),
                    Filter = AbstractFileFilterSectionCommand.FilterName(this.ViewModel.XmlLanguageDataProvider)
                };

                // Cancelling the dialog returns here. The current settings are left untouched.
                if (dialog.Invoke(new Wpf32Window(this.Window)) != System.Windows.Forms.DialogResult.OK)
                    return;

                Mouse.OverrideCursor = Cursors.Wait;

                if (File.Exists(dialog.InvokeDialog.FileName) == false)
                {
                    // The cursor is restored before the message box, so the box does not appear
                    // under the wait cursor.
                    Mouse.OverrideCursor = currentCursor;
                    MessageFactory.MessageBoxShow(this.Window, ErrorCode.E0004, dialog.InvokeDialog.FileName);

                    return;
                }

                // A file that exists but cannot be opened is reported with the same code as a
                // missing file.
                if (this.ViewModel.Open(dialog.InvokeDialog.FileName) == false)
                {
                    Mouse.OverrideCursor = currentCursor;
                    MessageFactory.MessageBoxShow(this.Window, ErrorCode.E0004, dialog.InvokeDialog.FileName);
                }
            }
            catch { }
            finally
            {
                this.ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = currentCursor;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null) this.Window = parameter as Window;
                if (this.Window == null) return this.SetEnabled(false);

                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return this.SetEnabled(false);

                return this.SetEnabled(true);
            }
            catch { return this.SetEnabled(false); }
        }
    }
}
