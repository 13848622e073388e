/*
 * Lists the symbol names that the relocation entries of one section refer to, split into global
 * and local lists. For each entry, the expression it points to in the expression table is
 * evaluated with a finder. Instead of supplying values, the finder records every symbol it is
 * asked about. The finder's lists are copied out after each entry and then cleared. Names repeat
 * when several entries use the same symbol.
 */
using System.Collections.Generic;
using Quaneno.ElfFormat;
using Quaneno.ElfFormat.Core;
using Quaneno.ElfFormat.Sections;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    internal class NyRelReferenceSymbolCollector : IReferenceSymbolCollector
    {
        private readonly int _sectionIdx;
        private List<string> _refGlobalSymbols = new List<string>();
        private List<string> _refLocalSymbols = new List<string>();

        public NyRelReferenceSymbolCollector(NyRelSection section, ExprTable exprTable, StringTable strTab, SymbolTable symTab)
        {
            // Header.Info gives the index of the section these relocations apply to. Symbols
            // defined in that section are not collected.
            _sectionIdx = section.Header.Info;
            var finder = new MyFinder(symTab, strTab, _sectionIdx);
            foreach (var item in section)
            {
                var expr = exprTable.GetExprByOffset(item.InfoExprOffset);
                expr.Evaluate(finder);
                _refGlobalSymbols.AddRange(finder.RefGlobalSymbols);
                _refLocalSymbols.AddRange(finder.RefLocalSymbols);
                finder.Clear();
            }
        }

        public IList<string> GetReferencedGlobalSymbol()
        {
            return _refGlobalSymbols;
        }

        public IList<string> GetReferencedLocalSymbol()
        {
            return _refLocalSymbols;
        }

        private class MyFinder : IExprSymbolFinder
        {
            private readonly int _sectionIdx;
            private readonly StringTable _stringTable;
            private readonly SymbolTable _symTab;

            public MyFinder(SymbolTable symTab, StringTable stringTable, int sectionIdx)
            {
                _symTab = symTab;
                _stringTable = stringTable;
                _sectionIdx = sectionIdx;
                RefGlobalSymbols = new List<string>();
                RefLocalSymbols = new List<string>();
            }

            public List<string> RefGlobalSymbols { get; private set; }

            public List<string> RefLocalSymbols { get; private set; }

            public void Clear()
            {
                RefGlobalSymbols.Clear();
                RefLocalSymbols.Clear();
            }

            /// <summary>
            /// An index past the end of the table yields an empty name rather than an exception.
            /// </summary>
            public string GetSymbolName(int symIndex)
            {
                if (this._symTab.Count <= symIndex)
                {
                    return "";
                }

                SymbolEntry entry = _symTab[symIndex];
                return _stringTable[entry.Name];
            }

            /// <summary>
            /// Always returns 0, because only the recording of names matters here. Symbols in the
            /// target section itself, or with index 0xFFF1, are skipped. Index 0xFFF2 counts as
            /// global, and any other index counts as local. For example, a symbol with Shndx 3,
            /// used by relocations for section 5, goes to the local list.
            /// </summary>
            public int GetSymbolValue(int symIndex)
            {
                if (this._symTab.Count <= symIndex)
                {
                    return 0;
                }

                SymbolEntry entry = _symTab[symIndex];
                string name = _stringTable[entry.Name];
                if (entry.Shndx == _sectionIdx)
                {
                    // 参照対象が外部セクションと同じ場合は対象外とする
                    return 0;
                }
                else if (entry.Shndx == 0xFFF1)
                {
                    // 絶対値の場合は対象外とする
                    return 0;
                }
                if (entry.Shndx == 0xFFF2)
                {
                    RefGlobalSymbols.Add(name);
                }
                else
                {
                    RefLocalSymbols.Add(name);
                }
                return 0;
            }
        }
    }
}
