/*
 * Checks and builds a QSpeech project for the NY4 chip family by overriding the build hooks of
 * absBuildCommand. BuildRemoveEmpty trims trailing placeholder entries (a blank last voice
 * section, a zero last mute section, a last step with no section) and returns what it removed in a
 * BuildRemoveResult. Every check takes that result and, when it fails, passes it to ReLoadEmpty to
 * put those entries back before it shows its error. CheckProjectFormat runs the checks in a fixed
 * order: the two section checks create the SentencesUsedStatus maps, and the later sentence checks
 * fill in and scan those maps. Build runs project.Build on a background task behind a modal
 * progress dialog and reports whether a bin file came out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Audio;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;

namespace Quaneno.QSpeech.Command
{
    /// <summary>
    /// The sentence-usage maps are held on the instance so that state carries from one check method
    /// to the next during a single CheckProjectFormat pass.
    /// </summary>
    public class NY4BuildCommand : absBuildCommand
    {
        /// <summary>
        /// Holds one flag per sentence number for each enabled first-page step table.
        /// SentencesSectionFail creates it with every flag false, and SentencesSentenceFail sets
        /// the flags. Any flag still false means no trigger selects that sentence.
        /// </summary>
        protected Dictionary<StepTableType, List<bool>> SentencesUsedStatus { get; private set; }

        /// <summary>
        /// The page-2 counterpart of SentencesUsedStatus. Sentences_2ndSectionFail creates it and
        /// Sentences_2ndSentenceFail fills in and scans it.
        /// </summary>
        protected Dictionary<StepTableType, List<bool>> SentencesUsedStatus_2nd { get; private set; }

        internal NY4BuildCommand(Quaneno.QSpeech.Gui.ViewModel viewModel)
            : base(viewModel)
        {
        }

        /// <summary>
        /// Stops at the first failing check and returns false. Each failing step restores the
        /// trimmed entries and shows its own message, so callers only need the bool. The section
        /// checks must run before the sentence checks, because those read the usage maps that the
        /// section checks rebuild.
        /// </summary>
        protected override bool CheckProjectFormat(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            // IxbeZo chips (their build writes assembly, not Q-Code) get default(Version) as the
            // compiler requirement, so the null test below can skip the compiler check for them.
            // Other series need compiler 3.11 or later.
            Quaneno.Core.Version checkVersion = project.Chip.ICSeries == Core.ChipSeries.IxbeZo ? default(Quaneno.Core.Version) : new Quaneno.Core.Version(3, 11, 0, 0);
            // The SPE_HW tool needs at least 2.36 on IxbeZo chips and 2.16 on the others.
            Quaneno.Core.Version checkVersion_HW = project.Chip.ICSeries == Core.ChipSeries.IxbeZo ? new Quaneno.Core.Version(2, 36, 0, 0) : new Quaneno.Core.Version(2, 16, 0, 0);

            IToolInfo toolInfo;

            if (checkVersion != null)
            {
                // Only major and minor take part in the comparison, so build and revision numbers
                // are ignored. For example, an installed 3.10 against a required 3.11 compares
                // negative and fails, and so does a missing tool.
                if (!ToolInfoManager.TryGetInfo(ToolId.NYL_Compiler, out toolInfo) || toolInfo.Version.CompareTo(checkVersion.Major, checkVersion.Minor) < 0)
                {
                    this.ReLoadEmpty(project, result);
                    // The tool name comes from the found tool info, or from the ToolId when no
                    // info was returned. The version is written as "{0:D}.{1:D2}", so 3.11 shows
                    // as "3.11" and a minor of 5 would show as "x.05".
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.NEED_COMPILER_VERSION, new object[] { toolInfo == null ? ToolId.NYL_Compiler.GetDescription() : toolInfo.Id.GetDescription(), string.Format("{0:D}.{1:D2}", checkVersion.Major, checkVersion.Minor), });
                    return false;
                }
            }
            // Both branches above assign a new Version, so this SPE_HW check runs for every chip
            // series.
            if (checkVersion_HW != null)
            {
                if (!ToolInfoManager.TryGetInfo(ToolId.SPE_HW, out toolInfo) || toolInfo.Version.CompareTo(checkVersion_HW.Major, checkVersion_HW.Minor) < 0)
                {
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.NEED_COMPILER_VERSION, new object[] { toolInfo == null ? ToolId.SPE_HW.GetDescription() : toolInfo.Id.GetDescription(), string.Format("{0:D}.{1:D2}", checkVersion_HW.Major, checkVersion_HW.Minor), });
                    return false;
                }
            }

            if (!this.ClientFail(window, project, result))
            {
                return false;
            }
            // The client name must pass the validator. The string passed to the message is the
            // only argument it receives.
            if (!Quaneno.Tools.NyasmClientNameValidator.Validate(project.Info.Client.Value))
            {
                this.ReLoadEmpty(project, result);
                Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_CLIENT_NAME, new object[] { "\\/=\"", });
                return false;
            }
            if (!this.VoiceSectionFail(window, project, result))
            {
                return false;
            }
            if (!this.MuteSectionFail(window, project, result))
            {
                return false;
            }
            if (!this.SentencesSectionFail(window, project, result))
            {
                return false;
            }
            if (!this.Sentences_2ndSectionFail(window, project, result))
            {
                return false;
            }
            if (!this.OverMaxSentencesFail(window, project, result))
            {
                return false;
            }
            if (!this.VoiceSectionUsedFail(window, project, result))
            {
                return false;
            }
            if (!this.MuteSectionUsedFail(window, project, result))
            {
                return false;
            }
            if (!this.SentencesSentenceFail(window, project, result))
            {
                return false;
            }
            if (!this.Sentences_2ndSentenceFail(window, project, result))
            {
                return false;
            }
            if (!this.POPInterruptFail(window, project, result))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// If the project option is not an NY4Option, this returns false without restoring anything
        /// or showing a message.
        /// </summary>
        protected bool POPInterruptFail(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            Core.NY4Option option = project.Option as Core.NY4Option;
            if (option == null)
            {
                return false;
            }

            if (option.POPInterrupt.Value == SwitchType.ON)
            {
                // All() is true for an empty pin collection. With the POP interrupt on and no pins
                // at all, this check fails just as it does when every pin is ADNOMAL.
                if (project.Pins.All(pin => pin.Value.IO.Value == PinIoModeType.ADNOMAL))
                {
                    // Brings the IO tab forward so the user sees the pins the message refers to.
                    this.TabItemFocus(window, Core.MenuItemType.Ios);
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_45, new object[] { });
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the Building flag for the whole call, and the finally block clears it. The modal
        /// dialog owns the cancellation token. Its Cancel drives the token, and the task closes the
        /// dialog when it finishes. Returns false on any error, on cancel, or when no bin file
        /// exists afterwards.
        /// </summary>
        protected override bool Build(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            try
            {
                this.ViewModel.Building = true;
                // This value is captured by the task's closure. The task's error path clears it
                // through the dispatcher, and the check after ShowDialog and the final return read
                // it.
                bool checkProjectStatus = true;
                var cancellationTokenSource = new CancellationTokenSource();
                var progressBarDialog = new Quaneno.Gui.Wpf.ProgressBarDialog(cancellationTokenSource)
                {
                    Title = Factory.GuiFactory.GetXmlDataProviderString(this.ViewModel.XmlLanguageDataProvider, "//BuildProgressingTitle"),
                    Owner = window,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                    ProgressingText = Factory.GuiFactory.GetXmlDataProviderString(this.ViewModel.XmlLanguageDataProvider, "//BuildProgressingText"),
                    CanClose = true
                };
                // Forwards the project's progress events straight to the dialog's own handler.
                project.ProgressChanged += progressBarDialog.ProgressValueChanged;
                // 建檔
                var qcPath = string.Empty;
                try
                {
                    var projectDirectoryPath = System.IO.Path.GetDirectoryName(this.ViewModel.ProjectStatus.ProjectPath);
                    // All outputs sit beside the project file with new extensions: a project
                    // "dir/demo.ext" gives "dir/demo.qc", "dir/demo.htm" and "dir/demo" plus the
                    // Bin extension.
                    qcPath = System.IO.Path.ChangeExtension(this.ViewModel.ProjectStatus.ProjectPath, "qc");

                    var htmFilePath = System.IO.Path.ChangeExtension(qcPath, "htm");
                    var binFilePath = System.IO.Path.ChangeExtension(qcPath, FileType.Bin.GetFileTypeExtension());
                    // The body runs on a worker thread. It copies the view model's culture onto
                    // that thread so that messages produced during the build use the user's
                    // language.
                    var task = new Task(() =>
                    {
                        System.Threading.Thread.CurrentThread.CurrentCulture = this.ViewModel.CultureInfo;
                        System.Threading.Thread.CurrentThread.CurrentUICulture = this.ViewModel.CultureInfo;

                        try
                        {
                            // Old outputs are deleted first, so the bin-file check after the build
                            // only sees a file this run produced.
                            if (System.IO.File.Exists(qcPath))
                            {
                                System.IO.File.Delete(qcPath);
                            }
                            if (System.IO.File.Exists(htmFilePath))
                            {
                                System.IO.File.Delete(htmFilePath);
                            }
                            if (System.IO.File.Exists(binFilePath))
                            {
                                System.IO.File.Delete(binFilePath);
                            }
                            // The build raises progress on the worker thread, so this handler
                            // sends the percentage to the dialog's dispatcher before it touches
                            // the progress bar.
                            project.ProgressChanged += (sender, args) =>
                            {
                                progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() => { progressBarDialog.ProgressBarValue = args.ProgressPercentage; }));
                            };
                            // A cancel requested before or after project.Build becomes an ERROR_12
                            // exception. The catch below then handles it like any other failure.
                            if (cancellationTokenSource.Token.IsCancellationRequested)
                            {
                                throw new Exception(Core.Factory.MessageFactory.GetMessage(Core.Collection.ErrorCode.ERROR_12, new object[] { }));
                            }
                            // 開始BUILD
                            project.Build(this.ViewModel.ProjectStatus.ProjectPath, this.ViewModel.ProjectStatus.GenerateBuildConfig, cancellationTokenSource.Token);

                            if (cancellationTokenSource.Token.IsCancellationRequested)
                            {
                                throw new Exception(Core.Factory.MessageFactory.GetMessage(Core.Collection.ErrorCode.ERROR_12, new object[] { }));
                            }
                            // On success, closing at Send priority ends the dialog's modal loop so
                            // ShowDialog returns.
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(progressBarDialog.EnforceClose), System.Windows.Threading.DispatcherPriority.Send);
                        }
                        catch (Exception e)
                        {
                            // This code runs off the UI thread, so all UI work and the status flag
                            // change are queued to the dialog's dispatcher. The dialog closes
                            // first, then the trimmed entries are restored and the exception text
                            // is shown.
                            progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() =>
                            {
                                progressBarDialog.EnforceClose();
                                checkProjectStatus = false;
                                this.ReLoadEmpty(project, result);
                                Factory.MessageBoxFactory.ErrorMessageBoxShow(window, e.Message, System.Windows.MessageBoxButton.OK);
                            }), System.Windows.Threading.DispatcherPriority.Send);
                        }
                        finally
                        {
                            // The HTML checklist is created whenever a bin file exists, including
                            // after an error or cancel during a build that had already written it.
                            if (System.IO.File.Exists(binFilePath))
                            {
                                Quaneno.Bin.Html.HtmlManager.GenerateHtml(binFilePath, htmFilePath, new Quaneno.Bin.Html.CheckListConfig(null, ToolId.NYH));
                            }
                        }
                    }, cancellationTokenSource.Token);

                    // Starting the task only after the dialog has rendered makes sure the dialog
                    // is already showing before the task can close it or post progress to it.
                    progressBarDialog.ContentRendered += (sender, args) =>
                    {
                        task.Start();
                    };
                    // Blocks the UI thread here until the task, or the user, closes the dialog.
                    progressBarDialog.ShowDialog();
                }
                catch (Exception ex)
                {
                    // Catches failures that happen on the UI thread while setting up the paths,
                    // the task or the dialog. Exceptions inside the task are handled in its own
                    // catch and do not reach here.
                    progressBarDialog.EnforceClose();
                    checkProjectStatus = false;
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.ErrorMessageBoxShow(window, ex.Message, System.Windows.MessageBoxButton.OK);
                }
                // A build can report success without leaving a bin file, and an empty qcPath means
                // the path setup never finished. Both are treated as ERROR_17 and return false.
                if (checkProjectStatus && (string.IsNullOrEmpty(qcPath) || !System.IO.File.Exists(System.IO.Path.ChangeExtension(qcPath, FileType.Bin.GetFileTypeExtension()))))
                {
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_17, new object[] { });
                    window.IsEnabled = true;
                    return false;
                }

            return checkProjectStatus;
        }
        finally
        {
            // Clears the Building flag even when an exception escapes the build path.
            this.ViewModel.Building = false;
        }
        }

        /// <summary>
        /// Each trimmed item is recorded in the returned result, so ReLoadEmpty can restore exactly
        /// what was taken out.
        /// </summary>
        protected override Core.BuildRemoveResult BuildRemoveEmpty(Core.QSpeechProject project)
        {
            var buildRemoveResult = new Core.BuildRemoveResult();
            // VoiceSection 檢查
            var stopMuteSectionCount = project.MuteSection.Items.Count;
            // A trailing mute section with Mute 0 is a placeholder, so it is not counted as a real
            // mute section.
            if (stopMuteSectionCount > 0 && project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0)
            {
                stopMuteSectionCount--;
            }

            // The last voice section may only be removed when more than this many voice sections
            // exist. For example, mute items [5, 0] count as 1, so this is 0 and even a single
            // blank voice section is removed. Mute items [0] count as 0, so this is 1 and at least
            // two voice sections are needed. Either way, at least one real voice or mute section
            // is left.
            var playMuteSectionCount = stopMuteSectionCount > 0 ? 0 : 1;

            if (project.VoiceSection.Items.Count > playMuteSectionCount && project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Path.Value == string.Empty && project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Mute.Value == 0)
            {
                buildRemoveResult.IsRemoveVoiceSection = true;
                // The factor is saved so that ReLoadEmpty can recreate the voice section with the
                // same factor.
                buildRemoveResult.VoiceSectionFactor = project.VoiceSection.Items[project.VoiceSection.Items.Count - 1].Factor.Value;
                project.RemoveVoiceSection(project.VoiceSection.Items.Count - 1);
            }
            // MuteSection 檢查
            if (project.MuteSection.Items.Count > 0 && project.MuteSection.Items[project.MuteSection.Items.Count - 1].Mute.Value == 0)
            {
                // Only the fact that it was removed is recorded. ReLoadEmpty re-adds it with Mute
                // 0 and the chip's default play speed.
                buildRemoveResult.IsRemoveMuteSection = true;
                project.RemoveMuteSection(project.MuteSection.Items.Count - 1);
            }
            // Sentences檢查
            foreach (var stepTableElement in project.Sentences.Items)
            {
                // Only enabled tables with more than one step are trimmed, so a table's only step
                // is kept even when it has no section.
                if (stepTableElement.Value.Enabled && stepTableElement.Value.Count > 1)
                {
                    var lastStep = project.Sentences[stepTableElement.Key][stepTableElement.Value.Count - 1];
                    if (lastStep.Section.Value == null)
                    {
                        // The removed step's sentence number is stored under its table key, so
                        // ReLoadEmpty can tell whether putting it back would join an existing
                        // sentence or recreate one.
                        buildRemoveResult.Sentences.Add(stepTableElement.Key, lastStep.SentenceNO);
                        project.RemoveStep(stepTableElement.Key, stepTableElement.Value.Count - 1);
                    }
                }
            }

            // Sentences_Page 檢查
            foreach (var stepTableElement in project.Sentences_Page2.Items)
            {
                // Page 2 follows the same rule, and its removed steps go into the separate
                // Sentences_2nd record.
                if (stepTableElement.Value.Enabled && stepTableElement.Value.Count > 1)
                {
                    var lastStep = project.Sentences_Page2[stepTableElement.Key][stepTableElement.Value.Count - 1];
                    if (lastStep.Section.Value == null)
                    {
                        buildRemoveResult.Sentences_2nd.Add(stepTableElement.Key, lastStep.SentenceNO);
                        project.RemoveStep_Page2(stepTableElement.Key, stepTableElement.Value.Count - 1);
                    }
                }
            }
            // Removing steps can shrink the sentence lists, so selections that pointed at
            // sentences that are now gone must be cleared.
            this.ChangedRange(project);

            return buildRemoveResult;
        }

        /// <summary>
        /// Every range or POP selection whose value is no longer in its SentenceList is reset to
        /// -1. The sentence checks later report -1 as "nothing selected".
        /// </summary>
        protected override void ChangedRange(Core.QSpeechProject project)
        {
            // OKY1
            if (((Core.NY4Option)project.Option).Oky1Select.Value == SwitchType.ON)
            {
                // The OKY1 pin is the one named by Oky1Select.Key, and its range is reset whatever
                // its Enabled state is. For example, with SentenceList {0, 1, 2} a Value of 3
                // becomes -1.
                if (!project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range.SentenceList.Contains(project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range.Value))
                {
                    project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range.Value = -1;
                }
            }

            // OKY1 (2nd)
            if (((Core.NY4Option)project.Option).Oky2Select.Value == SwitchType.ON)
            {
                if (!project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range.SentenceList.Contains(project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range.Value))
                {
                    project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range.Value = -1;
                }
            }

            // Every PinType value is tried. Values with no pin in the project are skipped by the
            // ContainsKey filter.
            var pinTypeValues = Enum.GetValues(typeof(PinType)).Cast<PinType>();

            // 自身 
            foreach (var pinType in pinTypeValues.Where(pinType => project.Pins.ContainsKey(pinType)).Where(pinType => !project.Pins[pinType].Range.SentenceList.Contains(project.Pins[pinType].Range.Value) && project.Pins[pinType].Range.Enabled))
            {
                // Unlike the OKY pins above, only enabled ranges are reset here.
                project.Pins[pinType].Range.Value = -1;
            }

            // 共用
            if (!project.Sentences.POPSentence.SentenceList.Contains(project.Sentences.POPSentence.Value) && project.Sentences.POPSentence.Enabled)
            {
                project.Sentences.POPSentence.Value = -1;
            }

            // 自身 (2nd)
            foreach (var pinType in pinTypeValues.Where(pinType => project.Pins.ContainsKey(pinType)).Where(pinType => !project.Pins[pinType].Range_2nd.SentenceList.Contains(project.Pins[pinType].Range_2nd.Value) && project.Pins[pinType].Range_2nd.Enabled))
            {
                ((Core.NY4Pin)project.Pins[pinType]).Range_2nd.Value = -1;
            }

            // 共用 (2nd)
            if (!project.Sentences_Page2.POPSentence.SentenceList.Contains(project.Sentences_Page2.POPSentence.Value) && project.Sentences_Page2.POPSentence.Enabled)
            {
                // The page-2 POP selection follows the same rule as the first-page one, using the
                // page-2 sentence list.
                project.Sentences_Page2.POPSentence.Value = -1;
            }
        }

        /// <summary>
        /// Undoes BuildRemoveEmpty using the recorded result. Each re-add is guarded by the current
        /// capacity, so restoring never pushes a list past its maximum.
        /// </summary>
        protected override void ReLoadEmpty(Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            if (result.IsRemoveVoiceSection && project.VoiceSection.Max > project.VoiceSection.Items.Count)
            {
                // The voice section is recreated with the factor saved when it was removed.
                project.AddVoiceSection(result.VoiceSectionFactor);
            }
            if (result.IsRemoveMuteSection && project.MuteSection.Max > project.MuteSection.Items.Count)
            {
                // The mute section comes back as Mute 0 at the chip's default play speed, which
                // matches the kind of entry that was trimmed.
                project.AddMuteSection(0, Core.Factory.ChipFactory.GetDefaultPlaySpeed(project));
            }
            foreach (var stepTableElement in project.Sentences.Items)
            {
                // Only tables that lost a step are considered, and only while they still have room
                // for another step.
                if (result.Sentences.ContainsKey(stepTableElement.Key) && project.Sentences[stepTableElement.Key].MaxStepCount > stepTableElement.Value.Count)
                {
                    // If the recorded sentence number matches the current last step's sentence,
                    // the step rejoins that sentence and no sentence is added. Otherwise re-adding
                    // starts a sentence again, so it needs SentenceCount below MaxSentenceCount.
                    // For example, a removed step from sentence 4 goes straight back when the last
                    // step is in sentence 4, but needs sentence room when the last step is in
                    // sentence 3.
                    if (result.Sentences[stepTableElement.Key] == project.Sentences[stepTableElement.Key][project.Sentences[stepTableElement.Key].Count - 1].SentenceNO)
                    {
                        project.AddStep(stepTableElement.Key, result.Sentences[stepTableElement.Key], null);
                    }
                    else
                    {
                        if (project.Sentences[stepTableElement.Key].MaxSentenceCount > project.Sentences[stepTableElement.Key].SentenceCount)
                        {
                            project.AddStep(stepTableElement.Key, result.Sentences[stepTableElement.Key], null);
                        }
                    }
                }
            }
            // The page-2 tables are restored by the same rules from the Sentences_2nd record.
            foreach (var stepTableElement in project.Sentences_Page2.Items)
            {
                if (result.Sentences_2nd.ContainsKey(stepTableElement.Key) && project.Sentences_Page2[stepTableElement.Key].MaxStepCount > stepTableElement.Value.Count)
                {
                    if (result.Sentences_2nd[stepTableElement.Key] == project.Sentences_Page2[stepTableElement.Key][project.Sentences_Page2[stepTableElement.Key].Count - 1].SentenceNO)
                    {
                        project.AddStep_Page2(stepTableElement.Key, result.Sentences_2nd[stepTableElement.Key], null);
                    }
                    else
                    {
                        if (project.Sentences_Page2[stepTableElement.Key].MaxSentenceCount > project.Sentences_Page2[stepTableElement.Key].SentenceCount)
                        {
                            project.AddStep_Page2(stepTableElement.Key, result.Sentences_2nd[stepTableElement.Key], null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds SentencesUsedStatus from scratch and then looks for a step with no section in
        /// any enabled table. At the first such step it selects column 3 of that step's row in the
        /// grid, restores the trimmed entries and reports ERROR_22.
        /// </summary>
        protected bool SentencesSectionFail(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            this.SentencesUsedStatus = new Dictionary<StepTableType, List<bool>>();
            foreach (var stepTableElement in project.Sentences.Items.Where(tbl => project.Sentences[tbl.Key].Enabled))
            {
                // One flag per sentence, indexed by sentence number, and all false until
                // SentencesSentenceFail marks them.
                this.SentencesUsedStatus.Add(stepTableElement.Key, new List<bool>(new bool[project.Sentences[stepTableElement.Key].SentenceCount]));
                foreach (var step in  stepTableElement.Value.Where(step => step.Section.Value == null))
                {
                    // If the tab cannot be found, the grid selection is skipped but the error is
                    // still shown.
                    var tabItem = this.TabItemFocus(window, Core.MenuItemType.Sentences);
                    if (tabItem != null)
                    {
                        switch (stepTableElement.Value.TableType)
                        {
                            case StepTableType.OKY1:
                            case StepTableType.OKY2:
                                Factory.GuiFactory.ChangeDataGridCurrentCell(Factory.DependencyFactory.GetFirstChildOfTypes<Quaneno.QSpeech.Gui.NY4Oky1StepDataGridPanel>(tabItem), step.StepIndex, 3);
                                break;
                            default:
                                Factory.GuiFactory.ChangeDataGridCurrentCell(Factory.DependencyFactory.GetFirstChildOfTypes<Quaneno.QSpeech.Gui.NY4Oky1StepDataGridPanel>(tabItem), step.StepIndex, 3);
                                break;
                        }
                    }
                    this.ReLoadEmpty(project, result);
                    // The step index is zero-padded to three digits, so step 7 shows as "007".
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_22, new object[] { stepTableElement.Value.Text, string.Format("{0:000}", step.StepIndex) });
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The page-2 version, which rebuilds SentencesUsedStatus_2nd and focuses the Sentences_2nd
        /// tab.
        /// </summary>
        protected virtual bool Sentences_2ndSectionFail(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            this.SentencesUsedStatus_2nd = new Dictionary<StepTableType, List<bool>>();
            foreach (var stepTableElement in project.Sentences_Page2.Items.Where(tbl => project.Sentences_Page2[tbl.Key].Enabled))
            {
                this.SentencesUsedStatus_2nd.Add(stepTableElement.Key, new List<bool>(new bool[project.Sentences_Page2[stepTableElement.Key].SentenceCount]));
                foreach (var step in stepTableElement.Value.Where(step => step.Section.Value == null))
                {
                    var tabItem = this.TabItemFocus(window, Core.MenuItemType.Sentences_2nd);
                    if (tabItem != null)
                    {
                        switch (stepTableElement.Value.TableType)
                        {
                            case StepTableType.OKY1:
                            case StepTableType.OKY2:
                                Factory.GuiFactory.ChangeDataGridCurrentCell(Factory.DependencyFactory.GetFirstChildOfTypes<Quaneno.QSpeech.Gui.NY4Oky1StepDataGridPanel>(tabItem), step.StepIndex, 3);
                                break;
                            default:
                                Factory.GuiFactory.ChangeDataGridCurrentCell(Factory.DependencyFactory.GetFirstChildOfTypes<Quaneno.QSpeech.Gui.NY4Oky1StepDataGridPanel>(tabItem), step.StepIndex, 3);
                                break;
                        }
                    }
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_22, new object[] { stepTableElement.Value.Text, string.Format("{0:000}", step.StepIndex) });
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Marks every sentence a trigger can reach and fails if a trigger has no selection (-1) or
        /// if any sentence stays unmarked. OKY1 and OKY2 mark every sentence from 0 up to their
        /// range. Pins and POP mark only their one selected sentence.
        /// </summary>
        protected bool SentencesSentenceFail(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            // OKY1
            if (((Core.NY4Option)project.Option).Oky1Select.Value == SwitchType.ON)
            {
                if (project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                    this.ReLoadEmpty(project, result);
                    var thisPinType = ((Core.NY4Option)project.Option).Oky1Select.Key.Value;
                    // The message names the key and the text of the pin's current trigger
                    // function. The empty last argument is where the page-2 check puts " (2nd
                    // Mode)".
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_06, new object[] { "OKY1", ((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.List[((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.Value].Text, string.Empty });
                    return false;
                }
                else
                {
                    // Marking happens only when the OKY1 table is enabled (the key exists) and the
                    // range fits inside it. For example, with 3 sentences a range of 2 marks 0, 1
                    // and 2, while a range of 3 marks nothing.
                    if (this.SentencesUsedStatus.ContainsKey(StepTableType.OKY1) && this.SentencesUsedStatus[StepTableType.OKY1].Count > project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range.Value)
                    {
                        for (var index = 0; index < project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range.Value + 1; index++)
                        {
                            this.SentencesUsedStatus[StepTableType.OKY1][index] = true;
                        }
                    }
                }
            }

            // OKY2
            if (((Core.NY4Option)project.Option).Oky2Select.Value == SwitchType.ON)
            {
                if (project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                    this.ReLoadEmpty(project, result);
                    var thisPinType = ((Core.NY4Option)project.Option).Oky2Select.Key.Value;
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_06, new object[] { "OKY2", ((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.List[((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.Value].Text, string.Empty });
                    return false;
                }
                else
                {
                    // OKY2 marks its range in the OKY2 table the same way OKY1 does.
                    if (this.SentencesUsedStatus.ContainsKey(StepTableType.OKY2) && this.SentencesUsedStatus[StepTableType.OKY2].Count > project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range.Value)
                    {
                        for (var index = 0; index < project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range.Value + 1; index++)
                        {
                            this.SentencesUsedStatus[StepTableType.OKY2][index] = true;
                        }
                    }
                }
            }

            // 自身 
            foreach (var pinType in Enum.GetValues(typeof(PinType)).Cast<object>().Where(pinType => project.Pins.ContainsKey((PinType)pinType) && project.Pins[(PinType)pinType].Range.Enabled))
            {
                // Only pins present in the project with an enabled range are checked. An unset
                // range is reported with the pin's text.
                if (project.Pins[(PinType)pinType].Range.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_10, new object[] { project.Pins[(PinType)pinType].Text, string.Empty });
                    return false;
                }
                else
                {
                    // The pin's SentenceType picks which table's flags to mark. A type whose table
                    // is disabled, or a value past its end, marks nothing.
                    if (this.SentencesUsedStatus.ContainsKey(project.Pins[(PinType)pinType].Range.SentenceType.Value) && this.SentencesUsedStatus[project.Pins[(PinType)pinType].Range.SentenceType.Value].Count > project.Pins[(PinType)pinType].Range.Value)
                    {
                        this.SentencesUsedStatus[project.Pins[(PinType)pinType].Range.SentenceType.Value][project.Pins[(PinType)pinType].Range.Value] = true;
                    }
                }
            }

            // 共用
            if (project.Sentences.POPSentence.Enabled)
            {
                // The shared POP selection is checked and marked like a pin, in the table chosen
                // by its SentenceType.
                if (project.Sentences.POPSentence.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_10, new object[] { "POP", string.Empty });
                    return false;
                }
                else
                {
                    if (this.SentencesUsedStatus.ContainsKey(project.Sentences.POPSentence.SentenceType.Value) && this.SentencesUsedStatus[project.Sentences.POPSentence.SentenceType.Value].Count > project.Sentences.POPSentence.Value)
                    {
                        this.SentencesUsedStatus[project.Sentences.POPSentence.SentenceType.Value][project.Sentences.POPSentence.Value] = true;
                    }
                }
            }

            // 檢查未使用的
            if (this.SentencesUsedStatus.SelectMany(thisSentences => thisSentences.Value).Any(sentencesUsed => !sentencesUsed))
            {
                // Any enabled table with a flag still false fails. For example, an OKY1 table with
                // 4 sentences whose range is 2, and no pin or POP choosing sentence 3, leaves flag
                // 3 false and reports ERROR_14.
                this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                this.ReLoadEmpty(project, result);
                Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_14, new object[] { });
                return false;
            }
            return true;
        }

        /// <summary>
        /// The page-2 version uses Range_2nd and SentencesUsedStatus_2nd. The OKY1/OKY2 part runs
        /// only when ModeSwitch is also ON, and the messages carry the " (2nd Mode)" suffix.
        /// </summary>
        protected virtual bool Sentences_2ndSentenceFail(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            // OKY1
            if (((Core.NY4Option)project.Option).Oky1Select.Value == SwitchType.ON && ((Core.NY4Option)project.Option).ModeSwitch.Value == SwitchType.ON)
            {
                if (project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range_2nd.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                    this.ReLoadEmpty(project, result);
                    var thisPinType = ((Core.NY4Option)project.Option).Oky1Select.Key.Value;
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_06, new object[] { "OKY1", ((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.List[((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.Value].Text, " (2nd Mode)" });
                    return false;
                }
                else
                {
                    // The same inclusive 0-to-range marking as on page 1, against the page-2
                    // flags.
                    if (this.SentencesUsedStatus_2nd.ContainsKey(StepTableType.OKY1) && this.SentencesUsedStatus_2nd[StepTableType.OKY1].Count > project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range_2nd.Value)
                    {
                        for (var index = 0; index < project.Pins[((Core.NY4Option)project.Option).Oky1Select.Key.Value].Range_2nd.Value + 1; index++)
                        {
                            this.SentencesUsedStatus_2nd[StepTableType.OKY1][index] = true;
                        }
                    }
                }
            }

            // OKY2
            if (((Core.NY4Option)project.Option).Oky2Select.Value == SwitchType.ON && ((Core.NY4Option)project.Option).ModeSwitch.Value == SwitchType.ON)
            {
                if (project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range_2nd.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Alone_Matrix);
                    this.ReLoadEmpty(project, result);
                    var thisPinType = ((Core.NY4Option)project.Option).Oky2Select.Key.Value;
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_06, new object[] { "OKY2", ((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.List[((Core.NY4Pin)project.Pins[thisPinType]).InputOption.TriggerFunction.Value].Text, " (2nd Mode)" });
                    return false;
                }
                else
                {
                    if (this.SentencesUsedStatus_2nd.ContainsKey(StepTableType.OKY2) && this.SentencesUsedStatus_2nd[StepTableType.OKY2].Count > project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range_2nd.Value)
                    {
                        for (var index = 0; index < project.Pins[((Core.NY4Option)project.Option).Oky2Select.Key.Value].Range_2nd.Value + 1; index++)
                        {
                            this.SentencesUsedStatus_2nd[StepTableType.OKY2][index] = true;
                        }
                    }
                }
            }

            // 自身 
            foreach (var pinType in Enum.GetValues(typeof(PinType)).Cast<object>().Where(pinType => project.Pins.ContainsKey((PinType)pinType) && project.Pins[(PinType)pinType].Range_2nd.Enabled))
            {
                // An unset page-2 pin range focuses the Sentences_2nd tab, while the OKY errors
                // above focus Alone_Matrix.
                if (project.Pins[(PinType)pinType].Range_2nd.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Sentences_2nd);
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_10, new object[] { project.Pins[(PinType)pinType].Text, " (2nd Mode)" });
                    return false;
                }
                else
                {
                    if (this.SentencesUsedStatus_2nd.ContainsKey(project.Pins[(PinType)pinType].Range_2nd.SentenceType.Value) && this.SentencesUsedStatus_2nd[project.Pins[(PinType)pinType].Range_2nd.SentenceType.Value].Count > project.Pins[(PinType)pinType].Range_2nd.Value)
                    {
                        this.SentencesUsedStatus_2nd[project.Pins[(PinType)pinType].Range_2nd.SentenceType.Value][project.Pins[(PinType)pinType].Range_2nd.Value] = true;
                    }
                }
            }

            // 共用
            if (project.Sentences_Page2.POPSentence.Enabled)
            {
                // The page-2 POP selection is checked against, and marked in, the page-2 flags.
                if (project.Sentences_Page2.POPSentence.Value == -1)
                {
                    this.TabItemFocus(window, Core.MenuItemType.Sentences_2nd);
                    this.ReLoadEmpty(project, result);
                    Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_10, new object[] { "POP", " (2nd Mode)" });
                    return false;
                }
                else
                {
                    if (this.SentencesUsedStatus_2nd.ContainsKey(project.Sentences_Page2.POPSentence.SentenceType.Value) && this.SentencesUsedStatus_2nd[project.Sentences_Page2.POPSentence.SentenceType.Value].Count > project.Sentences_Page2.POPSentence.Value)
                    {
                        this.SentencesUsedStatus_2nd[project.Sentences_Page2.POPSentence.SentenceType.Value][project.Sentences_Page2.POPSentence.Value] = true;
                    }
                }
            }

            // 檢查未使用的
            if (this.SentencesUsedStatus_2nd.SelectMany(thisSentences => thisSentences.Value).Any(sentencesUsed => !sentencesUsed))
            {
                // Fails if any sentence in an enabled page-2 table is not reached by any page-2
                // trigger.
                this.TabItemFocus(window, Core.MenuItemType.Sentences_2nd);
                this.ReLoadEmpty(project, result);
                Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_14, new object[] { });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only enabled first-page tables are checked, against their own MaxSentenceCount. The
        /// number in the message is always the OKY1 table's maximum, whichever table went over.
        /// </summary>
        protected bool OverMaxSentencesFail(System.Windows.Window window, Core.QSpeechProject project, Core.BuildRemoveResult result)
        {
            // 句子數不得超過 
            if (project.Sentences.Items.Where(stepTable => stepTable.Value.Enabled).Any(stepTable => stepTable.Value.SentenceCount > stepTable.Value.MaxSentenceCount))
            {
                this.TabItemFocus(window, Core.MenuItemType.Sentences);
                this.ReLoadEmpty(project, result);
                Factory.MessageBoxFactory.MessageBoxShow(window, Core.Collection.ErrorCode.ERROR_50, new object[] { string.Format("{0}", project.Sentences[StepTableType.OKY1].MaxSentenceCount) });
                return false;
            }
            return true;
        }
    }
}
