/*
 * Wraps an IxbeZoQMidiConfig as a QMD file config and converts it to the matching configs of other
 * chip families. Each NY6, NY7 and NX1 conversion builds a fresh chip config with an empty MIDI
 * list and no database file. InitialVolume is the only setting it copies across. The IxbeZo
 * conversion wraps the same underlying Config again.
 */
using Quaneno.Audio.Midi;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.Core
{
    public class IxbeZoQmdConfig : AbstractQmdFileConfig<IxbeZoQMidiConfig>
    {
        public override ChipFamily ChipFamily { get; } = ChipFamily.IxbeZo;

        internal IxbeZoQmdConfig(IxbeZoQMidiConfig config) : base(config) 
        {
            // IsFullMidi is copied once here. InitialVolume and PitchShiftRange, by contrast, read
            // the wrapped config on every access.
            this.IsFullMidi = config.IsFullMidi;
        }

        internal override IxbeZoQmdConfig IxbeZoQmdConfiConvert()
        {
           return new IxbeZoQmdConfig(this.Config);
        }

        internal override NY6QmdConfig NY6QmdConfiConvert()
        {
            // The new config starts with no MIDI files or database, so it carries settings only.
            var config = new NY6QMidiConfig(new List<MIDIConverterFileData>(), null, null,false)
            {
                InitialVolume = this.Config.InitialVolume,
            };

            return new NY6QmdConfig(config);
        }

        internal override NY7QmdConfig NY7QmdConfiConvert()
        {
            var config = new NY7QMidiConfig(new List<MIDIConverterFileData>(), null, null)
            {
                InitialVolume = this.Config.InitialVolume,
            };


            return new NY7QmdConfig(config);
        }

        internal override NX1QmdConfig NX1QmdConfiConvert()
        {
            var config = new NX1QMidiConfig(new List<MIDIConverterFileData>(), null, MaskRomId.NX1Midi,null,false)
            {
                InitialVolume = this.Config.InitialVolume,
            };

            return new NX1QmdConfig(config);
        }

        public int InitialVolume => this.Config.InitialVolume;
        /// <summary>
        /// Exposes the wrapped config's PitchShift under this name.
        /// </summary>
        public byte PitchShiftRange => this.Config.PitchShift;
    }
}
