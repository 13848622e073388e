/*
 * Builds a fixed list of ten nyasm content providers when constructed, in the order of the Add
 * calls below, and exposes that list through Collectors. Each instance makes its own new
 * providers.
 */
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.CodeGen
{
    internal class AsmCodeCollectorProvider
    {
        private List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmContentProvider> collectors = new List<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmContentProvider>();

        public AsmCodeCollectorProvider()
        {
            collectors.Add(new Collectors.ActionFileCollector());
            collectors.Add(new Collectors.ActionMarkCollector());
            collectors.Add(new Collectors.PioCollector());
            collectors.Add(new Collectors.AsmAsMacroCodeCollector());
            collectors.Add(new Collectors.ChecksumCollector());
            collectors.Add(new Collectors.ExtraAsmCodeCollector());
            collectors.Add(new Collectors.PathCodeCollector());
            collectors.Add(new Collectors.PwmOutTableCollector());
            collectors.Add(new Collectors.SubroutineCodeCollector());
            collectors.Add(new Collectors.TableCollector());
        }

        /// <summary>
        /// Returns the list itself rather than a copy, so enumeration order is exactly the order in
        /// which the constructor added the providers.
        /// </summary>
        public IEnumerable<Quaneno.QCode.Compiler.CodeGen.Nyasm.INyasmContentProvider> Collectors { get { return collectors; } }
    }
}
