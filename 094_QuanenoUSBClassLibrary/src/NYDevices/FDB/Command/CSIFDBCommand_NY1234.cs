/*
 * Programs, reads back and verifies flash over bulk USB by spreading each data byte across two
 * wire bytes. DownloadData runs ReorderData, sends a six-byte header with the wire length, then
 * writes the result in 512-byte packets. UploadData and VerifyData both use Read, which sends an
 * upload header, takes the device's four-byte length reply and folds each received packet back
 * into bytes with ConvertReadData. The two virtual converters must stay inverse to each other, and
 * MaxBufferLengthHighBit sets how many bits of the top length byte every header and reply keeps.
 */
using System;
using System.Collections.Generic;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    using DataBuffer = Quaneno.USBClassLibrary.Core.DataBuffer;
    using DataInfomation = Quaneno.USBClassLibrary.Core.DataInfomation;
    using System.Threading;
    using System.Linq;
    using Core;
    using Tools;
    using global::Quaneno.Tools;

    class CSIFDBCommand_NY1234 : CSIFDBCommand
    {
        /// <summary>
        /// Packet size that both DownloadData and Read use when splitting a transfer.
        /// </summary>
        const int MAX_PACKET_SIZE_READ = 0x000200; //512One packe Read size
        const int MAX_PACKET_SIZE_WRITE = 0x000200; //512

        /// <summary>
        /// Mask for bits 16-23 of the length in the download and upload headers and in the device's
        /// reply; 0x3f caps lengths at 0x3FFFFF, and a subclass can widen it.
        /// </summary>
        public virtual byte MaxBufferLengthHighBit => 0x3f;

        public CSIFDBCommand_NY1234(USBKernel kernel)
            : base(kernel)
        {
        }
        public override bool DownloadData(int chipID, DataBuffer[] datas, Quaneno.Core.IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            // Only a single non-empty buffer is accepted; anything else returns false before the
            // device is touched.
            if (datas != null && 1 == datas.Length && null != datas[0].Data && datas[0].Data.Length > 0)
            {
                byte[] DataNmatix = ReorderData(datas[0].Data);
                handle.ProgressChange(10);
                // Header: 0x01 selects download, then the doubled length in three little-endian
                // bytes, the chip ID and the flash code. Example: 1300 data bytes become 2600 wire
                // bytes, sent as 0x28, 0x0A, 0x00.
                byte[] DWT1 = new byte[]
                                        {
                                            0x01, // DL command - download phase
                                            (byte)( (DataNmatix.Length ) & 0x0000ff),
                                            (byte) ((DataNmatix.Length >> 8)&0x0000ff),
                                            (byte) ((DataNmatix.Length >> 16)& MaxBufferLengthHighBit),
                                            (byte) chipID,   // ChipID
                                            (byte) Flash.ROMCode
                                        };

                if (cancellationToken.IsCancellationRequested)
                    return false;
				
                if (Kernel.DeviceWrite_BULK(DWT1, 5000)==true)
                {
                    // Larger transfers are split: 2600 wire bytes make 5 full packets plus a last
                    // one of 40. Exactly 512 bytes or fewer go out in the single write below.
                    if (DataNmatix.Length > MAX_PACKET_SIZE_READ)
                    {
                        int nPacketCount = (DataNmatix.Length / MAX_PACKET_SIZE_READ) + ((DataNmatix.Length % MAX_PACKET_SIZE_READ > 0) ? 1 : 0);
                        int nPacketIndex = 0;
                        bool suss = true;
                        while (nPacketIndex < nPacketCount & suss)
                        {//发送 512大小的数据包

                            int offindex = MAX_PACKET_SIZE_READ * nPacketIndex++;
                            int buffeLength = (nPacketIndex >= nPacketCount) ? DataNmatix.Length - offindex : MAX_PACKET_SIZE_READ;

                            byte[] buffer = new byte[buffeLength];
                            Array.Copy(DataNmatix, offindex, buffer, 0, buffeLength);

                            suss = Kernel.DeviceWrite_BULK(buffer, 5000);

                            // Progress runs from 10 toward 99 across the packets, leaving 100 for
                            // the success return.
                            handle.ProgressChange(89 * nPacketIndex / nPacketCount + 10);
                        }

                        if (suss & nPacketIndex == nPacketCount)
                        {
                            handle.ProgressChange(100);
                            return true;
                        }
                    }
                    else if (Kernel.DeviceWrite_BULK(DataNmatix, 5000))//发送1个数据包
                    {
                        handle.ProgressChange(100);
                        return true;
                    }
                }
            }
            return false;
        }
        public override bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, Quaneno.Core.IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            return Read(chipID, dataInfomations, out datas, handle, cancellationToken);
        }
        public override bool VerifyData(int chipID, DataBuffer[] datas, Quaneno.Core.IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            if (datas == null || datas.Length != 1)
                return false;
            DataBuffer[] tmp;
            // The length is doubled because the device is asked for wire bytes, two per data byte,
            // which Read folds back to the original count.
            DataInfomation[] dataInfomations = new DataInfomation[] { new DataInfomation(datas[0].Data.Length * 2, 0x00) };
            if (Read(chipID, dataInfomations, out tmp, new Quaneno.Core.RangeProgressHandler(handle, 0, 95), cancellationToken) &&
                null != tmp && tmp.Length == 1 && null != tmp[0].Data && tmp[0].Data.Length == datas[0].Data.Length)
            {
                if (!datas[0].Data.Where((t, idx) => t != tmp[0].Data[idx]).Any())
                {
                    handle.ProgressChange(100);
                    return true;
                }
            }
            return false;
        }
        bool Read(int chipID, IList<DataInfomation> dataInfomations, out DataBuffer[] datas, Quaneno.Core.IProgressHandler handle, CancellationToken cancellationToken)
        {
            // datas is always assigned, so callers get one DataBuffer even on the false paths.
            datas = new DataBuffer[] { new DataBuffer() };
            if (dataInfomations == null || dataInfomations.Count != 1)
                return false;

            // Upload header: 0x00 selects upload, then the requested length in three little-endian
            // bytes with the top one masked, the chip ID and 0x02.
            byte[] DWT1 = { 0x00,//UL command - upload phase
                    (byte)(dataInfomations[0].Length & 0x0000ff),
                    (byte)((dataInfomations[0].Length & 0x00ff00)>>8),
                    (byte)((dataInfomations[0].Length & ( MaxBufferLengthHighBit<<16))>>16),
                    (byte) chipID,   // ChipID
                    (byte)0x02 };//upload image code.

            datas[0].Data = null;

            if (cancellationToken.IsCancellationRequested)
                return false;

            if (Kernel.DeviceWrite_BULK(DWT1, 5000) && Kernel.DeviceRead_BULK(4, out datas[0].Data, -1, true, null))
            {
                // The four-byte reply holds in bytes 1-3 the length the device will send; the
                // output holds half of it, one byte per wire pair.
                int DataLength = datas[0].Data[1] | datas[0].Data[2] << 8 | (datas[0].Data[3] & MaxBufferLengthHighBit) << 16;
                int nPacketCount = (DataLength % MAX_PACKET_SIZE_READ) > 0 ? DataLength / MAX_PACKET_SIZE_READ + 1 : DataLength / MAX_PACKET_SIZE_READ;
                int nPacketIndex = 0;
                bool suss = true;
                datas[0].Data = new byte[DataLength / 2];

                while (nPacketIndex < nPacketCount & suss)
                {
                    int offindex = MAX_PACKET_SIZE_READ * nPacketIndex++;
                    int length = nPacketIndex >= nPacketCount ? DataLength - offindex : MAX_PACKET_SIZE_READ;
                    byte[] buffer;
                    suss = Kernel.DeviceRead_BULK((uint)length, out buffer, -1, true, null);
                    if (suss)
                    {
                        // Each packet lands in the output at half its wire offset.
                        ConvertReadData(datas[0].Data, buffer, offindex, length);
                    }
                    if (handle != null)
                        handle.ProgressChange(100 * nPacketIndex / nPacketCount);
                }
                return suss && nPacketIndex == nPacketCount;
            }
            return false;
        }

        protected virtual unsafe void ConvertReadData(byte[] outputDatas, byte[] buffer, int index, int length)
        {
            // Rebuilds a byte from each wire pair: bits 0-1 of the first become bits 6-7 and the
            // second is ORed in below. Example: 0x03, 0x05 give 0xC5. An odd trailing wire byte is
            // ignored.
            for (int i = 0; i < length / 2; i++)
            {
                outputDatas[(index / 2) + i] = (byte)(((buffer[i * 2] & 3) << 6) | buffer[(i * 2) + 1]);
            }
        }

        protected virtual unsafe byte[] ReorderData(byte[] data)
        {
            if (data != null && data.Length > 0)
            {
                // Splits each byte into its top two bits and low six bits, so 0xC5 becomes 0x03,
                // 0x05; null or empty input is returned as is.
                byte[] outData = new byte[data.Length * 2];//保存之前的bit位
                for (int i = 0; i < data.Length; i++)
                {

                    outData[(i * 2)] = (byte)((((data[i] & 0xc0) >> 6)) & 0x03); // 将伪buffer bit0-bit1 保存到 pBufferByte bit0-bit1
                    outData[(i * 2) + 1] =(byte)( data[i] & 0x3f);	// 将伪buffer bit2-bit7 保存到 pBufferByte bit2-bit7
                }
                return outData;
            }
            return data;
        }
    }
}
