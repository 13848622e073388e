/*
 * Turns three option values into assembler definitions for the melody rapid-off feature, each
 * added on every Collect call.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class MelodyRapidOffCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();

            // Any value other than OptionSwitch.On, including null, gives false.
            var enable = OptionSwitch.On.Equals(options.GetValue(OptionId.QSOUND_RAPID_OFF));
            var level = (int)options.GetValue(OptionId.MID_RAPID_MDEVOL);
            var time = (int)options.GetValue(OptionId.MID_RAPID_Granon);

            // Written as 1 or 0, not as FirmwareApi.Enable/Disable. The level option feeds
            // D_MID_RapidLvel and the time option feeds D_MID_RapidTime.
            defs.Add(new NyasmDefinition { Name = "MID_RapidOff", Value = enable ? CodegenHelper.AsExpression(1) : CodegenHelper.AsExpression(0) });
            defs.Add(new NyasmDefinition { Name = "D_MID_RapidTime", Value = CodegenHelper.AsExpression(time) });
            defs.Add(new NyasmDefinition { Name = "D_MID_RapidLvel", Value = CodegenHelper.AsExpression(level) });
        }
    }
}
