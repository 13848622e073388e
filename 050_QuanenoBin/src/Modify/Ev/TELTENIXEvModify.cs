/*
 * Patches an evaluation buffer taken from a TELTENIXViewBinFile in a fixed order: the resource
 * address bytes, fixes chosen by EV id and part number, and a two-bit map field, then the
 * copy-option resource bytes. The mask-chip flag selects the resource offset, its name and the
 * base offset of every map byte touched.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Properties;

namespace Quaneno.Bin.Modify.Ev
{
    /// <summary>
    /// Patches the evaluation-board buffer of an TELTENIX chip: it writes the copy-option resource
    /// address, applies the fixes for each EV board, and then overlays the copy-option routine.
    /// </summary>
    class TELTENIXEvModify : absEvModify
    {
        public TELTENIXEvModify(IBinFile binFile) : base(binFile) { }

        /// <summary>
        /// Execute needs BinFile to be a TELTENIXViewBinFile; for any other type the as cast gives
        /// null and the first line of Execute throws.
        /// </summary>
        private TELTENIXViewBinFile ViewBinFile
        {
            get
            {
                return BinFile as TELTENIXViewBinFile;
            }
        }

        internal override void Execute()
        {
            EvBuffer = new ByteBuffer(ViewBinFile.EvBuffer, 1, 0);
            int resourceOffset;
            string resourceName;
            if (!BinFile.Chip.IsMaskChip)
            {
                resourceOffset = 0x760;
                resourceName = (Id == EvId.EV12) ? "teltenix_copyopt_780_to_300_at760" : "teltenix_copyopt_780_to_780_at760";
                // Stores 0x760 low byte first: 0x60 goes to 0x7D8 and 0x07 to 0x7D9, and the pair
                // is copied to 0x7DC and 0x7DD. Mask chips write only 0x30 and 0x03 to the second
                // pair.
                EvBuffer[0x7D8] = (byte)(resourceOffset & 0xFF);
                EvBuffer[0x7D9] = (byte)((resourceOffset >> 0x08) & 0xFF);
                EvBuffer[0x7DC] = EvBuffer[0x7D8];
                EvBuffer[0x7DD] = EvBuffer[0x7D9];
            }
            else
            {
                resourceOffset = 0x330;
                EvBuffer[0x7DC] = (byte)(resourceOffset & 0xFF);
                EvBuffer[0x7DD] = (byte)((resourceOffset >> 0x08) & 0xFF);
                resourceName = "teltenix_copyopt_300_to_300_at330";
            }

            int mapOffset = BinFile.Chip.IsMaskChip ? 0x300 : 0x780;

            #region Ev Fixed
            #region EV 12 - NY8LE58A系列 額外操作
            if (Id == EvId.EV12)
            {
                // True for every non-mask chip, and for a mask chip only when its part is
                // NY8LE58A.
                if ((BinFile.Chip.IsMaskChip && BinFile.Chip.MaskPN == MaskRomId.NY8LE58A) || !BinFile.Chip.IsMaskChip)
                {
                    if ((EvBuffer[mapOffset + 0x19] & 0x01) == 0x00)
                    {
                        // Bits 4 and 5 choose the new top two bits: 0x05 has value 0 and becomes
                        // 0xC5, while 0x25 has value 2 and becomes 0x65.
                        var value = (EvBuffer[mapOffset + 0x15] >> 0x04) & 0x03;
                        EvBuffer[mapOffset + 0x15] &= 0x3F;
                        EvBuffer[mapOffset + 0x15] |= (byte)(value == 0x00 ? 0xC0 : 0x40);
                    }
                }

                if (!BinFile.Chip.IsMaskChip && BinFile.Chip.OtpPN == OtpId.TELTENIX573A)
                {
                    EvBuffer[mapOffset + 1] |= 0x06;
                    EvBuffer[mapOffset + 0x0B] |= 0x08;
                }
            }
            #endregion

            #region EV 33 - NY8L系列 額外操作
            // Clears bit 7 of map byte 0x24 for every chip, and on non-mask chips also sets bit 4
            // of byte 0x19.
            if (Id == EvId.EV33)
            {
                // BANK <-> INT 兼容
                EvBuffer[mapOffset + 0x24] &= 0x7F;
                if (!BinFile.Chip.IsMaskChip)
                {
                    EvBuffer[mapOffset + 0x19] |= 0x10;
                }
            }
            #endregion
            #endregion

            #region Fixed MapOption
            #region NY8L系列操作電壓兼容
            if (!BinFile.Chip.IsMaskChip)
            {
                // BH與BD兼容
                Dictionary<OtpId, byte> dic = new Dictionary<OtpId, byte>()
                {
                    { OtpId.NY8BE62D, 0x03 },
                    { OtpId.NY8BE62DVA, 0x03 },
                    { OtpId.NY8BM62D, 0x02 },
                };
                // Each matching entry rewrites bits 3 and 4 of map byte 0x0C: 0xE7 clears them,
                // and the value shifted by 3 sets them, so 0x03 gives 0x18 and 0x02 gives 0x10.
                foreach (var item in dic.Where(item => OtpManager.GetRealSameGroup(item.Key).Contains(BinFile.Chip.OtpPN)))
                {
                    EvBuffer[mapOffset + 0x0C] &= 0xE7;
                    EvBuffer[mapOffset + 0x0C] |= (byte)(item.Value << 3);
                }
            }
            #endregion
            #endregion

            // Runs last, so its bytes overwrite any earlier fix inside its range. A missing
            // resource, or one that is not a byte array, yields null and nothing is copied.
            byte[] resource = !string.IsNullOrEmpty(resourceName) ? Properties.Resources.ResourceManager.GetObject(resourceName) as byte[] : null;
            if (resource != null && resourceOffset != 0)
            {
                for (int index = 0; index < resource.Length; index++)
                {
                    EvBuffer[resourceOffset + index] = resource[index];
                }
            }
        }
    }
}
