/*
 * Encodes a vector of 10-bit samples as 5-bit differential ADPCM, packs the result into a stream
 * of 16-bit words, and hands the bytes to FileOutputer as an AD5 or V5X source. MakeAD5 and MakeAD
 * reset the working lists and the source's QIOVector, call CalculateAD5FrameData to split the
 * samples into frames, and then call SynthesizeEncodedAD5File to pack them. For each frame,
 * ForceNextFrameIntoEncodeD5 picks the frame length and ForceIntoEncodeD5 tries all 64 scaler
 * tables, quantizing each difference through OptimumValueD and keeping the table with the least
 * squared reconstruction error. The chosen codes and reconstructed samples are appended to
 * TempEncodedVector and DecodedVector, and each frame's size, table index, bit mode, differential
 * flag, mute flag and QIO count go into six parallel lists that the packer reads by frame index.
 * Frames must be built in sample order, because each frame's predictor starts from the last
 * reconstructed sample of the frame before it.
 */
namespace Quaneno.Audio.Encode.NY5
{
    using System;
    using System.Collections.Generic;
    using Quaneno.Audio.Core;
    using Quaneno.Audio.Encode.Util;
    using Quaneno.Core;
    using Quaneno.Util;

    /// <summary>
    /// All working state for one encode lives in instance lists, so two encodes on the same
    /// instance must not run at the same time. MakeAD5 and MakeAD each clear the lists before
    /// rebuilding them, which lets one instance run several encodes one after another. After
    /// Dispose, Cleanup has set the lists to null, and a further Make call fails with a
    /// NullReferenceException at its first Clear.
    /// </summary>
    internal class CNY5_AD5_5BitDND : IDisposable
    {
        /// <summary>
        /// Supplies the samples, the sample rate and the audio source passed to the exporter. Both
        /// Make methods replace its QIOVector, and ForceNextFrameIntoEncodeD5 can move flags inside
        /// that array, so an encode changes the caller's VoiceSource object.
        /// </summary>
        private readonly VoiceSource voiceData;

        /// <summary>
        /// Code slots in a full 4-bit frame. A word pair carries five 4-bit codes, so 20 slots fill
        /// four pairs: the same eight words that a full 5-bit frame uses.
        /// </summary>
        private const int FrameSize4Bit = 20;
        /// <summary>
        /// Code slots in a full 5-bit frame. A word pair carries four 5-bit codes, so 16 slots fill
        /// four pairs, or eight words. OptimumValueD also uses this value as the number of
        /// magnitude levels in a 5-bit scaler row, so changing it changes the quantizer as well as
        /// the frame length.
        /// </summary>
        private const int FrameSize5Bit = 16;
        private const int FrameSizePCM = 8;

        /// <summary>
        /// Set only by Dispose while it holds lock(this). The Disposed property reads it under the
        /// same lock.
        /// </summary>
        private bool m_Disposed;

        /// <summary>
        /// Output stream of 16-bit words in file order: the mode header word, packed frame words,
        /// next-mode tags and end words. The Make methods copy it into a byte array once
        /// SynthesizeEncodedAD5File returns.
        /// </summary>
        private List<ushort> EncodedVector = new List<ushort>();
        private List<int> MuteCountVector = new List<int>();
        /// <summary>
        /// Signed quantizer codes, one per sample, appended frame by frame by
        /// CalculateAD5FrameData, so entry n is the code for sample n. SynthesizeEncodedAD5File
        /// walks it with a cursor. That cursor must advance by exactly the number of samples each
        /// frame consumes, or every later frame reads the wrong codes.
        /// </summary>
        private List<short> TempEncodedVector = new List<short>();
        /// <summary>
        /// Reconstructed 10-bit samples, in the same order as TempEncodedVector. ForceIntoEncodeD5
        /// reads entry startIndex - 1 as the predictor for the next frame, so Count must equal
        /// startIndex each time a frame is encoded.
        /// </summary>
        private List<short> DecodedVector = new List<short>();

        /// <summary>
        /// FrameSizeArray through QIOCountInFrameArray are parallel lists with one entry per frame,
        /// and the packer reads entry n of each to pack frame n. FrameSizeArray counts samples
        /// only, so the number of code slots a frame fills is its size plus its QIO count.
        /// </summary>
        private List<int> FrameSizeArray = new List<int>();
        private List<int> SelectedTableIndexArray = new List<int>();
        private List<int> BitModeArray = new List<int>();
        private List<bool> IsDiffArray = new List<bool>();
        /// <summary>
        /// CheckMuteFrameArray and QIOCountInFrameArray are appended inside
        /// ForceNextFrameIntoEncodeD5, while the other four lists are appended by
        /// CalculateAD5FrameData. The lists stay aligned because both steps happen exactly once for
        /// every frame that has samples.
        /// </summary>
        private List<bool> CheckMuteFrameArray = new List<bool>();
        private List<short> QIOCountInFrameArray = new List<short>();
        private short[] d4encoded = null;
        private short[] d4decoded = null;

        private short[] nd4encoded = null;
        private short[] nd4decoded = null;

        /// <summary>
        /// Best codes and reconstructed samples of the frame just encoded.
        /// ForceNextFrameIntoEncodeD5 allocates new arrays for every frame, and
        /// CalculateAD5FrameData copies their contents into the lists before it requests the next
        /// frame.
        /// </summary>
        private short[] d5encoded = null;
        private short[] d5decoded = null;

        private short[] nd5encoded = null;
        private short[] nd5decoded = null;

        private short[] PCModeFrame;
        /// <summary>
        /// Frame count from the most recent CalculateAD5FrameData run, passed on to the packer.
        /// </summary>
        private int frameCount;

        /// <summary>
        /// Keeps the reference without copying anything. A null source is accepted here and makes
        /// both Make methods return (-1, null).
        /// </summary>
        public CNY5_AD5_5BitDND(VoiceSource voiceSource)
        {
            this.voiceData = voiceSource;
        }

        /// <summary>
        /// Tries every one of the 64 scaler tables on samples startIndex through startIndex +
        /// frameSize - 1. For each table it quantizes each difference with OptimumValueD and
        /// rebuilds the signal the way a decoder would. It then copies the codes and reconstruction
        /// of the table with the smallest sum of squared errors into encoded and decoded, which
        /// must already hold at least frameSize elements. Returns the winning table index, 0 to 63.
        /// The packer stores that index as six bits split across each word pair.
        /// </summary>
        private int ForceIntoEncodeD5(int startIndex, int frameSize, ref short[] encoded, ref short[] decoded, System.Threading.CancellationToken cancellationToken)
        {
            int i;
            int j;

            var originalData = new short[frameSize];
            var currentDiffData = new short[frameSize];
            // Sum of squared errors for each table. The outer loop fills it and compares it
            // against the running best.
            var TemporaryEncoded = new double[64];
            // Row i holds table i's codes. A C# rectangular array stores its rows one after
            // another, so row i starts i * frameSize elements in. The final BlockCopy relies on
            // this to copy one row as a flat run of shorts.
            var TemporaryEncodedArray = new short[64, frameSize];
            var TemporaryDecodedArray = new short[64, frameSize];
            // BlockCopy counts bytes, hence the shifts by one: a short is two bytes. Starting at
            // sample 32 with 16 samples therefore copies bytes 64 through 95. PCM10BitVector must
            // be a short array with at least startIndex + frameSize entries, otherwise BlockCopy
            // throws ArgumentException.
            Buffer.BlockCopy(this.voiceData.PCM10BitVector, startIndex << 1, originalData, 0, frameSize << 1);
            // Starting from double.MaxValue guarantees that table 0 wins the first comparison.
            // Because the test below is strict less-than, the lower table index is kept when two
            // tables tie.
            var bestScalerSquareError_all_frame = double.MaxValue;

            var bestScalerIndex_all_frame = -1;

            // Each table is scored independently on the same original samples. All 64
            // reconstructions are kept until the winner is known, because the winning row is
            // copied out afterwards.
            for (i = 0; i < 64; i += 1)
            {
                TemporaryEncoded[i] = 0;
                int prevValue;
                // Every table starts from the same predictor, so their errors compare fairly.
                // Sample 0 has no history and uses 512, the middle of the 0 to 1023 range the
                // reconstruction is clamped to. Later frames continue from the previous frame's
                // last reconstructed sample, so a frame's codes only decode correctly after the
                // frames before it.
                if (startIndex == 0)
                {
                    prevValue = 512;
                }
                else
                {
                    // Relies on DecodedVector holding every earlier sample's reconstruction.
                    // Encoding frames out of order would predict from the wrong value, or throw
                    // ArgumentOutOfRangeException if the list is still shorter than startIndex.
                    prevValue = DecodedVector[startIndex - 1];
                }
                var current = (short)prevValue;
                for (j = 0; j < frameSize; j++)
                {
                    // The token is checked once per sample per table, so a 16-sample frame polls
                    // it up to 1,024 times. Cancelling throws FaultException carrying
                    // CANCEL_ENCODING, not OperationCanceledException, and callers must catch that
                    // type.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                    }

                    // The difference is taken against the running reconstruction, not the previous
                    // original sample, because a decoder only knows the reconstructed value.
                    // Predicting from the original would let each step's rounding error accumulate
                    // across the frame.
                    currentDiffData[j] = (short)(originalData[j] - current);
                    // Signed code whose magnitude selects a step in row i of
                    // Scale.DifferentialTable; a negative code means the step is subtracted.
                    TemporaryEncodedArray[i, j] = OptimumValueD(currentDiffData[j], i, 5, true, cancellationToken);
                    if (TemporaryEncodedArray[i, j] < 0)
                    {
                        // A negative code subtracts the step for its magnitude and clamps at 0.
                        // For example, current value 5 with a step of 12 gives -7, which is stored
                        // as 0.
                        TemporaryDecodedArray[i, j] = (short)(current - Scale.DifferentialTable[i, -TemporaryEncodedArray[i, j]]);
                        if (TemporaryDecodedArray[i, j] < 0)
                        {
                            TemporaryDecodedArray[i, j] = 0;
                        }
                    }
                    else
                    {
                        // A zero or positive code adds its step and clamps at 1023. Current value
                        // 1020 with a step of 10 gives 1030, which is stored as 1023.
                        TemporaryDecodedArray[i, j] = (short)(current + Scale.DifferentialTable[i, TemporaryEncodedArray[i, j]]);
                        if (TemporaryDecodedArray[i, j] > 1023)
                        {
                            TemporaryDecodedArray[i, j] = 1023;
                        }
                    }

                    // The clamped value becomes the next predictor, matching what a decoder
                    // reproduces from the same codes, so the encoder and decoder never drift apart
                    // within a frame.
                    current = TemporaryDecodedArray[i, j];

                    // Squared error against the original sample, accumulated in double across the
                    // whole frame. A few large misses therefore weigh more than many small ones
                    // when tables are compared.
                    TemporaryEncoded[i] += Math.Pow(originalData[j] - TemporaryDecodedArray[i, j], 2); // square of error
                }

                // Keeps the first table with the lowest total. With frameSize 0 every total is 0,
                // and table 0 is chosen.
                if (TemporaryEncoded[i] < bestScalerSquareError_all_frame)
                {
                    bestScalerSquareError_all_frame = TemporaryEncoded[i];
                    bestScalerIndex_all_frame = i;
                }
            }

            //best encode set
            Buffer.BlockCopy(TemporaryEncodedArray, bestScalerIndex_all_frame * TemporaryEncodedArray.GetLength(1) * 2, encoded, 0, frameSize << 1);
            // Copies the winning rows of codes and of reconstructed samples. The byte offset is
            // the row index times the row length times two, so table 5 with 16 samples starts at
            // byte 160. The caller's arrays are written in place; the ref modifiers never make
            // this method allocate new ones.
            Buffer.BlockCopy(TemporaryDecodedArray, bestScalerIndex_all_frame * TemporaryDecodedArray.GetLength(1) * 2, decoded, 0, frameSize << 1);

            // Index of the chosen table, 0 to 63; CalculateAD5FrameData records it in
            // SelectedTableIndexArray.
            return bestScalerIndex_all_frame;
        }

