/*
 * Pairs a byte array with the block it starts at (DataBuffer), and a start block with only a
 * length (DataInfomation). Every DataBuffer constructor ends in the array-and-block one.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.USBClassLibrary.Core
{
    internal class DataBuffer
    {
        internal byte[] Data;
        internal ushort StartBlock;

        internal DataBuffer()
        {
        }

        internal DataBuffer(byte[] data=null, ushort startBlock=0):this()
        {
            Data = data;
            StartBlock = startBlock;
        }
        /// <summary>
        /// An IBuffer is enumerated into a new array; null stays null.
        /// </summary>
        internal DataBuffer(IBuffer buffer = null, ushort startBlock = 0) : this(buffer != null ? Enumerable.ToArray(buffer) : null, startBlock)
        {

        }
        internal DataBuffer(List<byte> data = null, ushort startBlock = 0) : this(data?.ToArray(), startBlock)
        {
        }
        /// <summary>
        /// Allocates a zero-filled array of the requested length.
        /// </summary>
        internal DataBuffer(long length, ushort startBlock = 0):this(new byte[length],startBlock)
        {
        }
    }
    internal class DataInfomation
    {
        internal ushort StartBlock;
        internal int Length;

        internal DataInfomation(DataBuffer dataBuffer)
        {
            // Reads Data.Length, so a DataBuffer whose Data is null throws NullReferenceException
            // here.
            Length = dataBuffer.Data.Length;
            StartBlock = dataBuffer.StartBlock;
        }
        internal DataInfomation(int length, ushort startBlock=0)
        {
            Length = length;
            StartBlock = startBlock;
        }
    }
}
