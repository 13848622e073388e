/*
 * Supplies the D_SYS_SleepTime assembler definition on every build, without reading the service
 * provider.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class SleepTimeDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> kvps = new List<INyasmDefinition>();

        public void Collect(IServiceProvider provider)
        {
            // The value is fixed, and each Collect call appends one more entry to the list.
            kvps.Add(new NyasmDefinition(){
                Name="D_SYS_SleepTime",
                Value=new NyasmNumberExpression(32,16,4)
            });
        }

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return kvps; }
        }
    }
}
