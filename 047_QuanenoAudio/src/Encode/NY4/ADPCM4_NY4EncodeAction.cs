/*
 * Runs the 4-bit ADPCM search for an NY4 encode. Get4BitSortedEE encodes the 9-bit samples twice:
 * once predicting each frame from the previous frame's last decoded sample, and once measuring
 * every sample against the fixed value 256. In each pass it picks, per frame, the scale table with
 * the least squared error. The pass with the smaller trimmed error total wins, and its codes,
 * decoded samples, table choices, mute flags and error-sorted frame list are stored on the shared
 * encoder object with the mode flag. SortedEE then estimates the encoded size from the winning
 * code count and derives ForcedToPCMFrameCount from it.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Audio.Encode.NY4
{
    // 4bit encode class
    internal class ADPCM4_NY4EncodeAction : AbstractNY4EncodeAction
    {
        // Encode function(4bit ver.)
        internal override void SortedEE(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, CNY4CBR_4BitDND_5BitDND_Mute_PCM.NY4EncodeParameter parameter, System.Threading.CancellationToken cancellationToken, IProgressHandler handler)
        {
            // The search reports into 0..99 of the caller's range, and 100 is sent once the size
            // estimate is done. The returned flag is true when the predicted (differential) pass
            // won and false when the pass measured against 256 won.
            source.IsDifferentialMode = Get4BitSortedEE(source, parameter.FrameSize, parameter.EnableQIO, cancellationToken, new RangeProgressHandler(handler, 0, 99));

            // Calculate the size of the encoded voice part
            int tempEncodeSampling = source.TempEncodedVector.Count / parameter.FrameSize * 6;
            // Every frame, including a final partial one, adds 6 to the size. With FrameSize 32
            // and 100 codes, 100 / 32 = 3 full frames give 18, and the remainder 4 adds another 6,
            // for 24.
            if (source.TempEncodedVector.Count % parameter.FrameSize != 0)
            {
                tempEncodeSampling += 6;
            }

            // Size of the new encode file
            int new_size = 14 + source.TempEncodedVector.Count * 4 + tempEncodeSampling;

            // Calculate how many frames you can force PCM
            int original_filesize = 0;
            // The reference size is the sample count times a constant chosen by frame size,
            // truncated by the cast. For example, 1000 samples at frame size 32 give (int)5156.25
            // = 5156. Any other frame size leaves the reference at 0, so reserved becomes
            // negative.
            switch (parameter.FrameSize)
            {
                case 16:
                    original_filesize = (int)(source.voiceData.PCM9bitVector.Count * 5.3125d);
                    break;
                case 32:
                    original_filesize = (int)(source.voiceData.PCM9bitVector.Count * 5.15625d);
                    break;
                case 64:
                    original_filesize = (int)(source.voiceData.PCM9bitVector.Count * 5.078125d);
                    break;
                default:
                    break;
            }
            // reserved can be negative. Traced through the next statement with FrameSize 32 and
            // reserved 38720: the quotient is 10. FactorIndex 5 gives 10 × 35 / log13(5) ≈ 557.8,
            // which truncates to 557. The index-12 term gives 10 × 36.13, which truncates to 361,
            // so the result is 196 frames. EncodingFactorConverter gives indices 5 to 12 for the
            // factors that use this class.
            int reserved = original_filesize - new_size;
            // Frames that may be sent as raw PCM scale with how much smaller the ADPCM output is
            // than the reference size. Subtracting the same term at index 12 makes the count 0 for
            // the highest factor. The division is in floating point, so the quotient
            // is scaled before truncation.
            source.ForcedToPCMFrameCount = (int)((reserved / (121d * parameter.FrameSize)) * (35 / Math.Log(parameter.FactorIndex, 13))) - (int)((reserved / (121d * parameter.FrameSize)) * (35 / Math.Log(12, 13)));

            handler.ProgressChange(100);
        }

        #region Protected Methods
        /// <summary>
        /// Each read builds a new 4-bit synthesizer, with QIO here and without QIO in the property
        /// below; Compress picks one by EnableQIO.
        /// </summary>
        protected override AbstractSynthesize Synthesize_With_QIO_Element
        {
            get { return new Synthesize4BitWithQIO(); }
        }

        protected override AbstractSynthesize Synthesize_Without_QIO_Element
        {
            get { return new Synthesize4BitWithoutQIO(); }
        }

        #endregion

        #region Other Private Methods

        /// <summary>
        /// 4bit encode function
        /// </summary>
        private bool Get4BitSortedEE(CNY4CBR_4BitDND_5BitDND_Mute_PCM source, int FRAME_SIZE, bool bIsEnableQIO, System.Threading.CancellationToken cancellationToken, IProgressHandler handler)
        {
            // Holds the chosen mode, true for the differential pass and false for the pass against
            // 256; SortedEE stores it in IsDifferentialMode.
            bool has_error;

            // Derivative comparison array
            List<FrameInfo> EEArrayDifferential = new List<FrameInfo>();
            // Every working list exists twice, one per pass. Only the winning pass's lists are
            // attached to source at the end, and the other pass's lists are cleared.
            List<FrameInfo> EEArrayWithoutDifferential = new List<FrameInfo>();

            // Encode array
            List<ushort> encodedVectorDifferential = new List<ushort>();
            List<ushort> encodedVectorWithoutDifferential = new List<ushort>();

            // Decode array
            List<short> decodedVectorDifferential = new List<short>();
            List<short> decodedVectorWithoutDifferential = new List<short>();

            // Voice data buffer during encoding
            List<int> TempSelectedTableIndexArrayDifferential = new List<int>();
            List<int> TempSelectedTableIndexArrayWithoutDifferential = new List<int>();

            // Flag for forcibly PCMed muted frames
            List<bool> TempMuteFlagArrayDifferential = new List<bool>();
            List<bool> TempMuteFlagArrayWithoutDifferential = new List<bool>();

            double tempSumEEValueDifferential = 0d;
            double tempSumEEValueWithoutDifferential = 0d;
            double temp_ee;
            // Squared error per table for the current frame, sized for the 64 tables the
            // differential pass tries.
            double[] temp_ee_array = new double[64];

            // Allocate mex frame size area
            int count;
            // count is the frame length: FRAME_SIZE, or the whole input when it is shorter. The
            // buffers below are sized from this first count, and later shorter frames use only
            // their leading entries.
            long remain = source.voiceData.PCM9bitVector.Count;
            if (remain >= FRAME_SIZE)
            {
                count = FRAME_SIZE;
            }
            else
            {
                count = (int)remain;
            }

            short[] tempSoundBuffer = new short[count];
            short[] tempDifferential = new short[count];
            // get encode candidate data array
            ushort[,] encode = new ushort[64, count];
            // For each of the 64 tables, these hold the codes and reconstructed samples of the
            // current frame, so the winning row can be copied out without encoding again.
            short[,] decode = new short[64, count];
            EEArrayDifferential.Clear();
            EEArrayWithoutDifferential.Clear();
            encodedVectorDifferential.Clear();
            encodedVectorWithoutDifferential.Clear();
            decodedVectorDifferential.Clear();
            decodedVectorWithoutDifferential.Clear();
            TempSelectedTableIndexArrayDifferential.Clear();
            TempSelectedTableIndexArrayWithoutDifferential.Clear();
            TempMuteFlagArrayDifferential.Clear();
            TempMuteFlagArrayWithoutDifferential.Clear();
            // These two lists are filled only by the first pass. The second pass uses the same
            // framing, so one set of entries serves whichever pass wins.
            source.FrameSizeArray.Clear();
            source.QIOCountInFrameArray.Clear();

            short newvoice;
            FrameInfo EEInfo;
            int frame = 0;
            // Predictor for the differential pass. It starts at 256, the value LoadVoiceData
            // produces for a zero sample, and after each frame it takes the last decoded sample of
            // the chosen table.
            short tempPredictTestValueDifferential = 256;
            int TempOutCount = 0, TempSelTabIndex = 0;
            // The first pass reports into 0..50 and the second into 50..99 of this method's
            // handler.
            var rangeProgressHandler = new RangeProgressHandler(handler, 0, 50);
            do
            {
                // get samples
                if (!bIsEnableQIO)
                {
                    for (var i = 0; i < count; i++)
                    {
                        tempSoundBuffer[i] = source.voiceData.PCM9bitVector[frame];
                        frame++;
                    }
                }
                else
                {
                    // Counts the QIO-flagged samples in this frame. One entry per frame is added,
                    // and only when QIO is enabled.
                    short qio_count = 0;
                    for (int i = 0; i < count; i++)
                    {
                        tempSoundBuffer[i] = source.voiceData.PCM9bitVector[frame];
                        if (source.voiceData.QIOVector[frame])
                        {
                            qio_count++;
                        }
                        frame++;
                    }
                    source.QIOCountInFrameArray.Add(qio_count);
                }

                // Search for the most suitable table
                temp_ee = double.MaxValue;
                // Every table starts from the same predictor and then chains on its own decoded
                // samples, so a table's error includes the drift it builds up within the frame.
                for (int i = 0; i < 64; i++)
                {
                    temp_ee_array[i] = 0d;
                    short tempPredictTestValue = tempPredictTestValueDifferential;
                    for (int j = 0; j < count; j++)
                    {
                        tempDifferential[j] = (short)(tempSoundBuffer[j] - tempPredictTestValue);
                        // OptimumValue gives a signed code for this difference with table i. A
                        // negative code is stored as its low four bits with bit 0x8 set, so −3
                        // becomes 0x3 | 0x8 = 0xB. A non-negative code is stored as its low four
                        // bits.
                        newvoice = OptimumValue(source, tempDifferential[j], i, 4);
                        if (newvoice < 0)
                        {
                            encode[i, j] = (ushort)((-newvoice & 0xF) | 0x8);
                            decode[i, j] = (short)(tempPredictTestValue - EncoderNY4.Scale[Audio.Core.ScaleType.Bit4][i, -newvoice]);
                            // Reconstructions are clamped to the 9-bit range 0..511, below here at
                            // 0 and in the other branch at 511.
                            if (decode[i, j] < 0)
                            {
                                decode[i, j] = 0;
                            }
                        }
                        else
                        {
                            encode[i, j] = (ushort)((newvoice) & 0xF);
                            decode[i, j] = (short)(tempPredictTestValue + EncoderNY4.Scale[Audio.Core.ScaleType.Bit4][i, newvoice]);
                            if (decode[i, j] > 511)
                            {
                                decode[i, j] = 511;
                            }
                        }
                        tempPredictTestValue = decode[i, j];
                        // Adds this sample's squared reconstruction error to the table's total.
                        temp_ee_array[i] += (tempSoundBuffer[j] - decode[i, j]) * (tempSoundBuffer[j] - decode[i, j]);
                    }
                    // Strict less-than keeps the lowest table index when errors tie.
                    if (temp_ee_array[i] < temp_ee)
                    {
                        temp_ee = temp_ee_array[i];
                        TempSelTabIndex = i;
                    }
                }
                // The next frame's prediction starts from the winning table's last decoded sample,
                // not from the input sample.
                tempPredictTestValueDifferential = decode[TempSelTabIndex, count - 1];

                source.FrameSizeArray.Add(count);

                // Derivative comparison array
                EEInfo = new FrameInfo(TempOutCount, temp_ee);
                EEArrayDifferential.Add(EEInfo);

                // encode array
                TempSelectedTableIndexArrayDifferential.Add(TempSelTabIndex);

                // check mute vector
                if (0 != TempOutCount && (frame != source.voiceData.PCM9bitVector.Count))
                {
                    // This branch is reached only for frames that are neither the first nor the
                    // one ending at the last sample; those two get a false flag in the else
                    // branch. A frame is mute when its error is zero and every decoded sample is
                    // 256, or, when the error is non-zero, when every input sample is 256.
                    var isMute = true;
                    if (temp_ee == 0.0d)
                    {
                        for (var i = 0; i < count; ++i)
                        {
                            if (decode[TempSelTabIndex, i] != 256)
                            {
                                isMute = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < count; ++i)
                        {
                            if (tempSoundBuffer[i] != 256)
                            {
                                isMute = false;
                                break;
                            }
                        }
                    }

                    TempMuteFlagArrayDifferential.Add(isMute);
                    // Mute frames store 256 as every decoded sample but keep the chosen table's
                    // codes, so both vectors grow by count for every frame.
                    if (isMute)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // decoded array
                            decodedVectorDifferential.Add(256);
                            // encoded array
                            encodedVectorDifferential.Add(encode[TempSelTabIndex, i]);
                        }
                    }
                    else
                    {
                        // normal encoded array
                        for (int i = 0; i < count; i++)
                        {
                            // decoded array
                            decodedVectorDifferential.Add(decode[TempSelTabIndex, i]);
                            // encoded array
                            encodedVectorDifferential.Add(encode[TempSelTabIndex, i]);
                        }
                    }
                }
                else
                {
                    // The first frame and the frame reaching the last sample are never flagged
                    // mute.
                    TempMuteFlagArrayDifferential.Add(false);
                    // normal encoded array
                    for (int i = 0; i < count; i++)
                    {
                        // decoded array
                        decodedVectorDifferential.Add(decode[TempSelTabIndex, i]);
                        // encoded array
                        encodedVectorDifferential.Add(encode[TempSelTabIndex, i]);
                    }
                }

                // Calculate how many samples are left
                remain -= count;
                // Shrinks count to the remainder for a final partial frame. With 100 samples and
                // frame size 32, frames are 32, 32, 32 and 4; then remain reaches 0 and the loop
                // stops.
                if (remain < count)
                {
                    count = (int)remain;
                }

                TempOutCount++;

                if (cancellationToken.IsCancellationRequested)
                {
                    // Cancellation is checked once per frame and surfaces as a FaultException
                    // carrying CANCEL_ENCODING.
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                // Progress is the share of samples consumed, in whole percent.
                rangeProgressHandler.ProgressChange((int)(source.voiceData.PCM9bitVector.Count - remain) * 100 / source.voiceData.PCM9bitVector.Count);
            } while (remain > 0);

            // Sort with meq
            EEArrayDifferential.Sort();

            // Total meq
            for (int i = (int)(EEArrayDifferential.Count * 0.05); i < EEArrayDifferential.Count; i++)
            {
                // Sort uses FrameInfo.CompareTo, which puts the largest errors first, so starting
                // at 5% of the count leaves out the worst frames. For example, 45 frames give
                // (int)2.25 = 2 frames skipped.
                EEInfo = EEArrayDifferential[i];
                tempSumEEValueDifferential += EEInfo.Error;
            }

            // without Differential method encode
            frame = 0;
            // The second pass restarts from the first sample with the same frame size, so its
            // frames line up with the first pass.
            TempOutCount = 0;
            TempSelTabIndex = 0;

            remain = source.voiceData.PCM9bitVector.Count;
            if (remain >= FRAME_SIZE)
            {
                count = FRAME_SIZE;
            }
            else
            {
                count = (int)remain;
            }

            // Second half of this method's progress range.
            rangeProgressHandler = new RangeProgressHandler(handler, 50, 99);
            // encode content
            do
            {
                for (int i = 0; i < count; i++)
                {
                    tempSoundBuffer[i] = source.voiceData.PCM9bitVector[frame];
                    // Here every difference is taken against the fixed value 256, so frames do not
                    // depend on each other.
                    tempDifferential[i] = (short)(tempSoundBuffer[i] - 256);
                    frame++;
                }

                // Search for the most suitable table
                temp_ee = double.MaxValue;
                // This pass only tries tables 0..53.
                for (int i = 0; i < 54; i++)
                {
                    temp_ee_array[i] = 0d;
                    for (int j = 0; j < count; j++)
                    {
                        newvoice = OptimumValue(source, tempDifferential[j], i, 4);
                        if (newvoice < 0)
                        {
                            encode[i, j] = (ushort)((-newvoice & 0xF) | 0x8);
                            // Negative codes reconstruct downward from 255 and non-negative ones
                            // upward from 256, each then clamped to 0..511.
                            decode[i, j] = (short)(255 - EncoderNY4.Scale[Audio.Core.ScaleType.Bit4][i, -newvoice]);
                            if (decode[i, j] < 0)
                            {
                                decode[i, j] = 0;
                            }
                        }
                        else
                        {
                            encode[i, j] = (ushort)((newvoice) & 0xF);
                            decode[i, j] = (short)(256 + EncoderNY4.Scale[Audio.Core.ScaleType.Bit4][i, newvoice]);
                            if (decode[i, j] > 511)
                            {
                                decode[i, j] = 511;
                            }
                        }
                        temp_ee_array[i] += (tempSoundBuffer[j] - decode[i, j]) * (tempSoundBuffer[j] - decode[i, j]);
                    }
                    if (temp_ee_array[i] < temp_ee)
                    {
                        temp_ee = temp_ee_array[i];
                        TempSelTabIndex = i;
                    }
                }

                // Derivative comparison array
                EEInfo = new FrameInfo(TempOutCount, temp_ee);
                EEArrayWithoutDifferential.Add(EEInfo);

                // encode array
                TempSelectedTableIndexArrayWithoutDifferential.Add(TempSelTabIndex);

                // Same mute rule as the first pass: the first frame and the frame reaching the
                // last sample always get false.
                if (0 != TempOutCount && (frame != source.voiceData.PCM9bitVector.Count))
                {
                    var isMute = true;
                    if (temp_ee == 0.0d)
                    {
                        for (var i = 0; i < count; ++i)
                        {
                            if (decode[TempSelTabIndex, i] != 256)
                            {
                                isMute = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (var i = 0; i < count; ++i)
                        {
                            if (tempSoundBuffer[i] != 256)
                            {
                                isMute = false;
                                break;
                            }
                        }
                    }
                    TempMuteFlagArrayWithoutDifferential.Add(isMute);

                    if (isMute)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            // decoded array
                            decodedVectorWithoutDifferential.Add(256);
                            // encoded array
                            encodedVectorWithoutDifferential.Add(encode[TempSelTabIndex, i]);
                        }
                    }
                    else
                    {
                        // normal encode
                        for (int i = 0; i < count; i++)
                        {
                            // decoded array
                            decodedVectorWithoutDifferential.Add(decode[TempSelTabIndex, i]);
                            // encoded array
                            encodedVectorWithoutDifferential.Add(encode[TempSelTabIndex, i]);
                        }
                    }
                }
                else
                {
                    TempMuteFlagArrayWithoutDifferential.Add(false);
                    // normal encoded array
                    for (int i = 0; i < count; i++)
                    {
                        // decoded array
                        decodedVectorWithoutDifferential.Add(decode[TempSelTabIndex, i]);
                        // encoded array
                        encodedVectorWithoutDifferential.Add(encode[TempSelTabIndex, i]);
                    }
                }

                // Calculate how many samples are left
                remain -= count;
                if (remain < count)
                {
                    count = (int)remain;
                }

                TempOutCount++;

                if (cancellationToken.IsCancellationRequested)
                {
                    throw new FaultException<EncodingResultCode>(EncodingResultCode.CANCEL_ENCODING);
                }
                rangeProgressHandler.ProgressChange((int)(source.voiceData.PCM9bitVector.Count - remain) * 100 / source.voiceData.PCM9bitVector.Count);
            } while (remain > 0);

            // Sort with meq
            EEArrayWithoutDifferential.Sort();

            // Total meq
            for (int i = (int)(EEArrayWithoutDifferential.Count * 0.05); i < EEArrayWithoutDifferential.Count; i++)
            {
                EEInfo = EEArrayWithoutDifferential[i];
                tempSumEEValueWithoutDifferential += EEInfo.Error;
            }

            // merit judgment
            if (tempSumEEValueWithoutDifferential < tempSumEEValueDifferential)
            {
                // The pass against 256 wins only when its trimmed error is strictly smaller; a tie
                // keeps the differential result.
                has_error = false;
                // The winning lists are handed to source as they are, not copied, and the losing
                // pass's lists are emptied.
                source.FrameInfoArraySortedByEE = EEArrayWithoutDifferential;
                source.TempEncodedVector = encodedVectorWithoutDifferential;
                source.TempDecodedVector = decodedVectorWithoutDifferential;
                source.SelectedTableIndexArray = TempSelectedTableIndexArrayWithoutDifferential;
                source.CheckMuteFrameArray = TempMuteFlagArrayWithoutDifferential;
                EEArrayDifferential.Clear();
                encodedVectorDifferential.Clear();
                decodedVectorDifferential.Clear();
                TempSelectedTableIndexArrayDifferential.Clear();
                TempMuteFlagArrayDifferential.Clear();
            }
            else
            {
                has_error = true;
                source.FrameInfoArraySortedByEE = EEArrayDifferential;
                source.TempEncodedVector = encodedVectorDifferential;
                source.TempDecodedVector = decodedVectorDifferential;
                source.SelectedTableIndexArray = TempSelectedTableIndexArrayDifferential;
                source.CheckMuteFrameArray = TempMuteFlagArrayDifferential;
                EEArrayWithoutDifferential.Clear();
                encodedVectorWithoutDifferential.Clear();
                decodedVectorWithoutDifferential.Clear();
                TempSelectedTableIndexArrayWithoutDifferential.Clear();
                TempMuteFlagArrayWithoutDifferential.Clear();
            }

            // Need to last frame mute
            if (source.CheckMuteFrameArray.Count >= 2)
            {
                // The loop already sets the last flag to false, so after this the final two frames
                // are never treated as mute. With fewer than two flags nothing changes.
                source.CheckMuteFrameArray[source.CheckMuteFrameArray.Count - 2] = false;
            }

            handler.ProgressChange(100);

            return has_error;
        }
        #endregion
    }
}
