/*
 * Wraps an NY9UB OTP image as a byte buffer with word access and configurable padding and fill.
 * Its only trim frequency is IVRC at 7812 Hz scaled by TrimOffset, and IVFrequency always reads as
 * code 11.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;

namespace Quaneno.Bin.Core
{
    internal class NY9UBOtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer
    {
        protected Otp TargetOtp { get; }

        /// <summary>
        /// Padding and fill are passed to the ByteBuffer base, whereas the other NY9 buffers fix
        /// them at 1 and 0.
        /// </summary>
        internal NY9UBOtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0, Otp targetOtp = null) : base(buffer, padding, fill)
        {
            TargetOtp = targetOtp;
        }

        // by Word
        int IWordBuffer.this[long index]
        {
            get
            {
                Stream.Position = index * 2;
                byte[] buffer = new byte[2];
                Stream.Read(buffer, 0, buffer.Length);

                return BitConverter.ToUInt16(buffer, 0);
            }

            set
            {
                // Byte offset is index * 2, with the low byte stored first.
                Stream.Position = index * 2;
                Stream.WriteByte((byte)(value & 0xFF));
                Stream.WriteByte((byte)((value >> 8) & 0xFF));
            }
        }

        public int HardwareChecksum => 0;

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            double tolerance = 0.0d;
            if (trimType == TrimType.IVRC)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) ?? false)
                {
                    // Example: TrimOffset 0 keeps 7812, while 5.0 gives 7812 * 105 / 100 = 8202.6.
                    return new TrimFrequency(7812.0d * (100.0d + TrimOffset) / 100.0d, tolerance);
                }
            }
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return trimOptionItem == TrimOptionItem.IVFrequency ? (byte)11 : (byte)0;
        }

        public float TrimOffset { get; set; }
    }
}
