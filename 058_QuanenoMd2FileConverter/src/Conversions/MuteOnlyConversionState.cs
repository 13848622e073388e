/*
 * Turns a silent span on one channel into a conversion state. If a control event arrives while
 * this is the channel's last state, ChangeState replaces it with a MuteWitchControl state that
 * holds the same note-on code and that control. Note-on, initial, mute and continue events throw
 * InvalidOperationException, and End does nothing.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
    class MuteOnlyConversionState : MuteOnlyState, IConversionState
    {
        public MuteOnlyConversionState(NoteOnEventCode noteOnEventCode) : base(noteOnEventCode) { }

        public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
        {
            throw new System.InvalidOperationException();
        }

        public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
        {
            // Replaces this state rather than changing it, so later events on the channel reach
            // the new state.
            conversion.ChangeState(new MuteWitchControlConversionState(this.NoteOnEventCode, eventCode));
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

        public override string ToString()
        {
            return $"{this.Offset} [MuteOnly] Ch:{this.Channel} Len:{this.Length}";
        }
    }
}
