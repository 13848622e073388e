/*
 * Shows the voltage dialog seeded from CurrentProject.Options.Voltage and, on confirm, writes the
 * description of the chosen voltage through VoltageCodegen.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.Option.Voltage.Codegen;
using Quaneno.QCode.Wpf.View.Option.Voltage;
using Quaneno.QCode.Wpf.ViewModel.Option.Voltage;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class VoltageOptionCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new VoltageViewModel
            {
                Voltage = CurrentProject.Options.Voltage,
            };
            if (ShowDialog<VoltageWindow>(vm))
            {
                // Only Voltage is set here; the SPI0 VDD voltage that the NX1 command handles is
                // not set.
                var src = new VoltageCodegen
                {
                    Voltage = vm.Voltage.GetDescription()
                };
                src.ReplaceStatements();
            }
        }
    }
}
