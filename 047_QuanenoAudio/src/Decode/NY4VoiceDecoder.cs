/*
 * Decodes a packed NY4 voice stream into signed 16-bit samples in two passes. The first pass reads
 * a header word that picks the starting coding (4-bit fields for ADPCM5, 5-bit fields for ADPCM9),
 * the frame size and differential mode. It then keeps choosing an action by the current coding
 * and, for 4-bit data, by how near the running sample offset is to the frame boundary. Each action
 * reads words from one shared BinaryReader, appends codes to the last FrameData in a shared list,
 * opens new frames with their scale codes, and returns the next coding and offset. The second pass
 * walks the frames in order, carrying the previous 9-bit level across frames, rebuilds each level
 * through the scale tables and widens it to 16 bits.
 */
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode.NY4;
using Quaneno.Audio.Encode.NY5;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FrameData = Quaneno.Audio.Encode.NY4.FrameData;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// NY4 VoiceDecode
    /// </summary>
    internal class NY4VoiceDecoder : IVoiceDecoder
    {

        /// <summary>
        /// 解碼動作
        /// </summary>
        internal class NY4VoiceDecodeActionConfig
        {
            /// <summary>
            /// 解碼動作
            /// </summary>
            /// <param name="binaryReader">資料流</param>
            /// <param name="frames">編碼Frame Data</param>
            /// <param name="frameSize">大小</param>
            /// <param name="type">解碼類型</param>
            /// <param name="differential">預測差分模式</param>
            internal NY4VoiceDecodeActionConfig(BinaryReader binaryReader, List<FrameData> frames, int frameSize, VoiceEncodingFactor type, bool differential)
            {
                // Every action of one decode run receives this one instance, so the reader
                // position and the frame list are the state handed from one action to the next.
                this.BinaryReader = binaryReader;
                this.Frames = frames;
                this.FrameSize = frameSize;
                this.DefaultDecodeType = type;
                this.Differential = differential;
            }


            /// <summary>
            /// Frames in stream order. Every action appends codes to the last entry and adds an
            /// entry when it crosses a frame boundary, so the list must already hold one frame
            /// before any action runs.
            /// </summary>
            internal List<FrameData> Frames { get; }

            /// <summary>
            /// Shared reader over the raw data. Actions advance it, step it back by whole words
            /// when they switch to PCM early, or move it to the end to stop decoding.
            /// </summary>
            internal BinaryReader BinaryReader { get; }

            /// <summary>
            /// Coding chosen by the header, which the PCM and Mute actions return to when their run
            /// ends.
            /// </summary>
            internal VoiceEncodingFactor DefaultDecodeType { get; }

            /// <summary>
            /// Taken from header bit 256 and copied into every new ADPCM frame; PCM frames are
            /// always created non-differential.
            /// </summary>
            internal bool Differential { get; }

            /// <summary>
            /// Codes per ADPCM frame: 64 when header bit 64 is set, otherwise 32.
            /// </summary>
            internal int FrameSize { get; }

        }



        /// <summary>
        /// 解碼結果
        /// </summary>
        internal class NY4VoiceDecodeActionResult
        {

            /// <summary>
            /// 解碼結果
            /// </summary>
            /// <param name="type">解碼類型</param>
            /// <param name="offset">位移</param>
            internal NY4VoiceDecodeActionResult(VoiceEncodingFactor type, int offset)
            {
                // Offset counts the codes already stored in the current frame. Decode subtracts
                // FrameSize once Offset reaches it, and a switch to PCM resets it to 0.
                this.DecodeType = type;
                this.Offset = offset;
            }

            /// <summary>
            /// 位移
            /// </summary>
            internal int Offset { get; set; }

            /// <summary>
            /// 解碼類型
            /// </summary>
            internal VoiceEncodingFactor DecodeType { get; set; }
        }


        /// <summary>
        /// 解碼動作
        /// </summary>
        private interface INY4VoiceDecodeAction
        {
            /// <summary>
            /// 執行
            /// </summary>
            /// <param name="config">解碼動作</param>
            /// <param name="type">類型</param>
            /// <param name="offset">位移</param>
            NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset);
        }

        /// <summary>
        /// Reads two words holding five 4-bit codes inside a frame. Bits 0-3 and 5-8 of each word
        /// are two codes, and bits 4 and 9 of both words together form the fifth. Decode uses this
        /// action while offset+5 is still below FrameSize, so all five codes fit in the current
        /// frame.
        /// </summary>
        private class Normal_Action : INY4VoiceDecodeAction
        {
            public virtual NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                // The result starts from the incoming type and offset, and the branches change it
                // only when they store codes or switch coding.
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                // Codes go to the frame that was last on entry; this action never opens a frame
                // itself.
                FrameData frame = config.Frames[config.Frames.Count - 1];
                // Near the end of the stream fewer than two words come back, and TryRead then ends
                // the method with what was stored so far.
                var codes = ReadCode(config.BinaryReader, 2);
                ushort code;
                if (!TryRead(codes, 0, out code)) return result;
                // Mask 495 keeps bits 0-3 and 5-8. A value of 264 means both codes are 8, which
                // ends decoding: the stream jumps to its end so Decode's loop exits.
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    // Otherwise, a high code of 8 switches to PCM (mask 480 keeps bits 5-8, and
                    // 256 is 8 in that field). The low code is still stored as the last 4-bit
                    // sample.
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    // The second word was read ahead but not used, so the stream steps back 2
                    // bytes per unused word and PCM_Action reads it again. If only one word was
                    // read, the step is 0.
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 1);
                    return result;
                }
                else
                {
                    // A low code of 8 is not stored and counts as one sample instead of two, so
                    // Offset keeps matching the number of stored codes.
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += (code & 15) != 8 ? 2 : 1;
                }
                if (!TryRead(codes, 1, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    // Both words were used at this point, so no step back is needed.
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    // The fifth code is built from the spare bits: second word bit 9 goes to bit
                    // 3, second word bit 4 to bit 2, first word bit 9 to bit 1, and first word bit
                    // 4 to bit 0. For example, bits 9 and 4 set in the first word only give 2+1 =
                    // 3.
                    frame.DataList.Add((short)(((codes[0] >> 8) & 2) + ((codes[0] >> 4) & 1) + ((code >> 6) & 8) + ((code >> 2) & 4)));
                    result.Offset += (code & 15) != 8 ? 3 : 2;
                    return result;
                }
            }
        }

        /// <summary>
        /// Chosen when exactly five codes remain in the frame, so offset+5 equals FrameSize. The
        /// base group fills the frame, then one more word opens the next frame. With FrameSize 32
        /// and offset 27, the base reaches 32 and this adds 1, giving 33, which Decode wraps to 1.
        /// </summary>
        private class Case_One_Action : Normal_Action
        {
            public override NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = base.Execute(config, type, offset);
                // After a PCM switch the base has already stepped back over or used its words, so
                // no frame is opened.
                if (result.DecodeType == VoiceEncodingFactor.PCM) return result;
                ushort code;
                // This read comes back empty at the stream end, including when a terminator in the
                // base moved the stream there.
                if (!TryRead(ReadCode(config.BinaryReader, 1), 0, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    // 6-bit scale index from this word: bits 0-4 move to bits 1-5 and bit 9
                    // becomes bit 0, the same layout as the header. For example, low bits 00011
                    // with bit 9 set give 6+1 = 7.
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((code << 1) & 62) + ((code >> 9) & 1) });
                    // On a PCM switch the new frame still takes this word's scale, and the word's
                    // low field is stored as that frame's only 4-bit code.
                    config.Frames[config.Frames.Count - 1].DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    return result;
                }
                else
                {
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((code << 1) & 62) + ((code >> 9) & 1) });
                    // The high field is the first code of the new frame. Bits 0-4 and 9 went into
                    // the scale, so only one sample is counted.
                    config.Frames[config.Frames.Count - 1].DataList.Add((short)((code >> 5) & 15));
                    result.Offset += 1;
                    return result;
                }
            }
        }

        /// <summary>
        /// Chosen when four codes remain, since offset+5-FrameSize is 1. Words 0 and 1 give the
        /// last four codes. Word 2's low field plus word 1's spare bits form the next scale. Word
        /// 2's high field and the fifth code from the spare bits of words 0 and 2 start the new
        /// frame. With FrameSize 32, offset 28 becomes 32 and then 34, which wraps to 2.
        /// </summary>
        private class Case_Two_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                var frame = config.Frames[config.Frames.Count - 1];
                var codes = ReadCode(config.BinaryReader, 3);
                ushort code;
                if (!TryRead(codes, 0, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    // Two read-ahead words are unused, so the stream steps back 4 bytes when all
                    // three words were read.
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 1);
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += (code & 15) != 8 ? 2 : 1;
                }
                if (!TryRead(codes, 1, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    // Only the third word is unused here, so the step back is 2 bytes when three
                    // words were read.
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 2);
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += (code & 15) != 8 ? 2 : 1;
                }
                if (!TryRead(codes, 2, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    // The scale takes word 2 bits 0-3 into bits 1-4, word 1 bit 4 into bit 5, and
                    // word 1 bit 9 into bit 0. For example, a word 2 low field of 5 with only word
                    // 1 bit 4 set gives 10+32 = 42.
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((code << 1) & 30) + ((codes[1] << 1) & 32) + ((codes[1] >> 9) & 1) });
                    // From here frame refers to the new frame, so the PCM-switch code below is
                    // stored there.
                    frame = config.Frames[config.Frames.Count - 1];
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    return result;
                }
                else
                {
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((code << 1) & 30) + ((codes[1] << 1) & 32) + ((codes[1] >> 9) & 1) });
                    frame = config.Frames[config.Frames.Count - 1];
                    frame.DataList.Add((short)((code >> 5) & 15));
                    frame.DataList.Add((short)(((codes[0] >> 8) & 2) + ((codes[0] >> 4) & 1) + ((code >> 6) & 8) + ((code >> 2) & 4)));
                    // Two codes were stored in the new frame; they become the next Offset once
                    // Decode subtracts FrameSize.
                    result.Offset += 2;
                    return result;
                }
            }
        }

        /// <summary>
        /// Chosen when three codes remain. Word 0 gives two codes and word 1's high field gives the
        /// third. Word 1's bits 0-4 and 9 form the next scale. Word 2 then gives two codes, plus a
        /// fifth built from the spare bits of words 0 and 2, all in the new frame. With FrameSize
        /// 32, offset 29 reaches 32 and then 35, which wraps to 3.
        /// </summary>
        private class Case_Three_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                var frame = config.Frames[config.Frames.Count - 1];
                var codes = ReadCode(config.BinaryReader, 3);
                ushort code;
                if (!TryRead(codes, 0, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 1);
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += (code & 15) != 8 ? 2 : 1;
                }
                if (!TryRead(codes, 1, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 2);
                    return result;
                }
                else
                {
                    // Word 1's low field belongs to the scale, so only its high field is stored as
                    // a sample.
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += 1;
                }
                if (!TryRead(codes, 2, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    // The scale is built from word 1 even though the new frame's codes start at
                    // word 2.
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((codes[1] << 1) & 62) + ((codes[1] >> 9) & 1) });
                    frame = config.Frames[config.Frames.Count - 1];
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    return result;
                }
                else
                {
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((codes[1] << 1) & 62) + ((codes[1] >> 9) & 1) });
                    frame = config.Frames[config.Frames.Count - 1];
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    frame.DataList.Add((short)(((codes[0] >> 8) & 2) + ((codes[0] >> 4) & 1) + ((code >> 6) & 8) + ((code >> 2) & 4)));
                    result.Offset += (code & 15) != 8 ? 3 : 2;
                    return result;
                }
            }
        }

        /// <summary>
        /// Chosen when two codes remain. Word 0 fills the frame. Word 1's low field plus word 0's
        /// spare bits form the next scale, and word 1's high field starts the new frame. Word 2
        /// adds two codes and a fifth from the spare bits of words 1 and 2. With FrameSize 32,
        /// offset 30 reaches 32, 33 and then 36, which wraps to 4.
        /// </summary>
        private class Case_Four_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                var frame = config.Frames[config.Frames.Count - 1];
                var codes = ReadCode(config.BinaryReader, 3);
                ushort code;
                if (!TryRead(codes, 0, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 1);
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += (code & 15) != 8 ? 2 : 1;
                }
                if (!TryRead(codes, 1, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    // Word 1's low field is scale data, so nothing is stored on this PCM switch;
                    // the stream steps back only over the third word.
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    result.Offset = 0;
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 2);
                    return result;
                }
                else
                {
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((code << 1) & 30) + ((codes[0] << 1) & 32) + ((codes[0] >> 9) & 1) });
                    // From here frame is the new frame, so word 2's codes below are stored in it.
                    frame = config.Frames[config.Frames.Count - 1];
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += 1;
                }
                if (!TryRead(codes, 2, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    frame.DataList.Add((short)(((codes[1] >> 8) & 2) + ((codes[1] >> 4) & 1) + ((code >> 6) & 8) + ((code >> 2) & 4)));
                    result.Offset += (code & 15) != 8 ? 3 : 2;
                    return result;
                }
            }
        }

        /// <summary>
        /// Chosen when one code remains. Word 0's high field ends the frame, and its bits 0-4 and 9
        /// form the next scale. Words 1 and 2 give four codes plus a fifth from their own spare
        /// bits, all in the new frame. With FrameSize 32, offset 31 reaches 32 and then 37, which
        /// wraps to 5.
        /// </summary>
        private class Case_Five_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                var frame = config.Frames[config.Frames.Count - 1];
                var codes = ReadCode(config.BinaryReader, 3);
                ushort code;
                if (!TryRead(codes, 0, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    // Word 0's low field is scale data, so nothing is stored, and the stream steps
                    // back over both read-ahead words.
                    result.Offset = 0;
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 1);
                    return result;
                }
                else
                {
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += 1;
                }
                if (!TryRead(codes, 1, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    // The new frame is opened before the code is stored, so this PCM-switch sample
                    // belongs to the new frame.
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((codes[0] << 1) & 62) + ((codes[0] >> 9) & 1) });
                    frame = config.Frames[config.Frames.Count - 1];
                    frame.DataList.Add((short)(code & 15));
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    result.Offset = 0;
                    config.BinaryReader.BaseStream.Position -= 2 * (codes.Count - 2);
                    return result;
                }
                else
                {
                    config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((codes[0] << 1) & 62) + ((codes[0] >> 9) & 1) });
                    frame = config.Frames[config.Frames.Count - 1];
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    result.Offset += (code & 15) != 8 ? 2 : 1;
                }
                if (!TryRead(codes, 2, out code)) return result;
                if ((code & 495) == 264)
                {
                    config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                    return result;
                }
                else if ((code & 480) == 256)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)(code & 15));
                    result.Offset = 0;
                    return result;
                }
                else
                {
                    if ((code & 15) != 8)
                        frame.DataList.Add((short)(code & 15));
                    frame.DataList.Add((short)((code >> 5) & 15));
                    frame.DataList.Add((short)(((codes[1] >> 8) & 2) + ((codes[1] >> 4) & 1) + ((code >> 6) & 8) + ((code >> 2) & 4)));
                    result.Offset += (code & 15) != 8 ? 3 : 2;
                    return result;
                }
            }
        }

        private abstract class ADPCM5_Abstract_Action : INY4VoiceDecodeAction
        {
            protected abstract bool OverCondition(NY4VoiceDecodeActionConfig config, NY4VoiceDecodeActionResult result);

            protected abstract NY4VoiceDecodeActionResult OverAction(ushort value, NY4VoiceDecodeActionConfig config, NY4VoiceDecodeActionResult result);
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                FrameData frame = config.Frames[config.Frames.Count - 1];


                while (config.BinaryReader.BaseStream.Position + 2 <= config.BinaryReader.BaseStream.Length)
                {
                    ushort value = config.BinaryReader.ReadUInt16();
                    if (value == 528)
                    {
                        config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                        return result;
                    }
                    else if ((value & 992) == 512)
                    {
                        result.DecodeType = VoiceEncodingFactor.PCM;
                        frame.DataList.Add((short)(value & 31));
                        result.Offset = 0;
                        return result;
                    }
                    else
                    {
                        if ((value & 31) != 16)
                            frame.DataList.Add((short)(value & 31));
                        frame.DataList.Add((short)((value >> 5) & 31));
                        result.Offset += 2;
                    }
                    if (OverCondition(config, result) && config.BinaryReader.BaseStream.Position + 2 <= config.BinaryReader.BaseStream.Length)
                    {
                        value = config.BinaryReader.ReadUInt16();
                        if (value == 528)
                        {
                            config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                            return result;
                        }
                        return OverAction(value, config, result);
                    }
                }

                return result;
            }
        }

        private class ADPCM5_Even_Action : ADPCM5_Abstract_Action
        {
            protected override bool OverCondition(NY4VoiceDecodeActionConfig config, NY4VoiceDecodeActionResult result)
            {
                return result.Offset >= config.FrameSize;
            }

            protected override NY4VoiceDecodeActionResult OverAction(ushort value, NY4VoiceDecodeActionConfig config, NY4VoiceDecodeActionResult result)
            {
                if ((value & 992) == 512)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    result.Offset = 0;
                    return result;
                }
                config.Frames.Add(new FrameData(5, config.Differential) { ScaleCode = (value & 31) });
                config.Frames[config.Frames.Count - 1].DataList.Add((short)((value >> 5) & 31));
                result.Offset += 1;
                return result;
            }
        }

        private class ADPCM5_Odd_Action : ADPCM5_Abstract_Action
        {
            protected override bool OverCondition(NY4VoiceDecodeActionConfig config, NY4VoiceDecodeActionResult result)
            {
                return result.Offset >= config.FrameSize - 1;
            }

            protected override NY4VoiceDecodeActionResult OverAction(ushort value, NY4VoiceDecodeActionConfig config, NY4VoiceDecodeActionResult result)
            {
                var frame = config.Frames[config.Frames.Count - 1];
                if ((value & 992) == 512)
                {
                    result.DecodeType = VoiceEncodingFactor.PCM;
                    frame.DataList.Add((short)((value >> 5) & 31));
                    result.Offset = 0;
                    return result;
                }
                frame.DataList.Add((short)((value >> 5) & 31));
                config.Frames.Add(new FrameData(5, config.Differential) { ScaleCode = (value & 31) });
                result.Offset += 1;
                return result;
            }
        }

        /// <summary>
        /// Decodes the coding selected by header bit 128, where each word holds two 5-bit codes in
        /// bits 0-4 and 5-9. It reads one word at a time until a terminator, a PCM switch or a
        /// frame boundary stops it.
        /// </summary>
        private class ADPCM5_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                FrameData frame = config.Frames[config.Frames.Count - 1];


                while (config.BinaryReader.BaseStream.Position + 2 <= config.BinaryReader.BaseStream.Length)
                {
                    ushort value = config.BinaryReader.ReadUInt16();
                    // 528 sets bits 4 and 9, meaning both fields equal 16, and this ends decoding.
                    if (value == 528)
                    {
                        config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                        return result;
                    }
                    else if ((value & 992) == 512)
                    {
                        // Mask 992 keeps bits 5-9. A high field of 16 switches to PCM after the
                        // low field is stored.
                        result.DecodeType = VoiceEncodingFactor.PCM;
                        frame.DataList.Add((short)(value & 31));
                        result.Offset = 0;
                        return result;
                    }
                    else
                    {
                        // A low field of 16 is not stored and counts as one sample instead of two.
                        if ((value & 31) != 16)
                            frame.DataList.Add((short)(value & 31));
                        frame.DataList.Add((short)((value >> 5) & 31));
                        result.Offset += (value & 31) != 16 ? 2 : 1;
                    }
                    // Once the frame has one slot left or none, the next word carries the new
                    // scale in bits 0-4. Since each word adds at most two, the check fires at
                    // FrameSize-1 (odd, one slot left) or at FrameSize (even, frame full), for
                    // example at 31 or 32.
                    if (result.Offset >= config.FrameSize - 1 && config.BinaryReader.BaseStream.Position + 2 <= config.BinaryReader.BaseStream.Length)
                    {
                        value = config.BinaryReader.ReadUInt16();
                        if (value == 528)
                        {
                            config.BinaryReader.BaseStream.Position = config.BinaryReader.BaseStream.Length;
                            return result;
                        }
                        else if ((value & 992) == 512)
                        {
                            result.DecodeType = VoiceEncodingFactor.PCM;
                            // The high field is stored only when the old frame still had a free
                            // slot.
                            if (result.Offset % 2 != 0)
                            {
                                frame.DataList.Add((short)((value >> 5) & 31));
                            }
                            result.Offset = 0;
                            return result;
                        }
                        else
                        {
                            if (result.Offset % 2 != 0)
                            {
                                frame.DataList.Add((short)((value >> 5) & 31));
                            }
                            // Bits 0-4 become the 5-bit scale of the new frame. At offset 31 the
                            // high field completes the old frame and gives 32. At offset 32 it
                            // becomes the first code of the new frame and gives 33. Decode wraps
                            // these to 0 and 1.
                            config.Frames.Add(new FrameData(5, config.Differential) { ScaleCode = (value & 31) });
                            if (result.Offset % 2 == 0)
                            {
                                frame = config.Frames[config.Frames.Count - 1];
                                frame.DataList.Add((short)((value >> 5) & 31));
                            }
                            result.Offset += 1;
                            return result;
                        }
                    }
                }

                // Reached when fewer than two bytes remain before a boundary or terminator is met.
                return result;
            }
        }

        /// <summary>
        /// Reads raw samples one word at a time. Bits 1-15 hold the sample, and bit 0 marks the
        /// last sample of the run.
        /// </summary>
        private class PCM_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                // Consecutive PCM and Mute runs share one PCM frame; a new one is added only when
                // the last frame is ADPCM.
                if (config.Frames[config.Frames.Count - 1].Mode != EncodedMode.PCM)
                {
                    config.Frames.Add(new FrameData(10, false) { Mode = EncodedMode.PCM, ScaleCode = -1 });
                }
                var frame = config.Frames[config.Frames.Count - 1];
                while (config.BinaryReader.BaseStream.Position + 2 <= config.BinaryReader.BaseStream.Length)
                {
                    ushort value = config.BinaryReader.ReadUInt16();
                    // Stored as read; the output pass treats PCM frame values as 9-bit levels and
                    // skips the scale tables.
                    frame.DataList.Add((short)(value >> 1));
                    if ((value & 1) == 1)
                    {
                        // If the end mark arrives when the frame holds only this one sample,
                        // decoding switches to Mute instead of back to ADPCM.
                        if (frame.DataList.Count == 1)
                            result.DecodeType = VoiceEncodingFactor.Mute;
                        else
                        {
                            result.DecodeType = config.DefaultDecodeType;
                            // The word after the end mark starts a new ADPCM frame. If the stream
                            // ends here, ReadUInt16 throws EndOfStreamException, which Decode's
                            // catch turns into an empty result.
                            value = config.BinaryReader.ReadUInt16();
                            // ADPCM5 takes a 6-bit scale from bits 0-4 and 9 and a 4-bit first
                            // code from bits 5-8. The other coding takes a 5-bit scale from bits
                            // 0-4 and a 5-bit first code from bits 5-9.
                            if (config.DefaultDecodeType == VoiceEncodingFactor.ADPCM5)
                            {
                                config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((value << 1) & 62) + ((value >> 9) & 1) });
                                frame = config.Frames[config.Frames.Count - 1];
                                frame.DataList.Add((short)((value >> 5) & 15));
                            }
                            else
                            {
                                config.Frames.Add(new FrameData(5, config.Differential) { ScaleCode = (value & 31) });
                                frame = config.Frames[config.Frames.Count - 1];
                                frame.DataList.Add((short)((value >> 5) & 31));
                            }
                            // Offset counts the one code just stored in the new frame.
                            result.Offset += 1;
                        }
                        return result;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Expands silence into the PCM frame as runs of 256, the 9-bit midpoint, which PCM9ToCM16
        /// maps to 0. Afterwards it returns to the header's coding.
        /// </summary>
        private class Mute_Action : INY4VoiceDecodeAction
        {
            public NY4VoiceDecodeActionResult Execute(NY4VoiceDecodeActionConfig config, VoiceEncodingFactor type, int offset)
            {
                NY4VoiceDecodeActionResult result = new NY4VoiceDecodeActionResult(type, offset);
                if (config.Frames[config.Frames.Count - 1].Mode != EncodedMode.PCM)
                {
                    config.Frames.Add(new FrameData(10, false) { Mode = EncodedMode.PCM, ScaleCode = -1 });
                }
                var frame = config.Frames[config.Frames.Count - 1];


                while (config.BinaryReader.BaseStream.Position + 2 <= config.BinaryReader.BaseStream.Length)
                {
                    ushort value = config.BinaryReader.ReadUInt16();
                    // A zero word stands for 40 silent samples, and the run goes on with the next
                    // word.
                    if (value == 0)
                    {
                        for (int i = 0; i < 40; i++)
                            frame.DataList.Add(256);
                        continue;
                    }
                    // Otherwise the word adds 4 silent samples per right shift until it reaches 1,
                    // which is 4 times the index of its highest set bit. For example, 8 takes
                    // three shifts and gives 12 samples, 6 takes two shifts and gives 8, and 1
                    // gives none.
                    while (value != 1)
                    {
                        for (int i = 0; i < 4; i++)
                            frame.DataList.Add(256);
                        value >>= 1;
                    }
                    result.DecodeType = config.DefaultDecodeType;
                    // The following word opens the next ADPCM frame exactly as in PCM_Action, and
                    // it throws the same way if the stream has ended.
                    value = config.BinaryReader.ReadUInt16();
                    if (config.DefaultDecodeType == VoiceEncodingFactor.ADPCM5)
                    {
                        config.Frames.Add(new FrameData(4, config.Differential) { ScaleCode = ((value << 1) & 62) + ((value >> 9) & 1) });
                        frame = config.Frames[config.Frames.Count - 1];
                        frame.DataList.Add((short)((value >> 5) & 15));
                    }
                    else
                    {
                        config.Frames.Add(new FrameData(5, config.Differential) { ScaleCode = (value & 31) });
                        frame = config.Frames[config.Frames.Count - 1];
                        frame.DataList.Add((short)((value >> 5) & 31));
                    }
                    result.Offset += 1;
                    return result;
                }
                return result;
            }
        }

        /// <summary>
        /// Job
        /// </summary>
        /// <param name="iconfigure">IDecodingConfigure</param>
        /// <returns>IDecodingResult</returns>
        public IDecodingResult Decode(IDecodingConfigure iconfigure)
        {
            try
            {
                NY4RawDataDecodingConfigure configure = null;
                // A DecodingConfigure is accepted only when its Source is a V4xFile, which is
                // wrapped in an NY4RawDataDecodingConfigure. An NY4RawDataDecodingConfigure is
                // used as given. Anything else leaves configure null, and the exception below ends
                // in the catch.
                new System.Action<object>(ObjectUtils.Switch(
                      ObjectUtils.Case<DecodingConfigure>((config) =>
                      {
                          if (config.Source is V4xFile v4xFile)
                              configure = new NY4RawDataDecodingConfigure(v4xFile);
                      }),
                      ObjectUtils.Case<NY4RawDataDecodingConfigure>((config) => configure = config)
                      ))(iconfigure);
                if (configure == null)
                    throw new Exception("set configure not support this function.");

                var rawData = configure.Data;
                // SampleDatas and Success are filled in only after both passes finish.
                DecodingResult result = new DecodingResult(null, 0)
                {
                    SamplesPerSecond = configure.SamplesPerSecond
                };

                // For ADPCM5, key -1 is the in-frame group of five and keys 0-4 handle a boundary
                // that falls inside the next five codes. The other codings have one action under
                // key 0.
                Dictionary<VoiceEncodingFactor, Dictionary<int, INY4VoiceDecodeAction>> acts = new Dictionary<VoiceEncodingFactor, Dictionary<int, INY4VoiceDecodeAction>>
                {
                    {
                        VoiceEncodingFactor.ADPCM5,
                        new Dictionary<int, INY4VoiceDecodeAction>
                        {
                            { -1, new Normal_Action() },
                            { 0, new Case_One_Action() },
                            { 1, new Case_Two_Action() },
                            { 2, new Case_Three_Action() },
                            { 3, new Case_Four_Action() },
                            { 4, new Case_Five_Action() }
                        }
                    },
                    {
                        VoiceEncodingFactor.ADPCM9,
                        new Dictionary<int, INY4VoiceDecodeAction>
                        {
                            { 0, new ADPCM5_Action() }
                        }
                    },
                    {
                        VoiceEncodingFactor.PCM,
                        new Dictionary<int, INY4VoiceDecodeAction>
                        {
                            { 0, new PCM_Action() }
                        }
                    },
                    {
                        VoiceEncodingFactor.Mute,
                        new Dictionary<int, INY4VoiceDecodeAction>
                        {
                            { 0, new Mute_Action() }
                        }
                    }
                };

                List<FrameData> frames = new List<FrameData>();

                // Actions move this stream's position, and a terminator sets it to the length,
                // which is how the loop below stops.
                using (BinaryReader binaryReader = new BinaryReader(new MemoryStream(rawData)))
                {
                    // Header word: bit 7 picks the coding, bit 6 the frame size, and bit 8
                    // differential mode. Bits 0-4, plus bit 9 for ADPCM5, give the first frame's
                    // scale. Data shorter than two bytes throws here and yields an empty result.
                    ushort iTempData = binaryReader.ReadUInt16();
                    VoiceEncodingFactor now = (iTempData & 128) == 128 ? VoiceEncodingFactor.ADPCM9 : VoiceEncodingFactor.ADPCM5;
                    VoiceEncodingFactor defaultConfig = now;
                    var config = new NY4VoiceDecodeActionConfig(binaryReader, frames, (iTempData & 64) == 64 ? 64 : 32, now, (iTempData & 256) == 256);

                    // ADPCM5 builds a 6-bit scale with the same layout as the in-stream scale
                    // words; for example, low bits 10 with bit 9 set give 21. ADPCM9 uses the five
                    // low bits as they are.
                    int actCounter = (defaultConfig == VoiceEncodingFactor.ADPCM9) ?
                    ((iTempData & 31) + 0)
                    :
                    ((iTempData & 31) << 1) + ((iTempData & 512) >> 9);


                    // The first frame must exist before any action runs, because every action
                    // indexes the last frame.
                    config.Frames.Add(new FrameData(defaultConfig == VoiceEncodingFactor.ADPCM9 ? 5 : 4, config.Differential) { ScaleCode = actCounter });
                    int offset = 0;

                    while (binaryReader.BaseStream.Position + 2 <= binaryReader.BaseStream.Length)
                    {
                        // For ADPCM5 with FrameSize 32, offset 26 gives 31 < 32 and selects the -1
                        // group. Offset 27 gives key 0. Offset 31 gives 36 % 32 = key 4, meaning
                        // one code is left in the frame.
                        var action = acts[now][now == VoiceEncodingFactor.ADPCM5 ? ((offset + 5 < config.FrameSize) ? -1 : ((offset + 5) % config.FrameSize)) : 0];
                        var data = action.Execute(config, now, offset);
                        offset = data.Offset;
                        now = data.DecodeType;
                        // Actions that cross a boundary return FrameSize plus the codes already
                        // stored in the new frame, so 34 becomes 2 here.
                        if (offset >= config.FrameSize) offset -= config.FrameSize;
                    }
                }
                //output data
                List<short> allDatas = new List<short>();
                // The start level 256 is the 9-bit midpoint and serves as the previous value for
                // the first differential frame. prev carries across frame boundaries, including
                // out of PCM frames.
                short prev = 256;

                foreach (FrameData f in frames)
                {
                    // A frame whose Mode matches none of these cases adds no samples.
                    switch (f.Mode)
                    {
                        case EncodedMode.PCM:
                            foreach (short data in f.DataList)
                            {
                                // PCM samples update prev, so a following differential frame
                                // continues from them.
                                prev = data;
                                allDatas.Add(PCM9ToCM16((ushort)data));
                            }
                            break;
                        case EncodedMode.FourDiff:
                        case EncodedMode.FourNonDiff:
                            foreach (short data in f.DataList)
                            {
                                // 4-bit codes use sign and magnitude: bit 3 is the sign and bits
                                // 0-2 pick the table column. For example, 11 becomes -3 and 8
                                // becomes 0.
                                prev = (short)DecodeToPCM9(prev, f.Differential, false, f.ScaleCode, ((data & 8) == 8) ? (-1 * (data & 7)) : (data & 7));
                                allDatas.Add(PCM9ToCM16((ushort)prev));
                            }
                            break;
                        case EncodedMode.FiveDiff:
                        case EncodedMode.FiveNonDiff:
                            foreach (short data in f.DataList)
                            {
                                // 5-bit codes use bit 4 as the sign and bits 0-3 as the column, so
                                // 19 becomes -3.
                                prev = (short)DecodeToPCM9(prev, f.Differential, true, f.ScaleCode, ((data & 16) == 16) ? (-1 * (data & 15)) : (data & 15));
                                allDatas.Add(PCM9ToCM16((ushort)prev));
                            }
                            break;
                    }
                }

                // Samples come out in frame order: one 16-bit value per stored ADPCM code or PCM
                // word.
                result.SampleDatas = allDatas.ToArray();
                result.Success = true;
                return result;
            }
            catch
            {
                // Any failure, such as a short header, an unsupported configure or a read past the
                // end, returns a result with no samples.
                return new DecodingResult(null, 0);
            }
        }
        /// <summary>
        /// Reads up to length words and skips the rest once fewer than two bytes remain. The list
        /// can therefore be shorter than length, and callers check it through TryRead.
        /// </summary>
        static List<ushort> ReadCode(BinaryReader reader, int length = 1)
        {
            List<ushort> result = new List<ushort>();
            for (int i = 0; i < length; i++)
                if (reader.BaseStream.Position + 2 <= reader.BaseStream.Length)
                {
                    result.Add(reader.ReadUInt16());
                }
            return result;
        }
        /// <summary>
        /// Returns false with value 0 when index is past the words ReadCode managed to read.
        /// </summary>
        static bool TryRead(IList<ushort> codes, int index, out ushort value)
        {
            value = 0;
            if (codes.Count <= index) return false;
            value = codes[index];
            return true;
        }
        /// <summary>
        /// Widens a 9-bit level to signed 16 bits by shifting left 7 and removing the offset: 0
        /// gives -32768, 256 gives 0 and 511 gives 32640.
        /// </summary>
        static short PCM9ToCM16(ushort data)
        {
            return (short)((data << 7) - 32768);
        }
        /// <summary>
        /// Rebuilds a 9-bit level from a signed code. The magnitude picks a column in row
        /// scaleTableIndex of the 5-bit or 4-bit table, chosen by bitMode. Differential mode adds
        /// that step to, or subtracts it from, the previous level. Otherwise the step is applied
        /// from 256 upward or from 255 downward. For example, a table step of 20 after level 300
        /// gives 280 for a negative code.
        /// </summary>
        static ushort DecodeToPCM9(short prevDecodedValue, bool isDiffMode, bool bitMode, int scaleTableIndex, int encodedValue)
        {
            short calc;
            // A code of -0 arrives here as 0 and takes the positive branch.
            if (encodedValue < 0)
            {
                if (isDiffMode)
                    calc = (short)(prevDecodedValue - EncoderNY4.Scale[bitMode ? ScaleType.Scale5bit : ScaleType.Scale4bit][scaleTableIndex, -encodedValue]);
                else
                    calc = (short)(255 - EncoderNY4.Scale[bitMode ? ScaleType.Scale5bit : ScaleType.Scale4bit][scaleTableIndex, -encodedValue]);

                // Downward steps are clamped at 0, the lowest 9-bit level.
                if (calc < 0) calc = 0;
            }
            else
            {
                if (isDiffMode)
                    calc = (short)(prevDecodedValue + EncoderNY4.Scale[bitMode ? ScaleType.Scale5bit : ScaleType.Scale4bit][scaleTableIndex, encodedValue]);
                else
                    calc = (short)(256 + EncoderNY4.Scale[bitMode ? ScaleType.Scale5bit : ScaleType.Scale4bit][scaleTableIndex, encodedValue]);
                // Upward steps are clamped at 511, the highest 9-bit level.
                if (calc > 511) calc = 511;
            }
            return (ushort)calc;
        }
    }
}
