/*
 * Emits a single definition, D_PD3_En, whose value depends only on the chip group reported by the
 * option service.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class NY5PJDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public void Collect(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();

            bool v;
            // The three listed groups fall through to false; any other group value gives true.
            switch (opt.ChipGroup)
            {
                case ChipGroup.PMS15xx:
                case ChipGroup.PMS15xx_Revised:
                case ChipGroup.PMS16xx:
                    v = false;
                    break;
                default:
                    v = true;
                    break;
            }

            // The flag is written as the number 1 or 0, and each Collect call appends another
            // entry.
            defs.Add(new NyasmDefinition()
            {
                Name = "D_PD3_En",
                Value = v ? 1.AsExpression() : 0.AsExpression()
            });

        }


    }
}
