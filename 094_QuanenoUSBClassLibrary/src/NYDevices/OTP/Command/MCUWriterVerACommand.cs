// Stand-in: the MCU writer's own commands (upload by address area); the device protocol of this writer is not in the sources; every command answers that no device is there.
using Quaneno.Core;

namespace Quaneno.USBClassLibrary.NYDevices.OTP.Command
{
    /// <summary>
    /// The area of the chip an upload reads.
    /// </summary>
    internal enum AddressType
    {
        Program
    }

    /// <summary>
    /// The MCU writer shares the commands of the Smart Writer version A; the uploads by address
    /// area fail as an upload to an absent writer does: with no data.
    /// </summary>
    public class MCUWriterVerACommand : SmartWriterVerACommand
    {
        internal MCUWriterVerACommand(IUsbKernal usbKernal) : base(usbKernal)
        {
        }

        internal byte[] UploadChipOptionData(int length, AddressType addressType) => new byte[0];
    }

    internal static class MCUWriterVerACommandExtension
    {
        /// <summary>
        /// Upload of the chip data of one address area, on any command set of the writer.
        /// </summary>
        internal static byte[] UploadOtpData(this SmartWriterVerACommand command, int length, Otp otp, AddressType addressType) => new byte[0];
    }
}
