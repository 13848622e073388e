/*
 * Declares the OTP-side contracts: a bin file that holds and replaces its OTP byte buffer, and an
 * OTP buffer exposing checksum and trim values. Further contracts each add one capability a buffer
 * may have: reordering, a write-only VDD trim or a maximum ROM size.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal interface IOtpBinFile
    {
        ByteBuffer OtpBuffer { get; }

        void SetOtpBuffer(ByteBuffer buffer);

        long GetOtpBufferSize { get; }
    }

    public interface IOtpBuffer
    {
        int HardwareChecksum { get; }

        byte GetTrimOption(TrimOptionItem trimOptionItem);

        TrimFrequency GetTrimFrequency(TrimType trimType);

        float TrimOffset { get; set; }
    }

    internal interface IOtpReorderBuffer
    {
        void Reorder();
    }

    internal interface IOtpTrimVDDBuffer
    {
        Options.VoltageType TrimVDD { set; }
    }

    internal interface IOtpMaxRomSizeBuffer
    {
        int MaxRomSize { set; }
    }
}
