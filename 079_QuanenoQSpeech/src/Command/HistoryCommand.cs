/*
 * Shows the revision history dialog, owned by and centred on the window passed as the parameter.
 * The history text comes from the embedded resource "HistoryData". Drag and drop is blocked while
 * the modal dialog is open and restored afterwards.
 */
using System.IO;
using System.Text;
using System.Windows;
using Quaneno.Gui.Wpf;
using Quaneno.QSpeech.Gui;
using Quaneno.QSpeech.Properties;

namespace Quaneno.QSpeech.Command
{
    internal class HistoryCommand : ICommands
    {
        private readonly ViewModel _viewModel;

        internal HistoryCommand(ViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public override void Execute(object parameter)
        {
            try
            {
                var window = parameter as Window;

                if (window == null)
                    return;

                _viewModel.AllowDrop = false;

                var revisionHistoryWpf = new RevisionHistoryWpf
                {
                    Owner = window, WindowStartupLocation = WindowStartupLocation.CenterOwner
                };

                var buffer  = (byte[])Properties.Resources.ResourceManager.GetObject("HistoryData");

                // A missing resource ends the command before any dialog is shown.
                if (buffer == null)
                    return;

                // Decoding and re-encoding turns any invalid UTF-8 byte sequences into replacement
                // characters. The stream handed to LoadHistory is therefore well-formed UTF-8.
                var data = Encoding.UTF8.GetChars(buffer);

                var stream = Encoding.UTF8.GetBytes(data);

                revisionHistoryWpf.LoadHistory(new MemoryStream(stream));

                revisionHistoryWpf.ShowDialog();
            }
            finally
            {
                _viewModel.AllowDrop = true;
            }
        }
    }
}
