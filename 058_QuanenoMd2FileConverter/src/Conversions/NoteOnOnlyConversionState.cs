/*
 * Turns a sounding note with no control codes into a conversion state. The first control event
 * that reaches it replaces it through ChangeState with a NoteOnWithControl state. A note-on inside
 * its bounds raises an overlap exception, which the conversion records as a warning and then drops
 * the note. Any other note-on, and every initial, mute or continue event, throws
 * InvalidOperationException.
 */
using Quaneno.Md2FileConverter.Utils;

namespace Quaneno.Md2FileConverter.Conversions
{
    class NoteOnOnlyConversionState : NoteOnOnlyState, IConversionState
    {
        public NoteOnOnlyConversionState(NoteOnEventCode noteOnEventCode) : base(noteOnEventCode) { }
        public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            // The overlap message is built from error code E0003 and the new note's pitch.
            if (Bounds.Contains(eventCode.Offset))
            {
                throw new OverlapPreviousStateException(MessageServices.GetMaessage(Collection.MidiErrorCode.E0003, eventCode.Pitch), eventCode);
            }
            throw new System.InvalidOperationException();
        }

        public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
        {
            // The replacement keeps this state's note-on code and adds the one control.
            conversion.ChangeState(new NoteOnWithControlConversionState(this.NoteOnEventCode, eventCode));
        }

        public void SetInitial(EventCodeStateConversion conversion, InitialEventCode eventCode)
        {
            throw new System.InvalidOperationException();
        }

        public void Mute(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            throw new System.InvalidOperationException();
        }
        public void Continue(EventCodeStateConversion conversion, ContinueEventCode eventCode)
        {
            throw new System.InvalidOperationException();
        }
        public void End(EventCodeStateConversion conversion)
        {

        }

        /// <summary>
        /// Reports a continuation when either the base state or the note-on code says there is one.
        /// </summary>
        internal override bool HasContinue => (base.HasContinue || this.NoteOnEventCode.HasContinue);

        public override string ToString()
        {
            return $"{this.Offset} [NoteOnly] Ch:{this.Channel} Len:{this.Length}";
        }

    }
}
