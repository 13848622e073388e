/*
 * Adds one or more MIDI files to the project's MIDI section list, with paths taken either from the
 * constructor or from a multi-select file dialog. Execute first calls CanExecute, which binds the
 * DataGrid parameter and checks capacity, treating a last section with an empty path as a free
 * slot. The first readable file fills that empty last section, and each later file appends a new
 * section while capacity remains. Empty trailing sections are trimmed after each step. A run that
 * started with an empty last section and used it ends by appending a fresh pathless section.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// MIDI 檔案群集 新增命令
    /// </summary>
    class AddMidiFilesCommand : AbstractCommand
    {
        /// <summary>
        /// 檔案群集
        /// </summary>
        private readonly string[] _files;
        
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        public AddMidiFilesCommand(ViewModel viewModel)
            : base(viewModel, MenuItemType.AddMidis)
        {
        }
        
        /// <summary>
        /// 建構
        /// </summary>
        /// <param name="viewModel">VM 檢視模型</param>
        /// <param name="files">檔案群集</param>
        internal AddMidiFilesCommand(ViewModel viewModel, string[] files = null)
            : base(viewModel, MenuItemType.AddMidis)
        {
            // Null makes Execute ask for files through the dialog; a non-null array is used as
            // given.
            _files = files;
        }
        
        /// <summary>
        /// 執行命令
        /// </summary>
        /// <param name="parameter">傳遞參數</param>
        public override void Execute(object parameter)
        {
            // A failed CanExecute throws a bare Exception, which the outer catch turns into a
            // reset cursor and an error box.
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
                    var fileDialog = Settings.MidiFileDialog(ViewModel.XmlLanguageDataProvider);
                    fileDialog.Multiselect = true;
                    // Cancelling the dialog returns before the wait cursor is set, so nothing
                    // needs restoring on that path.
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
                // 取得 MIDI 節數
                var midiSection = ViewModel.QToneProject.MidiSection.Items[ViewModel.QToneProject.MidiSection.Items.Count - 1] as NY2MidiSection;
                // True when the last item has an empty path or is not an NY2MidiSection, because
                // the null-conditional yields null; isBreak keeps this starting value for the
                // check after the loop.
                var oldPath = string.IsNullOrEmpty(midiSection?.Path.Value);
                var isBreak = oldPath;
                // 讀取 MIDI 檔案
                foreach (var item in files)
                {
                    // A missing file shows error E0002 with its name, and the loop goes on to the
                    // next path.
                    if (!System.IO.File.Exists(item))
                    {
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0002, Path.GetFileName(item));
                    }
                    else
                    {
                        try
                        {
                            if (midiSection != null && oldPath)
                            {
                                midiSection.Path.Value = item;
                                // Waits 100 ms on the UI thread, then reads the last item afresh
                                // instead of reusing midiSection, so the checks below see whatever
                                // section now ends the list.
                                Thread.Sleep(100);
                                var @new = ViewModel.QToneProject.MidiSection.Items[ViewModel.QToneProject.MidiSection.Items.Count - 1] as NY2MidiSection;
                                // An idle, pathless last section is removed when at least two
                                // items exist, and the slot counts as used. For example, [A(file),
                                // B(empty)] becomes [A(file)].
                                if (@new != null && !@new.IsEncodeing && string.IsNullOrEmpty(@new.Path.Value) && ViewModel.QToneProject.MidiSection.Items.Count - 1 >= 1)
                                {
                                    ViewModel.QToneProject.RemoveMidiSection(ViewModel.QToneProject.MidiSection.Items.Count - 1);
                                    oldPath = false;
                                }
                                // With only one idle, empty item, oldPath stays true and the next
                                // file retries the same section.
                                if (@new == null || @new.IsEncodeing || !string.IsNullOrEmpty(@new.Path.Value))
                                    oldPath = false;
                            }
                            else if (ViewModel.QToneProject.MidiSection.Max >= MidiSectionCount + 1)
                            {
                                // Later files are appended with tempo F117 only while Max is at
                                // least MidiSectionCount + 1. With Max 8 and a count of 8, the
                                // file is skipped without a message.
                                ViewModel.QToneProject.AddMidiSection(item, PlayTempo.F117);
                                Thread.Sleep(100);
                                var @new = ViewModel.QToneProject.MidiSection.Items[ViewModel.QToneProject.MidiSection.Items.Count - 1] as NY2MidiSection;
                                if (@new != null && !@new.IsEncodeing && string.IsNullOrEmpty(@new.Path.Value) && !oldPath && ViewModel.QToneProject.MidiSection.Items.Count - 1 >= 1)
                                    ViewModel.QToneProject.RemoveMidiSection(ViewModel.QToneProject.MidiSection.Items.Count - 1);
                            }
                        }
                        catch (Exception ex)
                        {
                            // After a load error, the last section is dropped if the empty slot
                            // was already used and two or more items remain; the error is shown
                            // and the loop continues.
                            if (!oldPath && ViewModel.QToneProject.MidiSection.Items.Count - 1 >= 1)
                                ViewModel.QToneProject.RemoveMidiSection(ViewModel.QToneProject.MidiSection.Items.Count - 1);
                            MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                        }
                    }
                }
                // Once the starting empty slot has been filled, a pathless F117 section is
                // appended so the list again ends with one, capacity permitting.
                if (isBreak && !oldPath && ViewModel.QToneProject.MidiSection.Max >= MidiSectionCount + 1)
                    ViewModel.QToneProject.AddMidiSection(PlayTempo.F117);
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
            // A pathless last section counts as free. With Max 8 and 8 items, the command stays
            // enabled. With a filled last section, 8 + 1 > 8 disables it, and only in that case is
            // the settings check consulted.
            try
            {
                // 檢查傳遞參數是否失敗
                if (!VerifyValue(parameter)) return SetEnabled(false);
                // 取得資料項目集合
                DataGrid = parameter as DataGrid;
                // 檢查資料項目集合是否失敗
                if (DataGrid == null) return SetEnabled(false);
                // 取得是否為虛設路徑
                var isVirtual = string.IsNullOrEmpty((ViewModel.QToneProject.MidiSection.Items[ViewModel.QToneProject.MidiSection.Items.Count - 1] as NY2MidiSection)?.Path.Value);
                // 檢查是否允許執行命令
                if (!isVirtual && !ViewModel.Setting.CanExecute_Add_Midi_Command(ViewModel.QToneProject)) return SetEnabled(false);
                // 檢查是否達指定量
                if (ViewModel.QToneProject.MidiSection.Items.Count + (isVirtual ? 0 : 1) > ViewModel.QToneProject.MidiSection.Max) return SetEnabled(false);
                // 相符條件
                return SetEnabled(true);
            }
            catch
            {// 例外狀況
                // Any exception, such as indexing an empty list with Count - 1, disables the
                // command.
                return SetEnabled(false);
            }
        }

        /// <summary>
        /// 取得 MIDI 節數
        /// </summary>
        int MidiSectionCount
        {
            // This is read from the settings on every access, so each loop pass sees the count
            // after earlier additions.
            get { return ViewModel.Setting.MidiSectionCount(ViewModel.QToneProject); }
        }
    }
}
