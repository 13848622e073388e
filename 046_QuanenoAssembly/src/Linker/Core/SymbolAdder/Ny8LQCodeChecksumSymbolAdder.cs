/*
 * Places both checksum symbols at the fixed address 0x800 - 32, which is 0x7E0. After the base
 * symbols, it also defines a weak __checksum_end symbol at the highest used address of the last
 * memory that has data.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core.Symbols;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal class Ny8LQCodeChecksumSymbolAdder : QCodeChecksumSymbolAdder {
        public override void AddSymbol(ISymbolTable symbolTable, IList<IMemory> memorys) {
            base.AddSymbol(symbolTable, memorys);
            AddChecksumEnd(symbolTable, memorys);
        }

        protected override int GetChecksumPosition(IList<IMemory> memorys) {
            return 0x800 - 32;
        }

        /// <summary>
        /// __checksum_end 是用來計算checksum 
        /// 因為 擴充記憶體中，有一個byte的空間，特別保留給 read rom
        /// 所以直接跳過。
        /// </summary>
        private void AddChecksumEnd(ISymbolTable symbolTable, IList<IMemory> memorys) {
            // Errors from GetBytesNoPadding are discarded through NullErrorCollect. When the last
            // memory is empty, memorys[Count - 2] is read, so at least two memories are needed in
            // that case.
            int checksumEnd;
            // 如果最後一個是空白，表示 最後一個memory是ExtendMemory
            if (memorys[memorys.Count - 1].GetBytesNoPadding(new NullErrorCollect()).Length == 0) {
                checksumEnd = memorys[memorys.Count - 2].Usage.MaxUsedAddr;
            } else {
                checksumEnd = memorys[memorys.Count - 1].Usage.MaxUsedAddr;
            }
            var sym = new AbsSymbol(@"__checksum_end", SymbolType.Weak, checksumEnd);

            symbolTable.AddSymbol(sym);
        }
    }
}
