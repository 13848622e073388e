/*
 * Encodes a tempo event into instruction codes in two output forms. ConvertToChip writes 16-bit
 * words and also prints a separator and a readable comment; ConvertToSPIChip writes bytes and
 * prints only the codes. Each form takes its opcode from its own MidiEventServices lookup for the
 * convert type and chip family. Both round the tempo away from zero before packing it.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class CurrentTempoEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly TempoEvent _midiTempoEvent;

        internal CurrentTempoEventData(TempoEvent midiTempoEvent, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _midiTempoEvent = midiTempoEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Midpoint values round away from zero, so 120.5 becomes 121. Only the low 8 bits are
            // packed below, so a rounded 300 would be written as 44.
            int pitch = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Tempo: {pitch}", true);

            // The opcode is split across two words. Its bits above the lowest two go in the first
            // word, and its lowest two land in bits 8-9 of the second word, above the 8-bit tempo.
            codes[0] = (ushort)(instruction >> 2);
            codes[1] = (ushort)(((instruction & 0x03) << 8) | (pitch & 0xFF));
            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);

            // The SPI form keeps only the opcode's low nibble in the first byte and the tempo's
            // low byte in the second.
            codes[0] = (byte)(instruction & 0xF);
            codes[1] = (byte)(pitch & 0xFF);
            writer.PrintCode(codes);
        }
    }
}
