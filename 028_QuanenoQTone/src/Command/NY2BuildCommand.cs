/*
 * Validates an NY2 project before building, runs the build on a background task behind a progress
 * dialog, and restores the trailing placeholder rows when anything fails. CheckProjectFormat
 * chains section checks and then usage checks. A failing check focuses the offending tab, calls
 * ReLoadEmpty and shows a message, and its false result stops the chain. SentencesSectionFail
 * creates per-sentence used flags, and SentencesSentenceFail and POP_JUMP_SentenceFail then mark
 * them, so they must run after it. BuildRemoveEmpty records the rows it strips in a
 * BuildRemoveResult, and ReLoadEmpty uses that record to add the same rows back. ChangedRange
 * resets pin, POP and Jump references to -1 when the sentence they point at is no longer listed.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QTone.Core;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Factory;
using Quaneno.QTone.Factory;
using Quaneno.QTone.Gui;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Quaneno.QTone.Command
{
    /// <summary>
    /// Subclasses supply the three abstract checks below and may override the virtual checks and
    /// the SpecialWarning hook.
    /// </summary>
    public abstract class NY2BuildCommand : AbstractBuildCommand
    {
        /// <summary>
        /// Holds one flag per sentence of each enabled page-one table, keyed by table type.
        /// SentencesSectionFail creates the flags all false, and pins, POP and Jump set them true
        /// as they claim sentences. Any flag still false makes POP_JUMP_SentenceFail reject the
        /// project.
        /// </summary>
        protected Dictionary<StepTableType, List<bool>> SentencesUsedStatus { get; private set; }
        /// <summary>
        /// Has the same shape for the page-two tables and is rebuilt by Sentences_2ndSectionFail;
        /// nothing in this class sets its flags to true.
        /// </summary>
        protected Dictionary<StepTableType, List<bool>> SentencesUsedStatus_2nd { get; private set; }

        protected NY2BuildCommand(Gui.ViewModel viewModel)
            : base(viewModel)
        { }

        /// <summary>
        /// Implemented by subclasses. As with every check in CheckProjectFormat, false rejects the
        /// project and skips every later check.
        /// </summary>
        protected abstract bool Sentences_2ndSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result);

        protected abstract bool SpecialFail(Window window, QToneProject qToneProject, BuildRemoveResult result);

        protected abstract bool OverMaxSentencesFail(Window window, QToneProject qToneProject, BuildRemoveResult result);

        /// <summary>
        /// Stops at the first check that returns false. The order matters: section checks run
        /// before usage checks because SentencesSectionFail creates the SentencesUsedStatus that
        /// SentencesSentenceFail indexes into.
        /// </summary>
        protected override bool CheckProjectFormat(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            if (false == ClientFail(window, qToneProject, result))
                return false;
            if (false == MidiSectionFail(window, qToneProject, result))
                return false;
            if (false == VoiceSectionFail(window, qToneProject, result))
                return false;
            if (false == MuteSectionFail(window, qToneProject, result))
                return false;
            if (false == SentencesSectionFail(window, qToneProject, result))
                return false;
            if (false == Sentences_2ndSectionFail(window, qToneProject, result))
                return false;
            if (false == OverMaxSentencesFail(window, qToneProject, result))
                return false;

            // These usage checks read the used-flag dictionaries built by the section checks
            // above.
            if (false == MidiSectionUsedFail(window, qToneProject, result))
                return false;
            if (false == VoiceSectionUsedFail(window, qToneProject, result))
                return false;
            if (false == MuteSectionUsedFail(window, qToneProject, result))
                return false;
            if (false == SentencesSentenceFail(window, qToneProject, result))
                return false;
            if (false == Sentences_2ndSentenceFail(window, qToneProject, result))
                return false;
            if (false == SpecialFail(window, qToneProject, result))
                return false;
            // Output signal conflicts only raise a warning box, and the project still passes.
            CheckOutputSignal(window, qToneProject);
            return true;
        }

        /// <summary>
        /// Warns when an LED signal enabled on a step is also listed in the OutputSignalMessage of
        /// that step's MIDI section. Each section and signal pair is reported once, even when many
        /// steps use it.
        /// </summary>
        private static void CheckOutputSignal(Window window, QToneProject qToneProject)
        {
            // NY2Section, StepOutputSignalType
            var curDic = new Dictionary<NY2Section, List<StepOutputSignalType>>();
            // Maps each output signal to the byte key used in a section's OutputSignalMessage, for
            // example the 8 Hz LED signal to 8; signals not listed here are never checked.
            var dic = new Dictionary<StepOutputSignalType, byte>()
            {
                {StepOutputSignalType.LED_SinkSignal_20, 2},
                {StepOutputSignalType.LED_SinkSignal_40, 4},
                {StepOutputSignalType.LED_SinkSignal_80, 8},
                {StepOutputSignalType.LED_SinkSignal_160, 16},
            };
            foreach (var section in qToneProject.MidiSection.Items.OfType<NY2MidiSection>())
            {
                // MIDI sections whose Path is empty are skipped, so only sections with a file are
                // checked.
                if (section.Path.Value == string.Empty) { continue; }

                // Walks the steps of the enabled page-one tables that use this section. For each
                // one it collects every distinct signal that is enabled and listed in dic.
                foreach (var tabel in qToneProject.Sentences.Items.Where(tabel => { return qToneProject.Sentences.Items[tabel.Key].Enabled; }))
                    foreach (var step in tabel.Value)
                        if (step.Section.Value != null && step.Section.Value == section)
                            foreach (var outputSignal in step.OutputSignal.Where(outputSignal => outputSignal.Value.Enabled && dic.ContainsKey(outputSignal.Value.Value)))
                            {
                                // Creates the list for a section on its first hit and skips
                                // duplicate signals, so each signal appears at most once per
                                // section.
                                if (!curDic.ContainsKey(step.Section.Value))
                                    curDic.Add(step.Section.Value, new List<StepOutputSignalType>());
                                if (!curDic[step.Section.Value].Contains(outputSignal.Value.Value))
                                    curDic[step.Section.Value].Add(outputSignal.Value.Value);
                            }
            }

            var msg = new List<string>();

            // Reports a signal only when its byte key is also a key of the section's
            // OutputSignalMessage. Each report adds three lines: the W0012 text with the label,
            // file name and key, the joined message entries, and a blank separator.
            foreach (var Pair in curDic)
            {
                foreach (var section in qToneProject.MidiSection.Items.OfType<NY2MidiSection>())
                    if (Pair.Key.Equals(section))
                        foreach (var outputSignalType in Pair.Value.Where(outputSignalType => section.OutputSignalMessage.ContainsKey(dic[outputSignalType])))
                        {
                            msg.Add(MessageFactory.GetMessage(ErrorCode.W0012, new[] { section.Label, section.FileName, string.Format("{0}", dic[outputSignalType]) }));
                            msg.Add(string.Join(", ", section.OutputSignalMessage[dic[outputSignalType]]));
                            msg.Add(string.Empty);
                        }
            }

            if (msg.Count > 0)
            {
                // Drops the last blank separator so the warning box does not end with an empty
                // line.
                msg.RemoveAt(msg.Count - 1);
                MessageBoxFactory.WarningMessageBoxShow(window, string.Join("\n", msg));
            }
        }

        /// <summary>
        /// Rejects the first page-two step that has no section, pointing the grid at it. It also
        /// rebuilds SentencesUsedStatus_2nd with one false flag per sentence of each enabled table.
        /// </summary>
        protected virtual bool Sentences_2ndSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            // Rebuilt on every run so flags from an earlier build never carry over. After an early
            // return it holds only the tables seen so far.
            this.SentencesUsedStatus_2nd = new Dictionary<StepTableType, List<bool>>();
            foreach (var tabel in qToneProject.Sentences_Page2.Items.Where(tabel => { return qToneProject.Sentences_Page2[tabel.Key].Enabled; }))
            {
                this.SentencesUsedStatus_2nd.Add(tabel.Key, new List<bool>(new bool[qToneProject.Sentences_Page2[tabel.Key].SentenceCount]));
                // A step with no section is an unfinished row. Only the first one found is
                // reported, because the method returns inside the loop.
                foreach (var step in tabel.Value.Where(step => { return step.Section.Value == null; }))
                {
                    var tabItem = this.TabItemFocus(window, MenuItemType.Sentences_2nd);
                    if (tabItem != null)
                    {
                        DataGrid dataGrid;
                        // OKY2 tables are shown in an Oky2StepDataGridPanel, and every other table
                        // type in an Oky1StepDataGridPanel.
                        switch (tabel.Value.TableType)
                        {
                            case StepTableType.OKY2: dataGrid = DependencyFactory.GetFirstChildOfTypes<Oky2StepDataGridPanel>(tabItem); break;
                            default: dataGrid = DependencyFactory.GetFirstChildOfTypes<Oky1StepDataGridPanel>(tabItem); break;
                        }
                        // Selects the step's row at column 3, so the user lands on the missing
                        // entry. This is skipped when no tab could be focused.
                        GuiFactory.ChangeDataGridCurrentCell(dataGrid, step.StepIndex, 3);
                    }
                    // Puts the stripped placeholder rows back before the message is shown, so the
                    // grid returns to the user's editing state.
                    ReLoadEmpty(qToneProject, result);
                    // The step index is printed with three digits; for example, step 7 appears as
                    // 007.
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0006, tabel.Value.Text, string.Format("{0:000}", step.StepIndex));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the same check as Sentences_2ndSectionFail to the page-one tables. It is the
        /// only place SentencesUsedStatus is created, so it must run before SentencesSentenceFail
        /// and POP_JUMP_SentenceFail.
        /// </summary>
        protected bool SentencesSectionFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            this.SentencesUsedStatus = new Dictionary<StepTableType, List<bool>>();
            foreach (var tabel in qToneProject.Sentences.Items.Where(tabel => { return qToneProject.Sentences[tabel.Key].Enabled; }))
            {
                this.SentencesUsedStatus.Add(tabel.Key, new List<bool>(new bool[qToneProject.Sentences[tabel.Key].SentenceCount]));
                foreach (var step in tabel.Value.Where(step => { return step.Section.Value == null; }))
                {
                    var tabItem = this.TabItemFocus(window, MenuItemType.Sentences);
                    if (tabItem != null)
                    {
                        DataGrid dataGrid;
                        switch (tabel.Value.TableType)
                        {
                            case StepTableType.OKY2: dataGrid = DependencyFactory.GetFirstChildOfTypes<Oky2StepDataGridPanel>(tabItem); break;
                            default: dataGrid = DependencyFactory.GetFirstChildOfTypes<Oky1StepDataGridPanel>(tabItem); break;
                        }
                        GuiFactory.ChangeDataGridCurrentCell(dataGrid, step.StepIndex, 3);
                    }
                    ReLoadEmpty(qToneProject, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.W0006, tabel.Value.Text, string.Format("{0:000}", step.StepIndex));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rejects any enabled pin with no sentence assigned. Otherwise it marks the sentences each
        /// pin reaches as used, then hands over to the POP and Jump check.
        /// </summary>
        protected virtual bool SentencesSentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            foreach (var pair in qToneProject.Pins.Where(pin => { return pin.Value.Range.Enabled; }))
            {
                // A value of -1 means no sentence is assigned; ChangedRange also sets it when the
                // chosen sentence no longer exists.
                if (pair.Value.Range.Value == -1)
                {
                    this.TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(qToneProject, result);
                    switch (pair.Value.PinType)
                    {
                        // Pin01 reports E0025 with the text of its selected trigger function, but
                        // only when it is an NY2Pin; Pin02 and Pin03 report E0033. Any other pin
                        // type fails with no message.
                        case PinType.Pin01: if (pair.Value as NY2Pin != null) MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0025, EnumEx.GetDescription(pair.Value.PinType), (pair.Value as NY2Pin).InputOption.TriggerFunction.List[(pair.Value as NY2Pin).InputOption.TriggerFunction.Value].Text, string.Empty); break;
                        case PinType.Pin02:
                        case PinType.Pin03: MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, EnumEx.GetDescription(pair.Value.PinType), string.Empty); break;
                    }
                    return false;
                }
                switch (pair.Value.PinType)
                {
                    case PinType.Pin01:
                        // Pin01 claims every Sentences_1 sentence from 0 through its range. For
                        // example, range 2 marks indexes 0, 1 and 2. The count check keeps the
                        // loop inside the list.
                        if (this.SentencesUsedStatus.ContainsKey(StepTableType.Sentences_1) &&
                            this.SentencesUsedStatus[StepTableType.Sentences_1].Count > qToneProject.Pins[pair.Value.PinType].Range.Value)
                        {
                            for (int index = 0; index < qToneProject.Pins[pair.Value.PinType].Range.Value + 1; index++)
                            {
                                this.SentencesUsedStatus[StepTableType.Sentences_1][index] = true;
                            }
                        }
                        break;
                    case PinType.Pin02:
                    case PinType.Pin03:
                        // Pin02 and Pin03 claim only the single sentence at their range, in the
                        // table chosen by their SentenceType. A missing table or an index past the
                        // end marks nothing.
                        if (this.SentencesUsedStatus.ContainsKey(qToneProject.Pins[pair.Value.PinType].Range.SentenceType.Value) &&
                            this.SentencesUsedStatus[qToneProject.Pins[pair.Value.PinType].Range.SentenceType.Value].Count > qToneProject.Pins[pair.Value.PinType].Range.Value)
                        {
                            this.SentencesUsedStatus[qToneProject.Pins[pair.Value.PinType].Range.SentenceType.Value][qToneProject.Pins[pair.Value.PinType].Range.Value] = true;
                        }
                        break;
                }
            }

            // POP and Jump are checked last because they add their own claims before the test for
            // unused sentences.
            if (!this.POP_JUMP_SentenceFail(window, qToneProject, result))
                return false;
            return true;
        }

        /// <summary>
        /// Applies the pin rules to the POP and Jump sentences: enabled with -1 fails with E0033,
        /// and any other value marks one sentence as used. It then rejects the project if any
        /// page-one sentence is still unclaimed.
        /// </summary>
        protected virtual bool POP_JUMP_SentenceFail(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            if (qToneProject.Sentences.POPSentence.Enabled)
            {
                if (qToneProject.Sentences.POPSentence.Value == -1)
                {
                    this.TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(qToneProject, result);
                    // The POP sentence is named Loop or POP in the message, depending on
                    // GetPOPSentenceName.
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, GetPOPSentenceName(qToneProject), string.Empty);
                    return false;
                }
                if (this.SentencesUsedStatus.ContainsKey(qToneProject.Sentences.POPSentence.SentenceType.Value) &&
                    this.SentencesUsedStatus[qToneProject.Sentences.POPSentence.SentenceType.Value].Count > qToneProject.Sentences.POPSentence.Value)
                {
                    this.SentencesUsedStatus[qToneProject.Sentences.POPSentence.SentenceType.Value][qToneProject.Sentences.POPSentence.Value] = true;
                }
            }

            if (qToneProject.Sentences.JumpSentence.Enabled)
            {
                if (qToneProject.Sentences.JumpSentence.Value == -1)
                {
                    this.TabItemFocus(window, MenuItemType.Sentences);
                    ReLoadEmpty(qToneProject, result);
                    MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0033, "Jump", string.Empty);
                    return false;
                }
                if (this.SentencesUsedStatus.ContainsKey(qToneProject.Sentences.JumpSentence.SentenceType.Value) &&
                    this.SentencesUsedStatus[qToneProject.Sentences.JumpSentence.SentenceType.Value].Count > qToneProject.Sentences.JumpSentence.Value)
                {
                    this.SentencesUsedStatus[qToneProject.Sentences.JumpSentence.SentenceType.Value][qToneProject.Sentences.JumpSentence.Value] = true;
                }
            }

            // Every sentence of every enabled page-one table must be claimed by a pin, POP or
            // Jump. For example, a table with 4 sentences where pins cover 0 to 2 and nothing
            // reaches 3 fails with E0018.
            if (this.SentencesUsedStatus.SelectMany(thisSentences => { return thisSentences.Value; }).Any(sentencesUsed => { return !sentencesUsed; }))
            {
                this.TabItemFocus(window, MenuItemType.Sentences);
                ReLoadEmpty(qToneProject, result);
                MessageBoxFactory.MessageBoxShow(window, ErrorCode.E0018);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Strips the trailing placeholder rows before a build: the last mute, voice and MIDI
        /// sections when empty, and the last step of each sentence table when it has no section.
        /// Each removal is recorded so ReLoadEmpty can restore it.
        /// </summary>
        protected override BuildRemoveResult BuildRemoveEmpty(QToneProject qToneProject)
        {
            var result = new BuildRemoveResult();
            // These counts predict how many mute and voice sections will remain after the removals
            // below. The MIDI removal uses them to decide whether the last MIDI section may go.
            var muteSectionCount = qToneProject.MuteSection.Items.Count;
            if (muteSectionCount > 0 &&
                ((NY2MuteSection)qToneProject.MuteSection.Items[qToneProject.MuteSection.Items.Count - 1]).Mute.Value == 0)
            {
                muteSectionCount -= 1;
            }
            var voiceSectionCount = qToneProject.VoiceSection.Items.Count;
            if (voiceSectionCount > 0 &&
                ((NY2VoiceSection)qToneProject.VoiceSection.Items[qToneProject.VoiceSection.Items.Count - 1]).Mute.Value == 0 &&
                string.IsNullOrEmpty(((NY2VoiceSection)qToneProject.VoiceSection.Items[qToneProject.VoiceSection.Items.Count - 1]).Path.Value))

            {
                voiceSectionCount -= 1;
            }

            // A mute section counts as a placeholder when its Mute value is 0. Its PlayTempo is
            // saved so the restored row matches it.
            if (qToneProject.MuteSection.Items.Count > 0)
            {
                var muteSection = qToneProject.MuteSection.Items[qToneProject.MuteSection.Items.Count - 1] as NY2MuteSection;
                if (muteSection != null &&
                    muteSection.Mute.Value == 0)
                {
                    result.IsRemoveMuteSection = true;
                    result.MuteSectionPlayTempo = muteSection.PlayTempo.Value;
                    qToneProject.RemoveMuteSection(qToneProject.MuteSection.Items.Count - 1);
                }
            }

            // A voice section is removed only when it has both an empty Path and a Mute value of
            // 0. Its Factor is saved.
            if (qToneProject.VoiceSection.Items.Count > 0)
            {
                var voiceSection = qToneProject.VoiceSection.Items[qToneProject.VoiceSection.Items.Count - 1] as NY2VoiceSection;
                if (voiceSection != null &&
                    string.IsNullOrEmpty(voiceSection.Path.Value) &&
                    voiceSection.Mute.Value == 0)
                {
                    result.IsRemoveVoiceSection = true;
                    result.VoiceSectionFactor = voiceSection.Factor.Value;
                    qToneProject.RemoveVoiceSection(qToneProject.VoiceSection.Items.Count - 1);
                }
            }
            // When no mute or voice section remains, the lower bound is 1, so at least one MIDI
            // section is kept. For example, one MIDI row and nothing else gives 1 > 1, which is
            // false, so the row stays. One remaining voice section drops the bound to 0 and lets
            // the empty MIDI row be removed.
            var addMidiSectionLower = muteSectionCount > 0 || voiceSectionCount > 0 ? 0 : 1;
            if (qToneProject.MidiSection.Items.Count > addMidiSectionLower)
            {
                var midiSection = qToneProject.MidiSection.Items[qToneProject.MidiSection.Items.Count - 1] as NY2MidiSection;
                if (midiSection != null &&
                    string.IsNullOrEmpty(midiSection.Path.Value))
                {
                    result.IsRemoveMidiSection = true;
                    result.MidiSectionPlayTempo = midiSection.PlayTempo.Value;
                    qToneProject.RemoveMidiSection(qToneProject.MidiSection.Items.Count - 1);
                }
            }

            // Only a table with more than one step loses its last step, and only when that step
            // has no section. Its SentenceNO is saved so ReLoadEmpty can tell whether the step
            // began a new sentence.
            foreach (var tabel in qToneProject.Sentences.Items)
            {
                if (tabel.Value.Count > 1 && qToneProject.Sentences[tabel.Key][tabel.Value.Count - 1].Section.Value == null)
                {
                    result.Sentences.Add(tabel.Key, qToneProject.Sentences[tabel.Key][tabel.Value.Count - 1].SentenceNO);
                    qToneProject.RemoveStep(tabel.Key, tabel.Value.Count - 1);
                }
            }

            foreach (var tabel in qToneProject.Sentences_Page2.Items)
            {
                if (tabel.Value.Count > 1 && qToneProject.Sentences_Page2[tabel.Key][tabel.Value.Count - 1].Section.Value == null)
                {
                    result.Sentences_2nd.Add(tabel.Key, qToneProject.Sentences_Page2[tabel.Key][tabel.Value.Count - 1].SentenceNO);
                    qToneProject.RemoveStep_Page2(tabel.Key, tabel.Value.Count - 1);
                }
            }
            // Removing steps can shrink the sentence lists, so references to sentences that are no
            // longer listed are reset to -1 here.
            this.ChangedRange(qToneProject);
            return result;
        }

        /// <summary>
        /// Re-adds whatever BuildRemoveEmpty recorded, but only while each list is still below its
        /// limit, so a restore never exceeds Max, MaxStepCount or MaxSentenceCount.
        /// </summary>
        protected override void ReLoadEmpty(QToneProject qToneProject, BuildRemoveResult result)
        {
            if (result.IsRemoveMidiSection &&
                qToneProject.MidiSection.Max > qToneProject.MidiSection.Items.Count)
            {
                qToneProject.AddMidiSection(result.MidiSectionPlayTempo);
            }
            if (result.IsRemoveVoiceSection &&
                qToneProject.VoiceSection.Max > qToneProject.VoiceSection.Items.Count)
            {
                qToneProject.AddVoiceSection(result.VoiceSectionFactor);
            }
            if (result.IsRemoveMuteSection &&
                qToneProject.MuteSection.Max > qToneProject.MuteSection.Items.Count)
            {
                // A mute section comes back with a mute value of 0 and its saved tempo, the same
                // state in which it was removed.
                qToneProject.AddMuteSection(0, result.MuteSectionPlayTempo);
            }

            foreach (var tabel in qToneProject.Sentences.Items)
            {
                // Indexing the last step here is safe because a trimmed table kept at least one
                // step.
                if (result.Sentences.ContainsKey(tabel.Key) &&
                    qToneProject.Sentences[tabel.Key].MaxStepCount > tabel.Value.Count)
                {
                    // If the saved SentenceNO matches the current last step, the step rejoins that
                    // sentence and needs no new sentence slot. Otherwise it starts a new sentence
                    // and is re-added only while SentenceCount is below MaxSentenceCount.
                    if (result.Sentences[tabel.Key] ==
                        qToneProject.Sentences[tabel.Key][qToneProject.Sentences[tabel.Key].Count - 1].SentenceNO)
                    {
                        qToneProject.AddStep(tabel.Key, result.Sentences[tabel.Key]);
                    }
                    else if (qToneProject.Sentences[tabel.Key].MaxSentenceCount >
                        qToneProject.Sentences[tabel.Key].SentenceCount)
                    {
                        qToneProject.AddStep(tabel.Key, result.Sentences[tabel.Key]);
                    }
                }
            }

            foreach (var tabel in qToneProject.Sentences_Page2.Items)
            {
                if (result.Sentences_2nd.ContainsKey(tabel.Key) &&
                    qToneProject.Sentences_Page2[tabel.Key].MaxStepCount > tabel.Value.Count)
                {
                    if (result.Sentences_2nd[tabel.Key] ==
                        qToneProject.Sentences_Page2[tabel.Key][qToneProject.Sentences_Page2[tabel.Key].Count - 1].SentenceNO)
                    {
                        qToneProject.AddStep_Page2(tabel.Key, result.Sentences_2nd[tabel.Key]);
                    }
                    else if (qToneProject.Sentences_Page2[tabel.Key].MaxSentenceCount >
                             qToneProject.Sentences_Page2[tabel.Key].SentenceCount)
                    {
                        qToneProject.AddStep_Page2(tabel.Key, result.Sentences_2nd[tabel.Key]);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the project build on a worker task while a modal progress dialog is shown. It
        /// returns false and restores the placeholder rows on any failure or cancellation.
        /// </summary>
        protected override bool Build(Window window, QToneProject qToneProject, BuildRemoveResult result)
        {
            try
            {
                // Building is cleared in the finally block, whatever path the method takes.
                ViewModel.Building = true;
                bool checkProjectStatus = true;
                using (var cancellationTokenSource = new CancellationTokenSource())
                {
                    var progressBarDialog = new Quaneno.Gui.Wpf.ProgressBarDialog(cancellationTokenSource)
                    {
                        Title = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider, "//BuildProgressingTitle"),
                        Owner = window,
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        ProgressingText = GuiFactory.GetXmlDataProviderString(ViewModel.XmlLanguageDataProvider, "//BuildProgressingText"),
                        CanClose = true,
                    };

                    // The dialog's progress bar follows the project's ProgressChanged events.
                    qToneProject.ProgressChanged += progressBarDialog.ProgressValueChanged;
                    try
                    {
                        // The .htm file and the NySceneX_2_6 output file beside the project are
                        // deleted before the build starts.
                        var htmFile = Path.ChangeExtension(ViewModel.ProjectStatus.ProjectPath, "htm");
                        var ProjectFile = Path.ChangeExtension(ViewModel.ProjectStatus.ProjectPath, EnumEx.GetFileTypeExtension(FileType.NySceneX_2_6));
                        if (File.Exists(htmFile)) { File.Delete(htmFile); }
                        if (File.Exists(ProjectFile)) { File.Delete(ProjectFile); }

                        // The task is created unstarted and is started from ContentRendered, so
                        // the dialog is on screen before the build begins.
                        var task = new Task(() =>
                        {
                            // The worker thread takes the view model's culture, so messages built
                            // there match the UI language.
                            Thread.CurrentThread.CurrentCulture = ViewModel.CultureInfo;
                            Thread.CurrentThread.CurrentUICulture = ViewModel.CultureInfo;
                            try
                            {
                                qToneProject.Build(ViewModel.ProjectStatus.ProjectPath, true, cancellationTokenSource.Token);
                                // A cancel noticed after Build returns is turned into an
                                // exception, so it takes the same failure path as a build error.
                                if (cancellationTokenSource.Token.IsCancellationRequested)
                                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E011D));
                                // Dialog calls are sent to the dialog's dispatcher at Send
                                // priority because this code runs on a worker thread.
                                progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() => { progressBarDialog.EnforceClose(); }), DispatcherPriority.Send);

                            }
                            catch (Exception e)
                            {
                                // On failure, closing the dialog, clearing the flag, restoring the
                                // placeholders and showing the error all run in this one UI-thread
                                // callback.
                                progressBarDialog.Dispatcher.BeginInvoke(new System.Action(() => { progressBarDialog.EnforceClose(); checkProjectStatus = false; this.ReLoadEmpty(qToneProject, result); MessageBoxFactory.ErrorMessageBoxShow(window, e.Message); }), DispatcherPriority.Send);
                            }
                        }, cancellationTokenSource.Token);

                        progressBarDialog.ContentRendered += delegate { task.Start(); };
                        // Blocks until the dialog is closed, either by the task through
                        // EnforceClose or by the user, since CanClose is set.
                        progressBarDialog.ShowDialog();
                    }
                    catch (Exception e)
                    {
                        // Handles exceptions raised on the UI thread, such as a failed file
                        // delete, the same way as a build failure.
                        progressBarDialog.Close();
                        checkProjectStatus = false;
                        ReLoadEmpty(qToneProject, result);
                        MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
                    }

                    // SpecialWarning runs only after a build that succeeded.
                    if (checkProjectStatus) { SpecialWarning(window, qToneProject); }
                }
                return checkProjectStatus;
            }
            finally { ViewModel.Building = false; }

        }

        /// <summary>
        /// A hook for subclasses that is empty here. It is called only after a successful build.
        /// </summary>
        protected virtual void SpecialWarning(Window window, QToneProject qToneProject)
        {
        }

        /// <summary>
        /// A pin is reset to -1 when its value is not in its SentenceList or when its range is
        /// disabled. POP and Jump are reset only while they are enabled, and any -1 left on an
        /// enabled reference later fails validation.
        /// </summary>
        protected override void ChangedRange(QToneProject qToneProject)
        {
            foreach (var pin in qToneProject.Pins.Where(pin => { return (pin.Value.Range.SentenceList.Contains(pin.Value.Range.Value) != true) || (pin.Value.Range.Enabled != true); }))
            { pin.Value.Range.Value = -1; }

            if (qToneProject.Sentences.POPSentence.SentenceList.Contains(qToneProject.Sentences.POPSentence.Value) != true &&
                qToneProject.Sentences.POPSentence.Enabled)
            {
                qToneProject.Sentences.POPSentence.Value = -1;
            }
            if (qToneProject.Sentences.JumpSentence.SentenceList.Contains(qToneProject.Sentences.JumpSentence.Value) != true &&
                qToneProject.Sentences.JumpSentence.Enabled)
            {
                qToneProject.Sentences.JumpSentence.Value = -1;
            }
        }

        /// <summary>
        /// Returns Loop when the option is an NY2Option with AlarmSnooze enabled; otherwise,
        /// including for any other option type, it returns POP.
        /// </summary>
        protected string GetPOPSentenceName(QToneProject qToneProject)
        {
            var nyOption = qToneProject.Option as NY2Option;
            if (nyOption != null)
                return nyOption.AlarmSnooze.Enabled ? "Loop" : "POP";
            return "POP";
        }
    }
}
