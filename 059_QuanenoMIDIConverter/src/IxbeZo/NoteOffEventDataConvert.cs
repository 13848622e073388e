/*
 * Records a note-off: it moves the shared timeline to the note-off's absolute time, appends the
 * resulting delta, then adds a NoteOffEventData entry, and it always returns Success.
 */
using Quaneno.MIDIConverter.Collection;
using Quaneno.MIDIConverter.Core;

namespace Quaneno.MIDIConverter.IxbeZo
{
    internal class NoteOffEventDataConvert : IxbeZoMidiEventConvertFunctionBase
    {
        private readonly NoteOffEventSet _noteOffEvent;
        internal NoteOffEventDataConvert(IxbeZoConvertMidiEventData convertMidiEventData, NoteOffEventSet noteOff, IxbeZoQMidiConfig config)
            : base(convertMidiEventData, config)
        {
            this._noteOffEvent = noteOff;
        }

        public override MidiConvertResultCode Execute()
        {
            // The timeline must be updated first, because the delta appended next is read from the
            // updated TimeLine.
            this.Conversion.TimeLine = this.Conversion.UpdateTimeLine(this.Conversion.TimeLine, this._noteOffEvent.AbsoluteTime);
            this.Conversion.AppendDeltaTimeEvent((int)this.Conversion.TimeLine.DeltaTime);
            this.Conversion.EventStates.Add(new NoteOffEventData(this._noteOffEvent, MidiEventConvertType.NoteOff));

            return MidiConvertResultCode.Success;
        }
    }
}
