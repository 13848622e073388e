using System;
using System.Linq;
using LibUsbDotNet;
using LibUsbDotNet.Main;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Talks to a writer that is found by vendor and product id through LibUsbDotNet rather than
    /// through the writers' driver: bulk data goes out on endpoint 1 and comes in on the given read
    /// endpoint. OpenDevice must find the device before any transfer.
    /// </summary>
    internal class LibUsbKernal : IUsbKernal
    {
        private readonly object flagLock = new object();

        private readonly int vid;

        private readonly int pid;

        private readonly ReadEndpointID readEndpointID;

        private UsbDevice device;

        private bool downloadFlag;

        internal LibUsbKernal(int vid, int pid, ReadEndpointID readEndpointID)
        {
            this.vid = vid;
            this.pid = pid;
            this.readEndpointID = readEndpointID;
        }

        public USBDeviceInfo Info { get; set; }

        /// <summary>
        /// The release number the opened device reports, -1 while none is open.
        /// </summary>
        internal int Rev => this.device?.Info?.Descriptor?.BcdDevice ?? -1;

        /// <summary>
        /// Opens the first device with the vendor and product id, closing one opened before.
        /// </summary>
        internal bool OpenDevice()
        {
            this.device?.Close();
            this.device = UsbDevice.OpenUsbDevice(new UsbDeviceFinder(this.vid, this.pid));
            if (this.device is IUsbDevice wholeDevice)
            {
                wholeDevice.SetConfiguration(1);
                wholeDevice.ClaimInterface(0);
            }
            return this.device != null;
        }

        public bool DeviceWrite_BULK(byte[] buffer, int timeout = 5000)
        {
            if (this.device == null || buffer == null)
            {
                return false;
            }
            var writer = this.device.OpenEndpointWriter(WriteEndpointID.Ep01);
            return writer.Write(buffer, timeout, out int written) == ErrorCode.None && written == buffer.Length;
        }

        public bool DeviceRead_BULK(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null)
        {
            data = new byte[0];
            if (this.device == null)
            {
                return false;
            }
            var buffer = new byte[readCount];
            var reader = this.device.OpenEndpointReader(this.readEndpointID);
            var result = reader.Read(buffer, timeout < 0 ? int.MaxValue : timeout, out int read);
            data = buffer.Take(read).ToArray();
            return result == ErrorCode.None && (!checkLength || read == readCount);
        }

        public bool DeviceRead_BULK_Ex(uint readCount, out byte[] data, int timeout = -1, bool checkLength = true, byte[] extraInfo = null)
        {
            return this.DeviceRead_BULK(readCount, out data, timeout, checkLength, extraInfo);
        }

        public bool Setup_Download_Flag()
        {
            lock (this.flagLock)
            {
                if (this.downloadFlag)
                {
                    return false;
                }
                this.downloadFlag = true;
                return true;
            }
        }

        public bool Cancel_Download_Flag()
        {
            lock (this.flagLock)
            {
                this.downloadFlag = false;
                return true;
            }
        }

        public int GetFirmwareVersion()
        {
            return this.Rev;
        }
    }
}
