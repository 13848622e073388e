/*
 * Shows the input-voltage dialog seeded with the pin manager's current mode and, if confirmed,
 * passes one assignment built by NX1_IOGenerator.CreateInputVoltage from the chosen mode to
 * ReplaceVariableAssignStatements_IO.
 */
using Quaneno.QCode.Wpf.View.InputVoltage;
using Quaneno.QCode.Wpf.ViewModel.InputVoltage;

namespace Quaneno.QCode.Wpf.Command
{
    class InputVoltageOptionCommand : SectionCommand
    {
        public override void Run()
        {
            InputVoltageViewModel viewModel = new InputVoltageViewModel()
            {
                Mode = this.CurrentProject.IoPinManager.InputVoltage,
            };

            if (!ShowDialog<InputVoltageWindow>(viewModel, true))
                return;

            IOCodeGenerator.ReplaceVariableAssignStatements_IO(new VariableAssignStatementContent[] { NX1_IOGenerator.CreateInputVoltage(viewModel.Mode) });
        }
    }
}
