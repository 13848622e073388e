/*
 * Drives an in-circuit emulator board over USB bulk transfers through the shared kernel. Each
 * operation sends a short command packet, usually five bytes with an opcode first and unused slots
 * set to 0xFF, then reads a fixed-size reply or a stream of chunks. Bulk flash and firmware
 * transfers share one pattern: a five-byte header reply carries a little-endian length, then the
 * data moves in pieces of 512 bytes, or 64 bytes for register dumps. The SPI members split their
 * work into 256-byte pages, 64 KiB erase blocks or 4096-byte checksum ranges, and the SPI write
 * and erase paths treat a reply byte of 0x5A as failure. Subclasses supply the chip-specific
 * pieces: the register layout, opcode decoding, data format conversion and how the program address
 * is derived from a register dump.
 */
using System;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.USBClassLibrary.USBClassBase;

namespace Quaneno.USBClassLibrary.NYDevices.ICE.Command
{
    /// <summary>
    /// Holds the kernel and the chip ID that every command goes through. The chip ID a subclass
    /// passes in is what the parameterless Read, Write and Reset address.
    /// </summary>
    abstract class SiliconICECommand : IICECommand
    {
        /// <summary>
        /// Protected so that subclasses can build and send their own command packets over the same
        /// connection.
        /// </summary>
        protected USBKernel kernel;
        /// <summary>
        /// Cast to byte when placed in a packet, so only its low 8 bits reach the device.
        /// </summary>
        private readonly int _chipID;
        abstract public bool ReadRegister(out int[] regs, out int PC);

        /// <summary>
        /// Chunk size for the data phase of the protected Write, after the header packet has been
        /// accepted.
        /// </summary>
        private const int MAX_WRITE_PACKAGE_SIZE = 512;
        /// <summary>
        /// Chunk size for the data phase of the protected Read, after the five-byte header reply.
        /// </summary>
        private const int MAX_READ_PACKAGE_SIZE = 512;
        /// <summary>
        /// Largest piece per register-dump read and per SPI read command. It must fit the single
        /// length byte of the SPI read packet.
        /// </summary>
        private const int SpiReadMaxLength = 64;
        /// <summary>
        /// SpiWrite cuts its data into pieces of this size, counted from the start address rather
        /// than aligned to flash page boundaries.
        /// </summary>
        private const int SpiPageLength = 256;
        /// <summary>
        /// Pieces longer than this go through the multi-packet SpiWriteByPage path. Shorter ones
        /// fit one SpiWriteDirect packet.
        /// </summary>
        private const int SpiPagePartLength = 56;
        /// <summary>
        /// Erase granularity (0x10000). SpiErase aligns its start address down to a multiple of
        /// this.
        /// </summary>
        private const int SpiEraseBlockLength = 65536;

        abstract public int ReturnOPCode(int address);

        abstract public bool StepOver(int adderss);

        abstract public bool Verify(byte[] write, byte[] receive);

        abstract public byte[] ConvertToBinData(byte[] receive);

        abstract public byte[] ConvertToICData(byte[] data);
        abstract protected int GetADR(int[] Reg);

        protected SiliconICECommand(USBKernel kernel, int chipID)
        {
            this.kernel = kernel;
            _chipID = chipID;
        }

