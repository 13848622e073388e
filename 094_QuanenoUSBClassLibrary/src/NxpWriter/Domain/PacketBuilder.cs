/*
 * Encodes adapter requests into the Packet the caller passes in. ICE open, close, reset and
 * control reads are a single opcode byte, and control reads add an address. Every other request is
 * built in the static _innerPacket: a 13-byte header, then an optional 32-bit control word,
 * big-endian flash address and payload. BuildCustomPacket then wraps it into the caller's packet.
 * Read requests put the control word in the header's address field and send no payload. Each
 * builder clears _innerPacket first, since all of them share it.
 */
using System;

namespace NxpWriter.Domain
{
    internal static class PacketBuilder
    {
        private static readonly Packet _innerPacket = new Packet();
        private const uint PASS_CODE = 0x53A8;
        private const byte AICE_CUSTOM_MONITOR_CMD = 0x08;

        /// <summary>
        /// The header is one kind byte, then the target widened to 4 bytes, the address and the
        /// data length, all little-endian.
        /// </summary>
        private static void AddHeader(Packet packet, CustomCmdIdx rw, TargetType target, uint address, int dataBytes)
        {
            packet.Add((byte)rw);
            packet.Add((uint)(byte)target, true);
            packet.Add(address, true);
            // Rounds the length up to a multiple of 4: 3 becomes 4, 6 becomes 8, and 264 stays
            // 264.
            packet.Add((uint)((dataBytes + 3) / 4 * 4), true);
        }

        /// <summary>
        /// Packs a 32-bit SPI control word: data length in the low bits, the data-out flag at bit
        /// 15, the dummy-byte count from bit 16, chip-select hold at bit 19, the frame form from
        /// bit 21, and the opcode in the top byte. For example, a 1024-byte read has 0x400 in its
        /// low bits.
        /// </summary>
        private static uint Ctrl(int dataLen, bool dataOut, int dummyBytes, bool chipSelect, FrameForm form, byte cmd)
        {
            return (
                      ((uint)dataLen) |
                      ((uint)Convert.ToInt32(dataOut) << 15) |
                      ((uint)dummyBytes << 16) |
                      ((uint)Convert.ToInt32(chipSelect) << 19) |
                      ((uint)form) << 21 |
                      ((uint)cmd << 24)
                  );
        }

        /// <summary>
        /// The outer form is opcode 0x08, then the inner length as 4 little-endian bytes, then the
        /// inner bytes; a 17-byte inner packet gives a 22-byte packet.
        /// </summary>
        private static bool BuildCustomPacket(Packet packet, Packet innerPacket)
        {
            packet.Clear();
            packet.Add(AICE_CUSTOM_MONITOR_CMD);
            packet.Add((uint)innerPacket.Size(), true);
            packet.Add(innerPacket);
            return true;
        }

        internal static bool IceOpen(Packet packet)
        {
            packet.Clear();
            packet.Add((byte)CmdIdx.OP_OCDIO_TCK_IDLE);
            return true;
        }

        internal static bool IceReadCtrl(Packet packet, uint address)
        {
            packet.Clear();
            packet.Add((byte)CmdIdx.OP_AICE_READ_CTRL);
            packet.Add(address, true);
            return true;
        }

        internal static bool IceClose(Packet packet)
        {
            packet.Clear();
            packet.Add((byte)CmdIdx.OP_OCDIO_END);
            return true;
        }

        internal static bool IceReset(Packet packet)
        {
            packet.Clear();
            packet.Add((byte)CmdIdx.OP_OCDIO_TARGET_RESET);
            return true;
        }

        /// <summary>
        /// Writes only the control word, so the header length is 4.
        /// </summary>
        internal static bool EvSpiCmd(Packet packet, byte cmd)
        {
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.EV_SPI, 0, 4);
            var data = Ctrl(0, false, 0, false, FrameForm.OP, cmd);
            _innerPacket.Add(data, true);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }
        /// <summary>
        /// Reads len reply bytes (3 for the JEDEC ID), and the header length rounds that up to 4.
        /// </summary>
        internal static bool EvSpiCmd(Packet packet, byte cmd, int len)
        {
            _innerPacket.Clear();
            var data = Ctrl(len, false, 0, false, FrameForm.OP, cmd);
            AddHeader(_innerPacket, CustomCmdIdx.READ_MISC, TargetType.EV_SPI, data, len);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }


