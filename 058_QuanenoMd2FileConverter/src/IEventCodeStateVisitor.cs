/*
 * Declares one visit method for each state class, which together cover all seven EventState kinds.
 * It extends IDisposable, so a visitor can be disposed when it is finished.
 */
using System;
namespace Quaneno.Md2FileConverter
{
    interface IEventCodeStateVisitor:IDisposable
    {
        void VisitInitialState(InitialState state);
        void VisitNoteOnlyState(NoteOnOnlyState state);
        void VisitNoteOnWithControlState(NoteOnWithControlState state);
        void VisitControlOnlyState(ControlOnlyState state);
        void VisitMuteOnlyState(MuteOnlyState state);
        void VisitMuteWitchControlState(MuteWitchControlState state);

        void VisitContinueAndControlState(ContinueAndControlState state);
    }
}
