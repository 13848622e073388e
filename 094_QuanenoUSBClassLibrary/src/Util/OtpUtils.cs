using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Quaneno.USBClassLibrary.Util
{
    /// <summary>
    /// Chip helpers of the OTP writers: chip recognition from the id the writer reads, trim
    /// counter and frequency conversion, the flag bits of the config block and the action flags.
    /// </summary>
    public static class OtpUtils
    {
        /// <summary>
        /// The trim counter counts periods of the writer's measuring clock: a counter of c stands
        /// for 1,000,000 / (c / 8 * 0.16666) Hz, so the same conversion turns a frequency into a
        /// counter and a counter into a frequency.
        /// </summary>
        public static int CalcTrimCounter(this double value)
        {
            if (value <= 0)
            {
                return 0;
            }
            return (int)(1000000D / (value / 8D * 0.16666));
        }

        public static int CalcTrimFrequency(int trimCount)
        {
            return CalcTrimCounter(trimCount);
        }

        /// <summary>
        /// The frequency the given percent above the target, e.g. 8,000,000 and 1 give 8,080,000.
        /// </summary>
        public static double GetTrimUpperBond(double frequency, double tolerance)
        {
            return frequency * (100D + tolerance) / 100D;
        }

        public static double GetTrimLowerBond(double frequency, double tolerance)
        {
            return frequency * (100D - tolerance) / 100D;
        }

        /// <summary>
        /// The tolerance (percent) of the high frequency trim the bin file asks for, 0 without one.
        /// </summary>
        public static double GetTrimToleranceHighFrequency(IOtpBuffer buffer, Otp chip)
        {
            return (buffer?.GetTrimFrequency(TrimType.HighFrequency) ?? buffer?.GetTrimFrequency(TrimType.MainTrim))?.Tolerance ?? 0D;
        }

        public static double GetTrimToleranceLowFrequency(IOtpBuffer buffer, Otp chip)
        {
            return buffer?.GetTrimFrequency(TrimType.LowFrequency)?.Tolerance ?? 0D;
        }

        /// <summary>
        /// The extra tolerance (percent) a verify allows beyond the trim tolerance: the
        /// "TRIM_VERIFY_TOLERANCE" option of the chip, 0 without it.
        /// </summary>
        public static int GetExtraVerifyTrimTolerance(Otp otp)
        {
            return otp?.OtpDownloadInformation != null && otp.OtpDownloadInformation.TryGetOption("TRIM_VERIFY_TOLERANCE", out int value) ? value : 0;
        }

        /// <summary>
        /// The chip of the bin file may be trimmed to the high frequency of the chip it is written
        /// to: both have the same IHRC trim information.
        /// </summary>
        public static bool TrimToleranceHighFrequencyVerify(Otp currentOtp, Otp otp)
        {
            return currentOtp?.OtpDownloadInformation?.IHRCTrimInformation == null
                || otp?.OtpDownloadInformation?.IHRCTrimInformation != null;
        }

        /// <summary>
        /// The body of the chip whose id the writer read: bytes 0-1 are chip id 0 and bytes 2-3
        /// chip id 1, little-endian. An MCP chip takes the SPI flash found beside it. An id that
        /// no body has gives the unknown body.
        /// </summary>
        public static Otp CombineOtpId(byte[] chipId, ISPIFlash spiFlash = null)
        {
            if (chipId == null || chipId.Length < 4)
            {
                return OtpManager.GetBody(OtpId.Unknown);
            }
            var id0 = BitConverter.ToUInt16(chipId, 0);
            var id1 = BitConverter.ToUInt16(chipId, 2);
            var otp = OtpManager.GetAllSupportBodies().FirstOrDefault(body => body.ChipId0 == id0 && body.ChipId1 == id1);
            if (otp == null)
            {
                return OtpManager.GetBody(OtpId.Unknown);
            }
            if (spiFlash != null)
            {
                otp.SPIFlash = spiFlash;
            }
            return otp;
        }

        /// <summary>
        /// The chip passed its CP test; a chip id read back as bytes carries it in bit 7 of byte 3.
        /// </summary>
        public static bool CheckCpPassBitChip(Otp otp)
        {
            return otp != null && otp.CpPassBit;
        }

        public static bool CheckCpPassBitChip(byte[] chipId)
        {
            return chipId != null && chipId.Length >= 4 && (chipId[3] & 0x80) == 0;
        }

        /// <summary>
        /// Whether the CP pass bit is left unchecked (the writers skip the CP probe).
        /// </summary>
        public static bool CheckCpVersion()
        {
            return false;
        }

        /// <summary>
        /// A writer's firmware is only updated with no chip in its socket.
        /// </summary>
        public static bool CheckChipExistBeforeFirmwareUpdate(IGetChip device)
        {
            if (device == null)
            {
                return false;
            }
            var result = device.GetChip(out Otp otp);
            return result.Success && otp != null && otp.Id != OtpId.Unknown;
        }

        public static bool ChipIsReleaseMode(byte data, Otp otp) => BitIsSet(data, otp?.FamilyInfo?.ReleaseModeBit);

        public static bool ChipIsReleaseMode(byte[] data, Otp otp) => BitIsSet(data, otp?.FamilyInfo?.ReleaseModeBit);

        public static bool OtpHasCodeChecksum(byte data, Otp otp) => BitIsSet(data, otp?.FamilyInfo?.CodeChecksumBit);

        public static bool OtpHasCodeChecksum(byte[] data, Otp otp) => BitIsSet(data, otp?.FamilyInfo?.CodeChecksumBit);

        public static bool OtpIsEnforceProgram(byte data, Otp otp) => BitIsSet(data, otp?.FamilyInfo?.EnforceProgramBit);

        public static bool OtpIsEnforceProgram(byte[] data, Otp otp) => BitIsSet(data, otp?.FamilyInfo?.EnforceProgramBit);

        /// <summary>
        /// The flag bit holds its enable value, in the byte itself or at its offset after the
        /// program area in a whole chip dump.
        /// </summary>
        private static bool BitIsSet(byte data, ISwReservedBit bit)
        {
            return bit != null && ((data >> bit.BitOffset) & 1) == bit.EnableValue;
        }

        private static bool BitIsSet(byte[] data, ISwReservedBit bit)
        {
            if (data == null || data.Length == 0 || bit == null)
            {
                return false;
            }
            var index = data.Length == 1 ? 0 : bit.AddressOffsetFromConfigBlockInByte;
            return index < data.Length && BitIsSet(data[index], bit);
        }

        /// <summary>
        /// The code checksum written in the chip: the high word then the low word, 24 bits.
        /// </summary>
        public static int GetOtpCodeChecksum(byte[] high, byte[] low, Otp otp)
        {
            var h = high[0] | high[1] << 8;
            var l = low[0] | low[1] << 8;
            return ((h << 16) | l) & 0xFFFFFF;
        }

        /// <summary>
        /// The code checksum in a chip dump, read at the checksum addresses of the chip.
        /// </summary>
        public static int GetOtpCodeChecksum(byte[] dumpData, Otp otp)
        {
            var addresses = otp.GetCodeChecksumAddress();
            var value = 0;
            for (int i = 0; i < addresses.Count && addresses[i] < dumpData.Length; i++)
            {
                value |= dumpData[addresses[i]] << (8 * i);
            }
            return value & 0xFFFFFF;
        }

        /// <summary>
        /// The rolling code value of the bytes read at the chip's rolling code addresses, the
        /// first byte the lowest, limited to the chip's largest value.
        /// </summary>
        public static int ConvertRollingCodeValue(byte[] bytes, Otp otp)
        {
            uint value = 0;
            for (int i = 0; i < bytes.Length && i < 4; i++)
            {
                value |= (uint)bytes[i] << (8 * i);
            }
            var max = otp.MaxRollingCodeValue();
            return (int)(max == 0 ? value : value & max);
        }

        /// <summary>
        /// The byte addresses of the rolling code of an NY8 chip: the addresses set in the bin
        /// file for a custom rolling code, else the preset ones of the family.
        /// </summary>
        public static List<int> GetNY8RollingCodeAddress(Otp otp, ConfigRollingCode configRollingCode)
        {
            var custom = configRollingCode?.CustomRollingCodeSetting?.AddressData;
            var words = custom != null && custom.Count > 0 ? custom : otp.Family.PresetRollingCodeAddress();
            return words.Select(address => address * 2).ToList();
        }

        /// <summary>
        /// Addresses the options of the chip take in its config block, with the mask of their bits.
        /// </summary>
        public static Dictionary<int, ushort> GetChipSkipAddress(Otp otp)
        {
            return Masks(otp?.OtpDownloadInformation?.Options);
        }

        /// <summary>
        /// Addresses the chip probe writes, with the mask of their bits.
        /// </summary>
        public static Dictionary<int, ushort> GetChipProbeSkipAddress(Otp otp)
        {
            return Masks(otp?.OtpDownloadInformation?.ChipProbeOptions);
        }

        private static Dictionary<int, ushort> Masks(IEnumerable<IOtpOption> options)
        {
            var result = new Dictionary<int, ushort>();
            foreach (var option in options ?? Enumerable.Empty<IOtpOption>())
            {
                result[option.Address] = (ushort)((result.TryGetValue(option.Address, out var mask) ? mask : 0) | option.Mask);
            }
            return result;
        }

        /// <summary>
        /// Byte offsets a compare of a chip dump leaves out: the trim bytes and the rolling code.
        /// </summary>
        public static List<int> OtpTrimAndRollingCodeOffset(Otp otp)
        {
            var offsets = new List<int>(otp.OtpTrimOffset());
            offsets.AddRange(otp.Family.PresetRollingCodeAddress().Select(address => address * 2));
            return offsets.Distinct().ToList();
        }

        /// <summary>
        /// The program area of the image, the rolling code bytes replaced by those given when the
        /// rolling code is not verified.
        /// </summary>
        public static byte[] BinProgramData(byte[] source, bool skipRollingCode, Dictionary<int, byte> rollingCodeData, int programSize)
        {
            var data = new byte[programSize];
            Buffer.BlockCopy(source, 0, data, 0, Math.Min(programSize, source.Length));
            if (skipRollingCode && rollingCodeData != null)
            {
                foreach (var item in rollingCodeData.Where(item => item.Key < programSize))
                {
                    data[item.Key] = item.Value;
                }
            }
            return data;
        }

        /// <summary>
        /// The option area of the image, which follows the program area, the ignored bytes
        /// replaced by those given.
        /// </summary>
        public static byte[] BinOptionData(Otp otp, byte[] source, int programSize, int optionSize, Dictionary<int, byte> ignoreAddress)
        {
            var data = new byte[optionSize];
            Buffer.BlockCopy(source, programSize, data, 0, Math.Max(0, Math.Min(optionSize, source.Length - programSize)));
            foreach (var item in ignoreAddress ?? new Dictionary<int, byte>())
            {
                if (item.Key < optionSize)
                {
                    data[item.Key] = item.Value;
                }
            }
            return data;
        }

        public static long BinProgramDataChecksum(byte[] source, bool skipRollingCode, Dictionary<int, byte> rollingCodeData, int programSize, IChecksumMethod method)
        {
            return method.DataChecksumCalculation(BinProgramData(source, skipRollingCode, rollingCodeData, programSize), 0);
        }

        public static long NY8BinOptionDataChecksum(Otp otp, byte[] source, int programSize, int optionSize, Dictionary<int, byte> ignoreAddress, IChecksumMethod method)
        {
            return method.DataChecksumCalculation(BinOptionData(otp, source, programSize, optionSize, ignoreAddress), 0);
        }

        /// <summary>
        /// The chip name as a writer shows it.
        /// </summary>
        public static string ConvertChipName(Otp chip)
        {
            return chip == null ? string.Empty : MessageFactory.Replace(chip.Id.GetDescription());
        }

        /// <summary>
        /// A chip name kept to the 8 characters the writer's display takes.
        /// </summary>
        public static string TruncateChipName(string chipName)
        {
            chipName = chipName ?? string.Empty;
            return chipName.Length > 8 ? chipName.Substring(0, 8) : chipName;
        }

        /// <summary>
        /// A message text of this library, filled with the arguments.
        /// </summary>
        public static string GetSourceMessage(MessageCode code, params object[] args)
        {
            return MessageFactory.GetMessage(code, args);
        }

        /// <summary>
        /// The protect step is asked for and the chip is already protected.
        /// </summary>
        public static bool OtpIsProtect(ActionType action, Otp otp, WriterConfigData config)
        {
            return otp != null && otp.IsProtected && !(config?.EnforceProgram ?? false)
                && (action & (ActionType.Program | ActionType.BlankCheck)) != 0;
        }

        public static bool SupportOtpAction(ActionType action)
        {
            return (action & (ActionType.BlankCheck | ActionType.Download | ActionType.Program | ActionType.Protect
                | ActionType.Verify | ActionType.TurnON | ActionType.RollingCode | ActionType.Program_RollingCode
                | ActionType.Clear_ProgramConfig | ActionType.MTP_Erase)) != 0;
        }

        public static bool SupportExternalMemoryAction(ActionType action)
        {
            return (action & (ActionType.External_Download | ActionType.External_Erase | ActionType.External_BlankCheck
                | ActionType.External_Program | ActionType.External_Verify)) != 0;
        }

        /// <summary>
        /// The action flags of the enabled steps of a device action.
        /// </summary>
        public static ActionType GetActionType(DeviceAction deviceAction)
        {
            ActionType action = 0;
            var chip = deviceAction.ChipAction;
            if (chip.Enable)
            {
                if (chip.BlankCheck) action |= ActionType.BlankCheck;
                if (chip.Program) action |= ActionType.Program;
                if (chip.Verify) action |= ActionType.Verify;
                if (chip.Protect) action |= ActionType.Protect;
                if (chip.ProgramRollingCodeOnly) action |= ActionType.Program_RollingCode;
                if (chip.MtpErase) action |= ActionType.MTP_Erase;
            }
            var memory = deviceAction.ExternalMemoryAction;
            if (memory.Enable)
            {
                if (memory.Erase) action |= ActionType.External_Erase;
                if (memory.BlankCheck) action |= ActionType.External_BlankCheck;
                if (memory.Program) action |= ActionType.External_Program;
                if (memory.Verify) action |= ActionType.External_Verify;
            }
            return action;
        }

        /// <summary>
        /// The chip mode and the external memory mode of the action flags, as the writer takes
        /// them.
        /// </summary>
        public static (short chipAction, short memoryAction) ActionTypeConvert(ActionType action)
        {
            var deviceAction = new DeviceAction(action);
            return ((short)deviceAction.ChipAction.Mode, (short)deviceAction.ExternalMemoryAction.Mode);
        }

        /// <summary>
        /// The SPI flash parts the writer may find beside the chip: the one of the chip, else
        /// every part the bin file can be written to.
        /// </summary>
        public static List<ISPIFlash> GetQuanenoSpiFlash(IBinFile binFile, Otp otp)
        {
            if (otp?.SPIFlash != null)
            {
                return new List<ISPIFlash> { otp.SPIFlash };
            }
            return SPIFlashManager.GetAllSpiFlashes().ToList();
        }

        /// <summary>
        /// The EEPROM data of the bin file, empty without.
        /// </summary>
        public static byte[] GetEEPROMData(Otp otp, IBinFile binFile, WriterConfigData config)
        {
            var result = binFile?.GetRawData(RawDataType.EEPROM);
            return result != null && result.Ok && result.Buffer != null ? result.Buffer.ToArray() : new byte[0];
        }

        /// <summary>
        /// The ids that may be written with the image of the chip: its group.
        /// </summary>
        public static List<OtpId> GetCompatibleProgramGroup(Otp otp)
        {
            return OtpManager.GetRealSameGroup(otp.Id);
        }

        /// <summary>
        /// The bodies the image may be written to: the chip itself and, when the licence allows
        /// it, the other revisions of its id.
        /// </summary>
        public static List<Otp> OtpLicenseSupportList(IBinFile binFile, Otp currentOtp, List<string> licenseIds, bool permitAllRevision)
        {
            var list = new List<Otp> { currentOtp };
            if (permitAllRevision)
            {
                list.AddRange(OtpManager.GetBodies(currentOtp.Id).Where(body => body.Revision != currentOtp.Revision));
            }
            return list;
        }

        /// <summary>
        /// The bodies of the chip's group that the bin file has a buffer for.
        /// </summary>
        public static BinBufferResult SupportOtpCompatible(Otp otp, IBinFile binFile, WriterConfigData config, out List<Otp> otps)
        {
            otps = new List<Otp>();
            var result = binFile.GetOtpBuffer(otp.Id, otp.Revision, config);
            if (!result.Ok)
            {
                return result;
            }
            foreach (var id in GetCompatibleProgramGroup(otp))
            {
                var body = OtpManager.GetBody(id);
                if (binFile.GetOtpBuffer(body.Id, body.Revision, config).Ok)
                {
                    otps.Add(body);
                }
            }
            return result;
        }

        /// <summary>
        /// The bin file to write to the chip: the given one when it is for this chip (Item3 false:
        /// not a template).
        /// </summary>
        public static Tuple<IDeviceResult, IBinFile, bool> GetChipTemplateBin(IBinFile sourceBinFile, OtpId otpId, Otp otp, IDevice device)
        {
            if (sourceBinFile == null || sourceBinFile.Chip.OtpPN != otp.Id)
            {
                return Tuple.Create<IDeviceResult, IBinFile, bool>(new OTPDeviceResult(MessageCode.BIN_NOT_MATCH_CHIP, device.DeviceName, otp, false), null, false);
            }
            return Tuple.Create<IDeviceResult, IBinFile, bool>(new OTPDeviceResult(MessageCode.SUCCESS, device.DeviceName, otp, true), sourceBinFile, false);
        }
    }
}
