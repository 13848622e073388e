/*
 * Reuses the NY5 reset view model and ResetWindow, starting from the project's Reset value. When
 * accepted, it writes only Reset with the dialog's enabled state and clears Reset_Pin.
 */
using Quaneno.Bin;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NY7ResetCommand : SectionCommand
    {
        public override void Run()
        {
            NY5ResetViewModel vm = new NY5ResetViewModel(CurrentProject.IoPinManager)
            {
                Reset = CurrentProject.Options.Reset,
            };

            if (true == ShowDialog<ResetWindow>(vm, true))
            {
                // The pin picked in the shared view model is not written; Reset_Pin is always
                // written as null and disabled.
                LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
                {
                    new VariableAssignStatementContent("Reset", vm.Reset, vm.Enabled),
                    new VariableAssignStatementContent("Reset_Pin", null, false),
                });
            }
        }
    }
}
