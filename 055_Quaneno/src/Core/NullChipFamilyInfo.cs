/*
 * An empty chip family: every reserved bit is null, both bus widths are zero, and cloning returns
 * the same instance.
 */
using System;

namespace Quaneno.Core
{
    internal class NullChipFamilyInfo : IChipFamilyInfo, ICloneable
    {
        public ISwReservedBit CodeChecksumBit => null;
        public ISwReservedBit EnforceProgramBit => null;
        public ISwReservedBit RollingCode => null;
        public ISwReservedBit ReleaseModeBit => null;

        public int RambusWidth => 0;
        public int RombusWidth => 0;

        public object Clone()
        {
            // 空のオブジェクトなのでこのオブジェクトを返却
            return this;
        }
    }
}
