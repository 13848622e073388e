/*
 * Defines the chip settings for the Microns families: an abstract base that implements
 * IChipConstant with default answers, and subclasses for NX1, NX1EF, NY4, NY5, the class built
 * with NY5+ board names, and NY6, each overriding only what differs. Each subclass fixes its board
 * names through the base constructor. Checksum support works as a trio: SupportCodeChecksum says
 * whether to look, CodeChecksumAddress gives the ROM byte addresses, and CalculateCodeChecksum
 * reads those bytes from a ROM image into a CodeChecksumResult. Most collections are built anew
 * per call, but PresetRollingCodeAddress is one list held per instance.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    internal abstract class MicronsChipConstant : IChipConstant
    {
        /// <summary>
        /// The three names are get-only auto-properties of this base, so subclasses can set them
        /// only by passing them through this constructor.
        /// </summary>
        public MicronsChipConstant(string fdbBoardName, string evBoardName, string icName)
        {
            FdbBoardName = fdbBoardName;
            EvBoardName = evBoardName;
            IceName = icName;
        }

        /// <summary>
        /// The default trim offsets are the byte addresses 0x98 and 0x99 for every otp; NX1, NX1EF,
        /// NY4 and the NY5+ class replace them.
        /// </summary>
        public virtual List<int> OtpTrimOffsetInByte(Otp otp)
        {
            return new List<int>
            {
                0X98,
                0X99,
            };
        }

        public string FdbBoardName { get; }
        public string EvBoardName { get; }
        public string IceName { get; }
        public virtual bool SupportEnforeceProgram { get { return false; } }
        public virtual bool SupportSPIFlash { get; } = false;
        public virtual bool SupportTestCodeMode { get; } = false;
        public virtual bool OtpLicenseCompatible { get; } = false;
        public virtual bool UseMcuTrimConfig { get; } = false;
        /// <summary>
        /// Initialized once per instance, so every read returns the same list object; editing it
        /// changes what all later reads on that instance see.
        /// </summary>
        public virtual List<int> PresetRollingCodeAddress { get; } = new List<int>
        {
             0X1C,0X1D,0X1E,0X1F,
        };
        public virtual bool SupportRollingCode { get; } = true;

        /// <summary>
        /// Rombus width comes from the otp's FamilyInfo; when FamilyInfo is null the answer is 0
        /// instead of an exception.
        /// </summary>
        public virtual int RombusWidth(Otp otp)
        {
            if (otp.FamilyInfo != null)
            {
                return otp.FamilyInfo.RombusWidth;
            }
            return 0;
        }

        /// <summary>
        /// The default config size is 0 bytes; NX1 and NX1EF override this but return the same
        /// value.
        /// </summary>
        public virtual int OtpConfigSizeInByte(Otp otp)
        {
            return 0;
        }

        /// <summary>
        /// The default padding is 1; NX1 and NX1EF use 4.
        /// </summary>
        public virtual int OptionPaddingSize { get; } = 1;

        public virtual bool SupportCodeChecksum(Otp otp)
        {
            return false;
        }

        public virtual List<int> CodeChecksumAddress(Otp otp)
        {
            return new List<int>();
        }

        public virtual CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
        {
            return new CodeChecksumResult(false, 0);
        }

        /// <summary>
        /// (1 &lt;&lt; 20) - 1 is 0xFFFFF (1,048,575), the largest 20-bit value. NX1 raises it to
        /// the full 32-bit 0xFFFFFFFF, and NX1EF to 24 bits.
        /// </summary>
        public virtual uint MaxRollingCodeValue { get; } = (1 << 20) - 1;

        /// <summary>
        /// Reports half of buffer.Length for every otp and in both directions; for example, a
        /// buffer of length 0x1000 gives 0x800. isDownload is not consulted.
        /// </summary>
        public virtual long OtpBufferDataLength(IBuffer buffer, Otp otp, bool isDownload)
        {
            return buffer.Length / 2;
        }

        public abstract DataMode DataMode { get; }
        /// <summary>
        /// Built anew on each read, so changes to the returned dictionary are not kept; the default
        /// maps only VIHH, to offset 0x08.
        /// </summary>
        public virtual Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X08) }
                };
            }
        }

        public virtual Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
        {
            return new Dictionary<int, byte>();
        }

        public virtual bool SupportPWMAntiNoiseChange(Otp otp)
        {
            return false;
        }

        public virtual CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            return new CSIOTPCommand_VerC(kernel);
        }

        /// <summary>
        /// The default list always holds SMART_WRITER_VERA, OTP_WRITER_VERC and MULTI_OTP_WRITER,
        /// and adds OTP_WRITER only for NY5-generation otps. SupportDeviceResult then checks the
        /// active device against this list.
        /// </summary>
        public virtual SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA,
                DeviceType.OTP_WRITER_VERC,
                DeviceType.MULTI_OTP_WRITER
            };
            if (otp.Generation == ChipGeneration.NY5)
            {
                deviceTypeList.Add(DeviceType.OTP_WRITER);
            }
            return new SupportDeviceResult(device, deviceTypeList);
        }

        public virtual bool CheckOtpConfigCard(Otp otp)
        {
            return false;
        }

        public virtual bool IsPhaseOutChip(Otp otp)
        {
            return false;
        }

        public virtual bool SupportISP(Otp otp)
        {
            return false;
        }

        /// <summary>
        /// Both flags of the tuple are false by default, and chipData is not read.
        /// </summary>
        public virtual System.Tuple<bool, bool> ISP_Function(Otp otp, byte[] chipData)
        {
            return System.Tuple.Create(false, false);
        }

        public virtual bool SupportFTRamTest(Otp otp)
        {
            return false;
        }

        /// <summary>
        /// The default answer is the integer -1 cast to OtpId.
        /// </summary>
        public virtual OtpId AccordingMixedChip(Otp otp)
        {
            return (OtpId)(-1);
        }

        public virtual bool SupportMixedChipDownload(IBinFile binFile)
        {
            return false;
        }
    }

    /// <summary>
    /// NX1 moves the preset rolling-code bytes to 0x160–0x163, turns on SPI flash and license
    /// compatibility, pads options to 4, and lets rolling codes use all 32 bits.
    /// </summary>
    internal class NX1ChipConstant : MicronsChipConstant
    {
        public override List<int> PresetRollingCodeAddress { get; } =
            new List<int> { 0X160, 0X161, 0X162, 0X163 };
        public override bool SupportSPIFlash { get; } = true;
        public override bool OtpLicenseCompatible { get; } = true;
        public override int OptionPaddingSize { get; } = 4;
        public override uint MaxRollingCodeValue { get; } = 0xffffffff;

        public NX1ChipConstant() : base("NX1_FDB", "N/A", "NX1_COB")
        {
        }

        /// <summary>
        /// Four trim bytes, 0x178–0x17B, fixed for every NX1 otp.
        /// </summary>
        public override List<int> OtpTrimOffsetInByte(Otp otp)
        {
            return new List<int> { 0x178, 0x179, 0x17A, 0x17b };
        }

        public override DataMode DataMode { get; } = DataMode.BYTE;

        public override int OtpConfigSizeInByte(Otp otp)
        {
            return 0;
        }


        /// <summary>
        /// Three trim items replace the base's single VIHH entry, and the dictionary is rebuilt on
        /// every read.
        /// </summary>
        public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X03) },
                    { TrimOptionItem.TrmOsc, new TrimOption(0X02) },
                    { TrimOptionItem.TrmPll, new TrimOption(0X04) },
                };
            }
        }

        /// <summary>
        /// ICE_Man replaces the base's VerC and multi writer. Those two are added back only when
        /// the otp's CommandId is 0xA801, so an otp with CommandId 0xA802 supports just
        /// SMART_WRITER_VERA and ICE_Man.
        /// </summary>
        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA,
                DeviceType.ICE_Man,
            };
            int[] oldCommandIDList = { 0xA801 };
            if (oldCommandIDList.Contains(otp.CommandId))
            {
                deviceTypeList.Add(DeviceType.OTP_WRITER_VERC);
                deviceTypeList.Add(DeviceType.MULTI_OTP_WRITER);
            }
            return new SupportDeviceResult(device, deviceTypeList);
        }

        public override bool CheckOtpConfigCard(Otp otp)
        {
            // True only for the two config CP ids and the CP non-trim id; every other NX1 otp
            // reports false.
            return otp.Id == OtpId.NX1_CONFIG_CP_PASS || otp.Id == OtpId.NX1_CONFIG_CP_REPAIR || otp.Id == OtpId.NX1_CP_NON_TRIM;
        }

        public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
        {
            return new Dictionary<int, byte>()
            {
                { 0X17c, 0 },
                { 0X17d, 0 },
            };
        }
    }

    /// <summary>
    /// Follows NX1's settings with rolling-code bytes at 0x5F8–0x5FA, which caps the value at 24
    /// bits (0xFFFFFF). Checksum support is on for every otp.
    /// </summary>
    internal class NX1EFChipConstant : MicronsChipConstant
    {
        public override List<int> PresetRollingCodeAddress { get; } =
            new List<int>() { 0x5f8, 0x5f9, 0x5fa };
        public override bool SupportSPIFlash { get; } = true;
        public override bool OtpLicenseCompatible { get; } = true;
        public override int OptionPaddingSize { get; } = 4;
        public override uint MaxRollingCodeValue { get; } = 0xffffff;

        public NX1EFChipConstant() : base("NX1EF_FDB", "N/A", "NX1EF_COB")
        {
        }

        public override List<int> OtpTrimOffsetInByte(Otp otp)
        {
            return new List<int> { 0x5f4, 0x5f5 };
        }

        public override int OtpConfigSizeInByte(Otp otp)
        {
            return 0;
        }

        public override DataMode DataMode { get; } = DataMode.BYTE;

        public override bool SupportCodeChecksum(Otp otp)
        {
            return true;
        }

        public override List<int> CodeChecksumAddress(Otp otp)
        {
            return new List<int>()
            {
                0x5fc, 0x5fd, 0x5fe
            };
        }

        /// <summary>
        /// Protect becomes true as soon as a listed byte has its mask bit clear: bit 0 of 0x5E0,
        /// bit 4 of 0x5F0 or bit 7 of 0x5F5. The loop stops at the first such byte.
        /// </summary>
        public override CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
        {
            Dictionary<int, byte> antiNoiseProtect = new Dictionary<int, byte>();
            antiNoiseProtect.Add(0x5E0, 0x01);
            antiNoiseProtect.Add(0x5F0, 0x10);
            antiNoiseProtect.Add(0x5F5, 0x80);
            bool protect = false;
            foreach (var data in antiNoiseProtect)
            {
                if ((romData[data.Key] & data.Value) == 0)
                {
                    protect = true;
                    break;
                }
            }

            // The addresses are requested for the NX1EF_FW body, but this class's
            // CodeChecksumAddress ignores its argument, so they are always 0x5FC–0x5FE and romData
            // must reach index 0x5FE. The bytes are read little-endian: 0x11, 0x22 and 0x33 give
            // 0x332211.
            List<int> address = CodeChecksumAddress(OtpManager.GetBody(OtpId.NX1EF_FW));
            int value =
                romData[address[0]] |
                (romData[address[1]] << 8) |
                (romData[address[2]] << 16);

            return new CodeChecksumResult(protect, value);
        }

        public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X03) },
                    { TrimOptionItem.TrmOsc, new TrimOption(0X02) },
                    { TrimOptionItem.TrmPll, new TrimOption(0X04) },
                };
            }
        }

        /// <summary>
        /// Only SMART_WRITER_VERA and ICE_Man are listed, with no command-id exception like NX1's.
        /// </summary>
        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA,
                DeviceType.ICE_Man,
            };
            return new SupportDeviceResult(device, deviceTypeList);
        }

        /// <summary>
        /// NX1EF never reports a config card, whereas NX1 does for three ids.
        /// </summary>
        public override bool CheckOtpConfigCard(Otp otp)
        {
            return false;
        }

        public override Dictionary<int, byte> OptionCompareIgnoreAddress(Otp otp)
        {
            return new Dictionary<int, byte>()
            {
                { 0x5F7, 0xC0 },
            };
        }
    }

    /// <summary>
    /// Word-mode family whose checksum fields are packed from 10-bit pairs.
    /// </summary>
    internal class NY4ChipConstant : MicronsChipConstant
    {

        public NY4ChipConstant() : base("NY4_FDB", "NY4_EV_Board", "NY4_COB")
        {
        }

        /// <summary>
        /// Skip addresses are word addresses, and each becomes two byte offsets, so key 0x10 yields
        /// 0x20 and 0x21. Without OtpDownloadInformation the list is empty and GetChipSkipAddress
        /// is not called.
        /// </summary>
        public override List<int> OtpTrimOffsetInByte(Otp otp)
        {
            List<int> skipWordOffset = new List<int>();
            if (otp.OtpDownloadInformation == null)
                return skipWordOffset;

            foreach (var address in OtpUtils.GetChipSkipAddress(otp))
            {
                skipWordOffset.Add(address.Key * 2);
                skipWordOffset.Add(address.Key * 2 + 1);
            }
            return skipWordOffset;
        }

        public override DataMode DataMode { get; } = DataMode.WORD;

        public override bool SupportCodeChecksum(Otp otp)
        {
            return otp.Supports(OtpFunction.SecurityCode);
        }

        /// <summary>
        /// Six bytes, 0xBA–0xBF, but only when the otp supports SecurityCode; otherwise the list is
        /// empty.
        /// </summary>
        public override List<int> CodeChecksumAddress(Otp otp)
        {
            if (!otp.Supports(OtpFunction.SecurityCode))
                return new List<int>();

            return new List<int>
            {
                0xBA,
                0xBB,
                0xBC,
                0xBD,
                0xBE,
                0xBF,
            };
        }

        /// <summary>
        /// Protect is true when byte 0x3C has none of the bits in 0xA5 set, or when bit 0 of byte
        /// 0x3D is clear; the first match ends the loop.
        /// </summary>
        public override CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
        {
            Dictionary<int, byte> antiNoiseProtect = new Dictionary<int, byte>();
            antiNoiseProtect.Add(0x3C, 0xA5);
            antiNoiseProtect.Add(0x3D, 0x01);
            bool protect = false;
            foreach (var data in antiNoiseProtect)
            {
                if ((romData[data.Key] & data.Value) == 0)
                {
                    protect = true;
                    break;
                }
            }

            // The address list is taken from the NY4_FT32_256 body rather than from otp, so it
            // follows that body's SecurityCode support.
            List<int> address = CodeChecksumAddress(OtpManager.GetBody(OtpId.NY4_FT32_256));
            // Each address pair forms a 10-bit value: the first byte supplies bits 0–7, and the
            // two low bits of the next byte supply bits 8–9.
            int a1 = romData[address[0]] & 0xFF;
            int a2 = (romData[address[1]] & 0x03) << 8;
            int v1 = a1 | a2;

            int b1 = romData[address[2]];
            int b2 = (romData[address[3]] & 0x03) << 8;
            int v2 = b1 | b2;

            int c1 = romData[address[4]];
            int c2 = (romData[address[5]] & 0x03) << 8;
            int v3 = c1 | c2;

            // The three parts pack into 24 bits: v1 in bits 0–9, v2 in bits 10–19, and only the
            // low four bits of v3 in bits 20–23. Bytes FF 03 00 01 05 00 give v1 0x3FF, v2 0x100,
            // v3 0x5 and a value of 0x5403FF.
            int value = (v1 & 0x3ff) | ((v2 & 0x3ff) << 10) | ((v3 & 0xf) << 20);
            return new CodeChecksumResult(protect, value);
        }

        /// <summary>
        /// Lapis-generation otps get the NY4 Lapis command; all others get the plain VerC command.
        /// </summary>
        public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            if (otp.Generation == ChipGeneration.Lapis)
            {
                return new CSIOTPCommand_VerC_NY4_Lapis(kernel);
            }
            return new CSIOTPCommand_VerC(kernel);
        }

        /// <summary>
        /// Four writers are always listed; the fourth is OTP_WRITER for NY5-generation otps and
        /// Express_Pro for all others.
        /// </summary>
        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA,
                DeviceType.OTP_WRITER_VERC,
                DeviceType.MULTI_OTP_WRITER,
                otp.Generation == ChipGeneration.NY5 ? DeviceType.OTP_WRITER : DeviceType.Express_Pro
            };
            return new SupportDeviceResult(device, deviceTypeList);
        }
    }

    /// <summary>
    /// Word-mode family that keeps the base trim offsets, rolling-code settings and lack of a
    /// checksum; it differs in its VIHH offset of 0, its command choice and its device list.
    /// </summary>
    internal class NY5ChipConstant : MicronsChipConstant
    {
        public NY5ChipConstant() : base("NY5_FDB", "NY5_EV_Board", "NY5_COB")
        {
        }

        public override DataMode DataMode { get; } = DataMode.WORD;

        public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X00) },
                };
            }
        }

        /// <summary>
        /// Lapis otps share the NY56 Lapis command with NY6; others use plain VerC.
        /// </summary>
        public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            if (otp.Generation == ChipGeneration.Lapis)
            {
                return new CSIOTPCommand_VerC_NY56_Lapis(kernel);
            }
            return new CSIOTPCommand_VerC(kernel);
        }

        /// <summary>
        /// For NY5, OTP_WRITER and the multi writer are added. VerC is added only for the older
        /// command ids, with the two QUANENO NY5C ids left out.
        /// </summary>
        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>()
            {
                DeviceType.SMART_WRITER_VERA,
            };
            if (otp.Generation == ChipGeneration.NY5)
            {
                deviceTypeList.Add(DeviceType.OTP_WRITER);
                deviceTypeList.Add(DeviceType.MULTI_OTP_WRITER);
            }
            // VerC depends on CommandId and id, not on Generation, so a non-QUANENO otp with
            // CommandId 0x5801 gets VerC even outside the NY5 generation.
            int[] oldCommondPacketIDList =
            {
                0x5001,0x5002,0x5003,
                0x5004,0x5005,0x5006,
                0x500F,0x5801
            };
            if (oldCommondPacketIDList.Contains(otp.CommandId) && !(otp.Id == OtpId.NY5C_FT32_256_QUANENO || otp.Id == OtpId.NY5C_FT32_128_QUANENO))
            {
                deviceTypeList.Add(DeviceType.OTP_WRITER_VERC);
            }

            return new SupportDeviceResult(device, deviceTypeList);
        }
    }

    /// <summary>
    /// Settings for the class built with NY5+ board names: word mode, checksum always on at
    /// 0xD8–0xDD, VIHH at offset 0, and SMART_WRITER_VERA as the only writer.
    /// </summary>
    internal class IxbeZoChipConstant : MicronsChipConstant
    {
        public IxbeZoChipConstant() : base("NY5+_FDB", "NY5+_EV_Board", "NY5+_COB")
        {
        }

        /// <summary>
        /// Word skip addresses are doubled into byte pairs, so key 0x7 gives 0xE and 0xF; the list
        /// is empty when the otp has no OtpDownloadInformation.
        /// </summary>
        public override List<int> OtpTrimOffsetInByte(Otp otp)
        {
            List<int> skipWordOffset = new List<int>();
            if (otp.OtpDownloadInformation == null)
                return skipWordOffset;

            foreach (var address in OtpUtils.GetChipSkipAddress(otp))
            {
                skipWordOffset.Add(address.Key * 2);
                skipWordOffset.Add(address.Key * 2 + 1);
            }
            return skipWordOffset;
        }

        public override bool SupportCodeChecksum(Otp otp)
        {
            return true;
        }

        public override List<int> CodeChecksumAddress(Otp otp)
        {
            return new List<int>
            {
                0XD8,
                0XD9,
                0XDA,
                0XDB,
                0XDC,
                0XDD,
            };
        }

        /// <summary>
        /// Uses the same 10+10+4-bit packing as NY4, with protect bytes at 0x5E (mask 0xA5) and
        /// 0x5F (mask 0x01). The addresses are fixed at 0xD8–0xDD whatever body is passed, so
        /// romData must reach index 0xDD.
        /// </summary>
        public override CodeChecksumResult CalculateCodeChecksum(Otp otp, byte[] romData)
        {
            Dictionary<int, byte> antiNoiseProtect = new Dictionary<int, byte>();
            antiNoiseProtect.Add(0x5E, 0xA5);
            antiNoiseProtect.Add(0x5F, 0x01);
            bool protect = false;
            foreach (var data in antiNoiseProtect)
            {
                if ((romData[data.Key] & data.Value) == 0)
                {
                    protect = true;
                    break;
                }
            }

            List<int> address = CodeChecksumAddress(OtpManager.GetBody(OtpId.NY5C_FT32_128_AXIS));
            int a1 = romData[address[0]] & 0xFF;
            int a2 = (romData[address[1]] & 0x03) << 8;
            int v1 = a1 | a2;

            int b1 = romData[address[2]] & 0xFF;
            int b2 = (romData[address[3]] & 0x03) << 8;
            int v2 = b1 | b2;

            int c1 = romData[address[4]] & 0xFF;
            int c2 = (romData[address[5]] & 0x03) << 8;
            int v3 = c1 | c2;

            int value = (v1 & 0x3ff) | ((v2 & 0x3ff) << 10) | ((v3 & 0xf) << 20);
            return new CodeChecksumResult(protect, value);
        }

        public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>()
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X00) },
                };
            }
        }

        public override DataMode DataMode { get; } = DataMode.WORD;

        /// <summary>
        /// Returns null; the device list below never includes OTP_WRITER_VERC.
        /// </summary>
        public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            return null;
        }

        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA,
            };
            return new SupportDeviceResult(device, deviceTypeList);
        }

        /// <summary>
        /// FT RAM test support is read from the otp's HardwareBugs answer for FTRamTestSupport.
        /// </summary>
        public override bool SupportFTRamTest(Otp otp)
        {
            return otp.HardwareBugs(HardwareBug.FTRamTestSupport);
        }
    }

    internal class NY6ChipConstant : MicronsChipConstant
    {

        public NY6ChipConstant() : base("NY6_FDB", "NY6_EV_Board", "NY6_COB")
        {
        }

        public override DataMode DataMode { get; } = DataMode.WORD;

        public override Dictionary<TrimOptionItem, TrimOption> TrimOptionSetting
        {
            get
            {
                return new Dictionary<TrimOptionItem, TrimOption>
                {
                    { TrimOptionItem.VIHH, new TrimOption(0X03) },
                };
            }
        }

        /// <summary>
        /// NY6 uses the NY56 Lapis command for every generation.
        /// </summary>
        public override CSIOTPCommand_VerC GetCommandOtpWriterVerC(Otp otp, USBKernel kernel)
        {
            return new CSIOTPCommand_VerC_NY56_Lapis(kernel);
        }

        /// <summary>
        /// VerC is listed only for CommandId 0x6801. MULTI_OTP_WRITER is appended afterwards, so
        /// the order is SMART_WRITER_VERA, then VerC if present, then the multi writer.
        /// </summary>
        public override SupportDeviceResult SupportOTPDevice(Otp otp, IOTPDevice device)
        {
            List<DeviceType> deviceTypeList = new List<DeviceType>
            {
                DeviceType.SMART_WRITER_VERA,
            };
            int[] oldCommondPacketIDList = { 0x6801 };
            if (oldCommondPacketIDList.Contains(otp.CommandId))
            {
                deviceTypeList.Add(DeviceType.OTP_WRITER_VERC);
            }
            deviceTypeList.Add(DeviceType.MULTI_OTP_WRITER);
            return new SupportDeviceResult(device, deviceTypeList);
        }
    }
}
