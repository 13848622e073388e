/*
 * Encodes an inserted marker as a two-unit NY6 command: the first unit holds only the event type
 * and the second the marker number. ConvertToChip prints a separator and a comment with the number
 * before the 16-bit words. ConvertToSPIChip writes the same two values as bytes.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class MarkerEventData : NY6MidiEventConvertDataBase
    {
        private readonly InsertMarker _insertMarker;

        internal MarkerEventData(InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventConvertType)
        {
            _insertMarker = insertMarker;
        }

        internal override void ConvertToChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var value = _insertMarker.Number;
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType} Value: {value}", true);
            code[0] = (ushort)((type & 15));
            // The number is cut to its low eight bits, so marker 260 is written as 4 while the
            // printed comment shows 260.
            code[1] = (ushort)(value & 0xFF);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(IPrintData writer, System.Collections.Generic.List<IdbFileV2Patch> instruments, System.Collections.Generic.List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[2];
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var value = _insertMarker.Number;
            // The type is masked to a nibble and the upper four bits of the first unit stay zero,
            // matching the chip form.
            code[0] = (byte)((type & 15));
            code[1] = (byte)(value & 0xFF);
            writer.PrintCode(code);
        }
    }
}
