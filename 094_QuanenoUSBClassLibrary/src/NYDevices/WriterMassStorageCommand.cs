/*
 * Sends SmartWriterVerACommand traffic through a SCSI-based kernel instead of the base transport.
 * Both overrides return false when UsbKernal is not a UsbScsiKernel. Otherwise they optionally
 * point the kernel at the stored Mass_Storage handle and try the transfer once. On failure they
 * reopen the device and try exactly once more.
 */
#nullable enable

using System;

namespace Quaneno.USBClassLibrary.NYDevices
{
    public class WriterMassStorageCommand : OTP.Command.SmartWriterVerACommand
    {
        /// <summary>
        /// Item1 says whether Item2 is pushed into the kernel before each transfer; by default
        /// nothing is pushed.
        /// </summary>
        internal Tuple<bool, IntPtr> MassStoragePtr { get; set; } = Tuple.Create<bool, IntPtr>(false, IntPtr.Zero);
        internal WriterMassStorageCommand(IUsbKernal usbKernal) : base(usbKernal)
        {
        }
        internal override bool OneWayCommandData(byte[] writeData)
        {
            if (UsbKernal is not UsbScsiKernel scsiKernel)
            {
                return false;
            }

            if (MassStoragePtr.Item1)
            {
                scsiKernel.Mass_Storage = MassStoragePtr.Item2;
            }

            var re = scsiKernel.DeviceWrite_BULK(writeData, 5000);

            if (!re)
            {
                if (!scsiKernel.OpenDevice())
                {
                    return false;
                }

                return scsiKernel.DeviceWrite_BULK(writeData, 5000);
            }

            return re;
        }

        internal override bool TwoWayCommandData(byte[] writeCommandByte, out byte[] uploadBuf, int timeOut = -1, bool checkLength = true)
        {
            if (UsbKernal is not UsbScsiKernel scsiKernel)
            {
                uploadBuf = new byte[0];
                return false;
            }

            if (MassStoragePtr.Item1)
            {
                scsiKernel.Mass_Storage = MassStoragePtr.Item2;
            }

            // The command bytes are handed to the read call together with ReadDataCount, the
            // timeout and the length-check flag, so no separate write is made here.
            var re = scsiKernel.DeviceRead_BULK(ReadDataCount, out uploadBuf,timeOut, checkLength, writeCommandByte);

            if (!re)
            {
                if (!scsiKernel.OpenDevice())
                {
                    // If reopening fails, uploadBuf keeps whatever the first failed read assigned
                    // to it.
                    return false;
                }

                return scsiKernel.DeviceRead_BULK(ReadDataCount, out uploadBuf, timeOut, checkLength, writeCommandByte);
            }

            return re;
        }

    }
}
