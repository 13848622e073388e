/*
 * Turns a MIDI control change into a volume, vibrato or pan event in the converter's event list,
 * timed with the first tempo; every outcome reports Success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NX1;

internal class ControlChangeEventDataConvert : NX1MidiEventConvertFunctionBase
{
    private readonly ControlChangeEvent _controlChangeEvent;

    public ControlChangeEventDataConvert(NX1ConvertMidiEventData convertMidiEventData,
        ControlChangeEvent controlChange, NX1QMidiConfig config)
        : base(convertMidiEventData, config)
    {
        _controlChangeEvent = controlChange;
    }

    public override MidiConvertResultCode Execute()
    {
        // Only the controllers named here reach the switch; any other controller leaves the event
        // list unchanged and is not an error.
        if (_controlChangeEvent.Controller == MidiController.MainVolume ||
            _controlChangeEvent.Controller == MidiController.Vibrato ||
            _controlChangeEvent.Controller == MidiController.Pan)
        {
            // Ticks are converted with the first tempo only and truncated to int; tempo changes
            // are added as separate events by the meta event conversion.
            var realTime =
                (int)Conversion.CalculateRealTimeForTimeBase(_controlChangeEvent.AbsoluteTime,
                    Conversion.FirstTempoEvent.Tempo);

            switch (_controlChangeEvent.Controller)
            {
                case MidiController.MainVolume:
                {
                    // The whole control change is kept, so the event can read its channel and
                    // value when it is written.
                    var channelVolumeEventData = new ChannelVolumeEventData(
                        MidiEventConvertType.ChannelVolume,
                        realTime,
                        _controlChangeEvent);

                    Conversion.EventStates.Add(channelVolumeEventData);

                    break;
                }

                // Adds a vibrato event; its controller value is written out later by
                // VibratoEventData.
                case MidiController.Modulation:
                {
                    var vibratoEventData = new VibratoEventData(
                        MidiEventConvertType.Vibrato,
                        realTime,
                        _controlChangeEvent);

                    Conversion.EventStates.Add(vibratoEventData);

                    break;
                }

                case MidiController.Pan:
                {
                    var panEventData = new PanEventData(
                        MidiEventConvertType.Pan,
                        realTime,
                        _controlChangeEvent);

                    Conversion.EventStates.Add(panEventData);

                    break;
                }
            }
        }

        return MidiConvertResultCode.Success;
    }
}
