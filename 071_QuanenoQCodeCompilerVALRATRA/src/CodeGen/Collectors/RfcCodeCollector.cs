/*
 * Emits ten assembler symbol definitions that describe three pins chosen by the options
 * RFC_CX_DATA, RFC_RR_DATA and RFC_RS_DATA. Collect reads the options from the service provider
 * and fills the list that Definitions returns, so Collect must run before Definitions is read.
 * Both outcomes define the same ten names, so code built on these symbols always finds every one
 * of them. When any of the three options is missing, all ten are zero. When all three are set,
 * each pin gives a bit mask and two port expressions.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    class RfcCodeCollector : INyasmDefinitionProvider,INyasmContentProvider
    {

        /// <summary>
        /// Built anew by each Collect call, and null until the first call, so Definitions yields
        /// nothing usable before Collect has run.
        /// </summary>
        private List<INyasmDefinition> defs;


        /// <summary>
        /// Returns the list itself rather than a copy, so a later Collect replaces what earlier
        /// readers enumerated.
        /// </summary>
        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; ; }
        }

        public void Collect(IServiceProvider provider)
        {
            // A fresh list here means a repeated Collect replaces the earlier definitions instead
            // of adding duplicates.
            defs = new List<INyasmDefinition>();

            var optionService = provider.GetService<IOptionService>();

            // All three pins are needed together: if even one option is unset, the feature is
            // treated as off as a whole.
            if (!optionService.IsOptionSet(OptionId.RFC_CX_DATA) ||
                !optionService.IsOptionSet(OptionId.RFC_RR_DATA) ||
                !optionService.IsOptionSet(OptionId.RFC_RS_DATA))
            {
                // The zero values keep every symbol defined, with "rfc" as 0 acting as the off
                // flag for the whole group.
                defs.Add(new NyasmDefinition()
                {
                     Name = "rfc",
                     Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "c_rfc_cx",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "p_rfc_cxctrl",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "p_rfc_cxdata",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "c_rfc_rr",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "p_rfc_rrctrl",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "p_rfc_rrdata",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "c_rfc_rs",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "p_rfc_rsctrl",
                    Value = new NyasmNumberExpression(0)
                });
                defs.Add(new NyasmDefinition()
                {
                    Name = "p_rfc_rsdata",
                    Value = new NyasmNumberExpression(0)
                });
                return;
            }

            // "rfc" set to 1 marks that the three pin symbol groups below carry real values.
            defs.Add(new NyasmDefinition()
            {
                Name = "rfc",
                Value = new NyasmNumberExpression(1)
            });

            // The option value is cast straight to PinName, so GetValue has to hand back that type
            // for this option.
            PinName pinName = (PinName)optionService.GetValue(OptionId.RFC_CX_DATA);
            // The mask has the single bit at position Feet set, for example Feet 3 gives 1 << 3 =
            // 8.
            defs.Add(new NyasmDefinition()
            {
                Name = "c_rfc_cx",
                Value = new NyasmNumberExpression(1 << pinName.Feet)
            });
            // The control symbol is the port name with "IO" appended, for example a Port of "PA"
            // becomes the expression "PAIO".
            defs.Add(new NyasmDefinition()
            {
                Name = "p_rfc_cxctrl",
                Value = CodegenHelper.AsExpression(string.Format("{0}IO", pinName.Port))
            });
            // The data symbol is the bare port name, turned into an expression by the same helper.
            defs.Add(new NyasmDefinition()
            {
                Name = "p_rfc_cxdata",
                Value = CodegenHelper.AsExpression(pinName.Port)
            });

            // The same reused variable now holds the second pin, and its three symbols follow the
            // pattern of the first.
            pinName = (PinName)optionService.GetValue(OptionId.RFC_RR_DATA);
            defs.Add(new NyasmDefinition()
            {
                Name = "c_rfc_rr",
                Value = new NyasmNumberExpression(1 << pinName.Feet)
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "p_rfc_rrctrl",
                Value = CodegenHelper.AsExpression(string.Format("{0}IO", pinName.Port))
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "p_rfc_rrdata",
                Value = CodegenHelper.AsExpression(pinName.Port)
            });

            // The third pin follows the same pattern, completing the ten symbols defined in the
            // branch above.
            pinName = (PinName)optionService.GetValue(OptionId.RFC_RS_DATA);
            defs.Add(new NyasmDefinition()
            {
                Name = "c_rfc_rs",
                Value = new NyasmNumberExpression(1 << pinName.Feet)
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "p_rfc_rsctrl",
                Value = CodegenHelper.AsExpression(string.Format("{0}IO", pinName.Port))
            });
            defs.Add(new NyasmDefinition()
            {
                Name = "p_rfc_rsdata",
                Value = CodegenHelper.AsExpression(pinName.Port)
            });
        }
    }
}
