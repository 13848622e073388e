/*
 * Emits the end-code marker for NY6 output in two encodings. Both methods look up the numeric
 * value for this event type and chip family and keep only its low four bits. The word form also
 * prints a separator and a type comment, while the SPI byte form writes the bare value.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class EndCodeEventData : NY6MidiEventConvertDataBase
    {
        internal EndCodeEventData(MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        { }

        internal override void ConvertToChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[1];
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType}", true);
            // Only the low four bits survive: a value of 0x1F is written as 15.
            code[0] = (ushort)(eventValue & 0b1111);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[1];
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            code[0] = (byte)(eventValue & 0b1111);
            writer.PrintCode(code);
        }
    }
}
