/*
 * Emits the end code that closes an instruction stream. The chip form writes one 16-bit word
 * holding the full opcode, with a separator and a comment naming the type; the SPI form writes one
 * byte holding the opcode's low nibble. It carries no operand, so only the convert type and the
 * chip family decide the code.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class EndCodeEventData : IxbeZoV2MidiEventConvertDataBase
    {
        internal EndCodeEventData(MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType}", true);

            // The full opcode is cast to 16 bits with no mask, so any opcode bits above bit 15 are
            // dropped by the cast.
            codes[0] = (ushort)instruction;
            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[1];
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            codes[0] = (byte)(instruction & 0xF);
            writer.PrintCode(codes);
        }
    }
}
