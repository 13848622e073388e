/*
 * Opens a project path fixed at construction, first offering to save unsaved edits the same way
 * OpenCommand does. It then hands that path to an internal OpenCommand for the actual open. Unlike
 * OpenCommand, its save dialog offers only the Qnyq project type, and it runs only when the
 * parameter is a Window.
 */
using System.IO;
using System.Windows;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;
using Quaneno.Quick_IO.Factory;
using Quaneno.Quick_IO.Gui;
using Quaneno.Util;

namespace Quaneno.Quick_IO.Command {
    internal class OpenProjectCommand :
        ICommands {
        protected string FilePath { get; }

        protected ViewModel ViewModel { get; }

        protected ICommands OpenCommand { get; }

        public OpenProjectCommand( string filePath, ViewModel viewModel ) {
            FilePath = filePath;
            ViewModel = viewModel;
            // The inner OpenCommand shares this ViewModel, so it sees the path and Editing state
            // left by the save step here.
            OpenCommand = new OpenCommand( ViewModel );
        }

        /// <summary>
        /// コマンドの実行
        /// </summary>
        /// <param name="parameter">パラメータ</param>
        public override void Execute( object parameter ) {
            // Any parameter other than a Window, including null, makes Execute do nothing.
            if ( !(parameter is Window) ) {
                return;
            }

            ViewModel.Player?.Stop();
            if ( ViewModel.TelrevanFile != null && ViewModel.Editing.Value ) {
                if ( MessageFactory.MessageBoxShow( ErrorCode.W0002, FormSingleton.MainForm, MessageBoxButton.YesNo, Path.GetFileName( ViewModel.TelrevanFile.FilePath ) ) == MessageBoxResult.Yes ) {
                    string telrevanFilePath = ViewModel.TelrevanFile.FilePath;
                    if ( !ViewModel.IsTelrevanFile || !Directory.Exists( Path.GetDirectoryName( ViewModel.TelrevanFile.FilePath ) ) ) {
                        InvokeSaveFileDialog saveFileDialog = new InvokeSaveFileDialog {
                            Title = GuiFactory.GetXmlDataProviderString( "SaveFile" ),
                            Filter = FilterName
                        };
                        if ( saveFileDialog.Invoke( new Wpf32Window( FormSingleton.MainForm ) ) != System.Windows.Forms.DialogResult.OK ) {
                            return;
                        }

                        telrevanFilePath = saveFileDialog.InvokeDialog.FileName;
                    }
                    if ( Quaneno.Windows.SystemInfo.AreAccessRulesProtected( Path.ChangeExtension( telrevanFilePath, FileType.Qnyq.GetFileTypeExtension() ) ) &&
                         !Quaneno.Windows.SystemInfo.IsUserAdministrator ) {
                        MessageFactory.MessageBoxShow( ErrorCode.E000B, FormSingleton.MainForm, MessageBoxButton.OK, telrevanFilePath );
                        return;
                    }
                    // A failed save reports E0004 and returns before the open, leaving the current
                    // document loaded.
                    if ( !ViewModel.Save( telrevanFilePath ) ) {
                        MessageFactory.MessageBoxShow( ErrorCode.E0004, FormSingleton.MainForm, MessageBoxButton.OK, telrevanFilePath );
                        return;
                    }
                    ViewModel.TelrevanFile.FilePath = Path.ChangeExtension( telrevanFilePath, FileType.Qnyq.GetFileTypeExtension() );
                    ViewModel.IsTelrevanFile = true;
                    ViewModel.Editing.Value = false;
                    ViewModel.ExportQIOViewModel.Syncs.Clear();
                    ViewModel.ExportVioViewModel.Syncs.Clear();
                }
            }
            // FilePath is passed as a string, so a non-empty path takes OpenCommand's direct
            // branch, which checks existence and opens without asking to save again.
            OpenCommand?.Execute( FilePath );
        }

        /// <summary>
        /// The save filter is the project type's single pair, with the empty-string fallback
        /// applied to FileName's result.
        /// </summary>
        protected static string FilterName => FileName( FileType.Qnyq ) ?? "";

        protected static string FileName( FileType type ) {
            return $"{type.GetFileTypeExtension().ToUpper()} {GuiFactory.GetXmlDataProviderString( "File" )}({IOUtils.CombineExtension( "*", type )})|{IOUtils.CombineExtension( "*", type )}";
        }
    }
}
