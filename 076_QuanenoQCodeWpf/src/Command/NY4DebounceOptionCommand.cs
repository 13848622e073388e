/*
 * Loads the project's power-on trigger, debounce, scan interval and setup time into the debounce
 * dialog. On confirm, it writes them back as option statements with ms or us suffixes, plus the
 * short debounce pin list.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Debounce;
using Quaneno.QCode.Wpf.ViewModel.Option.Debounce;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY4DebounceOptionCommand : SectionCommand {
        public override void Run() {
            var vm = new NY4DebounceViewModel {
                PowerOnTrigger = CurrentProject.Options.PowerOnTrigger,
                Debounce = CurrentProject.Options.Debounce,
                ScanInterval = CurrentProject.Options.ScanKeyInterval,
                ScanSetupTime = CurrentProject.Options.ScanKeySetupTime,
            };
            // Offers direct-assigned pins as checkboxes, prechecking those parsed from the current
            // ShortDebounce option.
            vm.SetShortDebounce(PinManager.GetPins(IOPinUsedType.DirectAssigned),
                ShortDebounceData.GetPins(CurrentProject.Options.ShortDebounce.Content));
            if (ShowDialog<NY4DebounceWindow>(vm, true)) {
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent("PowerOnTrigger", vm.PowerOnTrigger ? "Enable" : "Disable"),
                    new VariableAssignStatementContent("Debounce", string.Format("{0}ms", vm.Debounce)),
                    new VariableAssignStatementContent("ShortDebounce", ShortDebounce(vm)),
                    new VariableAssignStatementContent("ScanKeyInterval", string.Format("{0}ms", vm.ScanInterval)),
                    new VariableAssignStatementContent("Matrix_Scan_SetupTime", string.Format("{0}us", vm.ScanSetupTime)));
            }
        }

        /// <summary>
        /// Joins the names of the checked pins, in F format, with a comma and space, then trims the
        /// trailing separator. Checked pins A and B give "A, B, " and then "A, B". When nothing is
        /// checked, the result is an empty string.
        /// </summary>
        public string ShortDebounce(NY4DebounceViewModel vm) {
            var value = string.Empty;
            foreach (var item in vm.Items) {
                if (item.Checked) {
                    value += string.Format("{0}, ", item.Pin.ToString("F"));
                }
            }

            return value.Trim(',', ' ');
        }
    }
}
