/*
 * Converted MIDI information for the NY7 target; it differs from its base only in reporting
 * vibrato as supported.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;

namespace Quaneno.MIDIConverter.Core
{
    internal class NY7ConvertedMidiInfo : AbstractConvertedMidiInfo
    {
        protected override bool SupportVibrato
        {
            get;
        } = true;

        internal NY7ConvertedMidiInfo(List<NY7MidiInfoProvider> midiFiles, ICollection<IdbFileV2Patch> usedPatches)
			: base(midiFiles, usedPatches)
        {
        }
    }
}
