/*
 * Encodes each adapter request into a caller-supplied Packet. SPI and bypass requests are nested:
 * a header and control word are first assembled in the static scratch packet _innerPacket.
 * BuildCustomPacket then clears the outer packet and writes a command byte, the inner length as 4
 * little-endian bytes and the inner bytes. Each builder that uses _innerPacket clears it first, so
 * calls must not interleave, and every builder returns true.
 */
using System;
using Quaneno.NXProgramer;

namespace NxpWriter.Domain
{
	internal static class PacketBuilder
	{
		private static Packet _innerPacket = new Packet();
		private const uint PASS_CODE = 0x53A8;
		private const byte AICE_CUSTOM_MONITOR_CMD = 8;

		/// <summary>
		/// Layout: command byte, then target and address as 4-byte little-endian values, then the
		/// data length rounded up to a multiple of 4, so 9 becomes 12 and 0 stays 0.
		/// </summary>
		private static void AddHeader(Packet packet, CustomCmdIdx rw, TargetType target, uint address, int dataBytes)
		{
			packet.Add((byte)rw);
			packet.Add((uint)target, true);
			packet.Add(address, true);
			packet.Add((uint)((dataBytes + 3) / 4) * 4, true);
		}

		/// <summary>
		/// Packs one 32-bit control word: length in the low bits, bit 15 for data out, dummy count
		/// from bit 16, bit 19 for chip select, frame form from bit 21 and the opcode in the top
		/// byte. Example: Ctrl(3, false, 0, false, FrameForm.OP, 0x9F) gives 3 | 0x00200000 |
		/// 0x9F000000 = 0x9F200003.
		/// </summary>
		private static uint Ctrl(int dataLen, bool dataOut, int dummyBytes, bool chipSelect, FrameForm form, byte cmd)
		{
			uint data = (uint)dataLen;

			data |= (uint)(Convert.ToInt32(dataOut) << 15);
			data |= (uint)dummyBytes << 16;
			data |= (uint)Convert.ToInt32(chipSelect) << 19;
			data |= (uint)form << 21;
			data |= (uint)cmd << 24;

			return data;
		}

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
			packet.Add((byte)AIceApi.AICE_OPEN);

			return true;
		}

		internal static bool IceClose(Packet packet)
		{
			packet.Clear();
			packet.Add((byte)AIceApi.AICE_CLOSE);

			return true;
		}

        internal static bool EvSpiCmd(Packet packet, byte cmd)
		{
			_innerPacket.Clear();
			AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.EV_SPI, 0, 4);
			uint ctrl = Ctrl(0, false, 0, false, FrameForm.OP, cmd);
			_innerPacket.Add(ctrl, true);
			BuildCustomPacket(packet, _innerPacket);

			return true;
		}

		internal static bool EvSpiCmd(Packet packet, byte cmd, int len)
		{
			_innerPacket.Clear();
			uint ctrl = Ctrl(len, false, 0, false, FrameForm.OP, cmd);
			// Read requests carry the control word in the header's address field and append
			// nothing after the header; the length field requests len reply bytes.
			AddHeader(_innerPacket, CustomCmdIdx.READ_MISC, TargetType.EV_SPI, ctrl, len);
			BuildCustomPacket(packet, _innerPacket);

			return true;
		}

		internal static bool EvSpiReadCmd(Packet packet, byte cmd, AddressMode mode, int address)
		{
			_innerPacket.Clear();
			AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.EV_SPI, 0, 8);
            uint ctrl = Ctrl(0, false, 1, true, mode == AddressMode.Address3B ? FrameForm.OP_3ADDRESS : FrameForm.OP_4ADDRESS, cmd);
			_innerPacket.Add(ctrl, true);
			// The flash address goes out big-endian, unlike the little-endian header fields.
			_innerPacket.Add((uint)address, false);
			BuildCustomPacket(packet, _innerPacket);

			return true;
		}

		internal static bool EvSpiReadData(Packet packet, int size, bool cont)
		{
			_innerPacket.Clear();
			// cont is written into the chip-select bit 19, which EvSpiRead sets while more blocks
			// are to follow under the same read command.
			uint ctrl = Ctrl(size, false, 0, cont, FrameForm.OP, 0);
			AddHeader(_innerPacket, CustomCmdIdx.READ_MISC, TargetType.EV_SPI, ctrl, size);
			BuildCustomPacket(packet, _innerPacket);

			return true;
		}

		internal static bool EvSpiWrite(Packet packet, byte cmd, AddressMode mode, int address, byte[] data, int offset, int size)
		{
			// Null data is accepted only when size is 0, as the erase command uses it.
			if (size != 0 && data == null)
			{
				throw new ArgumentNullException("data");
			}

			_innerPacket.Clear();
			AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.EV_SPI, 0, 8 + size);
			uint ctrl = Ctrl(size, true, 0, false, mode == AddressMode.Address3B ? FrameForm.OP_3ADDRESS : FrameForm.OP_4ADDRESS, cmd);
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
			uint ctrl = Ctrl(2, false, 0, false, FrameForm.OP, (byte)IceCmd.ENTER_BYPASS);

            _innerPacket.Add(ctrl, true);
            // The mode value is ORed into the low bits of PASS_CODE and sent as a big-endian
            // 16-bit value.
            _innerPacket.Add((ushort)(PASS_CODE | (byte)mode), false);

			BuildCustomPacket(packet, _innerPacket);

			return true;
		}

		internal static bool ExitBypass(Packet packet)
		{
			_innerPacket.Clear();
			AddHeader(_innerPacket, CustomCmdIdx.WRITE_MISC, TargetType.ICE, 0, 4);
			uint ctrl = Ctrl(0, false, 0, false, FrameForm.OP, (byte)IceCmd.EXIT_BYPASS);

            _innerPacket.Add(ctrl, true);
			BuildCustomPacket(packet, _innerPacket);

			return true;
		}
	}
}
