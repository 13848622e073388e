/*
 * Sends command packets to a USB programmer through USBKernel bulk transfers. The operations
 * erase, write, read and verify OTP and FPGA data, load firmware, send chip configuration and set
 * LEDs. Two trim methods search for the trim code whose measured frequency comes closest to a
 * buffer's target frequency. Each operation builds a 16-byte packet that starts with the same four
 * bytes and sends it, then streams any payload in fixed-size chunks. Many then read a 10-byte
 * status reply, where bytes 8 and 9 equal to 0x80 and 0x00 mean success. Lengths go little-endian
 * in bytes 5 to 8 and otp.CommandId big-endian in bytes 12 and 13.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.USBClassLibrary.NYDevices.OTP.Command
{
    // 因為應該只有一個物件幾乎一直存在, 因此不將自己元件化
    // NY3 Command
    internal class CSIOTPCommand
    {
        /// <summary>
        /// Largest chunk that Write and FPGAProgram send per bulk write. A 1300-byte payload goes
        /// out as 512, 512 and 276 bytes.
        /// </summary>
        private const Int32 MAX_PACKET_SIZE_WRITE = 512;

        /// <summary>
        /// Largest chunk that Verify, Read and ReadFlash ask for per bulk read. A 10000-byte read
        /// arrives as 4096, 4096 and 1808 bytes.
        /// </summary>
        private const Int32 MAX_PACKET_SIZE_READ = 4096;

        private const Int32 FT_MSG_SIZE = 16;

        /// <summary>
        /// Number of 512-byte packets FPGAProgram sends per progress step. At 1, the number of
        /// steps equals the number of packets.
        /// </summary>
        private const Int32 MAX_WRITE_PKTS = 1;

        /// <summary>
        /// Every transfer goes through this kernel, and replies are read in the order the methods
        /// ask for them. Each method therefore keeps its header write, payload and status read
        /// together, and no method may be cut in between.
        /// </summary>
        private readonly USBKernel kernel;

        /// <summary>
        /// Only stores the kernel. Nothing is sent to the device until a method is called.
        /// </summary>
        internal CSIOTPCommand(USBKernel kernel)
        {
            this.kernel = kernel;
        }

        /// <summary>
        /// Sends a fixed packet whose byte 14 is 0xFF and returns only whether the write went
        /// through. No reply is read, so a true result does not show that the device accepted it.
        /// </summary>
        internal Boolean Connect()
        {
            Byte[] packet = new Byte[]
            {
                0x5A,0x55,0xA5,0xAA,
                0x20,0x00,0x00,0x00,
                0x00,0x00,0x00,0x00,
                0x30,0x65,0xFF,0xFF
            };
            return kernel.DeviceWrite_BULK(packet, 5000);
        }

        /// <summary>
        /// Same packet as Connect except that byte 14 is 0x00. The write result is not returned.
        /// DownloadFirmware calls this between its two pauses, before the device reset.
        /// </summary>
        internal void Disconnect()
        {
            Byte[] packet = new Byte[]
            {
                0x5A,0x55,0xA5,0xAA,
                0x20,0x00,0x00,0x00,
                0x00,0x00,0x00,0x00,
                0x30,0x65,0x00,0xFF
            };
            kernel.DeviceWrite_BULK(packet, 5000);
        }

        /// <summary>
        /// Asks the device to erase size bytes, with size packed little-endian into bytes 5 to 8,
        /// so 0x10000 becomes 0x00, 0x00, 0x01, 0x00. It then reads the 10-byte status reply.
        /// Progress jumps straight to 100 on success and is not reported on failure.
        /// </summary>
        internal Boolean Erase(Otp otp, Int32 size, IProgressHandler handle)
        {
            // 抹除OTP
            Byte[] packet = new Byte[]
            {
                0x5A,0x55,0xA5,0xAA,
                0x10,
                (Byte)((size) & 0xff),
                (Byte)((size>>8) & 0xff),
                (Byte)((size>>16) & 0xff),
                (Byte)((size>>24) & 0xff),
                0x00,0xFF,0x02, 0x30, 0x65, 0xFF,0xFF
            };

            Byte[] buffer;
            // The && chain stops at the first failed step, so buffer is only indexed after the
            // write and the status read both succeeded.
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out buffer) &&
                buffer[8] == 0x80 && buffer[9] == 0x00)
            {
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        internal Boolean Write(Otp otp, Byte[] data, IProgressHandler handle)
        {
            // The header carries the payload length little-endian and otp.CommandId big-endian, so
            // a CommandId of 0x1234 fills bytes 12 and 13 with 0x12 and 0x34. The raw chunks
            // follow directly after this write, with no header of their own.
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x11,
                (Byte)((data.Length) & 0xff),
                (Byte)((data.Length>>8) & 0xff),
                (Byte)((data.Length>>16) & 0xff),
                (Byte)((data.Length>>24) & 0xff),
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF), (Byte)((otp.CommandId) & 0xFF), 0xFF, 0xFF
            };

            // If the header write fails, nothing is streamed and no status reply is read.
            if (!kernel.DeviceWrite_BULK(packet, 5000))
            {
                return false;
            }

            // Ceiling division: 1300 bytes give 2 full chunks plus 1 partial chunk, so total is 3.
            // Empty data gives total 0, so the loop is skipped and no progress is reported.
            Int32 total = data.Length / MAX_PACKET_SIZE_WRITE
                        + ((data.Length % MAX_PACKET_SIZE_WRITE) > 0 ? 1 : 0);

            Int32 counter = 0;
            Boolean ok = true;

            // Stops as soon as a chunk write fails. counter then holds the number of chunks
            // attempted, including the failed one.
            while (counter < total && ok)
            {
                // 取得這封包起始位置
                Int32 start = MAX_PACKET_SIZE_WRITE * counter++;
                // The last chunk shrinks to what remains, which is 276 bytes in the 1300-byte
                // example. Each chunk is copied into its own array because DeviceWrite_BULK takes
                // a whole array.
                Int32 length = (data.Length - start) > MAX_PACKET_SIZE_WRITE ? MAX_PACKET_SIZE_WRITE : (data.Length - start);
                Byte[] buffer = new Byte[length];
                Array.Copy(data, start, buffer, 0, length);

                ok = kernel.DeviceWrite_BULK(buffer, 5000);

                // counter is already incremented at this point, so three chunks report 33, 66 and
                // 100.
                handle.ProgressChange(counter * 100 / total);
            }

            Byte[] result;
            // The status reply is read even after a chunk failure, so the device's answer is
            // consumed before any later command.
            if (kernel.DeviceRead_BULK(0x0a, out result))
            {
                ok = (result[8] == 0x80 && result[9] == 0x00);
                // Success needs status bytes 0x80 and 0x00, and counter must have reached total.
                return (counter == total && ok);
            }
            return false;
        }

        /// <summary>
        /// Asks the device to send back data.Length bytes and compares them with data. Whether the
        /// transfer worked and whether the content matched are kept in separate flags, and both
        /// must hold for a true result.
        /// </summary>
        internal Boolean Verify(Otp otp, Byte[] data, IProgressHandler handle)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x12,

                (Byte)((data.Length) & 0xff),
                (Byte)((data.Length>>8) & 0xff),
                (Byte)((data.Length>>16) & 0xff),
                (Byte)((data.Length>>24) & 0xff),
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF), (Byte)((otp.CommandId) & 0xFF), 0xFF, 0xFF
            };

            if (!kernel.DeviceWrite_BULK(packet, 5000))
            {
                return false;
            }

            // Read-back uses 4096-byte chunks, separate from the 512-byte chunks used for writing.
            // 10000 bytes take 3 reads.
            Int32 total = (data.Length / MAX_PACKET_SIZE_READ)
                        + ((data.Length % MAX_PACKET_SIZE_READ) > 0 ? 1 : 0);

            Int32 counter = 0;
            Boolean succ = true;//control tranfer 成功, 內容不一定OK
            Boolean correct = true;//內容確認OK

            // A mismatch does not end the loop. The remaining chunks are still read so the status
            // reply comes next in the stream, and only the comparison is skipped once correct is
            // false.
            while (counter < total && succ)
            {
                Int32 start = MAX_PACKET_SIZE_READ * counter++;
                Int32 length = (data.Length - start) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (data.Length - start);
                Byte[] buffer;
                // length is passed as the byte count to read, so the last chunk asks only for the
                // remainder, for example 1808 of 10000.
                succ = kernel.DeviceRead_BULK((UInt32)length, out buffer);
                if (succ && correct)
                {
                    for (Int32 i = 0; i < length; i++)
                    {
                        if (buffer[i] != data[start + i])
                        {
                            correct = false;
                            break;
                        }
                    }
                }

                // Progress is reported for every chunk read, whether or not its content matched.
                handle.ProgressChange(counter * 100 / total);
            }

            Byte[] result;
            // True only when the status is 0x80, 0x00, every chunk was read and no byte differed.
            if (kernel.DeviceRead_BULK(0x0a, out result) && result[8] == 0x80 && result[9] == 0x00)
            {
                return (correct && counter == total);
            }
            return false;
        }

        /// <summary>
        /// Reads length bytes in 4096-byte chunks. The low 16 bits of chip go big-endian into bytes
        /// 12 and 13, in the place where other methods put otp.CommandId. No progress is reported.
        /// </summary>
        internal Boolean Read(Int32 chip, Int32 length, out Byte[] data)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x12,

                (Byte)((length) & 0xff),
                (Byte)((length>>8) & 0xff),
                (Byte)((length>>16) & 0xff),
                (Byte)((length>>24) & 0xff),
                0x00,0xFF,0x02,
                (Byte)((chip>>8) & 0xFF), (Byte)((chip) & 0xFF), 0xFF, 0xFF
            };

            // Allocated before any transfer, so the out parameter is always set. After a failure
            // it can be partly filled, with the rest left at zero.
            data = new Byte[length];

            if (!kernel.DeviceWrite_BULK(packet, 5000))
            {
                return false;
            }

            // Same ceiling division as in Verify. A zero length gives total 0, so only the status
            // reply is read.
            Int32 total = data.Length / MAX_PACKET_SIZE_READ
                        + ((data.Length % MAX_PACKET_SIZE_READ) > 0 ? 1 : 0);

            Int32 counter = 0;
            Boolean ok = true;

            while (counter < total && ok)
            {
                Int32 start = MAX_PACKET_SIZE_READ * counter++;
                Int32 length2 = (data.Length - start) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (data.Length - start);
                Byte[] buffer;
                ok = kernel.DeviceRead_BULK((UInt32)length2, out buffer);
                if (ok)
                {
                    // Each chunk is copied to its own offset, so the second chunk of a 10000-byte
                    // read fills positions 4096 to 8191.
                    Array.Copy(buffer, 0, data, start, length2);
                }
            }

            Byte[] result;
            if (kernel.DeviceRead_BULK(0x0a, out result) && result[8] == 0x80 && result[9] == 0x00)
            {
                // Success needs counter to reach total and the status reply to be 0x80, 0x00. A
                // failed chunk leaves counter short of total in every case except the last chunk.
                return (counter == total);
            }
            return false;
        }

        /// <summary>
        /// Sends a request with a zero length field and fixed bytes 12 and 13, then waits for the
        /// status reply. Progress is reported as 100 only on success.
        /// </summary>
        internal Boolean FPGAErase(IProgressHandler handle)
        {
            // FPGA的抹除固定64K
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x50,
                0x00,0x00,0x00, 0x00,
                0x00,0xFF,0x02,
                0x30, 0x01, 0xFF, 0xFF
            };

            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result) &&
                result[8] == 0x80 && result[9] == 0x00)
            {
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Progress is set to 100 before the packet is written, and no status reply is read. The
        /// result is only whether the write went through.
        /// </summary>
        internal Boolean FPGAConfig(IProgressHandler handle)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x53,
                0x00,0x00,0x00,0x00,
                0x00,0x00,0x00,
                0x30,
                0x01,
                0xFF,0xFF
            };
            handle.ProgressChange(100);
            return kernel.DeviceWrite_BULK(packet, 5000);//發送後IC會寫FPGA 並REBOOT
        }

        internal Boolean FPGAProgram(Byte[] fpga, IProgressHandler handle)
        {
            // The length field has three bytes, so images longer than 0x00FFFFFF bytes cannot be
            // encoded. Those are refused before any transfer, as are null and empty images.
            if (fpga == null || fpga.Length == 0 || fpga.Length > 0x00FFFFFF)
            {
                return false;
            }

            Boolean ok = true;
            Int32 fpga_len = fpga.Length;
            // The length goes little-endian into bytes 5 to 7, and byte 8 is always 0. A
            // 100000-byte image, 0x0186A0, gives 0xA0, 0x86, 0x01 and 0x00.
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA, 0x51,
                (Byte)((fpga_len)&0xff),(Byte)(((fpga_len)&0xff00)>>8),(Byte)((fpga_len&0xff0000)>>16),0x00,
                0x00,0x00,0x00,
                0x30,
                0x01,
                0xFF,0xFF
            };

            if (!kernel.DeviceWrite_BULK(packet, 5000))//fpga_filelen
            {
                return false;
            }

            // total counts the 512-byte packets and large counts the progress steps. With
            // MAX_WRITE_PKTS at 1 they are equal, 196 for 100000 bytes.
            Int32 total = fpga_len / MAX_PACKET_SIZE_WRITE + ((fpga_len % MAX_PACKET_SIZE_WRITE) > 0 ? 1 : 0);
            Int32 large = total / MAX_WRITE_PKTS + ((total % MAX_WRITE_PKTS) > 0 ? 1 : 0);
            Int32 set = 0;
            Int32 counter = 0;
            Int32 start_addr = 0;

            while ((counter < large) && ok)
            {
                Int32 index = 0;
                // The set counter caps packets at total across all steps, so a step can stop early
                // when MAX_WRITE_PKTS does not divide total.
                while ((index < MAX_WRITE_PKTS) && (set < total) && ok)
                {
                    // 取得這封包起始位置
                    Int32 bufflen;
                    // start_addr moves forward by each packet's length, so the last packet carries
                    // only the remainder: 160 bytes for a 100000-byte image.
                    if (fpga_len - start_addr < MAX_PACKET_SIZE_WRITE)
                        bufflen = (fpga_len - start_addr);
                    else
                        bufflen = MAX_PACKET_SIZE_WRITE;
                    Byte[] buffer = new Byte[bufflen];
                    for (Int32 i = 0; i < bufflen; i++)
                    {
                        buffer[i] = fpga[start_addr + i];
                    }
                    ok = kernel.DeviceWrite_BULK(buffer, 5000);
                    start_addr += bufflen;
                    set++;
                    index++;
                }
                // Computed before counter is incremented, so the first step reports 0 and the last
                // reports (large - 1) * 100 / large.
                handle.ProgressChange(counter * 100 / large);
                counter++;
            }

            // No status reply is read. The result shows only whether the header and every packet
            // write succeeded, since the loop stops at the first failure.
            return ok;
        }

        /// <summary>
        /// Reads back data.Length bytes through ReadFlash, which gets the 0 to 98 part of the
        /// progress range. It then compares the two arrays position by position and reports 100
        /// only when every byte matches.
        /// </summary>
        internal Boolean FPGAVerify(Byte[] data, IProgressHandler handle)
        {
            Byte[] readback;
            // ReadFlash always allocates readback with data.Length elements, so data[idx] stays in
            // range for every element. Any() stops at the first difference.
            if (ReadFlash(data.Length, out readback, new RangeProgressHandler(handle, 0, 98)) &&
                !readback.Where((t, idx) => t != data[idx]).Any())
            {
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads length bytes from the FPGA side in 4096-byte chunks. The request uses the same
        /// three-byte length field as FPGAProgram. Unlike Read, it reads no status reply
        /// afterwards.
        /// </summary>
        private Boolean ReadFlash(Int32 length, out Byte[] data, IProgressHandler handle)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x52,

                (Byte)((length)&0xff),
                (Byte)(((length)&0xff00)>>8),
                (Byte)((length&0xff0000)>>16),
                0x00,
                0x00,0x00,0x00,
                0x30,
                0x01,
                0xFF,0xFF
            };
            // Allocated before the request, so the out array exists even when the header write
            // fails.
            data = new Byte[length];

            if (!kernel.DeviceWrite_BULK(packet, 5000))
            {
                return false;
            }

            Int32 total = data.Length / MAX_PACKET_SIZE_READ
                        + ((data.Length % MAX_PACKET_SIZE_READ) > 0 ? 1 : 0);

            Int32 counter = 0;
            Boolean ok = true;

            while (counter < total && ok)
            {
                Int32 start = MAX_PACKET_SIZE_READ * counter++;
                Int32 length2 = (data.Length - start) > MAX_PACKET_SIZE_READ ? MAX_PACKET_SIZE_READ : (data.Length - start);
                Byte[] buffer;
                ok = kernel.DeviceRead_BULK((UInt32)length2, out buffer);
                if (ok)
                {
                    Array.Copy(buffer, 0, data, start, length2);
                }

                handle.ProgressChange(counter * 100 / total);
            }
            // A zero length gives total 0, so the method returns true with an empty array.
            return (counter == total && ok);
        }


        /// <summary>
        /// Loads firmware through NYFirmwareDownloader on kernel.Path_Control. Only after a
        /// successful download does it pause 200 ms, call Disconnect, pause 1000 ms, reset the
        /// device and report 100.
        /// </summary>
        internal Boolean DownloadFirmware(Byte[] firmware, IProgressHandler handle)
        {
            var downloader = new NYFirmwareDownloader(kernel.Path_Control);
            // The downloader gets a RangeProgressHandler with bounds 0 and 99, so 100 is reported
            // only after the reset.
            if (downloader.DownloadFirmware(firmware, new RangeProgressHandler(handle, 0, 99)))
            {
                Thread.Sleep(200);
                Disconnect();
                Thread.Sleep(1000);
                kernel.ResetDevice();
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the blanking packet with 0xFF in byte 5 and 0xFF in byte 14. Returns true only
        /// when the status reply is 0x80, 0x00. Nothing else is read.
        /// </summary>
        internal Boolean Blanking_Firmware(Otp otp)
        {
            // Blanking
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x14,
                                0xFF,0x00,0x00,0x00,
                                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result) &&
                !(result[8] == 0x55 && result[9] == 0x04) &&
                (result[8] == 0x80 && result[9] == 0x00))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs in two steps. The first packet matches Blanking_Firmware except that byte 14 is
        /// 0x00. Only if it succeeds, a second packet with 0x70 in byte 4 and 0x07 in byte 7
        /// follows. Both status replies must be 0x80, 0x00.
        /// </summary>
        internal Boolean Blanking_Hardware(Otp otp)
        {
            // Blanking
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x14,
                                0xFF,0x00,0x00,0x00,
                                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0x00,0xFF
            };

            Boolean ok = false;
            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result) &&
                !(result[8] == 0x55 && result[9] == 0x04) &&
                (result[8] == 0x80 && result[9] == 0x00))
            {
                ok = true;
            }

            // Returns before building the second packet, so it is never sent after a failed first
            // step.
            if (!ok)
            {
                return false;
            }

            // The second packet reuses the packet variable. otp.CommandId is again written
            // big-endian into bytes 12 and 13.
            packet = new Byte[]
            {
                0x5A,0x55,0xA5,0xAA,
                0x70,
                0x00,0x00, 0x07, 0x00,
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            Byte[] result2;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result2) &&
                !(result2[8] == 0x55 && result2[9] == 0x04) &&
                (result2[8] == 0x80 && result2[9] == 0x00))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends only a length and reads the device's verdict from the status reply. No data is
        /// streamed or compared on the host. Returns true only for status 0x80, 0x00.
        /// </summary>
        internal Boolean Verify_Firmware(Otp otp, IBuffer buffer)
        {
            Int32 length = (Int32)buffer.Length;
            // For NY4 and NY41 the buffer length is halved before packing, as in Program and
            // GenerateConfigData, so a 0x2000-byte buffer is announced as 0x1000.
            if (otp.Family == ChipFamily.NY4 || otp.Family == ChipFamily.NY41)
            {
                length /= 2;
            }

            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x16,
                (Byte)((length) & 0xff),
                (Byte)((length>>8) & 0xff),
                (Byte)((length>>16) & 0xff),
                (Byte)((length>>24) & 0xff),
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result))
            {
                if (result[8] == 0x80 && result[9] == 0x00)
                {
                    return true;
                }
                if (result[8] == 0x55)
                {
                    Int32 l_Result = result[9];
                }
            }
            return false;
        }


        /// <summary>
        /// Asks the device for a checksum, rebuilds it from the status reply and compares it with
        /// the buffer's HardwareChecksum. buffer must implement IOtpBuffer, or the cast throws
        /// InvalidCastException.
        /// </summary>
        internal Boolean Verify_Hardware(Otp otp, IBuffer buffer)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x71,
                0x00,0x00,0x00,0x00,
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result))
            {
                // The low five bits of byte 8 become bits 0 to 4 and the low five bits of byte 9
                // become bits 5 to 9. Bytes 0x03 and 0x02 give (2 << 5) | 3 = 67.
                Int32 hardwareChecksum = ((result[9] & 0x1F) << 5) | (result[8] & 0x1F);
                // NY4, NY5 有廣播包, 計算出來的資料要除以4
                if (otp.Family == ChipFamily.NY4 || otp.Family == ChipFamily.NY5)
                {
                    // For NY4 and NY5 the rebuilt value is divided by 4 with a shift, so 67
                    // becomes 16 before the comparison.
                    hardwareChecksum >>= 2;
                }
                if (((IOtpBuffer)buffer).HardwareChecksum == hardwareChecksum)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sends the program header, then a 4-byte trim block, then reads the status reply. message
        /// is SUCCESS for 0x80, 0x00 and OTP_TRIM_FAIL for 0x55, 0x10. Every other outcome,
        /// including a failed transfer, gives OTP_PROGRAM_FAIL.
        /// </summary>
        internal Boolean Program(Otp otp, IBuffer buffer, Int32 trimCount, Int32 trimmedFrequencyValue, out MessageCode message)
        {
            // The cast throws InvalidCastException if buffer is not an IOtpBuffer; the result is
            // needed for the trim setting below.
            IOtpBuffer otpBuffer = (IOtpBuffer)buffer;
            // NY4, NY5 是雙份, 實際寫入大小要除以2
            Int32 length = (Int32)buffer.Length;
            if (otp.Family == ChipFamily.NY4 || otp.Family == ChipFamily.NY41)
            {
                length /= 2;
            }

            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x15,
                (Byte)((length) & 0xff),
                (Byte)((length>>8) & 0xff),
                (Byte)((length>>16) & 0xff),
                (Byte)((length>>24) & 0xff),
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            if (kernel.DeviceWrite_BULK(packet, 5000))
            {
                // The value is doubled and sent big-endian in two bytes, so 1000 becomes 2000 =
                // 0x07D0 and goes out as 0x07, 0xD0. Only the low 16 bits of the doubled value are
                // sent.
                Int32 currentTrimmedFrequencyValue = trimmedFrequencyValue * 2;
                // The cast keeps only the low 8 bits of trimCount. The first byte is the trim
                // setting that ChipInformationService derives from the chip family and the buffer.
                Byte[] config = {
                    ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                    (Byte)trimCount,
                    (Byte)((currentTrimmedFrequencyValue >> 8) & 0xFF),
                    (Byte)((currentTrimmedFrequencyValue) & 0xFF)
                };

                Byte[] result;
                if (kernel.DeviceWrite_BULK(config, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        message = MessageCode.SUCCESS;
                        return true;
                    }
                    if (result[8] == 0x55)
                    {
                        Int32 l_Result = result[9];
                    }

                    // Status 0x55, 0x10 is the only reply mapped to OTP_TRIM_FAIL. Any other
                    // non-success reply falls through to OTP_PROGRAM_FAIL below.
                    if (result[8] == 0x55 && result[9] == 0x10)
                    {
                        message = MessageCode.OTP_TRIM_FAIL;
                        return false;
                    }
                }
            }
            message = MessageCode.OTP_PROGRAM_FAIL;

            return false;
        }

        /// <summary>
        /// Sends the 22-byte block from GenerateConfigData in two exchanges. First, a header with
        /// the data length gets its own status reply. Then a second header, the block itself and a
        /// final status reply follow. A null config returns false before any transfer.
        /// </summary>
        internal Boolean ProgramConfig(Otp otp, IBuffer buffer, WriterConfigData config)
        {
            if (config == null)
            {
                return false;
            }

            // Buffer is set on the config object because GenerateConfigData reads the length, the
            // trim frequency and the checksum from it.
            Byte[] packetConfig = GenerateConfigData(new OtpDownloadConfigData(otp, config) { Buffer = buffer });
            if (packetConfig.Length == 0)
            {
                return false;
            }

            // Reads bytes 2 to 5 of the block: the 24-bit data length plus byte 5, which is always
            // 0. BitConverter uses the machine's byte order, so a little-endian host gets
            // dataLength back unchanged.
            Int32 length = BitConverter.ToInt32(packetConfig, 2);
            Byte[] packetHeader =
            {
                0x5A,0x55,0xA5,0xAA,
                0x1E,
                (Byte)((length) & 0xff),
                (Byte)((length>>8) & 0xff),
                (Byte)((length>>16) & 0xff),
                (Byte)((length>>24) & 0xff),
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            Boolean headerOK = false;
            Byte[] result;
            if (kernel.DeviceWrite_BULK(packetHeader, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result))
            {
                if (result[8] == 0x80 && result[9] == 0x00)
                {
                    headerOK = true;
                }
                else if (result[8] == 0x55)
                {
                    Int32 l_Result = result[9];
                }
            }

            // The block is not sent unless the first exchange answered 0x80, 0x00.
            if (!headerOK)
            {
                return false;
            }

            // Byte 5 holds 0x16, which is 22: the size of the block written right after this
            // header.
            packetHeader = new Byte[]
            {
                0x5A,0x55,0xA5,0xAA,
                0x18,
                0x16,0x00,0x00,0x00,
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            // The header and the block are written back to back, and only one status reply is read
            // for both.
            if (kernel.DeviceWrite_BULK(packetHeader, 5000) &&
                kernel.DeviceWrite_BULK(packetConfig, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out result))
            {
                if (result[8] == 0x80 && result[9] == 0x00)
                {
                    return true;
                }
                else if (result[8] == 0x55)
                {
                    Int32 l_Result = result[9];
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the 22-byte configuration block from the chip IDs, the data length (halved for
        /// NY4 and NY41), the trim setting, the trim counter with its upper and lower bounds, the
        /// chip action mode and the hardware checksum. A missing main trim frequency counts as 0.
        /// </summary>
        internal static Byte[] GenerateConfigData(OtpDownloadConfigData config)
        {
            IOtpBuffer otpBuffer = config.OtpBuffer;
            Int32 dataLength = (Int32)config.Buffer.Length;
            if (config.Chip.Family == ChipFamily.NY4 || config.Chip.Family == ChipFamily.NY41)
            {
                dataLength /= 2;
            }

            // All three counters come from the main trim frequency. The two bounds first widen it
            // by the tolerance from GetTrimToleranceHighFrequency and are then converted with the
            // same CalcTrimCounter.
            Int32 trimCounter = OtpUtils.CalcTrimCounter(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D);
            Int32 lowerBond = OtpUtils.CalcTrimCounter(
                OtpUtils.GetTrimLowerBond(
                    otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D,
                    OtpUtils.GetTrimToleranceHighFrequency(otpBuffer, config.Chip)));
            Int32 upperBond = OtpUtils.CalcTrimCounter(
                OtpUtils.GetTrimUpperBond(
                    otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D,
                    OtpUtils.GetTrimToleranceHighFrequency(otpBuffer, config.Chip)));

            // Layout, each field low byte first: 0-1 chip ID 0, 2-4 data length, 6-7 chip ID 1, 10
            // trim setting, 12-13 trim counter, 14-15 upper bound, 16-17 lower bound, 18 mode,
            // 20-21 checksum. Bytes 5, 8, 9, 11 and 19 stay 0.
            Byte[] configData = new Byte[22];

            // Packs the low five bits of each ID byte into ten bits. ChipId0 0x0A05 gives 0x05 |
            // (0x0A00 >> 3) = 0x05 | 0x140 = 0x145. ReadConfig splits this back with & 0x1F and >>
            // 5.
            Int32 c = (config.Chip.ChipId0 & 0x1F) | ((config.Chip.ChipId0 & 0x1F00) >> 3);
            Int32 d = (config.Chip.ChipId1 & 0x1F) | ((config.Chip.ChipId1 & 0x1F00) >> 3);
            configData[0] = (Byte)((c) & 0xff);
            configData[1] = (Byte)(((c) & 0xff00) >> 8);
            // Only three length bytes are written, so lengths of 0x1000000 or more lose their top
            // bits.
            configData[2] = (Byte)((dataLength) & 0xff);
            configData[3] = (Byte)(((dataLength) & 0xff00) >> 8);
            configData[4] = (Byte)((dataLength & 0xff0000) >> 16);
            configData[5] = 0;
            configData[6] = (Byte)((d) & 0xff);
            configData[7] = (Byte)(((d) & 0xff00) >> 8);
            configData[8] = 0;
            configData[9] = 0;
            configData[10] = ChipInformationService.ConvertToTrimSetting(config.Chip.Family, otpBuffer);
            configData[11] = 0;
            configData[12] = (Byte)((trimCounter) & 0xff);
            configData[13] = (Byte)(((trimCounter) & 0xff00) >> 8);
            configData[14] = (Byte)((upperBond) & 0xff);
            configData[15] = (Byte)(((upperBond) & 0xff00) >> 8);
            configData[16] = (Byte)((lowerBond) & 0xff);
            configData[17] = (Byte)(((lowerBond) & 0xff00) >> 8);
            // The mode enum is cast straight to a byte, so its numeric value is what the device
            // receives.
            ChipActionMode mode = config.DeviceAction.ChipAction.Mode;
            configData[18] = (Byte)mode;
            configData[19] = 0;
            configData[20] = (Byte)(otpBuffer.HardwareChecksum & 0xff);
            // Only the low two bits of the checksum's high byte are kept, so the field holds
            // values up to 0x3FF.
            configData[21] = (Byte)((otpBuffer.HardwareChecksum >> 8) & 0x03);
            return configData;
        }

        /// <summary>
        /// Sends the protect packet with zeros in bytes 9 to 11. It waits 200 ms whether or not the
        /// write succeeded, then returns the write result. No status reply is read.
        /// </summary>
        internal Boolean Protected(Otp otp)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x1A,
                0x00,0x00,0x00,0x00,
                0x00,0x00,0x00,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };
            Boolean rtv = kernel.DeviceWrite_BULK(packet, 5000);
            Thread.Sleep(200);
            return rtv;
        }

        /// <summary>
        /// Searches for a 7-bit trim code, 3 coarse bits above 4 fine bits, whose measured
        /// frequency is nearest the buffer's main trim frequency. It sweeps 8 coarse values and
        /// picks one coarse at or above the target and one at or below it. It then sweeps 16 fine
        /// steps under each and keeps the nearest. Engineer mode adds a logged 128-code sweep.
        /// Finally it applies the winner and measures it once more.
        /// </summary>
        internal Boolean Trim_NY3(Otp otp, IBuffer buffer, Boolean engineerMode, out Int32 trimmedFrequencyValue, out Int32 trimCount)
        {
            IOtpBuffer otpBuffer = (IOtpBuffer)buffer;
            trimmedFrequencyValue = 0;
            trimCount = 0;

            Int32[] coarseFrequency = new Int32[8];
            // Each step applies one coarse value with the fine bits at zero. The sent byte is ((c
            // & 7) << 4) ^ 0x28 with bit 7 set, so c = 3 gives 0x30 ^ 0x28 = 0x18, sent as 0x98.
            for (Byte coarseCounter = 0x00; coarseCounter <= 0x07; coarseCounter++)
            {
                Byte[] packet = new Byte[]
                {
                0x5A,0x55,0xA5,0xAA,
                0x17,
                                (Byte)((buffer.Length) & 0xff),
                                (Byte)(((buffer.Length) & 0xff00) >> 8),
                                (Byte)((buffer.Length & 0xff0000) >> 16),
                                (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                0x00,0xFF,0x02,
                                (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                                (Byte)(((coarseCounter & 0x07) << 4) ^ 0x28)
                };

                //寫入OTP 為寫入觸發訊號
                packet[15] = (Byte)(packet[15] | 0x80);

                Byte[] result;
                // Each measurement is a pair of exchanges. First the code is applied and the
                // method waits for status 0x80, 0x00. Then a second request reads 2 bytes for
                // CalcTrimFrequency_NY3. A refused code returns false, while a failed transfer
                // leaves that entry at 0.
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                                            (Byte)((buffer.Length) & 0xff),
                                            (Byte)(((buffer.Length) & 0xff00) >> 8),
                                            (Byte)((buffer.Length & 0xff0000) >> 16),
                                            (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                            0x00,0x00,0x00,
                                            (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                            0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            Int32 currentTrimmed = CalcTrimFrequency_NY3(result);
                            coarseFrequency[coarseCounter] = currentTrimmed;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // coarseNumber becomes the coarse whose frequency lies at or above the target by the
            // smallest amount. With a target of 20000, coarse 2 at 20400 and coarse 3 at 19700, it
            // is 2. If no coarse is at or above the target, it stays 0.
            Int32 diff = Int32.MaxValue;
            Int32 coarseNumber = 0;
            Int32 lowerBondCoarse = 0;
            for (Int32 i = 0; i <= 0x07; i++)
            {
                Double nowdif = coarseFrequency[i] - (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D);
                if (nowdif >= 0)
                {
                    if (nowdif < diff)
                    {
                        diff = (Int32)nowdif;
                        coarseNumber = i;
                    }
                }
            }

            // lowerBondCoarse is the coarse at or below the target by the smallest amount, with
            // coarseNumber left out; in the example it is 3. If none qualifies, it stays 0.
            diff = Int32.MaxValue;
            for (Int32 i = 0; i <= 0x07; i++)
            {
                if (i != coarseNumber)
                {
                    Double nowdif = (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D) - coarseFrequency[i];
                    if (nowdif >= 0)
                    {
                        if (nowdif < diff)
                        {
                            diff = (Int32)nowdif;
                            lowerBondCoarse = i;
                        }
                    }
                }
            }

            // Fine sweep under coarseNumber. Here a failed measure request also returns false,
            // which the coarse sweep and the lower sweep do not do.
            Int32[] trimmedFrequency = new Int32[0x10];
            for (Byte i = 0x00; i <= 0x0F; i++)
            {
                Byte[] packet = new Byte[]
                {
                0x5A,0x55,0xA5,0xAA,
                0x17,
                                (Byte)((buffer.Length) & 0xff),
                                (Byte)(((buffer.Length) & 0xff00) >> 8),
                                (Byte)((buffer.Length & 0xff0000) >> 16),
                                (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                0x00,0xFF,0x02,
                                (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                                (Byte)(((coarseNumber << 4 | i) ^ 0x28))
                };

                //寫入OTP 為寫入觸發訊號
                packet[15] = (Byte)(packet[15] | 0x80);

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                        0x5A,0x55,0xA5,0xAA,
                        0x19,
                                        (Byte)((buffer.Length) & 0xff),
                                        (Byte)(((buffer.Length) & 0xff00) >> 8),
                                        (Byte)((buffer.Length & 0xff0000) >> 16),
                                        (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                        0x00,0x00,0x00,
                                        (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                        0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            Int32 currentTrimmed = CalcTrimFrequency_NY3(result);
                            trimmedFrequency[i] = currentTrimmed;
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
            }

            // Same sweep under lowerBondCoarse. With both tables filled, the nearest code can lie
            // on either side of the target.
            Int32[] lowTrimmedFrequency = new Int32[0x10];
            for (Byte i = 0x00; i <= 0x0F; i++)
            {
                Byte[] packet = new Byte[]
                {
                0x5A,0x55,0xA5,0xAA,
                0x17,
                                (Byte)((buffer.Length) & 0xff),
                                (Byte)(((buffer.Length) & 0xff00) >> 8),
                                (Byte)((buffer.Length & 0xff0000) >> 16),
                                (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                0x00,0xFF,0x02,
                                (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                                (Byte)(((lowerBondCoarse << 4 | i) ^ 0x28))
                };

                //寫入OTP 為寫入觸發訊號
                packet[15] = (Byte)(packet[15] | 0x80);

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                        0x5A,0x55,0xA5,0xAA,
                        0x19,
                                        (Byte)((buffer.Length) & 0xff),
                                        (Byte)(((buffer.Length) & 0xff00) >> 8),
                                        (Byte)((buffer.Length & 0xff0000) >> 16),
                                        (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                        0x00,0x00,0x00,
                                        (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                        0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            Int32 currentTrimmed = CalcTrimFrequency_NY3(result);
                            lowTrimmedFrequency[i] = currentTrimmed;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // The winner across both tables is chosen by absolute distance, truncated to an
            // integer. The upper table is scanned first and only a strictly smaller distance
            // replaces the choice, so a tie keeps coarseNumber.
            diff = Int32.MaxValue;
            Int32 theResultTrimm = 0;
            Int32 closestTrimmedFrequency = 0;
            Int32 fineCoarseNumber = 0;
            for (Int32 i = 0; i <= 15; i++)
            {
                Double nowdif = Math.Abs((trimmedFrequency[i]) - (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0));
                if (nowdif < diff)
                {
                    diff = (Int32)nowdif;
                    theResultTrimm = i;
                    fineCoarseNumber = coarseNumber;
                    closestTrimmedFrequency = trimmedFrequency[i];
                }
            }

            for (Int32 i = 0; i <= 15; i++)
            {
                Double nowdif = Math.Abs((lowTrimmedFrequency[i]) - (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0));
                if (nowdif < diff)
                {
                    diff = (Int32)nowdif;
                    theResultTrimm = i;
                    fineCoarseNumber = lowerBondCoarse;
                    closestTrimmedFrequency = lowTrimmedFrequency[i];
                }
            }

            // Coarse 3 and fine 5 give fineCounter 0x35, and trimCount is 0x35 ^ 0x28 = 0x1D. That
            // is the same XORed form used in the packets, without bit 7.
            Int32 fineCounter = ((fineCoarseNumber << 4) | theResultTrimm);
            trimCount = fineCounter ^ 0x28;

            // Engineer mode measures all 128 codes, keyed by the counter before the XOR, and
            // appends a CSV report through LogTrim. It does not change fineCounter or trimCount.
            if (engineerMode)
            {
                SortedDictionary<Int32, Int32> sortedTrim = new SortedDictionary<Int32, Int32>();
                for (Int32 i = 0; i < 0x80; i++)
                {
                    Byte[] packet = new Byte[]
                    {
                    0x5A,0x55,0xA5,0xAA,
                    0x17,
                                    0x00,0x00,0x00,0x00,
                                    0x00,0xFF,0x02,
                                    (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                    ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                                    (Byte)(i ^ 0x28)
                    };

                    //寫入OTP 為寫入觸發訊號
                    packet[15] = (Byte)(packet[15] | 0x80);

                    Byte[] result;
                    if (kernel.DeviceWrite_BULK(packet, 5000) &&
                        kernel.DeviceRead_BULK(0x0a, out result))
                    {
                        if (result[8] == 0x80 && result[9] == 0x00)
                        {
                            packet = new Byte[]
                            {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                                            0x00,0x00,0x00,0x00,
                                            0x00,0x00,0x00,
                                            (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                            0xFF,0xFF
                            };

                            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                                kernel.DeviceRead_BULK(0x02, out result))
                            {
                                Int32 currentTrimmed = CalcTrimFrequency_NY3(result);
                                sortedTrim[i] = currentTrimmed;
                            }
                        }
                        else
                        {
                            if (result[8] == 0x55)
                            {
                                Int32 l_Result = result[9];
                                return false;
                            }
                            return false;
                        }
                    }
                }

                // Finds the measured value nearest the target so the report can mark it. Every
                // code whose value equals that frequency gets the mark.
                Int32 frequencyCloestWithInTolenrance = 0;
                Int32 closest = Int32.MaxValue;
                foreach (KeyValuePair<Int32, Int32> entry in sortedTrim)
                {
                    Double moveAPiece = Math.Abs(entry.Value - (Double)(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0));
                    if (moveAPiece < closest)
                    {
                        closest = (Int32)moveAPiece;
                        frequencyCloestWithInTolenrance = entry.Value;
                    }
                }

                LogTrim($"All Trimmed Frequency,,");
                LogTrim($"Counter,頻率,與目標誤差,計算誤差");
                foreach (KeyValuePair<Int32, Int32> entry in sortedTrim)
                {
                    // Each row holds the counter in hex, the frequency, the error against the
                    // target in percent, and the same difference divided by
                    // closestTrimmedFrequency in percent.
                    String stringLog = "0x" + entry.Key.ToString("X") + "," + entry.Value + ","
                        + (((Single)entry.Value - (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D)) / (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D) * 100D).ToString(CultureInfo.InvariantCulture) + "%,"
                        + (((Single)entry.Value - (otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0D)) / closestTrimmedFrequency * 100D).ToString(CultureInfo.InvariantCulture) + "%";
                    if (entry.Value == frequencyCloestWithInTolenrance)
                    {
                        stringLog += ",Perfect Result";
                    }
                    LogTrim(stringLog);
                }
            }

            // finalFrequecy stays 0 if either transfer of the final measurement fails.
            Int32 finalFrequecy = 0;
            Byte[] defultPack = new Byte[]
            {
                0x5A,0x55,0xA5,0xAA,
                0x17,
                                (Byte)((buffer.Length) & 0xff),
                                (Byte)(((buffer.Length) & 0xff00) >> 8),
                                (Byte)((buffer.Length & 0xff0000) >> 16),
                                (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                0x00,0xFF,0x02,
                                (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                                (Byte)((fineCounter)^0x28)
            };

            //寫入OTP 為寫入觸發訊號
            defultPack[15] = (Byte)(defultPack[15] | 0x80);

            Byte[] reResult;
            if (kernel.DeviceWrite_BULK(defultPack, 5000) &&
                kernel.DeviceRead_BULK(0x0a, out reResult))
            {
                if (reResult[8] == 0x80 && reResult[9] == 0x00)
                {
                    defultPack = new Byte[]
                    {
                    0x5A,0x55,0xA5,0xAA,
                    0x19,
                                    (Byte)((buffer.Length) & 0xff),
                                    (Byte)(((buffer.Length) & 0xff00) >> 8),
                                    (Byte)((buffer.Length & 0xff0000) >> 16),
                                    (Byte)(((buffer.Length) & 0xff000000) >> 24),
                                    0x00,0x00,0x00,
                                    (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                    0xFF,0xFF
                    };

                    if (kernel.DeviceWrite_BULK(defultPack, 5000) &&
                        kernel.DeviceRead_BULK(0x02, out reResult))
                    {
                        finalFrequecy = (Int32)(CalcTrimFrequency_NY3(reResult));

                        // Returns the raw 16-bit count, low byte first, rather than the value from
                        // CalcTrimFrequency_NY3. Program doubles this value before sending it.
                        trimmedFrequencyValue = ((reResult[1] << 8) + reResult[0]);
                    }
                }
                else
                {
                    if (reResult[8] == 0x55)
                    {
                        Int32 l_Result = reResult[9];
                        return false;
                    }
                    return false;
                }
            }

            if (finalFrequecy < OtpUtils.GetTrimUpperBond(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0, OtpUtils.GetTrimToleranceHighFrequency(otpBuffer, otp)) ||
                finalFrequecy > OtpUtils.GetTrimLowerBond(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0, OtpUtils.GetTrimToleranceHighFrequency(otpBuffer, otp)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Trim search that returns the code byte itself. It walks the coarse values from 7 down
        /// until one measures below the target. It then sweeps 16 fine steps under that coarse and
        /// under the next one up, and measures the best step of each again. The code whose
        /// frequency is nearer the target is returned. trimmedFrequencyValue is the
        /// CalcTrimFrequency_NY4 result, not a raw count.
        /// </summary>
        internal Boolean Trim_NY45(Otp otp, IBuffer buffer, Boolean engineerMode, out Int32 trimmedFrequencyValue, out Int32 trimCount)
        {
            IOtpBuffer otpBuffer = (IOtpBuffer)buffer;
            // refeperce is the target frequency. A buffer with no main trim gives 0, so no coarse
            // measures below it and the coarse walk runs through all eight values.
            Double refeperce = otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0;
            trimmedFrequencyValue = 0;
            trimCount = 0;

            Single deep;
            Single closest = 0;
            Single[] coarsesHigh = new Single[0x10];
            Byte maxCoarse = 0x00;
            Byte maxCoarsePack = 0x00;
            Byte closestCoarse = 0x00;
            Byte closestCoarsePack = 0x00;
            Single upperBondMoveAPiece = 0;
            Single lowerBondMoveAPiece = 0;
            Single[] coarsesLow = new Single[0x10];
            Single[] coarsesResult = new Single[0x10];

            //For找CORSE HIGH BOUND
            for (Int32 i = 0x07; i >= 0; i--)
            {
                // The code byte is ((i << 4) & 0x7F) ^ 0x40 with bit 7 set, because & binds
                // tighter than ^. So i = 7 gives 0x70 ^ 0x40 = 0x30, sent as 0xB0. Byte 14 is 0x00
                // here rather than a trim setting.
                Byte[] packet = new Byte[]
                {
                0x5A,0x55,0xA5,0xAA,
                0x17,
                                0x00,0x00,0x00,0x00,
                                0x00,0xFF,0x02,
                                (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                0x00,
                                (Byte)(((i << 4) & 0x7F ^ 0x40) | 0x80)
                };

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                            0x00,0x00,0x00,0x00,
                            0x00,0x00,0x00,
                            (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                            0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            coarsesHigh[i] = (Single)(CalcTrimFrequency_NY4(result));
                            // The first coarse below the target ends the walk. maxCoarse is that
                            // coarse in sent form, (i ^ 4) << 4, and maxCoarsePack is the next
                            // coarse up. i = 5 gives 0x10 and 0x20; i = 0 uses the same value for
                            // both.
                            if (coarsesHigh[i] < refeperce)
                            {
                                if (i == 0x00)
                                {
                                    maxCoarse = (Byte)(((i) ^ 0x04) << 4);
                                    maxCoarsePack = maxCoarse;
                                    break;
                                }
                                else
                                {
                                    maxCoarse = (Byte)(((i) ^ 0x04) << 4);
                                    maxCoarsePack = (Byte)(((i + 1) ^ 0x04) << 4);
                                    break;
                                }
                            }
                            else
                            {
                                // If coarse 7 is not below the target, both values are 0x30. They
                                // stay 0x30 when no lower coarse goes below the target either.
                                if (i == 0x07)
                                {
                                    maxCoarse = (Byte)(((i) ^ 0x04) << 4);
                                    maxCoarsePack = maxCoarse;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (result[8] == 0x55)
                        {
                            Int32 readData = result[9];
                            return false;
                        }
                        return false;
                    }
                }
            }

            //For找FINE HIGH BOUND
            for (Byte i = 0x00; i < 0x10; i++)
            {
                // Fine sweep under maxCoarse. Each of the 16 steps is ORed into the low nibble,
                // and closestCoarse records the step nearest the target.
                Byte[] packet = new Byte[]
                {
                    0x5A,0x55,0xA5,0xAA,
                    0x17,
                                    0x00,0x00,0x00,0x00,
                                    0x00,0xFF,0x02,
                                    (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                    0x00,
                                    (Byte)((maxCoarse|i)|0x80)
                };

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                            0x00,0x00,0x00,0x00,
                            0x00,0x00,0x00,
                            (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                            0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            coarsesLow[i] = CalcTrimFrequency_NY4(result);
                            // The distance is cut to a whole number before the comparison, so
                            // readings less than one unit apart count as equal and the earlier
                            // step wins.
                            deep = (Int32)Math.Abs(coarsesLow[i] - refeperce);
                            // closest is seeded only when the measurement for step 0 succeeds.
                            if (i == 0)
                            {
                                closest = deep;
                                closestCoarse = i;
                            }
                            else if (deep < closest)
                            {
                                closest = deep;
                                closestCoarse = i;
                            }
                        }
                    }
                    else
                    {
                        if (result[8] == 0x55)
                        {
                            Int32 readData = result[9];
                            return false;
                        }
                        return false;
                    }
                }
            }

            //For找CORSE LOWBOND
            for (Byte i = 0x00; i < 0x10; i++)
            {
                // Second fine sweep, under maxCoarsePack with 0x7C in byte 14. It fills
                // closestCoarsePack in the same way, reusing closest.
                Byte[] packet = new Byte[]
                {
                    0x5A,0x55,0xA5,0xAA,
                    0x17,
                                    0x00,0x00,0x00,0x00,
                                    0x00,0xFF,0x02,
                                    (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                    0x7C,
                                    (Byte)((maxCoarsePack|i)|0x80)
                };

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                                            0x00,0x00,0x00,0x00,
                                            0x00,0x00,0x00,
                                            (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                            0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            coarsesResult[i] = (Single)(CalcTrimFrequency_NY4(result));
                            deep = (Int32)Math.Abs((coarsesResult[i] - refeperce));
                            if (i == 0)
                            {
                                closest = deep;
                                closestCoarsePack = i;
                            }
                            else if (deep < closest)
                            {
                                closest = deep;
                                closestCoarsePack = i;
                            }
                        }
                    }
                    else
                    {
                        if (result[8] == 0x55)
                        {
                            Int32 readData = result[9];
                            return false;
                        }
                        return false;
                    }
                }
            }

            // Engineer mode only writes a report, as in Trim_NY3. Here the counter column shows
            // the key XORed with 0x28.
            if (engineerMode)
            {
                SortedDictionary<Int32, Single> sortedTrim = new SortedDictionary<Int32, Single>();
                for (Int32 i = 0; i < 0x80; i++)
                {
                    Byte[] packet = new Byte[]
                    {
                        0x5A,0x55,0xA5,0xAA,
                        0x17,
                                        0x00,0x00,0x00,0x00,
                                        0x00,0xFF,0x02,
                                        (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                        ChipInformationService.ConvertToTrimSetting(otp.Family, otpBuffer),
                                        (Byte)(i ^ 0x28)
                    };

                    //寫入OTP 為寫入觸發訊號
                    packet[15] = (Byte)(packet[15] | 0x80);

                    Byte[] result;
                    if (kernel.DeviceWrite_BULK(packet, 5000) &&
                        kernel.DeviceRead_BULK(0x0a, out result))
                    {
                        if (result[8] == 0x80 && result[9] == 0x00)
                        {
                            packet = new Byte[]
                            {
                                0x5A,0x55,0xA5,0xAA,
                                0x19,
                                                0x00,0x00,0x00,0x00,
                                                0x00,0x00,0x00,
                                                (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                                0xFF,0xFF
                            };

                            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                                kernel.DeviceRead_BULK(0x02, out result))
                            {
                                Single currentTrimmed = CalcTrimFrequency_NY4(result);
                                sortedTrim[i] = currentTrimmed;
                            }
                        }
                        else
                        {
                            if (result[8] == 0x55)
                            {
                                Int32 l_Result = result[9];
                                return false;
                            }
                            return false;
                        }
                    }
                }
                // Marks the value nearest the target in the report. Every code that measured
                // exactly that value is marked.
                Single frequencyCloestWithInTolenrance = 0;
                Single closest1 = Int32.MaxValue;
                foreach (KeyValuePair<Int32, Single> entry in sortedTrim)
                {
                    Double moveAPiece = Math.Abs(entry.Value - (Double)(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0));
                    if (moveAPiece < closest1)
                    {
                        closest1 = (Int32)moveAPiece;
                        frequencyCloestWithInTolenrance = entry.Value;
                    }
                }
                LogTrim($"All Trimmed Frequency,,");
                LogTrim($"Counter,頻率,與目標誤差");

                foreach (KeyValuePair<Int32, Single> entry in sortedTrim)
                {
                    String stringLog = "";
                    stringLog = "0x" + (entry.Key ^ 0x28).ToString("X") + "," + entry.Value + "," + ((entry.Value - (Double)(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0)) / (Double)(otpBuffer.GetTrimFrequency(TrimType.MainTrim)?.Frequency ?? 0) * 100D) + "%";
                    {
                        if (entry.Value == frequencyCloestWithInTolenrance)
                        {
                            stringLog += ",Perfect Result";
                        }
                    }
                    LogTrim(stringLog);
                }
            }

            // Measures maxCoarse | closestCoarse again. A refusal here does not end the method and
            // leaves upperBondMoveAPiece at 0.
            Byte trimmingPack = 0x00;
            {
                Byte[] packet = new Byte[]
                {
                    0x5A,0x55,0xA5,0xAA,
                    0x17,
                                    0x00,0x00,0x00,0x00,
                                    0x00,0xFF,0x02,
                                    (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                    0x7C,
                                    (Byte)((maxCoarse|closestCoarse)|0x80)
                };

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                                            0x00,0x00,0x00,0x00,
                                            0x00,0x00,0x00,
                                            (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                            0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            upperBondMoveAPiece = CalcTrimFrequency_NY4(result);
                        }
                    }
                    else
                    {
                        if (result[8] == 0x55)
                        {
                            Int32 l_Result = result[9];
                        }
                    }
                }
            }
            {
                // Measures maxCoarsePack | closestCoarsePack again. Only status 0x55, 0x07 returns
                // false; any other failure leaves lowerBondMoveAPiece at 0.
                Byte[] packet = new Byte[]
                {
                    0x5A,0x55,0xA5,0xAA,
                    0x17,
                                    0x00,0x00,0x00,0x00,
                                    0x00,0xFF,0x02,
                                    (Byte)(((otp.CommandId) & 0xFF00) >> 8),(Byte)((otp.CommandId) & 0xFF),
                                    0x00,
                                    (Byte)((maxCoarsePack|closestCoarsePack)|0x80)
                };

                Byte[] result;
                if (kernel.DeviceWrite_BULK(packet, 5000) &&
                    kernel.DeviceRead_BULK(0x0a, out result))
                {
                    if (result[8] == 0x80 && result[9] == 0x00)
                    {
                        packet = new Byte[]
                        {
                            0x5A,0x55,0xA5,0xAA,
                            0x19,
                                            0x00,0x00,0x00,0x00,
                                            0x00,0x00,0x00,
                                            0x40,0x01,
                                            0xFF,0xFF
                        };

                        if (kernel.DeviceWrite_BULK(packet, 5000) &&
                            kernel.DeviceRead_BULK(0x02, out result))
                        {
                            lowerBondMoveAPiece = CalcTrimFrequency_NY4(result);
                        }
                    }
                    else
                    {
                        if (result[8] == 0x55)
                        {
                            if (result[9] == 0x07)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            // Distance to the target decides. With the upper pair at 20100 and the lower pair at
            // 19950 against 20000, 100 > 50 selects the lower pair.
            Double higherBondMoveAPiece = Math.Abs(upperBondMoveAPiece - refeperce);
            Double lowerBonderMoveAPiece = Math.Abs(lowerBondMoveAPiece - refeperce);

            // A tie keeps maxCoarse | closestCoarse, because only a strictly larger upper distance
            // switches to the other pair.
            if (higherBondMoveAPiece > lowerBonderMoveAPiece)
            {
                trimmingPack = (Byte)(maxCoarsePack | closestCoarsePack);
                trimmedFrequencyValue = (Int32)(lowerBondMoveAPiece);
            }
            else
            {
                trimmingPack = (Byte)(maxCoarse | closestCoarse);
                trimmedFrequencyValue = (Int32)(upperBondMoveAPiece);
            }

            // trimCount is the plain code byte without bit 7 and without XOR.
            // trimmedFrequencyValue is the chosen frequency cut to an integer.
            trimCount = trimmingPack;
            return true;
        }

        /// <summary>
        /// Reads the 22-byte configuration block, then the status reply, and decodes the chip IDs,
        /// trim count and trimmed frequency from fixed positions. config is null on any failed
        /// transfer or non-success status.
        /// </summary>
        internal Boolean ReadConfig(Otp otp, out OtpDeviceUploadConfigData config)
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA, 0x1C,
                0x16,0x00,0x00,0x00,
                0x00,0xFF,0x02,
                (Byte)((otp.CommandId>>8) & 0xFF),(Byte)((otp.CommandId) & 0xFF),
                0xFF,0xFF
            };

            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x16, out result))
            {
                Byte[] chip = new Byte[4];
                // Undoes the ten-bit packing done in GenerateConfigData: 0x145 splits into 0x05
                // and 0x0A, one five-bit chip byte each, before OtpUtils.CombineOtpId.
                UInt16 chipId0 = BitConverter.ToUInt16(result, 0);
                UInt16 chipId1 = BitConverter.ToUInt16(result, 6);
                chip[0] = (Byte)((chipId0) & 0x1F);
                chip[1] = (Byte)((chipId0 >> 5) & 0x1F);
                chip[2] = (Byte)((chipId1) & 0x1F);
                chip[3] = (Byte)((chipId1 >> 5) & 0x1F);
                Otp otpId = OtpUtils.CombineOtpId(chip);
                // Both two-byte fields are read low byte first, so bytes 0x34 and 0x12 give
                // 0x1234.
                Int32 trimCount = (result[13] << 8) | result[12];
                Int32 trimFrequency = OtpUtils.CalcTrimFrequency(trimCount);
                Int32 trimmedFrequency = (result[21] << 8) + result[20];
                Byte[] statusReply;
                // The status reply comes after the 22 data bytes, so it is read second.
                if (kernel.DeviceRead_BULK(0x0a, out statusReply))
                {
                    if (statusReply[8] == 0x80 && statusReply[9] == 0x00)
                    {
                        config = new OtpDeviceUploadConfigData(otpId, trimmedFrequency, trimFrequency, trimCount);
                        return true;
                    }
                    if (statusReply[8] == 0x55)
                    {
                        Int32 l_Result = statusReply[9];
                    }
                }
            }
            config = null;
            return false;
        }

        /// <summary>
        /// Reads four ID bytes and then a status reply. On success it returns a copy of the four
        /// bytes; on any failure it returns four zero bytes.
        /// </summary>
        internal Byte[] GetChipID()
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x13,
                0x00,0x00,0x00,0x00,
                0x01,
                0xFF,0x02, // 發給MASTER
                0x30,0x01, // 通訊控制為0x1
                0xFF,0xFF
            };

            Byte[] result;
            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(0x04, out result))
            {
                Byte[] data = result;
                if (kernel.DeviceRead_BULK(0x0a, out result) &&
                    result[8] == 0x80 && result[9] == 0x00)
                {
                    return new Byte[]
                                {
                                    data[0], data[1],
                                    data[2], data[3]
                                };
                }
            }
            return new Byte[4];
        }

        /// <summary>
        /// Reads a 9-byte reply and returns bytes 6 and 7 as a big-endian number, so 0x01, 0x02
        /// gives 258. Returns -1 on a failed transfer. No status reply is read afterwards.
        /// </summary>
        internal Int32 GetFirmwareVersion()
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x3F,
                0x00,0x00,0x00,0x00,
                0x00,0x00,0x00,
                0x30,0x01,
                0xFF,0xFF
            };

            Byte[] result;

            if (kernel.DeviceWrite_BULK(packet, 5000) &&
                kernel.DeviceRead_BULK(9, out result))
            {
                return (result[6] << 8) + result[7];
            }

            return -1;
        }

        /// <summary>
        /// The three LED methods send the same packet except for byte 14: 0x01 here, 0x02 in
        /// LED_Fail and 0x00 in LED_Clean. Only the write result is returned.
        /// </summary>
        internal Boolean LED_OK()
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x1D,
                0x00,0x00,0x00,0x00,
                0x00,0x00,0x00,
                0x30,0x01,
                0x01,0xFF
            };

            if (kernel.DeviceWrite_BULK(packet, 5000))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Byte 14 is 0x02. No reply is read.
        /// </summary>
        internal Boolean LED_Fail()
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x1D,
                0x00,0x00,0x00,0x00,
                0x00,0x00,0x00,
                0x30,0x01,
                0x02,0xFF
            };

            if (kernel.DeviceWrite_BULK(packet, 5000))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Byte 14 is 0x00. No reply is read.
        /// </summary>
        internal Boolean LED_Clean()
        {
            Byte[] packet =
            {
                0x5A,0x55,0xA5,0xAA,
                0x1D,
                0x00,0x00,0x00,0x00,
                0x00,0x00,0x00,
                0x30,0x01,
                0x00,0xFF
            };

            if (kernel.DeviceWrite_BULK(packet, 5000))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns the 2-byte measurement, low byte first, into a frequency value. The count is
        /// divided by 8, multiplied by 0.16666, and one million is divided by the result. 0x0960 =
        /// 2400 gives 300, then 49.998, then 20000.8, cut to 20000.
        /// </summary>
        private static Int32 CalcTrimFrequency_NY3(Byte[] bytes)
        {
            Double measureVal = ((bytes[0] & 0xff) | ((bytes[1] & 0xff) << 8)) / 8D * 0.16666;
            return (Int32)((1 / measureVal) * 1000000D);
        }

        /// <summary>
        /// Same formula as CalcTrimFrequency_NY3 but returned as Single without cutting, so 2400
        /// gives about 20000.8. A zero count gives positive infinity.
        /// </summary>
        private static Single CalcTrimFrequency_NY4(Byte[] bytes)
        {
            Double measureVal = ((bytes[0] & 0xff) | ((bytes[1] & 0xff) << 8)) & 0xffff;
            measureVal = measureVal / 8D * 0.16666;
            return (Single)((1 / measureVal) * 1000000D);
        }

        /// <summary>
        /// Appends one line to a fixed CSV path and opens and closes the file on every call. With
        /// append set to true, StreamWriter creates the file if it does not exist.
        /// </summary>
        void LogTrim(String text)
        {
            using (StreamWriter sw = new StreamWriter(@"c:/OPT.csv", true))
            {
                sw.WriteLine(text);
            }
        }
    }
}
