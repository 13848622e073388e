/*
 * Shows the interrupt service dialog with the project's current mode. On confirm, it writes the
 * chosen mode's enum name as the InterruptService option.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.InterruptService;
using Quaneno.QCode.Wpf.ViewModel.InterruptService;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY9InterruptServiceCommand : SectionCommand {
        public override void Run() {
            var vm = new InterruptServiceViewModel {
                Mode = CurrentProject.Options.InterruptMode
            };
            if (!ShowDialog<NY9InterruptServiceWindow>(vm, true)) {
                return;
            }

            // A None mode is passed with enable set to false instead of as an active value.
            var enable = vm.Mode != InterruptServiceMode.None;
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("InterruptService", vm.Mode.ToString(), enable));
        }
    }
}
