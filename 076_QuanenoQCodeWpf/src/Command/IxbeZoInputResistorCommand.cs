/*
 * Lets the user choose an input resistor per pin for IxbeZo and writes the choices as one
 * input-resistor assignment in the IO section. The dialog is built from the pin manager and the
 * two labelled options below. On confirm, each pin's choice is gathered and formatted by
 * Generate_MultiResistor.
 */
using System.Collections.Generic;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.View.IO.InputResistor;
using Quaneno.QCode.Wpf.ViewModel.DirectKey;
using Quaneno.QCode.Wpf.ViewModel.InputResistor;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class IxbeZoInputResistorCommand : SectionCommand
    {
        /// <summary>
        /// Only these two values are offered: ActiveLow is shown as the weak option and ActiveHIgh
        /// as the strong one.
        /// </summary>
        private readonly Dictionary<IOArgumentType, string> Option = new Dictionary<IOArgumentType, string>()
        {
            {IOArgumentType.ActiveLow,   "Weak (1.2M Ohm)"},
            {IOArgumentType.ActiveHIgh,   "Strong (100K Ohm)"},
        };

        public override void Run()
        {
            NY4InputResistorViewModel viewModel = NY4InputResistorViewModel.Create(this.CurrentProject.IoPinManager, Option);
            if (!ShowDialog<NY4InputResistorWindow>(viewModel, true))
                return;

            Dictionary<IoPin, IOArgumentType>resistors = new Dictionary<IoPin, IOArgumentType>();
            foreach (var pin in viewModel.Pins)
            {
                resistors[pin.Pin] = pin.InputResistor;
            }

            // The flag is false only when the dialog lists no pins.
            IOCodeGenerator.ReplaceVariableAssignStatements_IO(new VariableAssignStatementContent[] { IOCodeGenerator.CreateInputResistor(IOCodeGenerator.Generate_MultiResistor(resistors), resistors.Count > 0) });
        }
    }
}
