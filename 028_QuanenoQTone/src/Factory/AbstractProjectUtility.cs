/*
 * Carries a whole QToneProject's settings over into a second project in a fixed order: chip, info,
 * pins, options, envelopes, patches, pins again, after-options, sections, then sentences, and
 * finally a subclass hook. Subclasses supply the per-pin, option, after-option and final steps,
 * and can override the section and second-page steps. Sections are rebuilt before sentences
 * because SetSentence looks up destination sections by label. ErrorActionResult, LockPath and
 * ShowReloadWarning live on the instance, so one answer to a missing-file or reload prompt carries
 * over to later sections and to later calls. OnlyReSave is reset per call, raised when a
 * referenced file is missing or changed on disk, and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QTone.Core;
using System.Windows.Data;
using Quaneno.QTone.Coro;
using Quaneno.QTone.Core.Collection;
using Quaneno.Bin.Core.Options;
using System.Windows;
using Quaneno.QTone.Core.Factory;
using System.IO;
using System.Windows.Input;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Factory
{
    /// <summary>
    /// Base for utilities that rebuild a destination project from an origin project; subclasses
    /// fill in the abstract steps. The instance keeps prompt answers between sections, so one
    /// instance reuses the user's choices across several files.
    /// </summary>
    abstract class AbstractProjectUtility
    {
        /// <summary>
        /// Answer given to the missing-file prompt. It starts at Yes, which means "ask and offer a
        /// file dialog". Once the user answers No or Cancel, that answer is kept for every later
        /// missing file handled by this instance.
        /// </summary>
        protected MessageBoxResult ErrorActionResult { get; private set; }
        /// <summary>
        /// Stays true until the user answers Yes to the reload warning shown when a referenced
        /// file's timestamp has changed; after that the warning is no longer shown.
        /// </summary>
        protected Boolean ShowReloadWarning { get; set; }
        /// <summary>
        /// Item1 tells whether the user chose to lock a folder; Item2 is that folder. While it is
        /// locked, a later missing file whose name exists in the folder is taken from there without
        /// a prompt.
        /// </summary>
        protected Tuple<Boolean, String> LockPath { get; set; }
        /// <summary>
        /// Result of ReplaceQToneProject: true once any section's file was missing or had changed
        /// on disk.
        /// </summary>
        internal Boolean OnlyReSave { get; private set; }
        /// <summary>
        /// Provider passed to the settings helpers that build the MIDI and voice open-file dialogs;
        /// set at the start of each ReplaceQToneProject.
        /// </summary>
        protected XmlDataProvider XmlDataProvider { get; private set; }
        /// <summary>
        /// Defaults: prompts are allowed (Yes), the reload warning is shown, and no folder is
        /// locked.
        /// </summary>
        protected AbstractProjectUtility()
        {
            this.ErrorActionResult = MessageBoxResult.Yes;
            this.ShowReloadWarning = true;
            this.LockPath = new Tuple<Boolean, String>(false, String.Empty);
        }

        /// <summary>
        /// Runs every copy step from originProject into destProject and returns OnlyReSave. The
        /// order matters: sections must exist in the destination before SetSentences matches them
        /// by label, and SpecialTreatment sees the finished destination.
        /// </summary>
        internal Boolean ReplaceQToneProject(QToneProject originProject, QToneProject destProject, XmlDataProvider xmlDataProvider)
        {
            // Stored so the section steps can build file dialogs without it being passed down.
            this.XmlDataProvider = xmlDataProvider;
            // Reset per call, but ErrorActionResult, LockPath and ShowReloadWarning are not, so
            // earlier answers still apply on this instance.
            this.OnlyReSave = false;
            this.SetChip(originProject, destProject);
            this.SetInfo(originProject, destProject);

            // SetPins runs here and again after SetPatch, so the per-pin hook sees the destination
            // both before and after options, envelopes and patches are set.
            this.SetPins(originProject, destProject);
            this.SetOption(originProject, destProject);
            this.SetEnvelope(originProject, destProject);
            this.SetPatch(originProject, destProject);

            this.SetPins(originProject, destProject);
            this.SetAfterOption(originProject, destProject);

            // Sections come before sentences because SetSentence assigns destination sections
            // found by label and copies step data only for origin steps that have a section.
            this.SetSections(originProject, destProject);
            this.SetSentences(originProject, destProject);

            this.SpecialTreatment(destProject);

            return OnlyReSave;
        }

        /// <summary>
        /// Hands each tone's PatchSetting pair to QToneProjectFactory.SetValue first, then loads
        /// the origin patch items into the destination patch.
        /// </summary>
        private void SetPatch(QToneProject originProject, QToneProject destProject)
        {
            QToneProjectFactory.SetValue(originProject.Tone1Patch.PatchSetting, destProject.Tone1Patch.PatchSetting);
            QToneProjectFactory.SetValue(originProject.Tone2Patch.PatchSetting, destProject.Tone2Patch.PatchSetting);

            destProject.Tone1Patch.Load(originProject.Tone1Patch.Items.Value);
            destProject.Tone2Patch.Load(originProject.Tone2Patch.Items.Value);
        }

        /// <summary>
        /// Loads the envelope items first and then passes the EnvelopeLength pair to SetValue; this
        /// is the reverse of the order in SetPatch.
        /// </summary>
        private void SetEnvelope(QToneProject originProject, QToneProject destProject)
        {
            destProject.Tone1Envelope.Load(originProject.Tone1Envelope.Items.Value);
            destProject.Tone2Envelope.Load(originProject.Tone2Envelope.Items.Value);

            QToneProjectFactory.SetValue(originProject.Tone1Envelope.EnvelopeLength, destProject.Tone1Envelope.EnvelopeLength);
            QToneProjectFactory.SetValue(originProject.Tone2Envelope.EnvelopeLength, destProject.Tone2Envelope.EnvelopeLength);
        }

        /// <summary>
        /// Rebuilds every non-null step table of the first sentence page, then the second page
        /// through the overridable hook. It then carries over per-pin ranges, the POP and Jump
        /// sentences, and finally the second-page ranges through POPSentence_2nd.
        /// </summary>
        private void SetSentences(QToneProject originProject, QToneProject destProject)
        {
            // Tables whose value is null in the destination are skipped, so an origin table with
            // no destination counterpart is dropped.
            foreach (KeyValuePair<StepTableType, NY2StepTable> sentence in destProject.Sentences.Items.Where(sentence => sentence.Value != null))
            {
                this.SetSentence(sentence.Key, originProject.Sentences, destProject.Sentences, destProject);
            }
            this.SetSentences_Page2(originProject, destProject);

            foreach (KeyValuePair<PinType, IPin> destPin in destProject.Pins)
            {
                NY2Pin destNY2Pin = destPin.Value as NY2Pin;
                // A destination pin with no origin pin of the same key, or either pin not being an
                // NY2Pin, leaves that pin's ranges untouched.
                NY2Pin originPin = originProject.Pins.ContainsKey(destPin.Key) ? originProject.Pins[destPin.Key] as NY2Pin : null;
                if ((destNY2Pin != null) && (originPin != null))
                {
                    // SentenceType is passed before the range itself, here and in every pair
                    // below.
                    QToneProjectFactory.SetValue(originPin.Range.SentenceType, destNY2Pin.Range.SentenceType);
                    QToneProjectFactory.SetValue(originPin.Range, destNY2Pin.Range);

                    // Only matrix ranges keyed in both pins are handed over; keys present in just
                    // one pin are left alone.
                    foreach (KeyValuePair<PinType, RuleOption_PinSentenceRange<Int32>> matrixRange in destNY2Pin.MatrixRange.Where(matrixRange => originPin.MatrixRange.ContainsKey(matrixRange.Key)))
                    {
                        QToneProjectFactory.SetValue(originPin.MatrixRange[matrixRange.Key].SentenceType, destNY2Pin.MatrixRange[matrixRange.Key].SentenceType);
                        QToneProjectFactory.SetValue(originPin.MatrixRange[matrixRange.Key], destNY2Pin.MatrixRange[matrixRange.Key]);
                    }
                }
            }
            QToneProjectFactory.SetValue(originProject.Sentences.POPSentence.SentenceType, destProject.Sentences.POPSentence.SentenceType);
            QToneProjectFactory.SetValue(originProject.Sentences.POPSentence, destProject.Sentences.POPSentence);

            QToneProjectFactory.SetValue(originProject.Sentences.JumpSentence.SentenceType, destProject.Sentences.JumpSentence.SentenceType);
            QToneProjectFactory.SetValue(originProject.Sentences.JumpSentence, destProject.Sentences.JumpSentence);

            this.POPSentence_2nd(originProject, destProject);
        }

        /// <summary>
        /// Same as the pin and POP/Jump part of SetSentences, but for the _2nd ranges and
        /// Sentences_Page2. It is virtual so a subclass can replace or skip the second-page
        /// handling.
        /// </summary>
        protected virtual void POPSentence_2nd(QToneProject originProject, QToneProject destProject)
        {
            foreach (KeyValuePair<PinType, IPin> destPin in destProject.Pins)
            {
                NY2Pin destNY2Pin = destPin.Value as NY2Pin;
                NY2Pin originPin = originProject.Pins.ContainsKey(destPin.Key) ? originProject.Pins[destPin.Key] as NY2Pin : null;
                if ((destNY2Pin != null) && (originPin != null))
                {
                    QToneProjectFactory.SetValue(originPin.Range_2nd.SentenceType, destNY2Pin.Range_2nd.SentenceType);
                    QToneProjectFactory.SetValue(originPin.Range_2nd, destNY2Pin.Range_2nd);

                    foreach (KeyValuePair<PinType, RuleOption_PinSentenceRange<Int32>> matrixRange in destNY2Pin.MatrixRange_2nd.Where(matrixRange => originPin.MatrixRange_2nd.ContainsKey(matrixRange.Key)))
                    {
                        QToneProjectFactory.SetValue(originPin.MatrixRange_2nd[matrixRange.Key].SentenceType, destNY2Pin.MatrixRange_2nd[matrixRange.Key].SentenceType);
                        QToneProjectFactory.SetValue(originPin.MatrixRange_2nd[matrixRange.Key], destNY2Pin.MatrixRange_2nd[matrixRange.Key]);
                    }
                }
            }
            QToneProjectFactory.SetValue(originProject.Sentences_Page2.POPSentence.SentenceType, destProject.Sentences_Page2.POPSentence.SentenceType);
            QToneProjectFactory.SetValue(originProject.Sentences_Page2.POPSentence, destProject.Sentences_Page2.POPSentence);

            QToneProjectFactory.SetValue(originProject.Sentences_Page2.JumpSentence.SentenceType, destProject.Sentences_Page2.JumpSentence.SentenceType);
            QToneProjectFactory.SetValue(originProject.Sentences_Page2.JumpSentence, destProject.Sentences_Page2.JumpSentence);
        }

        /// <summary>
        /// Rebuilds one destination step table from the origin table of the same key. Each origin
        /// step maps onto the destination's last step: step 0 reuses the existing first step, and
        /// every later step appends one. The existing first step must be present, because it is
        /// indexed directly. Example: dest starts with 1 step, MaxStepCount 2, origin steps 0,1,2.
        /// Step 0 uses the existing step, step 1 adds a second, and step 2 finds 2 &gt; 2 false and
        /// returns.
        /// </summary>
        private void SetSentence(StepTableType key, Option_Sentence originSentences, Option_Sentence destSentences, QToneProject destProject)
        {
            // The first step's section is cleared because step 0 reuses this step. If the origin's
            // first step has no section, it must not keep the destination's old one.
            destSentences[key][0].Section.Value = null;
            foreach (NY2Step originStep in originSentences[key])
            {
                // StepIndex 0 maps onto the step that already exists, so only later steps append.
                if (originStep.StepIndex != 0)
                {
                    // When the table is full the whole method returns. That also skips the
                    // empty-table fill loop at the end.
                    if (destSentences[key].MaxStepCount > destSentences[key].Count)
                    {
                        if (destSentences == destProject.Sentences_Page2)
                        {
                            // The new step gets the last step's SentenceNO, or 0 for an empty
                            // table. Page two is detected by reference comparison with
                            // destProject.Sentences_Page2, so each page uses its own add method.
                            destProject.AddStep_Page2(destSentences[key].TableType, (destSentences[key].Count == 0) ? 0 : destSentences[key][destSentences[key].Count - 1].SentenceNO, null);
                        }
                        else
                        {
                            destProject.AddStep(destSentences[key].TableType, (destSentences[key].Count == 0) ? 0 : destSentences[key][destSentences[key].Count - 1].SentenceNO, null);
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // If the origin step belongs to a different sentence number than the step just
                // placed, the destination step is moved to that number through
                // ModifySentence_Insert_Front.
                if (originStep.SentenceNO != destSentences[key][destSentences[key].Count - 1].SentenceNO)
                {
                    if (destSentences == destProject.Sentences_Page2)
                    {
                        destProject.ModifySentence_Insert_Front_Page2(destSentences[key].TableType, destSentences[key][destSentences[key].Count - 1], originStep.SentenceNO);
                    }
                    else
                    {
                        destProject.ModifySentence_Insert_Front(destSentences[key].TableType, destSentences[key][destSentences[key].Count - 1], originStep.SentenceNO);
                    }
                }

                // Section, output signals, play speed and envelope length are carried over only
                // for origin steps that have a section; other steps keep only their position and
                // sentence number.
                if (originStep.Section.Value != null)
                {
                    // Sections are matched by label. A voice section counts only if it has a path
                    // or a nonzero mute, a mute section only if its mute is nonzero, and a MIDI
                    // section only if it has a path. The loops run in this order and each match
                    // overwrites the last. So with several matches, a MIDI match beats a mute
                    // match, which beats a voice match.
                    foreach (NY2VoiceSection destSection in destProject.VoiceSection.Items.OfType<NY2VoiceSection>().Where(section => section.Label == originStep.Section.Value.Label && (!String.IsNullOrEmpty(section.Path.Value) || section.Mute.Value != 0)))
                    {
                        destSentences[key][destSentences[key].Count - 1].Section.Value = destSection;
                    }
                    foreach (NY2MuteSection destSection in destProject.MuteSection.Items.OfType<NY2MuteSection>().Where(section => section.Label == originStep.Section.Value.Label && section.Mute.Value != 0))
                    {
                        destSentences[key][destSentences[key].Count - 1].Section.Value = destSection;
                    }
                    foreach (NY2MidiSection destSection in destProject.MidiSection.Items.OfType<NY2MidiSection>().Where(section => section.Label == originStep.Section.Value.Label && !String.IsNullOrEmpty(section.Path.Value)))
                    {
                        destSentences[key][destSentences[key].Count - 1].Section.Value = destSection;
                    }

                    // Output signals are handed over only for pins that the destination step also
                    // has.
                    foreach (KeyValuePair<PinType, ListRuleOption_Step<StepOutputSignalType>> outputSignal in originStep.OutputSignal.Where(outputSignal => destSentences[key][destSentences[key].Count - 1].OutputSignal.ContainsKey(outputSignal.Key)))
                    {
                        QToneProjectFactory.SetValue(outputSignal.Value, destSentences[key][destSentences[key].Count - 1].OutputSignal[outputSignal.Key]);
                    }

                    QToneProjectFactory.SetValue(originStep.PlaySpeed, destSentences[key][destSentences[key].Count - 1].PlaySpeed);
                    QToneProjectFactory.SetValue(originStep.EnvelopeLength, destSentences[key][destSentences[key].Count - 1].EnvelopeLength);
                }
            }
            // After the copy, every non-null table on this page that is still empty and has room
            // gets one step at sentence 0. This covers all tables of the page, not just the key
            // being copied.
            foreach (KeyValuePair<StepTableType, NY2StepTable> sentence in destSentences.Items.Where(sentence => sentence.Value != null).Where(sentence => destSentences[sentence.Key].MaxStepCount > destSentences[sentence.Key].Count).Where(sentence => destSentences[sentence.Key].Count == 0))
            {
                if (destSentences == destProject.Sentences_Page2)
                {
                    destProject.AddStep_Page2(destSentences[sentence.Key].TableType, 0, null);
                }
                else
                {
                    destProject.AddStep(destSentences[sentence.Key].TableType, 0, null);
                }
            }
        }

        /// <summary>
        /// Applies SetSentence to each non-null second-page table; virtual so a subclass can skip
        /// or change the second page.
        /// </summary>
        protected virtual void SetSentences_Page2(QToneProject originProject, QToneProject destProject)
        {
            foreach (KeyValuePair<StepTableType, NY2StepTable> sentence in destProject.Sentences_Page2.Items.Where(sentence => sentence.Value != null))
            {
                this.SetSentence(sentence.Key, originProject.Sentences_Page2, destProject.Sentences_Page2, destProject);
            }
        }

        private void SetChip(QToneProject originProject, QToneProject destProject)
        {
            // The chip option pair is passed to SetValue before anything else, ahead of info, pins
            // and options.
            QToneProjectFactory.SetValue(originProject.Chip, destProject.Chip);
        }

        private void SetInfo(QToneProject originProject, QToneProject destProject)
        {
            // Client, description, project name and number are the info fields handed over here.
            QToneProjectFactory.SetValue(originProject.Info.Client, destProject.Info.Client);
            QToneProjectFactory.SetValue(originProject.Info.Description, destProject.Info.Description);
            QToneProjectFactory.SetValue(originProject.Info.ProjectName, destProject.Info.ProjectName);
            QToneProjectFactory.SetValue(originProject.Info.ProjectNO, destProject.Info.ProjectNO);
        }

        /// <summary>
        /// Subclass step run after the second SetPins pass and before sections and sentences.
        /// </summary>
        protected abstract void SetAfterOption(QToneProject originProject, QToneProject destProject);
        /// <summary>
        /// Last subclass step, run after sentences so it sees the finished destination.
        /// </summary>
        protected abstract void SpecialTreatment(QToneProject destProject);
        /// <summary>
        /// Subclass step run between the first SetPins pass and the envelopes.
        /// </summary>
        protected abstract void SetOption(QToneProject originProject, QToneProject destProject);

        /// <summary>
        /// Calls SetPin once for each pin key of the destination; pins that exist only in the
        /// origin are never visited.
        /// </summary>
        private void SetPins(QToneProject originProject, QToneProject destProject)
        {
            foreach (KeyValuePair<PinType, IPin> destPin in destProject.Pins)
            {
                this.SetPin(destPin.Key, originProject, destProject);
            }
        }

        /// <summary>
        /// Subclass step for one destination pin key; it is given both projects, since the key may
        /// be missing from the origin.
        /// </summary>
        protected abstract void SetPin(PinType key, QToneProject originProject, QToneProject destProject);

        /// <summary>
        /// Builds MIDI, voice and mute sections, in that order, then calls Wait on every voice and
        /// MIDI section whose file exists. Sections with empty, cleared or virtual paths that do
        /// not exist are skipped.
        /// </summary>
        private void SetSections(QToneProject originProject, QToneProject destProject)
        {
            this.SetMidiSection(originProject, destProject);
            this.SetVoiceSection(originProject, destProject);
            this.SetMuteSection(originProject, destProject);

            foreach (NY2VoiceSection section in destProject.VoiceSection.Items.OfType<NY2VoiceSection>())
            {
                if (File.Exists(section.Path.Value))
                {
                    section.Wait();
                }
            }
            foreach (NY2MidiSection section in destProject.MidiSection.Items.OfType<NY2MidiSection>())
            {
                if (File.Exists(section.Path.Value))
                {
                    section.Wait();
                }
            }
        }

        /// <summary>
        /// Pairs origin and destination MIDI sections by index. The destination gets a default F117
        /// section if it has none, and a new one for each origin index after 0 while it is under
        /// Max. Example: origin 3 sections, destination 1, Max 2. Index 0 uses the existing
        /// section, index 1 adds one, and index 2 finds 2 &gt; 2 false and stops.
        /// </summary>
        protected virtual void SetMidiSection(QToneProject originProject, QToneProject destProject)
        {
            if (destProject.MidiSection.Items.Count == 0)
            {
                destProject.AddMidiSection(PlayTempo.F117);
            }
            if (originProject.MidiSection.Items.Count == 0)
            {
                return;
            }
            for (Int32 index = 0; index < originProject.MidiSection.Items.Count; index++)
            {
                if (destProject.MidiSection.Max > destProject.MidiSection.Items.Count)
                {
                    if (index != 0)
                    {
                        destProject.AddMidiSection(PlayTempo.F117);
                    }
                }
                else
                {
                    break;
                }
                NY2MidiSection originSection = originProject.MidiSection.Items[index] as NY2MidiSection;
                NY2MidiSection destSection = destProject.MidiSection.Items[index] as NY2MidiSection;
                // Slots where either side is not an NY2MidiSection are skipped; PlayTempo is
                // handed over for every matched pair.
                if ((originSection != null) && (destSection != null))
                {
                    QToneProjectFactory.SetValue(originSection.PlayTempo, destSection.PlayTempo);
                    // An empty origin path leaves the destination path as it is; only the tempo is
                    // carried over.
                    if (!String.IsNullOrEmpty(originSection.Path.Value))
                    {
                        // A missing file starts a prompt loop. It may take the file from a locked
                        // folder, ask the user to locate it, or keep the old path as a virtual
                        // path.
                        if (!File.Exists(originSection.Path.Value))
                        {
                            // isFirst allows the locked folder to be tried only on the first pass,
                            // and isNotifyError lets the error prompt show at most once per
                            // section. backup holds the cursor to restore after the wait cursor or
                            // after an exception.
                            String actionPath = originSection.Path.Value;
                            Boolean isReturn = false;
                            Boolean isFirst = true;
                            Boolean isNotifyError = true;
                            Cursor backup = Mouse.OverrideCursor;
                            // Every branch below sets isReturn, so the loop repeats only when an
                            // exception is caught first.
                            while (!isReturn)
                            {
                                try
                                {
                                    // Set before any branch, so a missing file always makes the
                                    // method report true.
                                    this.OnlyReSave = true;
                                    // Reads as (locked folder, first pass, and the file name
                                    // exists there) or an earlier Cancel. Example: with LockPath
                                    // (true, D) and a missing C:\x\a.mid, D\a.mid is used if it
                                    // exists.
                                    if ((this.LockPath.Item1 && isFirst) && File.Exists(Path.Combine(this.LockPath.Item2, Path.GetFileName(actionPath))) || (this.ErrorActionResult == MessageBoxResult.Cancel))
                                    {
                                        isFirst = false;
                                        backup = Mouse.OverrideCursor;
                                        Mouse.OverrideCursor = Cursors.Wait;

                                        // With no locked folder, as after Cancel, the path is kept
                                        // as it was, and it is stored as a virtual placeholder
                                        // path.
                                        actionPath = this.LockPath.Item1 ? Path.Combine(this.LockPath.Item2, Path.GetFileName(actionPath)) : actionPath;
                                        if (this.ErrorActionResult == MessageBoxResult.Cancel)
                                        {
                                            destSection.IsVirtualPath = true;
                                        }
                                        // The section is marked Ignore before its path changes;
                                        // the MIDI branches set Ignore on every outcome.
                                        destSection.Ignore = true;
                                        destSection.Path.Value = actionPath;
                                        isReturn = true;

                                        Mouse.OverrideCursor = backup;
                                    }
                                    else
                                    {
                                        // The prompt is shown only while the stored answer is
                                        // still Yes. After No or Cancel no further dialogs appear;
                                        // after No this section's path is not assigned at all.
                                        if (isNotifyError && ErrorActionResult == MessageBoxResult.Yes)
                                        {
                                            // The answer replaces ErrorActionResult on the
                                            // instance and applies to every later missing MIDI or
                                            // voice file.
                                            ErrorActionResult = MessageBoxFactory.ErrorMessageBoxShow(MessageFactory.GetMessage(ErrorCode.I0012, MessageFactory.GetMessage(ErrorCode.E0002, Path.GetFileName(actionPath))), MessageBoxButton.YesNoCancel);
                                        }
                                        isNotifyError = false;
                                        isFirst = false;

                                        String bufferPath = actionPath;
                                        if (ErrorActionResult == MessageBoxResult.Yes)
                                        {
                                            InvokerOpenFileDialog invoker = Settings.MidiFileDialog(this.XmlDataProvider);
                                            // The dialog opens in the old file's folder only if
                                            // that folder still exists, with the old file name
                                            // filled in.
                                            if (Directory.Exists(Path.GetDirectoryName(bufferPath)))
                                            {
                                                invoker.InitialDirectory = Path.GetDirectoryName(bufferPath);
                                            }
                                            invoker.FileName = Path.GetFileName(bufferPath);
                                            // Closing the dialog, or picking a file that no longer
                                            // exists, clears the path and unlocks the folder. The
                                            // continue exits the loop because isReturn is already
                                            // true.
                                            if ((invoker.Invoke() != System.Windows.Forms.DialogResult.OK) || !File.Exists(invoker.InvokeDialog.FileName))
                                            {
                                                isReturn = true;
                                                destSection.Ignore = true;
                                                destSection.Path.Value = String.Empty;
                                                this.LockPath = new Tuple<Boolean, String>(false, String.Empty);
                                                continue;
                                            }
                                            // If the user agrees, the chosen file's folder is
                                            // locked, so later missing files with the same names
                                            // in it are found on the first pass without a dialog.
                                            if (MessageBoxFactory.MessageBoxShow(ErrorCode.I0004, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                            {
                                                this.LockPath = new Tuple<Boolean, String>(true, Path.GetDirectoryName(invoker.InvokeDialog.FileName));
                                            }

                                            backup = Mouse.OverrideCursor;
                                            Mouse.OverrideCursor = Cursors.Wait;

                                            actionPath = invoker.InvokeDialog.FileName;
                                            destSection.Ignore = true;
                                            destSection.Path.Value = invoker.InvokeDialog.FileName;
                                            isReturn = true;

                                            Mouse.OverrideCursor = backup;
                                        }
                                        else if (ErrorActionResult == MessageBoxResult.Cancel)
                                        {
                                            destSection.IsVirtualPath = true;
                                            destSection.Ignore = true;
                                            destSection.Path.Value = bufferPath;
                                        }
                                        isReturn = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Mouse.OverrideCursor = backup;
                                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                                }
                            }
                        }
                        else if (Math.Abs(new TimeSpan(File.GetLastWriteTime(originSection.Path.Value).Ticks - originSection.LastWriteTime.Ticks).TotalSeconds) >= 2.0)
                        {
                            this.OnlyReSave = true;
                            // Answering Yes switches the warning off for this instance; either
                            // answer still copies the path.
                            if (this.ShowReloadWarning && MessageBoxFactory.MessageBoxShow(new ErrorCode[2] { ErrorCode.W0003, ErrorCode.I0002 }, MessageBoxButton.YesNo, originSection.Label) == MessageBoxResult.Yes)
                            {
                                this.ShowReloadWarning = false;
                            }
                            destSection.Ignore = true;
                            QToneProjectFactory.SetValue(originSection.Path, destSection.Path);
                        }
                        else
                        {
                            destSection.Ignore = true;
                            QToneProjectFactory.SetValue(originSection.Path, destSection.Path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same index pairing and Max limit as the MIDI sections, but new sections use mute 0 and
        /// F117, and only PlayTempo and Mute are handed over; no file is involved.
        /// </summary>
        protected virtual void SetMuteSection(QToneProject originProject, QToneProject destProject)
        {
            if (destProject.MuteSection.Items.Count == 0)
            {
                destProject.AddMuteSection(0, PlayTempo.F117);
            }
            if (originProject.MuteSection.Items.Count == 0)
            {
                return;
            }
            for (Int32 index = 0; index < originProject.MuteSection.Items.Count; index++)
            {
                if (destProject.MuteSection.Max > destProject.MuteSection.Items.Count)
                {
                    if (index != 0)
                    {
                        destProject.AddMuteSection(0, PlayTempo.F117);
                    }
                }
                else
                {
                    break;
                }
                NY2MuteSection originSection = originProject.MuteSection.Items[index] as NY2MuteSection;
                NY2MuteSection destSection = destProject.MuteSection.Items[index] as NY2MuteSection;
                if ((originSection != null) && (destSection != null))
                {
                    QToneProjectFactory.SetValue(originSection.PlayTempo, destSection.PlayTempo);
                    QToneProjectFactory.SetValue(originSection.Mute, destSection.Mute);
                }
            }
        }

        /// <summary>
        /// Same pairing as the MIDI sections, with Factor6 as the default for new sections. Factor,
        /// PlaySpeed and Mute are handed over before the path is checked. The missing-file handling
        /// matches the MIDI version, but uses the voice dialog and prompt I0003. There, Ignore is
        /// set only when the file exists.
        /// </summary>
        protected virtual void SetVoiceSection(QToneProject originProject, QToneProject destProject)
        {
            if (destProject.VoiceSection.Items.Count == 0)
            {
                destProject.AddVoiceSection(Quaneno.Core.VoiceEncodingFactor.Factor6);
            }
            if (originProject.VoiceSection.Items.Count == 0)
            {
                return;
            }
            for (Int32 index = 0; index < originProject.VoiceSection.Items.Count; index++)
            {
                if (destProject.VoiceSection.Max > destProject.VoiceSection.Items.Count)
                {
                    if (index != 0)
                    {
                        destProject.AddVoiceSection(Quaneno.Core.VoiceEncodingFactor.Factor6);
                    }
                }
                else
                {
                    break;
                }
                NY2VoiceSection originSection = originProject.VoiceSection.Items[index] as NY2VoiceSection;
                NY2VoiceSection destSection = destProject.VoiceSection.Items[index] as NY2VoiceSection;
                if ((originSection != null) && (destSection != null))
                {
                    QToneProjectFactory.SetValue(originSection.Factor, destSection.Factor);
                    QToneProjectFactory.SetValue(originSection.PlaySpeed, destSection.PlaySpeed);
                    QToneProjectFactory.SetValue(originSection.Mute, destSection.Mute);

                    if (!String.IsNullOrEmpty(originSection.Path.Value))
                    {
                        if (!File.Exists(originSection.Path.Value))
                        {
                            String actionPath = originSection.Path.Value;
                            Boolean isReturn = false;
                            Boolean isFirst = true;
                            Boolean isNotifyError = true;

                            Cursor backup = Mouse.OverrideCursor;
                            while (!isReturn)
                            {
                                try
                                {
                                    this.OnlyReSave = true;
                                    // Same test as for MIDI: a locked-folder hit on the first
                                    // pass, or an earlier Cancel.
                                    if ((this.LockPath.Item1 && isFirst) && File.Exists(Path.Combine(this.LockPath.Item2, Path.GetFileName(actionPath))) || (this.ErrorActionResult == MessageBoxResult.Cancel))
                                    {
                                        isFirst = false;
                                        backup = Mouse.OverrideCursor;
                                        Mouse.OverrideCursor = Cursors.Wait;

                                        // When the branch is entered only because of Cancel and no
                                        // folder is locked, the path is kept as it was, as a
                                        // placeholder marked IsVirtualPath.
                                        actionPath = this.LockPath.Item1 ? Path.Combine(this.LockPath.Item2, Path.GetFileName(actionPath)) : actionPath;
                                        if (this.ErrorActionResult == MessageBoxResult.Cancel)
                                        {
                                            destSection.IsVirtualPath = true;
                                        }
                                        destSection.Path.Value = actionPath;
                                        isReturn = true;

                                        Mouse.OverrideCursor = backup;
                                    }
                                    else
                                    {
                                        // Shares ErrorActionResult with the MIDI sections, so an
                                        // answer given for a MIDI file also decides how missing
                                        // voice files are handled.
                                        if (isNotifyError && ErrorActionResult == MessageBoxResult.Yes)
                                        {
                                            ErrorActionResult = MessageBoxFactory.ErrorMessageBoxShow(MessageFactory.GetMessage(ErrorCode.I0012, MessageFactory.GetMessage(ErrorCode.E0002, Path.GetFileName(actionPath))), MessageBoxButton.YesNoCancel);
                                        }
                                        isNotifyError = false;
                                        isFirst = false;

                                        String bufferPath = actionPath;
                                        if (ErrorActionResult == MessageBoxResult.Yes)
                                        {
                                            InvokerOpenFileDialog invoker = Settings.VoiceFileDialog(this.XmlDataProvider);
                                            if (Directory.Exists(Path.GetDirectoryName(bufferPath)))
                                            {
                                                invoker.InitialDirectory = Path.GetDirectoryName(bufferPath);
                                            }
                                            invoker.FileName = Path.GetFileName(bufferPath);
                                            // Cancelling or picking a vanished file clears the
                                            // path and unlocks the folder, and the loop exits.
                                            if ((invoker.Invoke() != System.Windows.Forms.DialogResult.OK) || !File.Exists(invoker.InvokeDialog.FileName))
                                            {
                                                isReturn = true;
                                                destSection.Path.Value = String.Empty;
                                                this.LockPath = new Tuple<Boolean, String>(false, String.Empty);
                                                continue;
                                            }
                                            // Locking here uses the voice-specific question I0003;
                                            // the locked folder is shared with MIDI lookups.
                                            if (MessageBoxFactory.MessageBoxShow(ErrorCode.I0003, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                            {
                                                this.LockPath = new Tuple<Boolean, String>(true, Path.GetDirectoryName(invoker.InvokeDialog.FileName));
                                            }

                                            backup = Mouse.OverrideCursor;
                                            Mouse.OverrideCursor = Cursors.Wait;

                                            actionPath = invoker.InvokeDialog.FileName;
                                            destSection.Path.Value = invoker.InvokeDialog.FileName;
                                            isReturn = true;

                                            Mouse.OverrideCursor = backup;
                                        }
                                        else if (ErrorActionResult == MessageBoxResult.Cancel)
                                        {
                                            destSection.IsVirtualPath = true;
                                            destSection.Path.Value = bufferPath;
                                        }
                                        isReturn = true;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Mouse.OverrideCursor = backup;
                                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, MessageBoxButton.OK);
                                }
                            }
                        }
                        else if (Math.Abs(new TimeSpan(File.GetLastWriteTime(originSection.Path.Value).Ticks - originSection.LastWriteTime.Ticks).TotalSeconds) >= 2.0)
                        {
                            this.OnlyReSave = true;
                            if (this.ShowReloadWarning && MessageBoxFactory.MessageBoxShow(new ErrorCode[2] { ErrorCode.W0003, ErrorCode.I0002 }, MessageBoxButton.YesNo, originSection.Label) == MessageBoxResult.Yes)
                            {
                                this.ShowReloadWarning = false;
                            }
                            destSection.Ignore = true;
                            QToneProjectFactory.SetValue(originSection.Path, destSection.Path);
                        }
                        else
                        {
                            destSection.Ignore = true;
                            QToneProjectFactory.SetValue(originSection.Path, destSection.Path);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// True only for PinType.ST1 and PinType.STI; available to subclasses.
        /// </summary>
        protected Boolean IsTriggerPin(PinType pinType)
        {
            return (pinType == PinType.ST1) || (pinType == PinType.STI);
        }
    }
}
