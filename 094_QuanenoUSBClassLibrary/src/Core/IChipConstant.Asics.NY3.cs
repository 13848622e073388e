/*
 * Holds the chip settings for the NY3 ASICS families. NY3AChipConstant serves the original NY3:
 * its compare-ignore entries vary by otp id, and it supports no writer. NY3BChipConstant is shared
 * by several families that differ only in the board names passed to its constructor. NY3B derives
 * trim offsets from the otp's skip addresses, picks the VerC command by generation, and reads a
 * 24-bit code checksum whose byte addresses and packing depend on whether the generation is NY3 or
 * LapisB.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Core
{
    internal class NY3AChipConstant : AsicsChipConstant
    {

        public override string FdbBoardName { get { return "NY3_FDB"; } }
        public override string EvBoardName { get { return "NY3_EV_Board"; } }
        public override DataMode DataMode { get; } = DataMode.BYTE;
        public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
        {
            // Only three otp ids get an ignore entry, and the two GRAM ids share one; any other id
            // gets an empty dictionary.
            switch (otp.Id)
            {
                case OtpId.NY3A_FT32_INFORMATION:
                    return new Dictionary<int, byte>
                    {
                        { 0X21A, 0X00 },
                    };
                case OtpId.NY3A_FTDISP_TW32_GRAM8_16BT:
                case OtpId.NY3A_GRAM32_16BIT:
                    return new Dictionary<int, byte>
                    {
                        { 0X2130, 0X00 },
                    };
                default:
                    return new Dictionary<int, byte>();
            }
        }

        /// <summary>
        /// The list is empty, so Support is false for every device and the not-supported message
        /// reports that no device supports the otp.
        /// </summary>
        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            return new SupportDeviceResult(device, new List<DeviceType>());
        }
    }

    internal class NY3BChipConstant : AsicsChipConstant
    {

        internal NY3BChipConstant(string fdbBoardName, string evBoardName)
        {
            FdbBoardName = fdbBoardName;
            EvBoardName = evBoardName;
        }

        public override string FdbBoardName { get; }
        public override string EvBoardName { get; }
        public override DataMode DataMode { get; } = DataMode.BYTE;
        /// <summary>
        /// Skip-address keys are used as byte offsets unchanged. An otp without
        /// OtpDownloadInformation gets an empty list, and GetChipSkipAddress is not called for it.
        /// </summary>
        public override List<int> OtpTrimOffsetInByte(Otp otp)
        {
            List<int> skipOffset = new List<int>();
            if (otp.OtpDownloadInformation == null)
                return skipOffset;

            foreach (var address in OtpUtils.GetChipSkipAddress(otp))
            {
                skipOffset.Add(address.Key);
            }
            return skipOffset;
        }

        public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X08) }
                };
            }
        }

        /// <summary>
        /// Lapis otps get the NY3 Lapis command; every other generation, LapisB included, gets the
        /// plain NY3 command.
        /// </summary>
        public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            if (otp.Generation == ChipGeneration.Lapis)
            {
                return new CSIOTPCommand_VerC_NY3_Lapis(kernel);
            }
            return new CSIOTPCommand_VerC_NY3(kernel);
        }

        public override bool SupportPWMAntiNoiseChange(Otp otp)
        {
            return otp.Generation == ChipGeneration.Lapis;
        }

        public override bool SupportCodeChecksum(Otp otp)
        {
            return otp.Supports(OtpFunction.SecurityCode);
        }

        /// <summary>
        /// Checksum addresses require SecurityCode support and then depend on generation: three
        /// bytes for NY3, five for LapisB, and none for any other generation such as Lapis.
        /// </summary>
        public override List<int> CodeChecksumAddress(Otp otp)
        {
            if (!otp.Supports(OtpFunction.SecurityCode))
                return new List<int>();

            if (otp.Generation == ChipGeneration.NY3)
                return new List<int>
                {
                    0x7FD,
                    0x7FE,
                    0x7FF,
                };

            if (otp.Generation == ChipGeneration.LapisB)
                return new List<int>
                {
                    0x2d,
                    0x2e,
                    0x2f,
                    0x30,
                    0x31,
                };

            return new List<int>();
        }

        /// <summary>
        /// The addresses come from CodeChecksumAddress, so each branch indexes exactly as many
        /// entries as that generation lists.
        /// </summary>
        public override CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
        {
            if (!otp.Supports(OtpFunction.SecurityCode))
                return new CodeChecksumResult(false, 0);

            List<int> address = CodeChecksumAddress(otp);
            if (otp.Generation == ChipGeneration.NY3)
            {

                // The flag is true when bit 0 of byte 0x7FC is clear. The three bytes form a
                // little-endian value, so 0x12, 0x34 and 0x56 give 0x563412.
                bool isChecksum = ((romData[0X7FC] & 0X01) == 0);
                int value =
                    romData[address[0]] |
                    (romData[address[1]] << 8) |
                    (romData[address[2]] << 16);
                return new CodeChecksumResult(isChecksum, value);
            }

            if (otp.Generation == ChipGeneration.LapisB)
            {
                // LapisB keeps only the high nibble of each of the first four bytes, as bits 0–15,
                // and the whole fifth byte as bits 16–23. For example, 0x1A, 0x2B, 0x3C, 0x4D and
                // 0x56 give 0x564321; the flag is always true here.
                int v1 = (romData[address[0]] & 0xF0) >> 4;
                int v2 = (romData[address[1]] & 0xF0) >> 4;
                int v3 = (romData[address[2]] & 0xF0) >> 4;
                int v4 = (romData[address[3]] & 0xF0) >> 4;
                byte v5 = romData[address[4]];
                int value = v1 | (v2 << 4) | (v3 << 8) | (v4 << 12) | (v5 << 16);
                return new CodeChecksumResult(true, value);
            }

            // Generations with no address list report no checksum and a value of 0.
            return new CodeChecksumResult(false, 0);
        }
    }
}
