/*
 * Opens the project at a path fixed when the command is created, and adds that path to the
 * recent-file history on success. The main window is looked up from FormSingleton on each use
 * rather than stored. While Open runs, drag-and-drop and the window's load timer are off, and
 * finally turns them back on even when Open fails.
 */
using System.Windows;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;
using Quaneno.CALVAVO.Util;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// Project登録イベント
    /// </summary>
    internal class OpenFileCommand : ICommands
    {
        /// <summary>
        /// ProjectのViewModel
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// MainWindow
        /// </summary>
        protected DefaultForm Window => FormSingleton.MainForm as DefaultForm;

        /// <summary>
        /// 登録ファイルパス
        /// </summary>
        protected string FilePath { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="filePath">Project格納ファイルディレクトリ</param>
        /// <param name="viewModel"></param>
        internal OpenFileCommand(string filePath, ViewModel viewModel)
        {
            FilePath = filePath;
            ViewModel = viewModel;
        }

        /// <summary>
        /// Project登録
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            Window.AllowDrop = false;
            Window?.LoadTimerStop();
            try
            {
                // A non-empty message means the open failed; the message is shown and the path
                // stays out of the history.
                string message = ViewModel.Project.Open(FilePath);
                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxUtil.ErrorMessageBoxShow(message, MessageBoxButton.OK);
                    return;
                }
                ViewModel.HistoryFile.AddHistoryFile(FilePath);
            }
            finally
            {
                Window?.LoadTimerStart();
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
            // The path itself is not checked here; only a busy connection disables the command.
            return base.CanExecute(parameter) && !ViewModel.Project.Connection.IsBusy;
        }
    }
}
