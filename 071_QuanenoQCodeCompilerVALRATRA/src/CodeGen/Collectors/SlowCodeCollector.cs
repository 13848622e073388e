/*
 * Publishes one assembler flag, SYS_Slow, that tells whether the SLOW setting is present in the
 * program configuration. Collect fills the list and Definitions exposes it.
 */
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.VALRATRA.CodeGen.Collectors
{
    class SlowCodeCollector : INyasmDefinitionProvider,INyasmContentProvider
    {

        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            var config = provider.GetService<IProgramConfig>();
            // Each call appends another definition, since the list is created once with the
            // object. The value is 1 when IsAnySet reports SLOW and 0 otherwise.
            defs.Add(new NyasmDefinition()
            {
                Name = "SYS_Slow",
                Value = new NyasmNumberExpression(config.IsAnySet(ConfigId.SLOW) ? 1 : 0)
            });
        }
    }
}
