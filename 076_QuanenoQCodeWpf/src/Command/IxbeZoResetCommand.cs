/*
 * Edits the reset option through a dialog that also gets the project's IO pin manager, and on OK
 * writes two option statements, Reset and Reset_Pin. Both statements take the dialog's Enabled
 * flag as their third argument.
 */
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    class IxbeZoResetCommand : SectionCommand
    {
        public override void Run()
        {
            NY4ResetViewModel viewModel = new NY4ResetViewModel(CurrentProject.IoPinManager)
            {
                Reset = CurrentProject.Options.Reset
            };
            if (!ShowDialog<ResetWindow>(viewModel)) return;
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent("Reset", viewModel.Reset,viewModel.Enabled),
                new VariableAssignStatementContent("Reset_Pin", viewModel.Pin.ToString("F"),viewModel.Enabled)
            });
        }
    }
}
