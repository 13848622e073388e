/*
 * Builds and parses frames for the serial in-system-programming protocol. Each outgoing command
 * starts with a seven-character ASCII key, then the bitwise complement of each key byte. After
 * that come command-specific fields in machine byte order, and some commands end with a 32-bit
 * byte sum. Replies build up in a buffer that the caller owns and keeps between calls.
 * ReceiveCommand resyncs on the "NY" header and takes out one complete frame. The Receive*
 * wrappers then decode its payload and turn any exception into a false result with status 0xFF.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Quaneno.CALVAVO.Device
{
    internal static class UARTCommand
    {
        /// <summary>
        /// For these command types a reply with bit 7 set is still accepted. The third and fourth
        /// payload bytes of such a reply hold a ushort data count, which makes the frame longer
        /// than its length byte says.
        /// </summary>
        private static readonly List<byte> SPECIAL_COMMAND_TYPE = new List<byte>() { 0x05 }; // 升級命令要回2個bytes

        /// <summary>
        /// Succeeds only when a frame of commandType arrived and its first two payload bytes, read
        /// as a ushort, equal the low 16 bits of address. For example, address 0x12345 must echo
        /// 0x2345. A payload shorter than two bytes reads as 0, which matches the default address.
        /// </summary>
        internal static Tuple<bool, byte> ReceiveStatusCommand(IConnectionElement connectionElement, List<byte> receiveBuffer, byte commandType, long address = 0)
        {
            try
            {
                Tuple<bool, byte, byte[]> receiveCommand = ReceiveCommand(connectionElement, receiveBuffer, commandType);
                if (!receiveCommand.Item1) { return Tuple.Create(false, receiveCommand.Item2); }
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(receiveCommand.Item3)))
                {
                    ushort receiveAddress = binaryReader.BaseStream.Position + 2 > binaryReader.BaseStream.Length ? (ushort)0 : binaryReader.ReadUInt16();
                    return Tuple.Create((address & 0xFFFF) == receiveAddress, receiveCommand.Item2);
                }
            }
            catch { return Tuple.Create(false, (byte)0xFF); }
        }

        /// <summary>
        /// Decodes the first four payload bytes as a uint. A shorter payload throws and is reported
        /// as (false, 0xFF, 0).
        /// </summary>
        internal static Tuple<bool, byte, uint> ReceiveReadUpdateableResourcesAddressOrBodySizeCommand(IConnectionElement connectionElement, List<byte> receiveBuffer, byte commandType)
        {
            try
            {
                Tuple<bool, byte, byte[]> receiveCommand = ReceiveCommand(connectionElement, receiveBuffer, commandType);
                if (!receiveCommand.Item1) { return Tuple.Create(false, receiveCommand.Item2, 0U); }
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(receiveCommand.Item3)))
                {
                    return Tuple.Create(true, receiveCommand.Item2, binaryReader.ReadUInt32());
                }
            }
            catch { return Tuple.Create(false, (byte)0xFF, 0U); }
        }

        /// <summary>
        /// Expects this payload: a ushort address, a ushort byte count, that many data bytes, then
        /// a uint sum of every byte before it. The data is returned even when the sum or address
        /// check fails, so callers must test Item1.
        /// </summary>
        internal static Tuple<bool, byte, byte[]> ReceiveReadCommand(IConnectionElement connectionElement, List<byte> receiveBuffer, byte commandType, long address = 0)
        {
            try
            {
                Tuple<bool, byte, byte[]> receiveCommand = ReceiveCommand(connectionElement, receiveBuffer, commandType);
                if (!receiveCommand.Item1) { return Tuple.Create(false, receiveCommand.Item2, (byte[])null); }
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(receiveCommand.Item3)))
                {
                    ushort receiveAddress = binaryReader.ReadUInt16();
                    ushort lengthCount = binaryReader.ReadUInt16();
                    byte[] buffer = binaryReader.ReadBytes(lengthCount);
                    long calculatePosition = binaryReader.BaseStream.Position;
                    uint checkSUM = binaryReader.ReadUInt32();
                    binaryReader.BaseStream.Position = 0;
                    uint sUM = 0;
                    // Re-reads from offset 0 up to the checksum. For example, address bytes 00 10,
                    // count 02 00 and data AA BB sum to 0x10+0x02+0xAA+0xBB = 0x177.
                    for (long i = binaryReader.BaseStream.Position; i < calculatePosition; i++) { sUM += binaryReader.ReadByte(); } // 計算SUM
                    return Tuple.Create(checkSUM == sUM && (address & 0xFFFF) == receiveAddress, receiveCommand.Item2, buffer);
                }
            }
            catch { return Tuple.Create(false, (byte)0xFF, (byte[])null); }
        }

        /// <summary>
        /// Returns (type matched, status, payload) for the first complete frame in receiveBuffer.
        /// If no frame is complete yet it returns (false, 0xFF, null) and leaves the partial data
        /// for the next call. Bytes before a header are dropped.
        /// </summary>
        internal static Tuple<bool, byte, byte[]> ReceiveCommand(IConnectionElement connectionElement, List<byte> receiveBuffer, byte commandType)
        {
            // Takes only what the link already holds, without waiting, so callers repeat the call
            // until a frame is complete.
            if (connectionElement.BytesToRead > 0)
            {
                byte[] readBuffer = new byte[connectionElement.BytesToRead];
                int readLength = connectionElement.Read(readBuffer, 0, readBuffer.Length);
                if (readLength > 0)
                {
                    Array.Resize(ref readBuffer, readLength);
                    receiveBuffer.AddRange(readBuffer);
                }
            }
            // Five bytes form the fixed header: 'N', 'Y', type, status, length.
            if (receiveBuffer.Count >= 5)
            {
                byte[] commandBuffer = Encoding.ASCII.GetBytes("NY");
                do
                {
                    bool result = true;
                    for (int i = 0; i < commandBuffer.Length; i++)
                    {
                        // On a mismatch one byte is dropped and the scan tries the next offset.
                        if (receiveBuffer[i] != commandBuffer[i]) { result = false; break; }
                    }
                    // A header was found but its body has not fully arrived, so return and keep
                    // the buffer as it is. For example, length 3 needs 8 buffered bytes.
                    if (result && receiveBuffer.Count < 5 + receiveBuffer[4]) { return Tuple.Create(false, (byte)0xFF, (byte[])null); }

                    if (result)
                    {
                        using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(receiveBuffer.ToArray())))
                        {
                            binaryReader.BaseStream.Position += commandBuffer.Length;
                            byte receiveType = binaryReader.ReadByte();
                            // The low seven bits give the command type. For example, 0x85 is type
                            // 0x05 with bit 7 set.
                            bool isSuccess = (receiveType & 0x80) != 0;
                            byte type = (byte)(receiveType & 0x7F);
                            // A bit-7 frame of an ordinary type is treated as a false header
                            // match, so one byte is dropped and scanning goes on.
                            if (isSuccess && !SPECIAL_COMMAND_TYPE.Contains(type)) { receiveBuffer.RemoveAt(0); continue; }
                            byte status = binaryReader.ReadByte();
                            byte lengthCount = binaryReader.ReadByte();
                            if (!isSuccess)
                            {
                                byte[] buffer = binaryReader.ReadBytes(lengthCount);
                                if (receiveBuffer.Count < 5 + lengthCount) { return Tuple.Create(false, (byte)0xFF, (byte[])null); }
                                receiveBuffer.RemoveRange(0, 5 + lengthCount);
                                // The frame is consumed even when its type differs from
                                // commandType, so an unexpected reply is thrown away with a false
                                // result.
                                return Tuple.Create(commandType == type, status, buffer);
                            }
                            else
                            {
                                if (type == 0x05)
                                {
                                    // The data count sits two bytes into the payload. Reading it
                                    // needs at least nine buffered bytes; with fewer, an
                                    // EndOfStreamException reaches the wrapper's catch.
                                    long dataCountPosition = binaryReader.BaseStream.Position;
                                    binaryReader.BaseStream.Position += 2;
                                    ushort dataCount = binaryReader.ReadUInt16();
                                    // For example, length 4 with data count 256 needs 265 buffered
                                    // bytes, and the returned payload holds the 260 bytes after
                                    // the header.
                                    if (receiveBuffer.Count < 5 + lengthCount + dataCount) { return Tuple.Create(false, status, (byte[])null); }
                                    binaryReader.BaseStream.Position = dataCountPosition;
                                    byte[] buffer = binaryReader.ReadBytes(lengthCount + dataCount);
                                    receiveBuffer.RemoveRange(0, 5 + lengthCount + dataCount);
                                    return Tuple.Create(commandType == type, status, buffer);
                                }
                                else
                                {
                                    receiveBuffer.RemoveAt(0); // 不管怎麼說，成功的命令都是要有data，不能只有length，這肯定是綁錯的
                                }
                            }
                        }
                    }
                    else { receiveBuffer.RemoveAt(0); }
                } while (receiveBuffer.Count >= 5);
                // Fewer than five bytes remain with no frame found; they are kept for the next
                // call.
                return Tuple.Create(false, (byte)0xFF, (byte[])null);
            }
            return Tuple.Create(false, (byte)0xFF, (byte[])null);
        }

        internal static byte[] GenerateInformationCommand(byte[] informationyData)
        {
            // The caller's data is appended unchanged after the 14-byte key header.
            List<byte> buffers = GenerateBaseCommand("NYISPFV");
            buffers.AddRange(informationyData);
            return buffers.ToArray();
        }

        internal static byte[] GenerateEmbeddedFlashModeCommand() => GenerateBaseCommand("NYISPEF").ToArray();

        internal static byte[] GenerateSPIFlashModeCommand() => GenerateBaseCommand("NYISPSF").ToArray();

        internal static Tuple<byte[], long, int> GenerateUpdateCommand(byte[] buffer, uint sourceStartAddress, uint targeStartAddress, int address, int length)
        {
            // The chunk is cut short at the end of buffer. For example, 1000 bytes with address
            // 512 and length 512 gives 488 bytes.
            byte[] newBuffer = new byte[address + length > buffer.Length ? buffer.Length - address : length];
            Buffer.BlockCopy(buffer, address, newBuffer, 0, newBuffer.Length);

            List<byte> writeBuffers = GenerateBaseCommand("NYISPWR");
            int sumStartPosition = writeBuffers.Count;
            // The flag depends on the requested length, so a shortened last chunk of a 512-byte
            // request still sends 1.
            writeBuffers.Add((byte)(length == 512 ? 1 : 0));
            // Both addresses are offset by address. The fields are 4, 2 and 4 bytes wide.
            writeBuffers.AddRange(BitConverter.GetBytes((uint)(sourceStartAddress + address)));
            writeBuffers.AddRange(BitConverter.GetBytes((ushort)newBuffer.Length));
            writeBuffers.AddRange(BitConverter.GetBytes((uint)(targeStartAddress + address)));
            writeBuffers.AddRange(newBuffer);
            uint sum = 0;
            // The sum covers the flag, addresses, count and data, but not the key header.
            for (int i = sumStartPosition; i < writeBuffers.Count; i++)
            {
                sum += writeBuffers[i]; // 計算SUM
            }
            writeBuffers.AddRange(BitConverter.GetBytes(sum));
            // Returns the frame along with the chunk's source address and its actual length.
            return Tuple.Create(writeBuffers.ToArray(), sourceStartAddress + address, newBuffer.Length);
        }

        internal static byte[] GenerateReadUpdateableResourcesAddressCommand() => GenerateBaseCommand("NYISPCR").ToArray(); // Read Body Address

        internal static byte[] GenerateReadBodySizeCommand() => GenerateBaseCommand("NYISPGS").ToArray(); // Get Body Size

        internal static byte[] GenerateReadCommand(uint address, ushort length)
        {
            List<byte> buffers = GenerateBaseCommand("NYISPRD");
            buffers.Add(0x00); // 預設是Code Flash
            buffers.AddRange(BitConverter.GetBytes(address));
            buffers.AddRange(BitConverter.GetBytes(length));
            return buffers.ToArray();
        }

        internal static Tuple<byte[], uint> GenerateEraseCommand(uint address)
        {
            List<byte> buffers = GenerateBaseCommand("NYISPSE");
            buffers.Add(0x00); // 預設是Code Flash
            buffers.AddRange(BitConverter.GetBytes(address));
            return Tuple.Create(buffers.ToArray(), address);
        }

        internal static List<byte> GenerateBaseCommand(string key)
        {
            byte[] buffer = Encoding.ASCII.GetBytes(key);
            List<byte> buffers = new List<byte>(buffer);
            // The key bytes are followed by their complements, so 'N' (0x4E) pairs with 0xB1 seven
            // positions later.
            buffers.AddRange(buffer.Select(item => (byte)~item));
            return buffers;
        }
    }
}
