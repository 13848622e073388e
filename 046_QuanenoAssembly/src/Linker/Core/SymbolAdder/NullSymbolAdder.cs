/*
 * A symbol adder whose AddSymbol leaves the symbol table and the memories untouched.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal class NullSymbolAdder : ISymbolAdder {
        public void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys) {
            // do nothing
        }
    }
}
