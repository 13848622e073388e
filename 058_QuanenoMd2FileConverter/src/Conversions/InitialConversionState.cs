/*
 * Lets the initial state act as a conversion state that takes only further initial event codes. It
 * appends those codes to its own list, and it throws InvalidOperationException for note-on,
 * control, mute and continue events. End does nothing. EventCodeStateConversion inserts one of
 * these at the front of a file's states, and its sort always keeps initial states ahead of all
 * others.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Md2FileConverter.Conversions
{
    class InitialConversionState : InitialState, IConversionState
    {
        public InitialConversionState(IEnumerable<InitialEventCode> initialEventCode) : base(initialEventCode) { }
        public InitialConversionState(InitialEventCode initialEventCode) : base(initialEventCode) { }
        public InitialConversionState() : base() { }

        public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            throw new InvalidOperationException();
        }

        public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
        {
            throw new InvalidOperationException();
        }

        public void SetInitial(EventCodeStateConversion conversion, InitialEventCode eventCode)
        {
            // A later initial code on the same channel is merged into this state instead of
            // starting a new one.
            this.InitialEventCodes.Add(eventCode);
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
            return $"{this.Offset} [Initial] Ch:{this.Channel}";
        }
    }
}
