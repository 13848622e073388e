using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    /// <summary>
    /// Places both checksum symbols at the highest used address of the last memory in the list.
    /// </summary>
    internal class Ny7QCodeChecksumSymbolAdder : QCodeChecksumSymbolAdder {
        protected override int GetChecksumPosition(IList<IMemory> memorys) {
            return memorys.Last().Usage.MaxUsedAddr;
        }
    }
}
