/*
 * Offers a reset-pin dialog only when the project has a pin that can act as reset. On acceptance
 * it writes Reset_Pin as the name of the chosen pin, enabled according to the dialog.
 */
using Quaneno.Bin;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Reset;
using Quaneno.QCode.Wpf.ViewModel.Option.Reset;

namespace Quaneno.QCode.Wpf.Command
{
    internal class NX1ResetCommand : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            if (project == null)
                return false;
            // If IoPinManager is null, the ?. chain gives a null Count, and null > 0 is false, so
            // the command is unavailable.
            return project.IoPinManager?.GetPinsByCapability(IOPinUsedType.Reset).Count > 0;
        }

        public override void Run()
        {
            NX1ResetViewModel vm = new NX1ResetViewModel(CurrentProject.IoPinManager);

            if (true == ShowDialog<NX1ResetWindow>(vm, true))
            {
                // The pin text is always passed; vm.Enabled alone decides whether the statement is
                // enabled.
                LayoutManager.ReplaceOptionStatements(new VariableAssignStatementContent[]
                {
                    new VariableAssignStatementContent("Reset_Pin", vm.Pin.ToString("F"), vm.Enabled),
                });
            }
        }
    }
}
