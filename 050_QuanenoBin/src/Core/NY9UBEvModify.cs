/*
 * Builds the NY9UB EV image. Chip IRC462N6S takes one 1536-byte block from the view's EV data,
 * chosen by the IR code in Config; other chips copy the whole view EV buffer.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal class NY9UBEvModify : absEvModify
    {
        public NY9UBEvModify(IBinFile binFile) : base(binFile) { }

        private BaseViewBinFile ViewBinFile => BinFile as BaseViewBinFile;

        internal override void Execute()
        {
            if (ViewBinFile.Chip.MaskPN == MaskRomId.IRC462N6S)
            {
                // If Config is not a ConfigData, selected stays 0 and block 0 is used.
                var selected = 0;
                var config = Config as ConfigData;
                if (config != null)
                {
                    selected = IRSelectedCodeConverter.Convert(config.IRSelectedCode);
                }

                // Each block is 768 shorts, which is 1536 bytes. LC7461 maps to 0x0B, giving
                // offset 11 × 1536 = 16896.
                selected *= 768 * sizeof(short);
                byte[] ev = new byte[1536];
                for (int i = 0; i < ev.Length; i++)
                {
                    ev[i] = ViewBinFile.EvBuffer[selected + i];
                }
                EvBuffer = new ByteBuffer(ev);
            }
            else                 
            { 
                EvBuffer = new ByteBuffer(ViewBinFile.EvBuffer, 1, 0x00);
            }
        }

        /// <summary>
        /// Maps the 16 IR codes to block indexes 0x00 to 0x0F.
        /// </summary>
        private static class IRSelectedCodeConverter
        {
            private static readonly Dictionary<IRSelectedCode, byte> COLLECTION = new Dictionary<IRSelectedCode, byte>()
            {
                { IRSelectedCode.NEC6122_0, 0x00 },
                { IRSelectedCode.NEC6122_1, 0x01 },
                { IRSelectedCode.NEC6122_2, 0x02 },
                { IRSelectedCode.NEC6122_3, 0x03 },
                { IRSelectedCode.NEC6122_4, 0x04 },
                { IRSelectedCode.NEC6122_5, 0x05 },
                { IRSelectedCode.NEC6122_6, 0x06 },
                { IRSelectedCode.NEC6122_7, 0x07 },
                { IRSelectedCode.NEC6122_8, 0x08 },
                { IRSelectedCode.NEC6122_9, 0x09 },
                { IRSelectedCode.LX0773, 0x0A },
                { IRSelectedCode.LC7461, 0x0B },
                { IRSelectedCode.TC9028, 0x0C },
                { IRSelectedCode.M50560P, 0x0D },
                { IRSelectedCode.SAA3010, 0x0E },
                { IRSelectedCode.SAA8521, 0x0F },
            };

            private static IRSelectedCode DEFAULT_VALUE => IRSelectedCode.NEC6122_0;

            internal static byte Convert(IRSelectedCode value)
            {
                // A code missing from the table falls back to NEC6122_0, so the result is always
                // one of the listed indexes.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
        }
    }

}
