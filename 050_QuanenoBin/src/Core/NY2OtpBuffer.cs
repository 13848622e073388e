/*
 * Wraps an unpadded copy of an OTP image with constant trim values: option 0x0B and a base of
 * 8000, scaled by TrimOffset percent. A frequency is returned only when a target OTP supplies a
 * tolerance.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Runtime.CompilerServices;

namespace Quaneno.Bin.Core
{
    internal class NY2OtpBuffer : ByteBuffer, IOtpBuffer
    {
        protected Otp TargetOtp
        {
            get;
        }

        internal NY2OtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1, 0x00) => TargetOtp = targetOtp;

        public int HardwareChecksum => 0;

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // For example, TrimOffset -2 gives 8000 × 98 / 100 = 7840.
                    return new TrimFrequency((8000d * (100d + TrimOffset) / 100d), tolerance);
                }
            }

            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return trimOptionItem == TrimOptionItem.HighFrequency ? (byte)0x0B : (byte)0x00;
        }

        public float TrimOffset { get; set; }
    }
}
