/*
 * Shows the interrupt service dialog preset to the project's current mode. On confirm, it writes
 * the mode's enum name as the InterruptService option.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.InterruptService;
using Quaneno.QCode.Wpf.ViewModel.InterruptService;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY5InterruptServiceCommand : SectionCommand {
        public override void Run() {
            var vm = new InterruptServiceViewModel {
                Mode = CurrentProject.Options.InterruptMode
            };
            // Cancelling leaves the option untouched.
            if (!ShowDialog<NY5InterruptServiceWindow>(vm, true)) {
                return;
            }

            // None drops the statement rather than writing it as a value.
            var enable = vm.Mode != InterruptServiceMode.None;
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("InterruptService", vm.Mode.ToString(), enable));
        }
    }
}
