/*
 * Places both checksum symbols at the last memory's highest used address rounded up to a multiple
 * of 16; for example, 0x123 becomes 0x130.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal class Ny5QCodeChecksumSymbolAdder : QCodeChecksumSymbolAdder {
        private const int AlignByte = 16;

        protected override int GetChecksumPosition(IList<IMemory> memorys) {
            return (memorys.Last().Usage.MaxUsedAddr + AlignByte - 1) / AlignByte * AlignByte;
        }
    }
}
