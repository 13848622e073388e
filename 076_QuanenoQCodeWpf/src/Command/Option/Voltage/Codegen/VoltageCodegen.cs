/*
 * Holds the chip voltage and SPI0 VDD voltage strings and writes both as Voltage and
 * SPI0_VDD_Voltage assignments in a single ReplaceOptionStatements call.
 */
using Quaneno.QCode.Wpf.Editor;

namespace Quaneno.QCode.Wpf.Command.Option.Voltage.Codegen
{
    class VoltageCodegen
    {
        public string Voltage { get; set; }
        public string SPI0_VDD_Voltage { get; set; }

        public void ReplaceStatements()
        {
            LayoutManager.ReplaceOptionStatements(
                new VariableAssignStatementContent("Voltage", Voltage),
                new VariableAssignStatementContent("SPI0_VDD_Voltage", SPI0_VDD_Voltage)
                );
        }
    }
}
