/*
 * Decodes NY3_AB raw bytes into 16-bit samples. The public Decode trims trailing bytes by the
 * configure's alignment count and stamps the sample rate, and any exception becomes an
 * unsuccessful, empty result. The private Decode walks the stream as frames: a frame byte whose
 * high nibble picks a row of the NY3_AB scale table, then 4-bit codes that CalculatePcmData turns
 * into samples from that row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    internal class NY3ABVoiceDecoder : IVoiceDecoder
    {
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                var config = iconfigure as NY3ABRawDataDecodingConfigure;
                if (config == null)
                {
                    throw new Exception("set configure not support this function.");
                }
                // Drops 3 bytes plus half the alignment count rounded down to even: 100 bytes with
                // a count of 5 keep 100 - 3 - 2 = 95. Input too short for this gives a negative
                // length, which throws and is returned as failure.
                var decodeData = new byte[config.Data.Length - 3 - (config.AlignmentAddressCount - (config.AlignmentAddressCount % 2)) / 2];
                System.Buffer.BlockCopy(config.Data, 0, decodeData, 0, decodeData.Length);
                var result = new DecodingResult { SamplesPerSecond = config.SamplesPerSecond };
                var decodResult = Decode(decodeData);
                if (!decodResult.Success)
                {
                    return result;
                }
                result.SampleDatas = decodResult.SampleDatas;
                result.Success = true;
                return result;
            }
            catch (Exception)
            {
                return new DecodingResult();
            }
        }

        private static IDecodingResult Decode(byte[] data)
        {
            using (var br = new BinaryReader(new MemoryStream(data)))
            {
                var decodePcmDatas = new List<short>();
                var scaler = VoiceEncodeManager.GetScale<byte[,]>(ChipSeries.NY3_AB);
                var hasPcmData = false;
                while (br.BaseStream.Position < br.BaseStream.Length)
                {
                    byte item;
                    // Only the very first byte adds its low nibble as a sample, decoded with row
                    // 0.
                    if (br.BaseStream.Position == 0)
                    {
                        item = br.ReadByte();
                        decodePcmDatas.Add(CalculatePcmData((byte)(item & 0x0F), scaler, 0));
                    }
                    // With a one-byte input this read runs past the end and throws, which the
                    // public Decode reports as failure.
                    item = br.ReadByte();
                    // The high nibble of the frame byte is the scale row for every sample until
                    // the next frame byte.
                    var initPcmData = (byte)(item >> 4 & 0x0f);
                    decodePcmDatas.Add(CalculatePcmData((byte)(item & 0x0F), scaler, initPcmData));
                    while (br.BaseStream.Position < br.BaseStream.Length)
                    {
                        item = br.ReadByte();
                        // A high nibble of 7 marks a byte whose high nibble is not a sample; only
                        // its low nibble is emitted.
                        if ((item & 0xF0) != 0x70)
                        {
                            decodePcmDatas.Add(CalculatePcmData((byte)(item >> 4 & 0x0F), scaler, initPcmData));
                        }

                        decodePcmDatas.Add(CalculatePcmData((byte)(item & 0x0F), scaler, initPcmData));
                        // Stopping here means a trailing 0x7_ byte never tries to read a following
                        // byte.
                        if (br.BaseStream.Position == br.BaseStream.Length)
                        {
                            break;
                        }
                        if ((item & 0xF0) == 0x70)
                        {
                            item = br.ReadByte();
                            // A 0x7_ byte must be followed by 0xE_ or 0xF_, whose low nibble is
                            // one more sample; any other byte is stepped back over and read by the
                            // outer loop as the next frame byte.
                            if ((item & 0xf0) != 0xE0 && (item & 0xf0) != 0xF0)
                            {
                                br.BaseStream.Position -= 1;
                                break;
                            }

                            decodePcmDatas.Add(CalculatePcmData((byte)(item & 0x0F), scaler, initPcmData));
                            hasPcmData = true;
                        }
                    }
                }

                // If any such continuation byte was seen, the leading row-0 sample from the first
                // byte is dropped.
                if (hasPcmData)
                {
                    decodePcmDatas.RemoveAt(0);
                }

                // Every successful decode ends with six zero samples.
                decodePcmDatas.AddRange(new short[6]);

                return new DecodingResult { Success = true, SampleDatas = decodePcmDatas.ToArray() };
            }
        }

        /// <summary>
        /// Code 0x0F yields 0. Otherwise the low three bits pick the column, with 0 mapped to
        /// column 7, and bit 3 set gives +m while clear gives -m, times 128 from the shift. So 0x0A
        /// gives scaler[row,2]*128, 0x02 gives the negative of that, and 0x00 and 0x07 give the
        /// same value.
        /// </summary>
        private static short CalculatePcmData(int data, byte[,] scaler, int scaleNumber)
        {
            if (data == 0x0F)
            {
                return 0;
            }

            var pcmData = (data & 0x07) == 0 ? scaler[scaleNumber, 7] : scaler[scaleNumber, data & 0x07];
            return (short)((((data & 0x08) == 0x08 ? pcmData + 256 : 256 - pcmData) - 256) << 7);
        }
    }
}
