/*
 * Sets StateType to InputState; NY9TIOStateCommand supplies both view models.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NY9TInputStateCommand : NY9TIOStateCommand
    {
        public NY9TInputStateCommand()
        {
            this.StateType = IOStateType.InputState;

        }


    }
}