        /// <summary>
        /// Sends the opcode and address with one dummy byte and chip select held, so the
        /// EvSpiReadData requests that follow clock out data in the same transaction.
        /// </summary>
        internal static bool EvSpiReadCmd(Packet packet, byte cmd, AddressMode mode, int address)
        {
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.EV_SPI, 0, 8);
            var data = Ctrl(0, false, 1, true, mode == AddressMode.Address3B ? FrameForm.OP_3ADDRESS : FrameForm.OP_4ADDRESS, cmd);
            _innerPacket.Add(data, true);
            // The flash address is sent as 4 big-endian bytes in either address mode.
            _innerPacket.Add((uint)address, false);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }

        /// <summary>
        /// Opcode 0 carries only a data phase, and cont sets the chip-select hold bit so another
        /// data request can follow.
        /// </summary>
        internal static bool EvSpiReadData(Packet packet, int size, bool cont)
        {
            _innerPacket.Clear();
            var data = Ctrl(size, false, 0, cont, FrameForm.OP, 0);
            AddHeader(_innerPacket, CustomCmdIdx.READ_MISC, TargetType.EV_SPI, data, size);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }

        /// <summary>
        /// With size 0 this is a command plus address only, which EvSpiErase uses; data can then be
        /// null.
        /// </summary>
        internal static bool EvSpiWrite(Packet packet, byte cmd, AddressMode mode, int address, byte[] data, int offset, int size)
        {
            if ((size != 0) && (data == null))
            {
                throw new ArgumentNullException(nameof(data));
            }
            _innerPacket.Clear();
            // The header length counts the control word, the address and the data: 8 + 256 = 264
            // for a full page.
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.EV_SPI, 0, 8 + size);
            var ctrl = Ctrl(size, true, 0, false, mode == AddressMode.Address3B ? FrameForm.OP_3ADDRESS : FrameForm.OP_4ADDRESS, cmd);
            _innerPacket.Add(ctrl, true);
            _innerPacket.Add((uint)address, false);
            if (size > 0)
            {
                _innerPacket.Add(data, offset, size);
            }
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }
        internal static bool EnterBypass(Packet packet, BypassMode mode)
        {
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, 8);
            uint ctrl = Ctrl(2, false, 0, false, FrameForm.OP, 0);
            _innerPacket.Add(ctrl, true);
            // The mode is OR'ed into the low byte of PASS_CODE and sent big-endian, so a mode of 1
            // goes out as 53 A9.
            _innerPacket.Add((ushort)(PASS_CODE | (byte)mode), false);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }

        /// <summary>
        /// The mode value travels in the length field of command 7; EvBootMode builds the same
        /// request with 1 or 0.
        /// </summary>
        internal static bool SetBootMode(Packet packet, int mode)
        {
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, 4);
            uint ctrl = Ctrl(mode, false, 0, false, FrameForm.OP, 7);
            _innerPacket.Add(ctrl, true);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }

        internal static void TrimRC(Packet packet, bool isHighRC)
        {
            _innerPacket.Clear();
            // Uses opcode 0x05 when isHighRC is true and 0x06 otherwise, reading 4 bytes from the
            // EV_OTP target.
            var cmd = isHighRC ? (byte)0x05 : (byte)0x06;
            var ctrl = Ctrl(4, false, 0, false, FrameForm.OP, cmd);
            AddHeader(_innerPacket, CustomCmdIdx.READ_MISC, TargetType.EV_OTP, ctrl, 4);
            BuildCustomPacket(packet, _innerPacket);
        }

        internal static bool ExitBypass(Packet packet)
        {
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, 4);
            uint ctrl = Ctrl(0, false, 0, false, FrameForm.OP, 1);
            _innerPacket.Add(ctrl, true);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }

        internal static bool EvBootMode(Packet packet, bool value)
        {
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, 4);
            var ctrl = Ctrl(value ? 1 : 0, false, 0, false, FrameForm.OP, 7);
            _innerPacket.Add((uint)ctrl, true);
            BuildCustomPacket(packet, _innerPacket);
            return true;
        }

        internal static void FirmwareCtrl(Packet packet, FirmCtrl cmd)
        {
            // Builds the control word directly, with 0xE1 in the top byte and cmd in bits 16-23,
            // so a cmd of 1 gives 0xE1010000.
            var ctrl = 0xE100_0000 | ((uint)cmd << 16);
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, 4);
            _innerPacket.Add(ctrl, true);
            BuildCustomPacket(packet, _innerPacket);
        }

        internal static void FirmwareWrite(Packet packet, byte[] data, int offset, int len)
        {
            // A 512-byte chunk gives a header length of 516, covering the control word plus the
            // data.
            var ctrl = Ctrl(len, false, 0, false, FrameForm.OP, (byte)MiscCmd.WRITE_FIRMWARE);
            _innerPacket.Clear();
            AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, len + 4);
            _innerPacket.Add(ctrl, true);
            _innerPacket.Add(data,offset,len);
            BuildCustomPacket(packet, _innerPacket);
        }
    }
}
