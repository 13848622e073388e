/*
 * Converts a pitch wheel change into a PitchBendEventData entry that carries a compact bend index.
 * ConvertPitchWheelValueToIndex maps the 14-bit wheel value to that index using the channel's bend
 * range in effect at the event. NoteOnEventDataConvert reuses the same mapping to check upward
 * bends. Bends beyond the supported span stop conversion with E0029 before the timeline is
 * touched.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZoTone;
using System;
using System.Collections.Generic;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class PitchWheelChangeEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        /// <summary>
        /// Largest accepted bend in semitones; it also scales the index, so each semitone of bend
        /// adds 4.
        /// </summary>
        private const int MaxPitchBendRange = 4;
        private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;

        public PitchWheelChangeEventDataConvert(IxbeZoConvertMidiEventData convertMidiEventData, PitchWheelChangeEvent pitchWheelChangeEvent, IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            this._pitchWheelChangeEvent = pitchWheelChangeEvent;
        }

        public override MidiConvertResultCode Execute()
        {
            if (this._pitchWheelChangeEvent == null)
            {
                return MidiConvertResultCode.Success;
            }

            var indexData = ConvertPitchWheelValueToIndex(this._pitchWheelChangeEvent, Conversion.MidiEventsInfo.PitchWheelRangeSettings);
            if (!indexData.Item1)
            {
                Message(MidiErrorCode.E0029, this._pitchWheelChangeEvent, new object[] { MaxPitchBendRange });
                return MidiConvertResultCode.Error;
            }

            // Only valid bends advance the timeline, so a rejected bend leaves no delta entry.
            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, this._pitchWheelChangeEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);

            Conversion.EventStates.Add(
                new PitchBendEventData(
                    this._pitchWheelChangeEvent,
                    indexData.Item2,
                    MidiEventConvertType.PitchBend));
            return MidiConvertResultCode.Success;
        }

        /// <summary>
        /// Returns false when the bend exceeds MaxPitchBendRange semitones. Otherwise it returns
        /// true with the index: the upward magnitude as is, or the downward magnitude with bit 128
        /// set.
        /// </summary>
        internal static Tuple<bool, int> ConvertPitchWheelValueToIndex(PitchWheelChangeEvent pitchwheelEvent, List<PitchWheelRangeSetting> pitchWheelRangeSettings)
        {
            int input = pitchwheelEvent.Pitch;
            int semitoneNumber = 2;
            // The range defaults to 2 semitones. Each setting on the same channel at or before the
            // event overrides it, so the last such setting in list order applies.
            foreach (PitchWheelRangeSetting pitchWheelRangeSetting in pitchWheelRangeSettings)
            {
                if (pitchwheelEvent.AbsoluteTime >= pitchWheelRangeSetting.AbsoluteTime
                    && pitchwheelEvent.Channel == pitchWheelRangeSetting.Channel)
                {
                    semitoneNumber = pitchWheelRangeSetting.SemitoneNumber;
                }
            }

            double perSemitoneValue = 8192.0 / semitoneNumber;

            int butterflyValue = 0;

            // With range 12, one semitone is about 682.7 wheel units, so deviations above about
            // 2730.7 are rejected. With range 2 the limit is 16384, which is beyond any wheel
            // value.
            if(Math.Abs(input - 8192) > perSemitoneValue * MaxPitchBendRange)
            {
                return Tuple.Create<bool, int>(false, 0);
            }

            if (input == 8192)
            {
                // 変化量なし
                butterflyValue = 0;
            }
            else if (input < 8192)
            {
                // Example with range 2: value 4096 lies 4096 below center, which is one semitone,
                // giving ceil(4) = 4, then 4 | 128 = 132. Rounding up makes any small downward
                // bend give at least 1.
                butterflyValue = (int)Math.Ceiling((8192 - input) / perSemitoneValue * MaxPitchBendRange) | 128;
            }
            else if (input > 8192)
            {
                // Upward bends use the same scale without the flag: 12288 gives 4, and 8193 gives
                // 1.
                butterflyValue = (int)Math.Ceiling((input - 8192) / perSemitoneValue * MaxPitchBendRange);
            }

            return Tuple.Create<bool, int>(true, butterflyValue);
        }
    }
}
