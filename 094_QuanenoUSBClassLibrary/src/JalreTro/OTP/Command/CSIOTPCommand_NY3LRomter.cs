/*
 * Drives a USB device by sending 16-byte command packets over the bulk endpoints of the USBKernel
 * given to the constructor. Every packet starts with the same four bytes and carries an opcode in
 * byte 4. Commands that need a length put it little-endian from byte 5. Write, Verify, Read and
 * FPGAProgram stream data in fixed chunks after the header: 512 bytes out and 4096 bytes in.
 * Several commands then read a 10-byte acknowledgement, which counts as success only when bytes 8
 * and 9 are 0x80 and 0x00. Progress goes to the caller's IProgressHandler.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using System;
using System.Linq;

namespace Quaneno.USBClassLibrary.NYDevices.OTP.Command
{
    class CSIOTPCommand_NY3LRomter
    {
        /// <summary>
        /// Outgoing data is split into chunks of at most this many bytes by Write and FPGAProgram.
        /// </summary>
        const int MAX_PACKET_SIZE_WRITE = 512;
        /// <summary>
        /// Incoming data is requested in chunks of at most this many bytes by Verify and Read.
        /// </summary>
        const int MAX_PACKET_SIZE_READ = 4096;
        const int FT_MSG_SIZE = 16;
        /// <summary>
        /// With a value of 1, every block in FPGAProgram holds exactly one packet, so the block
        /// count equals the packet count.
        /// </summary>
        const int MAX_WRITE_PKTS = 1;
        const int TimeOut = -1;

        public CSIOTPCommand_NY3LRomter(USBKernel kernel)
        {
            Kernel = kernel;
        }
       
        /// <summary>
        /// This is set only by the constructor, and every command in the class goes through it.
        /// </summary>
        private USBKernel Kernel
        {
            get;
        }

        /// <summary>
        /// Connect and Disconnect send the same packet except for byte 14, which is 0xFF here and
        /// 0x00 in Disconnect.
        /// </summary>
        public bool Connect()
        {
            byte[] cmd = { 0x5A, 0x55, 0xA5, 0xAA, 0x20, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x30, 0x65, 0xFF, 0xFF };
            return Kernel.DeviceWrite_BULK(cmd, 5000);
        }

        public void Disconnect()
        {
            byte[] cmd = { 0x5A, 0x55, 0xA5, 0xAA, 0x20, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x30, 0x65, 0x00, 0xFF };
            // The write result is discarded, so Disconnect gives the caller no sign of failure.
            Kernel.DeviceWrite_BULK(cmd, 5000);
        }

        public bool Erase(int commandId, int size, IProgressHandler handle)
        {

            // Bytes 5 to 8 hold all four bytes of size, low byte first. For example, 0x012345 is
            // sent as 45 23 01 00.
            byte[] header_pk = { 0x5A, 0x55, 0xa5, 0xaa, 0x10,
                                 (byte)(size & 0xFF), (byte)((size >>8) & 0xFF),
                                 (byte)((size >>16) & 0xFF),(byte)((size>>24) & 0xFF),
                                 0x00,
                                 0xFF, 0x02,
                                 0x30,0x65,
                                 0xFF,0xFF};
            byte[] ack = null;
            // The && order means the acknowledgement is read only after the header write succeeds.
            // Progress jumps straight to 100 and is reported only when the reply is OK.
            if (Kernel.DeviceWrite_BULK(header_pk, 5000) &&
                Kernel.DeviceRead_BULK(0x0Au, out ack))
            {
                if (ack[8] == 0x80 && ack[9] == 0x00)  //Reply OK!
                {
                    handle.ProgressChange(100);
                    return true;
                }
            }
            return false;
        }

        public bool Write(int commandId, byte[] data, IProgressHandler handle)
        {
            // Only three length bytes are sent, so just the low 24 bits of data.Length reach the
            // device. commandId goes into bytes 12 and 13, high byte first.
            byte[] header_pk = { 0x5A, 0x55, 0xa5, 0xaa, 0x11,
                                 (byte)(data.Length &0xFF),(byte)((data.Length>>8)&0xFF), (byte) ((data.Length>>16)&0xFF), 0x00, 0x00,
                                 0xFF, 0x02, (byte)((commandId>>8)&0xFF), (byte) (commandId& 0xFF),
                                 0xFF,0xFF};
            if (Kernel.DeviceWrite_BULK(header_pk, 5000))
            {
                // This is ceiling division. For example, 1300 bytes gives 2 full packets plus 1
                // partial packet, so nPkts is 3.
                int nPkts = (data.Length / MAX_PACKET_SIZE_WRITE) + (((data.Length % MAX_PACKET_SIZE_WRITE) > 0) ? 1 : 0);
                int i = 0;
                bool status = true;
                
                // The loop stops after the first failed chunk write. For 1300 bytes the chunks are
                // 512, 512 and 276, and progress reports 33, 66 and 100.
                while (i < nPkts && status)
                {
                    int index = MAX_PACKET_SIZE_WRITE * i++;
                    int size = (data.Length - index) > MAX_PACKET_SIZE_WRITE ? MAX_PACKET_SIZE_WRITE : (data.Length - index);
                    byte[] dataBlock = new byte[size];
                    Array.Copy(data, index, dataBlock, 0, size);
                    status = Kernel.DeviceWrite_BULK(dataBlock, 5000);
                    handle.ProgressChange(i*100/nPkts);
                }
                byte[] ack;
                // The acknowledgement is read even if the loop stopped early. The loop's status is
                // replaced by the ack check, so the result combines the ack with whether i reached
                // nPkts.
                if (Kernel.DeviceRead_BULK(0x0Au, out ack))
                {
                    status = (ack[8] == 0x80 && ack[9] == 0x00);
                    return i == nPkts && status;
                }
            }
            return false;
        }

        public bool Verify(int commandId,byte[] data, IProgressHandler handle)
        {
            // This header uses opcode 0x12, the same header layout that Read sends.
            byte[] header_pk = { 0x5A, 0x55, 0xa5, 0xaa, 0x12,
                                 (byte)(data.Length &0xFF),(byte)((data.Length>>8)&0xFF), (byte) ((data.Length>>16)&0xFF), 0x05, 0x00,
                                 0xFF, 0x02, (byte)((commandId>>8)&0xFF), (byte) (commandId& 0xFF),
                                 0xFF,0xFF};
            if (Kernel.DeviceWrite_BULK(header_pk, 5000))
            {
                int nPkts = (data.Length / MAX_PACKET_SIZE_READ) + (((data.Length % MAX_PACKET_SIZE_READ) > 0) ? 1 : 0);
                int i = 0;
                bool status = true;
                // verify goes false at the first mismatching byte and stays false. Later chunks
                // are still read so that the device's stream is consumed up to the
                // acknowledgement.
                bool verify = true;
                while (i < nPkts && status)
                {
                    int index = MAX_PACKET_SIZE_READ * i++;
                    int size = (data.Length - index) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (data.Length - index);
                    byte[] dataBlock;

                    status = Kernel.DeviceRead_BULK(
                        (uint)size,
                        out dataBlock);

                    if (status && verify)
                    {
                        for (int j = 0; j < size; j++)
                        {
                            if (dataBlock[j] != data[index + j])
                            {
                                verify = false;
                                break;
                            }
                        }
                    }
                    // Scaling by 99 keeps 100 for the successful acknowledgement. For example,
                    // 10000 bytes arrive as 4096, 4096 and 1808, and progress reports 33, 66 and
                    // 99.
                    handle.ProgressChange(i*99/nPkts);
                }
                byte[] ack;
                // A failed or non-OK acknowledgement returns false even if every byte matched.
                if (Kernel.DeviceRead_BULK(0x0Au, out ack) && (ack[8] == 0x80 && ack[9] == 0x00))
                {
                    handle.ProgressChange(100);
                    return verify && i == nPkts;
                }
            }
            return false;
        }

        public bool Read(int chip, int length, out byte[] data)
        {
            byte[] header_pk = { 0x5A, 0x55, 0xa5, 0xaa, 0x12,
                                 (byte)(length &0xFF),(byte)((length>>8)&0xFF), (byte) ((length>>16)&0xFF), 0x05, 0x00,
                                 0xFF, 0x02, (byte)((chip>>8)&0xFF), (byte) (chip& 0xFF),
                                 0xFF,0xFF};
            // data is allocated before any transfer, so the out parameter always has length bytes.
            // Any chunk that is not read successfully stays zero.
            data = new byte[length];
            if (Kernel.DeviceWrite_BULK(header_pk, 5000))
            {
                int nPkts = (data.Length / MAX_PACKET_SIZE_READ) + (((data.Length % MAX_PACKET_SIZE_READ) > 0) ? 1 : 0);
                int i = 0;
                bool status = true;

                while (i < nPkts && status)
                {
                    int index = MAX_PACKET_SIZE_READ * i++;
                    int size = (data.Length - index) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (data.Length - index);
                    byte[] dataBlock;

                    status = Kernel.DeviceRead_BULK(
                        (uint)size,
                        out dataBlock);
                    if (status)
                    {
                        Array.Copy(dataBlock, 0, data, index, size);
                    }
                }
                byte[] ack;
                // As in Write, the result is the ack check combined with whether the loop reached
                // the last chunk.
                if (Kernel.DeviceRead_BULK(0x0Au, out ack))
                {
                    status = (ack[8] == 0x80 && ack[9] == 0x00);
                    return i == nPkts && status;
                }
            }
            return false;
        }

        public bool FPGAErase(IProgressHandler handle)
        {
            // This is a single packet with opcode 'P', and success depends only on the OK
            // acknowledgement.
            byte[] cmd = { 0x5A, 0x55, 0xA5, 0xAA, (byte)'P', 
                             0x00,0x00,0x00,0x00,0x00,
                             0xFF,0x02,
                             0x30,0x01,
                             0xFF,0xFF};
            byte[] ack;
            if (Kernel.DeviceWrite_BULK(cmd, 5000) &&
                Kernel.DeviceRead_BULK(0x0A, out ack) &&
                ack[8] == 0x80 &&
                ack[9] == 0x00)
            {
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        public bool FPGAConfig(IProgressHandler handle)
        {
            byte[] cmd = { 0x5A, 0x55, 0xA5, 0xAA, (byte)'S',
                             0x00,0x00,0x00,0x00,0x00,
                             0x00,0x00,
                             0x30,0x01,
                             0xFF,0xFF};
            // Progress reports 100 before the write, and no acknowledgement is read. The return
            // value reflects only whether the packet was sent.
            handle.ProgressChange(100);
            return Kernel.DeviceWrite_BULK(cmd, 5000);

        }

        public bool FPGAProgram(byte[] fpga, IProgressHandler handle)
        {
            // Lengths above 0x00FFFFFF are rejected because the size field below has only three
            // bytes.
            if (fpga == null || fpga.Length == 0 || fpga.Length > 0x00FFFFFF)
            {
                return false;
            }
            bool status = true;
            //Set bin-file size
            int nBytes = fpga.Length;
            byte[] cmd = { 0x5A, 0x55, 0xA5, 0xAA, (byte)'Q',
                             (byte)(nBytes & 0x00FF),
                             (byte)((nBytes & 0xFF00) >> 8),
                             (byte)((nBytes & 0x00FF0000) >> 16),
                             0x00,
                             0x00,
                             0x00,
                             0x00,
                             0x30,0x01,
                             0xFF,0xFF};

            if (!Kernel.DeviceWrite_BULK(cmd, 5000))
            {
                return false;
            }

            // numPkts is found by ceiling division, like the chunk counts in Write. With
            // MAX_WRITE_PKTS at 1, numBlocks comes out equal to numPkts.
            int numPkts = (nBytes / MAX_PACKET_SIZE_WRITE) + (((nBytes % MAX_PACKET_SIZE_WRITE) > 0) ? 1 : 0);
            int numBlocks = (numPkts / MAX_WRITE_PKTS) + (((numPkts % MAX_WRITE_PKTS) > 0) ? 1 : 0);
            int pktCount = 0;
            int nCurBlocks = 0;
            int nUploaded = 0;
            
            while (nCurBlocks < numBlocks && status)
            {
                int nPkts = 0;
                while (nPkts < MAX_WRITE_PKTS && pktCount < numPkts && status)
                {
                    int pktSize;
                    // Only the final packet can be shorter than MAX_PACKET_SIZE_WRITE. For
                    // example, 1300 bytes go out as 512, 512 and 276.
                    if (nBytes - nUploaded < MAX_PACKET_SIZE_WRITE)
                    {
                        pktSize = nBytes - nUploaded;
                    }
                    else
                    {
                        pktSize = MAX_PACKET_SIZE_WRITE;
                    }
                    byte[] temp = new byte[pktSize];
                    for (int i = 0; i < pktSize; i++)
                    {
                        temp[i] = fpga[nUploaded + i];
                    }

                    status = Kernel.DeviceWrite_BULK(temp, 5000);
                    nUploaded += pktSize;
                    pktCount++;
                    nPkts++;
                }
                // Progress is reported before nCurBlocks is incremented. For three blocks it
                // reports 0, 33 and 66.
                handle.ProgressChange(nCurBlocks * 100 / numBlocks);
                nCurBlocks++;
            }
            return status;
        }

        public bool DownloadFirmware(byte[] firmware, IProgressHandler handle)
        {
            // The downloader works on Kernel.Path_Control rather than the bulk calls. Its progress
            // is wrapped with bounds 0 and 99, which leaves 100 for after the reset.
            NYFirmwareDownloader downloader = new NYFirmwareDownloader(Kernel.Path_Control);
            if (downloader.DownloadFirmware(firmware, new RangeProgressHandler(handle, 0, 99)))
            {
                // After a successful download, the steps run in order: a 200 ms pause, Disconnect,
                // a 1000 ms pause, and then ResetDevice.
                System.Threading.Thread.Sleep(200);
                Disconnect();
                // Reset process will take long time
                System.Threading.Thread.Sleep(1000);
                Kernel.ResetDevice();
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        public bool GetChipID(out byte[] data)
        {
            byte[] cmd = new byte[] {
                0x5A,0x55, 0xA5, 0xAA, 0x13,
                0x00,0x00,0x00,//size
                0x00,0x01,
                0xFF,
                0x02,
                0x30,0x01,
                0xFF,0xFF};
            byte[] ack;
            // The 4 ID bytes are read before the acknowledgement. Any failure in the chain, or a
            // non-OK reply, takes the else branch.
            if (Kernel.DeviceWrite_BULK(cmd, 5000) &&
                Kernel.DeviceRead_BULK(4, out data) &&
                Kernel.DeviceRead_BULK(0x0Au, out ack) &&
                ack[8] == 0x80 &&
                ack[9] == 0x00)
            {
                // The byte order of the received ID is reversed before it is returned.
                Array.Reverse(data);
                return true;
            }
            else
            {
                // On failure the caller still gets a 4-byte array, all zeros, rather than null.
                data = new byte[4];
                return false;
            }
        }

        public int GetFirmwareVersion()
        {
            byte[] cmd = new byte[] {0x5A,0x55, 0xA5, 0xAA, 0x3F,
                                       0x00,0x00,0x00,0x00,0x00,0x00,
                                       0x00,
                                       0x30,0x01,
                                       0xFF,0xFF };
            byte[] resp;
            // No acknowledgement is read here. The reply is a single 9-byte response.
            if (Kernel.DeviceWrite_BULK(cmd, 5000) &&
                Kernel.DeviceRead_BULK(0x09, out resp))
            {
                // Bytes 6 and 7 are combined with the high byte first. For example, 0x01 and 0x02
                // give 258. A value of -1 means the exchange failed.
                return (resp[6] << 8) + resp[7];
            }
            else
            {
                return -1;
            }
        }

        public bool LED_OK()
        {
            // The three LED commands share opcode 0x1D and differ only in byte 14: 0x01 here, 0x02
            // for LED_Fail and 0x00 for LED_Clean.
            byte[] cmd = new byte[] { 0x5A, 0x55, 0xA5, 0xAA, 0x1D,
                                        0x00,0x00,0x00,0x00,0x00,
                                        0x00,0x00,
                                        0x30,0x01, 0x01,
                                        0xFF};
            // Only the write result is returned, and no reply is read.
            return Kernel.DeviceWrite_BULK(cmd, 5000);
        }

        public bool LED_Fail()
        {
            byte[] cmd = new byte[] { 0x5A, 0x55, 0xA5, 0xAA, 0x1D,
                                        0x00,0x00,0x00,0x00,0x00,
                                        0x00,0x00,
                                        0x30,0x01, 0x02,
                                        0xFF};
            return Kernel.DeviceWrite_BULK(cmd, 5000);
        }

        public bool LED_Clean()
        {
            byte[] cmd = new byte[] { 0x5A, 0x55, 0xA5, 0xAA, 0x1D,
                                        0x00,0x00,0x00,0x00,0x00,
                                        0x00,0x00,
                                        0x30,0x01, 0x00,
                                        0xFF};
            return Kernel.DeviceWrite_BULK(cmd, 5000);
        }
    }
}
