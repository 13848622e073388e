/*
 * Queues a note-off on the shared conversion state and always returns Success. The timeline is
 * moved to the note's absolute time, the resulting delta time is appended, and then a
 * NoteOffEventData is added to EventStates for later encoding. The order matters, because
 * DeltaTime is read from the timeline only after it has been moved.
 */
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.NY6
{
    internal class NoteOffEventDataConvert : NY6MidiEventConvertFunctionBase
    {
        private readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventDataConvert(NY6ConvertMidiEventData convertMidiEventData,
            NoteOffEventSet noteOff, NY6QMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _noteOffEvent = noteOff;
        }

        public override MidiConvertResultCode Execute()
        {
            Conversion.TimeLine = Conversion.UpdateTimeLine(
                Conversion.TimeLine, _noteOffEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);
            Conversion.EventStates.Add(
                new NoteOffEventData(_noteOffEvent, MidiEventConvertType.NoteOff));

            return MidiConvertResultCode.Success;
        }
    }
}
