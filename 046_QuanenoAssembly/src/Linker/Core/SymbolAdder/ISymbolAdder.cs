/*
 * Adds symbols derived from the given memories into a symbol table.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder
{
  interface ISymbolAdder
  {
    void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys);
  }
}
