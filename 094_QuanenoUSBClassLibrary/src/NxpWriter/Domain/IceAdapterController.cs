/*
 * Drives a flash-programming session through the adapter process. Each operation fills the shared
 * _packet with a PacketBuilder request. Send then writes it, reads the reply back into the same
 * packet and parses it, which leaves _returnSize set and the packet's read position at the reply
 * data. Open must succeed first. EnterBypassMode then resets the SPI flash, reads its JEDEC ID and
 * probes SFDP to fill FlashInfo, whose size and address mode EvSpiRead, EvSpiErase and EvSpiWrite
 * rely on. Methods return NxpResultCode values as int, and long operations raise ProgressChanged
 * only when the whole percentage changes.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace NxpWriter.Domain
{
    internal class IceAdapterController
    {
        private bool _opened;
        private Packet _packet;
        private IceAdapterAgent _agent;
        private SpiCommandSet _cmdSet;
        private int _returnSize;
        private Stopwatch _stopWatch;
        private FlashInfo _flashInfo;
        /// <summary>
        /// Starts at -1 so the first operation's 0% report is raised; it is never reset between
        /// operations.
        /// </summary>
        private int _lastProgress = -1;

        public IceAdapterController()
        {
            _packet = new Packet();
            _agent = new IceAdapterAgent();
            _cmdSet = SpiCommandSet.Default;
            _opened = false;
            _stopWatch = new Stopwatch();

            _flashInfo = new FlashInfo();
        }

        /// <summary>
        /// A read reply holds a status byte, a 4-byte length and the data, so 1024 data bytes make
        /// a 1029-byte reply, which fits the 1034-byte Packet.
        /// </summary>
        private const int READ_BLOCK_SIZE = 1024;
        private const int WRITE_BLOCK_SIZE = 256;
        /// <summary>
        /// EvSpiRead sends a fresh address command once every this many blocks.
        /// </summary>
        private const int CONT_READ_COUNT = 10;
        private const int ERASE64K_BLOCK_SIZE = 0x10000;
        private const int FIRMWARE_WRITE_BLOCK_SIZE = 512;
        public event EventHandler<ProgressArgs> ProgressChanged;

        private void OnProgressChanged(ProgressArgs e)
        {
            ProgressChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Reports current/total as a percentage truncated toward zero; for example, 700 of 3000
        /// gives 23.
        /// </summary>
        private void CalculateProgress(int current, int total)
        {
            // The long cast keeps current * 100 from overflowing int once current passes
            // 21,474,836.
            var progress = (int)((long)current * 100 / total);

            if (_lastProgress != progress)
            {
                OnProgressChanged(new ProgressArgs(progress));
                _lastProgress = progress;
            }
        }

        public FlashInfo FlashInfo => _flashInfo;

        /// <summary>
        /// Returns ADAPTER_FILE_OPEN_FAIL if the process cannot start, and ADAPTER_OPEN_FAIL if the
        /// process does not answer the idle command successfully.
        /// </summary>
        public int Open(string adapterPath)
        {
            _opened = _agent.Open(adapterPath);

            if (_opened == false)
            {
                return (int)NxpResultCode.ADAPTER_FILE_OPEN_FAIL;
            }

            PacketBuilder.IceOpen(_packet);

            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_OPEN_FAIL;
            }

            return (int)NxpResultCode.SUCCESS;
        }

        public int Reset()
        {
            if (!_opened)
            {
                return (int)NxpResultCode.ADAPTER_NOT_OPENED;
            }
            PacketBuilder.IceReset(_packet);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }
            return (int)NxpResultCode.SUCCESS;
        }

        /// <summary>
        /// Does nothing unless Open started the process; the reply to the end command and the
        /// process exit code are both discarded.
        /// </summary>
        public void Close()
        {
            if (_opened)
            {
                PacketBuilder.IceClose(_packet);
                Send();
                _agent.Close();
            }
        }

        public int ReadCtrl(uint address, out uint value)
        {
            PacketBuilder.IceReadCtrl(_packet, address);
            if (!Send())
            {
                value = 0;
                return (int)NxpResultCode.ADAPTER_READ_CTRL_FAIL;
            }

            // Parse has already consumed the status byte and the length field, so these are the
            // first four reply data bytes, read little-endian.
            value = _packet.Read4Byte(true);

            return (int)NxpResultCode.SUCCESS;
        }
       
        /// <summary>
        /// The request and the reply share one buffer: Packet.Read overwrites the request with
        /// whatever a single agent read returns. A 0-byte read counts as failure and clears
        /// _returnSize. Otherwise Parse sets _returnSize from the reply's length field, which is 0
        /// for replies shorter than 6 bytes.
        /// </summary>
        private bool Send()
        {
            _packet.Write(_agent);
            if (_packet.Read(_agent) == 0)
            {
                _returnSize = 0;
                return false;
            }
            return PacketParser.Parse(_packet, out _returnSize);
        }

        public int SetBootMode(int mode)
        {
            if (!_opened)
            {
                return (int)NxpResultCode.ADAPTER_NOT_OPENED;
            }
            PacketBuilder.SetBootMode(_packet, mode);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }
            return (int)NxpResultCode.SUCCESS;
        }

        public int EnterBypassMode(BypassMode mode)
        {
            if (!_opened)
            {
                return (int)NxpResultCode.ADAPTER_NOT_OPENED;
            }

            // Cleared first, so a failed attempt leaves no IDs from an earlier chip.
            _flashInfo.ManufactureId = 0;
            _flashInfo.DeviceId = 0;

            PacketBuilder.EnterBypass(_packet, mode);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }
            // The enable-reset and reset opcodes go out as a pair before the ID is read.
            PacketBuilder.EvSpiCmd(_packet, _cmdSet.EnableReset);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }
            PacketBuilder.EvSpiCmd(_packet, _cmdSet.Reset);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }
            PacketBuilder.EvSpiCmd(_packet, _cmdSet.ReadJedecId, 3);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }
            // Fewer than 3 returned bytes cannot hold both a manufacturer byte and a 2-byte device
            // ID.
            if (_returnSize < 3)
            {
                return (int)NxpResultCode.ADAPTER_READ_JEDEC_ID_FAIL;
            }

            // Reply bytes 0x12 0x34 0x56 give ManufactureId 0x12 and DeviceId 0x3456, because the
            // device ID is read big-endian.
            _flashInfo.ManufactureId = _packet.Read1Byte();
            _flashInfo.DeviceId = _packet.Read2Byte(false);

            // HACK: 0xFF/0x00

            if (_flashInfo.ManufactureId == 0xFF || _flashInfo.ManufactureId == 0x00 ||
                _flashInfo.DeviceId == 0xFFFF || _flashInfo.DeviceId == 0x00)
                return (int)NxpResultCode.ADAPTER_READ_JEDEC_ID_FAIL;

            // Sets Size and AddressMode, but its result code does not change this method's result;
            // if it stops early, Size stays 0 with 3-byte addressing.
            EvSpiSfdp();
            return (int)NxpResultCode.SUCCESS;
        }

        public int ExitBypassMode()
        {
            PacketBuilder.ExitBypass(_packet);
            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CTRL_FAIL;
            }
            return (int)NxpResultCode.SUCCESS;
        }

        /// <summary>
        /// Returns the 4-byte little-endian reply value, or uint.MaxValue when the exchange fails.
        /// </summary>
        public uint TrimIRC(bool isHighRC)
        {
            PacketBuilder.TrimRC(_packet, isHighRC);
            if (!Send())
            {
                return uint.MaxValue;
            }
            return _packet.Read4Byte(true);
        }

        public int EvBootMode(bool value)
        {
            PacketBuilder.EvBootMode(_packet, value);
            if (!Send()) 
                return (int) NxpResultCode.ADAPTER_WRITE_CTRL_FAIL;
            return (int)NxpResultCode.SUCCESS;
        }

        /// <summary>
        /// Reads size bytes starting at flash address into data at offset, 1024 bytes per exchange.
        /// A short reply ends the read with ADAPTER_READ_SPI_FLASH_FAIL, and the blocks already
        /// copied stay in data.
        /// </summary>
        public int EvSpiRead(byte[] data, int offset, int size, int address)
        {
            if ((data == null) || (data.Length < (offset + size)) || (offset < 0) || (size <= 0) || (address < 0))
            {
                throw new ArgumentOutOfRangeException();
            }
            CalculateProgress(0, size);

            var readed = 0;
            var cont = 0;
            // When true, the data request sets the chip-select hold bit, which keeps the read
            // transaction open for the next block.
            var contNormal = false;
            var result = (int)NxpResultCode.SUCCESS;

            while (readed < size)
            {
                var remain = size - readed;
                int readSize;
                if (remain >= READ_BLOCK_SIZE)
                {
                    readSize = READ_BLOCK_SIZE;
                    // With exactly 1024 bytes left, this is the final block, so the hold is
                    // released; for example, size 3000 reads 1024 held, 1024 held, then 952
                    // released.
                    contNormal = remain > READ_BLOCK_SIZE;
                }
                else
                {
                    readSize = remain;
                    contNormal = false;
                }

                // The tenth block of each group releases chip select, because the next block
                // starts a new group with a new address command.
                if ((cont % CONT_READ_COUNT) == (CONT_READ_COUNT - 1))
                {
                    contNormal = false;
                }

                // Blocks 0 and 10 each send FastRead, at address and at address + 10240.
                if ((cont % CONT_READ_COUNT) == 0)
                {
                    PacketBuilder.EvSpiReadCmd(_packet, _cmdSet.FastRead, _flashInfo.AddressMode, address);
                    if (!Send())
                    {
                        result = (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
                        break;
                    }
                }

                PacketBuilder.EvSpiReadData(_packet, readSize, contNormal);
                if (!Send())
                {
                    result = (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
                    break;
                }
                if (_returnSize < readSize)
                {
                    result = (int)NxpResultCode.ADAPTER_READ_SPI_FLASH_FAIL;
                    break;
                }

                for (var i = offset; i < offset + readSize; i++)
                {
                    data[i] = _packet.Read1Byte();
                }

                cont++;
                offset += readSize;
                readed += readSize;
                // Advancing address keeps each new group's command pointing at the next unread
                // byte.
                address += readSize;
                CalculateProgress(readed, size);
            }


            return result;
        }

        /// <summary>
        /// Reads the SFDP header at address 0, follows the first parameter header's table pointer,
        /// and reads the first two words of that table to set AddressMode and Size.
        /// </summary>
        private int EvSpiSfdp()
        {
            _flashInfo.Size = 0;
            _flashInfo.AddressMode = AddressMode.Address3B;

            PacketBuilder.EvSpiReadCmd(_packet, _cmdSet.ReadSFDP, AddressMode.Address3B, 0);

            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }

            PacketBuilder.EvSpiReadData(_packet, 16, false);

            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }

            // The first four header bytes must spell the SFDP signature; EvSpiReadCmd sends
            // ReadSFDP with one dummy byte.
            if (_packet.Read1Byte() != 'S' || _packet.Read1Byte() != 'F' || _packet.Read1Byte() != 'D' || _packet.Read1Byte() != 'P')
            {
                return (int)NxpResultCode.ADAPTER_SFDP_DATA_FAIL;
            }

            // Skips header bytes 4 to 11, which leaves the read position at the first parameter
            // header's 3-byte table pointer.
            var _ = _packet.Read4Byte(true);
            _ = _packet.Read1Byte();
            _ = _packet.Read1Byte();
            _ = _packet.Read1Byte();
            _ = _packet.Read1Byte();

            // A little-endian 24-bit pointer; bytes 0x30 0x00 0x00 give 0x30.
            var paraPtr = (_packet.Read1Byte() | _packet.Read1Byte() << 8 | _packet.Read1Byte() << 16);

            PacketBuilder.EvSpiReadCmd(_packet, _cmdSet.ReadSFDP, AddressMode.Address3B, paraPtr);

            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }

            PacketBuilder.EvSpiReadData(_packet, 8, false);

            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
            }

            var addr = new BitVector32((int)_packet.Read4Byte(true));
            // Section widths of 2, 1, 1, 1, 3, 8 and 1 bits put _7 at bits 17-18 of the first
            // table word; a section whose maximum is 0b10 still takes two bits.
            var mode = BitVector32.CreateSection(0b11);
            var _1 = BitVector32.CreateSection(0b1, mode);
            var _2 = BitVector32.CreateSection(0b1, _1);
            var _3 = BitVector32.CreateSection(0b1, _2);
            var _4 = BitVector32.CreateSection(0b111, _3);
            var _5 = BitVector32.CreateSection(0b11111111, _4);
            var _6 = BitVector32.CreateSection(0b1, _5);
            var _7 = BitVector32.CreateSection(0b10, _6);

            var v = addr[_7];

            // In the SFDP basic table these two bits give the address bytes: 00 means 3-byte only,
            // 01 means 3- or 4-byte, and 10 means 4-byte only. Both 01 and 10 select 4-byte
            // addressing here.
            _flashInfo.AddressMode = v == 0b01 || v == 0b10 ? AddressMode.Address4B : AddressMode.Address3B;
            var size = (int)_packet.Read4Byte(true);

            int bits;
            // Bit 31 set means the low bits hold N and the size is 2^N bits, computed as 1 << N.
            // Otherwise the value is the bit count minus 1. For example, 0x00FFFFFF gives
            // 16,777,216 bits, which is 2 MB.
            if ((size & ((uint)1 << 31)) != 0)
            {
                bits = 1 << (size & unchecked(~(1 << 31)));
            }
            else
            {
                bits = size + 1;
            }
            _flashInfo.Size = bits >> 3;

            // Switches the chip to 4-byte addressing to match the OP_4ADDRESS frames that later
            // reads, writes and erases send; the reply is not checked.
            if (_flashInfo.AddressMode == AddressMode.Address4B)
            {
                PacketBuilder.EvSpiCmd(_packet, _cmdSet.Enter4Address);
                Send();
            }

            return (int)NxpResultCode.SUCCESS;
        }


        /// <summary>
        /// Sends FIRM_START, then the whole stream from position 0 in 512-byte chunks, then
        /// FIRM_END; the stream must support seeking.
        /// </summary>
        public int FirmwareWrite(Stream stream)
        {
            var buffer = new byte[FIRMWARE_WRITE_BLOCK_SIZE];
            PacketBuilder.FirmwareCtrl(_packet, FirmCtrl.FIRM_START);

            if (!Send())
            {
                return (int)NxpResultCode.ADAPTER_FIRMWARE_WRITE_FAIL;
            }

            stream.Position = 0;
            while (true)
            {
                var readed = stream.Read(buffer, 0, FIRMWARE_WRITE_BLOCK_SIZE);
                   
                 // The last chunk can be shorter than 512 bytes, and only the bytes actually read
                 // are sent.
                 if (readed <= 0)
                    break;
                PacketBuilder.FirmwareWrite(_packet, buffer, 0, readed);
                if (!Send())
                {
                    // FIRM_END still goes out after a failed chunk, so the adapter is told the
                    // transfer ended before the failure is returned; its reply is ignored.
                    PacketBuilder.FirmwareCtrl(_packet, FirmCtrl.FIRM_END);
                    Send();
                    return (int)NxpResultCode.ADAPTER_FIRMWARE_WRITE_FAIL;
                }
            }
            PacketBuilder.FirmwareCtrl(_packet, FirmCtrl.FIRM_END);
            Send();

            return (int)NxpResultCode.SUCCESS;
        }

        /// <summary>
        /// Erases whole 64 KB blocks covering the range and writes the rounded range back through
        /// address and size, even when erasing stops with an error.
        /// </summary>
        public int EvSpiErase(ref int address, ref int size)
        {
            var erased = 0;

            var result = (int) NxpResultCode.SUCCESS;
            var start = address  /  ERASE64K_BLOCK_SIZE * ERASE64K_BLOCK_SIZE;
            // Address 0x12345 with size 0x100 becomes start 0x10000 and end 0x20000, so one
            // 0x10000-byte block is erased.
            var end = (address + size + ERASE64K_BLOCK_SIZE - 1) / ERASE64K_BLOCK_SIZE * ERASE64K_BLOCK_SIZE;
            address = start;
            size = end - start;
            CalculateProgress(0, size);

            while (erased < size)
            {
                // Write-enable is sent before each block erase, because the flash clears it after
                // every erase or program.
                PacketBuilder.EvSpiCmd(_packet, _cmdSet.EnableWrite);
                if (!Send())
                {
                    result = (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
                    break;
                }

                PacketBuilder.EvSpiWrite(_packet, _cmdSet.Erase64K, _flashInfo.AddressMode, address + erased, null, 0, 0);
                if (!Send())
                {
                    result = (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
                    break;
                }

                // Polls the status every millisecond, for up to three seconds per block.
                if (!EvSpiWaitBusyClear(1, 3000))
                {
                    result = (int)NxpResultCode.ADAPTER_SPI_BUSY_TIMEOUT;
                    break;
                }

                erased += ERASE64K_BLOCK_SIZE;
                CalculateProgress(erased, size);
            }

            return result;
        }

        /// <summary>
        /// Returns true once bit 0 of status register 1 (the busy bit) reads 0, or false after
        /// timeout milliseconds. The status is always read at least once before the timeout is
        /// checked.
        /// </summary>
        private bool EvSpiWaitBusyClear(int interval, int timeout)
        {
            _stopWatch.Reset();
            _stopWatch.Start();
            for (; ; )
            {
                PacketBuilder.EvSpiCmd(_packet, _cmdSet.ReadStatus1, 1);
                // The status byte is the first reply data byte, just after the header that Parse
                // consumed.
                Send();
                var status = _packet.Read1Byte();

                if ((status & 0x01) == 0x00)
                {
                    _stopWatch.Stop();
                    return true;
                }

                if (_stopWatch.ElapsedMilliseconds > timeout)
                {
                    _stopWatch.Stop();
                    return false;
                }

                // An interval of 0 gives Thread.Sleep(0), which only yields, so EvSpiWrite polls
                // almost continuously.
                Thread.Sleep(interval);
            }
        }

        /// <summary>
        /// Programs in chunks of at most 256 bytes, each with its own write-enable. Each chunk ends at
        /// a page boundary, so a start address that is not page-aligned never crosses a page within
        /// one command.
        /// </summary>
        public int EvSpiWrite(byte[] data, int offset, int size, int address)
        {
            var result = (int)NxpResultCode.SUCCESS;

            var written = 0;
            CalculateProgress(0, size);
            while (written < size)
            {
                var remain = size - written;
                // Starting at address 0x1F0 gives pageRest 16, so a 300-byte write programs 16
                // bytes, then 256, then 28.
                var pageRest = WRITE_BLOCK_SIZE - ((address + written) % WRITE_BLOCK_SIZE);
                var toWrite = remain >= pageRest ? pageRest : remain;

                PacketBuilder.EvSpiCmd(_packet, _cmdSet.EnableWrite);

                if (!Send())
                {
                    result = (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
                    break;
                }
                PacketBuilder.EvSpiWrite(_packet, _cmdSet.PageProgram, _flashInfo.AddressMode, address + written, data, offset + written, toWrite);
                if (!Send())
                {
                    result = (int)NxpResultCode.ADAPTER_WRITE_CUSTOM_FAIL;
                    break;
                }

                if (!EvSpiWaitBusyClear(0, 3000))
                {
                    result = (int)NxpResultCode.ADAPTER_SPI_BUSY_TIMEOUT;
                    break;
                }

                written += toWrite;
                CalculateProgress(written, size);
            }

            return result;
        }
    }
}
