/*
 * Encodes a delta time as a single instruction code: 16-bit for the chip form, which also prints a
 * separator and comment, and one byte for the SPI form. In the chip form the convert type decides
 * which slice of the delta is packed. A delta wider than 6 bits therefore needs both a
 * DeltaTimeLow and a DeltaTimeHigh event to be carried in full.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class DeltaTimeEventData : IxbeZoV2MidiEventConvertDataBase
    {
        private readonly int _deltaTime;

        internal DeltaTimeEventData(int deltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _deltaTime = deltaTime;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            ushort[] codes = new ushort[1];
            int pitch = _deltaTime;
            int instruction = MidiEventServices.GetIxbeZoV2GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Delta Time: {pitch}", true);

            // Low keeps bits 0-5 of the delta, so a delta of 200 gives 8.
            if (MidiEventConvertType == MidiEventConvertType.DeltaTimeLow)
            {
                codes[0] = (ushort)(instruction | (pitch & 0x3F));
            }

            // High keeps bits 6-10, shifted down, so 200 gives 3 because 192 >> 6 is 3. Any other
            // convert type leaves the word at 0, and it is still printed.
            if (MidiEventConvertType == MidiEventConvertType.DeltaTimeHigh)
            {
                codes[0] = (ushort)(instruction | ((pitch & (0x1F << 6)) >> 6));
            }

            writer.PrintCode(codes);
        }

        internal override void ConvertToSPIChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, IxbeZoQMidiConfig config)
        {
            byte[] codes = new byte[1];
            int pitch = _deltaTime;
            int instruction = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            // Only the low 4 bits of the delta fit, placed in the high nibble beside the opcode
            // nibble. A delta of 5 becomes 0x50 plus the opcode.
            codes[0] = (byte)(((pitch << 4) & 0xF0) | (instruction & 0xF));

            writer.PrintCode(codes);
        }
    }
}
