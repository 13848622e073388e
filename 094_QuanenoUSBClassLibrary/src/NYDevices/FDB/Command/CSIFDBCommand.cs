/*
 * Drives a programmer device over USB bulk transfers. Each operation builds a six-byte command
 * whose first byte selects the action, writes it through the shared USBKernel with a 5000 timeout,
 * then reads a fixed-size reply and checks a status byte. The base class supplies firmware update,
 * reset, chip and flash identification, LED control and whole-chip erase. Subclasses implement
 * download, upload and verify. GetFlashInformation stores its result in Flash, and the erase paths
 * read Flash.Mark and Flash.ROMCode, so it must run first. Both erase paths run a 300 ms timer
 * that moves progress toward 99 while the blocking command waits.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.USBClassBase;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Channels;
using System.Threading;

namespace Quaneno.USBClassLibrary.NYDevices.FDB.Command
{
    /// <summary>
    /// Subclasses supply the three transfer operations and may override BLOCK_SIZE, the flash query
    /// and the SPI ID read; everything else here is shared protocol over Kernel.
    /// </summary>
    internal abstract class CSIFDBCommand : IDownloadCommand
    {
        /// <summary>
        /// In the NX1 subclass a false result covers transfer failure, rejected input and
        /// cancellation alike.
        /// </summary>
        public abstract bool DownloadData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default);

        public abstract bool UploadData(int chipID, DataInfomation[] dataInfomations, out DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default);

        public abstract bool VerifyData(int chipID, DataBuffer[] datas, IProgressHandler handle, CancellationToken cancellationToken = default);

        protected CSIFDBCommand(USBKernel kernel)
        {
            // The kernel is held for the object's lifetime; every command in this class and its
            // subclasses goes through it.
            Kernel = kernel;
        }
        protected USBKernel Kernel { get; }

        /// <summary>
        ///  快闪参数
        /// </summary>
        protected FlashInfomation Flash { get; set; }

        /// <summary>
        /// 按块写，默认64k
        /// </summary>
        public virtual int BLOCK_SIZE => 0x10000;

        /// <summary>
        /// 按块读，默认64k
        /// </summary>
        protected int SectorSize => 0x10000;
        public bool DownloadFirmware(byte[] firmware, IProgressHandler handle)
        {
            NYFirmwareDownloader downloader = new NYFirmwareDownloader(Kernel.Path_Control);
            // The downloader reports into the 0–99 slice of the caller's progress, leaving 100 for
            // after ResetDevice. Short-circuit evaluation means the reset runs only if the image
            // was accepted, and a failed reset still returns false.
            if (downloader.DownloadFirmware(firmware, new RangeProgressHandler(handle, 0, 99)) && Kernel.ResetDevice())
            {
                handle.ProgressChange(100);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 软件复位
        /// </summary>
        /// <returns></returns>
        public bool Reset()
        {
            // RESET opcode followed by a fixed five-byte payload that fills the six-byte frame;
            // the device answers with one byte.
            byte[] command = { CSIFDBConstants.RESET, 0x4E, 0x59, 0x49, 0x43, 0x53 };

            byte[] data;

            if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(1, out data))
            {
                // The 130 ms pause happens after every successful read, before the reply is
                // checked, so callers see the delay even when the reply is a refusal.
                System.Threading.Thread.Sleep(130);
                // 0x06 is the only reply treated as accepted; any other byte, or a failed write or
                // read, gives false.
                if (data[0] == 0x06)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 配置电压
        /// </summary>
        /// <param name="voltageType"></param>
        /// <returns></returns>
        public bool OutputVoltageControl(VoltageType voltageType)
        {
            // No command is sent; every voltage type reports success.
            return true;
        }

        /// <summary>
        /// 复位EV
        /// </summary>
        /// <returns></returns>
        public bool ResetEvChip()
        {
            // Opcode 0x19, the same value as NX1_RESET_EV_CHIP, with padding. The one-byte reply
            // is read to complete the exchange, but its value is not checked.
            byte[] command = { 0x19, 0xff, 0xff, 0xff, 0xff, 0xff };
            byte[] data;

            return Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(1, out data);
        }

        /// <summary>
        /// spi新架构升级 复位EV 特殊用途
        /// </summary>
        /// <returns></returns>
        public bool SpecialResetEvChip()
        {
            // Performs no device I/O and always reports success.
            return true;
        }

        /// <summary>
        /// 获取芯片ID
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        internal bool GetChipID(out byte[] buf)
        {
            byte[] bCommand = { CSIFDBConstants.CHIP_ID, 0xff, 0xff, 0xff, 0xff, 0xff };
            // buf stays null when the write fails, because the read is never attempted.
            buf = null;

            if (Kernel.DeviceWrite_BULK(bCommand, 5000) && Kernel.DeviceRead_BULK(4, out buf))
            {
                // The four reply bytes are reversed in place before return, so a reply of 01 02 03
                // 04 comes back as 04 03 02 01.
                Array.Reverse(buf);
                return true;
            }
            return false;
        }

        internal bool GetNXChipID(out byte[] buf)
        {
            // Differs from GetChipID only in the last parameter byte (0x01), and the reply is six
            // bytes instead of four.
            byte[] bCommand = { CSIFDBConstants.CHIP_ID, 0xff, 0xff, 0xff, 0xff, 0x01 };
            buf = null;

            bool result = Kernel.DeviceWrite_BULK(bCommand, 5000) && Kernel.DeviceRead_BULK(6, out buf);

            UInt32 ret = 0;
            if (result)
            {
                // After reversing, the last byte received becomes the least significant six-bit
                // group.
                var list = buf.ToList();
                list.Reverse();
                int i = 0;

                foreach (var val in list)
                {
                    // Each byte contributes its low six bits, shifted by 0, 6, 12, 18, 24 and 30;
                    // at shift 30 only the low two bits still fit in 32 bits. Example: if the last
                    // two bytes received are 0x02, 0x01, the result is 0x01 | 0x02 << 6 = 0x81.
                    ret |= (UInt32)((val & 0x3F) << i);
                    i += 6;
                }

                // The packed value replaces the six-byte reply as four bytes in the platform's
                // byte order. On failure buf is not repacked.
                buf = BitConverter.GetBytes(ret);
            }

            return result;
        }


        /// <summary>
        /// 获取固件版本号
        /// </summary>
        /// <returns></returns>
        public int GetFirmwareVersion()
        {
            // The UPDATE_FIRMWARE opcode with padding bytes is used here as a version query with a
            // three-byte reply.
            byte[] bCommand = { CSIFDBConstants.UPDATE_FIRMWARE, 0xff, 0xff, 0xff, 0xff, 0xff };

            byte[] buf;

            if (Kernel.DeviceWrite_BULK(bCommand, 5000) && Kernel.DeviceRead_BULK(3, out buf))
            {
                // Combines the three bytes with shifts of 8, 4 and 0. Example: bytes 01 02 03 give
                // 256 + 32 + 3 = 291.
                return (buf[0] << 8) + (buf[1] << 4) + buf[2];
            }
            // -1 marks a write or read failure; the packed value above can never be negative.
            return -1;
        }

        /// <summary>
        /// 擦除芯片
        /// </summary>
        /// <param name="chipID"></param>
        /// <param name="dataInfomations"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public virtual bool EraseFlash(int chipID, DataInfomation[] dataInfomations, IProgressHandler handle)
        {
            // Flash must already be set by GetFlashInformation, otherwise this line dereferences
            // null. Both paths send the same ERASE_MSG frame and differ only in how the reply is
            // judged.
            if (Flash.Mark != FlashMark.SST)
            {
                return EraseMIXCFlash(chipID, handle);
            }
            else
            {
                return EraseSSTFlash(chipID, handle);
            }
        }

        /// <summary>
        /// 读取spi快闪FLASH
        /// </summary>
        /// <param name="chipID"></param>
        /// <returns></returns>
        public virtual FlashInfomation GetFlashInformation(int chipID)
        {
            // Flash is replaced with an empty instance before any I/O. After a failure the method
            // returns null, and Flash holds that empty instance rather than the previous chip's
            // data.
            Flash = new FlashInfomation();
            // Opcode 0x05 (READ_FLASH) with chipID in byte 4; the two-byte reply supplies the
            // first two FlashInfomation arguments.
            byte[] bCommand = new byte[] { 0x05, 0xff, 0xff, 0xff, (byte)chipID, 0xff };
            byte[] buf;

            if (Kernel.DeviceWrite_BULK(bCommand, 5000) && Kernel.DeviceRead_BULK(2, out buf))
            {
                // FLASH_MARK (0x0b) query; only the first of its six reply bytes is used, as the
                // third FlashInfomation argument.
                byte[] bCommand2 = new byte[] { 0x0b, 0xff, 0xff, 0xff, 0xff, 0xff };
                byte[] buf2;

                //检测FLASH --- 获取FLASH型号
                if (Kernel.DeviceWrite_BULK(bCommand2, 5000) && Kernel.DeviceRead_BULK(6, out buf2))
                {
                    Flash = new FlashInfomation(buf[0], buf[1], buf2[0]);
                    return Flash;
                }
            }
            return null;
        }

        /// <summary>
        /// 熄灭EV LED灯 绿色
        /// </summary>
        public void LedSuccess()
        {
            // LED opcode with sub-code 0x02 in byte 1. No reply is read, and a failed write is not
            // reported to the caller.
            byte[] command = { CSIFDBConstants.LED, 0x02, 0xff, 0xff, 0xff, 0xff };
            Kernel.DeviceWrite_BULK(command, 5000);
        }

        /// <summary>
        /// 点亮EV LED灯 红色
        /// </summary>
        public void LedFail()
        {
            // Sub-code 0x01 selects the other LED state; as above, nothing is read back.
            byte[] command = { CSIFDBConstants.LED, 0x01, 0xff, 0xff, 0xff, 0xff };
            Kernel.DeviceWrite_BULK(command, 5000);
        }

        public void LedClean()
        {
            // LED_CLEAN (0x05) as the sub-code.
            byte[] command =
            {
                CSIFDBConstants.LED,
                CSIFDBConstants.LED_CLEAN, 0xff, 0xff, 0xff, 0xff
            };
            Kernel.DeviceWrite_BULK(command, 5000);
        }

        private bool EraseSSTFlash(int chipID, IProgressHandler handle)
        {
            // Same frame as EraseAll: ERASE_MSG, padding, then chipID in byte 4 and the stored
            // ROMCode in byte 5, each truncated to a byte.
            byte[] command = { CSIFDBConstants.ERASE_MSG, 0xff, 0xff, 0xff, (byte)chipID, (byte)Flash.ROMCode };
            int progress = 0;

            // The timer starts at once and fires every 300 ms on a thread-pool thread, raising
            // progress by one. It stops reporting at 99, reached after 98 × 300 ms = 29.4 s, so
            // only the success path can report 100.
            Timer timer = new Timer((sender) =>
            {
                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 300);
            try
            {
                byte[] buf;
                // The single status byte is read after the erase command.
                if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(1, out buf))
                {
                    // Only 0xF0 counts as success. Any other byte returns false, leaving the
                    // timer's last value as the final progress.
                    if (buf[0] == 0xf0)
                    {
                        // Setting progress to 100 makes any later tick produce 101 and fail the <
                        // 100 test. This way a tick that races the finally block cannot report a
                        // lower value.
                        handle.ProgressChange(progress = 100);
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                // Change(-1, 0) disables further callbacks on every exit path, including
                // exceptions.
                timer.Change(-1, 0);
            }
        }

        private bool EraseMIXCFlash(int chipID, IProgressHandler handle)
        {
            int progress = 0;

            // Same progress scheme as EraseSSTFlash, wrapped around EraseAll with the stored
            // ROMCode.
            Timer timer = new Timer((sender) =>
            {
                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 300);
            try
            {
                if (EraseAll(chipID, Flash.ROMCode))
                {
                    handle.ProgressChange(progress = 100);
                    return true;
                }
                return false;
            }
            finally
            {
                timer.Change(-1, 0);
            }
        }

        private bool EraseAll(int chipID, int romCode)
        {
            byte[] command = { CSIFDBConstants.ERASE_MSG, 0xff, 0xff, 0xff, (byte)chipID, (byte)romCode };
            byte[] buf;

            if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(1, out buf))
            {
                // ERROR_CHIP (0x55) and any unlisted status both give false; only 0xF0 is success.
                switch (buf[0])
                {
                    case CSIFDBConstants.ERROR_CHIP:
                        return false;
                    case 0xF0:
                        return true;
                }
            }
            return false;
        }

        internal bool EraseSector(FlashInfomation localFlash, uint count, int chipId)
        {
            // ERASE_SECTOR (0x0A) with the count in byte 1, truncated to a byte, so a count of 256
            // is sent as 0.
            byte[] command = { 0x0A, (byte)count, 0xff, 0xff, (byte)chipId, (byte)localFlash.ROMCode };
            byte[] buf;
            if (Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(1, out buf))
            {
                // This command signals success with 0x04 and failure with 0x03, unlike the 0xF0 of
                // the whole-chip erase. Any other byte also gives false.
                switch (buf[0])
                {
                    case 0x03:
                        return false;
                    case 0x04:
                        return true;
                }
            }
            return false;
        }

        private int GetEraseSectorCount(FlashInfomation localFlash, uint dataLength, int chipID)
        {
            // Yields floor(dataLength / 0x10000) plus one, but only for the chip ID and ROM type
            // pairs below and only up to each branch's last case.
            int count = 0;
            // Chip 48 is 0x30 (NY3P0); quotients 0–10 map to themselves. Example: 0x25000 bytes
            // gives quotient 2 and a result of 3.
            if (chipID == 48) //如果是NY3的芯片
            {
                switch ((dataLength / (0x10000)))
                {
                    case 0: count = 0; break;
                    case 1: count = 1; break;
                    case 2: count = 2; break;
                    case 3: count = 3; break;
                    case 4: count = 4; break;
                    case 5: count = 5; break;
                    case 6: count = 6; break;
                    case 7: count = 7; break;
                    case 8: count = 8; break;
                    case 9: count = 9; break;
                    case 10: count = 10; break;
                }
            }

            else if (chipID == 80 && localFlash.RomType == FlashROMType.DB4) // ny5-1 4M8M
            {
                // Chip 80 with DB4 keeps quotients up to 4.
                switch ((dataLength / (0x10000)))
                {
                    case 0: count = 0; break;
                    case 1: count = 1; break;
                    case 2: count = 2; break;
                    case 3: count = 3; break;
                    case 4: count = 4; break;
                }
            }

            else if (chipID == 81 && localFlash.RomType == FlashROMType.DB4) // ny5-2 4M
            {
                // For unsigned values, halving and then dividing by 0x8000 equals floor division
                // by 0x10000. Example: 0x30000 bytes gives 3 and returns 4.
                switch ((dataLength / 2 / (0x8000)))
                {
                    case 0: count = 0; break;
                    case 1: count = 1; break;
                    case 2: count = 2; break;
                    case 3: count = 3; break;
                    case 4: count = 4; break;
                }
            }

            else if (chipID == 81 && localFlash.RomType == FlashROMType.DB8) // ny5-2 4M8M
            {
                switch ((dataLength / 2 / (0x8000)))
                {
                    case 0: count = 0; break;
                    case 1: count = 1; break;
                    case 2: count = 2; break;
                    case 3: count = 3; break;
                    case 4: count = 4; break;
                    case 5: count = 5; break;
                    case 6: count = 6; break;
                    case 7: count = 7; break;
                    case 8: count = 8; break;
                    case 9: count = 9; break;
                    case 10: count = 10; break;
                }
            }

            else if (chipID == 81 && localFlash.RomType == FlashROMType.DB16) // ny5-2 4M8M16M
            {
                switch (dataLength / 2 / (0x8000))
                {
                    case 0: count = 0; break;
                    case 1: count = 1; break;
                    case 2: count = 2; break;
                    case 3: count = 3; break;
                    case 4: count = 4; break;
                    case 5: count = 5; break;
                    case 6: count = 6; break;
                    case 7: count = 7; break;
                    case 8: count = 8; break;
                    case 9: count = 9; break;
                    case 10: count = 10; break;
                    case 11: count = 11; break;
                    case 12: count = 12; break;
                    case 13: count = 13; break;
                    case 14: count = 14; break;
                    case 15: count = 15; break;
                    case 16: count = 16; break;
                    case 17: count = 17; break;
                    case 18: count = 18; break;
                    case 19: count = 19; break;
                    case 20: count = 20; break;
                }
            }

            else if (chipID == 81 && localFlash.RomType == FlashROMType.DB32) // ny5-2 4M8M16M32M
            {
                // DB32 keeps quotients up to 37.
                switch (dataLength / 2 / (0x8000))
                {
                    case 0: count = 0; break;
                    case 1: count = 1; break;
                    case 2: count = 2; break;
                    case 3: count = 3; break;
                    case 4: count = 4; break;
                    case 5: count = 5; break;
                    case 6: count = 6; break;
                    case 7: count = 7; break;
                    case 8: count = 8; break;
                    case 9: count = 9; break;
                    case 10: count = 10; break;
                    case 11: count = 11; break;
                    case 12: count = 12; break;
                    case 13: count = 13; break;
                    case 14: count = 14; break;
                    case 15: count = 15; break;
                    case 16: count = 16; break;
                    case 17: count = 17; break;
                    case 18: count = 18; break;
                    case 19: count = 19; break;
                    case 20: count = 20; break;
                    case 21: count = 21; break;
                    case 22: count = 22; break;
                    case 23: count = 23; break;
                    case 24: count = 24; break;
                    case 25: count = 25; break;
                    case 26: count = 26; break;
                    case 27: count = 27; break;
                    case 28: count = 28; break;
                    case 29: count = 29; break;
                    case 30: count = 30; break;
                    case 31: count = 31; break;
                    case 32: count = 32; break;
                    case 33: count = 33; break;
                    case 34: count = 34; break;
                    case 35: count = 35; break;
                    case 36: count = 36; break;
                    case 37: count = 37; break;

                }
            }
            // The +1 always adds one unit: 0x10000 bytes gives 2 and 0x0FFFF bytes gives 1. A
            // quotient above a branch's last case, or an unlisted chip and type pair, leaves count
            // at 0 and returns 1.
            return count + 1;
        }

        /// <summary>
        /// 获取快闪的ID
        /// </summary>
        /// <param name="buf"></param>
        internal virtual bool GetSPIID(out byte[] buf)
        {
            // READ_SPI_ID (0x13); the four-byte reply is returned as received, without reordering.
            byte[] command = { 0x13, 0xff, 0xff, 0xff, 0xff, 0xff };
            buf = null;

            return Kernel.DeviceWrite_BULK(command, 5000) && Kernel.DeviceRead_BULK(4, out buf);
        }

        /// <summary>
        /// 快闪QE模式(NY3P0不支持QE模式)
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public virtual bool QuadModeControl(bool enable)
        {
            // Sends nothing and reports false unless a subclass overrides it.
            return false;
        }

        internal virtual bool SupportSpiVdd(Ev ev, ref DataBuffer[] reDownloadData)
        {
            // Leaves reDownloadData unchanged and reports support.
            return true;
        }
    }
}
