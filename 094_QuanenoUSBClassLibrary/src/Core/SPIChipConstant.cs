/*
 * Implements the chip-constant contract for SPI flash parts with fixed answers. Checksum, ISP,
 * mixed-chip, phase-out and config-card queries all report unsupported. The config size is 0,
 * there are no trim offsets, and the full buffer length is used. The members declared virtual can
 * be overridden by subclasses: trim config use, data mode, ignored compare addresses, the VerC
 * command, the device list and ISP support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.Core;

internal class SPIChipConstant : IChipConstant
{
    /// <summary>
    /// Auto-properties without initializers return false or the enum default.
    /// </summary>
    public bool SupportRollingCode { get; }
    public bool SupportEnforeceProgram => false;
    public List<int> OtpTrimOffsetInByte(Otp otp) { return new List<int>(); }
    /// <summary>
    /// There is no config block, so the size is 0.
    /// </summary>
    public int OtpConfigSizeInByte(Otp otp) { return 0; }
    public bool SupportTestCodeMode { get; }
    public bool OtpLicenseCompatible { get; }
    public virtual bool UseMcuTrimConfig { get; }
    public virtual DataMode DataMode { get; }
    /// <summary>
    /// Returns the family's width, or 0 when FamilyInfo is null.
    /// </summary>
    public int RombusWidth(Otp otp)
    {
        if (otp.FamilyInfo != null)
        {
            return otp.FamilyInfo.RombusWidth;
        }

        return default;
    }

    public bool SupportCodeChecksum(Otp otp)
    {
        return false;
    }

    public List<int> CodeChecksumAddress(Otp otp)
    {
        return new List<int>();
    }

    public CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
    {
        return new CodeChecksumResult(false, 0);
    }

    public virtual Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
    {
        return new Dictionary<int, byte>();
    }

    public long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload)
    {
        return buffer.Length;
    }

    public string FdbBoardName { get; } = "SPI Flash";
    public string EvBoardName { get; } = "SPI Flash";
    public string IceName { get; } = "SPI Flash";
    public bool SupportPWMAntiNoiseChange(Otp otp)
    {
        return false;
    }

    public virtual CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
    {
        return new CSIOTPCommand_VerC(kernel);
    }

    /// <summary>
    /// SPI flash can be written by the smart writer, the VerC writer or the ICE device.
    /// </summary>
    public virtual SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
    {
        List<DeviceType> supportList = new List<DeviceType>
        {
            DeviceType.SMART_WRITER_VERA,
            DeviceType.OTP_WRITER_VERC,
            DeviceType.ICE_Man,
        };

        return new SupportDeviceResult(device, supportList);
    }

    public bool CheckOtpConfigCard(Otp otp)
    {
        return false;
    }

    public bool IsPhaseOutChip(Otp otp)
    {
        return false;
    }

    public virtual bool SupportISP(Otp otp)
    {
        return false;
    }

    public Tuple<bool, bool> ISP_Function(Otp otp, byte[] chipData)
    {
        return new Tuple<bool, bool>(false, false);
    }

    public bool SupportFTRamTest(Otp otp)
    {
        return false;
    }

    public OtpId AccordingMixedChip(Otp otp)
    {
        return OtpId.Unavailable;
    }

    public bool SupportMixedChipDownload(IBinFile binFile)
    {
        return false;
    }

    /// <summary>
    /// Every chip shares one empty list here, created once per instance.
    /// </summary>
    public List<int> PresetRollingCodeAddress { get; } = new List<int>();
    public bool SupportSPIFlash { get; } = true;
    public int OptionPaddingSize { get; } = 1;
    /// <summary>
    /// Allows rolling codes of up to 20 bits, that is 1,048,575.
    /// </summary>
    public uint MaxRollingCodeValue { get; } = 0x000F_FFFF;
    /// <summary>
    /// Unlike the subclass getters, this dictionary is created once, so every caller gets the same
    /// instance.
    /// </summary>
    public Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting { get; } = new Dictionary<TrimOptionItem, TrimOption>();
}
