/*
 * Turns the Qio service's pin settings into Nyasm constant definitions for hardware and software
 * PWM output. Collect gets IQioService and IWavMarkService from the provider, then runs hw_pwm and
 * then sw_pwm, and both append to the shared defs list that Definitions exposes. hw_pwm emits
 * frame-rate constants and eight per-pin port and bit slots. sw_pwm merges the software pins into
 * one bit mask per port and emits eight port and mask slots. defs is never cleared, so a second
 * Collect call appends a second full set.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    /// <summary>
    /// Provides Nyasm definitions with Qio.
    /// </summary>
    class QioCollector : INyasmDefinitionProvider, INyasmContentProvider {

        public IEnumerable<INyasmDefinition> Definitions {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider) {
            IQioService service = provider.GetService<IQioService>();
            IWavMarkService avemarks = provider.GetService<IWavMarkService>();
            hw_pwm(service, avemarks);
            sw_pwm(service);
        }

        private void hw_pwm(IQioService service, IWavMarkService wavemarks) {
            // convertFrameRate throws ArgumentException for any rate other than 62500 Hz or 7800
            // Hz, so an unsupported PB or PD rate stops collection before any definition is added.
            int frame_rate_bitmask_on_pB = this.convertFrameRate(service.HwPwmPBFrameRate);
            int frame_rate_bitmask_on_pD = this.convertFrameRate(service.HwPwmPDFrameRate);
            defs.Add(
                new NyasmDefinition() {
                    Name = "PB_HwQioFrmRate",
                    Value = CodegenHelper.AsExpression(frame_rate_bitmask_on_pB)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "PD_HwQioFrmRate",
                    Value = CodegenHelper.AsExpression(frame_rate_bitmask_on_pD)
                }
            );
            // The port F and port H frame-rate constants are fixed at 2, the same code
            // convertFrameRate gives for 7800 Hz, whatever the service settings are.
            defs.Add(
                new NyasmDefinition() {
                    Name = "PF_HwQioFrmRate",
                    Value = CodegenHelper.AsExpression(2)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name    = "PH_HwQioFrmRate",
                    Value   = CodegenHelper.AsExpression(2)
                }
            );
            // QIO_ProjectLoad is added with a name only and no Value.
            defs.Add(
                new NyasmDefinition() {
                    Name = "QIO_ProjectLoad"
                }
            );

            // Hardware pins are those in both MQIOPins and HwPwmPins whose Qio index is not -1,
            // ordered by (int)Port * 4 + Feet; a pin with port value 1 and feet 2 sorts with key
            // 6.
            IEnumerable<PinName> hardware_output_ports = service.MQIOPins
                .Intersect(service.HwPwmPins)
                .Where(p => service.GetQioIndexOn(p) != -1)
                .OrderBy<PinName, int>( pin => (int)pin.Port * 4 + pin.Feet)
                .Distinct<PinName>();
            // This count covers every matching pin, even though only the first eight get slots
            // below.
            int output_port_count = hardware_output_ports.Count<PinName>();
            defs.Add(
                new NyasmDefinition() {
                    Name = "D_SPH_HwQioActNum",
                    Value = CodegenHelper.AsExpression(output_port_count)
                }
            );
            int hw_pwm_count = hardware_output_ports.Count<PinName>();
            // Eight numbered slots are emitted in every case; slots past the number of hardware
            // pins get bit mask 0 and port 0.
            for(int i = 0; i < 8; ++i) {
                int port_bits = 0;
                int port_number = 0;
                if(i < hw_pwm_count) {
                    PinName hw_pwm_port = hardware_output_ports.ElementAt(i);
                    // The mask has one bit set at the pin's feet position; feet 3 gives 0b1000 =
                    // 8.
                    port_bits = 0b00000001 << hw_pwm_port.Feet;
                    port_number = (int)hw_pwm_port.Port;
                    
                }
                defs.Add(
                    new NyasmDefinition() {
                        Name = string.Format("C_SPH_HwQioPin{0}", i),
                        Value = CodegenHelper.AsExpression(port_bits)
                    }
                );
                defs.Add(
                    new NyasmDefinition() {
                        Name = string.Format("P_SPH_HwQioPort{0}", i),
                        Value = CodegenHelper.AsExpression(port_number)
                    }
                );
            }
        }

        private void sw_pwm(IQioService service) {
            // Software pins are the MQIOPins that are not in HwPwmPins; unlike the hardware set,
            // no Qio index filter is applied.
            IEnumerable<PinName> software_output_ports = service.MQIOPins
                    .Except(service.HwPwmPins);
            int output_pin_count = software_output_ports.Count<PinName>();
            // Keys are ports in ascending enum order, and each value is the OR of 1 << Feet over
            // that port's software pins; pins at feet 0 and 2 on one port give 0b101 = 5.
            SortedDictionary<Quaneno.Core.MicronPort, int> port_bit_values = new SortedDictionary<Quaneno.Core.MicronPort, int>();
            foreach (PinName pin in software_output_ports) {
                int bit_value_on_port = 0;
                if (port_bit_values.ContainsKey(pin.Port)) {
                    bit_value_on_port = port_bit_values[pin.Port];
                }
                port_bit_values[pin.Port] = bit_value_on_port | (1 << pin.Feet);
            }

            // The active count is the number of distinct ports times 4, so two ports give 8.
            defs.Add(
                new NyasmDefinition() {
                    Name = "D_SPH_SwQioActNum",
                    Value = CodegenHelper.AsExpression(port_bit_values.Count() * 0b00000100)
                }
            );
            // Eight slots again: slot i takes the i-th port in sorted order, and an unused slot
            // keeps port value i with mask 0.
            for (int i = 0; i < 8; ++i) {
                int port_index = i;
                int port_bit_value = 0;
                if (i < port_bit_values.Count()) {
                    var bits = port_bit_values.ElementAt(i);
                    port_index = (int)bits.Key;
                    port_bit_value = bits.Value;
                }
                defs.Add(
                    new NyasmDefinition() {
                        Name = string.Format("P_SPH_SwQioPort{0}", i),
                        Value = CodegenHelper.AsExpression(port_index)
                    }
                );
                defs.Add(
                    new NyasmDefinition() {
                        Name = string.Format("C_SPH_SwQioPin{0}", i),
                        Value = CodegenHelper.AsExpression(port_bit_value)
                    }
                );
            }
        }
        private string convertPortName(Quaneno.Core.MicronPort port) {
            switch(port) {
                case Quaneno.Core.MicronPort.A: return "P_PA_Data";
                case Quaneno.Core.MicronPort.B: return "P_PB_Data";
                case Quaneno.Core.MicronPort.C: return "P_PC_Data";
                case Quaneno.Core.MicronPort.D: return "P_PD_Data";
                case Quaneno.Core.MicronPort.E: return "P_PE_Data";
                case Quaneno.Core.MicronPort.F: return "P_PF_Data";
                case Quaneno.Core.MicronPort.G: return "P_PG_Data";
                default                       : return "P_PH_Data";
            }
        }
        /// <summary>
        /// Maps a PWM frame rate to the code used by the PB and PD constants: 0 for 62500 Hz and 2
        /// for 7800 Hz; any other rate throws ArgumentException.
        /// </summary>
        private int convertFrameRate(QCode.PWMFrameRate frame_rate) {
            switch(frame_rate) {
                case QCode.PWMFrameRate.ofFrame62500Hz: return 0;
                case QCode.PWMFrameRate.ofFrame7800Hz : return 2;
                default: throw new ArgumentException("unsupported frame rate.");
            }
        }

        /// <summary>
        /// The shared output of hw_pwm and sw_pwm, returned as is by Definitions.
        /// </summary>
        List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
