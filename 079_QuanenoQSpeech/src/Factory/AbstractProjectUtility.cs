/*
 * Copies the settings of an origin QSpeech project into a destination project in a fixed order:
 * chip, info, pins, the derived option step, pins again, the derived after-option step, voice and
 * mute sections, sentence tables, then a derived final treatment. Sections are filled before
 * sentences because each sentence step is linked to a destination section found by label. While
 * voice sections are copied, a missing source file leads to prompts and a file dialog, and a
 * changed file leads to a reload warning. The answers are kept in properties that live as long as
 * the instance. The run returns whether any section path had to be replaced or re-checked.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Quaneno.Bin.Core.Options;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;

// ReSharper disable InconsistentNaming

namespace Quaneno.QSpeech.Factory
{
    /// <summary>
    /// Derived classes supply the option, pin, after-option and final steps; T is the concrete pin
    /// type used by the casts in SetSentences_Page2.
    /// </summary>
    internal abstract class AbstractProjectUtility<T> : IProjectUtility where T : IPin
    {
        /// <summary>
        /// Cleared at the start of each ReplaceQSpeechProject and set only by SetVoiceSection, when
        /// a non-empty source path is missing or its write time no longer matches the recorded one.
        /// </summary>
        internal bool OnlyReSave { get; private set; }

        /// <summary>
        /// Kept for the current run so that SetVoiceSection can build the voice file dialog from
        /// it.
        /// </summary>
        protected XmlDataProvider XmlDataProvider { get; private set; }

        /// <summary>
        /// The project being filled by the running ReplaceQSpeechProject.
        /// </summary>
        protected QSpeechProject DestinationProject { get; private set; }

        /// <summary>
        /// Last answer to the missing source file prompt
        /// </summary>
        protected System.Windows.MessageBoxResult ErrorActionResult { get; private set; } = System.Windows.MessageBoxResult.Yes;

        /// <summary>
        /// Repeatedly Reload Warning
        /// </summary>
        protected bool ShowReloadWarning { get; set; } = true;

        /// <summary>
        /// Integrated Path to lock
        /// </summary>
        protected System.Tuple<bool,string> LockPath { get; set; } = new System.Tuple<bool, string>(false,string.Empty);

        /// <summary>
        /// Copies everything from originProject into destProject and returns OnlyReSave. Derived
        /// steps may read XmlDataProvider and DestinationProject, so both are set before any
        /// copying starts.
        /// </summary>
        public bool ReplaceQSpeechProject(QSpeechProject originProject, QSpeechProject destProject, XmlDataProvider xmlDataProvider)
        {
            XmlDataProvider = xmlDataProvider;
            DestinationProject = destProject;
            // Only this flag is reset per run; ErrorActionResult, ShowReloadWarning and LockPath
            // keep their values, so a Cancel or No answer, or a chosen lock folder, carries into
            // later runs on the same instance.
            OnlyReSave = false;
            SetChip(originProject, destProject);
            SetInfo(originProject, destProject);
            SetPins(originProject, destProject);
            SetOption(originProject, destProject);
            // Pins are copied a second time after the derived SetOption, so that pin values are
            // applied again after the option copy.
            SetPins(originProject, destProject);
            SetAfterOption(originProject, destProject);
            // Must run before SetSentences, which matches each sentence step to a destination
            // voice or mute section by its label.
            SetSections(originProject, destProject);
            SetSentences(originProject, destProject);
            // The derived hook runs last, after all sentence tables and POP sentences are in
            // place.
            SpecialTreatment(destProject);
            return OnlyReSave;
        }

        protected abstract void SetAfterOption(QSpeechProject originProject, QSpeechProject destProject);

        protected abstract void SpecialTreatment(QSpeechProject destProject);

        /// <summary>
        /// Copies the four descriptive fields one by one through the shared factory setter.
        /// </summary>
        private static void SetInfo(QSpeechProject originProject, QSpeechProject destProject)
        {
            QSpeechProjectFactory.SetValue(originProject.Info.Client, destProject.Info.Client);
            QSpeechProjectFactory.SetValue(originProject.Info.Description, destProject.Info.Description);
            QSpeechProjectFactory.SetValue(originProject.Info.ProjectName, destProject.Info.ProjectName);
            QSpeechProjectFactory.SetValue(originProject.Info.ProjectNO, destProject.Info.ProjectNO);
        }

        /// <summary>
        /// Rebuilds every non-null page-1 table and then page 2. It then copies each pin's sentence
        /// range and the POP sentence, and finally hands the page-2 ranges to POPSentence_2nd.
        /// </summary>
        private void SetSentences(QSpeechProject originProject, QSpeechProject destProject)
        {
            foreach (var sentence in destProject.Sentences.Items.Where((sentence) => sentence.Value != null))
            {
                SetSentence(destProject.QIO_SIGNAL(), sentence.Key, originProject.Sentences, destProject.Sentences, destProject);
            }
            SetSentences_Page2(originProject, destProject);
            foreach (var pin in destProject.Pins)
            {
                var destPin = pin.Value;
                // A destination pin with no key in the origin gets null here, and its range is
                // left unchanged.
                var originPin = originProject.Pins.ContainsKey(pin.Key) ? originProject.Pins[pin.Key] : null;
                if (destPin != null && originPin != null)
                {
                    // The sentence type is set separately before the whole range is copied.
                    QSpeechProjectFactory.SetValue(originPin.Range.SentenceType, destPin.Range.SentenceType);
                    QSpeechProjectFactory.SetValue(originPin.Range, destPin.Range);
                }
            }

            QSpeechProjectFactory.SetValue(originProject.Sentences.POPSentence.SentenceType, destProject.Sentences.POPSentence.SentenceType);
            QSpeechProjectFactory.SetValue(originProject.Sentences.POPSentence, destProject.Sentences.POPSentence);
            POPSentence_2nd(originProject, destProject);

        }

        /// <summary>
        /// Copies each pin's second range and the page-2 POP sentence, using the same key check as
        /// the page-1 loop. Being virtual, it lets a derived class change or skip this step.
        /// </summary>
        protected virtual void POPSentence_2nd(QSpeechProject originProject, QSpeechProject destProject)
        {
            foreach (var pin in destProject.Pins)
            {
                var destPin = pin.Value;
                var originPin = originProject.Pins.ContainsKey(pin.Key) ? originProject.Pins[pin.Key] : null;
                if (destPin != null && originPin != null)
                {
                    QSpeechProjectFactory.SetValue(originPin.Range_2nd.SentenceType, destPin.Range_2nd.SentenceType);
                    QSpeechProjectFactory.SetValue(originPin.Range_2nd, destPin.Range_2nd);
                }
            }

            QSpeechProjectFactory.SetValue(originProject.Sentences_Page2.POPSentence.SentenceType, destProject.Sentences_Page2.POPSentence.SentenceType);
            QSpeechProjectFactory.SetValue(originProject.Sentences_Page2.POPSentence, destProject.Sentences_Page2.POPSentence);
        }

        /// <summary>
        /// Rebuilds one table of destSentences from the matching origin table. Each origin step
        /// either reuses or appends a destination step and gets its sentence number. Steps with a
        /// section get that section by label, along with output signals, play speed and invert. The
        /// same method serves both pages; a reference check picks the page-2 project calls.
        /// </summary>
        private static void SetSentence(System.Collections.Generic.IEnumerable<StepOutputSignalType> qios, StepTableType key, Option_Sentence originSentences, Option_Sentence destSentences, QSpeechProject destProject)
        {
            // The first destination step must already exist; its section is cleared so a stale
            // link survives only if no origin step sets a new one.
            destSentences[key][0].Section.Value = null;
            foreach (var step in originSentences[key])
            {
                // The step with StepIndex 0 fills the existing first step, and every other step
                // appends one. For example, with one destination step and MaxStepCount 2, origin
                // steps 0, 1 and 2 give: step 0 fills, step 1 appends (count 1 < 2), and step 2
                // finds count 2 and returns.
                if (step.StepIndex != 0)
                {
                    if (destSentences[key].MaxStepCount > destSentences[key].Count)
                    {
                        if (ReferenceEquals(destSentences, destProject.Sentences_Page2))
                        {
                            // The new step is placed after the SentenceNO of the current last
                            // step, or after 0 when the table is empty.
                            destProject.AddStep_Page2(destSentences[key].TableType, destSentences[key].Count == 0 ? 0 : destSentences[key][destSentences[key].Count - 1].SentenceNO, null);
                        }
                        else
                        {
                            destProject.AddStep(destSentences[key].TableType, destSentences[key].Count == 0 ? 0 : destSentences[key][destSentences[key].Count - 1].SentenceNO, null);
                        }
                    }
                    else
                    {
                        // Returning here also skips the empty-table pass at the end of this method
                        // for this call.
                        return;
                    }
                }

                // The last destination step is always the one being filled; if its number differs
                // from the origin step's, the insert call is given the origin number.
                if (step.SentenceNO != destSentences[key][destSentences[key].Count - 1].SentenceNO)
                {
                    if (ReferenceEquals(destSentences, destProject.Sentences_Page2))
                    {
                        destProject.ModifySentence_Insert_Front_Page2(destSentences[key].TableType, destSentences[key][destSentences[key].Count - 1], step.SentenceNO);
                    }
                    else
                    {
                        destProject.ModifySentence_Insert_Front(destSentences[key].TableType, destSentences[key][destSentences[key].Count - 1], step.SentenceNO);
                    }
                }

                // A step with no section keeps a null section, and its output signals, play speed
                // and invert are not copied.
                if (step.Section.Value != null)
                {
                    // Voice sections qualify only with a non-empty path or a non-zero mute. The
                    // mute-section loop runs afterwards, so a matching mute section replaces a
                    // voice match, and among several matches the last one wins.
                    foreach (var section in destProject.VoiceSection.Items.Where((section) => section.Label == step.Section.Value.Label && (!string.IsNullOrEmpty(section.Path.Value) || section.Mute.Value != 0)))
                    {
                        destSentences[key][destSentences[key].Count - 1].Section.Value = section;
                    }

                    foreach (var muteSection in destProject.MuteSection.Items.Where((section) => section.Label == step.Section.Value.Label && section.Mute.Value != 0))
                    {
                        destSentences[key][destSentences[key].Count - 1].Section.Value = muteSection;
                    }
                    // Blocks with no timeout until no voice section whose file exists is still
                    // encoding.
                    SpinWait.SpinUntil(() => !destProject.VoiceSection.Items.Any((section) => File.Exists(section.Path.Value) && section.IsEncodeing));
                    // Only signals whose key also exists on the destination step are copied. The
                    // setter receives the signal list, whether the step's section uses a virtual
                    // path, and the chip's IC series.
                    foreach (var outputSignal in step.OutputSignal.Where((outputSignal) => destSentences[key][destSentences[key].Count - 1].OutputSignal.ContainsKey(outputSignal.Key)))
                    {
                        var finalSentence = destSentences[key][destSentences[key].Count - 1];
                        QSpeechProjectFactory.SetValue(qios, outputSignal.Value, finalSentence.OutputSignal[outputSignal.Key], finalSentence.Section.Value != null && finalSentence.Section.Value.IsVirtualPath, destProject.Chip.ICSeries);
                    }
                    QSpeechProjectFactory.SetValue(step.PlaySpeed, destSentences[key][destSentences[key].Count - 1].PlaySpeed);
                    QSpeechProjectFactory.SetValue(step.Invert, destSentences[key][destSentences[key].Count - 1].Invert);
                }
            }

            // Every table on this page, not only the one for key, that is non-null, empty and
            // below its maximum gets one step with SentenceNO 0.
            foreach (var sentence in destSentences.Items.Where((sentence) => sentence.Value != null && destSentences[sentence.Key].MaxStepCount > destSentences[sentence.Key].Count && destSentences[sentence.Key].Count == 0))
            {
                if (ReferenceEquals(destSentences, destProject.Sentences_Page2))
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
        /// Rebuilds every non-null page-2 table. It then sets the sentence types again for both
        /// ranges of every pin and for both POP sentences, casting pins to T.
        /// </summary>
        protected virtual void SetSentences_Page2(QSpeechProject originProject, QSpeechProject destProject)
        {
            foreach (var sentence in destProject.Sentences_Page2.Items.Where((sentence) => sentence.Value != null))
            {
                SetSentence(destProject.QIO_SIGNAL(), sentence.Key, originProject.Sentences_Page2, destProject.Sentences_Page2, destProject);
            }

            foreach (var pin in destProject.Pins)
            {
                QSpeechProjectFactory.SetValue(((T)originProject.Pins[pin.Key]).Range.SentenceType, ((T)destProject.Pins[pin.Key]).Range.SentenceType);
                QSpeechProjectFactory.SetValue(((T)originProject.Pins[pin.Key]).Range_2nd.SentenceType, ((T)destProject.Pins[pin.Key]).Range_2nd.SentenceType);
            }

            QSpeechProjectFactory.SetValue(originProject.Sentences.POPSentence.SentenceType, destProject.Sentences.POPSentence.SentenceType);
            QSpeechProjectFactory.SetValue(originProject.Sentences_Page2.POPSentence.SentenceType, destProject.Sentences_Page2.POPSentence.SentenceType);
        }

        /// <summary>
        /// The whole chip object is handed to the factory setter in one call.
        /// </summary>
        private static void SetChip(QSpeechProject originProject, QSpeechProject destProject)
        {
            QSpeechProjectFactory.SetValue(originProject.Chip, destProject.Chip);
        }

        /// <summary>
        /// Walks the destination's pin keys and leaves each copy to the derived SetPin.
        /// </summary>
        private void SetPins(QSpeechProject originProject, QSpeechProject destProject)
        {
            foreach (var pin in destProject.Pins)
            {
                SetPin(pin.Key, originProject, destProject);
            }
        }

        protected abstract void SetOption(QSpeechProject originProject, QSpeechProject destProject);
        protected abstract void SetPin(PinType key, QSpeechProject originProject, QSpeechProject destProject);

        /// <summary>
        /// Voice sections come first, then mute sections. The method then waits with no timeout
        /// until no voice section with an existing file is still encoding.
        /// </summary>
        private void SetSections(QSpeechProject originProject, QSpeechProject destProject)
        {
            SetVoiceSection(originProject, destProject);
            SetMuteSection(originProject, destProject);
            SpinWait.SpinUntil(() => !destProject.VoiceSection.Items.Any((section) => File.Exists(section.Path.Value) && section.IsEncodeing));
        }

        /// <summary>
        /// Makes sure the destination has at least one mute section, then copies origin items by
        /// index. For an index above 0 it adds a section only while the count is below Max. For
        /// example, with 3 origin items, 1 destination item and Max 2, items 0 and 1 are copied and
        /// item 2 is dropped.
        /// </summary>
        protected virtual void SetMuteSection(QSpeechProject originProject, QSpeechProject destProject)
        {
            if (destProject.MuteSection.Items.Count == 0)
            {
                destProject.AddMuteSection();
            }

            // With an empty origin the guaranteed single destination section keeps its defaults.
            if (originProject.MuteSection.Items.Count == 0)
            {
                return;
            }

            for (var i = 0; i < originProject.MuteSection.Items.Count; i++)
            {
                // The limit is checked before index 0 as well, so a destination already at Max
                // copies nothing.
                if (destProject.MuteSection.Max > destProject.MuteSection.Items.Count)
                {
                    if (i != 0)
                    {
                        destProject.AddMuteSection();
                    }
                }
                else
                {
                    return;
                }
                var originMute = originProject.MuteSection.Items[i];
                var destMute = destProject.MuteSection.Items[i];
                if (originMute != null && destMute != null)
                {
                    QSpeechProjectFactory.SetValue(originMute.PlaySpeed, destMute.PlaySpeed);
                    QSpeechProjectFactory.SetValue(originMute.Mute, destMute.Mute);
                }
            }
        }

        /// <summary>
        /// Uses the same index and Max pattern as SetMuteSection, also copying factor, play speed
        /// and mute. Each non-empty source path is then checked: a missing file goes through the
        /// prompt loop, and an existing file is compared with the recorded write time.
        /// </summary>
        protected virtual void SetVoiceSection(QSpeechProject originProject, QSpeechProject destProject)
        {
            if (destProject.VoiceSection.Items.Count == 0)
            {
                destProject.AddVoiceSection();
            }

            if (originProject.VoiceSection.Items.Count == 0)
            {
                return;
            }

            for (var i = 0; i < originProject.VoiceSection.Items.Count; i++)
            {
                if (destProject.VoiceSection.Max > destProject.VoiceSection.Items.Count)
                {
                    if (i != 0)
                    {
                        destProject.AddVoiceSection();
                    }
                }
                else
                {
                    return;
                }
                var originSection = originProject.VoiceSection.Items[i];
                var destSection = destProject.VoiceSection.Items[i];
                if (originSection != null && destSection != null)
                {
                    QSpeechProjectFactory.SetValue(originSection.Factor, destSection.Factor);
                    QSpeechProjectFactory.SetValue(originSection.PlaySpeed, destSection.PlaySpeed);
                    QSpeechProjectFactory.SetValue(originSection.Mute, destSection.Mute);

                    // With an empty origin path the destination path is not touched at all.
                    if (!string.IsNullOrEmpty(originSection.Path.Value))
                    {
                        if (File.Exists(originSection.Path.Value) == false)
                        {
                            var tempPath = originSection.Path.Value;
                            var jumpOut = false;
                            var showLockedMessageBox = true;
                            var showLockedMessageBox2 = true;
                            // Saved so the wait cursor set in the branches below can be put back.
                            var _oldCursor = Mouse.OverrideCursor;
                            // Repeats until one branch sets jumpOut; an exception shown by the
                            // catch sends the loop round again with the flags as they stand.
                            while (jumpOut == false)
                            {
                                try
                                {
                                    // Any missing source file marks the run as needing a re-save,
                                    // whatever the user answers.
                                    OnlyReSave = true;
                                    // Once this section's path is taken from the lock folder or
                                    // the run is in Cancel mode, no prompt is shown. With a lock
                                    // folder, a missing file is looked up there by file name only.
                                    // After the first answer is Cancel, every later missing file
                                    // in this run is kept as a virtual path, under the lock folder
                                    // when one is set.
                                    if ((LockPath.Item1 && showLockedMessageBox && File.Exists(Path.Combine(LockPath.Item2, Path.GetFileName(tempPath)))) || ErrorActionResult == System.Windows.MessageBoxResult.Cancel)
                                    {
                                        showLockedMessageBox = false;
                                        _oldCursor = Mouse.OverrideCursor;
                                        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                                        // Without a lock folder, as in Cancel mode, the original
                                        // path is kept unchanged.
                                        tempPath = LockPath.Item1 ? Path.Combine(LockPath.Item2, Path.GetFileName(tempPath)) : tempPath;
                                        if (ErrorActionResult == System.Windows.MessageBoxResult.Cancel)
                                        {
                                            destSection.IsVirtualPath = true;
                                        }
                                        destSection.Path.Value = tempPath;
                                        jumpOut = true;
                                        Mouse.OverrideCursor = _oldCursor;
                                    }
                                    else
                                    {
                                        // The prompt is shown only while the last answer is Yes.
                                        // After a No, no later missing file is prompted for and
                                        // its destination path is left as it was.
                                        if (showLockedMessageBox2 && ErrorActionResult == System.Windows.MessageBoxResult.Yes)
                                        {
                                            ErrorActionResult = MessageBoxFactory.ErrorMessageBoxShow(MessageFactory.GetMessage(ErrorCode.E_1400_XXX, MessageFactory.GetMessage(ErrorCode.E_1402_Source_file_XXX_does_not_ex, Path.GetFileName(tempPath))), System.Windows.MessageBoxButton.YesNoCancel);
                                        }
                                        showLockedMessageBox2 = false;
                                        showLockedMessageBox = false;
                                        var tempPath2 = tempPath;
                                        // The dialog opens in the original folder if that folder
                                        // still exists, with the original file name preset.
                                        if (ErrorActionResult == System.Windows.MessageBoxResult.Yes)
                                        {
                                            var dialog = QSpeech.Gui.Settings.VoiceFileDialog(XmlDataProvider);
                                            if (Directory.Exists(Path.GetDirectoryName(tempPath2)))
                                            {
                                                dialog.InitialDirectory = Path.GetDirectoryName(tempPath2);
                                            }
                                            dialog.FileName = Path.GetFileName(tempPath2);
                                            // When the dialog is dismissed or returns a file that
                                            // does not exist, the destination path is cleared and
                                            // any lock folder dropped; continue then ends the loop
                                            // because jumpOut is already true.
                                            if (dialog.Invoke() != DialogResult.OK || File.Exists(dialog.InvokeDialog.FileName) == false)
                                            {
                                                jumpOut = true;
                                                destSection.Path.Value = string.Empty;
                                                LockPath = new System.Tuple<bool, string>(false, string.Empty);
                                                continue;
                                            }

                                            // A Yes makes the chosen file's folder the lock
                                            // folder, so later missing files found there by name
                                            // are taken without a prompt.
                                            if (MessageBoxFactory.MessageBoxShow(ErrorCode.Q_1301_Do_you_remove_sametime_on_other_v, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                                            {
                                                LockPath = new System.Tuple<bool, string>(true, Path.GetDirectoryName(dialog.InvokeDialog.FileName));
                                            }

                                            _oldCursor = Mouse.OverrideCursor;
                                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                                            tempPath = dialog.InvokeDialog.FileName;
                                            destSection.Path.Value = dialog.InvokeDialog.FileName;
                                            jumpOut = true;
                                            Mouse.OverrideCursor = _oldCursor;
                                        }
                                        else if (ErrorActionResult == System.Windows.MessageBoxResult.Cancel)
                                        {
                                            destSection.IsVirtualPath = true;
                                            destSection.Path.Value = tempPath2;
                                            jumpOut = true;
                                        }
                                        else
                                        {
                                            // A No answer leaves the destination path unchanged.
                                            jumpOut = true;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The cursor is restored before the error text is shown.
                                    Mouse.OverrideCursor = _oldCursor;
                                    MessageBoxFactory.ErrorMessageBoxShow(ex.Message, System.Windows.MessageBoxButton.OK);
                                }
                            }
                        }
                        else if (Math.Abs(new TimeSpan(File.GetLastWriteTime(originSection.Path.Value).Ticks - originSection.LastWriteTime.Ticks).TotalSeconds) >= 2)
                        {
                            OnlyReSave = true;
                            // Answering Yes turns the warning off for later sections and runs;
                            // either answer goes on to copy the path.
                            if (ShowReloadWarning && MessageBoxFactory.MessageBoxShow(new[] { ErrorCode.Q_1308_XXX_is_updated_after_the_pr, ErrorCode.Q_1302_Continue }, System.Windows.MessageBoxButton.YesNo, originSection.Label) == System.Windows.MessageBoxResult.Yes)
                            {
                                ShowReloadWarning = false;
                            }
                            // In both branches for an existing file, the destination is marked
                            // Ignore and given the origin path.
                            destSection.Ignore = true;
                            QSpeechProjectFactory.SetValue(originSection.Path, destSection.Path);
                        }
                        else
                        {
                            destSection.Ignore = true;
                            QSpeechProjectFactory.SetValue(originSection.Path, destSection.Path);
                        }
                    }
                    // Play speed is copied again after the path handling, repeating the copy made
                    // before it.
                    QSpeechProjectFactory.SetValue(originSection.PlaySpeed, destSection.PlaySpeed);
                }
            }
        }
    }
}
