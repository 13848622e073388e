/*
 * Input state command for expander 2 on NX1. It ties the base to EXP2 of the project, names the
 * Exp2 sections and default prefixes, opens on the input tab, and extends the input model with the
 * project's Background3 list.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.ViewModel.IOState;

namespace Quaneno.QCode.Wpf.Command.IOExpanderState.NX1
{
    class InputStateCommand_EXP2 : IOExpanderStateCommandBase
    {
        public InputStateCommand_EXP2()
        {
            this.StateType = IOStateType.InputState;
            this.InputSection = "Input State Exp2";
            this.OutputSection = "Output State Exp2";
        }
        public override IOExpanderChip Manager => CurrentProject.IoExpander.EXP2;
        public override string DefaultInputName => "InputExp2_";
        public override string DefaultOutputName => "OutputExp2_";

        public override string Title => "I/O State Expande 2";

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