        /// <summary>
        /// Encodes the whole source as an AD5 file. Returns the number of 16-bit words written
        /// together with the exported source, or (-1, null) when there is no source. A cancelled
        /// token surfaces as a FaultException carrying CANCEL_ENCODING from whichever encoding loop
        /// sees it first.
        /// </summary>
        public Tuple<int, IEncodedSource> MakeAD5(AbstractNY5EncodingConfigure configure)
        {
            if (this.voiceData == null)
            {
                return new Tuple<int, IEncodedSource>(-1, null);
            }
    
            // Clearing every list lets the same instance encode again. Stale frame entries would
            // otherwise shift every frame index, and the packer would read old sizes and table
            // indices.
            this.EncodedVector.Clear();
            this.MuteCountVector.Clear();
            this.TempEncodedVector.Clear();
            this.DecodedVector.Clear();
            this.FrameSizeArray.Clear();
            this.SelectedTableIndexArray.Clear();
            this.BitModeArray.Clear();
            this.IsDiffArray.Clear();
            this.CheckMuteFrameArray.Clear();
            this.QIOCountInFrameArray.Clear();
    
            this.FrameSizeArray.Clear();
            this.SelectedTableIndexArray.Clear();
            // A fresh all-false array with one flag per sample. It discards any flags left by an
            // earlier encode, including flags that ForceNextFrameIntoEncodeD5 moved.
            this.voiceData.QIOVector = new bool[this.voiceData.PCM10BitVector.Length];
            // Flags only the final sample, so the frame that ends the data gets a QIO count of at
            // least one and is packed by the QIO-aware final-frame code. An empty sample vector
            // makes this index -1 and throws IndexOutOfRangeException.
            this.voiceData.QIOVector[this.voiceData.PCM10BitVector.Length - 1] = true;
            // Splits and encodes all samples, filling TempEncodedVector, DecodedVector and the
            // per-frame lists. The packer called next reads only those lists, so the two calls
            // must run in this order.
            this.frameCount = this.CalculateAD5FrameData(configure.Token);
    
            // Mute packing is switched off, so every frame is packed sample by sample.
            SynthesizeEncodedAD5File(frameCount, false, configure.Token);
    
            // Two bytes per word. Buffer.BlockCopy copies the in-memory representation, so byte
            // order follows the machine's endianness: low byte first on little-endian hardware.
            var s = new byte[EncodedVector.Count * 2];
            Buffer.BlockCopy(EncodedVector.ToArray(), 0, s, 0, s.Length);
    
            // Only the sample rate is set on the AD5 header information; the other properties keep
            // their defaults.
            Ad5FileInfo fileInfo = new Ad5FileInfo
            {
                SamplesPerSecond = this.voiceData.SampleRate
            };
    
            // s.Length / 2 equals EncodedVector.Count, the number of words in the packed stream.
            return new Tuple<int, Audio.Core.IEncodedSource>(s.Length / 2, FileOutputer.ExportAD5(this.voiceData.EncodeAudioSource, fileInfo, s, configure));
        }

        /// <summary>
        /// The same encode as MakeAD5, but no sample is flagged, so no frame carries QIO markers,
        /// and the result goes through ExportV5X.
        /// </summary>
        internal Tuple<int, IEncodedSource> MakeAD(AbstractNY5EncodingConfigure configure)
        {
            if (this.voiceData == null)
            {
                return new Tuple<int, IEncodedSource>(-1, null);
            }
    
            this.EncodedVector.Clear();
            this.MuteCountVector.Clear();
            this.TempEncodedVector.Clear();
            this.DecodedVector.Clear();
            this.FrameSizeArray.Clear();
            this.SelectedTableIndexArray.Clear();
            this.BitModeArray.Clear();
            this.IsDiffArray.Clear();
            this.CheckMuteFrameArray.Clear();
            this.QIOCountInFrameArray.Clear();
    
            this.FrameSizeArray.Clear();
            this.SelectedTableIndexArray.Clear();
            // Every flag stays false. ForceNextFrameIntoEncodeD5 therefore cuts each frame at 16
            // samples except the last, and every QIO count is 0.
            this.voiceData.QIOVector = new bool[this.voiceData.PCM10BitVector.Length];
            // For an empty sample vector this returns 0 frames, and the packer then throws
            // ArgumentOutOfRangeException when it reads frame 0's settings.
            this.frameCount = this.CalculateAD5FrameData(configure.Token);
    
            SynthesizeEncodedAD5File(frameCount, false, configure.Token);
    
            var s = new byte[EncodedVector.Count * 2];
            Buffer.BlockCopy(EncodedVector.ToArray(), 0, s, 0, s.Length);
    
            // HasQio is false and the software QIO channel list is empty, matching the unflagged
            // frames produced above.
            V5xFileInfo fileInfo = new V5xFileInfo()
            {
                Factor = (VoiceEncodingFactor)(-1),
                HasQio = false,
                SoftwareQioUsedChannel = new List<int>(),
                SamplesPerSecond = this.voiceData.SampleRate
            };
    
            // Passes an empty byte array as ExportV5X's fourth argument. The first tuple item is
            // again the number of packed words.
            return new Tuple<int, IEncodedSource>(s.Length / 2, FileOutputer.ExportV5X(this.voiceData.EncodeAudioSource, fileInfo, s, new byte[0], configure));
        }

        /// <summary>
        /// Packs the per-frame codes into EncodedVector in three stages. The first frame also
        /// writes the mode header word; then come the middle frames 1 to frameCount - 2; the final
        /// frame ends with end words. cur_data_* describe the frame being packed, and the
        /// iNext/bNext values hold the following frame's settings, so a short frame can end with
        /// that frame's tag from GetEncData. If no slot is left for a QIO marker, the method
        /// returns early and EncodedVector keeps only the words written so far.
        /// </summary>
        private void SynthesizeEncodedAD5File(int frameCount, bool bIsEnableMute, System.Threading.CancellationToken cancellationToken)
        {
            int i, j, k;
            ushort tempData, tempData2;
            short curBuf;

            int dataA, iNextFrameSelectedTableIndex, iNextFrameBitMode;
            bool bNextFrameIsDiffMode;
            bool bNextCheckMuteFrameArray;
            short iNextQIOCount;

            // Defaults for a stream with a single frame. No path that handles a lone frame reads
            // them into the output; they only flow into cur_data_* after packing ends.
            dataA = 0;
            iNextFrameSelectedTableIndex = -1;
            iNextFrameBitMode = 4;
            bNextFrameIsDiffMode = true;
            bNextCheckMuteFrameArray = true;

            iNextQIOCount = 0;

            // Frame 0's settings. If frameCount is 0, FrameSizeArray is empty and this read throws
            // ArgumentOutOfRangeException.
            var cur_data_block_size = FrameSizeArray[0];
            var cur_data_selected_table_index = SelectedTableIndexArray[0];
            var cur_data_bit_mode = BitModeArray[0];
            var cur_data_is_difference = IsDiffArray[0];
            var cur_data_is_mute_Array = CheckMuteFrameArray[0];
            var cur_data_QIO_count = QIOCountInFrameArray[0];

            // Looks one frame ahead so that the first frame, if it ends early, can write the
            // second frame's mode tag.
            if (frameCount > 1)
            {
                dataA = FrameSizeArray[1];
                iNextFrameSelectedTableIndex = SelectedTableIndexArray[1];
                iNextFrameBitMode = BitModeArray[1];
                bNextFrameIsDiffMode = IsDiffArray[1];
                bNextCheckMuteFrameArray = CheckMuteFrameArray[1];
                iNextQIOCount = QIOCountInFrameArray[1];
            }

            // Cursor into TempEncodedVector. It advances by the number of samples each frame
            // consumes, never by the number of markers or tags written.
            int Current_temp_IndexInArray = 0;

            // PCM frame: header word 0xC0, then each sample value stored whole, one word per
            // sample, with no quantization.
            if (cur_data_bit_mode == 10) //PCM
            {

                EncodedVector.Add((ushort)0xC0);

                if (frameCount > 1)
                {
                    // An eight-sample PCM frame fills eight words exactly and writes no tag.
                    if (cur_data_block_size == 8)
                    {
                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + i];
                            EncodedVector.Add((ushort)curBuf);
                        }
                        Current_temp_IndexInArray += cur_data_block_size;
                    }
                    else if (cur_data_block_size == 6)
                    {
                        // A six-sample PCM frame writes its six values, then 0x3FF and a word
                        // holding 0x10 combined with the next frame's tag. The frame therefore
                        // still occupies eight words.
                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + i];
                            EncodedVector.Add((ushort)curBuf);
                        }
                        Current_temp_IndexInArray += cur_data_block_size;

