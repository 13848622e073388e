/*
 * Input and output state commands for expander 0 on NY5. Both use EXP0 of the project with the
 * Exp0 section names and prefixes and differ only in the opening tab. Unlike the NX1 commands,
 * they keep the base input model without Background3.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NY5
{
    class InputStateCommand_EXP0 : IOExpanderStateCommandBase
    {
        public InputStateCommand_EXP0()
        {
            this.StateType = IOStateType.InputState;
            this.InputSection = "Input State Exp0";
            this.OutputSection = "Output State Exp0";
        }
        public override IOExpanderChip Manager => CurrentProject.IoExpander.EXP0;
        public override string DefaultInputName => "InputExp0_";
        public override string DefaultOutputName => "OutputExp0_";

        public override string Title => "I/O State Expande 0";
    }

    /// <summary>
    /// Only the opening tab changes.
    /// </summary>
    class OutputStateCommand_EXP0 : InputStateCommand_EXP0
    {
        public OutputStateCommand_EXP0() : base()
        {
            this.StateType = IOStateType.OutputState;
        }
    }
}
