/*
 * Drives one USB programmer model: it reports the model's identity, firmware and feature switches
 * to SmartWriterBase, reads chip and SPI flash data from the device, and builds the two binary
 * blocks used for programming. Every device read first checks DeviceExist, then claims Kernel's
 * download flag and releases it in a finally block, so an operation started while another holds
 * the flag returns DEVICE_IS_BUSY. Failures come back as device results, and out parameters are
 * preset so they are set on every path. GenerateOptionTableData and GenerateProgramConfig fill
 * fixed byte offsets in a MemoryStream in BitConverter's byte order. Seeking past the end leaves
 * zero bytes in the gaps.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Implements IGetSPIFlash through GetSPIFlash; the overridden properties tell SmartWriterBase
    /// which features this model has and which firmware image it carries.
    /// </summary>
    public class SmartWriterA : SmartWriterBase, IGetSPIFlash
	{
        /// <summary>
        /// Identity handed to the base constructor below.
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid(0x7AF51102, 0xB6FA, 0x4AE9, 0x81, 0x4E, 0x11, 0x14, 0x38, 0xCD, 0xFD, 0x45);
        public override string HardwareID { get; } = "VID_0097&PID_FF0C";
        public override string DeviceName { get; } = MessageFactory.Replace(EnumEx.GetDescription(DeviceType.SMART_WRITER_VERA));
        public override DeviceType Type => DeviceType.SMART_WRITER_VERA;
        internal override bool SupportVddCheck { get; } = false;
        /// <summary>
        /// CurrentFirmwareVersion returns this same number through its override.
        /// </summary>
        public static int CurrentFirmware => 0x209;
        /// <summary>
        /// True, so ReadOtpChipInformation rejects a chip whose CP pass bit reads false before it
        /// reads anything else.
        /// </summary>
        internal override bool SupportCheckCpPassBit { get; } = true;
        internal override int CurrentFirmwareVersion { get; } = CurrentFirmware;
        protected override ExternalMemoryType SupportExternalMemoryType { get; } = ExternalMemoryType.AllAreaProgram;
        internal override byte[] FirmwareData { get; } = Properties.Resources.smart_writer_a_firmware;
        public static string VID_PID_Old { get; } = "VID_0097&PID_0D11";

        /// <summary>
        /// Name takes the resolved DeviceName once the base constructor has run; autoUpdateFirmware
        /// is passed on unchanged.
        /// </summary>
        public SmartWriterA(IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true) : base(CLASS_ID, writingTimeAction, autoUpdateFirmware)
        {
            Name = DeviceName;
        }

        /// <summary>
        /// Loads the older firmware image only when RecallWritingTimes returns true. When it
        /// returns false nothing is downloaded and the method still reports true, so a true result
        /// does not by itself mean a downgrade took place.
        /// </summary>
        public bool DowngradeFirmware(bool isShowUI = true)
        {
            if (RecallWritingTimes())
            {
                return DownloadFirmware(Properties.Resources.smart_writer_a_old_firmware, isShowUI, true, 800);
            }

            return true;
        }

        /// <summary>
        /// Rejects a chip only when it both lacks OtpDownloadInformation and is not an SPI flash
        /// part; SPI flash chips pass without download information.
        /// </summary>
        internal override bool CheckDownloadInformation(Otp otp)
        {
            if ((otp.OtpDownloadInformation == null) && (otp.Family != ChipFamily.SPI_FLASH))
            {
                return false;
            }

            return true;
        }

        public override IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo)
        {
            // otpChipInfo starts null so every failure path leaves it null; only the two SUCCESS
            // paths assign it.
            otpChipInfo = null;
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            // The flag is claimed only after the existence check. The finally below releases it,
            // and the two early returns above it never enter the try, so they do not release a
            // flag they never took.
            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            try
            {
                // (OtpId)(-1) is the "no chip" value here: the Id check below treats a result
                // still carrying -1 as no OTP found and falls back to probing the SPI flash.
                GetChipResult result = GetOtp((OtpId)(-1));
                Otp otp = result.Otp;
                if (SupportCheckCpPassBit && !result.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == (OtpId)(-1))
                {
                    // The first two ID bytes pick the flash entry. Any description other than
                    // "UNKNOWN" counts as a recognised part and is reported with zero checksums
                    // and no OTP code checksum.
                    byte[] spiFlashId = Command.ReadSpiFlashId();
                    ISPIFlash spiFlash = SPIFlashManager.GetSpiFlash(spiFlashId[0], spiFlashId[1]);
                    if (spiFlash.Description != "UNKNOWN")
                    {
                        otpChipInfo = new OtpChipInformation(otp, spiFlash, 0, 0, false, false, false, true, -1);
                        return CreateDeviceResult(MessageCode.SUCCESS, true);
                    }

                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }

                var supportCodeChecksum = ChipInformationService.SupportCodeChecksum(otp);
                bool hasCodeChecksum = false;
                var codeChecksum = 0;
                if (supportCodeChecksum)
                {
                    // The read length runs 0x10 past the highest checksum address. For example, a
                    // highest address of 0x3FF0 gives 0x4000.
                    int checkCodeAddressSum = ChipInformationService.GetCodeChecksumAddress(otp).Max() + 0x10;
                    
                    var uploadData = Command.UploadOtpData(checkCodeAddressSum, otp, 0x21);
                    var checksumResult = ChipInformationService.CalculateCodeChecksum(otp, uploadData);

                    hasCodeChecksum = checksumResult.HasCodeChecksum;
                    codeChecksum = checksumResult.CodeChecksum;
                }

                // No SPI flash is attached to an OTP result; codeChecksum stays 0 and
                // hasCodeChecksum false when the chip has no code checksum.
                otpChipInfo = new OtpChipInformation(otp, null, codeChecksum, 0, false, hasCodeChecksum, false, true, -1);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch
            {
                // Any exception from the device commands or the checksum service becomes
                // READ_FAIL, and the finally still releases the flag.
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
		}

        /// <summary>
        /// The SPI flash beside the chip, found by the ID it answers, with that ID.
        /// </summary>
        public IDeviceResult GetSPIFlash(out Tuple<ISPIFlash, byte[]> spiFlash)
        {
            // Preset to the manager's entry for ID bytes 0xFF, 0xFF with an empty ID, so the out
            // value is set on the disconnect, busy and failure paths too.
            spiFlash = Tuple.Create(SPIFlashManager.GetSpiFlash(0xFF, 0xFF), new byte[0]);
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            try
            {
                byte[] spiFlashId = Command.ReadSpiFlashId();
                // The entry is looked up from the first two ID bytes, and the full ID array from
                // the device travels with it.
                spiFlash = Tuple.Create(SPIFlashManager.GetSpiFlash(spiFlashId[0], spiFlashId[1]), spiFlashId);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Reads length bytes of the SPI flash from the address on.
        /// </summary>
        public IDeviceResult GetSpiData(int address, int length, out byte[] data)
        {
            // data stays an empty array on every failure path, never null.
            data = new byte[0];
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            try
            {
                data = Command.UploadSpiFlashData(address, length);
                // An empty read is treated as a failure even when no exception was thrown.
                return data.Length == 0 ? CreateDeviceResult(MessageCode.READ_FAIL, false) : CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Reads the whole flash; its size comes from the ROM value of the entry matched to the
        /// device's ID.
        /// </summary>
        public IDeviceResult UploadSpiFlashData(out byte[] readSpiData)
        {
            readSpiData = new byte[0];
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            try
            {
                byte[] spiFlashId = Command.ReadSpiFlashId();
                ISPIFlash spiFlash = SPIFlashManager.GetSpiFlash(spiFlashId[0], spiFlashId[1]);
                // A missing entry or a ROM size of 0 stops before any read, since no length is
                // known.
                if (spiFlash == null || spiFlash.ROM == 0)
                {
                    return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
                }

                // Reads ROM bytes from address 0; an empty reply counts as READ_FAIL.
                readSpiData = Command.UploadSpiFlashData(0, spiFlash.ROM);
                if (readSpiData.Length == 0)
                {
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);
                }

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// M2MC chips get 41 whatever the voltage. Other chips, including a null otp, map the
        /// selected voltage to a code, and any voltage not listed falls back to 41, the same as
        /// _4_8V4.
        /// </summary>
        internal override int ConvertTrimVdd(Otp otp, VoltageType voltage)
        {
            if (otp != null && otp.Id == OtpId.M2MC)
            {
                return 41;
            }

            return voltage switch
            {
                VoltageType._2_1V3 => 0x2F,
                VoltageType._4_8V4 => 41,
                VoltageType._6_9V4 => 0x23,
                VoltageType._8V => 0x21,
                _ => 41,
            };
		}

        /// <summary>
        /// Builds the option table: a 16-byte header, one 16-byte entry per chip,
        /// download-information fields at 0xC10 and 0xCB4, the SPI flash list at 0xD00 and the
        /// option data blocks from 0x1000 on.
        /// </summary>
        internal override byte[] GenerateOptionTableData(IBinFile binFile, Otp otp, OptionTableResult optionTableResult, WriterConfigData config, bool mixedBodyMode)
        {
            // addressSize turns word addresses into byte offsets for the skip list: 1 for 8-bit
            // data mode, 2 otherwise.
            byte addressSize = (byte)((ChipInformationService.ChipDataMode(otp) == DataMode._8B) ? 1 : 2);
            // With no chips an empty array is returned and none of the later sections are written.
            if (optionTableResult.OptionInfos.Count == 0)
            {
                return new byte[0];
            }

            int optionCount = optionTableResult.OptionInfos.Count;
            int optionStartAddress = optionTableResult.OptionStartAddress;
            int optionSize = optionTableResult.OptionSize;
            // Four zero bytes pad the header to 16 bytes; buffers is never filled.
            byte[] buffers = new byte[4];
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(BitConverter.GetBytes(optionCount), 0, 4);
            memoryStream.Write(BitConverter.GetBytes(optionStartAddress), 0, 4);
            memoryStream.Write(BitConverter.GetBytes(optionSize), 0, 4);
            memoryStream.Write(buffers, 0, 4);
            // Each entry records where its chip's option bytes will sit. Starting at 0x1000 and
            // stepping by optionSize matches the last loop, which writes the blocks from position
            // 4096 in the same enumeration order. For example, size 0x20 and three chips give
            // 0x1000, 0x1020 and 0x1040.
            int optionDataAddress = 0x1000;
            bool isMCP = false;
            foreach (KeyValuePair<Otp, OtpOptionInfo> optionInfo in optionTableResult.OptionInfos)
            {
                // isMCP is overwritten on each pass, so cpFlag below uses the value of the last
                // chip enumerated.
                isMCP = optionInfo.Key.IsMCP;
                // Chip IDs are cut to 2 bytes each. An entry is 2+2+4+4+4 = 16 bytes, so entries
                // starting at offset 16 reach 0xC10 after 192 chips.
                byte[] chipId0Bytes = BitConverter.GetBytes((short)optionInfo.Key.ChipId0);
                byte[] chipId1Bytes = BitConverter.GetBytes((short)optionInfo.Key.ChipId1);
                memoryStream.Write(chipId0Bytes, 0, 2);
                memoryStream.Write(chipId1Bytes, 0, 2);
                memoryStream.Write(BitConverter.GetBytes(optionDataAddress), 0, 4);
                optionDataAddress += optionSize;
                memoryStream.Write(BitConverter.GetBytes(optionInfo.Value.OtpWithOptionChecksum), 0, 4);
                memoryStream.Write(BitConverter.GetBytes(optionInfo.Value.OldTestCodeChecksum), 0, 4);
            }

            if (otp.OtpDownloadInformation != null)
            {
                // 0xC10 (3088); the stream is extended with zeros if the entries end earlier.
                memoryStream.Position = 3088L;
                Dictionary<int, ushort> chipProbeSkipAddress = OtpUtils.GetChipProbeSkipAddress(otp);
                if (ChipInformationService.UseMcuTrimConfig(otp))
                {
                    // Missing options are written as 0; each mode value keeps only its low byte.
                    memoryStream.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Enter_Mode", out var enterMode) ? ((long)enterMode) : 0L));
                    memoryStream.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Program_Mode", out var programMode) ? ((long)programMode) : 0L));
                    // Only the low 2 bytes of the count are written. Each skip entry then takes 8
                    // bytes: a byte address and a value as 4-byte ints. For example, address 0x30
                    // in 16-bit mode becomes 0x60.
                    memoryStream.Write(BitConverter.GetBytes(chipProbeSkipAddress.Count), 0, 2);
                    foreach (KeyValuePair<int, ushort> item in chipProbeSkipAddress)
                    {
                        int skipAddress = item.Key * addressSize;
                        memoryStream.Write(BitConverter.GetBytes(skipAddress), 0, 4);
                        memoryStream.Write(BitConverter.GetBytes((int)item.Value), 0, 4);
                    }

                    // 0xCB4 (3252) lies 160 bytes past the 4-byte prefix at 0xC10, room for 20
                    // skip entries.
                    memoryStream.Position = 3252L;
                    // Each MTP parameter keeps only its low 32 bits; a missing one is written as
                    // 0.
                    byte[] mtpParameter1Bytes = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter1", out var mtpParameter1) ? ((long)mtpParameter1) : 0L));
                    byte[] mtpParameter2Bytes = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter2", out var mtpParameter2) ? ((long)mtpParameter2) : 0L));
                    byte[] mtpParameter3Bytes = BitConverter.GetBytes((uint)(otp.OtpDownloadInformation.TryGetOption<ulong>("MTP_Parameter3", out var mtpParameter3) ? ((long)mtpParameter3) : 0L));
                    memoryStream.Write(mtpParameter1Bytes, 0, 4);
                    memoryStream.Write(mtpParameter2Bytes, 0, 4);
                    memoryStream.Write(mtpParameter3Bytes, 0, 4);
                }
                else
                {
                    memoryStream.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Enter_Mode", out var enterMode) ? ((long)enterMode) : 0L));
                    // ETOUCH3 chips add a zero byte and a 2-byte flag that is 1 only when the bin
                    // file's option 249 is present and switched ON.
                    if (otp.Family == ChipFamily.ETOUCH3)
                    {
                        memoryStream.WriteByte(0);
                        if (binFile.TryGetOption<Tuple<SwitchType, int, int>>((OptionItem)249, out var switchOption) && switchOption.Value.Item1 == SwitchType.ON)
                        {
                            memoryStream.Write(BitConverter.GetBytes(1), 0, 2);
                        }
                        else
                        {
                            memoryStream.Write(BitConverter.GetBytes(0), 0, 2);
                        }
                    }
                }
            }
            else
            {
                // Without download information, four zero bytes are written at 0xC10 instead.
                memoryStream.Position = 3088L;
                memoryStream.Write(BitConverter.GetBytes(0), 0, 4);
            }

            // SPI flash list at 0xD00 (3328).
            List<ISPIFlash> quanenoSpiFlash = OtpUtils.GetQuanenoSpiFlash(binFile, otp);
            memoryStream.Position = 3328L;
            // spiModeFlag stays 1 unless every condition holds: external memory is enabled for
            // AllAreaProgram, an SPI bin file is found, and its option 240 is set to quad mode.
            int spiModeFlag = 1;
            if (config.DeviceAction.ExternalMemoryAction.Enable && config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.AllAreaProgram && BinFileFactory.GetSPIBuffer(binFile, out _, out IBinFile spiBinFile).Ok && spiBinFile.TryGetOption<SPIFlashModeType>((OptionItem)240, out var spiFlashModeOption) && spiFlashModeOption.Value == SPIFlashModeType.SPI_MODE_QUAD)
            {
                spiModeFlag = 0;
            }

            // In the flag word, bit 1 is cpFlag and bit 0 is spiModeFlag. For example, CP true
            // with quad mode gives 0b10 = 2.
            int cpFlag = (OtpUtils.CheckCpVersion() || isMCP) ? 1 : 0;
            byte[] spiFlashCountBytes = BitConverter.GetBytes((short)quanenoSpiFlash.Count);
            byte[] flagBytes = BitConverter.GetBytes((short)(((cpFlag & 1) << 1) | (spiModeFlag & 1)));
            memoryStream.Write(spiFlashCountBytes, 0, 2);
            memoryStream.Write(flagBytes, 0, 2);
            foreach (ISPIFlash spiFlash in quanenoSpiFlash)
            {
                // Each flash takes 4 bytes: a 2-byte ID with ID0 as the high byte and ID1 as the
                // low byte, then 1 or 0 for quad support. For example, ID0 0xEF and ID1 0x40 give
                // 0xEF40.
                int flashId = (((spiFlash.ID0 << 8) & 0xFF00) | (spiFlash.ID1 & 0xFF));
                memoryStream.Write(BitConverter.GetBytes((short)flashId), 0, 2);
                int quadMode = (spiFlash.SupportQuadMode ? 1 : 0);
                memoryStream.Write(BitConverter.GetBytes((short)quadMode), 0, 2);
            }

            // Option blocks are written back to back from 0x1000, each exactly optionSize bytes,
            // so every OptionBytes array must hold at least that many.
            memoryStream.Position = 4096L;
            foreach (KeyValuePair<Otp, OtpOptionInfo> optionInfo in optionTableResult.OptionInfos)
            {
                memoryStream.Write(optionInfo.Value.OptionBytes, 0, optionSize);
            }

            // The array ends at the furthest byte written, normally the end of the last option
            // block.
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Builds the program configuration block: 8-byte fields from offset 0 to 327, a checksum
        /// at 328, more fields from 336 to 375, then writing-times data at SwUseStartAddress. It
        /// returns false only when MCU trim config has no OtpBuffer or when a stream write throws.
        /// </summary>
        internal override bool GenerateProgramConfig(CommonWriterDownloadConfig downloadConfig, out byte[] configDataBytes, bool mixedBodyMode, bool clearChecksum = false, bool ispMode = false)
        {
            configDataBytes = new byte[0];
            DeviceAction deviceAction = downloadConfig.DeviceAction;
            // MCU trim config applies only when the chip has download information; it then
            // requires an OTP buffer and fills the MTP and trim-option fields.
            bool useMcuTrimConfig = (downloadConfig.Chip.OtpDownloadInformation != null) && ChipInformationService.UseMcuTrimConfig(downloadConfig.Chip);
            byte[] spiChecksumBytes = BitConverter.GetBytes((ulong)InvalidChecksum);
            byte[] spiLengthBytes = BitConverter.GetBytes(0UL);
            // The SPI checksum and length stay at InvalidChecksum and 0 unless an SPIProgramConfig
            // buffer is present and external memory is enabled.
            if (downloadConfig.SpiBuffer is SPIProgramConfig && deviceAction.ExternalMemoryAction.Enable)
            {
                spiChecksumBytes = BitConverter.GetBytes((ulong)downloadConfig.SpiBufferChecksum);
                spiLengthBytes = BitConverter.GetBytes((ulong)downloadConfig.SpiBufferLength);
            }

            byte[] otpChecksumBytes = BitConverter.GetBytes((ulong)InvalidChecksum);
            byte[] otpLengthBytes = BitConverter.GetBytes(0UL);
            // A zero OTP checksum is treated like a missing buffer, so the fields keep
            // InvalidChecksum and length 0.
            if (downloadConfig.Buffer != null && downloadConfig.OtpBufferChecksum != 0 && deviceAction.ChipAction.Enable)
            {
                otpChecksumBytes = BitConverter.GetBytes((ulong)downloadConfig.OtpBufferChecksum);
                otpLengthBytes = BitConverter.GetBytes((ulong)downloadConfig.OtpBufferLength);
            }

            byte[] binChecksumBytes = BitConverter.GetBytes(0UL);
            if (downloadConfig.BinFile != null && downloadConfig.BinFile.Chip.ChipFamily != ChipFamily.SPI_FLASH)
            {
                // The checksum string is parsed as hex, so "1A2B" becomes 6699, and is widened to
                // 8 bytes; SPI flash bin files leave the field 0.
                binChecksumBytes = BitConverter.GetBytes((ulong)Convert.ToInt32(downloadConfig.BinFile.Checksum, 16));
            }

            // clearChecksum replaces any parsed value with 0xFFFFFF.
            if (clearChecksum)
            {
                binChecksumBytes = BitConverter.GetBytes(16777215UL);
            }

            byte[] spiBinChecksumBytes = BitConverter.GetBytes(0UL);
            // Set only when the SPI bin file's chip belongs to the SPI flash family.
            if (downloadConfig.SpiBinFile != null && downloadConfig.SpiBinFile.Chip.ChipFamily == ChipFamily.SPI_FLASH)
            {
                spiBinChecksumBytes = BitConverter.GetBytes((ulong)Convert.ToInt32(downloadConfig.SpiBinFile.Checksum, 16));
            }

            IOtpBuffer otpBuffer = downloadConfig.OtpBuffer;
            // Without an OTP buffer every frequency and bound field is written as zero; the
            // reserved values are never changed.
            int highFrequency = 0;
            int highUpperBound = 0;
            int highLowerBound = 0;
            int highUpperReserved = 0;
            int highLowerReserved = 0;
            int lowFrequency = 0;
            int lowUpperBound = 0;
            int lowLowerBound = 0;
            int lowUpperReserved = 0;
            int lowLowerReserved = 0;
            int veryLowFrequency = 0;
            int veryLowUpperBound = 0;
            int veryLowLowerBound = 0;
            int mtpFrequency = 0;
            int mtpUpperBound = 0;
            int mtpLowerBound = 0;
            byte[] mtpCpTypeBytes = BitConverter.GetBytes(0UL);
            if (otpBuffer != null)
            {
                // Each band rounds its frequency to an integer for the frequency field and passes
                // the unrounded value with its tolerance to the bound helpers; a missing band
                // gives frequency 0.
                double highTolerance = OtpUtils.GetTrimToleranceHighFrequency(otpBuffer, downloadConfig.Chip);
                TrimFrequency highTrimFrequency = otpBuffer.GetTrimFrequency(TrimType.HighFrequency);
                double highValue = 0.0;
                if (highTrimFrequency != null)
                {
                    highValue = highTrimFrequency.Frequency;
                }

                highFrequency = (int)Math.Round(highValue, 0);
                highUpperBound = GetTrimUpperBond(highValue, highTolerance);
                highLowerBound = GetTrimLowerBond(highValue, highTolerance);
                double lowTolerance = OtpUtils.GetTrimToleranceLowFrequency(otpBuffer, downloadConfig.Chip);
                TrimFrequency lowTrimFrequency = otpBuffer.GetTrimFrequency(TrimType.LowFrequency);
                double lowValue = 0.0;
                if (lowTrimFrequency != null)
                {
                    lowValue = lowTrimFrequency.Frequency;
                }

                lowFrequency = (int)Math.Round(lowValue, 0);
                lowUpperBound = GetTrimUpperBond(lowValue, lowTolerance);
                lowLowerBound = GetTrimLowerBond(lowValue, lowTolerance);
                // The very-low tolerance comes from the band itself, and is 0 when the band is
                // absent.
                double veryLowTolerance = otpBuffer.GetTrimFrequency(TrimType.VeryLowFrequency)?.Tolerance ?? 0.0;
                TrimFrequency veryLowTrimFrequency = otpBuffer.GetTrimFrequency(TrimType.VeryLowFrequency);
                double veryLowValue = 0.0;
                if (veryLowTrimFrequency != null)
                {
                    veryLowValue = veryLowTrimFrequency.Frequency;
                }

                veryLowFrequency = (int)Math.Round(veryLowValue, 0);
                veryLowUpperBound = GetTrimUpperBond(veryLowValue, veryLowTolerance);
                veryLowLowerBound = GetTrimLowerBond(veryLowValue, veryLowTolerance);
                if (useMcuTrimConfig)
                {
                    // The MTP frequency is truncated to int before its bounds are computed; the
                    // success results of both lookups are not checked.
                    downloadConfig.Chip.OtpDownloadInformation.TryGetOption<ulong>("MTPFR", out var mtpFr);
                    downloadConfig.Chip.TryGetTrimTolerance(TrimType.FR_MTP, out var tolerance);
                    mtpFrequency = (int)mtpFr;
                    mtpUpperBound = GetTrimUpperBond(mtpFrequency, tolerance);
                    mtpLowerBound = GetTrimLowerBond(mtpFrequency, tolerance);
                    // MTP_CP_Type is written only when present; otherwise its field stays zero.
                    if (downloadConfig.Chip.OtpDownloadInformation.TryGetOption<ulong>("MTP_CP_Type", out var mtpCpType))
                    {
                        mtpCpTypeBytes = BitConverter.GetBytes(mtpCpType);
                    }
                }
            }

            byte[] highFrequencyBytes = BitConverter.GetBytes((ulong)highFrequency);
            // Bound fields are 8 bytes: the bound in the low 4 and a reserved value in the high 4.
            byte[] highUpperBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)highUpperBound), 0, highUpperBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)highUpperReserved), 0, highUpperBytes, 4, 4);
            byte[] highLowerBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)highLowerBound), 0, highLowerBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)highLowerReserved), 0, highLowerBytes, 4, 4);
            byte[] lowFrequencyBytes = BitConverter.GetBytes((ulong)lowFrequency);
            byte[] lowUpperBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)lowUpperBound), 0, lowUpperBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)lowUpperReserved), 0, lowUpperBytes, 4, 4);
            byte[] lowLowerBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)lowLowerBound), 0, lowLowerBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)lowLowerReserved), 0, lowLowerBytes, 4, 4);
            // The three very-low fields share each 8-byte slot with an MTP value: very-low in the
            // low 4 bytes, MTP in the high 4.
            byte[] veryLowFrequencyBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)veryLowFrequency), 0, veryLowFrequencyBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)mtpFrequency), 0, veryLowFrequencyBytes, 4, 4);
            byte[] veryLowUpperBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)veryLowUpperBound), 0, veryLowUpperBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)mtpUpperBound), 0, veryLowUpperBytes, 4, 4);
            byte[] veryLowLowerBytes = new byte[8];
            Buffer.BlockCopy(BitConverter.GetBytes((uint)veryLowLowerBound), 0, veryLowLowerBytes, 0, 4);
            Buffer.BlockCopy(BitConverter.GetBytes((uint)mtpLowerBound), 0, veryLowLowerBytes, 4, 4);
            byte[] mtpFrSwitchBytes = BitConverter.GetBytes(0UL);
            if (otpBuffer != null)
            {
                mtpFrSwitchBytes = BitConverter.GetBytes((ulong)otpBuffer.GetTrimOption(TrimOptionItem.MTP_FR_Switch));
            }

            byte[] trimOptionBytes = BitConverter.GetBytes(0UL);
            // Default high-voltage value, replaced only by Program_High_Voltage_setting under MCU
            // trim config.
            byte[] highVoltageBytes = BitConverter.GetBytes(69UL);
            if (useMcuTrimConfig)
            {
                // MCU trim config needs the buffer's trim options, so without a buffer the whole
                // block is abandoned.
                if (otpBuffer == null)
                {
                    return false;
                }

                IOtpDownloadInformation otpDownloadInformation = downloadConfig.Chip.OtpDownloadInformation;
                otpDownloadInformation.TryGetOption<ulong>("TRIM_COMMAND_BIT", out var trimCommandValue);
                otpDownloadInformation.TryGetOption<IOtpOption>("IHRC_TRIM", out var ihrcTrim);
                otpDownloadInformation.TryGetOption<ulong>("IHRC_Special", out var ihrcSpecial);
                otpDownloadInformation.TryGetOption<ulong>("ILRC_TRIM_TYPE", out var ilrcTrimType);
                otpDownloadInformation.TryGetOption<IOtpOption>("ILRC_TRIM", out var ilrcTrim);
                otpDownloadInformation.TryGetOption<ulong>("ILRC_Special", out var ilrcSpecial);
                otpDownloadInformation.TryGetOption<IOtpOption>("VHRC_TRIM", out var vhrcTrim);
                otpDownloadInformation.TryGetOption<ulong>("IVRC_Special", out var ivrcSpecial);
                otpDownloadInformation.TryGetOption<ulong>("MTPFR_number", out var mtpFrNumber);
                otpDownloadInformation.TryGetOption<ulong>("MTPFR_type", out var mtpFrType);
                // Bytes 0, 2, 4 and 6 OR the converted command bit with the ammeter, ILRC type,
                // voltage type and MTP FR number. Bytes 1, 3 and 5 OR each trim option's Length
                // with its special value. Every result is cut to one byte.
                byte trimCommandBit = ConvertTrimCommandBit((byte)trimCommandValue);
                trimOptionBytes[0] = (byte)(trimCommandBit | otpBuffer.GetTrimOption(TrimOptionItem.Ammeter));
                trimOptionBytes[1] = (byte)(ihrcTrim.Length | ihrcSpecial);
                trimOptionBytes[2] = (byte)(trimCommandBit | ilrcTrimType);
                trimOptionBytes[3] = (byte)(ilrcTrim.Length | ilrcSpecial);
                trimOptionBytes[4] = (byte)(trimCommandBit | otpBuffer.GetTrimOption(TrimOptionItem.VoltageType));
                // VHRC is optional; without it byte 5 is 0.
                trimOptionBytes[5] = (byte)((vhrcTrim != null) ? (vhrcTrim.Length | ivrcSpecial) : 0);
                trimOptionBytes[6] = (byte)(trimCommandBit | mtpFrNumber);
                trimOptionBytes[7] = (byte)mtpFrType;
                if (otpDownloadInformation.TryGetOption<ulong>("Program_High_Voltage_setting", out var highVoltage))
                {
                    highVoltageBytes = BitConverter.GetBytes(highVoltage);
                }
            }
            else if (otpBuffer != null)
            {
                // Without MCU trim config only the ammeter option is written, filling the whole
                // 8-byte field.
                trimOptionBytes = BitConverter.GetBytes((ulong)otpBuffer.GetTrimOption(TrimOptionItem.Ammeter));
            }

            // Uses this class's ConvertTrimVdd, so M2MC chips always get 41 here.
            byte[] trimVddBytes = BitConverter.GetBytes((ulong)ConvertTrimVdd(downloadConfig.Chip, downloadConfig.ConfigData.TrimVDD));
            byte[] writeLimitFlagBytes = new byte[8];
            byte[] writingTimesBytes = new byte[8];
            byte[] remainingTimesBytes = new byte[8];
            byte[] writeLimitReservedBytes = new byte[8];
            // Write limiting sets bit 31 of the flag and starts remaining times equal to writing
            // times; when it is off all four fields stay zero.
            if (downloadConfig.EnabledWriteLimited)
            {
                writeLimitFlagBytes = BitConverter.GetBytes(2147483648uL);
                writingTimesBytes = BitConverter.GetBytes((ulong)downloadConfig.WritingTimes);
                remainingTimesBytes = BitConverter.GetBytes((ulong)downloadConfig.WritingTimes);
                writeLimitReservedBytes = BitConverter.GetBytes(0UL);
            }

            byte[] keepControlBytes = new byte[8];
            byte[] keepStartBytes = new byte[8];
            byte[] keepCurrentBytes = new byte[8];
            byte[] keepEndBytes = new byte[8];
            byte[] customControlBytes = new byte[8];
            byte[] customStartHighBytes = new byte[8];
            byte[] customStartLowBytes = new byte[8];
            byte[] customCurrentHighBytes = new byte[8];
            byte[] customCurrentLowBytes = new byte[8];
            byte[] customEndHighBytes = new byte[8];
            byte[] customEndLowBytes = new byte[8];
            byte[] customAddressBytes = new byte[64];
            // Rolling code fields stay zero unless rolling codes are enabled; the mode picks
            // whether the keep set or the custom set is filled.
            ConfigRollingCode rollingCodeConfig = downloadConfig.RollingCodeConfig;
            if (rollingCodeConfig.Enable)
            {
                // int.MinValue sets bit 31, the step fills bits 0 to 7, and bit 24 is set when
                // codes must not repeat. For example, step 1 without repeat gives 0x81000001.
                int rollingControl = int.MinValue;
                rollingControl |= (int)(rollingCodeConfig.InsertValue.StepValue & 0xFF);
                int repeatFlag = downloadConfig.RollingCodeConfig.RepeatRollingCode ? 0 : 16777216;
                rollingControl |= repeatFlag;
                if (rollingCodeConfig.RollingCodeMode == RollingCodeMode.KeepRollingCode)
                {
                    // Masking with 0xFFFFFFFFu widens to long, so the 32-bit control sits in the
                    // low half of the 8-byte field. Keep mode stores the control before any custom
                    // bits are added, and its current value starts at the start value.
                    keepControlBytes = BitConverter.GetBytes(rollingControl & 0xFFFFFFFFu);
                    keepStartBytes = BitConverter.GetBytes(rollingCodeConfig.InsertValue.StartValue);
                    keepCurrentBytes = BitConverter.GetBytes(rollingCodeConfig.InsertValue.StartValue);
                    keepEndBytes = BitConverter.GetBytes(rollingCodeConfig.InsertValue.EndValue);
                }

                if (rollingCodeConfig.RollingCodeMode == RollingCodeMode.CustomRollingCode)
                {
                    // Instruction type goes into bits 29 and 30: _20X0C gives 0, _20X18 gives
                    // 0x20000000, and any other type gives 255, which the mask leaves as
                    // 0x60000000.
                    byte instructionType = (byte)((rollingCodeConfig.CustomRollingCodeSetting.InstructionType == InstructionType._20X0C) ? 0 : ((rollingCodeConfig.CustomRollingCodeSetting.InstructionType == InstructionType._20X18) ? 1 : 255));
                    rollingControl |= (instructionType << 29) & 0x60000000;
                    if (rollingCodeConfig.CustomRollingCodeSetting.AddressData.Count != 0)
                    {
                        // Bits 26 to 28 hold the address count minus one, so 1 to 8 addresses fit;
                        // an empty list leaves these bits 0.
                        rollingControl |= ((rollingCodeConfig.CustomRollingCodeSetting.AddressData.Count - 1) << 26) & 0x1C000000;
                    }

                    customControlBytes = BitConverter.GetBytes(rollingControl & 0xFFFFFFFFu);
                    // Start, current and end are split into 32-bit high and low halves in separate
                    // 8-byte fields; current starts at the start value.
                    customStartHighBytes = BitConverter.GetBytes((rollingCodeConfig.InsertValue.StartValue >> 32) & 0xFFFFFFFFu);
                    customStartLowBytes = BitConverter.GetBytes(rollingCodeConfig.InsertValue.StartValue & 0xFFFFFFFFu);
                    customCurrentHighBytes = BitConverter.GetBytes((rollingCodeConfig.InsertValue.StartValue >> 32) & 0xFFFFFFFFu);
                    customCurrentLowBytes = BitConverter.GetBytes(rollingCodeConfig.InsertValue.StartValue & 0xFFFFFFFFu);
                    customEndHighBytes = BitConverter.GetBytes((rollingCodeConfig.InsertValue.EndValue >> 32) & 0xFFFFFFFFu);
                    customEndLowBytes = BitConverter.GetBytes(rollingCodeConfig.InsertValue.EndValue & 0xFFFFFFFFu);
                    int addressIndex = 0;
                    // Each address fills one 8-byte slot of the 64-byte area, which has room for
                    // 8.
                    foreach (int addressDatum in rollingCodeConfig.CustomRollingCodeSetting.AddressData)
                    {
                        Buffer.BlockCopy(BitConverter.GetBytes((ulong)addressDatum), 0, customAddressBytes, 8 * addressIndex, 8);
                        addressIndex++;
                    }
                }
            }

            // The first half of the name goes to buffer index 4, the characters from index 4 go to
            // index 0, then the buffer is reversed. For "ABCDEFGH" the buffer becomes "EFGHABCD",
            // then "DCBAHGFE". The copy loop needs at least 8 bytes.
            byte[] chipNameBytes = new byte[8];
            string chipName = ConvertChipName(downloadConfig.Chip, deviceAction);
            byte[] chipNameBuffer = new byte[chipName.Length];
            Encoding.ASCII.GetBytes(chipName, 0, chipName.Length / 2, chipNameBuffer, 4);
            Encoding.ASCII.GetBytes(chipName, 4, chipName.Length / 2, chipNameBuffer, 0);
            Array.Reverse(chipNameBuffer, 0, chipNameBuffer.Length);
            for (int i = 0; i < 8; i++)
            {
                chipNameBytes[i] = chipNameBuffer[i];
            }

            byte[] enforceProgramBytes = BitConverter.GetBytes(0UL);
            // Enforce program sets bit 31 of its field; otherwise the field is 0.
            if (downloadConfig.EnabledEnforceProgram)
            {
                enforceProgramBytes = BitConverter.GetBytes(2147483648uL);
            }

            byte[] reservedBytes = new byte[8];
            // Writing-times data is built before the stream and written last, at
            // SwUseStartAddress.
            WritingTimesInfo.GenerateWritingTimesInfo(downloadConfig.WritingTimesInfo, out var writingTimesInfoBytes);
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                // Fields go in 8-byte slots: 0 to 40 checksums and lengths, 48 to 88 high and low
                // trim, 96 to 120 MTP switch, trim options, high voltage and trim VDD, 128 to 152
                // write limit, 160 to 184 keep code, 192 to 240 custom code, 248 the 64-byte
                // address area, 312 chip name, 320 enforce program.
                memoryStream.Write(spiChecksumBytes, 0, 8);
                memoryStream.Write(spiLengthBytes, 0, 8);
                memoryStream.Write(otpChecksumBytes, 0, 8);
                memoryStream.Write(otpLengthBytes, 0, 8);
                memoryStream.Write(binChecksumBytes, 0, 8);
                memoryStream.Write(spiBinChecksumBytes, 0, 8);
                memoryStream.Write(highFrequencyBytes, 0, 8);
                memoryStream.Write(highUpperBytes, 0, 8);
                memoryStream.Write(highLowerBytes, 0, 8);
                memoryStream.Write(lowFrequencyBytes, 0, 8);
                memoryStream.Write(lowUpperBytes, 0, 8);
                memoryStream.Write(lowLowerBytes, 0, 8);
                memoryStream.Write(mtpFrSwitchBytes, 0, 8);
                memoryStream.Write(trimOptionBytes, 0, 8);
                memoryStream.Write(highVoltageBytes, 0, 8);
                memoryStream.Write(trimVddBytes, 0, 8);
                memoryStream.Write(writeLimitFlagBytes, 0, 8);
                memoryStream.Write(writingTimesBytes, 0, 8);
                memoryStream.Write(remainingTimesBytes, 0, 8);
                memoryStream.Write(writeLimitReservedBytes, 0, 8);
                memoryStream.Write(keepControlBytes, 0, 8);
                memoryStream.Write(keepStartBytes, 0, 8);
                memoryStream.Write(keepCurrentBytes, 0, 8);
                memoryStream.Write(keepEndBytes, 0, 8);
                memoryStream.Write(customControlBytes, 0, 8);
                memoryStream.Write(customStartHighBytes, 0, 8);
                memoryStream.Write(customStartLowBytes, 0, 8);
                memoryStream.Write(customCurrentHighBytes, 0, 8);
                memoryStream.Write(customCurrentLowBytes, 0, 8);
                memoryStream.Write(customEndHighBytes, 0, 8);
                memoryStream.Write(customEndLowBytes, 0, 8);
                memoryStream.Write(customAddressBytes, 0, 64);
                memoryStream.Write(chipNameBytes, 0, 8);
                memoryStream.Write(enforceProgramBytes, 0, 8);
                // Seeking to 336 leaves bytes 328 to 335 as zeros for the checksum; the second
                // group fills 336 to 375.
                memoryStream.Position = 336L;
                memoryStream.Write(reservedBytes, 0, 8);
                memoryStream.Write(veryLowFrequencyBytes, 0, 8);
                memoryStream.Write(veryLowUpperBytes, 0, 8);
                memoryStream.Write(veryLowLowerBytes, 0, 8);
                memoryStream.Write(mtpCpTypeBytes, 0, 8);
                byte[] programInfoChecksumBytes = new byte[8];
                // These are the offsets of writingTimes (136), keepStart (168), customStartHigh
                // (200) and customStartLow (208). The checksum is taken over the 376 bytes written
                // so far, with its own slot still zero.
                List<int> checksumSkipOffsets = new List<int>(4) { 136, 168, 200, 208 };
                byte[] checksumBytes = BitConverter.GetBytes(ProgramInfoChecksum(memoryStream.ToArray(), checksumSkipOffsets));
                Buffer.BlockCopy(checksumBytes, 0, programInfoChecksumBytes, 0, checksumBytes.Length);
                // The checksum bytes are copied into a zeroed 8-byte slot and written at 328.
                memoryStream.Position = 328L;
                memoryStream.Write(programInfoChecksumBytes, 0, 8);
                // Written after the checksum was computed, so this data is not part of it.
                memoryStream.Position = SwUseStartAddress;
                memoryStream.Write(writingTimesInfoBytes, 0, writingTimesInfoBytes.Length);
            }
            catch
            {
                // On a write failure the method reports false and configDataBytes stays empty.
                memoryStream.Close();
                return false;
            }
            finally
            {
                memoryStream.Close();
            }

            // MemoryStream.ToArray still returns the contents after Close.
            configDataBytes = memoryStream.ToArray();
            return true;
        }
    }
}
