/*
 * Shows the FD dialog seeded from the project's current FD option. On confirm, it rewrites the FD
 * option statement with the chosen value's description.
 */
using System.Collections.Generic;
using Quaneno.QCode.Wpf.View.Option.FD;
using Quaneno.QCode.Wpf.ViewModel.Option.FD;
using Quaneno.Util;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command {
    internal class FdOptionCommand : SectionCommand {
        public override void Run() {
            // NotUse is not offered as a choice. It is represented by Enabled being false, and
            // that flag is passed along with the statement.
            var vm = new FDViewModel {
                FD_Items =
                    new List<FDType> {FDType.X2, FDType.X3, FDType.X4, FDType.X6},
                Enabled = CurrentProject.Options.Fd != FDType.NotUse,
                FD = CurrentProject.Options.Fd
            };

            if (ShowDialog<FDWindow>(vm, true)) {
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent("FD", EnumEx.GetDescription(vm.FD), vm.Enabled));
            }
        }
    }
}
