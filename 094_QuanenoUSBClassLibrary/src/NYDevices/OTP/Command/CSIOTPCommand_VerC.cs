// Stand-in: the commands of the OTP writer version C; the device protocol of this writer is not in the sources; every command answers that no device is there.
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.OTP.Command
{
    /// <summary>
    /// Every command fails as a transfer to an absent writer does in the sibling command classes:
    /// false, no data, an all-zero chip ID and an empty flash ID or version.
    /// </summary>
    public class CSIOTPCommand_VerC
    {
        /// <summary>
        /// The kernel is not stored, so no method of this class or its subclasses ever reaches a
        /// device.
        /// </summary>
        internal CSIOTPCommand_VerC(USBKernel kernel)
        {
        }

        /// <summary>
        /// Always false, and Disconnect does nothing, so the two can be called in any order without
        /// effect.
        /// </summary>
        internal bool Connect() => false;

        internal void Disconnect()
        {
        }

        internal bool LED_Clean() => false;

        /// <summary>
        /// Returns a chip ID of four zero bytes, while the flash ID and version below come back as
        /// empty arrays.
        /// </summary>
        internal byte[] GetChipID() => new byte[4];

        internal byte[] GetSPIFlashId() => new byte[0];

        internal byte[] GetFpgaVersion() => new byte[0];

        /// <summary>
        /// The progress handlers passed to Erase, Write, Verify and the download methods are never
        /// called, so a progress display stays where it was.
        /// </summary>
        internal bool Erase(IProgressHandler handle) => false;

        internal bool Write(int commandId, byte[] data, IProgressHandler handle) => false;

        internal bool Verify(int commandId, byte[] data, IProgressHandler handle) => false;

        internal bool BlankCheck_Hardware(Otp otp) => false;

        internal bool BlankCheck_Firmware(Otp otp, bool checkAll) => false;

        internal bool Verify_Hardware(Otp otp, IBuffer buffer) => false;

        internal bool Verify_Firmware(Otp otp, IBuffer buffer) => false;

        /// <summary>
        /// The out message is set to a program failure, so a caller that shows the message sees the
        /// same failure as the false result.
        /// </summary>
        internal bool Program(Otp otp, IBuffer buffer, out MessageCode message)
        {
            message = MessageCode.OTP_PROGRAM_FAIL;
            return false;
        }

        internal bool Protected(Otp otp) => false;

        internal bool Program_RollingCode(Otp otp) => false;

        internal bool WriteRollingCode(OtpDownloadConfigData config) => false;

        internal bool WriteConfigure(OtpDownloadConfigData config) => false;

        internal bool WriteConfigure(byte[] configData) => false;

        internal bool EraseConfigure() => false;

        /// <summary>
        /// The out parameters are set to null or zero only because C# requires every out parameter
        /// to be assigned; none of them holds data read from a writer.
        /// </summary>
        internal bool ReadConfigure(out OtpDeviceUploadConfigData config)
        {
            config = null;
            return false;
        }

        internal bool ReadConfigBufferData(out byte[] bufferData)
        {
            bufferData = null;
            return false;
        }

        internal bool DumpContent(Otp otp, int length, out byte[] data, IProgressHandler handle)
        {
            data = null;
            return false;
        }

        internal bool OtpDataChecksum(int startAddress, int endAddress, out long dataChecksum)
        {
            dataChecksum = 0;
            return false;
        }

        internal bool NX1OtpDataChecksum(int startAddress, int endAddress, out long dataChecksum)
        {
            dataChecksum = 0;
            return false;
        }

        /// <summary>
        /// UploadOtpData gives back a single byte and the NX1 form an array; both come back zero or
        /// null together with false.
        /// </summary>
        internal bool UploadOtpData(int startAddress, Otp otp, int firmwareVersion, out byte dataBytes)
        {
            dataBytes = 0;
            return false;
        }

        internal bool NX1UploadOtpData(int startAddress, Otp otp, int firmwareVersion, out byte[] dataBytes)
        {
            dataBytes = null;
            return false;
        }

        internal bool EraseSerialFlash(int startAddress, int length) => false;

        internal bool ProgramSerialFlash(byte[] data, int startAddress) => false;

        internal bool ReadSerialFlash(out byte[] data, int startAddress, int length)
        {
            data = null;
            return false;
        }

        /// <summary>
        /// The SPI commands ignore their arguments, including the flash list and the erase length.
        /// </summary>
        internal bool SPIProgramConfig(SPIProgramConfig config, List<ISPIFlash> spiFlashes) => false;

        internal bool SPIBulkErase(long length) => false;

        internal bool SPIBlankCheck() => false;

        internal bool SPIProgram() => false;

        internal bool SPIVerify() => false;

        internal bool DownloadFPGA(byte[] fpga, IProgressHandler handle, bool verify) => false;

        internal bool DownloadFirmware(byte[] firmware, IProgressHandler handle) => false;

        internal bool Lock_Unlock_Selectkey(bool lockSelectKey) => false;

        internal bool BuzzerSuccessTone(bool enable) => false;
    }

    /// <summary>
    /// Each variant only passes the kernel to the base constructor, so all of them inherit the same
    /// failing results.
    /// </summary>
    public class CSIOTPCommand_VerC_NY3 : CSIOTPCommand_VerC
    {
        internal CSIOTPCommand_VerC_NY3(USBKernel kernel) : base(kernel)
        {
        }
    }

    public class CSIOTPCommand_VerC_NY3_Lapis : CSIOTPCommand_VerC
    {
        internal CSIOTPCommand_VerC_NY3_Lapis(USBKernel kernel) : base(kernel)
        {
        }
    }

    public class CSIOTPCommand_VerC_NY4_Lapis : CSIOTPCommand_VerC
    {
        internal CSIOTPCommand_VerC_NY4_Lapis(USBKernel kernel) : base(kernel)
        {
        }
    }

    public class CSIOTPCommand_VerC_NY56_Lapis : CSIOTPCommand_VerC
    {
        internal CSIOTPCommand_VerC_NY56_Lapis(USBKernel kernel) : base(kernel)
        {
        }
    }

    public class CSIOTPCommand_VerC_NY8 : CSIOTPCommand_VerC
    {
        internal CSIOTPCommand_VerC_NY8(USBKernel kernel) : base(kernel)
        {
        }
    }

    public class CSIOTPCommand_VerC_VALRATRA : CSIOTPCommand_VerC
    {
        internal CSIOTPCommand_VerC_VALRATRA(USBKernel kernel) : base(kernel)
        {
        }
    }
}
