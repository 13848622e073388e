/*
 * State for a mute note on its own. It wraps a NoteOnEventCode, takes that code's channel and
 * offset, is tagged EventState.MuteOnly, and reads and writes Length through the wrapped code. It
 * carries no control codes, and M5XFileInfoGetter records only its channel.
 */
namespace Quaneno.Md2FileConverter
{
    class MuteOnlyState : EventCodeState
    {
        internal MuteOnlyState(NoteOnEventCode noteOnEventCode)
            : base(noteOnEventCode.Channel, noteOnEventCode.Offset)
        {
            this.State = EventState.MuteOnly;
            this.NoteOnEventCode = noteOnEventCode;
        }

        internal NoteOnEventCode NoteOnEventCode { get; set; }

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

            visitor.VisitMuteOnlyState(this);
        }

        public override string ToString()
        {
            return $"{this.Offset} [MuteOnly] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
