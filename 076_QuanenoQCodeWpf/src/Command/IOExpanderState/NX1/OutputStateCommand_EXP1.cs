/*
 * Same as the NX1 expander 1 input command, except that the state dialog opens on the output tab.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NX1
{
    class OutputStateCommand_EXP1 : InputStateCommand_EXP1
    {
        public OutputStateCommand_EXP1() : base()
        {
            this.StateType = IOStateType.OutputState;
        }
    }

}
