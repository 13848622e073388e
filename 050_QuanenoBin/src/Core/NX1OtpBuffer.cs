/*
 * Wraps a padded copy of an OTP image and derives trim settings from fixed bytes. Bit 3 of byte
 * 357 selects between two high-frequency bases, and byte 369 encodes the LDO option. TrimVDD
 * patches bits 4–5 of byte 383, and for V30 the result depends on byte 369. Frequencies are
 * returned only when a target OTP supplies a tolerance.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using System.Runtime.CompilerServices;

namespace Quaneno.Bin.Core
{
    internal class NX1OtpBuffer : ByteBuffer, IOtpBuffer, IOtpTrimVDDBuffer
    {
        protected Otp TargetOtp
        {
            get;
        }

        public NX1OtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill) => TargetOtp = targetOtp;

        public int HardwareChecksum => 0;

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    // The base is 5859 when bit 3 of byte 357 is clear and 7812 otherwise, then
                    // scaled by TrimOffset percent; 7812 with TrimOffset -1 gives 7733.88.
                    return new TrimFrequency((IsIRC24MHz ? 5859 : 7812) * (100d + TrimOffset) / 100d, tolerance);
                }
            }
            if (trimType == TrimType.LowFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    return new TrimFrequency(8192, tolerance);
                }
            }

            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            switch (trimOptionItem)
            {
                case TrimOptionItem.HighFrequency:
                    return (byte)(IsIRC24MHz ? 0 : 1);

                case TrimOptionItem.Fuse:
                    return 0x01;

                case TrimOptionItem.LDO:
                    // Maps the whole byte 369 to a two-bit code: 0xCF gives 0, 0xDF gives 2, 0xFF
                    // gives 3, and any other value gives 1.
                    switch (this[369])
                    {
                        case 0xCF:
                            return 0x00;
                        case 0xDF:
                            return 0x02;
                        case 0xFF:
                            return 0x03;
                        default:
                            return 0x01;
                    }

                default:
                    return 0x00;
            }
        }

        public float TrimOffset { get; set; }

        private bool IsIRC24MHz => ((this[357] >> 3) & 0x01) == 0x00;

        #region IOtpTrimVDDBuffer Interface Impl

        VoltageType IOtpTrimVDDBuffer.TrimVDD
        {
            set
            {
                // The cleared byte is written back before the switch, so the reads of byte 383
                // below already see bits 4–5 as zero.
                this[383] = (byte)(this[383] & 0b11001111);
                switch (value)
                {
                    case VoltageType.V30:
                        // V30 becomes 0b10 only when byte 369 is 0xCF (LDO code 0); otherwise V30
                        // is written the same as V45, as 0b11.
                        this[383] = (byte)(this[383] | (byte)(this[369] == 0xCF ? 0b00100000 : 0b00110000));
                        break;
                    case VoltageType.V45:
                        this[383] = (byte)(this[383] | 0b00110000);
                        break;
                }
            }
        }

        #endregion
    }
}
