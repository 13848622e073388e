/*
 * Answers for a chip group that has no settings in the family XML: no checksum reserved bit and
 * ROM and RAM bus widths of 0. Clone returns a new empty instance.
 */
using System;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Chips.ChipsLoader
{
    /// <summary>
    /// ChipFamily.xmlに見つからなかった時に返す情報
    /// </summary>
    class NullChipFamilyInfo : IChipFamilyInfo, ICloneable<IChipFamilyInfo>
    {
        public ISwReservedBit CodeChecksumBit { get { return null; } }
        public int RombusWidth { get { return 0; } }
        public int RambusWidth { get { return 0; } }

        public IChipFamilyInfo Clone()
        {
            return new NullChipFamilyInfo();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
