/*
 * Turns a silent span that carries control codes into a conversion state. While it is the
 * channel's last state, it collects every control event that cannot start a new span. Note-on,
 * initial, mute and continue events throw InvalidOperationException, and End does nothing.
 * EventCodeStateConversion also creates one directly when a control cuts a mute span, passing the
 * control's codes along.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Conversions
{
    class MuteWitchControlConversionState : MuteWitchControlState, IConversionState
    {
        /// <summary>
        /// The three constructors take many control codes, one control code or none, together with
        /// the note-on code.
        /// </summary>
        internal MuteWitchControlConversionState(NoteOnEventCode noteOnEventCode, IEnumerable<ControlEventCode> controlEventCodes) : base(noteOnEventCode, controlEventCodes) { }

        internal MuteWitchControlConversionState(NoteOnEventCode noteOnEventCode, ControlEventCode controlEventCode) : base(noteOnEventCode, controlEventCode) { }

        internal MuteWitchControlConversionState(NoteOnEventCode noteOnEventCode) : base(noteOnEventCode) { }

        public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            throw new InvalidOperationException();
        }

        public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
        {
            // Codes are added in the order the conversion delivers them, which follows the sorted
            // MIDI event order.
            ControlEventCodes.Add(eventCode);
        }

        public void SetInitial(EventCodeStateConversion conversion, InitialEventCode eventCode)
        {
            throw new InvalidOperationException();
        }

        public void Mute(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            throw new InvalidOperationException();
        }
        public void Continue(EventCodeStateConversion conversion, ContinueEventCode eventCode)
        {
            throw new InvalidOperationException();
        }
        public void End(EventCodeStateConversion conversion)
        {
        }

        public override string ToString()
        {
            return $"{this.Offset} [MuteWithControl] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
