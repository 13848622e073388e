/*
 * Writes the end-of-data word: a separator, a comment naming the type, then a single word with no
 * payload.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class EndCodeEventData : IxbeZoToneEventConvertDataBase
    {
        internal EndCodeEventData(MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
        }

        internal override void ConvertToChip(
            IPrintData writer,
            List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions,
            IxbeZoQMidiConfig config)
        {
            ushort[] data = new ushort[1];

            int type = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType}", true);

            // Uses the same header layout as the tempo word, with the type in bits 4–9 and bits
            // 0–3 zero, but no value word follows.
            data[0] = (ushort)((type << 4) & 0b1111110000);

            writer.PrintCode(data);
        }
    }
}
