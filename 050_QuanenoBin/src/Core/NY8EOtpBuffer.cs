/*
 * Exposes the OTP section of an NY8E BIN through IOtpBuffer by wrapping the raw bytes together
 * with an optional target OTP. Only the trim frequency is computed; the checksum version and every
 * trim option are fixed at zero.
 */
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// NY8E Section Style BIN内OTP信息，与MicronsOtpBuffer稍有不同
    /// </summary>
    internal class NY8EOtpBuffer : ByteBuffer, IOtpBuffer
    {
        /// <summary>
        /// 目标Otp
        /// </summary>
        protected Otp TargetOtp { get; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="targetOtp"></param>
        public NY8EOtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1) { TargetOtp = targetOtp; }

        /// <summary>
        /// Otp硬件验证码版本
        /// </summary>
        public int HardwareChecksum { get { return 0; } }

        /// <summary>
        /// 获取ILRC/XTLF频率
        /// </summary>
        /// <param name="trimType"></param>
        /// <returns></returns>
        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            // tolerance is filled by TryGetTrimTolerance. A missing TargetOtp makes the
            // null-conditional yield null, which is not equal to true, so that case falls through
            // to null.
            double tolerance = 0;
            if (trimType == TrimType.ILRC)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // The ILRC rate is scaled by TrimOffset percent, e.g. TrimOffset 2 gives 7812
                    // × 102 / 100 = 7968.24.
                    return new TrimFrequency(7812d * (100d + TrimOffset) / 100d, tolerance);
                }
            }
            if (trimType == TrimType.XTLF)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // XTLF is reported as a fixed 8192 with no TrimOffset correction.
                    return new TrimFrequency(8192, tolerance);
                }
            }
            // Other trim types, or a target that gives no tolerance for the type, yield null.
            return null;
        }

        /// <summary>
        /// 获取ILRC/XTLF校正选项
        /// </summary>
        /// <param name="trimOptionItem"></param>
        /// <returns></returns>
        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return 0;
        }

        /// <summary>
        /// 频率误差
        /// </summary>
        public float TrimOffset { get; set; }
    }
}
