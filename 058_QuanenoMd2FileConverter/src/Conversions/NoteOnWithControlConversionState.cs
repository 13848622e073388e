/*
 * Turns a sounding note that already carries control codes into a conversion state. Further
 * control events are appended to its own list, so it stays the channel's last state. A note-on
 * that falls inside its bounds throws an overlap exception, which the conversion turns into a
 * warning and then drops the note. Any other note-on, and every initial, mute or continue event,
 * throws InvalidOperationException, and End does nothing.
 */
using Quaneno.Md2FileConverter.Utils;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Conversions
{
    class NoteOnWithControlConversionState : NoteOnWithControlState, IConversionState
    {
        internal NoteOnWithControlConversionState(NoteOnEventCode noteOnEventCode, IEnumerable<ControlEventCode> controlEventCodes) : base(noteOnEventCode, controlEventCodes) { }
        internal NoteOnWithControlConversionState(NoteOnEventCode noteOnEventCode, ControlEventCode controlEventCode) : base(noteOnEventCode, controlEventCode) { }
        internal NoteOnWithControlConversionState(NoteOnEventCode noteOnEventCode) : base(noteOnEventCode) { }

        public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            // Only an offset inside the current span counts as an overlap. The message is built
            // from error code E0003 and the pitch of the note that was refused.
            if(Bounds.Contains(eventCode.Offset))
            {
                throw new OverlapPreviousStateException(MessageServices.GetMaessage(Collection.MidiErrorCode.E0003, eventCode.Pitch), eventCode);
            }

            throw new System.InvalidOperationException();
        }

        public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
        {
            // Unlike NoteOnOnlyConversionState, this state keeps itself and collects the control,
            // so no state change is needed.
            ControlEventCodes.Add(eventCode);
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
        /// True if the base state or the note-on code reports a continuation.
        /// </summary>
        internal override bool HasContinue => (base.HasContinue || this.NoteOnEventCode.HasContinue);

        public override string ToString()
        {
            return $"{this.Offset} [NoteOnWitchControl] Ch:{this.Channel} Len:{this.Length}";
        }

    }
}
