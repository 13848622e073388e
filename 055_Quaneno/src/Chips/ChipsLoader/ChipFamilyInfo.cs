/*
 * Carries the settings read for one chip group: the checksum reserved bit, the ROM and RAM bus
 * widths and the group. The setters are internal so the loader fills them, and Clone builds a
 * separate copy.
 */
using System;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Chips.ChipsLoader
{
    /// <summary>
    /// ChipFamily.xmlから拡張形式で読み込んだチップ情報へのアクセスを実現する
    /// </summary>
    class ChipFamilyInfo : IChipFamilyInfo, ICloneable<IChipFamilyInfo>
    {
        public ISwReservedBit CodeChecksumBit { get; internal set; }
        public int RombusWidth { get; internal set; }
        public int RambusWidth { get; internal set; }


        public ChipGroup Group { get; internal set; }


        public IChipFamilyInfo Clone()
        {
            var ret = new ChipFamilyInfo(){
                RombusWidth = this.RombusWidth,
                RambusWidth = this.RambusWidth,
                Group = this.Group
            };

            // The checksum bit is optional, so a null one stays null in the copy.
            if(CodeChecksumBit != null)
            {
                ret.CodeChecksumBit = CodeChecksumBit.Clone();
            }


            return ret;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
