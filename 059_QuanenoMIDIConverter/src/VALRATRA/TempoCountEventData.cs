/*
 * Writes a tempo count given by its creator as a two-word chip event. The first word is the 12-bit
 * delta; the second holds the count in bits 4–11 beside the 4-bit event type code.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using System;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class TempoCountEventData : NY7MidiEventConvertDataBase
    {
        private readonly int _tempoCount;

        internal TempoCountEventData(int eventDeltaTime, int tempoCount, MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            _tempoCount = tempoCount;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var delta = (int)EventDeltaTime;
            var tempo = _tempoCount;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            // The readable comment line leaves out the count.
            writer.PrintComment($"DeltaTime: {delta} Type: {MidiEventConvertType}");
            code[0] = (ushort)(delta & 0xfff);
            // The layout matches the current-tempo event, but with a raw integer. For example,
            // count 2 with type 3 gives 0x023, and counts above 255 keep only their low eight
            // bits.
            code[1] = (ushort)(((tempo << 4) & 0xff0) | (type & 0xf));
            writer.PrintCode(code);
        }
    }
}
