/*
 * A fixed-size byte buffer that holds an outgoing request and is then overwritten in place by the
 * reply. The Add overloads append at a write cursor and the Read overloads consume at a separate
 * read cursor. Each throws IndexOutOfRangeException rather than pass the capacity or the written
 * length. Write sends the filled bytes to the agent; Read replaces the contents with one reply and
 * makes its length the new size, after which ResetRead must run before parsing.
 */
using System;
using System.Collections.Generic;

namespace NxpWriter.Domain
{
	internal class Packet
	{
		/// <summary>
		/// A reply carrying a 1024-byte read block plus the 1-byte status and 4-byte length that
		/// PacketParser consumes totals 1029 bytes, within this capacity.
		/// </summary>
		private const int MAX_PACKET_SIZE = 1024 + 10;

		private byte[] _buffer = new byte[MAX_PACKET_SIZE];

		private int _writeIndex;
		private int _readIndex;

		public void Add(byte data)
		{
			if (_writeIndex + 1 > MAX_PACKET_SIZE)
			{
				throw new IndexOutOfRangeException("Write exceed packet size");
			}

			_buffer[_writeIndex++] = data;
		}

		/// <summary>
		/// Example: 0x1234 little-endian stores 0x34 then 0x12; big-endian stores 0x12 then 0x34.
		/// </summary>
		public void Add(ushort data, bool littleEndian)
		{
			if (_writeIndex + 2 > MAX_PACKET_SIZE)
			{
				throw new IndexOutOfRangeException("Write exceed packet size");
			}

			if (littleEndian)
			{
				_buffer[_writeIndex++] = (byte)data;
				_buffer[_writeIndex++] = (byte)(data >> 8);
			}
			else
			{
				_buffer[_writeIndex++] = (byte)(data >> 8);
				_buffer[_writeIndex++] = (byte)data;
			}
		}

		public void Add(uint data, bool littleEndian)
		{
			if (_writeIndex + 4 > MAX_PACKET_SIZE)
			{
				throw new IndexOutOfRangeException("Write exceed packet size");
			}

			if (littleEndian)
			{
				_buffer[_writeIndex++] = (byte)data;
				_buffer[_writeIndex++] = (byte)(data >> 8);
				_buffer[_writeIndex++] = (byte)(data >> 16);
				_buffer[_writeIndex++] = (byte)(data >> 24);
			}
			else
			{
				_buffer[_writeIndex++] = (byte)(data >> 24);
				_buffer[_writeIndex++] = (byte)(data >> 16);
				_buffer[_writeIndex++] = (byte)(data >> 8);
				_buffer[_writeIndex++] = (byte)data;
			}
		}

		/// <summary>
		/// The check covers only this buffer's capacity; offset and size must also lie within data,
		/// or indexing data throws.
		/// </summary>
		public void Add(byte[] data, int offset, int size)
		{
			if (_writeIndex + size > MAX_PACKET_SIZE)
			{
				throw new IndexOutOfRangeException("Write exceed packet size");
			}

			for (int i = offset; i < offset + size; i++)
			{
				_buffer[_writeIndex++] = data[i];
			}
		}

		public void Add(Packet packet)
		{
			if (_writeIndex + packet.Size() > MAX_PACKET_SIZE)
			{
				throw new IndexOutOfRangeException("Write exceed packet size");
			}

			for (int i = 0; i < packet.Size(); i++)
			{
				_buffer[_writeIndex++] = packet._buffer[i];
			}
		}

		public byte Read1Byte()
		{
			if (_readIndex + 1 > _writeIndex)
			{
				throw new IndexOutOfRangeException("Read exceed packet size");
			}

			return _buffer[_readIndex++];
		}

		public ushort Read2Byte(bool littleEndian)
		{
			ushort result;

			if (_readIndex + 2 > _writeIndex)
			{
				throw new IndexOutOfRangeException("Read exceed packet size");
			}

			if (littleEndian)
			{
				result = _buffer[_readIndex++];
				result = (ushort)(result | ((_buffer[_readIndex++])) << 8);
			}
			else
			{
				result = (ushort)(_buffer[_readIndex++] << 8);
				result = (ushort)(result | (_buffer[_readIndex++]));
			}

			return result;
		}

		public uint Read4Byte(bool littleEndian)
		{
			uint result;

			if (_readIndex + 4 > _writeIndex)
			{
				throw new IndexOutOfRangeException("Read exceed packet size");
			}

			if (littleEndian)
			{
				result = _buffer[_readIndex++];
				result |= ((uint)(_buffer[_readIndex++])) << 8;
				result |= ((uint)(_buffer[_readIndex++])) << 16;
				result |= ((uint)(_buffer[_readIndex++])) << 24;
			}
			else
			{
				result = (uint)(_buffer[_readIndex++] << 24);
				result |= (uint)(_buffer[_readIndex++] << 16);
				result |= (uint)(_buffer[_readIndex++] << 8);
				result |= (_buffer[_readIndex++]);
			}

			return result;
		}

		public int Size()
		{
			return _writeIndex;
		}

		public void Clear()
		{
			// Only the write cursor is reset; the read cursor keeps its position until ResetRead.
			_writeIndex = 0;
		}

		public void ResetRead()
		{
			_readIndex = 0;
		}

		/// <summary>
		/// Exposes the whole backing array, including stale bytes past Size().
		/// </summary>
		public IList<byte> GetBuffer()
		{
			return _buffer;
		}

		public void Write(IceAdapterAgent agent)
		{
			agent.Write(_buffer, 0, _writeIndex);
		}

		/// <summary>
		/// One agent read of up to the full capacity; whatever arrives becomes the packet contents,
		/// and the read cursor is left where it was.
		/// </summary>
		public int Read(IceAdapterAgent agent)
		{
			int size = agent.Read(_buffer, 0, MAX_PACKET_SIZE);
			_writeIndex = size;
			return size;
		}
	}
}
