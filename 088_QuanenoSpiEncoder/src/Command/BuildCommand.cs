/*
 * Runs a project build from a menu command. CanExecute(object) resolves the invoking window and
 * the main DefaultForm. Execute(object) turns off drag-and-drop and calls Execute(), which checks
 * the tone file, offers to save unsaved work, validates the project in CheckProjectFormat and then
 * calls Build. Build shows a modal progress dialog whose ContentRendered event starts the
 * unstarted task from GenerateTask, so encoding runs off the UI thread while the dialog blocks.
 * The task and the command share IsBuildSuccess, IsSaveAs, the cancellation token source and the
 * dialog. Download commands skip unused-section notices and the success message, and can reuse an
 * existing output file.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.MIDIConverter;
using Quaneno.MIDIConverter.Core;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Util;
using Quaneno.Windows;
using EncodeFactory = Quaneno.SpiEncoder.Core.Factory.EncodeFactory;
using MessageFactory = Quaneno.SpiEncoder.Core.Factory.MessageFactory;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;
using WinFormsDialogResult = System.Windows.Forms.DialogResult;
using OptionFactory = Quaneno.SpiEncoder.Core.Factory.OptionFactory;

#endregion

namespace Quaneno.SpiEncoder.Command;

/// <summary>
/// Derived commands can replace the progress dialog and the build task through the virtual
/// GenerateProgressBarDialog and GenerateTask. They can add conditions and work through the
/// parameterless CanExecute and Execute, and react to failures in ExecuteException. The ICommand
/// entry points themselves are sealed.
/// </summary>
internal class BuildCommand : Abstract_MenuItemCommand
{
    #region Constructor

    /// <summary>
    /// The menu item type defaults to Build. RomSizeCalculation makes the task build into a
    /// temporary directory and only measure the result. isDownloadCommand sends progress to
    /// BuildHandler instead of the dialog.
    /// </summary>
    public BuildCommand(ViewModel viewModel, MenuItemType type = MenuItemType.Build, bool isDownloadCommand = false) :
        base(viewModel, type)
    {
        IsDownloadCommand = isDownloadCommand;
    }

    #endregion

    #region _Method_

    /// <summary>
    /// Runs the pre-build checks in a fixed order and stops at the first failure. On a failure it
    /// closes any sub-window, switches the main form to the tab holding the problem, shows the
    /// matching error and returns false. Unused voice, MIDI and action sections at the end only
    /// raise a notice and still return true, so they never block the build.
    /// </summary>
    private bool CheckProjectFormat(Window defaultForm, SpiEncoderProject project)
    {
        //檢查:如開啟自動配置則必須在每句步驟鍵入發音
        var sentence = project.Sentences.Items.Where(step =>
                                                          step.Section.Value is null &&
                                                          step.StepIndex !=
                                                          project.Sentences.Items.Count - 1)
                              .ToArray();
        // A step with no section fails here unless its StepIndex equals the last position, so a
        // trailing empty row is tolerated. Example: with 5 rows, an empty row at index 4 passes,
        // while an empty row at index 2 is reported as "002" through the {0:000} format.
        if (sentence.Any())
        {
            // The grid is looked up inside the main form. When it is found, the first offending
            // step is scrolled into view and made the only selection, so the user lands on it
            // after the message.
            var dataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(defaultForm);
            if (dataGrid is not null)
            {
                dataGrid.ScrollIntoView(sentence[0]);
                dataGrid.SelectedItems.Clear();
                dataGrid.SelectedItem = sentence[0];
            }

            // The sub-window is closed before the tab change and the message, so a dialog opened
            // over the main form does not stay on top of the error.
            CloseSubWindow();
            GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
            MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0046,
                                             string.Format("{0:000}", sentence[0].StepIndex));
            return false;
        }

        //檢查:VoiceSection檔案項目數超過最大值則發出錯誤值通知
        if (project.VoiceSection.Items.Count(section => !string.IsNullOrEmpty(section.Path)) >
            project.VoiceSection.Max)
        {
            // Reached when more entries with a non-empty Path exist than Max allows. Blank rows
            // are not counted, so Max 3 with four rows, one of them without a path, passes.
            CloseSubWindow();
            GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
            // The Sentences tab is selected before the section's own tab, as in the voice, MIDI
            // and action checks. The LED strip, voice-recognition and user-defined checks below
            // switch straight to their own tab.
            GuiFactory.ChangeTabItem(defaultForm, MenuItemType.VoiceSections);
            MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0006,
                                             string.Format("{0}", project.VoiceSection.Max));
            return false;
        }

        // Every voice section is scanned whether or not voice sections are enabled. The first one
        // with IsVirtualPath set stops the build, showing its label and file name; a null label or
        // name is shown as empty text.
        foreach (var section in project.VoiceSection.Items)
        {
            if (section.IsVirtualPath)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.VoiceSections);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E002D,
                                                 section.Label ?? "", section.FileName ?? "");
                return false;
            }
        }

        //檢查:MIDISection檔案項目數超過最大值則發出錯誤值通知
        if (project.MidiSection.Enabled)
        {
            // Count limits and tone-file checks apply only while MIDI sections are enabled. When
            // they are disabled, the else branch instead rejects any step still bound to a MIDI
            // section.
            if (project.MidiSection.Items.Count(section => !string.IsNullOrEmpty(section.Path)) >
                project.MidiSection.Max)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.MIDISections);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0006,
                                                 string.Format("{0}", project.MidiSection.Max));
                return false;
            }

            //檢查:若MIDISections有資料則應確認是否選擇MIDI資料庫
            if (project.MidiSection.Items.Count > 0)
            {
                // A tone file is required only when at least one MIDI entry has a path. An empty
                // MIDI list, or one with only blank rows, skips both tone-file checks.
                if (project.MidiSection.Items.Any(section => !string.IsNullOrEmpty(section.Path)))
                {
                    if (string.IsNullOrEmpty(project.ToneFile.Value))
                    {
                        CloseSubWindow();
                        GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                        GuiFactory.ChangeTabItem(defaultForm, MenuItemType.MIDISections);
                        MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.NotDefinedMIDIDataBase);
                        return false;
                    }

                    if (project.ToneFile.IsVirtualPath)
                    {
                        CloseSubWindow();
                        GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                        GuiFactory.ChangeTabItem(defaultForm, MenuItemType.MIDISections);
                        // The label shown is always the first MIDI entry's, paired with the file
                        // name taken from the tone file path.
                        MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E002D,
                                                         project.MidiSection.Items[0].Label ?? "",
                                                         Path.GetFileName(project.ToneFile.Value) ?? "");
                        return false;
                    }
                }
            }
        }
        else //檢查:關閉MIDISections功能時若有步驟使用MIDISection則請使用者清除所有使用MIDISection的步驟
        {
            // The ?. on Section.Value makes steps with no section compare as not equal, so only
            // steps bound to a MIDI section are found. The first one is reported with its
            // three-digit step index and the chip's description.
            var stepMidi = project.Sentences.Items.FirstOrDefault(step =>
                                                                      step.Section.Value?.SectionType ==
                                                                      SectionTypes.Midi);
            if (stepMidi is not null)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);

                MessageBoxFactory.MessageBoxShow(defaultForm,
                                                 ErrorCode.E000D,
                                                 string.Format("{0:000}", stepMidi.StepIndex), Quaneno.Util.EnumEx.GetDescription(project.Info.Chip.Value));
                return false;
            }
        }

        //檢查:ActionSections檔案項目數超過最大值則發出錯誤值通知
        if (project.ActionSection.Enabled)
        {
            // Same limit rule as the MIDI sections: only entries with a non-empty Path count
            // against Max. The virtual-path scan below runs only while action sections are
            // enabled.
            if (project.ActionSection.Items.Count(section => !string.IsNullOrEmpty(section.Path)) > project.ActionSection.Max)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.ActionSections);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0006,
                                                 string.Format("{0}", project.ActionSection.Max));
                return false;
            }

            foreach (var section in project.ActionSection.Items)
            {
                if (section.IsVirtualPath)
                {
                    CloseSubWindow();
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.ActionSections);
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E002D,
                                                     section.Label ?? "", section.FileName ?? "");
                    return false;
                }
            }
        }
        else //檢查:關閉ActionSections功能時若有步驟使用ActionSections則請使用者清除所有使用ActionSections的步驟
        {
            // With action sections disabled, the first step still bound to an action section is
            // reported with its three-digit index and the chip description.
            var stepAction = project.Sentences.Items.FirstOrDefault(step =>
                                                                        step.Section.Value?.SectionType ==
                                                                        SectionTypes.Action);

            if (stepAction is not null)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                MessageBoxFactory.MessageBoxShow(defaultForm,
                                                 ErrorCode.E0011,
                                                 string.Format("{0:000}", stepAction.StepIndex), Quaneno.Util.EnumEx.GetDescription(project.Info.Chip.Value));
                return false;
            }
        }

        //檢查:LEDStripSections檔案項目數超過最大值則發出錯誤值通知
        if (project.LEDStripSection.Enabled)
        {
            // Here Path is an option object, so the non-empty test reads Path.Value. A failure
            // switches directly to the LED strip tab without selecting Sentences first.
            if (project.LEDStripSection.Items.Count(section => !string.IsNullOrEmpty(section.Path.Value)) >
                project.LEDStripSection.Max)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.LEDStripSections);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0006,
                                                 string.Format("{0}", project.LEDStripSection.Max));
                return false;
            }

            foreach (var section in project.LEDStripSection.Items)
            {
                if (section.IsVirtualPath)
                {
                    CloseSubWindow();
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.LEDStripSections);
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E002D,
                                                     section.Label ?? "", section.FileName ?? "");
                    return false;
                }
            }
        }

        //檢查:CyberonVoiceRecognitionSections檔案項目數超過最大值則發出錯誤值通知
        if (project.CyberonVoiceRecognitionSection.Enabled)
        {
            // Checked like the LED strip sections, through Path.Value. Disabled voice-recognition
            // sections are skipped entirely.
            if (project.CyberonVoiceRecognitionSection.Items.Count(section => !string.IsNullOrEmpty(section.Path.Value)) >
                project.CyberonVoiceRecognitionSection.Max)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.CyberonVoiceRecognitionSections);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0006,
                                                 string.Format("{0}", project.CyberonVoiceRecognitionSection.Max));
                return false;
            }

            foreach (var section in project.CyberonVoiceRecognitionSection.Items)
            {
                if (section.IsVirtualPath)
                {
                    CloseSubWindow();
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.CyberonVoiceRecognitionSections);
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E002D,
                                                     section.Label ?? "", section.FileName ?? "");
                    return false;
                }
            }
        }

        //檢查:UserDefineSections檔案項目數超過最大值則發出錯誤值通知
        if (project.UserDefinedSection.Enabled)
        {
            // User-defined sections follow the same pattern: a count limit on entries whose
            // Path.Value is non-empty, then a scan for virtual paths.
            if (project.UserDefinedSection.Items.Count(section => !string.IsNullOrEmpty(section.Path.Value)) >
                project.UserDefinedSection.Max)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.UserDefinedSections);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0006,
                                                 string.Format("{0}", project.UserDefinedSection.Max));
                return false;
            }

            foreach (var section in project.UserDefinedSection.Items)
            {
                if (section.IsVirtualPath)
                {
                    CloseSubWindow();
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.UserDefinedSections);
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E002D,
                                                     section.Label ?? "", section.FileName ?? "");
                    return false;
                }
            }
        }

        // With the voice sections turned off, any step bound to a voice section stops the build.
        if (!project.VoiceSection.Enabled)
        {
            //檢查:如使用關閉Voice功能鍵入Voice Section的情況則警告使用者
            var stepVoice = project.Sentences.Items.FirstOrDefault(step =>
                                                                       step.Section.Value?.SectionType ==
                                                                       SectionTypes.Voice);

            if (stepVoice is not null)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.StepIsBoundBySomeSectionButThisSectionHasBeenDisabled,
                                                 string.Format("{0:000}", stepVoice.StepIndex),
                                                 Quaneno.Util.EnumEx.GetDescription(project.Info.Chip.Value));
                return false;
            }
        }

        // Pairing-code rules apply only to the N25Q series with pairing enabled. The code must be
        // non-empty and fit the byte limit below.
        if (project.Info.Chip.Value == ChipSeries.CS_N25QSeries && project.Info.PairingCode.Enabled)
        {
            if (string.IsNullOrEmpty(project.Info.PairingCode.Value) ||
                Encoding.UTF8.GetBytes(project.Info.PairingCode.Value).Length == 0)
            {
                CloseSubWindow();
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.PairingCodeIsEmptyOrWhiteSpace);
                return false;
            }

            // The limit counts UTF-8 bytes, not characters. Example: "AB12" is 4 bytes and passes,
            // while three CJK characters take 9 bytes and fail.
            if (Encoding.UTF8.GetBytes(project.Info.PairingCode.Value).Length > 8)
            {
                CloseSubWindow();
                MessageBoxFactory.MessageBoxShow(defaultForm,
                                                 ErrorCode.PairingCodeMaxLengthGreaterThanExpectedLength, "8");
                return false;
            }
        }

        // Anti-copy on the N25Q series requires N25QSeriesOnly to be set and at least one step
        // bound to a section. Either failure stops the build.
        if (project.Info.Chip.Value == ChipSeries.CS_N25QSeries && project.Info.AntiCopy.Value)
        {
            if (!project.Info.N25QSeriesOnly.Value)
            {
                CloseSubWindow();
                MessageBoxFactory.MessageBoxShow(defaultForm,
                                                 ErrorCode.CanNotEnableAntiCopyFeatureBecauseDoNotHaveAvailableMaskRomBody);
                return false;
            }

            if (project.Sentences.Items.Count(step => step.Section.Value is not null) <= 0)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0007);
                return false;
            }
        }

        //檢查:於StepTable至少需要鍵入一個Voice、MIDI、Action、User Define、Cyberon，且StepTable不可為空
        if (!project.VoiceSection.Enabled ||
            project.VoiceSection.Items.Count(section =>
                                                 !string.IsNullOrEmpty(section is { Path: not null } ? section.Path : null)) <=
            0)
        {
            // Each nesting level passes on only when its section kind is disabled or has no usable
            // entries. Voice and MIDI need a path; action needs a path and an ActionLabel;
            // user-defined and voice-recognition need Path.Value; record, voice-tag, LED string
            // and LED strip need any item. The error fires only at the innermost level, and only
            // when no step is bound to a section. Any enabled kind with entries skips the whole
            // check.
            if (!project.MidiSection.Enabled ||
                project.MidiSection.Items.Count(section =>
                                                    !string.IsNullOrEmpty(section is
                                                                              { Path: not null } ? section.Path : null)) <=
                0)
            {
                if (!project.ActionSection.Enabled ||
                    project.ActionSection.Items.Count(section =>
                                                          !string.IsNullOrEmpty(section is { Path: not null }
                                                              ? section.Path
                                                              : null) &&
                                                          !string.IsNullOrEmpty(section?.ActionLabel)) <= 0)
                {
                    if (!project.UserDefinedSection.Enabled ||
                        project.UserDefinedSection.Items.Count(section => !string.IsNullOrEmpty(section.Path.Value)) <= 0)
                    {
                        if (!project.CyberonVoiceRecognitionSection.Enabled ||
                            project.CyberonVoiceRecognitionSection.Items.Count(section =>
                                                                                   !string.IsNullOrEmpty(section.Path.Value)) <= 0)
                        {
                            if (!project.RecordSection.Enabled ||
                                project.RecordSection.Items.Count <= 0)
                            {
                                if (!project.VoiceTagSection.Enabled ||
                                    project.VoiceTagSection.Items.Count <= 0)
                                {
                                    if (!project.LEDStringSection.Enabled ||
                                        project.LEDStringSection.Items.Count <= 0)
                                    {
                                        if (!project.LEDStripSection.Enabled ||
                                            project.LEDStripSection.Items.Count <= 0)
                                        {
                                            if (project.Sentences.Items.Count(step => step.Section.Value is not null) <= 0)
                                            {
                                                CloseSubWindow();
                                                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);

                                                MessageBoxFactory.MessageBoxShow(defaultForm,
                                                                                 ErrorCode.PleaseChooseAtLeastOneSection);
                                                return false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //檢查:每句步驟不可超過最大值
        if (project.Sentences.Items.Count != 0)
        {
            // The trailing row is left out of the count when it has no section. Example: 101 rows
            // whose last is empty give stepCount 100, which passes a MaxStepCount of 100; with the
            // last row filled the count is 101 and fails.
            var stepCount = project.Sentences.Items.Count -
                            (project.Sentences.Items[project.Sentences.Items.Count - 1].Section.Value is null ? 1 : 0);
            if (stepCount > project.Sentences.Items.MaxStepCount)
            {
                CloseSubWindow();
                GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E0005,
                                                 string.Format("{0}", project.Sentences.Items.MaxStepCount));
                return false;
            }
        }

        //取出已經使用的Sections
        var useSections = new List<ISection>();

        // Collects each distinct section bound to a step, but only voice, MIDI and action sections
        // that have a path. The as casts yield null for other kinds, so those steps reach the
        // continue and are not collected.
        foreach (var step in project.Sentences.Items) //取出有被Step放入Section
        {
            var voice = step.Section.Value as Voice_Section;
            var midi = step.Section.Value as Midi_Section;
            var action = step.Section.Value as Action_Section;
            if (string.IsNullOrEmpty(voice?.Path) &&
                string.IsNullOrEmpty(midi?.Path) &&
                string.IsNullOrEmpty(action?.Path))
            {
                continue;
            }

            //檢查使用過的區段有沒有存放在useSectionIndex，如果沒有的話則存放
            if (step.Section.Value.SectionType != SectionTypes.Unknown &&
                !useSections.Contains(step.Section.Value)) useSections.Add(step.Section.Value);
        }

        //檢查:啟起VoiceSections、MIDISections、ActionSections功能且無將所有歌曲鍵入狀況，如有則通知使用者
        if (project.VoiceSection.Enabled && project.Info.Chip.Value != ChipSeries.CS_N25QSeries)
        {
            // Unused voice sections only trigger a notice. N25Q-series projects and download
            // commands skip it, and the method still returns true afterwards.
            var countVoiceSection = project.VoiceSection.Items.Count(section => !useSections.Contains(section));
            if (countVoiceSection > 0 && !IsDownloadCommand)
            {
                var dataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(defaultForm);
                var currentLabel = string.Empty;
                if (dataGrid is not null)
                {
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.VoiceSections);
                    dataGrid.SelectedItems.Clear();
                    // Every unused section is added to the selection and scrolled to in turn, so
                    // the view ends on the last one. currentLabel also ends as the last label, and
                    // it is shown only when exactly one section is unused.
                    foreach (var voice_Section in project.VoiceSection.Items.Where(section => !useSections.Contains(section)))
                    {
                        dataGrid.SelectedItems.Add(voice_Section);
                        dataGrid.ScrollIntoView(voice_Section);
                        currentLabel = voice_Section.Label;
                    }
                }

                // One unused section gets a message naming it; two or more get a generic message.
                // If the grid was not found, currentLabel stays empty.
                if (countVoiceSection == 1)
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.SelectionNotUsedNotification, currentLabel);
                else
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.SelectionNotUsedNotification_More);
            }
        }

        if (project.MidiSection.Enabled && project.Info.Chip.Value != ChipSeries.CS_N25QSeries)
        {
            // Unused MIDI sections are handled like unused voice sections, with the MIDI grid, the
            // MIDI tab and the MIDI-specific messages.
            var countMidiSection = project.MidiSection.Items.Count(section => !useSections.Contains(section));
            if (countMidiSection > 0 && !IsDownloadCommand)
            {
                var dataGrid = DependencyFactory.GetFirstChildOfTypes<MidiDataGrid>(defaultForm);
                var currentLabel = string.Empty;
                if (dataGrid is not null)
                {
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.MIDISections);
                    dataGrid.SelectedItems.Clear();
                    foreach (var midi_Section in project.MidiSection.Items.Where(section => !useSections.Contains(section)))
                    {
                        dataGrid.SelectedItems.Add(midi_Section);
                        dataGrid.ScrollIntoView(midi_Section);
                        currentLabel = midi_Section.Label;
                    }
                }

                if (countMidiSection == 1)
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.SelectionNotUsedNotification_MIDI, currentLabel);
                else
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.SelectionNotUsedNotification_MIDI_More);
            }
        }

        if (project.ActionSection.Enabled && project.Info.Chip.Value != ChipSeries.CS_N25QSeries)
        {
            // Unused action sections follow the same notice pattern with the action grid and
            // messages. A section counts as used only if some step bound it and it has a path.
            var countActionSection = project.ActionSection.Items.Count(section => !useSections.Contains(section));
            if (countActionSection > 0 && !IsDownloadCommand)
            {
                var dataGrid = DependencyFactory.GetFirstChildOfTypes<ActionDataGrid>(defaultForm);
                var currentLabel = string.Empty;
                if (dataGrid is not null)
                {
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.ActionSections);
                    dataGrid.SelectedItems.Clear();
                    foreach (var action_Section in project.ActionSection.Items.Where(section => !useSections.Contains(section)))
                    {
                        dataGrid.SelectedItems.Add(action_Section);
                        dataGrid.ScrollIntoView(action_Section);
                        currentLabel = action_Section.Label;
                    }
                }

                if (countActionSection == 1)
                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.SelectionNotUsedNotification_Action,
                                                     currentLabel);
                else
                    MessageBoxFactory.MessageBoxShow(defaultForm,
                                                     ErrorCode.SelectionNotUsedNotification_Action_More);
            }
        }

        // Reaching here means every blocking check passed; the unused-section notices above are
        // informational.
        return true;
    }

    /// <summary>
    /// Creates a fresh token source and progress dialog, builds the task and shows the dialog
    /// modally. ShowDialog returns only once the dialog is closed, so the code after it sees the
    /// finished build. Exceptions from setup or the dialog are shown as an error, and the stored
    /// IsBuildSuccess is returned.
    /// </summary>
    private bool Build(Window window, SpiEncoderProject Project)
    {
        CancellationTokenSource = new CancellationTokenSource();
        GenerateProgressBarDialog(window, CancellationTokenSource);

        try
        {
            // GenerateTask returns an unstarted task. It is started from ContentRendered, so the
            // work begins only after the dialog is on screen and can show progress.
            Task = GenerateTask(Project, window, this);

            ProgressBarDialog.ContentRendered += (_, _) => Task.Start();
            ProgressBarDialog?.ShowDialog();

            if (!IsDownloadCommand)
            {
                var isBuildSuccess = IsBuildSuccess;
                if (Project.Info.Chip.Value == ChipSeries.CS_N32Series)
                {
                    // For N32-series chips a second file is examined, named after the project with
                    // "_SPI_NY" and the bin extension. Example: project Demo in folder X gives
                    // X\Demo_SPI_NY with the bin extension.
                    var examineBinFilePath = Path.Combine(Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath),
                                                          Path.ChangeExtension(
                                                              Path.GetFileNameWithoutExtension(
                                                                  ViewModel.ProjectStatus.ProjectPath) + "_SPI_NY",
                                                              FileType.Bin.GetFileTypeExtension()));
                    if (File.Exists(examineBinFilePath))
                    {
                        var exList = Core.Factory.ProjectFactory.ExamineBinFileWarning(examineBinFilePath);
                        // Any warning lines are shown joined by newlines and clear only the local
                        // success flag. The completion message is suppressed, while the returned
                        // value still comes from IsBuildSuccess.
                        if (exList.Count > 0)
                        {
                            if (window is not null)
                                MessageBoxFactory.WarningMessageBoxShow(window, string.Join("\n", exList));
                            isBuildSuccess = false;
                        }
                    }
                }

                if (isBuildSuccess)
                {
                    // The completion message differs between ROM size calculation and ordinary
                    // builds.
                    if (window is not null)
                        MessageBoxFactory.MessageBoxShow(window,
                                                         MenuItemType == MenuItemType.RomSizeCalculation
                                                             ? ErrorCode.GetROMSizeSuccessCompilerHasBeenDone
                                                             : ErrorCode.CompilerHasBeenDone);
                }

                window?.UpdateLayout();
            }
        }
        catch (Exception e)
        {
            MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
        }

        return IsBuildSuccess;
    }

    /// <summary>
    /// Resets the result flags and the dialog reference so each run gets a new dialog. It proceeds
    /// only when a project is loaded and VerifyToneFile accepts the tone file.
    /// </summary>
    protected virtual void Execute()
    {
        IsBuildFinally = false;
        IsBuildSuccess = false;

        ProgressBarDialog = null;
        if (ViewModel?.ProjectStatus?.HaveProject != true)
            return;

        IsSaveAs = false;

        if (!VerifyToneFile(DefaultForm)) return;

        #region 先儲存專案

        // When ProjectFactory.IsSave reports true, the user is asked to save. The project path
        // fills the message, or the default name for a project never saved. Declining, or a save
        // after which IsSave still reports true, abandons the build and re-enables drag-and-drop.
        if (ProjectFactory.IsSave(ViewModel))
        {
            // The wait cursor is cleared so the question box shows a normal pointer.
            Mouse.OverrideCursor = null;
            if (MessageBoxFactory.MessageBoxShow(Window, ErrorCode.DoYouWantToSaveProject, MessageBoxButton.YesNo,
                                                 ViewModel.ProjectStatus.ProjectPath == string.Empty
                                                     ? ViewModel.ProjectStatus.DefaultProjectName
                                                     : ViewModel.ProjectStatus.ProjectPath) == MessageBoxResult.Yes)
            {
                RunExternalCommand(new SaveCommand(ViewModel), Window);
                if (ProjectFactory.IsSave(ViewModel))
                {
                    ViewModel.AllowDrop = true;
                    return;
                }
            }
            else
            {
                ViewModel.AllowDrop = true;
                return;
            }

            Mouse.OverrideCursor = Cursors.Wait;
            // A save here marks IsSaveAs, which makes a download command rebuild instead of
            // reusing an existing output file.
            IsSaveAs = true;
        }

        #endregion

        #region 另存檔確認

        // A download command also rebuilds when ProjectFactory.IsReBuild reports true, even
        // without a save here.
        if (!IsSaveAs && IsDownloadCommand && ProjectFactory.IsReBuild(ViewModel)) IsSaveAs = true;

        #endregion

        Mouse.OverrideCursor = Cursors.Wait;

        var project = ViewModel.Project;

        //檢查專案是否有正確的  Section 及 Step
        if (CheckProjectFormat(DefaultForm, project)) Build(Window, project);

        // IsBuildFinally is set only when this point is reached; the early returns above leave it
        // false.
        Mouse.OverrideCursor = null;
        IsBuildFinally = true;
    }

    protected virtual bool CanExecute()
    {
        return true;
    }

    #endregion

    #region  ICommand

    /// <summary>
    /// Sealed entry point. A false CanExecute is turned into an exception so that it takes the same
    /// path as any failure, into ExecuteException. Drag-and-drop and the main form's load timer are
    /// suspended for the whole run and restored in finally, whatever the outcome.
    /// </summary>
    public sealed override void Execute(object parameter)
    {
        try
        {
            if (!CanExecute(parameter)) throw new Exception();

            ViewModel.AllowDrop = false;
            DefaultForm?.LoadTimerStop();
            // CancelUiEdit runs on the main form before the project is read by the checks and the
            // build.
            if (DefaultForm is not null) GuiFactory.CancelUiEdit(DefaultForm);
            Execute();
        }
        catch
        {
            ExecuteException();
        }
        finally
        {
            DefaultForm?.LoadTimerStart();
            if (ViewModel is not null) ViewModel.AllowDrop = true;
        }
    }

    protected virtual void ExecuteException()
    {
    }

    /// <summary>
    /// Resolves Window from the command parameter and, while DefaultForm is still unset, looks for
    /// it as the window itself, its owner or its owner's owner. The command is enabled only with a
    /// window, a main form, a loaded project and a true parameterless CanExecute. Any exception
    /// disables it.
    /// </summary>
    public sealed override bool CanExecute(object parameter)
    {
        bool b;
        try
        {
            if (parameter is not null) Window = GuiFactory.GetWindow(parameter);

            // When a derived command sets IsClearOldEvent, a window that no longer has a
            // presentation source makes ClearOldEvent run.
            if (IsClearOldEvent && Window is not null && PresentationSource.FromVisual(Window) is null)
                ClearOldEvent();

            if (DefaultForm is null)
            {
                // DefaultForm has a private setter and is assigned only while null, so the first
                // main form found is kept for the command's lifetime.
                DefaultForm = Window as DefaultForm;
                if (DefaultForm is null && Window is not null)
                {
                    DefaultForm = Window.Owner as DefaultForm;
                    if (DefaultForm is null && Window.Owner is not null)
                        DefaultForm = Window.Owner.Owner as DefaultForm;
                }
            }

            b = SetEnabled(Window is not null && DefaultForm is not null
                              && ViewModel?.ProjectStatus?.HaveProject == true && CanExecute());
        }
        catch
        {
            b = SetEnabled(false);
        }

        return b;
    }

    /// <summary>
    /// Runs another command only if it is enabled for the parameter. Afterwards AllowDrop is set
    /// back to false, so drag-and-drop stays off for the rest of this command whatever the other
    /// command left it as.
    /// </summary>
    protected void RunExternalCommand(ICommand command, object parameter)
    {
        if (command.CanExecute(parameter))
        {
            command.Execute(parameter);
            ViewModel.AllowDrop = false;
        }
    }

    /// <summary>
    /// Checks the tone file only while MIDI sections are enabled and the tone file is a real,
    /// existing path; otherwise it returns true. It returns false after a message when the file is
    /// unsupported and cannot be converted, or when the user cancels the conversion.
    /// </summary>
    protected bool VerifyToneFile(DefaultForm defaultForm)
    {
        if (ViewModel.Project.MidiSection.Enabled && !ViewModel.Project.ToneFile.IsVirtualPath &&
            !string.IsNullOrEmpty(ViewModel.Project.ToneFile.Value) && File.Exists(ViewModel.Project.ToneFile.Value))
        {
            // IsSupportToneFile signals an unsupported file by throwing FaultException<ErrorCode>.
            // E000C starts the conversion path, and any other code is reported as
            // ToneFileNotFound. An exception thrown inside that catch is not handled by the later
            // catch of the same try, which only sees exceptions from IsSupportToneFile.
            try
            {
                //測試1:無轉換的狀況下確認檔案格式是否支援
                EncodeFactory.IsSupportToneFile(ViewModel.Project.ToneFile.Value, ViewModel.Project.Info.Chip.Value,true);
            }
            catch (FaultException<ErrorCode> ex)
            {
                //測試2:如試一有錯誤回傳且錯誤碼為12，則顯示檔案轉換通知視窗
                if (ex.Code == ErrorCode.E000C)
                {
                    // A sub-window is closed and Window reset to the main form before any tab
                    // change or message, so they appear on the main form.
                    if (!defaultForm.Equals(Window))
                    {
                        Window.Close();
                        Window = DefaultForm;
                    }

                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.Sentences);
                    GuiFactory.ChangeTabItem(defaultForm, MenuItemType.MIDISections);

                    QmdInfoResult midiConvertResult;
                    // The tone-source cache is searched by file path. Item2 holds a cached result,
                    // and Item1 is the key under which a newly read result is stored, so the file
                    // is not parsed again next time.
                    var          cache = EncodeFactory.ToneSourceRecord.Search(ViewModel.Project.ToneFile.Value);
                    if (cache.Item2 is not null)
                    {
                        midiConvertResult = cache.Item2.Source;
                    }
                    else
                    {
                        if (MIDIConverterManager.TryQmdInfoProvider(ViewModel.Project.ToneFile.Value,
                                                                    out midiConvertResult))
                        {
                            EncodeFactory.ToneSourceRecord.Add(cache.Item1, midiConvertResult);
                        }
                        else
                        {
                            MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E000B);
                            ViewModel.AllowDrop = true;
                            return false;
                        }
                    }

                    // Conversion is offered unless the file supports exactly one chip family and
                    // that family is Sits; in that single case the original error message is shown
                    // instead. Example: {Sits} shows the error, while {Sits, X} opens the mapping
                    // window with Sits removed, leaving {X}.
                    var supportChipFamilies = midiConvertResult.SupportChipFamilyInformation.Keys.ToList();
                    if (supportChipFamilies.Count != 1 || !supportChipFamilies.Contains(ChipFamily.Sits))
                    {
                        // The caller's cursor is saved and cleared so the modal window shows a
                        // normal pointer, then restored after the window closes.
                        var cursor = Mouse.OverrideCursor;
                        Mouse.OverrideCursor = null;
                        if (supportChipFamilies.Contains(ChipFamily.Sits))
                            supportChipFamilies.Remove(ChipFamily.Sits);
                        var w = new EncodeAlgorithmMappingWindow(supportChipFamilies,
                                                                 OptionFactory.GetChipFamily(ViewModel.Project.Info
                                                                     .Chip.Value))
                        {
                            Owner = defaultForm,
                            Icon = defaultForm.Icon,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                            FontFamily = Settings.FontFamily
                        };
                        var result = w.ShowDialog();
                        Mouse.OverrideCursor = cursor;

                        // Closing or cancelling the mapping window, a null or false result, ends
                        // with the E000C message naming the chip.
                        if (!result.HasValue || !result.Value)
                        {
                            MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E000C,
                                                             Quaneno.Util.EnumEx.GetDescription(ViewModel.Project.Info.Chip.Value));
                            ViewModel.AllowDrop = true;
                            return false;
                        }

                        #region Save

                        var saveFileDialog = Settings.QMidiDatabaseSaveFileDialog;
                        var directory = string.IsNullOrEmpty(ViewModel.Project.ToneFile.Value)
                                            ? string.Empty
                                            : Path.GetDirectoryName(ViewModel.Project.ToneFile.Value);

                        // The save dialog starts in the tone file's folder when that folder
                        // exists.
                        if (Directory.Exists(directory)) saveFileDialog.InitialDirectory = directory;

                        var selectFileResult = saveFileDialog.Invoke(Settings.GetWpf32Window);

                        if (selectFileResult != WinFormsDialogResult.OK)
                        {
                            MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.E000C,
                                                             Quaneno.Util.EnumEx.GetDescription(ViewModel.Project.Info.Chip.Value));
                            ViewModel.AllowDrop = true;
                            return false;
                        }

                        // The chosen name is rebuilt in the chosen folder with the Qmd extension,
                        // whatever extension the user typed. Example: choosing "tones.txt" in
                        // folder D gives D\tones with the Qmd extension.
                        var filename = Path.Combine(Path.GetDirectoryName(saveFileDialog.InvokeDialog.FileName),
                                                    IOUtils.CombineExtension(
                                                        Path.GetFileNameWithoutExtension(
                                                            saveFileDialog.InvokeDialog.FileName) ?? "", FileType.Qmd));
                        // A target with protected access rules is refused unless the user is an
                        // administrator.
                        if (SystemInfo.AreAccessRulesProtected(filename) && !SystemInfo.IsUserAdministrator)
                        {
                            MessageBoxFactory.MessageBoxShow(defaultForm,
                                                             ErrorCode.E000A,
                                                             filename ?? "");
                            ViewModel.AllowDrop = true;
                            return false;
                        }

                        #endregion


                        // Converts the tone file into the new file for the family picked in the
                        // mapping window, using the algorithm mapping chosen there and the project
                        // chip's family as the target.
                        var conversation = MIDIConverterManager.ConvertToTargetChipFamily(
                            ViewModel.Project.ToneFile.Value, filename!, w.ChipFamily,
                            OptionFactory.GetChipFamily(ViewModel.Project.Info.Chip.Value),
                            w.MappingEncodeAlgorithms);
                        if (conversation.IsConvertOK)
                        {
                            // On success the new file is added to the tone-file list only when not
                            // already present, and the list is sorted. It then becomes the
                            // project's tone file, so the build uses the converted file; the
                            // method falls through to return true.
                            if (!ViewModel.Project.ToneFile.List.ContainsKey(filename!))
                            {
                                ViewModel.Project.ToneFile.List.Add(filename,
                                                                    new BaseOption<ToneFileInfo>(
                                                                        new ToneFileInfo(filename), true));
                                ViewModel.Project.ToneFile.Sort();
                            }

                            ViewModel.Project.ToneFile.Value = filename;
                        }
                        else
                        {
                            var cursor1 = Mouse.OverrideCursor;
                            Mouse.OverrideCursor = null;
                            // A failed conversion shows the converter's message in a modal window,
                            // with the cursor saved and restored as for the mapping window.
                            var messageWindow = new MidiConverterMessageWindow
                            {
                                Message = conversation.Message, Title = "SPI_Encoder",
                                Owner = defaultForm, Icon = defaultForm.Icon,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
                            messageWindow.ShowDialog();
                            Mouse.OverrideCursor = cursor1;
                            ViewModel.AllowDrop = true;
                            return false;
                        }
                    }
                    else
                    {
                        MessageBoxFactory.ErrorMessageBoxShow(defaultForm, ex.Message);
                        ViewModel.AllowDrop = true;
                        return false;
                    }
                }
                else
                {
                    if (!defaultForm.Equals(Window))
                    {
                        Window.Close();
                        Window = DefaultForm;
                    }

                    MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.ToneFileNotFound);
                    ViewModel.AllowDrop = true;
                    return false;
                }
            }
            catch
            {
                // Any other exception from the support test is also reported as ToneFileNotFound,
                // after closing a sub-window.
                if (!defaultForm.Equals(Window))
                {
                    Window.Close();
                    Window = DefaultForm;
                }

                MessageBoxFactory.MessageBoxShow(defaultForm, ErrorCode.ToneFileNotFound);
                ViewModel.AllowDrop = true;
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Brings the command back to the main form. When Window is a sub-window, it closes that window
    /// and also its owner if the owner is not the main form, covering the two levels CanExecute
    /// searches. Window is then set to DefaultForm.
    /// </summary>
    protected void CloseSubWindow()
    {
        if (!DefaultForm.Equals(Window))
        {
            Window ownerWindow = null;
            if (Window?.Owner is not null && !DefaultForm.Equals(Window.Owner))
                ownerWindow = Window.Owner;

            Window?.Close();
            ownerWindow?.Close();
            Window = DefaultForm;
        }
    }

    /// <summary>
    /// Creates the dialog only when none exists, bound to the given token source. Execute clears
    /// ProgressBarDialog before each run, so each build gets a new dialog tied to that run's token.
    /// ROM size calculation uses its own title and text resource keys.
    /// </summary>
    protected virtual void GenerateProgressBarDialog(Window window, CancellationTokenSource cancellationTokenSource)
    {
        if (ProgressBarDialog is null)
            ProgressBarDialog = new ProgressBarDialog(cancellationTokenSource)
            {
                Title = GuiFactory.GetXmlDataProviderString(
                    MenuItemType == MenuItemType.RomSizeCalculation
                        ? "MemorySizeCalculationingTitle"
                        : "BuildingTitle"),
                Owner = window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ProgressingText = GuiFactory.GetXmlDataProviderString(
                    MenuItemType == MenuItemType.RomSizeCalculation
                        ? "MemorySizeCalculationingTitle"
                        : "BuildingSPIBinFile"),
                CanClose = true
            };
    }

    /// <summary>
    /// Derived commands override this to supply another task. The returned task must not be started
    /// yet, since Build starts it from the dialog's ContentRendered event.
    /// </summary>
    protected virtual Task GenerateTask(SpiEncoderProject Project, Window window, BuildCommand command)
    {
        return BuildTask(Project, window, command);
    }

    protected Task BuildTask(SpiEncoderProject Project, Window window, BuildCommand command)
    {
        // The UI thread's culture is captured and applied inside the task, so localized strings
        // and formatting on the worker thread match the interface.
        var cultureInfo = Thread.CurrentThread.CurrentCulture;

        return new Task(() =>
                        {
                            Thread.CurrentThread.CurrentCulture = cultureInfo;
                            Thread.CurrentThread.CurrentUICulture = cultureInfo;

                            var outputPath = Path.GetDirectoryName(ViewModel.ProjectStatus.ProjectPath);


                            // ROM size calculation builds into a temporary directory that the
                            // finally block deletes, so only the measured size is kept.
                            if (MenuItemType == MenuItemType.RomSizeCalculation)
                            {
                                outputPath = TempFileManager.CreateTempDirectory();
                            }

                            // Output name example: a project file Demo in folder P gives
                            // P\Demo_SPI with the bin extension.
                            var fileName = Path.Combine(outputPath,
                                                        Path.ChangeExtension(
                                                            Path.GetFileNameWithoutExtension(
                                                                ViewModel.ProjectStatus.ProjectPath) + "_SPI",
                                                            FileType.Bin.GetFileTypeExtension()));
                            // Ordinary builds send progress to the dialog. Download commands send
                            // the percentage and the building text to BuildHandler instead, and
                            // nothing is reported when BuildHandler is null.
                            EventHandler<ProgressChangedEventArgs> reportHandler = (_, y) =>
                                                                                   {
                                                                                       if (!IsDownloadCommand)
                                                                                           ProgressBarDialog
                                                                                              .ProgressValueChanged(_, y);
                                                                                       else
                                                                                           BuildHandler?.ProgressChange(
                                                                                                y.ProgressPercentage,
                                                                                                GuiFactory
                                                                                                   .GetXmlDataProviderString(
                                                                                                        "BuildingSPIBinFile"));
                                                                                   };

                            // A download command reuses an existing output file when no rebuild
                            // was forced and UpdateRomSize succeeds: it reports success and 100
                            // percent without building. If UpdateRomSize fails, IsSaveAs is set
                            // and a full build follows.
                            if (IsDownloadCommand && !IsSaveAs && File.Exists(fileName))
                            {
                                if (ViewModel.Project.UpdateRomSize())
                                {
                                    command.IsBuildSuccess = true;
                                    reportHandler.Invoke(this,
                                                         new ProgressChangedEventArgs(100, null));
                                    return;
                                }

                                IsSaveAs = true;
                            }

                            // The handler is attached only for a real build and is detached on
                            // both the success and the failure path.
                            Project.ProgressChanged += reportHandler;

                            try
                            {
                                // Old bin, htm and spi files with the output name are removed
                                // first. A file that cannot be deleted becomes a FileUsing
                                // exception, which the catch below handles like any build error.
                                foreach (var ex in new[]
                                                   {
                                                       FileType.Bin.GetFileTypeExtension(),
                                                       "htm",
                                                       "spi"
                                                   })
                                    if (File.Exists(Path.ChangeExtension(fileName, ex)))
                                        try
                                        {
                                            File.Delete(Path.ChangeExtension(fileName, ex));
                                        }
                                        catch
                                        {
                                            throw new Exception(
                                                MessageFactory.GetMaessage(ErrorCode.FileUsing,
                                                                           Path.ChangeExtension(fileName, ex) ?? ""));
                                        }

                                // Size, checksum and success are cleared before building, so a
                                // failed build leaves no stale values.
                                ViewModel.TotalRomSize = 0;
                                ViewModel.Checksum = string.Empty;
                                command.IsBuildSuccess = false;

                                var buildProjectConfigure = new BuildProjectConfigure(
                                    command.CancellationTokenSource.Token)
                                {
                                    ResourceLogStream = EncodeFactory.ResourceLogStream
                                };

                                // ROM size calculation turns off the action and MIDI pitch-bend
                                // checks and the htm report. It still writes the output file,
                                // which the finally block measures.
                                if (MenuItemType == MenuItemType.RomSizeCalculation)
                                {
                                    buildProjectConfigure.CheckAction = false;
                                    buildProjectConfigure.CheckMIDIPithBend = false;
                                    buildProjectConfigure.Generatehtm = false;
                                    buildProjectConfigure.OutputFile = true;
                                    buildProjectConfigure.RomSizeCalculation = true;
                                }

                                var result = Project.Build(fileName, buildProjectConfigure
                                                          );
                                ViewModel.Checksum = result.Checksum;
                                Project.ProgressChanged -= reportHandler;

                                command.IsBuildSuccess = true;
                                // After a successful build, the current temporary project stream
                                // is recorded as the build project stream.
                                ViewModel.ProjectStatus.BuildProjectStream = ViewModel.ProjectStatus.TempProjectStream;

                                if (!IsDownloadCommand)
                                {
                                    // The dialog belongs to the UI thread, so EnforceClose is run
                                    // through its Dispatcher. Invoke waits at Send priority, and
                                    // once the dialog closes, ShowDialog in Build returns.
                                    // Download commands leave the dialog as it is.
                                    ProgressBarDialog.Dispatcher?.Invoke(new System.Action(() => ProgressBarDialog?.EnforceClose()
                                                                        ),
                                                                         DispatcherPriority.Send);
                                }
                            }
                            catch (Exception e)
                            {
                                Project.ProgressChanged -= reportHandler;
                                // On failure, the dialog is closed and the error shown
                                // asynchronously on the UI thread, then the token source is
                                // cancelled. IsBuildSuccess stays false.
                                ProgressBarDialog?.Dispatcher?.BeginInvoke(DispatcherPriority.Send, new System.Action(() =>
                                 {
                                     ProgressBarDialog?.EnforceClose();
                                     if (window is not null)
                                         MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
                                     window?.UpdateLayout();
                                 }
                                                       ));
                                CancellationTokenSource?.Cancel();
                            }
                            finally
                            {
                                // TotalRomSize is taken from the output file's length only after a
                                // successful build that left the file in place.
                                if (command.IsBuildSuccess && File.Exists(fileName))
                                    ViewModel.TotalRomSize = new FileInfo(fileName).Length;

                                if(MenuItemType == MenuItemType.RomSizeCalculation)
                                {
                                    IOUtils.SafeDeleteDirectory(outputPath);
                                }
                            }
                        }, CancellationTokenSource.Token);
    }

    #endregion

    #region _Properties_

    /// <summary>
    /// Derived commands return true to have CanExecute clear old events once their window has no
    /// presentation source.
    /// </summary>
    protected virtual bool IsClearOldEvent => false;

    /// <summary>
    /// Shared between Build, the task and GenerateProgressBarDialog; Execute sets it to null before
    /// each run.
    /// </summary>
    protected ProgressBarDialog   ProgressBarDialog { get; set; }
    /// <summary>
    /// Receives progress in place of the dialog when IsDownloadCommand is set.
    /// </summary>
    protected RangeProgressHandler BuildHandler      { get; set; }

    protected DefaultForm DefaultForm { get; private set; }
    protected Window      Window      { get; private set; }

    protected bool IsDownloadCommand { get; }
    /// <summary>
    /// Set after a save in Execute or when a download needs a rebuild; while it is true, a download
    /// cannot reuse an existing output file.
    /// </summary>
    protected bool IsSaveAs          { get; private set; }

    protected bool IsBuildFinally { get; private set; }
    /// <summary>
    /// Written by the build task on the worker thread and read by Build after the dialog closes.
    /// </summary>
    protected bool IsBuildSuccess { get; private set; }

    protected Task                  Task                  { get; private set; }
    /// <summary>
    /// Replaced on each Build. Its token goes to the task, the progress dialog and the build
    /// configuration.
    /// </summary>
    protected CancellationTokenSource CancellationTokenSource { get; private set; }

    /// <summary>
    /// True only for the N25Q series when the project's mask ROM body resolves to the expected
    /// mask-ROM type with a non-default SpiFlashRomSize. Any other chip or body gives false.
    /// </summary>
    protected bool OnlyPackBinFile
    {
        get
        {
            if (ViewModel.Project.Info.Chip.Value != ChipSeries.CS_N25QSeries)
                return false;
            if (MaskRomManager.GetBody(
                    ViewModel.Project.Info.MaskRomBody.Value.GetDescription()) is not IMicronMaskRom maskRom)
                return false;

            return maskRom.SpiFlashRomSize != default;
        }
    }

    #endregion
}
