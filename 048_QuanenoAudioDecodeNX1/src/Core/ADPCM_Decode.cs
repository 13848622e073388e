/*
 * Decodes a block-based ADPCM byte stream into 16-bit PCM samples. Decode reads the header fields
 * and copies the payload into signed bytes. It then walks the payload one block at a time. Each
 * block opens with a control byte whose top three bits pick a predictor row (0..3), a marker (-4)
 * or a run of silence (-3). Predictor blocks unpack 4- or 5-bit residuals and run them through a
 * second-order fixed-point predictor whose two-sample history carries over from block to block.
 * Decoding ends once the declared sample count is reached or the payload runs out.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Audio.Decode.NX1.Core
{
    internal class ADPCM_Decode : IDecode
    {
        /// <summary>
        /// Scales x by 2^y and truncates it to a fixed-point short. For example, INIT_Q(-0.9375,
        /// 14) gives -15360 and INIT_Q(1, 14) gives 16384.
        /// </summary>
        private static short INIT_Q(double x, int y)
        {
            return (short)(x * (1 << y));
        }

        public DecodingResult Decode(NX1DecodingConfigure configure)
        {
            var sampleDatas = new List<short>();
            var qioPosition = new List<int>();

            // HeaderLength
            byte headerLen = configure.EncodeData[3];
            // Payload length is read from bytes 12..15 in machine byte order. Zero means the
            // payload is everything after the header.
            int encodedDataLen = BitConverter.ToInt32(configure.EncodeData, 12);
            int availableLength = configure.EncodeData.Length - headerLen;
            // A header length past the end of the array makes availableLength negative, so it is
            // rejected together with negative or oversized payload lengths.
            if (availableLength < 0 ||
                encodedDataLen < 0 ||
                encodedDataLen > availableLength)
            {
                throw new ArgumentOutOfRangeException("configure", "Encoded data length exceeds the available data.");
            }

            var encodedData = new sbyte[encodedDataLen != 0 ? encodedDataLen : availableLength];

            // BlockCopy copies the raw bytes, so values of 128 and above become negative sbytes;
            // the arithmetic right shifts below depend on this.
            Buffer.BlockCopy(configure.EncodeData, headerLen, encodedData, 0, encodedData.Length);

            int numOfSample = BitConverter.ToInt32(configure.EncodeData, 8);
            short number_of_regions = BitConverter.ToInt16(configure.EncodeData, 16);
            short byteData2 = BitConverter.ToInt16(configure.EncodeData, 18);
            var samplingRate = BitConverter.ToUInt16(configure.EncodeData, 22);
            // Bits per residual: (number_of_regions - 1) payload bytes carry byteData2 residuals.
            // For example, 9 regions and 16 samples give 8*8/16 = 4, and 11 regions give 10*8/16 =
            // 5. Only 4 takes the nibble path; any other value takes the 5-bit path.
            int numOfSample_power_of_2_times8 = (number_of_regions - 1) * 8 / byteData2;
            // Prediction history, with x00[0] as the latest output and x00[1] the one before. It
            // is zeroed only once per Decode call and is not reset by silence runs or markers.
            var x00 = new int[2];
            int v3 = -16 + numOfSample_power_of_2_times8;
            int v8 = 0;
            int v10 = 0;
            int idx = 0;
            while (v8 < encodedData.Length)
            {
                // An arithmetic shift of the signed byte keeps the top three bits as a value from
                // -4 to 3. Values -1 and -2 match no branch below and consume only the control
                // byte.
                short power_index = (short)(encodedData[v8] >> 5);
                short v12 = (short)((encodedData[v8++] << 3) >> 3);
                v10 = 0;
                if (power_index == -4)
                {
                    // A marker skips one byte, reads the control byte after it, and records the
                    // current sample count as a position.
                    ++v8;
                    power_index = (short)(encodedData[v8] >> 5);
                    v12 = (short)((encodedData[v8++] << 3) >> 3);
                    qioPosition.Add(sampleDatas.Count);
                }

                if (power_index == -3)
                {
                    // The run length is a signed byte, so a negative count adds no samples.
                    idx = encodedData[v8++];
                    v10 = 1;
                }

                if (v10 == 0 && power_index >= 0)
                {
                    // Total shift for the residuals. With 4-bit residuals v3 is -12, so v15
                    // becomes v12 + 26 after Q_COF is added below.
                    int v15 = v12 - v3;
                    var input = new List<short>();

                    int v17, v18;
                    if (numOfSample_power_of_2_times8 == 4)
                    {
                        for (var i = 0; i < number_of_regions - 1; ++i)
                        {
                            // Bytes past the end of the payload are replaced by zero residuals, so
                            // every block yields a full set of residuals.
                            if (v8 < encodedData.Length)
                            {
                                var chSign = encodedData[v8++];
                                // High nibble first. The compound shift truncates back to sbyte,
                                // which moves the low nibble to the top so the next shift
                                // sign-extends it to -8..7.
                                input.Add((short)(chSign >> 4));
                                chSign <<= 4;
                                input.Add((short)(chSign >> 4));
                            }
                            else
                            {
                                input.Add(0);
                                input.Add(0);
                            }
                        }
                    }
                    else
                    {
                        // Each pass reads five bytes (40 bits) as eight signed 5-bit residuals.
                        // v24 holds the upper bits of a residual that crosses a byte boundary,
                        // already shifted into place, and the masked top bits of the next byte are
                        // ORed in below it.
                        for (var i = 1; i < number_of_regions - 1; i += 5)
                        {
                            sbyte chSign;
                            short v24 = 0;
                            if (v8 < encodedData.Length)
                            {
                                chSign = encodedData[v8++];
                                input.Add((short)(chSign >> 3));
                                chSign <<= 5;
                                v24 = (short)(chSign >> 3);
                            }
                            else
                            {
                                input.Add(0);
                            }

                            if (v8 < encodedData.Length)
                            {
                                chSign = encodedData[v8++];
                                input.Add((short)(v24 | ((chSign & 192) >> 6)));
                                chSign <<= 2;
                                input.Add((short)(chSign >> 3));
                                chSign <<= 5;
                                v24 = (short)(chSign >> 3);
                            }
                            else
                            {
                                input.Add(0);
                                input.Add(0);
                            }

                            if (v8 < encodedData.Length)
                            {
                                chSign = encodedData[v8++];
                                input.Add((short)(v24 | ((chSign & 240) >> 4)));
                                chSign <<= 4;
                                v24 = (short)(chSign >> 3);
                            }
                            else
                            {
                                input.Add(0);
                            }

                            if (v8 < encodedData.Length)
                            {
                                chSign = encodedData[v8++];
                                input.Add((short)(v24 | ((chSign & 128) >> 7)));
                                chSign <<= 1;
                                input.Add((short)(chSign >> 3));
                                chSign <<= 5;
                                v24 = (short)(chSign >> 3);
                            }
                            else
                            {
                                input.Add(0);
                                input.Add(0);
                            }

                            if (v8 < encodedData.Length)
                            {
                                chSign = encodedData[v8++];
                                input.Add((short)(v24 | ((chSign & 224) >> 5)));
                                chSign <<= 3;
                                input.Add((short)(chSign >> 3));
                            }
                            else
                            {
                                input.Add(0);
                                input.Add(0);
                            }
                        }
                    }

                    // Entries +1 and +2 of the chosen row are the Q14 coefficients for the
                    // previous and second-previous sample. Row 0 is (1, 0, 0), which means no
                    // prediction.
                    v17 = PredictCof[power_index * 3 + 1];
                    v18 = PredictCof[power_index * 3 + 2];
                    v15 += Q_COF;
                    for (var j = 0; j < byteData2; ++j)
                    {
                        // Each sample is (residual << v15 - c1*x00[0] - c2*x00[1]) >> 14, clamped
                        // to the short range. With row 1, c1 = -15360, so about 0.9375 of the
                        // previous sample is added back. input[j] throws if byteData2 is larger
                        // than the number of residuals unpacked.
                        int v22 = input[j] << v15;
                        v22 -= (x00[0] * v17);
                        v22 -= (x00[1] * v18);
                        v22 >>= Q_COF;
                        if (v22 > 32767)
                        {
                            v22 = 32767;
                        }
                        else if (v22 < -32768)
                        {
                            v22 = -32768;
                        }

                        sampleDatas.Add((short)v22);
                        if (numOfSample == sampleDatas.Count)
                        {
                            return new DecodingResult()
                            {
                                Success = true,
                                SampleDatas = sampleDatas.ToArray(),
                                SamplesPerSecond = samplingRate,
                                QIOPosition = qioPosition.ToArray()
                            };
                        }

                        x00[1] = x00[0];
                        x00[0] = v22;
                    }
                }
                else if (v10 == 1)
                {
                    for (var i = 0; i < idx; ++i)
                    {
                        sampleDatas.Add(0);
                    }
                }
            }

            return new DecodingResult()
            {
                Success = true,
                SampleDatas = sampleDatas.ToArray(),
                SamplesPerSecond = samplingRate,
                QIOPosition = qioPosition.ToArray()
            };
        }

        /// <summary>
        /// Number of fractional bits in the coefficients. It is static, so it is set before
        /// PredictCof is built for each instance.
        /// </summary>
        internal static int Q_COF = 14;

        /// <summary>
        /// Four predictor rows of three Q14 coefficients, indexed by power_index * 3.
        /// </summary>
        internal short[] PredictCof = new[]
        {
            INIT_Q(1, Q_COF),
            INIT_Q(0, Q_COF),
            INIT_Q(0, Q_COF),
            INIT_Q(1, Q_COF),
            INIT_Q(-0.9375, Q_COF),
            INIT_Q(0, Q_COF),
            INIT_Q(1, Q_COF),
            INIT_Q(-1.796875, Q_COF),
            INIT_Q(0.8125, Q_COF),
            INIT_Q(1, Q_COF),
            INIT_Q(-1.53125, Q_COF),
            INIT_Q(0.859375, Q_COF)
        };
    }
}
