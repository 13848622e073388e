/*
 * Lets the user pick one input resistor for NY5, labelled strong 480K or weak 850K and seeded from
 * the pin manager's current value. On confirm, it writes the chosen value's description as the IO
 * section's input-resistor assignment, with the flag always true.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.InputResistor;
using Quaneno.QCode.Wpf.ViewModel.InputResistor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NY5InputResistorCommand : SectionCommand
    {
        public override void Run()
        {
            NY7InputResistorViewModel viewModel = new NY7InputResistorViewModel()
            {
                Resistor = this.CurrentProject.IoPinManager.InputResistor,
                Strong = "Strong (480K Ohm)",
                Weak = "Weak (850K Ohm)",
            };

            if (!ShowDialog<NY7InputResistorWindow>(viewModel, true))
                return;

            IOCodeGenerator.ReplaceVariableAssignStatements_IO(new VariableAssignStatementContent[] { IOCodeGenerator.CreateInputResistor(viewModel.Resistor.GetDescription(), true) });
        }
    }
}
