/*
 * Emits the NY4 package test mode definitions. FT_Test is taken from the options. The test input
 * and output pins are read from Info, not from the options. Each pin yields a bit mask plus a data
 * and a control number derived from its port's enum value.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    /// <summary>
    /// Final Test - Package Test Mode
    /// </summary>
    class NY4PackageTestModeCodeCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        /// <summary>
        /// Explicit implementation, so the list is reachable only through INyasmDefinitionProvider.
        /// </summary>
        IEnumerable<INyasmDefinition> INyasmDefinitionProvider.Definitions => defs;

        public void Collect(IServiceProvider provider)
        {
            var opt = provider.GetService<IOptionService>();
            AddDefine("FT_Test", opt.PackageTestMode, "Final Test (package test mode)");
            var inpin = Info.PackageTestInputPinNY4;
            AddDefine("C_FT_In", 1 << (int)inpin.Feet, "Final Test input pin");
            // Data and control numbers come in pairs per port: port value 1 gives 12 for data and
            // 13 for control.
            AddDefine("P_FT_InData", (int)(inpin.Port) * 2 + 10, null);
            AddDefine("P_FT_InCtrl", (int)(inpin.Port) * 2 + 11, null);
            var outpin = Info.PackageTestOutputPinNY4;
            AddDefine("C_FT_Out", 1 << (int)outpin.Feet, "Final Test output pin");
            AddDefine("P_FT_OutData", (int)(outpin.Port) * 2 + 10, null);
            AddDefine("P_FT_OutCtrl", (int)(outpin.Port) * 2 + 11, null);
        }

        private void AddDefine(string name, bool value, string comment)
        {
            // The bool is written as 1 or 0 through the int overload, with the same number format.
            AddDefine(name, value ? 1 : 0, comment);
        }

        private void AddDefine(string name, int value, string comment)
        {
            defs.Add(new NyasmDefinition()
            {
                Name = name,
                Value = new NyasmNumberExpression(value, 16, 4),
                Comment = comment
            });
        }
    }
}
