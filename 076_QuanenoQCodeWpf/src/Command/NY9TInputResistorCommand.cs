/*
 * Lets the user set an input resistor per pin for NY9T, reusing the NY4 resistor window with an
 * NY9T view model built from the pin manager. On confirm, the choices are keyed by pin and
 * formatted by Generate_MultiResistor. They are written as one input-resistor assignment whose
 * flag is false when no pins were listed.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.InputResistor;
using Quaneno.QCode.Wpf.ViewModel.InputResistor;

namespace Quaneno.QCode.Wpf.Command
{
    class NY9TInputResistorCommand : SectionCommand
    {
        public override void Run()
        {
            NY9TInputResistorViewModel viewModel = new NY9TInputResistorViewModel(this.CurrentProject.IoPinManager);
            if (!ShowDialog<NY4InputResistorWindow>(viewModel, true))
                return;

            var resistors = new System.Collections.Generic.Dictionary<IoPin, IOArgumentType>();
            foreach (var pin in viewModel.Pins)
            {
                resistors[pin.Pin] = pin.InputResistor;
            }

            IOCodeGenerator.ReplaceVariableAssignStatements_IO(new VariableAssignStatementContent[] { IOCodeGenerator.CreateInputResistor(
                IOCodeGenerator.Generate_MultiResistor(resistors),
                resistors.Count > 0) });
        }
    }
}
