/*
 * Turns a MIDI control change into queued NY7V2 events. Only MainVolume and Modulation are
 * converted. Other controllers add nothing but still report Success. For the two that are kept,
 * the shared timeline moves to the event's tick and a delta-time event is appended, so the delta
 * comes before the volume or vibrato record in EventStates.
 */
using Quaneno.Audio.Idb2;
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class ControlChangeEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        public ControlChangeEventDataConvert(NY7V2ConvertMidiEventData convertMidiEventData, ControlChangeEvent controlChange, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _controlChangeEvent = controlChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if ((_controlChangeEvent.Controller == MidiController.MainVolume) || (_controlChangeEvent.Controller == MidiController.Modulation))
            {
                // A controller can match only one of the two checks below, so the timeline moves
                // and one delta is appended exactly once per converted event.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                if (_controlChangeEvent.Controller == MidiController.MainVolume)
                {
                    Conversion.EventStates.Add(new ChannelVolumeEventData(_controlChangeEvent, MidiEventConvertType.ChannelVolume));
                }

                if(_controlChangeEvent.Controller == MidiController.Modulation)
                {
                    Conversion.EventStates.Add(new VibratoEventData(_controlChangeEvent, MidiEventConvertType.Vibrato));
                }
            }
            return MidiConvertResultCode.Success;
        }

    }
}
