/*
 * Turns a QSpeechProject into a two-level section/entry dictionary and saves it as an INI file.
 * Writer stores the project and the target directory, then GetProject fills ProjectInfo in a fixed
 * order: header and information, chip options, pins, voice and mute rows, then the sentences
 * supplied by a subclass. Last, every section and entry name is renamed through the subclass's
 * replacement tables. Entries are added only through the SetValue overloads, which create sections
 * on demand and turn list options into an index, a text or an enum name. Errors travel inside as
 * FaultException<ErrorCode> and leave Writer as a plain Exception carrying the message for that
 * code.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Base for series-specific writers: a subclass supplies the Series text, the five sentence
    /// writers and the four rename tables, and may override the mute-section, factor, sample-rate
    /// and output-signal hooks.
    /// </summary>
    internal abstract class AbstractProjectWriter
    {
        #region Private Field

        /// <summary>
        /// Holds only the directory part of the target path, not the file name; it is set in Writer
        /// before GetProject runs, so GetInfoAndChip can write it as ProjectDir.
        /// </summary>
        private string _fileFullPath;

        #endregion

        #region Properties

        /// <summary>
        /// Written verbatim as the Series entry of the header section.
        /// </summary>
        protected abstract string SeriesString
        {
            get;
        }
        /// <summary>
        /// Set at the start of each Writer call; every Get method reads the project from here, so
        /// nothing else may run before Writer assigns it.
        /// </summary>
        protected QSpeechProject QSpeechProject
        {
            get;
            private set;
        }
        /// <summary>
        /// Maps section name to entry name to value text; it is rebuilt empty by each GetProject
        /// call and then swapped for the renamed copy made by RegulateRrojectInfo.
        /// </summary>
        protected Dictionary<string, Dictionary<string, string>> ProjectInfo
        {
            get;
            private set;
        }
        /// <summary>
        /// Returns true or throws, never false: a false from either step becomes E0004. That
        /// Exception is caught by the general handler below and rethrown with the same message,
        /// wrapping the first one as its inner exception.
        /// </summary>
        internal bool Writer(string path, QSpeechProject qSpeechProject)
        {
            try
            {
                QSpeechProject = qSpeechProject;

                // Only the IniFile object is made here; the file is written after the dictionary
                // is complete, because the && below evaluates GetProject first.
                IniFile iniFile = new IniFile(path);

                // GetDirectoryName drops the file name, so for "proj\demo.ini" the stored value is
                // "proj".
                this._fileFullPath = Path.GetDirectoryName(path);

                // GetProject never returns false, since it throws on failure; so in practice this
                // condition turns on whether iniFile.Write succeeds.
                if ((this.GetProject(BinFileFactory.QuanenoProductVersion.MainVersion)) && (iniFile.Write(ProjectInfo)))
                    return true;
                else
                {
                    throw new Exception(MessageFactory.GetMessage(ErrorCode.E0004));
                }
            }
            catch (FaultException<ErrorCode> fex)
            {
                // A code raised anywhere while building the dictionary, such as E0007 from
                // SetValue, is turned into its message text here.
                throw new Exception(MessageFactory.GetMessage(fex.Code));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds ProjectInfo in a set order. The dictionary must be new before any SetValue call,
        /// and renaming must come last so it sees every entry. Fault codes pass through unchanged;
        /// any other exception, such as a failed cast or a duplicate key during renaming, becomes
        /// E0004.
        /// </summary>
        private bool GetProject(string mainVersion)
        {
            try
            {
                // Starting from an empty dictionary on each call keeps a second Writer call from
                // adding keys twice, which would throw in Dictionary.Add.
                this.ProjectInfo = new Dictionary<string, Dictionary<string, string>>();
                this.GetInfoAndChip(mainVersion);
                this.GetOption();
                this.GetPin();
                this.GetSection();
                this.GetSentence();
                this.RegulateRrojectInfo();
                return true;
            }
            catch (FaultException<ErrorCode> fex)
            {
                throw new FaultException<ErrorCode>(fex.Code);
            }
            catch
            {
                throw new FaultException<ErrorCode>(ErrorCode.E0004);
            }
        }

        /// <summary>
        /// Writes the header and the information section. The tool name depends on the chip series,
        /// and the description is stored as a line count followed by one numbered entry per line.
        /// </summary>
        private void GetInfoAndChip(string mainVersion)
        {
            // NY3CB and NY3DB chips get the hyphenated tool name; every other series gets the
            // other name.
            this.SetValue("Quaneno QSpeech", "Quaneno Tool", (QSpeechProject.Chip.ICSeries == ChipSeries.NY3CB) || (QSpeechProject.Chip.ICSeries == ChipSeries.NY3DB) ? "Quaneno Q-Speech" : "Quaneno QSpeech");
            this.SetValue("Quaneno QSpeech", "QSpeech Ver", mainVersion);
            this.SetValue("Quaneno QSpeech", "IC Body", QSpeechProject.Chip.List[QSpeechProject.Chip.Value].Text);
            this.SetValue("Quaneno QSpeech", "Series", SeriesString);
            this.SetValue<string>("Information", "Client", QSpeechProject.Info.Client);
            this.SetValue<string>("Information", "ProjectNumber", QSpeechProject.Info.ProjectNO);
            this.SetValue<string>("Information", "ProjectName", QSpeechProject.Info.ProjectName);
            this.SetValue("Information", "ProjectDir", this._fileFullPath);
            // Splits only on CRLF, so a lone "\n" stays inside a line. A null or empty value gives
            // zero lines: for example "a\r\nb" gives DescriptionLineNumber "2", DescriptionLine0
            // "a" and DescriptionLine1 "b", while "" gives only DescriptionLineNumber "0".
            var descriptionLines = string.IsNullOrEmpty(QSpeechProject.Info.Description.Value) ? new string[] { } : QSpeechProject.Info.Description.Value.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            this.SetValue("Information", "DescriptionLineNumber", $"{descriptionLines.Length}");
            for (int index = 0; index < descriptionLines.Length; index++)
            {
                this.SetValue("Information", "DescriptionLine" + index.ToString(), descriptionLines[index]);
            }
        }
        /// <summary>
        /// The cast fails for any option object that is not an NY3Option, and GetProject maps that
        /// to E0004. List options whose selected value is not in their list make SetValue return
        /// false and add no entry; that result is ignored here, so the key is simply absent.
        /// </summary>
        private void GetOption()
        {
            var option = (NY3Option)this.QSpeechProject.Option;
            this.SetValue("Option", "rgpVDD", option.VDD, ValueType.Integer);
            this.SetValue("Option", "cbxPlayback", option.PlaySpeed, ValueType.Integer);
            this.SetValue("Option", "rgpPOP", option.PowerOnPlay, ValueType.Integer);
            this.SetValue("Option", "rgpPOL", option.PowerOnLoop, ValueType.Integer);
            this.SetValue("Option", "cbxInternalFeedback", option.InternalFeedback, ValueType.Integer);
            // The switch option itself is written as the position of its selected on/off item, and
            // its Key is written as a separate entry on the following line; the Motor, sleep,
            // mode-switch and SC pairs below follow the same pattern.
            this.SetValue<SwitchType>("Option", "rgpToggle", option.ToggleOnOff, ValueType.Integer);
            this.SetValue("Option", "rgpTwoSentSeq", option.SentenceSeq, ValueType.Integer);
            this.SetValue("Option", "cbxToggleKey", option.ToggleOnOff.Key, ValueType.Integer);

            this.SetValue("Option", "rgpFastFreq", option.PlaySpeedFast, ValueType.Integer);

            this.SetValue("Option", "rgpPOPIR", option.POPInterrupt, ValueType.Integer);

            this.SetValue("Option", "rgpLVR", option.LVR, ValueType.Integer);
            this.SetValue("Option", "rgpPWM", option.PWM, ValueType.Integer);
            this.SetValue("Option", "rgpAntiNoiseDebounce", option.AntiNoise, ValueType.Integer);

            this.SetValue<SwitchType>("Option", "rgpAppType", option.MotorRecover, ValueType.Integer);
            this.SetValue("Option", "cbxRepositionSignal", option.MotorRecover.Signal, ValueType.Integer);
            // Enum mode writes the selected value's enum text instead of its position in the list.
            this.SetValue("Option", "cbxSensorInput", option.MotorRecover.InputPin, ValueType.Enum);

            this.SetValue<SwitchType>("Option", "rgpSleepMode", option.STBFunction, ValueType.Integer);
            this.SetValue("Option", "cbxStandByToSleep", option.STBFunction.KeyPressed, ValueType.Integer);

            this.SetValue("Option", "rgpPauseResume", option.PauseResume, ValueType.Integer);

            this.SetValue<SwitchType>("Option", "rgpModeSwitch", option.ModeSwitch, ValueType.Integer);
            this.SetValue("Option", "cbxModeSwitchSelect", option.ModeSwitch.Key, ValueType.Integer);

            this.SetValue("Option", "rgpTableRandom", option.TableRandom, ValueType.Integer);
            this.SetValue("Option", "rgpOKY128", option.OKY1Sentence, ValueType.Integer);
            this.SetValue("Option", "rgpFirstLastKey", option.KeyPriority, ValueType.Integer);

            this.SetValue<SwitchType>("Option", "rgpSC", option.SpecialSC, ValueType.Integer);
            // Written as the enum text of the selected key, unlike the integer-coded keys of the
            // other switches.
            this.SetValue("Option", "cbxSCSelect", option.SpecialSC.Key, ValueType.Enum);

            this.SetValue("Option", "rgpRetriggerPOP_2nd", option.POPInterrupt_2nd, ValueType.Integer);
        }
        /// <summary>
        /// Each pin is optional: when TryGetPin finds no NY3Pin of that type, that pin's entries
        /// are left out and the remaining pins are still written.
        /// </summary>
        private void GetPin()
        {
            this.GetOKY1Pin();
            this.GetOKY2Pin();
            this.GetIO1Pin();
            this.GetIO2Pin();
            this.GetIO3Pin();
        }
        private void GetOKY1Pin()
        {
            if (!OptionFactory.TryGetPin<NY3Pin>(QSpeechProject.Pins, PinType.OKY1, out var pin))
                return;

            this.SetValue("Option", "rgpOKYInOutput", pin.IO, ValueType.Integer);

            this.SetValue("Option", "rgpOKYInputOption", pin.InputOption.InputType, ValueType.Integer);
            this.SetValue("Option", "rgpOKYEL", pin.InputOption.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpOKYHU", pin.InputOption.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpOKYIR", pin.InputOption.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpdebounceOKY", pin.InputOption.Debounce, ValueType.Integer);
            this.SetValue("Option", "rgpOKYSeqRdm", pin.InputOption.TriggerFunction, ValueType.Integer);

            // For OKY1 the second trigger set is written only on NY3DB chips, as it is for IO1;
            // OKY2, IO2 and IO3 write their second set for every series.
            if (QSpeechProject.Chip.ICSeries == ChipSeries.NY3DB)
            {
                this.SetValue("Option", "rgpEdgeOKY1_2nd", pin.InputOption_2nd.TriggerMode.EL, ValueType.Integer);
                this.SetValue("Option", "rgpUnholdOKY1_2nd", pin.InputOption_2nd.TriggerMode.UH, ValueType.Integer);
                this.SetValue("Option", "rgpRetriggerOKY1_2nd", pin.InputOption_2nd.TriggerMode.RI, ValueType.Integer);
                this.SetValue("Option", "rgpDebounceOKY1_2nd", pin.InputOption_2nd.Debounce, ValueType.Integer);
            }

            // The OKY1 output type is stored under a POP-named key; the renaming step may map such
            // keys to other names.
            this.SetValue("Option", "rgpPOPOutput", pin.OutputOption.OutputType, ValueType.Integer);

            this.SetValue("Option", "rgpResetFunctionOKY1", pin.InputOption.Reset, ValueType.Integer);
            this.SetValue("Option", "rgpSinkOKY1", pin.OutputOption.SinkCurrent, ValueType.Integer);
        }
        private void GetOKY2Pin()
        {
            if (!OptionFactory.TryGetPin<NY3Pin>(QSpeechProject.Pins, PinType.OKY2, out var pin))
                return;

            this.SetValue("Option", "rgpOKY2O4", pin.IO, ValueType.Integer);

            this.SetValue("Option", "rgpInputTypeOKY2", pin.InputOption.InputType, ValueType.Integer);
            this.SetValue("Option", "rgpEdgeOKY2", pin.InputOption.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpUnholdOKY2", pin.InputOption.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpRetriggerOKY2", pin.InputOption.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpDebounceOKY2", pin.InputOption.Debounce, ValueType.Integer);
            this.SetValue("Option", "rgpTGFunctionOKY2", pin.InputOption.TriggerFunction, ValueType.Integer);
            this.SetValue("Option", "rgpResetFunctionOKY2", pin.InputOption.Reset, ValueType.Integer);

            this.SetValue("Option", "rgpOutputTypeO4", pin.OutputOption.OutputType, ValueType.Integer);

            this.SetValue("Option", "rgpSinkOKY2", pin.OutputOption.SinkCurrent, ValueType.Integer);

            this.SetValue("Option", "rgpEdgeOKY2_2nd", pin.InputOption_2nd.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpUnholdOKY2_2nd", pin.InputOption_2nd.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpRetriggerOKY2_2nd", pin.InputOption_2nd.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpDebounceOKY2_2nd", pin.InputOption_2nd.Debounce, ValueType.Integer);
        }
        private void GetIO1Pin()
        {
            if (!OptionFactory.TryGetPin<NY3Pin>(QSpeechProject.Pins, PinType.IO1, out var pin))
                return;

            this.SetValue("Option", "rgpIO1", pin.IO, ValueType.Integer);

            this.SetValue("Option", "rgpinputIO1", pin.InputOption.InputType, ValueType.Integer);
            this.SetValue("Option", "rgpIO1EL", pin.InputOption.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpIO1HU", pin.InputOption.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpIO1IR", pin.InputOption.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpdebounceIO1", pin.InputOption.Debounce, ValueType.Integer);

            if (QSpeechProject.Chip.ICSeries == ChipSeries.NY3DB)
            {
                this.SetValue("Option", "rgpEdgeIO1_2nd", pin.InputOption_2nd.TriggerMode.EL, ValueType.Integer);
                this.SetValue("Option", "rgpUnholdIO1_2nd", pin.InputOption_2nd.TriggerMode.UH, ValueType.Integer);
                this.SetValue("Option", "rgpRetriggerIO1_2nd", pin.InputOption_2nd.TriggerMode.RI, ValueType.Integer);
                this.SetValue("Option", "rgpDebounceIO1_2nd", pin.InputOption_2nd.Debounce, ValueType.Integer);
            }

            this.SetValue("Option", "rgpoutputIO1", pin.OutputOption.OutputType, ValueType.Integer);

            this.SetValue("Option", "rgpSinkIO1", pin.OutputOption.SinkCurrent, ValueType.Integer);
        }
        private void GetIO2Pin()
        {
            if (!OptionFactory.TryGetPin<NY3Pin>(QSpeechProject.Pins, PinType.IO2, out var pin))
                return;

            this.SetValue("Option", "rgpIO2", pin.IO, ValueType.Integer);

            this.SetValue("Option", "rgpInputTypeIO2", pin.InputOption.InputType, ValueType.Integer);
            this.SetValue("Option", "rgpEdgeIO2", pin.InputOption.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpUnholdIO2", pin.InputOption.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpRetriggerIO2", pin.InputOption.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpDebounceIO2", pin.InputOption.Debounce, ValueType.Integer);

            this.SetValue("Option", "rgpOutputTypeIO2", pin.OutputOption.OutputType, ValueType.Integer);

            this.SetValue("Option", "rgpSinkIO2", pin.OutputOption.SinkCurrent, ValueType.Integer);

            this.SetValue("Option", "rgpEdgeIO2_2nd", pin.InputOption_2nd.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpUnholdIO2_2nd", pin.InputOption_2nd.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpRetriggerIO2_2nd", pin.InputOption_2nd.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpDebounceIO2_2nd", pin.InputOption_2nd.Debounce, ValueType.Integer);

        }
        private void GetIO3Pin()
        {
            if (!OptionFactory.TryGetPin<NY3Pin>(QSpeechProject.Pins, PinType.IO3, out var pin))
                return;

            this.SetValue("Option", "rgpIO3", pin.IO, ValueType.Integer);
            this.SetValue("Option", "rgpInputTypeIO3", pin.InputOption.InputType, ValueType.Integer);
            this.SetValue("Option", "rgpEdgeIO3", pin.InputOption.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpUnholdIO3", pin.InputOption.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpRetriggerIO3", pin.InputOption.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpDebounceIO3", pin.InputOption.Debounce, ValueType.Integer);
            this.SetValue("Option", "rgpOutputTypeIO3", pin.OutputOption.OutputType, ValueType.Integer);
            this.SetValue("Option", "rgpSinkIO3", pin.OutputOption.SinkCurrent, ValueType.Integer);

            this.SetValue("Option", "rgpEdgeIO3_2nd", pin.InputOption_2nd.TriggerMode.EL, ValueType.Integer);
            this.SetValue("Option", "rgpUnholdIO3_2nd", pin.InputOption_2nd.TriggerMode.UH, ValueType.Integer);
            this.SetValue("Option", "rgpRetriggerIO3_2nd", pin.InputOption_2nd.TriggerMode.RI, ValueType.Integer);
            this.SetValue("Option", "rgpDebounceIO3_2nd", pin.InputOption_2nd.Debounce, ValueType.Integer);
        }
        private void GetSection()
        {
            this.GetVoiceSection();
            this.GetMuteSection();
        }
        /// <summary>
        /// Writes one group of entries per voice row, numbered from 1. The row count stored is the
        /// item count plus one, so 3 items give "4" with rows VRow1 to VRow3.
        /// </summary>
        private void GetVoiceSection()
        {
            this.SetValue("Voice Section", "sgdVoiceRowCount", $"{QSpeechProject.VoiceSection.Items.Count + 1}");
            for (int index = 0; index < QSpeechProject.VoiceSection.Items.Count; index++)
            {
                var section = QSpeechProject.VoiceSection.Items[index];

                this.SetValue("Voice Section", $"VRow{index + 1}SongFile", section.Path);
                this.SetValue("Voice Section", $"VRow{index + 1}Mute", $"{section.Mute.Value}");
                // The stamp comes from FileFactory.FileAge for the section's path value at save
                // time.
                this.SetValue("Voice Section", $"VRow{index + 1}iAgeStamp", $"{FileFactory.FileAge(section.Path.Value)}");

                // Factor and sample rate go through virtual hooks, so a series can change how they
                // are written or skip them; the index passed is zero-based.
                this.GetVoiceSectionFactor(section, index);
                this.GetVoiceSectionPlaySpeed(section, index);
            }
        }
        /// <summary>
        /// Virtual so a series can write mute rows differently. The default uses the same
        /// count-plus-one rule and 1-based MRow numbering as the voice section.
        /// </summary>
        protected virtual void GetMuteSection()
        {
            this.SetValue("Mute Section", "sgdMuteRowCount", $"{QSpeechProject.MuteSection.Items.Count + 1}");
            for (int index = 0; index < QSpeechProject.MuteSection.Items.Count; index++)
            {
                var section = QSpeechProject.MuteSection.Items[index];

                this.SetValue("Mute Section", $"MRow{index + 1}Mute", $"{section.Mute.Value}");

                this.SetValue("Mute Section", $"MRow{index + 1}SampleRate", section.PlaySpeed);
            }
        }
        /// <summary>
        /// Default writes the factor as the position of its selected item, under the 1-based row
        /// name.
        /// </summary>
        protected virtual void GetVoiceSectionFactor(NY3Section section, int index)
        {
            this.SetValue("Voice Section", $"VRow{index + 1}Factor", section.Factor, ValueType.Integer);
        }
        /// <summary>
        /// Default writes the row's play speed as its SampleRate entry.
        /// </summary>
        protected virtual void GetVoiceSectionPlaySpeed(NY3Section section, int index)
        {
            this.SetValue("Voice Section", $"VRow{index + 1}SampleRate", section.PlaySpeed);
        }
        /// <summary>
        /// Fixed order: the first sentence sets for OKY1, OKY2 and IO1, then the second sets for
        /// OKY1 and OKY2. All five are subclass methods that add entries through SetValue and the
        /// output-signal helpers.
        /// </summary>
        private void GetSentence()
        {
            this.GetOKY1Sentence();
            this.GetOKY2Sentence();
            this.GetIO1Sentence();
            this.GetOKY1Sentence_2nd();
            this.GetOKY2Sentence_2nd();
        }
        protected abstract void GetOKY1Sentence();
        protected abstract void GetOKY2Sentence();
        protected abstract void GetIO1Sentence();
        protected abstract void GetOKY1Sentence_2nd();
        protected abstract void GetOKY2Sentence_2nd();

        #region Regulate

        /// <summary>
        /// Entry rename tables are keyed by the original entry name alone, so a mapping applies in
        /// whichever section the entry appears.
        /// </summary>
        protected abstract Dictionary<string, string> SectionEntryReplace { get; }
        protected abstract Dictionary<string, string> SentenceEntryReplace { get; }

        /// <summary>
        /// SectionReplace and EntryReplace are read through their getters on every lookup inside
        /// the loops, while the other two are read once before the loops.
        /// </summary>
        protected abstract Dictionary<string, string> SectionReplace { get; }
        protected abstract Dictionary<string, string> EntryReplace { get; }
        /// <summary>
        /// Copies ProjectInfo under new names. A section name is replaced when SectionReplace lists
        /// it. An entry name is taken from EntryReplace first, then SectionEntryReplace, then
        /// SentenceEntryReplace, and is otherwise kept. If EntryReplace maps "rgpVDD" to X, the
        /// Option value is saved under X. Two names that map to the same target in one section, or
        /// two sections that map to one name, make Add throw, which GetProject reports as E0004.
        /// </summary>
        private void RegulateRrojectInfo()
        {
            Dictionary<string, Dictionary<string, string>> regulateProjectinfo = new Dictionary<string, Dictionary<string, string>>();

            var sectionEntryReplace = this.SectionEntryReplace;
            var sentenceEntryReplace = this.SentenceEntryReplace;

            // Building a separate dictionary avoids changing ProjectInfo while it is being
            // enumerated.
            foreach (var section in this.ProjectInfo)
            {
                var regulateSection = section.Key;
                if (this.SectionReplace.ContainsKey(section.Key))
                {
                    regulateSection = this.SectionReplace[section.Key];
                }
                var regulateEntrys = new Dictionary<string, string>();
                foreach (var entry in section.Value)
                {
                    var regulateEntry = entry.Key;
                    if (this.EntryReplace.ContainsKey(entry.Key))
                    {
                        regulateEntry = EntryReplace[entry.Key];
                    }
                    else
                    {
                        if (sectionEntryReplace.ContainsKey(entry.Key))
                        {
                            regulateEntry = sectionEntryReplace[entry.Key];
                        }
                        else if (sentenceEntryReplace.ContainsKey(entry.Key))
                        {
                            regulateEntry = sentenceEntryReplace[entry.Key];
                        }
                    }

                    regulateEntrys.Add(regulateEntry, entry.Value);
                }
                regulateProjectinfo.Add(regulateSection, regulateEntrys);
            }

            // The renamed copy becomes the dictionary that Writer hands to iniFile.Write.
            ProjectInfo = regulateProjectinfo;
        }
        #endregion

        #region OutputSignal

        /// <summary>
        /// Removes the space from the listed signal texts, for example "3 Hz" becomes "3Hz"; texts
        /// not listed pass through unchanged. A new dictionary is built on each access, and
        /// subclasses may override it to add pairs.
        /// </summary>
        protected virtual Dictionary<string, string> OutputSignalRegulateCollection
        {
            get
            {
                return new Dictionary<string, string>()
                {
                    { "1/2 dyn", "1/2dyn" },
                    { "3/4 dyn", "3/4dyn" },
                    { "1.5 Hz", "1.5Hz" },
                    { "3 Hz", "3Hz" },
                    { "6 Hz", "6Hz" },
                    { "12 Hz", "12Hz" }
                };
            }
        }
        /// <summary>
        /// Writes nothing when the step has no output signal for OKY1. Otherwise it writes the
        /// selected item's text after the spacing map; if the selected value is missing from its
        /// list, no entry is added.
        /// </summary>
        protected void GetOKY1OutputSignal(NY3Step step, string section, string entry)
        {
            if (step.OutputSignal.ContainsKey(PinType.OKY1))
            {
                this.SetValue(section, entry, step.OutputSignal[PinType.OKY1], ValueType.Text, regulateCollection: this.OutputSignalRegulateCollection);
            }
        }
        protected void GetOKY2OutputSignal(NY3Step step, string section, string entry)
        {
            if (step.OutputSignal.ContainsKey(PinType.OKY2))
            {
                this.SetValue(section, entry, step.OutputSignal[PinType.OKY2], ValueType.Text, regulateCollection: this.OutputSignalRegulateCollection);
            }
        }
        protected void GetIO1OutputSignal(NY3Step step, string section, string entry)
        {
            if (step.OutputSignal.ContainsKey(PinType.IO1))
            {
                this.SetValue(section, entry, step.OutputSignal[PinType.IO1], ValueType.Text, regulateCollection: this.OutputSignalRegulateCollection);
            }
        }
        protected void GetIO2OutputSignal(NY3Step step, string section, string entry)
        {
            if (step.OutputSignal.ContainsKey(PinType.IO2))
            {
                this.SetValue(section, entry, step.OutputSignal[PinType.IO2], ValueType.Text, regulateCollection: this.OutputSignalRegulateCollection);
            }
        }
        protected void GetIO3OutputSignal(NY3Step step, string section, string entry)
        {
            if (step.OutputSignal.ContainsKey(PinType.IO3))
            {
                this.SetValue(section, entry, step.OutputSignal[PinType.IO3], ValueType.Text, regulateCollection: this.OutputSignalRegulateCollection);
            }
        }
        #endregion

        #region SetValue

        /// <summary>
        /// Non-negative numbers are written as digits and negatives as an empty value: 5 gives "5",
        /// while -1 still adds the entry with "" as its value.
        /// </summary>
        protected bool SetValue(string section, string entry, int data)
        {
            try
            {
                return this.SetValue(section, entry, data >= 0 ? $"{data}" : string.Empty);
            }
            catch (FaultException<ErrorCode> fex)
            {
                throw new FaultException<ErrorCode>(fex.Code);
            }
            catch
            {
                throw new FaultException<ErrorCode>(ErrorCode.E0007);
            }
        }
        /// <summary>
        /// Every entry is added here. The section is created the first time it is used, but
        /// Dictionary.Add throws when the same entry is written twice in one section, which
        /// surfaces as E0007. So each section/entry pair may be set only once per GetProject run.
        /// </summary>
        protected bool SetValue(string section, string entry, string data)
        {
            try
            {
                if (!this.ProjectInfo.ContainsKey(section))
                {
                    this.ProjectInfo.Add(section, new Dictionary<string, string>());
                }
                this.ProjectInfo[section].Add(entry, data);
                return true;
            }
            catch (FaultException<ErrorCode> fex)
            {
                throw new FaultException<ErrorCode>(fex.Code);
            }
            catch
            {
                throw new FaultException<ErrorCode>(ErrorCode.E0007);
            }
        }
        /// <summary>
        /// Writes the option's value through Convert.ToString; a null value becomes an empty string
        /// rather than an error.
        /// </summary>
        protected bool SetValue<T>(string section, string entry, RuleOption<T> option)
        {
            try
            {
                return this.SetValue(section, entry, System.Convert.ToString(option.Value));
            }
            catch (FaultException<ErrorCode> fex)
            {
                throw new FaultException<ErrorCode>(fex.Code);
            }
            catch
            {
                throw new FaultException<ErrorCode>(ErrorCode.E0007);
            }
        }
        /// <summary>
        /// Converts the selected item and then applies the optional rename map to the result. An
        /// empty conversion result, from a selected value missing from the list or an unhandled
        /// ValueType, returns false and writes nothing. In Text mode an item whose text is empty is
        /// skipped the same way.
        /// </summary>
        protected bool SetValue<T>(string section, string entry, ListRuleOption<T> option, ValueType valueType = ValueType.Integer, bool isAscending = true, Dictionary<string, string> regulateCollection = null)
        {
            try
            {
                var regulateValue = this.SetValue<T>(option, valueType, isAscending);
                // The map is looked up with the converted string, so it only has an effect in Text
                // or Enum mode, where the result is a readable name rather than a number.
                return (regulateValue != string.Empty) && this.SetValue(section, entry, regulateCollection == null || !regulateCollection.ContainsKey(regulateValue) ? regulateValue : regulateCollection[regulateValue]);
            }
            catch (FaultException<ErrorCode> fex)
            {
                throw new FaultException<ErrorCode>(fex.Code);
            }
            catch
            {
                throw new FaultException<ErrorCode>(ErrorCode.E0007);
            }
        }
        /// <summary>
        /// Integer mode returns the position of the first item whose Text matches the selected
        /// item's Text, counted in enumeration order. Ascending counts from 0 and descending from
        /// Count-1: for three items with the third selected, ascending gives "2" and descending
        /// gives "0". Because Text is compared, items sharing a text resolve to the earliest one.
        /// Text mode returns the item's Text; Enum mode returns the value's ToString.
        /// </summary>
        private string SetValue<T>(ListRuleOption<T> option, ValueType valueType = ValueType.Integer, bool isAscending = true)
        {
            switch (valueType)
            {
                case ValueType.Integer:
                    if (option.List.ContainsKey(option.Value))
                    {
                        int index = isAscending ? -1 : option.List.Count;//起始值
                        foreach (var keyValue in option.List)
                        {
                            index = isAscending ? ++index : --index;//遞增 或 遞減
                            if (keyValue.Value.Text == option.List[option.Value].Text)//文本相同
                            {
                                return string.Format("{0}", index);
                            }
                        }
                        return string.Format("{0}", -1);//未發現
                    }
                    break;
                case ValueType.Text:
                    if (option.List.ContainsKey(option.Value))
                    {
                        return option.List[option.Value].Text;
                    }
                    break;
                case ValueType.Enum:
                    if (option.List.ContainsKey(option.Value))
                    {
                        return option.Value.ToString();
                    }
                    break;
                default:
                    break;
            }
            // Reached when the selected value is not a key of the list or when valueType matches
            // no case; callers treat the empty string as "do not write".
            return string.Empty;
        }
        #endregion
        #endregion
    }
}
