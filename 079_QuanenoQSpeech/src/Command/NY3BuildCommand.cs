/*
 * Runs the build for NY3-family speech projects: it checks the project, compiles it in the
 * background behind a progress dialog, and writes an HTML report beside the binary.
 * BuildRemoveEmpty trims trailing placeholder entries before the build and records them in a
 * BuildRemoveResult. Each failing check, and the build error path, hands that result to
 * ReLoadEmpty to put the entries back. CheckProjectFormat runs its checks in a fixed order. The
 * section checks allocate the per-table SentencesUsedStatus lists, and the later sentence checks
 * fill them in and then require every sentence to be used. SpecialFail and SpecialWarning are
 * empty hooks that subclasses can override.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Factory;
using Quaneno.QSpeech.Gui;
using Quaneno.Util;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;
using MessageFactory = Quaneno.QSpeech.Core.Factory.MessageFactory;

#endregion

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// Base for NY3 build commands. Subclasses supply the sentence-count, POP-interrupt and
    /// max-sentence checks and can override the special check and warning hooks.
    /// </summary>
    public abstract class NY3BuildCommand : absBuildCommand
    {
        protected NY3BuildCommand(ViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// One flag list per enabled first-page step table, with one entry per sentence.
        /// SentencesSectionFail creates it with every entry false, and the pin and POP checks set
        /// entries to true.
        /// </summary>
        protected Dictionary<StepTableType, List<Boolean>> SentencesUsedStatus { get; private set; }

        /// <summary>
        /// Same as SentencesUsedStatus but for the second-page tables. Sentences_2ndSectionFail
        /// creates it and Sentences_2ndSentenceFail fills it.
        /// </summary>
        protected Dictionary<StepTableType, List<Boolean>> SentencesUsedStatus_2nd { get; private set; }

        /// <summary>
        /// Stops at the first check that returns false, so only one error is reported per attempt.
        /// The order matters: SentencesSectionFail and Sentences_2ndSectionFail must succeed before
        /// SentencesSentenceFail and Sentences_2ndSentenceFail, because those two index into the
        /// used-status dictionaries the section checks build.
        /// </summary>
        protected override Boolean CheckProjectFormat(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            if (ClientFail(window, project, result) == false)
            {
                return false;
            }

            if (VoiceSectionFail(window, project, result) == false)
            {
                return false;
            }

            if (MuteSectionFail(window, project, result) == false)
            {
                return false;
            }

            if (SentencesCountFail(window, project, result) == false)
            {
                return false;
            }

            if (SentencesSectionFail(window, project, result) == false)
            {
                return false;
            }

            if (Sentences_2ndSectionFail(window, project, result) == false)
            {
                return false;
            }

            if (OverMaxSentencesFail(window, project, result) == false)
            {
                return false;
            }

            if (VoiceSectionUsedFail(window, project, result) == false)
            {
                return false;
            }

            if (MuteSectionUsedFail(window, project, result) == false)
            {
                return false;
            }

            if (SentencesSentenceFail(window, project, result) == false)
            {
                return false;
            }

            if (Sentences_2ndSentenceFail(window, project, result) == false)
            {
                return false;
            }

            if (POPInterruptFail(window, project, result) == false)
            {
                return false;
            }

            if (LapisLvrVoltage(window, project, result) == false)
            {
                return false;
            }

            if (SpecialFail(window, project, result) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks for confirmation when a Lapis-generation OTP chip is used with a risky LVR voltage.
        /// Returns false to stop the build, and true when no such chip is present or the user
        /// accepts.
        /// </summary>
        private Boolean LapisLvrVoltage(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Looks up the OTP body for each chip entry by its key's description. The check
            // applies if any body has a real id and belongs to the Lapis generation.
            var atOtp = project.Chip.List.Select(body => OtpManager.GetBody(body.Key.GetDescription()))
                .Any(otp => otp.Id != OtpManager.OTP_NULL && otp.Generation == ChipGeneration.Lapis);
            if (atOtp)
            {
                var option = project.Option as NY3Option;
                // A project whose options are not NY3Option stops the build here without showing a
                // message.
                if (option == null)
                {
                    return false;
                }

                // The double negative is true exactly when the selected LVR voltage equals one of
                // the configured warning levels.
                if (Settings.LVRVoltageWarningLevels.All(voltage => option.LVRVoltage.Value != voltage) == false)
                {
                    // The part name placed in the warning depends on the IC series: NY3MA projects
                    // get one name, and all other series get the other.
                    if (MessageBoxFactory.MessageBoxShow(window, ErrorCode.LapisVoltageWarning, MessageBoxButton.YesNo,
                            (project.Chip.ICSeries == ChipSeries.NY3MA) ? "NY3MxxxB" : "NY3PxxxJ") !=
                        MessageBoxResult.Yes)
                    {
                        //中止はLVR低下を空振りするので、強制的にLVR_OPEN3。
                        MessageBoxFactory.MessageBoxShow(window, ErrorCode.NoChangeMenuItem);
                        option.LVRVoltage.Value = VoltageType.LVRopen3;
                        // Returns false even after the option is corrected, so the build does not
                        // continue. The user starts it again with the new voltage.
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Blocks the UI thread in a modal progress dialog while project.Build runs on a worker
        /// task. Returns true only if the build finished without exception or cancellation, and
        /// only then runs SpecialWarning.
        /// </summary>
        protected override Boolean Build(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            try
            {
                // The Building flag stays set for the whole method, and the outer finally clears
                // it on every exit path, including exceptions.
                ViewModel.Building = true;
                var checkProjectStatus = true;
                // One token is shared by the task, the project build and the dialog, so closing or
                // cancelling the dialog can stop the work.
                var cancellationTokenSource = new CancellationTokenSource();
                var progressBarDialog = new ProgressBarDialog(cancellationTokenSource)
                {
                    Title = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider, "//BuildProgressingTitle"),
                    Owner = window,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ProgressingText = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider,
                        "//BuildProgressingText"),
                    CanClose = true
                };
                // Project progress events update the dialog's progress value while the build runs.
                project.ProgressChanged += progressBarDialog.ProgressValueChanged;

                try
                {
                    // Any earlier outputs are deleted first. The worker's finally then finds a
                    // binary only if this run wrote one, so no HTML is produced from an old build.
                    var htmFilePath = Path.ChangeExtension(ViewModel.ProjectStatus.ProjectPath, "htm");
                    var binFilePath = Path.ChangeExtension(ViewModel.ProjectStatus.ProjectPath,
                        FileType.BinFile.GetFileTypeExtension());
                    if (File.Exists(htmFilePath) == true)
                    {
                        File.Delete(htmFilePath);
                    }
                    if (File.Exists(binFilePath) == true)
                    {
                        File.Delete(binFilePath);
                    }

                    // The task is created but not started here. It is started from
                    // ContentRendered, so ShowDialog is already pumping messages when the work
                    // begins.
                    var task = new Task(() =>
                    {
                        // The worker thread takes the view model's culture, so messages raised
                        // during the build come out in the user's chosen language.
                        Thread.CurrentThread.CurrentCulture = ViewModel.CultureInfo;
                        Thread.CurrentThread.CurrentUICulture = ViewModel.CultureInfo;
                        try
                        {
                            // Cancellation is turned into an exception carrying the BuildCancel
                            // message. Cancelling before or after project.Build then takes the
                            // same error path as a real failure.
                            if (cancellationTokenSource.Token.IsCancellationRequested)
                            {
                                throw new Exception(MessageFactory.GetMessage(ErrorCode.BuildCancel));
                            }

                            project.Build(ViewModel.ProjectStatus.ProjectPath,
                                ViewModel.ProjectStatus.GenerateBuildConfig,
                                cancellationTokenSource.Token);

                            if (cancellationTokenSource.Token.IsCancellationRequested)
                            {
                                throw new Exception(MessageFactory.GetMessage(ErrorCode.BuildCancel));
                            }

                            // The dialog belongs to the UI thread, so it is closed through its
                            // dispatcher at Send priority. Closing it ends ShowDialog and lets the
                            // method carry on.
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(progressBarDialog.EnforceClose),
                                DispatcherPriority.Send);
                        }
                        catch (Exception e)
                        {
                            // All failure handling is sent to the UI thread in one action: close
                            // the dialog, mark the build failed, restore the removed entries, then
                            // show the message. checkProjectStatus is written there and read on
                            // the same thread after ShowDialog returns.
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                progressBarDialog.EnforceClose();
                                checkProjectStatus = false;
                                ReLoadEmpty(project, result);
                                MessageBoxFactory.ErrorMessageBoxShow(window, e.Message, MessageBoxButton.OK);
                            }), DispatcherPriority.Send);
                        }
                        finally
                        {
                            // Runs on success and on failure. If a binary exists, for example when
                            // cancellation is noticed only after project.Build wrote it, the HTML
                            // report is still generated from it.
                            if (File.Exists(binFilePath) == true)
                            {
                                HtmlManager.GenerateHtml(binFilePath,
                                    htmFilePath,
                                    null);
                            }
                        }
                    }, cancellationTokenSource.Token);

                    progressBarDialog.ContentRendered += (sender, args) => { task.Start(); };
                    progressBarDialog.ShowDialog();
                }
                catch (Exception e)
                {
                    progressBarDialog.EnforceClose();
                    checkProjectStatus = false;
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.ErrorMessageBoxShow(window, e.Message, MessageBoxButton.OK);
                }

                if (checkProjectStatus == true)
                {
                    SpecialWarning(window, project);
                }

                return checkProjectStatus;
            }
            finally
            {
                ViewModel.Building = false;
            }
        }

        /// <summary>
        /// Removes trailing placeholder entries so they are not built, and records in the returned
        /// BuildRemoveResult what was removed so ReLoadEmpty can restore it. Called before
        /// CheckProjectFormat and Build, whose failure paths reverse it.
        /// </summary>
        protected override BuildRemoveResult BuildRemoveEmpty(QSpeechProject project)
        {
            var result = new BuildRemoveResult();
            // prepare counts the mute items that will survive. All of them count when the last
            // item has a nonzero Mute, and one fewer when that last item is about to be removed
            // below. For example, 2 mute items with the last at 0 gives 1, and no mute items gives
            // 0.
            var prepare = (project.MuteSection.Items.Count > 0)
                ? (((project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value != 0)
                    ? project.MuteSection.Items.Count
                    : project.MuteSection.Items.Count - 1))
                : 0;

            //トレース時にブレークされるので少し冗長に書く。
            int _prepare;
            // prepare is turned into the minimum voice count that must be exceeded. With surviving
            // mute items the last voice item may be removed even if it is the only one. With none,
            // the voice count must be at least 2, so one voice section always remains.
            if (prepare > 0)
            {
                _prepare = 0;
            }
            else
            {
                _prepare = 1;
            }
            prepare = _prepare;
            // Only a last voice item with an empty path and zero mute counts as a placeholder. Its
            // Factor is saved so ReLoadEmpty can recreate it with the same value.
            if ((project.VoiceSection.Items.Count > prepare) &&
                (project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Path.Value == string.Empty) &&
                (project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Mute.Value == 0))
            {
                result.IsRemoveVoiceSection = true;
                result.VoiceSectionFactor = project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Factor.Value;
                project.RemoveVoiceSection(project.VoiceSection.Items.Count - 1);
            }
            // A trailing mute item with Mute 0 counts as a placeholder. ReLoadEmpty re-adds it
            // with mute 0 and the chip's default play speed.
            if ((project.MuteSection.Items.Count > 0) &&
                (project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0))
            {
                result.IsRemoveMuteSection = true;
                project.RemoveMuteSection(project.MuteSection.Items.Count - 1);
            }

            // In each enabled first-page table with more than one step, a last step without a
            // section is removed, and its SentenceNO is stored under the table key. A table never
            // loses its only step.
            foreach (var tabel in project.Sentences.Items)
            {
                if ((tabel.Value.Enabled == true) && (tabel.Value.Count > 1) &&
                    (project.Sentences[tabel.Key][tabel.Value.Count - 1].Section.Value == null))
                {
                    result.Sentences.Add(tabel.Key,
                        project.Sentences[tabel.Key][tabel.Value.Count - 1].SentenceNO);
                    project.RemoveStep(tabel.Key, tabel.Value.Count - 1);
                }
            }
            // Same trimming for the second-page tables, recorded in Sentences_2nd.
            foreach (var tabel in project.Sentences_Page2.Items)
            {
                if ((tabel.Value.Enabled == true) && (tabel.Value.Count > 1) &&
                    (project.Sentences_Page2[tabel.Key][tabel.Value.Count - 1].Section.Value == null))
                {
                    result.Sentences_2nd.Add(tabel.Key,
                        project.Sentences_Page2[tabel.Key][tabel.Value.Count - 1].SentenceNO);
                    project.RemoveStep_Page2(tabel.Key, tabel.Value.Count - 1);
                }
            }

            // Removing steps can leave pin ranges or the POP sentence pointing at sentence numbers
            // that no longer exist, so those references are reset.
            ChangedRange(project);

            return result;
        }

        /// <summary>
        /// Sets to -1 any enabled pin range, second-page pin range, or POP sentence whose value is
        /// not in its SentenceList. The sentence checks later report -1 as SteppingWrong, or
        /// SpecialInputWrong for the one-point controller.
        /// </summary>
        protected override void ChangedRange(QSpeechProject project)
        {
            // Only pin types present in project.Pins are considered, and disabled ranges keep
            // their value even when it is out of the list.
            foreach (var pinType in Enum.GetValues(typeof(PinType))
                .Cast<PinType>()
                .Where(pinType => project.Pins.ContainsKey(pinType) == true
                    && project.Pins[pinType].Range.SentenceList.Contains(project.Pins[pinType].Range.Value)
                    == false
                    && project.Pins[pinType].Range.Enabled == true))
            {
                project.Pins[pinType].Range.Value = -1;
            }
            if (!project.Sentences.POPSentence.SentenceList.Contains(project.Sentences.POPSentence.Value)
                && project.Sentences.POPSentence.Enabled == true)
            {
                project.Sentences.POPSentence.Value = -1;
            }

            foreach (var pinType in Enum.GetValues(typeof(PinType))
                .Cast<PinType>()
                .Where(pinType => project.Pins.ContainsKey(pinType))
                .Where(pinType => project.Pins[pinType].Range_2nd.SentenceList.Contains(project.Pins[pinType].Range_2nd.Value)
                    == false
                    && project.Pins[pinType].Range_2nd.Enabled == true))
            {
                project.Pins[pinType].Range_2nd.Value = -1;
            }
            if (!project.Sentences_Page2.POPSentence.SentenceList.Contains(project.Sentences_Page2.POPSentence.Value)
                && project.Sentences_Page2.POPSentence.Enabled == true)
            {
                project.Sentences_Page2.POPSentence.Value = -1;
            }
        }

        /// <summary>
        /// Reverses BuildRemoveEmpty using its BuildRemoveResult. Each entry is re-added only while
        /// its section or table is below its maximum, so a restore never goes past the limits.
        /// </summary>
        protected override void ReLoadEmpty(QSpeechProject project, BuildRemoveResult result)
        {
            // The voice section is recreated with the Factor saved at removal. The mute section is
            // recreated with mute 0 and the chip default play speed, not the removed item's
            // values.
            if (result.IsRemoveVoiceSection && project.VoiceSection.Max > project.VoiceSection.Items.Count)
            {
                project.AddVoiceSection(result.VoiceSectionFactor);
            }
            if (result.IsRemoveMuteSection && project.MuteSection.Max > project.MuteSection.Items.Count)
            {
                project.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(project));
            }

            foreach (var tabel in project.Sentences.Items)
            {
                if (result.Sentences.ContainsKey(tabel.Key) &&
                    (project.Sentences[tabel.Key].MaxStepCount > tabel.Value.Count))
                {
                    // If the saved SentenceNO matches the current last step's, the restored step
                    // continues that sentence and is always added. Otherwise it would start
                    // another sentence, so it is added only while SentenceCount is below
                    // MaxSentenceCount. For example, with MaxSentenceCount 4 and SentenceCount 4,
                    // a step with a new number is not restored.
                    if (result.Sentences[tabel.Key] ==
                        project.Sentences[tabel.Key][project.Sentences[tabel.Key].Count - 1].SentenceNO)
                    {
                        project.AddStep(tabel.Key,
                            result.Sentences[tabel.Key]);
                    }
                    else
                    {
                        if (project.Sentences[tabel.Key].MaxSentenceCount > project.Sentences[tabel.Key].SentenceCount)
                        {
                            project.AddStep(tabel.Key,
                                result.Sentences[tabel.Key]);
                        }
                    }
                }
            }
            // Same restore logic for the second-page tables, using Sentences_2nd and
            // AddStep_Page2.
            foreach (var tabel in project.Sentences_Page2.Items)
            {
                if (result.Sentences_2nd.ContainsKey(tabel.Key) &&
                    (project.Sentences_Page2[tabel.Key].MaxStepCount > tabel.Value.Count))
                {
                    if (result.Sentences_2nd[tabel.Key] ==
                        project.Sentences_Page2[tabel.Key][project.Sentences_Page2[tabel.Key].Count - 1].SentenceNO)
                    {
                        project.AddStep_Page2(tabel.Key,
                            result.Sentences_2nd[tabel.Key]);
                    }
                    else
                    {
                        if (project.Sentences_Page2[tabel.Key].MaxSentenceCount > project.Sentences_Page2[tabel.Key].SentenceCount)
                        {
                            project.AddStep_Page2(tabel.Key,
                                result.Sentences_2nd[tabel.Key]);
                        }
                    }
                }
            }
        }

        #region SentencesSectionFail

        /// <summary>
        /// Subclass check, run after the voice and mute section checks and before the sentence
        /// section checks. Returning false stops the build.
        /// </summary>
        protected abstract Boolean SentencesCountFail(Window window, QSpeechProject project, BuildRemoveResult result);

        /// <summary>
        /// Subclass check, run after both sentence checks and before the LVR voltage check.
        /// </summary>
        protected abstract Boolean POPInterruptFail(Window window, QSpeechProject project, BuildRemoveResult result);

        /// <summary>
        /// Subclass check, run after both section checks and before the used-section checks.
        /// </summary>
        protected abstract Boolean OverMaxSentencesFail(Window window, QSpeechProject project, BuildRemoveResult result);

        /// <summary>
        /// Creates SentencesUsedStatus with a false entry for each sentence of each enabled
        /// first-page table, then fails on the first step that has no section. Disabled tables get
        /// no entry, so later checks skip them.
        /// </summary>
        protected Boolean SentencesSectionFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            SentencesUsedStatus = new Dictionary<StepTableType, List<bool>>();
            foreach (var tabel in project.Sentences.Items
                .Where(tabel => project.Sentences[tabel.Key].Enabled == true))
            {
                SentencesUsedStatus.Add(tabel.Key,
                    new List<bool>(new Boolean[project.Sentences[tabel.Key].SentenceCount]));
                // On failure, the step's row is selected in the grid that matches the table type,
                // at column 3. The entries removed for the build are restored, and the message
                // names the table and the zero-padded step index, for example step 7 appears as
                // "007".
                foreach (var step in tabel.Value.Where(step => step.Section.Value == null))
                {
                    var tabItem = TabItemFocus(window, MenuItemType.Sentences);
                    if (tabItem != null)
                    {
                        DataGrid stepDataGridPanel;
                        switch (tabel.Value.TableType)
                        {
                            case StepTableType.Oky2:
                                stepDataGridPanel = tabItem.GetFirstChildOfTypes<NY3Oky2StepDataGridPanel>();
                                break;
                            case StepTableType.IO1:
                                stepDataGridPanel = tabItem.GetFirstChildOfTypes<NY3Io1StepDataGridPanel>();
                                break;
                            case StepTableType.Oky1:
                            default:
                                stepDataGridPanel = tabItem.GetFirstChildOfTypes<NY3Oky1StepDataGridPanel>();
                                break;
                        }
                        // The cell is selected only when the tab could be focused. The restore and
                        // the message still happen when it could not.
                        GuiFactory.ChangeDataGridCurrentCell(stepDataGridPanel, step.StepIndex, 3);
                    }
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window,
                        ErrorCode.SectionWrong,
                        tabel.Value.Text,
                        string.Format("{0:000}", step.StepIndex));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Second-page version of SentencesSectionFail. It builds SentencesUsedStatus_2nd and
        /// chooses only between the Oky2 and Oky1 grids; every other table type, IO1 included, uses
        /// the Oky1 grid.
        /// </summary>
        protected virtual Boolean Sentences_2ndSectionFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            SentencesUsedStatus_2nd = new Dictionary<StepTableType, List<bool>>();
            foreach (var tabel in project.Sentences_Page2.Items
                .Where(tabel => project.Sentences_Page2[tabel.Key].Enabled == true))
            {
                SentencesUsedStatus_2nd.Add(tabel.Key,
                    new List<bool>(new Boolean[project.Sentences_Page2[tabel.Key].SentenceCount]));
                foreach (var step in tabel.Value.Where(step => step.Section.Value == null))
                {
                    var tabItem = TabItemFocus(window, MenuItemType.Sentences_2nd);
                    if (tabItem != null)
                    {
                        DataGrid stepDataGridPanel;
                        switch (tabel.Value.TableType)
                        {
                            case StepTableType.Oky2:
                                stepDataGridPanel = tabItem.GetFirstChildOfTypes<NY3Oky2StepDataGridPanel>();
                                break;
                            case StepTableType.Oky1:
                            default:
                                stepDataGridPanel = tabItem.GetFirstChildOfTypes<NY3Oky1StepDataGridPanel>();
                                break;
                        }
                        GuiFactory.ChangeDataGridCurrentCell(stepDataGridPanel, step.StepIndex, 3);
                    }
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window,
                        ErrorCode.SectionWrong,
                        tabel.Value.Text,
                        string.Format("{0:000}", step.StepIndex));
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region SentencesSentenceFail

        /// <summary>
        /// Marks which first-page sentences the enabled pin ranges reach, failing first on any
        /// enabled range still at -1. It then passes on to POPSentenceFail, which adds the POP
        /// sentence and requires every sentence to be marked.
        /// </summary>
        protected virtual Boolean SentencesSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            // Enum values are cast to Object and back, so every PinType is tested against
            // project.Pins before its range is read.
            foreach (PinType pinType in Enum.GetValues(typeof(PinType))
                .Cast<Object>()
                .Where(pinType => project.Pins.ContainsKey((PinType)pinType)
                    && project.Pins[(PinType)pinType].Range.Enabled == true))
            {
                if (project.Pins[pinType].Range.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    if (pinType != PinType.OnePointController)
                    {
                        MessageBoxFactory.MessageBoxShow(window,
                            ErrorCode.SteppingWrong,
                            project.Pins[pinType].Text,
                            string.Empty);
                    }
                    else
                    {
                        // The one-point controller is reported with the text of its selected
                        // trigger function, which needs the pin to be an NY3Pin.
                        MessageBoxFactory.MessageBoxShow(window,
                            ErrorCode.SpecialInputWrong,
                            project.Pins[pinType].Text,
                            ((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.List
                                [((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.Value].Text,
                            string.Empty);
                    }
                    return false;
                }
                switch (pinType)
                {
                    // The one-point controller uses a block of Oky1 sentences from 0 up to and
                    // including its value. For example, value 3 marks sentences 0, 1, 2 and 3.
                    // Nothing is marked if the Oky1 table is missing or has no more entries than
                    // the value.
                    case PinType.OnePointController:
                        if (SentencesUsedStatus.ContainsKey(StepTableType.Oky1) == true
                            && (SentencesUsedStatus[StepTableType.Oky1].Count > project.Pins[pinType].Range.Value))
                        {
                            for (int i = 0; i <= (project.Pins[pinType].Range.Value); i++)
                            {
                                SentencesUsedStatus[StepTableType.Oky1][i] = true;
                            }
                        }
                        break;
                    case PinType.EVALARM:
                    case PinType.PIN0:
                    case PinType.DONE_TO:
                    case PinType.IO1SDA:
                        // These pins each use one sentence, in the table named by their range's
                        // SentenceType. Out-of-range values are skipped instead of throwing.
                        if (SentencesUsedStatus.ContainsKey(project.Pins[pinType].Range.SentenceType.Value) == true
                            && (SentencesUsedStatus[project.Pins[pinType].Range.SentenceType.Value].Count > project.Pins[pinType].Range.Value))
                        {
                            SentencesUsedStatus[project.Pins[pinType].Range.SentenceType.Value]
                                [project.Pins[pinType].Range.Value] = true;
                        }
                        break;
                    // Other pin types reach no sentence, so they only take part in the -1 check.
                    default:
                        break;
                }
            }

            if (POPSentenceFail(window, project, result) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fails when an enabled POP sentence is still -1. It then marks the POP sentence as used
        /// and fails if any sentence in any enabled first-page table is still unmarked. For
        /// example, a 4-sentence table reached only at 0, 1 and 2 fails on sentence 3.
        /// </summary>
        protected virtual Boolean POPSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            if (project.Sentences.POPSentence.Enabled == true)
            {
                if (project.Sentences.POPSentence.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.SteppingWrong, "POP", string.Empty);
                    return false;
                }

                if (SentencesUsedStatus.ContainsKey(project.Sentences.POPSentence.SentenceType.Value) == true
                    && (SentencesUsedStatus[project.Sentences.POPSentence.SentenceType.Value].Count > project.Sentences.POPSentence.Value))
                {
                    SentencesUsedStatus[project.Sentences.POPSentence.SentenceType.Value][project.Sentences.POPSentence.Value] = true;
                }
            }
            if (SentencesUsedStatus.SelectMany(thisSentences => thisSentences.Value).Any(sentencesUsed => sentencesUsed == false))
            {
                TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SteppingDelete);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Second-page version of the pin and POP checks, combined in one method. Messages carry
        /// the " (2nd Mode)" suffix, and every second-page sentence must be reached by a pin range
        /// or the POP sentence.
        /// </summary>
        protected virtual Boolean Sentences_2ndSentenceFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            foreach (PinType pinType in Enum.GetValues(typeof(PinType))
                .Cast<Object>()
                .Where(pinType => project.Pins.ContainsKey((PinType)pinType)
                    && project.Pins[(PinType)pinType].Range_2nd.Enabled == true))
            {
                if (project.Pins[pinType].Range_2nd.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd);
                    ReLoadEmpty(project, result);
                    if (pinType != PinType.OnePointController)
                    {
                        MessageBoxFactory.MessageBoxShow(window,
                            ErrorCode.SteppingWrong,
                            project.Pins[pinType].Text,
                            " (2nd Mode)");
                    }
                    else
                    {
                        MessageBoxFactory.MessageBoxShow(window,
                            ErrorCode.SpecialInputWrong,
                            project.Pins[pinType].Text,
                            ((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.List
                                [((NY3Pin)project.Pins[pinType]).InputOption.TriggerFunction.Value].Text,
                            " (2nd Mode)");
                    }
                    return false;
                }
                switch (pinType)
                {
                    case PinType.OnePointController:
                        if (SentencesUsedStatus_2nd.ContainsKey(StepTableType.Oky1) == true
                            && (SentencesUsedStatus_2nd[StepTableType.Oky1].Count > project.Pins[pinType].Range_2nd.Value))
                        {
                            for (int i = 0; i <= (project.Pins[pinType].Range_2nd.Value); i++)
                            {
                                SentencesUsedStatus_2nd[StepTableType.Oky1][i] = true;
                            }
                        }
                        break;
                    case PinType.EVALARM:
                    case PinType.PIN0:
                    case PinType.DONE_TO:
                    case PinType.IO1SDA:
                        if (SentencesUsedStatus_2nd.ContainsKey(project.Pins[pinType].Range_2nd.SentenceType.Value) == true
                            && (SentencesUsedStatus_2nd[project.Pins[pinType].Range_2nd.SentenceType.Value].Count > project.Pins[pinType].Range_2nd.Value))
                        {
                            SentencesUsedStatus_2nd[project.Pins[pinType].Range_2nd.SentenceType.Value]
                                [project.Pins[pinType].Range_2nd.Value] = true;
                        }
                        break;
                    default:
                        break;
                }
            }

            if (project.Sentences_Page2.POPSentence.Enabled == true)
            {
                if (project.Sentences_Page2.POPSentence.Value == -1)
                {
                    TabItemFocus(window, MenuItemType.Sentences_2nd);
                    ReLoadEmpty(project, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.SteppingWrong, "POP", " (2nd Mode)");
                    return false;
                }

                if (SentencesUsedStatus_2nd.ContainsKey(project.Sentences_Page2.POPSentence.SentenceType.Value) == true
                    && (SentencesUsedStatus_2nd[project.Sentences_Page2.POPSentence.SentenceType.Value].Count
                    > project.Sentences_Page2.POPSentence.Value))
                {
                    SentencesUsedStatus_2nd[project.Sentences_Page2.POPSentence.SentenceType.Value]
                        [project.Sentences_Page2.POPSentence.Value] = true;
                }
            }
            // Any unmarked second-page sentence fails the build with SteppingDelete, after the
            // Sentences_2nd tab is focused and the removed entries are restored.
            if (SentencesUsedStatus_2nd.SelectMany(thisSentences => thisSentences.Value).Any(sentencesUsed => sentencesUsed == false))
            {
                TabItemFocus(window, MenuItemType.Sentences_2nd);
                ReLoadEmpty(project, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.SteppingDelete);
                return false;
            }
            return true;
        }

        #endregion

        #region SpecialFail、SpecialWarning

        /// <summary>
        /// Last check in CheckProjectFormat. By default it always passes, and subclasses override
        /// it to add chip-specific failures.
        /// </summary>
        protected virtual Boolean SpecialFail(Window window, QSpeechProject project, BuildRemoveResult result)
        {
            return true;
        }

        /// <summary>
        /// Called only after a successful build. The default does nothing.
        /// </summary>
        protected virtual void SpecialWarning(Window window, QSpeechProject project) { }

        #endregion
    }
}
