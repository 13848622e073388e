/*
 * Turns arrays of 16-bit signed samples into NY6 byte images in PCM, 4-bit ADPCM or 5-bit ADPCM,
 * in two layouts. The word layout stores codes in 16-bit words together with frame parameters; the
 * SPI layout packs 10-bit words back to back behind one parameter byte per frame. Each single-mode
 * encode runs three stages in order: a CompressData method cuts the samples into frames and
 * quantizes each into a FrameData of codes, filter and shift; an end-code method marks the end; a
 * Permutation method turns the frames into bytes. The mixed-mode encoders run these pipelines per
 * segment, carry ADPCM history between segments through arrays the frame compressor rewrites in
 * place, and prepend a table of each segment's mode, start address and length. Decode_PCM and
 * Decode_ADPCM turn FrameData lists back into samples.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Encode.NY6
{
    /// <summary>
    /// Has no instance fields, so the only state an encode carries is in the arrays and lists
    /// passed from one method to the next.
    /// </summary>
    internal class EncoderNy6_14Bit
    {
        /// <summary>
        /// Samples per PCM frame. CompressFrame_PCM10 also adds it as half of the divisor 64, so
        /// PCM quantization rounds to the nearest step instead of truncating.
        /// </summary>
        public const int PcmFrameSize = 32;
        /// <summary>
        /// Codes per 5-bit frame in the word layout; 16 codes fill exactly four passes of
        /// Permutation_ADPCM5_Bit at four codes each, giving 16 bytes per frame.
        /// </summary>
        public const int Bit5FrameSize = 16;
        /// <summary>
        /// Codes per 5-bit SPI frame; Permutation_SPI_ADPCM5_Bit turns 16 codes into 8 ten-bit
        /// words, which pack into one parameter byte plus 10 bytes.
        /// </summary>
        public const int SPIBit5FrameSize = 16;
        /// <summary>
        /// Largest 5-bit code the quantizer emits. One more, 16, is the end code; its 5-bit pattern
        /// 0x10 is the two's-complement -16 that the clamp to Bit5Min never produces. Also serves
        /// as the 0x0F mask in the 4-bit paths.
        /// </summary>
        public const int Bit5Max = 15;
        public const int Bit5Min = -15;
        /// <summary>
        /// Permutation_ADPCM4_Bit packs five codes into four bytes, so a full 20-code frame becomes
        /// 16 bytes, the same size as a 5-bit frame.
        /// </summary>
        public const int Bit4FrameSize = 20;//4bit音檔每個Frame的內容數
        /// <summary>
        /// Each group of five codes becomes two 10-bit words in the SPI layout, so a full frame
        /// gives 8 words, packed into 10 bytes after the parameter byte.
        /// </summary>
        public const int SPIBit4FrameSize = 20;
        /// <summary>
        /// Largest 4-bit code; the end code is 8, whose 4-bit pattern is the -8 that clamping to
        /// Bit4Min never yields.
        /// </summary>
        public const int Bit4Max = 7;
        public const int Bit4Min = -7;
        public const int MaxModeVersion = 2;
        #region 提供外部使用

        /// <summary>
        /// Encodes one 5-bit ADPCM segment in the word layout. Null history arguments are replaced
        /// by zeroed arrays, 8 predictor entries (a pair per filter for four filters) and 2
        /// noise-feedback entries; arrays passed in are rewritten in place, which is how the
        /// mixed-mode encoder carries history between segments. Progress runs 0-90 during
        /// compression, 95 after the end code and 100 at the end.
        /// </summary>
        public List<byte> Encode_ADPCM5Bit(short[] totalSampleData, IProgressHandler handler, short[] predictDly = null,
            short[] noShpDly = null, bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            try
            {
                var frameDatas = Add_Bit5_EndCode(CompressData_ADPCM5Bit(totalSampleData,new RangeProgressHandler(handler, 0, 90), Bit5FrameSize, predictDly ?? new short[8], noShpDly ?? new short[2], interpolation, nextSample, cancellationToken));
                handler.ProgressChange(95);
                return Permutation_ADPCM5_Bit(frameDatas, cancellationToken);
            }
            finally
            {
                 // Reached on success, cancellation or failure alike, so the caller's progress
                 // always finishes at 100.
                 handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Same pipeline as Encode_ADPCM5Bit with 20-code frames, 4-bit quantization, and the 4-bit
        /// end code and packing.
        /// </summary>
        public List<byte> Encode_ADPCM4Bit(short[] totalSampleData,  IProgressHandler handler, short[] predictDly = null,
            short[] noShpDly = null, bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            try
            {
                var frameDatas = Add_Bit4EndCode(CompressData_ADPCM4Bit(totalSampleData, new RangeProgressHandler(handler, 0, 90), Bit4FrameSize, predictDly ?? new short[8], noShpDly ?? new short[2], interpolation, nextSample, cancellationToken));
                handler.ProgressChange(95);
                return Permutation_ADPCM4_Bit(frameDatas, cancellationToken);
            }
            finally
            {
                 handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// PCM has no predictor state: samples become 10-bit sign-magnitude values in 32-sample
        /// frames, the last frame gets the 512 end code, and each value becomes two bytes.
        /// </summary>
        public List<byte> Encode_PCM(short[] totalSampleData,  IProgressHandler handler, CancellationToken cancellationToken)
        {
            try
            {
                var frameDatas = Add_PCM_EndCode(CompressData_PCM(totalSampleData, new RangeProgressHandler(handler, 0, 90), cancellationToken));
                handler.ProgressChange(95);
                return Permutation_PCM(frameDatas, cancellationToken);
            }
            finally
            {
                 handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// Encodes consecutive segments, each in its own mode, into one word-layout image. Every
        /// segment after the first must be non-empty, because the segment before it reads its first
        /// sample as the interpolation target. Segment data is laid down first and the header table
        /// is inserted in front at the end, so offsets gathered in the loop are relative to the
        /// data and the header size is added when addresses are written.
        /// </summary>
        public List<byte> Encode_ADPCM(short[] totalSampleData,  IProgressHandler handler, List<Tuple<VoiceEncodingFactor, short[]>> splitData, int sourceSampleRate, CancellationToken cancellationToken)
        {
            // History shared by consecutive ADPCM segments; the frame compressor rewrites these
            // arrays in place, so a segment starts where the previous ADPCM segment stopped.
            var symmetricPreNoShaping = new short[2];
            var symmetricPredictDly = new short[8];
            var encodedByte = new List<byte>();
            // 取5或4bit數據的頸表
            var voiceWaveHeader = new List<Tuple<VoiceEncodingFactor, int, int>>();
            // Mode of the previous segment; -1 is the value before any segment is encoded. When
            // the previous segment was PCM, null is passed for the history so the ADPCM segment
            // starts from fresh zeroed arrays.
            var lastEncodingFactor = (VoiceEncodingFactor)(-1);
            // Example: 16000 Hz gives 16000 × 65536 / 2000000 = 524.288, rounded to 524, and 524 /
            // 65536 × 2000000 ≈ 15991.2 Hz. The cast to int applies to the rounded value; the
            // division after it is done in double.
            var quantizedSampleRate = (int)Math.Round(sourceSampleRate * 65536.0 / 2000000.0, MidpointRounding.AwayFromZero) / 65536.0 * 2000000.0; // 依2MHz/65536的步距量化後的取樣率
            try
            {
                // Gives each segment its own sub-handler inside 0-99 of the caller's progress; the
                // finally block reports 100.
                var wrapperHandler = new MultiTaskProgressProvider(new RangeProgressHandler(handler, 0, 99));
                for (var i = 0; i < splitData.Count; i++)
                {
                    // Checked between segments; the inner encoders check again inside their own
                    // loops.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    var subHandler = wrapperHandler.CreateWrapperHandlerForTask();
                    var bitWave = splitData[i];
                    // Segment length in 8.192 ms units, rounded down. Example: 16000 samples at
                    // 15991.2 Hz last about 1000.55 ms, which is 122.14 units, so 122.
                    var frameTime = (int)Math.Floor(bitWave.Item2.Length * 1000.0 / quantizedSampleRate / 8.192);

                    // Header entry: mode, byte offset of this segment within the data before the
                    // header, and the unit count minus one, kept at 0 when it is already 0.
                    voiceWaveHeader.Add(Tuple.Create(bitWave.Item1, encodedByte.Count, frameTime > 0 ? frameTime -1 : frameTime));
                    // Every segment but the last is encoded with interpolation toward the first
                    // sample of the next segment, which shapes the filler samples of a partial
                    // last frame. History arrays go in only if the previous segment was not PCM.
                    encodedByte.AddRange(bitWave.Item1 == VoiceEncodingFactor.PCM ? Encode_PCM(bitWave.Item2, subHandler, cancellationToken) : (bitWave.Item1 == VoiceEncodingFactor.Bit4ADPCM ? Encode_ADPCM4Bit(bitWave.Item2, subHandler, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPredictDly, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPreNoShaping, i != splitData.Count - 1, i == splitData.Count - 1 ? (short) 0 : splitData[i+1].Item2[0], cancellationToken) :
                            Encode_ADPCM5Bit(bitWave.Item2, subHandler, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPredictDly, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPreNoShaping, i != splitData.Count - 1, i == splitData.Count - 1 ? (short) 0 : splitData[i+1].Item2[0], cancellationToken)));
                    
                    // The if governs the while: after every segment except the last, the data is
                    // padded to a multiple of 16 bytes. Even positions get 0xFF and odd ones 0x03,
                    // so each padded word reads 0x03FF low byte first, the same filler value the
                    // end-code methods use.
                    if (voiceWaveHeader.Count != splitData.Count)
                    while (encodedByte.Count % 16 != 0)
                    {
                        encodedByte.Add((byte)(encodedByte.Count % 2 == 0 ? 0xFF : 0x03));
                    }
                    lastEncodingFactor = bitWave.Item1;
                }

                // Header size in 16-bit words: five per segment plus one spare all-zero entry,
                // rounded up to a multiple of 8. Example: 3 segments give 20 words, rounded up to
                // 24.
                var headerLength = (voiceWaveHeader.Count + 1) * 5;
                if (headerLength % 8 != 0) headerLength += (8 - headerLength % 8);
                {
                    var i = 0;
                    // Each element carries at most 8 bits inside a 16-bit word, so every header
                    // byte takes a whole word.
                    var headerData = new ushort[headerLength];
                    foreach (var nyHeader in voiceWaveHeader)
                    {

                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        var modeConvert = VoiceEncodingFactorConverter.Convert(nyHeader.Item1);
                        // Word address of the segment counted from this entry's own first word:
                        // byte offset halved, plus header size, minus the entry's position.
                        // Example: entry 1 of a 24-word header with data at byte 64 gives 32 + 24
                        // − 5 = 51, and word 5 + 51 = 56 is where that data sits once the header
                        // is inserted.
                        var startAddress = (nyHeader.Item2 / 2) + headerLength - i * 5; //20bit的起始位址 = *2/4
                        headerData[i * 5] = unchecked((ushort) (startAddress & 0xFF));
                        headerData[i * 5 + 1] = unchecked((ushort) ((startAddress >> 8) & 0xFF));
                        // Address bits 16-21 share the third word with the 2-bit mode in bits 6-7,
                        // so the address field is 22 bits wide.
                        headerData[i * 5 + 2] = unchecked((ushort) (((startAddress >> 16) & 0x3F) | (modeConvert << 6)));
                        // Frame-time units in two words, low byte first; only the low 16 bits are
                        // kept.
                        headerData[i * 5 + 3] = unchecked((ushort) (nyHeader.Item3 & 0xFF));
                        headerData[i * 5 + 4] = unchecked((ushort) ((nyHeader.Item3 >> 8) & 0xFF));
                        i++;
                    }

                    // Buffer.BlockCopy copies the words' raw memory, so each word becomes two
                    // bytes in the host's byte order.
                    var tmp = new byte[headerData.Length * 2];
                    Buffer.BlockCopy(headerData, 0, tmp, 0, tmp.Length);
                    // Inserting at the front shifts all data by the header size, which the
                    // addresses already include.
                    encodedByte.InsertRange(0, tmp.ToList());
                }
                return encodedByte;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        #region SPI
        /// <summary>
        /// Encodes with the word-layout PCM pipeline (progress 0-95) and then repacks its two bytes
        /// per value into a continuous stream of 10-bit values.
        /// </summary>
        internal List<byte> Encode_SPI_PCM(short[] totalSampleData,  IProgressHandler handler, CancellationToken cancellationToken)
        {
            try
            {
                return Permutation_SPI_PCM_Bit(Encode_PCM(totalSampleData, new RangeProgressHandler(handler, 0, 95), cancellationToken));
            }
            finally
            {
                 handler.ProgressChange(100);
            }
        }
        /// <summary>
        /// SPI form of the 5-bit encode: same compression and 16-code frames, but the end code is
        /// appended without filler and each frame is bit-packed behind one parameter byte.
        /// </summary>
        internal List<byte> Encode_SPI_ADPCM5_Bit(short[] totalSampleData,  IProgressHandler handler, 
            short[] predictDly = null, short[] noShpDly = null, bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            try
            {
                var frameDatas = Add_SPI_Bit5EndCode(CompressData_ADPCM5Bit(totalSampleData, new RangeProgressHandler(handler, 0, 90), SPIBit5FrameSize,
                    predictDly ?? new short[8], noShpDly ?? new short[2], interpolation, nextSample, cancellationToken));
                handler.ProgressChange(95);
                return Permutation_SPI_ADPCM5_Bit(frameDatas, cancellationToken);
            }
            finally
            {
                 handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// SPI form of the 4-bit encode; the last frame ends with the end code and is not padded to
        /// 20 codes, so the packer handles a short group of five.
        /// </summary>
        internal List<byte> Encode_SPI_ADPCM4_Bit(short[] totalSampleData,  IProgressHandler handler,
            short[] predictDly = null, short[] noShpDly = null, bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            try
            {
                var frameDatas = Add_SPI_Bit4EndCode(CompressData_ADPCM4Bit(totalSampleData, new RangeProgressHandler(handler, 0, 90), SPIBit4FrameSize,
                    predictDly ?? new short[8], noShpDly ?? new short[2], interpolation, nextSample, cancellationToken));
                handler.ProgressChange(95);
                return Permutation_SPI_ADPCM4_Bit(frameDatas, cancellationToken);
            }
            finally
            {
                 handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// SPI counterpart of Encode_ADPCM: segments follow each other with no padding, and the
        /// header uses byte addresses in 8-byte entries. History sharing and the interpolation
        /// target follow the same rules, so every segment after the first must be non-empty.
        /// </summary>
        internal List<byte> Encode_SPI_ADPCM_Bit(short[] totalSampleData, List<Tuple<VoiceEncodingFactor, short[]>> splitData, int sourceSampleRate, IProgressHandler handler, CancellationToken cancellationToken)
        {
            var symmetricPreNoShaping = new short[2];
            var symmetricPredictDly = new short[8];
            var encodedByte = new List<byte>();
            // 取5或4bit數據的頸表
            var voiceWaveHeader = new List<Tuple<VoiceEncodingFactor, int, int>>();
            var lastEncodingFactor = (VoiceEncodingFactor)(-1);
            var quantizedSampleRate = (int)Math.Round(sourceSampleRate * 65536.0 / 2000000.0, MidpointRounding.AwayFromZero) / 65536.0 * 2000000.0; // 依2MHz/65536的步距量化後的取樣率
            var wrapperHandler = new MultiTaskProgressProvider(new RangeProgressHandler(handler, 0, 99));
            try
            {
                for (var i = 0; i < splitData.Count; i++)
                {

                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    
                    var bitWave = splitData[i];
                    // Same 8.192 ms units as the word layout.
                    var frameTime = (int)Math.Floor(bitWave.Item2.Length * 1000.0 / quantizedSampleRate / 8.192);
                    voiceWaveHeader.Add(Tuple.Create(bitWave.Item1, encodedByte.Count, frameTime > 0 ? frameTime -1 : frameTime));
                    var subHandler = wrapperHandler.CreateWrapperHandlerForTask();
                    // With no padding after a segment, the next one starts at the very next byte.
                    encodedByte.AddRange(bitWave.Item1 == VoiceEncodingFactor.PCM ? Encode_SPI_PCM(bitWave.Item2, subHandler, cancellationToken) : (bitWave.Item1 == VoiceEncodingFactor.Bit4ADPCM ? Encode_SPI_ADPCM4_Bit(bitWave.Item2, subHandler, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPredictDly, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPreNoShaping, i != splitData.Count - 1, i == splitData.Count - 1 ? (short) 0 : splitData[i+1].Item2[0], cancellationToken) :
                        Encode_SPI_ADPCM5_Bit(bitWave.Item2, subHandler, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPredictDly, lastEncodingFactor == VoiceEncodingFactor.PCM ? null : symmetricPreNoShaping, i != splitData.Count - 1, i == splitData.Count - 1 ? (short) 0 : splitData[i+1].Item2[0], cancellationToken)));
                    
                    lastEncodingFactor = bitWave.Item1;
                }
                // Eight bytes per segment plus one spare all-zero entry, with no rounding.
                // Example: 3 segments give 32 bytes.
                var headerLength = (voiceWaveHeader.Count + 1) * 8;
                {
                    var i = 0;
                    var headerData = new byte[headerLength];
                    foreach (var nyHeader in voiceWaveHeader)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        
                        var modeConvert = VoiceEncodingFactorConverter.Convert(nyHeader.Item1);
                        // Absolute byte address in the final image. Example: data at offset 100
                        // behind a 32-byte header starts at byte 132.
                        var startAddress = nyHeader.Item2 + headerLength;
                        headerData[i * 8] = unchecked((byte) (startAddress & 0xFF));
                        headerData[i * 8 + 1] = unchecked((byte) ((startAddress >> 8) & 0xFF));
                        headerData[i * 8 + 2] = unchecked((byte) ((startAddress >> 16) & 0xFF));
                        // Address bits 24-29 share the fourth byte with the mode in bits 6-7,
                        // giving a 30-bit address field.
                        headerData[i * 8 + 3] = unchecked((byte) (((startAddress >> 24) & 0x3F) | (modeConvert << 6)));
                        // Frame-time units as 24 bits, low byte first; the eighth byte of each
                        // entry stays zero.
                        headerData[i * 8 + 4] = unchecked((byte) (nyHeader.Item3 & 0xFF));
                        headerData[i * 8 + 5] = unchecked((byte) ((nyHeader.Item3 >> 8) & 0xFF));
                        headerData[i * 8 + 6] = unchecked((byte) ((nyHeader.Item3 >> 16) & 0xFF));
                        headerData[i * 8 + 7] = 0x00;
                        i++;
                    }
                    // The header goes in front; the byte addresses already include its length.
                    encodedByte.InsertRange(0, headerData.ToList());
                }
                return encodedByte;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        #endregion
        #endregion

        #region 編碼後 : 加上結束碼

        /// <summary>
        /// NY6 5Bit編碼後的結尾 這個方式在5bit的情況下無法IO播放
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private static List<FrameData> Add_Bit5_EndCode(List<FrameData> frameDatas)
        {
            // The list must not be empty, since the last frame is read by index and an encode of
            // zero samples throws here. The last frame must hold an even count, which the 5-bit
            // compressor ensures by padding a partial frame to even length.
            var lastData = frameDatas[frameDatas.Count - 1].DataList;
            var endcode = Bit5EndCode();
            if (lastData.Count % 2 != 0)
            {
                throw new Exception("編碼後結束碼的位置錯誤");
            }
            else if (lastData.Count == Bit5FrameSize)
            {
                // A full last frame leaves no room, so the end code opens a new frame of 2 end
                // codes plus 14 fillers, 16 in all, with filter and shift 0.
                var newFrameData = new List<short>();
                newFrameData.AddRange(endcode);
                const int fillLength = Bit5FrameSize - 2;
                for (var i = 0; i < fillLength  ; i++)
                {
                    newFrameData.Add(0x3FF);
                }

                var tmpFrameData = new FrameData
                {
                    Filter = 0,
                    ShiftScale = 0,
                    DataList = newFrameData
                };
                frameDatas.Add(tmpFrameData);
            }
            else if (lastData.Count < Bit5FrameSize)
            {
                // A partial frame takes the end code and is filled to 16 with 0x3FF. Example: 6
                // codes plus 2 end codes make 8, then 8 fillers make 16. An even count below 16
                // plus 2 never exceeds 16.
                lastData.AddRange(endcode);
                if (lastData.Count % Bit5FrameSize != 0)
                {
                    var fillTarget = lastData.Count % Bit5FrameSize;

                    for (var i = 0; i < Bit5FrameSize - fillTarget; i++)
                    {
                        lastData.Add(0x3FF);
                    }
                }
            }
            return frameDatas;
        }


        /// <summary>
        /// SPI 5 bit編碼後的結尾
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private static List<FrameData> Add_SPI_Bit5EndCode(List<FrameData> frameDatas)
        {
            // Same preconditions as Add_Bit5_EndCode, but frames are not padded, because the SPI
            // packer only needs pairs of codes.
            var lastFrameData = frameDatas[frameDatas.Count - 1];
            var lastData = lastFrameData.DataList;
            var endcode = Bit5EndCode();
            if (lastData.Count % 2 != 0)
            {
                throw new Exception("編碼後結束碼的位置錯誤");
            }

            if (lastData.Count == SPIBit5FrameSize)
            {
                // A full last frame is followed by a two-code frame holding just the end code,
                // reusing the last frame's filter and shift.
                var newFrameData = new List<short>();
                newFrameData.AddRange(endcode);                
                var tmpFrameData = new FrameData
                {
                    Filter = lastFrameData.Filter,
                    ShiftScale = lastFrameData.ShiftScale,
                    DataList = newFrameData
                };
                frameDatas.Add(tmpFrameData);
            }
            else if (lastData.Count < SPIBit5FrameSize)
            {
                lastData.AddRange(endcode);
                if (lastData.Count > SPIBit5FrameSize)
                {
                    var addList = lastData.GetRange(SPIBit5FrameSize, lastData.Count % SPIBit5FrameSize);
                    lastFrameData.DataList = lastData.GetRange(0, SPIBit5FrameSize);
               
                    var tmpFrameData = new FrameData
                    {
                        Filter = lastFrameData.Filter,
                        ShiftScale = lastFrameData.ShiftScale,
                        DataList = addList
                    };
                    frameDatas.Add(tmpFrameData);
                }
            }
            return frameDatas;
        }

        /// <summary>
        /// NY6 4Bit編碼後的結尾
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private static List<FrameData> Add_Bit4EndCode(List<FrameData> frameDatas)
        {
            // Requires a non-empty list whose last frame holds a multiple of five codes, as the
            // 4-bit compressor pads it; the 4-bit packer consumes five codes at a time.
            var lastData = frameDatas[frameDatas.Count - 1].DataList;
            var endcode = Bit4EndCode();
            if (lastData.Count % 5 != 0)
            {
                throw new Exception("編碼後結束碼的位置錯誤");
            }
            else if (lastData.Count == Bit4FrameSize)
            {
                // A full frame is followed by one made of the end code and 18 fillers, 20 codes in
                // all.
                var newFrameData = new List<short>();
                newFrameData.AddRange(endcode);
                const int fillLength = Bit4FrameSize - 2;
                for (var i = 0; i < fillLength; i++)
                {
                    newFrameData.Add(0x3FF);
                }

                var tmpFrameData = new FrameData
                {
                    Filter = 0,
                    ShiftScale = 0,
                    DataList = newFrameData
                };
                frameDatas.Add(tmpFrameData);
            }
            else if (lastData.Count < Bit4FrameSize)
            {
                // Example: 10 codes plus 2 end codes make 12, and 8 fillers bring it to 20; 15
                // codes give 17 and then 3 fillers.
                lastData.AddRange(endcode);
                if (lastData.Count % Bit4FrameSize != 0)
                {
                    var fillTarget = lastData.Count % Bit4FrameSize;

                    for (var i = 0; i < Bit4FrameSize - fillTarget; i++)
                    {
                        lastData.Add(0x3FF);
                    }
                }
            }
            return frameDatas;
        }

        /// <summary>
        /// 4 bit編碼後的結尾
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private static List<FrameData> Add_SPI_Bit4EndCode(List<FrameData> frameDatas)
        {
            // No filler for a partial frame: it ends with the two end codes, leaving a count 2
            // above a multiple of five, which Permutation_SPI_ADPCM4_Bit packs as a short group.
            var lastFrameData = frameDatas[frameDatas.Count - 1];
            var lastData = lastFrameData.DataList;
            var endcode = Bit4EndCode();
            if (lastData.Count % 5 != 0)
            {
                throw new Exception("編碼後結束碼的位置錯誤");
            }
            else if (lastData.Count == SPIBit4FrameSize)
            {
                // After a full frame the new frame is the end code plus three zeros, exactly one
                // group of five.
                var newFrameData = new List<short>();
                newFrameData.AddRange(endcode);
                newFrameData.AddRange(new short[3]);
                //補滿
                var tmpFrameData = new FrameData
                {
                    Filter = lastFrameData.Filter,
                    ShiftScale = lastFrameData.ShiftScale,
                    DataList = newFrameData
                };
                frameDatas.Add(tmpFrameData);
            }
            else if (lastData.Count < SPIBit4FrameSize)
            {
                lastData.AddRange(endcode);
                if (lastData.Count > SPIBit4FrameSize)
                {
                    var addList = lastData.GetRange(SPIBit4FrameSize, lastData.Count % SPIBit4FrameSize);
                    lastFrameData.DataList = lastData.GetRange(0, SPIBit4FrameSize);
               
                    var tmpFrameData = new FrameData
                    {
                        Filter = lastFrameData.Filter,
                        ShiftScale = lastFrameData.ShiftScale,
                        DataList = addList
                    };
                    frameDatas.Add(tmpFrameData);
                }
            }
            return frameDatas;
        }

        /// <summary>
        /// Pcm編碼後的結尾，
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        private static List<FrameData> Add_PCM_EndCode(List<FrameData> frameDatas)
        {
            // Appends 512 to the last frame, growing a full frame to 33 values. Compression never
            // yields 512, since zero maps to 0 and negatives to 513-1023, and Decode_PCM rejects
            // it as data. An empty frame list throws on the index.
            var lastData = frameDatas[frameDatas.Count - 1].DataList;
            var endcode = PcmEndCode();
            lastData.AddRange(endcode);
            return frameDatas;
        }

        #endregion

        #region 編碼後的排列

        /// <summary>
        /// NY6 5Bit編碼後的排列，使之成寫入Flash時適當的格式。
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static List<byte> Permutation_ADPCM5_Bit(List<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            // Packs each group of four codes into four bytes, i.e. two 16-bit words low byte
            // first. Each word holds two 5-bit codes in bits 0-9 and three parameter bits in bits
            // 10-12: the first word the low three shift bits, the second the filter above the
            // shift's top bit. The parameters repeat in every group. Frames must hold a multiple
            // of four codes, which full frames and the end-code padding give.
            var permutationData = new List<byte>();

            foreach (var frame in frameDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var filter = frame.Filter;
                var shiftScale = frame.ShiftScale;
                var dataList = frame.DataList;
                var dataLength = dataList.Count;

                // Filter is kept to 2 bits and shift to 4; the masks below are pre-shifted to bits
                // 2-4 of the second byte of each word.
                var ADPCM_filter = (byte) (filter & 0x03);
                var ADPCM_shiftScale = (byte) (shiftScale & 15);
                var ADPCM_SS_1_Mask = (byte) ((ADPCM_shiftScale & 0x07) << 2);
                var ADPCM_SS_2_F_Mask = (byte) ((((ADPCM_filter << 1) | (ADPCM_shiftScale >> 3)) & 0x07) << 2);
                for (var j = 0; j < dataLength; j = j + 4)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // Masking to 5 bits turns negative codes into two's-complement patterns and
                    // the 0x3FF filler into 0x1F. Example: codes 3 and -2 give first byte 0x03 |
                    // (6 << 5) = 0xC3, and the second byte gets -2 >> 3 & 3 = 3 in bits 0-1.
                    var C1 = (byte) (dataList[j] & 0x1F);
                    var value1 = (byte) (((dataList[j + 1] & 0x07) << 5) | C1);
                    permutationData.Add(value1);
                    var tmp = (byte) ((dataList[j + 1] >> 3) & 0x03);
                    var value2 = (byte) (ADPCM_SS_1_Mask | tmp);
                    permutationData.Add(value2);
                    var C2 = (byte) (dataList[j + 2] & 0x1F);
                    var value3 = (byte) (((dataList[j + 3] & 0x07) << 5) | C2);
                    permutationData.Add(value3);
                    var tmp2 = (byte) ((dataList[j + 3] >> 3) & 0x03);
                    var value4 = (byte) (ADPCM_SS_2_F_Mask | tmp2);
                    permutationData.Add(value4);
                }
            }
            return permutationData;
        }

        private static List<byte> Permutation_ADPCM4_Bit(List<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            // Packs each group of five 4-bit codes into four bytes: codes 0-1 and 2-3 as nibble
            // pairs in the first and third bytes, and code 4 split two bits at a time into bits
            // 0-1 of the second and fourth bytes, beside the same shift and filter bits as the
            // 5-bit layout. A 20-code frame becomes 16 bytes.
            var permutationData = new List<byte>();

            foreach (var frame in frameDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var filter = frame.Filter;
                var shiftScale = frame.ShiftScale;
                var dataList = frame.DataList;
                var dataLength = dataList.Count;

                var ADPCM_filter = (byte)(filter & 0x03);
                var ADPCM_shiftScale = (byte)(shiftScale & Bit5Max);
                var ADPCM_SS_1_Mask = (byte)((ADPCM_shiftScale & 0x07) << 2);
                var ADPCM_SS_2_F_Mask = (byte)((((ADPCM_filter << 1) | (ADPCM_shiftScale >> 3)) & 0x07) << 2);
                for (var j = 0; j < dataLength; j = j + 5)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    var C1 = (byte)(dataList[j] & Bit5Max);
                    var value1 = (byte)(((dataList[j + 1] & Bit5Max) << 4) | C1);
                    permutationData.Add(value1);
                    var tmp = (byte)(dataList[j + 4] & 0x03);
                    var value2 = (byte)(ADPCM_SS_1_Mask | tmp);
                    permutationData.Add(value2);
                    var C2 = (byte)(dataList[j + 2] & Bit5Max);
                    var value3 = (byte)(((dataList[j + 3] & Bit5Max) << 4) | C2);
                    permutationData.Add(value3);
                    var tmp2 = (byte)((dataList[j + 4] >> 2) & 0x03);
                    var value4 = (byte)(ADPCM_SS_2_F_Mask | tmp2);
                    permutationData.Add(value4);
                }
            }
            return permutationData;
        }

        /// <summary>
        /// Pcm編碼後的排列，使之成寫入Flash時適當的格式。
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static List<byte> Permutation_PCM(List<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            // Writes each 10-bit value as two bytes: bits 0-7 first, then bits 8-9. Example: 528
            // (0x210) becomes 0x10, 0x02. Frame boundaries leave no trace in the output.
            var permutationData = new List<byte>();
            foreach (var frame in frameDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                foreach (var data in frame.DataList)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    var high = (byte) ((data >> 0) & 0xFF);
                    permutationData.Add(high);
                    var low = (byte) ((data >> 8) & 0x03);
                    permutationData.Add(low);
                }
            }
            return permutationData;
        }

        /// <summary>
        /// NY6 5Bit編碼後的排列，使之成寫入Flash時適當的格式。
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static List<byte> Permutation_SPI_ADPCM5_Bit(List<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            // Per frame, writes one parameter byte and then the codes as 10-bit words of two codes
            // each (the first code in the low five bits), packed most significant bit first with
            // no gaps. The last partial byte of each frame is flushed, so every frame starts on a
            // byte boundary. Frames must hold an even count. Example: a 16-code frame gives 1 + 10
            // bytes.
            var permutationData = new List<byte>();
            foreach (var frame in frameDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var filter = frame.Filter;
                var shiftScale = frame.ShiftScale;
                var dataList = frame.DataList;
                var dataLength = dataList.Count;
                var ADPCM_filter = (byte)(filter & 0x03);
                var ADPCM_shiftScale = (byte) (shiftScale & 0x0F);
                // The parameter byte holds the low three shift bits (adpcmFilter) in bits 0-2 and,
                // in bits 3-5, the shift's top bit with the filter above it (adpcmShiftScale).
                var adpcmFilter = (byte)(ADPCM_shiftScale & 0x07);
                var adpcmShiftScale = (byte) (((ADPCM_filter << 1) | (ADPCM_shiftScale >> 3)) & 0x07); 
                permutationData.Add((byte) (adpcmShiftScale << 3 | adpcmFilter));
                var tmpData = new List<byte>();
                for (var j = 0; j < dataLength  ; j = j + 2)
                {
                    // Each word is written with BitConverter and read back by the BinaryReader
                    // below; the 5-bit masks keep it within 10 bits.
                    tmpData.AddRange(BitConverter.GetBytes((ushort)((dataList[j] & 0x1F) | ((dataList[j + 1] & 0x1F) << 5))));
                }

                // remainCountInResult counts the bits already placed in currentData: 0, 2, 4 or 6
                // after each word. Each word first completes currentData with its top 8 − r bits,
                // then leaves its low 2 + r bits at the top of the next byte. After four words (40
                // bits, 5 bytes) r is 0 again and that byte is written at once. Example: the first
                // word writes its top 8 bits and keeps 2; the second adds 6 and keeps 4.
                byte currentData = 0, remainCountInResult = 0;
                using (BinaryReader bw = new BinaryReader(new MemoryStream(tmpData.ToArray())))
                {
                    // Reads while at least two bytes remain; tmpData always has an even length, so
                    // every word is read.
                    while (bw.BaseStream.Position < bw.BaseStream.Length - 1)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        int readBit = (int)bw.ReadUInt16() & 0x3ff;
                        int remainCountInusing = 10 + remainCountInResult - 8;
                        currentData = (byte)(currentData | (readBit >> remainCountInusing));
                        permutationData.Add(currentData);
                        var tmp = 0;
                        // Mask of the low remainCountInusing bits, the part of the word that does
                        // not fit into the byte just written.
                        for (var i = 0; i < remainCountInusing; i++)
                        {
                            tmp = tmp | (0x1 << i);
                        }
                        remainCountInResult = (byte) (8 - remainCountInusing);
                        currentData = (byte)((readBit & tmp) << remainCountInResult);
                        // Turns the free-bit count back into the count of used bits; 0 means the
                        // word ended exactly on a byte boundary.
                        remainCountInResult = (byte)((8 - remainCountInResult == 8) ? 0 : 8 - remainCountInResult);
                        if (remainCountInResult == 0)
                        {
                            permutationData.Add(currentData);
                            currentData = 0;
                        }
                    }  
                }
                // Flushes a partly filled byte with its unused low bits zero; an empty frame
                // writes only its parameter byte.
                if(remainCountInResult != 0 && tmpData.Count != 0)
                    permutationData.Add(currentData);
            }
            
            return permutationData;
        }

        /// <summary>
        /// Same framing and bit packing as Permutation_SPI_ADPCM5_Bit, but each five 4-bit codes
        /// become two 10-bit words: codes 0 and 1 as nibbles with bits 0-1 of code 4 in bits 8-9,
        /// then codes 2 and 3 with bits 2-3 of code 4. A full 20-code frame gives 8 words, 10
        /// packed bytes.
        /// </summary>
        private static List<byte> Permutation_SPI_ADPCM4_Bit(List<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            var permutationData = new List<byte>();
            foreach (var frame in frameDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var filter = frame.Filter;
                var shiftScale = frame.ShiftScale;
                var dataList = frame.DataList;
                var dataLength = dataList.Count;
                var ADPCM_filter = (byte)(filter & 0x03);
                var ADPCM_shiftScale = (byte)(shiftScale & Bit5Max);
                var adpcmFilter = (byte)(ADPCM_shiftScale & 0x07);
                var adpcmShiftScale = (byte)(((ADPCM_filter << 1) | (ADPCM_shiftScale >> 3)) & 0x07);
                permutationData.Add((byte)(adpcmShiftScale << 3 | adpcmFilter));
                var tmpData = new List<byte>();
                // Every frame but the last is a whole number of five-code groups; the last, ending
                // with the end code, may stop inside a group.
                if (frame != frameDatas[frameDatas.Count - 1])
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    for (var j = 0; j < dataLength; j = j + 5)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        tmpData.AddRange(BitConverter.GetBytes((ushort) (((dataList[j] & Bit5Max) |((dataList[j + 1] & Bit5Max) << 4) |((dataList[j + 4] & 0x03) << 8)))));//value1 與 value2 放一起  
                        tmpData.AddRange(BitConverter.GetBytes((ushort) ((dataList[j + 2] & Bit5Max) | ((dataList[j + 3] & Bit5Max) << 4) | ((dataList[j + 4] & (0x03 << 2)) << 6))));//value3 與 value4 放一起
                    }
                }
                else
                {
                    // The last frame's short group is zero-filled. Example: 17 codes leave a final
                    // group of codes 15 and 16, and since 15 + 2 is not below 17 only its first
                    // word is written.
                    for (var j = 0; j < dataLength; j = j + 5)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        var nowData = new short[5];
                        for (var i = 0; i < nowData.Length; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (j + i >= dataLength)
                            {
                                break;
                            }
                            nowData[i] = dataList[j + i];
                        }
                        tmpData.AddRange(BitConverter.GetBytes((ushort) (((nowData[0] & Bit5Max) | ((nowData[1] & Bit5Max) << 4) | ((nowData[4] & 0x03) << 8)))));//value1 與 value2 放一起  
                        if (j + 2 < dataLength)
                        {
                            tmpData.AddRange(BitConverter.GetBytes((ushort) ((nowData[2] & Bit5Max) | ((nowData[3] & Bit5Max) << 4) | ((nowData[4] & (0x03 << 2)) << 6))));//value3 與 value4 放一起
                        }
                    }
                }

                // Same packing as the 5-bit SPI packer. Example: 17 codes make 7 words, 70 bits,
                // so 8 full bytes and a flushed ninth.
                byte currentData = 0, remainCountInResult = 0;
                using (BinaryReader bw = new BinaryReader(new MemoryStream(tmpData.ToArray())))
                {
                    while (bw.BaseStream.Position < bw.BaseStream.Length - 1)
                    {
                        int readBit = (int)bw.ReadUInt16() & 0x3ff;
                        int remainCountInusing = 10 + remainCountInResult - 8;
                        currentData = (byte)(currentData | (readBit >> remainCountInusing));
                        permutationData.Add(currentData);
                        var tmp = 0;
                        for (var i = 0; i < remainCountInusing; i++)
                        {
                            tmp = tmp | (0x1 << i);
                        }
                        remainCountInResult = (byte) (8 - remainCountInusing);
                        currentData = (byte)((readBit & tmp) << remainCountInResult);
                        remainCountInResult = (byte)((8 - remainCountInResult == 8) ? 0 : 8 - remainCountInResult);
                        if (remainCountInResult == 0)
                        {
                            permutationData.Add(currentData);
                            currentData = 0;
                        }
                    }
                }
                if(remainCountInResult != 0 && tmpData.Count != 0)
                    permutationData.Add(currentData);
            }
            
            return permutationData;
        }

        /// <summary>
        /// PCM 的編碼
        /// </summary>
        /// <param name="encodeData"></param>
        /// <returns></returns>
        private static List<byte> Permutation_SPI_PCM_Bit(List<byte> encodeData)
        {
            // Re-reads the two-byte values of Permutation_PCM as little-endian 16-bit words and
            // packs their low 10 bits continuously, most significant bit first, across all frames
            // with no parameter bytes. Example: 32 samples plus the end code are 33 values, 330
            // bits, which give 41 full bytes and a flushed 42nd.
            var permutationData = new List<byte>();
            
            byte currentData = 0, remainCountInResult = 0;
            using (BinaryReader bw = new BinaryReader(new MemoryStream(encodeData.ToArray())))
            {
                while (bw.BaseStream.Position < bw.BaseStream.Length - 1)
                {
                    int readBit = (int)bw.ReadUInt16() & 0x3ff;
                    int remainCountInusing = 10 + remainCountInResult - 8;
                    currentData = (byte)(currentData | (readBit >> remainCountInusing));
                    permutationData.Add(currentData);
                    var tmp = 0;
                    for (var i = 0; i < remainCountInusing; i++)
                    {
                        tmp = tmp | (0x1 << i);
                    }
                    remainCountInResult = (byte) (8 - remainCountInusing);
                    currentData = (byte)((readBit & tmp) << remainCountInResult);
                    remainCountInResult = (byte)((8 - remainCountInResult == 8) ? 0 : 8 - remainCountInResult);
                    if (remainCountInResult == 0)
                    {
                        permutationData.Add(currentData);
                        currentData = 0;
                    }
                }
            }
            
            // The last byte is written only if bits remain in it; empty input writes nothing.
            if(remainCountInResult != 0 && encodeData.Count != 0)
                permutationData.Add(currentData);
            return permutationData;
        }

        /// <summary>
        /// 輸出成5位元規格。先把每個Frame內資料從10位元轉成5位元，而後排列成寫入Flash適當格式。
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static List<byte> Permutation_Eric5BitData(List<FrameData> frameDatas, CancellationToken cancellationToken)
        {
            // Packs 5-bit codes eight at a time into five bytes, most significant bit first,
            // behind one parameter byte per frame with the filter in bits 4-6 and the shift in
            // bits 0-3. Only the first 16 codes of each frame are read, so every frame needs at
            // least 16, and each yields 11 bytes.
            var ericFormat = new List<byte>();

            var frameLength = 16;

            foreach (var frame in frameDatas) //將每一個Frame轉成規格
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                var filter = frame.Filter;
                var shiftScale = frame.ShiftScale;
                var frameDataList = frame.DataList;
                ericFormat.Add((byte)(((byte)(filter << 4)) & 0x70 | ((byte)shiftScale & Bit5Max)));

                for (var j = 0; j < frameLength; j = j + 8)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // Example: codes 1 to 8 give 0x08, 0x86, 0x42, 0x98, 0xE8.
                    ericFormat.Add((byte)(((byte)(frameDataList[j] << 3)) & 0xF8 | ((byte)(frameDataList[j + 1] >> 2)) & 0x07));
                    ericFormat.Add((byte)(((byte)(frameDataList[j + 1] << 6)) & 0xC0 | ((byte)(frameDataList[j + 2] << 1)) & 0x3E | ((byte)(frameDataList[j + 3] >> 4)) & 0x01));
                    ericFormat.Add((byte)(((byte)(frameDataList[j + 3] << 4)) & 0xF0 | ((byte)(frameDataList[j + 4] >> 1)) & 0x0F));
                    ericFormat.Add((byte)(((byte)(frameDataList[j + 4] << 7)) & 0x80 | ((byte)(frameDataList[j + 5] << 2)) & 0x7C | ((byte)(frameDataList[j + 6] >> 3)) & 0x03));
                    ericFormat.Add((byte)(((byte)(frameDataList[j + 6] << 5)) & 0xE0 | ((byte)frameDataList[j + 7]) & 0x1F));
                }
            }

            return ericFormat;
        }

        #endregion

        #region Constant Data

        /// <summary>
        /// Bit5編碼結束碼
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<short> Bit5EndCode()
        {
            // Two codes keep 5-bit frames at an even count; 16 lies outside the -15..15 clamp
            // range.
            return new short[] { Bit5Max + 1, Bit5Max + 1 };
        }

        /// <summary>
        /// Bit4編碼結束碼
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<short> Bit4EndCode()
        {
            // Two codes again; 8 lies outside the -7..7 clamp range.
            return new short[] { Bit4Max + 1, Bit4Max + 1 };
        }

        /// <summary>
        /// Pcm編碼結束碼
        /// </summary>
        /// <returns></returns>
        private static IEnumerable<short> PcmEndCode()
        {
            // 512 is the negative-zero pattern of the 10-bit sign-magnitude PCM values, which
            // compression never produces.
            return new short[] { (1 << 9)};
        }

        #endregion

        #region 編碼

        private static List<FrameData> CompressData_ADPCM5Bit(short[] totalSampleData,  IProgressHandler handler, int frameSize, short[] predictDly = null,
            short[] noShpDly = null, bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            // Null history becomes zeroed arrays, so a call without history starts from all-zero
            // state.
            return Compress_ADPCM5Bit_FrameData(totalSampleData, handler, frameSize, predictDly ?? new short[8], noShpDly ?? new short[2], interpolation, nextSample, cancellationToken);
        }

        /// <summary>
        /// 【ADPCM】經過2階預測及1階雜訊回饋，實作出的音檔編碼方式。
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="handler"></param>
        /// <param name="frameSize"></param>
        /// <param name="predictDly">最後2次儲存的Sample Data</param>
        /// <param name="noShpDly">最後2次回饋的noise data</param>
        /// <param name="interpolation">是否做取音檔壓縮</param>
        /// <param name="nextSample">取內插值使用</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static List<FrameData> Compress_ADPCM5Bit_FrameData(short[] totalSampleData, IProgressHandler handler, int frameSize, short[] predictDly, short[] noShpDly,
            bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            // Cuts the samples into frames of frameSize and quantizes each with
            // CompressFrame_ADPCM_14Bit. predictDly and noShpDly go to every frame and are updated
            // by it, so each frame continues from the previous one and the caller sees the final
            // state. An empty input gives an empty list.
            var frames = new List<FrameData>();
         
            var sampleData = totalSampleData;
            var offset = 0;
            var currentProgress = new OnceProgressHandler(new RangeProgressHandler(handler, 0, 99));
            try
            {
                while (offset < sampleData.Length)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    //起始取到結束的數值
                    var subSumpleDataLength = frameSize + offset <= sampleData.Length
                        ? frameSize
                        : sampleData.Length - offset;
                    // The last frame takes whatever remains, fewer than frameSize samples.
                    var frameDatas = new List<short>();
                    for (var i = offset; i < offset + subSumpleDataLength; i++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        // The + binds before the shift, so this is (x + 3) >> 2, bringing 16-bit
                        // input to 14 bits. Example: 1001 gives 1004 >> 2 = 251, and -5 gives -2
                        // >> 2 = -1.
                        frameDatas.Add((short)(sampleData[i] + 3 >> 2)); //解碼出來的結果左移2bit 在把左移的結果加3，再算右移2bit後的結果
                        // Only a partial last frame with an odd count gets one extra sample,
                        // keeping every frame even for the pairwise packers and the end-code
                        // check.
                        if (i == offset + subSumpleDataLength - 1 && frameDatas.Count < frameSize && frameDatas.Count % 2 != 0) //若不足5bit的資料，最後補一個X.5的值
                        {
                            // With interpolation the extra sample is half the difference from the
                            // last sample to nextSample, rounded away from zero and scaled like
                            // the rest; otherwise it is 0. Example: last 1000 and next 1200 give
                            // 100, then 103 >> 2 = 25.
                            frameDatas.Add((short)((interpolation ? Convert.ToInt16(Math.Round((nextSample - sampleData[i])/2.0, MidpointRounding.AwayFromZero)) : 0) + 3 >> 2));
                        }
                    }

                    // Mode 5 and the ±15 clamp select the 5-bit table and a largest shift of 9.
                    var tmp = CompressFrame_ADPCM_14Bit(frameDatas, predictDly, noShpDly, Bit5Max, Bit5Min, 5, cancellationToken);
                    frames.Add(tmp);
                    offset += subSumpleDataLength;
                    currentProgress.ProgressChange((offset * 100) / sampleData.Length);
                }
            }
            catch (Exception e)
            {
                // Every exception from the loop, the cancellation FaultException included, leaves
                // as a plain Exception carrying only the message; its type and stack trace do not
                // reach the caller.
                throw new Exception(e.Message);
            }
            finally
            {
                // Reports 100 on the handler passed in, even when the loop fails.
                handler.ProgressChange(100);
            }

            return frames;
        }       

        private static List<FrameData> CompressData_ADPCM4Bit(short[] totalSampleData,  IProgressHandler handler, int frameSize, short[] predictDly = null,
            short[] noShpDly = null, bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            return Compress_ADPCM4Bit_FrameData(totalSampleData, handler, frameSize, predictDly ?? new short[8], noShpDly ?? new short[2], interpolation, nextSample, cancellationToken);
        }

        /// <summary>
        /// 【ADPCM】經過2階預測及1階雜訊回饋，實作出的音檔編碼方式。
        /// </summary>
        /// <param name="totalSampleData"></param>
        /// <param name="handle"></param>
        /// <param name="frameSize"></param>
        /// <param name="predictDly">最後2次儲存的Sample Data</param>
        /// <param name="noShpDly">最後2次回饋的noise data</param>
        /// <param name="interpolation">是否做取音檔壓縮</param>
        /// <param name="nextSample">取內插值使用</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static List<FrameData> Compress_ADPCM4Bit_FrameData(short[] totalSampleData, IProgressHandler handle, int frameSize, short[] predictDly, short[] noShpDly,
            bool interpolation = false, short nextSample = 0, CancellationToken cancellationToken = default (CancellationToken))
        {
            // Same framing as the 5-bit version, except that a partial last frame is padded to a
            // multiple of five for the five-code groups of the 4-bit packers.
            var frames = new List<FrameData>();

            var sampleData = totalSampleData;
            var offset = 0;
            var currentProgress = new OnceProgressHandler(new RangeProgressHandler(handle, 0, 99));
            try
            {
                while (offset < sampleData.Length)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    //起始取到結束的數值
                    var subSumpleDataLength = frameSize + offset <= sampleData.Length
                        ? frameSize
                        : sampleData.Length - offset;
                    var frameDatas = new List<short>();
                    for (var i = offset; i < offset + subSumpleDataLength; i++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }
                        frameDatas.Add((short)(sampleData[i] + 3 >> 2)); //解碼出來的結果左移2bit 在把左移的結果加3，再算右移2bit後的結果
                        if (i == offset + subSumpleDataLength - 1 && frameDatas.Count < frameSize && frameDatas.Count % 5 != 0) //若不足5bit的資料，最後補一個X.5的值
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }
                            // Example: 7 codes need 3 fillers to reach 10.
                            var fillCount = 5 - frameDatas.Count % 5;
                            if (!interpolation)
                            {
                                // Without interpolation the fillers are plain zeros, added without
                                // the + 3 >> 2 scaling.
                                frameDatas.AddRange(new short[fillCount]);   
                            }
                            else
                            {
                                for (var j = 0; j < fillCount; j++)
                                {
                                    // With interpolation, filler j is (j + 1) / (fillCount + 1) of
                                    // the difference from the last sample to nextSample, rounded
                                    // and scaled. Example: a difference of 400 with 3 fillers
                                    // gives 100, 200, 300, scaled to 25, 50, 75.
                                    frameDatas.Add((short)((Convert.ToInt16(Math.Round((double)(nextSample - sampleData[i]) / (fillCount + 1) * (j + 1), MidpointRounding.AwayFromZero))) + 3 >> 2));
                                }
                            }
                        }
                    }
                    // Mode 4 and the ±7 clamp select the 4-bit table and a largest shift of 10.
                    var tmp = CompressFrame_ADPCM_14Bit(frameDatas, predictDly, noShpDly, Bit4Max, Bit4Min, 4, cancellationToken);
                    frames.Add(tmp);
                    offset += subSumpleDataLength;
                    currentProgress.ProgressChange((offset * 100) / sampleData.Length);
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                handle.ProgressChange(100);
            }
            return frames;
        }

        #region PCM
        private static List<FrameData> CompressData_PCM(short[] totalSampleData,  IProgressHandler handler, CancellationToken cancellationToken)
        {
            // Cuts the samples into 32-sample frames, the last one shorter, and converts each;
            // cancellation is checked inside the per-frame conversion.
            var frames = new List<FrameData>();

            var sampleData = totalSampleData;
            var offset = 0;
            var currentProgress = new OnceProgressHandler(new RangeProgressHandler(handler, 0, 99));
            try
            {
                while (offset < sampleData.Length)
                {
                    //起始取到結束的數值
                    var subSumpleDataLength = PcmFrameSize + offset <= sampleData.Length ? PcmFrameSize : sampleData.Length - offset;
                    var samples = new short[subSumpleDataLength];
                    Array.Copy(sampleData, offset, samples, 0, subSumpleDataLength);
                    var tmp = CompressFrame_PCM10(samples.ToList(), cancellationToken);
                    frames.Add(tmp);
                    offset += subSumpleDataLength;
                    currentProgress.ProgressChange((offset * 100) / sampleData.Length);
                }
                return frames;
            }
            finally
            {
                handler.ProgressChange(100);
            }
        }

        /// <summary>
        /// PCM編碼     (Sample Data資料 * 64) + 512的編碼方式，最後產生出四分之一的量並分布在0~511，再區分出正負方式。
        /// </summary>
        /// <param name="samples">編碼前的Sample Data</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static FrameData CompressFrame_PCM10(List<short> samples, CancellationToken cancellationToken)
        {
            // Converts each sample to a 10-bit sign-magnitude code, magnitude in bits 0-8 and bit
            // 9 set for negatives. Adding or subtracting 32 before the truncating division by 64
            // rounds to the nearest step; the magnitude is capped at 511. Example: 1000 gives 1032
            // / 64 = 16; -1000 gives -16, stored as 528; 32767 gives 512, capped to 511. Zero and
            // negatives above -33 give 0, so 512 never appears.
            var frameData = new FrameData();
            foreach (var sampleData in samples)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var value = sampleData > 0 ? (sampleData + PcmFrameSize) / 64 : (sampleData - PcmFrameSize) / 64;
                value = value > 511 ? 511 : value;
                value = value < -511 ? -511 : value;
                value = value < 0 ? 512 - value : value;
                frameData.DataList.Add((short)value);
            }
            return frameData;
        }
        #endregion

        /// <summary>
        /// 14bit進行編碼
        /// </summary>
        /// <param name="sampleDatas"></param>
        /// <param name="predictDly"></param>
        /// <param name="noShpDly"></param>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <param name="mode"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private static FrameData CompressFrame_ADPCM_14Bit(List<short> sampleDatas, short[] predictDly, short[] noShpDly, int max, int min, int mode, CancellationToken cancellationToken)
        {
            //範圍
            int ADPCM_MAX_OT = max; //0111
            // Quantizes one frame: picks, from four two-tap predictors, the one with the smallest
            // residual peak, derives one shift for the whole frame from that peak, then codes each
            // residual with rounding, clamping and noise feedback through the chosen predictor's
            // coefficients. predictDly and noShpDly are read and rewritten in place, carrying
            // state into the next frame. The returned ShiftScale is the shift Decode_ADPCM
            // applies.
            int ADPCM_MIN_OT = min; //1001
            
            var samples = sampleDatas;
            var samplesCount = samples.Count;
            var tmpMode = mode;
           
            // -9 in 5-bit mode and -10 in 4-bit mode: the floor for the exponent, so subtracting
            // it turns the exponent into a shift of 0 up to 9 or 10, enough for a peak of 8191 to
            // fit (8191 >> 9 = 15, 8191 >> 10 = 7).
            var minus_mode_bitShift_between_sample_and_encoded = -14 + tmpMode;
            var filterTmp = new int[4];

            var decodedSamples = new short[samplesCount];
            var preNoShaping = noShpDly;
            // Always 0 here, so it drops out of every shift below.
            var bitShift = 0;

            Array.Clear(filterTmp, 0, filterTmp.Length);
            // The table is indexed at filter * 2 and filter * 2 + 1, one coefficient pair per
            // filter for four filters.
            var adpcmScale = tmpMode == 4 ? Scale.Bit4Table : Scale.Bit5Table;

            //從所有可能的filter中選出最佳的
            var filterResult = new int[samplesCount * 4];
            // filterResult keeps every sample's residual under each filter at sample * 4 + filter,
            // so the second pass reuses them.
            var filterResultIndex = 0;
            for (var sampleIndex = 0; sampleIndex < samplesCount; sampleIndex++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                for (var filterIndex = 0; filterIndex < 4; filterIndex++)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }
                    // The residual is (sample × 64 + the two history values times the filter's
                    // coefficients) >> (6 + bitShift); additive operators bind before the shift.
                    var scaleIndex = filterIndex * 2;
                    //predictValue為算出來的預測值，已經算過步係數，因此不需要左移right shift 8次。除以64再除以4
                    var predictValue = ((samples[sampleIndex] << 6) + (predictDly[scaleIndex] * adpcmScale[scaleIndex]) + (predictDly[scaleIndex + 1] * adpcmScale[scaleIndex + 1])) >> 6 + bitShift;
                    filterResult[filterResultIndex++] = predictValue;
                    var abs_PreDiff = Math.Abs(predictValue);

                    // filterTmp tracks each filter's largest absolute residual in the frame.
                    if (abs_PreDiff > filterTmp[filterIndex])
                    {
                        filterTmp[filterIndex] = abs_PreDiff;
                    }

                    // Every filter stores the same input sample into its own pair, so after two
                    // samples all four pairs hold the last two input samples.
                    predictDly[scaleIndex + 1] = predictDly[scaleIndex];
                    predictDly[scaleIndex] = samples[sampleIndex];
                }
            }
            // Picks the filter with the smallest peak; on a tie the lower index wins because the
            // comparison is strict.
            var shiftScale = filterTmp[0];
            var filter = 0;
            for (var i = 1; i < 4; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                if (filterTmp[i] < shiftScale)
                {
                    shiftScale = filterTmp[i];
                    filter = i;
                }
            }
            // Capped at 8191 so Exp16Bit sees at most 13 significant bits and returns at most 0.
            if (shiftScale > 8191)
                shiftScale = 8191;

            //shiftScale 套用對應到表格Ｃ的值
            var exponent = Exp16Bit((short)shiftScale);
            // Exp16Bit gives (highest set bit − 12) for a positive peak. Example: peak 100
            // (highest bit 6) gives -6, then a shift of 3 in 5-bit mode (100 >> 3 = 12 ≤ 15) or 4
            // in 4-bit mode (100 >> 4 = 6 ≤ 7).
            exponent += bitShift;
            // Small peaks are held at the floor, giving shift 0 so codes equal residuals; a zero
            // peak makes Exp16Bit return 0 and so the largest shift.
            if (exponent < minus_mode_bitShift_between_sample_and_encoded)
            {
                exponent = minus_mode_bitShift_between_sample_and_encoded;
            }
            var tmpbitShift = exponent - minus_mode_bitShift_between_sample_and_encoded;

            for (var i = 0; i < samplesCount; i++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Noise feedback: (-n0 × c0 − n1 × c1) >> 6 with the chosen filter's coefficients,
                // since subtraction binds before the shift; subtracting it from the residual feeds
                // past quantization errors back.
                var sat_M2 = -noShpDly[0] * adpcmScale[filter * 2] - noShpDly[1] * adpcmScale[filter * 2 + 1] >> 6;
                var reg32 = (filterResult[i * 4 + filter] - sat_M2);
                var sat_N = Sat16Bit(reg32);
                short decoded;
                // Adds half a step, 2^(shift − 1), before the arithmetic shift so the code is
                // rounded rather than floored, then saturates again. Example: residual 100 at
                // shift 3 gives 104 >> 3 = 13, and the stored error is (13 << 3) − 100 = 4.
                if (tmpbitShift >= 1)
                {
                    reg32 = sat_N + (1 << tmpbitShift - 1);
                    decoded = Sat16Bit(reg32);
                }
                else
                    decoded = sat_N;
                var encoded = (short)(decoded >> (tmpbitShift - bitShift));

                // Clamped to ±max, leaving max + 1 free for the end code.
                if (encoded > ADPCM_MAX_OT)
                {
                    encoded = (short)ADPCM_MAX_OT;
                }
                else if (encoded < ADPCM_MIN_OT)
                {
                    encoded = (short)ADPCM_MIN_OT;
                }

                decodedSamples[i] = encoded;
                // The older error moves to index 1; the new one is the rebuilt value (code <<
                // shift) minus the value that was quantized.
                noShpDly[1] = noShpDly[0];
                reg32 = (encoded << (tmpbitShift - bitShift)) - sat_N;
                noShpDly[0] = Sat16Bit((short)reg32);
            }
            return new FrameData
            {
                DataList = decodedSamples.ToList(),
                Filter = filter,
                ShiftScale = tmpbitShift
            };
        }

        #region Function in DSP

        private static short Abs16Bit(short xop)
        {
            // -32768 has no positive short; its negation wraps back to -32768, which is returned.
            if (xop < 0)
            {
                xop = (short)(-xop);
            }
            return xop;
        }
        private static int Exp16Bit(short xop)
        {
            // Counts left shifts until the sign bit changes, starting from 1 and then adding 2;
            // for positive xop with highest set bit b the result is b − 12, capped at 0. Example:
            // 8191 (b = 12) gives 0 and 100 (b = 6) gives -6. Zero starts with the Bit5Min marker,
            // so the loop runs once and the result is capped to 0.
            var exp = 1;
            int init = (xop > 0) ? 1 : ((xop < 0) ? -1 : Bit5Min);
            var sign = init;
            while (init == sign)
            {
                xop = (short)(xop << 1);
                if (xop >= 0)
                {
                    sign = 1;
                }
                else
                {
                    sign = -1;
                }
                exp--;
            }
            exp += 2;
            if (exp > 0)
                exp = 0;
            return exp;
        }
        private static short Sat16Bit(int reg32)
        {
            int finalVal;
            // The outer test holds exactly when reg32 ≤ 32767 and the inner one when reg32 ≥
            // -32768, so values are clamped to the short range and in-range values pass unchanged.
            if ((reg32 < 0 || reg32 <= Int16.MaxValue))
            {
                if ((reg32 >= 0 || reg32 >= (Int16.MinValue)))
                {
                    finalVal = (short)reg32;
                }
                else
                    finalVal = Int16.MinValue;
            }
            else
            {
                finalVal = Int16.MaxValue;
            }
            return (short)finalVal;
        }
        #endregion

        /// <summary>
        /// 最大的數值
        /// </summary>
        /// <param name="sampleDatas"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        private short MaxData(IEnumerable<short> sampleDatas, CancellationToken cancellationToken)
        {
            // Starts at 0, so an empty sequence gives 0.
            short max = 0;
            foreach (var sampleData in sampleDatas)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                var value = Abs16Bit(sampleData);
                if (value > max)
                {
                    max = value;
                }
            }
            return max;
        }
        #endregion

        /// <summary>
        /// 解碼PCM Mode的FrameData
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <returns></returns>
        internal List<short> Decode_PCM(List<FrameData> frameDatas)
        {
            // Inverts CompressFrame_PCM10: codes above 512 become the negative 512 − code, and the
            // magnitude is scaled back by 64. Example: 528 gives -16, then -1024; 16 gives 1024.
            // 512 is the end code, so meeting it throws.
            var codeData = new List<short>();
            foreach (var frameData in frameDatas)
            {
                foreach (var code in frameData.DataList)
                {
                    if (code == 512)
                        throw new Exception("Data不能為512");
                    var data = code > 512 ? 512 - code : code;
                    codeData.Add((short)(data << 6));
                }
            }
            return codeData;
        }

        /// <summary>
        /// 【ADPCM】解碼4bit及5bit的編碼方式。
        /// </summary>
        /// <param name="frameDatas"></param>
        /// <param name="bitMode"></param>
        /// <param name="predictDly"></param>
        /// <returns></returns>
        internal List<short> Decode_ADPCM(List<FrameData> frameDatas, int bitMode , short[] predictDly = null)
        {
            // Rebuilds each value as (code << (shift + 6) minus the filter's coefficients times
            // the last two rebuilt values) >> 6, the encoder's residual formula solved for the
            // sample. A passed two-entry predictDly is updated in place; null starts from zeros.
            // Example: a rebuilt value of 1000 is output as (1000 >> 2) << 4 = 4000.
            var scaleShift = 6;
            var sampleData = new List<short>();
            var table = bitMode == 4 ? Scale.Bit4Table : Scale.Bit5Table;       
            var symmetricPredictDly = predictDly ?? new short[2];
            foreach (var frame in frameDatas)
            {
                var bitShift = frame.ShiftScale;
                var filter = frame.Filter;
                var encoded = frame.DataList;
                var mode = bitShift + scaleShift;
                var adpcmScale1 = table[filter * 2];
                var adpcmScale2 = table[filter * 2 + 1];
                foreach (var code in encoded)
                {
                    var value = (code << mode);
                    value -= symmetricPredictDly[0] * adpcmScale1;
                    value -= symmetricPredictDly[1] * adpcmScale2;
                    value = value >> scaleShift;

                    if (value > 8191)
                    {
                        value = 8191;
                    }
                    else if (value < -8191)
                    {
                        value = -8191;
                    }
                    // The history keeps the value clamped to ±8191, before the output scaling.
                    symmetricPredictDly[1] = symmetricPredictDly[0];
                    symmetricPredictDly[0] = (short)value;
                    value = value >> 2;
                    sampleData.Add((short)(value << 4));
                }
            }
            return sampleData;
        }
        
        internal static class VoiceEncodingFactorConverter
        {
            /// <summary>
            /// Maps each mode to the 2-bit value written into header bits 6-7: Bit4ADPCM 0,
            /// Bit5ADPCM 1, PCM 2.
            /// </summary>
            private static readonly Dictionary<VoiceEncodingFactor, byte> COLLECTION = new Dictionary<VoiceEncodingFactor, byte>
            {
                {VoiceEncodingFactor.Bit4ADPCM, (byte)0},
                {VoiceEncodingFactor.Bit5ADPCM, (byte)1},
                {VoiceEncodingFactor.PCM, (byte)2},
            };

            public static byte Convert(VoiceEncodingFactor factor)
            {
                // A mode outside the table yields 0, the same as Bit4ADPCM.
                if (!COLLECTION.ContainsKey(factor))
                {
                    return 0;
                }
                return COLLECTION[factor];
            }

            public static VoiceEncodingFactor Convert(byte value)
            {
                // Values are distinct, so at most one entry matches; any other byte yields PCM.
                foreach (var item in COLLECTION)
                {
                    if (item.Value == value)
                        return item.Key;
                }
                return VoiceEncodingFactor.PCM;
            }
        }
    }

}
