/*
 * Builds a QSpeechProject from an INI-style project file by reading it into a
 * section-to-entry-to-value map and rewriting its names into one common layout. It then copies
 * values into the project's chip, info, option, voice, mute, pin and sentence objects. Read drives
 * the sequence: load, rename sections and entries, check the series, then run SetProject's fixed
 * order of setters. Each setter reads through GetValue, which returns an empty string for absent
 * keys. It writes through the SetValue overloads, which turn list positions, text or enum names
 * into option values. Subclasses supply the series-specific rename tables, series string and pin
 * and sentence setters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Collection;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Core.Util;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.QSpeech.Core.Project
{
    /// <summary>
    /// Base reader for one chip series. Read is its entry point, and the ProjectInfo and
    /// QSpeechProject properties are state shared by every setter during that one call.
    /// </summary>
    internal abstract class AbstractProjectReader
    {
        /// <summary>
        /// Directory of the project file being read, kept so that SetVoiceSection can look for a
        /// voice file beside the project when its stored path does not exist.
        /// </summary>
        private string _fileDirectory;

        #region Abs

        /// <summary>
        /// Series passed to the new QSpeechProject, which is independent of the series argument
        /// given to Read.
        /// </summary>
        protected abstract ChipSeries Series { get; }

        /// <summary>
        /// Exact section-name renames applied once in RegulateRrojectInfo, before any value is
        /// read.
        /// </summary>
        protected abstract Dictionary<string, string> SectionReplace { get; }

        /// <summary>
        /// Exact entry-name renames applied to entries of every section in RegulateRrojectInfo; two
        /// entries renamed to the same name leave the later one's value.
        /// </summary>
        protected abstract Dictionary<string, string> EntryReplace { get; }

        /// <summary>
        /// Regex-to-format entry renames applied by SetSection; the pattern's first capture group
        /// fills the format's {0}.
        /// </summary>
        protected abstract Dictionary<Regex, string> SectionEntryReplace { get; }

        /// <summary>
        /// Regex-to-format entry renames applied by SetSentence before the sentence setters run,
        /// together with SentenceOutputSignalEntryReplace.
        /// </summary>
        protected abstract Dictionary<Regex, string> SentenceEntryReplace { get; }

        /// <summary>
        /// Second rename table used by SetSentence; because it is tried after SentenceEntryReplace
        /// against the original key, a match here replaces a name chosen by the first table.
        /// </summary>
        protected abstract Dictionary<Regex, string> SentenceOutputSignalEntryReplace { get; }


        /// <summary>
        /// Text that the "Series" entry of the "Quaneno QSpeech" section must equal exactly for
        /// VerifySeries to pass.
        /// </summary>
        protected abstract string SeriesString { get; }

        /// <summary>
        /// Called by SetProject after options and sections are set and before SetAfterOption, so
        /// the toggle-key lookup sees the pin IO and retrigger settings made here.
        /// </summary>
        protected abstract void SetPin();

        protected abstract void SetOKY1Sentence();

        protected abstract void SetOKY2Sentence();

        protected abstract void SetIO1Sentence();

        protected abstract void SetOKY1Sentence_2nd();

        protected abstract void SetOKY2Sentence_2nd();

        #endregion

        #region Properties
        /// <summary>
        /// Nested map of section name to entry name to value; it is replaced by a new map in each
        /// of RegulateRrojectInfo, SetSection and SetSentence, so later GetValue calls see the
        /// rewritten names.
        /// </summary>
        protected Dictionary<string, Dictionary<string, string>> ProjectInfo { get; private set; }
        /// <summary>
        /// Project being filled during the current Read; it is created only after the series check
        /// passes.
        /// </summary>
        protected QSpeechProject QSpeechProject { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// The series argument only feeds the error message built by DefaultException; the project
        /// itself uses the Series property.
        /// </summary>
        internal QSpeechProject Read(string filePath, ChipSeries series = ChipSeries.NY3AD)
        {
            try
            {
                // Must be captured before any voice section is read, because relocated voice paths
                // are joined to this directory.
                _fileDirectory = Path.GetDirectoryName(filePath);
                IniFile iniFile = new IniFile(filePath);
                ProjectInfo = iniFile.Read();

                // Renaming happens before VerifySeries, so a SectionReplace or EntryReplace
                // mapping can produce the "Quaneno QSpeech" section or "Series" entry that the
                // check reads.
                RegulateRrojectInfo();

                // DefaultException yields a FaultException, so this throw lands in the first catch
                // below and the caller sees the message MessageFactory gives for its code.
                if (!VerifySeries)
                    throw DefaultException(filePath, series);

                QSpeechProject = new QSpeechProject(Series, false);
                if (!SetProject())
                    throw DefaultException(filePath, series);

                return QSpeechProject;
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Error codes from any step become a plain Exception whose message comes from
                // MessageFactory, with the fault kept as the inner exception.
                throw new Exception(MessageFactory.GetMessage(ex.Code), ex);
            }
            catch (Exception ex)
            {
                // Any other failure, such as an unreadable file or a bad number, is rewrapped with
                // the same message.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Rebuilds ProjectInfo with renamed sections and entries; values are copied unchanged.
        /// </summary>
        private void RegulateRrojectInfo()
        {
            var Info = new Dictionary<string, Dictionary<string, string>>();
            foreach (var item in ProjectInfo)
            {
                var sectioin = item.Key;
                // Names without a mapping keep their original spelling.
                if (this.SectionReplace.ContainsKey(item.Key))
                    sectioin = this.SectionReplace[item.Key];

                var Data = new Dictionary<string, string>();
                foreach (var data in item.Value)
                {
                    var entry = data.Key;
                    if (this.EntryReplace.ContainsKey(data.Key))
                        entry = this.EntryReplace[data.Key];

                    // Two entries that end up with one name do not throw; the one enumerated later
                    // wins.
                    if (!Data.ContainsKey(entry))
                        Data.Add(entry, data.Value);
                    else
                        Data[entry] = data.Value;
                }
                // Two sections renamed to the same name make Add throw ArgumentException, which
                // Read wraps.
                Info.Add(sectioin, Data);
            }
            ProjectInfo = Info;
        }

        /// <summary>
        /// False when the entry is missing, because GetValue then returns an empty string.
        /// </summary>
        private bool VerifySeries
        {
            get
            { return GetValue("Quaneno QSpeech", "Series") == SeriesString; }
        }

        /// <summary>
        /// Runs the setters in a fixed order and either returns true or throws.
        /// </summary>
        private bool SetProject()
        {
            try
            {
                // The chip must be set first; the toggle-key lookup in SetAfterOption reads
                // project.Chip.ICSeries.
                if (!SetChip())
                    throw new FaultException<ErrorCode>(ErrorCode.E0004);

                // Sections are rewritten inside SetSection, so every setter after it reads the
                // renamed entries, and pin options are read only after the SectionEntryReplace
                // pass.
                SetInfo();
                SetOption();
                SetSection();
                SetPin();
                // Runs after SetPin because choosing the toggle key filters pins by their IO mode
                // and retrigger setting.
                SetAfterOption();
                SetSentence();

                return true;
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Rethrows with only the code, so Read can map it to a message.
                throw new FaultException<ErrorCode>(ex.Code);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// The "IC Body" text, after GetValue's compatibility rewrite, must equal the ToString of
        /// an item in the chip list; otherwise SetProject raises E0004.
        /// </summary>
        private bool SetChip()
        {
            return SetValue(QSpeechProject.Chip, GetValue("Quaneno QSpeech", "IC Body"), ValueType.Enum);
        }

        /// <summary>
        /// Copies client, project number and name, and joins the numbered description lines into
        /// one text.
        /// </summary>
        private void SetInfo()
        {
            SetValue(QSpeechProject.Info.Client, GetValue("Information", "Client"));
            SetValue(QSpeechProject.Info.ProjectNO, GetValue("Information", "ProjectNumber"));
            SetValue(QSpeechProject.Info.ProjectName, GetValue("Information", "ProjectName"));

            // Description lines are numbered from 0 up to DescriptionLineNumber minus one.
            string description = string.Empty;
            string countString = GetValue("Information", "DescriptionLineNumber");
            // A missing count gives an empty description; a non-numeric count makes
            // Convert.ToUInt32 throw and ends the read.
            if (!string.IsNullOrEmpty(countString))
            {
                for (int i = 0; i < Convert.ToUInt32(countString); i++)
                {
                    // A line break is added only after text already exists, so leading empty lines
                    // are dropped while inner ones stay: lines "a", "", "b" give "a\r\n\r\nb", but
                    // "", "a" gives "a".
                    if (description != string.Empty)
                        description += "\r\n";

                    description += GetValue("Information", string.Format("DescriptionLine{0}", i));
                }
            }

            SetValue(QSpeechProject.Info.Description, description);
        }

        /// <summary>
        /// Applies the SectionEntryReplace renames to every section, then fills voice and mute
        /// sections from the renamed entries.
        /// </summary>
        private void SetSection()
        {
            // With an empty table the map is left as it is.
            if (SectionEntryReplace.Count > 0)
            {
                var Info = new Dictionary<string, Dictionary<string, string>>();
                foreach (var item in ProjectInfo)
                {
                    Info.Add(item.Key, new Dictionary<string, string>());

                    foreach (var data in item.Value)
                    {
                        var key = data.Key;
                        // Patterns are tried in dictionary order and the first match decides the
                        // new name.
                        foreach (var replace in SectionEntryReplace)
                        {
                            var match = replace.Key.Match(data.Key);
                            if (match.Success)
                            {
                                // Formatting a capture Group writes its matched text, so a pattern
                                // capturing "3" with format "Key{0}" gives "Key3".
                                key = string.Format(replace.Value, match.Groups[1]);
                                break;
                            }
                        }

                        // Add throws if two entries of one section map to the same name, and the
                        // read fails.
                        Info[item.Key].Add(key, data.Value);
                    }
                }

                ProjectInfo = Info;
            }

            SetVoiceSection();

            SetMuteSection();
        }

        /// <summary>
        /// Adds one voice section per row and fills its factor, file path, play speed, mute length
        /// and time stamp.
        /// </summary>
        private void SetVoiceSection()
        {
            var countString = GetValue("Voice Section", "sgdVoiceRowCount");
            if (string.IsNullOrEmpty(countString))
                return;

            // Rows are numbered from 1 and row i fills VoiceSection[i - 1]; the loop runs while i
            // is below sgdVoiceRowCount, so a count of 4 handles rows 1 to 3.
            for (int i = 1; i < Convert.ToUInt32(countString); i++)
            {
                // Stops adding rows once the project holds its maximum number of voice sections.
                if (QSpeechProject.VoiceSection.Max > QSpeechProject.VoiceSection.Items.Count)
                    QSpeechProject.AddVoiceSection(VoiceEncodingFactor.None);
                else
                    break;

                // Indexing VoiceSection[i - 1] in the setters below is valid only because a
                // section was just added for this row.
                SetFactor(i);

                var path = GetValue("Voice Section", string.Format("VRow{0}SongFile", i));
                // A stored path that no longer exists is swapped for a file of the same name in
                // the project's directory if one is there; for example, a missing "C:\old\a.wav"
                // becomes "D:\p\a.wav" when the project file sits in "D:\p" next to a.wav.
                if (!string.IsNullOrEmpty(path) && !File.Exists(path) && File.Exists(Path.Combine(_fileDirectory, Path.GetFileName(path))))
                    path = Path.Combine(_fileDirectory, Path.GetFileName(path));

                try
                {
                    // Assigning the path may throw; error codes pass through unchanged.
                    QSpeechProject.VoiceSection[i - 1].Path.Value = path;
                }
                catch (FaultException<ErrorCode> ex)
                {
                    throw new FaultException<ErrorCode>(ex.Code);
                }
                catch
                {
                    // On any other failure, a non-empty path that left the value empty is kept
                    // with a leading '*'; otherwise the read fails with E0004.
                    if (!string.IsNullOrEmpty(path) && QSpeechProject.VoiceSection[i - 1].Path.Value == string.Empty)
                        QSpeechProject.VoiceSection[i - 1].Path.Value = '*' + path;
                    else
                        throw new FaultException<ErrorCode>(ErrorCode.E0004);
                }
                

                SetPlaySpeed(i);

                SetVoiceSectionMuteLength(i);

                var ageString = GetValue("Voice Section", string.Format("VRow{0}iAgeStamp", i));
                // A missing or negative age stamp becomes 0 before conversion to a write time.
                var age = string.IsNullOrEmpty(ageString) ? 0 : Convert.ToInt32(ageString);
                if (age < 0)
                    age = 0;
                QSpeechProject.VoiceSection[i - 1].LastWriteTime = FileFactory.FileAgeToDateTime(age);
            }
        }

        /// <summary>
        /// Adds one mute section per row, with rows numbered and bounded as in SetVoiceSection,
        /// starting each at length 0 and play speed F9200.
        /// </summary>
        protected virtual void SetMuteSection()
        {
            var countString = GetValue("Mute Section", "sgdMuteRowCount");
            if (string.IsNullOrEmpty(countString))
                return;

            for (int i = 1; i < Convert.ToUInt32(countString); i++)
            {
                if (QSpeechProject.MuteSection.Max > QSpeechProject.MuteSection.Items.Count)
                    QSpeechProject.AddMuteSection(0, PlaySpeed.F9200);
                else
                    break;

                var s = GetValue("Mute Section", string.Format("MRow{0}Mute", i));
                // Rows without a mute entry keep those starting values, and their sample rate is
                // not read either.
                if (!string.IsNullOrEmpty(s))
                {
                    QSpeechProject.MuteSection[i - 1].Mute.Value = Convert.ToInt32(s);
                    SetValue(QSpeechProject.MuteSection[i - 1].PlaySpeed, GetValue("Mute Section", string.Format("MRow{0}SampleRate", i)), ValueType.Integer);
                }
            }
        }

        /// <summary>
        /// Row index is 1-based; the sample rate entry is a position in the PlaySpeed option's
        /// list.
        /// </summary>
        protected virtual void SetPlaySpeed(int index)
        {
            SetValue(QSpeechProject.VoiceSection[index - 1].PlaySpeed, GetValue("Voice Section", string.Format("VRow{0}SampleRate", index)), ValueType.Integer);
        }
        
        /// <summary>
        /// An absent entry yields an empty string, which Convert.ToInt32 rejects with a
        /// FormatException that ends the read.
        /// </summary>
        protected virtual void SetVoiceSectionMuteLength(int index)
        {
            QSpeechProject.VoiceSection[index - 1].Mute.Value = Convert.ToInt32(GetValue("Voice Section", string.Format("VRow{0}Mute", index)));
        }

        /// <summary>
        /// Fills the input and output settings of Pin0 from the "Option" section.
        /// </summary>
        protected void SetOKY1Pin()
        {
            NY3Pin pin;
            // If the chip has no such pin, the whole pin is skipped without error.
            if (!OptionFactory.TryGetPin(QSpeechProject.Pins, PinType.Pin0, out pin))
                return;

            // IO mode is set through a virtual method, so subclasses can read it differently.
            SetOKY1IO(pin);

            // Every value here is a position in the option's list; an absent entry picks position
            // 0.
            SetValue(pin.InputOption.TriggerMode.EL, GetValue("Option", "rgpOKYEL"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.UH, GetValue("Option", "rgpOKYHU"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.RI, GetValue("Option", "rgpOKYIR"), ValueType.Integer);
            SetValue(pin.InputOption.Debounce, GetValue("Option", "rgpdebounceOKY"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerFunction, GetValue("Option", "rgpOKYSeqRdm"), ValueType.Integer);
            // The _2nd entries fill the pin's second input option set, kept separate from the
            // first.
            SetValue(pin.InputOption_2nd.TriggerMode.EL, GetValue("Option", "rgpEdgeOKY1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.UH, GetValue("Option", "rgpUnholdOKY1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.RI, GetValue("Option", "rgpRetriggerOKY1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.Debounce, GetValue("Option", "rgpDebounceOKY1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption.Reset, GetValue("Option", "rgpResetFunctionOKY1"), ValueType.Integer);
            SetValue(pin.OutputOption.SinkCurrent, GetValue("Option", "rgpSinkOKY1"), ValueType.Integer);
            SetValue(pin.InputOption.InputType, GetValue("Option", "rgpOKYInputOption"), ValueType.Integer);
            SetValue(pin.OutputOption.OutputType, GetValue("Option", "rgpPOPOutput"), ValueType.Integer);
        }

        /// <summary>
        /// Fills Pin5 like SetOKY1Pin, but reads its own IO entry and then only one of input type
        /// or output type.
        /// </summary>
        protected void SetOKY2Pin()
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(QSpeechProject.Pins, PinType.Pin5, out pin))
                return;

            // IO must be set before the final branch, which chooses between the input type and
            // output type entries from it.
            SetValue(pin.IO, GetValue("Option", "rgpOKY2O4"), ValueType.Integer);

            SetValue(pin.InputOption.TriggerMode.EL, GetValue("Option", "rgpEdgeOKY2"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.UH, GetValue("Option", "rgpUnholdOKY2"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.RI, GetValue("Option", "rgpRetriggerOKY2"), ValueType.Integer);
            SetValue(pin.InputOption.Debounce, GetValue("Option", "rgpDebounceOKY2"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerFunction, GetValue("Option", "rgpTGFunctionOKY2"), ValueType.Integer);
            SetValue(pin.InputOption.Reset, GetValue("Option", "rgpResetFunctionOKY2"), ValueType.Integer);
            SetValue(pin.OutputOption.SinkCurrent, GetValue("Option", "rgpSinkOKY2"), ValueType.Integer);

            SetValue(pin.InputOption_2nd.TriggerMode.EL, GetValue("Option", "rgpEdgeOKY2_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.UH, GetValue("Option", "rgpUnholdOKY2_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.RI, GetValue("Option", "rgpRetriggerOKY2_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.Debounce, GetValue("Option", "rgpDebounceOKY2_2nd"), ValueType.Integer);

            // An input pin takes its input type; any other IO mode takes its output type.
            if (pin.IO.Value == PinIoModeType.Input)
                SetValue(pin.InputOption.InputType, GetValue("Option", "rgpInputTypeOKY2"), ValueType.Integer);
            else
                SetValue(pin.OutputOption.OutputType, GetValue("Option", "rgpOutputTypeO4"), ValueType.Integer);
        }

        /// <summary>
        /// Same pattern for Pin1: IO first, trigger and debounce for both option sets, sink
        /// current, then input or output type by IO mode.
        /// </summary>
        protected void SetIO1Pin()
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(QSpeechProject.Pins, PinType.Pin1, out pin))
                return;

            SetValue(pin.IO, GetValue("Option", "rgpIO1"), ValueType.Integer);

            SetValue(pin.InputOption.TriggerMode.EL, GetValue("Option", "rgpIO1EL"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.UH, GetValue("Option", "rgpIO1HU"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.RI, GetValue("Option", "rgpIO1IR"), ValueType.Integer);
            SetValue(pin.InputOption.Debounce, GetValue("Option", "rgpdebounceIO1"), ValueType.Integer);

            SetValue(pin.InputOption_2nd.TriggerMode.EL, GetValue("Option", "rgpEdgeIO1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.UH, GetValue("Option", "rgpUnholdIO1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.RI, GetValue("Option", "rgpRetriggerIO1_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.Debounce, GetValue("Option", "rgpDebounceIO1_2nd"), ValueType.Integer);

            SetValue(pin.OutputOption.SinkCurrent, GetValue("Option", "rgpSinkIO1"), ValueType.Integer);

            // The branch reads the IO value set at the top of this method.
            if (pin.IO.Value == PinIoModeType.Input)
                SetValue(pin.InputOption.InputType, GetValue("Option", "rgpinputIO1"), ValueType.Integer);
            else
                SetValue(pin.OutputOption.OutputType, GetValue("Option", "rgpoutputIO1"), ValueType.Integer);
        }

        /// <summary>
        /// Same pattern for Pin2 with its own entry names.
        /// </summary>
        protected void SetIO2Pin()
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(QSpeechProject.Pins, PinType.Pin2, out pin))
                return;

            SetValue(pin.IO, GetValue("Option", "rgpIO2"), ValueType.Integer);

            SetValue(pin.InputOption.TriggerMode.EL, GetValue("Option", "rgpEdgeIO2"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.UH, GetValue("Option", "rgpUnholdIO2"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.RI, GetValue("Option", "rgpRetriggerIO2"), ValueType.Integer);
            SetValue(pin.InputOption.Debounce, GetValue("Option", "rgpDebounceIO2"), ValueType.Integer);
            SetValue(pin.OutputOption.SinkCurrent, GetValue("Option", "rgpSinkIO2"), ValueType.Integer);

            SetValue(pin.InputOption_2nd.TriggerMode.EL, GetValue("Option", "rgpEdgeIO2_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.UH, GetValue("Option", "rgpUnholdIO2_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.RI, GetValue("Option", "rgpRetriggerIO2_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.Debounce, GetValue("Option", "rgpDebounceIO2_2nd"), ValueType.Integer);

            if (pin.IO.Value == PinIoModeType.Input)
                SetValue(pin.InputOption.InputType, GetValue("Option", "rgpInputTypeIO2"), ValueType.Integer);
            else
                SetValue(pin.OutputOption.OutputType, GetValue("Option", "rgpOutputTypeIO2"), ValueType.Integer);
        }

        /// <summary>
        /// Same pattern for Pin3 with its own entry names.
        /// </summary>
        protected void SetIO3Pin()
        {
            NY3Pin pin;
            if (!OptionFactory.TryGetPin(QSpeechProject.Pins, PinType.Pin3, out pin))
                return;

            SetValue(pin.IO, GetValue("Option", "rgpIO3"), ValueType.Integer);

            SetValue(pin.InputOption.TriggerMode.EL, GetValue("Option", "rgpEdgeIO3"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.UH, GetValue("Option", "rgpUnholdIO3"), ValueType.Integer);
            SetValue(pin.InputOption.TriggerMode.RI, GetValue("Option", "rgpRetriggerIO3"), ValueType.Integer);
            SetValue(pin.InputOption.Debounce, GetValue("Option", "rgpDebounceIO3"), ValueType.Integer);
            SetValue(pin.OutputOption.SinkCurrent, GetValue("Option", "rgpSinkIO3"), ValueType.Integer);

            SetValue(pin.InputOption_2nd.TriggerMode.EL, GetValue("Option", "rgpEdgeIO3_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.UH, GetValue("Option", "rgpUnholdIO3_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.TriggerMode.RI, GetValue("Option", "rgpRetriggerIO3_2nd"), ValueType.Integer);
            SetValue(pin.InputOption_2nd.Debounce, GetValue("Option", "rgpDebounceIO3_2nd"), ValueType.Integer);

            if (pin.IO.Value == PinIoModeType.Input)
                SetValue(pin.InputOption.InputType, GetValue("Option", "rgpInputTypeIO3"), ValueType.Integer);
            else
                SetValue(pin.OutputOption.OutputType, GetValue("Option", "rgpOutputTypeIO3"), ValueType.Integer);
        }

        /// <summary>
        /// Default IO mode for Pin0, taken from the "rgpOKY" entry as a list position.
        /// </summary>
        protected virtual void SetOKY1IO(NY3Pin pin)
        {
            SetValue(pin.IO, GetValue("Option", "rgpOKY"), ValueType.Integer);
        }

        /// <summary>
        /// Rewrites entry names and normalises some values across all sections, then calls the
        /// series' sentence setters in a fixed order.
        /// </summary>
        private void SetSentence()
        {
            // The map is rebuilt only when at least one sentence table has patterns.
            if (SentenceEntryReplace.Count > 0 || SentenceOutputSignalEntryReplace.Count > 0)
            {
                var Info = new Dictionary<string, Dictionary<string, string>>();
                foreach (var item in ProjectInfo)
                {
                    Info.Add(item.Key, new Dictionary<string, string>());

                    foreach (var data in item.Value)
                    {
                        var key = data.Key;

                        // Both tables are tried against the original key, and the break leaves
                        // only the current table; a match in the second table therefore overrides
                        // one from the first.
                        foreach (var replace in new List<Dictionary<Regex, string>>() { SentenceEntryReplace, SentenceOutputSignalEntryReplace })
                        {
                            foreach (var dictionary in replace)
                            {
                                var match = dictionary.Key.Match(data.Key);
                                if (match.Success)
                                {
                                    key = string.Format(dictionary.Value, match.Groups[1]);
                                    break;
                                }
                            }
                        }

                        // Compact spellings are mapped to their spaced forms, so "3Hz" is stored
                        // as "3 Hz" and "1/2dyn" as "1/2 dyn".
                        var temp = new Dictionary<string, string>()
                        {
                            {"1/2dyn","1/2 dyn"},
                            {"3/4dyn","3/4 dyn"},
                            {"1.5Hz","1.5 Hz"},
                            {"3Hz","3 Hz"},
                            {"6Hz","6 Hz" },
                            {"12Hz","12 Hz"},
                            {"stopl","stoplo" }
                        };
                        // The value mapping applies to every value in every section, not only
                        // sentence entries; Add throws if two entries end with the same name.
                        Info[item.Key].Add(key,(temp.ContainsKey(data.Value)?temp[data.Value]:data.Value));
                    }
                }

                ProjectInfo = Info;
            }

            // The sentence setters run after the renaming above, so they read the renamed entries.
            SetOKY1Sentence();

            SetOKY2Sentence();

            SetIO1Sentence();

            SetOKY1Sentence_2nd();

            SetOKY2Sentence_2nd();
        }

        /// <summary>
        /// Fills the chip options from the "Option" section, mostly as list positions.
        /// </summary>
        protected virtual void SetOption()
        {
            // The cast fails with an exception if the project's option object is not an NY3Option,
            // and the read then fails.
            var Option = (NY3Option)QSpeechProject.Option;
            SetValue(Option.VDD, GetValue("Option", "rgpVDD"), ValueType.Integer);
            SetValue(Option.PlaySpeed, GetValue("Option", "cbxPlayback"), ValueType.Integer);
            SetValue(Option.PowerOnPlay, GetValue("Option", "rgpPOP"), ValueType.Integer);
            SetValue(Option.PowerOnLoop, GetValue("Option", "rgpPOL"), ValueType.Integer);
            SetValue(Option.POPInterrupt, GetValue("Option", "rgpPOPIR"), ValueType.Integer);
            SetValue(Option.InternalFeedback, GetValue("Option", "cbxInternalFeedback"), ValueType.Integer);
            SetValue(Option.SentenceSeq, GetValue("Option", "rgpTwoSentSeq"), ValueType.Integer);
            SetValue(Option.PlaySpeedFast, GetValue("Option", "rgpFastFreq"), ValueType.Integer);
            SetValue(Option.LVR, GetValue("Option", "rgpLVR"), ValueType.Integer);
            SetValue(Option.PWM, GetValue("Option", "rgpPWM"), ValueType.Integer);
            SetValue(Option.AntiNoise, GetValue("Option", "rgpAntiNoiseDebounce"), ValueType.Integer);

            SetValue(Option.MotorRecover, GetValue("Option", "rgpAppType"), ValueType.Integer);
            SetValue(Option.MotorRecover.Signal, GetValue("Option", "cbxRepositionSignal"), ValueType.Integer);
            // The sensor input and special key entries below hold the enum name of the list item,
            // not its position.
            SetValue(Option.MotorRecover.InputPin, GetValue("Option", "cbxSensorInput"), ValueType.Enum);

            SetValue(Option.STBFunction, GetValue("Option", "rgpSleepMode"), ValueType.Integer);
            SetValue(Option.STBFunction.KeyPressed, GetValue("Option", "cbxStandByToSleep"), ValueType.Integer);

            SetValue(Option.PauseResume, GetValue("Option", "rgpPauseResume"), ValueType.Integer);

            SetValue(Option.ModeSwitch, GetValue("Option", "rgpModeSwitch"), ValueType.Integer);
            SetValue(Option.ModeSwitch.Key, GetValue("Option", "cbxModeSwitchSelect"), ValueType.Integer);

            SetValue(Option.TableRandom, GetValue("Option", "rgpTableRandom"), ValueType.Integer);
            SetValue(Option.OKY1Sentence, GetValue("Option", "rgpOKY128"), ValueType.Integer);
            SetValue(Option.KeyPriority, GetValue("Option", "rgpFirstLastKey"), ValueType.Integer);
            SetValue(Option.SpecialSC, GetValue("Option", "rgpSC"), ValueType.Integer);
            SetValue(Option.SpecialSC.Key, GetValue("Option", "cbxSCSelect"), ValueType.Enum);

            SetValue(Option.POPInterrupt_2nd, GetValue("Option", "rgpRetriggerPOP_2nd"), ValueType.Integer);
        }

        /// <summary>
        /// Sets options that depend on pin settings and so must run after SetPin.
        /// </summary>
        protected virtual void SetAfterOption()
        {
            var Option = (NY3Option)QSpeechProject.Option;
            SetValue(Option.ToggleOnOff, GetValue("Option", "rgpToggle"), ValueType.Integer);
            // The project overload picks the toggle key from the pins that are still eligible
            // instead of from the option's own list.
            SetValue(QSpeechProject, Option.ToggleOnOff.Key, GetValue("Option", "cbxToggleKey"), ValueType.Integer);
        }

        /// <summary>
        /// Row index is 1-based; the factor entry is a position in the Factor option's list.
        /// </summary>
        protected virtual void SetFactor(int index)
        {
            SetValue(QSpeechProject.VoiceSection[index - 1].Factor, GetValue("Voice Section", string.Format("VRow{0}Factor", index)), ValueType.Integer);
        }

        /// <summary>
        /// Returns the value of one entry, or an empty string when the section or entry is missing.
        /// </summary>
        protected string GetValue(string section, string entry)
        {
            try
            {
                // A missing section or entry throws a KeyNotFoundException here, which the catch
                // turns into an empty string.
                var data = ProjectInfo[section][entry];
                // Chip body names go through the compatibility patterns, and the first matching
                // pattern's format, filled with capture group 1, replaces the stored text.
                if (section == "Quaneno QSpeech" && entry == "IC Body" && data != null)
                {
                    foreach (var item in ChipFactory.BODY_COMPATIBLE_COLLECTION)
                    {
                        var match = Regex.Match(data, item.Key);
                        if (match.Success)
                        {
                            return string.Format(item.Value, match.Groups[1].Value);
                        }
                    }
                }

                return data;
            }
            catch
            {
                // Callers treat the empty result as "not set".
                return string.Empty;
            }
        }

        /// <summary>
        /// Assigns a value directly and converts any failure into a FaultException.
        /// </summary>
        protected void SetValue<T>(RuleOption<T> option, T data)
        {
            try
            {
                option.Value = data;
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Only the code is carried over; the original exception is not attached.
                throw new FaultException<ErrorCode>(ex.Code);
            }
            catch
            {
                // Failures without an error code are all reported as E0004.
                throw new FaultException<ErrorCode>(ErrorCode.E0004);
            }
        }

        /// <summary>
        /// Sets a pin-valued option; for a toggle key, the number in data counts only pins that can
        /// act as toggle keys.
        /// </summary>
        protected bool SetValue(QSpeechProject project, ListRuleOption<PinType> option, string data,ValueType valueType = ValueType.Integer, bool IsAscending = true)
        {
            if (option.OptionType == ItemType.ToggleKey)
            {
                var value = string.IsNullOrEmpty(data) ? 0 : Convert.ToInt32(data);
                // Starts from every pin the chip series defines, in list order.
                var pins = new List<PinType>(OptionFactory.GetList<PinType>(project.Chip.ICSeries, ItemType.Pins));
                // Walks backwards so that RemoveAt does not shift entries not yet visited; pins
                // set to output or with retriggering disabled are dropped.
                for (int i = pins.Count - 1; i >= 0; i--)
                {
                    var pin = project.Pins[pins[i]] as NY3Pin;
                    if (pin != null && pin.IO.Value == PinIoModeType.Output)
                        pins.RemoveAt(i);
                    else if (pin != null && pin.InputOption.TriggerMode.RI.Value == PinTriggerMode3.DisableRetrigger)
                        pins.RemoveAt(i);
                }

                // Positions are counted over the filtered pins: with pins A, B, C left and value
                // 1, ascending picks B; descending starts at 2, so value 1 picks B and value 2
                // picks A.
                int index = IsAscending ? 0 : pins.Count - 1;
                foreach (var key in pins)
                {
                    if (index == value)
                    {
                        option.Value = key;
                        return true;
                    }
                    else
                    {
                        index = IsAscending ? index + 1 : index - 1;
                    }
                }
                // A value beyond the remaining pins leaves the option unchanged and returns false;
                // other option types fall through to the general overload, always ascending.
                return false;
            }
            else
                return SetValue(option, data, valueType, true);
        }

        /// <summary>
        /// Sets a list-backed option from text in one of three ways and returns false if nothing
        /// matches; conversion or assignment failures become FaultExceptions.
        /// </summary>
        protected bool SetValue<T>(ListRuleOption<T> option, string data, ValueType valueType = ValueType.Integer, bool IsAscending = true)
        {
            try
            {
                switch (valueType)
                {
                    case ValueType.Integer:
                        {
                            // An absent value picks position 0; non-numeric text throws and is
                            // reported as E0004.
                            var value = string.IsNullOrEmpty(data) ? 0 : Convert.ToInt32(data);
                            // Ascending counts list items from 0; descending counts from Count - 1
                            // down, so in a list of 3 value 0 picks the last item and value 2 the
                            // first.
                            int index = IsAscending ? 0 : option.List.Count - 1;
                            foreach (var item in option.List)
                            {
                                if (index == value)
                                {
                                    option.Value = item.Key;
                                    return true;
                                }
                                else
                                {
                                    index = IsAscending ? index + 1 : index - 1;
                                }
                            }
                            return false;
                        }
                    // Text mode matches the enum description when the option's value is an enum,
                    // otherwise the list item's Text.
                    case ValueType.Text:
                        {
                            // The check reads the current value's type, so it relies on
                            // option.Value being non-null.
                            if (option.Value.GetType().IsEnum)
                            {
                                foreach (var value in Enum.GetValues(option.Value.GetType()).OfType<T>())
                                {
                                    if (value.GetType().IsEnum && (value as Enum).GetDescription() == data)
                                    {
                                        option.Value = value;
                                        return true;
                                    }
                                }
                                return false;
                            }
                            else
                            {
                                // The first item whose text matches is used; no match returns
                                // false.
                                foreach (var item in option.List.Where(keyValuePair => keyValuePair.Value.Text == data))
                                {
                                    option.Value = item.Key;
                                    return true;
                                }
                                return false;
                            }
                        }
                    // Enum mode compares the key's ToString with the text, as SetChip does with
                    // the IC body.
                    case ValueType.Enum:
                        {
                            foreach (var item in option.List.Where(keyValuePair => keyValuePair.Key.ToString() == data))
                            {
                                option.Value = item.Key;
                                return true;
                            }
                            return false;
                        }
                    // Any other mode sets nothing.
                    default:
                        return false;
                }
            }
            catch (FaultException<ErrorCode> ex)
            {
                // Keeps the code so Read can map it to a message.
                throw new FaultException<ErrorCode>(ex.Code);
            }
            catch
            {
                // Invalid numbers, out-of-range assignments and similar failures all end as E0004.
                throw new FaultException<ErrorCode>(ErrorCode.E0004);
            }
        }

        #region DefaultException
        /// <summary>
        /// Builds the E0004 fault whose inner exception carries a message formatted with the
        /// project file's name and the series description.
        /// </summary>
        protected Exception DefaultException(string path, ChipSeries series)
        {
            return new FaultException<ErrorCode>(ErrorCode.E0004, new Exception(MessageFactory.GetMessage(ErrorCode.E0004, new object[] { Path.GetFileName(path), series.GetDescription() + " " })));
        }
        #endregion
        #endregion
    }
}
