/*
 * Converts a pitch-bend message into a queued PitchBendEventData carrying the semitone range in
 * force on its channel at that tick. A null event is ignored and reports Success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.VALRATRA
{
    internal class PitchWheelChangeEventDataConvert : NY7MidiEventConvertFunctionBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;

        internal PitchWheelChangeEventDataConvert(NY7ConvertMidiEventData convertMidiEventData, PitchWheelChangeEvent pitchWheelChange, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _pitchWheelChangeEvent = pitchWheelChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_pitchWheelChangeEvent != null)
            {
                // Two semitones applies when no range setting for this channel comes at or before the bend.
                var range = 2;
                // For example, take channel 0 settings listed as 12 at tick 0 and then 4 at tick
                // 960. A bend at tick 480 gets 12 and one at tick 960 gets 4, because a setting on
                // the same tick counts.
                foreach (var setting in Conversion.MidiEventsInfo.PitchWheelRangeSettings)
                {
                    // Settings after the bend are skipped; of the rest, the last one
                    // in list order wins.
                    if (_pitchWheelChangeEvent.AbsoluteTime < setting.AbsoluteTime || _pitchWheelChangeEvent.Channel != setting.Channel)
                    {
                        continue;
                    }
                    range = setting.SemitoneNumber;
                }

                // The timeline moves to the bend before its delta is read. That same delta goes
                // into the queued event and then to AppendLongDeltaTimeEvent.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _pitchWheelChangeEvent.AbsoluteTime);
                Conversion.EventStates.Add(new PitchBendEventData((int) Conversion.TimeLine.DeltaTime, _pitchWheelChangeEvent, range, MidiEventConvertType.PitchBend, Config));
                Conversion.AppendLongDeltaTimeEvent((int) Conversion.TimeLine.DeltaTime);
            }
            return MidiConvertResultCode.Success;
        }
    }
}
