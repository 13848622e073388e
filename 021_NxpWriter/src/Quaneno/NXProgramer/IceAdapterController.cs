/*
 * Drives a flash programming session through the adapter process. Open starts it, and
 * EnterBypassMode resets the flash, reads its JEDEC ID and derives address mode and size from
 * SFDP. EvSpiRead, EvSpiErase and EvSpiWrite then move data, while ExitBypassMode and Close end
 * the session. Every request is built into the single shared _packet and sent by Send, whose reply
 * overwrites that same packet, so reply bytes must be read before the next request is built. Read,
 * erase and write loops raise ProgressChanged with whole percentages.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Threading;
using NxpWriter.Domain;

namespace Quaneno.NXProgramer
{
	public class IceAdapterController
	{
		public IceAdapterController()
		{
			_packet = new Packet();
			_agent = new IceAdapterAgent();
			_cmdSet = SpiCommandSet.Default;
			_opened = false;

			// Misc member var
			_stopWatch = new Stopwatch();
			_flashInfo = new FlashInfo();
		}

		public event EventHandler<ProgressArgs> ProgressChanged;

		private void OnProgressChanged(ProgressArgs e)
		{
			if (ProgressChanged != null)
			{
				ProgressChanged(this, e);
			}
		}

		/// <summary>
		/// Total must be non-zero, since a zero total makes the division throw
		/// DivideByZeroException; the long cast keeps current * 100 from overflowing for large
		/// counts. The event fires only when the integer percentage changes, and _lastProgress
		/// carries over between operations.
		/// </summary>
		private void CalculateProgress(int current, int total)
		{
			int newProgress = (int)(((long)current * 100) / total);

			if (_lastProgress != newProgress)
			{
				OnProgressChanged(new ProgressArgs(newProgress));
				_lastProgress = newProgress;
			}
		}

		/// <summary>
		/// FlashInfo is a struct, so callers get a copy taken at the moment of access.
		/// </summary>
		public FlashInfo FlashInfo { get { return _flashInfo; } }

		/// <summary>
		/// Open Ice Adapter
		/// </summary>
		/// <param name="adapterPath">the full path to ICE adapter</param>
		/// <returns>0 - OK<br/>
		/// 1 - FAIL_OPEN_ADAPTER<br/>
		/// 2 - FAIL_OPEN_ICE<br/> 
		/// </returns>
		public int Open(string adapterPath)
		{
			_opened = _agent.Open(adapterPath);

			if (!_opened)
			{
				// Fail to open Ice Adapter
				return Result.E_OPEN_AGENT;
			}

			// Topo: Windows->USB->Adapter->ICE

			PacketBuilder.IceOpen(_packet);
			// Send reports failure when the reply is empty or its first byte is the failure
			// status.
			if (!Send())
			{
				return Result.E_OPEN_ICE_CMD;
			}

			return 0;
		}

		public void Close()
		{
			if (!_opened)
			{
				return;
			}

			PacketBuilder.IceClose(_packet);
			// The close reply is not checked; the agent is shut down either way.
			Send();
			_agent.Close();
		}

		#region Private Methods/Fields
		private const int READ_BLOCK_SIZE = 1024;
		private const int WRITE_BLOCK_SIZE = 256;
		private const int CONT_READ_COUNT = 10;
		private const int ERASE64K_BLOCK_SIZE = 65536;

		private Packet _packet;
		private IceAdapterAgent _agent;
		private SpiCommandSet _cmdSet;
		private int _returnSize;
		private Stopwatch _stopWatch;
		private FlashInfo _flashInfo;

		private int _lastProgress = -1;
		private bool _opened = false;

		/// <summary>
		/// Writes _packet, replaces it with the reply and lets PacketParser consume the status byte
		/// and 4-byte length, so afterwards the read cursor sits on the first payload byte and
		/// _returnSize holds the payload length.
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
		#endregion

		public int EnterBypassMode(BypassMode mode)
		{
			if (!_opened)
			{
				return Result.E_INVALID_OP;
			}

			// Reset result
			_flashInfo.ManufactureId = 0;
			_flashInfo.DeviceId = 0;

			PacketBuilder.EnterBypass(_packet, mode);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			#region Reset
			// Enable-reset must directly precede reset for the flash to accept the reset.
			PacketBuilder.EvSpiCmd(_packet, _cmdSet.EnableReset);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			PacketBuilder.EvSpiCmd(_packet, _cmdSet.Reset);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}
			#endregion

			#region JEDEC ID
			PacketBuilder.EvSpiCmd(_packet, _cmdSet.ReadJedecId, 3);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			if (_returnSize < 3)
			{
				return Result.E_JEDEC_ID;
			}

			_flashInfo.ManufactureId = _packet.Read1Byte();
			// Manufacturer byte first, then the device ID as a big-endian 16-bit value; all-ones
			// or zero values are rejected.
			_flashInfo.DeviceId = _packet.Read2Byte(false);
			if (_flashInfo.ManufactureId == 0xFF || _flashInfo.ManufactureId == 0x00
				|| _flashInfo.DeviceId == 0xFFFF || _flashInfo.DeviceId == 0x00)
			{
				return Result.E_JEDEC_ID;
			}
			#endregion

			// Set address mode
			EvSpiSfdp();

			// Ready to send command to flash
			return 0;
		}

		public int ExitBypassMode()
		{
			PacketBuilder.ExitBypass(_packet);
			if (!Send())
			{
				return Result.E_EXIT_BYPASS;
			}

			return 0;
		}



		/// <summary>
		/// Reads in 1024-byte blocks, issuing a new FastRead command at the current address every
		/// tenth block and clearing the continue flag on the tenth block of each group and on the
		/// final block. Example: 12288 bytes gives twelve blocks; blocks 0 to 8 continue, block 9
		/// ends the chain, block 10 starts a new command at address + 10240, and block 11 is final.
		/// Returns 0, E_SEND_CMD or E_LOSS_DATA.
		/// </summary>
		public int EvSpiRead(byte[] data, int offset, int size, int address)
		{
			int count = 0;
			int blockIdx = 0;
			int readSize;
			bool cont = false;
			int result = 0;

			if (data == null || data.Length < offset + size || offset < 0 || size <= 0 || address < 0)
			{
				throw new ArgumentOutOfRangeException();
			}

			CalculateProgress(0, size);

			while (count < size)
			{
				var restSize = size - count;
				// Determine data size
				if (restSize >= READ_BLOCK_SIZE)
				{
					// Larger than block size
					readSize = READ_BLOCK_SIZE;
					// A block of exactly the remaining 1024 bytes is the last one, so it does not
					// continue.
					cont = (restSize > READ_BLOCK_SIZE);
				}
				else
				{
					readSize = restSize;
					cont = false;
				}

				// Determine continue read
				if (blockIdx % CONT_READ_COUNT == CONT_READ_COUNT - 1)
				{
					cont = false;
				}

				// Determine send read command
				if (blockIdx % CONT_READ_COUNT == 0)
				{
					PacketBuilder.EvSpiReadCmd(_packet, _cmdSet.FastRead, _flashInfo.AddressMode, address);
					if (!Send())
					{
						result = Result.E_SEND_CMD;
						break;
					}
				}

				// Send read data command
				PacketBuilder.EvSpiReadData(_packet, readSize, cont);
				if (!Send())
				{
					result = Result.E_SEND_CMD;
					break;
				}

				// A short reply stops the read; blocks already copied stay in data.
				if (_returnSize < readSize)
				{
					result = Result.E_LOSS_DATA;
					break;
				}

				// Copy read data
				for (int i = offset; i < offset + readSize; i++)
				{
					data[i] = _packet.Read1Byte();
				}

				// Increment
				blockIdx++;
				offset += readSize;
				count += readSize;
				address += readSize;

				CalculateProgress(count, size);
			}

			return result;
		}

		/// <summary>
		/// EnterBypassMode does not use this return code and returns 0 regardless; an early failure
		/// leaves Size 0 and the 3-byte mode set here.
		/// </summary>
		private int EvSpiSfdp()
		{
			int rDensity = 0;

			_flashInfo.Size = 0;
			_flashInfo.AddressMode = AddressMode.Address3B;

			#region Read SFDP
			// Read SFDP discovery table (address: 0x0000）
			PacketBuilder.EvSpiReadCmd(_packet, _cmdSet.ReadSFDP, AddressMode.Address3B, 0);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			PacketBuilder.EvSpiReadData(_packet, 16, false);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			// 1. SFDP signature:(TYE) Table Type
			if (_packet.Read1Byte() != 0x53
				|| _packet.Read1Byte() != 0x46
				|| _packet.Read1Byte() != 0x44
				|| _packet.Read1Byte() != 0x50)
			{
				return Result.E_SFDP;
			}
			// After the 4 signature bytes, bytes 4 to 11 are skipped, bytes 12 to 14 form the
			// 3-byte little-endian pointer to the parameter table, and byte 15 is left unread; C#
			// evaluates the three reads left to right.
			_packet.Read4Byte(true);

			// 2. Read the JEDEC base parameter header (forward 8 bytes)
			// 3. Next parameter header
			_packet.Read1Byte();
			_packet.Read1Byte();
			_packet.Read1Byte();
			_packet.Read1Byte();

			// 4. Pointer point to JEDEC parameter header
			var pjhp = (_packet.Read1Byte() | (_packet.Read1Byte() << 8) | _packet.Read1Byte() << 16);

			// Read JEDEC basic parameter Header
			PacketBuilder.EvSpiReadCmd(_packet, _cmdSet.ReadSFDP, AddressMode.Address3B, pjhp);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			PacketBuilder.EvSpiReadData(_packet, 8, false);
			if (!Send())
			{
				return Result.E_SEND_CMD;
			}

			// 1. (LSI) Parameter Table Index (Low Significant Index) for JEDEC Parameters
			var dw1 = _packet.Read4Byte(true);
			// Sections are laid out from bit 0 upward, so sectF covers bits 17 and 18; a value of
			// 1 or 2 selects 4-byte addressing, and 0 or 3 keeps 3-byte.
			var bv = new BitVector32((int)dw1);
			var sectM = BitVector32.CreateSection(0x3);
			var sectL = BitVector32.CreateSection(1, sectM);
			var sectK = BitVector32.CreateSection(1, sectL);
			var sectJ = BitVector32.CreateSection(1, sectK);
			var sectI = BitVector32.CreateSection(0x7, sectJ);
			var sectH = BitVector32.CreateSection(0xff, sectI);
			var sectG = BitVector32.CreateSection(1, sectH);
			var sectF = BitVector32.CreateSection(0x2, sectG);

			switch (bv[sectF])
			{
				case 0x1:
				case 0x2:
					_flashInfo.AddressMode = AddressMode.Address4B;
					break;

				default:
					_flashInfo.AddressMode = AddressMode.Address3B;
					break;
			}

			// 2. (DENSITY) Flash density
			var density = (int)_packet.Read4Byte(true);
			// With bit 31 clear the value is the bit count minus one: 0x00FFFFFF gives 16777216
			// bits, so Size becomes 2097152 bytes; with it set, the low bits give a shift applied
			// to 2.
			if ((density & 0x80000000) != 0)
			{
				rDensity = 2 << (density & 0x7FFFFFFF);
			}
			else
			{
				rDensity = (density + 1);
			}

			// Density Is Bit, Divide By 8 Is Byte
			_flashInfo.Size = rDensity >> 3;

			// Enter 4address if necessary
			if (_flashInfo.AddressMode == AddressMode.Address4B)
			{
				PacketBuilder.EvSpiCmd(_packet, _cmdSet.Enter4Address);
				Send();
			}

			#endregion

			return 0;
		}

		// Erasing 64KB Block
		public int EvSpiErase(ref int address, ref int size)
		{
			int count = 0;
			int result = 0;
			// Widens the range outward to 64 KB boundaries and returns it through the ref
			// parameters. Example: address 70000 and size 10000 become address 65536 and size
			// 65536, a single block erase.
			int alignStart = address / ERASE64K_BLOCK_SIZE * ERASE64K_BLOCK_SIZE;
			int alignEnd = ((address + size + ERASE64K_BLOCK_SIZE - 1) / ERASE64K_BLOCK_SIZE) * ERASE64K_BLOCK_SIZE;
			address = alignStart;
			size = alignEnd - alignStart;

			CalculateProgress(0, size);

			while (count < size)
			{
				// Enable write
				PacketBuilder.EvSpiCmd(_packet, _cmdSet.EnableWrite);
				if (!Send())
				{
					result = Result.E_SEND_CMD;
					break;
				}

				// Erase command
				PacketBuilder.EvSpiWrite(_packet, _cmdSet.Erase64K, _flashInfo.AddressMode, address + count, null, 0, 0);
				if (!Send())
				{
					result = Result.E_SEND_CMD;
					break;
				}

				// Polls every 1 ms and gives up after 3000 ms per block.
				if (!EvSpiWaitBusyClear(1, 3000))
				{
					result = Result.E_LONG_BUSY;
					break;
				}

				count += ERASE64K_BLOCK_SIZE;
				CalculateProgress(count, size);
			}

			return result;
		}

		/// <summary>
		/// Polls status register 1 until bit 0, the busy flag, reads 0 or more than timeout ms
		/// pass; the status byte is the first payload byte left by Send.
		/// </summary>
		private bool EvSpiWaitBusyClear(int interval, int timeout)
		{
			_stopWatch.Reset();
			_stopWatch.Start();

			while (true)
			{
				// Check busy bit
				PacketBuilder.EvSpiCmd(_packet, _cmdSet.ReadStatus1, 1);
				Send();

				if ((_packet.Read1Byte() & 0x01) == 0x00)
				{
					_stopWatch.Stop();
					break;
				}

				if (_stopWatch.ElapsedMilliseconds > timeout)
				{
					_stopWatch.Stop();
					return false;
				}

				// An interval of 0 yields the thread without a fixed delay.
				Thread.Sleep(interval);
			}

			return true;
		}

		/// <summary>
		/// Splits data at 256-byte page boundaries so no program command crosses a page. Example:
		/// address 0x1F0 and size 100 give a first write of 16 bytes up to 0x200, then 84 bytes.
		/// </summary>
		public int EvSpiWrite(byte[] data, int offset, int size, int address)
		{
			int count = 0;
			int result = 0;

			CalculateProgress(0, size);

			while (count < size)
			{
				// Determine data size
				int writeSize;
				var restSize = size - count;
				int pageRest = WRITE_BLOCK_SIZE - ((address + count) % WRITE_BLOCK_SIZE);
				if (restSize >= pageRest)
				{
					writeSize = pageRest;
				}
				else
				{
					writeSize = restSize;
				}

				// Enable write
				PacketBuilder.EvSpiCmd(_packet, _cmdSet.EnableWrite);
				if (!Send())
				{
					result = Result.E_SEND_CMD;
					break;
				}

				// Program command
				PacketBuilder.EvSpiWrite(_packet, _cmdSet.PageProgram, _flashInfo.AddressMode, address + count, data, offset + count, writeSize);
				if (!Send())
				{
					result = Result.E_SEND_CMD;
					break;
				}

				if (!EvSpiWaitBusyClear(0, 3000))
				{
					result = Result.E_LONG_BUSY;
					break;
				}

				// Increment
				count += writeSize;

				CalculateProgress(count, size);
			}

			return result;
		}
	}

	public class ProgressArgs : EventArgs
	{
		private readonly int _progress;

		public ProgressArgs(int progress)
		{
			_progress = progress;
		}

		public int Progress
		{
			get { return _progress; }
		}
	}

	/// <summary>
	/// Filled by EnterBypassMode and EvSpiSfdp; Size is in bytes and stays 0 until SFDP succeeds.
	/// </summary>
	public struct FlashInfo
	{
		public byte ManufactureId { get; internal set; }
		public ushort DeviceId { get; internal set; }
		public int Size { get; internal set; }
		public AddressMode AddressMode { get; internal set; }
	}
}
