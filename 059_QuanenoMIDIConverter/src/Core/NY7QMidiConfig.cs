using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// VALRATRA conversion options.
    /// </summary>
    public class NY7QMidiConfig : AbstractQMidiConfig
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        public override int SystemClock { get; set; } = 4000000;

        /// <summary>
        /// The chip has eight voices.
        /// </summary>
        internal override int DefaultMIDIChannel { get; } = 8;

        protected override bool SupportPhTableExtend { get; }

        public override MidiChipSeries ChipSeries { get; set; } = MidiChipSeries.NY7B_C;

        public int InitialVolume { get; set; } = 5;

        /// <summary>
        /// Push-pull gain step, 0 to 3.
        /// </summary>
        public int PushPullGainIndex { get; set; } = 3;

        /// <summary>
        /// When false, the note velocity goes through VelocityTable.VelocityTab3 instead of being
        /// used as it is.
        /// </summary>
        public bool IsLinearVelocity { get; set; }

        public override SpiAccessMode SPIAccessMode { get; set; }

        public NY7QMidiConfig(IList<MIDIConverterFileData> midiFile, MIDIConverterFileData idbFile, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : base(midiFile, idbFile, outputStreamProvider, isSPIFlash)
        {
        }

        public NY7QMidiConfig(IEnumerable<string> midiFilePath, string idbFilePath, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : base(midiFilePath, idbFilePath, outputStreamProvider, isSPIFlash)
        {
        }
    }

    public class NY7QmdConfig : AbstractQmdFileConfig<NY7QMidiConfig>
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.VALRATRA;

        internal NY7QmdConfig(NY7QMidiConfig config) : base(config)
        {
            this.IsFullMidi = config.IsFullMidi;
        }

        /// <summary>
        /// Only the initial volume is carried over; every other setting of the other family takes
        /// its default.
        /// </summary>
        internal override IxbeZoQmdConfig IxbeZoQmdConfiConvert()
        {
            return new IxbeZoQmdConfig(new IxbeZoQMidiConfig(new List<MIDIConverterFileData>(), null, null) { InitialVolume = Config.InitialVolume });
        }

        internal override NY6QmdConfig NY6QmdConfiConvert()
        {
            return new NY6QmdConfig(new NY6QMidiConfig(new List<MIDIConverterFileData>(), null, null) { InitialVolume = Config.InitialVolume });
        }

        internal override NY7QmdConfig NY7QmdConfiConvert()
        {
            return new NY7QmdConfig(Config);
        }

        /// <summary>
        /// The four gain steps become the NX1 steps 2, 5, 8 and 11, as NX1 option files before
        /// version 5 are read; any other value is passed on unchanged.
        /// </summary>
        internal override NX1QmdConfig NX1QmdConfiConvert()
        {
            var gainDic = new Dictionary<int, int> { { 0, 2 }, { 1, 5 }, { 2, 8 }, { 3, 11 } };
            var gain = gainDic.ContainsKey(Config.PushPullGainIndex) ? gainDic[Config.PushPullGainIndex] : Config.PushPullGainIndex;
            return new NX1QmdConfig(new NX1QMidiConfig(new List<MIDIConverterFileData>(), null, MaskRomId.NX1Midi, null) { InitialVolume = Config.InitialVolume, PushPullGainIndex = gain });
        }

        public int InitialVolume => Config.InitialVolume;
        public int PushPullGainIndex => Config.PushPullGainIndex;
    }
}
