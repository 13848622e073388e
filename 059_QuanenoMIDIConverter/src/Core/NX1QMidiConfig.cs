/*
 * Holds the NX1 conversion options and derives the DAC and SPI FIFO counts from the chosen mask
 * ROM. Both constructors pass the MIDI and instrument database input to the base config and then
 * call SetFifoCount. That call replaces the default of 4 for each count during construction.
 * NX1QmdConfig wraps an NX1QMidiConfig and converts it into configs for other chip families,
 * carrying InitialVolume and, for NY7, the push-pull gain.
 */
using System.Collections.Generic;
using Quaneno.Core;
using System;
// ReSharper disable VirtualMemberCallInConstructor

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// コンバート時のオプション
    /// </summary>
    public class NX1QMidiConfig : AbstractQMidiConfig
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.NX1;

        public override int SystemClock { get; set; } = 16000000;

        internal override int DefaultMIDIChannel { get; } = 8;

        /// <summary>
        /// 音量を増幅する段階　10で11倍（0から10）
        /// </summary>
        public int PushPullGainIndex { get; set; } = 8;

        public VoiceOutput VoiceOutput { get; set; } = VoiceOutput.Push_Pull;

        /// <summary>
        /// 音量最初のドラムを16発音させてから、鳴らすような音符を2つぐらい鳴らすと、圧縮のほうで音量が減るため、
        /// この機能を使うと初期音量を減らしつことが可能
        /// </summary>
        public int InitialVolume { get; set; } = 5;

        public int OutputSampleRate { get; set; } = 24000;

        public override double EnvelopeServiceTime { get; set; } = 4;

        /// <summary>
        /// ＣＰＵの負荷をチャンネルごとに測る
        /// 指定したパスにLISTINGの情報がファイルで出力される
        /// 空白（デフォルト）の場合、出力しない
        /// </summary>
        public string OutputCpuLoadingListFileDirectory { get; set; } = string.Empty;

        public override MidiChipSeries ChipSeries { get; set; } = MidiChipSeries.NX1;

        public override int DacFIFOCount { get; internal set; } = 4;

        public override int SpiFIFOCount { get; internal set; } = 4;



        /// <summary>
        /// Takes file data objects, while the next constructor takes paths. Both finish by calling
        /// SetFifoCount with the mask ROM id.
        /// </summary>
        public NX1QMidiConfig(IList<MIDIConverterFileData> midiFile, MIDIConverterFileData idbFile, MaskRomId maskRomId, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : base(midiFile, idbFile, outputStreamProvider, isSPIFlash)
        {
            SetFifoCount(maskRomId);
        }

        public NX1QMidiConfig(IEnumerable<string> midiFilePath, string idbFilePath, MaskRomId maskRomId, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : base(midiFilePath, idbFilePath, outputStreamProvider, isSPIFlash)
        {
            SetFifoCount(maskRomId);
        }
        /// <summary>
        /// The setter is internal, so only code in this assembly can turn cross fade on.
        /// </summary>
        public bool IsCrossFade { get; internal set; }
        /// <summary>
        /// エンベロープのベロシティの入力値を直線にせず、NXでは対数的に増加するようにしている。
        /// falseのときは従来通り、対数的に増加する。
        /// Envelopeによって指定する音量の
        /// </summary>
        public bool IsLinearVelocity { get; set; } = false;

        protected override bool SupportPhTableExtend { get; }

        /// <summary>
        /// ＣＰＵの負荷には、周波数データ、エンベロープ、フィルターの計算ではなく、
        /// ユーザの関与できるスコアのボリュームベロシティエクスプレッション、オシレータの計算から、
        /// 影響されやすくなるように設計されている。
        /// </summary>
        public bool EnableCpuLoadingInfo { get; set; }

        public override SpiAccessMode SPIAccessMode { get; set; }

        public bool ConvertAllTimbre { get; set; }

        private void SetFifoCount(MaskRomId maskRomId)
        {
            // Looks up the mask ROM body by id, and MidiConfigService reads both FIFO counts from
            // it.
            var maskRom = MaskRomManager.GetBody(maskRomId);
            DacFIFOCount = MidiConfigService.GetDacFifoCount(maskRom);
            SpiFIFOCount = MidiConfigService.GetSpiFifoCount(maskRom);
        }
    }

    public  class NX1QmdConfig : AbstractQmdFileConfig<NX1QMidiConfig>
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.NX1;


        internal NX1QmdConfig(NX1QMidiConfig config) : base(config)
        {
        }
        internal override IxbeZoQmdConfig IxbeZoQmdConfiConvert()
        {
            // Only InitialVolume is carried over. The new config gets an empty MIDI file list and
            // null for its other two constructor arguments.
            return new IxbeZoQmdConfig(new IxbeZoQMidiConfig(new List<MIDIConverterFileData>(), null, null) { InitialVolume = Config.InitialVolume });
        }
        internal override NY6QmdConfig NY6QmdConfiConvert()
        {
            // As with the IxbeZo conversion, only InitialVolume is copied.
            return new NY6QmdConfig(new NY6QMidiConfig(new List<MIDIConverterFileData>(), null, null) { InitialVolume = Config.InitialVolume });
        }
        /// <summary>
        /// From version 5 on, the NX1 gain steps 0..15 are grouped into four VALRATRA levels: 0-4 become
        /// 0, 5-7 become 1, 8-10 become 2, and 11-15 become 3. A value outside 0..15, or any value
        /// when the version is below 5, is passed on unchanged.
        /// </summary>
        internal override NY7QmdConfig NY7QmdConfiConvert()
        {
            // Example: the default gain of 8 becomes 2 when Version is 5 or more, and stays 8
            // below 5.
            var gain = Config.PushPullGainIndex;
            if (Config.Version >= 5)
            {
                var gainDic = new Dictionary<int, int>
                {
                    { 0, 0 },
                    { 1, 0 }, { 2, 0 }, { 3, 0 }, { 4, 0 },
                    { 5, 1 }, { 6, 1 }, { 7, 1 },
                    { 8, 2 }, { 9, 2 }, { 10, 2 },
                    { 11, 3 }, { 12, 3 }, { 13, 3 }, { 14, 3 }, { 15, 3 },
                };
                if (gainDic.ContainsKey(gain))
                {
                    gain = gainDic[gain];
                }
            }
            // NY7 receives both InitialVolume and the gain, regrouped or unchanged.
            return new NY7QmdConfig(new NY7QMidiConfig(new List<MIDIConverterFileData>(), null, null) { InitialVolume = Config.InitialVolume, PushPullGainIndex = gain });
        }
        internal override NX1QmdConfig NX1QmdConfiConvert()
        {
            // The same family needs no conversion, so a new wrapper over the same Config is
            // returned.
            return new NX1QmdConfig(Config);
        }
        /// <summary>
        /// These are read-only pass-throughs to the wrapped config, so they reflect later changes
        /// to it.
        /// </summary>
        public int InitialVolume => Config.InitialVolume;
        public int PushPullGainIndex => Config.PushPullGainIndex;
        public int MIDIChannel => Config.MIDIChannel;
        public int OutputSampleRate => Config.OutputSampleRate;
        public int SystemClock => Config.SystemClock;

        /// <summary>
        /// Exposes the wrapped config's PitchShift under a different name.
        /// </summary>
        public byte PitchShiftRange => Config.PitchShift;
    }
}
