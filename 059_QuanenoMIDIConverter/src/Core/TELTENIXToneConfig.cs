/*
 * Tone conversion settings for the TELTENIX chip family. On top of the shared settings it holds
 * the instrument files, the oscillator (Osc_8000000 unless set), two tone path points and a buzzer
 * flag. Both constructors leave SPI flash off and store the instrument file list as given, without
 * copying it.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.MIDIConverter.Core
{
    public class TELTENIXToneConfig : AbstractToneConfig
    {
        public TelteNixOscillator Oscillator
        {
            get;
            set;
        } = TelteNixOscillator.Osc_8000000;

        public override ChipFamily ChipFamily { get; } = ChipFamily.TELTENIX;

        public TELTENIXToneConfig(IList<MIDIConverterFileData> midiFile, IList<TelteNixInstrumentFile> instrumentFiles, IOutputStreamProvider outputStreamProvider = null)
            : base(midiFile, outputStreamProvider)
        {
            this.InstrumentFiles = instrumentFiles;
        }

        public TELTENIXToneConfig(IEnumerable<string> midiFiles, IList<TelteNixInstrumentFile> instrumentFiles, IOutputStreamProvider outputStreamProvider = null)
            : base(midiFiles, outputStreamProvider)
        {
            this.InstrumentFiles = instrumentFiles;
        }

        public IList<TelteNixInstrumentFile> InstrumentFiles
        {
            get;
            internal set;
        }

        public TelteNixTonePathPoint Tone1PathPoint
        {
            get;
            set;
        }

        public TelteNixTonePathPoint Tone2PathPoint
        {
            get;
            set;
        }

        public bool BuzzerTone
        {
            get;
            set;
        }
    }
}
