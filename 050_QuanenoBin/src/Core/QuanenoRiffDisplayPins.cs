/*
 * Holds a list of pin types and converts it to and from a count-prefixed byte sequence: one length
 * byte, then one code byte per pin. The reading constructor seeks to the chunk's payload, reads
 * the pins, sets EndChunk on the chunk and restores the reader's earlier position, so the caller's
 * stream location is unchanged. Serialize writes the same layout and returns the sum of the byte
 * counts the writer reports. The nested converter maps pins to codes in both directions and falls
 * back to PA1 for values it does not know.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffDisplayPins : IRiffFormatSerializable
    {
        /// <summary>
        /// Any failure while reading is replaced by this one exception, created once per object, so
        /// the original exception is not passed on.
        /// </summary>
        private readonly FormatException ErrorMessageException = new FormatException("not a display pins format.");

        internal List<PinType> Pins { get; } = new List<PinType>();

        internal QuanenoRiffDisplayPins(List<PinType> pins)
        {
            // The caller's list is stored as is, so later changes to that list show up in Pins.
            this.Pins = pins;
        }

        internal QuanenoRiffDisplayPins(BinaryReader reader, RiffChunk infoChunk)
        {
            try
            {
                long pos = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;
                // The count is a single byte, so at most 255 pins are read, and a count of zero
                // leaves the list empty.
                byte len = reader.ReadByte();
                for (int i = 0; i < len; i++)
                {
                    Pins.Add(PinTypeConverter.Convert(reader.ReadByte()));
                }
                
                infoChunk.EndChunk = true;
                reader.BaseStream.Position = pos;
            }
            catch { throw ErrorMessageException; }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // The count is stored in one byte to match the reading constructor.
            long length = writer.WriteValue8((byte)Pins.Count);
            foreach (var item in Pins)
            {
                length += writer.WriteValue8(PinTypeConverter.Convert(item));
            }
            return length;
        }

        internal static class PinTypeConverter
        {
            private static PinType DEFAULT_VALUE => PinType.PA1;
            private static readonly Dictionary<PinType, byte> COLLECTION = new Dictionary<PinType, byte>()
            {
                {PinType.PA0, 0x00},
                {PinType.PA1, 0x01},
                {PinType.PA2, 0x02},
                {PinType.PA3, 0x03},
                {PinType.PB0, 0x04},
                {PinType.PB1, 0x05},
                {PinType.PB2, 0x06},
                {PinType.PB3, 0x07},
                {PinType.PC0, 0x08},
                {PinType.PC1, 0x09},
                {PinType.PC2, 0x0a},
                {PinType.PC3, 0x0b},
                {PinType.PD0, 0x0c},
                {PinType.PD1, 0x0d},
                {PinType.PD2, 0x0e},
                {PinType.PD3, 0x0f},
                {PinType.PE0, 0x10},
                {PinType.PE1, 0x11},
                {PinType.PE2, 0x12},
                {PinType.PE3, 0x13},
            };

            internal static byte Convert(PinType value)
            {
                // A pin that is missing from the table is written as PA1's code, 0x01.
                return COLLECTION[COLLECTION.ContainsKey(value) ? value : DEFAULT_VALUE];
            }

            internal static PinType Convert(byte value)
            {
                // Codes outside 0x00–0x13 decode to PA1, so 0x20 reads back as PA1.
                if (COLLECTION.ContainsValue(value))
                {
                    foreach (var keyvalue in COLLECTION)
                    {
                        if (keyvalue.Value == value)
                        {
                            return keyvalue.Key;
                        }
                    }
                }
                return DEFAULT_VALUE;
            }
        }
    }
}
