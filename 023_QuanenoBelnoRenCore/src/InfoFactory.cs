/*
 * Extension methods that read a slice of a byte list starting at an offset. They return the raw
 * bytes, text decoded with a given encoding (UTF-8 by default), or an unsigned integer built from
 * the bytes in big- or little-endian order. Offsets are cast to int, and an index outside the list
 * throws from the list's indexer.
 */
using System.Collections.Generic;
using System.Text;

namespace Quaneno.BelnoRen.Core
{
    internal static class InfoFactory
    {

        /// <summary>
        /// Copies exactly length bytes starting at baseAddress into a new array.
        /// </summary>
        internal static byte[] GetByte(this IList<byte> dataBuffer, ulong baseAddress, int length)
        {
            var list = new List<byte>();
            for (uint i = 0; i < length; i++)
            {
                list.Add(dataBuffer[(int)(baseAddress + i)]);
            }
            return list.ToArray();
        }

        internal static string GetString(this IList<byte> dataBuffer, ulong baseAddress)

        {
            return GetString(dataBuffer, baseAddress, Encoding.UTF8);
        }

        /// <summary>
        /// With no length given, decoding runs from baseAddress to the end of the list. A
        /// baseAddress equal to Count gives an empty string.
        /// </summary>
        internal static string GetString(this IList<byte> dataBuffer, ulong baseAddress, Encoding encoding)
        {
            var buffer = new byte[dataBuffer.Count - (int)baseAddress];
            for (uint i = 0; i < buffer.Length; i++)
            {
                buffer[i] = dataBuffer[(int)(baseAddress + i)];
            }
            return encoding.GetString(buffer);
        }

        internal static string GetString(this IList<byte> dataBuffer, ulong baseAddress, int length)

        {
            return GetString(dataBuffer, baseAddress, length, Encoding.UTF8);
        }

        internal static string GetString(this IList<byte> dataBuffer, ulong baseAddress, int length, Encoding encoding)
        {
            // A zero or negative length returns an empty string without touching the buffer.
            if (length <= 0)
            {
                return string.Empty;
            }
            var buffer = new byte[length];
            for (uint i = 0; i < length; i++)
            {
                buffer[i] = dataBuffer[(int)(baseAddress + i)];
            }
            return encoding.GetString(buffer);
        }

        /// <summary>
        /// The first byte is the most significant. For bytes 0x12, 0x34 and length 2 the result is
        /// 0x1234. Length must be at most 8 for the value to fit a ulong.
        /// </summary>
        internal static ulong GetInvertedData(this IList<byte> dataBuffer, ulong baseAddress, int length)
        {
            ulong r = 0;
            for (int i = 0; i < length; i++)
            {
                r += (ulong)dataBuffer[i + (int)baseAddress] << (8 * (length - 1 - i));
            }
            return r;
        }

        /// <summary>
        /// The first byte is the least significant. For bytes 0x12, 0x34 and length 2 the result is
        /// 0x3412. Length must be at most 8 for the value to fit a ulong.
        /// </summary>
        internal static ulong GetData(this IList<byte> dataBuffer, ulong baseAddress, int length)
        {
            ulong r = 0;
            for (int i = 0; i < length; i++)
            {
                r += (ulong)dataBuffer[i + (int)baseAddress] << (8 * i);
            }
            return r;
        }
    }
}
