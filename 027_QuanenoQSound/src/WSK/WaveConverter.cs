/*
 * Static helpers that convert between bytes, strings and integers in little-endian order, plus a
 * decibel-to-percent conversion. Strings are treated as one char per byte, so a four-character
 * chunk ID and its bytes map to each other directly.
 */
using System;
using System.Linq;

namespace Quaneno.QSound.WSK
{
    public class WaveConverter
    {
        /// <summary>
        /// 16进制转字符串
        /// </summary>
        /// <param name="ByteArray">The byte array.</param>
        /// <returns></returns>
        public static string ConverToString(byte[] ByteArray)
        {
            // Each byte becomes the char with the same code, e.g. bytes 0x41 0x42 give "AB"; an
            // empty array gives "".
            return
                ByteArray.Aggregate("", (current, b) => current + Convert.ToChar(b));
        }

        /// <summary>
        /// 字符串转16进制
        /// </summary>
        /// <param name="S">S.</param>
        /// <returns></returns>
        public static byte[] ConverToByte(string S)
        {
            var byteList = S.Select(Convert.ToByte).ToList();
            // Pads with zero bytes to an even length, e.g. "abc" gives 3 bytes plus one 0.
            while (byteList.Count % 2 > 0)
            {
                byteList.Add(0);
            }
            return byteList.ToArray();
        }

        /// <summary>
        /// 10进制转字符串
        /// </summary>
        /// <param name="Integer">10进制整数.</param>
        /// <returns></returns>
        public static string ConverToString(int Integer)
        {
            // Splits the int into four chars, lowest byte first, e.g. 0x01020304 gives char codes
            // 4, 3, 2, 1.
            var a = Convert.ToChar(Integer & 0xFF);
            var b = Convert.ToChar((Integer & 0xFF00) >> 8);
            var c = Convert.ToChar((Integer & 0xFF0000) >> 16);
            var d = Convert.ToChar((Integer & (long)0xFF000000) >> 24);
            return a.ToString() + b + c + d;
        }

        public static int ConverToInt32(byte[] ByteArray)
        {
            // Rebuilds an int from bytes, lowest first, e.g. {0x10, 0x27} gives 0x10 + 0x2700 =
            // 10000.
            return ByteArray.Select((t, i) => Convert.ToInt32(t) << i * 8).Sum();
        }

        public static int ConverToInt32(string S)
        {
            return S.Select((t, i) => Convert.ToInt32(t) << i * 8).Sum();
        }

        /// <summary>
        /// 转换数值
        /// </summary>
        /// <param name="ByteArray">The byte array.</param>
        /// <param name="BitPerSample">The bit per sample.</param>
        /// <returns></returns>
        public static int ConverToValue(byte[] ByteArray, int BitPerSample)
        {
            // For 8-bit data the bytes are summed into a short with no sign adjustment, e.g. a
            // single byte 200 returns 200.
            if (BitPerSample == 8)
            {
                short Value1 = 0;
                for (var I = 0; I < ByteArray.Length; I++)
                {
                    Value1 += (short)(Convert.ToInt16(ByteArray[I]) << I * 8);
                }
                return Value1;
            }
            // Other widths are read as two's complement: any value above 2^(bits-1)-1 has 2^bits
            // subtracted, e.g. 16-bit {0xFF, 0xFF} gives 65535, which exceeds 32767, so the result
            // is 65535 - 65536 = -1.
            var shiftNum = (int)Math.Pow(2, BitPerSample - 1) - 1;
            var means = (int)Math.Pow(2, BitPerSample);
            var value = ByteArray.Select((t, i) => t << i * 8).Sum();
            if (value > shiftNum)
            {
                return value - means;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// 10进制转16进制
        /// </summary>
        /// <param name="Integer">10进制整数.</param>
        /// <returns></returns>
        public static byte[] ConverToByte(int Integer)
        {
            // Splits into bytes through 16-bit words, e.g. 70000 gives low word 4464 and high word
            // 1, so the bytes are 112, 17, 1, 0.
            var retV = new byte[4];
            var lowWord = Integer % 65536;
            var highWord = Integer / 65536;
            retV[0] = Convert.ToByte(lowWord % 256);
            retV[1] = Convert.ToByte(lowWord / 256);
            retV[2] = Convert.ToByte(highWord % 256);
            retV[3] = Convert.ToByte(highWord / 256);
            return retV;
        }

        /// <summary>
        /// 10进制转16进制
        /// </summary>
        /// <returns></returns>
        public static byte[] ConverToByte(short Integer16)
        {
            // Low byte then high byte, e.g. 1000 gives 232 and 3.
            var bytes = new byte[2];
            bytes[0] = Convert.ToByte(Integer16 % 256);
            bytes[1] = Convert.ToByte(Integer16 / 256);
            return bytes;
        }

        /// <summary>
        /// DBs convert to percent.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static float DBConvertToPercent(float value)
        {
            // Treats -80 dB or below as silence and returns 0.
            if (value <= -80f)
            {
                return 0.0f;
            }
            // Otherwise returns 10^(dB/20) as a percentage, e.g. 0 dB gives 100 and -6 dB gives
            // about 50.1.
            var pow = value / 20;
            return (float)(Math.Pow(10, pow) * 100);
        }
    }
}
