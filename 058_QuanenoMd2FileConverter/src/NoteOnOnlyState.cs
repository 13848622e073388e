/*
 * State for a plain note-on with no control codes. It takes channel and offset from the wrapped
 * NoteOnEventCode, is tagged EventState.NoteOnOnly, and forwards Length reads and writes to that
 * code. Unlike the other state classes, its constructor and NoteOnEventCode property are public.
 */
namespace Quaneno.Md2FileConverter
{
    class NoteOnOnlyState : EventCodeState
    {
        public NoteOnOnlyState(NoteOnEventCode noteOnEventCode)
            : base(noteOnEventCode.Channel, noteOnEventCode.Offset)
        {
            this.State = EventState.NoteOnOnly;
            this.NoteOnEventCode = noteOnEventCode;
        }

        public NoteOnEventCode NoteOnEventCode { get; set; }

        public override int Length
        {
            get
            {
                return this.NoteOnEventCode.Length;
            }
            set
            {
                this.NoteOnEventCode.Length = value;
            }
        }

        internal override void Accept(IEventCodeStateVisitor visitor)
        {
            visitor.VisitNoteOnlyState(this);
        }

        public override string ToString()
        {
            return $"{this.Offset} [NoteOnly] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
