using System;
using System.Linq;

namespace Quaneno.Audio.WSK {
    public class WaveConverter {
        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="ByteArray">The byte array.</param>
        public static String ConverToString(Byte[] ByteArray) {
            // Each byte becomes one char with the same code (0-255), so a four-byte chunk ID gives
            // a four-char string.
            return ByteArray.Aggregate("", (current, b) => current + Convert.ToChar(b).ToString());
        }

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <param name="Integer">The integer.</param>
        public static String ConverToString(Int32 Integer) {
            // The low byte comes first (little-endian): 0x44434241 gives "ABCD".
            char c1 = Convert.ToChar(Integer & 0Xff);
            char c2 = Convert.ToChar((Integer & 0Xff00) >> 8);
            char c3 = Convert.ToChar((Integer & 0Xff0000) >> 16);
            // 0Xff000000 is a uint literal, so this is computed as long and stays in 0-255 even
            // when Integer is negative.
            char c4 = Convert.ToChar((Integer & 0Xff000000) >> 24);
            return c1.ToString() + c2 + c3 + c4;
        }

        /// <summary>
        /// Converts to int32.
        /// </summary>
        /// <param name="ByteArray">The byte array.</param>
        public static Int32 ConverToInt32(Byte[] ByteArray) {
            // Byte i is shifted by 8*i, so index 0 is least significant: {0x10, 0x27} gives 10000.
            return ByteArray.Select((t, index) => Convert.ToInt32(t) << (index * 8)).Sum();
        }

        /// <summary>
        /// Converts to int32.
        /// </summary>
        /// <param name="S">The string.</param>
        public static Int32 ConverToInt32(String S) {
            return S.Select((t, a) => Convert.ToInt32(t) << (a * 8)).Sum();
        }

        /// <summary>
        /// Converts to value.
        /// </summary>
        /// <param name="ByteArray">The byte array.</param>
        /// <param name="BitPerSample">The bit per sample.</param>
        public static Int32 ConverToValue(Byte[] ByteArray, Int32 BitPerSample) {
            // 8-bit bytes are added as unsigned values into a short: {0x80} gives 128.
            if (BitPerSample == 8) {
                short lresult = 0;
                for (int i = 0; i < ByteArray.Length; i++) {
                    int LeftRightToLeft = Convert.ToInt16(ByteArray[i]) << (i * 8);
                    lresult = (short)(lresult + LeftRightToLeft);
                }

                return lresult;
            }

            // For 16 bits limitValue is 32767 and fullValue is 65536. So {0xFF, 0xFF} sums to
            // 65535 and returns -1.
            int limitValue = (int)Math.Pow(2, BitPerSample - 1) - 1;
            int fullValue = (int)Math.Pow(2, BitPerSample);

            int result = ByteArray.Select((t, z) => t << (z * 8)).Sum();
            if (result > limitValue) {
                return result - fullValue;
            }

            return result;
        }

        /// <summary>
        /// Converts to byte.
        /// </summary>
        /// <param name="Integer">The integer.</param>
        public static Byte[] ConverToByte(Int32 Integer) {
            Byte[] r = new Byte[4];

            // The value is split into 16-bit halves, low half first: 70000 gives l=4464, h=1 and
            // so {0x70, 0x11, 0x01, 0x00}. Negative input makes % and / negative, and
            // Convert.ToByte throws OverflowException.
            int l = Integer % (65536);
            int h = Integer / (65536);

            r[0] = Convert.ToByte(l % 256);
            r[1] = Convert.ToByte(l / 256);

            r[2] = Convert.ToByte(h % 256);
            r[3] = Convert.ToByte(h / 256);
            return r;
        }

        /// <summary>
        /// Converts to byte.
        /// </summary>
        /// <param name="Integer16">The integer16.</param>
        public static Byte[] ConverToByte(Int16 Integer16) {
            // 300 gives {0x2C, 0x01}. A negative value gives its two's-complement bytes: -1 gives {0xFF, 0xFF}.
            int l = Integer16 & 0xFF;
            int h = (Integer16 >> 8) & 0xFF;
            return new[] { Convert.ToByte(l), Convert.ToByte(h) };
        }

        /// <summary>
        /// Converts to bytes.
        /// </summary>
        /// <param name="S">The s.</param>
        public static Byte[] ConverToByte(String S) {
            // Each char must be in 0-255 or Convert.ToByte throws. An odd count is padded with one
            // zero byte, so "abc" gives four bytes.
            var items = S.Select(Convert.ToByte).ToList();
            while (items.Count % 2 > 0) {
                items.Add(0x00);
            }

            return items.ToArray();
        }

        /// <summary>
        /// 将dB转换为百分比
        /// </summary>
        /// <param name="value">dB值</param>
        /// <returns>百分比</returns>
        public static float DBConvertToPercent(float value) {
            // -80 dB and below clamp to 0. Above that, 10^(dB/20)*100 gives 0 dB → 100, -20 dB →
            // 10, -6 dB → about 50.1. Positive dB gives more than 100.
            if (value <= -80.0f) {
                return 0.0f;
            }

            float increment = value / 20;
            return (float)(Math.Pow(10, increment) * 100.0f);
        }
    }
}
