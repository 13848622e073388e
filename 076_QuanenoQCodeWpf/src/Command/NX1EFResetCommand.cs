/*
 * Edits the NX1EF reset pin through a dialog built on the project's IO pin manager. On OK it
 * replaces a single Reset_Pin option statement, whose value is the chosen pin when enabled and
 * "Disable" otherwise.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1EFResetCommand : SectionCommand
    {
        public override void Run()
        {
            NX1EFResetViewModel viewModel = new NX1EFResetViewModel(CurrentProject.IoPinManager);
            if (!ShowDialog<Quaneno.QCode.Wpf.View.Option.Reset.NX1ResetWindow>(viewModel)) return;
            string pin = viewModel.Enabled ? viewModel.Pin.ToString("F") : "Disable";
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent("Reset_Pin", pin));
        }
    }
}
