/*
 * A NY7MarkStateCommand that sets CurrentType to ActionMark, so the editor opens on tab index 2.
 */
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.MarkState;

namespace Quaneno.QCode.Wpf.Command
{
    class NY7ActionMarkCommand : NY7MarkStateCommand
    {
        public NY7ActionMarkCommand()
        {
            CurrentType = MarkType.ActionMark;
        }
    }
}
