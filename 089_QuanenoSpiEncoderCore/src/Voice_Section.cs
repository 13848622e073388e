/*
 * Models one voice or mute section. It holds a source audio path with per-section encoding options
 * and sample information reported by the caller. Its encoded result is cached in Record together
 * with a fingerprint from ProjectFactory.Record. Encode produces and caches the data; Dencode and
 * OutputDemoFile re-encode first when NeedReEncode finds the cache empty or the fingerprint stale,
 * while ResourceData returns the cache as it is. Rule options are created in FrontInitialization
 * and BehindInitialization, and ChangeRuleTable swaps the chip-series limits and pushes a new
 * rules table into each of them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Wave;
using Quaneno.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Rules;
using System.ComponentModel;
using System.Threading;
using System.IO;
using Quaneno.Audio;
using System.Linq;
using Quaneno.Util;

namespace Quaneno.SpiEncoder.Core
{
    /// <summary>
    /// 语音Section
    /// </summary>
    public class Voice_Section : AbstractSection<Voice_Section>, IUserDefinedSection
    {
        // 采样频率
        private int _sampleRate;
        // 采样数据长度
        private int _sampleDataLength;

        /// <summary>
        /// Raised from OnProgressChange while Encode runs, carrying the encoder's own sender and
        /// arguments.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        /// <summary>
        /// 所属的语音选项
        /// </summary>
        internal Option_Voice_Section Sections { get; }
        /// <summary>
        /// 文件类型
        /// </summary>
        internal FileType FileType { get; private set; } = FileType.Unknown;
        /// <summary>
        /// QIO通道数
        /// </summary>
        internal ChModeTypes TELREVANNumber { get; private set; } = ChModeTypes.ChMode32;
        /// <summary>
        /// 对齐
        /// </summary>
        public BaseOption<int> Alignment { get; } = new BaseOption<int>(0, true);

        #region 构造函数
        /// <summary>
        /// 构造语音Section
        /// </summary>
        /// <param name="sections"></param>
        /// <param name="owner"></param>
        /// <param name="type"></param>
        /// <param name="chipSeries"></param>
        /// <param name="frameRate"></param>
        /// <param name="ruleTable"></param>
        public Voice_Section(Option_Voice_Section sections,
                                    ObservableCollection<Voice_Section> owner,
                                    SectionTypes type,
                                    ChipSeries chipSeries,
                                    BaseOption<int> frameRate,
                                    RulesTable ruleTable)
            : base(owner, type, chipSeries, ruleTable, 0)
        {
            // Sections, FrameRate and MaxPadding are set only by this constructor. A section built
            // by the mute constructor leaves them null, although ChangeRuleTable later creates
            // MaxPadding.
            Sections = sections;
            FrameRate = frameRate;
            // The alignment and padding limits depend on the chip series and are rebuilt in
            // ChangeRuleTable.
            MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            MaxPadding = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
        }
        /// <summary>
        /// 构造静音Section
        /// </summary>
        /// <param name="chipSeries"></param>
        /// <param name="muteLength"></param>
        /// <param name="ruleTable"></param>
        public Voice_Section(ChipSeries chipSeries, int muteLength, RulesTable ruleTable)
            : base(chipSeries, SectionTypes.Mute, muteLength, ruleTable)
        {
            MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
        }
        #endregion 构造函数

        #region 属性
        /// <summary>
        /// 取得帧率
        /// </summary>
        internal BaseOption<int> FrameRate { get; }
        /// <summary>
        /// Sections
        /// </summary>
        public OptionLists Options { get; private set; }
        /// <summary>
        /// 静音
        /// </summary>
        public RuleOption_Section<int> Mute { get; set; }
        /// <summary>
        /// 噪音优化
        /// </summary>
        public ListRuleOption_Section<NoiseFilterEqOptimizerType, Voice_Section> Optimizer { get; set; }
        /// <summary>
        /// 编码因数
        /// </summary>
        public ListRuleOption_Factor_Section Factor { get; set; }
        /// <summary>
        /// 循环
        /// </summary>
        public RuleOption_Section<bool, Voice_Section> Loop { get; set; }
        /// <summary>
        /// QIO通道
        /// </summary>
        public ListRuleOption_Section<ChModeTypes, Voice_Section> QIONumber { get; set; }
        /// <summary>
        /// 噪音滤波
        /// </summary>
        public RuleOption_Section<bool, Voice_Section> NoiseFilter { get; set; }
        /// <summary>
        /// 静音最大值
        /// </summary>
        public BaseOption<int> MaxMute { get; set; }
        /// <summary>
        /// 播放速度
        /// </summary>
        public BaseOption<int> PlaySpeed { get; set; }
        /// <summary>
        /// Mark
        /// </summary>
        public RuleOption_Section<bool, Voice_Section> Mark { get; set; }

        /// <summary>
        /// 采样频率
        /// </summary>
        public int SampleRate
        {
            get { return _sampleRate; }
            internal set
            {
                // Changing the sample rate also announces PlayTime, which is computed and has no
                // change notification of its own.
                _sampleRate = value;
                OnPropertyChanged(nameof(SampleRate));
                OnPropertyChanged(nameof(PlayTime));
            }
        }
        /// <summary>
        /// 播放时间
        /// </summary>
        public override long PlayTime
        {
            get
            {
                // Only Voice sections have a play time. Mute and other types report 0, as does a
                // chip series with no entry in Options, and so does any exception from the
                // calculation.
                if (SectionType == SectionTypes.Voice)
                {
                    try
                    {
                        return Options.ContainsKey(ChipSeries) ? Options[ChipSeries].GetVoicePlayTime(this) : 0;
                    }
                    catch { return 0; }
                }
                else { return 0; }
            }
            // Assignments are ignored because the getter computes the value on every read.
            set { }
        }
        /// <summary>
        /// 采样数据长度
        /// </summary>
        internal int SampleDataLength
        {
            get { return _sampleDataLength; }
            set
            {
                _sampleDataLength = value;
                OnPropertyChanged(nameof(PlayTime));
            }
        }

        /// <summary>
        /// Label
        /// </summary>
        public override string Label
        {
            // Mute sections show "Mute". Voice sections show V with the index padded to at least
            // three digits: index 7 gives V007 and index 1234 gives V1234.
            get { return $"{((SectionType == SectionTypes.Mute) ? "Mute" : $"V{Index.ToString("D3")}")}"; }
        }

        /// <summary>
        /// Path ItemType
        /// </summary>
        protected override ItemType PathItemType => ItemType.VoiceSectionPath;

        /// <summary>
        /// Mark数量
        /// </summary>
        internal int MarkCount { get; private set; }

        #endregion 属性

        #region 初始化方法
        /// <summary>
        /// 初始化前半部
        /// </summary>
        /// <param name="ruleTable"></param>
        protected override void FrontInitialization(RulesTable ruleTable)
        {
            // These are a new section's starting values: encoding factor GenMode2, no loop, QIO
            // channel ChMode0, noise filter on, optimizer Optimization3, no mark, padding 0 and
            // play speed 0.
            MaxMute = new BaseOption<int>(OptionFactory.GetMaxValue<int>(ChipSeries, ItemType.MaxMute), true);
            Factor = new ListRuleOption_Factor_Section(VoiceEncodingFactor.GenMode2, true, ItemType.Factor, this, ruleTable);
            Loop = new RuleOption_Section<bool, Voice_Section>(false, true, ItemType.PlayLoop, this, ruleTable);
            QIONumber = new ListRuleOption_Section<ChModeTypes, Voice_Section>(ChModeTypes.ChMode0, true, ChipSeries, ItemType.QIONumber, this, ruleTable);
            NoiseFilter = new RuleOption_Section<bool, Voice_Section>(true, true, ItemType.NoiseFilter, this, ruleTable);
            Optimizer = new ListRuleOption_Section<NoiseFilterEqOptimizerType, Voice_Section>(NoiseFilterEqOptimizerType.Optimization3, true, ChipSeries, ItemType.Optimizer, this, ruleTable);
            Mark = new RuleOption_Section<bool, Voice_Section>(false, true, ItemType.Mark, this, ruleTable);
            Padding = new RuleOption_Section<int, Voice_Section>(0, true, ItemType.VoiceSectionPadding, this, ruleTable);
            PlaySpeed = new BaseOption<int>(0, true);
            // Play speed changes announce PlayTime so views re-read the computed play time.
            PlaySpeed.ValueChanged += new ValueChangedEventHandle<int>((value,newValue) => OnPropertyChanged(nameof(PlayTime)));

            Options = new OptionLists(this, ruleTable);
        }
        /// <summary>
        /// 初始化后续部分
        /// </summary>
        /// <param name="ruleTable"></param>
        /// <param name="parameter"></param>
        protected override void BehindInitialization(RulesTable ruleTable, int parameter)
        {
            Mute = new RuleOption_Section<int>(parameter, true, ItemType.SectionMute, this, ruleTable);
        }

        #endregion 初始化方法

        #region override method
        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString() => $"Path={FileName}, {nameof(Mute)}={Mute.Value}";
        internal override void ChangeRuleTable(ChipSeries chipSeries, RulesTable ruleTable)
        {
            // After the base switches the chip series, the limits are rebuilt as new objects for
            // that series. Then every rule option, including the path and each entry of Options,
            // is pointed at the new rules table.
            base.ChangeRuleTable(chipSeries, ruleTable);
            MaxAlignment = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxAlignment), true);
            MaxPadding = new BaseOption<int>(OptionFactory.GetMaxValue<int>(chipSeries, ItemType.MaxPadding), true);
            InternalPath.ChangeRuleTable(ruleTable);
            foreach (var item in Options)
            {
                item.Value.ChangeRuleTable(ruleTable);
            }
            Mute.ChangeRuleTable(ruleTable);
            Factor.ChangeRuleTable(ruleTable);
            Optimizer.ChangeRuleTable(ruleTable);
            Loop.ChangeRuleTable(ruleTable);
            QIONumber.ChangeRuleTable(ruleTable);
            NoiseFilter.ChangeRuleTable(ruleTable);
            Mark.ChangeRuleTable(ruleTable);
            Padding.ChangeRuleTable(ruleTable);
        }

        #endregion override method

        #region override method
        #region StaticField

        /// <summary>
        /// A new collection is built on each read, so each mapping loop works on its own instance.
        /// </summary>
        private static QIONumberCollection QIO_NUMBER_COLLECTION => new QIONumberCollection();
        #endregion StaticField
        #region method
        internal void Reload(DateTime lastWriterTime, int sampleRate, int sampleDataLength, FileType fileType, byte telrevanNumber, int markCount)
        {
            // Reload stores the file time and the sample information. ModifySectionData below does
            // the same without a file time and ends by calling the parameterless
            // ModifySectionData.
            Reload(lastWriterTime);
            SampleDataLength = sampleDataLength;
            SampleRate = sampleRate;
            OnPropertyChanged(nameof(SampleRate));
            FileType = fileType;
            // ChMode32 is the fallback when telrevanNumber matches no entry in the collection; if
            // several keys share a value, the last match wins.
            TELREVANNumber = ChModeTypes.ChMode32;
            foreach (var item in QIO_NUMBER_COLLECTION)
            {
                if (item.Value == telrevanNumber)
                {
                    TELREVANNumber = item.Key;
                }
            }
            MarkCount = markCount;
        }

        internal void ModifySectionData(int sampleRate, int sampleDataLength, FileType fileType, byte telrevanNumber, int markCount)
        {
            SampleRate = sampleRate;
            SampleDataLength = sampleDataLength;
            OnPropertyChanged(nameof(SampleRate));
            FileType = fileType;
            // Same mapping as in Reload: ChMode32 unless a collection entry's value equals
            // telrevanNumber.
            TELREVANNumber = ChModeTypes.ChMode32;
            foreach (var item in QIO_NUMBER_COLLECTION)
            {
                if (item.Value == telrevanNumber)
                {
                    TELREVANNumber = item.Key;
                }
            }
            MarkCount = markCount;
            ModifySectionData();
        }

        /// <summary>
        /// True when nothing has been encoded yet, when the encoding is empty, or when the stored
        /// fingerprint no longer equals the one ProjectFactory.Record computes from the chip series
        /// and this section.
        /// </summary>
        internal bool NeedReEncode => Record.Data == null
                                        ||
                                        Record.Data.Length == 0
                                        || Record.Record != ProjectFactory.Record(ChipSeries, this);

        internal SPIEncodingResult Encode(CancellationToken cancellationToken)
        {
            var encodingConfigure = ProjectFactory.GenerateEncodingConfigure(ChipSeries, this, cancellationToken);
            try
            {
                // The handler is attached before encoding and removed in finally, so progress
                // reaches ProgressChange only during this call, even when encoding throws.
                encodingConfigure.ProgressChange += OnProgressChange;
                var result = (SPIEncodingResult)VoiceEncodeManager.Encode(encodingConfigure);
                // Any result code other than OK raises an exception with message E0062, naming
                // this section's Label and the encoder message or an empty string; the cached data
                // is then left untouched.
                if (result.Code != EncodingResultCode.OK)
                {
                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0062, new object[] { Label, result.Message ?? string.Empty }));
                }
                // The cache is updated only after a successful encode: the ROM size computed from
                // the encoded byte size, a copy of the data, the fingerprint NeedReEncode compares
                // against, and the minimum version.
                RomSize = ProjectFactory.CalculationVoiceSectionRomSize(ChipSeries, result.SizeInByte);
                Record.Data = result.Data.ToArray();
                Record.Record = ProjectFactory.Record(ChipSeries, this);
                Record.MinVersion = result.MinVersion;
                return result;
            }
            finally
            {
                encodingConfigure.ProgressChange -= OnProgressChange;
            }
        }

        internal void OnProgressChange(object sender, ProgressChangedEventArgs args)
        {
            ProgressChange?.Invoke(sender, args);
        }

        internal IDecodingResult Dencode()
        {
            // Decoding works from the cached encoding, so a stale or empty cache is re-encoded
            // first without cancellation; encoding failures propagate to the caller.
            if (NeedReEncode)
            {
                Encode(CancellationToken.None);
            }
            return VoiceDecodeManager.Decode(ProjectFactory.GenerateDencodingConfigure(ChipSeries, this));
        }

        public bool OutputDemoFile(string filePath)
        {
            try
            {
                // A virtual path returns false before any file is touched.
                if (IsVirtualPath)
                {
                    return false;
                }

                if (NeedReEncode)
                {
                    Encode(CancellationToken.None);
                }

                // An existing target is deleted before decoding, so a later failure returns false
                // and leaves no file at filePath.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                var wavfile = Dencode();

                // A failed decode, a zero sample rate or no samples gives false instead of an
                // empty WAV file.
                if (!wavfile.Success || wavfile.SamplesPerSecond == 0 || wavfile.SampleDatas == null || wavfile.SampleDatas.Length == 0)
                {
                    return false;
                }
                var data = new short[wavfile.SampleDatas.Length];
                System.Buffer.BlockCopy(wavfile.SampleDatas, 0, data, 0, data.Length * 2);
                for (var i = 0; i < wavfile.SampleDatas.Length; i++)
                {
                    // Each decoded sample is ANDed in place with the chip series output mask from
                    // ProjectFactory; the WAV file is then written at the decoded sample rate.
                    wavfile.SampleDatas[i] = (short)(wavfile.SampleDatas[i] & ProjectFactory.VoiceOutputMask(ChipSeries));
                }

                new WavFile(wavfile.SamplesPerSecond, wavfile.SampleDatas, null).ToWaveFile(filePath);

                return true;
            }
            catch
            {
                // Every exception, including encode and I/O errors, becomes false.
                return false;
            }
        }

        public bool OutputSourceFile(string filePath)
        {
            try
            {
                if (IsVirtualPath)
                {
                    return false;
                }

                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                IRawAudioSource rawAudio;
                // Search returns a pair: Item2 holds a cached audio record for the path when
                // present, and Item1 is what is passed to Add when a newly read source is stored.
                var t = EncodeFactory.AudioSourceRecord.Search(this.Path);
                if (t.Item2 != null)
                {
                    rawAudio = t.Item2.Source;
                }
                else
                {
                    // Without a cached record the file is read. A source that is not an
                    // IRawAudioSource gives false, and nothing is cached.
                    rawAudio = AudioManager.Read(Path, new AudioReadConfigure()).AudioSource as IRawAudioSource;
                    if(rawAudio == null)
                    {
                        return false;
                    }
                    EncodeFactory.AudioSourceRecord.Add(t.Item1, rawAudio);
                }
                rawAudio.ToWaveFile(filePath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void ReloadQioNumberOption(ChModeTypes type)
        {
            // Nothing changes while QIONumber is disabled, or when the requested mode is not in
            // its list.
            if (QIONumber.Enabled)
            {
                // ChMode0 selects the channel mode read from the file, TELREVANNumber, if the list
                // offers it; any other type is applied as given.
                if (type == ChModeTypes.ChMode0)
                {
                    if (QIONumber.List.ContainsKey(TELREVANNumber))
                    {
                        QIONumber.Value = TELREVANNumber;
                    }
                }
                else if (QIONumber.List.ContainsKey(type))
                {
                    QIONumber.Value = type;
                }
            }
        }
        #endregion method
        #endregion override method

        /// <summary>
        /// 最大对齐值
        /// </summary>
        public BaseOption<int> MaxAlignment { get; private set; }
        /// <summary>
        /// 填充
        /// </summary>
        public RuleOption<int> Padding { get; private set; }
        /// <summary>
        /// 最大填充值
        /// </summary>
        public BaseOption<int> MaxPadding { get; private set; }

        #region IUserDefinedSection Interface Member

        UserDefinedSectionTypes IUserDefinedSection.SectionType => UserDefinedSectionTypes.Voice;
        /// <summary>
        /// Returns the cached encoded data directly, without re-encoding when it is stale.
        /// </summary>
        public byte[] ResourceData => Record.Data;
        /// <summary>
        /// RomSize is stored as int, so the long value is cast; in an unchecked context, values
        /// above int.MaxValue keep only their low 32 bits.
        /// </summary>
        long IUserDefinedSection.RomSize { get => RomSize; set => RomSize = (int)value; }

        #endregion IUserDefinedSection Interface Member
    }
}
