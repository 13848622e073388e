/*
 * Wraps a padded copy of an OTP image and reads trim settings from fixed bytes. The high-frequency
 * code is the low two bits at 1505 and the LDO option is the low two bits at 1507. TrimVDD patches
 * bits 4–5 of byte 1527. Frequencies are produced only when a target OTP is present and reports a
 * tolerance; otherwise the result is null.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Quaneno.Bin.Core
{
    internal class NX1EFOtpBuffer : ByteBuffer, IOtpBuffer, IOtpTrimVDDBuffer
    {
        protected Otp TargetOtp
        {
            get;
        }

        protected OtpId SourceId
        {
            get;
        }

        public NX1EFOtpBuffer(ByteBuffer buffer, OtpId sourceId, Otp targetOtp = null, int padding = 1, byte fill = 0) : base(buffer, padding, fill)
        {
            TargetOtp = targetOtp;
            SourceId = sourceId;
        }

        public int HardwareChecksum => 0;

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // Looks up the base frequency for the two-bit code and scales it by TrimOffset
                    // percent: code 0 with TrimOffset 2 gives 11718.8 × 102 / 100 = 11953.176.
                    return new TrimFrequency(FrequencyConverter.Convert(IHRC) * (100 + TrimOffset) / 100, tolerance);
                }
            }
            if (trimType == TrimType.LowFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // The low-frequency target is fixed at 8192 and is not read from the image.
                    return new TrimFrequency(8192, tolerance);
                }
            }

            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            if (trimOptionItem == TrimOptionItem.HighFrequency)
            {
                return IHRC;
            }

            if (trimOptionItem == TrimOptionItem.LDO)
            {
                return (byte)(this[1507] & 0b00000011);
            }

            return 0;
        }

        private byte IHRC => (byte)(this[1505] & 0b00000011);

        public float TrimOffset { get; set; }

        #region IOtpTrimVDDBuffer Interface Impl

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            set
            {
                // Bits 4–5 are cleared first so that the OR below yields exactly 0b10 for V30 or
                // 0b11 for V45; any other voltage leaves them 00.
                this[1527] = (byte)(this[1527] & 0b11001111);
                switch (value)
                {
                    case VoltageType.V30:
                        this[1527] = (byte)(this[1527] | 0b00100000);
                        break;
                    case VoltageType.V45:
                        this[1527] = (byte)(this[1527] | 0b00110000);
                        break;
                }
            }
        }

        #endregion

        private static class FrequencyConverter
        {
            private static readonly Dictionary<byte, double> COLLECTION = new Dictionary<byte, double>{
                {0x00, 11718.8 },
                {0x02, 9765.6 },
                {0x03, 7812.5},
            };

            /// <summary>
            /// Only codes 0, 2 and 3 have entries. Code 1, or any other missing key, falls back to
            /// code 3 and gives 7812.5.
            /// </summary>
            internal static double Convert(byte value) => COLLECTION[COLLECTION.ContainsKey(value) ? value : (byte)0x03];
        }
    }
}
