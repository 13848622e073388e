/*
 * Edits NX1 debounce settings by loading the direct, matrix and short debounce values from the
 * project options into a dialog. On confirmation it rewrites the matching option assignments. The
 * short debounce list is built from the pins used as normal output, together with the pins parsed
 * from the current ShortDebounce option text.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.ViewModel.Option.Debounce;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1DebounceOptionCommand : SectionCommand
    {
        public override void Run()
        {
            NX1DebounceViewModel vm = new NX1DebounceViewModel();
            vm.DirectPowerOnTrigger = CurrentProject.Options.PowerOnTrigger;
            vm.DirectDebounce = CurrentProject.Options.Debounce;
            vm.MatrixPowerOnTrigger = CurrentProject.Options.MatrixPowerOnTrigger;
            vm.MatrixDebounce = CurrentProject.Options.MatrixDebounce;
            vm.SetShortDebounce(PinManager.GetPins(IOPinUsedType.NormalOutput), ShortDebounceData.GetPins(CurrentProject.Options.ShortDebounce.Content));

            if (ShowDialog<View.Option.Debounce.NX1DebounceWindow>(vm, true) == true)
            {
                // Debounce values get an ms suffix, so 20 is written as 20ms. The plain Debounce
                // and PowerOnTrigger entries are given a name only, with no value.
                LayoutManager.ReplaceOptionStatements(
                      //Matrix Debounce
                      new VariableAssignStatementContent("Matrix_PowerOnTrigger", vm.MatrixPowerOnTrigger ? "Enable" : "Disable"),
                      new VariableAssignStatementContent("Matrix_Debounce", vm.MatrixDebounce.ToString() + "ms"),
                      //Direct Debounce
                      new VariableAssignStatementContent("Direct_PowerOnTrigger", vm.DirectPowerOnTrigger ? "Enable" : "Disable"),
                      new VariableAssignStatementContent("Direct_Debounce", vm.DirectDebounce.ToString() + "ms"),
                      new VariableAssignStatementContent("Debounce"),
                      new VariableAssignStatementContent("PowerOnTrigger"),
                      //Short Debounce
                      new VariableAssignStatementContent("ShortDebounce", ShortDebounce(vm))
                      );
            }
        }

        /// <summary>
        /// Appends each checked pin's name followed by a comma and space, then trims the trailing
        /// separator. Two checked pins named X and Y give "X, Y", and no checked pins give an empty
        /// string.
        /// </summary>
        private string ShortDebounce(NX1DebounceViewModel vm)
        {
            string value = string.Empty;
            foreach(var item in vm.Items)
            {
                if(item.Checked)
                {
                    value += item.Pin.ToString("F") + ", ";
                }
            }
            return value.Trim(',', ' ');
        }
    }
}
