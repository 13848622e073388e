/*
 * For each memory named mem or RAM, adds up the sizes of its idata, uninit and share_bank segments
 * and publishes the three totals as weak absolute symbols.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder
{
    /// <summary>
    /// 需連結啟動程式，此adder才會有作用
    /// </summary>
    class CinitSymbolAdder : ISymbolAdder
    {
        public void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys)
        {
            foreach (IMemory mem in memorys)
            {
                // Other memory names are skipped, so a script without mem or RAM adds none of the
                // three symbols.
                if (mem.Name != "mem" && mem.Name != "RAM")
                {
                    continue;
                }

                int idatasize = 0;
                int uninitsize = 0;
                int sharedBank = 0;
                foreach (var seg in mem.Segments)
                {
                    if (seg.Name == "idata")
                        idatasize += seg.GetSize();
                    else if (seg.Name == "uninit")
                        uninitsize += seg.GetSize();
                    else if (seg.Name == "share_bank")
                       sharedBank += seg.GetSize();
                }
                // With SymbolTable, a normal symbol of the same name takes precedence over these
                // weak ones. Example: idata segments of sizes 4 and 6 give __idata_total_size__ =
                // 10.
                symbolTable.AddSymbol(new Symbols.AbsSymbol("__idata_total_size__", SymbolType.Weak, idatasize));
                symbolTable.AddSymbol(new Symbols.AbsSymbol("__uninit_total_size__", SymbolType.Weak, uninitsize));
                symbolTable.AddSymbol(new Symbols.AbsSymbol("__share_bank_total_size__", SymbolType.Weak, sharedBank));
            }
        }
    }
}
