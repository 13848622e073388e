/*
 * Encodes a delta time of up to 11 bits as two codes, split into a 4-bit low part and a 7-bit high
 * part. The chip and SPI forms pack the same values. They differ in element width, in which opcode
 * lookup they use, and in the chip form printing a separator and comment first.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class LongDeltaTimeEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly int _longDeltaTime;

        internal LongDeltaTimeEventData(int longDeltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _longDeltaTime = longDeltaTime;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[2];
            int pitch = _longDeltaTime;
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Long Delta Time: {pitch}", true);

            // Bits 4-10 form the high part and bits 0-3 the low part, so 300 (0x12C) gives high 18
            // and low 12. Bits from 11 up are dropped.
            int high = (pitch & (0x7F << 4)) >> 4;
            int low = (pitch & 0x0F);

            // Shift binds before &, and & before |, so the first code is the low part in the upper
            // nibble beside the opcode nibble. For the example this is 0xC0 plus the opcode.
            codes[0] = (ushort)((low << 4 & 0xF0) | instruction & 0xF);
            codes[1] = (ushort)(high & 0x7F);

            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[2];
            int pitch = _longDeltaTime;
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            int high = (pitch & (0x7F << 4)) >> 4;
            int low = (pitch & 0x0F);

            codes[0] = (byte)((low << 4 & 0xF0) | instruction & 0xF);
            codes[1] = (byte)(high & 0x7F);

            writer.PrintCode(codes);
        }
    }
}
