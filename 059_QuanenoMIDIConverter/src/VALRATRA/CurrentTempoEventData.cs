/*
 * Stores a tempo meta event with its delta time and writes it as two 16-bit words. The first is
 * the 12-bit delta; the second holds the rounded tempo in bits 4–11 beside the 4-bit event type
 * code.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class CurrentTempoEventData : NY7MidiEventConvertDataBase
    {
        private readonly TempoEvent _midiTempoEvent;

        internal CurrentTempoEventData(int eventDeltaTime, TempoEvent midiTempoEvent,
            MidiEventConvertType eventConvertType) : base(eventDeltaTime, eventConvertType)
        {
            this._midiTempoEvent = midiTempoEvent;
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[2];
            var delta = (int)EventDeltaTime;
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            // Tempo is a double, and AwayFromZero turns 120.5 into 121 rather than the
            // banker's-rounding result of 120.
            var tempo = (int)Math.Round(_midiTempoEvent.Tempo, MidpointRounding.AwayFromZero);

            writer.PrintSeparator();
            writer.PrintComment($"DeltaTime: {delta} Type: {MidiEventConvertType} Tempo: {tempo}");
            code[0] = (ushort)(delta & 0x0fff);
            // Only eight bits of tempo fit: 120 is written as 0x780 plus the type, while 300
            // (0x12C) keeps only 0x2C, which is 44.
            code[1] = (ushort)(((tempo << 4) & 0x0ff0) | (type & 0x000f));
            writer.PrintCode(code);
        }
    }
}
