/*
 * Resolves symbol indices from one local table and falls back to a global table by name when the
 * local entry is undefined. It also lists the section symbols that belong to a given section. Find
 * lets a failed lookup throw, while TryFind reports a missing global through its return value.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Sections;

namespace Quaneno.Assembly.Linker.Core.Symbols
{
    class SymbolFinder : ISymbolFinder
    {
        private readonly ISymbolTable _global;
        private readonly ISymbolTable _local;
        public SymbolFinder(ISymbolTable localSymbol,ISymbolTable globalSymTab)
        {
            _local = localSymbol;
            _global = globalSymTab;
        }

        /// <summary>
        /// A defined local symbol wins over a global one of the same name; only undefined locals
        /// are looked up globally.
        /// </summary>
        public ISymbol Find(int index)
        {
            ISymbol localSym = _local.GetSymbolByIndex(index);
            if (localSym.Type == SymbolType.Undefine)
            {
                return _global.GetSymbolByName(localSym.Name);
            }
            else
            {
                return localSym;
            }
        }

        /// <summary>
        /// Global matches come first, then local ones; only SectionSymbol instances can match, so
        /// the casts cannot fail.
        /// </summary>
        public List<SectionSymbol> GetSymbolOfSection(ISection section)
        {
            List<SectionSymbol> symbols = new List<SectionSymbol>();
            ISymbol[] globalSymbols = _global.GetDefinedSymbol();
            for ( int i = 0; i < globalSymbols.Length; ++i )
            {
                if ( IsSectionContainsSymbol(section, globalSymbols[i]) )
                {
                    symbols.Add((SectionSymbol)globalSymbols[i]);
                }
            }

            ISymbol[] localSymbols = _local.GetDefinedSymbol();
            for (int i = 0; i < localSymbols.Length; ++i)
            {
                if (IsSectionContainsSymbol(section, localSymbols[i]))
                {
                    symbols.Add((SectionSymbol)localSymbols[i]);
                }
            }
            return symbols;
        }

        /// <summary>
        /// A symbol in an AbsoluteSection is matched against its inner section, and sections are
        /// compared by reference.
        /// </summary>
        private bool IsSectionContainsSymbol(ISection section,ISymbol symbol)
        {
            SectionSymbol ss = symbol as SectionSymbol;
            if (ss == null) return false;

            ISection target = ss.Section;
            AbsoluteSection ac = target as AbsoluteSection;
            if (ac != null)
            {
                target = ac.InnerSection;
            }
            return target == section;
        }

        /// <summary>
        /// On false, symbol still holds the local undefined symbol, so the caller can report its
        /// name.
        /// </summary>
        public bool TryFind(int symIndex, out ISymbol symbol)
        {
            ISymbol local = _local.GetSymbolByIndex(symIndex);
            symbol = local;

            if (local.Type == SymbolType.Undefine)
            {
                if (_global.ContainsKey(local.Name))
                {
                    symbol = _global.GetSymbolByName(local.Name);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
