/*
 * Expands one-byte samples to 16-bit values by table lookup. With a header, the sample rate,
 * sample count and data start come from fixed byte offsets in the input. Without one, every byte
 * is a sample. The sample count is clamped to the bytes after the start, and the result always
 * reports success.
 */
using System;

namespace Quaneno.Audio.Decode.NX1.Core {
    internal class ULaw_Decode : IDecode {

        /// <summary>
        /// Holds 256 entries, one per byte value, so any input byte is a valid index. The second
        /// half repeats the first half negated.
        /// </summary>
        private readonly short[] ulaw2linear = new short[] {
            0, 8, 16, 24, 32, 40, 48, 56,
            64, 72, 80, 88, 96, 104, 112, 120,
            132, 148, 164, 180, 196, 212, 228, 244,
            260, 276, 292, 308, 324, 340, 356, 372,
            396, 428, 460, 492, 524, 556, 588, 620,
            652, 684, 716, 748, 780, 812, 844, 876,
            924, 988, 1052, 1116, 1180, 1244, 1308, 1372,
            1436, 1500, 1564, 1628, 1692, 1756, 1820, 1884,
            1980, 2108, 2236, 2364, 2492, 2620, 2748, 2876,
            3004, 3132, 3260, 3388, 3516, 3644, 3772, 3900,
            4092, 4348, 4604, 4860, 5116, 5372, 5628, 5884,
            6140, 6396, 6652, 6908, 7164, 7420, 7676, 7932,
            8316, 8828, 9340, 9852, 10364, 10876, 11388, 11900,
            12412, 12924, 13436, 13948, 14460, 14972, 15484, 15996,
            16764, 17788, 18812, 19836, 20860, 21884, 22908, 23932,
            24956, 25980, 27004, 28028, 29052, 30076, 31100, 32124,
            0, -8, -16, -24, -32, -40, -48, -56,
            -64, -72, -80, -88, -96, -104, -112, -120,
            -132, -148, -164, -180, -196, -212, -228, -244,
            -260, -276, -292, -308, -324, -340, -356, -372,
            -396, -428, -460, -492, -524, -556, -588, -620,
            -652, -684, -716, -748, -780, -812, -844, -876,
            -924, -988, -1052, -1116, -1180, -1244, -1308, -1372,
            -1436, -1500, -1564, -1628, -1692, -1756, -1820, -1884,
            -1980, -2108, -2236, -2364, -2492, -2620, -2748, -2876,
            -3004, -3132, -3260, -3388, -3516, -3644, -3772, -3900,
            -4092, -4348, -4604, -4860, -5116, -5372, -5628, -5884,
            -6140, -6396, -6652, -6908, -7164, -7420, -7676, -7932,
            -8316, -8828, -9340, -9852, -10364, -10876, -11388, -11900,
            -12412, -12924, -13436, -13948, -14460, -14972, -15484, -15996,
            -16764, -17788, -18812, -19836, -20860, -21884, -22908, -23932,
            -24956, -25980, -27004, -28028, -29052, -30076, -31100, -32124
        };

        public DecodingResult Decode(NX1DecodingConfigure configure) {
            int rate;
            if (!configure.HasHeader) {
                // With no header there is no stored rate, so int.MaxValue is reported instead.
                rate = int.MaxValue;
            } else {
                // Header fields are read in the machine's byte order via BitConverter.
                rate = BitConverter.ToUInt16(configure.EncodeData, 22);
            }
            int SamplesPerSecond = rate;
            int Samples = configure.HasHeader ? BitConverter.ToInt32(configure.EncodeData, 8) : configure.EncodeData.Length;
            int startPos;
            if (!configure.HasHeader) {
                startPos = 0;
            } else {
                // The single byte at index 3 gives the offset where sample bytes begin, so data
                // can start at most at offset 255.
                startPos = configure.EncodeData[3];
            }
            int Position = startPos;
            byte[] EncodeData = new byte[configure.EncodeData.Length - Position];
            Buffer.BlockCopy(configure.EncodeData, Position, EncodeData, 0, EncodeData.Length);
            // For example, an input of length 1032 with start byte 32 leaves 1000 bytes. A stored
            // count of 1200, or a negative one, then becomes 1000, which keeps the loop inside the
            // copied array.
            if (Samples < 0 || Samples > EncodeData.Length) {
                Samples = EncodeData.Length;
            }
            short[] DecodeData = new short[Samples];
            for (int i = 0; i < Samples; i++) {
                // Each byte is one sample, and no state carries over between bytes.
                DecodeData[i] = ulaw2linear[EncodeData[i]];
            }
            return new DecodingResult {
                SampleDatas = DecodeData,
                SamplesPerSecond = SamplesPerSecond,
                Success = true
            };
        }
    }
}
