/*
 * Sets fixed control bits in bytes 0x2104–0x2117 of the event buffer and writes a tempo index into
 * 0x210E. Each byte is reloaded from the view file's EvBuffer before it is masked and or-ed, so
 * earlier edits to EvBuffer at that address do not carry into the result. The tempo comes from
 * four nibbles at 0x2201–0x2202, which are looked up in one of two tables chosen by NewPlaySpeed.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    class NY3ABEvModify : absEvModify
    {
        public NY3ABEvModify(IBinFile binFile)
            : base(binFile)
        {
        }

        /// <summary>
        /// Execute needs BinFile to be an NY3BViewBinFile; otherwise this is null and the first
        /// access throws.
        /// </summary>
        internal NY3BViewBinFile ViewBinFile => BinFile as NY3BViewBinFile;

        internal override void Execute()
        {
            EvBuffer = new ByteBuffer(ViewBinFile.EvBuffer, 1);

            // Revision A and later: 0x2104, 0x2105, 0x2107 and 0x2108 keep bits 0–4 and get bits
            // 5–7 set, and 0x2106 keeps bits 0–6 and gets bit 7; e.g. 0x4A becomes 0xEA.
            if (Revision >= ChipRevision.A)
            {
                EvBuffer[0x2104] = ViewBinFile.EvBuffer[0x2104];
                EvBuffer[0x2104] &= 0x1F;
                EvBuffer[0x2104] |= 0xE0;

                EvBuffer[0x2105] = ViewBinFile.EvBuffer[0x2105];
                EvBuffer[0x2105] &= 0x1F;
                EvBuffer[0x2105] |= 0xE0;

                EvBuffer[0x2106] = ViewBinFile.EvBuffer[0x2106];
                EvBuffer[0x2106] &= 0x7F;
                EvBuffer[0x2106] |= 0x80;

                EvBuffer[0x2107] = ViewBinFile.EvBuffer[0x2107];
                EvBuffer[0x2107] &= 0x1F;
                EvBuffer[0x2107] |= 0xE0;

                EvBuffer[0x2108] = ViewBinFile.EvBuffer[0x2108];
                EvBuffer[0x2108] &= 0x1F;
                EvBuffer[0x2108] |= 0xE0;

                EvBuffer[0x2109] = ViewBinFile.EvBuffer[0x2109];
                EvBuffer[0x2109] &= 0x1F;
                // The three single-bit ors together equal or-ing 0xE0.
                EvBuffer[0x2109] |= (1 << 5);
                EvBuffer[0x2109] |= (1 << 6);
                EvBuffer[0x2109] |= (1 << 7);
            }

            // Top three bits become 001 here, 011 for 0x210B and 111 for 0x210D; the 0 << 6 term
            // adds nothing, since the mask already cleared bit 6.
            EvBuffer[0x210A] = ViewBinFile.EvBuffer[0x210A];
            EvBuffer[0x210A] &= 0x1F;
            EvBuffer[0x210A] |= (0 << 6);
            EvBuffer[0x210A] |= (1 << 5);

            EvBuffer[0x210B] = ViewBinFile.EvBuffer[0x210B];
            EvBuffer[0x210B] &= 0x1F;
            EvBuffer[0x210B] |= (3 << 5);

            EvBuffer[0x210C] = ViewBinFile.EvBuffer[0x210C];
            // 0x9F clears bits 5 and 6 and keeps bit 7 and bits 0–4. Bits 5 and 7 are then set,
            // and bit 6 only when bit 4 of the view's byte 0x2102 is 0.
            EvBuffer[0x210C] &= 0x9F;
            EvBuffer[0x210C] |= (1 << 5);

            if (((ViewBinFile.EvBuffer[0x2102] >> 4) & 1) == 0)
            {
                EvBuffer[0x210C] |= (1 << 6);
            }
            
            EvBuffer[0x210C] |= (1 << 7);

            EvBuffer[0x210D] = ViewBinFile.EvBuffer[0x210D];
            EvBuffer[0x210D] &= 0x1F;
            EvBuffer[0x210D] |= (7 << 5);

            var tempo = 0;
            List<int> tList = new List<int>();
            // Nibbles are taken high first. The fourth only rounds the third up when it is above
            // 4, and the first three are weighted 10000, 1000 and 100. E.g. 0x12 and 0x00 give
            // 12000, which is index 20 in the first table and 22 in the second.
            for (var i = 0x2201; i <= 0x2202; i++)
            {
                tList.Add(((ViewBinFile.EvBuffer[i] >> 4) & 0x0F));
                tList.Add((ViewBinFile.EvBuffer[i] & 0x0F));
            }

            if (tList[3] > 4)
                tList[2] += 1;

            var mult = 10000;
            var tempoValue = 0;

            for (var j = 0; j < 3; j++)
            {
                tempoValue += (tList[j] * mult);
                mult /= 10;
            }

            Dictionary<int, byte> dict_tempo;
            // Keys must match exactly, so a value missing from the chosen table leaves index 0,
            // the same as the table's first entry.
            if (ViewBinFile.NewPlaySpeed == false)
            {
                dict_tempo = new Dictionary<int, byte>();
                dict_tempo.Add(4500, 0);
                dict_tempo.Add(4600, 1);
                dict_tempo.Add(4800, 2);
                dict_tempo.Add(5000, 3);
                dict_tempo.Add(5100, 4);
                dict_tempo.Add(5300, 5);
                dict_tempo.Add(5500, 6);
                dict_tempo.Add(5800, 7);
                dict_tempo.Add(6000, 8);
                dict_tempo.Add(6300, 9);
                dict_tempo.Add(6500, 10);
                dict_tempo.Add(6900, 11);
                dict_tempo.Add(7200, 12);
                dict_tempo.Add(7600, 13);
                dict_tempo.Add(8000, 14);
                dict_tempo.Add(8500, 15);
                dict_tempo.Add(9000, 16);
                dict_tempo.Add(9600, 17);
                dict_tempo.Add(10300, 18);
                dict_tempo.Add(11100, 19);
                dict_tempo.Add(12000, 20);
                dict_tempo.Add(13100, 21);
                dict_tempo.Add(14400, 22);
                dict_tempo.Add(16000, 23);
                dict_tempo.Add(18000, 24);
                dict_tempo.Add(20600, 25);
                dict_tempo.Add(24000, 26);
                dict_tempo.Add(28800, 27);
            }
            else
            {
                dict_tempo = new Dictionary<int, byte>();
                dict_tempo.Add(3800, 0);
                dict_tempo.Add(3900, 1);
                dict_tempo.Add(4000, 2);
                dict_tempo.Add(4100, 3);
                dict_tempo.Add(4300, 4);
                dict_tempo.Add(4400, 5);
                dict_tempo.Add(4600, 6);
                dict_tempo.Add(4800, 7);
                dict_tempo.Add(5000, 8);
                dict_tempo.Add(5200, 9);
                dict_tempo.Add(5500, 10);
                dict_tempo.Add(5700, 11);
                dict_tempo.Add(6000, 12);
                dict_tempo.Add(6300, 13);
                dict_tempo.Add(6700, 14);
                dict_tempo.Add(7100, 15);
                dict_tempo.Add(7500, 16);
                dict_tempo.Add(8000, 17);
                dict_tempo.Add(8600, 18);
                dict_tempo.Add(9200, 19);
                dict_tempo.Add(10000, 20);
                dict_tempo.Add(10900, 21);
                dict_tempo.Add(12000, 22);
                dict_tempo.Add(13300, 23);
                dict_tempo.Add(15000, 24);
                dict_tempo.Add(17100, 25);
                dict_tempo.Add(20000, 26);
            }
            if (dict_tempo.ContainsKey(tempoValue))
                tempo = dict_tempo[tempoValue];

            // The index, at most 27, fits in bits 0–4; bits 5–7 come from the view's byte.
            EvBuffer[0x210E] = ViewBinFile.EvBuffer[0x210E];
            EvBuffer[0x210E] &= 0xE0;
            EvBuffer[0x210E] |= (byte)(tempo);

            // 0x2111 clears bits 6–7, 0x2112 clears bits 5–6 and sets bit 7, and 0x2113 clears
            // bits 5–7, with bit 6 set again for revision A and later except B.
            EvBuffer[0x2111] = ViewBinFile.EvBuffer[0x2111];
            EvBuffer[0x2111] &= 0x3F;

            EvBuffer[0x2112] = ViewBinFile.EvBuffer[0x2112];
            EvBuffer[0x2112] &= 0x1F;
            EvBuffer[0x2112] |= (1 << 7);

            EvBuffer[0x2113] = ViewBinFile.EvBuffer[0x2113];
            EvBuffer[0x2113] &= 0x1F;

            if ((Revision >= ChipRevision.A) && (Revision != ChipRevision.B))
            {
                EvBuffer[0x2113] |= (1 << 6);
            }

            // Clears bits 5 and 6 and leaves the rest as read.
            EvBuffer[0x2114] = ViewBinFile.EvBuffer[0x2114];
            EvBuffer[0x2114] &= 0x9F;

            // Revision A and later only: 0x2116 loses bits 6–7, and 0x2117 has bit 5 cleared and
            // bit 6 set.
            if (Revision >= ChipRevision.A)
            {
                EvBuffer[0x2116] = ViewBinFile.EvBuffer[0x2116];
                EvBuffer[0x2116] &= 0x3F;

                EvBuffer[0x2117] = ViewBinFile.EvBuffer[0x2117];
                EvBuffer[0x2117] &= 0x9F;
                EvBuffer[0x2117] |= (1 << 6);
            }
        }
    }
}
