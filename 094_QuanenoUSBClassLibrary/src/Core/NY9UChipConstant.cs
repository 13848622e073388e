/*
 * Describes NY9U chips: where the code checksum and trim byte sit, which option byte is ignored on
 * compare, and the writers each chip supports. CalculateCodeChecksum reads the test-code flag and
 * three 10-bit fields from the ROM image. It packs those fields into one value, using NY9U162E's
 * checksum addresses for every chip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core;

internal class NY9UChipConstant : MicronsChipConstant
{
    public override DataMode DataMode { get; } = DataMode.WORD;

    public NY9UChipConstant() : base("N/A", "N/A", "NY9U_ICE") { }

    public override bool SupportCodeChecksum(Otp otp)
    {
        return true;
    }

    public override List<int> CodeChecksumAddress(Otp otp)
    {
        return new List<int>() { 0x0000_0092, 0x0000_0093, 0x0000_0094, 0x0000_0095, 0x0000_009E, 0x0000_009F };
    }

    public override CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
    {
        // Test code mode is on when bit 1 of byte 0x8F is clear, the reverse of TELTENIX.
        bool testCodeModeFunc = ((romData[0x0000_008F] & 0x02) >> 1) == 0;

        var checkAddress = CodeChecksumAddress(OtpManager.GetBody(OtpId.NY9U162E));
        // Each field is a low byte plus the low 2 bits of the next byte, giving 10 bits. For
        // example, 0xFF and 0x03 give 0x3FF.
        int crc1 = romData[checkAddress[0]] & 0x0000_00FF | (romData[checkAddress[1]] & 0x0000_0003) << 8;
        int crc2 = romData[checkAddress[2]] & 0x0000_00FF | (romData[checkAddress[3]] & 0x0000_0003) << 8;
        int checksum = romData[checkAddress[4]] & 0x0000_00FF | (romData[checkAddress[5]] & 0x0000_0003) << 8;

        // Packs crc1 into bits 0–9, crc2 into bits 10–19 and the low 4 bits of checksum into bits
        // 20–23. For example, crc1 = 0x3FF, crc2 = 0x001 and checksum = 0x5 give 0x5007FF.
        int checksumValue = (crc1 & 0X00_03FF) | ((crc2 & 0X00_03FF) << 10) | ((checksum & 0X00_000F) << 20);

        return new CodeChecksumResult(testCodeModeFunc, checksumValue);
    }

    public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
    {
        get
        {
            return new Dictionary<TrimOptionItem, TrimOption>
            {
                { TrimOptionItem.LowVolTemp, new((byte)8) },
                { TrimOptionItem.FR, new((byte)0) },
            };
        }
    }

    public override List<int> OtpTrimOffsetInByte(Otp otp)
    {
        return new List<int>() { 0x0000_0098 };
    }

    /// <summary>
    /// NY9U031A ignores byte 0x9B. Every other NY9U ignores byte 0x96. A mask of 0x00 ignores all
    /// bits.
    /// </summary>
    public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
    {
        if (otp.Id == OtpId.NY9U031A)
        {
            return new Dictionary<int, byte>
            {
                { 0x0000_009B, 0x00 }
            };
        }

        return new Dictionary<int, byte>
        {
            { 0x0000_0096, 0x00 }
        };
    }

    public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
    {
        List<DeviceType> supportList = new List<DeviceType>
        {
            DeviceType.SMART_WRITER_VERA,
        };

        // These command IDs add the VerC writer, and NY9U162E alone adds the NY8 VerB writer. Both
        // checks are independent, so a chip can gain both.
        if (new List<int>() { 0x0000_9001, 0x0000_9101 }.Contains(otp.CommandId)) //ID716
        {
            supportList.Add(DeviceType.OTP_WRITER_VERC);
        }

        if (otp.Id == OtpId.NY9U162E) //ID717-N
        {
            supportList.Add(DeviceType.NY8_OTP_WRITER_VERB);
        }

        return new SupportDeviceResult(device, supportList);
    }
}
