/*
 * Defines the contract for building a chip option table and the result objects it returns.
 * OptionTableResult records where the option block lies in a chip buffer. It can also return a
 * copy of an OTP buffer with that block erased to 0xFF. OtpOptionInfo holds one body's option
 * bytes together with their own additive checksum and the checksums handed in by the table
 * builder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core;
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.Core;

internal interface IChipOptionTable
{
    OptionTableResult GetChipOptionTable(Otp currentOtp, IBinFile binFile, WriterConfigData configData, bool mixedBodyMode);
}

internal class OptionTableResult
{
    internal OptionTableResult(bool succes, int optionStartAddress, int optionSize,
                               Dictionary<Otp, OtpOptionInfo> optionInfos)
    {
        this.Success = succes;
        this.OptionStartAddress = optionStartAddress;
        this.OptionSize = optionSize;
        this.OptionInfos = optionInfos;
    }

    internal bool Success { get; private set; }
    internal int OptionStartAddress { get; private set; }
    internal int OptionSize { get; private set; }
    internal Dictionary<Otp, OtpOptionInfo> OptionInfos { get; private set; }

    /// <summary>
    /// Only IOtpBuffer inputs are rewritten. Any other buffer is returned as the same instance,
    /// unchanged.
    /// </summary>
    internal Bin.Core.IBuffer ChangeOtpBufferMaskOption(Bin.Core.IBuffer sourceBuffer)
    {
        if (sourceBuffer is Bin.Core.IOtpBuffer buffer)
        {
            var eraseBytes = Enumerable.Repeat((byte)0xFF, this.OptionSize).ToArray();
            var buffArray = sourceBuffer.ToArray();

            // OptionSize bytes starting at OptionStartAddress are overwritten with 0xFF. That
            // range must lie inside the buffer, or BlockCopy throws.
            Buffer.BlockCopy(eraseBytes, 0x0000_0000, buffArray, this.OptionStartAddress, this.OptionSize);

            var result = new MemoryStream();
            result.Write(buffArray, 0, buffArray.Length);
            result.Close();

            // The new buffer is built from the edited copy and is also given the original OTP
            // buffer.
            USBOtpBuffer newBuffer = new USBOtpBuffer(result.ToArray(), buffer);
            return newBuffer;
        }

        return sourceBuffer;
    }
}

/// <summary>
/// Both option table builders pass the same value for checksum and oldTestCodeChecksum.
/// </summary>
internal class OtpOptionInfo
{
    internal OtpOptionInfo(byte[] optionBytes, int checksum, int oldTestCodeChecksum)
    {
        this.OptionBytes = optionBytes;
        IChecksumMethod checksumMethod = new ChecksumAddMethod();
        // OptionChecksum is always recomputed here from the option bytes alone, whatever checksum
        // the caller supplies.
        this.OptionChecksum = checksumMethod.DataChecksumCalculation(this.OptionBytes, 0x0000_0000);
        this.OtpWithOptionChecksum = checksum;
        this.OldTestCodeChecksum = oldTestCodeChecksum;
    }

    internal byte[] OptionBytes { get; }
    internal int OptionChecksum { get; }
    internal int OtpWithOptionChecksum { get; }
    internal int OldTestCodeChecksum { get; }
}
