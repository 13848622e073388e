/*
 * Encodes an inserted marker's number as an instruction with an 8-bit operand. The chip form uses
 * the same two-word layout as the tempo event, splitting the opcode so that its lowest two bits
 * sit above the number, and it prints a separator and comment. The SPI form writes the opcode
 * nibble and the number's low byte, with no comment.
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
    internal class MarkerEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly InsertMarker _insertMarker;

        internal MarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _insertMarker = insertMarker;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _insertMarker.Number;

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {pitch}", true);

            // For an opcode of 0x1A5, the first word is 0x69. The second word starts as 0x100, and
            // the number is ORed in, so marker 7 gives 0x107.
            codes[0] = (ushort)(instruction >> 2);
            codes[1] = (ushort)(((instruction & 0x03) << 8) | (pitch & 0xFF));
            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _insertMarker.Number;

            codes[0] = (byte)(instruction & 0xF);
            // Marker numbers above 255 keep only their low byte here, as in the chip form.
            codes[1] = (byte)(pitch & 0xFF);
            writer.PrintCode(codes);
        }
    }
}
