/*
 * Map-file printer taking errors, memories, modules, a NY8CallGraph and symbols, with a separate
 * Save step.
 */
namespace Quaneno.Assembly.Linker.Core
{
    using System.Collections.Generic;
    internal interface IMapPrinter
    {
        void ListError(IList<LinkerMessage> msgs);

        void MemoryList(IEnumerable<IMemory> mems);

        void ModuleList(IEnumerable<IObjFile> objs);

        void NY8CallGraph(NY8CallGraph callGraph);

        void Save();

        void SymbolList(IEnumerable<ISymbol> symbols);
    }
}
