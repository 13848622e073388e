/*
 * Downloads, uploads and verifies flash in a PWord layout where each 32 data bytes become 16
 * words, each sent as two 6-bit wire bytes, plus two scale bytes. DownloadData prepares the image
 * and scale table with Get_ScaleTable_And_BinData, sends a download header and a header with the
 * table length, then writes a scale chunk ahead of each run of sixteen 512-byte data packets.
 * UploadData and VerifyData share Read, which turns a byte count into a wire length, reads
 * 510-byte packets and rebuilds 32 bytes from every 34. VerifyData checks every word before
 * deciding.
 */
using System;
using System.Collections.Generic;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    using DataBuffer = Quaneno.USBClassLibrary.Core.DataBuffer;
    using DataInfomation = Quaneno.USBClassLibrary.Core.DataInfomation;
    using Quaneno.Core;
    using Quaneno.Tools;
    using System.Threading;

    /// <summary>
    /// Flash programmer for VALRATRA chips: it uses the same PWord frames as NY5, but with 12-bit words,
    /// 0xff padding and a scale table whose full length is sent.
    /// </summary>
    class CSIFDBCommand_VALRATRA : CSIFDBCommand
    {
        //以16个byte为一个PWord(可变长度指令Word) NY5 PWord 模式下,15个指令字节前面会存在16字节的比例尺,为了凑足32字节
        const int MAX_PACKET_SIZE_READ = 0x0001fe; //510One packe Read size = (16byte + 1byte(ScaleTable)) * 30
        const int MAX_PACKET_SIZE_WRITE = 0x000200; //512
        public CSIFDBCommand_VALRATRA(USBKernel kernel)
            : base(kernel)
        {
        }
        public override bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a single non-empty buffer is processed; otherwise false is returned before any
            // transfer.
            if (datas != null && 1 == datas.Length && null != datas[0].Data && datas[0].Data.Length > 0)
            {
                if (cancellationToken.IsCancellationRequested)
                    return false;

                byte[] DataNmatix;
                byte[] DataScaleTable;
                Get_ScaleTable_And_BinData(datas[0].Data, out DataScaleTable, out DataNmatix);
                handle.ProgressChange(10);
                // Download header: 0x01, the padded length in three little-endian bytes with the
                // top one masked to 6 bits, the chip ID and the flash code.
                byte[] DWT1 = new byte[]
                                {
                                0x01, // DL command - download phase
                                (byte) ((DataNmatix.Length ) & 0x0000ff),
                                (byte) ((DataNmatix.Length >> 8) & 0x0000ff),
                                (byte) ((DataNmatix.Length >> 16) & 0x00003f),
                                (byte) chipID,   // ChipID
                                (byte) Flash.ROMCode
                                };
                if (cancellationToken.IsCancellationRequested)
                    return false;

                if (Kernel.DeviceWrite_BULK(DWT1, 5000))
                {
                    // The second header carries the table length, one entry per 16 bytes, so a
                    // 96-byte image announces 6.
                    byte[] DWT2 = { (byte)((DataScaleTable.Length) & 0x000000ff),
                                        (byte)((DataScaleTable.Length >> 8) & 0x000000ff),
                                        (byte)((DataScaleTable.Length >> 16) & 0x0000007f),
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
                            // A 512-byte scale chunk covers 512 sixteen-byte frames, the same
                            // bytes as sixteen 512-byte data packets. Chunks therefore go out
                            // before packets 0, 16, 32 and so on, sized by what remains of the
                            // table.
                            if (0 == nPacketIndex % 16)
                            { //以16个byte为一个PWord(15Byte为指令 + 1Byte为比例尺 = 512指令Byte) NY5 PWord 模式下,15个指令字节前面会存在16字节的比例尺,为了凑足32字节
                                int offindex = MAX_PACKET_SIZE_WRITE * nScaleTableOffSet++;
                                int wrterScaleTableLength = DataScaleTable.Length - offindex;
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

                                // Each pair of image bytes is a 12-bit word, low byte first with
                                // bits 8-11 in the next byte; the first wire byte gets bits 6-11
                                // and the second bits 0-5. Example: 0xC5, 0x0A becomes 0x2B, 0x05.
                                // The padded length is a multiple of 32, so a pair never runs past
                                // the end.
                                for (int j = 0; j < buffer.Length; j++)
                                {
                                    byte[] singleData = new byte[2];
                                    singleData[1] = DataNmatix[offindex + j];
                                    singleData[0] = (byte)(DataNmatix[offindex + j + 1] & 0x0f);
                                    buffer[j++] = (byte)(((((singleData[1] & 0xc0) >> 6) | singleData[0] << 2)) & 0x3f);
                                    buffer[j] = (byte)(singleData[1] & 0x3f);
                                }
                                suss = Kernel.DeviceWrite_BULK(buffer, 5000);
                            }
                            // Progress runs from 10 toward 99 over the packets; 100 comes only on
                            // success.
                            handle.ProgressChange(89 * nPacketIndex / nPacketCount + 10);
                        }
                        if (suss & nPacketIndex == nPacketCount)
                        {
                            handle.ProgressChange(100);
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public override bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            return Read(chipID, dataInfomations, out datas, handle, cancellationToken);
        }
        public override bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (datas == null || datas.Length != 1)
                return false;
            DataBuffer[] tmp;
            // The request is in data bytes; Read converts it to the wire length.
            DataInfomation[] dataInfomations = new DataInfomation[] { new DataInfomation(datas[0].Data.Length, 0x00) };
            bool diff = false;
            if (Read(chipID, dataInfomations, out tmp, new RangeProgressHandler(handle, 0, 95), cancellationToken) &&
                null != tmp && tmp.Length == 1 && null != tmp[0].Data)
            {
                // Each word is an even byte plus bits 0-3 of the next, so scale bits that Read
                // puts in bits 4-6 are not compared; an odd last byte pairs with 0xff. A mismatch
                // only sets diff, so every word is checked before false is returned.
                for (int i = 0; i < datas[0].Data.Length; i++, i++)
                {
                    int Temp1 = (datas[0].Data[i] & 0x000000ff);
                    Temp1 = ((((i + 1 < datas[0].Data.Length) ? datas[0].Data[i + 1] : 0xff) & 0x0f) << 8) | Temp1;
                    int Temp2 = (tmp[0].Data[i] & 0x000000ff);
                    Temp2 = ((((i + 1 < tmp[0].Data.Length) ? tmp[0].Data[i + 1] : 0xff) & 0x0f) << 8) | Temp2;
                    if (Temp1 != Temp2)
                        diff = true;
                }
                if (!diff)
                {
                    handle.ProgressChange(100);
                    return true;
                }
            }
            return false;
        }

        bool Read(int chipID, IList<DataInfomation> dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken)
        {

            // datas is always assigned; its buffer starts at the requested size and is replaced
            // once the device reports its length.
            datas = new DataBuffer[] { new DataBuffer() };
            if (dataInfomations == null || dataInfomations.Count != 1)
                return false;
            datas[0].Data = new byte[dataInfomations[0].Length];

            // Full 480-byte blocks of 15 frames cost 510 wire bytes each, and a remainder costs 34
            // per started 32-byte frame. Example: 500 bytes give 510 + 34 = 544.
            int nRealTranSize = (dataInfomations[0].Length / (16 * 30)) * 510;

            if ((dataInfomations[0].Length % (16 * 30)) > 0)
            {
                int nRealTranSizeLastSsector = dataInfomations[0].Length % (480);
                int nRealTranSizeLastDF32 = nRealTranSizeLastSsector / 32 + (nRealTranSizeLastSsector % 32 > 0 ? 1 : 0);
                nRealTranSize += nRealTranSizeLastDF32 * 34;
            }

            // Upload header: 0x00, the wire length in three bytes with the top one unmasked, the
            // chip ID and the flash code.
            byte[] DWT1 ={
                        0x00,//UL command - upload phase
                            //To NY5 chip, length is real bytes length need to read, except some additional data needed by NY5 pWord mode
                            (byte)( (nRealTranSize) & 0x0000ff),
                            (byte)((nRealTranSize >> 8) & 0x0000ff),
                            (byte)((nRealTranSize >> 16) & 0x0000ff),
                            (byte) chipID,   // ChipID
                            (byte) Flash.ROMCode };


            if (cancellationToken.IsCancellationRequested)
                return false;

            byte[] buffer;
            if (Kernel.DeviceWrite_BULK(DWT1, 5000) && Kernel.DeviceRead_BULK(4, out buffer, -1, true, null))
            {
                // The reply's bytes 1-3 give the length, top byte masked to 6 bits. The output
                // takes this wire length, so only 32 of each 34 bytes get filled and the tail
                // stays zero.
                int DataLength = (buffer[1] & 0x000000ff) | ((buffer[2] & 0x000000ff) << 8) | ((buffer[3] & 0x0000003f) << 16);
                datas[0].Data = new byte[DataLength];

                int nPacketCount = (DataLength / MAX_PACKET_SIZE_READ) + ((DataLength % MAX_PACKET_SIZE_READ) > 0 ? 1 : 0);
                int nPacketIndex = 0;
                int nPacketIndex1 = 0;
                bool suss = true;

                while (nPacketIndex < nPacketCount & suss)
                {
                    int offindex = MAX_PACKET_SIZE_READ * nPacketIndex++;
                    int buffeLength = (DataLength - offindex) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (DataLength - offindex);

                    byte[] readPacket;
                    suss = Kernel.DeviceRead_BULK((UInt32)buffeLength, out readPacket, -1, true, null);
                    if (suss)
                    {
                        // Each full 34-byte group is unpacked: 32 bytes of word pairs, then two
                        // scale bytes. Leftovers shorter than a group are skipped.
                        int nDF_Num = buffeLength / ((16 + 1) * 2);
                        for (int i = 0; i < nDF_Num; i++)
                        {
                            byte ScaleTable1 = readPacket[i * 34 + 32];
                            byte ScaleTable2 = readPacket[i * 34 + 33];

                            int nCMD_Pos = 34 * i;

                            for (int n = 0; n < 4; n++)
                            {

                                // Bits 0-5 of the first wire byte and the whole second byte give a
                                // 12-bit word. Its bits 8-11 go to bits 0-3 of the odd output
                                // byte, and the scale byte's bits 0-2 and 3-5 go into bits 4-6 of
                                // alternate odd bytes. Example: 0x2B, 0x05 gives 0xAC5, written as
                                // 0xC5 then 0x0A plus scale bits.
                                int inputData = (readPacket[nCMD_Pos++] & 0x3f) << 6 | readPacket[nCMD_Pos++];
                                int inputData2 = (readPacket[nCMD_Pos++] & 0x3f) << 6 | readPacket[nCMD_Pos++];
                                datas[0].Data[nPacketIndex1++] = (byte)(inputData & 0x000000ff);
                                datas[0].Data[nPacketIndex1++] = (byte)((inputData & 0x00000f00) >> 8 | ((ScaleTable1 & 0x07) << 4));
                                datas[0].Data[nPacketIndex1++] = (byte)(inputData2 & 0x000000ff);
                                datas[0].Data[nPacketIndex1++] = (byte)((inputData2 & 0x00000f00) >> 8 | ((ScaleTable1 & 0x38) << 1));
                            }
                            // The second sixteen bytes of the group are decoded with the second
                            // scale byte.
                            for (int n = 0; n < 4; n++)
                            {
                                int inputData = (readPacket[nCMD_Pos++] & 0x3f) << 6 | readPacket[nCMD_Pos++];
                                int inputData2 = (readPacket[nCMD_Pos++] & 0x3f) << 6 | readPacket[nCMD_Pos++];
                                datas[0].Data[nPacketIndex1++] = (byte)(inputData & 0x000000ff);
                                datas[0].Data[nPacketIndex1++] = (byte)((inputData & 0x00000f00) >> 8 | ((ScaleTable2 & 0x07) << 4));
                                datas[0].Data[nPacketIndex1++] = (byte)(inputData2 & 0x000000ff);
                                datas[0].Data[nPacketIndex1++] = (byte)((inputData2 & 0x00000f00) >> 8 | ((ScaleTable2 & 0x38) << 1));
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

        private static void Get_ScaleTable_And_BinData(byte[] data, out byte[] scaleTable, out byte[] binData)
        {
            binData = null;
            scaleTable = null;
            if (data != null && data.Length > 0)
            {
                // Rounds the length up to a multiple of 32 so the image ends on whole frames; 40
                // bytes become 64, with 24 bytes of 0xff.
                int dataLength = data.Length + ((data.Length % 32 > 0) ? 32 - (data.Length % 32) : 0);

                int scaleTabLen = dataLength / 16;
                scaleTable = new byte[scaleTabLen];

                binData = new byte[dataLength];
                for (int i = 0; i < binData.Length; i++)
                {
                    if (i < data.Length)
                    {
                        binData[i] = data[i];
                    }
                    else//NY5 PMode need insert FF data if data length not divide 32, to ensure next burn session not error.
                        binData[i] = 0xff;
                }
                for (int i = 0; i < scaleTabLen; i++)
                {
                    int index = i * 16;
                    // Scale bits 0-2 come from bits 4-6 of the frame's second byte, and bits 3-5
                    // from bits 4-6 of its fourth byte. Example: 0x70 and 0x10 give 0x0F.
                    byte val = (byte)(((binData[index + 1]) & 0x70) >> 4);
                    val &= 0x07;

                    val |= (byte)(((binData[index + 3]) & 0x70) >> 1);
                    scaleTable[i] = (byte)(val & 0x3f);
                }
            }
        }
    }
}
