/*
 * Holds a pitch wheel change and converts its 14-bit value to an index once, in the constructor,
 * using the semitone count it is given. ConvertToChip then writes three words: the 12-bit delta
 * time, the channel packed with the event type code, and the low byte of that index. The config
 * passed to the constructor is kept in Config.
 */
using System;
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class PitchBendEventData : NY7MidiEventConvertDataBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        private readonly int _semitoneNumber;
        private readonly int _convertPitchWheelIndex;

        internal NY7QMidiConfig Config { get; }

        internal PitchBendEventData(int eventDeltaTime, PitchWheelChangeEvent pitchWheelChangeEvent, int semitoneNum,
                                    MidiEventConvertType eventConvertType, NY7QMidiConfig config) : base(eventDeltaTime, eventConvertType)
        {
            Config = config;
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
            _semitoneNumber = semitoneNum;
            // The index is computed up front by Services.ConvertPitchWheelValueToIndex from the
            // raw pitch, the semitone count and a fixed 8. Only its low byte reaches the output.
            _convertPitchWheelIndex = Services.ConvertPitchWheelValueToIndex(pitchWheelChangeEvent.Pitch, semitoneNum, 8);
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            var code = new ushort[3];
            var delta = (int)EventDeltaTime;
            var ch = IcChannelIndex(_pitchWheelChangeEvent.Channel);
            var type = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var pitchWheelIndex = _convertPitchWheelIndex;

            writer.PrintSeparator();
            // NAudio reports pitch as 0–16383 with 8192 at rest, so subtracting 8192 shows a
            // signed offset; for example, 10240 is shown as 2048.
            writer.PrintComment($"DeltaTime: {delta} CH: {ch} Type: {MidiEventConvertType} Value: {_pitchWheelChangeEvent.Pitch - 8192}");
            code[0] = (ushort)(delta & 0x0fff);
            code[1] = (ushort)(((ch << 4) & 0x00f0) | (type & 0x000f));
            // Only bits 0–7 of the precomputed index are written.
            code[2] = (ushort)(pitchWheelIndex & 0x00ff);
            writer.PrintCode(code);

        }
    }
}
