/*
 * Uses the same option layout as its base but shifted by 8064 bytes, so the trim byte at 0x01B2 is
 * read from offset 8498.
 */
using Quaneno.Core;
using System.Runtime.CompilerServices;

namespace Quaneno.Bin.Core
{
    internal class NY3AOtpBuffer : NY3P010AOtpBuffer
    {
        protected override int OptionOffset => 8064;

        internal NY3AOtpBuffer(ByteBuffer buffer, int padding = 1, byte fill = 0x00, Otp targetOtp = null) : base(buffer, padding, fill, targetOtp)
        {
        }
    }
}
