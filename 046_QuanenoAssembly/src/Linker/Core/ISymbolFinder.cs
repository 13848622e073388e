/*
 * Finds linker symbols by index, either directly or through TryFind, and lists the section symbols
 * of one section.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Symbols;

namespace Quaneno.Assembly.Linker.Core
{
    internal interface ISymbolFinder
    {
        ISymbol Find(int index);

        List<SectionSymbol> GetSymbolOfSection(ISection section);

        bool TryFind(int symIndex, out ISymbol symbol);
    }
}
