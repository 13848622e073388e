/*
 * Opens the settings dialog modally over the window passed as parameter, sharing that window's
 * DataContext.
 */
using Quaneno.QSpeech.Gui;
using System.Windows;

namespace Quaneno.QSpeech.Command
{
    internal sealed class SettingCommand : ICommands
    {
        /// <summary>
        /// Window
        /// </summary>
        protected Window Window { get; private set; }
        /// <summary>
        /// ViewModel
        /// </summary>
        protected ViewModel ViewModel { get; private set; }
        /// <summary />
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // A null parameter passes the cast and returns below; a parameter that is not a Window
            // throws InvalidCastException.
            Window = (Window)parameter;
            if (Window == null)
            {
                return;
            }
            ViewModel = Window.DataContext as ViewModel;
            if (ViewModel == null)
            {
                return;
            }
            try
            {
                // Pending setting changes are cancelled before the dialog opens, and drops are
                // blocked while it is shown.
                ViewModel.SettingViewModel.Cancel();
                ViewModel.AllowDrop = false;
                new SettingWindow
                {
                    Owner = Window,
                    DataContext = Window.DataContext,
                    ChipSeries = ViewModel.QSpeechProject.Chip.ICSeries
                }.ShowDialog();
            }
            finally
            {
                // Drops are re-enabled even if the dialog throws.
                ViewModel.AllowDrop = true;
            }
        }
    }
}
