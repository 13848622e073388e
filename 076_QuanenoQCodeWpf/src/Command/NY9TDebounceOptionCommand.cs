/*
 * Edits the power-on trigger, debounce and short debounce pins. The dialog is seeded from the
 * project and SetDebounce is given the time base mode. On confirm, the three option statements are
 * rewritten.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Debounce;
using Quaneno.QCode.Wpf.ViewModel.Option.Debounce;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY9TDebounceOptionCommand : SectionCommand {
        public override void Run() {
            var vm = new NY9TDebounceViewModel {
                PowerOnTrigger = CurrentProject.Options.PowerOnTrigger,
                Debounce = CurrentProject.Options.Debounce,
            };
            vm.SetShortDebounce(PinManager.GetPins(IOPinUsedType.DirectAssigned),
                ShortDebounceData.GetPins(CurrentProject.Options.ShortDebounce.Content));
            // Called after the initializer, so it sees the Debounce value already loaded from the
            // project.
            vm.SetDebounce(CurrentProject.Options.TimeBaseMode);
            if (ShowDialog<NY9TDebounceWindow>(vm, true)) {
                // A debounce of 16 is written as 16ms.
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent("PowerOnTrigger", vm.PowerOnTrigger ? "Enable" : "Disable"),
                    new VariableAssignStatementContent("Debounce", vm.Debounce + "ms"),
                    new VariableAssignStatementContent("ShortDebounce", ShortDebounce(vm)));
            }
        }

        /// <summary>
        /// Joins checked pins with a comma and space and trims the trailing separator. The result
        /// is empty when no pins are checked.
        /// </summary>
        private string ShortDebounce(NY9TDebounceViewModel vm) {
            var value = string.Empty;
            foreach (var item in vm.Items) {
                if (item.Checked) {
                    value += item.Pin.ToString("F") + ", ";
                }
            }

            return value.Trim(',', ' ');
        }
    }
}
