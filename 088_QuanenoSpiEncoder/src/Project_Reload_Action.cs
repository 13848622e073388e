/*
 * Rechecks the files a loaded project refers to and records the changes as one undoable step.
 * Execute runs six checks, for voice, tone, action, LED strip, Cyberon voice recognition and
 * user-defined sections. Each check returns whether it started an undo backup and whether a file
 * on disk had a different write time. Along the way, the user is asked to locate each missing file
 * through a file dialog. If any file changed, the project is reloaded, and fresh snapshots are
 * compared with the backups to decide which per-section actions to keep. Undo and Redo replay the
 * kept actions, which Execute must fill first.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quaneno.SpiEncoder.Command;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;

namespace Quaneno.SpiEncoder
{
    /// <summary>
    /// プロジェクト再読み込み時の処理
    /// </summary>
    internal class Project_Reload_Action : IUndoable
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="window">ウインドウ</param>
        /// <param name="viewModel">ViewModel</param>
        internal Project_Reload_Action(ViewModel viewModel, Window window)
        {
            // Both are kept for the object's lifetime: the view model supplies the project being
            // checked, and the window owns every message box shown during the checks.
            this.ViewModel = viewModel;
            this.Window = window;
        }

        #endregion
        #region Private Method

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        internal bool Execute()
        {
            //音声セクションのチェック
            var temp_1 = this.VerifyVoiceSectionLoad(this.ViewModel.Project.VoiceSection);
            // Item3 is the voice add command that already holds a backup of the sections. The tone
            // check that follows is skipped for a virtual path and yields (false, false); the
            // later check then sets MidiSection to null.
            var command = temp_1.Item3;

            //トーンファイルのチェック
            var temp_2 = ((AbstractFile)(this.ViewModel.Project.ToneFile)).IsVirtualPath ? Tuple.Create(false, false) : this.VerifyToneLoad(this.ViewModel.Project.ToneFile);

            //アクションセクションのチェック
            var temp_3 = this.VerifyActionSectionLoad(this.ViewModel.Project.ActionSection);

            //LEDストリップセクションのチェック
            var temp_4 = this.VerifyLEDStripSectionLoad(this.ViewModel.Project.LEDStripSection);
            // For LED strip, Cyberon and user-defined sections, Item3 is a snapshot of the section
            // list taken during the check. It is non-null exactly when Item1 is true, which the
            // comparisons further down depend on.
            var tempLEDStripSections = temp_4.Item3;

            //Cyberon音声認識セクションのチェック
            var temp_5 = this.VerifyCyberonVoiceRecognitionSectionLoad(this.ViewModel.Project.CyberonVoiceRecognitionSection);
            var tempCyberonVoiceRecognitionSections = temp_5.Item3;

            //ユーザー定義セクションのチェック
            var temp_6 = this.VerifyUserDefinedSectionLoad(this.ViewModel.Project.UserDefinedSection);
            var tempUserDefinedSections = temp_6.Item3;

            //再読み込み
            if (temp_1.Item2 || temp_2.Item2 || temp_3.Item2 || temp_4.Item2 || temp_5.Item2 || temp_6.Item2)
            {
                // Reload runs only when some check saw a changed write time (Item2). A file that
                // was only relocated through a dialog does not set Item2, so it alone does not
                // trigger a reload.
                Mouse.OverrideCursor = Cursors.Wait;
                // If the action section's change action is an ActionChangeAction, it is given this
                // window before Reload runs.
                var helper = this.ViewModel.Project.ActionSection.ChangeActionSectionAction as ActionChangeAction;
                if (helper is not null)
                {
                    helper.Window = this.Window;
                }
                // Reload must come before the snapshots below, so that those snapshots hold the
                // state after reloading.
                this.ViewModel.Project.Reload();
                Mouse.OverrideCursor = null;
            }
            // These snapshots are the "after" state. The lists from the checks are the "before"
            // state for the per-section actions built below.
            var currentLEDStripSections = this.ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();    //LEDSTRIPセクションのUndo用の退避
            var currentCyberonVoiceRecognitionSections = this.ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();    //CYBERON音声認識セクションのUndo用の退避
            var currentUserDefinedSections = this.ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();   //ユーザー定義セクションのUndo用の退避

            // PushAction is called only when the voice check took a backup, so VoiceSection stays
            // null when nothing in the voice sections was touched.
            this.VoiceSection = temp_1.Item1 ? command?.PushAction(false) : null;
            // The redo state is captured after Reload, so Redo restores the reloaded sections.
            // These calls must precede CompareSections, which runs on the same objects.
            this.MidiSection?.BackupRedoSections();
            this.ActionSection?.BackupRedoSections();

            // The MIDI action is dropped when the tone check took no backup, or when
            // CompareSections returns true for it. The action section below follows the same rule.
            if (!temp_2.Item1 || (this.MidiSection?.CompareSections() ?? false))
            {
                this.MidiSection = null;
            }

            if (!temp_3.Item1 || (this.ActionSection?.CompareSections() ?? false))
            {
                this.ActionSection = null;
            }
            // A section action is built only when a backup exists and
            // ProjectFactory.CompareSections returns false for the before and after lists. If the
            // comparison returns true, the property keeps its previous value.
            if (temp_4.Item1 && !ProjectFactory.CompareSections(tempLEDStripSections, currentLEDStripSections))
            {
                this.LEDStripSectionAction = new Normal_LEDStripSection_Action(this.ViewModel, tempLEDStripSections, currentLEDStripSections);
            }
            if (temp_5.Item1 && !ProjectFactory.CompareSections(tempCyberonVoiceRecognitionSections, currentCyberonVoiceRecognitionSections))
            {
                this.CyberonVoiceRecognitionSectionAction = new Normal_CyberonVoiceRecognitionSection_Action(this.ViewModel, tempCyberonVoiceRecognitionSections, currentCyberonVoiceRecognitionSections);
            }
            if (temp_6.Item1 && !ProjectFactory.CompareSections(tempUserDefinedSections, currentUserDefinedSections))
            {
                this.UserDefinedSectionAction = new Normal_UserDefinedSection_Action(this.ViewModel, tempUserDefinedSections, currentUserDefinedSections);
            }

            // True when at least one of the six parts is non-null, meaning there is something to
            // undo.
            return new IUndoable?[]
            {
                this.VoiceSection,
                this.MidiSection,
                this.ActionSection,
                this.LEDStripSectionAction,
                this.CyberonVoiceRecognitionSectionAction,
                this.UserDefinedSectionAction
            }.Any(action => action != null);
        }

        /// <summary>
        /// 元に戻す
        /// </summary>
        public void Undo()
        {
            // Parts that were not recorded are null and are skipped. Redo calls the same parts in
            // the same order.
            this.VoiceSection?.Undo();
            this.MidiSection?.Undo();
            this.ActionSection?.Undo();
            this.LEDStripSectionAction?.Undo();
            this.CyberonVoiceRecognitionSectionAction?.Undo();
            this.UserDefinedSectionAction?.Undo();
        }

        /// <summary>
        /// やり直し
        /// </summary>
        public void Redo()
        {
            this.VoiceSection?.Redo();
            this.MidiSection?.Redo();
            this.ActionSection?.Redo();
            this.LEDStripSectionAction?.Redo();
            this.CyberonVoiceRecognitionSectionAction?.Redo();
            this.UserDefinedSectionAction?.Redo();
        }

        /// <summary>
        /// 音声セクションロードの確認
        /// </summary>
        /// <param name="sections">音声セクション</param>
        /// <returns>チェック結果</returns>
        private Tuple<bool, bool, IVoiceSection_AddCommand?> VerifyVoiceSectionLoad(Option_Voice_Section sections)
        {
            // A disabled section is never inspected, and no backup or dialog happens for it.
            if (!sections.Enabled)
            {
                return Tuple.Create(false, false, (IVoiceSection_AddCommand?)null);
            }

            // The command is fetched and backed up lazily, at the first section that needs it. The
            // backup therefore holds the state before any path in this loop is changed.
            IVoiceSection_AddCommand? command = null;
            var fileChange = false;
            var labels = new List<string>();

            // Sections with an empty path or a virtual path are skipped. Only real files on disk
            // are checked.
            foreach (var section in sections.Items.Where(section => section.Path != string.Empty && !section.IsVirtualPath))
            {
                // A missing file first gets an error naming the section label and the file name.
                // Then a single-select dialog opens, preset to the old file name.
                if (!File.Exists(section.Path))
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E002D, section.Label, Path.GetFileName(section.Path));
                    var invoker = Settings.VoiceFileDialog;
                    invoker.Multiselect = false;
                    invoker.FileName = Path.GetFileName(section.Path);

                    if (command == null)
                    {
                        command = this.ViewModel.GetVoiceSection_AddCommand;
                        command?.BackupSections();
                    }

                    // The section is treated as lost only when the dialog was not confirmed and
                    // its current file name does not name an existing file. In every other case,
                    // the dialog's file name is taken as the new path.
                    if (invoker.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK && !File.Exists(invoker.InvokeDialog.FileName))
                    {
                        // Clearing the path lets the sweep below remove the section from every
                        // sentence. Sentence entries that reference a section with index -1 are
                        // also set to null.
                        section.Path = string.Empty;
                        //再生対象から削除
                        foreach (var item in this.ViewModel.Project.Sentences.Items)
                        {
                            var voice = item.Section.Value as Voice_Section;
                            // Sentences drop a voice section whose index is -1. They also drop one
                            // with an empty path and a mute value of 0; this part applies only
                            // when the section is a Voice_Section.
                            if (item.Section.Value != null && (item.Section.Value.Index == -1 || (voice != null && voice.Path == string.Empty && voice.Mute.Value == 0)))
                            {
                                item.Section.Value = null;
                            }
                        }
                        // No new path is set for a lost section. fileChange is not set for it
                        // either, so a lost file alone does not request a reload.
                        continue;
                    }

                    Mouse.OverrideCursor = Cursors.Wait;
                    // The relocated path is stored without setting fileChange. Whether anything
                    // differs is decided later from the undo command.
                    section.Path = invoker.InvokeDialog.FileName;
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    // The tick difference between the file's current write time and the stored
                    // one, converted to seconds. The sign depends on which time is later.
                    var diff = new TimeSpan(File.GetLastWriteTime(section.Path).Ticks - section.LastWriteTime.Ticks).TotalSeconds;
                    // Differences under 2 seconds in either direction are ignored. For example,
                    // −1.5 s counts as unchanged, while 3 s or −3 s counts as changed and adds the
                    // label to the warning.
                    if (Math.Abs(diff) >= 2.0)
                    {
                        if (command == null)
                        {
                            command = this.ViewModel.GetVoiceSection_AddCommand;
                            command?.BackupSections();
                        }
                        fileChange = true;
                        labels.Add(section.Label);
                    }
                }
            }

            // The labels are joined into one sentence for a single warning. No join text goes
            // before the first label, the SND0036 text goes before the last label, and the SND0035
            // text goes before every other label. With A, B and C, the message is A + SND0035 + B
            // + SND0036 + C.
            if (labels.Count != 0)
            {
                string message = string.Empty;
                foreach (var label in labels)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        // IndexOf returns the first match. So when a label repeats an earlier one,
                        // its join text is chosen by the position of that earlier copy.
                        message += labels.IndexOf(label) == (labels.Count - 1) ? MessageFactory.GetMaessage(ErrorCode.SND0036) : MessageFactory.GetMaessage(ErrorCode.SND0035);
                    }
                    message += label;
                }

                // The message can still be empty here if every collected label is an empty string.
                // In that case no warning is shown.
                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxFactory.WarningMessageBoxShow(this.Window, MessageFactory.StringHeadToUpper(MessageFactory.GetMaessage(ErrorCode.W0000, message)));
                }
            }
            // Item1 is true only if a command was obtained and backed up. Execute then turns that
            // command into the voice undo entry.
            return Tuple.Create(command != null, fileChange, command);
        }

        /// <summary>
        /// トーンファイルロードの確認
        /// </summary>
        /// <param name="toneFile">トーンファイル</param>
        /// <returns>チェック結果</returns>
        private Tuple<bool, bool> VerifyToneLoad(AbstractFile toneFile)
        {
            // Disabled tone settings return (false, false) and leave MidiSection unchanged.
            if (!toneFile.Enabled)
            {
                return Tuple.Create(false, false);
            }

            var fileChange = false;
            // The MIDI action is reset for each check. A non-null result can therefore only come
            // from this run.
            this.MidiSection = null;
            // Both an empty value and the list's Browse entry are treated as having no file, so
            // nothing is checked for them.
            if (toneFile.Value != string.Empty && toneFile.Value != toneFile.Browse)
            {
                if (!File.Exists(toneFile.Value))
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E0002, Path.GetFileName(toneFile.Value));
                    var invoker = Settings.QMidiDatabaseFileDialog;
                    invoker.FileName = Path.GetFileName(toneFile.Value);

                    // The undo backup is taken before the dialog changes the list or the value.
                    // Item1 is therefore true whether or not the user picks a file.
                    this.MidiSection = new Normal_MidiSection_Action(this.ViewModel);
                    this.MidiSection.BackupUndoSections();

                    if (invoker.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK && !File.Exists(invoker.InvokeDialog.FileName))
                    {
                        // With no file chosen, an empty entry is added to the list if it is
                        // missing, so the cleared value still matches an entry.
                        if (!toneFile.List.ContainsKey(string.Empty))
                        {
                            toneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                        }
                        toneFile.Value = string.Empty;
                        toneFile.Sort();
                    }
                    else
                    {
                        // The chosen file is added to the list only after IsSupportToneFile
                        // returns without throwing. The empty placeholder entry is then removed.
                        Mouse.OverrideCursor = Cursors.Wait;
                        try
                        {
                            // Only the exception matters here: an unsupported file throws and is
                            // handled below, so no list entry or value is changed for it. The chip
                            // series is not checked.
                            EncodeFactory.IsSupportToneFile(invoker.InvokeDialog.FileName, this.ViewModel.Project.Info.Chip.Value, false);
                            if (toneFile.List.ContainsKey(string.Empty))
                            {
                                toneFile.List.Remove(string.Empty);
                            }
                            if (!toneFile.List.ContainsKey(invoker.InvokeDialog.FileName))
                            {
                                toneFile.List.Add(invoker.InvokeDialog.FileName, new BaseOption<ToneFileInfo>(new ToneFileInfo(invoker.InvokeDialog.FileName), true));
                            }
                            toneFile.Value = invoker.InvokeDialog.FileName;
                            toneFile.Sort();
                        }
                        catch (Exception ex)
                        {
                            // On failure, the chosen file's entry is removed if present, and the
                            // value goes back to the empty entry. Then the exception message is
                            // shown.
                            if (toneFile.List.ContainsKey(invoker.InvokeDialog.FileName))
                            {
                                toneFile.List.Remove(invoker.InvokeDialog.FileName);
                            }
                            if (!toneFile.List.ContainsKey(string.Empty))
                            {
                                toneFile.List.Add(string.Empty, new BaseOption<ToneFileInfo>(new ToneFileInfo(string.Empty), true));
                            }
                            toneFile.Value = string.Empty;
                            toneFile.Sort();
                            MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                        }
                        // The wait cursor is cleared after both the success path and the
                        // caught-exception path.
                        Mouse.OverrideCursor = null;
                    }
                }
                else
                {
                    // A change is detected the same way as for voice files: a write-time
                    // difference of 2 seconds or more, in either direction.
                    var diff = new TimeSpan(File.GetLastWriteTime(toneFile.Value).Ticks - toneFile.LastWriteTime.Ticks).TotalSeconds;
                    if (Math.Abs(diff) >= 2.0)
                    {
                        this.MidiSection = new Normal_MidiSection_Action(this.ViewModel);
                        this.MidiSection.BackupUndoSections();
                        fileChange = true;
                        // A change in the tone file shows a single W0009 message. No labels are
                        // collected for it.
                        MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.W0009);
                    }
                }
            }
            // Item1 is true when a MIDI backup was taken, either because the file was missing or
            // because it changed.
            return Tuple.Create(this.MidiSection != null, fileChange);
        }

        /// <summary>
        /// アクションセクションロードの確認
        /// </summary>
        /// <param name="sections">アクションセクション</param>
        /// <returns>チェック結果</returns>
        private Tuple<bool, bool> VerifyActionSectionLoad(Option_Action_Section sections)
        {
            // Disabled action sections return (false, false) and leave ActionSection unchanged.
            if (!sections.Enabled)
            {
                return Tuple.Create(false, false);
            }

            var fileChange = false;
            // As with the MIDI action, this is reset so the result reflects only this check.
            this.ActionSection = null;
            var labels = new List<string>();
            // Keeps track of the ActionSource values already visited. Several sections sharing one
            // source are therefore checked, and prompt the user, only once.
            var tempActionSources = new List<ActionSource>();

            foreach (var section in sections.Items.Where(section => section.Path != string.Empty))
            {
                // A source is recorded even when it is virtual. A later section with that same
                // source is then skipped as well.
                if (!tempActionSources.Contains(section.ActionSource))
                {
                    // Here the virtual-path test is made on the action source, not on the section
                    // itself.
                    if (!section.ActionSource.IsVirtualPath)
                    {
                        if (!File.Exists(section.Path))
                        {
                            MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E002D, section.Label, Path.GetFileName(section.Path));
                            var invoker = Settings.ActionFileDialog;
                            invoker.Multiselect = false;
                            invoker.FileName = Path.GetFileName(section.Path);

                            // The action backup is created at the first section needing it, before
                            // any path in this loop changes.
                            if (this.ActionSection == null)
                            {
                                this.ActionSection = new Normal_ActionSection_Action(this.ViewModel);
                                this.ActionSection.BackupUndoSections();
                            }

                            // The same dialog rule as for voice files applies. The path is cleared
                            // only when the dialog was not confirmed and its file name does not
                            // exist.
                            if (invoker.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK && !File.Exists(invoker.InvokeDialog.FileName))
                            {
                                section.Path = string.Empty;
                                // Besides clearing the path, the channel index is set to −1.
                                // Sentences then drop sections with index −1 or an empty action
                                // path.
                                section.ActionChannelIndex = -1;
                                //実行対象から削除
                                foreach (var item in this.ViewModel.Project.Sentences.Items)
                                {
                                    var action = item.Section.Value as Action_Section;
                                    // The sweep covers every sentence each time a file is lost,
                                    // not only sentences that referenced this section.
                                    if (item.Section.Value != null && (item.Section.Value.Index == -1 || (action != null && string.IsNullOrEmpty(action.Path))))
                                    {
                                        item.Section.Value = null;
                                    }
                                }
                            }
                            else
                            {
                                Mouse.OverrideCursor = Cursors.Wait;
                                section.Path = invoker.InvokeDialog.FileName;
                                Mouse.OverrideCursor = null;
                            }
                        }
                        else
                        {
                            var diff = new TimeSpan(File.GetLastWriteTime(section.Path).Ticks - section.LastWriteTime.Ticks).TotalSeconds;
                            if (Math.Abs(diff) >= 2.0)
                            {
                                if (this.ActionSection == null)
                                {
                                    this.ActionSection = new Normal_ActionSection_Action(this.ViewModel);
                                    this.ActionSection.BackupUndoSections();
                                }
                                fileChange = true;
                                labels.Add(section.Label);
                            }
                        }
                    }
                    tempActionSources.Add(section.ActionSource);
                }
            }

            // The changed-file labels are joined and shown exactly as in the voice check.
            if (labels.Count != 0)
            {
                string message = string.Empty;
                foreach (var label in labels)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += labels.IndexOf(label) == (labels.Count - 1) ? MessageFactory.GetMaessage(ErrorCode.SND0036) : MessageFactory.GetMaessage(ErrorCode.SND0035);
                    }
                    message += label;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxFactory.WarningMessageBoxShow(this.Window, MessageFactory.StringHeadToUpper(MessageFactory.GetMaessage(ErrorCode.W0000, message)));
                }
            }

            // Item1 is true when an action backup exists. Execute may still drop it after
            // comparing sections.
            return Tuple.Create(this.ActionSection != null, fileChange);
        }

        /// <summary>
        /// LEDストリップセクションロードの確認
        /// </summary>
        /// <param name="sections">LEDストリップセクション</param>
        /// <returns>チェック結果</returns>
        private Tuple<bool, bool, List<UndoLEDStripSection>?> VerifyLEDStripSectionLoad(Option_LEDStrip_Section sections)
        {
            // Disabled LED strip sections return no snapshot, so Execute builds no LED strip
            // action.
            if (!sections.Enabled)
            {
                return Tuple.Create(false, false, (List<UndoLEDStripSection>?)null);
            }

            var fileChange = false;
            var labels = new List<string>();
            List<UndoLEDStripSection>? undoSections = null;

            // Only sections with a non-empty path that is not virtual are checked. Path is a
            // wrapper here, so its Value is read.
            foreach (var section in sections.Items.Where(section => section.Path.Value != string.Empty && !section.IsVirtualPath))
            {
                if (!File.Exists(section.Path.Value))
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E002D, section.Label, Path.GetFileName(section.Path.Value));
                    var invoker = Settings.LEDStripFileDialog;
                    invoker.Multiselect = false;
                    invoker.FileName = Path.GetFileName(section.Path.Value);

                    // A missing file retakes the snapshot of the whole list before the dialog
                    // runs. The returned list is the state just before the last missing or changed
                    // item was handled.
                    undoSections = this.ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();

                    // If no usable file is chosen, the path is cleared and the loop moves on.
                    // Unlike voice and action sections, sentences are not touched here.
                    if (invoker.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK && !File.Exists(invoker.InvokeDialog.FileName))
                    {
                        section.Path.Value = string.Empty;
                        continue;
                    }

                    Mouse.OverrideCursor = Cursors.Wait;
                    section.Path.Value = invoker.InvokeDialog.FileName;
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    // A write-time difference of 2 seconds or more counts as a change. It retakes
                    // the snapshot, sets fileChange and adds the label.
                    var diff = new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - section.LastWriteTime.Ticks).TotalSeconds;
                    if (Math.Abs(diff) >= 2.0)
                    {
                        undoSections = this.ViewModel.Project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
                        fileChange = true;
                        labels.Add(section.Label);
                    }
                }
            }

            // The labels are joined into one warning, as in the voice check.
            if (labels.Count != 0)
            {
                string message = string.Empty;
                foreach (var label in labels)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += labels.IndexOf(label) == (labels.Count - 1) ? MessageFactory.GetMaessage(ErrorCode.SND0036) : MessageFactory.GetMaessage(ErrorCode.SND0035);
                    }
                    message += label;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxFactory.WarningMessageBoxShow(this.Window, MessageFactory.StringHeadToUpper(MessageFactory.GetMaessage(ErrorCode.W0000, message)));
                }
            }
            // The snapshot doubles as the flag: Item1 is true exactly when Item3 is non-null.
            return Tuple.Create(undoSections != null, fileChange, undoSections);
        }

        /// <summary>
        /// Cyberon音声認識セクションロードの確認
        /// </summary>
        /// <param name="sections">Cyberon音声認識セクション</param>
        /// <returns>チェック結果</returns>
        private Tuple<bool, bool, List<UndoCyberonVoiceRecognitionSection>?> VerifyCyberonVoiceRecognitionSectionLoad(Option_CyberonVoiceRecognition_Section sections)
        {
            // Disabled Cyberon sections return no snapshot, so Execute builds no Cyberon action.
            if (!sections.Enabled)
            {
                return Tuple.Create(false, false, (List<UndoCyberonVoiceRecognitionSection>?)null);
            }

            var fileChange = false;
            var labels = new List<string>();
            List<UndoCyberonVoiceRecognitionSection>? undoSections = null;

            // This check follows the LED strip check step for step, using the Cyberon dialog and
            // snapshot type.
            foreach (var section in sections.Items.Where(section => section.Path.Value != string.Empty && !section.IsVirtualPath))
            {
                if (!File.Exists(section.Path.Value))
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E002D, section.Label, Path.GetFileName(section.Path.Value));
                    var invoker = Settings.CyberonVoiceRecognitionFileDialog;
                    invoker.Multiselect = false;
                    invoker.FileName = Path.GetFileName(section.Path.Value);

                    // The snapshot is retaken at each missing or changed file, so the last one
                    // taken is returned as the "before" list.
                    undoSections = this.ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();

                    if (invoker.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK && !File.Exists(invoker.InvokeDialog.FileName))
                    {
                        section.Path.Value = string.Empty;
                        continue;
                    }

                    Mouse.OverrideCursor = Cursors.Wait;
                    section.Path.Value = invoker.InvokeDialog.FileName;
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    var diff = new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - section.LastWriteTime.Ticks).TotalSeconds;
                    if (Math.Abs(diff) >= 2.0)
                    {
                        undoSections = this.ViewModel.Project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
                        fileChange = true;
                        labels.Add(section.Label);
                    }
                }
            }

            if (labels.Count != 0)
            {
                string message = string.Empty;
                foreach (var label in labels)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += labels.IndexOf(label) == (labels.Count - 1) ? MessageFactory.GetMaessage(ErrorCode.SND0036) : MessageFactory.GetMaessage(ErrorCode.SND0035);
                    }
                    message += label;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxFactory.WarningMessageBoxShow(this.Window, MessageFactory.StringHeadToUpper(MessageFactory.GetMaessage(ErrorCode.W0000, message)));
                }
            }
            // Item1 mirrors whether a snapshot exists, and Item2 reports a changed write time.
            return Tuple.Create(undoSections != null, fileChange, undoSections);
        }

        /// <summary>
        /// ユーザー定義セクションロードの確認
        /// </summary>
        /// <param name="sections">ユーザー定義セクション</param>
        /// <returns>チェック結果</returns>
        private Tuple<bool, bool, List<UndoUserDefinedSection>?> VerifyUserDefinedSectionLoad(Option_UserDefined_Section sections)
        {
            // Disabled user-defined sections return no snapshot, so Execute builds no user-defined
            // action.
            if (!sections.Enabled)
            {
                return Tuple.Create(false, false, (List<UndoUserDefinedSection>?)null);
            }

            var fileChange = false;
            var labels = new List<string>();
            List<UndoUserDefinedSection>? undoSections = null;

            // This check also follows the LED strip check, using the user-defined dialog and
            // snapshot type.
            foreach (var section in sections.Items.Where(section => section.Path.Value != string.Empty && !section.IsVirtualPath))
            {
                if (!File.Exists(section.Path.Value))
                {
                    MessageBoxFactory.MessageBoxShow(this.Window, ErrorCode.E002D, section.Label, Path.GetFileName(section.Path.Value));
                    var invoker = Settings.UserDefinedFileDialog;
                    invoker.Multiselect = false;
                    invoker.FileName = Path.GetFileName(section.Path.Value);

                    // The whole list is snapshotted before the dialog can change this section's
                    // path.
                    undoSections = this.ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

                    if (invoker.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK && !File.Exists(invoker.InvokeDialog.FileName))
                    {
                        section.Path.Value = string.Empty;
                        continue;
                    }

                    Mouse.OverrideCursor = Cursors.Wait;
                    section.Path.Value = invoker.InvokeDialog.FileName;
                    Mouse.OverrideCursor = null;
                }
                else
                {
                    var diff = new TimeSpan(File.GetLastWriteTime(section.Path.Value).Ticks - section.LastWriteTime.Ticks).TotalSeconds;
                    if (Math.Abs(diff) >= 2.0)
                    {
                        undoSections = this.ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
                        fileChange = true;
                        labels.Add(section.Label);
                    }
                }
            }

            if (labels.Count != 0)
            {
                string message = string.Empty;
                foreach (var label in labels)
                {
                    if (!string.IsNullOrEmpty(message))
                    {
                        message += labels.IndexOf(label) == (labels.Count - 1) ? MessageFactory.GetMaessage(ErrorCode.SND0036) : MessageFactory.GetMaessage(ErrorCode.SND0035);
                    }
                    message += label;
                }

                if (!string.IsNullOrEmpty(message))
                {
                    MessageBoxFactory.WarningMessageBoxShow(this.Window, MessageFactory.StringHeadToUpper(MessageFactory.GetMaessage(ErrorCode.W0000, message)));
                }
            }
            // Execute builds the user-defined action from this snapshot and a snapshot taken after
            // any reload.
            return Tuple.Create(undoSections != null, fileChange, undoSections);
        }

        #endregion
        #region Protected Properties

        /// <summary>
        /// ウインドウ
        /// </summary>
        protected Window Window { get; }

        /// <summary>
        /// 音声セクション
        /// </summary>
        protected IUndoable? VoiceSection { get; private set; }

        /// <summary>
        /// MIDIセクション
        /// </summary>
        protected INormal_Section_Action? MidiSection { get; private set; }

        /// <summary>
        /// アクションセクション
        /// </summary>
        protected INormal_Section_Action? ActionSection { get; private set; }

        /// <summary>
        /// LEDストリップセクション
        /// </summary>
        protected IUndoable? LEDStripSectionAction { get; private set; }

        /// <summary>
        /// Cyberon音声認識セクション
        /// </summary>
        protected IUndoable? CyberonVoiceRecognitionSectionAction { get; private set; }

        /// <summary>
        /// ユーザー定義セクション
        /// </summary>
        protected IUndoable? UserDefinedSectionAction { get; private set; }

        /// <summary>
        /// ViewModel
        /// </summary>
        protected ViewModel ViewModel { get; }

        #endregion
    }
}
