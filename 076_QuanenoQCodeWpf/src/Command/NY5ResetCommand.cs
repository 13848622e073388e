/*
 * Edits the Reset option and its pin, starting from the project's current Reset value. When
 * accepted, it writes both Reset and Reset_Pin.
 */
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY5ResetCommand : SectionCommand
    {
        public override void Run()
        {
            NY5ResetViewModel vm = new NY5ResetViewModel(CurrentProject.IoPinManager)
            {
                Reset = CurrentProject.Options.Reset,
            };

            if (false == ShowDialog<ResetWindow>(vm, true))
                return;

            // Both statements share vm.Enabled, so the reset and its pin are switched on or off
            // together; "F" formats the pin as text.
            LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
            {
                new VariableAssignStatementContent("Reset", vm.Reset, vm.Enabled),
                new VariableAssignStatementContent("Reset_Pin", vm.Pin.ToString("F"), vm.Enabled),
            });
        }
    }
}
