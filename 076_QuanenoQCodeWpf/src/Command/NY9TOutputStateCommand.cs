/*
 * Sets StateType to OutputState; both view models come from NY9TIOStateCommand.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NY9TOutputStateCommand : NY9TIOStateCommand
    {
        public NY9TOutputStateCommand()
        {
            this.StateType = IOStateType.OutputState;

        }
    }
}
