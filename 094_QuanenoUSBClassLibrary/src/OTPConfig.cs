/*
 * Holds data for OTP programming. OTPConfig is a read-only record of chip body, revision, checksum
 * and trim results. OTPConfigData derives the rolling-code and write-limit counters, trim
 * counters, data length and checksum from a ConfigData and an OTP buffer; most of its members fall
 * back to 0 when the config or buffer is missing. TrimConfig copies the trim targets from a buffer
 * and keeps the trim results that are filled in later.
 */
using System;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary
{
    class OTPConfig
    {
        public OTPConfig(OtpId icbody,
             ChipRevision revision,
            int checksum,
            int trimFreq,
            int trimFreqCounter)
        {
            // Always false for instances built by this constructor, since no other code here sets
            // it.
            IsWriterEmpty=false;
            IcBody = icbody;
            Revision = revision;
            Checksum = checksum;
            TrimFreq = trimFreq;
            TrimFreqCounter = trimFreqCounter;
        }
        public OtpId IcBody { get; private set; }
        public ChipRevision Revision { get; private set; }
        public int Checksum { get; private set; }

        public int TrimFreq { get; private set; }
        public int TrimFreqCounter { get; private set; }

        public bool IsWriterEmpty { get; private set; }
    }

    class OTPConfigData
    {
        private readonly ConfigData config;

        public OTPConfigData(ConfigData config)
        {
            this.config = config;
        }
        /// <summary>
        /// Upper bound of the counter, Start + Increase * WritingTimes; for example, Start 10,
        /// Increase 2 and 5 writing times give 20. Without a write limit it is Int32.MaxValue.
        /// </summary>
        public int End
        {
            get
            {
                if (config != null && config.IsSupportWritingTimes)
                {
                    return Start + Increase * config.WritingTimes.WritingTimes;
                }
                return Int32.MaxValue;
            }
        }
        public int Increase
        {
            get
            {
                // The rolling-code step takes priority; with only a write limit the counter steps
                // by 1, and otherwise by 0.
                if (config != null && config.RollingCode.Enable)
                {
                    return config.RollingCode.Increase;
                }
                if (config != null && config.IsSupportWritingTimes)
                {
                    return 1;
                }
                return 0;
            }
        }
        public int Start
        {
            get
            {
                // The counter starts at 0 unless rolling code is enabled.
                if (config == null || !config.RollingCode.Enable)
                {
                    return 0;
                }
                return config.RollingCode.Start;
            }
        }
        public bool Enabled_WriteLimited
        {
            get
            {
                return config != null && config.IsSupportWritingTimes;
            }
        }
        public bool Enabled_RollingCode
        {
            get
            {
                return config != null && config.RollingCode.Enable && config.RollingCode.Enable;
            }
        }
        public bool Enabled_EnforceProgram
        {
            get
            {
                return config != null && config.EnforceProgram;
            }
        }
        public Otp Chip { get; set; }
        public IOtpBuffer Buffer { get; set; }
        /// <summary>
        /// Each counter converts a buffer frequency with OtpUtils.CalcTrimCounter and is 0 when no
        /// buffer is set.
        /// </summary>
        public int TargetFreqCounter
        {
            get
            {
                if(Buffer==null)return 0;
                return OtpUtils.CalcTrimCounter(Buffer.TrimFrequency);
            }
        }
        public int TargetFreq2Counter
        {
            get
            {
                if (Buffer == null) return 0;
                return OtpUtils.CalcTrimCounter(Buffer.TrimFrequency2);
            }
        }
        public int UpperFreqCounter
        {
            get
            {
                if (Buffer == null) return 0;
                return OtpUtils.CalcTrimCounter(Buffer.TrimFrequencyLower);
            }
        }
        public int LowerFreqCounter
        {
            get
            {
                if (Buffer == null) return 0;
                return OtpUtils.CalcTrimCounter(Buffer.TrimFrequencyUpper);
            }
        }
        public int DataLength{
            get
            {
                if (Chip == null || Buffer == null)
                {
                    return 0;
                }
                // These families count half the buffer length; for example, a 4096-length buffer
                // gives 2048, while other families give 4096.
                if (Chip.Family == ChipFamily.ISP||Chip.Family == ChipFamily.NY5||Chip.Family==ChipFamily.VALRATRA||Chip.Family==ChipFamily.NY20)
                {
                    return (int)(Buffer as IBuffer).Length / 2;
                }
                return (int)(Buffer as IBuffer).Length;
            }
        }
        public byte TrimSetting
        {
            get
            {
                return (byte)(Buffer == null ? 0 : Buffer.TrimSetting);
            }
        }
        public int TrimVDD
        {
            get
            {

                // Maps Low to 2, Normal to 0 and any other value to 1, the same mapping as
                // TrimConfig.GetVDDValue.
                switch (config.TrimVDD)
                {
                    case Quaneno.Bin.Core.Options.VoltageType.Low:
                        return 2;
                    case Quaneno.Bin.Core.Options.VoltageType.Normal:
                        return 0;
                    default:
                        return 1;
                }
            }
        }
        public int HardwareCheckSum
        {
            get
            {
                // Buffers that carry a rolling code report their checksum with the rolling code
                // left out; other buffers report their plain hardware checksum.
                var rollingCodeBuffer = Buffer as IRollingCodeBuffer;
                if (rollingCodeBuffer == null)
                {
                    return Buffer.HardwareChecksum;
                }
                return rollingCodeBuffer.HardwareChecksumWithoutRollingCode;
            }
        }
        /// <summary>
        /// Buffers without a rolling code ignore the code value and return their plain hardware
        /// checksum.
        /// </summary>
        public static int CalculateChecksumWithRollingCode(IOtpBuffer otpbuffer, int rolliingCode)
        {
            var rollingCodeBuffer = otpbuffer as IRollingCodeBuffer;
            if (rollingCodeBuffer == null)
            {
                return otpbuffer.HardwareChecksum;
            }
            return rollingCodeBuffer.CalculateChecksumWithRollingCode(rolliingCode);
        }
    }

    class TrimConfig
    {
        public TrimConfig(Otp otp, IOtpBuffer buffer, ConfigData config)
            : this(otp, buffer, config, false)
        {

        }
        /// <summary>
        /// Copies the targets from the buffer and zeroes the trim counts and measured values.
        /// InitAdr starts at 0xff, and EngineerMode ends up as the argument passed in.
        /// </summary>
        public TrimConfig(Otp otp, IOtpBuffer buffer, ConfigData config,bool isEngineerMode)
        {
            Chip = otp;
            TargetFrequency = buffer.TrimFrequency;
            TargetFrequencyLower = buffer.TrimFrequencyLower;
            TargetFrequencyUpper = buffer.TrimFrequencyUpper;
            TrimSetting = buffer.TrimSetting;
            TrimCount = 0;
            TrimmedFrequencyValue = 0;
            EngineerMode = false;

            TargetFrequency2 = buffer.TrimFrequency2;
            TrimmedFrequencyValue2 = 0;
            TrimCount2 = 0;
            VDD = GetVDDValue(config.TrimVDD);
            // The two-argument constructor passes false, so EngineerMode is off unless this
            // overload is used.
            InitAdr = 0xff;
            EngineerMode = isEngineerMode;
        }
        public Otp Chip { get; private set; }
        public byte TrimSetting { get; set; }
        public int TargetFrequency { get; private set; }
        public int TargetFrequencyUpper { get; private set; }
        public int TargetFrequencyLower { get; private set; }

        public int TargetFrequency2 { get; set; }

        public bool EngineerMode { get; set; }

        public int TrimmedFrequencyValue { get; set; }
        public int TrimCount { get; set; }

        public int TrimmedFrequencyValue2 { get; set; }
        public int TrimCount2 { get; set; }

        public int VDD { get; private set; }
        public int InitAdr { get; set; }

        private int GetVDDValue(Bin.Core.Options.VoltageType voltage)
        {
            switch (voltage)
            {
                case Quaneno.Bin.Core.Options.VoltageType.Low:
                    return 2;
                case Quaneno.Bin.Core.Options.VoltageType.Normal:
                    return 0;
                default:
                    return 1;
            }
        }
    }
}
