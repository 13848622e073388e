/*
 * Describes NY8A and NY8B chips: config size, ROM bus width, checksum location, which bytes to
 * ignore when comparing options, ISP flag decoding, the phase-out list, and mixed-chip pairing.
 * Several members branch on ChipGeneration.NY8B. Mixed-chip support maps a body to its partner
 * through MixedChipTable. Download support is confirmed only when a buffer for that partner can be
 * built from the bin file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.Core;

internal class NY8AChipConstant: MicronsChipConstant
{
    public override bool SupportTestCodeMode { get; } = true;
    public override bool UseMcuTrimConfig { get; } = true;
    public override DataMode DataMode { get; } = DataMode.WORD;

    /// <summary>
    /// IsPhaseOutChip reports true only for IDs in this list.
    /// </summary>
    private List<OtpId> PhaseOutChipList { get; } = new List<OtpId>() { OtpId.NY8A051F, OtpId.NY8A051E, OtpId.NY8A051G, OtpId.NY8A051H, OtpId.NY8A051J, OtpId.NY8A056B, OtpId.NY8A056D, OtpId.NY8A056E };
    /// <summary>
    /// Maps a body ID to its mixed partner. AccordingMixedChip and SupportMixedChipDownload both
    /// look up this table.
    /// </summary>
    private Dictionary<OtpId, OtpId> MixedChipTable { get; } = new Dictionary<OtpId, OtpId>()
    {
        { OtpId.NY8A056B, OtpId.NY8A056H },
        { OtpId.NY8A053D, OtpId.NY8A053H },
        { OtpId.NY8A053E, OtpId.NY8A053J },
    };

    public NY8AChipConstant() : base("N/A", "N/A", "NY8_ICE") { }

    public override List<int> OtpTrimOffsetInByte(Otp otp) { return new List<int>(); }

    public override int OtpConfigSizeInByte(Otp otp)
    {
        if (otp.Generation == ChipGeneration.NY8B)
        {
            return 64;
        }

        return 32;
    }

    public override bool SupportEnforeceProgram => true;

    /// <summary>
    /// Returns 16 for NY8B, otherwise the family's width, and 0 when FamilyInfo is null.
    /// </summary>
    public override int RombusWidth(Otp otp)
    {
        if (otp.Generation == ChipGeneration.NY8B)
        {
            return 16;
        }

        if (otp.FamilyInfo != null)
        {
            return otp.FamilyInfo.RombusWidth;
        }

        return default;
    }

    public override bool SupportCodeChecksum(Otp otp)
    {
        return true;
    }

    public override List<int> CodeChecksumAddress(Otp otp)
    {
        // The four checksum bytes are the last four before this address. For example, a
        // RomSizeInByte of 4096 gives 4092 to 4095. For NY8B the address is the end of the config
        // block instead.
        int address = otp.RomSizeInByte;

        if (otp.Generation == ChipGeneration.NY8B)
        {
            address = otp.RomWithOcdSize + ChipInformationService.OtpConfigSizeInByte(otp);
        }

        return new List<int>() { address - 4, address - 3, address - 2, address - 1 };
    }

    public override long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload)
    {
        if (isDownload)
        {
            // A download uses the full buffer length. Other uses count half of it, matching the
            // word-wide data mode.
            return buffer.Length;
        }

        return buffer.Length / 2;
    }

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

    /// <summary>
    /// Builds a byte-address to mask map. Each skip-table key is a word index, so it is doubled,
    /// and the inverted 16-bit value is split into a low-byte mask and a high-byte mask. For
    /// example, a value of 0x00F0 inverts to 0xFF0F, giving 0x0F at the address and 0xFF at the
    /// next one.
    /// </summary>
    public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
    {
        var skipTable = OtpUtils.GetChipSkipAddress(otp);
        var configSize = ChipInformationService.OtpConfigSize(otp);
        var result = new Dictionary<int, byte>();
        foreach (var pair in skipTable)
        {
            int address = pair.Key * 2;
            // Entries beyond the config size are dropped. The test uses <=, so an address equal to
            // configSize is kept.
            if (address <= configSize)
            {
                result.Add(address, (byte)(~(pair.Value) & 0X00FF));
                result.Add(address + 1, (byte)((~(pair.Value) & 0XFF00) >> 8));
            }
        }

        // The rolling-code bit is cleared in the mask. For example, a BitOffset of 3 gives ~0x08,
        // which is 0xF7. The null-forgiving operator assumes FamilyInfo is set, otherwise a
        // NullReferenceException is thrown.
        int rollingCodeAddress = otp.FamilyInfo!.RollingCode.AddressOffsetFromConfigBlockInByte;
        byte valueByte = (byte)~(0x0001 << otp.FamilyInfo!.RollingCode.BitOffset);

        if (result.ContainsKey(rollingCodeAddress))
        {
            // If a skip entry already covers this address, the masks are ANDed so both sets of
            // ignored bits stay cleared.
            result[rollingCodeAddress] = (byte)(result[rollingCodeAddress] & valueByte);
        }
        else
        {
            result.Add(rollingCodeAddress, valueByte);
        }

        return result;
    }

    public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
    {
        return new CSIOTPCommand_VerC_NY8(kernel);
    }

    public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
    {
        List<DeviceType> supportList = new List<DeviceType>
        {
            DeviceType.NY8_OTP_WRITER_VERB,
            DeviceType.MCU_Writer,
        };

        return new SupportDeviceResult(device, supportList);
    }

    public override bool IsPhaseOutChip(Otp otp)
    {
        return PhaseOutChipList.Contains(otp.Id);
    }

    public override bool SupportISP(Otp otp)
    {
        // Looks up the mask-ROM body by the OTP ID's name and checks its ISP capability.
        return MaskRomManager.GetBody(otp.Id.ToString()).Supports(HardwareFunction.ISP);
    }

    public override Tuple<bool, bool> ISP_Function(Otp otp, byte[] chipData)
    {
        if (!SupportISP(otp))
        {
            return new Tuple<bool, bool>(false, false);
        }

        // The flag byte is 31 bytes past the end of the ROM including its OCD area.
        int byteIndex = otp.RomWithOcdSize + 30 + 1;

        try
        {
            if (chipData.Length < byteIndex)
            {
                return new Tuple<bool, bool>(false, false);
            }

            // ISP is reported on only when both top bits (0xC0) of the flag byte are set. An index
            // past the array end throws inside the try, and the catch turns that into (false,
            // false).
            bool function = (chipData[byteIndex] & 0xC0) == 0xC0;
            return new Tuple<bool, bool>(true, function);
        }
        catch (Exception)
        {
            return new Tuple<bool, bool>(false, false);
        }
    }

    public override OtpId AccordingMixedChip(Otp otp)
    {
        if (!MixedChipTable.ContainsKey(otp.Id))
        {
            return OtpId.Unavailable;
        }

        return MixedChipTable[otp.Id];
    }

    public override bool SupportMixedChipDownload(IBinFile binFile)
    {
        if (binFile is null)
        {
            return false;
        }

        // The lookup key is the bin file's chip part number.
        if (!MixedChipTable.ContainsKey(binFile.Chip.OtpPN))
        {
            return false;
        }

        // A default WriterConfigData is used. The result reflects only whether a buffer for the
        // partner body can be obtained.
        var buffer = Util.BinFileFactory.GetBuffer(OtpManager.GetBody(MixedChipTable[binFile.Chip.OtpPN]), binFile, new WriterConfigData(), out var _);
        return buffer.Ok;
    }
}
