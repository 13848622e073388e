/*
 * Holds a channel's state after a continue code has taken over from collected control codes. It is
 * one of the IConversionState objects that EventCodeStateConversion switches between. Later
 * control codes are still appended to the inherited list, and End leaves the state as it is. A
 * note-on throws OverlapPreviousStateException carrying the pitch and the code, while initial,
 * mute or continue requests throw InvalidOperationException.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
  using System;
  using System.Collections.Generic;
  using Collection;
  using Utils;

  /// <summary>コントロールとコンティニューの状態を保持するクラスです。</summary>
  internal class ContinueAndControlConversionState : ContinueAndControlState, IConversionState
  {
    internal ContinueAndControlConversionState(ContinueEventCode continueEventCode, IEnumerable<ControlEventCode> controlEventCodes) : base(continueEventCode, controlEventCodes)
    {
      // Tagged ContinueAndControl, so ConversionHelper.LastNoteOnEventStateOf passes over this
      // state when it searches back for the last note.
      base.State = EventState.ContinueAndControl;
    }

    internal ContinueAndControlConversionState(ContinueEventCode continueEventCode) : base(continueEventCode)
    {
    }

    public void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode)
    {
      throw new OverlapPreviousStateException(MessageServices.GetMaessage(MidiErrorCode.E0003, eventCode.Pitch), eventCode);
    }

    public void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode)
    {
      this.ControlEventCodes.Add(eventCode);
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
      return string.Format("{0} [ContinueAndControl] Ch:{1} Len:{2}", Offset, Channel, Length);
    }
  }
}
