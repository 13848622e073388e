/*
 * Programs, reads back and verifies flash in a PWord frame mode where every 32 data bytes travel
 * as 16 ten-bit words, each split into a 4-bit and a 6-bit wire byte, plus two scale-table bytes.
 * DownloadData builds a zero-padded image and its scale table with
 * ConvertTo_NY5PWordMode_ScaleTable_32, sends a download header and a frame-count header, then
 * puts one scale-table chunk before every sixteen 512-byte data packets. Read asks for the wire
 * length of a byte count and unpacks each 34-byte group into 32 bytes, putting scale bits back
 * into odd bytes. VerifyData compares only the ten-bit word values, and SupportSpiVdd reads a
 * sector to decide whether it must be erased and rewritten.
 */
using System;
using System.Collections.Generic;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Core;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    using DataBuffer = Quaneno.USBClassLibrary.Core.DataBuffer;
    using DataInfomation = Quaneno.USBClassLibrary.Core.DataInfomation;
    using FlashInfomation = Quaneno.USBClassLibrary.Core.FlashInfomation;
    using EvId = Quaneno.Core.EvId;
    using Quaneno.Core;
    using Quaneno.Tools;
    using System.Threading;
    using Core;

    class CSIFDBCommand_NY5 : CSIFDBCommand
    {
        //以16个byte为一个PWord(可变长度指令Word) NY5 PWord 模式下,15个指令字节前面会存在16字节的比例尺,为了凑足32字节
        const int MAX_PACKET_SIZE_READ = 0x0001fe; //510One packe Read size = (16 byte + 1byte(ScaleTable)) * 30
        const int MAX_PACKET_SIZE_WRITE = 0x000200; //512
        public CSIFDBCommand_NY5(USBKernel kernel)
            : base(kernel)
        {
        }

        public override bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (null == datas || datas.Length != 1 || null == datas[0].Data || datas[0].Data.Length <= 0)
                return false;

            if (cancellationToken.IsCancellationRequested)
                return false;

            byte[] DataNmatix;
            byte[] DataScaleTable;
            // The image is padded to a multiple of 32 bytes before any length is taken, so every
            // header below counts padded bytes.
            ConvertTo_NY5PWordMode_ScaleTable_32(datas[0].Data, out DataScaleTable, out DataNmatix);

            handle.ProgressChange(10);
            // Download header: 0x01, the padded length in three little-endian bytes with the top
            // one masked to 7 bits, the chip ID and the flash code.
            byte[] DWT1 = new byte[]
                                {
                                    0x01, // DL command - download phase
                                    (byte) ((DataNmatix.Length) & 0x0000ff),
                                    (byte) ((DataNmatix.Length >> 8) & 0x0000ff),
                                    (byte) ((DataNmatix.Length >> 16) & 0x7f),
                                    (byte) chipID,   // ChipID
                                    (byte) Flash.ROMCode
                                };
            if (cancellationToken.IsCancellationRequested)
                return false;

            if (Kernel.DeviceWrite_BULK(DWT1, 5000))
            {
                // The padded length is a multiple of 32, so this is just length / 16; a 96-byte
                // image announces 6 frames.
                int dataFrameCount = (DataNmatix.Length % 16 > 0) ? (DataNmatix.Length / 16) + 1 : DataNmatix.Length / 16;
                byte[] DWT2 = { (byte)((dataFrameCount) & 0x000000ff),
                                    (byte)(((dataFrameCount >> 8) & 0x000000ff)),
                                    (byte)(((dataFrameCount >> 16) & 0x0000007f)),
                                    0x00
                                };
                if (Kernel.DeviceWrite_BULK(DWT2, 5000))
                {
                    int nPacketCount = ((DataNmatix.Length / MAX_PACKET_SIZE_WRITE) + ((DataNmatix.Length % MAX_PACKET_SIZE_WRITE) > 0 ? 1 : 0));
                    int nPacketIndex = 0;
                    int nScaleTableOffSet = 0;
                    bool suss = true;
                    while (nPacketIndex < nPacketCount & suss)
                    {
                        // One 512-byte scale chunk covers 512 frames of 16 bytes, which is 8192
                        // data bytes or sixteen 512-byte packets, so a chunk goes out before
                        // packets 0, 16, 32 and so on. Its size is bounded by the frame count, so
                        // the scale table's extra trailing byte is not sent.
                        if (0 == nPacketIndex % 16)
                        { //以16个byte为一个PWord(15Byte为指令 + 1Byte为比例尺 = 512指令Byte) NY5 PWord 模式下,15个指令字节前面会存在16字节的比例尺,为了凑足32字节
                            int offindex = MAX_PACKET_SIZE_WRITE * nScaleTableOffSet++;
                            int wrterScaleTableLength = dataFrameCount - offindex;
                            if (wrterScaleTableLength > MAX_PACKET_SIZE_WRITE)
                                wrterScaleTableLength = MAX_PACKET_SIZE_WRITE;

                            byte[] scaleTableChunk = new byte[wrterScaleTableLength];
                            Array.Copy(DataScaleTable, offindex, scaleTableChunk, 0, wrterScaleTableLength);

                            suss = Kernel.DeviceWrite_BULK(scaleTableChunk, 5000);
                        }
                        if (suss)
                        {
                            int offindex = MAX_PACKET_SIZE_WRITE * nPacketIndex++;
                            int bufferLength = DataNmatix.Length - offindex;
                            if (bufferLength > MAX_PACKET_SIZE_WRITE)
                                bufferLength = MAX_PACKET_SIZE_WRITE;

                            byte[] buffer = new byte[bufferLength];

                            // Each pair of image bytes is one 10-bit word, low byte first; the
                            // first wire byte gets bits 6-9 and the second bits 0-5. Example:
                            // 0xC5, 0x02 becomes 0x0B, 0x05. Every chunk length is a multiple of
                            // 32, so reading the next byte stays in range.
                            for (int j = 0; j < buffer.Length; j++)
                            {
                                byte[] singleData = new byte[2];
                                singleData[1] = DataNmatix[offindex + j];
                                singleData[0] = (byte)(DataNmatix[offindex + j + 1] & 0x03);
                                buffer[j++] = (byte)(((((singleData[1] & 0x0c0) >> 6) | singleData[0] << 2)) & 0x0f);
                                buffer[j] = (byte)(singleData[1] & 0x3f);
                            }
                            suss = Kernel.DeviceWrite_BULK(buffer, 5000);
                        }
                        // Progress runs from 10 toward 99 over the packets; 100 is reported only
                        // on success.
                        handle.ProgressChange(89 * nPacketIndex / nPacketCount + 10);
                    }
                    if (suss & nPacketIndex == nPacketCount)
                    {
                        handle.ProgressChange(100);
                        return true;
                    }
                }
            }
            return false;
        }

        public override bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (datas == null || datas.Length != 1)
                return false;
            DataBuffer[] tmp;
            // The request is in data bytes; Read turns it into the wire length itself.
            DataInfomation[] dataInfomations = new DataInfomation[] { new DataInfomation(datas[0].Data.Length, 0x00) };
            if (Read(chipID, dataInfomations, out tmp, new RangeProgressHandler(handle, 0, 95), cancellationToken) &&
                null != tmp && tmp.Length == 1 && null != tmp[0].Data)
            {
                // Compares word by word: each even byte plus bits 0-1 of the next, so bits 2-7 of
                // odd bytes, where Read places scale bits, are ignored. An odd last byte is paired
                // with 0xff. The first differing word returns false.
                for (int i = 0; i < datas[0].Data.Length; i++, i++)
                {
                    int Temp1 = (datas[0].Data[i] & 0x000000ff);
                    Temp1 = ((((i + 1 < datas[0].Data.Length) ? datas[0].Data[i + 1] : 0xff) & 0x03) << 8) | Temp1;
                    int Temp2 = (tmp[0].Data[i] & 0x000000ff);
                    Temp2 = ((((i + 1 < tmp[0].Data.Length) ? tmp[0].Data[i + 1] : 0xff) & 0x03) << 8) | Temp2;
                    if (Temp1 != Temp2)
                        return false;
                }
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        public override bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Read(chipID, dataInfomations, out datas, handle, cancellationToken);
        }

        bool Read(int chipID, IList<DataInfomation> dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken)
        {

            datas = new DataBuffer[] { new DataBuffer() };
            if (dataInfomations == null || dataInfomations.Count != 1)
                return false;
            datas[0].Data = new byte[dataInfomations[0].Length];

            // Wire length for the request: each full 480 data bytes (15 frames of 32) cost 510
            // wire bytes, and a remainder costs 34 per started frame. Example: 1000 bytes give 2 ×
            // 510 plus 2 × 34 = 1088.
            int tranSize = (dataInfomations[0].Length / 480) * MAX_PACKET_SIZE_READ;
            if (dataInfomations[0].Length % 480 > 0)
            {
                int lastSize = (dataInfomations[0].Length % 480);
                int DFcount = (lastSize / 32) + ((lastSize % 32) > 0 ? 1 : 0);
                tranSize += DFcount * 34;
            }

            // Upload header: 0x00, the wire length in three bytes with the top one unmasked, the
            // chip ID and the flash code.
            byte[] DWT =  { 0x00,//UL command - upload beginning pack command
                            //To NY5 chip, length is real bytes length need to read, except some additional data needed by NY5 pWord mode
                                (byte)( (tranSize) & 0x0000ff),
                                (byte)(((tranSize >> 8) & 0x0000ff)),
                                (byte)(((tranSize >> 16) & 0x0000ff)),
                                (byte)(chipID),   // ChipID
                                (byte) Flash.ROMCode//ROM is 0 , sector is 1
                            };

            if (cancellationToken.IsCancellationRequested)
                return false;
            byte[] FlashHead;
            if (Kernel.DeviceWrite_BULK(DWT, 5000) && Kernel.DeviceRead_BULK(4, out FlashHead, -1, true, null))
            {
                // Bytes 1-3 of the reply give the length the device will send, top byte masked to
                // 7 bits. The output is sized to this wire length, and only 32 of every 34 bytes
                // are written, so the tail stays zero: 1088 received leaves 1024 filled.
                int DataLength = (FlashHead[1] & 0x000000ff) | ((FlashHead[2] & 0x000000ff) << 8) | ((FlashHead[3] & 0x0000007f) << 16);
                datas[0].Data = new byte[DataLength];
                int nPacketCount = (DataLength / MAX_PACKET_SIZE_READ) + ((DataLength % MAX_PACKET_SIZE_READ) > 0 ? 1 : 0);
                int nPacketIndex = 0;
                int outIndex = 0;
                bool suss = true;

                while (nPacketIndex < nPacketCount & suss)
                {
                    int offindex = MAX_PACKET_SIZE_READ * nPacketIndex++;
                    int buffeLength = (DataLength - offindex) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (DataLength - offindex);

                    byte[] buffer;
                    suss = Kernel.DeviceRead_BULK((UInt32)buffeLength, out buffer, -1, true, null);

                    if (suss == true)
                    {
                        // Each 34-byte group holds 16 wire pairs and two scale bytes at offsets 32
                        // and 33; a partial group at the end of a packet is not unpacked.
                        int nDF_Num = buffeLength / ((16 + 1) * 2);
                        for (int i = 0; i < nDF_Num; i++)
                        {
                            byte ScaleTable1 = buffer[i * 34 + 32];
                            byte ScaleTable2 = buffer[i * 34 + 33];

                            int nCMD_Pos = 34 * i;
                            for (int n = 0; n < 4; n++)
                            {

                                // Rebuilds a 10-bit word from bits 0-3 of the first wire byte and
                                // the whole second byte. Its low byte is written as is, and bits
                                // 8-9 go to bits 0-1 of the next byte. Bits 2-4 of those odd bytes
                                // take the first scale byte's bits 0-2 and 3-5 in turn.
                                int inputData = (buffer[nCMD_Pos++] & 0x0f) << 6 | buffer[nCMD_Pos++];
                                int inputData2 = (buffer[nCMD_Pos++] & 0x0f) << 6 | buffer[nCMD_Pos++];
                                datas[0].Data[outIndex++] = (byte)(inputData & 0x000000ff);
                                datas[0].Data[outIndex++] = (byte)((inputData & 0x00000300) >> 8 | ((ScaleTable1 & 0x07) << 2));
                                datas[0].Data[outIndex++] = (byte)(inputData2 & 0x000000ff);
                                datas[0].Data[outIndex++] = (byte)((inputData2 & 0x00000300) >> 8 | ((ScaleTable1 & 0x38) >> 1));
                            }
                            // The second sixteen bytes of the group are decoded the same way with
                            // the second scale byte.
                            for (int n = 0; n < 4; n++)
                            {
                                int inputData = (buffer[nCMD_Pos++] & 0x0f) << 6 | buffer[nCMD_Pos++];
                                int inputData2 = (buffer[nCMD_Pos++] & 0x0f) << 6 | buffer[nCMD_Pos++];
                                datas[0].Data[outIndex++] = (byte)(inputData & 0x000000ff);
                                datas[0].Data[outIndex++] = (byte)((inputData & 0x00000300) >> 8 | ((ScaleTable2 & 0x07) << 2));
                                datas[0].Data[outIndex++] = (byte)(inputData2 & 0x000000ff);
                                datas[0].Data[outIndex++] = (byte)((inputData2 & 0x00000300) >> 8 | ((ScaleTable2 & 0x38) >> 1));
                            }
                        }
                    }
                    if (handle != null)
                        handle.ProgressChange(100 * nPacketIndex / nPacketCount);
                }
                return suss & (nPacketIndex == nPacketCount);
            }
            return false;
        }

        void ConvertTo_NY5PWordMode_ScaleTable_32(byte[] data, out byte[] scaleTable, out byte[] binData)
        {
            binData = null;
            scaleTable = null;
            if (data != null && data.Length > 0)
            {
                // Pads to a multiple of 32 with zero bytes; 40 bytes become 64.
                int dataLength = (data.Length % 32 > 0) ? data.Length + (32 - (data.Length % 32)) : data.Length;

                int scaleTabLen = dataLength / 16;
                binData = new byte[dataLength];
                // One entry per 16-byte frame, plus one extra byte that stays zero.
                scaleTable = new byte[scaleTabLen + 1];

                for (int i = 0; i < binData.Length; i++)
                {
                    if (i < data.Length)
                    {
                        binData[i] = data[i];
                    }
                    else
                        binData[i] = 0x00;
                }
                for (int i = 0; i < scaleTabLen; i++)
                {
                    int index = i * 16;
                    // Entry bits 0-2 come from bits 2-4 of the frame's second byte, and bits 3-5
                    // from bits 2-4 of its fourth byte. Example: 0x1C and 0x04 give 0x0F.
                    byte val = (byte)(((binData[index + 1]) & 0x1c)>>2);
                    val &= 0x07;

                    val |=(byte)(( (binData[index + 3]) & 0x1c ) << 1);//NY5 长度2byte不占index16

                    scaleTable[i] = (byte)(val & 0x3f);
                }
            }
        }
        internal override bool SupportSpiVdd(Ev ev, ref DataBuffer[] reDownloadData)
        {
            // Only SpiVdd events are handled; any other event returns false with reDownloadData
            // unchanged.
            if (ev.Id != EvId.SpiVdd)
                return false;

            FlashInfomation flashInfomation = GetFlashInformation(ev.CommandId);
            DataBuffer[] dataBuffers;
            DataInfomation[] dataInfomations = new DataInfomation[] { new DataInfomation(SectorSize, 0x00) };
            // Reads one sector; bit 4 of byte 172 decides the outcome, and when it is clear the
            // method returns true with nothing erased.
            UploadData(ev.CommandId, dataInfomations, out dataBuffers, new NullProgressHandler());
            if (((dataBuffers[0].Data[172] & 0x10) >> 4) == 0)
                return true;

            // Otherwise the first SectorSize bytes are kept in reDownloadData, then the sector is
            // erased and the device reset. The method returns false either way, also when the
            // erase fails, with the copy already set.
            reDownloadData = new DataBuffer[] { new DataBuffer(SectorSize, 0x00) };
            Buffer.BlockCopy(dataBuffers[0].Data, 0, reDownloadData[0].Data, 0, SectorSize);

            if (!EraseSector(flashInfomation, 1, ev.CommandId))
                return false;

            Reset();

            return false;
        }
    }
}
