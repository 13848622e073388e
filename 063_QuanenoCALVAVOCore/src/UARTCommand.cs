/*
 * Builds and parses the byte frames of a serial command protocol. Outgoing commands start with a
 * seven-character ASCII key followed by the bitwise complement of each key byte, then
 * command-specific fields. Incoming bytes accumulate in a caller-owned receiveBuffer.
 * ReceiveCommand finds and removes one complete frame starting with "NY", and the Receive*
 * wrappers decode its payload into an address check, a 32-bit value or a checksummed data block.
 * Partial frames stay in the buffer for a later call, and the wrappers turn any exception into
 * failure with status 0xFF.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace Quaneno.CALVAVO.Core
{
    internal static class UARTCommand
    {
        /// <summary>
        /// Command types whose frames have the transmit bit set but are still accepted;
        /// ReceiveCommand decodes only 0x05 among them.
        /// </summary>
        private static readonly List<byte> SPECIAL_COMMAND_TYPE = new List<byte>
        {
            0x05
        };

        /// <summary>
        /// Succeeds when a frame of commandType arrives and its first two payload bytes, read
        /// little-endian, equal the low 16 bits of address; e.g. address 0x12345 matches payload 45
        /// 23. A payload shorter than two bytes reads as 0.
        /// </summary>
        internal static Tuple<bool, byte> ReceiveStatusCommand(SerialPort serialPort, List<byte> receiveBuffer, byte commandType, long address = 0x00)
        {
            try
            {
                Tuple<bool, byte, byte[]> receiveSource = UARTCommand.ReceiveCommand(serialPort, receiveBuffer, commandType);
                if (!receiveSource.Item1)
                {
                    return new Tuple<bool, byte>(false, receiveSource.Item2);
                }
                using (BinaryReader reader = new BinaryReader(new MemoryStream(receiveSource.Item3)))
                {
                    ushort addressResult = reader.BaseStream.Position + 2 <= reader.BaseStream.Length ? reader.ReadUInt16() : (ushort)0x00;
                    return new Tuple<bool, byte>((address & 0xFFFF) == addressResult, receiveSource.Item2);
                }
            }
            catch
            {
                return new Tuple<bool, byte>(false, (byte)0xFF);
            }
        }

        /// <summary>
        /// Returns the first four payload bytes as a little-endian uint; a shorter payload makes
        /// ReadUInt32 throw, which the catch turns into (false, 0xFF, 0).
        /// </summary>
        internal static Tuple<bool, byte, uint> ReceiveReadUpdateableResourcesAddressOrBodySizeCommand(SerialPort serialPort, List<byte> receiveBuffer, byte commandType)
        {
            try
            {
                Tuple<bool, byte, byte[]> receiveSource = UARTCommand.ReceiveCommand(serialPort, receiveBuffer, commandType);
                if (!receiveSource.Item1)
                {
                    return new Tuple<bool, byte, uint>(false, receiveSource.Item2, 0);
                }
                using (BinaryReader reader = new BinaryReader(new MemoryStream(receiveSource.Item3)))
                {
                    return new Tuple<bool, byte, uint>(true, receiveSource.Item2, reader.ReadUInt32());
                }
            }
            catch
            {
                return new Tuple<bool, byte, uint>(false, (byte)0xFF, 0);
            }
        }

        /// <summary>
        /// The payload holds a 16-bit address, a 16-bit length, that many data bytes, then a 32-bit
        /// checksum equal to the wrapping sum of every byte before it. For example, 10 00 01 00 7F
        /// sums to 0x90. Item1 needs both checksum and address to match, but the data is returned
        /// either way.
        /// </summary>
        internal static Tuple<bool, byte, byte[]> ReceiveReadCommand(SerialPort serialPort, List<byte> receiveBuffer, byte commandType, long address = 0x00)
        {
            try
            {
                Tuple<bool, byte, byte[]> receiveSource = UARTCommand.ReceiveCommand(serialPort, receiveBuffer, commandType);
                if (!receiveSource.Item1)
                {
                    return new Tuple<bool, byte, byte[]>(false, receiveSource.Item2, null);
                }
                using (BinaryReader reader = new BinaryReader(new MemoryStream(receiveSource.Item3)))
                {
                    ushort addressResult = reader.ReadUInt16();
                    ushort length = reader.ReadUInt16();
                    byte[] dataSource = reader.ReadBytes(length);
                    long stramLength = reader.BaseStream.Position;
                    uint stramCheckSum = reader.ReadUInt32();
                    // Rewinds to sum the address, length and data fields, which end at
                    // stramLength.
                    reader.BaseStream.Position = 0;
                    uint dataChecksum = 0;
                    for (long i = reader.BaseStream.Position; i < stramLength; i++)
                    {
                        dataChecksum += reader.ReadByte();
                    }
                    return new Tuple<bool, byte, byte[]>(stramCheckSum == dataChecksum && (address & 0xFFFF) == addressResult, receiveSource.Item2, dataSource);
                }
            }
            catch
            {
                return new Tuple<bool, byte, byte[]>(false, (byte)0xFF, null);
            }
        }

        /// <summary>
        /// Returns (matched, status, payload) for the first complete frame and removes it from
        /// receiveBuffer. If no complete frame is present yet, Item1 is false and the status is
        /// 0xFF. A frame is "NY", a type byte whose bit 7 marks a transmit frame, a status byte, a
        /// length byte and the payload. A complete frame of another type is still consumed and
        /// reported as false.
        /// </summary>
        internal static Tuple<bool, byte, byte[]> ReceiveCommand(SerialPort serialPort, List<byte> receiveBuffer, byte commandType)
        {
            // Drains everything pending on the port, so bytes beyond the current frame stay
            // buffered for later calls.
            if (serialPort.BytesToRead > 0)
            {
                byte[] buffer = new byte[serialPort.BytesToRead];
                serialPort.Read(buffer, 0, buffer.Length);
                receiveBuffer.AddRange(buffer);
            }
            if (receiveBuffer.Count >= 5)
            {
                byte[] keyBuffer = Encoding.ASCII.GetBytes("NY");
                do
                {
                    bool typeCheck = true;
                    for (int i = 0; i < keyBuffer.Length; i++)
                    {
                        if (receiveBuffer[i] != keyBuffer[i])
                        {
                            typeCheck = false;
                            break;
                        }
                    }
                    // receiveBuffer[4] is the payload length; if the payload has not fully
                    // arrived, the buffer is left untouched to wait for more bytes.
                    if (typeCheck && receiveBuffer.Count < 5 + receiveBuffer[4])
                    {
                        return new Tuple<bool, byte, byte[]>(false, (byte)0xFF, null);
                    }
                    else if (typeCheck)
                    {
                        using (BinaryReader reader = new BinaryReader(new MemoryStream(receiveBuffer.ToArray())))
                        {
                            reader.BaseStream.Position += keyBuffer.Length;
                            byte commandTypeResult = reader.ReadByte();
                            bool isTransmit = (commandTypeResult & 0x80) != 0;
                            commandTypeResult = (byte)(commandTypeResult & 0x7F);
                            // Other transmit frames are skipped by dropping one byte and
                            // rescanning for the next "NY".
                            if (isTransmit && !SPECIAL_COMMAND_TYPE.Contains(commandTypeResult))
                            {
                                receiveBuffer.RemoveAt(0);
                                continue;
                            }
                            byte statusCode = reader.ReadByte();
                            byte dataLength = reader.ReadByte();
                            if (!isTransmit)
                            {
                                // E.g. 4E 59 03 00 02 AA BB gives type 3, status 0 and payload AA
                                // BB, and all seven bytes are removed.
                                byte[] dataBuffer = reader.ReadBytes(dataLength);
                                if (receiveBuffer.Count < 5 + dataLength)
                                {
                                    return new Tuple<bool, byte, byte[]>(false, (byte)0xFF, null);
                                }
                                receiveBuffer.RemoveRange(0, 5 + dataLength);
                                return new Tuple<bool, byte, byte[]>(commandType == commandTypeResult, statusCode, dataBuffer);
                            }
                            else if (commandTypeResult == 0x05)
                            {
                                // For type 0x05, the 16-bit value at payload offset 2 adds bytes
                                // beyond the header length. The frame then spans 5 + dataLength +
                                // transmitLength bytes, so dataLength 8 with transmitLength 0x10
                                // takes 29 bytes, and both parts are returned.
                                long position = reader.BaseStream.Position;
                                reader.BaseStream.Position += 2;
                                ushort transmitLength = reader.ReadUInt16();
                                if (receiveBuffer.Count < 5 + dataLength + transmitLength)
                                {
                                    return new Tuple<bool, byte, byte[]>(false, statusCode, null);
                                }
                                reader.BaseStream.Position = position;
                                byte[] dataBuffer = reader.ReadBytes(dataLength + transmitLength);
                                receiveBuffer.RemoveRange(0, 5 + dataLength + transmitLength);
                                return new Tuple<bool, byte, byte[]>(commandType == commandTypeResult, statusCode, dataBuffer);
                            }
                            // Reached only for listed transmit types other than 0x05; one byte is
                            // dropped to resync.
                            receiveBuffer.RemoveAt(0);
                        }
                    }
                    else
                    {
                        // No "NY" at the start, so one byte is dropped and scanning continues.
                        receiveBuffer.RemoveAt(0);
                    }
                } while (receiveBuffer.Count >= 5);
                return new Tuple<bool, byte, byte[]>(false, (byte)0xFF, null);
            }
            return new Tuple<bool, byte, byte[]>(false, (byte)0xFF, null);
        }

        /// <summary>
        /// Appends informationyData unchanged after the key header, with no checksum.
        /// </summary>
        internal static byte[] GenerateInformationCommand(byte[] informationyData)
        {
            List<byte> list = UARTCommand.GenerateBaseCommand("NYISPFV");
            list.AddRange(informationyData);
            return list.ToArray();
        }

        internal static byte[] GenerateEmbeddedFlashModeCommand()
        {
            return UARTCommand.GenerateBaseCommand("NYISPEF").ToArray();
        }

        internal static byte[] GenerateSPIFlashModeCommand()
        {
            return UARTCommand.GenerateBaseCommand("NYISPSF").ToArray();
        }

        /// <summary>
        /// Builds a write frame for the slice of buffer at offset address, clipped to the bytes
        /// that remain. For example, a 0x300-byte buffer with address 0x200 and length 0x200 yields
        /// 0x100 bytes. Returns the frame, the slice's source address and its actual length.
        /// </summary>
        internal static Tuple<byte[], long, int> GenerateUpdateCommand(byte[] buffer, uint sourceStartAddress, uint targeStartAddress, int address, int length)
        {
            byte[] updateBuffer = new byte[(address + length) > buffer.Length ? buffer.Length - address : length];
            Buffer.BlockCopy(buffer, address, updateBuffer, 0, updateBuffer.Length);
            List<byte> list = UARTCommand.GenerateBaseCommand("NYISPWR");
            int checkSumIndex = list.Count;
            // The flag is 0x01 whenever the requested length is 0x200, even if the slice was
            // clipped shorter.
            list.Add((byte)(length == 0x200 ? 0x01 : 0x00));
            // BitConverter writes the fields in host byte order, which is little-endian on x86 and
            // x64.
            list.AddRange(BitConverter.GetBytes((uint)(sourceStartAddress + address)));
            list.AddRange(BitConverter.GetBytes((ushort)updateBuffer.Length));
            list.AddRange(BitConverter.GetBytes((uint)(targeStartAddress + address)));
            list.AddRange(updateBuffer);
            uint checkSum = 0;
            // The checksum is the wrapping uint sum from the flag byte through the data, excluding
            // the key header.
            for (int i = checkSumIndex; i < list.Count; i++)
            {
                checkSum += list[i];
            }
            list.AddRange(BitConverter.GetBytes(checkSum));
            return new Tuple<byte[], long, int>(list.ToArray(), (sourceStartAddress + address), updateBuffer.Length);
        }

        internal static byte[] GenerateReadUpdateableResourcesAddressCommand()
        {
            return UARTCommand.GenerateBaseCommand("NYISPCR").ToArray();
        }

        internal static byte[] GenerateReadBodySizeCommand()
        {
            return UARTCommand.GenerateBaseCommand("NYISPGS").ToArray();
        }

        /// <summary>
        /// Key header, then a 0x00 byte, the 32-bit start address and the 16-bit byte count.
        /// </summary>
        internal static byte[] GenerateReadCommand(uint address, ushort length)
        {
            List<byte> list = UARTCommand.GenerateBaseCommand("NYISPRD");
            list.Add(0x00);
            list.AddRange(BitConverter.GetBytes(address));
            list.AddRange(BitConverter.GetBytes(length));
            return list.ToArray();
        }

        /// <summary>
        /// Same layout as the read frame but without the length; the address is returned alongside
        /// the frame.
        /// </summary>
        internal static Tuple<byte[], uint> GenerateEraseCommand(uint address)
        {
            List<byte> list = UARTCommand.GenerateBaseCommand("NYISPSE");
            list.Add(0x00);
            list.AddRange(BitConverter.GetBytes(address));
            return new Tuple<byte[], uint>(list.ToArray(), address);
        }

        /// <summary>
        /// The ASCII key is followed by the bitwise complement of every key byte in the same order,
        /// e.g. 'N' (0x4E) becomes 0xB1, so a seven-character key yields a 14-byte header.
        /// </summary>
        internal static List<byte> GenerateBaseCommand(string key)
        {
            byte[] keyBuffer = Encoding.ASCII.GetBytes(key);
            List<byte> list = new List<byte>(keyBuffer);
            list.AddRange(keyBuffer.Select(item => (byte)~item));
            return list;
        }
    }
}
