/*
 * Adds to Routines one NYASM routine collection, which includes "_KeyPathProc.asm" and then a line
 * separator, when the NY45 IO info reports any direct input pins or matrix pins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY45.CodeGen.Collectors
{
    class KernelKeyProcessCodeCollector : INyasmRoutineProvider, INyasmContentProvider
    {
        public IEnumerable<INyasmCodeCollection> Routines
        {
            get
            {
                return codes;
            }
        }

        /// <summary>
        /// Each call appends without clearing, so two calls while pins exist give two identical
        /// include collections.
        /// </summary>
        public void Collect(IServiceProvider provider)
        {
            var ionfo = provider.GetService<INY45IoInfo>();
            // With no direct or matrix pins nothing is added, and Routines stays empty.
            if (ionfo.DirectInputPins.Any() || ionfo.MatrixPins.Any())
            {
                this.codes.Add(
                    new NyasmCodeCollection()
                        .AddCode(new INyasmCode[]{new NyasmInclude("_KeyPathProc.asm")})
                        .AddCode(new INyasmCode[]{NyasmLineSeparator.Instance})                        
                );
            }
        }

        List<INyasmCodeCollection> codes = new List<INyasmCodeCollection>();
    }
}
