/*
 * Sets StateType to OutputState; everything else comes from NX1IOStateCommand.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View;
using Quaneno.QCode.Wpf.ViewModel.IOState;
using Quaneno.Resources;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1OutputStateCommand :NX1IOStateCommand
    {
        public NX1OutputStateCommand()
        {
            this.StateType = IOStateType.OutputState;

        }

    }
}
