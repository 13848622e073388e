/*
 * Converts a MIDI pitch wheel change into an NX1 pitch bend. The bend value is the frequency ratio
 * to the channel's previous bend, scaled so that 0x4000 means no change. The channel's last factor
 * is kept in the converter's PitchBendFactor between events.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NX1;

internal class PitchWheelChangeEventDataConvert : NX1MidiEventConvertFunctionBase
{
    private readonly PitchWheelChangeEvent _pitchWheelChangeEvent;

    public PitchWheelChangeEventDataConvert(NX1ConvertMidiEventData convertMidiEventData,
        PitchWheelChangeEvent pitchWheelChange, NX1QMidiConfig config) : base(convertMidiEventData, config)
    {
        _pitchWheelChangeEvent = pitchWheelChange;
    }

    public override MidiConvertResultCode Execute()
    {
        if (_pitchWheelChangeEvent != null)
        {
            var channel = _pitchWheelChangeEvent.Channel;
            var pitch = _pitchWheelChangeEvent.Pitch;

            // Meta情報でSemitoneNumberが指定された場合は、そのTickまでは前に存在した値を使用する
            if (!Conversion.PitchBendFactor.ContainsKey(channel))
            {
                Conversion.PitchBendFactor.Add(channel, 1);
            }

            // New channels start at factor 1. PitchBendFixedFactor forces the base to 1, so each
            // value is absolute instead of relative.
            var prevFactor = Conversion.PitchBendFactor[channel];

            if (Config.PitchBendFixedFactor)
            {
                prevFactor = 1;
            }

            // Without a range setting at or before the bend on this channel, the bend range
            // defaults to 2 semitones.
            var semitoneNumber = 2;

            // The last matching setting in list order wins.
            foreach (var pitchWheelRangeSetting in Conversion.MidiEventsInfo.PitchWheelRangeSettings)
            {
                if (_pitchWheelChangeEvent.AbsoluteTime >= pitchWheelRangeSetting.AbsoluteTime &&
                    _pitchWheelChangeEvent.Channel == pitchWheelRangeSetting.Channel)
                {
                    semitoneNumber = pitchWheelRangeSetting.SemitoneNumber;
                }
            }

            // 0x18000 is 12 × 8192, so the exponent is the bend in semitones over 12. With a range
            // of 2, wheel 16383 gives 8191/49152 ≈ 0.1667 and a factor near 1.1225, two semitones
            // up; wheel 8192 gives 1.
            var integrateValue = 0x18000 / semitoneNumber;

            var factor = System.Math.Pow(2.0, (pitch - 8192.0) / integrateValue);

            Conversion.PitchBendFactor[channel] = factor;

            // From a previous factor of 1, a factor of 1.1225 gives about 18390; a return to the
            // centre after that gives about 14596.
            var value = (ushort)(factor / prevFactor * 0x4000);

            var realTime =
                (int)Conversion.CalculateRealTimeForTimeBase(_pitchWheelChangeEvent.AbsoluteTime,
                    Conversion.FirstTempoEvent.Tempo);
            var pitchBendEventData = new PitchBendEventData(MidiEventConvertType.PitchBend, realTime,
                _pitchWheelChangeEvent, value);

            Conversion.EventStates.Add(pitchBendEventData);
        }

        return MidiConvertResultCode.Success;
    }
}
