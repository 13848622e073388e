/*
 * Edits the Reset option starting from the project's current value. When accepted, it writes Reset
 * with the dialog's enabled state and always writes Reset_Pin as null and disabled.
 */
using Quaneno.Bin;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY4ResetCommand : SectionCommand
    {
        public override void Run()
        {
            NY4ResetViewModel vm = new NY4ResetViewModel(CurrentProject.IoPinManager)
            {
                Reset = CurrentProject.Options.Reset,
            };

            if (false == ShowDialog<ResetWindow>(vm, true))
                return;

            // Reset_Pin is cleared on every accepted run, whatever the dialog shows.
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent("Reset", vm.Reset, vm.Enabled),
                new VariableAssignStatementContent("Reset_Pin", null, false),
            });
        }
    }
}
