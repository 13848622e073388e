/*
 * Queues a note-off for every NoteOffEventSet it is given. The shared timeline is moved to the
 * event's time, a delta-time event is appended, then NoteOffEventData is added to EventStates, and
 * the result is always Success.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;
using Quaneno.MIDIConverter.IxbeZo;

namespace Quaneno.MIDIConverter.IxbeZoV2
{
    internal class NoteOffEventDataConvert : IxbeZoV2MidiEventConvertFunctionBase
    {
        private readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventDataConvert(IxbeZoV2ConvertMidiEventData convertMidiEventData, NoteOffEventSet noteOff, IxbeZoQMidiConfig config) : base(convertMidiEventData, config)
        {
            _noteOffEvent = noteOff;
        }

        public override MidiConvertResultCode Execute()
        {
            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOffEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)(Conversion.TimeLine.DeltaTime));
            Conversion.EventStates.Add(new NoteOffEventData(_noteOffEvent, MidiEventConvertType.NoteOff));

            return MidiConvertResultCode.Success;
        }
    }
}
