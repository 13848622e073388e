/*
 * Reads the direct and matrix debounce settings, fills the key interval choices from a fixed table
 * and shows the dialog. On confirm, it writes every setting back and switches off the combined
 * PowerOnTrigger and Debounce statements.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.Debounce;
using Quaneno.QCode.Wpf.ViewModel.Option.Debounce;

namespace Quaneno.QCode.Wpf.Command {
    /// <summary>
    /// Uses the VALRATRA view model and window, so it writes the split Direct_ and Matrix_ option names.
    /// </summary>
    internal class NY6DebounceOptionCommand : SectionCommand {
        public override void Run() {
            // The direct fields are seeded from the unprefixed PowerOnTrigger and Debounce
            // options, the same ones disabled when saving.
            var vm = new NY7DebounceViewModel {
                DirectPowerOnTrigger = CurrentProject.Options.PowerOnTrigger,
                DirectDebounce = CurrentProject.Options.Debounce,
                MatrixPowerOnTrigger = CurrentProject.Options.MatrixPowerOnTrigger,
                ScanKeyInterval = CurrentProject.Options.ScanKeyInterval,
                ScanSetupTime = CurrentProject.Options.ScanKeySetupTime,
                MatrixDebounce = CurrentProject.Options.MatrixDebounce,
            };
            // Direct-assigned pins become checkboxes, prechecked from the parsed ShortDebounce
            // option.
            vm.SetShortDebounce(PinManager.GetPins(IOPinUsedType.DirectAssigned),
                ShortDebounceData.GetPins(CurrentProject.Options.ShortDebounce.Content));

            // Adds the table's values to the new view model's list in table order.
            foreach (var value in KeyInterval) {
                vm.KeyIntervalList.Add(value);
            }

            if (ShowDialog<NY7DebounceWindow>(vm, true)) {
                // Passing null and false for PowerOnTrigger and Debounce disables those
                // statements, so the combined names are not written alongside the prefixed ones.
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
        /// Joins checked pins with a comma and space and trims the trailing separator. Checked pins
        /// A and C give "A, C", and none checked gives an empty string.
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

        /// <summary>
        /// The key interval values offered in the dialog, 0 to 4.
        /// </summary>
        private static readonly int[] KeyInterval =
        {
            0, 1, 2, 3, 4
        };
    }
}
