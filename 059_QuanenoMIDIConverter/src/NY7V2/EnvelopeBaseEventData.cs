/*
 * Encodes an envelope base command as two words: the chip type value, followed by the envelope
 * count held since construction.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    /// <summary>
    /// MIDI Event convert NY-7V2
    /// Envelop Base Event Datas. ( Eh En )
    /// </summary>
    internal class EnvelopeBaseEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly int _envelopeCount;

        internal EnvelopeBaseEventData(int envelopeCount, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _envelopeCount = envelopeCount;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] codes = new ushort[2];

            int val = _envelopeCount;
            int type = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment(string.Format("Type: {0}", MidiEventConvertType), newLine: true);

            // Only the low 12 bits of the type value are kept.
            codes[0] = (ushort)(type & 0xfff);
            // The count's low eight bits are shifted into bits 4 to 11, so 5 becomes 0x050 and
            // 0x1FF becomes 0xFF0; anything above 255 loses its high bits.
            codes[1] = (ushort)((val << 4) & 0xff0);

            writer.PrintCode(codes);
        }
    }
}
