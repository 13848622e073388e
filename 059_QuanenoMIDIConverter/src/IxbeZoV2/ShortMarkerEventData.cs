/*
 * Encodes a marker number in a shorter form than the two-word marker. The chip form fits it into
 * one 16-bit word beside the opcode and prints a separator and comment. The SPI form writes the
 * same two bytes as the two-byte marker: opcode nibble, then number.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class ShortMarkerEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly InsertMarker _insertMarker;

        internal ShortMarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _insertMarker = insertMarker;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _insertMarker.Number;

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {pitch}", true);

            // Only the low 6 bits of the number fit, so 0-63 pass unchanged and 70 would be
            // written as 6.
            codes[0] = (ushort)(instruction | (pitch & 0x3F));
            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _insertMarker.Number;

            // The SPI form keeps 8 bits of the number, so a marker of 70 survives intact here.
            codes[0] = (byte)(instruction & 0xF);
            codes[1] = (byte)(pitch & 0xFF);
            writer.PrintCode(codes);
        }
    }
}
