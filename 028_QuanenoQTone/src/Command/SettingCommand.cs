/*
 * Opens the settings window modally over the Window passed as the parameter, sharing its view
 * model as data context. Cancel is called on the settings view model first, and file drops stay
 * disabled until the dialog closes.
 */
using Quaneno.QTone.Gui;
using System.Windows;

namespace Quaneno.QTone.Command {
    internal class SettingCommand : ICommands {
        public override void Execute(object parameter) {
            var window = (Window)parameter;
            if (window == null) return;
            ((ViewModel)window.DataContext).SettingViewModel.Cancel();
            var viewModel = (ViewModel)window.DataContext;
            viewModel.AllowDrop = false;
            new SettingWindow {
                Owner = window,
                DataContext = window.DataContext,
                ChipSeries = viewModel.QToneProject.Chip.ICSeries
            }.ShowDialog();
            viewModel.AllowDrop = true;
        }
    }
}
