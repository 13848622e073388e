/*
 * Lets the user pick a project file and hands it to OpenProjectCommand along with the original
 * parameter. The file dialog starts in the folder of the most recent history entry when that
 * folder exists. Opening is refused while any voice section is encoding, and drag and drop is
 * blocked while the dialog is open.
 */
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    #region OpenCommand

    internal class OpenCommand : ICommands
    {
        private readonly ViewModel _viewModel;

        internal OpenCommand(ViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void Execute(object parameter)
        {
            // The encoding check runs before the try block, so refusing here leaves AllowDrop
            // untouched. Only the first encoding section is reported.
            foreach (var item in _viewModel.QSpeechProject.VoiceSection.Items.Where(section => section.IsEncodeing))
            {
                MessageBoxFactory.MessageBoxShow(ErrorCode.ExplorerEncode, new object[] {item.Label, Path.GetFileName(item.Path.Value)});
                return;
            }

            try
            {
                _viewModel.AllowDrop = false;

                var lastDir = string.Empty;
                try
                {
                    // Any exception while reading the history path, such as a malformed entry, is
                    // swallowed. The dialog then keeps its default folder.
                    if (_viewModel.HistoryFile.HistoryProject.Count > 1 && 
                        Directory.Exists(Path.GetDirectoryName(_viewModel.HistoryFile.HistoryProject[0].Title)))
                        lastDir = Path.GetDirectoryName(_viewModel.HistoryFile.HistoryProject[0].Title);
                }
                catch {}

                var openFileDialog = Settings.OpenProjectDialog(_viewModel.XmlLanguageDataProvider);

                if (!string.IsNullOrEmpty(lastDir))
                    openFileDialog.InitialDirectory = lastDir;

                // Cancelling the dialog leaves the current project unchanged.
                if (openFileDialog.Invoke() != System.Windows.Forms.DialogResult.OK)
                    return;

                new OpenProjectCommand(openFileDialog.InvokeDialog.FileName, _viewModel).Execute(
                    parameter);
            }
            finally
            {
                _viewModel.AllowDrop = true;
            }
        }      
    }

    #endregion
}
