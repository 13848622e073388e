/*
 * Names seven kinds of event-code state, and the conversion switches on them when it splits spans.
 */
namespace Quaneno.Md2FileConverter
{
    enum EventState
    {
        Initial,
        NoteOnOnly,
        NoteOnWithControl,
        ControlOnly,
        MuteOnly,
        MuteWitchControl,
        ContinueAndControl
    }
}
