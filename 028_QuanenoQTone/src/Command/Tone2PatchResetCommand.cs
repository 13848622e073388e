/*
 * Resets the project's second tone patch, which is allowed only for NY2 options whose
 * Tone2PatchAsTone1 switch is ON.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.QTone.Core;
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command {
    internal class Tone2PatchResetCommand : ICommands {
        private readonly ViewModel _viewModel;
        internal Tone2PatchResetCommand(ViewModel viewModel) {
            _viewModel = viewModel;
        }

        public override void Execute(object parameter) {
            _viewModel.QToneProject.Tone2Patch.Reset();
        }

        public override bool CanExecute(object parameter) {
            // Any other option type, or the switch set to off, disables the command; the parameter
            // is ignored.
            return _viewModel.QToneProject.Option is NY2Option ny2Option && ny2Option.Tone2PatchAsTone1.Value == SwitchType.ON;
        }
    }
}
