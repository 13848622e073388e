/*
 * Encodes a short delta time in a single code unit, with the delta shifted above the four-bit
 * event type. The two forms keep different widths: the 16-bit word holds six delta bits and the
 * byte holds four.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class DeltaTimeEventData : NY6MidiEventConvertDataBase
    {
        private readonly int _deltaTime;

        internal DeltaTimeEventData(int deltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _deltaTime = deltaTime;
        }

        internal override void ConvertToChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[1];
            var deltaTime = _deltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Delta Time: {deltaTime}", true);
            // Mask 1008 places delta bits 0 to 5 at positions 4 to 9, so deltas 0 to 63 survive. A
            // delta of 20 with type 2 gives 320 | 2 = 322.
            code[0] = (ushort)(((deltaTime << 4) & 1008) | (type & 15));
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[1];
            var deltaTime = _deltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Mask 240 keeps only four delta bits, so a delta of 20 comes out as 4 in the high
            // nibble (byte 0x40 | type).
            code[0] = (byte)(((deltaTime << 4) & 240) | (type & 15));
            writer.PrintCode(code);
        }
    }
}
