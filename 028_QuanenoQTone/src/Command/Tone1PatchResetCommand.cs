/*
 * Resets the first tone patch of the view model's current project; the command ignores its
 * parameter and declares no CanExecute of its own.
 */
using Quaneno.QTone.Gui;

namespace Quaneno.QTone.Command {
    internal class Tone1PatchResetCommand : ICommands {
        protected ViewModel ViewModel { get; }
        internal Tone1PatchResetCommand(ViewModel viewModel) {
            ViewModel = viewModel;
        }

        public override void Execute(object parameter) {
            ViewModel.QToneProject.Tone1Patch.Reset();
        }
    }
}
