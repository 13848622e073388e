/*
 * Emits the same number as SerialRxDefinitionCollector but under the name IR_Bit, and again only
 * in IR serial control mode.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class SerialRxDefinitionCollectorNY5AA : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs = new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            var option=provider.GetService<IOptionService>();
            if(QCode.SerialControlMode.IR.Equals(option.SerialControlMode)){
                // In other modes nothing is added; a repeated Collect call in IR mode appends a
                // second IR_Bit definition.
                defs.Add(new NyasmDefinition(){
                    Name="IR_Bit",
                    Value=new NyasmNumberExpression(16,16,4)
                });
            }
        }
    }
}
