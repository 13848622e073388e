/*
 * Sets StateType to InputState; the output view model and the rest come from NY5IOStateCommand.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5InputStateCommand : NY5IOStateCommand
    {
        public NY5InputStateCommand()
        {
            this.StateType = IOStateType.InputState;

        }
        
    }
}
