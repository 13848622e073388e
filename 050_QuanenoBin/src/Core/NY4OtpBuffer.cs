/*
 * Views a padded OTP image as 16-bit words and computes 10-bit checksums over them. Each word
 * contributes the complement of its low ten bits. Word indices that match the target OTP's
 * download option addresses are skipped. A second variant also skips words 14 and 15, and
 * CalculateChecksumWithRollingCode adds the two 10-bit halves of a rolling code to that result.
 * TrimVDD writes a whole word at index 0x1F.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY4OtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer, IRollingCodeBuffer, IOtpTrimVDDBuffer
    {
        protected Otp TargetOtp { get; }
 
        private readonly int[] _checksumSikp;

        private readonly Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION = new Dictionary<VoltageType, byte>{
            { VoltageType.V30, 0x00 },
            { VoltageType.V45, 0x01 }
        };

        internal NY4OtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill)
        {
            TargetOtp = targetOtp;

            var checksumSikp = new List<int>();

            if (TargetOtp?.OtpDownloadInformation?.Options != null)
            {
                foreach (var option in TargetOtp.OtpDownloadInformation.Options)
                {
                    if (!checksumSikp.Contains(option.Address))
                    {
                        checksumSikp.Add(option.Address);
                    }
                }
            }

            _checksumSikp = checksumSikp.ToArray();
        }

        /// <summary>
        /// Word i occupies bytes 2i and 2i+1. A read that runs past the end leaves the missing
        /// bytes zero, because the array starts zeroed and Read returns fewer bytes. The setter
        /// writes the low byte, then the high byte.
        /// </summary>
        int IWordBuffer.this[long index]
        {
            get
            {
                Stream.Position = (index * 2);
                var datas = new byte[2];
                Stream.Read(datas, 0, datas.Length);
                return BitConverter.ToUInt16(datas, 0);
            }
            set
            {
                Stream.Position = (index * 2);
                Stream.WriteByte((byte)(value & 0x00FF));
                Stream.WriteByte((byte)(value >> 8 & 0x00FF));
            }
        }

        internal int[] ChecksumSkipWithoutRollingCode => _checksumSikp;

        /// <summary>
        /// Starts at 0x200 and masks to ten bits after every addition, so the sum wraps at 0x400.
        /// For example, a single word 0x0123 adds 0x2DC, and 0x4DC masks to 0x0DC. Only Length / 2
        /// words are visited, so an odd trailing byte is ignored.
        /// </summary>
        internal int HardwareChecksum
        {
            get
            {
                int checksum = 0x0200;
                for (long index = 0; index < (Length / 2); index++)
                {
                    var data = !ChecksumSkipWithoutRollingCode.Any(value => value == index) ? GetCheckSum(((IWordBuffer)this)[index]) : 0;
                    checksum += data;

                    checksum &= 0x03FF;
                }

                return checksum;
            }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    return new TrimFrequency(7812 * (100 + TrimOffset) / 100d, tolerance);
                }
            }

            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return 0x00;
        }

        public float TrimOffset { get; set; }

        /// <summary>
        /// Builds a new array on each access, holding the option addresses plus word indices 14 and
        /// 15.
        /// </summary>
        internal int[] ChecksumSkipWithRollingCode
        {
            get
            {
                var checksumSkip = ChecksumSkipWithoutRollingCode.ToList();
                checksumSkip.AddRange(new int[] { 14, 15 }); //打 RollingCode的Address Skip

                return checksumSkip.ToArray();
            }
        }

        /// <summary>
        /// Computes the same sum as HardwareChecksum but uses the longer skip list, so words 14 and
        /// 15 never count.
        /// </summary>
        public int HardwareChecksumWithoutRollingCode
        {
            get
            {
                int checksum = 0x0200;
                for (long index = 0; index < (Length / 2); index++)
                {
                    checksum += !ChecksumSkipWithRollingCode.Any(value => value == index) ? GetCheckSum(((IWordBuffer)this)[index]) : 0;
                    checksum &= 0x3FF;
                }

                return checksum & 0x3FF;
            }
        }

        /// <summary>
        /// Adds the complements of rolling-code bits 0–9 and bits 10–19 to the sum that leaves out
        /// words 14 and 15; bits above 19 are ignored. For example, rolling code 0x401 adds 0x3FE
        /// twice.
        /// </summary>
        public int CalculateChecksumWithRollingCode(int rolliingCode)
        {
            return (HardwareChecksumWithoutRollingCode + GetCheckSum(rolliingCode & 0x03FF) + GetCheckSum((rolliingCode >> 10) & 0x3FF)) & 0x3FF;
        }

        /// <summary>
        /// 三碼 (位元寬度為12的資料，只計算低十位數)
        /// </summary>
        private static int GetCheckSum(int data)
        {
            // For example, 0x123 gives 0x2DC; bits above the low ten are dropped before the
            // complement.
            return (data & 0x3FF) ^ 0x3FF;
        }

        #region IOtpBuffer Interface Impl

        int IOtpBuffer.HardwareChecksum => HardwareChecksum;

        #endregion

        #region IOtpTrimVDDBuffer Interface Impl

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            set
            {
                // Only V30 and V45 have codes; any other voltage leaves word 0x1F untouched.
                if (TRIM_VDD_COLLECTION.ContainsKey(value))
                {
                    ((IWordBuffer)this)[0x001F] = TRIM_VDD_COLLECTION[value];
                }
            }
        }

        #endregion
    }
}
