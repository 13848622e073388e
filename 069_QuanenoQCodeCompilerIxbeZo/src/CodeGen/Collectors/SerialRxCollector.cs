/*
 * Turns the serial-control options into Nyasm constants for SPI-slave reception. SC depends on the
 * SERIAL_CONTROL option being spiSlave, SC_DataLatch depends on a rising-edge clock trigger, and
 * D_SC_DataBit is fixed at 16. The clock and data pin options become single-bit masks, and both
 * port constants come from the clock pin's port. Each of these values falls back to 0 when its pin
 * is not set.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    class SerialRxCollector: INyasmDefinitionProvider, INyasmContentProvider {
        
        public IEnumerable<INyasmDefinition> Definitions {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider) {
            IOptionService options = provider.GetService<IOptionService>();
            // Calling Equals on the enum constant needs no cast, so a null or differently typed
            // option value simply yields Disable.
            defs.Add(new NyasmDefinition() {
                Name = "SC",
                Value = SerialControlMode.spiSlave.Equals(options.GetValue(OptionId.SERIAL_CONTROL)) ?
                    FirmwareApi.Enable : FirmwareApi.Disable
            });
            defs.Add(new NyasmDefinition() {
                Name = "SC_DataLatch",
                Value = SerialControlSpiClockTrigger.spiRisingEdge.Equals(options.GetValue(OptionId.SC_SPI_CLOCK_TRIGGER)) ?
                    FirmwareApi.Enable : FirmwareApi.Disable
            });
            defs.Add(new NyasmDefinition() {
                Name = "D_SC_DataBit",
                Value = CodegenHelper.AsExpression(16)
            });

            // -1 marks that no clock pin was set, and it is checked again before the port
            // constants are built.
            Quaneno.Core.MicronPort spi_control_pin_port = (Quaneno.Core.MicronPort)(-1);
            int spi_clock_pin_bits = 0;
            int spi_data_pin_bits = 0;
            // The clock mask is set whenever SC_SPI_CLOCK is set, whatever the mode; feet 3 gives
            // 8.
            if (options.IsOptionSet(OptionId.SC_SPI_CLOCK)) {
                PinName clock_pin = (PinName)options.GetValue(OptionId.SC_SPI_CLOCK);
                spi_control_pin_port = clock_pin.Port;
                spi_clock_pin_bits = 1 << clock_pin.Feet;
            }
            defs.Add(new NyasmDefinition() {
                Name = "C_SC_Clk",
                Value = CodegenHelper.AsExpression(spi_clock_pin_bits)
            });
            // The data mask needs both spiSlave mode and SC_SPI_DATA to be set; otherwise C_SC_Dat
            // stays 0.
            if (  SerialControlMode.spiSlave.Equals(options.GetValue(OptionId.SERIAL_CONTROL))
               && options.IsOptionSet(OptionId.SC_SPI_DATA)) {
                PinName data_pin = (PinName)options.GetValue(OptionId.SC_SPI_DATA);
                spi_data_pin_bits = 1 << data_pin.Feet;
            }
            defs.Add(new NyasmDefinition() {
                Name = "C_SC_Dat",
                Value = CodegenHelper.AsExpression(spi_data_pin_bits)
            });
            INyasmExpression spi_control_pin = CodegenHelper.AsExpression(0);
            INyasmExpression spi_data_pin = CodegenHelper.AsExpression(0);
            // Both port constants follow the clock pin's port, not the data pin's port: a clock
            // pin on port B gives P_SC_Ctrl the text "BIO" and P_SC_Data the port B value.
            if (spi_control_pin_port != (Quaneno.Core.MicronPort)(-1)) {
                spi_control_pin = CodegenHelper.AsExpression(string.Format("{0}IO", spi_control_pin_port));
                spi_data_pin    = CodegenHelper.AsExpression(spi_control_pin_port);
            }
            defs.Add(new NyasmDefinition() {
                Name = "P_SC_Ctrl",
                Value = spi_control_pin
            });
            defs.Add(new NyasmDefinition() {
                Name = "P_SC_Data",
                Value = spi_data_pin
            });
            // QC_ScRxUsed is Enable only when a path named sc_rx exists on the FG thread and the
            // mode is spiSlave.
            bool sc_rx_used = provider.GetService<IPathService>().Exists("sc_rx", ThreadType.FG)
                && SerialControlMode.spiSlave.Equals(options.GetValue(OptionId.SERIAL_CONTROL));
            defs.Add(new NyasmDefinition() {
                Name = "QC_ScRxUsed",
                Value = sc_rx_used ? FirmwareApi.Enable : FirmwareApi.Disable
            });
        }

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
