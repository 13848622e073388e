/*
 * Describes NY9T chips: word-wide data mode, board names, one option-compare byte that is fully
 * ignored, and buffer length rules. The writers allowed for each chip depend on its command ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Quaneno.USBClassLibrary.Core;

using Quaneno.Bin.Core;
using Quaneno.Core;

internal class NY9TChipConstant: MicronsChipConstant
{
    public override DataMode DataMode { get; } = DataMode.WORD;

    public NY9TChipConstant(): base("NY9T_FDB", "N/A", "NY9T_COB"){}

    public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
    {
        // A mask of 0x00 ignores every bit of byte 0x78.
        return new Dictionary<int, byte>
        {
            { 0x0000_0078, 0x00 }
        };
    }

    public override long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload)
    {
        // NY9T161E counts the full buffer length. Every other NY9T counts half, whether or not it
        // is a download.
        if (otp.Id == OtpId.NY9T161E)
        {
            return buffer.Length;
        }

        return buffer.Length / 2;
    }

    public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
    {
        List<DeviceType> supportList = new List<DeviceType>
        {
            DeviceType.SMART_WRITER_VERA,
        };

        // Only these two command IDs add the VerC and multi-OTP writers. Every NY9T gets the smart
        // writer.
        if (new List<int>(){ 0x0000_9A01, 0x0000_9B01 }.Contains(otp.CommandId)) //ID716
        {
            supportList.Add(DeviceType.OTP_WRITER_VERC);
            supportList.Add(DeviceType.MULTI_OTP_WRITER);
        }

        return new SupportDeviceResult(device, supportList);
    }
}
