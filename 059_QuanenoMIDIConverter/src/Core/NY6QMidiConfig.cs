/*
 * NY6QMidiConfig holds the NY6 conversion options on top of the shared base config. NY6QmdConfig
 * wraps one of these configs and converts it to the other chip families. Converting to another
 * family builds a new config of that family with no MIDI or IDB files and copies only
 * InitialVolume. Converting to NY6 wraps the same config object, so both wrappers share it.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    /// <summary>
    /// NY6 conversion options.
    /// </summary>
    public class NY6QMidiConfig : AbstractQMidiConfig
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.NY6;

        /// <summary>
        /// The chip has six voices.
        /// </summary>
        internal override int DefaultMIDIChannel { get; } = 6;

        /// <summary>
        /// With no initializer this is always false.
        /// </summary>
        protected override bool SupportPhTableExtend { get; }

        /// <summary>
        /// Starts at 5. It is the only setting carried into configs of other families.
        /// </summary>
        public int InitialVolume { get; set; } = 5;

        public VoiceOutput VoiceOutput { get; set; }

        public override SpiAccessMode SPIAccessMode { get; set; }

        public NY6QMidiConfig(IList<MIDIConverterFileData> midiFile, MIDIConverterFileData idbFile, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : base(midiFile, idbFile, outputStreamProvider, isSPIFlash)
        {
        }

        public NY6QMidiConfig(IEnumerable<string> midiFilePath, string idbFilePath, IOutputStreamProvider outputStreamProvider = null, bool isSPIFlash = false)
            : base(midiFilePath, idbFilePath, outputStreamProvider, isSPIFlash)
        {
        }
    }

    public class NY6QmdConfig : AbstractQmdFileConfig<NY6QMidiConfig>
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.NY6;

        internal NY6QmdConfig(NY6QMidiConfig config) : base(config)
        {
            // IsFullMidi is copied from the config when the wrapper is built.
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
            return new NY6QmdConfig(Config);
        }

        internal override NY7QmdConfig NY7QmdConfiConvert()
        {
            return new NY7QmdConfig(new NY7QMidiConfig(new List<MIDIConverterFileData>(), null, null) { InitialVolume = Config.InitialVolume });
        }

        internal override NX1QmdConfig NX1QmdConfiConvert()
        {
            // The NX1 config also needs a mask ROM id, and here that id is always
            // MaskRomId.NX1Midi.
            return new NX1QmdConfig(new NX1QMidiConfig(new List<MIDIConverterFileData>(), null, MaskRomId.NX1Midi, null) { InitialVolume = Config.InitialVolume });
        }

        /// <summary>
        /// Read from the wrapped config each time, so it follows later changes to that config.
        /// </summary>
        public int InitialVolume => Config.InitialVolume;
    }
}
