/*
 * Result of an MD2 info query: the chip family plus MIDI details, copied into a new list so later
 * changes to the source sequence do not show here.
 */
using Quaneno.Audio.Midi;
using Quaneno.Core;

using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    public class Md2InfoResult 
    {
        internal Md2InfoResult(ChipFamily chipFamily, IEnumerable<MidiInfo> midiInformation)
        {
            this.ChipFamily = chipFamily;
            this.MidiInformation = new List<IMidiInfo>(midiInformation);
        }

        public ChipFamily ChipFamily { get; }

        public List<IMidiInfo> MidiInformation { get; }
    }
}