                        EncodedVector.Add((ushort)0x3FF);
                        tempData = (ushort)0x0010;
                        // GetEncData's tags all have zero in their low five bits, so OR-ing with
                        // 0x0010 keeps both parts readable; a 4-bit differential next frame gives
                        // 0x00B0.
                        curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                        tempData = (ushort)(tempData | (ushort)curBuf);
                        EncodedVector.Add(tempData);
                    }
                }
                else
                {
                    // A single PCM frame: every sample, then 0x3FF and 0x000 close the stream.
                    for (i = 0; i < cur_data_block_size; i++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        curBuf = TempEncodedVector[Current_temp_IndexInArray + i];
                        EncodedVector.Add((ushort)curBuf);
                    }
                    Current_temp_IndexInArray += cur_data_block_size;

                    EncodedVector.Add((ushort)0x03FF);
                    EncodedVector.Add((ushort)0x000);
                }
            }
            else if (cur_data_bit_mode == 4) // ADPCM 4b
            {
                // 4-bit header word: 0xA0 for a differential frame, 0x20 otherwise. These are the
                // same values GetEncData returns for a 4-bit next frame.
                EncodedVector.Add((ushort)(cur_data_is_difference ? 0xA0 : 0x20));

                if (frameCount > 1)
                {
                    // Frames without markers pack five codes per word pair. 20 samples fill four
                    // pairs; 18 samples fill three pairs plus a tail pair that ends with the next
                    // frame's tag.
                    if (cur_data_QIO_count == 0) // QIO가 없는 경우
                    {
                        if (cur_data_block_size == FrameSize4Bit)
                        {
                            for (i = 0; i < cur_data_block_size;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                // 4-bit sign-magnitude: bit 3 holds the sign and bits 0 to 2 the
                                // magnitude, so -5 becomes 0x0D, 5 stays 0x05 and 0 stays 0.
                                // Negative magnitudes 1 to 7 give 0x09 to 0x0F, so 0x08 is left
                                // free for the marker used elsewhere.
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData2 |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                // The fifth code has no nibble of its own. Its bits 0-1 go to bits
                                // 8-9 of the first word and its bits 2-3 to bits 8-9 of the
                                // second. For code 0x0D the first word gets 01 and the second gets
                                // 11 in those bits.
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                // The six-bit table index is split across the pair: bits 0-2 go to
                                // bits 10-12 of the first word, bits 3-5 to bits 10-12 of the
                                // second. Index 45 (binary 101101) sets 0x1400 in both words.
                                // Every pair repeats the index, so any pair can be decoded on its
                                // own.
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                // Five samples per word pair, so a 20-sample frame takes four
                                // iterations and eight words.
                                i += 5;
                                Current_temp_IndexInArray += 5;
                            }
                        }
                        else if (cur_data_block_size == FrameSize4Bit - 2)
                        {
                            // The loop stops after 15 of the 18 samples (three full pairs). The
                            // last three samples go into a tail pair together with the next
                            // frame's tag.
                            for (i = 0; i < cur_data_block_size - 3;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData2 |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                i += 5;
                                Current_temp_IndexInArray += 5;
                            }


                            //마지막 3프레임
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            // Tail pair: three sample codes, the next frame's tag in bits 4-7 of
                            // the second word where code 3 would normally sit, and 0x08 in the
                            // split fifth-code slot.
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            // Tags such as 0xA0 or 0xE0 have a zero low nibble, so OR-ing them in
                            // leaves code 2 in bits 0-3 intact.
                            curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                            tempData2 |= (ushort)(curBuf);

                            // Split the usual way, 0x08 leaves bits 8-9 of the first word clear
                            // and sets bit 9 of the second word.
                            curBuf = 0x08;
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            // Only the three tail samples are consumed; the tag and the fixed slot
                            // do not move the cursor.
                            Current_temp_IndexInArray += 3;
                        }
                    }
                    else // QIO가 있는 경우
                    {
                        // QIO frame whose samples plus markers fill 20 code slots. Markers take
                        // some slots, so fewer samples fit: for example 18 samples and 2 markers.
                        if (cur_data_block_size + cur_data_QIO_count == FrameSize4Bit)
                        {
                            // Code positions a marker may take: slots 1 and 3 of each five-code
                            // group. dataPositionMask entry m stands for QIOTable[m], and the fill
                            // loop reads entries 2p and 2p+1 for word pair p.
                            int[] QIOTable = { 1, 3, 6, 8, 11, 13, 16, 18 };
                            var QIO_original_index = new int[8];
                            var QIO_shift_index = new int[8];
                            var dataPositionMask = new int[8];

                            int loopIndex = 0;

                            int qioIdx;

                            bool bFoundPos;
                            bool bMoveRight;
                            int posi_center_data_value;

                            int nFillPosition = 0;
                            int nQIOIndex = 0;

                            // Collects each flagged sample's offset within the frame, in ascending
                            // order. The array holds up to eight offsets.
                            for (i = 0; i < cur_data_block_size; i++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                                {
                                    QIO_original_index[nQIOIndex] = i;
                                    nQIOIndex++;
                                }
                            }

                            // Shifts each offset by the number of markers before it, because every
                            // earlier marker pushes later samples one code position further. Flags
                            // at offsets 2 and 5 become positions 2 and 6.
                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                QIO_shift_index[k] = QIO_original_index[k] + k;
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                bFoundPos = false;

                                // Searches only the first seven table entries, so in this frame
                                // type slot 7 (position 18) is never assigned. The fallback below
                                // also starts at the seventh entry.
                                for (j = 0; j < QIOTable.Length - 1; j++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    // Finds the first eligible position not below the shifted one,
                                    // then claims the eligible slot just before it, or slot 0 when
                                    // j is 0. A shifted position of 7 stops at j = 3 (position 8)
                                    // and claims slot 2 (position 6) if that slot is free.
                                    if (QIO_shift_index[k] <= QIOTable[j])
                                    {
                                        bFoundPos = true;
                                        if (j == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                        else if (dataPositionMask[j - 1] == 0)
                                        {
                                            dataPositionMask[j - 1] = 1;
                                            break;
                                        }
                                        else
                                        {
                                            // The preferred slot is already taken: scan right from
                                            // slot j for a free one, then left from slot j - 1.
                                            bMoveRight = false;
                                            posi_center_data_value = j;

                                            for (qioIdx = posi_center_data_value;
                                                 qioIdx < QIOTable.Length - 1;
                                                 qioIdx++)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }

                                            if (!bMoveRight)
                                            {
                                                for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                                {
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                    }

                                                    if (dataPositionMask[qioIdx] == 0)
                                                    {
                                                        dataPositionMask[qioIdx] = 1;
                                                        bMoveRight = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (bMoveRight)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // No free slot on either side. The whole method
                                                // returns, EncodedVector keeps the words written so
                                                // far, and the Make methods still export that
                                                // shortened stream.
                                                return;
                                            }
                                        }
                                    }
                                }


                                // A shifted position beyond every searched entry takes the highest
                                // free slot, scanning down from the seventh entry.
                                if (!bFoundPos)
                                {
                                    for (j = (QIOTable.Length - 2); j >= 0; j--)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        if (dataPositionMask[j] == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                    }
                                }
                            }

                            loopIndex = 0;
                            nFillPosition = 0;

                            i = 0;
                            // Word-pair fill: codes 0 and 2 always take the next samples, slots 1
                            // and 3 take the 0x08 marker when their mask bit is set, and code 4 is
                            // always a sample. loopIndex counts samples consumed and i counts
                            // samples, so the loop ends once all samples are packed. With 18
                            // samples and mask entries 0 and 3 set, the four pairs consume 4, 4, 5
                            // and 5 samples.
                            while (i < cur_data_block_size)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                loopIndex = 0;
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    // A marker replaces the sample. 0x08 is a sign bit with zero
                                    // magnitude, which the sign-magnitude conversion never
                                    // produces for a sample's code.
                                    curBuf = 0x08;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }

                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x08;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }

                                tempData2 |= (ushort)(curBuf << 4);
                                nFillPosition++;

                                //last check
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                // The fifth code always comes from a sample, split across bits 8-9
                                // of both words.
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                // The cursor and i advance by samples only; markers occupy output
                                // slots but take no entry of TempEncodedVector.
                                Current_temp_IndexInArray += loopIndex;
                                i += loopIndex;
                            }
                        }
                        else if (cur_data_block_size + cur_data_QIO_count == FrameSize4Bit - 2)
                        {
                            // QIO frame of 18 code slots. It uses the same slot table and
                            // placement rule as the 20-slot case, then ends with a tail pair
                            // carrying the next frame's tag.
                            int[] QIOTable = { 1, 3, 6, 8, 11, 13, 16, 18 };
                            var QIO_original_index = new int[8];
                            var QIO_shift_index = new int[8];
                            var dataPositionMask = new int[8];

                            int loopIndex = 0;

                            int qioIdx;

                            bool bFoundPos;
                            bool bMoveRight;
                            int posi_center_data_value;

                            int nFillPosition = 0;
                            int nQIOIndex = 0;
                            // Counts markers written in the current pair, so that i can count code
                            // slots rather than samples in this loop.
                            int QIOCount = 0;

                            for (i = 0; i < cur_data_block_size; i++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                                {
                                    QIO_original_index[nQIOIndex] = i;
                                    nQIOIndex++;
                                }
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                QIO_shift_index[k] = QIO_original_index[k] + k;
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                bFoundPos = false;
                                // As in the 20-slot case, only the first seven entries are
                                // searched.
                                for (j = 0; j < QIOTable.Length - 1; j++)
                                {
                                    if (QIO_shift_index[k] <= QIOTable[j])
                                    {
                                        bFoundPos = true;
                                        if (j == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                        else if (dataPositionMask[j - 1] == 0)
                                        {
                                            dataPositionMask[j - 1] = 1;
                                            break;
                                        }
                                        else
                                        {
                                            bMoveRight = false;
                                            posi_center_data_value = j;

                                            for (qioIdx = posi_center_data_value;
                                                 qioIdx < QIOTable.Length - 1;
                                                 qioIdx++)
                                            {
                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }

                                            if (!bMoveRight)
                                            {
                                                for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                                {
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                    }

                                                    if (dataPositionMask[qioIdx] == 0)
                                                    {
                                                        dataPositionMask[qioIdx] = 1;
                                                        bMoveRight = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (bMoveRight)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }


                                if (!bFoundPos)
                                {
                                    for (j = (QIOTable.Length - 2); j >= 0; j--)
                                    {
                                        if (dataPositionMask[j] == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                    }
                                }
                            }

                            loopIndex = 0;
                            nFillPosition = 0;

                            i = 0;
                            // Packs full pairs until three code slots remain for the tail, with i
                            // advancing by samples plus markers. 16 samples with 2 markers give 18
                            // slots, and the loop runs while i is below 15, which is three pairs.
                            while (i < cur_data_block_size + cur_data_QIO_count - 3)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                loopIndex = 0;
                                QIOCount = 0;
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x08;
                                    QIOCount++;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }

                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x08;
                                    QIOCount++;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }
                                nFillPosition++;

                                tempData2 |= (ushort)(curBuf << 4);

                                //last check
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                Current_temp_IndexInArray += loopIndex;
                                // i counts code slots, so a pair with one marker still advances i
                                // by five.
                                i = i + loopIndex + QIOCount;
                            }

                            // Tail pair: code 0, slot 1 (marker or sample), code 2, the next
                            // frame's tag in bits 4-7 of the second word, and 0x08 in the
                            // fifth-code bits.
                            loopIndex = 0;

                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }

                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            // The tag fills the slot 3 position, so slot 3 never takes a marker in
                            // this tail, whatever its mask bit says.
                            curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);

                            tempData2 |= (ushort)(curBuf);

                            curBuf = 0x08;
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            // Moves the cursor past the two or three samples the tail consumed.
                            Current_temp_IndexInArray += loopIndex;
                        }
                    }
                }
                else // 마지막 프레임인 경우
                {
                    // Only frame, no markers: full groups of five, then one of the remainder
                    // branches below, each ending with words whose low byte is 0x88.
                    if (cur_data_QIO_count == 0) // QIO가 없는 경우
                    {
                        // Remainder after whole groups of five: 23 samples give 3 left over, with
                        // 20 packed in four pairs.
                        var nLeftDataCnt = cur_data_block_size % 5;
                        var nLoopCnt = cur_data_block_size - nLeftDataCnt;

                        for (i = 0; i < nLoopCnt;)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData2 |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            i += 5;
                            Current_temp_IndexInArray += 5;
                        }

                        // No remainder: one extra pair whose low bytes are 0x88, that is two 0x08
                        // codes in each word, still carrying the table index in bits 10-12.
                        if (nLeftDataCnt == 0)
                        {
                            var endData = 0x88;
                            tempData2 = (ushort)endData;
                            tempData = (ushort)endData;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            // Two or four samples left: both cases start with codes 0 and 1 in the
                            // first word.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            // Two left: the second word carries 0x88 in place of codes 2 and 3,
                            // and this pair also serves as the end.
                            if (nLeftDataCnt == 2)
                            {
                                tempData2 = 0x88;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                // Four left: codes 2 and 3 fill the second word. In differential
                                // mode the fifth-code bits stay clear; otherwise code 3 is written
                                // there a second time. A full 0x88 end pair follows.
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData2 |= (ushort)(curBuf << 4);

                                if (cur_data_is_difference)
                                {
                                    curBuf = 0;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                    tempData |= (ushort)((curBuf & 0x03) << 8);
                                    tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                }

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                var endData = 0x88;
                                tempData2 = (ushort)endData;
                                tempData = (ushort)endData;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else if (nLeftDataCnt == 1)
                        {
                            // One left: its code is written twice, in slots 0 and 1, and the
                            // second word is 0x88; the fifth-code bits stay clear.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = (short)tempData;
                            tempData |= (ushort)(curBuf << 4);

                            tempData2 = 0x88;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else
                        {
                            // Three left: codes 0 to 2. Outside differential mode code 2 is
                            // repeated into slot 3 and the fifth-code bits. A 0x88 end pair
                            // follows.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData2;
                                tempData2 |= (ushort)(curBuf << 4);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            }
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            int usEndData = 0x88;
                            tempData2 = (ushort)usEndData;
                            tempData = (ushort)usEndData;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }

                        // Moves past the remainder samples; the padding and end words consume
                        // none.
                        Current_temp_IndexInArray += nLeftDataCnt;
                    }
                    else // QIO가 있는 경우
                    {
                        // Final-frame QIO table: seven slots, ending at position 16. The fill loop
                        // checks the mask only while the pair's second index stays inside these
                        // seven entries.
                        var QIOTable = new int[] { 1, 3, 6, 8, 11, 13, 16 };
                        var QIO_original_index = new int[7];
                        var QIO_shift_index = new int[7];
                        var dataPositionMask = new int[7];
                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;
                        bool bMoveRight;
                        int posi_center_data_value;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;
                        int QIOCount = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        // Same shifting rule as in the full frames: each earlier marker moves a
                        // flagged sample one position further.
                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            // Unlike the full 4-bit frames, all seven entries are searched here,
                            // so slot 6 (position 16) can be claimed directly.
                            for (j = 0; j < QIOTable.Length; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;

                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                    else if (dataPositionMask[j - 1] == 0)
                                    {
                                        dataPositionMask[j - 1] = 1;
                                        break;
                                    }
                                    else
                                    {
                                        bMoveRight = false;
                                        posi_center_data_value = j;

                                        for (qioIdx = posi_center_data_value;
                                             qioIdx < QIOTable.Length;
                                             qioIdx++)
                                        {
                                            if (cancellationToken.IsCancellationRequested)
                                            {
                                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                            }

                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                bMoveRight = true;
                                                break;
                                            }
                                        }

                                        if (!bMoveRight)
                                        {
                                            for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (bMoveRight)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            // The fallback scans down from slot 6, the highest entry this mask
                            // has.
                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 1); j >= 0; j--)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;
                        // The remainder is taken over code slots, markers included. 12 samples and
                        // 1 marker give 13 slots: 10 are packed in two pairs and 3 are left.
                        var nLeftDataCnt = (cur_data_block_size + cur_data_QIO_count) % 5;
                        var nLoopCnt = cur_data_block_size + cur_data_QIO_count - nLeftDataCnt;

                        i = 0;
                        while (i < nLoopCnt)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            QIOCount = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            // The mask has only seven entries, so for the fourth pair (index 3)
                            // entry 7 does not exist and slot 3 always takes a sample.
                            if (nFillPosition < 3)
                            {
                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x08;
                                    QIOCount++;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData2 |= (ushort)(curBuf << 4);
                            nFillPosition++;

                            //last checked
                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            // i counts code slots here, matching nLoopCnt, which includes the
                            // markers.
                            i = i + loopIndex + QIOCount;
                        }

                        // Exact fit: append the 0x88 end pair.
                        if (nLeftDataCnt == 0)
                        {
                            var endData = 0x88;
                            tempData2 = (ushort)endData;
                            tempData = (ushort)endData;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            // Two or four slots left; slot 1 still honours the mask.
                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData |= (ushort)(curBuf << 4);

                            if (nLeftDataCnt == 2)
                            {
                                tempData2 = 0x88;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x08;
                                }
                                else
                                {
                                    // The sample is read without advancing loopIndex, so outside
                                    // differential mode the fifth-code bits below repeat the code
                                    // just placed in slot 3.
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }
                                tempData2 |= (ushort)(curBuf << 4);

                                if (cur_data_is_difference)
                                {
                                    curBuf = 0;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                    tempData |= (ushort)((curBuf & 0x03) << 8);
                                    tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                }

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                var endData = 0x88;
                                tempData2 = (ushort)endData;
                                tempData = (ushort)endData;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else
                        {
                            loopIndex = 0;
                            // One slot left: slot 1 gets the marker if its mask bit is set, or
                            // else a copy of code 0; the second word is the 0x88 end.
                            if (nLeftDataCnt == 1)
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x08;
                                }
                                else
                                {
                                    curBuf = (short)tempData;
                                }
                                tempData |= (ushort)(curBuf << 4);

                                tempData2 = 0x88;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                // Three slots left: codes 0 to 2 with the mask checked for slot 1,
                                // a copy of code 2 outside differential mode, then a 0x88 end
                                // pair.
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x08;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }
                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                if (!cur_data_is_difference)
                                {
                                    curBuf = (short)tempData2;
                                    tempData2 |= (ushort)(curBuf << 4);
                                    tempData |= (ushort)((curBuf & 0x03) << 8);
                                    tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                }
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                int usEndData = 0x88;
                                tempData2 = (ushort)usEndData;
                                tempData = (ushort)usEndData;

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }

                        // Only samples consumed in the remainder move the cursor.
                        Current_temp_IndexInArray += loopIndex;
                    } //QIO 있었을때
                }
            } //if (cur_data_bit_mode == 4)
            else if (cur_data_bit_mode == 5) //ADPCM
            {
                // The 5-bit header 0xE0 is written only for a differential frame; a
                // non-differential 5-bit first frame starts without a header word.
                if (cur_data_is_difference)
                {
                    EncodedVector.Add((ushort)0xE0);
                }

                if (frameCount > 1)
                {
                    if (cur_data_QIO_count == 0)
                    {
                        // A 14-sample frame, or a 10-sample first frame, packs all but two samples
                        // in groups of four and finishes with a tail pair. 14 samples give three
                        // groups and 10 give two, so both end with a tag word.
                        if ((cur_data_block_size == 10 && Current_temp_IndexInArray == 0) || cur_data_block_size == FrameSize5Bit - 2)
                        {
                            for (i = 0; i < cur_data_block_size - 2;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                // 5-bit sign-magnitude: bit 4 holds the sign and bits 0 to 3 the
                                // magnitude, so -7 becomes 0x17 and 7 stays 0x07. OptimumValueD's
                                // 5-bit magnitudes stop at 15, so 0x10 is never a sample's code.
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData2 |= (ushort)(curBuf << 5);

                                // Two 5-bit codes fill bits 0-9 of each word, so the split table
                                // index lands in bits 10-12 without overlap, the same split as the
                                // 4-bit layout.
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                // Four samples per pair; a 16-sample frame is four pairs, or eight
                                // words.
                                i += 4;
                                Current_temp_IndexInArray += 4;
                            }

                            //마지막 2프레임
                            tempData = 0x10;
                            // Tail pair: slot 0 holds 0x10, slots 1 and 2 hold the last two
                            // samples, and slot 3 holds the next frame's tag. Only two samples are
                            // consumed.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            // A 5-bit tag sits in bits 5-7 of the second word, the slot 3
                            // position: 0xE0 gives 7 in that slot and 0x60 gives 3.
                            curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                            tempData2 |= (ushort)(curBuf);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += 2;
                        }
                        else if (cur_data_block_size == FrameSize5Bit)
                        {
                            // Full 16-sample frame: four pairs with no tag.
                            for (i = 0; i < cur_data_block_size;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                i += 4;
                                Current_temp_IndexInArray += 4;
                            }
                        }
                    }
                    else
                    {
                        // QIO frame of 16 code slots, samples plus markers.
                        if (cur_data_block_size + cur_data_QIO_count == FrameSize5Bit)
                        {
                            // Eligible marker positions are the odd slots 1 and 3 of each
                            // four-code group; mask entry m stands for QIOTable[m].
                            int[] QIOTable = { 1, 3, 5, 7, 9, 11, 13, 15 };
                            var QIO_original_index = new int[8];
                            var QIO_shift_index = new int[8];
                            var dataPositionMask = new int[8];

                            int loopIndex = 0;

                            int qioIdx;
                            bool bFoundPos;
                            bool bMoveRight;
                            int posi_center_data_value;

                            int nFillPosition = 0;
                            int nQIOIndex = 0;

                            for (i = 0; i < cur_data_block_size; i++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                                {
                                    QIO_original_index[nQIOIndex] = i;
                                    nQIOIndex++;
                                }
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                QIO_shift_index[k] = QIO_original_index[k] + k;
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                bFoundPos = false;

                                // All eight entries are searched. Flags at offsets 0 and 3 shift
                                // to positions 0 and 4 and claim slot 0 (position 1) and slot 1
                                // (position 3).
                                for (j = 0; j < QIOTable.Length; j++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (QIO_shift_index[k] <= QIOTable[j])
                                    {
                                        bFoundPos = true;
                                        if (j == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                        else if (dataPositionMask[j - 1] == 0)
                                        {
                                            dataPositionMask[j - 1] = 1;
                                            break;
                                        }
                                        else
                                        {
                                            bMoveRight = false;
                                            posi_center_data_value = j;

                                            // Collision case: flags at offsets 0 and 1 shift to 0
                                            // and 2. The second one stops at j = 1, finds slot 0
                                            // taken, and the right scan claims slot 1.
                                            for (qioIdx = posi_center_data_value;
                                                 qioIdx < QIOTable.Length;
                                                 qioIdx++)
                                            {
                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }

                                            if (!bMoveRight)
                                            {
                                                for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                                {
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                    }

                                                    if (dataPositionMask[qioIdx] == 0)
                                                    {
                                                        dataPositionMask[qioIdx] = 1;
                                                        bMoveRight = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (bMoveRight)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // No free slot remains: the packer gives up here,
                                                // before any word of this frame is written.
                                                return;
                                            }
                                        }
                                    }
                                }


                                if (!bFoundPos)
                                {
                                    for (j = (QIOTable.Length - 1); j >= 0; j--)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        if (dataPositionMask[j] == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                    }
                                }
                            }

                            loopIndex = 0;
                            nFillPosition = 0;

                            i = 0;
                            // Each pair: codes 0 and 2 are always samples, and slots 1 and 3
                            // become 0x10 markers where masked. i counts samples only. With mask
                            // entry 0 set, the first pair uses three samples.
                            while (i < cur_data_block_size)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                loopIndex = 0;
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x10;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }

                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x10;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }

                                tempData2 |= (ushort)(curBuf << 5);
                                nFillPosition++;

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                // The cursor moves by the samples this pair consumed.
                                Current_temp_IndexInArray += loopIndex;
                                i += loopIndex;
                            }
                        }
                        else if (cur_data_block_size + cur_data_QIO_count == FrameSize5Bit - 2)
                        {
                            // QIO frame of 14 slots. The six eligible positions cover the three
                            // full pairs, and the last two slots go to the tail.
                            int[] QIOTable = { 1, 3, 5, 7, 9, 11 };
                            var QIO_original_index = new int[6];
                            var QIO_shift_index = new int[6];
                            var dataPositionMask = new int[6];

                            int loopIndex = 0;

                            int qioIdx;
                            bool bFoundPos;
                            bool bMoveRight;
                            int posi_center_data_value;

                            int nFillPosition = 0;
                            int nQIOIndex = 0;
                            int QIOCount = 0;

                            for (i = 0; i < cur_data_block_size; i++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                                {
                                    QIO_original_index[nQIOIndex] = i;
                                    nQIOIndex++;
                                }
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                QIO_shift_index[k] = QIO_original_index[k] + k;
                            }

                            for (k = 0; k < cur_data_QIO_count; k++)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                bFoundPos = false;

                                for (j = 0; j < QIOTable.Length; j++)
                                {
                                    if (QIO_shift_index[k] <= QIOTable[j])
                                    {
                                        bFoundPos = true;
                                        if (j == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                        else if (dataPositionMask[j - 1] == 0)
                                        {
                                            dataPositionMask[j - 1] = 1;
                                            break;
                                        }
                                        else
                                        {
                                            bMoveRight = false;
                                            posi_center_data_value = j;

                                            for (qioIdx = posi_center_data_value;
                                                 qioIdx < QIOTable.Length;
                                                 qioIdx++)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }

                                            if (!bMoveRight)
                                            {
                                                for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                                {
                                                    if (cancellationToken.IsCancellationRequested)
                                                    {
                                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                    }

                                                    if (dataPositionMask[qioIdx] == 0)
                                                    {
                                                        dataPositionMask[qioIdx] = 1;
                                                        bMoveRight = true;
                                                        break;
                                                    }
                                                }
                                            }

                                            if (bMoveRight)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                return;
                                            }
                                        }
                                    }
                                }

                                if (!bFoundPos)
                                {
                                    for (j = (QIOTable.Length - 1); j >= 0; j--)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        if (dataPositionMask[j] == 0)
                                        {
                                            dataPositionMask[j] = 1;
                                            break;
                                        }
                                    }
                                }
                            }

                            loopIndex = 0;
                            nFillPosition = 0;

                            i = 0;
                            // Full pairs until two code slots remain. i counts samples plus
                            // markers, so 13 samples and 1 marker stop at i = 12.
                            while (i < cur_data_block_size + cur_data_QIO_count - 2)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                loopIndex = 0;
                                QIOCount = 0;
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x10;
                                    QIOCount++;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }

                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x10;
                                    QIOCount++;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }
                                nFillPosition++;

                                tempData2 |= (ushort)(curBuf << 5);
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                Current_temp_IndexInArray += loopIndex;
                                i = i + loopIndex + QIOCount;
                            }

                            // The tail has the same layout as the unmarked 14-sample tail: 0x10
                            // lead, two samples, and the next frame's tag. The mask is not
                            // consulted.
                            tempData = 0x10;
                            loopIndex = 0;

                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                            tempData2 |= (ushort)(curBuf);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                        }
                    }
                }
                else // 마지막 프레임인 경우
                {
                    // Only frame, 5-bit, no markers: groups of four, then a remainder and 0x210
                    // end words.
                    if (cur_data_QIO_count == 0) // QIO가 없는 경우
                    {
                        // Remainder after groups of four: 10 samples give two pairs and 2 left
                        // over.
                        var nLeftDataCnt = cur_data_block_size % 4;
                        var nLoopCnt = cur_data_block_size - nLeftDataCnt;

                        for (i = 0; i < nLoopCnt;)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData2 |= (ushort)(curBuf << 5);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            i += 4;
                            Current_temp_IndexInArray += 4;
                        }

                        // No remainder. 0x210 is 0x10 in both slot 0 and slot 1, so each end word
                        // holds two marker codes plus its half of the table index.
                        if (nLeftDataCnt == 0)
                        {
                            curBuf = 0x210;
                            tempData2 = (ushort)curBuf;
                            tempData = (ushort)curBuf;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            // Two samples left: codes 0 and 1 go into the first word.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            // The second word, 0x210, closes the stream.
                            if (nLeftDataCnt == 2)
                            {
                                curBuf = 0x210;
                                tempData2 = (ushort)curBuf;

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                curBuf = 0x210;
                                tempData2 = (ushort)curBuf;
                                tempData = (ushort)curBuf;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else if (nLeftDataCnt == 1)
                        {
                            // One sample left: outside differential mode its code is repeated into
                            // slot 1, and in differential mode slot 1 stays 0. The second word is
                            // 0x210.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData;
                                tempData |= (ushort)(curBuf << 5);
                            }
                            tempData2 = 0x210;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else
                        {
                            // Three left: codes 0 to 2, with code 2 repeated into slot 3 outside
                            // differential mode, then a 0x210 end pair.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData2;
                                tempData2 |= (ushort)(curBuf << 5);
                            }

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                            curBuf = 0x210;
                            tempData = (ushort)curBuf;
                            tempData2 = (ushort)curBuf;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }

                        // The cursor moves past the remainder.
                        Current_temp_IndexInArray += nLeftDataCnt;
                    }
                    else // QIO가 있는 경우
                    {
                        // Final-frame 5-bit QIO: eight eligible slots, placed as in the full-frame
                        // variant, with a right scan and then a left scan on a collision.
                        var QIOTable = new int[] { 1, 3, 5, 7, 9, 11, 13, 15 };
                        var QIO_original_index = new int[8];
                        var QIO_shift_index = new int[8];
                        var dataPositionMask = new int[8];

                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;
                        bool bMoveRight;
                        int posi_center_data_value;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;
                        int QIOCount = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            for (j = 0; j < QIOTable.Length; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;

                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                    else if (dataPositionMask[j - 1] == 0)
                                    {
                                        dataPositionMask[j - 1] = 1;
                                        break;
                                    }
                                    else
                                    {
                                        bMoveRight = false;
                                        posi_center_data_value = j;

                                        for (qioIdx = posi_center_data_value;
                                             qioIdx < QIOTable.Length;
                                             qioIdx++)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                bMoveRight = true;
                                                break;
                                            }
                                        }
                                        if (!bMoveRight)
                                        {
                                            for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (bMoveRight)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 1); j >= 0; j--)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;
                        // Remainder over code slots: 13 samples and 1 marker give 14 slots, which
                        // is three pairs with 2 left.
                        var nLeftDataCnt = (cur_data_block_size + cur_data_QIO_count) % 4;
                        var nLoopCnt = cur_data_block_size + cur_data_QIO_count - nLeftDataCnt;

                        i = 0;
                        while (i < nLoopCnt)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            QIOCount = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                                QIOCount++;
                            }
                            else
                            {
                                //TempEncodedVector에서 새로운 데이터 불러오기
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;

                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x10;
                                QIOCount++;
                            }
                            else
                            {
                                //TempEncodedVector에서 새로운 데이터 불러오기
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }

                            tempData2 |= (ushort)(curBuf << 5);
                            nFillPosition++;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            // i counts code slots, so a pair holding one marker still advances it
                            // by four.
                            i = i + loopIndex + QIOCount;
                        }

                        if (nLeftDataCnt == 0)
                        {
                            curBuf = 0x210;
                            tempData2 = (ushort)curBuf;
                            tempData = (ushort)curBuf;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            tempData |= (ushort)(curBuf << 5);

                            // Two slots left: the first word holds code 0 and slot 1 (marker or
                            // sample), and the second word is 0x210.
                            if (nLeftDataCnt == 2)
                            {
                                tempData2 = 0x210;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x10;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                curBuf = 0x210;
                                tempData2 = (ushort)curBuf;
                                tempData = (ushort)curBuf;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else
                        {
                            loopIndex = 0;
                            if (nLeftDataCnt == 1)
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x10;
                                }
                                else if (!cur_data_is_difference)
                                {
                                    curBuf = (short)tempData;
                                    tempData |= (ushort)(curBuf << 5);
                                }
                                // The second word, 0x210, ends the stream. The first word holds
                                // code 0, copied into slot 1 outside differential mode when its
                                // mask bit is clear.
                                tempData2 = 0x210;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                // Three slots left: code 0, slot 1 per the mask, code 2, a copy of
                                // code 2 in slot 3 outside differential mode, then the 0x210 end
                                // pair.
                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                loopIndex++;
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition)] == 1)
                                {
                                    curBuf = 0x10;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    loopIndex++;
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }
                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (!cur_data_is_difference)
                                {
                                    curBuf = (short)tempData2;
                                    tempData2 |= (ushort)(curBuf << 5);
                                }

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                curBuf = 0x210;
                                tempData = (ushort)curBuf;
                                tempData2 = (ushort)curBuf;

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }

                        // The cursor moves by the samples consumed in the remainder.
                        Current_temp_IndexInArray += loopIndex;
                    } //QIO 있었을때
                }
            } //if (cur_data_bit_mode == 5) //ADPCM

            // The looked-ahead settings become the current frame's before the middle frames are
            // packed.
            cur_data_block_size = dataA;
            cur_data_selected_table_index = iNextFrameSelectedTableIndex;
            cur_data_bit_mode = iNextFrameBitMode;
            cur_data_is_difference = bNextFrameIsDiffMode;
            cur_data_is_mute_Array = bNextCheckMuteFrameArray;
            cur_data_QIO_count = iNextQIOCount;

            // 중간 프레임
            for (int frameIndex = 1; frameIndex < frameCount - 1; frameIndex++)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                // frameIndex + 1 is at most frameCount - 1, so the look-ahead entry always exists.
                // With exactly two frames this loop does not run.
                dataA = FrameSizeArray[frameIndex + 1];
                iNextFrameSelectedTableIndex = SelectedTableIndexArray[frameIndex + 1];
                iNextFrameBitMode = BitModeArray[frameIndex + 1];
                bNextFrameIsDiffMode = IsDiffArray[frameIndex + 1];
                bNextCheckMuteFrameArray = CheckMuteFrameArray[frameIndex + 1];
                iNextQIOCount = QIOCountInFrameArray[frameIndex + 1];

                // Middle frames write no header word. Between frames, the only mode information is
                // the tag that a short frame writes from GetEncData.
                if (cur_data_bit_mode == 10) //PCM
                {
                    if (cur_data_block_size == 8)
                    {
                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + i];
                            EncodedVector.Add((ushort)curBuf);
                        }
                        Current_temp_IndexInArray += cur_data_block_size;
                    }
                    else if (cur_data_block_size == 6)
                    {
                        // Six-sample frame: the same 0x3FF and tag words as in the first-frame
                        // case, still eight words in total.
                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + i];
                            EncodedVector.Add((ushort)curBuf);
                        }
                        Current_temp_IndexInArray += cur_data_block_size;

                        EncodedVector.Add((ushort)0x3FF);
                        tempData = (ushort)0x0010;
                        curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                        tempData = (ushort)(tempData | (ushort)curBuf);
                        EncodedVector.Add(tempData);
                    }
                }
                else if (cur_data_bit_mode == 4) // ADPCM 4b
                {
                    // 4-bit middle frames mirror the first-frame layouts: full frames of 20 slots,
                    // and short frames of 18 that end in a tag.
                    if (cur_data_QIO_count == 0) // QIO가 없는 경우
                    {
                        if (cur_data_block_size == FrameSize4Bit)
                        {
                            if (cur_data_is_mute_Array && bIsEnableMute)
                            {
                                int nMuteFrameCount = 0;
                                int nMuteDataSize = 0;

                                for (k = frameIndex + 1; k < frameCount - 1; k++)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (!CheckMuteFrameArray[k])
                                    {
                                        break;
                                    }

                                    nMuteFrameCount++;
                                    nMuteDataSize += FrameSizeArray[k];
                                }

                                if (nMuteFrameCount > 0)
                                {
                                    int iMuteNextBitMode = BitModeArray[frameIndex + nMuteFrameCount + 1];
                                    bool bMuteNextIsDiffMode = IsDiffArray[frameIndex + nMuteFrameCount + 1];

                                    for (i = 0; i < 10;)
                                    {
                                        if (cancellationToken.IsCancellationRequested)
                                        {
                                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                        }

                                        curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                        tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                        curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                        curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                        tempData |= (ushort)(curBuf << 4);

                                        curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                        tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                        curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                        curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                        tempData2 |= (ushort)(curBuf << 4);

                                        curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                                        curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                        tempData |= (ushort)((curBuf & 0x03) << 8);
                                        tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                        tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                        tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                        EncodedVector.Add(tempData);
                                        EncodedVector.Add(tempData2);

                                        i += 5;
                                        Current_temp_IndexInArray += 5;
                                    }

                                    curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                    tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                    tempData |= (ushort)(curBuf << 4);

                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                    tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                    curBuf = 0x08;
                                    tempData |= (ushort)((curBuf & 0x03) << 8);
                                    tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                    tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                    tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                    EncodedVector.Add(tempData);
                                    EncodedVector.Add(tempData2);
                                    EncodedVector.Add((ushort)0);

                                    Current_temp_IndexInArray += 3;

                                    EncodedVector.Add((ushort)GetEncData(iMuteNextBitMode, bMuteNextIsDiffMode));

                                    frameIndex += nMuteFrameCount;
                                    nMuteDataSize += cur_data_block_size - 13;
                                    MuteCountVector.Add(nMuteDataSize);
                                    Current_temp_IndexInArray += nMuteDataSize;

                                    cur_data_block_size = FrameSizeArray[frameIndex + 1];
                                    cur_data_selected_table_index = SelectedTableIndexArray[frameIndex + 1];
                                    cur_data_bit_mode = BitModeArray[frameIndex + 1];
                                    cur_data_is_difference = IsDiffArray[frameIndex + 1];
                                    cur_data_is_mute_Array = CheckMuteFrameArray[frameIndex + 1];
                                    cur_data_QIO_count = QIOCountInFrameArray[frameIndex + 1];
                                    continue;
                                }
                            }

                            // Full 20-sample frame without markers: four pairs.
                            for (i = 0; i < cur_data_block_size;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData2 |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                i += 5;
                                Current_temp_IndexInArray += 5;
                            }
                        }
                        else if (cur_data_block_size == FrameSize4Bit - 2)
                        {
                            // 18-sample frame: three pairs, then a tail pair.
                            for (i = 0; i < cur_data_block_size - 3;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData2 |= (ushort)(curBuf << 4);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                i += 5;
                                Current_temp_IndexInArray += 5;
                            }

                            //마지막 3프레임
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            // Tail with three samples, the next frame's tag in bits 4-7 of the
                            // second word, and 0x08 in the fifth-code bits.
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                            tempData2 |= (ushort)(curBuf);

                            curBuf = 0x08;
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += 3;
                        }
                    }
                    else if (cur_data_block_size + cur_data_QIO_count == FrameSize4Bit)
                    {
                        // Middle 4-bit QIO frame of 20 slots. Placement and fill match the
                        // first-frame version, including the early return when no slot is free.
                        int[] QIOTable = { 1, 3, 6, 8, 11, 13, 16, 18 };
                        var QIO_original_index = new int[8];
                        var QIO_shift_index = new int[8];
                        var dataPositionMask = new int[8];

                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;
                        bool bMoveRight;
                        int posi_center_data_value;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            // Only the first seven entries are searched, as in the first-frame
                            // 4-bit case.
                            for (j = 0; j < QIOTable.Length - 1; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;
                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                    else if (dataPositionMask[j - 1] == 0)
                                    {
                                        dataPositionMask[j - 1] = 1;
                                        break;
                                    }
                                    else
                                    {
                                        bMoveRight = false;
                                        posi_center_data_value = j;

                                        for (qioIdx = posi_center_data_value;
                                             qioIdx < QIOTable.Length - 1;
                                             qioIdx++)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                bMoveRight = true;
                                                break;
                                            }
                                        }

                                        if (!bMoveRight)
                                        {
                                            for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (bMoveRight)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // Returning here skips every later frame and the end
                                            // words as well.
                                            return;
                                        }
                                    }
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 2); j >= 0; j--)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;

                        i = 0;
                        // Fill by samples, with 0x08 markers in masked slots 1 and 3.
                        while (i < cur_data_block_size)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }

                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }

                            tempData2 |= (ushort)(curBuf << 4);
                            nFillPosition++;

                            //last check
                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            i += loopIndex;
                        }
                    }
                    else if (cur_data_block_size + cur_data_QIO_count == FrameSize4Bit - 2)
                    {
                        // Middle 4-bit QIO frame of 18 slots; its tail carries the next frame's
                        // tag.
                        int[] QIOTable = { 1, 3, 6, 8, 11, 13, 16, 18 };
                        var QIO_original_index = new int[8];
                        var QIO_shift_index = new int[8];
                        var dataPositionMask = new int[8];

                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;
                        bool bMoveRight;
                        int posi_center_data_value;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;
                        int QIOCount = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            for (j = 0; j < QIOTable.Length - 1; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;
                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                    else if (dataPositionMask[j - 1] == 0)
                                    {
                                        dataPositionMask[j - 1] = 1;
                                        break;
                                    }
                                    else
                                    {
                                        bMoveRight = false;
                                        posi_center_data_value = j;

                                        for (qioIdx = posi_center_data_value;
                                             qioIdx < QIOTable.Length - 1;
                                             qioIdx++)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                bMoveRight = true;
                                                break;
                                            }
                                        }

                                        if (!bMoveRight)
                                        {
                                            for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                            {
                                                if (cancellationToken.IsCancellationRequested)
                                                {
                                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                                }

                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (bMoveRight)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 2); j >= 0; j--)
                                {
                                    if (cancellationToken.IsCancellationRequested)
                                    {
                                        throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                    }

                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;

                        i = 0;
                        // Pairs until three slots remain; i counts samples plus markers.
                        while (i < cur_data_block_size + cur_data_QIO_count - 3)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            QIOCount = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }

                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x08;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }

                            tempData2 |= (ushort)(curBuf << 4);
                            nFillPosition++;

                            //last check
                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            i = i + loopIndex + QIOCount;
                        }

                        loopIndex = 0;

                        // Tail: code 0, slot 1 per the mask, code 2, the tag, and the fixed 0x08.
                        curBuf = TempEncodedVector[Current_temp_IndexInArray];
                        loopIndex++;
                        tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                        if (dataPositionMask[(2 * nFillPosition)] == 1)
                        {
                            curBuf = 0x08;
                        }
                        else
                        {
                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                        }

                        tempData |= (ushort)(curBuf << 4);

                        curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                        loopIndex++;
                        tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                        curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                        tempData2 |= (ushort)(curBuf);

                        curBuf = 0x08;
                        tempData |= (ushort)((curBuf & 0x03) << 8);
                        tempData2 |= (ushort)((curBuf & 0x0C) << 6);

                        tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                        tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                        EncodedVector.Add(tempData);
                        EncodedVector.Add(tempData2);

                        Current_temp_IndexInArray += loopIndex;
                    }
                }
                else if (cur_data_bit_mode == 5) //ADPCM
                {
                    // Middle 5-bit frames without markers: 16 samples in four pairs, or 14 samples
                    // with a tail tag. The 10-sample case is accepted only for the first frame.
                    if (cur_data_QIO_count == 0)
                    {
                        if (cur_data_block_size == FrameSize5Bit)
                        {
                            for (i = 0; i < cur_data_block_size;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                i += 4;
                                Current_temp_IndexInArray += 4;
                            }
                        }
                        else if (cur_data_block_size == FrameSize5Bit - 2)
                        {
                            // 14-sample frame: three pairs, then the tail.
                            for (i = 0; i < cur_data_block_size - 2;)
                            {
                                if (cancellationToken.IsCancellationRequested)
                                {
                                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                                }

                                curBuf = TempEncodedVector[Current_temp_IndexInArray];
                                tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData |= (ushort)(curBuf << 5);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);

                                i += 4;
                                Current_temp_IndexInArray += 4;
                            }

                            //마지막 2프레임
                            tempData = 0x10;
                            // Tail: 0x10, two samples, then the next frame's tag.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                            tempData2 |= (ushort)(curBuf);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += 2;
                        }
                    }
                    else if (cur_data_block_size + cur_data_QIO_count == FrameSize5Bit)
                    {
                        // Middle 5-bit QIO frame of 16 slots.
                        int[] QIOTable = { 1, 3, 5, 7, 9, 11, 13, 15 };
                        var QIO_original_index = new int[8];
                        var QIO_shift_index = new int[8];
                        var dataPositionMask = new int[8];

                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;
                        bool bMoveRight;
                        int posi_center_data_value;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            // All eight entries are searched, as in the first-frame 16-slot case.
                            for (j = 0; j < QIOTable.Length; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;
                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                    else if (dataPositionMask[j - 1] == 0)
                                    {
                                        dataPositionMask[j - 1] = 1;
                                        break;
                                    }
                                    else
                                    {
                                        bMoveRight = false;
                                        posi_center_data_value = j;

                                        for (qioIdx = posi_center_data_value;
                                             qioIdx < QIOTable.Length;
                                             qioIdx++)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                bMoveRight = true;
                                                break;
                                            }
                                        }

                                        if (!bMoveRight)
                                        {
                                            // Left scan, used only when the right scan found
                                            // nothing.
                                            for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                            {
                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (bMoveRight)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            // No free slot: packing stops for the whole stream.
                                            return;
                                        }
                                    }
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 1); j >= 0; j--)
                                {
                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;

                        i = 0;
                        // Fill by samples, with 0x10 markers.
                        while (i < cur_data_block_size)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }

                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x10;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            nFillPosition++;

                            tempData2 |= (ushort)(curBuf << 5);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            i += loopIndex;
                        }
                    }
                    else if (cur_data_block_size + cur_data_QIO_count == FrameSize5Bit - 2)
                    {
                        // Middle 5-bit QIO frame of 14 slots. The table lists eight positions, but
                        // the searches stop after six (positions 1 to 11), matching the three full
                        // pairs before the tail.
                        int[] QIOTable = { 1, 3, 5, 7, 9, 11, 13, 15 };
                        var QIO_original_index = new int[8];
                        var QIO_shift_index = new int[8];
                        var dataPositionMask = new int[8];

                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;
                        bool bMoveRight;
                        int posi_center_data_value;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;
                        int QIOCount = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            // Fixed bound of six entries, so slots 6 and 7 are never claimed in
                            // this frame type.
                            for (j = 0; j < 6; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;
                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                    else if (dataPositionMask[j - 1] == 0)
                                    {
                                        dataPositionMask[j - 1] = 1;
                                        break;
                                    }
                                    else
                                    {
                                        bMoveRight = false;
                                        posi_center_data_value = j;

                                        for (qioIdx = posi_center_data_value; qioIdx < 6; qioIdx++)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                bMoveRight = true;
                                                break;
                                            }
                                        }

                                        if (!bMoveRight)
                                        {
                                            for (qioIdx = (posi_center_data_value - 1); qioIdx >= 0; qioIdx--)
                                            {
                                                if (dataPositionMask[qioIdx] == 0)
                                                {
                                                    dataPositionMask[qioIdx] = 1;
                                                    bMoveRight = true;
                                                    break;
                                                }
                                            }
                                        }

                                        if (bMoveRight)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = 5; j >= 0; j--)
                                {
                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;

                        i = 0;
                        // Until two slots remain for the tail.
                        while (i < cur_data_block_size + cur_data_QIO_count - 2)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            QIOCount = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }

                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x10;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            nFillPosition++;

                            tempData2 |= (ushort)(curBuf << 5);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            i = i + loopIndex + QIOCount;
                        }

                        tempData = 0x10;
                        loopIndex = 0;

                        // Tail: 0x10 lead, two samples, the next frame's tag; the mask is not
                        // consulted.
                        curBuf = TempEncodedVector[Current_temp_IndexInArray];
                        loopIndex++;
                        curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                        tempData |= (ushort)(curBuf << 5);

                        curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                        loopIndex++;
                        tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                        curBuf = GetEncData(iNextFrameBitMode, bNextFrameIsDiffMode);
                        tempData2 |= (ushort)(curBuf);

                        tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                        tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                        EncodedVector.Add(tempData);
                        EncodedVector.Add(tempData2);

                        Current_temp_IndexInArray += loopIndex;
                    }
                }

                // Advance to the next frame's settings.
                cur_data_block_size = dataA;
                cur_data_selected_table_index = iNextFrameSelectedTableIndex;
                cur_data_bit_mode = iNextFrameBitMode;
                cur_data_is_difference = bNextFrameIsDiffMode;
                cur_data_is_mute_Array = bNextCheckMuteFrameArray;
                cur_data_QIO_count = iNextQIOCount;
            }

            // 마지막 프레임
            if (frameCount >= 2)
            {
                // Last PCM frame: its samples, then 0x3FF and 0x000 end the stream, with no header
                // word.
                if (cur_data_bit_mode == 10) //PCM
                {
                    for (i = 0; i < cur_data_block_size; i++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        curBuf = TempEncodedVector[Current_temp_IndexInArray + i];
                        EncodedVector.Add((ushort)curBuf);
                    }

                    EncodedVector.Add((ushort)0x03FF);
                    EncodedVector.Add((ushort)0x000);
                }
                else if (cur_data_bit_mode == 4) // ADPCM 4b
                {
                    // Last 4-bit frame without markers: the same remainder handling as a
                    // single-frame stream, ending with 0x88 words.
                    if (cur_data_QIO_count == 0) // QIO가 없는 경우
                    {
                        // For example, 18 samples give 3 left over, with 15 packed in three pairs.
                        var nLeftDataCnt = cur_data_block_size % 5;
                        var nLoopCnt = cur_data_block_size - nLeftDataCnt;

                        for (i = 0; i < nLoopCnt;)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData2 |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 4];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            i += 5;
                            Current_temp_IndexInArray += 5;
                        }

                        // Exact fit: append the 0x88 end pair.
                        if (nLeftDataCnt == 0)
                        {
                            var endData = 0x88;
                            tempData2 = (ushort)endData;
                            tempData = (ushort)endData;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            // Two left: the second word is 0x88.
                            if (nLeftDataCnt == 2)
                            {
                                tempData2 = 0x88;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                tempData2 |= (ushort)(curBuf << 4);

                                if (cur_data_is_difference)
                                {
                                    curBuf = 0;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                    tempData |= (ushort)((curBuf & 0x03) << 8);
                                    tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                }

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                var endData = 0x88;
                                tempData2 = (ushort)endData;
                                tempData = (ushort)endData;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else if (nLeftDataCnt == 1)
                        {
                            // One left: its code fills slots 0 and 1, and the second word is 0x88.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = (short)tempData;
                            tempData |= (ushort)(curBuf << 4);

                            tempData2 = 0x88;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else
                        {
                            // Three left: codes 0 to 2, a copy of code 2 outside differential
                            // mode, then the end pair.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData2;
                                tempData2 |= (ushort)(curBuf << 4);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            }
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            int usEndData = 0x88;
                            tempData2 = (ushort)usEndData;
                            tempData = (ushort)usEndData;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                    }
                    else // QIO가 있는 경우
                    {
                        // Last 4-bit QIO frame with a seven-slot table, but a different placement
                        // rule. j = 0 claims slot 0; any other j claims the highest free slot,
                        // scanning down from the end. There is no early return.
                        var QIOTable = new int[] { 1, 3, 6, 8, 11, 13, 16 };
                        var QIO_original_index = new int[7];
                        var QIO_shift_index = new int[7];
                        var dataPositionMask = new int[7];
                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;
                        int QIOCount = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            for (j = 0; j < QIOTable.Length; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;

                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                    }
                                    else
                                    {
                                        for (qioIdx = (QIOTable.Length - 1); qioIdx >= 0; qioIdx--)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 1); j >= 0; j--)
                                {
                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;
                        // Remainder over code slots, markers included.
                        var nLeftDataCnt = (cur_data_block_size + cur_data_QIO_count) % 5;
                        var nLoopCnt = cur_data_block_size + cur_data_QIO_count - nLeftDataCnt;

                        i = 0;
                        while (i < nLoopCnt)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            QIOCount = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x08;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData2 |= (ushort)(curBuf << 4);
                            nFillPosition++;

                            //last checked
                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            tempData |= (ushort)((curBuf & 0x03) << 8);
                            tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            i = i + loopIndex + QIOCount;
                        }

                        if (nLeftDataCnt == 0)
                        {
                            var endData = 0x88;
                            tempData2 = (ushort)endData;
                            tempData = (ushort)endData;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData |= (ushort)(curBuf << 4);

                            if (nLeftDataCnt == 2)
                            {
                                tempData2 = 0x88;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                                // Same fourth-pair guard as for the other seven-entry mask: entry
                                // 7 does not exist.
                                if (nFillPosition < 3)
                                {
                                    if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                    {
                                        curBuf = 0x08;
                                    }
                                    else
                                    {
                                        curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                        curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                    }
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                }
                                tempData2 |= (ushort)(curBuf << 4);

                                if (cur_data_is_difference)
                                {
                                    curBuf = 0;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                                    tempData |= (ushort)((curBuf & 0x03) << 8);
                                    tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                                }

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                var endData = 0x88;
                                tempData2 = (ushort)endData;
                                tempData = (ushort)endData;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else if (nLeftDataCnt == 1)
                        {
                            // One slot left: slot 1 holds the marker or a copy of code 0; the
                            // second word is 0x88.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = (short)tempData;
                            }
                            tempData |= (ushort)(curBuf << 4);

                            tempData2 = 0x88;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else
                        {
                            // Three slots left: code 0, slot 1 per the mask, code 2 read without
                            // advancing loopIndex, a copy of code 2 outside differential mode,
                            // then the 0x88 end pair.
                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x08;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);
                            }
                            tempData |= (ushort)(curBuf << 4);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x0F) | 0x08 : curBuf & 0x0F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData2;
                                tempData2 |= (ushort)(curBuf << 4);
                                tempData |= (ushort)((curBuf & 0x03) << 8);
                                tempData2 |= (ushort)((curBuf & 0x0C) << 6);
                            }
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            int usEndData = 0x88;
                            tempData2 = (ushort)usEndData;
                            tempData = (ushort)usEndData;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                    }
                }
                else //ADPCM 5b
                {
                    // Last 5-bit frame without markers: groups of four, a remainder, then 0x210
                    // end words.
                    if (cur_data_QIO_count == 0) // QIO가 없는 경우
                    {
                        // For example, 14 samples give three pairs and 2 left over.
                        var nLeftDataCnt = cur_data_block_size % 4;
                        var nLoopCnt = cur_data_block_size - nLeftDataCnt;

                        for (i = 0; i < nLoopCnt;)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData2 |= (ushort)(curBuf << 5);

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            i += 4;
                            Current_temp_IndexInArray += 4;
                        }

                        // Exact fit: append the 0x210 end pair.
                        if (nLeftDataCnt == 0)
                        {
                            curBuf = 0x210;
                            tempData2 = (ushort)curBuf;
                            tempData = (ushort)curBuf;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            if (nLeftDataCnt == 2)
                            {
                                curBuf = 0x210;
                                tempData2 = (ushort)curBuf;

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                curBuf = TempEncodedVector[Current_temp_IndexInArray + 3];
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                curBuf = 0x210;
                                tempData2 = (ushort)curBuf;
                                tempData = (ushort)curBuf;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else if (nLeftDataCnt == 1)
                        {
                            // One left: its code is repeated into slot 1 outside differential
                            // mode; the second word is 0x210.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData;
                                tempData |= (ushort)(curBuf << 5);
                            }
                            tempData2 = 0x210;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else
                        {
                            // Three left: codes 0 to 2, a copy of code 2 outside differential
                            // mode, then the 0x210 end pair.
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 1];
                            curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + 2];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData2;
                                tempData2 |= (ushort)(curBuf << 5);
                            }

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                            curBuf = 0x210;
                            tempData = (ushort)curBuf;
                            tempData2 = (ushort)curBuf;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                    }
                    else // QIO가 있는 경우
                    {
                        // Last 5-bit QIO frame. j = 0 claims slot 0; otherwise it scans from slot
                        // j downward, so a shifted position of 4 (j = 2) tries positions 5, 3 and
                        // then 1. If all are taken nothing is marked, and the method does not
                        // return early.
                        var QIOTable = new int[] { 1, 3, 5, 7, 9, 11, 13, 15 };
                        var QIO_original_index = new int[8];
                        var QIO_shift_index = new int[8];
                        var dataPositionMask = new int[8];

                        int loopIndex = 0;

                        int qioIdx;
                        bool bFoundPos;

                        int nFillPosition = 0;
                        int nQIOIndex = 0;
                        int QIOCount = 0;

                        for (i = 0; i < cur_data_block_size; i++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (voiceData.QIOVector[Current_temp_IndexInArray + i])
                            {
                                QIO_original_index[nQIOIndex] = i;
                                nQIOIndex++;
                            }
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            QIO_shift_index[k] = QIO_original_index[k] + k;
                        }

                        for (k = 0; k < cur_data_QIO_count; k++)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            bFoundPos = false;

                            for (j = 0; j < QIOTable.Length; j++)
                            {
                                if (QIO_shift_index[k] <= QIOTable[j])
                                {
                                    bFoundPos = true;

                                    if (j == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                    }
                                    else
                                    {
                                        for (qioIdx = j; qioIdx >= 0; qioIdx--)
                                        {
                                            if (dataPositionMask[qioIdx] == 0)
                                            {
                                                dataPositionMask[qioIdx] = 1;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                                }
                            }

                            if (!bFoundPos)
                            {
                                for (j = (QIOTable.Length - 1); j >= 0; j--)
                                {
                                    if (dataPositionMask[j] == 0)
                                    {
                                        dataPositionMask[j] = 1;
                                        break;
                                    }
                                }
                            }
                        }

                        loopIndex = 0;
                        nFillPosition = 0;
                        // 13 samples and 1 marker make 14 slots: three pairs with 2 left.
                        var nLeftDataCnt = (cur_data_block_size + cur_data_QIO_count) % 4;
                        var nLoopCnt = cur_data_block_size + cur_data_QIO_count - nLeftDataCnt;

                        i = 0;
                        while (i < nLoopCnt)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            loopIndex = 0;
                            QIOCount = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            loopIndex++;
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                            {
                                curBuf = 0x10;
                                QIOCount++;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            tempData2 |= (ushort)(curBuf << 5);
                            nFillPosition++;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);

                            Current_temp_IndexInArray += loopIndex;
                            i = i + loopIndex + QIOCount;
                        }

                        if (nLeftDataCnt == 0)
                        {
                            curBuf = 0x210;
                            tempData2 = (ushort)curBuf;
                            tempData = (ushort)curBuf;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else if (nLeftDataCnt % 2 == 0)
                        {
                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            tempData |= (ushort)(curBuf << 5);

                            if (nLeftDataCnt == 2)
                            {
                                tempData2 = 0x210;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);

                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                                if (dataPositionMask[(2 * nFillPosition) + 1] == 1)
                                {
                                    curBuf = 0x10;
                                }
                                else
                                {
                                    curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                    curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                                }
                                tempData2 |= (ushort)(curBuf << 5);

                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                                curBuf = 0x210;
                                tempData2 = (ushort)curBuf;
                                tempData = (ushort)curBuf;
                                tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                                tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                                EncodedVector.Add(tempData);
                                EncodedVector.Add(tempData2);
                            }
                        }
                        else if (nLeftDataCnt == 1)
                        {
                            // If the cursor has reached the end of TempEncodedVector, the last
                            // code is reused instead of reading past the end.
                            curBuf = Current_temp_IndexInArray >= TempEncodedVector.Count
                                         ? TempEncodedVector[TempEncodedVector.Count - 1]
                                         : TempEncodedVector[Current_temp_IndexInArray];
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            // The mask index is bounds-checked before it is read.
                            if ((2 * nFillPosition) < dataPositionMask.Length && dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                            }
                            else if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData;
                                tempData |= (ushort)(curBuf << 5);
                            }
                            tempData2 = 0x210;
                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                        else
                        {
                            // Three slots left: code 0, slot 1 per the mask, code 2, an optional
                            // copy, then the 0x210 end pair.
                            loopIndex = 0;
                            curBuf = TempEncodedVector[Current_temp_IndexInArray];
                            loopIndex++;
                            tempData = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (dataPositionMask[(2 * nFillPosition)] == 1)
                            {
                                curBuf = 0x10;
                            }
                            else
                            {
                                curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                                loopIndex++;
                                curBuf = (short)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);
                            }
                            tempData |= (ushort)(curBuf << 5);

                            curBuf = TempEncodedVector[Current_temp_IndexInArray + loopIndex];
                            tempData2 = (ushort)(curBuf < 0 ? (-curBuf & 0x1F) | 0x10 : curBuf & 0x1F);

                            if (!cur_data_is_difference)
                            {
                                curBuf = (short)tempData2;
                                tempData2 |= (ushort)(curBuf << 5);
                            }

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                            curBuf = 0x210;
                            tempData = (ushort)curBuf;
                            tempData2 = (ushort)curBuf;

                            tempData |= (ushort)((cur_data_selected_table_index & 0x07) << 10);
                            tempData2 |= (ushort)((cur_data_selected_table_index & 0x38) << 7);
                            EncodedVector.Add(tempData);
                            EncodedVector.Add(tempData2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Quantizes a difference to a signed code. It picks the first level whose threshold, in
        /// row iScalerIndex of the selected Scale table, exceeds the magnitude, caps the result at
        /// the top level, and applies the sign of the input. bitMode 5 reads ScalerD5 or ScalerND5;
        /// any other value reads ScalerD4 or ScalerND4. For a row starting 3, 8, 14, a difference
        /// of -10 returns -2 and a difference of 2 returns 0.
        /// </summary>
        private static short OptimumValueD(short value, int iScalerIndex, int bitMode, bool differential, System.Threading.CancellationToken cancellationToken)
        {
            short dif = 0;
            var found = false;
            // Levels per row: 16 for 5-bit and 8 otherwise, so codes span -15 to 15 or -7 to 7.
            short dimentionSize = (short)(bitMode == 5 ? FrameSize5Bit : 8);
            var scaleTable = bitMode == 5
                                 ? differential ? Scale.ScalerD5 : Scale.ScalerND5
                                 : differential ? Scale.ScalerD4 : Scale.ScalerND4;
            // Thresholds are compared against the magnitude; the sign is handled separately
            // afterwards.
            var temp = value < 0 ? (short)-value : value;

            // Linear scan that stops at the first threshold above the magnitude.
            while (!found && dif < dimentionSize)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                if (temp < scaleTable[iScalerIndex, dif])
                {
                    found = true;
                }
                else
                {
                    dif++;
                }
            }
            // No threshold exceeded the magnitude, so dif equals the level count and is pulled
            // back to the top level: 15 for 5-bit.
            if (!found)
            {
                dif--;
            }

            // The sign is restored. A zero level stays 0 whatever the input's sign, which is why
            // negative zero never appears as a code.
            if (value < 0)
            {
                dif = (short)-dif;
            }

            return dif;
        }

        /// <summary>
        /// Splits the samples into consecutive frames starting at sample 0. Each frame is encoded
        /// through ForceNextFrameIntoEncodeD5, and its codes, reconstruction and settings are
        /// appended to the shared lists. Returns the number of frames. Each frame must be appended
        /// before the next one is encoded, because the next frame's predictor reads DecodedVector.
        /// </summary>
        private int CalculateAD5FrameData(System.Threading.CancellationToken cancellationToken)
        {
            int nCurFrameNo = 0;

            // Starting values. nPrevBitMode and bPrevDiffMode are passed by reference and are set
            // to 5 and true for every frame that has samples.
            int nPrevFrameSize = 5;
            int nPrevBitMode = 5;
            bool bPrevDiffMode = true;

            int dataNo = 0;
            int nPrevSCALARNo;
            // Each call made while dataNo is inside the data covers at least one sample, so dataNo
            // strictly increases and the loop always ends.
            while (dataNo < voiceData.PCM10BitVector.Length)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }

                int cur_data_block_size;

                // The table index arrives as the return value, the frame length through the out
                // argument, and the mode through the ref arguments.
                nPrevSCALARNo = ForceNextFrameIntoEncodeD5(dataNo, out cur_data_block_size, ref nPrevBitMode, ref bPrevDiffMode, true, cancellationToken);

                if (nPrevBitMode < 0) //new Encoding
                {
                    if (nPrevFrameSize == 5 && nCurFrameNo != 1)
                    {
                        nPrevSCALARNo = ForceNextFrameIntoEncodeD5(dataNo, out cur_data_block_size, ref nPrevBitMode, ref bPrevDiffMode, true, cancellationToken);
                    }
                    else
                    {
                        var prevblockSize = FrameSizeArray[nCurFrameNo - 1];
                        FrameSizeArray[nCurFrameNo - 1] = prevblockSize - 2;

                        var TempEncodedVectorBlockEnd = TempEncodedVector.Count - 1;

                        TempEncodedVector.RemoveRange(TempEncodedVectorBlockEnd - 1, 2);

                        var DecodedVectorBlockEnd = DecodedVector.Count - 1;
                        DecodedVector.RemoveRange(DecodedVectorBlockEnd - 1, 2);
                        dataNo -= 2;

                        nPrevSCALARNo = ForceNextFrameIntoEncodeD5(dataNo, out cur_data_block_size, ref nPrevBitMode, ref bPrevDiffMode, true, cancellationToken);
                    }

                    var prevframe_blocksize = cur_data_block_size;
                    var prevframe_selectedtableindex = nPrevSCALARNo;
                    nPrevFrameSize = nPrevBitMode;
                    var prevframe_isdiffmode = bPrevDiffMode;
                    nCurFrameNo++;

                    FrameSizeArray.Add(prevframe_blocksize);
                    SelectedTableIndexArray.Add(prevframe_selectedtableindex);
                    BitModeArray.Add(nPrevFrameSize);
                    IsDiffArray.Add(prevframe_isdiffmode);

                    short[] encodedT = this.d5encoded;
                    short[] decodedT = this.d5decoded;
                    this.nd5encoded = null;
                    this.nd5decoded = null;

                    for (int k = 0; k < prevframe_blocksize; k++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        TempEncodedVector.Add(encodedT[k]);
                        DecodedVector.Add(decodedT[k]);
                    }
                }
                else
                {
                    // Records this frame's length, table index, bit mode and differential flag.
                    // The mute flag and QIO count were already appended inside
                    // ForceNextFrameIntoEncodeD5.
                    var prevframe_blocksize = cur_data_block_size;
                    var prevframe_selectedtableindex = nPrevSCALARNo;
                    nPrevFrameSize = nPrevBitMode;
                    var prevframe_isdiffmode = bPrevDiffMode;
                    nCurFrameNo++;

                    FrameSizeArray.Add(prevframe_blocksize);
                    SelectedTableIndexArray.Add(prevframe_selectedtableindex);
                    BitModeArray.Add(nPrevFrameSize);
                    IsDiffArray.Add(prevframe_isdiffmode);

                    // d5encoded and d5decoded hold only this frame; they are copied out here
                    // before the next call replaces them.
                    short[] encodedT = this.d5encoded;
                    short[] decodedT = this.d5decoded;
                    this.nd5encoded = null;
                    this.nd5decoded = null;

                    // Appending in frame order keeps TempEncodedVector and DecodedVector indexed
                    // by sample number.
                    for (int k = 0; k < prevframe_blocksize; k++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        TempEncodedVector.Add(encodedT[k]);
                        DecodedVector.Add(decodedT[k]);
                    }
                }
                // Step past the samples this frame used.
                dataNo += cur_data_block_size;
            }
            return nCurFrameNo;
        }

        /// <summary>
        /// Chooses how many samples starting at startIndex form the next frame and encodes them
        /// with ForceIntoEncodeD5. With bHasQIOData true, each flagged sample needs an extra code
        /// slot, so samples plus flags are capped at 16. Returns the chosen table index, sets
        /// frameSize to the sample count, and sets bitMode to 5 and differential to true. With no
        /// samples left it returns -1 with frameSize 0 and touches neither the mode arguments nor
        /// the lists.
        /// </summary>
        private int ForceNextFrameIntoEncodeD5(int startIndex, out int frameSize, ref int bitMode, ref bool differential, bool bHasQIOData, System.Threading.CancellationToken cancellationToken)
        {
            int result = -1;
            int total_block_size;

            int dataLength = this.voiceData.PCM10BitVector.Length;

            int nCurDataOffset = 0;

            if (!bHasQIOData)
            {
                if (startIndex + FrameSize5Bit < dataLength)
                {
                    total_block_size = FrameSize5Bit;
                }
                else if (startIndex < dataLength)
                {
                    total_block_size = dataLength - startIndex;
                }
                else
                {
                    total_block_size = 0;
                }

                if (total_block_size > 0)
                {
                    this.d5encoded = new short[total_block_size];
                    this.d5decoded = new short[total_block_size];
                    result = this.ForceIntoEncodeD5(startIndex, total_block_size, ref this.d5encoded, ref this.d5decoded, cancellationToken);
                    bitMode = 5;
                    differential = true;
                    this.CheckMuteFrameArray.Add(false);
                }

                frameSize = total_block_size;
            }
            else
            {
                // QIO_Count_Data counts flagged samples and QIO_Count_Total counts the samples
                // taken.
                short QIO_Count_Data = 0;
                short QIO_Count_Total = 0;

                // More than 16 samples remain: stop once samples plus flags reach 16. Flags never
                // outnumber samples, so a frame holds 8 to 16 samples; eight flagged samples in a
                // row give 8 samples and 8 markers.
                if (startIndex + FrameSize5Bit < dataLength)
                {
                    for (int j = 0; j < FrameSize5Bit; j++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        QIO_Count_Total++;

                        if (voiceData.QIOVector[startIndex + j])
                        {
                            QIO_Count_Data++;
                        }

                        if ((QIO_Count_Data + QIO_Count_Total) >= FrameSize5Bit)
                        {
                            break;
                        }
                    }

                    // QIO detected out of frame len. to prev frame
                    if (QIO_Count_Data + QIO_Count_Total > FrameSize5Bit && voiceData.QIOVector[(startIndex + QIO_Count_Total) - 1])
                    {
                        // A flagged sample that pushed the count to 17 has no room for its marker.
                        // Its flag moves to the nearest earlier unflagged sample in the frame, and
                        // the sample itself is left for the next frame. For example, with 7 flags
                        // among the first 8 samples and a flagged ninth, the flag moves to the one
                        // unflagged sample, and the frame keeps 8 samples and 8 flags.
                        voiceData.QIOVector[(startIndex + QIO_Count_Total) - 1] = false;

                        for (int k = ((startIndex + QIO_Count_Total) - 2); k >= startIndex; k--)
                        {
                            if (cancellationToken.IsCancellationRequested)
                            {
                                throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                            }

                            if (!voiceData.QIOVector[k])
                            {
                                voiceData.QIOVector[k] = true;
                                break;
                            }
                        }
                        // Drops the sample whose flag was cleared, bringing the sum back to 16.
                        QIO_Count_Total--;
                    }

                    // The frame length is the sample count after that adjustment.
                    nCurDataOffset = QIO_Count_Total;
                }
                else if (startIndex < dataLength)
                {
                    // 16 or fewer samples remain: count to the end, still stopping if samples plus
                    // flags reach 16, with no flag adjustment. Ten samples with one flag give a
                    // 10-sample frame with one marker.
                    for (int k = 0; k < dataLength - startIndex; k++)
                    {
                        if (cancellationToken.IsCancellationRequested)
                        {
                            throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                        }

                        QIO_Count_Total++;

                        if (voiceData.QIOVector[startIndex + k])
                        {
                            QIO_Count_Data++;
                        }

                        if ((QIO_Count_Data + QIO_Count_Total) >= FrameSize5Bit)
                        {
                            break;
                        }
                    }

                    nCurDataOffset = QIO_Count_Total;
                }
                else
                {
                    nCurDataOffset = 0;
                }

                // Fresh arrays for each frame, sized to the samples chosen, so copies already
                // taken by CalculateAD5FrameData are never overwritten.
                if (nCurDataOffset > 0)
                {
                    this.d5encoded = new short[nCurDataOffset];
                    this.d5decoded = new short[nCurDataOffset];
                    result = this.ForceIntoEncodeD5(startIndex, nCurDataOffset, ref this.d5encoded, ref this.d5decoded, cancellationToken);
                    bitMode = 5;
                    differential = true;
                    this.CheckMuteFrameArray.Add(false);
                    // The flag count becomes this frame's marker count for the packer; this is the
                    // path that fills QIOCountInFrameArray.
                    this.QIOCountInFrameArray.Add(QIO_Count_Data);
                }

                frameSize = nCurDataOffset;
            }
            return result;
        }

        #region "IDisposable Implements"
        /// <summary>
        /// dispose 메서드에서 관리되지 않는 자원을 해제한다.
        /// </summary>
        protected virtual void Cleanup()
        {
            // Drops the references to the per-frame scratch arrays. Together with releasing the
            // lists below, this leaves the instance unable to encode again.
            if (this.d4encoded != null)
            {
                this.d4encoded = null;
            }
            if (this.nd4encoded != null)
            {
                this.nd4encoded = null;
            }
            if (this.d5encoded != null)
            {
                this.d5encoded = null;
            }
            if (this.nd5encoded != null)
            {
                this.nd5encoded = null;
            }
            if (this.d4decoded != null)
            {
                this.d4decoded = null;
            }
            if (this.nd4decoded != null)
            {
                this.nd4decoded = null;
            }
            if (this.d5decoded != null)
            {
                this.d5decoded = null;
            }
            if (this.nd5decoded != null)
            {
                this.nd5decoded = null;
            }
            if (this.PCModeFrame != null)
            {
                this.PCModeFrame = null;
            }

            // Empties and then releases each list, so a later MakeAD5 or MakeAD call on this
            // instance throws NullReferenceException at its first Clear.
            if (this.EncodedVector != null)
            {
                this.EncodedVector.Clear();
                this.EncodedVector = null;
            }
            if (this.MuteCountVector != null)
            {
                this.MuteCountVector.Clear();
                this.MuteCountVector = null;
            }
            if (this.TempEncodedVector != null)
            {
                this.TempEncodedVector.Clear();
                this.TempEncodedVector = null;
            }
            if (this.DecodedVector != null)
            {
                this.DecodedVector.Clear();
                this.DecodedVector = null;
            }
            if (this.FrameSizeArray != null)
            {
                this.FrameSizeArray.Clear();
                this.FrameSizeArray = null;
            }
            if (this.SelectedTableIndexArray != null)
            {
                this.SelectedTableIndexArray.Clear();
                this.SelectedTableIndexArray = null;
            }
            if (this.BitModeArray != null)
            {
                this.BitModeArray.Clear();
                this.BitModeArray = null;
            }
            if (this.IsDiffArray != null)
            {
                this.IsDiffArray.Clear();
                this.IsDiffArray = null;
            }
            if (this.CheckMuteFrameArray != null)
            {
                this.CheckMuteFrameArray.Clear();
                this.CheckMuteFrameArray = null;
            }
            if (this.QIOCountInFrameArray != null)
            {
                this.QIOCountInFrameArray.Clear();
                this.QIOCountInFrameArray = null;

            }
        }

        /// <summary>
        /// <see langword="true"/>면 Dispose되었음을 의미한다.
        /// </summary>
        protected bool Disposed
        {
            get
            {
                // Locks on the instance itself, the same lock Dispose takes, so a read that
                // follows Dispose sees the flag it set.
                lock (this)
                {
                    return this.m_Disposed;
                }
            }
        }

        #endregion

        #region "IDisposable Implements"
        /// <summary>
        /// 리소스를 해제한다.
        /// </summary>
        /// <remarks>
        /// dispose 메서드에서 상속된 인스턴스에서 모든 관리되지 않는 리소스를 삭제하고,
        /// 모든 관리되는 리소스에 있는 Dispose 메서드를 호출합니다.
        /// </remarks>
        public void Dispose()
        {
            // Runs Cleanup at most once under lock(this), marks the instance disposed, and removes
            // it from the finalization queue.
            lock (this)
            {
                if (!this.m_Disposed)
                {
                    this.Cleanup();

                    // release 가 완료되었고, dispose가 되었음을 알리고,
                    // GC에 소멸자 call 하지 말라고 요청한다.
                    this.m_Disposed = true;
                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// 기본 소멸자
        /// </summary>
        ~CNY5_AD5_5BitDND()
        {
            // Reached only when Dispose was never called, because Dispose suppresses finalization.
            this.Cleanup();
        }
        #endregion 

        /// <summary>
        /// Maps the next frame's mode to the tag that short frames write into their final word and
        /// that six-sample PCM frames combine with 0x0010. 4-bit gives 0xA0 or 0x20, 5-bit gives
        /// 0xE0 or 0x60, and anything else gives 0xC0, the PCM header value. Every tag has zero low
        /// five bits, so it fits above a 5-bit or 4-bit code in the same word.
        /// </summary>
        private static short GetEncData(int iNextFrameBitMode, bool bNextFrameIsDiffMode)
        {
            switch (iNextFrameBitMode)
            {
                case 4:
                    return (short)(bNextFrameIsDiffMode ? 0xA0 : 0x20);
                case 5:
                    return (short)(bNextFrameIsDiffMode ? 0xE0 : 0x60);
                default:
                    // Any mode other than 4 or 5, such as 10 for PCM, maps to 0xC0.
                    return (short)0xC0;
            }
        }
    }
}
