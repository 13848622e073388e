/*
 * Defines two weak absolute symbols, __checksum and __CHECKSUM_ADDR__, both at the address given
 * by GetChecksumPosition. Subclasses choose only that address, and may override AddSymbol to
 * define more symbols.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Symbols;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal abstract class QCodeChecksumSymbolAdder : ISymbolAdder {
        private const string SymbolName = "__checksum";
        private const string SymbolName2 = "__CHECKSUM_ADDR__";
        protected abstract int GetChecksumPosition(IList<IMemory> memorys);

        public virtual void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys) {
            int checksumAddr = GetChecksumPosition(memorys);
            var sym = CreateSymbol(checksumAddr, SymbolName);
            symbolTable.AddSymbol(sym);

            sym = CreateSymbol(checksumAddr, SymbolName2);
            symbolTable.AddSymbol(sym);
        }

        private ISymbol CreateSymbol(int pos, string name) {
            return new  AbsSymbol(name, SymbolType.Weak, pos) ;
        }
    }
}
