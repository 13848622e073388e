/*
 * Holds one adapter message in a fixed 1034-byte buffer, used first for the request being built
 * and then for the reply read back. The Add methods append at the write position and throw
 * IndexOutOfRangeException instead of growing. The Read methods consume from the read position and
 * throw the same exception past the written length. Reading from the agent overwrites the buffer
 * and sets the written length to the byte count but keeps the read position, so a reply can be
 * parsed only after ResetRead.
 */
using System;
using System.Collections.Generic;

namespace NxpWriter.Domain
{
    internal class Packet
    {
        private const string ERR_MSG_EXCEED_PACKET_SIZE = "Exceed packet size";
        private const int MAX_PACKET_SIZE = 1034;

        /// <summary>
        /// Allocated once; Clear and Read reuse it instead of allocating for each message.
        /// </summary>
        private readonly byte[] _buffer = new byte[MAX_PACKET_SIZE];
        private int _writeIndex = 0;
        private int _readIndex = 0;

        public void Add(byte data)
        {
            if ((_writeIndex + 1) > MAX_PACKET_SIZE)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }
            _buffer[_writeIndex++] = data;
        }
        /// <summary>
        /// Little-endian writes 0x1234 as 34 12, and big-endian writes it as 12 34.
        /// </summary>
        public void Add(ushort data, bool littleEndian)
        {
            if ((_writeIndex + 2) > MAX_PACKET_SIZE)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }

            if (littleEndian)
            {
                _buffer[_writeIndex++] = (byte)(data);
                _buffer[_writeIndex++] = (byte)(data >> 8);
            }
            else
            {
                _buffer[_writeIndex++] = (byte)(data >> 8);
                _buffer[_writeIndex++] = (byte)(data);
            }
        }
        public void Add(uint data, bool littleEndian)
        {
            if ((_writeIndex + 4) > MAX_PACKET_SIZE)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }

            if (littleEndian)
            {
                _buffer[_writeIndex++] = (byte)(data);
                _buffer[_writeIndex++] = (byte)(data >> 8);
                _buffer[_writeIndex++] = (byte)(data >> 16);
                _buffer[_writeIndex++] = (byte)(data >> 24);
            }
            else
            {
                _buffer[_writeIndex++] = (byte)(data >> 24);
                _buffer[_writeIndex++] = (byte)(data >> 16);
                _buffer[_writeIndex++] = (byte)(data >> 8);
                _buffer[_writeIndex++] = (byte)(data);
            }
        }
        /// <summary>
        /// Only the packet's capacity is checked here; an offset or size outside data fails through
        /// array indexing.
        /// </summary>
        public void Add(byte[] data, int offset, int size)
        {

            if ((_writeIndex + size) > MAX_PACKET_SIZE)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }

            for (var i = offset; i < offset + size; i++)
            {
                _buffer[_writeIndex++] = data[i];
            }
        }

        /// <summary>
        /// Copies the other packet's first Size() bytes, which is how PacketBuilder nests an inner
        /// request.
        /// </summary>
        public void Add(Packet packet)
        {
            if ((_writeIndex + packet.Size()) > MAX_PACKET_SIZE)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }
            for (var i = 0; i < packet.Size(); i++)
            {
                _buffer[_writeIndex++] = packet._buffer[i];
            }
        }

        public byte Read1Byte()
        {
            if ((_readIndex + 1) > _writeIndex)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }
            return _buffer[_readIndex++];
        }
        public ushort Read2Byte(bool littleEndian)
        {
            if ((_readIndex + 2) > _writeIndex)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }
            ushort result;
            if (littleEndian)
            {
                result = (ushort)(_buffer[_readIndex++]);
                result |= (ushort)((ushort)(_buffer[_readIndex++]) << 8);
            }
            else
            {
                result = (ushort)((ushort)(_buffer[_readIndex++]) << 8);
                result |= (ushort)(_buffer[_readIndex++]);
            }
            return result;
        }
        /// <summary>
        /// For bytes 01 02 03 04, little-endian gives 0x04030201 and big-endian gives 0x01020304.
        /// </summary>
        public uint Read4Byte(bool littleEndian)
        {
            if ((_readIndex + 4) > _writeIndex)
            {
                throw new IndexOutOfRangeException(ERR_MSG_EXCEED_PACKET_SIZE);
            }
            uint result;
            if (littleEndian)
            {

                result = (uint)(_buffer[_readIndex++]);
                result |= (uint)(_buffer[_readIndex++]) << 8;
                result |= (uint)(_buffer[_readIndex++]) << 16;
                result |= (uint)(_buffer[_readIndex++]) << 24;
            }
            else
            {
                result = (uint)(_buffer[_readIndex++]) << 24;
                result |= (uint)(_buffer[_readIndex++]) << 16;
                result |= (uint)(_buffer[_readIndex++]) << 8;
                result |= (uint)(_buffer[_readIndex++]);
            }
            return result;
        }

        public int Size()
        {
            return _writeIndex;
        }
        /// <summary>
        /// Only the write position returns to 0; the read position and the old bytes stay until
        /// they are overwritten.
        /// </summary>
        public void Clear()
        {
            _writeIndex = 0;
        }
        public void ResetRead()
        {
            _readIndex = 0;
        }
        /// <summary>
        /// Returns the whole backing array of 1034 elements, not just the first Size() bytes.
        /// </summary>
        public IList<byte> GetBuffer()
        {
            return _buffer;
        }

        /// <summary>
        /// Sends only the first Size() bytes.
        /// </summary>
        public void Write(IceAdapterAgent agent)
        {
            agent.Write(_buffer, 0, _writeIndex);
        }


        /// <summary>
        /// Makes one agent read of up to 1034 bytes, and the count it returns becomes Size(), so a
        /// 0-byte read leaves the packet empty.
        /// </summary>
        public int Read(IceAdapterAgent agent)
        {
            var len = agent.Read(_buffer, 0, MAX_PACKET_SIZE);
            _writeIndex = len;
            return len;
        }
    }
}
