/*
 * Emits assembler definitions for three pins, read from the OPTION_RFCCX, OPTION_RFCRR and
 * OPTION_RFCRS options. It produces an overall rfc flag and, for each pin, a bit mask of its foot
 * plus two numbers derived from its port. The three convert helpers each turn one option value
 * into one of those numbers and handle null the same way, so an unset pin yields zeros.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors {
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification="Instantiated via reflection")]
    internal class RfcCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        #region INyasmDefinitionProvider Members

        private List<INyasmDefinition> defs;
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return this.defs; }
        }

        #endregion

        public void Collect(IServiceProvider provider)
        {
            // Collect must run before Definitions is read, because the list only exists from this
            // point; each call replaces it with a fresh list.
            this.defs = new List<INyasmDefinition>();
            var options = provider.GetService<IOptionService>();

            // rfc is enabled only when all three options are set; the per-pin definitions below
            // are emitted either way.
            bool enableRfc = new[] { 
                OptionId.OPTION_RFCCX, 
                OptionId.OPTION_RFCRR, 
                OptionId.OPTION_RFCRS }.All(o => options.IsOptionSet(o));
            this.defs.Add(new NyasmDefinition() {
                Name = "rfc",
                Value = enableRfc ? FirmwareApi.Enable : FirmwareApi.Disable
            });

            var optVal = options.GetValue(OptionId.OPTION_RFCCX);
            this.defs.Add(new NyasmDefinition() {
                Name = "c_rfc_cx",
                Value = convertFeet(optVal),
            });
            this.defs.Add(new NyasmDefinition() {
                Name = "p_rfc_cxctrl",
                Value = convertCtrlPort(optVal),
            });
            this.defs.Add(new NyasmDefinition() {
                Name = "p_rfc_cxdata",
                Value = convertDataPort(optVal),
            });

            optVal = options.GetValue(OptionId.OPTION_RFCRR);
            this.defs.Add(new NyasmDefinition() {
                Name = "c_rfc_rr",
                Value = convertFeet(optVal),
            });
            this.defs.Add(new NyasmDefinition() {
                Name = "p_rfc_rrctrl",
                Value = convertCtrlPort(optVal),
            });
            this.defs.Add(new NyasmDefinition() {
                Name = "p_rfc_rrdata",
                Value = convertDataPort(optVal),
            });

            optVal = options.GetValue(OptionId.OPTION_RFCRS);
            this.defs.Add(new NyasmDefinition() {
                Name = "c_rfc_rs",
                Value = convertFeet(optVal),
            });
            this.defs.Add(new NyasmDefinition() {
                Name = "p_rfc_rsctrl",
                Value = convertCtrlPort(optVal),
            });
            this.defs.Add(new NyasmDefinition() {
                Name = "p_rfc_rsdata",
                Value = convertDataPort(optVal),
            });


        }

        /// <summary>
        /// Ports are numbered in steps of two starting from MicronPort.F: port F gives 20 and the
        /// next enum value gives 22. A null value gives 0, and any value that is not a PinName
        /// throws InvalidCastException.
        /// </summary>
        private INyasmExpression convertDataPort(object cx) {
            if (cx == null)
                return 0.AsExpression();

            var port = (PinName)cx;
            return new NyasmNumberExpression(((int)port.Port - (int)MicronPort.F) * 2 + 20 );
        }

        /// <summary>
        /// Returns a single bit at the pin's foot; for example, Feet 3 gives 1 &lt;&lt; 3 = 8.
        /// </summary>
        private INyasmExpression convertFeet(object pin)
        {
            if (pin == null)
                return 0.AsExpression();

            var port = (PinName)pin;
            return new NyasmNumberExpression(1<<port.Feet);
        }

        /// <summary>
        /// For the same pin this is always one more than convertDataPort: port F gives 21, and null
        /// also gives 0 here.
        /// </summary>
        private INyasmExpression convertCtrlPort(object pin)
        {
            if (pin == null)
                return 0.AsExpression();

            var port = (PinName)pin;
            return new NyasmNumberExpression(((int)port.Port - (int)MicronPort.F) * 2 + 21 );
        }
	}
}
