/*
 * Maps each BinId to its byte signature and tests byte lists or seekable streams for it: both
 * CheckBinId overloads compare at one offset, IsBinId slides that check across offsets, and
 * GetBinId tries every enum value at offset 0.
 */
using Quaneno.Bin.Core;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Bin.Factory
{
    internal static class BinIdFactory
    {
        /// <summary>
        /// Values with no case get an empty array, which every check treats as no match.
        /// </summary>
        internal static byte[] GetBinIdArray(this BinId type)
        {
            switch (type)
            {
                case BinId.NY1: return new byte[] { 0x4e, 0x59, 0x31, 0x50, 0x50, 0x31, 0x59, 0x4e };
                case BinId.NY2: return new byte[] { 0x4e, 0x59, 0x32, 0x50, 0x50, 0x32, 0x59, 0x4e };
                case BinId.NY3: return new byte[] { 0xA5, 0xC3, 0x96, 0xF0, 0x0F, 0x69, 0x3C, 0x5A };
                case BinId.NY4: return new byte[] { 0x4e, 0x59, 0x34, 0x50, 0x50, 0x34, 0x59, 0x4e };
                case BinId.NY5: return new byte[] { 0x4e, 0x59, 0x35, 0x50, 0x50, 0x35, 0x59, 0x4e };
                case BinId.NY5PEVC: return new byte[] { 0x4e, 0x59, 0x35, 0x50, 0x50, 0x45, 0x56, 0x43 };
                case BinId.VALRATRA: return new byte[] { 0x4e, 0x59, 0x37, 0x50, 0x50, 0x37, 0x59, 0x4e };
                case BinId.SPI: return new byte[] { 0x4e, 0x59, 0x53, 0x46 };
                default: return new byte[] { };
            }
        }

        internal static bool IsBinId(this IList<byte> bytes, BinId type, int startIndex = 0)
        {
            // With 10 bytes and an 8-byte signature, only offsets 0 to 2 pass CheckBinId's length
            // test, so later offsets return false at once.
            for (var i = startIndex; i < bytes.Count; i++)
                if (CheckBinId(bytes, type, i)) return true;

            return false;
        }

        internal static bool CheckBinId(this IList<byte> bytes, BinId type, int startIndex = 0)
        {
            var inBytes = GetBinIdArray(type);

            if (inBytes.Length == 0) return false;
            if (bytes.Count < inBytes.Length) return false;
            if (startIndex + inBytes.Length > bytes.Count) return false;

            // Any stops at the first mismatched byte.
            return !inBytes.Where((idByte, index) => bytes[index + startIndex] != idByte).Any();
        }

        internal static bool CheckBinId(this System.IO.Stream stream, BinId type, int startIndex = 0)
        {
            var stop_position = stream.Position;
            var inBytes = GetBinIdArray(type);

            if (inBytes.Length == 0) return false;
            if (stream.Length < inBytes.Length) return false;
            if (startIndex + inBytes.Length > stream.Length) return false;

            // Seeks absolutely to startIndex, then restores the saved position so the caller sees
            // the stream unmoved.
            stream.Position = startIndex;
            var result = inBytes.Any(idByte => stream.ReadByte() != idByte);
            stream.Position = stop_position;

            return !result;
        }

        /// <summary>
        /// The shown signatures differ within their common length, so at most one matches; if none
        /// does, FirstOrDefault yields default(BinId).
        /// </summary>
        internal static BinId GetBinId(this IList<byte> bytes) => System.Enum.GetValues(typeof(BinId)).Cast<BinId>().FirstOrDefault(type => CheckBinId(bytes, type));
    }
}
