/*
 * Builds the listing text for one statement. Each emitted word shows as four hex digits, and when
 * a relocation is attached, every digit the relocation covers is replaced with 'r'. AddReloc
 * builds per-word masks from the relocation's width, offset and bus width, and GetText reads Data
 * as little-endian 16-bit words. An item always takes one listing line.
 */
using Quaneno.Assembly.Chips;
using System.Text;

namespace Quaneno.Assembly.Asm.NY45.Instructions {
    internal class Ny45ListingData : IListingData {
        private bool hasReloc;
        private RelocType relocType;
        private long[] relocMask;

        public Ny45ListingData(byte[] data = null) {
            Data = data;
        }

        public byte[] Data { get; set; }

        public int LineCount { get { return 1; } }


        /// <summary>
        /// Each word takes its slice of the shifted field mask, the first word getting the highest
        /// bits. For example, banksel with bus width 14, Width 28 and two words gives the mask
        /// 0x0FFFFFFF; both words get 0x3FFF, so they list as "rrrr rrrr".
        /// </summary>
        public void AddReloc(IRelocInfo relocInfo) {
            if (relocInfo == null) {
                return;
            }
            hasReloc = true;
            relocType = relocInfo.RelType;
            long inBusMask = (1 << relocInfo.InstBusWidth) - 1;
            long sectMask = (1 << relocInfo.Width) - 1;
            sectMask <<= relocInfo.Offset;
            var wordCount = relocInfo.InstWordLength;
            // The array is sized by the first relocation's word count; later relocations OR their
            // bits into it.
            if (relocMask == null) {
                relocMask = new long[wordCount];
            }
            // Fixed masks are used here: the low nibble of the first word and the low 12 bits of
            // the second. This expects at least two words.
            if (relocType == RelocType.NY8_FGOTO) {
                relocMask[0] |= 0xf;
                relocMask[1] |= 0xfff;
                return;
            }
            for (int i = 0; i < wordCount; i++) {
                relocMask[i] |= (sectMask >> (relocInfo.InstBusWidth * (wordCount - 1 - i))) & inBusMask;
            }
        }

        /// <summary>
        /// The line argument is ignored; everything is printed on one line.
        /// </summary>
        public string GetText(int line) {
            var strb = new StringBuilder();
            if (!hasReloc) {
                for (int i = 0; i < Data.Length; i += 2) {
                    ushort word = (ushort)((int)Data[i] | ((int)Data[i + 1] << 8));
                    strb.AppendFormat("{0:X4} ", word);
                }
            } else {
                for (int i = 0; i < Data.Length; i += 2) {
                    ushort word = (ushort)((int)Data[i] | ((int)Data[i + 1] << 8));
                    for (int j = 0; j < 4; j++) {
                        // A digit prints as 'r' when any bit of its nibble is in the mask.
                        if (((relocMask[i / 2] >> ((3 - j) * 4)) & 0xf) > 0) {
                            strb.Append("r");
                        } else {
                            int val = (word >> ((3 - j) * 4)) & 0xf;
                            strb.AppendFormat("{0:X}", val);
                        }
                    }
                    strb.Append(" ");
                }
            }
            return strb.ToString();
        }

        public override string ToString() {
            return GetText(0);
        }
    }
}
