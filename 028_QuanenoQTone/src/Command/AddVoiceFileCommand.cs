/*
 * Lets the user pick a file for one existing voice section, given an object array holding the
 * DataGrid and the section's index. CanExecute checks the same array shape and disables the
 * command while that section is encoding. Execute repeats the shape checks but not the encoding
 * check. After a file is set on the last section, AddVoiceCommand runs so that a new section
 * follows it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Voice 檔案新增命令
    /// </summary>
    class AddVoiceFileCommand : AbstractCommand
    {
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public AddVoiceFileCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddVoiceFile)
        {
        }
        
        /// <summary>
        /// 執行命令
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        public override void Execute(object parameter)
        {
            try
            {
                // 檢查傳遞參數是否失敗
                if (!(parameter is object[] p) || p.Length < 2 || p[1].GetType() != typeof(int)) return;
                var sectionIndex = (int)p[1];
                // 檢查資料項目集合是否失敗
                if (!(p[0] is System.Windows.Controls.DataGrid dataGrid) || ViewModel.QToneProject == null) return;
                // 取得聲音節數
                if (!(ViewModel.QToneProject.VoiceSection.Items[sectionIndex] is NY2VoiceSection voiceSection)) return;
                // 宣告檔案對話框
                var fileDialog = Settings.VoiceFileDialog(ViewModel.XmlLanguageDataProvider);
                // The dialog opens on the section's current file when it has one, otherwise on the
                // directory the project status supplies.
                if (!string.IsNullOrEmpty(voiceSection.Path.Value))
                {
                    fileDialog.InitialDirectory = Path.GetDirectoryName(voiceSection.Path.Value);
                    fileDialog.FileName = Path.GetFileName(voiceSection.Path.Value);
                }
                else
                {
                    ViewModel.ProjectStatus.InitializationDirectory(fileDialog);
                }
                // 是否開啟對話框
                if (fileDialog.Invoke() != System.Windows.Forms.DialogResult.OK) return;
                // 檔案是否存在
                if (!System.IO.File.Exists(fileDialog.InvokeDialog.FileName)) MessageBoxFactory.MessageBoxShow(ErrorCode.E0002, Path.GetFileName(fileDialog.InvokeDialog.FileName));
                else
                {
                    // 顯示鼠標正在等待
                    Mouse.OverrideCursor = Cursors.Wait;
                    // 讀取 Voices 檔案
                    voiceSection.IsVirtualPath = false;
                    // The check below compares the value read back from Path with the chosen name,
                    // so it passes only if the section kept that path.
                    voiceSection.Path.Value = fileDialog.InvokeDialog.FileName;
                    // A new section is appended through AddVoiceCommand only when the edited
                    // section is the last one, that is, when index + 1 equals Count. With 3
                    // sections, editing index 2 appends; editing index 1 does not.
                    if(ViewModel.QToneProject.VoiceSection.Items.Count == sectionIndex + 1 && voiceSection.Path.Value == fileDialog.InvokeDialog.FileName)
                        new AddVoiceCommand(ViewModel).Execute(dataGrid);
                    // 恢復預設鼠標游標
                    Mouse.OverrideCursor = null;
                }
            }
            catch (Exception ex)
            {// 例外狀況
                // 恢復預設鼠標游標
                Mouse.OverrideCursor = null;
                // 錯誤對話框
                MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
            }
        }
        
        /// <summary>
        /// 查詢命令執行是否允許
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        /// <returns>true：允許，false：不允許</returns>
        public override bool CanExecute(object parameter)
        {
            try
            {
                // 檢查傳遞參數是否失敗
                if (!VerifyValue(parameter)) return SetEnabled(false);
                // 檢查傳遞參數是否失敗
                if (!(parameter is object[] p) || p.Length < 2 || p[1].GetType() != typeof(int)) return SetEnabled(false);
                var sectionIndex = (int)p[1];
                // 檢查資料項目集合是否失敗
                if (!(p[0] is System.Windows.Controls.DataGrid) || ViewModel.QToneProject == null) return SetEnabled(false);
                // Uses the same lookups as Execute; an out-of-range index or a null p[1] lands in
                // the catch and disables the command.
                if (!(ViewModel.QToneProject.VoiceSection.Items[sectionIndex] is NY2VoiceSection voiceSection)) return SetEnabled(false);
                // 檢查是否正在進行編碼
                if (voiceSection.IsEncodeing)
                    return SetEnabled(false);
                // 相符條件
                return SetEnabled(true);
            }
            catch
            {// 例外狀況
                return SetEnabled(false);
            }
        }
    }
}
