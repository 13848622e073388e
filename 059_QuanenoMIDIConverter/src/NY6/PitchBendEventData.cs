/*
 * Encodes a pitch-wheel change for the NY6 chip, as two 16-bit words with a comment header or as
 * two SPI bytes. The constructor converts the raw 14-bit wheel value once into an index through
 * Services.ConvertPitchWheelValueToIndex, using the semitone count, and both encoders reuse that
 * index. The first unit holds the channel and event value, and the second holds the low eight bits
 * of the index.
 */
using System.Collections.Generic;
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NY6
{
    internal class PitchBendEventData : NY6MidiEventConvertDataBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        private readonly int _semitoneNumber;
        private readonly int _convertPitchWheelIndex;

        internal PitchBendEventData(
            PitchWheelChangeEvent pitchWheelChangeEvent, int semitoneNum, MidiEventConvertType eventConvertType)
            : base(eventConvertType)
        {
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
            _semitoneNumber = semitoneNum;
            // Computing the index here means the conversion runs once per event, however many
            // times the encoders are called.
            _convertPitchWheelIndex = Services.ConvertPitchWheelValueToIndex(pitchWheelChangeEvent.Pitch, semitoneNum, 8);
        }

        internal override void ConvertToChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new ushort[2];
            var channel = IcChannelIndex(_pitchWheelChangeEvent.RemappingChannel);
            var midiChannel = _pitchWheelChangeEvent.Channel;
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var pitchBend = _convertPitchWheelIndex;
            
            writer.PrintSeparator();
            writer.PrintComment($"Type: {MidiEventConvertType}" +
                                $" Firmware CH: {channel}" +
                                $" Value: {_pitchWheelChangeEvent.Pitch - 8192 }" +
                                $" MIDI CH: {midiChannel}", true);
            code[0] = (ushort)(((channel << 4) & 0b1110000) | (eventValue & 0b1111));
            // Only the low eight bits of the index are kept, so an index of 300 would be written
            // as 44.
            code[1] = (ushort)(pitchBend & 0b11111111);
            writer.PrintCode(code);
        }

        internal override void ConvertToSPIChip(
            IPrintData writer, List<IdbFileV2Patch> instruments,
            List<IdbFileV2Patch> percussions, NY6QMidiConfig config)
        {
            var code = new byte[2];
            var channel = IcChannelIndex(_pitchWheelChangeEvent.RemappingChannel);
            var eventValue = MidiEventServices.GetMidiEventValue(MidiEventConvertType, ChipFamily);
            var pitchBend = _convertPitchWheelIndex;
            
            code[0] = (byte)(((channel << 4) & 0b1110000) | (eventValue & 0b1111));
            code[1] = (byte)(pitchBend & 0b11111111);
            writer.PrintCode(code);
        }
    }
}