        /// <summary>
        /// 讀取IC狀態
        /// </summary>
        public bool GetICStatus(out DeviceStatus status)
        {
            //檢查板子是否是在Pause狀態
            byte[] write = { 0x0D, 0xFF, 0xFF, 0xFF, 0xFF };
            byte[] receive;

            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x01, out receive))
            {
                // A reply of 0xAA means paused, and a Pause command is then also sent; its result
                // is ignored.
                if (receive[0] == 0xAA)
                {
                    status = DeviceStatus.Pause;
                    Pause();
                }
                else if (receive[0] == 0x80)
                {
                    status = DeviceStatus.Sleep;
                }
                else status = DeviceStatus.Run;
                //檢查板子是否在Sleep 狀態

                write[0] = 0x12;
                // A second probe with opcode 0x12 can override the status to Sleep. If that probe
                // fails, the first result stands and the method still returns true.
                if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x01, out receive))
                {
                    if (receive[0] == 0x80)
                    {
                        status = DeviceStatus.Sleep;
                    }
                }

                return true;
            }
            // Only a failure of the first exchange yields Unknow and false.
            status = DeviceStatus.Unknow;
            return false;
        }

        public virtual bool GetFirmwareVersion(out int firmwareVersion)
        {
            byte[] write = { 0x11, 0xFF, 0xFF, 0xFF, 0xFF };
            firmwareVersion = 0;

            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out receive))
            {
                return true;
            }
            return false;
        }

        public virtual bool GetFpgaVersion(out int fpgaVersion)
        {
            byte[] write = { 0x21, 0xFF, 0xFF, 0xFF, 0xFF };
            fpgaVersion = 0;

            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out receive))
            {
                // The version is big-endian in the first two reply bytes; for example, 0x01, 0x23
                // gives 0x0123 = 291.
                fpgaVersion = (receive[1] | receive[0] << 8);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 下載Firmware
        /// </summary>
        /// <param name="firmware">資料緩衝陣列</param>
        /// <param name="handle">進度條處理（NULL OR Interface）</param>
        public virtual bool DownloadFirmware(byte[] firmware, IProgressHandler handle)
        {
            if (firmware == null || firmware.Length == 0) return false;

            // The image is written to target 0x60 with the chunked Write, read back with Read and
            // compared byte by byte. Any transfer failure or mismatch aborts before the device is
            // switched.
            if (firmware.Length == 0 || !Write(0x60, firmware, null, CancellationToken.None) || !Read(0x60, out var data, null, CancellationToken.None) || firmware.Where((t, i) => t != data[i]).Any())
            {
                return false;
            }
            // The order is: reset the bridge (a 2 s wait), then send the switch command, then wait
            // 10 s. A successful call therefore blocks for about 12 s.
            if (!UsbReset()) return false;
            if (!ChangeFirmware()) return false;
            Thread.Sleep(10000); //避Windows找不到USB 裝置

            return true;
        }

        public virtual bool DownloadFpga(byte[] fpga, IProgressHandler handle)
        {
            return true;
        }

        public virtual bool UploadFpga(int readSize, out byte[] fpga)
        {
            // The base board has no FPGA upload; it always reports failure with a null image.
            fpga = null;
            return false;
        }
        /// <summary>
        /// 取得Ev資訊
        /// </summary>
        /// <returns>class Ev</returns>
        public Ev GetEv()
        {
            //回傳此電路板的Ev號碼
            byte[] buffer = { 0x14, 0xFF, 0xFF, 0xFF, 0xFF };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(buffer, 5000) && kernel.DeviceRead_BULK(0x05, out receive))
            {
                // After reversal, indices 1 to 4 hold the original reply bytes 3, 2, 1, 0. For
                // example, a reply of b0 b1 b2 b3 b4 passes b3, b2, b1, b0 to EvManager.
                Array.Reverse(receive);
                return EvManager.GetEv(receive[1], receive[2], receive[3], receive[4], null);
            }
            return null;
        }
        /// <summary>
        /// 把該晶片Reset
        /// </summary>
        public bool Reset()
        {
            byte[] buffer = { 0x0A, (byte)_chipID, 0xFF, 0xFF, 0xFF };
            if (kernel.DeviceWrite_BULK(buffer, 5000))
            {
                // Blocks the caller for 1 s after the command is accepted. No reply is read.
                Thread.Sleep(1000);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 把USB Bridge Reset
        /// </summary>
        public bool UsbReset()
        {
            byte[] buffer = { 0x5E, 0x99, 0x44, 0xAA, 0x55 };
            if (kernel.DeviceWrite_BULK(buffer, 5000))
            {
                // Blocks for 2 s after the fixed reset sequence is accepted. DownloadFirmware
                // relies on this before it switches firmware.
                Thread.Sleep(2000);

                return true;
            }
            return false;
        }

        /// <summary>
        /// 讀取IC Flash內容
        /// </summary>
        /// <returns>讀取的資料</returns>
        public bool Read(out byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            // Targets the chip ID given to the constructor.
            return Read(_chipID, out data, handle, cancellationToken);
        }

        /// <summary>
        /// 寫入資料
        /// </summary>
        public bool Write(byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            return Write(_chipID, data, handle, cancellationToken);
        }

        public virtual bool WriteRegister(int address, int data)
        {
            // Only the low 16 bits of the address and the low 8 bits of the data are sent. The
            // 2-byte reply only confirms that the exchange happened.
            byte[] write = { 0x0C, (byte)(address & 0xFF), (byte)((address >> 8) & 0xFF), (byte)data };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x02, out receive))
            {
                return true;
            }
            return false;
        }

        public virtual bool AddBreakPoint(int address)
        {
            // The address goes little-endian into bytes 2 to 4, so only 24 bits are kept. Success
            // depends only on both transfers completing.
            byte[] write = { 0x06, 0xFF, (byte)(address & 0xFF), (byte)((address >> 8) & 0xFF), (byte)((address >> 16) & 0xFF) };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x01, out receive))
            {
                int bAddress = receive[0];
                return true;
            }
            return false;
        }

        public virtual bool RemoveBreakPoint(int address)
        {
            byte[] write = { 0x07, 0xFF, (byte)(address & 0xFF), (byte)((address >> 8) & 0xFF), (byte)((address >> 16) & 0xFF) };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x01, out receive))
            {
                int bAddress = receive[0];
                return true;
            }

            return false;
        }

        public bool StepInto()
        {
            byte[] write = { 0x04, 0xFF, 0xFF, 0xFF, 0xFF };
            // Fire-and-forget, like Run and Pause: no reply is read, so true only means the packet
            // was written.
            return kernel.DeviceWrite_BULK(write, 5000);
        }

        public bool Run()
        {
            //跑到中斷點
            byte[] write = { 0x02, 0xFF, 0xFF, 0xFF, 0xFF };
            return kernel.DeviceWrite_BULK(write, 5000);
        }

        public bool Pause()
        {
            byte[] write = { 0x01, 0xFF, 0xFF, 0xFF, 0xFF };
            return kernel.DeviceWrite_BULK(write, 5000);
        }

        public bool GetCpldVersion(out byte version)
        {
            byte[] write = { 0x15, 0xFF, 0xFF, 0xFF, 0xFF };
            // The version stays 0xFF when the exchange fails. Otherwise it is the first of the
            // five reply bytes.
            version = 0xFF;

            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out receive))
            {
                version = receive[0];
                return true;
            }

            return false;
        }

        protected bool ReadRegister(int chipCode, out int[] regs, out int ADR)
        {
            byte[] write = { 0x03, (byte)chipCode, 0xFF, 0xFF, 0xFF };
            byte[] receive;
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out receive))
            {
                // The entry count is a 22-bit little-endian value in reply bytes 2 to 4, with the
                // top byte masked to 6 bits.
                int cLength = (receive[2] & 0xFF) |
                                ((receive[3] & 0xFF) << 8) |
                                ((receive[4] & 0x3F) << 16);
                // The count is rounded up to 64-entry chunks. For example, 150 entries are read as
                // 64, 64 and 22.
                int count = (cLength / SpiReadMaxLength) +
                    (cLength % SpiReadMaxLength > 0 ? 1 : 0);
                regs = new int[cLength];
                for (int i = 0; i < count; i++)
                {
                    int size = SpiReadMaxLength;
                    if (i >= (count - 1) && (cLength % SpiReadMaxLength > 0))
                    {
                        size = cLength % SpiReadMaxLength;
                    }
                    // A failed chunk read leaves its slots at 0, and the loop continues; the
                    // method still returns true.
                    if (kernel.DeviceRead_BULK((uint)size, out receive))
                    {
                        int idx = i * SpiReadMaxLength;
                        for (int j = 0; j < size; j++)
                        {
                            // Only the low nibble of each received byte is stored as a register
                            // value.
                            regs[idx + j] = (receive[j] & 0xF);
                        }
                    }
                }
                // The subclass derives the program address from the filled array, so the array
                // must be complete before this call.
                ADR = GetADR(regs);
                return true;
            }

            ADR = -1;
            regs = null;
            return false;
        }

        protected bool Read(int chipID, out byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            byte[] write = { 0x09, (byte)chipID, 0xFF, 0xFF, 0xFF };
            // Cancellation is checked only once, before any transfer. A started read always runs
            // to its end or first failure.
            if (cancellationToken.IsCancellationRequested)
            {
                data = null;
                return false;
            }
            if (kernel.DeviceWrite_BULK(write, 5000) && kernel.DeviceRead_BULK(0x05, out var receive))
            {
                // The data length is a 23-bit little-endian value in header bytes 2 to 4. A length
                // of 0 yields an empty array and true.
                int cLength = (receive[2] & 0xFF) |
                              ((receive[3] & 0xFF) << 8) |
                              ((receive[4] & 0x7F) << 16);
                int count = (cLength / MAX_READ_PACKAGE_SIZE) +
                    (cLength % MAX_READ_PACKAGE_SIZE > 0 ? 1 : 0);
                bool success = true;
                data = new byte[cLength];
                // The loop stops at the first failed chunk. The array then keeps the bytes read so
                // far, and false is returned.
                for (int i = 0; i < count && success; i++)
                {
                    int idx = MAX_READ_PACKAGE_SIZE * i;
                    // Every chunk is 512 bytes except the remainder. For example, 1300 bytes come
                    // as 512, 512 and 276.
                    int size = ((cLength - idx) >= MAX_READ_PACKAGE_SIZE)
                        ? MAX_READ_PACKAGE_SIZE : cLength - idx;
                    success = kernel.DeviceRead_BULK((uint)size, out receive);
                    if (success)
                    {
                        for (int j = 0; j < size; j++)
                        {
                            data[idx + j] = receive[j];
                        }
                    }

                    // Reports 0 up to (count-1)*100/count, so this method never reports 100.
                    handle?.ProgressChange(i * 100 / count);
                }

                return success;
            }

            data = null;
            return false;
        }

        protected bool Write(int chipID, byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            if (data == null) return false;

            // The header carries the data length little-endian in bytes 2 to 4. Lengths of 16 MiB
            // or more lose their top bits.
            byte[] write = { 0x08, (byte)chipID, (byte)(data.Length & 0xFF),
                             (byte)((data.Length >> 8) & 0xFF), (byte)((data.Length >> 16) & 0xFF) };
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }
            if (kernel.DeviceWrite_BULK(write, 5000))
            {
                int count = (data.Length / MAX_WRITE_PACKAGE_SIZE) +
                    (data.Length % MAX_WRITE_PACKAGE_SIZE > 0 ? 1 : 0);
                int i = 0;
                bool success = true;
                while (i < count && success)
                {
                    // i is incremented before the size test, so i >= count marks the last chunk.
                    // For example, 1300 bytes give 512, 512 and 276, and 1024 bytes give 512 and
                    // 512.
                    int idx = MAX_WRITE_PACKAGE_SIZE * i++;
                    int size = ((i >= count)) ? (data.Length - idx)
                        : MAX_WRITE_PACKAGE_SIZE;
                    byte[] buffer = new byte[size];
                    Array.Copy(data, idx, buffer, 0, size);
                    // Uses the kernel overload without an explicit timeout.
                    success = kernel.DeviceWrite_BULK(buffer);

                    // Progress runs from 10 to 100, with the last chunk reporting exactly 100.
                    handle?.ProgressChange(i * 90 / count + 10);
                }

                Thread.Sleep(1);
                // Success requires every chunk to be sent. Empty data sends only the header and
                // returns true.
                return (success && (i == count));
            }

            return false;
        }

        protected bool ChangeFirmware()
        {
            // Both DownloadFirmware versions in the document call this only after the image in
            // target 0x60 has been written and verified. No reply is read.
            byte[] write = { 0x1C, 0xFF, 0xFF, 0xFF, 0xFF };
            if (kernel.DeviceWrite_BULK(write, 5000))
            {
                return true;
            }
            return false;
        }

        public bool DetectReset(out bool isReset)
        {
            byte[] write = { 0x1B, 0xFF, 0xFF, 0xFF, 0xFF };

            isReset = false;
            byte[] receive = null;
            if (!kernel.DeviceWrite_BULK(write, 5000) || !kernel.DeviceRead_BULK(0x01, out receive))
            {
                return false;
            }
            if (receive == null) return false;

            // A reply of 0x5A sets isReset. Any other byte is a successful not-reset.
            if (receive[0] == 0x5A)
            {
                isReset = true;
            }
            return true;
        }

        public virtual bool SpiRead(int startAddress, int length, out byte[] data, IProgressHandler handle)
        {
            #region writeBuffer
            // Layout: opcode 0x50, sub-command 0x03, a 24-bit little-endian address and the byte
            // count of this piece.
            byte[] writebuffer = new byte[6] { 0x50, 0x03,
                (byte)(startAddress & 0xFF),
                (byte)((startAddress >> 8) & 0xFF),
                (byte)((startAddress >> 16) & 0xFF),
                (byte)(SpiReadMaxLength) };
            #endregion

            byte[] readbuffer;
            data = new byte[length];
            // The count is rounded up to 64-byte pieces. For example, 150 bytes are read as 64, 64
            // and 22, and a length of 0 returns an empty array.
            int readCount = (length / SpiReadMaxLength);
            if (length % SpiReadMaxLength != 0)
            {
                readCount++;
            }
            int index = 0;
            byte len = (byte)(SpiReadMaxLength);
            for (int i = 0; i < readCount; i++)
            {
                if (i == readCount - 1)
                {
                    len = (byte)(length % SpiReadMaxLength);
                    if (len == 0)
                    {
                        len = (byte)(SpiReadMaxLength);
                    }
                }
                // The last piece carries the remainder, or a full 64 if the length divides evenly.
                writebuffer[5] = len;
                if (!(kernel.DeviceWrite_BULK(writebuffer, 5000) && kernel.DeviceRead_BULK(len, out readbuffer)))
                {
                    return false;
                }
                for (int j = 0; j < len; j++)
                {
                    data[index++] = readbuffer[j];
                }
                length -= len;
                startAddress += len;

                // handle is dereferenced without a null check here, so callers must pass one.
                handle.ProgressChange(100 * i / readCount);

                // The address advances by the bytes just read, for the next piece.
                writebuffer[2] = (byte)(startAddress & 0xFF);
                writebuffer[3] = (byte)((startAddress >> 8) & 0xFF);
                writebuffer[4] = (byte)((startAddress >> 16) & 0xFF);
            }
            return true;
        }

        public virtual bool SpiWrite(int startAddress, byte[] data, IProgressHandler handle,
            CancellationToken cancellationToken)
        {
            // data and handle must be non-null. Cancellation is checked before each piece.
            int writeLength = data.Length;
            int pageCount = writeLength / SpiPageLength;
            if (writeLength % SpiPageLength != 0)
            {
                pageCount++;
            }
            int index = 0;

            for (int i = 0; i < pageCount; i++)
            {
                // For example, 300 bytes become a 256-byte piece sent by SpiWriteByPage and a
                // 44-byte piece sent by SpiWriteDirect.
                int length = (writeLength < SpiPageLength) ? writeLength : SpiPageLength;
                byte[] pageData = new byte[length];
                Array.Copy(data, index, pageData, 0, length);
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                if (!((length > SpiPagePartLength)
                    ? SpiWriteByPage(startAddress, pageData)
                    : SpiWriteDirect(startAddress, pageData)))
                {
                    return false;
                }

                handle.ProgressChange(100 * i / pageCount);

                writeLength -= length;
                index += length;
                startAddress += length;
            }

            return true;
        }

        private bool SpiWriteByPage(int startAddress, byte[] data)
        {
            // Accepts only pieces longer than 56 and at most 256 bytes, matching how SpiWrite
            // chooses this path.
            if (data.Length <= SpiPagePartLength || data.Length > SpiPageLength)
            {
                return false;
            }
            // 62 bytes = a 6-byte header (0x52, 1, 24-bit address, length) plus the first 56 data
            // bytes.
            byte[] buffer = new byte[62];
            int length = data.Length;

            buffer[0] = 0x52;
            buffer[1] = 1;
            buffer[2] = (byte)(startAddress & 0xFF);
            buffer[3] = (byte)((startAddress >> 8) & 0xFF);
            buffer[4] = (byte)((startAddress >> 16) & 0xFF);
            buffer[5] = (byte)SpiPagePartLength;
            Array.Copy(data, 0, buffer, 6, SpiPagePartLength);

            if (!kernel.DeviceWrite_BULK(buffer, 5000))
            {
                return false;
            }
            length -= SpiPagePartLength;
            int index = SpiPagePartLength;
            // Up to three middle packets (0x52, 2, length) each take min(remaining-32, 56) bytes
            // while more than 32 remain, always leaving at most 32 for the final packet. For
            // example, 256 bytes go as 56+56+56+56+32, and 100 bytes as 56+12+32.
            for (int i = 0; i < 3; i++)
            {
                if (length > 32)
                {
                    int restLength = length - 32;
                    if (restLength > SpiPagePartLength)
                    {
                        restLength = SpiPagePartLength;
                    }
                    buffer = new byte[restLength + 3];
                    buffer[0] = 0x52;
                    buffer[1] = 2;
                    buffer[2] = (byte)restLength;
                    Array.Copy(data, index, buffer, 3, restLength);
                    if (!kernel.DeviceWrite_BULK(buffer, 5000))
                    {
                        return false;
                    }
                    length -= restLength;
                    index += restLength;
                }
            }

            // The final packet (0x52, 3, 2, length) sends the rest and reads one status byte,
            // where 0x5A means failure.
            buffer = new byte[length + 4];
            buffer[0] = 0x52;
            buffer[1] = 3;
            buffer[2] = 2;
            buffer[3] = (byte)length;
            Array.Copy(data, index, buffer, 4, length);
            if (kernel.DeviceWrite_BULK(buffer, 5000) && kernel.DeviceRead_BULK(1, out var read))
            {
                return read[0] != 0x5A;
            }
            return false;
        }

        private bool SpiWriteDirect(int startAddress, byte[] data)
        {
            if (data.Length > SpiPagePartLength)
            {
                return false;
            }
            // A 7-byte header (0x52, 4, 2, 24-bit address, length) followed by all data, so at
            // most 63 bytes. A status byte of 0x5A means failure.
            byte[] buffer = new byte[data.Length + 7];
            buffer[0] = 0x52;
            buffer[1] = 4;
            buffer[2] = 2;
            buffer[3] = (byte)(startAddress & 0xFF);
            buffer[4] = (byte)((startAddress >> 8) & 0xFF);
            buffer[5] = (byte)((startAddress >> 16) & 0xFF);
            buffer[6] = (byte)data.Length;
            Array.Copy(data, 0, buffer, 7, data.Length);
            if (kernel.DeviceWrite_BULK(buffer, 5000) && kernel.DeviceRead_BULK(1, out var read))
            {
                return read[0] != 0x5A;
            }
            return false;
        }

        public virtual bool SpiGetId(out byte[] id)
        {
            byte[] buffer = { 0x5A, 0xFF, 0xFF, 0xFF, 0xFF };
            id = null;
            // The four reply bytes are returned as the ID unchanged.
            if (!kernel.DeviceWrite_BULK(buffer, 5000) ||
                !kernel.DeviceRead_BULK(0x04, out id))
            {
                return false;
            }
            return true;
        }

        public virtual bool SpiErase(int startAddress, int length, IProgressHandler handle,
            CancellationToken cancellationToken)
        {
            // The length is extended by the offset of the start within its block.
            length += startAddress % SpiEraseBlockLength;
            // The start is first rounded down to a 64 KiB boundary plus one block. If that result
            // is nonzero, one block is subtracted. For example, 0x12345 becomes 0x20000, then 0x10000.
            startAddress = ((startAddress + SpiEraseBlockLength) / SpiEraseBlockLength) * SpiEraseBlockLength;
            if (startAddress != 0)
            {
                startAddress -= SpiEraseBlockLength;
            }
            // The block count covers the extended length. For example, start 0x12345 and length
            // 0x20000 give length 0x22345 and three blocks at 0x10000, 0x20000 and 0x30000.
            int count = length / SpiEraseBlockLength;
            if (length % SpiEraseBlockLength != 0)
            {
                count++;
            }

            for (int i = 0; i < count; i++)
            {
                byte[] buffer = {
                    0x5B,
                    0xD8,
                    (byte)(startAddress & 0xFF),
                    (byte)((startAddress >> 8) & 0xFF),
                    (byte)((startAddress >> 16) & 0xFF)
                };
                // Cancellation is checked before each block, so blocks already erased stay erased.
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                if (!kernel.DeviceWrite_BULK(buffer, 5000) ||
                    !kernel.DeviceRead_BULK(0x01, out var read))
                {
                    return false;
                }

                // A status byte of 0x5A aborts the erase at this block.
                if (read[0] == 0x5A)
                {
                    return false;
                }

                handle.ProgressChange(100 * i / count);

                startAddress += SpiEraseBlockLength;
            }

            return true;
        }

        public virtual bool SpiVerifyWithChecksum(int startAddress, byte[] data, IProgressHandler handle, CancellationToken cancellationToken)
        {
            int readCount = data.Length / 4096;    // 每次CheckSum最多4096Bytes
            if (data.Length % 4096 != 0)
            {
                readCount++;
            }
            int address = startAddress;
            int length = 4096;
            for (int i = 0; i < readCount; i++)
            {
                if (i == readCount - 1)
                {
                    length = data.Length % 4096;
                    if (length == 0)
                    {
                        length = 4096;
                    }
                }
                // Layout: opcode 0x5C, sub-command 0x03, a 24-bit little-endian address and a
                // 16-bit little-endian length.
                byte[] buffer = { 0x5C, 0x03,
                                  (byte)(address & 0xFF), (byte)((address >> 8) & 0xFF),
                                  (byte)((address >> 16) & 0xFF),
                                  (byte)(length & 0xFF), (byte)((length >> 8) & 0xFF)};
                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }
                if (!kernel.DeviceWrite_BULK(buffer, 5000) ||
                    !kernel.DeviceRead_BULK(0x02, out var read))
                {
                    return false;
                }
                // The device returns a 16-bit little-endian sum that is compared with the local
                // sum of the same range.
                int checksum = read[0] | (read[1] << 8);
                int testsum = 0;
                // The local sum is a byte sum kept to 16 bits. For example, 4096 bytes of 0xFF
                // give 1044480 = 0xFF000, which becomes 0xF000.
                for (int j = 0; j < length; j++)
                {
                    // address - startAddress is the offset of this range within data.
                    testsum += data[address - startAddress + j];
                    testsum &= 0xFFFF;
                }

                if (checksum != testsum)
                {
                    return false;
                }

                handle.ProgressChange(100 * i / readCount);

                address += length;
            }
            return true;
        }
    }
}
