/*
 * Emits the single-word NY-7V2 end code: after the usual separator and comment, the word is just
 * the chip type value for this convert type, with no event data attached.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// End Code ( E0h )
    /// </summary>
    internal class EndCodeEventData : NY7V2MidiEventConvertDataBase
    {
        internal EndCodeEventData(MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[1];

            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0}", MidiEventConvertType), newLine: true);

            // Masking keeps the low 12 bits of the type value; everything above bit 11 is dropped.
            codes[0] = (ushort)(type & 0xfff);

            writer.PrintCode(codes);
        }
    }
}
