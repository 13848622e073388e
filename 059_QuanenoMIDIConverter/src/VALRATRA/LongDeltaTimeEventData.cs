/*
 * Represents the upper part of a delta time that does not fit the 12-bit delta field of the other
 * chip events. The constructor keeps only bits 12–15 of the value it is given. ConvertToChip
 * writes those bits into bits 4–7 of the second word, next to the event type code.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class LongDeltaTimeEventData : NY7MidiEventConvertDataBase
    {
        private readonly int _longDeltaTime;

        internal LongDeltaTimeEventData(int eventDeltaTime, int longDeltaTime, MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            // For example, 0x3456 is stored as 3, and any bits above bit 15 are dropped.
            _longDeltaTime = MaskMostFourBit(longDeltaTime);
        }
        


        // 最上位の4ビットのみを使用する。
        private int MaskMostFourBit(int longDeltaTime)
        {
            return (longDeltaTime & 0xf000) >> 12;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments,
                                             List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var delta = (int)EventDeltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var longDelta = _longDeltaTime;

            writer.PrintSeparator();
            writer.PrintComment($"DeltaTime: {delta} Type: {MidiEventConvertType} Value: {longDelta}");
            code[0] = (ushort)(delta & 0x0fff);
            // The stored value is already 0–15, so the 0x00f0 mask removes nothing after the
            // shift.
            code[1] = (ushort)(((longDelta << 4) & 0x00f0) | (type & 0x000f));
            writer.PrintCode(code);
        }
    }
}
