/*
 * Turns a control change into queued chip data, but only for the main volume controller. Every
 * other controller is dropped and still reports Success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZo;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class ControlChangeEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
    {
        private readonly ControlChangeEvent _controlChangeEvent;

        internal ControlChangeEventDataConvert(IxbeZoV2ConvertMidiEventData convertMidiEventData, ControlChangeEvent controlChange, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
            _controlChangeEvent = controlChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_controlChangeEvent.Controller == MidiController.MainVolume)
            {
                // The timeline is moved to this event first, so the delta appended next is read
                // from the updated timeline and the volume data follows it in EventStates.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
                Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));
                Conversion.EventStates.Add(new ChannelVolumeEventData(_controlChangeEvent, MidiEventConvertType.ChannelVolume));
            }

            return MidiConvertResultCode.Success;
        }
    }
}
