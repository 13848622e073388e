/*
 * Same as the NX1 expander 3 input command, except that the state dialog opens on the output tab.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NX1
{
    class OutputStateCommand_EXP3 : InputStateCommand_EXP3
    {
        public OutputStateCommand_EXP3() : base()
        {
            this.StateType = IOStateType.OutputState;
        }
    }

}
