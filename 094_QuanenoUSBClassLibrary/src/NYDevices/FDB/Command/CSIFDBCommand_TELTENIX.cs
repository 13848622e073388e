/*
 * Talks to a TELTENIX chip over USB bulk transfers using three commands: opcode 0x01 writes a
 * payload, opcode 0x00 reads one back, and opcode 0x13 queries the SPI ID. The public overrides
 * check that exactly one buffer or length entry is given, then hand off to internal overloads that
 * work on a raw byte array or a plain length. Upload and VerifyData share the private Read, whose
 * result size comes from the device's length reply rather than from the request, so VerifyData
 * compares lengths before bytes.
 */
using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    /// <summary>
    /// Command set for the TELTENIX chip: every transfer starts with a 6-byte header (opcode, 24-bit
    /// little-endian length, chip id, 0xff) and then moves the payload in bulk packets of at most
    /// MAX_PACKET_SIZE bytes.
    /// </summary>
    internal class CSIFDBCommand_TELTENIX : CSIFDBCommand
    {
        private const int MAX_PACKET_SIZE = 512;

        public CSIFDBCommand_TELTENIX(USBKernel kernel):base(kernel)
        {
        }

       
        public override bool DownloadData(int chipId, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (datas!=null && datas.Length==1 && datas[0].Data!=null && datas[0].Data.Length>0)
            {
                // 10 percent is reported before the header goes out, and the internal overload
                // continues from there.
                handle?.ProgressChange(10);

                return this.DownloadData(chipId, datas[0].Data, handle, cancellationToken);
            }

            return false;
        }

        /// <summary>
        /// Overload for callers holding raw bytes; unlike the public one, it does not check
        /// dataBytes for null or empty.
        /// </summary>
        internal bool DownloadData(int chipId, byte[] dataBytes, IProgressHandler handle, CancellationToken cancellationToken)
        {
            // Same header layout as the SPI command set, but with opcode 0x01.
            byte[] headBytes=new byte[6]{(byte) 0x01,(byte)(dataBytes.Length&0xff),(byte)((dataBytes.Length>>8)&0xff),(byte)((dataBytes.Length>>16)&0xff),(byte)chipId, 0xff};

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            if (Kernel.DeviceWrite_BULK(headBytes))
            {
                if (dataBytes.Length > MAX_PACKET_SIZE)
                {
                    int count = dataBytes.Length / MAX_PACKET_SIZE + (dataBytes.Length % MAX_PACKET_SIZE > 0 ? 1 : 0);
                    int currentIndex = 0;
                    var ret = true;

                    // Maps the 0..100 packet progress into 10..99 of the caller's scale. A
                    // NullProgressHandler stands in when no handle is given, so the loop needs no
                    // null checks.
                    RangeProgressHandler rangeProgressHandler=new RangeProgressHandler(handle??new NullProgressHandler(),10, 99);

                    while (currentIndex < count & ret)
                    {
                        int start = MAX_PACKET_SIZE * currentIndex;
                        currentIndex++;
                        var len = currentIndex >= count ? dataBytes.Length - start : MAX_PACKET_SIZE;

                        var buffer = new byte[len];
                        Array.Copy(dataBytes, start, buffer, 0, len);
                        ret = Kernel.DeviceWrite_BULK(buffer, 5000);

                        // With 3 packets the inner values are 33, 66 and 100, which the range
                        // handler places within 10..99.
                        rangeProgressHandler.ProgressChange(currentIndex * 100 / count);
                    }

                    if (ret & currentIndex == count)
                    {
                        handle?.ProgressChange(100);

                        return ret;
                    }
                }
                else
                {
                    // Payloads up to MAX_PACKET_SIZE go out in one write, and 100 is reported
                    // whether or not that write succeeded.
                    var ret= Kernel.DeviceWrite_BULK(dataBytes);
                    handle?.ProgressChange(100);

                    return ret;
                }
            }
            // Reached when the header write or a packet write fails; progress is still completed
            // to 100 before returning false.
            handle?.ProgressChange(100);

            return false;
        }

        public override bool VerifyData(int chipId, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            DataBuffer[] dataBuffers;
            if (datas == null || datas.Length != 1)
            {
                return false;
            }

            // Requests the reference length, but Read sizes its result from the device reply, so
            // the length check below rejects a reply of any other size before bytes are compared.
            if (Read(chipId, datas[0].Data.Length, out dataBuffers, new Quaneno.Core.RangeProgressHandler(handle, 0, 95), cancellationToken) &&
                dataBuffers.Length == 1 && dataBuffers[0].Data != null &&
                dataBuffers[0].Data.Length == datas[0].Data.Length && 
                !datas[0].Data.Where((t, idx) => t != dataBuffers[0].Data[idx]).Any())
            {
                handle?.ProgressChange(100);
                return true;
            }

            return false;
        }

        public override bool UploadData(int chipId, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Assigns the out value first so the early false return still yields a single empty
            // buffer; the delegated read replaces it.
            datas = new DataBuffer[1]{new DataBuffer()};
            if (dataInfomations==null || dataInfomations.Length!=1)
            {
                return false;
            }

            return UploadData(chipId,dataInfomations[0].Length,out datas,handle,cancellationToken);
        }

        internal bool UploadData(int chipId, int uploadLength, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken)
        {
            return Read(chipId,uploadLength,out datas,handle,cancellationToken);
        }

        private bool Read(int chipId, int uploadLength, out DataBuffer[] datas,IProgressHandler handle,CancellationToken cancellationToken)
        {
            datas = new DataBuffer[1] { new DataBuffer() };
            // Read command: opcode 0x00, the requested length as 24-bit little-endian, chip id,
            // then 0xff.
            byte[] _readData = { 0x00, (byte)(uploadLength & 0xff), ((byte)((uploadLength & 0xff00) >> 8)), ((byte)((uploadLength & 0xff0000) >> 16)), (byte)chipId, 0xff };

            // Every read waits 200 ms before the cancellation check and before sending the
            // command.
            Thread.Sleep(200);
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            if (Kernel.DeviceWrite_BULK(_readData))
            {
                byte[] readBytes;
                // The device first answers with 4 bytes. Byte 0 is ignored, and bytes 1..3 give
                // the length it will actually send.
                if (Kernel.DeviceRead_BULK(4, out readBytes,-1,true))
                {
                    // Example: reply bytes 1..3 of 0x00, 0x04, 0x00 give 1024, so two 512-byte
                    // packets follow.
                    int totalReadLength = ((readBytes[1] & 0xff) | ((readBytes[2] & 0xff) << 8) | ((readBytes[3] & 0xff) << 16));
                    datas[0].Data = new byte[totalReadLength];
                    int count = totalReadLength / MAX_PACKET_SIZE + (totalReadLength % MAX_PACKET_SIZE > 0 ? 1 : 0);
                    int currentIndex = 0;
                    var ret = true;

                    while (currentIndex < count & ret)
                    {
                        int start = MAX_PACKET_SIZE * currentIndex;
                        currentIndex++;
                        // Takes the smaller of MAX_PACKET_SIZE and the remaining bytes, giving the
                        // same split as the download loop.
                        var len = totalReadLength - start > MAX_PACKET_SIZE ? MAX_PACKET_SIZE : totalReadLength - start;

                        byte[] tmpReadData;
                        ret = Kernel.DeviceRead_BULK((uint)len, out tmpReadData,-1,true);
                        if (ret)
                        {
                            for (int ii = 0; ii < len; ii++)
                            {
                                datas[0].Data[start + ii] = tmpReadData[ii];
                            }
                        }

                        handle?.ProgressChange(100 * currentIndex / count);
                    }

                    // A zero length from the device gives zero packets and an empty result, which
                    // counts as success.
                    return ret && currentIndex == count;
                }
            }

            return false;
        }

        internal override bool GetSPIID(out byte[] buf)
        {
            // Opcode 0x13 with 0x81 in the last byte; the 4-byte reply is returned as is. buf
            // stays null when the write fails, because && skips the read.
            byte[] getSPIIDBuf = { 0x13, 0xff, 0xff, 0xff, 0xff, 0x81 };
            buf = null;

            return Kernel.DeviceWrite_BULK(getSPIIDBuf)&&Kernel.DeviceRead_BULK(4, out buf,-1,true);
        }
    }
}
