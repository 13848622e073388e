/*
 * Queues a note-off for chip output but skips percussion channels entirely; for those, Execute
 * returns Success without advancing the timeline or adding any event. Otherwise it advances the
 * shared timeline to the note-off's absolute time, appends the delta-time event for the gap, and
 * then appends the NoteOffEventData, in that order.
 */
using Quaneno.Audio.Midi;
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZoTone
{
    internal class NoteOffEventDataConvert : IxbeZoToneEventConvertFunctionBase
    {
        readonly NoteOffEventSet _noteOffEvent;

        internal NoteOffEventDataConvert(IxbeZoToneConvertMidiEventData convertMidiEventData, NoteOffEventSet noteOff,
            IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            _noteOffEvent = noteOff;
        }

        public override MidiConvertResultCode Execute()
        {
            // Percussivonは対象外
            if (MidiEventHelper.IsPercussionChannel(_noteOffEvent.Channel))
            {
                return MidiConvertResultCode.Success;
            }

            Conversion.TimeLine = Conversion.UpdateTimeLine(Conversion.TimeLine, _noteOffEvent.AbsoluteTime);
            Conversion.AppendDeltaTimeEvent((int)Conversion.TimeLine.DeltaTime);

            Conversion.EventStates.Add(new NoteOffEventData(_noteOffEvent, MidiEventConvertType.NoteOff));

            return MidiConvertResultCode.Success;
        }
    }
}
