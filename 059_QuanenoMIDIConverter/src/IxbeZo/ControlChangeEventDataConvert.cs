/*
 * Turns a MIDI control change into queued conversion events, and handles only the volume
 * controller. For volume it moves the shared timeline to the event's absolute time, appends a
 * delta-time event, then adds a channel volume entry to EventStates. Any other controller adds
 * nothing and still reports Success.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.Collection;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class ControlChangeEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        internal ControlChangeEventDataConvert(IxbeZoConvertMidiEventData convertMidiEventData, ControlChangeEvent controlChange, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
            _controlChangeEvent = controlChange;
        }

        /// <summary>
        /// コントロールチェンジを拡張チップに変換する
        /// </summary>
        public override MidiConvertResultCode Execute()
        {
            // ボリューム
            if (_controlChangeEvent.Controller == MidiController.Volume)
            {
                // The timeline is updated before its DeltaTime is read, so the appended delta
                // covers the gap up to this event, and the volume entry added next follows that
                // delta.
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
                Conversion.EventStates.Add(new ChannelVolumeEventData(_controlChangeEvent, MidiEventConvertType.ChannelVolume));
            }
            return MidiConvertResultCode.Success;
        }

        private readonly ControlChangeEvent _controlChangeEvent;
    }
}
