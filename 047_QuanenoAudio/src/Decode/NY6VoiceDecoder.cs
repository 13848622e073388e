/*
 * Decodes NY6 voice data into samples. The sample rate comes from a header or from the configured
 * rate rounded to the chip's step, and the bytes go to one nested decoder picked from COLLECTION
 * by the configure's DecodeType. Four- and five-bit ADPCM words are unpacked into FrameData runs
 * carrying scale and filter, and PCM words pass through until an end value. The segmented coding
 * splits its data by a start table and decodes each segment by its own type before joining them.
 * For SPI-flash data, the matching COLLECTION_DATA converter first repacks the bytes into 16-bit
 * chip words.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY6;
using Quaneno.Util;

namespace Quaneno.Audio.Decode
{
    internal class NY6VoiceDecoder : IVoiceDecoder
    {
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                /*
                 * for iconfigure source is V6xFile
                 */
                NY6RawDataDecodingConfigure configure = null;
                // As in the NY5 decoder, a DecodingConfigure with a source other than V6xFile
                // leaves configure null, and the resulting exception becomes an empty result in
                // the catch.
                ObjectUtils.Switch(
                    ObjectUtils.Case<DecodingConfigure>(config =>
                    {
                        if(!(config.Source is V6xFile)) return;

                        var source = config.Source as V6xFile;

                        configure = new NY6RawDataDecodingConfigure(source);
                    }),
                    ObjectUtils.Case<NY6RawDataDecodingConfigure>(config => { configure = config; })
                    )(iconfigure);

                if (configure == null)
                    throw new Exception("set configure not support this function.");
                /*
                 * define variable
                 */
                byte[] data = configure.Data;
                // With both flags set, the low bytes of the first three 16-bit words form a 24-bit
                // word count that includes those three words; the body is that count minus three
                // words, starting at byte 6. Low bytes 0x10, 0x00, 0x00 give 16, so 26 bytes are
                // kept. A count below 3 makes the size negative, which throws and ends in the
                // empty result.
                if(configure.HasQio && configure.HasHeader)
                {
                    int playTime = 0;
                    for (int j = 0; j < 3; j++)
                    {
                        playTime |= configure.Data[j * 2] << (8 * j);
                    }
                    data = new byte[(playTime - 3) * 2];
                    Buffer.BlockCopy(configure.Data, 6, data, 0, data.Length);
                }

                /*
                 * structure
                 * will define for using
                 */
                var result = new DecodingResult(null, 0)
                             {
                                    SamplesPerSecond = configure.HasHeader ? GetPlaySpeed((ushort)((BitConverter.ToUInt16(data, 0) & 0xFF) | ((BitConverter.ToUInt16(data, 2) & 0xF) << 8))) : GetPlaySpeed(configure.SamplesPerSecond)
                                };

                // An unknown DecodeType returns the result with its rate but no samples.
                if (!COLLECTION.ContainsKey(configure.DecodeType)) return result;

                // SPI-flash data is repacked only when a converter exists for the type. The header
                // flag, version and SPI flag are passed on, with no prediction state for this
                // top-level call.
                IDecodingResult r = COLLECTION[configure.DecodeType].Decode(
                    !COLLECTION_DATA.ContainsKey(configure.DecodeType) ? data :
                        (configure.IsSpiFlash ? COLLECTION_DATA[configure.DecodeType].SPIDataToChipDataConvert(data) : data),
                    configure.HasHeader, configure.DecodeVersion, null, configure.IsSpiFlash);
                if (!r.Success)
                    return result;

                result.SampleDatas = r.SampleDatas;
                result.Success = true;
                return result;
            }
            catch
            {
                return new DecodingResult(null, 0);
            }
        }

        internal interface INY6Decode
        {
            IDecodingResult Decode(byte[] data, bool hasHeader, int version = 2, short[] predictDly = null, bool isSpiFlash = false);
        }

        /// <summary>
        /// Two 16-bit words hold five 4-bit codes, and a frame is eight words or twenty codes. Each
        /// frame's 4-bit shift scale and 2-bit filter come from bits 10-12 of its first two words.
        /// </summary>
        internal class NY6_ADPCM4_Decode : INY6Decode
        {
            public IDecodingResult Decode(byte[] data, bool hasHeader, int version = 2, short[] predictDly = null, bool isSpiFlash = false)
            {
                /*
                 * define variable
                 */
                var buffer = new ushort[(data.Length / 2) - (hasHeader ? 2 : 0)];

                Buffer.BlockCopy(data, (hasHeader ? 2 : 0) * 2, buffer, 0, buffer.Length * 2);

                /*
                 * structure
                 * will define for using
                 */
                var frames = new List<FrameData>();
                var frameData = new FrameData();

                /*
                 * code logic start
                 */
                ushort temp = 0;
                foreach (var x in buffer)
                {
                    // The end word has both low nibbles equal to 8 and only ends decoding when the
                    // current frame already holds codes. If it is the frame's second word, Count +
                    // 3 reaches 5, so its bits still supply the high scale bit and the filter.
                    if ((x & 0xFF) == 0x88 && frameData.DataList.Count != 0)
                    {
                        SetScale(frameData, x, frameData.DataList.Count + 3, 2, 5);
                        frames.Add(frameData);
                        break;
                    }
                       
                    // Codes are sign-extended two's complement: a set bit 3 fills the upper bits,
                    // so 0xB becomes -5.
                    frameData.DataList.Add((short)((x & 0xF) | ((x & 0x8) == 0x8 ? 0xFFF0 : 0)));
                    frameData.DataList.Add((short)(((x >> 4) & 0xF) | (((x >> 4) & 0x8) == 0x8 ? 0xFFF0 : 0)));

                    // At counts 2, 7, 12 and 17 (after the first word of a pair), bits 8-9 are
                    // held. At 4, 9, 14 and 19, the second word's bits 8-9 form the upper half and
                    // its bit 9 the sign of the fifth code. A held 1 with bits 8-9 of 3 gives 0xD,
                    // which is -3.
                    if (frameData.DataList.Count % 5 == 2)
                        temp = (ushort)((x >> 8) & 0x3);
                    if (frameData.DataList.Count % 5 == 4)
                        frameData.DataList.Add((short)(((x >> 6) & 0xC) | temp | (((x >> 6) & 0x8) == 0x8 ? 0xFFF0 : 0)));

                    // Only counts 2 and 5 match, so bits 10-12 of the first word give ShiftScale
                    // bits 0-2, bit 10 of the second gives bit 3, and its bits 11-12 give the
                    // filter.
                    SetScale(frameData, x, frameData.DataList.Count, 2, 5);

                    // A frame that stops short of twenty codes without an end word is not added
                    // when the data runs out.
                    if (frameData.DataList.Count == 20)
                    {
                        frames.Add(frameData);
                        frameData = new FrameData();
                    }
                }

                return new DecodingResult(null, 0)
                {
                    Success = true,
                    SampleDatas = new EncoderNy6_14Bit().Decode_ADPCM(frames, 4, predictDly).ToArray()
                };
            }

            private static void SetScale(FrameData frameData, UInt16 sample, int value, int low, int high)
            {
                if (value == low)
                {
                    frameData.ShiftScale = ((sample >> 10) & 0x7);
                }
                else if (value == high)
                {
                    frameData.ShiftScale |= ((sample >> 10) & 0x1) << 3;
                    frameData.Filter = ((sample >> 11) & 0x3);
                }
            }
        }

        /// <summary>
        /// Each word holds two 5-bit codes, so a frame is eight words or sixteen codes. Scale and
        /// filter come from the first two words as in the 4-bit decoder, at counts 2 and 4.
        /// </summary>
        internal class NY6_ADPCM5_Decode : INY6Decode
        {
            public IDecodingResult Decode(byte[] data, bool hasHeader, int version = 2, short[] predictDly = null, bool isSpiFlash = false)
            {
                /*
                 * define variable
                 */
                var buffer = new ushort[(data.Length / 2) - (hasHeader ? 2 : 0)];

                Buffer.BlockCopy(data, (hasHeader ? 2 : 0) * 2, buffer, 0, buffer.Length * 2);

                /*
                 * structure
                 * will define for using
                 */
                var frames = new List<FrameData>();
                var frameData = new FrameData();

                /*
                 * code logic start
                 */
                foreach (var x in buffer)
                {
                    // 0x210 in bits 0-9 means both codes are 0x10. With Count + 2, an end word
                    // arriving as the frame's second word still fills in the high scale bit and
                    // the filter.
                    if ((x & 0x3FF) == 0x210 && frameData.DataList.Count != 0)
                    {
                        SetScale(frameData, x, frameData.DataList.Count + 2, 2, 4);
                        frames.Add(frameData);
                        break;
                    }

                    // Sign extension from bit 4: 0x1D becomes -3.
                    frameData.DataList.Add((short)((x & 0x1F) | ((x & 0x10) == 0x10 ? 0xFFE0 : 0)));
                    frameData.DataList.Add((short)(((x >> 5) & 0x1F) | (((x >> 5) & 0x10) == 0x10 ? 0xFFE0 : 0)));

                    SetScale(frameData, x, frameData.DataList.Count, 2, 4);

                    if (frameData.DataList.Count == 16)
                    {
                        frames.Add(frameData);
                        frameData = new FrameData();
                    }
                }

                return new DecodingResult(null, 0)
                {
                    Success = true,
                    SampleDatas = new EncoderNy6_14Bit().Decode_ADPCM(frames, 5, predictDly).ToArray()
                };
            }

            private static void SetScale(FrameData frameData, UInt16 sample, int value, int low, int high)
            {
                if (value == low)
                {
                    frameData.ShiftScale = ((sample >> 10) & 0x7);
                }
                else if (value == high)
                {
                    frameData.ShiftScale |= ((sample >> 10) & 0x1) << 3;
                    frameData.Filter = ((sample >> 11) & 0x3);
                }
            }
        }

        /// <summary>
        /// Words are taken as raw samples up to, but not including, the first word equal to 512,
        /// then decoded as a single frame.
        /// </summary>
        internal class NY6_PCM_Decode : INY6Decode
        {
            public IDecodingResult Decode(byte[] data, bool hasHeader, int version = 2, short[] predictDly = null, bool isSpiFlash = false)
            {
                /*
                 * define variable
                 */
                short[] _data = new short[(data.Length / 2) - (hasHeader ? 2 : 0)];

                Buffer.BlockCopy(data, (hasHeader ? 2 : 0) * 2, _data, 0, _data.Length * 2);
                var samples = new List<short>();

                foreach(var sample in _data)
                {
                    if(sample == 512) break;

                    samples.Add(sample);
                }

                return new DecodingResult(null, 0)
                       {
                           Success = true, SampleDatas = new EncoderNy6_14Bit().Decode_PCM(new List<FrameData>() { new FrameData() { DataList = samples } }).ToArray()
                       };
            }
        }

        /// <summary>
        /// A table at the start of the data lists segments with their start position and coding
        /// type, and each segment is decoded by the decoder for its type.
        /// </summary>
        internal class NY6_DPCM_Decode : INY6Decode
        {
            public IDecodingResult Decode(byte[] data, bool hasHeader, int version = 2, short[] predictDly = null, bool isSpiFlash = false)
            {
                /*
                 * define variable
                 */
                var infoVersion = version;
                // The table layout version comes from bits 4-7 of the second header word when a
                // header is present, and otherwise from the passed version.
                if (hasHeader)
                {
                    infoVersion = (BitConverter.ToUInt16(data, 2) >> 4) & 0x000F;
                }

                byte[] buffer = new byte[data.Length - (hasHeader ? 4 : 0)];

                Buffer.BlockCopy(data, hasHeader ? 4 : 0, buffer, 0, buffer.Length);

                /*
                 * structure
                 * will define for using
                 */
                List<Tuple<VoiceEncodingFactor, byte[]>> segments = new List<Tuple<VoiceEncodingFactor, byte[]>>();

                int pos = 0;
                // SPI layout: entries are 4 bytes for version 0 or below and 8 bytes otherwise.
                // Each holds a 26-bit byte offset in its low bits and the coding type in its top
                // two. A segment runs to the next entry's offset, or to the buffer end when that
                // offset is 0, which also ends the table. The loop condition keeps the next
                // entry's four bytes inside the buffer.
                if (isSpiFlash)
                {
                    int bitCount = infoVersion <= 0 ? 4 : 8;
                    while ((pos + 1) * bitCount + 4 < buffer.Length)
                    {
                        int startPos = ((int)BitConverter.ToUInt32(buffer, pos * bitCount) & 0x3FFFFFF);
                        int stopPos = ((int)BitConverter.ToUInt32(buffer, (pos + 1) * bitCount) & 0x3FFFFFF);
                        byte _VEF = (byte)((BitConverter.ToUInt32(buffer, pos * bitCount) >> 30) & 0x3);

                        byte[] _data = new byte[(stopPos == 0 ? buffer.Length : stopPos) - startPos];
                        Buffer.BlockCopy(buffer, startPos, _data, 0, _data.Length);

                        segments.Add(Tuple.Create(EncoderNy6_14Bit.VoiceEncodingFactorConverter.Convert(_VEF), _data));

                        pos++;
                        if (stopPos == 0) break;
                    }
                }
                else
                {
                    // Chip layout: entries are 3 or 5 words. The start sample is 22 bits taken
                    // from the low bytes of the first two words and the low six bits of the third,
                    // whose bits 6-7 give the type. Low bytes 0x34, 0x12 and 0x01 give start
                    // 0x11234.
                    int bitCount = infoVersion <= 0 ? 3 : 5;
                    int byteCount = bitCount * 2;
                    while ((pos + 1) * byteCount + 6 < buffer.Length)
                    {
                        int startSample = BitConverter.ToUInt16(buffer, pos * byteCount) & 0xFF;
                        startSample += (BitConverter.ToUInt16(buffer, pos * byteCount + 2) & 0xFF) << 8;
                        startSample += (BitConverter.ToUInt16(buffer, pos * byteCount + 4) & 0x3F) << 16;

                        int endSample = BitConverter.ToUInt16(buffer, (pos + 1) * byteCount) & 0xFF;
                        endSample += (BitConverter.ToUInt16(buffer, (pos + 1) * byteCount + 2) & 0xFF) << 8;
                        endSample += (BitConverter.ToUInt16(buffer, (pos + 1) * byteCount + 4) & 0x3F) << 16;

                        byte typeCode = (byte)((BitConverter.ToUInt16(buffer, pos * byteCount + 4) >> 6) & 0x3);

                        // Positions count words, offset by pos entries. With 3-word entries, pos
                        // 0, start 10 and end 20, the length is (20 + 3) * 2 - 10 * 2 = 26 bytes,
                        // copied from byte 20. An end of 0 runs to the buffer's end.
                        byte[] _data = new byte[(endSample == 0 ? buffer.Length - pos * byteCount : (endSample + bitCount) * 2) - startSample * 2];

                        Buffer.BlockCopy(buffer, (startSample + pos * bitCount) * 2, _data, 0, _data.Length);

                        segments.Add(Tuple.Create(EncoderNy6_14Bit.VoiceEncodingFactorConverter.Convert(typeCode), _data));

                        pos++;
                        if (endSample == 0) break;
                    }
                }

                /*
                 * code logic start
                 */
                var predictDelay = new short[] { 0, 0 };
                var resultList = new List<short>();
                VoiceEncodingFactor lastKey = VoiceEncodingFactor.Unknow;
                foreach (var tuple in segments)
                {
                    // A segment of an unknown type, or one whose decoding fails, makes the whole
                    // call return an empty result.
                    if (!COLLECTION.ContainsKey(tuple.Item1))
                    {
                        return new DecodingResult(null, 0);
                    }

                    IDecodingResult r = COLLECTION[tuple.Item1].Decode(
                        !isSpiFlash || !COLLECTION_DATA.ContainsKey(tuple.Item1) ? tuple.Item2 : COLLECTION_DATA[tuple.Item1].SPIDataToChipDataConvert(tuple.Item2),
                        false, version, lastKey == VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder ? null : predictDelay);
                    if (!r.Success)
                    {
                        return new DecodingResult(null, 0);
                    }

                    /*
                     * Before linking blocks of audio, know the last two samples by listening, Need to get it ready for next block.
                     */
                    resultList.AddRange(r.SampleDatas);
                    lastKey = tuple.Item1;
                }

                return new DecodingResult(null, 0)
                {
                    Success = true,
                    SampleDatas = resultList.ToArray()
                };
            }
        }

        /// <summary>
        /// Maps each coding to its decoder; both the top-level dispatch and the per-segment
        /// dispatch use it.
        /// </summary>
        private static readonly Dictionary<VoiceEncodingFactor, INY6Decode> COLLECTION = new Dictionary<VoiceEncodingFactor, INY6Decode>()
                                                            {
                                                                { VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th, new NY6_ADPCM4_Decode() },
                                                                { VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th, new NY6_ADPCM5_Decode() },
                                                                { VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder, new NY6_PCM_Decode() },
                                                                { VoiceEncodingFactor.Bit14EncodingFactor_DPCM6th, new NY6_DPCM_Decode() }
                                                            };

        internal interface IRawDataConvert
        {
            byte[] SPIDataToChipDataConvert(byte[] source);
        }

        /// <summary>
        /// Unpacks 10-bit values packed back to back, four values per five bytes. firstS steps 0,
        /// 2, 4, 6; each value takes 8 - firstS bits from source[i] as its top bits and firstS + 2
        /// bits from the top of source[i + 1]. After the fourth value the fully used byte is
        /// skipped. Bytes 0xAB 0xCD give (0xAB &lt;&lt; 2) | (0xCD &gt;&gt; 6) = 0x2AF as the first
        /// value.
        /// </summary>
        internal class PCMRawDataConvert : IRawDataConvert
        {
            public byte[] SPIDataToChipDataConvert(byte[] source)
            {
                var _source = new List<short>();
                int firstS = 0;
                int i = 0;
                while (i + 1 < source.Length)
                {
                    int x = 0;
                    for (int ii = 0; ii < 8 - firstS; ii++)
                    {
                        x |= 1 << (9 - ii);
                    }
                    int y = 0;
                    for (int ii = 0; ii < firstS + 2; ii++)
                    {
                        y |= 1 << (ii);
                    }

                    _source.Add(
                        (short)
                            (((source[i] << (2 + firstS)) & x) |
                             ((source[i + 1] >> (8 - (2 + firstS))) & y)));

                    firstS += 2;
                    i++;
                    if (firstS == 8)
                    {
                        firstS = 0;
                        i++;
                    }
                }

                // Values are written out as 16-bit words in the platform's byte order.
                byte[] s = new byte[_source.Count * 2];
                Buffer.BlockCopy(_source.ToArray(), 0, s, 0, s.Length);

                return s;
            }
        }

        /// <summary>
        /// Uses the same 10-bit unpacking, but a header byte comes before every two five-byte
        /// groups. Its bits 0-2 and 3-5 become bits 10-12 of alternating output words, with even
        /// positions taking the first, so eleven bytes yield eight words with the scale bits the
        /// ADPCM decoders read.
        /// </summary>
        internal class ADPCMRawDataConvert : IRawDataConvert
        {
            public byte[] SPIDataToChipDataConvert(byte[] source)
            {
                var _source = new List<ushort>();
                var firstS = 0;
                var i = 0;
                var v = 2;
                ushort ss = 0;
                ushort ss2 = 0;
                // When a header byte is due, one more byte must remain.
                while (i + 1 + (v == 2 ? 1 : 0) < source.Length)
                {
                    if (v == 2)
                    {
                        ss = (ushort)((source[i] & 0x7) << 10);
                        ss2 = (ushort)(((source[i] >> 3) & 0x7) << 10);
                        i++;
                        v = 0;
                    }

                    int x = 0;
                    for (var ii = 0; ii < 8 - firstS; ii++)
                    {
                        x |= 1 << (9 - ii);
                    }
                    var y = 0;
                    for (var ii = 0; ii < firstS + 2; ii++)
                    {
                        y |= 1 << (ii);
                    }

                    _source.Add(
                        (ushort)
                            (((source[i] << (2 + firstS)) & x) |
                             ((source[i + 1] >> (8 - (2 + firstS))) & y) | (_source.Count % 2 == 0 ? ss : ss2)));

                    firstS += 2;
                    i++;
                    if (firstS == 8)
                    {
                        firstS = 0;
                        i++;
                        v++;
                    }
                }

                byte[] s = new byte[_source.Count*2];
                Buffer.BlockCopy(_source.ToArray(), 0, s, 0, s.Length);

                return s;
            }
        }

        /// <summary>
        /// Segmented data is used as stored.
        /// </summary>
        internal class DPCMRawDataConvert : IRawDataConvert
        {
            public byte[] SPIDataToChipDataConvert(byte[] source)
            {
                return source;
            }
        }

        /// <summary>
        /// Expression-bodied, so each access builds a new dictionary with new converters.
        /// </summary>
        private static Dictionary<VoiceEncodingFactor, IRawDataConvert> COLLECTION_DATA
            => new Dictionary<VoiceEncodingFactor, IRawDataConvert>()
               {
                   {VoiceEncodingFactor.Bit13EncodingFactor_APCMCode13AscendingOrder, new PCMRawDataConvert()},
                   {VoiceEncodingFactor.Bit22EncodingFactor_DPCM4th, new ADPCMRawDataConvert()},
                   {VoiceEncodingFactor.Bit23EncodingFactor_DPCM5th, new ADPCMRawDataConvert()},
                   {VoiceEncodingFactor.Bit14EncodingFactor_DPCM6th, new DPCMRawDataConvert()}
               };

        /// <summary>
        /// The 12-bit PH value maps to a rate of PH * 125000 / 4096, truncated: 0x20C (524) gives
        /// 15991. With a header, PH is the low byte of the first word plus the low nibble of the
        /// second shifted up by 8.
        /// </summary>
        private static int GetPlaySpeed(UInt16 ph)
        {
            return (int)((ph & 0xFFF) * 125000.0 / 4096);
        }

        /// <summary>
        /// Round-trips a requested rate through the 12-bit PH step so it matches what a header
        /// would give: 16000 becomes PH 524 and then 15991.
        /// </summary>
        private static int GetPlaySpeed(int sampleRate)
        {
            return (int)((GetPlaySpeedPH(sampleRate) & 0xFFF) * 125000.0 / 4096);
        }

        private static int GetPlaySpeedPH(int sampleRate)
        {
            // Rounds half away from zero and keeps 12 bits, so rates of 125000 or more wrap
            // around.
            return (int)Math.Round(sampleRate * 4096.0 / 125000, MidpointRounding.AwayFromZero) & 0xFFF;
        }
    }
}
