/*
 * A NY6MarkStateCommand whose only change is setting CurrentType to ActionMark in its constructor.
 */
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.MarkState;

namespace Quaneno.QCode.Wpf.Command
{
    class NY6ActionMarkCommand : NY6MarkStateCommand
    {
        public NY6ActionMarkCommand()
        {
            CurrentType = MarkType.ActionMark;
        }
    }
}
