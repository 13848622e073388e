using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.SymbolAdder {
    internal class Ny8QCodeChecksumSymbolAdder : QCodeChecksumSymbolAdder {
        protected override int GetChecksumPosition(IList<IMemory> memorys) {
            int i = memorys.Count - 1;

            // Trailing memories that start at 0x40000000 or higher are skipped, then one more step
            // back is taken unless index 0 is reached. Example: starts 0, 0x100 and 0x40000000
            // lead to index 1, then index 0.
            while (i > 0 && memorys[i].Usage.StartAddr >= 0x40000000) {
                i--;
            }
            if (i > 0) i--;

            return memorys[i].Usage.MaxUsedAddr;
        }
    }
}
