/*
 * Decodes IxbeZo voice data into 16-bit PCM samples and marker positions. Decode picks one of two
 * parsers: one reads 16-bit words from ROM-style data, the other first splits SPI-flash bytes into
 * a stream of one nibble per byte. Both parsers build a list of frames and read a frame header
 * whenever a frame ends. Each frame holds 10-bit samples predicted from the last decoded sample,
 * which may lie in the previous frame. Decode then widens every sample using its frame's
 * magnification and renumbers each frame's marker positions across the whole output.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.IxbeZo;
using Quaneno.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Util;
using System.IO;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// Keeps no fields: every helper is static and passes its state through the reader, the frame
    /// list and the DecodingResult.
    /// </summary>
    internal class IxbeZoVoiceDecoder : IVoiceDecoder
    {
        /// <summary>
        /// Any exception thrown while resolving the configuration or parsing the data is caught
        /// below, and a bare DecodingResult(null, 0) is returned in place of partial output.
        /// </summary>
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                IxbeZoRawDataDecodingConfigure configure = null;
                // Resolves iconfigure to a raw-data configuration. A DecodingConfigure whose
                // Source is not a V5pxFile leaves configure null, as does any other configuration
                // type.
                ObjectUtils.Switch(
                    ObjectUtils.Case<DecodingConfigure>(config =>
                    {
                        var v5px = config.Source as V5pxFile;
                        if (v5px == null) return;
                        configure = new IxbeZoRawDataDecodingConfigure(v5px);
                    }),
                    ObjectUtils.Case<IxbeZoRawDataDecodingConfigure>(config =>
                    {
                        configure = config;
                    })
                )(iconfigure);
                // Only a DecodingConfigure whose source is a V5pxFile, or a ready
                // IxbeZoRawDataDecodingConfigure, can be decoded.
                if (configure == null)
                {
                    // The catch block of this same method turns this into the empty result, so
                    // callers never see the exception.
                    throw new Exception("set configure not support this function.");
                }
                var data = configure.Data;
                // SamplesPerSecond starts from the configuration; the ROM parser overwrites it
                // when a header is present, and the flash parser always overwrites it.
                var result = new DecodingResult(null, 0)
                {
                     SamplesPerSecond = configure.SamplesPerSecond
                };
                // The flash parser takes no configuration because its header is always present.
                // The ROM parser needs configure for HasHeader and FormatVersion.
                var frameDatas = configure.IsSpiFlash ? AnalyzeFlashFrameData(data, result) : AnalyzeRomFrameData(data, configure, result);

                // Flattens frames in order, shifting each 10-bit value by its own frame's
                // Magnification, so one frame's samples are never scaled by another frame's
                // setting.
                result.SampleDatas = frameDatas.SelectMany(
                    frameData => frameData.DataList,
                    (frameData, value) => PCM10ToCM16(value, frameData.Magnification)
                ).ToArray();
                // QIO positions are stored per frame, so each frame's positions are offset by the
                // total sample count of all earlier frames. For example, with frame 0 holding 100
                // samples, a position of 5 in frame 1 becomes 105.
                var qioPositionList = new List<int>();
                var offset = 0;
                foreach(var frameData in frameDatas)
                {
                    qioPositionList.AddRange(frameData.QIOPosition.Select(position => position + offset));
                    offset += frameData.DataList.Count;
                }
                result.QIOPosition = qioPositionList.ToArray();
                result.Success = true;

                return result;
            }
            catch
            {
                // Success is not set here, and the samples are null, so a failed decode has no
                // samples at all rather than a partial list.
                return new DecodingResult(null, 0);
            }
        }

        /// <summary>
        /// Parses little-endian 16-bit words. An optional four-word header comes first, then a
        /// frame header word, then frame bodies until an end word, a stream end or the truncated
        /// length stops the loop.
        /// </summary>
        private static IEnumerable<FrameData> AnalyzeRomFrameData(byte[] data, IxbeZoRawDataDecodingConfigure configure, DecodingResult result)
        {
            var frameDatas = new List<FrameData>();
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                // Byte limit for the frame loop; it is reduced below only when the header asks for
                // truncation.
                var dataLength = reader.BaseStream.Length;

                if (configure.HasHeader)
                {
                    var offset = 0;
                    byte inputClkBits;
                    byte inputClkNumerator;
                    byte layerDivisor;
                    bool isTruncateData;
                    // Layout for the newer format. Word 0 holds the clock divider in bits 0-7 and
                    // the halving count in bits 8-9. Word 1 holds the truncation flag in bit 9 and
                    // offset bits 0-3 in its bits 4-7. Word 2 bits 0-7 give offset bits 4-11, and
                    // word 3 bits 0-9 give offset bits 12-21.
                    if (configure.FormatVersion > 0)
                    {
                        var dac = reader.ReadUInt16();
                        inputClkBits = (byte)(dac & 0b_1111_1111);
                        inputClkNumerator = (byte)((dac >> 8) & 0b_11);

                        dac = reader.ReadUInt16();
                        isTruncateData = (dac & 0b_10_0000_0000) != 0;
                        offset |= (dac & 0b_1111_0000) >> 4;

                        dac = reader.ReadUInt16();
                        offset |= (dac & 0b_1111_1111) << 4;

                        dac = reader.ReadUInt16();
                        offset |= (dac & 0b_11_1111_1111) << 12;

                        layerDivisor = 3;

                        // The offset counts 16-bit words, so adding 4 moves the truncation point 8
                        // bytes further once it is doubled below.
                        offset += 4;
                    }
                    else
                    {
                        // Layout for the older format. The offset is scattered across words: word
                        // 0 bits 8-9 become offset bits 20-21 and word 2 bits 0-7 become bits 0-7.
                        // Word 2 bits 8-9 become bits 16-17, word 3 bits 0-7 become bits 8-15, and
                        // word 3 bits 8-9 become bits 18-19. The halving count here is 4 bits
                        // wide.
                        var dac = reader.ReadUInt16();
                        offset = (dac & 0b_11_0000_0000) << 12;
                        inputClkBits = (byte)(dac & 0b_1111_1111);

                        dac = reader.ReadUInt16();
                        inputClkNumerator = (byte)(dac & 0b_1111);
                        isTruncateData = (dac & 0b_10_0000_0000) != 0;

                        dac = reader.ReadUInt16();
                        offset |= (dac & 0b_1111_1111);
                        offset |= (dac & 0b_11_0000_0000) << 8;

                        dac = reader.ReadUInt16();
                        offset |= (dac & 0b_1111_1111) << 8;
                        offset |= (dac & 0b_11_0000_0000) << 10;

                        layerDivisor = 7;
                    }

                    // The base clock is halved inputClkNumerator times, at most layerDivisor + 1
                    // times, then divided by inputClkBits + 1. For example, a count of 1 with bits
                    // 124 gives 4,000,000 / 125 = 32,000 samples per second.
                    var inputClk = 8000000;
                    for (var i = 0; i < inputClkNumerator && i <= layerDivisor; i++) inputClk /= 2;
                    result.SamplesPerSecond = (int)((double)inputClk / (inputClkBits + 1));
                    // The offset is in words, so an offset of 0x100 stops reading at byte 0x200. A
                    // zero offset keeps the full buffer length.
                    if (isTruncateData && offset != 0)
                        dataLength = offset * 2;
                }

                // Reads the first frame header word; every later header is read from the point
                // where the previous frame's end code was found.
                FrameData frameData = NewFrame(reader, frameDatas);
                var isEnd = false;
                // Each pass decodes one group of codes for the current frame; the frame may change
                // during a pass, and the next pass switches on the new Mode.
                while(!isEnd && reader.BaseStream.Position < dataLength)
                {
                    switch (frameData.Mode)
                    {
                        // Two words carry three 4-bit codes: one code in bits 0-3 and one in bits
                        // 5-8 of each word, plus a third code assembled from bits 4 and 9 of both
                        // words.
                        case VoiceEncodingFactor.ADPCM4:
                            {
                                byte prevInputClkBit = 0;
                                for(var i = 0; i < 2 && reader.BaseStream.Position + 2 <= reader.BaseStream.Length; i++)
                                {
                                    var value = reader.ReadInt16();
                                    // 264 has both 4-bit slots equal to 8, the reserved marker
                                    // value, so it ends the whole stream rather than one frame.
                                    if (value == 264)
                                    {
                                        isEnd = true;
                                        break;
                                    }

                                    // Codes are sign-magnitude. Bit 3 gives the sign and bits 0-2
                                    // the size, so 0b1011 decodes as -3, and 8 (minus zero) is
                                    // free to serve as a marker.
                                    byte encodedValue = (byte)(value & 0b_0000_1111);
                                    // A marker in the first slot records the index of the last
                                    // sample decoded so far, which is -1 when the frame has no
                                    // samples yet.
                                    if (encodedValue != 8)
                                        frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), false, frameData.Scale, (encodedValue & 0b_1000) != 0 ? -(encodedValue & 0b_0111) : encodedValue));
                                    else
                                        frameData.QIOPosition.Add(frameData.DataList.Count - 1);

                                    // A marker in the second slot ends the frame; in that case the
                                    // third code for this pair is not emitted.
                                    encodedValue = (byte)((value >> 5) & 0b_0000_1111);
                                    var isNewFrame = false;
                                    if (encodedValue == 8)
                                    {
                                        isNewFrame = true;
                                    }
                                    else
                                    {
                                        frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), false, frameData.Scale, (encodedValue & 0b_1000) != 0 ? -(encodedValue & 0b_0111) : encodedValue));
                                    }

                                    if (i == 0)
                                    {
                                        // Bit 4 of the first word becomes bit 0 of the third code
                                        // and bit 9 becomes bit 1. The second word supplies bits 2
                                        // and 3 below, so both words must be read in the same
                                        // pass.
                                        prevInputClkBit = (byte)(((value & 0b_01_0000) >> 4) | ((value >> 8) & 0b_10));
                                    }
                                    else if (!isNewFrame)
                                    {
                                        encodedValue = (byte)(prevInputClkBit | (value >> 2 & 0b_0100) | (value >> 6 & 0b_1000));
                                        frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), false, frameData.Scale, (encodedValue & 0b_1000) != 0 ? -(encodedValue & 0b_0111) : encodedValue));
                                    }

                                    if (isNewFrame)
                                    {
                                        // The next word is read as a frame header. The break
                                        // leaves the pair loop, so a half-read pair is dropped and
                                        // prevInputClkBit is reset on the next pass.
                                        frameData = NewFrame(reader, frameDatas);
                                        break;
                                    }
                                }
                            }
                            break;
                        // One word carries two 5-bit codes, in bits 0-4 and 5-9, with bit 4 as the
                        // sign. 528 has both codes equal to 16, the marker, and ends the stream.
                        case VoiceEncodingFactor.ADPCM5:
                            {
                                var value = reader.ReadInt16();
                                if (value == 528)
                                {
                                    isEnd = true;
                                    break;
                                }

                                // For example, code 0b10011 decodes as -3; code 16 marks a QIO
                                // position instead of producing a sample.
                                byte encodedValue = (byte)(value & 0b_0001_1111);
                                if (encodedValue != 16)
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), true, frameData.Scale, (encodedValue & 0b_1_0000) != 0 ? -(encodedValue & 0b_0_1111) : encodedValue));
                                else
                                    frameData.QIOPosition.Add(frameData.DataList.Count - 1);

                                encodedValue = (byte)((value >> 5) & 0b_0001_1111);
                                if (encodedValue == 16)
                                {
                                    frameData = NewFrame(reader, frameDatas);
                                    break;
                                }
                                else
                                {
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), true, frameData.Scale, (encodedValue & 0b_1_0000) != 0 ? -(encodedValue & 0b_0_1111) : encodedValue));
                                }
                            }
                            break;
                        default:
                            {
                                // Frames handled here store each word as a raw 10-bit sample with
                                // no prediction step.
                                if (!frameData.IsMuteMode)
                                {
                                    var value = reader.ReadInt16();
                                    // The value 1023 starts a new frame without reading a header
                                    // word. The new frame inherits Scale and Magnification from
                                    // the last frame and takes its NextMode as its Mode.
                                    if (value == 1023)
                                    {
                                        frameDatas.Add(new FrameData()
                                        {
                                            Scale = frameDatas[frameDatas.Count - 1].Scale,
                                            Mode = frameDatas[frameDatas.Count - 1].NextMode,
                                            Magnification = frameDatas[frameDatas.Count - 1].Magnification,
                                        });
                                        frameData = frameDatas[frameDatas.Count - 1];
                                    }
                                    else
                                    {
                                        frameData.DataList.Add(value);
                                    }
                                }
                                else
                                {
                                    // A mute body is a run of words read until a set bit is found;
                                    // each zero bit among the low 10 bits adds four samples of
                                    // 512, which PCM10ToCM16 maps to 0.
                                    var isMuteEnd = false;
                                    while (!isMuteEnd)
                                    {
                                        //bit11: 1:subsequent  0:end
                                        var value = reader.ReadInt16();
                                        // The first word of a mute run adds 4 silent samples
                                        // before its bits are scanned. For example, a first word
                                        // of 0b100 gives 4 + 2 × 4 = 12 samples.
                                        if (frameData.DataList.Count == 0)
                                            frameData.DataList.AddRange(Enumerable.Repeat((short)512, 4));

                                        //use 10bit
                                        for (var i = 0; i < 10; i++)
                                        {
                                            // If all 10 low bits are zero, the while loop reads
                                            // another word and the run continues.
                                            if ((value & 0b_1) != 0)
                                            {
                                                isMuteEnd = true;
                                                break;
                                            }
                                            frameData.DataList.AddRange(Enumerable.Repeat((short)512, 4));
                                            value >>= 1;
                                        }
                                    }

                                    // A mute frame is followed by a frame in the ADPCM mode named
                                    // in the mute frame's header, reusing its scale. Prediction
                                    // then starts from the last silent sample, 512.
                                    frameDatas.Add(new FrameData()
                                    {
                                        Scale = frameDatas[frameDatas.Count - 1].Scale,
                                        Mode = frameDatas[frameDatas.Count - 1].NextMode,
                                        Magnification = frameDatas[frameDatas.Count - 1].Magnification,
                                    });
                                    frameData = frameDatas[frameDatas.Count - 1];
                                }
                            }
                            break;
                    }
                }
            }
            return frameDatas;
        }

        /// <summary>
        /// Reads an 8-byte header, takes the data bytes it allows and splits each byte into two
        /// 4-bit values, low nibble first. All later parsing and all position arithmetic in the
        /// flash path count nibbles, not bytes.
        /// </summary>
        private static IEnumerable<FrameData> AnalyzeFlashFrameData(byte[] data, DecodingResult result)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                // Byte 0 is the clock divider, the low nibble of byte 1 is the halving count, byte
                // 2 is skipped and bit 0 of byte 3 is the truncation flag; a 32-bit length
                // follows, of which only the low 24 bits are used.
                var inputClkBits = reader.ReadByte();
                var layerDivisor = reader.ReadByte() & 0b_1111;
                reader.BaseStream.Position += 0x_01;
                var isTruncateData = (reader.ReadByte() & 0b_1) != 0;
                var exDataLength = reader.ReadUInt32() & (uint)0b_1111_1111_1111_1111_1111_1111;
                exDataLength += 8;      // 7 value header + 1 book mark

                var inputClk = 8_000_000;
                // Halving is capped at four times here. For example, a count of 2 with divider 49
                // gives 2,000,000 / 50 = 40,000 samples per second.
                for (var i = 0; i < layerDivisor && i <= 3; i++) inputClk /= 2;
                result.SamplesPerSecond = (int)((double)inputClk / (inputClkBits + 1));

                // The reader is at byte 8 here, so a truncated read takes exactly the 24-bit
                // length in bytes. A length field of 0x100 reads 256 bytes, and an untruncated
                // read takes everything after the header.
                var data_ = reader.ReadBytes((int)((isTruncateData ? exDataLength : reader.BaseStream.Length) - reader.BaseStream.Position));
                var dataList = new List<byte>();
                // Each byte becomes two entries, so byte 0xA3 becomes 0x3 then 0xA.
                foreach (var packedByte in data_)
                {
                    dataList.Add((byte)(packedByte & 0b_1111));
                    dataList.Add((byte)((packedByte >> 4) & 0b_1111));
                }

                using (var reader_ = new BinaryReader(new MemoryStream(dataList.ToArray())))
                {
                    // The nibble-stream overload returns a fully built list, so disposing both
                    // readers afterwards does not affect the frames.
                    return AnalyzeFlashFrameData(reader_);
                }
            }
        }

        /// <summary>
        /// Uses the same frame rules as the ROM parser, but over a nibble stream. Each helper reads
        /// a fixed group of nibbles, and when a frame ends early the position is moved back so the
        /// next 3-nibble header starts right after the last nibble used.
        /// </summary>
        private static IEnumerable<FrameData> AnalyzeFlashFrameData(BinaryReader reader)
        {
            var frameDatas = new List<FrameData>();
            // A frame header spans 3 nibbles; see the array overload of AnalyzeFrameInformation
            // for its layout.
            FrameData frameData = NewFrameSPI(reader, frameDatas);
            var isEnd = false;

            while (!isEnd && reader.BaseStream.Position < reader.BaseStream.Length)
            {
                switch (frameData.Mode)
                {
                    case VoiceEncodingFactor.ADPCM4:
                        {
                            byte prevInputClkBit = 0;
                            // Five nibbles rebuild the same two 10-bit words that the ROM path
                            // reads directly, so the slot and marker rules below match the ROM
                            // ADPCM4 case.
                            var values = AnalyzeADPCM4(reader);
                            for (var i = 0; i < 2; i++)
                            {
                                var value = values[i];
                                if (value == 264)
                                {
                                    isEnd = true;
                                    // At the first word, the two nibbles of the second word and
                                    // the shared fifth nibble are unread, so the position moves
                                    // back 3; at the second word only the shared nibble is left,
                                    // so it moves back 1.
                                    reader.BaseStream.Position -= i != values.Count - 1 ? 3 : 1;
                                    break;
                                }

                                byte encodedValue = (byte)(value & 0b_0000_1111);
                                if (encodedValue != 8)
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), false, frameData.Scale, (encodedValue & 0b_1000) != 0 ? -(encodedValue & 0b_0111) : encodedValue));
                                else
                                    frameData.QIOPosition.Add(frameData.DataList.Count - 1);

                                encodedValue = (byte)((value >> 5) & 0b_0000_1111);
                                var isNewFrame = false;
                                if (encodedValue == 8)
                                {
                                    isNewFrame = true;
                                }
                                else
                                {
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), false, frameData.Scale, (encodedValue & 0b_1000) != 0 ? -(encodedValue & 0b_0111) : encodedValue));
                                }

                                if (i == 0)
                                {
                                    prevInputClkBit = (byte)(((value & 0b_01_0000) >> 4) | ((value >> 8) & 0b_10));
                                }
                                else if (!isNewFrame)
                                {
                                    encodedValue = (byte)(prevInputClkBit | (value >> 2 & 0b_0100) | (value >> 6 & 0b_1000));
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), false, frameData.Scale, (encodedValue & 0b_1000) != 0 ? -(encodedValue & 0b_0111) : encodedValue));
                                }

                                if (isNewFrame)
                                {
                                    // The rewind rule matches the end-code case above: the header
                                    // of the next frame begins right after the last word this
                                    // frame used.
                                    reader.BaseStream.Position -= i != values.Count - 1 ? 3 : 1;
                                    frameData = NewFrameSPI(reader, frameDatas);
                                    // Clearing the list is not needed for the break, but it makes
                                    // sure no leftover codes are read under the new frame.
                                    values.Clear();
                                    break;
                                }
                            }
                        }
                        break;
                    case VoiceEncodingFactor.ADPCM5:
                        {
                            // Five nibbles give two 5-bit-code words; see AnalyzeADPCM5.
                            var values = AnalyzeADPCM5(reader);
                            for (var i = 0; i < values.Count; i++)
                            {
                                var value = values[i];
                                if (value == 528)
                                {
                                    isEnd = true;
                                    if (i != values.Count - 1)
                                    {
                                        // Moving back 2 returns the two low nibbles of the second
                                        // word. The first nibble holds its high bits and stays
                                        // consumed, since it was read before either word.
                                        reader.BaseStream.Position -= 2;
                                    }
                                    break;
                                }

                                byte encodedValue = (byte)(value & 0b_0001_1111);
                                if (encodedValue != 16)
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), true, frameData.Scale, (encodedValue & 0b_1_0000) != 0 ? -(encodedValue & 0b_0_1111) : encodedValue));
                                else
                                    frameData.QIOPosition.Add(frameData.DataList.Count - 1);

                                encodedValue = (byte)((value >> 5) & 0b_0001_1111);
                                if (encodedValue == 16)
                                {
                                    if (i != values.Count - 1)
                                    {
                                        reader.BaseStream.Position -= 2;
                                    }
                                    frameData = NewFrameSPI(reader, frameDatas);
                                    values.Clear();
                                    break;
                                }
                                else
                                {
                                    frameData.DataList.Add(DecodeToPCM10(PrevDecodedValue(frameDatas), true, frameData.Scale, (encodedValue & 0b_1_0000) != 0 ? -(encodedValue & 0b_0_1111) : encodedValue));
                                }
                            }
                        }
                        break;
                    default:
                        {
                            if (!frameData.IsMuteMode)
                            {
                                // Five nibbles give up to two raw 10-bit samples; 1023 ends the
                                // frame as in the ROM path.
                                var values = AnalyzePCM(reader);
                                for (var i = 0; i < values.Count; i++)
                                {
                                    if (values[i] == 1023)
                                    {
                                        if (i != values.Count - 1)
                                        {
                                            // Moves back over the second sample's two low nibbles
                                            // so that the next frame begins there.
                                            reader.BaseStream.Position -= 2;
                                        }
                                        frameDatas.Add(new FrameData()
                                        {
                                            Scale = frameDatas[frameDatas.Count - 1].Scale,
                                            Mode = frameDatas[frameDatas.Count - 1].NextMode,
                                            Magnification = frameDatas[frameDatas.Count - 1].Magnification,
                                        });
                                        frameData = frameDatas[frameDatas.Count - 1];
                                        values.Clear();
                                    }
                                    else
                                    {
                                        frameData.DataList.Add(values[i]);
                                    }
                                }
                            }
                            else
                            {
                                var isMuteEnd = false;
                                while (!isMuteEnd)
                                {
                                    //bit11: 1:subsequent  0:end
                                    var value = reader.ReadByte();
                                    if ((value & 0b_1000) == 0)
                                    {
                                        isMuteEnd = true;
                                    }

                                    // For example, nibbles 0x2 then 0x5 give (2 << 4) | 5 = 37 and
                                    // add 38 silent samples; bit 3 is clear, so the run ends
                                    // there. One step adds at most 128 samples.
                                    var times = (value & 0b_111) << 4;
                                    value = reader.ReadByte();
                                    times |= value & 0b_1111;
                                    frameData.DataList.AddRange(Enumerable.Repeat((short)512, times + 1));
                                }

                                frameDatas.Add(new FrameData()
                                {
                                    Scale = frameDatas[frameDatas.Count - 1].Scale,
                                    Mode = frameDatas[frameDatas.Count - 1].NextMode,
                                    Magnification = frameDatas[frameDatas.Count - 1].Magnification,
                                });
                                frameData = frameDatas[frameDatas.Count - 1];
                            }
                        }
                        break;
                }
            }

            return frameDatas;
        }

        /// <summary>
        /// Reads one nibble of sign bits and then up to four value nibbles, forming codes c0..c3.
        /// It packs c0 | c1 &lt;&lt; 5 into the first word and c2 | c3 &lt;&lt; 5 into the second.
        /// </summary>
        private static List<short> AnalyzeADPCM5(BinaryReader reader)
        {
            var codes = new List<byte>();
            // Bit i of this nibble becomes bit 4, the sign bit, of code i.
            var dataAtNibble = reader.ReadByte();
            for (var i = 0; i < 4; i++)
            {
                //make element (size 8bit)				                   
                codes.Add((byte)(((dataAtNibble >> i) & 0b_1) << 4));
            }
            for (var i = 0; i < 4; i++)
            {
                // If the stream ends, codes are dropped from the end, so a short read yields fewer
                // codes and possibly a single word.
                if (reader.BaseStream.Position < reader.BaseStream.Length)
                    codes[i] |= (byte)(reader.ReadByte() & 0b_1111);
                else
                    codes.RemoveAt(codes.Count - 1);
            }

            //combine (size 10bit)
            var results = new List<short>();
            // Even-indexed codes start a word in bits 0-4; odd ones fill bits 5-9 of the word at
            // index i / 2.
            for (var i = 0; i < codes.Count; i++)
            {
                if (i % 2 == 0) results.Add((short)(codes[i] & 0b_0001_1111));
                else results[i / 2] |= (short)((codes[i] & 0b_0001_1111) << 5);
            }
            return results;
        }

        /// <summary>
        /// Reads up to five nibbles. Nibbles 0-3 fill bits 0-3 and 5-8 of two words, and nibble 4
        /// spreads its four bits into bits 4 and 9 of both words.
        /// </summary>
        private static List<short> AnalyzeADPCM4(BinaryReader reader)
        {
            var codes = new List<byte>();
            for (var i = 0; i < 5; i++)
            {
                //make element (size 4bit)
                if (reader.BaseStream.Position < reader.BaseStream.Length)
                    codes.Add((byte)(reader.ReadByte() & 0b_1111));
            }

            //combine (size 10bit)
            var results = new List<short>();
            for (var i = 0; i < codes.Count; i++)
            {
                if (i < 4)
                {
                    if (i % 2 == 0) results.Add((short)(codes[i] & 0b_1111));
                    else results[i / 2] |= (short)((codes[i] & 0b_1111) << 5);
                }
                else
                {
                    // Fifth-nibble bits 0 and 1 go to bits 4 and 9 of the first word, and bits 2
                    // and 3 go to bits 4 and 9 of the second. This matches the layout the ROM
                    // ADPCM4 case reads.
                    results[0] |= (short)((codes[i] & 0b_001) << 4);
                    results[0] |= (short)((codes[i] & 0b_010) << 8);
                    results[1] |= (short)((codes[i] & 0b_100) << 2);
                    results[1] |= (short)((codes[i] & 0b_1000) << 6);
                }
            }
            return results;
        }

        /// <summary>
        /// Reads up to five nibbles into two 10-bit samples. The first nibble supplies bits 8-9 of
        /// both samples, and each later pair of nibbles supplies bits 0-3 and 4-7 of one sample.
        /// </summary>
        private static List<short> AnalyzePCM(BinaryReader reader)
        {
            var results = new List<short>();
            for (var i = 0; i < 3; i++)
            {
                if (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    if (i == 0)
                    {
                        // Bits 0-1 of this nibble become bits 8-9 of sample 0, and bits 2-3 become
                        // bits 8-9 of sample 1.
                        var value = reader.ReadByte();
                        results.Add((short)((value & 0b_11) << 8));
                        results.Add((short)(((value >> 2) & 0b_11) << 8));
                    }
                    else
                    {
                        // For example, a first nibble of 0x1 followed by 0xF and 0xF gives sample
                        // 0 = 0x100 | 0xF | 0xF0 = 511.
                        results[i - 1] |= reader.ReadByte();
                        results[i - 1] |= (short)(reader.ReadByte() << 4);
                    }
                }
                else if (i == 2)
                {
                    // If the stream ends before the second sample's nibbles, that sample is
                    // dropped and only one is returned.
                    results.RemoveAt(results.Count - 1);
                }
            }
            return results;
        }

        /// <summary>
        /// Reads one header word, appends the new frame to frameDatas and returns it. A header with
        /// the mute flag produces a Mute frame whose NextMode records the ADPCM mode to use after
        /// the silence.
        /// </summary>
        private static FrameData NewFrame(BinaryReader reader, IList<FrameData> frameDatas)
        {
            var frameInfo = AnalyzeFrameInformation(reader.ReadUInt16());
            var isMuteMode = frameInfo.Item2;
            var nextMode = frameInfo.Item3 ? VoiceEncodingFactor.ADPCM5 : VoiceEncodingFactor.ADPCM4;

            frameDatas.Add(new FrameData()
            {
                Scale = frameInfo.Item4,
                Mode = isMuteMode ? VoiceEncodingFactor.Mute : nextMode,
                Magnification = frameInfo.Item1,
                IsMuteMode = isMuteMode
            });
            // NextMode is only set on mute frames; the mute and 1023 branches copy it into the
            // Mode of the following frame.
            if (isMuteMode) frameDatas[frameDatas.Count - 1].NextMode = nextMode;

            return frameDatas[frameDatas.Count - 1];
        }

        /// <summary>
        /// The same as NewFrame, but the header comes from the next three nibbles of the flash
        /// nibble stream.
        /// </summary>
        private static FrameData NewFrameSPI(BinaryReader reader, IList<FrameData> frameDatas)
        {
            var origin = reader.ReadBytes(3);
            var frameInfo = AnalyzeFrameInformation(origin);
            var isMuteMode = frameInfo.Item2;
            var nextMode = frameInfo.Item3 ? VoiceEncodingFactor.ADPCM5 : VoiceEncodingFactor.ADPCM4;

            frameDatas.Add(new FrameData()
            {
                Scale = frameInfo.Item4,
                Mode = isMuteMode ? VoiceEncodingFactor.Mute : nextMode,
                Magnification = frameInfo.Item1,
                IsMuteMode = isMuteMode
            });
            if (isMuteMode) frameDatas[frameDatas.Count - 1].NextMode = nextMode;

            return frameDatas[frameDatas.Count - 1];
        }

        /// <summary>
        /// return (dac, mute, hasADPCM5, scale)
        /// </summary>
        private static Tuple<byte, bool, bool, byte> AnalyzeFrameInformation(IList<byte> value)
        {
            // Nibble 0 gives bits 0-1 and a flag in bit 3 that forces the scale to 63. Nibble 1
            // holds mute in bit 3, the ADPCM5 flag in bit 2 and scale bits 4-5 in bits 0-1, and
            // nibble 2 holds scale bits 0-3.
            return Tuple.Create(
                (byte)(value[0] & 0b11),
                (value[1] & 0b1000) != 0,
                (value[1] & 0b100) != 0,
                (value[0] & 0b1000) != 0 ? (byte)0b111111 : (byte)(value[2] & 0b1111 | (value[1] & 0b11) << 4)
            );
        }

        /// <summary>
        /// return (dac, mute, hasADPCM5, scale)
        /// </summary>
        private static Tuple<byte, bool, bool, byte> AnalyzeFrameInformation(ushort value)
        {
            // Bits 8-9 are the magnification, bit 7 is mute, bit 6 selects ADPCM5, and bits 0-5
            // are the scale row, from 0 to 63.
            return Tuple.Create((byte)((value >> 8) & 0b_11), (value & 0b_1000_0000) != 0, (value & 0b_0100_0000) != 0, (byte)(value & 0b_111111));
        }

        /// <summary>
        /// 10Bit to 16BitPCM, 10Bit * (2 ^ shift)
        /// </summary>
        private static short PCM10ToCM16(short data, short shift = 0)
        {
            // This simplifies to (data - 512) × 2^shift × 16. Data 1023 gives 8176 at shift 0 and
            // 32704 at shift 2, and 512 always gives 0.
            int data16BitPCM = (((data << shift) - (512 << shift) + 2048) << 4) - 32768;
            // Larger shifts can exceed 16 bits. At shift 3, 1023 gives 65408 and is clamped to
            // 32767, while 0 gives -65536 and becomes -32767.
            if (data16BitPCM > 32767) data16BitPCM = 32767;
            else if (data16BitPCM < -32767) data16BitPCM = -32767;
            return (short)data16BitPCM;
        }

        /// <summary>
        /// Gives the predictor base for ADPCM decoding. It returns the last sample of the current
        /// frame, or the last sample of the previous frame when the current one is still empty;
        /// prediction therefore carries across frame and mute boundaries.
        /// </summary>
        private static short PrevDecodedValue(IList<FrameData> frameDatas)
        {
            // Before any sample exists, prediction starts at 512, the 10-bit value that maps to
            // zero output.
            if (frameDatas.Count == 0 || (frameDatas.Count == 1 && frameDatas[frameDatas.Count - 1].DataList.Count == 0))
            {
                return 512;
            }
            else if (frameDatas.Count >= 2 && frameDatas[frameDatas.Count - 1].DataList.Count == 0 && frameDatas[frameDatas.Count - 2].DataList.Count != 0)
            {
                // The previous frame is used only when the current frame has no samples yet, for
                // example right after a new ADPCM frame follows a mute run.
                return frameDatas[frameDatas.Count - 2].DataList[frameDatas[frameDatas.Count - 2].DataList.Count - 1];
            }
            return frameDatas[frameDatas.Count - 1].DataList[frameDatas[frameDatas.Count - 1].DataList.Count - 1];
        }

        /// <summary>
        /// Adds or subtracts a scale-table step to the previous sample, using the frame's scale as
        /// the row and the code's magnitude as the column, and keeps the result within 0..1023.
        /// </summary>
        private static short DecodeToPCM10(short sourcePrevDecodedValue, bool bitMode, int scaleTableIndex, int encodedValue)
        {
            short decodedValue;
            var prevDecodedValue = sourcePrevDecodedValue;
            if (encodedValue < 0)
            {
                // In 4-bit mode the magnitude is doubled, so its 0-7 range uses the even columns
                // 0-14; in 5-bit mode magnitudes 0-15 use every column. For example, ADPCM4 code
                // -3 subtracts column 6 of the row.
                decodedValue = (short)(prevDecodedValue - Encode.IxbeZo.Scale.ScaleTable[scaleTableIndex, (-1 * encodedValue) * (!bitMode ? 2 : 1)]);
                // A step below 0 or above 1023 is clamped to that bound.
                if (decodedValue < 0) decodedValue = 0;
            }
            else
            {
                decodedValue = (short)(prevDecodedValue + Encode.IxbeZo.Scale.ScaleTable[scaleTableIndex, encodedValue * (!bitMode ? 2 : 1)]);
                if (decodedValue > 1023) decodedValue = 1023;
            }
            return decodedValue;
        }
    }
}
