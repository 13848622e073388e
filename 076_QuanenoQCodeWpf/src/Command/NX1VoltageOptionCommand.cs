/*
 * Shows the voltage dialog with flags for the SPI0 VDD and ALDO features the current chip
 * supports. On confirm, it writes the chosen voltages through VoltageCodegen.ReplaceStatements.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Command.Option.Voltage.Codegen;
using Quaneno.QCode.Wpf.View.Option.Voltage;
using Quaneno.QCode.Wpf.ViewModel.Option.Voltage;
using Quaneno.Util;

namespace Quaneno.QCode.Wpf.Command
{
    class NX1VoltageOptionCommand : SectionCommand
    {
        public override void Run()
        {
            var vm = new NX1VoltageViewModel
            {
                Support_SPI0_VDD = CurrentProject.CurrentChip.Supports(Quaneno.Core.HardwareFunction.SPI0_VDD_32_25),
                Support_SPI0_VDD_25 = CurrentProject.CurrentChip.Supports(Quaneno.Core.HardwareFunction.SPI0_VDD_25),
                ALDO_Enbabled = CurrentProject.CurrentChip.Supports(Quaneno.QCode.Core.Service.Chip.QCodeFunction.ALDO),
                Voltage = CurrentProject.Options.Voltage,
                SPI0_VDD_Voltage = CurrentProject.Options.SPI0_VDD_Voltage
            };
            if (ShowDialog<NX1VoltageWindow>(vm))
            {
                // SPI0_VDD_Voltage is null when the chip lacks SPI0_VDD_32_25 support, so a stored
                // value for such a chip is not passed on. The SPI0_VDD_25 flag does not affect
                // this choice.
                var src = new VoltageCodegen
                {
                    Voltage = vm.Voltage.GetDescription(),
                    SPI0_VDD_Voltage = vm.Support_SPI0_VDD ? vm.SPI0_VDD_Voltage.GetDescription() : null,
                };
                src.ReplaceStatements();
            }
        }
    }
}
