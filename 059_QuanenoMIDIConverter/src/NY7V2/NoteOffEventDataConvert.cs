/*
 * Queues a note-off for NY7V2. It moves the shared timeline to the event's tick, appends the
 * delta-time event, then adds NoteOffEventData. It always returns Success, without checking the
 * channel or patch.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.Audio.Midi;

namespace Quaneno.MIDIConverter.NY7V2
{
    internal class NoteOffEventDataConvert : NY7V2MidiEventConvertFunctionBase
    {
        private readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventDataConvert(NY7V2ConvertMidiEventData convertMidiEventData, NoteOffEventSet noteOff, NY7QMidiConfig config) : base(convertMidiEventData, config)
        {
            _noteOffEvent = noteOff;
        }

        public override MidiConvertResultCode Execute()
        {
            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOffEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
            Conversion.EventStates.Add(new NoteOffEventData(_noteOffEvent, MidiEventConvertType.NoteOff));
            return MidiConvertResultCode.Success;
        }
    }

}
