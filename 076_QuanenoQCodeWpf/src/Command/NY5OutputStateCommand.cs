/*
 * Sets StateType to OutputState; NY5IOStateCommand builds the output view model for it.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5OutputStateCommand : NY5IOStateCommand
    {
        public NY5OutputStateCommand()
        {
            this.StateType = IOStateType.OutputState;

        }

    }
}
