/*
 * Holds the settings and derived values that move between the bin file, the writer configuration
 * and an OTP chip when programming or reading back. OtpDownloadConfigData stores a chip, an
 * optional bin file and a WriterConfigData. From whatever is assigned to Buffer, it derives trim
 * counters, lengths, checksums and write-limit flags. No constructor assigns Buffer, so those
 * values stay 0 until a caller sets it. CommonWriterDownloadConfig also pulls an SPI buffer out of
 * the bin file when it is built. OtpWriterConfigData and OtpDeviceUploadConfigData carry values
 * read back from a device, and UploadConfigDetail is one labelled address/value row for display.
 */
using System;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary
{

    /// <summary>
    /// Adds an SPI buffer taken from the bin file, and reports the whole OTP buffer length instead
    /// of the chip-specific data length the base class uses.
    /// </summary>
    class CommonWriterDownloadConfig : OtpDownloadConfigData
    {

        internal CommonWriterDownloadConfig(Otp chip, IBinFile binfile, WriterConfigData config)
            : base(chip, binfile, config)
        {
            // Runs after the base constructor has stored Chip and BinFile, which GetSpiBuffer
            // checks first.
            this.GetSpiBuffer();
        }
        internal override int OtpBufferLength
        {
            get
            {
                // OtpBuffer is Buffer cast to IOtpBuffer, so this is null when Buffer is unset or
                // does not implement IOtpBuffer.
                var buffer = OtpBuffer as IBuffer;

                if (Chip == null || buffer == null) return 0;

                return (int)buffer.Length;
            }
        }
        /// <summary>
        /// Leaves SpiBinFile and SpiBuffer null when the chip or bin file is missing or the factory
        /// result is not Ok, so SpiBufferLength and SpiBufferChecksum then return 0.
        /// </summary>
        private void GetSpiBuffer()
        {
            IBuffer buffer;
            IBinFile file;

            if (Chip != null && BinFile != null)
            {
                if(BinFileFactory.GetSPIBuffer(this.BinFile, out buffer,out file).Ok)
                {
                    SpiBinFile = file;
                    SpiBuffer = buffer;
                }
            }
        }

        internal IBinFile SpiBinFile { get; private set; }

        internal IBuffer SpiBuffer { get; private set; }
        internal int SpiBufferLength
        {
            get
            {

                if (SpiBuffer == null) return 0;

                return (int)SpiBuffer.Length;
            }
        }
        /// <summary>
        /// Plain unmasked sum of the buffer elements into an int; for example, elements 1, 2 and 3
        /// give 6.
        /// </summary>
        internal int SpiBufferChecksum
        {
            get
            {
                if (SpiBuffer == null) return 0;

                return SpiBuffer?.Aggregate(0, (current, data) => current + data) ?? 0;
            }
        }
    }

    /// <summary>
    /// Read-only carrier for the checksum and trim values reported by a device; unlike
    /// OtpWriterConfigData, TrimFreq is stored as given rather than computed.
    /// </summary>
    class OtpDeviceUploadConfigData : IOtpWriterConfigData
    {
        internal OtpDeviceUploadConfigData(Otp chip, int hardwarechecksum, int trimFreq, int trimFreqCounter)
        {
            this.Chip = chip;
            this.HardwareChecksum = hardwarechecksum;
            this.TrimFreq = trimFreq;
            this.TrimFreqCounter = trimFreqCounter;
        }
        public Otp Chip { get; }

        public int HardwareChecksum { get; }
        public int TrimFreq { get; }
        public int TrimFreqCounter { get; }
    }


    public class OtpWriterConfigData : IOtpWriterDetailConfig, IOtpWriterConfigData
    {
        /// <summary>
        /// Empty result with HasData false, the OtpId.Null chip body, length 0 and an empty
        /// checksum string; HardwareChecksum and TrimFreqCounter keep their default 0.
        /// </summary>
        internal OtpWriterConfigData()
        {
            this.HasData = false;
            this.Chip = OtpManager.GetBody(OtpId.Null);
            this.BufferLength = 0;
            this.CodeChecksum = string.Empty;
            this.SupportEnforceProgram = false;
            this.RollingCodeConfig = new ConfigRollingCode();
            this.WritingTimesInfo = new WritingTimesInfo();
            DeviceAction = new DeviceAction(ChipType.OTP, ExternalMemoryType.SPIFlash);
        }

        /// <summary>
        /// This constructor does not assign DeviceAction or IsSpiFlashMode; callers set them
        /// through their setters.
        /// </summary>
        internal OtpWriterConfigData(bool hasData ,Otp chip, int bufferLength, int codeChecksum,
            bool enforceProgram, ConfigRollingCode rollingCode,
            IWritingTimes writingTimesInfo,
            int hardwareChecksum, int trimfreqCounter)
        {
            this.HasData = hasData;
            this.Chip = chip;
            this.BufferLength = bufferLength;
            // Formats the checksum as at least six uppercase hex digits; for example, 0x1A2B
            // becomes "001A2B".
            this.CodeChecksum = codeChecksum.ToString("X6");
            this.SupportEnforceProgram = enforceProgram;
            this.RollingCodeConfig = rollingCode;
            this.WritingTimesInfo = writingTimesInfo;
            this.HardwareChecksum = hardwareChecksum;
            this.TrimFreqCounter = trimfreqCounter;
        }

        public bool HasData { get; }
        public bool IsSpiFlashMode { get; set; }

        public Otp Chip { get; }

        public int BufferLength { get; }
        public string CodeChecksum { get; }
        public bool SupportEnforceProgram { get; }
        public ConfigRollingCode RollingCodeConfig { get; }
        public IWritingTimes WritingTimesInfo { get; }
        public DeviceAction DeviceAction { get; set; }

        public int HardwareChecksum { get; }
        /// <summary>
        /// Recomputed from TrimFreqCounter through OtpUtils.CalcTrimCounter on every read, so it
        /// has no stored value of its own.
        /// </summary>
        public int TrimFreq => OtpUtils.CalcTrimCounter(this.TrimFreqCounter);
        public int TrimFreqCounter { get; }

    }
    /// <summary>
    /// Wraps one download job. Every derived property returns 0 or a default object instead of
    /// throwing when the buffer, chip or config is missing.
    /// </summary>
    class OtpDownloadConfigData
    {

        /// <summary>
        /// Variant without a bin file, so BinFile stays null unless it is assigned later.
        /// </summary>
        internal OtpDownloadConfigData(Otp chip, WriterConfigData config)
        {
            this.Chip = chip;
            this.ConfigData = config;
        }

        internal OtpDownloadConfigData(Otp chip, IBinFile binfile, WriterConfigData config)
        {
            this.Chip = chip;
            this.BinFile = binfile;
            this.ConfigData = config;
        }

        internal Otp Chip { get; }

        internal IBinFile BinFile { get; set; }
        internal WriterConfigData ConfigData { get; }

        internal IOtpBuffer OtpBuffer => Buffer as IOtpBuffer;

        internal IBuffer Buffer { get; set; }

        internal int TargetHighFreqCounter
        {
            get
            {
                if (OtpBuffer == null)
                    return 0;

                // When the buffer has no high-frequency trim entry, the target falls back to 0.0
                // and is still converted to a counter.
                var target = OtpBuffer.GetTrimFrequency(TrimType.HighFrequency)?.Frequency ?? 0.0;

                return OtpUtils.CalcTrimCounter(target);
            }
        }

        internal int LowerHighFreqCounter
        {
            get
            {
                if (OtpBuffer == null)
                    return 0;

                var target = OtpBuffer.GetTrimFrequency(TrimType.HighFrequency)?.Frequency ?? 0.0;

                // The lower and upper counters use the same target and the same chip-specific
                // high-frequency tolerance, so together they bracket TargetHighFreqCounter.
                var lower = OtpUtils.GetTrimLowerBond(target, OtpUtils.GetTrimToleranceHighFrequency(OtpBuffer, this.Chip));

                return OtpUtils.CalcTrimCounter(lower);
            }
        }

        internal int UpperHighFreqCounter
        {
            get
            {
                if (OtpBuffer == null)
                    return 0;

                var target = OtpBuffer.GetTrimFrequency(TrimType.HighFrequency)?.Frequency ?? 0.0;

                var upper = OtpUtils.GetTrimUpperBond(target, OtpUtils.GetTrimToleranceHighFrequency(OtpBuffer, this.Chip));

                return OtpUtils.CalcTrimCounter(upper);
            }
        }

        internal int TargetLowFreqCounter
        {
            get
            {
                if (OtpBuffer == null)
                    return 0;

                var target = OtpBuffer.GetTrimFrequency(TrimType.LowerFrequency)?.Frequency ?? 0.0;

                return OtpUtils.CalcTrimCounter(target);
            }
        }

        /// <summary>
        /// Without a buffer the setting is 0; otherwise the chip family and buffer decide it, and
        /// the result is cut to a byte.
        /// </summary>
        internal byte TrimSetting => (byte)(OtpBuffer == null ?
                0 :
                ChipInformationService.ConvertToTrimSetting(this.Chip.Family, OtpBuffer));

        internal virtual int OtpBufferLength
        {
            get
            {
                var buffer = OtpBuffer as IBuffer;

                if (this.Chip == null || buffer == null) return 0;

                // Virtual, so CommonWriterDownloadConfig can return the raw buffer length instead
                // of this chip-specific data length.
                return (int)ChipInformationService.OtpBufferDataLength(this.Chip, buffer, true);
            }
        }

        internal int OtpBufferChecksum
        {
            get
            {
                if (this.Chip == null || OtpBuffer == null) return 0;

                var list = OtpBuffer as IBuffer;

                if (list == null) return 0;

                // Same unmasked int sum of elements as SpiBufferChecksum, here over the OTP
                // buffer.
                return list.Aggregate(0, (current, data) => current + data);
            }
        }
        internal int HardwareCheckSum
        {
            get
            {
                if (OtpBuffer == null) return 0;

                // Rolling-code buffers report the checksum with the rolling code left out; any
                // other buffer reports its plain hardware checksum.
                return (OtpBuffer as IRollingCodeBuffer)?.HardwareChecksumWithoutRollingCode ?? OtpBuffer.HardwareChecksum;

            }
        }

        internal int OldTestCodeHardwareChecksum
        {
            get
            {
                if (OtpBuffer == null) return 0;
                var rolliingCodeBuffer = OtpBuffer as IRollingCodeBuffer;
                if (rolliingCodeBuffer != null)
                {
                    // Follows the same rolling-code split as HardwareCheckSum, using the
                    // old-test-code checksum routines.
                    return BinFileFactory.GetOldTestCodeHardwareChecksumWithoutRollingCode(rolliingCodeBuffer, Chip);
                }
                return BinFileFactory.GetOldTestCodeHardwareChecksum(OtpBuffer, this.Chip);
            }
               
        }
        /// <summary>
        /// Returns the plain hardware checksum when the buffer does not support rolling codes, so
        /// the rollingCode argument is ignored in that case.
        /// </summary>
        internal static int CalculateChecksumWithRollingCode(IOtpBuffer otpbuffer, int rolliingCode)
        {
            return (otpbuffer as IRollingCodeBuffer)?.CalculateChecksumWithRollingCode(rolliingCode) ??
                otpbuffer.HardwareChecksum;
        }

        /// <summary>
        /// These three properties give a fresh default object on each read when ConfigData or its
        /// member is null, so changes made to that default are not kept.
        /// </summary>
        internal ConfigRollingCode RollingCodeConfig => ConfigData?.RollingCode ?? new ConfigRollingCode();

        internal DeviceAction DeviceAction => ConfigData?.DeviceAction ??
                       new DeviceAction(ChipType.OTP, ExternalMemoryType.SPIFlash);


        internal IWritingTimes WritingTimesInfo => ConfigData?.WritingTimesInfo ?? new WritingTimesInfo();

        internal bool EnabledWriteLimited
        {
            get
            {
                // When OtpUtils.CheckCpVersion returns true, write limiting is on whatever the
                // config says.
                if (OtpUtils.CheckCpVersion())
                {
                    return true;
                }
                return (ConfigData != null && (ConfigData.IsSupportWritingTimes || WritingTimesInfo.IsFreeSample));
            }
        }
        internal int WritingTimes
        {
            get
            {
                // Returns 0 whenever limiting is off, even if the config holds a count.
                if (ConfigData == null || !EnabledWriteLimited) return 0;

                return ConfigData.WritingTimes.WritingTimes;
            }
        }

        internal bool EnabledEnforceProgram => ConfigData != null && ConfigData.EnforceProgram;

        internal int TrimVdd
        {
            get
            {
                // APOLLO chips always get 1, ignoring the configured voltage.
                if (Chip?.Id == OtpId.APOLLO)
                {
                    return 1;
                }

                // L maps to 0 and H maps to 2; any other value, or a null ConfigData, gives 1.
                switch (ConfigData?.TrimVDD)
                {
                    case VoltageType.L:
                        return 0;
                    case VoltageType.H:
                        return 2;
                    default:
                        return 1;
                }
            }
        }
    }


    /// <summary>
    /// One decoded field: the byte offset it came from, a label, the raw value widened to ulong,
    /// and optional display text.
    /// </summary>
    public class UploadConfigDetail
    {
        public string Description { get; set; } = string.Empty;

        internal UploadConfigDetail(int address, string name, ulong value)
        {
            this.Address = address;
            this.Name = name;
            this.Value = value;
        }

        public int Address { get;}
        public string Name { get;}
        public ulong Value { get;}
        public int Size { get;}
    }


}
