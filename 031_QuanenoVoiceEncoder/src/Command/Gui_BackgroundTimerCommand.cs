/*
 * Window-level WPF commands for the voice section list: a periodic check of section files on disk,
 * the closing prompt, adding dropped audio files, keeping the source-file and command grids from
 * holding selections at the same time, and deleting selected sections with the Delete key. Each
 * command's CanExecute unpacks a KeyValuePair parameter into its own properties. Execute calls
 * CanExecute first and treats a false result as a failure by throwing into its own catch. Four of
 * the commands turn drops off while they work and pause the window's load timer, then restore
 * drops, cursor and timer on the way out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Quaneno.Audio.Core;
using Quaneno.Audio.Gui.Core;
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using Section = Quaneno.Audio.Gui.Core.Section;

namespace Quaneno.VoiceEncoder.Command {
    // Command
    internal class Gui_BackgroundTimerCommand : absGuiCommand {
        #region Instances - Property
        /// <summary>
        /// Captured from the first parameter that carries one and kept afterwards; windows in later
        /// parameters are ignored.
        /// </summary>
        internal DefaultForm Window { get; private set; }
        internal EventArgs EventArgs { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        public Gui_BackgroundTimerCommand(ViewModel viewModel):base(viewModel) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            // Saved so the finally block can put back whatever cursor was showing before this
            // tick, including after the wait cursor set around the reload below.
            var cursorBackUp = Mouse.OverrideCursor;
            try {
                // Drops stay off for the whole check so a file dropped mid-check cannot change the
                // section list being walked; the finally block turns them back on.
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # Check
                if(!this.CanExecute(parameter)) {
                    // A malformed parameter ends up in the silent catch; the finally block still
                    // restores drops and the cursor.
                    throw new Exception();
                }
                // # Disable
                if(!this.Window.IsActive) {
                    // When the window is not active the timer is stopped and the flag updated.
                    // Because IsActive is false, the finally block does not restart the timer, so
                    // checking stays paused until the timer is started again.
                    this.Window.LoadTimerStop();
                    this.Window.SetLoadTimerIsActive();
                    return;
                }
                // # Refresh
                this.Window.LoadTimerStop();
                // Sections whose file is gone and cannot be re-located; they are removed after the
                // loop so the collection is not changed while it is being enumerated.
                var errors = new List<IGuiVoiceSection>();
                // Set when any section's file has a new write time, which triggers a single
                // project reload after the loop rather than one per file.
                var isResetIndexCollection = false;
                // Sections with an empty path have no file to check and are skipped.
                foreach(var section in this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(section => section.Path.Value != String.Empty)) {
                    // # 偵測存在性
                    if(!File.Exists(section.Path.Value)) {
                        // # 顯示檔案遺失訊息
                        MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.W0001, section.Label, Path.GetFileName(section.Path.Value));
                        // # 重新尋找檔案
                        var invokeOpenFileDialog = Settings.VoiceFileDialog;
                        // Presets only the missing file's name in the dialog; the folder part of
                        // the old path is not carried over.
                        invokeOpenFileDialog.FileName = Path.GetFileName(section.Path.Value);
                        // A section is queued for removal only when the dialog is not confirmed
                        // and its file name does not point at an existing file; in every other
                        // case the dialog's file name becomes the section's new path.
                        if(invokeOpenFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) {
                            if(!File.Exists(invokeOpenFileDialog.InvokeDialog.FileName)) {
                                errors.Add(section.InternalGuiVoiceSection);
                                continue;
                            }
                        }
                        // The path assignment runs under a wait cursor; if it throws, the section
                        // is queued for removal like a file that was never found.
                        try {
                            Mouse.OverrideCursor = Cursors.Wait;
                            section.Path.Value = invokeOpenFileDialog.InvokeDialog.FileName;
                            // Cleared right away; the finally block later restores the saved
                            // cursor.
                            Mouse.OverrideCursor = null;
                        }
                        catch {
                            errors.Add(section.InternalGuiVoiceSection);
                        }
                        // A re-located or failed section skips the write-time check for this tick.
                        continue;
                    }
                    // # 偵測異動狀態
                    if(Math.Abs(new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - section.LastWriteTime.Ticks).TotalSeconds) < 2) {
                        continue;
                    }
                    // # 改變異動狀態
                    isResetIndexCollection = true;
                    // Each changed section gets its own W0002 message, but the reload happens once
                    // after the loop.
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.W0002, section.Label);
                }
                // Sorting then reversing lets the removals run from the end backward. If that
                // order follows Index, removing index 5 before index 2 keeps index 2 pointing at
                // the same section.
                errors.Sort();
                errors.Reverse();
                foreach(var error in errors) {
                    this.ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(error.Index);
                }
                if(isResetIndexCollection) {
                    Mouse.OverrideCursor = Cursors.Wait;
                    // The reload runs after the removals, so it works on the list without the lost
                    // sections.
                    this.ViewModel.VoiceSectionViewModel.Project.Reload();
                    Mouse.OverrideCursor = cursorBackUp;
                }
            }
            catch {
                // Failures are swallowed without a message; the finally block still runs.
                return;
            }
            finally {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
                Mouse.OverrideCursor = cursorBackUp;
                // The timer restarts only when the window is active, so an inactive window stays
                // paused.
                if(this.Window != null && this.Window.IsActive) {
                    this.Window?.LoadTimerStart();
                }
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Check
                var kvp = (KeyValuePair<DefaultForm, EventArgs>)parameter;
                // # Initialize
                if(this.Window == null) {
                    this.Window = kvp.Key;
                }
                // # Clear Old Event
                if(this.Window != null) {
                    this.ClearOldEvent();
                }
                // # Current Event
                this.EventArgs = kvp.Value;
                // # Result
                return true;
            }
            catch {
                // # Result
                return false;
            }
        }
        #endregion
        #endregion
    }
    // Command
    internal class Gui_ClosingCommand : absGuiCommand {
        #region Instances - Property
        /// <summary>
        /// Set from the first parameter whose key is a DefaultForm; a plain Window leaves it null,
        /// which makes Execute fail into its catch.
        /// </summary>
        internal DefaultForm Window { get; private set; }
        internal CancelEventArgs CancelEventArgs { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        internal Gui_ClosingCommand(ViewModel viewModel) : base(viewModel) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            try {
                // Drops are turned off during the close prompt and turned back on in both the
                // success path and the catch.
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # Check
                if(!this.CanExecute(parameter)) {
                    throw new Exception();
                }
                // # UiEdit
                this.Window.LoadTimerStop();
                // Any open edit in the UI is cancelled before the status check and before the
                // series is recorded.
                GuiFactory.CancelUiEdit(this.Window);
                // # Option - Check
                if(this.ViewModel.VoiceEncoderProject.VoiceSection.Any(section => section.Status.Value == Quaneno.VoiceEncoder.Core.Factory.OptionFactory.GetOptionText(Quaneno.VoiceEncoder.Core.StatusType.Unknown))) {
                    if(MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.W0000, MessageBoxButton.YesNo) == MessageBoxResult.No) {
                        this.CancelEventArgs.Cancel = true;
                    }
                }
                // Runs whether or not the close was cancelled.
                GuiFactory.RecordLastSeries(this.ViewModel.VoiceEncoderProject);
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally {
                // The timer is restarted even when the close goes ahead; the null-conditional call
                // avoids a second exception when no window was captured.
                this.Window?.LoadTimerStart();
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Check
                var kvp = (KeyValuePair<Window, CancelEventArgs>)parameter;
                // # Initialize
                if(this.Window == null) {
                    // The as cast yields null when the closing window is not a DefaultForm, and
                    // ClearOldEvent is then skipped.
                    this.Window = kvp.Key as DefaultForm;
                }
                // # Clear Old Event
                if(this.Window != null) {
                    this.ClearOldEvent();
                }
                // # Current Event
                this.CancelEventArgs = kvp.Value;
                // # Result
                return true;
            }
            catch {
                // # Result
                return false;
            }
        }
        #endregion
        #endregion
    }
    // DataGrid
    internal class Gui_OnDropCommand : absGuiCommand {
        #region Instances - Property
        internal DefaultForm Window { get; private set; }
        /// <summary>
        /// The dropped paths from the latest parameter, replaced on every CanExecute call.
        /// </summary>
        internal String[] Files { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        public Gui_OnDropCommand(ViewModel viewModel) : base(viewModel) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            // Saved because the loop below switches to the wait cursor; the finally block restores
            // it on every path.
            var cursorBackUp = Mouse.OverrideCursor;
            try {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # Check
                if(!this.CanExecute(parameter)) {
                    throw new Exception();
                }
                // # UiEdit
                this.Window.LoadTimerStop();
                GuiFactory.CancelUiEdit(this.Window);
                // # Option - Voice
                var addVoiceSectionFiles = this.Files.Select(file => new { file,
                    extension = Path.GetExtension(file)
                }).Where(d => null != d.extension).Where(d => Settings.VoiceFileExtensions.Any(voiceFileExtension => voiceFileExtension.Replace("*", String.Empty).ToLower() == d.extension.ToLower())).Select(d => d.file).ToList();
                // The wait cursor covers the whole add loop.
                Mouse.OverrideCursor = Cursors.Wait;
                // # 遍歷加入序列
                foreach(var addVoiceSectionFile in addVoiceSectionFiles) {
                    // # 檢查檔案可讀性
                    if(!File.Exists(addVoiceSectionFile)) {
                        // A vanished file gets an error message and the loop moves on to the next
                        // one.
                        MessageBoxFactory.MessageBoxShow(ErrorCode.E0001);
                        continue;
                    }
                    // The count before the add, so the catch can tell whether this add grew the
                    // list.
                    var countBeforeAdd = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count;
                    // The add happens only while one more section fits under Max. With Max 8 and 7
                    // sections the file is added; with 8 sections it is skipped without a message.
                    try {
                        // # 確認此次編碼滿足聲音序列可用數量條件
                        if(this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Max >= this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count + 1) {
                            // # 加入聲音序列檔案
                            switch(this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value) {
                                // The factor passed to AddVoiceSection depends on the project's
                                // chip. NY6 and VALRATRA take their own view-model factors, NX1
                                // always uses ONE_OVER_SIX, and every other chip uses the general
                                // Factor.
                                case Quaneno.Core.ChipFamily.NY6:
                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(addVoiceSectionFile, this.ViewModel.NY6Factor.Value, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                    break;
                                case Quaneno.Core.ChipFamily.VALRATRA:
                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(addVoiceSectionFile, this.ViewModel.NY7Factor.Value, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                    break;
                                case Quaneno.Core.ChipFamily.NX1:
                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(addVoiceSectionFile, Quaneno.Core.VoiceEncodingFactor.ONE_OVER_SIX, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                    break;
                                default:
                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(addVoiceSectionFile, this.ViewModel.Factor.Value, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                    break;
                            }
                            // # Back Step - 聲音序列檢查
                            var section = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items[this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count - 1];
                            if(section.Path.Value == addVoiceSectionFile) {
                                // # Back Step - NY4 Frame Size
                                if(this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value == Quaneno.Core.ChipFamily.NY5) {
                                    ((NY4Option)section.Options[Quaneno.Core.ChipFamily.NY4]).FrameSize.Value = this.ViewModel.FrameSize.Value;
                                }
                                // # Back Step - NX1_VALVE
                                if(this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value == Quaneno.Core.ChipFamily.NX1) {
                                    ((NX1Option)section.Options[Quaneno.Core.ChipFamily.NX1]).Algorithm.Value = this.ViewModel.Algorithm.Value;
                                    // The NX1 factor is copied only when the chosen algorithm is
                                    // not one of the subband algorithms.
                                    if(Quaneno.VoiceEncoder.Core.Factory.EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != this.ViewModel.Algorithm.Value)) {
                                        section.NX1Factor.Value = this.ViewModel.NX1Factor.Value;
                                    }
                                }
                                // # Back Step - NX1_CH_MODE
                                var chModeTypesCollection = new ChModeTypesCollection();
                                // Nothing is copied when the chosen mode is ChMode0 or the
                                // section's QioSignal is disabled, and the mapped value is applied
                                // only if the section's list contains it.
                                if(this.ViewModel.QioSignal.Value != Quaneno.VoiceEncoder.Core.ChModeTypes.ChMode0 && section.QioSignal.Enabled) {
                                    if(section.QioSignal.List.ContainsKey(chModeTypesCollection[chModeTypesCollection.ContainsKey(this.ViewModel.QioSignal.Value) ? this.ViewModel.QioSignal.Value : Quaneno.VoiceEncoder.Core.ChModeTypes.ChMode0])) {
                                        section.QioSignal.Value = chModeTypesCollection[chModeTypesCollection.ContainsKey(this.ViewModel.QioSignal.Value) ? this.ViewModel.QioSignal.Value : Quaneno.VoiceEncoder.Core.ChModeTypes.ChMode0];
                                    }
                                }

                            }
                        }
                    }
                    catch(Exception e) {
                        // On failure, the last section is removed as the probable partial add,
                        // only if the list grew during this add.
                        if(this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count > countBeforeAdd) {
                            this.ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(this.ViewModel.VoiceEncoderProject.VoiceSection.Count - 1);
                        }
                        // The error text is shown and the loop continues with the next dropped
                        // file.
                        MessageBoxFactory.ErrorMessageBoxShow(e.Message);
                    }
                }
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally {
                Mouse.OverrideCursor = cursorBackUp;
                // The timer restarts on every path, including when CanExecute rejected the
                // parameter.
                this.Window?.LoadTimerStart();
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Check
                var kvp = (KeyValuePair<DefaultForm, String[]>)parameter;
                // # Initialize
                if(this.Window == null) {
                    this.Window = kvp.Key;
                }
                // # Clear Old Event
                if(this.Window != null) {
                    this.ClearOldEvent();
                }
                // # Current Event
                this.Files = kvp.Value;
                // # Result
                return true;
            }
            catch {
                // # Result
                return false;
            }
        }
        #endregion
        #endregion
    }

    // Source File
    internal class Gui_SourceFile_SelectionChangedCommand : absGuiCommand {
        #region Instances - Property
        /// <summary>
        /// Looked up again from the sender's window on every CanExecute call.
        /// </summary>
        internal SourceFileDataGrid SourceFileDataGrid { get; private set; }
        internal CommandDataGrid CommandDataGrid { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        public Gui_SourceFile_SelectionChangedCommand(ViewModel viewModel) : base(viewModel) {
            // @ Command
        }
        #endregion
        #region Execute
        /// <summary>
        /// Keeps the two grids from both holding a selection: when the source-file grid has any
        /// selected items, the command grid's selection and current cell are cleared.
        /// </summary>
        public override void Execute(Object parameter) {
            try {
                // The wait cursor is cleared to null on both paths rather than restored to a saved
                // value.
                Mouse.OverrideCursor = Cursors.Wait;
                // # Check
                if(!this.CanExecute(parameter)) {
                    // A rejected parameter lands in the catch, which only clears the cursor.
                    throw new Exception();
                }
                // # Initialize
                if(this.SourceFileDataGrid.SelectedItems.Count != 0) {
                    // # Command - Unselect
                    this.CommandDataGrid.UnselectAllCells();
                    // # Command - Current
                    this.CommandDataGrid.CurrentCell = new DataGridCellInfo();
                }
                Mouse.OverrideCursor = null;
            }
            catch {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Check
                var kvp = (KeyValuePair<DataGrid, SelectionChangedEventArgs>)parameter;
                // A null sender cannot be placed in a window, so it is rejected before
                // Window.GetWindow is called.
                if(kvp.Key == null) {
                    return false;
                }
                // # Parent
                var parent = Window.GetWindow(kvp.Key);
                // # Clear Old Event
                if(parent != null && !parent.IsActive) {
                    // Old events are cleared only when the sender's window is not active.
                    this.ClearOldEvent();
                }
                // # Check
                if(parent == null) {
                    return false;
                }
                // # Set DataGrid
                this.SourceFileDataGrid = parent.GetFirstChildOfTypes<SourceFileDataGrid>();
                this.CommandDataGrid = parent.GetFirstChildOfTypes<CommandDataGrid>();
                if(this.SourceFileDataGrid == null || this.CommandDataGrid == null) {
                    return false;
                }
                // # Result
                return this.SourceFileDataGrid.SelectedItems != null;
            }
            catch {
                return false;
            }
        }
        #endregion
        #endregion
    }
    // Command
    internal class Gui_Command_SelectionChangedCommand : absGuiCommand {
        #region Instances - Property
        internal SourceFileDataGrid SourceFileDataGrid { get; private set; }
        internal CommandDataGrid CommandDataGrid { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        public Gui_Command_SelectionChangedCommand(ViewModel viewModel):base(viewModel) {
            // @ Command
        }
        #endregion
        #region Execute
        /// <summary>
        /// Mirror of the source-file command: when the command grid has a selected item, the
        /// source-file grid's selection and current cell are cleared.
        /// </summary>
        public override void Execute(Object parameter) {
            try {
                Mouse.OverrideCursor = Cursors.Wait;
                // # Check
                if(!this.CanExecute(parameter)) {
                    throw new Exception();
                }
                // # Initialize
                if(this.CommandDataGrid.SelectedItem != null) {
                    // # SourceFile - Unselect
                    this.SourceFileDataGrid.UnselectAllCells();
                    // # SourceFile - Current
                    this.SourceFileDataGrid.CurrentCell = new DataGridCellInfo();
                }
                Mouse.OverrideCursor = null;
            }
            catch {
                Mouse.OverrideCursor = null;
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Check
                var kvp = (KeyValuePair<DataGrid, SelectionChangedEventArgs>)parameter;
                if(kvp.Key == null) {
                    return false;
                }
                // # Parent
                var parent = Window.GetWindow(kvp.Key);
                // # Clear Old Event
                if(parent != null && !parent.IsActive) {
                    this.ClearOldEvent();
                }                
                // # Check
                if(parent == null) {
                    return false;
                }
                // # Set DataGrid
                this.SourceFileDataGrid = parent.GetFirstChildOfTypes<SourceFileDataGrid>();
                this.CommandDataGrid = parent.GetFirstChildOfTypes<CommandDataGrid>();
                if(this.SourceFileDataGrid == null || this.CommandDataGrid == null) {
                    return false;
                }
                // # Result
                return this.SourceFileDataGrid.SelectedItems != null;
            }
            catch {
                return false;
            }
        }
        #endregion
        #endregion
    }

    // SourceFile
    internal class Gui_OnPreviewKeyDownCommand : absGuiCommand {
        #region Instances - Property
        internal DefaultForm Window { get; private set; }
        internal KeyEventArgs KeyEventArgs { get; private set; }
        /// <summary>
        /// Selected sections gathered anew by each CanExecute call; Execute deletes exactly these.
        /// </summary>
        internal List<Section> Sections { get; private set; }
        #endregion
        #region Instances - Method
        #region Constructor
        public Gui_OnPreviewKeyDownCommand(ViewModel viewModel) : base(viewModel) {
            // @ Command
        }
        #endregion
        #region Execute
        public override void Execute(Object parameter) {
            var cursorBackUp = Mouse.OverrideCursor;
            try {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // # Check
                if(!this.CanExecute(parameter)) {
                    throw new Exception();
                }
                // # Initialize
                if(this.KeyEventArgs.Key != Key.Delete) {
                    // Any key other than Delete is ignored; the finally block still restarts the
                    // timer and restores the cursor.
                    this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
                    return;
                }
                // # UiEdit
                this.Window.LoadTimerStop();
                GuiFactory.CancelUiEdit(this.Window);
                // # 聲音序列刪除(由大至小)
                this.Sections.Sort();
                this.Sections.Reverse();
                foreach(var section in this.Sections) {
                    this.ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(section.Index);
                }
                // # Back Step
                Mouse.OverrideCursor = Cursors.Wait;
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally {
                Mouse.OverrideCursor = cursorBackUp;
                this.Window?.LoadTimerStart();
            }
        }
        #endregion
        #region CanExecute
        public override Boolean CanExecute(Object parameter) {
            try {
                // # Check
                var kvp = (KeyValuePair<DefaultForm, KeyEventArgs>)parameter;
                // # Initialize
                if(this.Window == null) {
                    this.Window = kvp.Key;
                }
                // # Clear Old Event
                if(this.Window != null) {
                    this.ClearOldEvent();
                }
                // # Current Event
                this.KeyEventArgs = kvp.Value;
                // # 聲音序列操作
                this.Sections = new List<Section>();
                // Only selected items that are Section instances are collected. With none selected
                // CanExecute returns false and Execute throws into its catch, so Delete does
                // nothing.
                foreach(var section in this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Where(item => item.IsSelected.Value).OfType<Section>()) {
                    this.Sections.Add(section);
                }
                // # Result
                return this.Sections.Count > 0;
            }
            catch {
                // # Result
                return false;
            }
        }
        #endregion
        #endregion
    }

}
