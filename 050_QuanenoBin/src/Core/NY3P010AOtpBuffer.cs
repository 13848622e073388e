/*
 * Reads trim values from an option block that starts at OptionOffset inside a padded OTP image;
 * the base class uses offset 0. The high-frequency target is stored as nibbles with decimal place
 * weights, and the trim option byte is assembled from three bit fields.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY3P010AOtpBuffer : ByteBuffer, IOtpBuffer
    {
        protected Otp TargetOtp
        {
            get;
        }

        protected virtual int OptionOffset => 0x0000;

        internal NY3P010AOtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill) => TargetOtp = targetOtp;

        public int HardwareChecksum => 0;

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            var tolerance = 0d;
            if (trimType == TrimType.HighFrequency)
            {
                if (TargetOtp?.TryGetTrimTolerance(trimType, out tolerance) == true)
                {
                    var lowData = this[OptionOffset + 0x01B2];
                    var highData = this[OptionOffset + 0x01B3];

                    // The nibbles weigh 100, 1000 and 10000. Low byte 0x45 and high byte 0x01 give
                    // 5×100 + 4×1000 + 1×10000 = 14500 before TrimOffset scaling.
                    var trimValue = ((lowData & 0b00001111) * 100) + (((lowData & 0b11110000) >> 4) * 1000) + ((highData & 0b00001111) * 10000);

                    return new TrimFrequency(trimValue * (100 + TrimOffset) / 100d, tolerance);
                }
            }

            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            switch (trimOptionItem)
            {
                case TrimOptionItem.HighFrequency:
                    var iLDOData = (byte)((this[OptionOffset + 0x018E] >> 4) & 0b00000001);
                    var lDOSelectData = (byte)(this[OptionOffset + 0x018E] & 0b00000011);

                    var offsetBinarti = (byte)(this[OptionOffset + 0x01B1] & 0b00001111);

                    // Bits 0–3 are the inverted low nibble of 0x01B1, bit 4 comes from bit 4 of
                    // 0x018E, and bits 5–6 come from its low two bits. For example, nibble 0x3 and
                    // byte 0x12 give 0x0C | 0x10 | 0x40 = 0x5C.
                    return (byte)((byte)((byte)(~(offsetBinarti) & 0b00001111) | ((iLDOData & 0b00000001) << 4)) | ((lDOSelectData & 0b00000011) << 5));

                default:
                    return 0x00;
            }
        }

        public float TrimOffset { get; set; }
    }
}
