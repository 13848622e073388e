/*
 * Shows a dialog of ADC-capable pins, preselected from the project's saved ADC pins, and on
 * confirmation writes the checked pins as one comma-separated option assignment.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.View.Option.ADC;
using Quaneno.QCode.Wpf.ViewModel.Option.ADC;

namespace Quaneno.QCode.Wpf.Command.Option.ADC
{
    class ADCInputCommand_NX1 : SectionCommand
    {
        public override bool CanRun(IProject project)
        {
            // A null project or pin manager makes the Count null, and null > 0 is false, so the
            // command is disabled.
            return project?.IoPinManager?.GetPinsByCapability(IOPinUsedType.ADC_Input).Count > 0;
        }

        public override void Run()
        {
            var vm = new ADCInputViewModel_NX1();
            vm.SetADC(PinManager.GetPinsByCapability(IOPinUsedType.ADC_Input), CurrentProject.Options.ADC_Input.Pins);

            if (!ShowDialog<ADCInputWindow_NX1>(vm, true))
                return;

            string adcString = string.Empty;

            foreach (var item in vm.Items)
            {
                if (item.Checked)
                {
                    // The separator is added only once adcString is non-empty, so checked items A,
                    // B and C give "A, B, C"; with nothing checked the value is an empty string.
                    adcString += $"{(!string.IsNullOrEmpty(adcString) ? ", " : "")}{item.Text}";
                }
            }

            LayoutManager.ReplaceOptionStatements(
               new VariableAssignStatementContent(Tokens_ADC_Input.ADC_Input, adcString)
           );
        }
    }
}
