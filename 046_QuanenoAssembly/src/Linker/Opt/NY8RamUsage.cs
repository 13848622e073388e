/*
 * Marks a 16-bit bitmap of used positions by scanning memories whose usage starts at or above
 * 0x40000000. Each 2-byte step that is not free sets bit (addr>>1)&0xffff, so 0x40000010 marks bit
 * 8. Rules later query the bitmap with AnyUsed.
 */
using System.Collections.Generic;
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Mem;

namespace Quaneno.Assembly.Linker.Opt {
    /// <summary>
    /// 使われているRAMを記録する.
    /// </summary>
    internal class NY8RamUsage {

        public static NY8RamUsage Analyze(List<IMemory> memList) {
            var ret = new NY8RamUsage();

            foreach (var mem in memList) {
                var startAddr = mem.Usage.StartAddr;
                var endAddr = mem.Usage.EndAddr;
                if (startAddr >= 0x40000000) {
                    for (var addr = startAddr; addr < endAddr; addr+=2) {
                        if (!mem.Usage.IsFree(addr, 2)) {
                            var data = (addr >> 1) & 0xffff;
                            ret.SetUsed(data);
                        }
                    }
                }
            }

            return ret;
        }

        public bool AnyUsed(int start, int end) {
            return this.bitMap.IsAnyFlagSetBetween(start, end);
        }

        public void SetUsed(int value) {
            this.bitMap.Set(value);
        }

        private readonly DynamicBitMap bitMap = new DynamicBitMap();
    }
}
