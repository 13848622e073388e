/*
 * Holds a delay that is too long for a short delta-time event. ConvertToChip prints it as a
 * separator, a readable comment and two 16-bit code words.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class LongDeltaTimeEventData : IxbeZoToneEventConvertDataBase
    {
        readonly int _longDeltaTime;

        internal LongDeltaTimeEventData(int longDeltaTime, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _longDeltaTime = longDeltaTime;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];

            int deltaTime = _longDeltaTime;
            int toneEventValue = MidiEventServices.GetToneEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Long Delta Time: {deltaTime}");

            // Only the low 11 bits of the delay are encoded: bits 8–10 go into the first word and
            // bits 0–7 into the second. For 1000 (0x3E8), highBits is 3 and lowBits is 232.
            int highBits = (deltaTime & 0x700) >> 8;
            int lowBits = (deltaTime & 0xFF);

            // The first word carries six bits of the tone event value in bits 4–9 and the three
            // high delay bits in bits 0–2.
            codes[0] = (ushort)(((toneEventValue << 4) & 0x3F0) | (highBits & 0x7));
            codes[1] = (ushort)(lowBits & 0xFF);
            writer.PrintCode(codes);
        }
    }
}
