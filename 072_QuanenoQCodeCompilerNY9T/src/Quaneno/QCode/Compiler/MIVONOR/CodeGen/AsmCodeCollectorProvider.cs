using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.MIVONOR.CodeGen
{
    /// <summary>
    /// Holds the fixed set of content providers that generate the assembly output, kept in the
    /// order they are added here.
    /// </summary>
    internal class AsmCodeCollectorProvider
    {
        private List<IZennonixContentProvider> collectors = new List<IZennonixContentProvider>();

        /// <summary>
        /// The order of these calls is the order callers get when enumerating Collectors.
        /// </summary>
        public AsmCodeCollectorProvider()
        {
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.ActionFileCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.ActionMarkCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.PioCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.AsmAsMacroCodeCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.ChecksumCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.ExtraAsmCodeCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.PathCodeCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.PwmOutTableCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.SubroutineCodeCollector());
            collectors.Add(new QCode.Compiler.MIVONOR.CodeGen.Collectors.TableCollector());
        }

        public IEnumerable<IZennonixContentProvider> Collectors { get { return collectors; } }
    }
}
