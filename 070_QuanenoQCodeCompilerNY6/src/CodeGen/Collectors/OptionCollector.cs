/*
 * Writes the MidDynaCh option as the single definition D_MID_DynaCh, stored in a list that
 * Definitions exposes in the order of addition.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY6.Services;

namespace Quaneno.QCode.Compiler.NY6.CodeGen.Collectors
{
    class OptionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmDefinition> Definitions { get { return defs; } }

        public void Collect(IServiceProvider provider)
        {
            var options = provider.GetService<IOptionService>();
            melodyPlayChannel(options);
        }

        void melodyPlayChannel(IOptionService options)
        {
            // The option value is cast to int and emitted unchanged as an expression. It is read
            // without first checking whether the option is set.
            defs.Add(new NyasmDefinition()
            {
                Name = "D_MID_DynaCh",
                Value = CodegenHelper.AsExpression((int)options.GetValue(OptionId.MidDynaCh)),
            });
        }

        List<INyasmDefinition> defs = new List<INyasmDefinition>();
    }
}
