/*
 * Wraps a parsed marker as a user-defined chip event. ConvertToChip writes the 12-bit delta time,
 * then the marker's Number in bits 4–11 with the event type code in bits 0–3.
 */
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Core;
using System;
using System.Collections.Generic;
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class UserDefMidiEventData : NY7MidiEventConvertDataBase
    {
        private readonly InsertMarker _insertMarker;

        internal UserDefMidiEventData(int eventDeltaTime, InsertMarker insertMarker, MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            _insertMarker = insertMarker;
        }
        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var delta = (int)EventDeltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var userDefValue = _insertMarker.Number;

            writer.PrintSeparator();
            writer.PrintComment($"DeltaTime: {delta} Type: {MidiEventConvertType} Value: {userDefValue}");
            code[0] = (ushort)(delta & 0x0fff);
            // Only Numbers from 0 to 255 survive intact; for example, 17 with type 9 gives 0x119.
            code[1] = (ushort)(((userDefValue << 4) & 0x0ff0) | (type & 0x000f));
            writer.PrintCode(code);
        }
    }
}
