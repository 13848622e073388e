/*
 * Commands for expander 0 on NX1. The input command binds the base to EXP0 of the project, names
 * the Exp0 sections and default prefixes, opens on the input tab and adds Background3 to the input
 * model. The output command reuses all of that but opens on the output tab.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NX1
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

        /// <summary>
        /// Keeps the base model and only sets Background3s on it.
        /// </summary>
        internal override InputStateViewModel CreateInputModel()
        {
            var model = base.CreateInputModel();
            //NX1 extend 背景3
            model.Background3s = this.CurrentProject.Background3s;
            return model;
        }
    }

    class OutputStateCommand_EXP0 : InputStateCommand_EXP0
    {
        public OutputStateCommand_EXP0() : base()
        {
            this.StateType = IOStateType.OutputState;
        }
    }
}
