/*
 * Edits the Reset option in the NY9T reset dialog, starting from the project's current value. When
 * accepted, it writes Reset with the dialog's enabled state and always clears Reset_Pin.
 */
using Quaneno.Bin;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY9TResetCommand : SectionCommand
    {
        public override void Run()
        {
            NY9TResetViewModel vm = new NY9TResetViewModel(CurrentProject.IoPinManager)
            {
                Reset = CurrentProject.Options.Reset,
            };

            if (false == ShowDialog<NY9TResetWindow>(vm, true))
                return;

            // Reset_Pin is written as null and disabled on every accepted run.
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent("Reset", vm.Reset, vm.Enabled),
                new VariableAssignStatementContent("Reset_Pin", null, false),
            });
        }
    }
}
