/*
 * Closes the window passed as the parameter, with drag and drop blocked while Close runs. Any save
 * or confirmation logic runs in that window's own closing handlers. A non-window parameter does
 * nothing.
 */
using System.Windows;
using Quaneno.Gui.Wpf;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Gui;
using Quaneno.QSpeech.Properties;
using MessageBox=System.Windows.Forms.MessageBox;

namespace Quaneno.QSpeech.Command
{
    internal class ExitCommand : ICommands
    {
        private readonly ViewModel _viewModel;

        internal ExitCommand(ViewModel viewModel)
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

                window.Close();
            }
            finally
            {
                // Drag and drop is restored even if Close throws or the window stays open.
                _viewModel.AllowDrop = true;
            }
        }
    }
}
