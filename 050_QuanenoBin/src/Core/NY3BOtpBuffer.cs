/*
 * Wraps a padded copy of an OTP image and computes an 8-bit hardware checksum over it. Every byte
 * whose address is one of the target OTP's download option addresses is left out. For one chip
 * generation the checksum also counts ROM space up to a size given through IOtpMaxRomSizeBuffer.
 * That setter has to be called before HardwareChecksum for this space to count; until then the
 * size is 0.
 */
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Policy;

namespace Quaneno.Bin.Core
{
    internal class NY3BOtpBuffer : ByteBuffer, IOtpBuffer, IOtpMaxRomSizeBuffer
    {
        private readonly int[] _checksumSikp;
        private int _maxRomSize;

        protected Otp TargetOtp
        {
            get;
        }

        internal NY3BOtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill)
        {
            TargetOtp = targetOtp;
            // Duplicate addresses are dropped. With no target OTP or no options the list stays
            // empty and every byte is summed.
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
        /// Being virtual, this lets a subclass replace the set of skipped addresses that
        /// HardwareChecksum uses.
        /// </summary>
        internal virtual int[] ChecksumSikp => _checksumSikp;

        int IOtpMaxRomSizeBuffer.MaxRomSize
        {
            set => _maxRomSize = value;
        }

        public int HardwareChecksum
        {
            get
            {
                uint checksum = 0;
                for (long index = 0; index < Length; index++)
                {
                    var tmp = checksum;
                    var data = !ChecksumSikp.Any(value => value == index) ? this[index] : 0;
                    checksum = tmp + (uint)data;
                }

                // Each position from the image length up to MaxRomSize adds 0xFF. For example,
                // bytes 0x10 and 0x20 with nothing skipped and MaxRomSize 4 give 0x30 + 2 × 0xFF =
                // 0x22E, returned as 0x2E.
                if (TargetOtp != null && TargetOtp.Generation == ChipGeneration.Ny3eV2)
                {
                    for (var index = Length; index < _maxRomSize; index++)
                    {
                        checksum += 0xFF;
                    }
                }

                return (int)(checksum & 0xFF);
            }
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    return new TrimFrequency(6666.666666666667 * (100 + TrimOffset) / 100, tolerance);
                }
            }

            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return 0x00;
        }

        public float TrimOffset { get; set; }
    }
}
