/*
 * Adds one or more voice files as voice sections, with paths taken from the constructor or from a
 * multi-select dialog. Execute calls CanExecute first, which binds the DataGrid parameter and
 * checks capacity only, treating a pathless last section as a free slot. The first readable file
 * fills that slot. Later files each append a section with factor Normal while capacity remains.
 * Idle, empty trailing sections are removed after each step, and a run that used the starting
 * empty slot appends a fresh pathless section at the end.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Voice 檔案群集 新增命令
    /// </summary>
    class AddVoiceFilesCommand : AbstractCommand
    {
        /// <summary>
        /// 檔案群集
        /// </summary>
        private readonly string[] _files;
        
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public AddVoiceFilesCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddVoices)
        {
        }
        
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        /// <param name="files">檔案群集</param>
        internal AddVoiceFilesCommand(ViewModel viewModel, string[] files = null)
            : base(viewModel, MenuItemType.AddVoices)
        {
            // Null makes Execute open the dialog; otherwise these paths are used unchanged.
            _files = files;
        }
        
        /// <summary>
        /// 執行命令
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        public override void Execute(object parameter)
        {
            // A failed CanExecute throws a bare exception; the outer catch restores the cursor and
            // shows its message.
            try
            {
                // 查詢命令執行是否允許
                if (!CanExecute(parameter)) throw new Exception();
                // 取消資料項目編輯模式
                DataGrid.CancelEdit();
                String[] files;
                if (_files == null)
                {// 路徑 = null
                    // 宣告檔案對話框
                    var fileDialog = Settings.VoiceFileDialog(ViewModel.XmlLanguageDataProvider);
                    fileDialog.Multiselect = true;
                    // Cancelling the dialog returns before the wait cursor is set.
                    ViewModel.ProjectStatus.InitializationDirectory(fileDialog);
                    // 是否開啟對話框
                    if (fileDialog.Invoke() != System.Windows.Forms.DialogResult.OK) return;
                    files = fileDialog.InvokeDialog.FileNames;
                }
                else
                {// 路徑 != null
                    files = _files;
                }
                // 顯示鼠標正在等待
                Mouse.OverrideCursor = Cursors.Wait;
                // 取得聲音節數
                var voiceSection = ViewModel.QToneProject.VoiceSection.Items[ViewModel.QToneProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
                // True when the last item has no path or is not an NY2VoiceSection; isBreak keeps
                // this starting value for after the loop.
                var oldPath = string.IsNullOrEmpty(voiceSection?.Path.Value);
                var isBreak = oldPath;
                // 讀取 Voice 檔案
                foreach (var item in files)
                {
                    // A missing file gets error E0002 with its name and is skipped.
                    if (!System.IO.File.Exists(item))
                    {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0002, Path.GetFileName(item));
                    }
                    else
                    {
                        try
                        {
                            if (voiceSection != null && oldPath)
                            {
                                voiceSection.Path.Value = item;
                                // Waits 100 ms, then reads the last item afresh, so the checks
                                // below see the section that now ends the list rather than
                                // voiceSection.
                                Thread.Sleep(100);
                                var @new = ViewModel.QToneProject.VoiceSection.Items[ViewModel.QToneProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
                                // An idle, pathless last section is removed when at least two
                                // items exist; for example, [A(file), B(empty)] becomes [A(file)].
                                if (@new != null && !@new.IsEncodeing && string.IsNullOrEmpty(@new.Path.Value) && ViewModel.QToneProject.VoiceSection.Items.Count - 1 >= 1)
                                    ViewModel.QToneProject.RemoveVoiceSection(ViewModel.QToneProject.VoiceSection.Items.Count - 1);
                                // oldPath is cleared when the last item read is missing, still
                                // encoding, or has a path; after that, files take the append
                                // branch.
                                if (@new == null || @new.IsEncodeing || !string.IsNullOrEmpty(@new.Path.Value))
                                    oldPath = false;
                            }
                            else if (ViewModel.QToneProject.VoiceSection.Max >= VoiceSectionCount + 1)
                            {
                                // Appending is skipped while Max is below VoiceSectionCount + 1;
                                // with Max 8 and a count of 8, the file is dropped without a
                                // message.
                                ViewModel.QToneProject.AddVoiceSection(item, VoiceEncodingFactor.Normal);
                                Thread.Sleep(100);
                                var @new = ViewModel.QToneProject.VoiceSection.Items[ViewModel.QToneProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
                                if (@new != null && !@new.IsEncodeing && string.IsNullOrEmpty(@new.Path.Value) && !oldPath && ViewModel.QToneProject.VoiceSection.Items.Count - 1 >= 1)
                                    ViewModel.QToneProject.RemoveVoiceSection(ViewModel.QToneProject.VoiceSection.Items.Count - 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            // After a load error, the last section is removed if the slot is used
                            // and two or more items remain; the error box is then shown.
                            if (!oldPath && ViewModel.QToneProject.VoiceSection.Items.Count - 1 >= 1)
                                ViewModel.QToneProject.RemoveVoiceSection(ViewModel.QToneProject.VoiceSection.Items.Count - 1);
                            MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                        }
                    }
                }
                // Restores a pathless last section after the starting one was filled, if capacity
                // allows.
                if (isBreak && !oldPath && ViewModel.QToneProject.VoiceSection.Max >= VoiceSectionCount + 1)
                    ViewModel.QToneProject.AddVoiceSection(VoiceEncodingFactor.Normal);
                // 恢復預設鼠標游標
                Mouse.OverrideCursor = null;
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
            // With a pathless last section, the item count itself is compared with Max; otherwise
            // one more is counted. So Max 8 with 8 items stays enabled only in the pathless case.
            try
            {
                // 檢查傳遞參數是否失敗
                if (!VerifyValue(parameter)) return SetEnabled(false);
                // 取得資料項目集合
                DataGrid = parameter as DataGrid;
                // 檢查資料項目集合是否失敗
                if (DataGrid == null) return SetEnabled(false);
                // 取得是否為虛設路徑
                var isVirtual = string.IsNullOrEmpty((ViewModel.QToneProject.VoiceSection.Items[ViewModel.QToneProject.VoiceSection.Items.Count - 1] as NY2VoiceSection)?.Path.Value);
                // 檢查是否達指定量
                if (ViewModel.QToneProject.VoiceSection.Items.Count + (isVirtual ? 0 : 1) > ViewModel.QToneProject.VoiceSection.Max) return SetEnabled(false);
                // 相符條件
                return SetEnabled(true);
            }
            catch
            {// 例外狀況
                // Any exception, such as indexing an empty list, disables the command.
                return SetEnabled(false);
            }
        }
        
        /// <summary>
        /// 取得 Voice 節數
        /// </summary>
        int VoiceSectionCount
        {
            // This is read from the settings on each access, so each loop pass sees earlier
            // additions.
            get { return ViewModel.Setting.VoiceSectionCount(ViewModel.QToneProject); }
        }
    }
}
