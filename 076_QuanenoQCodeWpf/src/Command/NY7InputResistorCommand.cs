/*
 * Offers a single strong-or-weak input resistor choice labelled 100K and 1M, starting from the pin
 * manager's current setting. Confirming rewrites the IO section's input-resistor assignment with
 * the chosen value's description, always with the flag set to true.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.InputResistor;
using Quaneno.QCode.Wpf.ViewModel.InputResistor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NY7InputResistorCommand : SectionCommand
    {
        public override void Run()
        {
            NY7InputResistorViewModel viewModel = new NY7InputResistorViewModel()
            {
                Resistor = CurrentProject.IoPinManager.InputResistor,
                Strong = "Strong (100K Ohm)",
                Weak = "Weak (1M Ohm)",
            };

            if (!ShowDialog<NY7InputResistorWindow>(viewModel, true))
                return;

            IOCodeGenerator.ReplaceVariableAssignStatements_IO(new VariableAssignStatementContent[] {
                IOCodeGenerator.CreateInputResistor(viewModel.Resistor.GetDescription(), true) });
        }
    }
}
