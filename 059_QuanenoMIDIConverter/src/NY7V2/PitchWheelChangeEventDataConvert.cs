/*
 * Queues a pitch bend with the semitone range in force on its channel. It starts from 2 semitones
 * and scans every range setting. Then it moves the timeline to the bend's tick, appends the
 * delta-time event and adds PitchBendEventData. A null event returns Success with no effect.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class PitchWheelChangeEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;

        internal PitchWheelChangeEventDataConvert(NY7V2ConvertMidiEventData convertMidiEventData, PitchWheelChangeEvent pitchWheelChange, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _pitchWheelChangeEvent = pitchWheelChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_pitchWheelChangeEvent != null)
            {
                // The default of 2 semitones holds when no setting on this channel comes at or
                // before the bend.
                int semitoneNumber = 2;
                foreach (PitchWheelRangeSetting pwSetting in Conversion.MidiEventsInfo.PitchWheelRangeSettings)
                {
                    // Range settings at or before the bend's tick apply to it.
                    if (_pitchWheelChangeEvent.AbsoluteTime >= pwSetting.AbsoluteTime && _pitchWheelChangeEvent.Channel == pwSetting.Channel)
                    {
                        // Later matches in the list overwrite earlier ones. For example, with
                        // settings of 12 at tick 0 and 4 at tick 480 listed in that order, a bend
                        // at 240 gets 12 and a bend at 960 gets 4.
                        semitoneNumber = pwSetting.SemitoneNumber;
                    }
                }
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _pitchWheelChangeEvent.AbsoluteTime);
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                Conversion.EventStates.Add(new PitchBendEventData(_pitchWheelChangeEvent, semitoneNumber, MidiEventConvertType.PitchBend, Config));
            }
            return MidiConvertResultCode.Success;
        }
    }
}
