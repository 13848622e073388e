/*
 * Reads and writes a chip's pin settings as a map from pin type to a byte array. The reader
 * ignores the stored count byte and gets the list of pin types to expect from ChipSeriesFactory
 * for the chip series. It then reads one length-prefixed byte array per type, in that list's
 * order. Serialize writes a count byte, then each entry as a length byte followed by its bytes.
 */
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Factory;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Bin.Core
{
    internal class QuanenoRiffPins : IRiffFormatSerializable
    {
        /// <summary>
        /// Keys come from ChipSeriesFactory.PinTypes when reading; the keys are not stored in the
        /// chunk, only the values.
        /// </summary>
        internal Dictionary<PinType, byte[]> Pins { get; } = new Dictionary<PinType, byte[]>();
        internal QuanenoRiffPins(Dictionary<PinType, byte[]> pins)
        {
            Pins = pins;
        }

        private readonly FormatException ErrorMessageException = new FormatException("not a pins format.");
        /// <summary>
        /// The chip series and format version choose the pin type list that drives the read, and
        /// that list's order must match the order the entries were written in.
        /// </summary>
        internal QuanenoRiffPins(BinaryReader reader, RiffChunk infoChunk, ChipSeries chipSeries, int formatVersion)
        {
            try
            {
                var savePosition = reader.BaseStream.Position;
                reader.BaseStream.Position = infoChunk.StreamPosition;

                reader.ReadByte(); // 数は見ない

                // Binファイル書き出し時と同じ条件で回す
                foreach (var pinType in ChipSeriesFactory.PinTypes(formatVersion >= 2 || chipSeries != ChipSeries.DaltazaNAND ? chipSeries : ChipSeries.DaltazaNANDBCH))
                {
                    // A version 1 DaltazaNAND record is read with the DaltazaNANDBCH list, while
                    // version 2 and later records use the series' own list. Each entry is one
                    // length byte, then that many bytes.
                    var length = reader.ReadByte();
                    // A pin type listed twice would make Add throw, and the catch turns that into
                    // the format exception.
                    Pins.Add(pinType, reader.ReadBytes(length));
                }

                infoChunk.EndChunk = true;
                reader.BaseStream.Position = savePosition;
            }
            catch
            {
                throw ErrorMessageException;
            }
        }

        public long Serialize(RiffFileWriter writer)
        {
            // The count and each length are written as single bytes, and entries are written in
            // the dictionary's enumeration order.
            var result = writer.WriteValue8((byte)Pins.Count);
            foreach (var pin in Pins)
            {
                result += writer.WriteValue8((byte)pin.Value.Length);
                result += writer.Write(pin.Value, 0, pin.Value.Length);
            }
            return result;
        }
    }
}
