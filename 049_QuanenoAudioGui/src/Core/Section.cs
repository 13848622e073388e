/*
 * Models one audio clip in an ordered clip list, together with the per-clip encoding settings that
 * the GUI edits. Most settings are rule options built from a RulesTable and the clip itself, and
 * ChangeRuleTable gives all of them a new table when the chip family changes. Loaded audio comes
 * in through Reload or ModifySectionData, which store the raw or encoded source, the sample rate
 * and a channel mode read from the file. Editable, FileType and TryToWaveFile all depend on which
 * of the two sources is set. The nested GuiVoiceSection exposes the same option objects through
 * IGuiVoiceSection, so an edit made through either side changes the same value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Rules;
using Quaneno.Core;
using Quaneno.Util;
using System.Speech.AudioFormat;
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// One clip in an ordered clip list. Its position is never stored: Index, Label, Sec and
    /// VALNEBEX_Label are all derived from where it sits in the owning collection, so reordering that
    /// collection renumbers every clip.
    /// </summary>
    public class Section : NotifyData, IComparable
    {
        /// <summary>
        /// The list that holds this clip. Index asks it for the clip's position on every read, so
        /// the clip must be in this list. If it is not, IndexOf gives -1, and then Label reads "0",
        /// Sec reads "V-001" and VALNEBEX_Label reads "L_SPH_-1".
        /// </summary>
        private readonly ObservableCollection<Section> _owner;
        /// <summary>
        /// Backing field, so that the RomSize setter can raise a change notice.
        /// </summary>
        private long _romSize;
        /// <summary>
        /// Set by the constructor and by ChangeRuleTable. GuiVoiceSectionOptionFactor reads it on
        /// every access to decide which of the four factor options to use.
        /// </summary>
        protected ChipFamily ChipFamily { get; private set; }
        /// <summary>
        /// When this is true, IsSupportQSound is false whatever the file extension is.
        /// </summary>
        public bool IsVirtualPath { get; internal set; }
        

        /// <summary>
        /// Only Factor, Optimizer and QioSignal are built with the chip family. The NY6, NY7 and
        /// NX1 factor variants are not, and each starts at its own Low value.
        /// </summary>
        public ListRuleOption_Section<VoiceEncodingFactor> Factor { get; }
        public ListRuleOption_Section<VoiceEncodingFactor> NY6Factor { get; }
        public ListRuleOption_Section<VoiceEncodingFactor> NY7Factor { get; }
        public ListRuleOption_Section<VoiceEncodingFactor> NX1Factor { get; }
        public ListRuleOption_Section<NoiseFilterEqOptimizerType> Optimizer { get; }
        public RuleOption_Section<string> Path { get; }
        public RuleOption_Section<bool> Loop { get; }
        public ListRuleOption_Section<ChModeTypes> QioSignal { get; }
        public RuleOption_Section<bool> Split { get; }
        public RuleOption_Section<bool> NoiseFilter { get; }
        public RuleOption_Section<bool> Mark { get; }
        public RuleOption_Section<bool> IsSelected { get; }

        /// <summary>
        /// The setter is private, so Reload and ModifySectionData raise the SampleRate notice
        /// themselves after each assignment.
        /// </summary>
        public int SampleRate { get; private set; }
        /// <summary>
        /// Every Reload and ModifySectionData call resets this to ChMode32. The raw-source
        /// overloads then replace it with the mode that matches the file's sync count, and
        /// ReloadQioNumberOption copies it into QioSignal.
        /// </summary>
        public ChModeTypes TELREVANNumber { get; private set; } = ChModeTypes.ChMode32;

        /// <summary>
        /// ModifySectionData assigns both sources together and passes null for the kind it was not
        /// given, so each call drops any earlier source of the other kind.
        /// </summary>
        internal IRawAudioSource RawAudioSource { get; private set; }
        internal IEncodedSource EncodedSource { get; private set; }

        public bool Editable
        {
            get
            {
                // Holding a raw source is what makes a clip editable. FileType and TryToWaveFile
                // use this flag to prefer the raw source over the encoded one.
                return RawAudioSource != null;
            }
        }

        /// <summary>
        /// Q-Sound can edit the section when its file is a real file of a type Q-Sound opens.
        /// </summary>
        public bool IsSupportQSound
        {
            get
            {
                // The empty-path test short-circuits before GetExtension runs. Example:
                // "D:\v\clip.WAV" gives ".WAV", which becomes ".wav" and is found, so the result
                // is true. A path with no extension gives "", which is not in the array, so the
                // result is false.
                return !IsVirtualPath && !string.IsNullOrEmpty(Path.Value) &&
                    Array.IndexOf(new[] { ".nyw", ".wav", ".mp3", ".wsk" }, System.IO.Path.GetExtension(Path.Value).ToLowerInvariant()) >= 0;
            }
        }

        /// <summary>
        /// Path_ValueChanged sets this from the file system when the new path exists, and Reload
        /// sets it from the time its caller passes in.
        /// </summary>
        public DateTime LastWriteTime { get; internal set; }

        private static ChannelCollection QIO_NUMBER_COLLECTION
        {
            // Each read builds a new ChannelCollection. The lookups below use it as a map from
            // channel mode to number and then discard it.
            get { return new ChannelCollection(); }
        }

        internal Section(ObservableCollection<Section> owner, ChipFamily family, RulesTable ruleTable)
        {
            // Build order matters here: GuiVoiceSection is created last because its constructor
            // reads Path, Optimizer, Loop, QioSignal, Split, NoiseFilter, Mark, Status and the
            // NY4, NY5 and NX1 entries of Options, and all of these must already exist.
            try
            {
                _owner = owner;
                ChipFamily = family;
                Factor = new ListRuleOption_Section<VoiceEncodingFactor>(VoiceEncodingFactor.Low, true, family, ItemType.Factor, this, ruleTable);
                NY6Factor = new ListRuleOption_Section<VoiceEncodingFactor>(VoiceEncodingFactor.NY6Low, true, ItemType.NY6Factor, this, ruleTable);
                NY7Factor = new ListRuleOption_Section<VoiceEncodingFactor>(VoiceEncodingFactor.NY7Low, true, ItemType.NY7Factor, this, ruleTable);
                NX1Factor = new ListRuleOption_Section<VoiceEncodingFactor>(VoiceEncodingFactor.NX1Low, true, ItemType.NX1Factor, this, ruleTable);
                Optimizer = new ListRuleOption_Section<NoiseFilterEqOptimizerType>(NoiseFilterEqOptimizerType.Light, true, family, ItemType.Optimizer, this, ruleTable);
                Loop = new RuleOption_Section<bool>(false, true, ItemType.Loop, this, ruleTable);
                QioSignal = new ListRuleOption_Section<ChModeTypes>(ChModeTypes.ChMode0, false, family, ItemType.QioSignal, this, ruleTable);
                Mark = new RuleOption_Section<bool>(false, true, ItemType.Mark, this, ruleTable);

                Options = new ObservableDictionary<ChipFamily, IOption>();
                // Adds one IOption per chip family that is listed for ItemType.ICBody.
                // GuiVoiceSection then casts the NY4, NY5 and NX1 entries, so those three keys
                // have to be in this list.
                foreach (ChipFamily key in OptionFactory.GetList<ChipFamily>(ItemType.ICBody))
                {
                    Options.Add(key, OptionFactory.GetOptions(key, this, ruleTable));
                }

                Path = new RuleOption_Section<string>(string.Empty, true, ItemType.SectionPath, this, ruleTable);
                // The handler is attached as soon as Path exists, so every later change to the
                // path refreshes LastWriteTime and raises FileName.
                Path.ValueChanged += Path_ValueChanged;

                Split = new RuleOption_Section<bool>(false, true, ItemType.Split, this, ruleTable);
                NoiseFilter = new RuleOption_Section<bool>(false, true, ItemType.NoiseFilter, this, ruleTable);

                Status = new BaseOption<string>(String.Empty, true);
                IsSelected = new RuleOption_Section<bool>(false, true, ItemType.IsSelected, this, ruleTable);

                InternalGuiVoiceSection = new GuiVoiceSection(this);
            }
            catch (Exception e)
            {
                // Any failure while the options are being built reaches the caller as a plain
                // Exception that carries only the original message.
                throw new Exception(e.Message);
            }
        }

        

        internal void Reload(DateTime lastWriterTime, IRawAudioSource rawAudioSource)
        {
            // This must run first, because it resets TELREVANNumber to ChMode32 before the
            // source-specific value is applied below.
            Reload(lastWriterTime, rawAudioSource.Format.SamplesPerSecond);

            // Only an TelrevanFile source carries a sync count; every other source, or a missing
            // FileInfo, falls back to 32, which is the same channel as the ChMode32 default.
            byte telrevanNumber = (rawAudioSource as TelrevanFile)?.FileInfo?.SyncCount ?? 32;
            // The loop assigns on every match, so if several channel modes map to the same number,
            // the last one enumerated wins. If none match, TELREVANNumber keeps the ChMode32 set by the
            // Reload overload above.
            foreach (var qioNumber in QIO_NUMBER_COLLECTION.Where(qioNumber => qioNumber.Value == telrevanNumber))
            {
                TELREVANNumber = qioNumber.Key;
            }
        }

        /// <summary>
        /// Updates only the time, the sample rate and a set of reset values, and leaves both stored
        /// sources as they are. Setting RomSize to 0 goes through its setter, which raises RomSize.
        /// </summary>
        internal void Reload(DateTime lastWriterTime, int samplesRate)
        {
            LastWriteTime = lastWriterTime;
            SampleRate = samplesRate;
            OnPropertyChanged("SampleRate");
            Status.Value = string.Empty;
            RomSize = 0L;
            TELREVANNumber = ChModeTypes.ChMode32;
        }

        internal void ModifySectionData(IRawAudioSource rawAudioSource)
        {
            // Passing null as the encoded source drops any encoded source, so after this call the
            // clip is Editable.
            ModifySectionData(rawAudioSource, null, rawAudioSource.Format.SamplesPerSecond);

            // Same sync-count lookup as in Reload. It runs after the private overload, which has
            // just reset TELREVANNumber to ChMode32.
            byte telrevanNumber = (rawAudioSource as TelrevanFile)?.FileInfo?.SyncCount ?? 32;
            foreach (var qioNumber in QIO_NUMBER_COLLECTION.Where(qioNumber => qioNumber.Value == telrevanNumber))
            {
                TELREVANNumber = qioNumber.Key;
            }
        }

        internal void ModifySectionData(IEncodedAudioSource encodedSource, int samplesRate)
        {
            // Passing null as the raw source clears it, so Editable becomes false and FileType is
            // read from the encoded source.
            ModifySectionData(null, encodedSource, samplesRate);
        }

        /// <summary>
        /// Raises change notices only for SampleRate, FileName and Editable.
        /// </summary>
        private void ModifySectionData(IRawAudioSource rawAudioSource, IEncodedAudioSource encodedSource, int samplesRate)
        {
            RawAudioSource = rawAudioSource;
            EncodedSource = encodedSource;
            SampleRate = samplesRate;
            TELREVANNumber = ChModeTypes.ChMode32;
            OnPropertyChanged("SampleRate");
            OnPropertyChanged("FileName");
            OnPropertyChanged("Editable");
        }
        public FileType FileType
        {
            get
            {
                // Editable decides which source is asked for its type. When the chosen source is
                // null, the result is the cast value (FileType)(-1).
                return !Editable ? EncodedSource?.FileType ?? (FileType)(-1) : RawAudioSource?.FileType ?? (FileType)(-1);
            }
          
        }

        /// <summary>
        /// Index and the labels are computed from the clip's position in the owner list and are
        /// never stored. Code that reorders that list calls this so that bindings read Index, Label
        /// and VALNEBEX_Label again.
        /// </summary>
        internal void ModifyLabel()
        {
            OnPropertyChanged("Index");
            OnPropertyChanged("Label");
            OnPropertyChanged("VALNEBEX_Label");
        }

        private void Path_ValueChanged(string oldValue, string newValue)
        {
            // The time is updated only for a path that exists, so a missing path keeps the
            // previous LastWriteTime. FileName is raised in either case.
            if (File.Exists(newValue))
            {
                LastWriteTime = File.GetLastWriteTime(newValue);
            }
            OnPropertyChanged("FileName");
        }

        public long FileSize { get; internal set; }

        public long RomSize
        {
            get { return _romSize; }
            internal set
            {
                _romSize = value;
                OnPropertyChanged("RomSize");
            }
        }
        public BaseOption<string> Status { get; set; }

        /// <summary>
        /// ChipFamily is assigned first, so the GUI factor wrapper switches to the new family's
        /// factor option at once. Each rule option, and each non-null entry of Options, then takes
        /// the new table. The keys of Options are not rebuilt, so the set of families stays the one
        /// created by the constructor.
        /// </summary>
        internal void ChangeRuleTable(ChipFamily family, RulesTable ruleTable)
        {
            ChipFamily = family;
            Factor.ChangeRuleTable(ruleTable);
            NY6Factor.ChangeRuleTable(ruleTable);
            NY7Factor.ChangeRuleTable(ruleTable);
            NX1Factor.ChangeRuleTable(ruleTable);
            Loop.ChangeRuleTable(ruleTable);
            Path.ChangeRuleTable(ruleTable);
            NoiseFilter.ChangeRuleTable(ruleTable);
            Split.ChangeRuleTable(ruleTable);
            Optimizer.ChangeRuleTable(ruleTable);
            QioSignal.ChangeRuleTable(ruleTable);
            Mark.ChangeRuleTable(ruleTable);
            IsSelected.ChangeRuleTable(ruleTable);

            foreach (KeyValuePair<ChipFamily, IOption> option in Options.Where(option => option.Value != null))
            {
                option.Value.ChangeRuleTable(ruleTable);
            }
        }

        /// <summary>
        /// Label is one-based for display: the clip at index 0 shows "1". Sec and VALNEBEX_Label keep
        /// the zero-based index, so the same clip is "V000" and "L_SPH_0".
        /// </summary>
        public string Label { get { return string.Format("{0}", Index + 1); } }
        /// <summary>
        /// Example: Index 7 gives Label "8", Sec "V007" and VALNEBEX_Label "L_SPH_7". D3 only sets
        /// a minimum width, so Index 1234 gives "V1234".
        /// </summary>
        public string Sec { get { return string.Format("V{0:D3}", Index); } }
        public string VALNEBEX_Label { get { return string.Format("L_SPH_{0}", Index); } }
        /// <summary>
        /// IndexOf scans the owner list on each read, so every label property costs one linear
        /// search.
        /// </summary>
        public int Index { get { return _owner.IndexOf(this); } }
        public ObservableDictionary<ChipFamily, IOption> Options { get; }

        public int CompareTo(object obj)
        {
            // Orders clips by their current position in the owner list. Example: this clip at
            // index 2 and the other at index 5 gives -1. A null argument, or one that is not a
            // Section, also gives -1.
            Section other = obj as Section;
            if (other == null)
            {
                return -1;
            }
            if (other.Index > Index)
            {
                return -1;
            }
            if (other.Index < Index)
            {
                return 1;
            }
            return 0;
        }

        public string FileName
        {
            get
            {
                // Returns only the last segment of the path: "D:\voice\a.wav" gives "a.wav". A
                // null Path option or an empty value gives an empty string.
                if (!String.IsNullOrEmpty(Path?.Value))
                {
                    return System.IO.Path.GetFileName(Path.Value);
                }
                return String.Empty;
            }
        }

        internal class GuiVoiceSection : IGuiVoiceSection
        {
            /// <summary>
            /// The wrapper keeps no option state of its own. Every member reads or writes the
            /// Section or the Section's option objects.
            /// </summary>
            protected Section Section;

            internal GuiVoiceSection(Section section)
            {
                Section = section;

                this.Path = new GuiVoiceSectionOption<string>(section.Path);
                this.Factor = new GuiVoiceSectionOptionFactor(section);
                this.Optimizer = new GuiVoiceSectionListOption<NoiseFilterEqOptimizerType>(section.Optimizer);
                this.Loop = new GuiVoiceSectionOption<bool>(section.Loop);
                this.QioSignal = new GuiVoiceSectionOptionQioSignal(section.QioSignal);
                this.Split = new GuiVoiceSectionOption<bool>(section.Split);
                this.NoiseFilter = new GuiVoiceSectionOption<bool>(section.NoiseFilter);
                // These casts need Options to hold entries of the expected types. A missing key
                // throws KeyNotFoundException and an entry of another type throws
                // InvalidCastException, and either one aborts the Section constructor.
                this.FrameSize = new GuiVoiceSectionListOption<NY4VoiceFrameSize>(((NY4Option)section.Options[ChipFamily.NY4]).FrameSize);
                this.PCT = new GuiVoiceSectionOption<bool>(((NY5Option)section.Options[ChipFamily.NY5]).PCT);
                this.AD5 = new GuiVoiceSectionOption<bool>(((NY5Option)section.Options[ChipFamily.NY5]).AD5);
                this.Algorithm = new GuiVoiceSectionListOption<VoiceEncodingAlgorithm>(((NX1Option)section.Options[ChipFamily.NX1]).Algorithm);
                // Links the numeric NX1 BitRate to its enum counterpart, SubbandBitRate, so that
                // setting the number also updates the enum.
                this.BitRate = new GuiVoiceSectionOptionSubbandBitRate(((NX1Option)section.Options[ChipFamily.NX1]).BitRate, ((NX1Option)section.Options[ChipFamily.NX1]).SubbandBitRate);
                this.SubbandBandwidth = new GuiVoiceSectionListOption<VoiceEncodingBandwidth>(((NX1Option)section.Options[ChipFamily.NX1]).SubbandBandwidth);
                this.Mark = new GuiVoiceSectionOption<bool>(section.Mark);
                this.Status = new GuiVoiceSectionOption<string>(section.Status);
            }

            public string Label => Section.Label;
            public int Index => Section.Index;
            public IGuiVoiceSectionOption<string> Path { get; }
            public IGuiVoiceSectionListOption<VoiceEncodingFactor> Factor { get; }
            public IGuiVoiceSectionListOption<NoiseFilterEqOptimizerType> Optimizer { get; }
            public IGuiVoiceSectionOption<bool> Loop { get; }
            /// <summary>
            /// QioSignal is exposed as a channel number, not as a ChModeTypes value.
            /// GuiVoiceSectionOptionQioSignal converts between the two through ChannelCollection.
            /// </summary>
            public IGuiVoiceSectionListOption<int> QioSignal { get; }
            public IGuiVoiceSectionOption<bool> Split { get; }
            public IGuiVoiceSectionOption<bool> NoiseFilter { get; }
            public IGuiVoiceSectionListOption<NY4VoiceFrameSize> FrameSize { get; }
            public IGuiVoiceSectionOption<bool> PCT { get; }
            public IGuiVoiceSectionOption<bool> AD5 { get; }
            public IGuiVoiceSectionListOption<VoiceEncodingAlgorithm> Algorithm { get; }
            public IGuiVoiceSectionOption<long> BitRate { get; }
            public IGuiVoiceSectionListOption<VoiceEncodingBandwidth> SubbandBandwidth { get; }
            public IGuiVoiceSectionOption<bool> Mark { get; }
            /// <summary>
            /// Writes go through the Section's RomSize setter, so the RomSize change notice fires.
            /// </summary>
            public long RomSize { get => Section.RomSize; set => Section.RomSize = value; }
            public IRawAudioSource RawAudioSource => Section.RawAudioSource;
            public IEncodedSource EncodedSource => Section.EncodedSource;
            public bool Editable => Section.Editable;
            public IGuiVoiceSectionOption<string> Status { get; }
            public DateTime LastWriteTime { get => Section.LastWriteTime; set => Section.LastWriteTime = value; }

            /// <summary>
            /// Takes the raw-source path, which includes the sync-count lookup that sets
            /// TELREVANNumber.
            /// </summary>
            public void ModifySectionData(IRawAudioSource rawAudioSource)
            {
                this.Section?.ModifySectionData(rawAudioSource);
            }

            public bool TryToWaveFile(out string tmepFile)
            {
                // An out parameter must be assigned on every path, so it is set here before a
                // possible null Section returns false with an empty string.
                tmepFile = String.Empty;
                return Section?.TryToWaveFile(out tmepFile) ?? false;
            }

            public bool SupportDemo(ChipFamily family)
            {
                return Section?.SupportDemo(family) ?? false;
            }

            /// <summary>
            /// A pass-through to a BaseOption. Value is virtual so that
            /// GuiVoiceSectionOptionSubbandBitRate can add a second write when the value is set.
            /// </summary>
            internal class GuiVoiceSectionOption<T> : IGuiVoiceSectionOption<T>
            {
                protected BaseOption<T> Option { get; }

                public GuiVoiceSectionOption(BaseOption<T> option)
                {
                    Option = option;
                }

                public virtual T Value
                {
                    get => Option.Value;
                    set => Option.Value = value;
                }

                public bool Enabled { get => Option.Enabled; set => Option.Enabled = value; }
            }

            internal class GuiVoiceSectionListOption<T> : IGuiVoiceSectionListOption<T>, IGuiVoiceSectionOption<T>
            {
                protected ListRuleOption_Section<T> Option { get; }

                public GuiVoiceSectionListOption(ListRuleOption_Section<T> option)
                {
                    Option = option;
                }

                public virtual T Value
                {
                    get => Option.Value;
                    set => Option.Value = value;
                }

                public bool Enabled { get => Option.Enabled; set => Option.Enabled = value; }

                /// <summary>
                /// Each read copies the keys of the option's current List into a new list, in the
                /// dictionary's enumeration order.
                /// </summary>
                public List<T> List => Option.List.Keys.ToList();
            }

            internal class GuiVoiceSectionOptionSubbandBitRate : GuiVoiceSectionOption<long>
            {
                protected BaseOption<BitRateTypes> EnumOption { get; }

                public GuiVoiceSectionOptionSubbandBitRate(BaseOption<long> option, BaseOption<BitRateTypes> enumOption)
                    : base(option)
                {
                    EnumOption = enumOption;
                }

                public override long Value
                {
                    get => base.Value;
                    // The numeric value is written first. Then the first BitRateTypes whose
                    // SubbandBitRateCollection entry equals it is written to the enum option. If
                    // no entry matches, the enum option keeps its previous value.
                    set
                    {
                        base.Value = value;
                        foreach (KeyValuePair<BitRateTypes, int> subbandType in new SubbandBitRateCollection().Where(item => item.Value == value))
                        {
                            EnumOption.Value = subbandType.Key;
                            break;
                        }
                    }
                }
            }

            internal class GuiVoiceSectionOptionQioSignal : IGuiVoiceSectionListOption<int>, IGuiVoiceSectionOption<int>
            {
                protected ListRuleOption_Section<ChModeTypes> Option { get; }
                /// <summary>
                /// One map per wrapper from channel mode to channel number. It is used for reads,
                /// writes and List.
                /// </summary>
                protected ChannelCollection COLLECTION = new ChannelCollection();

                public GuiVoiceSectionOptionQioSignal(ListRuleOption_Section<ChModeTypes> option)
                {
                    Option = option;
                }

                public virtual int Value
                {
                    // A mode that is not in the map reads as 0.
                    get => !COLLECTION.ContainsKey(Option.Value) ? 0 : COLLECTION[Option.Value];
                    set
                    {
                        // The first mode whose number matches is written. A number that no mode
                        // maps to leaves the option unchanged.
                        foreach (KeyValuePair<ChModeTypes, int> qioNumber in COLLECTION.Where(item => item.Value == value))
                        {
                            Option.Value = qioNumber.Key;
                            break;
                        }
                    }
                }

                public bool Enabled { get => Option.Enabled; set => Option.Enabled = value; }

                /// <summary>
                /// Keeps only modes that the current rule list allows and that the map contains,
                /// and converts each one to its number, in rule-list order.
                /// </summary>
                public List<int> List => Option.List.Keys.Where(type => COLLECTION.ContainsKey(type)).Select(type => COLLECTION[type]).ToList();
            }

            internal class GuiVoiceSectionOptionFactor : IGuiVoiceSectionListOption<VoiceEncodingFactor>, IGuiVoiceSectionOption<VoiceEncodingFactor>
            {
                protected Section Section { get; }

                public GuiVoiceSectionOptionFactor(Section section)
                {
                    Section = section;
                }

                /// <summary>
                /// Value, Enabled and List route to a separate factor option per family: NY6, VALRATRA
                /// and NX1 each have their own, and every other family shares Factor. The family is
                /// read on each call, so ChangeRuleTable switches the target immediately.
                /// </summary>
                public virtual VoiceEncodingFactor Value
                {
                    get
                    {
                        switch (Section.ChipFamily)
                        {
                            case ChipFamily.NY6:
                                return Section.NY6Factor.Value;
                            case ChipFamily.VALRATRA:
                                return Section.NY7Factor.Value;
                            case ChipFamily.NX1:
                                return Section.NX1Factor.Value;
                            default:
                                return Section.Factor.Value;
                        }
                    }
                    set
                    {
                        switch (Section.ChipFamily)
                        {
                            case ChipFamily.NY6:
                                Section.NY6Factor.Value = value;
                                return;
                            case ChipFamily.VALRATRA:
                                Section.NY7Factor.Value = value;
                                return;
                            case ChipFamily.NX1:
                                Section.NX1Factor.Value = value;
                                return;
                            default:
                                Section.Factor.Value = value;
                                return;
                        }
                    }
                }

                public bool Enabled
                {
                    get
                    {
                        switch (Section.ChipFamily)
                        {
                            case ChipFamily.NY6:
                                return Section.NY6Factor.Enabled;
                            case ChipFamily.VALRATRA:
                                return Section.NY7Factor.Enabled;
                            case ChipFamily.NX1:
                                return Section.NX1Factor.Enabled;
                            default:
                                return Section.Factor.Enabled;
                        }
                    }
                    set
                    {
                        switch (Section.ChipFamily)
                        {
                            case ChipFamily.NY6:
                                Section.NY6Factor.Enabled = value;
                                return;
                            case ChipFamily.VALRATRA:
                                Section.NY7Factor.Enabled = value;
                                return;
                            case ChipFamily.NX1:
                                Section.NX1Factor.Enabled = value;
                                return;
                            default:
                                Section.Factor.Enabled = value;
                                return;
                        }
                    }
                }

                public List<VoiceEncodingFactor> List
                {
                    get
                    {
                        switch (Section.ChipFamily)
                        {
                            case ChipFamily.NY6:
                                return Section.NY6Factor.List.Keys.ToList();
                            case ChipFamily.VALRATRA:
                                return Section.NY7Factor.List.Keys.ToList();
                            case ChipFamily.NX1:
                                return Section.NX1Factor.List.Keys.ToList();
                            default:
                                return Section.Factor.List.Keys.ToList();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Only NY5 can refuse a demo, and it does so when AD5 or PCT is both enabled and true.
        /// Example: AD5 true but disabled is ignored. Every other family, and NY5 with no Options
        /// entry, returns true.
        /// </summary>
        public bool SupportDemo(ChipFamily family)
        {
            if(family == ChipFamily.NY5 && Options.ContainsKey(family))
            {
                if(((NY5Option)Options[family]).AD5.Enabled && ((NY5Option)Options[family]).AD5.Value)
                {
                    return false;
                }
                if (((NY5Option)Options[family]).PCT.Enabled && ((NY5Option)Options[family]).PCT.Value)
                {
                    return false;
                }
            }
            return true;
        }

        public bool TryToWaveFile(out string tmepFile)
        {
            tmepFile = string.Empty;
            try
            {
                // With no source at all, the method returns false without touching the disk.
                if (RawAudioSource == null && EncodedSource == null)
                {
                    return false;
                }
                AbstractRawAudioSource rawAudioSource;
                if (Editable)
                {
                    // When the raw source has no samples loaded yet, the file at Path is read
                    // again. This also replaces the stored source and resets TELREVANNumber through
                    // ModifySectionData.
                    if (RawAudioSource.SampleDatas == null || RawAudioSource.SampleDatas.Length == 0)
                    {
                        // Reads the file again from Path.Value. A result that is not an
                        // AbstractRawAudioSource makes the method return false.
                        rawAudioSource = AudioManager.Read(Path.Value, new AudioReadConfigure(null, default)).AudioSource as AbstractRawAudioSource;
                        if (rawAudioSource == null)
                        {
                            return false;
                        }

                        ModifySectionData(rawAudioSource);
                    }
                    else
                    {
                        // The samples are already in memory, so no read is needed. The source
                        // still has to be an AbstractRawAudioSource to provide ToWaveFile.
                        rawAudioSource = RawAudioSource as AbstractRawAudioSource;
                        if(rawAudioSource == null)
                        {
                            return false;
                        }
                    }

                    // Each call asks TempFileManager for a new path with the WAV extension.
                    tmepFile = TempFileManager.RequestTempFilePath(FileType.WAV.GetFileTypeExtension());
                    rawAudioSource.ToWaveFile(tmepFile);
                    return true;
                }
                else
                {
                    // The encoded source is decoded into samples and a rate, which are wrapped in
                    // a WavFile and written the same way as raw audio. An exception from decoding
                    // falls to the catch below.
                    IDecodingResult decodingResult = VoiceDecodeManager.Decode(new DecodingConfigure(EncodedSource));
                    WavFile wavFile = new WavFile(decodingResult.SamplesPerSecond, decodingResult.SampleDatas);

                    tmepFile = TempFileManager.RequestTempFilePath(FileType.WAV.GetFileTypeExtension());
                    wavFile.ToWaveFile(tmepFile);
                    return true;
                }
            }
            catch
            {
                // The out value is cleared, so a failure returns an empty string even when a temp
                // path had already been requested.
                tmepFile = string.Empty;
                return false;
            }
        }
        /// <summary>
        /// ChMode0 means "use the channel count taken from the file" (TELREVANNumber). Any other type is
        /// applied directly. In both cases the value is set only if the current rule list allows
        /// it, and nothing happens while the option is disabled.
        /// </summary>
        public void ReloadQioNumberOption(ChModeTypes type)
        {
            if (QioSignal.Enabled)
            {
                if (type == ChModeTypes.ChMode0)
                {
                    // TELREVANNumber holds what the last Reload or ModifySectionData set: ChMode32
                    // unless a TelrevanFile sync count matched another mode.
                    if (QioSignal.List.ContainsKey(TELREVANNumber))
                    {
                        QioSignal.Value = TELREVANNumber;
                    }
                    return;
                }
                if (QioSignal.List.ContainsKey(type))
                {
                    QioSignal.Value = type;
                }
            }
        }

        /// <summary>
        /// Set once in the constructor, so the clip keeps the same wrapper for its whole lifetime.
        /// </summary>
        public IGuiVoiceSection InternalGuiVoiceSection { get; }

        /// <summary>
        /// Compares against FileType. When no source is set, only (FileType)(-1) matches.
        /// </summary>
        private bool MatchFileType(FileType fileTpe)
        {
            return fileTpe == this.FileType;
        }
    }
}
