/*
 * Operations a conversion state handles; every call receives the driving EventCodeStateConversion
 * so the state acts through it.
 */
namespace Quaneno.Md2FileConverter.Conversions
{
    internal interface IConversionState : IEventCodeState
    {
        void NoteOn(EventCodeStateConversion conversion, NoteOnEventCode eventCode);

        void SetControl(EventCodeStateConversion conversion, ControlEventCode eventCode);

        void SetInitial(EventCodeStateConversion conversion, InitialEventCode eventCode);

        /// <summary>
        /// Mute takes the same NoteOnEventCode type as NoteOn.
        /// </summary>
        void Mute(EventCodeStateConversion conversion, NoteOnEventCode eventCode);

        void Continue(EventCodeStateConversion conversion, ContinueEventCode eventCode);

        /// <summary>
        /// End carries no event code, only the conversion.
        /// </summary>
        void End(EventCodeStateConversion conversion);
    }
}
