/*
 * Builds and patches the OTP buffer for this modifier's bin file. For mask 0x9102 only one
 * 1536-byte block, chosen by the configured IR code, is cut from the file's OTP data; other masks
 * wrap the whole data. Fixed words are then adjusted per OTP id and revision, and the file
 * checksum is split across three words. The buffer then goes through the factory's rolling-code
 * and trim-offset steps. Id, Revision and Config must be set before Execute.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Core
{
    internal class NY9UBOtpModify : absOtpModify
    {
        /// <summary>
        /// Execute reads Chip through this cast, so BinFile must be a BaseViewBinFile.
        /// </summary>
        private BaseViewBinFile ViewBinFile
        {
            get
            {
                return BinFile as BaseViewBinFile;
            }
        }

        public NY9UBOtpModify(IBinFile binFile)
            : base(binFile)
        {
        }

        internal override void Execute()
        {
            if ((int)ViewBinFile.Chip.MaskPN == 0x9102)
            {
                int otpIRSelectCode = 0;
                ConfigData cData = Config as ConfigData;
                if (cData != null) otpIRSelectCode = IRSelectedCodeConverter.Convert(cData.IRSelectedCode);
                // Each IR code owns 768*2 = 1536 bytes, so code 0x0B gives offset 11*1536 = 16896
                // and bytes 16896 to 18431 are copied. A null or non-ConfigData Config keeps code
                // 0, the first block.
                otpIRSelectCode = otpIRSelectCode * 768 * 2;
                byte[] bytes = new byte[768 * 2];
                for (int i = 0; i < bytes.Length; i++) bytes[i] = OtpBinFile.OtpBuffer[otpIRSelectCode + i];

                OtpBuffer = new NY9UBOtpBuffer(new ByteBuffer(bytes), padding: 1, fill: 0, targetOtp: OtpManager.GetBody(Id, Revision));
            }
            else
            {
                // Other masks use the file's full OTP data as it stands.
                OtpBuffer = new NY9UBOtpBuffer(OtpBinFile.OtpBuffer, padding: 1, fill: 0, targetOtp: OtpManager.GetBody(Id, Revision));
            }
            // The patches below address words by index, so the buffer must also be an IWordBuffer.
            IWordBuffer wordBuffer = (IWordBuffer)OtpBuffer;
            // NY9PET39A sets the low eight bits of word 0x4C; every other id sets only the low
            // seven.
            wordBuffer[0x4C] = wordBuffer[0x4C] | (new[] { OtpId.NY9PET39A }.Any(id => id == Id) ? 0xFF : 0x7F);
            // For NY9PET38A, bits 6 and 7 of word 0x4B are cleared; the OR with zero sets nothing.
            if (new[] { OtpId.NY9PET38A }.Any(id => id == Id)) { wordBuffer[0x4B] &= 0xFF3F; wordBuffer[0x4B] |= 0x0000; }
            // On NY9PET39A revision A1, bits 2 and 6 of word 0x46 are replaced by the same bits of
            // word 0x45.
            if (Id == OtpId.NY9PET39A && Revision == ChipRevision.A1) { wordBuffer[0x46] &= 0xFFBB; wordBuffer[0x46] |= wordBuffer[0x45] & 0x0044; }
            int checksum;
            // The checksum text is read as hex; if parsing fails, the checksum words below keep
            // their values.
            if (StringUtils.TryParseInteger("0x" + BinFile.Checksum, out checksum, 0x400))
            {
                // Bit 9 of word 0x47 is cleared before the checksum is stored.
                wordBuffer[0x47] &= 0xFDFF; wordBuffer[0x47] |= 0x0000;
                // Each word ends up holding only its slice: bits 0-9 in 0x49, bits 10-19 in 0x4A
                // and bits 20-23 in 0x4F. Checksum 0x123456 gives 0x056, 0x08D and 0x1.
                wordBuffer[0x49] &= 0xFC00; wordBuffer[0x49] = (checksum >> 0) & 0x3FF;
                wordBuffer[0x4A] &= 0xFC00; wordBuffer[0x4A] = (checksum >> 10) & 0x3FF;
                wordBuffer[0x4F] &= 0xFFF0; wordBuffer[0x4F] = (checksum >> 20) & 0xF;
            }

            // Both steps receive the patched buffer together with the same Config.
            OptionFactory.ClearRollingCode(OtpBuffer, Config);
            OptionFactory.ChangeTrimOffset(OtpBuffer, Config);
        }

        private static class IRSelectedCodeConverter
        {
            private static readonly Dictionary<IRSelectedCode, byte> COLLECTION = new Dictionary<IRSelectedCode, byte>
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

            private static IRSelectedCode DEFAULT_VALUE { get { return IRSelectedCode.NEC6122_0; } }

            internal static byte Convert(IRSelectedCode value)
            {
                // Codes missing from the table fall back to NEC6122_0, so the result stays within
                // 0x00 to 0x0F and the block offset stays within sixteen blocks.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }
        }
    }
}
