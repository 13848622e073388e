/*
 * Plain byte buffer for the NY9TS02A that reports no trim frequency, a 0 code for every trim
 * option and a 0 hardware checksum.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class NY9TS02AOtpBuffer : ByteBuffer, IOtpBuffer
    {
        internal NY9TS02AOtpBuffer(ByteBuffer buffer) : base(buffer, 1, 0)
        {
        }

        public int HardwareChecksum => 0;

        public TrimFrequency GetTrimFrequency(TrimType trimType)
        {
            return null;
        }

        public byte GetTrimOption(TrimOptionItem trimOptionItem)
        {
            return 0;
        }

        public float TrimOffset { get; set; }
    }
}
