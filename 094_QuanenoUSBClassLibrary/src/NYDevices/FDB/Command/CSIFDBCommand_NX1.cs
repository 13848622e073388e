/*
 * Implements the NX1 SPI flash protocol. Data moves in 4096-byte pages, each addressed by a 16-bit
 * page index, using a six-byte command frame followed by the payload split into MAX_PACKET_SIZE
 * bulk packets. DownloadData writes pages and expects a 0x80 acknowledgement for each one. Read
 * requests pages and reassembles them, and VerifyData reads back the same ranges and compares them
 * byte by byte. The page index is j + StartBlock × (BLOCK_SIZE / 4096), so StartBlock counts
 * BLOCK_SIZE units. The sector-erase subclass shrinks BLOCK_SIZE to one page, changing both the
 * erase granularity and the StartBlock scaling.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    class CSIFDBCommand_NX1 : CSIFDBCommand_SPI
    {
        public CSIFDBCommand_NX1(USBKernel kernel) : base(kernel)
        {
        }
        /// <summary>
        /// Page size for every read and write, and the divisor that turns StartBlock into a page
        /// index.
        /// </summary>
        protected const int READ_WRITE_BLOCK_SIZE = 4096;

        /// <summary>
        /// Multiplied by the number of erase blocks to give the progress timer period in
        /// milliseconds.
        /// </summary>
        protected virtual double EraseTime { get => 1.69; }

        /// <summary>
        /// SPI 擦除命令
        /// </summary>
        /// <param name="chipID"></param>
        /// <param name="lengths"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        protected override bool EraseSPIFlashCommand(int chipID, DataInfomation[] lengths, IProgressHandler handle)
        {
            if (lengths == null)
            {
                return false;
            }
            // Takes the ceiling of each length over BLOCK_SIZE, sums them, scales by EraseTime and
            // truncates. Example: lengths 0x18000 and 0x10000 with a 0x10000 block give 2 + 1 = 3
            // blocks, and 3 × 1.69 = 5.07 truncates to 5.
            int totalTime = (int)(lengths.Sum(index =>
            {
                int dev = index.Length / BLOCK_SIZE;
                int rev = index.Length % BLOCK_SIZE == 0 ? (0) : (1);
                return dev + rev;
            }) * EraseTime);

            int progress = 0;

            // The period never drops below 300 ms. With 200 blocks (338) each progress step takes
            // about 338 ms, and ticks still stop reporting at 99.
            Timer timer = new Timer((sender) =>
            {

                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }

            }, null, 0, totalTime > 300 ? totalTime : 300);
            try
            {
                // An empty array, or a final entry of length 0, never reaches the success branch
                // and falls through to the false at the end.
                for (int i = 0; i < lengths.Length; i++)
                {
                    int dev = lengths[i].Length / BLOCK_SIZE;
                    int rem = lengths[i].Length % BLOCK_SIZE == 0 ? (0) : (1);
                    int count = dev + rem;

                    for (int j = 0; j < count; j++)
                    {
                        // Erase addresses are block indices: StartBlock plus the offset within
                        // this entry, packed little-endian into bytes 4–5 by GenerateEraseCommand.
                        byte[] command = GenerateEraseCommand(chipID, j + lengths[i].StartBlock);

                        // A block that fails stops the loop and gives false. True comes only
                        // after the final block succeeds.
                        if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(1, out byte[] buf) && buf[0] == 0xF0)
                        {
                            if (j == count - 1 && i == lengths.Length - 1)
                            {
                                handle.ProgressChange(progress = 100);
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return false;
            }
            finally
            {
                // Stops the timer on every exit, including an exception from the transfer.
                timer.Change(-1, 0);
            }

        }

        public override bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            // Read gets the caller's handler directly, so progress runs to 100 on success.
            return Read(chipID, dataInfomations, out datas, handle, cancellationToken);
        }

        public override bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            if (datas == null || datas.Length < 1)
            {
                return false;
            }
            // Each buffer's length and StartBlock become a read request, so the read-back covers
            // exactly the written range, including a trailing partial page.
            DataInfomation[] dataInfomations = new DataInfomation[datas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                dataInfomations[i] = new DataInfomation(datas[i].Data.Length, datas[i].StartBlock);
            }
            // Reading gets 0–95 of the caller's progress; the comparison adds none until the final
            // 100.
            if (!Read(chipID, dataInfomations, out DataBuffer[] tmp, new RangeProgressHandler(handle, 0, 95), cancellationToken) || tmp.Length < 1)
            {
                return false;
            }
            for (int i = 0; i < tmp.Length; ++i)
            {
                // tmp and datas have the same count because each request was built from one
                // buffer.
                if (tmp[i] == null || tmp[i].Data.Length != datas[i].Data.Length)
                {
                    return false;
                }
                // The index-aware Where finds any differing byte; the first mismatch in any buffer
                // fails the whole verify.
                if (datas[i].Data.Where((t, idx) => t != tmp[i].Data[idx]).Any())
                {
                    return false;
                }
            }
            handle.ProgressChange(100);
            return true;
        }

        /// <summary>
        /// 读芯片
        /// </summary>
        /// <param name="chipID"></param>
        /// <param name="dataInfomations"></param>
        /// <param name="datas"></param>
        /// <param name="handle"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>

        private bool Read(int chipID, IList<DataInfomation> dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken)
        {

            // datas is set to an empty array first so the out parameter is assigned even when
            // dataInfomations is null.
            datas = new DataBuffer[0];
            if (dataInfomations == null)
            {
                return false;
            }
            datas = new DataBuffer[dataInfomations.Count];
            int[] counts = new int[dataInfomations.Count];
            for (int i = 0; i < dataInfomations.Count; i++)
            {
                datas[i] = new DataBuffer(dataInfomations[i].Length, 0);
                // The page count is the ceiling of length over 4096; for example, 10000 bytes
                // gives 2 full pages plus one partial page, 3 in all.
                counts[i] = datas[i].Data.Length / READ_WRITE_BLOCK_SIZE + ((datas[i].Data.Length % READ_WRITE_BLOCK_SIZE == 0) ? (0) : (1));
            }
            // total and read drive progress across all entries; read counts the pages in entries
            // already finished.
            int total = counts.Sum();
            int read = 0;
            for (int i = 0; i < dataInfomations.Count; i++)
            {
                for (int j = 0; j < counts[i]; j++)
                {
                    // The device is always asked for a full 4096 bytes. Only the needed part of
                    // the last page is copied out.
                    byte[] buffer = new byte[READ_WRITE_BLOCK_SIZE];
                    // Example: StartBlock 2 with BLOCK_SIZE 0x10000 and page j = 3 gives 3 + 2 ×
                    // 16 = 35.
                    byte[] command = GenerateUploadCommand(buffer, chipID, (j + dataInfomations[i].StartBlock * (BLOCK_SIZE / READ_WRITE_BLOCK_SIZE)));
                    // Cancellation is checked before each page's command, so it takes effect
                    // between pages, not within one.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    if (Kernel.DeviceWrite_BULK(command, 5000))
                    {
                        bool success = true;
                        int packetIndex = 0;
                        // Ceiling of 4096 over MAX_PACKET_SIZE; the last packet carries the
                        // remainder.
                        int numPackets = (buffer.Length / MAX_PACKET_SIZE) + ((buffer.Length % MAX_PACKET_SIZE > 0) ? (1) : (0));
                        // The non-short-circuit & gives the same result as && here because both
                        // sides are plain bools.
                        while (packetIndex < numPackets & success)
                        {
                            int offset = MAX_PACKET_SIZE * packetIndex++;
                            int length = packetIndex >= numPackets ? (buffer.Length - offset) : (MAX_PACKET_SIZE);

                            success = Kernel.DeviceRead_BULK((uint)length, out byte[] buf);
                            if (success)
                            {
                                for (int k = 0; k < length; k++)
                                {
                                    buffer[offset + k] = buf[k];
                                }
                            }
                            // Scales progress to 0–99 across all pages of all entries. Example:
                            // with 2 packets per page and 4 pages in total, the first packet of
                            // the first page gives 99 × 1 / 8 = 12.
                            int progress = (100 - 1) * (packetIndex + (j + read) * numPackets) / (numPackets * total);
                            handle?.ProgressChange(progress);
                        }
                        // Both checks must hold before the page is copied; a failed packet read
                        // ends the whole read with false.
                        if ((success) && packetIndex == numPackets)
                        {
                            int length = READ_WRITE_BLOCK_SIZE;
                            if (j == counts[i] - 1)
                            {
                                // Only the tail of the last page is kept. For 10000 bytes the
                                // third page copies 10000 % 4096 = 1808 bytes; an exact multiple
                                // copies the full 4096.
                                length = datas[i].Data.Length % READ_WRITE_BLOCK_SIZE;
                                if (length == 0)
                                {
                                    length = READ_WRITE_BLOCK_SIZE;
                                }
                            }

                            // Page j lands at offset j × 4096 in this entry's buffer.
                            Buffer.BlockCopy(buffer, 0, datas[i].Data, j * READ_WRITE_BLOCK_SIZE, length);
                            if (j == counts[i] - 1 && i == dataInfomations.Count - 1)
                            {
                                handle?.ProgressChange(100);
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                // Advances the page offset used by the progress formula before the next entry.
                read += counts[i];
            }
            // A page transfer that fails partway returns false at once, so a failed read cannot
            // report success.
            return false;
        }
        internal override bool GetSPIID(out byte[] buf)
        {
            // Opcode 0x14 (NX1_READ_SPI_ID) with a final 0x00, replacing the base's 0x13 frame;
            // the four-byte reply is returned as received.
            byte[] command = { 0x14, 0xff, 0xff, 0xff, 0xff, 0x00 };
            buf = null;

            return Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(4, out buf);
        }

        public override FlashInfomation GetFlashInformation(int chipID)
        {
            // Same reset-before-query behaviour as the base: a failure returns null and leaves
            // Flash as an empty instance.
            Flash = new FlashInfomation();
            // One query with chipID in byte 4 replaces the base's two-command sequence.
            byte[] command = new byte[] { 0x14, 0xff, 0xff, 0xff, (byte)chipID, 0xff };

            if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(4, out byte[] buf))
            {
                // The third argument is fixed at 0xFF instead of coming from a FLASH_MARK reply.
                Flash = new FlashInfomation(buf[0], buf[1], 0xFF);
                return Flash;
            }
            return null;

        }

        public override bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default)
        {
            // A null array, or any entry with null or empty data, is rejected before any command
            // is sent.
            if (datas == null)
            {
                return false;
            }
            else if (datas.Any(data => data.Data == null || data.Data.Length == 0))
            {
                return false;
            }
            // 10 is reported first; page progress then fills 10–99, and success sends 100.
            handle.ProgressChange(10);
            int[] counts = new int[datas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                counts[i] = datas[i].Data.Length / READ_WRITE_BLOCK_SIZE + ((datas[i].Data.Length % READ_WRITE_BLOCK_SIZE == 0) ? (0) : (1));
            }

            int total = counts.Sum();
            int write = 0;
            for (int i = 0; i < datas.Length; i++)
            {
                for (int j = 0; j < counts[i]; j++)
                {
                    // A new zeroed page is made each time, so the last partial page is padded with
                    // zeros and always sent as 4096 bytes.
                    byte[] buffer = new byte[READ_WRITE_BLOCK_SIZE];
                    int copyLength = READ_WRITE_BLOCK_SIZE;
                    if (j == counts[i] - 1)
                    {
                        copyLength = datas[i].Data.Length % READ_WRITE_BLOCK_SIZE;
                        if (copyLength == 0)
                        {
                            copyLength = READ_WRITE_BLOCK_SIZE;
                        }
                    }

                    Buffer.BlockCopy(datas[i].Data, j * READ_WRITE_BLOCK_SIZE, buffer, 0, copyLength);

                    // Uses the same page addressing as Read.
                    byte[] command = GenerateDownloadCommand(buffer, chipID, (j + datas[i].StartBlock * (BLOCK_SIZE / READ_WRITE_BLOCK_SIZE)));

                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }
                    if (Kernel.DeviceWrite_BULK(command, 5000))
                    {
                        // buffer.Length is always 4096, so this branch depends only on
                        // MAX_PACKET_SIZE. When that is smaller the page is split; otherwise the
                        // whole page goes in one write.
                        if (buffer.Length > MAX_PACKET_SIZE)
                        {
                            int numPackets = buffer.Length / MAX_PACKET_SIZE + ((buffer.Length % MAX_PACKET_SIZE > 0) ? (1) : (0));
                            int packetIndex = 0;
                            while (packetIndex < numPackets)
                            {
                                int offset = MAX_PACKET_SIZE * packetIndex++;
                                int length = packetIndex >= numPackets ? (buffer.Length - offset) : (MAX_PACKET_SIZE);
                                byte[] packePush = new byte[length];
                                Array.Copy(buffer, offset, packePush, 0, length);

                                if (!Kernel.DeviceWrite_BULK(packePush, 5000))
                                {
                                    return false;
                                }
                                int progress = packetIndex + (j + write) * numPackets;
                                // Maps progress into 10–99. Example: with 4 packets per page and 2
                                // pages in total, the first packet of the first page gives 1 × 89
                                // / 8 + 10 = 21.
                                progress = progress * 89 / (numPackets * total) + 10;
                                handle.ProgressChange(progress);
                            }
                            if (packetIndex == numPackets)
                            {
                                // One acknowledgement is read per page, after all its packets; any
                                // reply other than 0x80 aborts the download.
                                if (!Kernel.DeviceRead_BULK(1, out byte[] buf) || buf[0] != 0x80)
                                {
                                    return false;
                                }

                                // Only the last page of the last entry returns true; otherwise the
                                // loop moves on to the next page.
                                if (j == counts[i] - 1 && i == datas.Length - 1)
                                {
                                    handle.ProgressChange(100);
                                    return true;
                                }
                            }
                        }
                        else if (Kernel.DeviceWrite_BULK(buffer, 5000) && Kernel.DeviceRead_BULK(1, out byte[] bufRes) && bufRes[0] == 0x80)
                        {
                            if (j == counts[i] - 1 && i == datas.Length - 1)
                            {
                                handle.ProgressChange(100);
                                return true;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                write += counts[i];
            }

            // Reached only when datas is an empty array; for any other input, every path returns
            // from inside the loop.
            return false;
        }

        protected virtual byte[] GenerateEraseCommand(int chipID, int startBlock)
        {

            // NX1_SPI_ERASE (0x18) with the block index little-endian in bytes 4–5, so indices
            // above 0xFFFF wrap.
            return new byte[] { 0x18, 0xff, 0xff, 0xff, (byte)(startBlock & 0xff), (byte)((startBlock >> 8) & 0xff) };
        }

        protected virtual byte[] GenerateDownloadCommand(byte[] buffer, int chipID, int startBlock)
        {
            // NX1_PROGRAM_SPI_DATA (0x16). Bytes 1–3 hold the payload length as a 24-bit
            // little-endian value (4096 is sent as 00 10 00), and bytes 4–5 hold the page index.
            return new byte[] { 0x16,
                        (byte)(buffer.Length & 0xff),
                        (byte)((buffer.Length >> 8) & 0xff),
                        (byte)((buffer.Length >> 16) & 0xff),
                        (byte)(startBlock & 0xff),
                        (byte)((startBlock >> 8) & 0xff)
                     };
        }

        protected virtual byte[] GenerateUploadCommand(byte[] buffer, int chipID, int startBlock)
        {
            // NX1_READ_SPI_DATA (0x17), with the same layout as the download frame; masking before
            // shifting yields the same bytes.
            return new byte[] { 0x17,
                            (byte)(buffer.Length & 0xff),
                            (byte)((buffer.Length & 0xff00) >> 8),
                            (byte)((buffer.Length & 0xff0000) >> 16),
                            (byte)(startBlock & 0xff),
                            (byte)((startBlock >> 8) & 0xff)
                     };
        }



    }

    /// <summary>
    /// Sector-granular variant: BLOCK_SIZE equals one page, so erase steps by 4096 bytes and
    /// StartBlock becomes a page index directly.
    /// </summary>
    class CSIFDB_SectorErase_Command_NX1 : CSIFDBCommand_NX1
    {
        /// <summary>
        /// An EraseTime of 1 makes the timer period equal to the sector count in milliseconds,
        /// still at least 300.
        /// </summary>
        protected override double EraseTime => 1;

        public override int BLOCK_SIZE => READ_WRITE_BLOCK_SIZE;
        public CSIFDB_SectorErase_Command_NX1(USBKernel kernel) : base(kernel)
        {
        }
        protected override byte[] GenerateEraseCommand(int chipID, int startBlock)
        {
            // Byte 1 is 0x00 here instead of 0xff; the rest matches the block-erase frame.
            return new byte[] { 0x18, 0x00, 0xff, 0xff, (byte)(startBlock & 0xff), (byte)((startBlock >> 8) & 0xff) };
        }

    }
}
