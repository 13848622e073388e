/*
 * Opens a project chosen in a file dialog and records it in the recent-file history. CanExecute
 * captures the main window from the first parameter that is a DefaultForm and keeps it. Execute
 * uses that window without rechecking, so CanExecute must have succeeded once before.
 */
using System.Windows;
using Microsoft.Win32;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Util;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// Project読込イベント
    /// </summary>
    internal class OpenCommand : ICommands
    {
        /// <summary>
        /// ProjectのViewModel
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// MainWindow
        /// </summary>
        protected Gui.DefaultForm Window { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal OpenCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// Project読込
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // The load timer and drag-and-drop stay off while the dialog and Open run; finally
            // restores both, including after the early return on error.
            Window.LoadTimerStop();
            Window.AllowDrop = false;
            try
            {
                OpenFileDialog dialog = Gui.Setting.OPEN_DIALOG(ViewModel.ResourceDictionary);
                if (dialog.ShowDialog() == true)
                {
                    // Open reports failure through a non-empty message, and only a successful open
                    // reaches the history.
                    string message = ViewModel.Project.Open(dialog.FileName);
                    if (!string.IsNullOrEmpty(message))
                    {
                        MessageBoxUtil.ErrorMessageBoxShow(message, MessageBoxButton.OK);
                        return;
                    }
                    ViewModel.HistoryFile.AddHistoryFile(dialog.FileName);
                }
            }
            finally
            {
                Window.LoadTimerStart();
                Window.AllowDrop = true;
            }
        }

        /// <summary>
        /// Command有効/無効フラグ判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter)) return false;
            // The window is taken only once; later parameters are ignored while it is set.
            if (Window == null)
            {
                Window = parameter as Gui.DefaultForm;
            }
            return Window != null && !ViewModel.Project.Connection.IsBusy;
        }
    }
}
