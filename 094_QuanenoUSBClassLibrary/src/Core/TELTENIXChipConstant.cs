/*
 * Describes TELTENIX chips: trim byte offsets, a 3-byte code checksum, the test-code flag, the one
 * chip with a masked compare byte, and the writers allowed by command ID. CalculateCodeChecksum
 * reads the test-code state from the ROM image and builds a 24-bit little-endian checksum. It
 * reads that checksum from the addresses defined for TELTENIX080B. The full buffer length is
 * always used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core;

internal class TELTENIXChipConstant : MicronsChipConstant
{
    public override bool UseMcuTrimConfig { get; } = true;

    public TELTENIXChipConstant(): base("TELTENIX_FDB", "N/A", "TELTENIX_COB") { }

    /// <summary>
    /// No initializer, so DataMode is the enum's default value.
    /// </summary>
    public override DataMode DataMode { get; }

    public override bool SupportCodeChecksum(Otp otp)
    {
        return true;
    }

    public override List<int> OtpTrimOffsetInByte(Otp otp)
    {
        return new List<int>() { 0x0000_07A7, 0x0000_07A8 };
    }

    public override List<int> CodeChecksumAddress(Otp otp)
    {
        return new List<int>() { 0x0000_07F2, 0x0000_07F3, 0x0000_07F4 };
    }

    public override CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
    {
        // Test code mode is on when bit 7 of byte 0x799 is set.
        bool testCodeModeFunc = ((romData[0x0000_0799] & 0x0000_0080) >> 7) == 1;
        //test code結果
        if (romData[0x0000_07D8] == 0xFF)
        {
            // If byte 0x7D8 is erased to 0xFF, test code mode is reported off, whatever bit 7
            // says.
            testCodeModeFunc = false;
        }

        // Addresses come from TELTENIX080B for every chip in this family, so all TELTENIX parts share one
        // checksum location.
        var checkAddress = CodeChecksumAddress(OtpManager.GetBody(OtpId.TELTENIX080B));
        // Little-endian 24-bit value. For example, bytes 0x34, 0x12 and 0x00 give 0x001234.
        int checkAddressValue = romData[checkAddress[0]] |
                                romData[checkAddress[1]] << 8 |
                                romData[checkAddress[2]] << 16;

        return new CodeChecksumResult(testCodeModeFunc, checkAddressValue);
    }

    public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
    {
        // Only TELTENIX080F ignores bits at 0x78B; 0xDF masks out bit 5.
        if (otp.Id == OtpId.TELTENIX080F)
        {
            return new Dictionary<int, byte>()
            {
                { 0x0000_078B, 0xDF }
            };
        }

        return new Dictionary<int, byte>();
    }

    public override long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload) { return buffer.Length; }

    public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
    {
        get
        {
            return new Dictionary<TrimOptionItem, TrimOption>
            {
                { TrimOptionItem.LowVolTemp, new((byte)0) },
            };
        }
    }

    public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
    {
        // Every TELTENIX chip gets the smart writer and the MCU writer. Command ID 0x9500 also
        // adds the VerC writer.
        List<DeviceType> supportList = new List<DeviceType>
        {
            DeviceType.SMART_WRITER_VERA,
            DeviceType.MCU_Writer,
        };

        if (new List<int>() { 0x0000_9500 }.Contains(otp.CommandId))
        {
            supportList.Add(DeviceType.OTP_WRITER_VERC);
        }

        return new SupportDeviceResult(device, supportList);
    }
}
