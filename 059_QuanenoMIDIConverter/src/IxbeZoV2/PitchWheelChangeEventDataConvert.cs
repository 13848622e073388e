/*
 * Converts pitch wheel events into PitchBendEventData carrying a compact bend code.
 * ConvertPitchWheelValueToIndex, also used by the note-on pitch-bend check, reads the channel's
 * bend range and turns the 14-bit wheel value into quarter-semitone steps. Bends beyond four
 * semitones are rejected, and Execute reports them as E0029 and stops.
 */
using System;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZo;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class PitchWheelChangeEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
    {
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;
        private const int MaxPitchBendRange = 4;

        public PitchWheelChangeEventDataConvert(IxbeZoV2ConvertMidiEventData convertMidiEventData, PitchWheelChangeEvent pitchWheelChangeEvent, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
            _pitchWheelChangeEvent = pitchWheelChangeEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_pitchWheelChangeEvent == null)
            {
                return MidiConvertResultCode.Success;
            }

            var ret = ConvertPitchWheelValueToIndex(_pitchWheelChangeEvent, Conversion.MidiEventsInfo.PitchWheelRangeSettings);

            if (!ret.Item1)
            {
                Message(MidiErrorCode.E0029, _pitchWheelChangeEvent, MaxPitchBendRange);
                return MidiConvertResultCode.Error;
            }

            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _pitchWheelChangeEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));
            Conversion.EventStates.Add(new PitchBendEventData(_pitchWheelChangeEvent, ret.Item2, MidiEventConvertType.PitchBend));

            return MidiConvertResultCode.Success;
        }

        internal static Tuple<bool, int> ConvertPitchWheelValueToIndex(PitchWheelChangeEvent pitchwheelEvent, System.Collections.Generic.List<PitchWheelRangeSetting> pitchWheelRangeSettings)
        {
            var valueToConvert = pitchwheelEvent.Pitch;

            var currentRange = 2;

            // The last range setting in list order on this channel at or before the event wins.
            // With no such setting, the range stays at 2 semitones.
            foreach (var pitchWheelRangeSetting in pitchWheelRangeSettings)
            {
                if (pitchwheelEvent.AbsoluteTime >= pitchWheelRangeSetting.AbsoluteTime && pitchwheelEvent.Channel == pitchWheelRangeSetting.Channel)
                {
                    currentRange = pitchWheelRangeSetting.SemitoneNumber;
                }
            }

            // step is wheel units per semitone, since 0x2000 spans the whole range: range 2 gives
            // 4096 and range 12 about 682.7.
            var step = 0x2000 / (double)currentRange;
            int valid = 0;

            // Offsets beyond four semitones are rejected. With range 2 the limit of 16384 exceeds
            // any possible offset, while range 12 rejects offsets over about 2731.
            if (Math.Abs(valueToConvert - 0x2000) > step * 4)
            {
                return new Tuple<bool, int>(false, 0);
            }
            else if (valueToConvert == 0x2000)
            {
                valid = 0;
            }
            else if (valueToConvert < 0x2000)
            {
                // Downward bends round up to whole quarter semitones and set bit 7, so range 2
                // with value 0x1000 gives 4 | 0x80 = 0x84.
                valid = (int)Math.Ceiling((0x2000 - valueToConvert) / step * 4) | 0x80;
            }
            else if (valueToConvert > 0x2000)
            {
                // Upward bends carry no flag, and even the smallest step up, 0x2001, rounds up to
                // 1.
                valid = (int)Math.Ceiling((valueToConvert - 0x2000) / step * 4);
            }

            return new Tuple<bool, int>(true, valid);
        }
    }
}
