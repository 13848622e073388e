/*
 * Keeps the loaded download file in step with the disk. When the file at DownloadFile.Value is
 * gone, it tells the user and lets them pick another project file. When the file's write time has
 * moved at least two seconds from PassWriteTime, it asks whether to reload. Both branches block
 * drag-and-drop and pause the form's load timer while the dialogs are open, and restore both in
 * finally. CanExecute requires a non-empty path, an idle connection and a DefaultForm window.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Util;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// Download File表示イベント
    /// </summary>
    internal class FileLoadCommand : AbstractWindowCommand
    {
        /// <summary>
        /// MainWindow
        /// </summary>
        protected Gui.DefaultForm DefaultForm => this.Window as Gui.DefaultForm;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal FileLoadCommand(ViewModel viewModel) : base(viewModel) { }

        /// <summary>
        ///  ウィンドウ初期化時
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            //ファイル存在判定
            if (!File.Exists(ViewModel.Project.DownloadFile.Value))
            {
                Window.AllowDrop = false;
                DefaultForm?.LoadTimerStop();
                try
                {
                    // The missing-file notice comes first, then the open dialog; a chosen file
                    // replaces the current project through Project.Open.
                    MessageBoxUtil.MessageBoxShow(ErrorCode.INI_FILE_NOT_FIND);
                    OpenFileDialog dialog = Gui.Setting.OPEN_DIALOG(ViewModel.ResourceDictionary);
                    if (dialog.ShowDialog() == true)
                    {
                        // Open returns null or empty on success and a message otherwise. On
                        // failure the path is not added to the history, though finally still
                        // restarts the timer.
                        string message = ViewModel.Project.Open(dialog.FileName);
                        if (!string.IsNullOrEmpty(message))
                        {
                            MessageBoxUtil.ErrorMessageBoxShow(message, MessageBoxButton.OK);
                            return;
                        }
                        ViewModel.HistoryFile.AddHistoryFile(dialog.FileName);
                    }
                    else
                    {
                        // Cancelling clears the path, which makes CanExecute false until a new
                        // file is set, so the missing-file prompt is not repeated.
                        ViewModel.Project.DownloadFile.Value = string.Empty;
                    }
                }
                finally
                {
                    DefaultForm?.LoadTimerStart();
                    Window.AllowDrop = true;
                }
            }
            else
            {
                //ダウンロードファイル更新判定
                DateTime dt = File.GetLastWriteTime(ViewModel.Project.DownloadFile.Value);
                // The difference is measured in either direction: a stored time 1.5 s away is
                // ignored, while 3 s away triggers the prompt.
                if (Math.Abs(new TimeSpan(dt.Ticks - ViewModel.Project.DownloadFile.PassWriteTime.Ticks).TotalSeconds) >= 2)//2s(出力ルール)
                {
                    Window.AllowDrop = false;
                    DefaultForm?.LoadTimerStop();
                    try
                    {
                        MessageBoxResult result = MessageBoxUtil.MessageBoxShow(new[] { ErrorCode.INI_FILE_HAS_MODIFY }, MessageBoxButton.YesNo, ViewModel.Project.DownloadFile.Value);
                        if (result == MessageBoxResult.Yes)
                        {
                            string message = ViewModel.Project.Open(ViewModel.Project.DownloadFile.Value);
                            if (!string.IsNullOrEmpty(message))
                            {
                                MessageBoxUtil.ErrorMessageBoxShow(message, MessageBoxButton.OK);
                                return;
                            }
                        }
                        else
                        {
                            // Declining adopts the new write time, so the same change is not asked
                            // about again.
                            ViewModel.Project.DownloadFile.PassWriteTime = dt;
                        }
                    }
                    finally
                    {
                        DefaultForm?.LoadTimerStart();
                        Window.AllowDrop = true;
                    }
                }
            }
        }

        /// <summary>
        /// Command有効/無効フラグ判定
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && !ViewModel.Project.Connection.IsBusy && !string.IsNullOrEmpty(ViewModel.Project.DownloadFile.Value) && this.DefaultForm != null;
        }

    }
}
