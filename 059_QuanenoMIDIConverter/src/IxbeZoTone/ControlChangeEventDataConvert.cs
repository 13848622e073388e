/*
 * Turns a MIDI control change into queued chip events. Only Main Volume (controller 7) is handled;
 * any other controller returns Success and leaves the conversion state untouched. For a volume
 * change, Execute advances the shared timeline to the event's absolute time, appends a delta-time
 * event for the gap, and then appends a volume event, so the delay always comes before the volume
 * entry in EventStates.
 */
using Quaneno.Audio.Midi;
using NAudio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class ControlChangeEventDataConvert : IxbeZoToneEventConvertFunctionBase
    {
        readonly ControlChangeEvent _controlChangeEvent;

        internal ControlChangeEventDataConvert(IxbeZoToneConvertMidiEventData convertMidiEventData, ControlChangeEvent controlChange, IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _controlChangeEvent = controlChange;
        }

        public override MidiConvertResultCode Execute()
        {
            if (_controlChangeEvent.Controller == MidiController.MainVolume)
            {
                Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _controlChangeEvent.AbsoluteTime);
                Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);

                // NAudio channels are 1-based, so 10 is the General MIDI percussion channel. Its
                // volume becomes a VoiceMelodyVolume event, and every other channel's becomes a
                // ChannelVolume event.
                if (_controlChangeEvent.Channel == 10)
                {
                    Conversion.EventStates.Add(
                        new VoiceMelodyVolumeEventData(_controlChangeEvent, MidiEventConvertType.VoiceMelodyVolume));
                }
                else
                {
                    Conversion.EventStates.Add(new ChannelVolumeEventData(_controlChangeEvent, MidiEventConvertType.ChannelVolume));
                }
            }

            return MidiConvertResultCode.Success;
        }
    }
}
