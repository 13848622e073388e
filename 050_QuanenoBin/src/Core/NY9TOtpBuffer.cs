/*
 * Wraps an NY9T OTP image as a byte buffer with 16-bit word access. It reports a fixed 8385 Hz
 * IVRC trim frequency scaled by TrimOffset, writes the trim voltage code into the low bits of word
 * 31, and every trim option reads as 0.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System;
using System.Collections.Generic;

namespace Quaneno.Bin.Core
{
    internal class NY9TOtpBuffer : ByteBuffer, IWordBuffer, IOtpBuffer, IOtpTrimVDDBuffer
    {
        protected Otp TargetOtp { get; }

        /// <summary>
        /// Codes for bits 0–2 of word 31; only V30 and V45 have entries.
        /// </summary>
        private readonly Dictionary<VoltageType, byte> TRIM_VDD_COLLECTION = new Dictionary<VoltageType, byte>()
        {
            { VoltageType.V30, 0 },
            { VoltageType.V45, 1 }
        };

        internal NY9TOtpBuffer(ByteBuffer buffer, Otp targetOtp = null) : base(buffer, 1, 0)
        {
            TargetOtp = targetOtp;
        }

        // by Word
        int IWordBuffer.this[long index]
        {
            get
            {
                // The word index maps to byte offset index * 2, and the two bytes read there are
                // combined into an unsigned value.
                Stream.Position = index * 2;
                byte[] buffer = new byte[2];
                Stream.Read(buffer, 0, buffer.Length);

                return BitConverter.ToUInt16(buffer, 0);
            }

            set
            {
                // Low byte first, then high byte.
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
                    // Example: TrimOffset -1.5 gives 8385 * 98.5 / 100 = 8259.225. Other trim
                    // types, or a target without a tolerance, return null.
                    return new TrimFrequency(8385.0d * (100.0d + TrimOffset) / 100.0d, tolerance);
                }
            }
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return 0;
        }

        public float TrimOffset { get; set; }

        /// <summary>
        /// Clears bits 0–2 of word 31 (bytes 62 and 63), then ORs in the mapped code. Example: V45
        /// sets bit 0 only.
        /// </summary>
        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            set
            {
                ((IWordBuffer)this)[31] &= unchecked((ushort)~((0x7))); // Clear bits
                ((IWordBuffer)this)[31] |= unchecked((ushort)(TRIM_VDD_COLLECTION[!TRIM_VDD_COLLECTION.ContainsKey(value) ? VoltageType.Original : value]));
            }
        }
    }
}
