/*
 * Input state command for expander 1 on NX1. It ties the base to EXP1 of the project, names the
 * Exp1 sections and default prefixes, opens on the input tab, and extends the input model with the
 * project's Background3 list.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NX1
{
    class InputStateCommand_EXP1 : IOExpanderStateCommandBase
    {
        public InputStateCommand_EXP1()
        {
            this.StateType = IOStateType.InputState;
            this.InputSection = "Input State Exp1";
            this.OutputSection = "Output State Exp1";
        }
        public override IOExpanderChip Manager => CurrentProject.IoExpander.EXP1;

        public override string DefaultInputName => "InputExp1_";

        public override string DefaultOutputName => "OutputExp1_";

        public override string Title => "I/O State Expande 1";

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
}
