/*
 * Drives an SPI flash chip over USB bulk transfers. Each operation sends a 6-byte command (opcode,
 * up to three parameter bytes, chip id, trailing byte), then streams payload or reads a reply.
 * Downloads send opcode 0x0d and then the data in packets of at most MAX_PACKET_SIZE bytes.
 * Uploads and verification share the private Read, which collects exactly the requested length,
 * and verification compares the read-back bytes one by one. Erase commands run a timer that
 * advances progress while waiting for a one-byte 0xf0 acknowledgement.
 */
using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    internal class CSIFDBCommand_SPI : CSIFDBCommand
    {
        /// <summary>
        /// Largest chunk passed to one bulk write or read, and the size up to which a download goes
        /// out in a single write.
        /// </summary>
        protected const int MAX_PACKET_SIZE = 512;

        public CSIFDBCommand_SPI(USBKernel kernel):base(kernel)
        {
        }

        public override bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a single non-empty buffer is accepted; any other shape returns false without
            // touching the device.
            if (datas!=null && datas.Length==1 && datas[0].Data!=null && datas[0].Data.Length>0)
            {
                handle.ProgressChange(10);

                var dataBytes = datas[0].Data;
                // Header layout is opcode 0x0d, the payload length as 24-bit little-endian, chip
                // id, then 0xff. For example, 1300 = 0x000514 gives 0x14, 0x05, 0x00; only the low
                // 24 bits of a length are sent.
                byte[] headBytes = new byte[6] { (byte)0xd, (byte)(dataBytes.Length & 0xff), (byte)((dataBytes.Length >> 8) & 0xff), (byte)((dataBytes.Length >> 16) & 0xff), (byte)chipID, 0xff };

                // Cancellation is checked only once, before the header; a transfer already under
                // way runs to its end.
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                if (Kernel.DeviceWrite_BULK(headBytes))
                {
                    if (dataBytes.Length > MAX_PACKET_SIZE)
                    {
                        // Ceiling division: 1300 bytes gives 1300/512 = 2, plus 1 for the 276-byte
                        // remainder, so 3 packets.
                        int count = dataBytes.Length / MAX_PACKET_SIZE + (dataBytes.Length % MAX_PACKET_SIZE > 0 ? 1 : 0);
                        int currentIndex = 0;
                        var ret = true;

                        while (currentIndex < count & ret)
                        {
                            int start = MAX_PACKET_SIZE * currentIndex;
                            currentIndex++;
                            // Every packet but the last is full; the last takes what remains (276
                            // in the 1300-byte example).
                            var len = currentIndex >= count ? dataBytes.Length - start : MAX_PACKET_SIZE;

                            var buffer = new byte[len];
                            Array.Copy(dataBytes, start, buffer, 0, len);
                            // Packet writes pass an explicit 5000 value, while the header and a
                            // single small payload use the kernel call's default.
                            ret = Kernel.DeviceWrite_BULK(buffer, 5000);

                            // Progress spreads the packets over 10..99: with 3 packets it reports
                            // 39, 69, then 99, and 100 only after all of them succeed.
                            handle.ProgressChange(currentIndex * 89 / count+10);
                        }

                        // A failed packet write ends the loop with ret false, which falls through
                        // to the final return false.
                        if (ret & currentIndex == count)
                        {
                            handle.ProgressChange(100);

                            return true;
                        }
                    }
                    else if (Kernel.DeviceWrite_BULK(dataBytes))
                    {
                        // Payloads up to MAX_PACKET_SIZE follow the header in one write.
                        handle.ProgressChange(100);

                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Upload is a plain Read; the requested length comes from the single DataInfomation entry.
        /// </summary>
        public override bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Read(chipID,dataInfomations,out datas,handle,cancellationToken);
        }

        public override bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            DataBuffer[] dataBuffers;

            if (datas==null || datas.Length!=1)
            {
                return false;
            }

            // Reads back as many bytes as the reference buffer holds, through the same Read path
            // as an upload.
            var dataInfos= new DataInfomation[1]{new DataInfomation(datas[0].Data.Length,0)};
            
            // Read progress is squeezed into 0..95, so 100 is reported only after the lengths
            // match and no byte differs.
            if (Read(chipID, dataInfos, out dataBuffers, new RangeProgressHandler(handle, 0, 95),cancellationToken) &&
                dataBuffers.Length == 1 && dataBuffers[0].Data != null &&
                dataBuffers[0].Data.Length == datas[0].Data.Length &&
                !datas[0].Data.Where((t, idx) => t != dataBuffers[0].Data[idx]).Any())
            {
                handle?.ProgressChange(100);
                return true;
            }

            return false;
        }

        public override bool EraseFlash(int chipID, DataInfomation[] dataInfomations, IProgressHandler handle)
        {
            return this.EraseSPIFlashCommand(chipID, dataInfomations, handle);
        }

        private bool Read(int chipID, System.Collections.Generic.IList<DataInfomation> dataInfomations,out DataBuffer[] datas,IProgressHandler handle,CancellationToken cancellationToken)
        {
            // The out value is assigned before any check, so it is set on every return path.
            datas = new DataBuffer[1] { new DataBuffer() };
            if (dataInfomations==null || dataInfomations.Count!=1)
            {
                return false;
            }
            // Opcode 0x0e reads flash. Unlike the TELTENIX read, exactly the requested length is read,
            // with no length reply from the device first.
            var bytes = new byte[6] { 0x0e, (byte)(dataInfomations[0].Length & 0xff), (byte)((dataInfomations[0].Length & 0xff00) >> 8), (byte)((dataInfomations[0].Length & 0xff0000) >> 16), (byte)chipID, 0xff };
            datas[0].Data = new byte[dataInfomations[0].Length];

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            if (Kernel.DeviceWrite_BULK(bytes))
            {
                var ret = true;

                int currentIndex = 0;
                // Same ceiling division as DownloadData. A zero length gives zero packets, so the
                // loop is skipped and the method returns true after sending only the command.
                var count = dataInfomations[0].Length/MAX_PACKET_SIZE + (dataInfomations[0].Length%MAX_PACKET_SIZE > 0 ? 1 : 0);

                while (currentIndex < count & ret)
                {
                    int start = MAX_PACKET_SIZE * currentIndex;
                    currentIndex++;
                    var length = currentIndex >= count ? dataInfomations[0].Length - start : MAX_PACKET_SIZE;

                    byte[] bufRes;
                    // Each read asks for exactly this packet's bytes and copies them to offset
                    // start in the result.
                    ret = Kernel.DeviceRead_BULK((uint)length, out bufRes,-1,true);
                    if (ret)
                    {
                        for (int ii = 0; ii < length; ii++)
                        {
                            datas[0].Data[start + ii] = bufRes[ii];
                        }
                    }

                    // Reports 0..100 over the packets read; VerifyData rescales this through its
                    // RangeProgressHandler.
                    handle?.ProgressChange(100 * currentIndex / count);
                }

                return ret && currentIndex == count;
            }
            
            return false;
        }

        protected virtual bool EraseSPIFlashCommand(int chipID, DataInfomation[] lengths,IProgressHandler handle)
        {
            if (lengths == null || lengths.Length != 1)
            {
                return false;
            }

            // Erase size is sent as a count of 0x10000-byte blocks plus one: 0x10000 bytes gives
            // 2, and 100 bytes gives 1. Only the low byte of the count is sent.
            int packets = lengths[0].Length / 0x10000 + 1;

            var bytes = new byte[] { 0x11, (byte)(packets & 0xff), 0xff, 0xff, (byte)chipID, 0xff };
            var   progress = 0;

            // The timer fires at once and then every 300 ms, raising progress by one up to 99, so
            // about 30 seconds of waiting fill the bar before the real result arrives.
            var timer = new Timer(o =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress); ;
                }
            }, null, 0, 300);

            try
            {
                byte[] buffer;
                // Success needs the command to be written and a one-byte reply equal to 0xf0; any
                // other reply byte means failure.
                if (Kernel.DeviceWrite_BULK(bytes) && Kernel.DeviceRead_BULK(1, out buffer,-1,true) && buffer[0] == 0xf0)
                {
                    handle.ProgressChange(100); ;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // Stopping the timer in finally halts the simulated progress on every exit path,
                // including an exception from the kernel.
                timer.Change(-1, 0);
            }
        }

        /// <summary>
        /// Same handshake as EraseSPIFlashCommand, but with opcode 0x0c and no length, so no block
        /// count is sent.
        /// </summary>
        protected virtual bool EraseAllSPIFlashCommand(int chipID, IProgressHandler handle)
        {
            var bytes = new byte[] { 0x0c, 0xff, 0xff, 0xff, (byte)chipID, 0xff };
            var progress = 0;

            var timer = new Timer(o =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress); ;
                }
            }, null, 0, 300);

            try
            {
                byte[] buffer;
                if (Kernel.DeviceWrite_BULK(bytes) && Kernel.DeviceRead_BULK(1, out buffer,-1,true) && buffer[0] == 0xf0)
                {
                    handle.ProgressChange(100); ;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                timer.Change(-1, 0);
            }
        }

        public override bool QuadModeControl(bool enable)
        {
            // Opcode 0x31 carries the enable flag in the last byte. The one-byte reply must
            // arrive, but its value is not checked.
            byte[] bytes = new byte[] { 0x31, 0xff, 0xff, 0xff, 0xff, 0x00 };
            bytes[5] = (enable) ? (byte)0x01 : (byte)0x00;
            byte[] acks;

            return Kernel.DeviceWrite_BULK(bytes) && Kernel.DeviceRead_BULK(1, out acks,-1,true);
        }
    }
}
