/*
 * Holds a pitch-wheel change together with its semitone range and writes it as two 16-bit words.
 * The constructor turns the raw wheel value into an index once, with
 * Services.ConvertPitchWheelValueToIndex using the range and 8. ConvertToChip writes a separator
 * and a comment, then the event number with the channel, then the index.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using System.Collections.Generic;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class PitchBendEventData : NY7V2MidiEventConvertDataBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        private readonly int _semitoneNumber;
        private readonly int _convertPitchWheelIndex;

        internal NY7QMidiConfig Config { get; }

        internal PitchBendEventData(PitchWheelChangeEvent pitchWheelChangeEvent, int semitoneNum, MidiEventConvertType eventConvertType, NY7QMidiConfig config) : base(eventConvertType)
        {
            Config = config;
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
            _semitoneNumber = semitoneNum;
            _convertPitchWheelIndex = Services.ConvertPitchWheelValueToIndex(pitchWheelChangeEvent.Pitch, semitoneNum, 8);
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NY7QMidiConfig config)
        {
            ushort[] data = new ushort[2];
            int index = IcChannelIndex(_pitchWheelChangeEvent.Channel);
            int eventNumber = MidiEventServices.GetNY7V2GetMidiEventValue(MidiEventConvertType, ChipFamily);
            int pitch = _convertPitchWheelIndex;
            writer.PrintSeparator();
            // Raw wheel values center on 8192, so the comment shows a signed bend. For example,
            // 10240 shows as 2048.
            writer.PrintComment(string.Format("CH: {0} Type: {1} Value: {2}", index, MidiEventConvertType, _pitchWheelChangeEvent.Pitch - 8192), true);
            // The channel fills bits 4-7 and is ORed onto the event number. For example, index 3
            // adds 0x30.
            data[0] = data[0] = (ushort)(eventNumber | (((index << 4) & 0xF0)));
            // Only the low 8 bits of the index are kept.
            data[1] = (ushort)(pitch & 0xFF);
            writer.PrintCode(data);
        }
    }
}
