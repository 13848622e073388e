/*
 * Defines the RPT assembler constant as an address mask derived from the mask ROM size in words.
 * getAddressMask reads the option service body as IMicronMaskRom, then sets every bit from the
 * highest set bit of the size minus one down to bit 0.
 */
using System;
using System.Collections.Generic;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.CodeGen;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class RptMaskDefinitionProvider : INyasmDefinitionProvider, INyasmContentProvider
    {
        private List<INyasmDefinition> defs=new List<INyasmDefinition>();

        public IEnumerable<INyasmDefinition> Definitions
        {
            get { return defs; }
        }

        public void Collect(IServiceProvider provider)
        {
            var ops=provider.GetService<IOptionService>();
            defs.Add(new NyasmDefinition(){
                Name="RPT",
                Value=new NyasmNumberExpression(getAddressMask(provider),16,4)
            });
        }

        private int getAddressMask(IServiceProvider provider)
        {
            var ops=provider.GetService<IOptionService>();
            var maskIC=ops.Body as IMicronMaskRom;
            var rompinSize=maskIC.RomSizeInWord;
            // Subtracting one makes a power of two fill the bits below it: 0x8000 words gives
            // 0x7FFF. 0x6000 gives 0x5FFF, whose top bit is 14, so the mask is also 0x7FFF.
            rompinSize--;
            bool begincount=false;
            var addressMask=0;
            for (var i=31;i>=0;i--)
            {
                if(!begincount){
                    if ((rompinSize & (1 << i)) == 0)
                        continue;
                    begincount=true;    
                }
                addressMask|=1<<i;
            }
            return addressMask;
        }
    }
}
