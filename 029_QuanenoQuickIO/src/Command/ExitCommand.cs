/*
 * Stops playback, offers to save unsaved edits, then closes the main form. It reuses
 * SaveFileCommand's FilterName for the Save As dialog. Cancelling that dialog, a protected target
 * or a failed save each return early and leave the application open. Answering No skips saving and
 * closes.
 */
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using System.IO;
using System.Windows;

namespace Quaneno.Quick_IO.Command {
    /// <summary>
    /// ExitCommand
    /// </summary>
    internal class ExitCommand : SaveFileCommand {
        /// <summary>
        /// ExitCommand
        /// </summary>
        public ExitCommand( Gui.ViewModel viewModel ) : base( viewModel, MenuItemType.Exit ) {
        }

        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute( object parameter ) {
            ViewModel.Player?.Stop();

            // Once closing has begun, further calls do nothing.
            if (ViewModel.IsColse) {
                return;
            }

            // The save prompt appears only while there are unsaved edits, and only a Yes answer
            // leads to saving.
            if (ViewModel.Editing.Value && MessageFactory.MessageBoxShow(ErrorCode.W0002, FormSingleton.MainForm, MessageBoxButton.YesNo, Path.GetFileName(ViewModel.TelrevanFile.FilePath)) == MessageBoxResult.Yes) {
                var path = ViewModel.TelrevanFile.FilePath;

                // Save As
                if (!ViewModel.IsTelrevanFile || !Directory.Exists(Path.GetDirectoryName(ViewModel.TelrevanFile.FilePath))) {
                    var dialog = new InvokeSaveFileDialog() { Title = GuiFactory.GetXmlDataProviderString("SaveFile"), Filter = FilterName };
                    if (dialog.Invoke(new Wpf32Window(FormSingleton.MainForm)) != System.Windows.Forms.DialogResult.OK) {
                        return;
                    }

                    path = dialog.InvokeDialog.FileName;
                }

                // Read Only
                if (SystemInfo.AreAccessRulesProtected(Path.ChangeExtension(path, Quaneno.Core.FileType.Telrevan.GetFileTypeExtension())) && !SystemInfo.IsUserAdministrator) {
                    MessageFactory
                        .MessageBoxShow(ErrorCode.E000B,
                            FormSingleton.MainForm, MessageBoxButton.OK, path);
                    return;
                }

                if (!ViewModel.Save(path)) {
                    MessageFactory
                      .MessageBoxShow(
                          ErrorCode.E0004,
                          FormSingleton.MainForm,
                          MessageBoxButton.OK, path
                      );

                    return;
                }

                // After a successful save, the model points at the Telrevan-named file and is
                // marked clean, and both export sync lists are emptied.
                ViewModel.TelrevanFile.FilePath = Path.ChangeExtension(path, Quaneno.Core.FileType.Telrevan.GetFileTypeExtension());
                ViewModel.IsTelrevanFile = true;
                ViewModel.Editing.Value = false;
                ViewModel.ExportQIOViewModel.Syncs.Clear();
                ViewModel.ExportVioViewModel.Syncs.Clear();
            }

            // This is set before Close, so any later call of Execute returns at the first check
            // instead of prompting again.
            ViewModel.IsColse = true;

            FormSingleton.MainForm.Close();
        }

        /// <summary>
        /// CanExecute
        /// </summary>
        protected override bool InternalCanExecute( object parameter ) => true;
    }
}
