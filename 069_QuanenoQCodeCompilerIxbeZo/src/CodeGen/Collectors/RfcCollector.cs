/*
 * Emits Nyasm definitions for the three pins named by the RFC_CX, RFC_RR and RFC_RS options. The
 * rfc flag is Enable only when all three options are set. For each pin, three constants follow: a
 * bit mask for the pin's feet, a control-port name and a data-port value. The three private
 * converters each return 0 for a null option value, so every constant is defined even for an unset
 * pin.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.IxbeZo.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.IxbeZo.CodeGen.Collectors {
    class RfcCollector: INyasmDefinitionProvider, INyasmContentProvider {
        /// <summary>
        /// Created again on each Collect, so repeated calls replace the list rather than append to
        /// it; it is null until the first Collect.
        /// </summary>
        private List<INyasmDefinition> defs;
        
        public IEnumerable<INyasmDefinition> Definitions {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider) {
            defs = new List<INyasmDefinition>();
            IOptionService options = provider.GetService<IOptionService>();
            // The check uses All, not Any: with only two of the three options set, rfc is Disable,
            // yet the constants for all three pins are still emitted below.
            bool rfc_used = new OptionId[] {
                    OptionId.RFC_CX, OptionId.RFC_RR, OptionId.RFC_RS
                }.All(o => options.IsOptionSet(o));
            defs.Add(
                new NyasmDefinition() {
                    Name = "rfc",
                    Value = rfc_used ? FirmwareApi.Enable : FirmwareApi.Disable
                }
            );
            object cx = options.GetValue(OptionId.RFC_CX);
            defs.Add(
                new NyasmDefinition() {
                    Name = "c_rfc_cx",
                    Value = this.convertFeet(cx)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "p_rfc_cxctrl",
                    Value = this.convertCtrlPort(cx)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "p_rfc_cxdata",
                    Value = this.convertDataPort(cx)
                }
            );

            object rr = options.GetValue(OptionId.RFC_RR);
            defs.Add(
                new NyasmDefinition() {
                    Name = "c_rfc_rr",
                    Value = this.convertFeet(rr)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "p_rfc_rrctrl",
                    Value = this.convertCtrlPort(rr)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "p_rfc_rrdata",
                    Value = this.convertDataPort(rr)
                }
            );

            object rs = options.GetValue(OptionId.RFC_RS);
            defs.Add(
                new NyasmDefinition() {
                    Name = "c_rfc_rs",
                    Value = this.convertFeet(rs)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "p_rfc_rsctrl",
                    Value = this.convertCtrlPort(rs)
                }
            );
            defs.Add(
                new NyasmDefinition() {
                    Name = "p_rfc_rsdata",
                    Value = this.convertDataPort(rs)
                }
            );
        }
        /// <summary>
        /// Yields the pin's Port enum value as the data-port expression.
        /// </summary>
        private INyasmExpression convertDataPort(object pin) {
            if (pin == null) {
                return CodegenHelper.AsExpression(0);
            }
            return CodegenHelper.AsExpression((pin as QCode.PinName).Port);
        }

        /// <summary>
        /// One bit at the pin's feet position, so feet 5 gives 1 &lt;&lt; 5 = 32; it is built
        /// directly as a NyasmNumberExpression with arguments 16 and 4 rather than through
        /// CodegenHelper.
        /// </summary>
        private INyasmExpression convertFeet(object pin) {
            if(pin == null) {
                return CodegenHelper.AsExpression(0);
            }
            return new NyasmNumberExpression(1 << ((QCode.PinName)pin).Feet, 16, 4);
        }

        /// <summary>
        /// Appends "IO" to the port's enum name, so a pin on port B yields the expression text
        /// "BIO".
        /// </summary>
        private INyasmExpression convertCtrlPort(object pin) {
            if (pin == null) {
                return CodegenHelper.AsExpression(0);
            }
            return CodegenHelper.AsExpression(string.Format("{0}IO", (pin as QCode.PinName).Port));
        }
    }
}
