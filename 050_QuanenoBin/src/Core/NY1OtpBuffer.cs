/*
 * Wraps an unpadded copy of an OTP image whose trim values are constants instead of image bytes.
 * The high-frequency option is 0x35, and the frequency is 8192 scaled by TrimOffset percent when a
 * target OTP supplies a tolerance. Low-frequency requests get null.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.Util;
using System.Runtime.CompilerServices;

namespace Quaneno.Bin.Core
{
    internal class NY1OtpBuffer : ByteBuffer, IOtpBuffer
    {
        protected Otp TargetOtp
        {
            get;
        }

        internal NY1OtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1, 0x00) => TargetOtp = targetOtp;

        public int HardwareChecksum => 0;

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return trimOptionItem == TrimOptionItem.HighFrequency ? (byte)0x35 : (byte)0x00;
        }

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // For example, TrimOffset 1.5 gives 8192 × 101.5 / 100 = 8314.88.
                    return new TrimFrequency((8192d * (100d + TrimOffset) / 100d), tolerance);
                }
            }

            return null;
        }

        public float TrimOffset { get; set; }
    }
}
