/*
 * Turns a MIDI control-change event into a channel-volume entry on the shared conversion state and
 * ignores every other controller. Execute first moves Conversion's timeline to the event's
 * absolute time. It then appends the resulting delta time and adds a ChannelVolumeEventData to
 * EventStates.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY6
{
    internal class ControlChangeEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ControlChangeEventDataConvert(NY6ConvertMidiEventData convertMidiEventData,
            ControlChangeEvent controlChange, NY6QMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _controlChangeEvent = controlChange;
        }

        public override MidiConvertResultCode Execute()
        {
            const int index = 7;
            
            // Events for any controller number other than 7 are dropped but still report Success,
            // so the caller carries on.
            if (_controlChangeEvent.Controller != (MidiController)index)
                return MidiConvertResultCode.Success;

            Conversion.TimeLine = Conversion.UpdateTimeLine(
                Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
            Conversion.EventStates.Add(
                new ChannelVolumeEventData(_controlChangeEvent, Collection.MidiEventConvertType.ChannelVolume));

            return MidiConvertResultCode.Success;
        }
    }
}
