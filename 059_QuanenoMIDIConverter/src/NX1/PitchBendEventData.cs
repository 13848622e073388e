/*
 * Holds a MIDI pitch-wheel change together with a pitch value the caller has already converted,
 * and writes that converted value as an NX1 chip event. The formatter splits the value over the
 * two data bytes, high byte first. The printed comment shows both the raw wheel value and the
 * converted one, so the two can be compared in the output.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.Core;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Utils;
using System.Collections.Generic;
using IPrintData = Quaneno.MIDIConverter.Core.IPrintData;

namespace Quaneno.MIDIConverter.NX1
{
    class PitchBendEventData : NX1MidiEventConvertDataBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        private readonly int _convertPitchValue;

        public PitchBendEventData(MidiEventConvertType eventConvertType, int eventStartTime, PitchWheelChangeEvent pitchWheelChangeEvent, int convertPitchValue)
            : base(eventConvertType, eventStartTime)
        {
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
            _convertPitchValue = convertPitchValue;
        }

        class PitchBendOutputFormatter : NX1MidiEventConvertDataBase.NX1MidiEventOutputFormatter
        {
            /// <summary>
            /// Only the low 16 bits are kept: 0x2000 gives data1 0x20 and data2 0x00, and any bits
            /// above bit 15 are dropped.
            /// </summary>
            internal int Pitch
            {
                set
                {
                    this.Event.data1 = (byte)((value & 0xFF00) >> 8);
                    this.Event.data2 = (byte)(value & 0xFF);
                }
            }
        }

        internal override void ConvertToChip(IPrintData writer, List<IdbFileV2Patch> instruments, List<IdbFileV2Patch> percussions, NX1QMidiConfig config)
        {
            // The channel comes from the MIDI event, while the written pitch is the converted
            // value, not the event's own Pitch.
            byte channelNumber = (byte)IcChannelIndex(_pitchWheelChangeEvent.Channel);
            byte eventCode = (byte)MidiEventServices.GetMidiEventValue(base.MidiEventConvertType, base.ChipFamily);

            PitchBendOutputFormatter outputFormatter = new PitchBendOutputFormatter()
            {
                EventStartTime = (uint)base.EventStartTime,
                EventType = eventCode,
                Channel = channelNumber,
                Pitch = _convertPitchValue
            };

            writer.PrintSeparator();
            writer.PrintComment(string.Format("DeltaTime: {0} CH: {1} Type: {2} Pitch: {3} ConvetPitch: {4}", base.EventStartTime, channelNumber, base.MidiEventConvertType, _pitchWheelChangeEvent.Pitch, _convertPitchValue), true);
            writer.PrintCode(outputFormatter.ToArray());
        }
    }
}
