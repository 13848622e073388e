/*
 * Adds two melody definitions from the options: MID_KeyNoteBg, which is enabled only when the
 * PlayNote option equals OptionSwitch.On, and MID_SgleOverlap, which is fixed at 1.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class MelodyCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }
        public void Collect(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            var toneNote = options.GetValue(OptionId.PlayNote);
            // Any PlayNote value other than On disables MID_KeyNoteBg.
            bool isKeyNoteBg = OptionSwitch.On.Equals(toneNote);

            defs.Add(new NyasmDefinition()
                {
                    Name = "MID_KeyNoteBg",
                    Value = isKeyNoteBg ? FirmwareApi.Enable : FirmwareApi.Disable,
                });

            // This value does not depend on any option.
            defs.Add(new NyasmDefinition()
                {
                    Name = "MID_SgleOverlap",
                    Value = CodegenHelper.AsExpression(1),
                });
        }

        List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
