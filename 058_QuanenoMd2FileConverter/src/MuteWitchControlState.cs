/*
 * State for a mute note together with control event codes. Position and Length come from the
 * wrapped NoteOnEventCode, the tag is EventState.MuteWitchControl, and the controls are kept in
 * ControlEventCodes in the order they were added.
 */
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter
{
    class MuteWitchControlState : EventCodeState
    {
 
        internal List<ControlEventCode> ControlEventCodes { get; } = new List<ControlEventCode>();
        /// <summary>
        /// Both constructors that take controls chain to the note-only one first, so the tag and
        /// the note are set before any control code is added.
        /// </summary>
        internal MuteWitchControlState(NoteOnEventCode noteOnEventCode, IEnumerable<ControlEventCode> controlEventCodes)
            : this(noteOnEventCode)
        {
            this.ControlEventCodes.AddRange(controlEventCodes);
        }

        internal MuteWitchControlState(NoteOnEventCode noteOnEventCode, ControlEventCode controlEventCode)
            : this(noteOnEventCode)
        {
            this.ControlEventCodes.Add(controlEventCode);
        }


        internal MuteWitchControlState(NoteOnEventCode noteOnEventCode)
            : base(noteOnEventCode.Channel, noteOnEventCode.Offset)
        {
            this.State = EventState.MuteWitchControl;
            this.NoteOnEventCode = noteOnEventCode;
        }

        internal NoteOnEventCode NoteOnEventCode { get; set; }

        /// <summary>
        /// Setting Length changes the wrapped note code itself, so the new length is seen wherever
        /// that code is referenced, including in this state's Bounds.
        /// </summary>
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
            visitor.VisitMuteWitchControlState(this);
        }

        public override string ToString()
        {
            return $"{this.Offset} [MuteWithControl] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
