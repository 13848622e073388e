/*
 * Follows the same flow as the NY6 command. It seeds the dialog from the project's direct, matrix,
 * scan and short debounce options and offers key intervals 0 to 4. On confirm, it writes the
 * Direct_ and Matrix_ statements while disabling PowerOnTrigger and Debounce.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Debounce;
using Quaneno.QCode.Wpf.ViewModel.Option.Debounce;

namespace Quaneno.QCode.Wpf.Command {
    internal class NY7DebounceOptionCommand : SectionCommand {
        public override void Run() {
            // The direct fields are seeded from the unprefixed PowerOnTrigger and Debounce
            // options, which are disabled on save.
            var vm = new NY7DebounceViewModel {
                DirectPowerOnTrigger = CurrentProject.Options.PowerOnTrigger,
                DirectDebounce = CurrentProject.Options.Debounce,
                MatrixPowerOnTrigger = CurrentProject.Options.MatrixPowerOnTrigger,
                ScanKeyInterval = CurrentProject.Options.ScanKeyInterval,
                ScanSetupTime = CurrentProject.Options.ScanKeySetupTime,
                MatrixDebounce = CurrentProject.Options.MatrixDebounce,
            };
            vm.SetShortDebounce(PinManager.GetPins(IOPinUsedType.DirectAssigned),
                ShortDebounceData.GetPins(CurrentProject.Options.ShortDebounce.Content));

            // Adds the choices 0 through 4 to the new view model's list.
            for (var i = 0; i < 5; i++) {
                vm.KeyIntervalList.Add(i);
            }

            if (ShowDialog<NY7DebounceWindow>(vm, true)) {
                // Suffixes turn numbers into option text: a matrix debounce of 8 becomes 8ms and a
                // setup time of 5 becomes 5us. The last two entries disable the unprefixed
                // statements.
                LayoutManager.ReplaceOptionStatements(
                    new VariableAssignStatementContent("Direct_PowerOnTrigger",
                        vm.DirectPowerOnTrigger ? "Enable" : "Disable"),
                    new VariableAssignStatementContent("Direct_Debounce", vm.DirectDebounce + "ms"),
                    new VariableAssignStatementContent("ShortDebounce", ShortDebounce(vm)),
                    new VariableAssignStatementContent("Matrix_PowerOnTrigger",
                        vm.MatrixPowerOnTrigger ? "Enable" : "Disable"),
                    new VariableAssignStatementContent("Matrix_Debounce", vm.MatrixDebounce + "ms"),
                    new VariableAssignStatementContent("ScanKeyInterval", vm.ScanKeyInterval + "ms"),
                    new VariableAssignStatementContent("Matrix_Scan_SetupTime", vm.ScanSetupTime + "us"),
                    new VariableAssignStatementContent("PowerOnTrigger", null, false),
                    new VariableAssignStatementContent("Debounce", null, false));
            }
        }

        /// <summary>
        /// Joins checked pins with a comma and space, trims the trailing separator and returns an
        /// empty string when none are checked.
        /// </summary>
        private string ShortDebounce(NY7DebounceViewModel vm) {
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
