/*
 * Programs a device's SPI flash over USB bulk transfers: it erases a sector count derived from the
 * length, streams the image after a length header, reads the image back for comparison, and starts
 * it running. Each of the erase, write and verify steps first sets DeviceStatus to its stage and
 * reports progress to the handler when one is given.
 */
using System;
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary.NYDevices.Romter.Command
{
    class CSIRomterCommand_SPI : CSIRomterCommand
    {
        public CSIRomterCommand_SPI(USBKernel kernel) : base(kernel) { }

        public override bool EraseFlash(uint length, IProgressHandler handle)
        {
            DeviceStatus = DownloadStatus.Erase;
            return EraseSectorSPIFlashCommand(length, handle);
        }

        /// <summary>
        /// Sends opcode 0x16 with the 24-bit length and parameter 0xF1, then the raw data: in one
        /// write when it is at most 4096 bytes, otherwise in 4096-byte chunks. For 10000 bytes,
        /// count is 2 + 1 = 3 and the chunks are 4096, 4096 and 1808 bytes. Chunk progress is
        /// scaled to 99, so 100 is reported only on full success. Null or empty data fails without
        /// sending anything.
        /// </summary>
        public override bool WriteData(byte[] data, IProgressHandler handle, int maxSize, CancellationToken cancellationToken)
        {
            DeviceStatus = DownloadStatus.Write_Data;
            if (data != null && data.Length > 0)
            {
                if (handle != null)
                    handle.ProgressChange(0);
                var command = new byte[] { 0x16, (byte)(data.Length & 0xFF), (byte)((data.Length >> 8) & 0xFF), (byte)((data.Length >> 16) & 0xFF), 0xF1 };
                if (cancellationToken.IsCancellationRequested)
                    return false;
                if (Kernel.DeviceWrite_BULK(command, 5000))
                {
                    if (data.Length > 0x1000)
                    {
                        int count = data.Length / 0x1000 + (data.Length % 0x1000 > 0 ? 1 : 0);                        
                        int index = 0;
                        bool isSucced = true;
                        while (index < count & isSucced)
                        {
                            int dataIndex = 0x1000 * index;
                            // Increments index before the comparison, so the last chunk takes
                            // whatever remains.
                            int bufferSize = (++index) >= count ? (data.Length) - dataIndex : 0x1000;
                            byte[] dataBuffer = new byte[bufferSize];
                            Array.Copy(data, dataIndex, dataBuffer, 0, bufferSize);
                            isSucced = Kernel.DeviceWrite_BULK(dataBuffer, 5000);

                            if (handle != null)
                                handle.ProgressChange((index * 99) / count);
                        }
                        if (isSucced && index == count)
                        {
                            if (handle != null)
                                handle.ProgressChange(100);
                            return true;
                        }
                    }
                    else if (Kernel.DeviceWrite_BULK(data, 5000))
                    {
                        if (handle != null)
                            handle.ProgressChange(100);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sends opcode 0x17 with the length, then uses the length echoed in reply bytes 1 to 3 to
        /// read the data back in 0x10000-byte blocks. Each block is compared against data at the
        /// same offset; 0x18000 bytes give blocks of 0x10000 and 0x8000. A mismatch does not stop
        /// the reads but makes the result false, and a failed read ends the loop.
        /// </summary>
        public override bool VerifyData(byte[] data, IProgressHandler handle, int maxSize, CancellationToken cancellationToken)
        {
            DeviceStatus = DownloadStatus.Verify_Data;
            var command = new byte[] { 0x17, (byte)(data.Length & 0xFF), (byte)((data.Length & 0xFF00) >> 8), (byte)((data.Length & 0xFF0000) >> 16), 0xF1 };
            if (cancellationToken.IsCancellationRequested)
                return false;
            if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(0x5, out byte[] receive))
            {
                bool isSucced = true;
                bool dataIsEqual = true;
                int index = 0;
                int receiveLength = ((receive[1] & 0xFF) | ((receive[2] << 8) & 0xFF00) | ((receive[3] << 16) & 0xFF0000));
                int count = (receiveLength / 0x10000) + (receiveLength % 0x10000 > 0 ? 1 : 0);
                while (index < count & isSucced)
                {
                    int dataIndex = 0x10000 * index;
                    int bufferSize = (++index) >= count ? (receiveLength) - dataIndex : 0x10000;
                    isSucced = Kernel.DeviceRead_BULK((uint)bufferSize, out receive);

                    for (int i = 0; i < receive.Length && isSucced; ++i)
                    {
                        if (receive[i] != data[i + dataIndex])
                            dataIsEqual = false;
                    }

                    if (handle != null)
                        handle.ProgressChange((index * 100) / count);
                }
                return dataIsEqual & isSucced;
            }
            return false;
        }

        /// <summary>
        /// Sends opcode 0x0B with 0xFF filler; the one-byte reply must arrive, but its value is not
        /// checked.
        /// </summary>
        public override bool Run()
        {
            var command = new byte[] { 0x0B, 0xFF, 0xFF, 0xFF, 0xFF };

            if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(0x1, out _))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Requests length / 0x10000 + 1 sectors, so 0x10000 bytes ask for 2 and 0x8000 for 1, and
        /// only the low byte of that count is sent. While the single erase exchange waits, a timer
        /// raises progress by one every 300 ms, reporting at most 99. Success needs a reply byte of
        /// 0x80, and the finally block stops the timer whatever the outcome.
        /// </summary>
        private bool EraseSectorSPIFlashCommand(uint dataLength, IProgressHandler handle)
        {
            var sectors = (dataLength / 0x10000) + 1;
            var command = new byte[] { 0x15, (byte)(sectors), 0xFF, 0xFF, 0xFF };
            int progress = 0;
            Timer timer = new Timer((sender) =>
            {
                if (++progress < 100) handle?.ProgressChange(progress);
            }, null, 0, 300);
            try
            {
                if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(0x1, out byte[] bytes) && bytes[0] == 0x80)
                {
                    progress = 100;
                    handle?.ProgressChange(progress);
                    return true;
                }
                return false;
            }
            finally
            {
                timer.Change(Timeout.Infinite, 0);
            }
        }
    }
}
