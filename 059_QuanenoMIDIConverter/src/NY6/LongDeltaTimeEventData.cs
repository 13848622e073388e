/*
 * Encodes a delta time of up to eleven bits as a two-unit NY6 command. The low four bits share the
 * first unit with the event type, and the next seven bits sit alone in the second unit. The chip
 * form writes annotated 16-bit words and the SPI form writes bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class LongDeltaTimeEventData : NY6MidiEventConvertDataBase
    {
        private readonly int _longDeltaTime;

        internal LongDeltaTimeEventData(int longDeltaTime, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _longDeltaTime = longDeltaTime;
        }

        internal override void ConvertToChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var deltaTime = _longDeltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Long Delta Time: {deltaTime}", true);
            // Splitting 300: mask 2032 takes bits 4 to 10, giving upper 18, and the low nibble
            // gives lower 12, since 18 × 16 + 12 = 300. Bits above 10 are dropped.
            var upper = (deltaTime & 2032) >> 4;
            var lower = (deltaTime & 15);
            // Shifting the low nibble up leaves room for the type, so lower 12 with type 3 gives
            // 192 | 3 = 195.
            code[0] = (ushort)(((lower << 4) & 240) | (type & 15));
            code[1] = (ushort)(upper & 127);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[2];
            var deltaTime = _longDeltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var upper = (deltaTime & 2032) >> 4;
            var lower = (deltaTime & 15);
            code[0] = (byte)(((lower << 4) & 240) | (type & 15));
            code[1] = (byte)(upper & 127);
            writer.PrintCode(code);
        }
    }
}
