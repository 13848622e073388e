/*
 * Places both checksum symbols at the highest used address of the last memory in the list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal class Ny4QCodeChecksumSymbolAdder : QCodeChecksumSymbolAdder {
        protected override int GetChecksumPosition(IList<IMemory> memorys) {
            return memorys.Last().Usage.MaxUsedAddr;
        }
    }
}
