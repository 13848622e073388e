/*
 * Holds the IxbeZo conversion settings on top of AbstractQMidiConfig: chip family, system clock,
 * initial volume, envelope service time, default MIDI channel, subpatch limit and voice output.
 * Property initializers set the defaults. Both constructors only forward to the base, so these
 * defaults stay in place until a caller changes them.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb3;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    public class IxbeZoQMidiConfig : AbstractQMidiConfig
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;
        public override int SystemClock { get; set; } = 2000000;
        public int InitialVolume { get; set; } = 5;
        public override double EnvelopeServiceTime { get; set; } = 5.12;
        internal override int DefaultMIDIChannel { get; } = 4;
        protected override bool SupportPhTableExtend { get; } = true;

        #region Constructor

        /// <summary>
        /// Takes MIDI and instrument database data that is already loaded. The next constructor
        /// takes file paths instead.
        /// </summary>
        public IxbeZoQMidiConfig(
            IList<MIDIConverterFileData> midiFile,
            MIDIConverterFileData idbFile,
            IOutputStreamProvider outputStreamProvider = null,
            bool isSPIFlash = false)
            : base(midiFile, idbFile, outputStreamProvider, isSPIFlash)
        {
        }


        public IxbeZoQMidiConfig(
            IEnumerable<string> midiFilePath,
            string idbFilePath,
            IOutputStreamProvider outputStreamProvider = null,
            bool isSPIFlash = false)
            : base(midiFilePath, idbFilePath, outputStreamProvider, isSPIFlash)
        {
        }

        #endregion

        public int SubPatchLimitCount { get; set; } = 2;
        public VoiceOutput VoiceOutput { get; set; }
        public override SpiAccessMode SPIAccessMode { get; set; }
    }
}
