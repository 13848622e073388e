/*
 * Lets the user pick one input resistor for NY6, labelled strong 100K or weak 1.2M and seeded from
 * the pin manager's current value. On confirm, it writes the description of the chosen value into
 * the IO section's input-resistor assignment, with the flag always set to true.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.InputResistor;
using Quaneno.QCode.Wpf.ViewModel.InputResistor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NY6InputResistorCommand : SectionCommand
    {
        public override void Run()
        {
            // Same flow as the VALRATRA command, with NY6 labels.
            NY7InputResistorViewModel viewModel = new NY7InputResistorViewModel()
            {
                Resistor = this.CurrentProject.IoPinManager.InputResistor,
                Strong = "Strong (100K Ohm)",
                Weak = "Weak (1.2M Ohm)",
            };

            if (!ShowDialog<NY7InputResistorWindow>(viewModel, true))
                return;

            IOCodeGenerator.ReplaceVariableAssignStatements_IO(new VariableAssignStatementContent[] {
                IOCodeGenerator.CreateInputResistor(viewModel.Resistor.GetDescription(), true) });
        }
    }
}
