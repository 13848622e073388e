/*
 * Writes an end-code event as a two-word chip record: prints a separator and a comment with its
 * delta time and type, then emits the masked delta time and the event value looked up for the chip
 * family.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class EndCodeEventData : NY7MidiEventConvertDataBase
    {
        internal EndCodeEventData(int eventDeltaTime, MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
        }

        internal override void ConvertToChip(IPrintData writer,
            List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions,
            NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var deltaTime = (int)EventDeltaTime;
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);

            writer.PrintSeparator();
            writer.PrintComment($"DeltaTime: {deltaTime} Type: {MidiEventConvertType}", true);

            // Keeps only the low 12 bits, so a delta of 5000 (0x1388) is written as 0x388, or 904.
            code[0] = (ushort)(deltaTime & 0x0FFF);
            // Only the low four bits of the event value are kept.
            code[1] = (ushort)(eventValue & 0x0F);
            writer.PrintCode(code);
        }
    }
}
