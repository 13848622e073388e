/*
 * Adds the D_IR_DataBit assembler definition only when the serial control mode is IR; in any other
 * mode Definitions stays empty.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class SerialRxDefinitionCollector : INyasmDefinitionProvider, INyasmContentProvider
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
                // Each Collect call in IR mode appends another entry, because nothing clears or
                // checks the list.
                defs.Add(new NyasmDefinition(){
                    Name="D_IR_DataBit",
                    Value=new NyasmNumberExpression(16,16,4)
                });
            }
        }
    }
}
