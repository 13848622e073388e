/*
 * Sets CurrentType to NoteOn, so the NY7 mark-state editor opens on tab index 1.
 */
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.MarkState;

namespace Quaneno.QCode.Wpf.Command
{
    class NY7NoteOnCommand : NY7MarkStateCommand
    {
        public NY7NoteOnCommand()
        {
            CurrentType = MarkType.NoteOn;
        }
    }
}
