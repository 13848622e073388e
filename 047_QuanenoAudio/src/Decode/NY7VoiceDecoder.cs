/*
 * Decode turns the request into an NY7RawDataDecodingConfigure, either by wrapping a V7xFile
 * source or by taking a raw configure as it is. It then sets the playback rate and passes the raw
 * bytes to the INY7Decode entry chosen by DecodeType. The ADPCM, ADPCM6 and PCM decoders unpack
 * the bytes into FrameData lists and let Encoder_VALRATRA turn them into samples, while PCM8 and
 * PCM12 rescale samples to 16 bits directly. Each format has its own end marker, and nothing after
 * that marker is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Decode;
using Quaneno.Audio.Encode.VALRATRA;
using Quaneno.Util;
using Quaneno.Core;
using static System.Math;


namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// Decodes VALRATRA voice data by picking a format-specific decoder from COLLECTION keyed on the
    /// configure's DecodeType.
    /// </summary>
    internal class NY7VoiceDecoder : IVoiceDecoder
    {
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            // Every failure, including the unsupported-configure exception thrown below, ends in
            // the catch, which returns a default DecodingResult without the sample rate.
            try
            {
                NY7RawDataDecodingConfigure configure = null;
                ObjectUtils.Switch(
                    ObjectUtils.Case<DecodingConfigure>(config =>
                    {
                        // A DecodingConfigure whose source is not a V7xFile leaves configure null.
                        if (!(config.Source is V7xFile file))
                        {
                            return;
                        }

                        configure = new NY7RawDataDecodingConfigure(file);
                    }),
                    ObjectUtils.Case<NY7RawDataDecodingConfigure>(
                        config =>
                        {
                            configure = config;
                        }))(iconfigure);
                if (configure == null)
                {
                    throw new Exception("set configure not support this function.");
                }

                byte[] data = configure.Data;
                // SPI flash data keeps the requested rate; otherwise the rate is rounded through
                // the 14-bit phase step in GetPlaySpeed. The rate is set before decoding, so an
                // unknown DecodeType or a failed decode still returns it, with no samples and
                // Success not set here.
                DecodingResult result = new DecodingResult{SamplesPerSecond = configure.IsSpiFlash ? configure.SamplesPerSecond : GetPlaySpeed(configure.SamplesPerSecond)};
                if (!COLLECTION.ContainsKey(configure.DecodeType))
                {
                    return result;
                }
                IDecodingResult notFullStackResult = COLLECTION[configure.DecodeType].Decode(data);
                if (!notFullStackResult.Success)
                {
                    return result;
                }
                result.SampleDatas = notFullStackResult.SampleDatas;
                result.Success = true;
                return result;
            }
            catch
            {
                return new DecodingResult();
            }
        }

        /// <summary>
        /// Converts the phase step back to a rate with truncation: 2097 × 4000000 / 524288 =
        /// 15998.8, giving 15998 for a requested 16000.
        /// </summary>
        private static int GetPlaySpeed(int sampleRate) =>
            (int) ((GetPlaySpeedPH(sampleRate) & 0x3fff) * 4000000.0 / (0x7ffff + 1));

        /// <summary>
        /// Scales the rate by 524288 / 4000000, rounds half away from zero and keeps 14 bits: 16000
        /// gives 2097.15, rounded to 2097. Steps above 0x3fff wrap, so only rates up to about
        /// 125000 map back correctly.
        /// </summary>
        private static int GetPlaySpeedPH(int sampleRate) => (int) Round(sampleRate * (0x7ffff + 1.0) / 4000000.0, MidpointRounding.AwayFromZero) & 0x3fff;

        /// <summary>
        /// Reads the data as 16-bit words, ignoring a trailing odd byte, in frames of 16 words;
        /// each word carries two 6-bit codes in bits 0–5 and 6–11, so a full frame holds 32 codes.
        /// </summary>
        internal class VALRATRA_ADPCM_Decode : INY7Decode
        {
            public IDecodingResult Decode(byte[] data)
            {
                var frameDatas = new List<FrameData>();
                var buffer = new ushort[data.Length / sizeof(ushort)];
                System.Buffer.BlockCopy(data, 0, buffer, 0, buffer.Length * sizeof(ushort));
                // Kept across frames, so the end marker is found even when its two words fall into
                // different frames.
                var sameDataCount = 0;
                for (var i = 0; i < buffer.Length; i += 16)
                {
                    var frameData = new FrameData {FrameType = NY7FrameType.TYPE_SCALE_ND_FRAME};
                    for (var j = 0; j < 16; j++)
                    {
                        var index = i + j;
                        if (index >= buffer.Length)
                        {
                            break;
                        }

                        frameData.DataList.Add(buffer[index] & 63);
                        frameData.DataList.Add((buffer[index] >> 6) & 63);
                        
                        if (j == 0)
                        {
                            // The 6-bit scale code is split: bits 12–14 of word 0 give its low
                            // three bits and bits 12–14 of word 1 its high three, e.g. 0b101 and
                            // 0b011 give 0b011101 = 29.
                            frameData.ScaleCode = (short) ((buffer[index] >> 12) & 7);
                        }

                        if (j == 1)
                        {
                            frameData.ScaleCode |= (short) ((buffer[index] >> 9) & 56);
                        }

                        // Low 12 bits equal to 2080 means both codes are 32; two such words in a
                        // row, counting 2 each, form the end marker, and any other word resets the
                        // count.
                        if ((buffer[index] & 4095) == 2080)
                        {
                            sameDataCount += 2;
                        }
                        else
                        {
                            sameDataCount = 0;
                        }
                        // Removes the four marker codes; if the current frame runs out first, the
                        // rest come off the end of the previous frame, which happens when the
                        // first marker word was word 15 of that frame.
                        if (sameDataCount == 4)
                        {
                            for (var k = 0; k < sameDataCount; k++)
                            {
                                if (frameData.DataList.Count > 0)
                                {
                                    frameData.DataList.RemoveAt(frameData.DataList.Count - 1);
                                }
                                else if (frameDatas.Count > 0 && frameDatas[frameDatas.Count - 1].DataList.Count > 0)
                                {
                                    frameDatas[frameDatas.Count - 1].DataList
                                        .RemoveAt(frameDatas[frameDatas.Count - 1].DataList.Count - 1);
                                }
                            }
                        }

                        // The inner loop is left here; the outer loop stops after this frame, so
                        // words after the end marker are not read.
                        if (sameDataCount == 4)
                        {
                            break;
                        }
                    }
                    // A frame left empty by the marker removal is not passed on.
                    if (frameData.DataList.Count > 0)
                        frameDatas.Add(frameData);

                    if (sameDataCount == 4)
                        break;
                }
                return new DecodingResult
                {
                    Success = true,
                    SampleDatas = new Encoder_VALRATRA().Decode(frameDatas).ToArray()
                };
            }
        }

        /// <summary>
        /// Each 16-bit word holds a signed 14-bit sample in its upper bits, taken with an
        /// arithmetic shift, and a flag in its low two bits; e.g. 0x0007 gives sample 1 with flag
        /// 3.
        /// </summary>
        internal class VALRATRA_PCM_Decode : INY7Decode
        {
            public IDecodingResult Decode(byte[] data)
            {
                var buffer = new short[data.Length / sizeof(short)];
                System.Buffer.BlockCopy(data, 0, buffer, 0, buffer.Length * sizeof(short));
                var pcmList = new List<short>();
                var sameDataCount = 0;
                foreach (var t in buffer)
                {
                    pcmList.Add((short) (t >> 2));
                    // Four consecutive words with both flag bits set end the data; their four
                    // samples are removed and nothing after them is read.
                    if ((t & 3) == 3)
                    {
                        sameDataCount++;
                    }
                    else
                    {
                        sameDataCount = 0;
                    }
                    if (sameDataCount == 4)
                    {
                        for (var i = 0; i < sameDataCount; i++)
                        {
                            if (pcmList.Count > 0)
                            {
                                pcmList.RemoveAt(pcmList.Count - 1);
                            }
                        }
                        break;
                    }
                }
                return new DecodingResult
                {
                    Success = true,
                    SampleDatas = new Encoder_VALRATRA().Decode(new List<FrameData>
                    {
                        new FrameData
                        {
                            FrameType = NY7FrameType.TYPE_PCM_FRAME,
                            DataList = pcmList.Select(sample => (int) sample).ToList()
                        }
                    }).ToArray()
                };
            }
        }

        /// <summary>
        /// Unsigned 8-bit samples biased by 128 are widened to 16 bits: 0x80 gives 0, 0x00 gives
        /// -32768, 0xFE gives 32256. A 0xFF byte ends the data, so it is never a sample.
        /// </summary>
        internal class VALRATRA_PCM8_Decode : INY7Decode
        {
            public IDecodingResult Decode(byte[] data)
            {
                var byteQueue = new Queue<byte>(data);
                var samples = new List<short>();
                while (byteQueue.Count > 0)
                {
                    var sample = byteQueue.Dequeue();

                    if (sample == 0xff)
                    {
                        break;
                    }
                    else
                    {
                        int value = sample & 0xff;
                        value -= 128;
                        value <<= 8;
                        samples.Add((short) value);
                    }
                }

                return new DecodingResult
                {
                    Success = true,
                    SampleDatas = samples.ToArray()
                };
            }
        }

        internal class VALRATRA_PCM12_Decode : INY7Decode
        {
            public IDecodingResult Decode(byte[] data)
            {
                var samples = new List<short>();
                // Every 3 bytes pack two 12-bit samples: byte 0 with the high nibble of byte 1,
                // then the low nibble of byte 1 with byte 2, e.g. 12 34 56 give 0x123 and 0x456. A
                // trailing single byte is dropped and a trailing pair yields one sample.
                for (int j = 0; j < data.Length; j += 3)
                {
                    if (j + 1 >= data.Length)
                    {
                        break;
                    }
                    samples.Add((short) ((data[j] << 4) | ((data[j + 1] & 0xf0) >> 4)));
                    if (j + 2 >= data.Length)
                    {
                        break;
                    }
                    samples.Add((short) (((data[j + 1] & 0xf) << 8) | (data[j + 2])));
                }

                List<short> pcmSamples = new List<short>();
                foreach (var sample in samples)
                {
                    // 0xFFF ends the data; other values are unbiased from 2048 and shifted to 16
                    // bits, e.g. 0x800 gives 0 and 0xFFE gives 32736.
                    if (sample == 0xfff)
                    {
                        break;
                    }
                    int value = sample & 0xfff;
                    value -= 2048;
                    value <<= 4;
                    pcmSamples.Add((short) value);
                }
                return new DecodingResult
                {
                    Success = true,
                    SampleDatas = pcmSamples.ToArray()
                };
            }
        }

        /// <summary>
        /// Frames are 25 bytes: a header whose bits 1–6 hold the scale code, then 8 groups of 3
        /// bytes, each packing four 6-bit codes most significant first, 32 codes per frame. A
        /// header byte of 0x80 ends the data.
        /// </summary>
        internal class VALRATRA_ADPCM6_Decode : INY7Decode
        {
            public IDecodingResult Decode(byte[] data)
            {
                var frameDatas = new List<FrameData>();
                for (var i = 0; i < data.Length; i += 25)
                {
                    if (data[i] == 0x80)
                    {
                        break;
                    }
                    var frameData = new FrameData
                    {
                        FrameType = NY7FrameType.TYPE_SCALE_ND_FRAME,
                        ScaleCode = (short) ((data[i] >> 1) & 0b111111)
                    };
                    // E.g. bytes 0x04 0x20 0xC4 unpack to codes 1, 2, 3, 4. In a truncated last
                    // frame only the codes whose bytes are present are kept.
                    for (var j = 0; j < 8 * 3; j += 3)
                    {
                        if (i + j + 1 >= data.Length)
                        {
                            break;
                        }
                        frameData.DataList.Add((data[i + j + 1] & 0b11111100) >> 2);
                        if (i + j + 2 >= data.Length)
                        {
                            break;
                        }
                        frameData.DataList.Add(((data[i + j + 1] & 0b11) << 4) |
                                               ((data[i + j + 2] & 0b11110000) >> 4));
                        if (i + j + 3 >= data.Length)
                        {
                            break;
                        }
                        frameData.DataList.Add(((data[i + j + 2] & 0b1111) << 2) |
                                               ((data[i + j + 3] & 0b11000000) >> 6));
                        frameData.DataList.Add((data[i + j + 3] & 0b111111));
                    }
                    // A header with no code bytes after it adds no frame.
                    if (frameData.DataList.Count == 0)
                        continue;

                    frameDatas.Add(frameData);
                }
                return new DecodingResult
                {
                    Success = true,
                    SampleDatas = new Encoder_VALRATRA().Decode(frameDatas).ToArray()
                };
            }
        }

        internal interface INY7Decode
        {
            IDecodingResult Decode(byte[] data);
        }

        /// <summary>
        /// Maps each VALRATRA encoding to its decoder; the instances are shared and must stay stateless.
        /// </summary>
        private static readonly Dictionary<VoiceEncodingFactor, INY7Decode> COLLECTION =
            new Dictionary<VoiceEncodingFactor, INY7Decode>
            {
                {VoiceEncodingFactor.VALRATRA_ADPCM, new VALRATRA_ADPCM_Decode()},
                {VoiceEncodingFactor.VALRATRA_PCM, new VALRATRA_PCM_Decode()},
                {VoiceEncodingFactor.VALRATRA_PCM8, new VALRATRA_PCM8_Decode()},
                {VoiceEncodingFactor.VALRATRA_PCM12, new VALRATRA_PCM12_Decode()},
                {VoiceEncodingFactor.VALRATRA_ADPCM6, new VALRATRA_ADPCM6_Decode()},
            };
    }
}
