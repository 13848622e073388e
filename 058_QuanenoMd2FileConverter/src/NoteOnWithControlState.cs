/*
 * State for a sounding note together with control event codes. It is placed at the wrapped
 * NoteOnEventCode's channel and offset, tagged EventState.NoteOnWithControl, and keeps its
 * controls in ControlEventCodes in the order they were added.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class NoteOnWithControlState : EventCodeState
    {
        internal List<ControlEventCode> ControlEventCodes { get; } = new List<ControlEventCode>();
        /// <summary>
        /// Both constructors that take controls run the note-only constructor first, so the tag and
        /// the note are in place before the controls are appended.
        /// </summary>
        internal NoteOnWithControlState(NoteOnEventCode noteOnEventCode, IEnumerable<ControlEventCode> controlEventCodes)
            : this(noteOnEventCode)
        {
            this.ControlEventCodes.AddRange(controlEventCodes);
        }

        internal NoteOnWithControlState(NoteOnEventCode noteOnEventCode, ControlEventCode controlEventCode)
            : this(noteOnEventCode)
        {
            this.ControlEventCodes.Add(controlEventCode);
        }

        internal NoteOnWithControlState(NoteOnEventCode noteOnEventCode)
            : base(noteOnEventCode.Channel, noteOnEventCode.Offset)
        {
            this.State = EventState.NoteOnWithControl;
            this.NoteOnEventCode = noteOnEventCode;
        }


        internal NoteOnEventCode NoteOnEventCode { get; set; }
        /// <summary>
        /// Length lives in the wrapped note code; writing it here changes that shared code object,
        /// so Bounds and every other holder of the code see the same value.
        /// </summary>
        public override int Length
        {
            get
            {
                return NoteOnEventCode.Length;
            }
            set
            {
                NoteOnEventCode.Length = value;
            }
        }

        internal override void Accept(IEventCodeStateVisitor visitor)
        {
            visitor.VisitNoteOnWithControlState(this);
        }

        public override string ToString()
        {
            return $"{this.Offset} [NoteOnWitchControl] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
