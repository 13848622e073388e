/*
 * Writes the project's download data to files the user chooses, once for Memory and once for
 * SPIFlash when each is enabled. Execute blocks drag-and-drop on the main form, clears earlier
 * messages, and runs Action for Memory before SPIFlash. Action shows the save dialog, calls
 * Project.Export and reports the result. The drop block is lifted in finally, so drag-and-drop
 * comes back even when a dialog is cancelled or Export throws.
 */
using Microsoft.Win32;
using Quaneno.CALVAVO.Core;
using Quaneno.CALVAVO.Gui;
using Quaneno.CALVAVO.Util;

namespace Quaneno.CALVAVO.Commands
{
    /// <summary>
    /// 书出イベント
    /// </summary>
    internal class ExportCommand : ICommands
    {
        /// <summary>
        /// ProjectのViewModel
        /// </summary>
        protected ViewModel ViewModel { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel"></param>
        internal ExportCommand(ViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>
        /// ファイル書出
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            if (!CanExecute(parameter)) return;
            FormSingleton.MainForm.AllowDrop = false;
            try
            {
                ViewModel.Project.Messages.Clear();//动作消息初始化
                if (ViewModel.Project.Memory.Enabled)
                {
                    // Cancelling the Memory save dialog also skips the SPIFlash export.
                    if (!Action(false)) return;
                }
                if (ViewModel.Project.SPIFlash.Enabled)
                {
                    // The result is not needed, since nothing follows this step.
                    Action(true);
                }
            }
            finally
            {
                FormSingleton.MainForm.AllowDrop = true;
            }
        }

        /// <summary>
        /// SAVE_FILE选择函数
        /// </summary>
        /// <param name="isSpiFlash">ダウンロードファイル格納対象フラッシュメモリ判定</param>
        /// <returns></returns>
        private bool Action(bool isSpiFlash)
        {
            SaveFileDialog dialog = Setting.SAVE_DIALOG(ViewModel.Project, ViewModel.ResourceDictionary, isSpiFlash);
            if (dialog.ShowDialog() == true)
            {
                // Export signals success with a null or empty string; any other value is the text
                // for an error box.
                string message = ViewModel.Project.Export(dialog.FileName, isSpiFlash);
                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxUtil.ErrorMessageBoxShow(FormSingleton.MainForm, message);
                }
                else
                {
                    MessageBoxUtil.MessageBoxShow(FormSingleton.MainForm, ErrorCode.BUILD_SUCCESS);
                }
            }
            else return false;
            // A failed export still returns true; only a cancelled dialog stops the sequence.
            return true;
        }

        /// <summary>
        /// 是否允许执行
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            if (!base.CanExecute(parameter) || ViewModel.Project.Connection.IsBusy) return false;
            if (!ViewModel.Project.Memory.Enabled && !ViewModel.Project.SPIFlash.Enabled) return false;

            // Besides requiring an idle connection and at least one enabled target, the download
            // file's Family must convert to 160.
            return (int)ViewModel.Project.DownloadFile.Family.Value == 160;
        }
    }
}
